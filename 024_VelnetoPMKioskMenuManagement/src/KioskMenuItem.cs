using System;
using System.Collections;
using Velneto.RetailPlatform.Config;

namespace Velneto.PM.KioskMenuManagement
{
    /// <summary>
    /// A menu item whose settings are read from its controller, in-memory overrides, configuration
    /// and Include redirections, with every result passed through the manager's override lookup.
    /// </summary>
    public class KioskMenuItem : ISettingsSource, IAvailable
    {
        private string _itemName;
        private Hashtable _valueOverrides;
        private Availability _status;
        private KioskMenuItem _launchItem;
        private KioskMenuItem _parent;
        private string _orphanItemItemName;

        protected string ItemConfig = @"MenuManager\MenuItems";

        public KioskMenuItem()
        {
        }

        public KioskMenuItem(string itemName)
        {
            this.ItemName = itemName;
        }

        public KioskMenuItem(string itemName, KioskMenuItem parent)
        {
            this.ItemName = itemName;
            this._parent = parent;
        }


        #region ISettingsSource Members
        private const string IncludeKey = "Include";

        /// <summary>
        /// Lookup order: ISettingSource2 controller, then ISettingsSource controller, then
        /// in-memory overrides, then configuration, then Include redirection. Only the
        /// configuration and Include results go through MenuItemOverrideLookup.
        /// </summary>
        public string this[string valueName]
        {
            get
            {
                // determine if the controller is a source for the setting.
                string value;
                if (this.Controller != null && this.Controller is ISettingsSource)
                {
                    if ((this.Controller != null) && (this.Controller is ISettingSource2))
                    {
                        value = ((ISettingSource2)this.Controller).GetSettings(valueName, this);
                        if (value != null)
                        {
                            // use this value
                            return value;
                        }
                    }
                    value = ((ISettingsSource)this.Controller)[valueName];
                    if (value != null)
                    {
                        // use this value
                        return value;
                    }
                }
                if ((_valueOverrides != null) && (_valueOverrides.Contains(valueName)))
                {
                    // use this value
                    return (string)this._valueOverrides[valueName];
                }
                // A name holding a backslash is split at the last one into subsection and value.
                // For example, "Print\Size" reads the value Size from the key of this item
                // followed by \Print.
                int pos = valueName.LastIndexOf(@"\");
                string valueSection = "";
                string valueId = "";
                if (pos < 0)
                {
                    value = Cfg.GetString(this.ItemConfig + @"\" + this._itemName, valueName);
                }
                else
                {
                    valueSection = valueName.Substring(0, pos);
                    valueId = valueName.Substring(pos + 1);
                    value = Cfg.GetString(this.ItemConfig + @"\" + this._itemName + @"\" + valueSection, valueId);
                }
                if (value == null)
                {
                    // Look for inclusion
                    if (Cfg.KeyExists(ConfigUtil.MakePath(ItemConfig, this._itemName, IncludeKey)))
                    {
                        foreach (string quoteValueName in Cfg.GetValueNames(ConfigUtil.MakePath(ItemConfig, this._itemName, IncludeKey)))
                        {
                            // Matches the first Include value name found anywhere in valueName.
                            // The rest after the match is appended to the configured target path,
                            // which is then split into key and value at its last backslash.
                            if (valueName.IndexOf(quoteValueName) >= 0)
                            {
                                string quoteWord = Cfg.GetString(ConfigUtil.MakePath(ItemConfig, this._itemName, IncludeKey), quoteValueName);
                                string tailWord = valueName.Substring(valueName.IndexOf(quoteValueName) + quoteValueName.Length);
                                string targetWord = ConfigUtil.MakePath(quoteWord, tailWord);
                                pos = targetWord.LastIndexOf(@"\");
                                valueSection = targetWord.Substring(0, pos);
                                valueId = targetWord.Substring(pos + 1);
                                value = Cfg.GetString(valueSection, valueId);
                                break;
                            }
                        }
                    }
                }
                // Fetching any setting can create the manager singleton and the item's controller.
                return KioskMenuManager.Mgr.MenuItemOverrideLookup(value, this._itemName);
            }
        }
        #endregion ISettingsSource Members

        #region Variables and properties



        public bool IsMenu
        {
            get { return KioskMenu.IsMenu(this._itemName); }
        }

        /// <summary>
        /// This sets the menu item orphan name
        /// </summary>
        public string OrphanItemName
        {
            get { return _orphanItemItemName; }
            set { _orphanItemItemName = value; }
        }

        /// <summary>
        /// returns the parent via explicit set above. item was created via KioskMenu c'tor
        /// </summary>
        public KioskMenuItem Parent
        {
            get { return this._parent; }
        }

        /// <summary>
        /// Switches the cache key to the "parent__item" form. It returns false and changes nothing
        /// when the item has no parent.
        /// </summary>
        public bool UpdateItemNameAvailablitiyCacheName()
        {
            //should only be used with MenuItems that have already been created as the _parent is set;
            //the cache key is made of the parent and item names
            if (_parent == null) return false;
            this.AvailabilityCacheKey = CreateAvailablitiyCacheName(_parent._itemName, _itemName);
            return true;
        }

        public object Controller
        {
            get
            {
                return KioskMenuManager.Mgr.GetMenuItemController(this._itemName);
            }
        }

        public KioskMenuItem LaunchItem
        {
            get
            {
                // With no launch item set, the item launches itself.
                if (this._launchItem == null) return this;
                return this._launchItem;
            }
            set
            {
                this._launchItem = value;
            }
        }
        #endregion Variables and properties

        #region internal functions
        internal void SetOverride(string valueName, string newValue)
        {
            if (_valueOverrides == null)
            {
                _valueOverrides = new Hashtable();
            }
            _valueOverrides[valueName] = newValue;
        }

        internal string ItemName
        {
            get { return this._itemName; }
            set
            {
                this._itemName = value;
                // Changing the name always resets the cache key to the plain name, which drops any
                // parent-qualified key set earlier.
                AvailabilityCacheKey = this._itemName;
            }
        }

        /// <summary>
        /// special makeup of key if multiple instances exist in a given menu
        /// </summary>
        internal string AvailabilityCacheKey { get; set; }

        internal void SetAvailability(Availability status)
        {
            this._status = status;
        }

        public override string ToString()
        {
            return this.ItemName;
        }

        /// <summary>
        /// Returns the availability status last set on this item.
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public Availability GetAvailability(ISettingsSource src)
        {
            return this._status;
        }
        /// <summary>
        /// creates avalibility cache name with routinge makeing assumption not required of parent to be kioskmenuitem, but is the ItemName passed so we can reach back to the
        /// same menu items that created this cached value.
        /// </summary>
        /// <param name="itemParentName"></param>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public static string CreateAvailablitiyCacheName(string itemParentName, string itemName)
        {
            // A parent name that is null or whitespace gives the plain item name. For example,
            // ("root", "prints") gives "root__prints".
            if (string.IsNullOrWhiteSpace(itemParentName)) return itemName;
            else return itemParentName + "__" + itemName;
        }
        #endregion internal functions
    }
}
