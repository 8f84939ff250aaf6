using System.Collections.Generic;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.AppObjects;
using Velneto.PM.GUIComponents;
using Velneto.RetailPlatform.Config;

namespace Velneto.DPS.Admin
{
    /// <summary>
    /// The custom output profiles: each sub-key of DPSAppObjectsSettings\CustomOutputProfiles is
    /// one profile (TextTag: its label's text key); the key's CurrentProfile value is the one in use.
    /// </summary>
    public class FormSetupCustomOutputProfilesController : SetupKioskFormController, FormSetupCustomOutputProfiles.IController
    {
        /// <summary>
        /// Each sub-key under this key is one profile, and the key's own CurrentProfile value names
        /// the one in use.
        /// </summary>
        private const string ProfilesKey = @"DPSAppObjectsSettings\CustomOutputProfiles";
        private Dictionary<string, CustomOutputProfileInfo> _profiles = new Dictionary<string, CustomOutputProfileInfo>();

        public FormSetupCustomOutputProfilesController(Navigator navigator)
            : base(navigator)
        {
        }

        public void EnteringForm()
        {
            // Rebuilt on every entry, so profiles added to or removed from the settings since the
            // last visit are picked up.
            _profiles = new Dictionary<string, CustomOutputProfileInfo>();
            foreach (string name in Cfg.GetSubKeyNames(ProfilesKey))
            {
                CustomOutputProfileInfo info = new CustomOutputProfileInfo();
                // A profile with no TextTag value uses its own key name as the label's text key.
                info.TextTag = Cfg.GetString(ProfilesKey + @"\" + name, "TextTag", name);
                _profiles.Add(name, info);
            }
        }

        public Dictionary<string, CustomOutputProfileInfo> ProfileData
        {
            get { return _profiles; }
        }

        public string CurrentProfile
        {
            get { return Cfg.GetString(ProfilesKey, "CurrentProfile", ""); }
            // Written to the settings at once, not on a save; the value is not checked against
            // ProfileData.
            set { Cfg.SetString(ProfilesKey, "CurrentProfile", value); }
        }
    }
}
