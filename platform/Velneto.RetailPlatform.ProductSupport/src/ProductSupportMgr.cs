using System;
using System.Collections;
using System.Globalization;
using Velneto.RetailPlatform.BusinessObjects;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.ProductSupport
{
    /// <summary>
    /// The products each slot offers per media, kept in the ProductSupport config set:
    /// ProductSupport\Slot{n}\{media}\{product id} with values Category, ServiceLevels (comma
    /// list; empty means every level) and BtcEnabled (whether the product is selected).
    /// </summary>
    public class ProductSupportMgr
    {
        public const string ProductsKey = "ProductSupport";

        private static readonly ProductSupportMgr s_mgr = new ProductSupportMgr();
        private readonly LoggingHelper _log = new LoggingHelper("ProductSupportMgr");

        public static ProductSupportMgr Mgr
        {
            get { return s_mgr; }
        }

        /// <summary>The products of the media on the slot that are in one of the categories and offered at the service level.</summary>
        public ProductSelectionList GetProductList(string[] categories, eMediaType media, int slot, int serviceLevel)
        {
            ProductSelectionList list = new ProductSelectionList();
            string mediaKey = MediaKey(media, slot);
            string[] products = Cfg.GetSubKeyNames(mediaKey) ?? new string[0];
            string level = serviceLevel.ToString(CultureInfo.InvariantCulture);
            foreach (string product in products)
            {
                string key = mediaKey + "\\" + product;
                string levels = Cfg.GetString(key, "ServiceLevels", "");
                if (Array.IndexOf(categories, Cfg.GetString(key, "Category", "")) < 0
                    || (levels.Length > 0 && Array.IndexOf(levels.Split(','), level) < 0))
                    continue;
                list.Add(new ProductSelectionItem(product, slot, Cfg.GetBool(key, "BtcEnabled", false)));
            }
            return list;
        }

        /// <summary>Stores each product's selection flag (BtcEnabled, or Enabled when btcStatus is false).</summary>
        public bool SetProductsStatus(ProductSelectionList list, eMediaType media, bool btcStatus)
        {
            bool ok = true;
            foreach (ProductSelectionItem item in list)
            {
                string key = MediaKey(media, item.Slot) + "\\" + item.ProductID;
                if (!Cfg.SetString(key, btcStatus ? "BtcEnabled" : "Enabled", item.IsBtcEnabled ? "true" : "false"))
                {
                    _log.LogErr("SetProductsStatus: cannot store {0}", key);
                    ok = false;
                }
            }
            return ok;
        }

        private static string MediaKey(eMediaType media, int slot)
        {
            return string.Format(CultureInfo.InvariantCulture, @"{0}\Slot{1}\{2}", ProductsKey, slot, media);
        }
    }

    /// <summary>A product of a selection list and whether it is selected.</summary>
    public class ProductSelectionItem
    {
        public ProductSelectionItem(string productId, int slot, bool isBtcEnabled)
        {
            ProductID = productId;
            Slot = slot;
            IsBtcEnabled = isBtcEnabled;
        }

        public string ProductID { get; private set; }
        public int Slot { get; private set; }
        public bool IsBtcEnabled { get; set; }
    }

    public class ProductSelectionList : CollectionBase
    {
        public void Add(ProductSelectionItem item)
        {
            List.Add(item);
        }
    }
}
