using System.Collections.Generic;
using System.Drawing;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.GUIComponents;
using Velneto.RetailPlatform.Gui.WinForm;

namespace Velneto.PM.Views.Setup
{
    /// <summary>
    /// Print-products setup screen: one toggle per product of the controller's special category
    /// (checked = selected); the action stores the selection and goes on.
    /// </summary>
    public class FormSetupPrintProducts : SetupKioskFormBase, IKioskViewTransition, IKioskActionSettings
    {
        public interface IController
        {
            bool LoadSpecialProducts();
            int SpecialProductCount { get; }
            string GetSpecialProduct(int index);
            bool GetSpecialProductSelected(int index);
            void SetSpecialProductSelected(int index, bool selected);
            bool SaveAllData();
        }

        /// <summary>
        /// _products and _shown run in parallel: entry i of _shown holds whether toggle i was
        /// checked when it was built.
        /// </summary>
        private readonly List<ImageToggleButton> _products = new List<ImageToggleButton>();
        private readonly List<bool> _shown = new List<bool>();
        private TransparentLabel _heading;

        public FormSetupPrintProducts(ViewSettings viewSettings) : base(viewSettings)
        {
            _heading = new TransparentLabel { Name = "heading", Bounds = new Rectangle(38, 100, 640, 30), ForeColor = Color.White };
            Controls.Add(_heading);
            MessageTextKey = MessageTextKey ?? "FormSetupPrintProducts.Message";
        }

        private IController MyController
        {
            get { return Controller as IController; }
        }

        public void KioskViewActivated()
        {
            bool shown = MyController.LoadSpecialProducts();
            // LoadSpecialProducts returning false switches the heading to the no-products text.
            _heading.TextDatabaseKey = shown ? "FormSetupPrintProducts.Heading" : "FormSetupPrintProducts.NoProducts";
            for (int i = 0; i < MyController.SpecialProductCount; i++)
            {
                ImageToggleButton product = new ImageToggleButton();
                product.Name = "product" + i;
                product.DatabaseKey = "Setup.Checkbox";
                product.TextDatabaseKey = MyController.GetSpecialProduct(i);
                product.ForeColor = Color.White;
                // Toggles fill columns of ten, 320 pixels apart: toggle 13 lands in column 1, row
                // 3, at (379, 314).
                product.Bounds = new Rectangle(59 + (i / 10) * 320, 140 + (i % 10) * 58, 300, 50);
                product.Checked = MyController.GetSpecialProductSelected(i);
                Controls.Add(product);
                product.BringToFront();
                _products.Add(product);
                // PromptForVerify compares against this state.
                _shown.Add(product.Checked);
            }
        }

        public bool ActionVisible
        {
            get { return true; }
        }

        public string ActionTextKey
        {
            get { return "Navigate.Save"; }
        }

        public string ActionGraphicKey
        {
            get { return "Navigate.Action.Done"; }
        }

        /// <summary>
        /// True only when at least one toggle differs from the state it was shown with.
        /// </summary>
        protected override bool PromptForVerify()
        {
            for (int i = 0; i < _products.Count; i++)
            {
                if (_products[i].Checked != _shown[i])
                    return true;
            }
            return false;
        }

        public override void HandleAction()
        {
            // Toggle i was built from controller index i, so the indices line up.
            for (int i = 0; i < _products.Count; i++)
                MyController.SetSpecialProductSelected(i, _products[i].Checked);
            // The selection is stored before the base action moves on.
            MyController.SaveAllData();
            base.HandleAction();
        }
    }
}
