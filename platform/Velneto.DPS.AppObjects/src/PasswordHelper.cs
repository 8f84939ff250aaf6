using Velneto.RetailPlatform.Config;

namespace Velneto.DPS.AppObjects
{
    /// <summary>
    /// The admin and service passwords and the switch that asks for the admin password, read from
    /// settings. The setters only stage a value; SaveAllSettings writes the staged values and
    /// RestoreCurrentSettings drops them. A missing switch counts as on and a missing password
    /// matches nothing.
    /// </summary>
    public class PasswordHelper
    {
        public const string PasswordKey = @"DPSAppObjectsSettings\Passwords";

        private bool _passwordEnabled;
        private string _password;
        private string _svcPassword;

        public PasswordHelper()
        {
            RestoreCurrentSettings();
        }

        public bool PasswordEnabled
        {
            get { return _passwordEnabled; }
            set { _passwordEnabled = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public string SvcPassword
        {
            get { return _svcPassword; }
            set { _svcPassword = value; }
        }

        /// <summary>Writes the staged values; false when one could not be written.</summary>
        public bool SaveAllSettings()
        {
            bool ok = Cfg.SetString(PasswordKey, "AdminPasswordEnabled", _passwordEnabled ? "true" : "false");
            if (_password != null)
                ok &= Cfg.SetString(PasswordKey, "AdminPassword", _password);
            if (_svcPassword != null)
                ok &= Cfg.SetString(PasswordKey, "ServicePassword", _svcPassword);
            return ok;
        }

        /// <summary>Drops the staged values and reads the stored ones again.</summary>
        public void RestoreCurrentSettings()
        {
            _passwordEnabled = Cfg.GetBool(PasswordKey, "AdminPasswordEnabled", true);
            _password = Cfg.GetString(PasswordKey, "AdminPassword");
            _svcPassword = Cfg.GetString(PasswordKey, "ServicePassword");
        }
    }
}
