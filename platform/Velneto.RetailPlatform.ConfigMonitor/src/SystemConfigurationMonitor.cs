using System;
using System.Globalization;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.ConfigMonitor
{
    /// <summary>
    /// Announces that the kiosk's configuration has changed: the time and the source of the last
    /// change are stamped in ConfigMonitorValues (LastChanged, LastChangedBy), where the other
    /// programs of the kiosk look for them.
    /// </summary>
    public class SystemConfigurationMonitor
    {
        public const string StampKey = "ConfigMonitorValues";

        private readonly bool _monitor;
        private readonly LoggingHelper _log = new LoggingHelper("SystemConfigurationMonitor");

        /// <param name="monitor">Whether this instance is meant to watch for changes; notifying works either way.</param>
        public SystemConfigurationMonitor(bool monitor)
        {
            _monitor = monitor;
        }

        public void NotifyConfigurationChanged(string source)
        {
            string now = DateTime.Now.ToString("o", CultureInfo.InvariantCulture);
            bool stamped = Cfg.SetString(StampKey, "LastChanged", now)
                && Cfg.SetString(StampKey, "LastChangedBy", source ?? string.Empty);
            if (stamped)
            {
                _log.LogInfo("Configuration changed by '{0}' at {1}", source, now);
            }
            else
            {
                _log.LogErr("Cannot stamp the configuration change by '{0}' in {1}", source, StampKey);
            }
        }
    }
}
