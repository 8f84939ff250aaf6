namespace Velneto.RetailPlatform.Config.UserModeSettings
{
    /// <summary>
    /// A user-mode switch (a feature the store can turn on, and hide from the menu), read from
    /// the settings key UserModeSettings\&lt;name&gt;: values Enabled and Hidden.
    /// </summary>
    public class UserModeSetting
    {
        private const string Key = "UserModeSettings";
        private readonly string _name;

        public UserModeSetting(string name)
        {
            _name = name;
        }

        public bool Hidden
        {
            get { return Cfg.GetBool(Key + "\\" + _name, "Hidden", false); }
        }

        public bool IsEnabled(string name)
        {
            return Cfg.GetBool(Key + "\\" + name, "Enabled", false);
        }
    }
}
