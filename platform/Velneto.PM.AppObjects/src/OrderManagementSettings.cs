using System.Globalization;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.AppObjects
{
    /// <summary>
    /// The order management settings, read and written through Cfg in the OrderManSettingsValues
    /// config set: keys DoneOrders (View, KeepDays, MinKeepDays, MaxKeepDays),
    /// DonePhotoGiftingOrders (View, KeepDays) and ResubmitPluginAbandon (Enabled, DaysToKeep,
    /// DaysToKeepMin, DaysToKeepMax). The setters store what they are given; the setup form keeps
    /// the values within the minimum and maximum.
    /// </summary>
    public static class OrderManagementSettings
    {
        public const string DoneOrdersKey = @"OrderManSettingsValues\DoneOrders";
        public const string DonePhotoGiftingOrdersKey = @"OrderManSettingsValues\DonePhotoGiftingOrders";
        public const string ResubmitPluginAbandonKey = @"OrderManSettingsValues\ResubmitPluginAbandon";

        private static readonly LoggingHelper s_log = new LoggingHelper("OrderManagementSettings");

        /// <summary>Whether the customer can see (and resend) done orders.</summary>
        public static bool ViewDoneOrders
        {
            get { return Cfg.GetBool(DoneOrdersKey, "View", false); }
            set { SetBool(DoneOrdersKey, "View", value); }
        }

        /// <summary>Days that done orders are kept.</summary>
        public static int CurrentKeepDoneOrders
        {
            get { return Cfg.GetInt(DoneOrdersKey, "KeepDays", 7); }
            set { SetInt(DoneOrdersKey, "KeepDays", value); }
        }

        public static int MinKeepDoneOrders
        {
            get { return Cfg.GetInt(DoneOrdersKey, "MinKeepDays", 1); }
        }

        public static int MaxKeepDoneOrders
        {
            get { return Cfg.GetInt(DoneOrdersKey, "MaxKeepDays", 30); }
        }

        public static bool ViewDonePhotoGiftingOrders
        {
            get { return Cfg.GetBool(DonePhotoGiftingOrdersKey, "View", false); }
            set { SetBool(DonePhotoGiftingOrdersKey, "View", value); }
        }

        public static int CurrentKeepDonePhotoGiftingOrders
        {
            get { return Cfg.GetInt(DonePhotoGiftingOrdersKey, "KeepDays", 7); }
            set { SetInt(DonePhotoGiftingOrdersKey, "KeepDays", value); }
        }

        /// <summary>Whether abandoned orders are kept for the resubmit plug-in.</summary>
        public static bool ResubmitPluginAbandonEnabled
        {
            get { return Cfg.GetBool(ResubmitPluginAbandonKey, "Enabled", false); }
            set { SetBool(ResubmitPluginAbandonKey, "Enabled", value); }
        }

        /// <summary>Days that active orders are kept for the resubmit plug-in.</summary>
        public static int ResubmitPluginAbandonDaysToKeep
        {
            get { return Cfg.GetInt(ResubmitPluginAbandonKey, "DaysToKeep", 7); }
            set { SetInt(ResubmitPluginAbandonKey, "DaysToKeep", value); }
        }

        public static int ResubmitPluginAbandonDaysToKeepMin
        {
            get { return Cfg.GetInt(ResubmitPluginAbandonKey, "DaysToKeepMin", 1); }
        }

        public static int ResubmitPluginAbandonDaysToKeepMax
        {
            get { return Cfg.GetInt(ResubmitPluginAbandonKey, "DaysToKeepMax", 30); }
        }

        private static void SetBool(string key, string name, bool value)
        {
            Set(key, name, value ? "true" : "false");
        }

        private static void SetInt(string key, string name, int value)
        {
            Set(key, name, value.ToString(CultureInfo.InvariantCulture));
        }

        private static void Set(string key, string name, string value)
        {
            if (!Cfg.SetString(key, name, value))
            {
                s_log.LogWarn("Cannot store {0}\\{1} = {2}", key, name, value);
            }
        }
    }
}
