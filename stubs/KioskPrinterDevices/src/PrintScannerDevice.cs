// Stand-in for the print scanner (a flatbed scanner, hardware that cannot be had here). A
// calibration "scans" the image file that the device key's CalibrationTarget value names and
// succeeds when the target shows both its black and its white patch.
using System;
using System.Drawing;
using System.Threading;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.PrintScanner;

namespace KioskPrinterDevices
{
    public class PrintScannerDevice : DeviceBase, IScannerClient
    {
        private const int MinimumContrast = 128;

        private readonly object _lock = new object();
        private bool _busy;

        public event EventHandler<ClientScannerCalibrationEndEventArgs> OnScannerCalibrationEnd;

        protected override bool DoInitDevice()
        {
            _deviceHealthy = true;
            _errorCode = DeviceStatusCode.OK;
            _eventLogger.LogInfo("Print scanner stand-in {0} ready", _deviceName);
            return true;
        }

        public ClientScanResult BeginScannerCalibration()
        {
            if (!_deviceHealthy)
            {
                return ClientScanResult.ResultGeneralError;
            }
            lock (_lock)
            {
                if (_busy)
                {
                    return ClientScanResult.ResultBusy;
                }
                _busy = true;
            }
            Thread thread = new Thread(Calibrate);
            thread.Name = "PrintScannerCalibration";
            thread.IsBackground = true;
            thread.Start();
            return ClientScanResult.ResultSuccess;
        }

        private void Calibrate()
        {
            string target = PathAccessor.Qualify(Cfg.GetString(PrivateConfigurationKey, "CalibrationTarget", string.Empty));
            ClientScanResult result = ClientScanResult.ResultSuccess;
            bool succeeded = false;
            try
            {
                using (Bitmap scan = new Bitmap(target))
                {
                    succeeded = Contrast(scan) >= MinimumContrast;
                }
            }
            catch (Exception ex)
            {
                _eventLogger.LogErr("Calibration scan of '{0}' failed: {1}", target, ex.Message);
                result = ClientScanResult.ResultGeneralError;
            }
            lock (_lock)
            {
                _busy = false;
            }
            _eventLogger.LogInfo("Calibration ended: {0}, succeeded {1}", result, succeeded);
            EventHandler<ClientScannerCalibrationEndEventArgs> handler = OnScannerCalibrationEnd;
            if (handler != null)
            {
                handler(this, new ClientScannerCalibrationEndEventArgs(result, succeeded));
            }
        }

        /// <summary>The brightness range (0-255) over a 32x32 grid of the scan.</summary>
        private static int Contrast(Bitmap scan)
        {
            int min = 255;
            int max = 0;
            for (int gy = 0; gy < 32; gy++)
            {
                for (int gx = 0; gx < 32; gx++)
                {
                    Color c = scan.GetPixel(gx * (scan.Width - 1) / 31, gy * (scan.Height - 1) / 31);
                    int brightness = (c.R + c.G + c.B) / 3;
                    min = Math.Min(min, brightness);
                    max = Math.Max(max, brightness);
                }
            }
            return max - min;
        }
    }
}
