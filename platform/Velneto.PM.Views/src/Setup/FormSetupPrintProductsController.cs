using System;
using System.Collections;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.GUIComponents;

namespace Velneto.PM.Views.Setup
{
    /// <summary>
    /// Controller of the print-products setup screen. A derived controller fills the special
    /// category's two parallel lists in loadCategorySpecial (product ids, and whether each is
    /// selected) and stores them in saveData; the generic screen has no special category.
    /// </summary>
    public class FormSetupPrintProductsController : SetupKioskFormController, FormSetupPrintProducts.IController
    {
        /// <summary>Whether the selection is the products' BTC status.</summary>
        protected bool _btcProducts;
        protected string[] _specialCategories = new string[0];
        protected ArrayList printProductsSpecialProductList = new ArrayList();
        protected ArrayList printProductsSpecialProductSelectedList = new ArrayList();
        /// <summary>Whether the screen has shown the special category's products.</summary>
        protected bool isShownCategorySpecial;

        public FormSetupPrintProductsController(Navigator navigator) : base(navigator)
        {
        }

        protected virtual bool loadCategorySpecial()
        {
            return false;
        }

        protected virtual bool saveData()
        {
            return true;
        }

        public bool LoadSpecialProducts()
        {
            isShownCategorySpecial = loadCategorySpecial() && printProductsSpecialProductList.Count > 0;
            return isShownCategorySpecial;
        }

        public int SpecialProductCount
        {
            get { return isShownCategorySpecial ? printProductsSpecialProductList.Count : 0; }
        }

        public string GetSpecialProduct(int index)
        {
            return Convert.ToString(printProductsSpecialProductList[index]);
        }

        public bool GetSpecialProductSelected(int index)
        {
            return (bool)printProductsSpecialProductSelectedList[index];
        }

        public void SetSpecialProductSelected(int index, bool selected)
        {
            printProductsSpecialProductSelectedList[index] = selected;
        }

        public bool SaveAllData()
        {
            return saveData();
        }

        // The generic screen's option sections (favorites, batch enlargement, default sizes,
        // check dialogs) are not part of this screen; derived controllers answer for them.
        public virtual bool getPrintProductsShowFavorites()
        {
            return false;
        }

        public virtual bool getPrintProductsShowToggleBatchEnlargement()
        {
            return false;
        }

        public virtual bool getPrintProductsShowStdDefaultSize()
        {
            return false;
        }

        public virtual bool getSquarePrintProductsShowDefaultSize()
        {
            return false;
        }

        public virtual bool getPrintProductsShowStandardCheckDialog()
        {
            return false;
        }

        public virtual bool getSquarePrintProductsShowCheckDialog()
        {
            return false;
        }

        public virtual bool getPrintProductsShowPhotoIDCheckDialog()
        {
            return false;
        }
    }
}
