using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Device;

namespace Velneto.DPS.AppObjects
{
    /// <summary>Film-scanner stand-in check: asks the DeviceManager's film scanner device for its health.</summary>
    public class FilmScannerHelper
    {
        private static readonly FilmScannerHelper s_instance = new FilmScannerHelper();
        private bool _healthy;

        public static FilmScannerHelper Instance
        {
            get { return s_instance; }
        }

        /// <summary>The result of the last PingScanner.</summary>
        public bool IsScannerHealthy
        {
            get { return _healthy; }
        }

        /// <summary>Raised by each PingScanner with its result as a status key.</summary>
        public event StatusUpdateHandler StatusUpdate;

        /// <summary>Initialises the film scanner device named in settings; no such device is not healthy.</summary>
        public void PingScanner()
        {
            string name = Cfg.GetString(@"DPSAppObjectsSettings\FilmScanner", "DeviceName", "FILMSCANNERDEVICE");
            IDevice scanner = Velneto.RetailPlatform.DeviceManager.DeviceManager.Instance.GetDevice(name);
            _healthy = scanner != null && scanner.InitDevice() && scanner.DeviceHealthy;
            StatusUpdateHandler handler = StatusUpdate;
            if (handler != null)
                handler(_healthy ? "FormScannerMaintanence.Connected" : "FormScannerMaintanence.NotConnected", 0);
        }
    }
}
