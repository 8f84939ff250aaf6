/*
 * Builds and saves the mounted photo panel product selection from thermal and poster media on the
 * DPS slot. The constructor records which media have an enabled destination. loadCategorySpecial
 * then fills two parallel lists of product IDs and enabled flags, with thermal entries first and
 * poster entries after them. The shared base form edits the flags, and saveData copies them back
 * onto the cached per-media lists, writes them through ProductSupportMgr and raises a
 * configuration-changed notice. The remaining overrides hide base dialogs and default-size
 * options.
 */
using System;
using System.Collections;
using Velneto.RetailPlatform.ProductSupport;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.DestinationSupport;
using Velneto.RetailPlatform.MultiheadHelper;
using Velneto.RetailPlatform.ConfigMonitor;
using Velneto.PM.AppObjects;
using Velneto.RetailPlatform.BusinessObjects;

namespace Velneto.PM.Views.Setup.MultiPanelXL
{
    public class FormSetupMultiPanelPrintProductsXLController : FormSetupPrintProductsController, FormSetupPrintProducts.IController
    {
        /// <summary>
        /// Set once in the constructor. A media with no enabled destination is never loaded or
        /// saved.
        /// </summary>
        private bool _isThermalEnabled;
        private bool _isPosterEnabled;
        /// <summary>
        /// Cached lists from the last load. saveData writes flags back onto these same item
        /// objects, so loadCategorySpecial must have run first.
        /// </summary>
        private ProductSelectionList _thermalList;
        private ProductSelectionList _posterList;

        public FormSetupMultiPanelPrintProductsXLController(Navigator navigator) : base(navigator)
        {
            _btcProducts = true;
            // The only category queried, for both media.
            _specialCategories = new string[] { "ProdCat_MountedPhotoPanelProducts" };
            _isThermalEnabled = IsMediaEnabled(eMediaType.eThermal);
            _isPosterEnabled = IsMediaEnabled(eMediaType.ePoster);
        }

        protected override bool loadCategorySpecial()
        {
            // Fresh lists on every load, so no entries from an earlier load remain. Index i of
            // both lists describes the same product.
            printProductsSpecialProductList = new ArrayList();
            printProductsSpecialProductSelectedList = new ArrayList();
            // Computed once and reused for both media queries.
            int serviceLevel = GetServiceLevel();

            if (_isThermalEnabled)
            {
                _thermalList = ProductSupportMgr.Mgr.GetProductList(_specialCategories, eMediaType.eThermal, (int)MultiheadHelper.DPSSlot, serviceLevel);

                if (_thermalList != null)
                {
                    foreach (ProductSelectionItem psl in _thermalList)
                    {
                        printProductsSpecialProductList.Add(psl.ProductID);
                        printProductsSpecialProductSelectedList.Add(psl.IsBtcEnabled);
                    }
                }
            }

            // Appended after the thermal entries. With 3 thermal items, the first poster item
            // lands at index 3.
            if (_isPosterEnabled)
            {
                _posterList = ProductSupportMgr.Mgr.GetProductList(_specialCategories, eMediaType.ePoster, (int)MultiheadHelper.DPSSlot, serviceLevel);

                if (_posterList != null)
                {
                    foreach (ProductSelectionItem psl in _posterList)
                    {
                        printProductsSpecialProductList.Add(psl.ProductID);
                        printProductsSpecialProductSelectedList.Add(psl.IsBtcEnabled);
                    }
                }
            }

            return true;
        }

        protected override bool saveData()
        {
            // Nothing is written if the special category was never shown.
            if (isShownCategorySpecial)
            {
                if (_isThermalEnabled)
                {
                    SetProductSelectionList(_thermalList, eMediaType.eThermal);
                }

                if (_isPosterEnabled)
                {
                    SetProductSelectionList(_posterList, eMediaType.ePoster);
                }

                // Sent only after every enabled media has been written.
                SystemConfigurationMonitor configMonitor = new SystemConfigurationMonitor(false);
                configMonitor.NotifyConfigurationChanged("FormSetupMultiPanelPrintProductsXLController");
            }
            return true;
        }

        public override bool getPrintProductsShowFavorites()
        {
            return false;
        }

        public override bool getPrintProductsShowToggleBatchEnlargement()
        {
            return false;
        }

        public override bool getPrintProductsShowStdDefaultSize()
        {
            return false;
        }

        public override bool getSquarePrintProductsShowDefaultSize()
        {
            return false;
        }

        public override bool getPrintProductsShowStandardCheckDialog()
        {
            return false;
        }

        public override bool getSquarePrintProductsShowCheckDialog()
        {
            return false;
        }

        public override bool getPrintProductsShowPhotoIDCheckDialog()
        {
            return false;
        }

        /// <summary>
        /// Poster products are looked up after the thermal entries, so a product ID that appears
        /// under both media takes the flag from its own media's entry.
        /// </summary>
        private void SetProductSelectionList(ProductSelectionList productSelectionList, eMediaType media)
        {
            if (productSelectionList == null ||
                productSelectionList.Count == 0 ||
                printProductsSpecialProductList == null ||
                printProductsSpecialProductList.Count == 0 ||
                printProductsSpecialProductSelectedList == null ||
                printProductsSpecialProductSelectedList.Count == 0)
                return;

            int index;
            // With 3 thermal items, the poster search starts at index 3. Thermal searches start at
            // 0.
            int startIndex = (media == eMediaType.ePoster && _isThermalEnabled && _thermalList != null) ? _thermalList.Count : 0;
            foreach (ProductSelectionItem psl in productSelectionList)
            {
                // IndexOf returns the first match at or after startIndex, or -1 when the ID is
                // absent, in which case the item keeps its current flag.
                index = printProductsSpecialProductList.IndexOf(psl.ProductID, startIndex);
                if (index >= 0 &&
                    index < printProductsSpecialProductSelectedList.Count)
                {
                    psl.IsBtcEnabled = (bool)printProductsSpecialProductSelectedList[index];
                }
            }

            // Writes the whole list, including items whose ID was not found.
            ProductSupportMgr.Mgr.SetProductsStatus(productSelectionList, media, true);
        }

        private int GetServiceLevel()
        {
            // Maps the configured setting text to the level passed to GetProductList. Any
            // unrecognized text yields 5.
            switch (BtcSettings.Instance.MountedPhotoPanelsServiceLevelType)
            {
                case "One Hour Service":
                    return 3;
                case "Same Day Service":
                    return 4;
                case "Multi Day Service":
                    return 6;
                default:
                    return 5;
            }
        }

        private bool IsMediaEnabled(eMediaType mediaType)
        {
            string[] allKeys;
            bool success = DestinationMgr.Mgr.GetEnabledDestinationsForMediaType(mediaType, (int)MultiheadHelper.DPSSlot, out allKeys);
            // True only when the lookup succeeds and returns at least one destination key.
            return success && allKeys != null && allKeys.Length > 0;
        }
    }
}
