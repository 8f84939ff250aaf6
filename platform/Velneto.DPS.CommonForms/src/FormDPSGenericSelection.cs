using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;

namespace Velneto.DPS.CommonForms
{
    /// <summary>
    /// A setup page of buttons that its controller lists: one image button with its label per
    /// entry, eight to a page with page buttons when there are more, and Done, which goes back.
    /// The title comes from the view's TitleKey attribute.
    /// </summary>
    public class FormDPSGenericSelection : KioskFormBase, IKioskViewTransition, IKioskVersionLabelSettings
    {
        public interface IController
        {
            void EnteringForm();
            int ButtonCount { get; }
            string LabelDatabaseKey(int index);
            string ButtonDatabaseKey(int index);
            void ButtonSelected(int index);
        }

        private const int ButtonsPerPage = 8;
        private static readonly int[] ButtonLefts = { 228, 394, 561, 727 };
        private static readonly int[] ButtonTops = { 142, 362 };

        private ImageBox imgPanel1;
        private ImageBox imgBtnPanel;
        protected TransparentLabel lblTitle;
        protected ImageButton btnDone;
        protected TransparentLabel lblDone;
        protected ImageButton btnPrevPage;
        protected ImageButton btnNextPage;
        private readonly List<System.Windows.Forms.Control> _pageControls = new List<System.Windows.Forms.Control>();
        private int _page;

        public FormDPSGenericSelection()
        {
            InitializeComponent();
        }

        public FormDPSGenericSelection(ViewSettings viewSettings) : base(viewSettings)
        {
            InitializeComponent();
            string titleKey = viewSettings == null ? "" : viewSettings.Navigator.GetAttribute("TitleKey", "");
            if (!string.IsNullOrEmpty(titleKey))
                lblTitle.TextDatabaseKey = titleKey;
        }

        private void InitializeComponent()
        {
            this.imgPanel1 = new ImageBox();
            this.imgBtnPanel = new ImageBox();
            this.lblTitle = new TransparentLabel();
            this.btnDone = new ImageButton();
            this.lblDone = new TransparentLabel();
            this.btnPrevPage = new ImageButton();
            this.btnNextPage = new ImageButton();
            this.SuspendLayout();
            this.imgPanel1.DatabaseKey = "FormStartupServices.StartupPlatform";
            this.imgPanel1.Bounds = new Rectangle(0, 9, 1024, 741);
            this.imgBtnPanel.DatabaseKey = "FormAdminMain.SetupPlatform";
            this.imgBtnPanel.Bounds = new Rectangle(130, 74, 775, 595);
            this.lblTitle.TextDatabaseKey = "FormBase.lblAdmin";
            this.lblTitle.FontCategory = TextCategory.Foreground;
            this.lblTitle.ForeColor = Color.FromArgb(72, 72, 72);
            this.lblTitle.Bounds = new Rectangle(150, 91, 719, 18);
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.btnDone.DatabaseKey = "CommonForm.btnSave";
            this.btnDone.Bounds = new Rectangle(903, 627, 85, 85);
            this.btnDone.Click += new EventHandler(this.btnDone_Click);
            this.lblDone.TextDatabaseKey = "CommonForm.Button.Done";
            this.lblDone.FontCategory = TextCategory.Foreground;
            this.lblDone.ForeColor = Color.FromArgb(72, 72, 72);
            this.lblDone.Bounds = new Rectangle(882, 717, 122, 22);
            this.lblDone.TextAlign = ContentAlignment.TopCenter;
            this.btnPrevPage.DatabaseKey = "FormDPSGenericSelection.PreviousPage";
            this.btnPrevPage.Bounds = new Rectangle(150, 580, 70, 70);
            this.btnPrevPage.Click += delegate { ShowPage(_page - 1); };
            this.btnNextPage.DatabaseKey = "FormDPSGenericSelection.NextPage";
            this.btnNextPage.Bounds = new Rectangle(815, 580, 70, 70);
            this.btnNextPage.Click += delegate { ShowPage(_page + 1); };
            this.AutoScaleBaseSize = new Size(5, 13);
            this.ButtonPlatformVisible = false;
            this.MessageVisible = false;
            this.ClientSize = new Size(1024, 768);
            this.Controls.Add(this.btnPrevPage);
            this.Controls.Add(this.btnNextPage);
            this.Controls.Add(this.lblDone);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.imgBtnPanel);
            this.Controls.Add(this.imgPanel1);
            this.Name = "FormDPSGenericSelection";
            this.ResumeLayout(false);
        }

        private IController MyController
        {
            get { return (IController)Controller; }
        }

        public override bool PreviousVisible
        {
            get { return false; }
        }

        public override bool StartOverVisible
        {
            get { return false; }
        }

        public bool VersionLabelVisible
        {
            get { return true; }
        }

        public void KioskViewActivated()
        {
            MyController.EnteringForm();
            ShowPage(0);
        }

        /// <summary>Puts the buttons of that page (clamped to the pages there are) on the form.</summary>
        protected void ShowPage(int page)
        {
            int count = MyController.ButtonCount;
            int pages = Math.Max(1, (count + ButtonsPerPage - 1) / ButtonsPerPage);
            _page = Math.Max(0, Math.Min(page, pages - 1));
            SuspendLayout();
            foreach (System.Windows.Forms.Control control in _pageControls)
            {
                Controls.Remove(control);
                control.Dispose();
            }
            _pageControls.Clear();
            for (int slot = 0; slot < ButtonsPerPage; slot++)
            {
                int index = _page * ButtonsPerPage + slot;
                if (index >= count)
                    break;
                int left = ButtonLefts[slot % ButtonLefts.Length];
                int top = ButtonTops[slot / ButtonLefts.Length];
                ImageButton button = new ImageButton();
                button.DatabaseKey = MyController.ButtonDatabaseKey(index);
                button.Bounds = new Rectangle(left, top, 85, 85);
                button.Name = "btn" + index;
                button.Click += delegate { MyController.ButtonSelected(index); };
                TransparentLabel label = new TransparentLabel();
                label.TextDatabaseKey = MyController.LabelDatabaseKey(index);
                label.FontCategory = TextCategory.Foreground;
                label.ForeColor = Color.FromArgb(72, 72, 72);
                label.Bounds = new Rectangle(left - 24, top + 88, 139, 57);
                label.TextAlign = ContentAlignment.TopCenter;
                label.Name = "lbl" + index;
                _pageControls.Add(button);
                _pageControls.Add(label);
                Controls.Add(button);
                Controls.Add(label);
                button.BringToFront();
                label.BringToFront();
            }
            btnPrevPage.Visible = _page > 0;
            btnNextPage.Visible = _page < pages - 1;
            btnPrevPage.BringToFront();
            btnNextPage.BringToFront();
            ResumeLayout(false);
        }

        private void btnDone_Click(object sender, EventArgs e)
        {
            HandlePrevious();
        }
    }
}
