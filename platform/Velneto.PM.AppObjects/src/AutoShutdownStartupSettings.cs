using Velneto.RetailPlatform.Config;

namespace Velneto.PM.AppObjects
{
    /// <summary>The scheduled shutdown / start-up settings.</summary>
    public static class AutoShutdownStartupSettings
    {
        /// <summary>Whether the kiosk shuts down and starts again on a schedule.</summary>
        public static bool AutoShutdownEnabled
        {
            get { return Cfg.GetBool(@"AutoShutdownStartupValues\AutoShutdown", "Enabled", false); }
        }
    }
}
