/*
 * Coordinates menu building and availability for the kiosk. One lazily created instance, reached
 * through Mgr, caches three things: controllers per item name, availability results per cache key,
 * and the built root menu. MakeMenu walks configured menus depth-first: it asks each item's
 * controller (created by reflection from its ControllerType setting) for an Availability, recurses
 * into available submenus, collapses single-choice submenus according to OrphanBehavior, then
 * prunes unavailable and duplicate items. HealthCheckMenu covers one level without pruning. Item
 * setting lookups call back into MenuItemOverrideLookup, which can swap a value for a configured
 * override.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.KioskMenuManagement
{
	public class KioskMenuManager
	{
        private const string CFGMenuItemOverridesKey = @"MenuManagerOverrides\MenuItemOverrides\OverrideItems";
        private const string ItemConfig = @"MenuManager\MenuItems";
        #region Var's and ctor

		private LoggingHelper _log;
        private static KioskMenuManager _mgr = null;
        /// <summary>
        /// Maps item name to controller instance. Entries are added only when creation succeeds, so
        /// a failed creation is tried again on the next lookup.
        /// </summary>
        private Hashtable _controllers;
        /// <summary>
        /// Availability keyed by KioskMenuItem.AvailabilityCacheKey (the plain item name or
        /// parent__item); used only when CacheAvailability is true.
        /// </summary>
        private Hashtable _menuItemAvailable;
        private bool _cacheAvailability;
        /// <summary>
        /// One line per availability decision, gathered during a build and written to the info log
        /// by MakeMenu.
        /// </summary>
        private StringBuilder _menuStatus;
        /// <summary>
        /// Last built root menu, returned by MakeMenu(RootMenu) until ClearCachedRootMenu is
        /// called.
        /// </summary>
        private KioskMenu _cachedRootMenu;

        /// <summary>
        /// Asset tag to override definition, filled once in the constructor.
        /// </summary>
        private Dictionary<string, KioskMenuItemOverride> _menuItemOverrides;


		protected KioskMenuManager()
		{
			this._log = new LoggingHelper("KioskMenuManager");
            _controllers = new Hashtable();
            _menuItemAvailable = new Hashtable();
            // Read once, so a later change to CacheAvailability has no effect on this instance.
            _cacheAvailability = Cfg.GetBool("MenuManager\\Settings", "CacheAvailability", true);
            _menuStatus = new StringBuilder();
            LoadMenuItemOverrides();
		}
        #endregion Var's and ctor

        #region Properties

        public static KioskMenuManager Mgr
        {
            get
            {
                // Created on first access and shared afterwards; construction reads configuration
                // and loads the overrides.
                if (_mgr == null)
                {
                    _mgr = new KioskMenuManager();
                }
                return _mgr;
            }
        }

        public KioskMenu MakeMenu(string menuName)
        {
            // Only the root menu is cached; every other name is rebuilt on each call. RootMenu
            // itself is read from configuration on every call.
            if (menuName.Equals(RootMenu) && _cachedRootMenu != null)
            {
                return _cachedRootMenu;
            }

            // The stack holds the names currently being built, for cycle detection. The menus
            // table collects every built menu by name, so the loop below can find submenus.
            Stack stack = new Stack();
            Hashtable menus = new Hashtable();
            KioskMenu rootMenu = MakeMenu(menuName, stack, menus);

            // While the menu holds one item that is itself a menu and AutoPrune is true, the child
            // menu replaces it. For example, root holding only X, where X lists Y and Z, returns
            // X's menu. AutoPrune is read from the current menu's own settings on each round.
            while (rootMenu.Count == 1 && rootMenu[0].IsMenu && rootMenu.AutoPrune)
            {
                // auto-promote the only choice
                rootMenu = (KioskMenu)menus[rootMenu[0].ItemName];
            }
            if (menuName.Equals(RootMenu))
            {
                _cachedRootMenu = rootMenu;
            }
            return rootMenu;
        }

        /// <summary>
        /// Builds a menu for health checks, with the availability of every item set but nothing pruned.
        /// </summary>
        /// <param name="menuName"></param>
        /// <returns></returns>
        public KioskMenu HealthCheckMenu(string menuName)
        {
            Stack stack = new Stack();
            Hashtable menus = new Hashtable();
            KioskMenu rootMenu = MakeHealthCheckMenu(menuName, stack, menus);
            return rootMenu;
        }

        public void ClearCachedRootMenu()
        {
            _cachedRootMenu = null;
        }

        public void ClearAvailabilityCache(string menuName)
        {
            // With caching off nothing was stored, so there is nothing to clear.
            if (!_cacheAvailability) return;
            string[] itemNames = KioskMenu.GetItemNamesForMenu(menuName);

            for (int i=0; i<itemNames.Length; i++)
            {
                // An item may be cached under its plain name or under menu__item, so both keys are
                // removed; submenus are cleared recursively.
                _menuItemAvailable.Remove(itemNames[i]);
                _menuItemAvailable.Remove(KioskMenuItem.CreateAvailablitiyCacheName(menuName, itemNames[i]));
                if (KioskMenu.IsMenu(itemNames[i]))
                {
                    ClearAvailabilityCache(itemNames[i]);
                }
            }
        }

        public Availability GetMenuItemAvailability(string menuItemName)
        {
            if (MenuItemExists(menuItemName))
            {
                // A fresh item with no parent, so its cache key is the plain name and shares
                // cached results with menu items of that name.
                KioskMenuItem item = new KioskMenuItem(menuItemName);
                return MenuItemAvailable(item);
            }
            else
            {
                _log.LogWarn("GetMenuItemAvailability: MenuItemName argument not valid: " + menuItemName);
                return Availability.NotAvailableUnknown;
            }
        }
        /// <summary>
        /// use this version of GetMenutItemAvailability where you need to get further details on the KioskItem.
        /// for example akiosk menuitem may have a controller of a different type and those members we would want use afterwards.
        /// </summary>
        /// <param name="menuItemName"></param>
        /// <param name="availableKioskMenuItem"></param>
        /// <returns></returns>
        public Availability GetMenuItemAvailability(string menuItemName, out KioskMenuItem availableKioskMenuItem)
        {
            // Set only when the result is Available, so callers can reach the item's Controller or
            // settings afterwards.
            availableKioskMenuItem = null;
            if (MenuItemExists(menuItemName))
            {
                KioskMenuItem item = new KioskMenuItem(menuItemName);
                Availability a = MenuItemAvailable(item);
                if (a == Availability.Available)
                {
                    //// set the out param to the available KioskMenuItem
                    availableKioskMenuItem = item;
                }
                return a;
            }
            else
            {
                _log.LogWarn("GetMenuItemAvailability: MenuItemName argument not valid: " + menuItemName);
                return Availability.NotAvailableUnknown;
            }
        }

        public Availability GetMenuItemAvailabilityForProduct(string menuItemName, string productName)
        {
            if (MenuItemExists(menuItemName))
            {
                KioskMenuItem item = new KioskMenuItem(menuItemName);
                // Product checks run only for an item that is available in general.
                Availability a = MenuItemAvailable(item);

                if (a != Availability.Available)
                {
                    return a;
                }
                else
                {
                    // A configured ControllerType is required; items without one report
                    // NotAvailableUnknown rather than Available.
                    if (!ItemHasController(item.ItemName))
                    {
                        return Availability.NotAvailableUnknown;
                    }
                    // only controllers that support product specific availability are asked here
                    IAvailable2 controller = _controllers[item.ItemName] as IAvailable2;
                    // If the controller table has no entry for the item, or the entry doesn't
                    // implement IAvailable2, control falls through to NotAvailableUnknown.
                    ISettingsSource src = (ISettingsSource)item;
                    if (controller != null && src != null)
                    {
                        string temp = src["ProductCategories"];
                        // A blank or missing ProductCategories setting means the item declares no
                        // product support.
                        if (temp == null || temp.Trim().Length == 0)
                        {
                            return Availability.NotAvailableUnknown;
                        }
                        else
                        {
                            Availability avail = controller.GetAvailabilityForProduct(src, productName, item.ItemName);
                            return avail;
                        }
                    }

               }
            }
            return Availability.NotAvailableUnknown;

        }

        /// <summary>
        /// Name of the root menu, read from the MainMenuSettings section, value MenuManager; defaults to "root".
        /// </summary>
        public string RootMenu
        {
            get
            {
                return Cfg.GetString("MainMenuSettings", "MenuManager", "root");
            }

        }



        #endregion Properties


        /// <summary>
        /// if at the menu item level, there may be a override of the typically defined value in menu item config. provide an override here - this does not change anything on disc, but is honored in
        /// the is working memory when making the menu
        /// </summary>
        /// <param name="assetTag"></param>
        /// <param name="parentName"></param>
        /// <returns></returns>
        public string MenuItemOverrideLookup(string assetTag, string parentName)
        {
            // Starts as the input, so any path that finds no override returns the value unchanged,
            // null and empty included.
            string value = assetTag;
            try
            {
                if (!string.IsNullOrEmpty(assetTag) && _menuItemOverrides != null && _menuItemOverrides.ContainsKey(assetTag))
                {
                    KioskMenuItemOverride item = _menuItemOverrides[assetTag];
                    string helperType = item.GetHelperType();
                    // The configured helper type is loaded and instantiated afresh on every lookup
                    // and asked about the override item. A type that can't be loaded, or that
                    // isn't IAvailable, throws into the catch.
                    if (!string.IsNullOrEmpty(helperType))
                    {
                        //// get the availability helper type
 
                        Type type = Type.GetType(helperType,true);
                        if (type != null)
                        {
                           //// create instance of the helper, which decides the availability of the override
                           
                            IAvailable availableController = (IAvailable)System.Activator.CreateInstance(type);
                            if (availableController != null)
                            {
                                if (availableController.GetAvailability(item) == Availability.Available)
                                {
                                    // GetOverrideValue gives null when no Override value is
                                    // configured, so an available helper without one yields null.
                                    value = item.GetOverrideValue();
                                }
                                else 
                                {
                                    //// this is where we are falling back the the assetTag since overrideVale not available
                                    //// we don't want to redefine the last part of Item tag; e.g, if item = Kiosk.DaysAvailability.Option-2 and it's availability doesn't check then
                                    //// don't return the item itself.
                                    if (parentName != null && value.StartsWith(parentName))
                                    {
                                        // Replace removes every occurrence of parentName, not only
                                        // the prefix: parent "P" with value "PxP" gives "x".
                                        value = value.Replace(parentName, "");
                                    }
                                }
                            }
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                // The value is returned as it stood when the exception was raised.
                _log.LogErr("MenuItemOverrideLookup: ex:{0}", ex.Message);
            }
            return value;
        }


        #region Recurse and Evaluate
        private KioskMenu MakeMenu(string menuName, Stack stack, Hashtable menus)
        {
            // A name already on the stack means a menu contains itself. Returning null makes
            // ResolveMenuItem mark the item NotAvailableContent.
            if (stack.Contains(menuName))
            {
                _log.LogErr("Circular reference in menu structure: {0}", menuName);
                return null;
            }
            stack.Push(menuName);
            KioskMenu result = new KioskMenu(menuName);
            // Registered before recursion, so the public MakeMenu can later promote into it by
            // name.
            menus[menuName] = result;

            for (int i = 0; i < result.Count; i++)
            {
                bool allowOrphanPromotion = true;
                // OrphanBehavior of not-allowed on the item stops its own single-child submenu
                // from being collapsed. Otherwise the child's OrphanBehavior decides how
                // collapsing happens.
                string value = result[i]["OrphanBehavior"];
                if (value != null)
                {
                    if (value.ToLower() == "not-allowed")
                    {
                        allowOrphanPromotion = false; // not allowed to promote this orphan
                    }
                }
                ResolveMenuItem(result[i], stack, menus, allowOrphanPromotion);
            }
            // The stack still holds this menu, so Count 1 is the requested menu and 2 is a direct
            // submenu. Status lines are flushed there, covering the deeper levels too.
            if (stack.Count <= 2 && _menuStatus.Length > 0)
            {
                _log.LogInfo(_menuStatus.ToString());
                _menuStatus.Length = 0;  // Clear the buffer
            }

            // Prune unavailable items from the list
            int count = result.Count;
            // Iterates backwards so a removal doesn't shift items not yet checked; each status was
            // set by ResolveMenuItem above.
            for (int i = count - 1; i >= 0; i--)
            {
                if (result[i].GetAvailability(null) != Availability.Available)
                {
                    result.RemoveAt(i);
                }
            }
            //// search for duplicates here. not going to clean out the duplicate definitions in config/config set. we need to allow for overrides in the same level of config/configSet (not having to use additional configset),
            //// and since config read is as first one found, here's is where we need to remove the 'lower' config found. in bottom up search, remove the last found one
            count = result.Count;
            // Keeps the first occurrence of each name. For [A, B, A], index 2 matches A at 0 and
            // the list becomes [A, B]. Removing at i leaves lower indexes unchanged.
            for (int i = count-1; i >0; i--)
            {
                bool wasRemoved = false; 
                for (int n = i - 1; n >= 0; n--)
                {
                    if (result[i].ItemName.Equals(result[n].ItemName))
                    {
                        wasRemoved = true;
                    }
                }
                if (wasRemoved)
                {
                    result.RemoveAt(i);
                }

            }
            stack.Pop();
            return result;
        }

        private KioskMenu MakeHealthCheckMenu(string menuName, Stack stack, Hashtable menus)
        {
            if (stack.Contains(menuName))
            {
                _log.LogErr("Circular reference in menu structure: {0}", menuName);
                return null;
            }
            stack.Push(menuName);
            KioskMenu result = new KioskMenu(menuName);
            menus[menuName] = result;

            // Only this level is built: submenus are not recursed into or collapsed, and
            // unavailable items stay with their own status.
            for (int i = 0; i < result.Count; i++)
            {
                result[i].SetAvailability(MenuItemAvailable(result[i]));
            }

            int count = result.Count;
            // Same first-occurrence duplicate removal as MakeMenu.
            for (int i = count - 1; i > 0; i--)
            {
                bool wasRemoved = false;
                for (int n = i - 1; n >= 0; n--)
                {
                    if (result[i].ItemName.Equals(result[n].ItemName))
                    {
                        wasRemoved = true;
                    }
                }
                if (wasRemoved)
                {
                    result.RemoveAt(i);
                }
            }
            stack.Pop();
            return result;
        }

        private Availability MenuItemAvailable(KioskMenuItem item)
        {
            Availability avail = Availability.Available;
            // A cached result is reused unless the item name contains both photobook and upsell;
            // such items are recomputed every time.
            if (_cacheAvailability && _menuItemAvailable.Contains(item.AvailabilityCacheKey))
            {
                if (!item.ToString().Contains("photobook") || !item.ToString().Contains("upsell"))
                {
                    return (Availability)_menuItemAvailable[item.AvailabilityCacheKey];
                }
            }
            // An item with no ControllerType setting is Available, and one whose controller can't
            // be created is NotAvailableError. The lookup goes through the item indexer, so a
            // controller or an override can supply the setting.
            if (item["ControllerType"] != null)
            {
                IAvailable controller = GetMenuItemController(item.ItemName);
                if (controller != null)
                {
                    avail = controller.GetAvailability(item);
                }
                else
                {
                    avail = Availability.NotAvailableError;
                }
            }
            if (_cacheAvailability)
            {
                // Stored under the cache key, so items sharing a key share one result.
                _menuItemAvailable[item.AvailabilityCacheKey] = avail;
            }
            _menuStatus.AppendLine("Menu item <" + item.AvailabilityCacheKey + "> " + avail.ToString());

            return avail;
        }

        private void ResolveMenuItem(KioskMenuItem item, Stack stack, Hashtable menus, bool allowpromotion)
        {
            // Availability is decided first; unavailable items and plain leaves stop here.
            item.SetAvailability(MenuItemAvailable(item));
            if ((item.GetAvailability(null) != Availability.Available))
            {
                return;
            }
            // the item is available; a submenu with a single choice may promote or launch that choice
            if (!item.IsMenu)
            {
                return;
            }

            // The recursion prunes the child's unavailable items, so Count counts only available
            // choices.
            KioskMenu childMenu = MakeMenu(item.ItemName, stack, menus);
            if (childMenu == null || childMenu.Count == 0)
            {
                item.SetAvailability(Availability.NotAvailableContent);
            }
            else if (childMenu.Count == 1 && allowpromotion)
            {
                // With one remaining child, the child's OrphanBehavior chooses. auto-promote turns
                // this item into the child: it renames the item and resets its cache key through
                // the ItemName setter. auto-launch keeps this item's name but launches the child
                // and records the child's name. A missing value leaves the submenu as it is.
                KioskMenuItem nextMenuItem = childMenu[0];
                string value = nextMenuItem["OrphanBehavior"];
                if (value != null)
                {
                    switch (value.ToLower())
                    {
                        case "auto-promote":
                            item.ItemName = nextMenuItem.ItemName;
                            item.LaunchItem = nextMenuItem.LaunchItem;
                            break;
                        case "auto-launch":
                            item.LaunchItem = nextMenuItem.LaunchItem;
                            item.OrphanItemName = nextMenuItem.ItemName;
                            break;
                        default:
                            _log.LogWarn("Invalid value for OrphanBehavior, menuItem=" + nextMenuItem.ItemName);
                            break;
                    }
                }
            }
        }

        #endregion Recurse and Evaluate

        #region Controller Lookup

        internal IAvailable GetMenuItemController(string itemName)
        {
            // Only successful creations are stored, so a ControllerType that fails is tried again,
            // and logged again, on each call.
            if (_controllers.ContainsKey(itemName))
            {
                return (IAvailable)_controllers[itemName];
            }
            else
            {
                return CreateMenuItemController(itemName);
            }
        }

        private bool ItemHasController(string itemName)
        {
            string typeName = GetControllerTypeName(itemName);
            return (typeName != null);

        }

        private string GetControllerTypeName(string itemName)
        {
            // Reads raw configuration, bypassing the item indexer, its controller and any
            // overrides.
            return Cfg.GetString(ItemConfig + @"\" + itemName, "ControllerType");
        }

        public bool MenuItemExists(string itemName)
        {
            // True when the item's configuration key exists, whatever it contains.
            return Cfg.KeyExists(ItemConfig + @"\" + itemName);
        }

        private IAvailable CreateMenuItemController(string itemName)
        {
            if (!ItemHasController(itemName))
            {
                return null;
            }
            try
            {
                string typeName = GetControllerTypeName(itemName);
                // Throws when the type can't be loaded; the cast below throws when the instance
                // isn't IAvailable. Both are caught and logged, and null is returned.
                Type type = Type.GetType(typeName, true);
                if (type == null)
                {
                    _log.LogErr("Could not GetType for menu item {0}; type is: {1} ", itemName, typeName);
                    return null;
                }
                IAvailable controller = (IAvailable)Activator.CreateInstance(type);
                if (controller == null)
                {
                    _log.LogErr("Could not create controller for menu item {0}: {1} ", itemName, type.ToString());
                    return null;
                }
                _controllers[itemName] = controller;
                return controller;
            }
            catch (Exception e)
            {
                _log.LogErr("Exception caught while instantiating menu item controller {0} : {1}", itemName,e.ToString());
                return null;
            }

           
        }
        #endregion Controller Lookup

        #region  KioskMenuOverride functions

        /// <summary>
        /// intitialize dictionary of menu overrides. these overrides are available to any KioskmenuItem-typed MenuItem
        /// </summary>
        private void LoadMenuItemOverrides()
        {
            _menuItemOverrides = new Dictionary<string, KioskMenuItemOverride>();
            if (Cfg.KeyExists(CFGMenuItemOverridesKey))
            {
                string[] overrideItemAssets = Cfg.GetSubKeyNames(CFGMenuItemOverridesKey);
                foreach (string asset in overrideItemAssets)
                {
                    // Each subkey name under the overrides key becomes an asset tag whose settings
                    // live at that subkey.
                    _menuItemOverrides.Add(asset, new KioskMenuItemOverride(asset, CFGMenuItemOverridesKey));
                }
            }
        }
        #endregion  KioskMenuOverride functions
    }
}
