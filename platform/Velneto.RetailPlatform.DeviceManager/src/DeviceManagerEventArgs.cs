using System;
using Velneto.RetailPlatform.Device;

namespace Velneto.RetailPlatform.DeviceManager
{
    /// <summary>
    /// Handler of DeviceManager.DeviceManagerEvent.
    /// </summary>
    public delegate void DeviceManagerEventHandler(object sender, DeviceManagerEventArgs e);

    /// <summary>
    /// What the DeviceManager reports during an initialisation pass: its start and end, each
    /// device's status after InitDevice, and the lines of data a device sends while it initialises.
    /// </summary>
    public class DeviceManagerEventArgs : EventArgs
    {
        public enum DeviceManagerEventType
        {
            InitStart,
            InitEnd,
            DeviceHwStatusChanged,
            DeviceInitData
        }

        public DeviceManagerEventArgs(DeviceManagerEventType eventType, string deviceName, DeviceStatusCode statusCode, string data)
        {
            EventType = eventType;
            DeviceName = deviceName;
            StatusCode = statusCode;
            Data = data;
        }

        public DeviceManagerEventType EventType { get; private set; }

        /// <summary>The device concerned; null for InitStart and InitEnd.</summary>
        public string DeviceName { get; private set; }

        public DeviceStatusCode StatusCode { get; private set; }

        /// <summary>The line a device sent (DeviceInitData only).</summary>
        public string Data { get; private set; }
    }
}
