// Stand-in for the kiosk's thermal printers (hardware that cannot be had here): the printer's
// own counter and serial number are the values PrintCount and SerialNumber of its device key.
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.GenericPrinter;

namespace KioskPrinterDevices
{
    public class ThermalPrinterDevice : GenericPrinter, IHopPrinter
    {
        public int PrintCount
        {
            get { return Cfg.GetInt(PrivateConfigurationKey, "PrintCount", 0); }
        }

        public string SerialNumber
        {
            get { return Cfg.GetString(PrivateConfigurationKey, "SerialNumber", string.Empty); }
        }

        /// <summary>Healthy when the printer reports a serial number, as a connected printer does.</summary>
        protected override bool DoInitDevice()
        {
            _deviceHealthy = SerialNumber.Length > 0;
            _errorCode = _deviceHealthy ? DeviceStatusCode.OK : DeviceStatusCode.CommunicationError;
            _eventLogger.LogInfo("Thermal printer stand-in {0}: serial '{1}', count {2}", _deviceName, SerialNumber, PrintCount);
            return _deviceHealthy;
        }
    }
}
