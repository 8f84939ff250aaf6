using System.Collections.Generic;

namespace Velneto.RetailPlatform.Device
{
    /// <summary>
    /// A device held by the DeviceManager.
    /// </summary>
    public interface IDevice
    {
        /// <summary>The name the device is known by (its settings key, unless the device sets its own).</summary>
        string DeviceName { get; }

        bool DeviceHealthy { get; }

        DeviceStatusCode StatusCode { get; }

        /// <summary>Checks the hardware and sets DeviceHealthy and StatusCode.</summary>
        bool InitDevice();
    }

    /// <summary>
    /// Handler of IMediaDetectEvents.MediaDetectedEvent.
    /// </summary>
    public delegate void MediaDetectedEventHandler();

    /// <summary>
    /// A device that captures files from removable media, such as a CD drive.
    /// </summary>
    public interface IFileCaptureDevice : IDevice
    {
        bool InitDevice();

        /// <summary>The drives the device reads from, first one first.</summary>
        string InputDrives { get; }
    }

    /// <summary>
    /// A device that watches reader devices for inserted media.
    /// </summary>
    public interface IMediaDetectionDevice : IDevice
    {
        /// <summary>Starts watching the readers named in the comma-separated list.</summary>
        void StartMediaDetection(object context, string devices);

        void StopMediaDetection();
    }

    /// <summary>
    /// The events of a media detection device.
    /// </summary>
    public interface IMediaDetectEvents
    {
        event MediaDetectedEventHandler MediaDetectedEvent;
    }

    /// <summary>
    /// A device that adds its own name/value pairs to the health data sent to remote management (RBM).
    /// </summary>
    public interface IAddHealthCheckInfoForRBM
    {
        void AddHealthCheckInfo(List<string> names, List<string> values);
    }
}
