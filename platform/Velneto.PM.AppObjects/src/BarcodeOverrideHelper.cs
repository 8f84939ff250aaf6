using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.AppObjects
{
    /// <summary>
    /// Applies the UPC overrides of priceable items: each value of the BarcodeOverrides config set
    /// (item name = UPC) is written as the UPCOverride value of that item's key in the
    /// PriceableItems config set.
    /// </summary>
    public class BarcodeOverrideHelper
    {
        private static readonly BarcodeOverrideHelper s_instance = new BarcodeOverrideHelper();
        private readonly LoggingHelper m_log = new LoggingHelper("BarcodeOverrideHelper");

        public static BarcodeOverrideHelper Instance
        {
            get { return s_instance; }
        }

        public void UpdateBarcodeOverridesInDB()
        {
            foreach (string item in Cfg.GetValueNames("BarcodeOverrides"))
            {
                string key = @"PriceableItems\" + item;
                if (!Cfg.KeyExists(key) || !Cfg.SetString(key, "UPCOverride", Cfg.GetString("BarcodeOverrides", item)))
                    m_log.LogWarn("No priceable item {0} to take UPC override", item);
            }
        }
    }
}
