using System;
using System.Collections;

namespace Velneto.RetailPlatform.Device
{
    /// <summary>A device that offers input sources, by index.</summary>
    public interface ICaptureDevice : IDevice
    {
        int NumberOfSources { get; }
        Velneto.RetailPlatform.Input.ISource GetSource(int index);
    }

    /// <summary>A capture device with grouping algorithms (Velneto.RetailPlatform.Input.Grouping.IGroup).</summary>
    public interface IFileCaptureDevice2
    {
        int NumPotentialGroupAlgs { get; }
        int NumUsableGroupAlgs { get; }
        ArrayList UsableGroupAlgs { get; }
    }

    /// <summary>
    /// A capture device whose medium the customer brings (a card, stick or disc).
    /// </summary>
    public interface IRemovableMedia
    {
    }

    /// <summary>
    /// A file capture device that reads one drive at a time.
    /// </summary>
    public interface IFileCaptureDevice3 : IDevice
    {
        /// <summary>The drive (root path) the device reads now; empty when there is none.</summary>
        string CurrentDrive { get; }
    }
}

namespace Velneto.RetailPlatform.Device.IPR
{
    [Flags]
    public enum SearchCriteriaTypes
    {
        eSearchByAlbum = 1
    }

    public class SearchCriteria
    {
        public SearchCriteriaTypes SearchFocus { get; set; }
    }

    /// <summary>A capture device reading an online photo account.</summary>
    public interface IIPRCaptureDevice
    {
        int ImageTransferLimit { get; }
        SearchCriteria TheSearchCriteria { get; }
    }
}

namespace Velneto.RetailPlatform.Device.ScannerDevices
{
    public interface IScanCaptureDevice
    {
    }
}

namespace Velneto.RetailPlatform.DocumentScanService
{
    public interface IDocumentScanCaptureDevice
    {
    }
}

namespace Velneto.RetailPlatform.WifiCaptureDevice
{
    /// <summary>
    /// A capture device that receives pictures over WiFi.
    /// </summary>
    public interface IWifiDevice : Device.IDevice
    {
    }

    /// <summary>
    /// Watches the WiFi capture connection while a WiFi device is in use.
    /// </summary>
    public static class WifiWatchdog
    {
        private static readonly Logging.LoggingHelper s_log = new Logging.LoggingHelper("WifiWatchdog");

        /// <summary>
        /// Ends the watch. Nothing in the kiosk starts one here, so there is no watch to end.
        /// </summary>
        public static void StopWatching()
        {
            s_log.LogInfo("Stopped watching the WiFi connection");
        }
    }
}
