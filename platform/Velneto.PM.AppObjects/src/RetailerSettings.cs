using System.Collections.Generic;
using Velneto.RetailPlatform.Config;

namespace Velneto.PM.AppObjects
{
    /// <summary>The retailer's kiosk settings (K-number, country code, store name and address) in RetailerSettingsValues\Kiosk.</summary>
    public class RetailerSettings
    {
        public static string KNUMBER_PATH = @"RetailerSettingsValues\Kiosk\";

        /// <summary>One retailer setting: its value name and the key it is kept under.</summary>
        public class RetailerSettingsDefinition
        {
            private readonly string m_path;

            public RetailerSettingsDefinition(string keyName, string path)
            {
                KeyName = keyName;
                m_path = path;
            }

            public string KeyName { get; private set; }

            public string KeyValue
            {
                get { return Cfg.GetString(m_path, KeyName, ""); }
            }

            public string CurrentValue
            {
                get { return KeyValue; }
            }
        }

        /// <summary>Every retailer setting there is.</summary>
        public static IEnumerable<RetailerSettingsDefinition> Available
        {
            get
            {
                foreach (string name in Cfg.GetValueNames(KNUMBER_PATH) ?? new string[0])
                    yield return new RetailerSettingsDefinition(name, KNUMBER_PATH);
            }
        }

        /// <summary>True when every retailer setting has a value.</summary>
        public static bool RequiredFieldsFilledIn()
        {
            foreach (RetailerSettingsDefinition setting in Available)
                if (setting.KeyValue.Length == 0)
                    return false;
            return true;
        }
    }
}
