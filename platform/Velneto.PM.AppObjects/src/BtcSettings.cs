using Velneto.RetailPlatform.Config;

namespace Velneto.PM.AppObjects
{
    /// <summary>The BTC product settings in the BtcSettingsValues config set.</summary>
    public class BtcSettings
    {
        public const string BtcKey = "BtcSettingsValues";

        private static readonly BtcSettings s_instance = new BtcSettings();

        public static BtcSettings Instance
        {
            get { return s_instance; }
        }

        /// <summary>The service level mounted photo panels are offered at ("One Hour Service", "Same Day Service", ...).</summary>
        public string MountedPhotoPanelsServiceLevelType
        {
            get { return Cfg.GetString(BtcKey, "MountedPhotoPanelsServiceLevelType", ""); }
        }
    }
}
