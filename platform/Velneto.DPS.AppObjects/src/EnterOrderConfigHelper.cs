using System;
using System.Collections.Generic;
using Velneto.RetailPlatform.Config;

namespace Velneto.DPS.AppObjects
{
    /// <summary>How the images of a large image set are ordered on the order-entry screens.</summary>
    public enum SortViewMode
    {
        SortByFolder,
        SortByDate,
        NoSort
    }

    /// <summary>
    /// Order-entry settings: the large-image-set view (written as soon as it is set), and which
    /// printers can print on an alternate surface or on the front, with the service-level fields
    /// that such a printer offers.
    /// </summary>
    public class EnterOrderConfigHelper
    {
        public const string EnterOrderKey = @"DPSAppObjectsSettings\EnterOrder";

        public static SortViewMode LargeImageSetSortViewMode
        {
            get
            {
                string value = Cfg.GetString(EnterOrderKey, "LargeImageSetSortViewMode", SortViewMode.SortByFolder.ToString());
                try
                {
                    return (SortViewMode)Enum.Parse(typeof(SortViewMode), value, true);
                }
                catch (ArgumentException)
                {
                    return SortViewMode.SortByFolder;
                }
            }
            set { Cfg.SetString(EnterOrderKey, "LargeImageSetSortViewMode", value.ToString()); }
        }

        /// <summary>The number of images from which a set counts as a large image set.</summary>
        public static int LargeImageSetThreshold
        {
            get { return Cfg.GetInt(EnterOrderKey, "LargeImageSetThreshold", 0); }
        }

        public static bool IsDeviceAlternateSurfaceCapable(string deviceName)
        {
            return Cfg.GetBool(DeviceKey(deviceName), "AlternateSurfaceCapable", false);
        }

        public static bool IsDeviceFrontPrintCapable(string deviceName)
        {
            return Cfg.GetBool(DeviceKey(deviceName), "FrontPrintCapable", false);
        }

        public static IEnumerable<string> ServiceLevelAltSurfaceFields
        {
            get { return SplitList(Cfg.GetString(EnterOrderKey, "ServiceLevelAltSurfaceFields", "")); }
        }

        public static IEnumerable<string> ServiceLevelFrontPrintFields
        {
            get { return SplitList(Cfg.GetString(EnterOrderKey, "ServiceLevelFrontPrintFields", "")); }
        }

        /// <summary>The settings key of a device of the DeviceManager.</summary>
        internal static string DeviceKey(string deviceName)
        {
            return Velneto.RetailPlatform.DeviceManager.DeviceManager.DevicesKey + "\\" + deviceName;
        }

        /// <summary>The non-empty trimmed entries of a comma-separated list.</summary>
        internal static List<string> SplitList(string list)
        {
            List<string> items = new List<string>();
            foreach (string item in (list ?? "").Split(','))
            {
                if (item.Trim().Length > 0)
                    items.Add(item.Trim());
            }
            return items;
        }
    }
}
