using Velneto.RetailPlatform.Config;


namespace Velneto.PM.KioskMenuManagement
{
    /// <summary>
    /// An override entry read from the override key path. Its HelperType decides whether its
    /// Override value replaces the configured value.
    /// </summary>
    public class KioskMenuItemOverride : KioskMenuItem
    {

        private string _fullpathKey;

        public KioskMenuItemOverride(string itemName, string parentKey)
        {
            // ItemConfig is set before ItemName, so indexer lookups resolve under the override key
            // instead of the menu item key.
            this.ItemConfig = parentKey;
            this.ItemName = itemName;
            _fullpathKey = parentKey + @"\" + itemName;
        }

        /// <summary>
        /// availability helper type
        /// </summary>
        /// <returns></returns>
        public string GetHelperType()
        {
            // Null when no HelperType is configured, and the lookup then leaves the value
            // unchanged.
            string htype = null;
            if (Cfg.ValueExists(this._fullpathKey, "HelperType"))
            {
                htype = Cfg.GetString(this._fullpathKey, "HelperType");
            }
            return htype;
        }

        /// <summary>
        /// if available, this is the new value to use for the item that has no routine to determine its availablitiy
        /// </summary>
        /// <returns></returns>
        public string GetOverrideValue()
        {
            string value = null;
            if (Cfg.ValueExists(this._fullpathKey, "Override"))
            {
                value = Cfg.GetString(this._fullpathKey, "Override");
            }
            return value;
        }
    }
}
