using Velneto.RetailPlatform.Config;

namespace Velneto.DPS.AppObjects
{
    /// <summary>
    /// The service-level table: each sub-key of DPSAppObjectsSettings\ServiceLevels is a service
    /// level whose Enabler value names the device enabler that provides it. A health check marks
    /// every level unavailable, then available again for each device that reports OK.
    /// </summary>
    public class ServiceLevelTableHelper
    {
        public const string ServiceLevelsKey = @"DPSAppObjectsSettings\ServiceLevels";

        private static readonly ServiceLevelTableHelper s_instance = new ServiceLevelTableHelper();

        public static ServiceLevelTableHelper Instance
        {
            get { return s_instance; }
        }

        public void InitForHealthChecks()
        {
            foreach (string level in Cfg.GetSubKeyNames(ServiceLevelsKey))
                Cfg.SetString(ServiceLevelsKey + "\\" + level, "Available", "false");
        }

        public void UpdateForDevice(string enabler)
        {
            if (string.IsNullOrEmpty(enabler))
                return;
            foreach (string level in Cfg.GetSubKeyNames(ServiceLevelsKey))
            {
                string key = ServiceLevelsKey + "\\" + level;
                if (string.Equals(Cfg.GetString(key, "Enabler", ""), enabler, System.StringComparison.OrdinalIgnoreCase))
                    Cfg.SetString(key, "Available", "true");
            }
        }
    }
}
