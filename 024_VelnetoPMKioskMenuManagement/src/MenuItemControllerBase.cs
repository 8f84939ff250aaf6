using System;
using System.Collections.Generic;

namespace Velneto.PM.KioskMenuManagement
{
   /// <summary>
   /// Default controller: it reports Available for every item and product and supplies no settings.
   /// Subclasses override what they need.
   /// </summary>
   [CLSCompliant(false)]
   public class MenuItemControllerBase : IAvailable, IAvailable2, ISettingsSource, IOneTimeSettingsSource
   {
      /// <summary>
      /// Shared per controller instance, and controllers are cached per item name, so this data
      /// lasts across menu builds.
      /// </summary>
      protected Dictionary<string, object> _oneTimeStateData = new Dictionary<string, object>();

      public MenuItemControllerBase()
      {
      }

      #region IOneTimeSettingsSource Members

      public Dictionary<string, object> OneTimeStateData
      {
         get
         {
            return _oneTimeStateData;
         }
         set
         {
            _oneTimeStateData = value;
         }
      }

      #endregion

      #region IAvailable Members

      /// <summary>
      /// Reports the availability of the menu item; available by default.
      /// </summary>
      /// <param name="settings"></param>
      /// <returns></returns>
      /// <remarks>Classes inheriting from this Base class will be able to access KioskMenuItem.Properties
      /// via (settings as KioskMenuItem). The cast may fail and is dependant on what the caller passes.
      /// 
      /// Return Availability.Available if the menu item should be available.
      /// </remarks>		
      public virtual Availability GetAvailability(ISettingsSource settings)
      {
         return Availability.Available;
      }

      #endregion
      #region IAvailable2 Members

      /// <summary>
      /// Reports the availability of the menu item for a given product; available by default.
      /// </summary>
      /// <param name="settings"></param>
      /// <param name="product"></param>
      /// <param name="MMappKey"></param>
      /// <returns></returns>
      public virtual Availability GetAvailabilityForProduct(ISettingsSource settings, string product, string MMappKey)
      {
         return Availability.Available;
      }
      #endregion
      #region ISettingsSource Members

      /// <summary>
      /// Null means no value, and KioskMenuItem then falls back to its overrides and configuration.
      /// </summary>
      public virtual string this[string valName]
      {
         get { return null; }
      }

      #endregion
   }

   [CLSCompliant(false)]
   public class MenuItemControllerBase2 : MenuItemControllerBase, ISettingSource2
   {
      #region ISettingsSource2 Members

      /// <summary>
      /// Null here makes KioskMenuItem try the plain ISettingsSource indexer next.
      /// </summary>
      public virtual string GetSettings(string valueName, KioskMenuItem m)
      {
         return null;
      }

      #endregion
   }

}
