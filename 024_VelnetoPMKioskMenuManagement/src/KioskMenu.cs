/*
 * Builds one level of a kiosk menu from configuration. The value stored under the menu's name in
 * the MenuManager\Menus section lists the child item names, separated by commas; when that section
 * has no value, the MenuManagerExtension set is used. Each name becomes a KioskMenuItem whose
 * parent is the menu's own item, and that item supplies menu-level settings such as AutoPrune.
 * IsMenu and GetItemNamesForMenu are static, so the manager can ask about any item name without
 * building a menu. Append and RemoveAt let the manager prune the list once availability is
 * decided.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Velneto.RetailPlatform.Config;

namespace Velneto.PM.KioskMenuManagement
{
	public class KioskMenu
	{
		#region Constants
        private const string MenuConfig = @"MenuManager\Menus";
        private const string MenuConfigExt = @"MenuManagerExtension\Menus";
		#endregion Constants

		#region Variables
        /// <summary>
        /// Child items in configured order, duplicates included; the manager later removes
        /// unavailable and repeated entries.
        /// </summary>
        private ArrayList _items;
        /// <summary>
        /// Item named after the menu itself; it answers the string indexer and AutoPrune, and is
        /// passed as parent to each child.
        /// </summary>
        private KioskMenuItem _menu;
        /// <summary>
        /// Shared by all menus: maps an item name to whether configuration lists it as a menu.
        /// Negative answers are cached as well, and nothing here ever clears the table.
        /// </summary>
        private static Dictionary<string, bool> _isMenu = new Dictionary<string, bool>();
		#endregion Variables

		#region Constructors

		/// <summary>
		/// Creates a menu for the configured menu give the menu name as specified in the
		/// configuration settings.
		/// </summary>
		/// <param name="menuName"></param>
		public KioskMenu(string menuName)
		{
            _menu = new KioskMenuItem(menuName);
            _items = new ArrayList();
            // An unconfigured menu yields an empty array, giving a menu whose Count is zero.
            string[] itemNames = GetItemNamesForMenu(menuName);
            foreach (string itemName in itemNames)
            {
                _items.Add(new KioskMenuItem(itemName, _menu));
            }
		}

		#endregion Constructors

		#region Properties

        public int Count
        {
            get { return _items.Count; }
        }

        public KioskMenuItem this[int index]
        {
            get
            {
                // Out-of-range indexes return null instead of throwing.
                if (index < 0) return null;
                if (index >= this.Count) return null;
                return (KioskMenuItem)_items[index];
            }
        }
        public string this[string setting]
        {
            get
            {
                if (_menu == null) return null;
                return _menu[setting];
            }
        }

        /// <summary>
        /// Get the menu item by menuItem name. May return null, if item is missing.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public KioskMenuItem GetMenuItemByName(string name)
        {
            KioskMenuItem mItem = null;
            for (int i = 0; i < Count; i++)
            {
                KioskMenuItem item = _items[i] as KioskMenuItem;
                // Returns the first match only, so later items with the same name are not reached.
                // The comparison is ordinal and case-sensitive.
                if (item != null && item.ItemName != null && item.ItemName == name)
                {
                    mItem = item;
                    break;
                }
            }
            return mItem;
        }
		#endregion Properties

		#region Private Functions
        internal bool AutoPrune
        {
            get
            {
                string value = _menu["AutoPrune"];
                if (value == null) return false;
                // A missing setting means false. Text other than true or false (case-insensitive,
                // whitespace allowed) makes Boolean.Parse throw FormatException.
                return Boolean.Parse(value);
            }
        }
        internal void Append(KioskMenuItem item)
        {
            _items.Add(item);
        }
        internal void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }
        internal static bool IsMenu(string itemName)
        {
            // The cached answer wins, so configuration is read at most once per name.
            if (_isMenu.ContainsKey(itemName))
            {
                return _isMenu[itemName];
            }
            string value = Cfg.GetString(MenuConfig, itemName);
            if (value == null || value.Length == 0)
            {
                // The extension set is consulted only if its file exists. On a miss it is reloaded
                // once and read again.
                if (System.IO.File.Exists(PathAccessor.Qualify(Cfg.CfgMgr.GetCfgSetLocation("MenuManagerExtension"))))
                    {
                        value = Cfg.GetString(MenuConfigExt, itemName);
                        if (value == null)
                        {
                            Cfg.ReloadConfigSet("MenuManagerExtension");
                            value = Cfg.GetString(MenuConfigExt, itemName);
                        }
                }
            }
            // Any non-null value counts as a menu, including an empty string left in place when
            // the extension file is absent.
            _isMenu[itemName] = (value != null);
             return (value != null);
        }

        internal static string[] GetItemNamesForMenu(string menuName)
        {
            string value = Cfg.GetString(MenuConfig, menuName);
            if (value == null || value.Length == 0)
            {
                if (System.IO.File.Exists(PathAccessor.Qualify(Cfg.CfgMgr.GetCfgSetLocation("MenuManagerExtension")))) /*Do a quick test to see if we used a menuextension configset that we need to load up*/
                    {
                        value = Cfg.GetString(MenuConfigExt, menuName);
                        if (value == null)
                        {
                            Cfg.ReloadConfigSet("MenuManagerExtension"); /*sometimes the opject was registered then created, so we reload to get the config preceding this object.*/
                            value = Cfg.GetString(MenuConfigExt, menuName);
                        }
                }
            }
            if (value == null || value.Length == 0)
            {
                return new string[0];
            }
            else
            {
                // Names are split on commas without trimming: "A,B" gives "A" and "B", while "A,
                // B" gives "A" and " B".
                return value.Split(',');
            }
        }
		#endregion Private Functions

	}
}
