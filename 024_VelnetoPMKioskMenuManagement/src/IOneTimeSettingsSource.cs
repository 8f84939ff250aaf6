using System.Collections.Generic;


namespace Velneto.PM.KioskMenuManagement
{
   ///<summary> This is used throw just a time Menu Items
   ///such as ISV's or Image counts or theme selctions </summary>
   public interface IOneTimeSettingsSource
   {
      /// <summary>
      /// The setter replaces the whole dictionary, so references held to the earlier dictionary
      /// stop seeing updates.
      /// </summary>
      Dictionary<string, object> OneTimeStateData
      {
         get;
         set;
      }
   }
}
