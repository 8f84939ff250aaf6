using System.Collections.Generic;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.DPS.AppObjects
{
    /// <summary>
    /// Collects the output locations (thermal printers) found usable during a health check; a
    /// session that ends with commit stores them as the kiosk's output locations.
    /// </summary>
    public class OutputLocationHelper
    {
        public const string OutputLocationsKey = @"DPSAppObjectsSettings\OutputLocations";

        private static readonly OutputLocationHelper s_instance = new OutputLocationHelper();
        private readonly LoggingHelper _log = new LoggingHelper("OutputLocationHelper");
        private List<string> _session;

        public static OutputLocationHelper Instance
        {
            get { return s_instance; }
        }

        public void Session_Start()
        {
            lock (this)
                _session = new List<string>();
        }

        public void Session_AddData(string deviceName)
        {
            lock (this)
            {
                if (_session != null && !_session.Contains(deviceName))
                    _session.Add(deviceName);
            }
        }

        /// <summary>Ends the session; with commit the collected locations replace the stored ones.</summary>
        public void Session_End(bool commit)
        {
            lock (this)
            {
                if (_session != null && commit)
                {
                    string locations = string.Join(",", _session.ToArray());
                    if (!Cfg.SetString(OutputLocationsKey, "ThermalPrinters", locations))
                        _log.LogErr("Could not store the output locations '{0}'", locations);
                }
                _session = null;
            }
        }
    }
}
