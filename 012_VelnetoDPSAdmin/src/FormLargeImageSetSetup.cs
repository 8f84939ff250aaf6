/*
 * Kiosk setup screen for picking the default sort of large image sets: no sort, by folder or by
 * date. Three toggle buttons act as one radio group. On activation the form reads the current
 * mode, as an enum name string, from its controller and checks the matching button. A click keeps
 * one button checked and enables Save. Save writes the checked mode back through the controller
 * and then calls SaveBtnClicked. Cancel only calls CancelBtnClicked. The nested IController
 * declares what the controller must supply.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.ApplicationBlocks.UIProcess;


using Velneto.DPS.AppObjects;
using Velneto.DPS.CommonForms;

using Velneto.PM.Common.Session;
using Velneto.PM.GUIComponents;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Media;

namespace Velneto.DPS.Admin
{
	/// <summary>
	/// Setup form for the default sort view of large image sets.
	/// </summary>
	public class FormLargeImageSetSetup : FormSetupBase, IKioskViewTransition 
	{
		#region Properties
	    /// <summary>
	    /// Set by SettingChanged and cleared each time the view is activated.
	    /// </summary>
	    bool m_haveChanges;
        private LoggingHelper m_log;



        private IController MyController
		{
			// The as cast gives null when the attached controller does not implement the nested
			// IController.
			get { return Controller as IController; }
		}

		#endregion



        public FormLargeImageSetSetup(ViewSettings viewSettings)
            : base(viewSettings)
        {
            InitializeComponent();

            m_log = new LoggingHelper("FormLargeImageSetup");
        }


		#region View Transition routines

        public void KioskViewActivated()
        {
            String sortViewMode = "";
            try
            {
                // If the read fails, the error is logged and the mode stays empty, which matches
                // none of the branches below.
                sortViewMode = MyController.LargeImageSetSortViewMode;
            }
            catch (Exception e)
            {
                m_log.LogErr("Problem in getting Large Image View Mode" + e.ToString());
            }

            // Matching is done on SortViewMode enum names; a string that matches no name leaves
            // the buttons as they were.
            if (sortViewMode == SortViewMode.SortByFolder.ToString())
            {
                btnEnableSortFolder.Checked = true;
                btnEnableNoSort.Checked = false;
                btnEnableSortDate.Checked = false;
            }
            else if(sortViewMode == SortViewMode.SortByDate.ToString()){
                btnEnableSortFolder.Checked = false;
                btnEnableNoSort.Checked = false;
                btnEnableSortDate.Checked = true;
            }
            else if (sortViewMode == SortViewMode.NoSort.ToString())
            {
                btnEnableSortFolder.Checked = false;
                btnEnableNoSort.Checked = true;
                btnEnableSortDate.Checked = false;
            }


            // Cleared on every activation so Save stays disabled until the user changes something.
            m_haveChanges = false;
            btnSave.Enabled = false;
	}
		#endregion


        #region BUTTONS!

        /// <summary>
        /// Each click handler checks its own button, unchecks the other two, and marks the form as
        /// changed.
        /// </summary>
        private void btnEnableNoSort_Click(object sender, EventArgs e)
        {
            btnEnableNoSort.Checked = true;
            btnEnableSortDate.Checked = false;
            btnEnableSortFolder.Checked = false;
            SettingChanged();
        }

        private void btnEnableSortFolder_Click(object sender, EventArgs e)
        {
            btnEnableSortFolder.Checked = true;
            btnEnableSortDate.Checked = false;
            btnEnableNoSort.Checked = false;
            SettingChanged();
        }

        private void btnEnableSortDate_Click(object sender, EventArgs e)
        {
            btnEnableNoSort.Checked = false;
            btnEnableSortDate.Checked = true;
            btnEnableSortFolder.Checked = false;
            SettingChanged();
        }



        #endregion



        private void btnSave_Click_1(object sender, EventArgs e)
        {
            // Checked in the order folder, date, no sort; if no button is checked, the mode is not
            // written, but SaveBtnClicked is still called.
            if (this.btnEnableSortFolder.Checked)
            {
                MyController.LargeImageSetSortViewMode = SortViewMode.SortByFolder.ToString();

            }
            else if (this.btnEnableSortDate.Checked)
            {
                MyController.LargeImageSetSortViewMode = SortViewMode.SortByDate.ToString();
            }
            else if (this.btnEnableNoSort.Checked)
            {
                MyController.LargeImageSetSortViewMode = SortViewMode.NoSort.ToString();
            }
            
            MyController.SaveBtnClicked();
        }

        private void btnCancel_Click_1(object sender, EventArgs e)
        {
            MyController.CancelBtnClicked();
        }

        /// <summary>
        /// Enables Save after any selection click, even one that reselects the current mode.
        /// </summary>
        private void SettingChanged()
        {
            m_haveChanges = true;
            btnSave.Enabled = true;
        }




        #region Windows Code

        private System.ComponentModel.IContainer components = null;
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox _registerGroup_imgBox;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblDefaultView;
        private Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton btnEnableNoSort;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblNoSort;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblSortFolder;
        private Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton btnEnableSortFolder;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblSortDate;
        private Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton btnEnableSortDate;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._registerGroup_imgBox = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.lblDefaultView = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.btnEnableNoSort = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
            this.lblNoSort = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.lblSortFolder = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.btnEnableSortFolder = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
            this.lblSortDate = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.btnEnableSortDate = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.DatabaseKey = "FormPreview.lblTitle";
            this.lblTitle.TextDatabaseKey = "FormPreview.lblTitle";
            // 
            // btnSave
            // 
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click_1);
            // 
            // btnCancel
            // 
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click_1);
            // 
            // _registerGroup_imgBox
            // 
            this._registerGroup_imgBox.DatabaseKey = "Setup.LargeImageSetup.Background";
            this._registerGroup_imgBox.Location = new System.Drawing.Point(24, 111);
            this._registerGroup_imgBox.Name = "_registerGroup_imgBox";
            this._registerGroup_imgBox.Size = new System.Drawing.Size(456, 255);
            this._registerGroup_imgBox.TabIndex = 306;
            this._registerGroup_imgBox.TabStop = false;
            // 
            // lblDefaultView
            // 
            this.lblDefaultView.DatabaseKey = "Setup.LargeImageSetup.DefaultView";
            this.lblDefaultView.Font = new System.Drawing.Font("Arial", 10F);
            this.lblDefaultView.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Text;
            this.lblDefaultView.ForeColor = System.Drawing.Color.White;
            this.lblDefaultView.IdentifierForControl = null;
            this.lblDefaultView.Location = new System.Drawing.Point(21, 76);
            this.lblDefaultView.Name = "lblDefaultView";
            this.lblDefaultView.Size = new System.Drawing.Size(308, 27);
            this.lblDefaultView.StaticContentControl = true;
            this.lblDefaultView.TabIndex = 308;
            this.lblDefaultView.Text = "Quick Save";
            this.lblDefaultView.TextAlignLocked = false;
            this.lblDefaultView.TextColorKey = null;
            this.lblDefaultView.TextDatabaseKey = "Setup.LargeImageSetup.DefaultView";
            this.lblDefaultView.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Text;
            this.lblDefaultView.TextMargin = 0;
            this.lblDefaultView.TextOpacity = ((byte)(255));
            this.lblDefaultView.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblDefaultView.TextUseParentText = true;
            this.lblDefaultView.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // btnEnableNoSort
            // 
            this.btnEnableNoSort.Checked = false;
            this.btnEnableNoSort.DatabaseKey = "CommonAdminForm.RadioButton";
            this.btnEnableNoSort.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.btnEnableNoSort.Hilighted = false;
            this.btnEnableNoSort.IdentifierForControl = null;
            this.btnEnableNoSort.Location = new System.Drawing.Point(43, 142);
            this.btnEnableNoSort.Name = "btnEnableNoSort";
            this.btnEnableNoSort.Size = new System.Drawing.Size(40, 52);
            this.btnEnableNoSort.StaticContentControl = true;
            this.btnEnableNoSort.TabIndex = 309;
            this.btnEnableNoSort.Text = null;
            this.btnEnableNoSort.TextAlignLocked = false;
            this.btnEnableNoSort.TextColorKey = null;
            this.btnEnableNoSort.TextDatabaseKey = null;
            this.btnEnableNoSort.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.btnEnableNoSort.TextMargin = 0;
            this.btnEnableNoSort.TextOpacity = ((byte)(255));
            this.btnEnableNoSort.TextTrimming = System.Drawing.StringTrimming.Word;
            this.btnEnableNoSort.TextUseParentText = false;
            this.btnEnableNoSort.Trimming = System.Drawing.StringTrimming.Word;
            this.btnEnableNoSort.Click += new System.EventHandler(this.btnEnableNoSort_Click);
            // 
            // lblNoSort
            // 
            this.lblNoSort.DatabaseKey = "FormLargeImageSet.NoSort";
            this.lblNoSort.Font = new System.Drawing.Font("Arial", 10F);
            this.lblNoSort.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Text;
            this.lblNoSort.ForeColor = System.Drawing.Color.White;
            this.lblNoSort.IdentifierForControl = null;
            this.lblNoSort.Location = new System.Drawing.Point(112, 151);
            this.lblNoSort.Name = "lblNoSort";
            this.lblNoSort.Size = new System.Drawing.Size(308, 27);
            this.lblNoSort.StaticContentControl = true;
            this.lblNoSort.TabIndex = 310;
            this.lblNoSort.Text = "Quick Save";
            this.lblNoSort.TextAlignLocked = false;
            this.lblNoSort.TextColorKey = null;
            this.lblNoSort.TextDatabaseKey = "FormLargeImageSet.NoSort";
            this.lblNoSort.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Text;
            this.lblNoSort.TextMargin = 0;
            this.lblNoSort.TextOpacity = ((byte)(255));
            this.lblNoSort.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblNoSort.TextUseParentText = true;
            this.lblNoSort.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // lblSortFolder
            // 
            this.lblSortFolder.DatabaseKey = "FormLargeImageSet.FolderSort";
            this.lblSortFolder.Font = new System.Drawing.Font("Arial", 10F);
            this.lblSortFolder.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Text;
            this.lblSortFolder.ForeColor = System.Drawing.Color.White;
            this.lblSortFolder.IdentifierForControl = null;
            this.lblSortFolder.Location = new System.Drawing.Point(112, 219);
            this.lblSortFolder.Name = "lblSortFolder";
            this.lblSortFolder.Size = new System.Drawing.Size(308, 27);
            this.lblSortFolder.StaticContentControl = true;
            this.lblSortFolder.TabIndex = 312;
            this.lblSortFolder.Text = "Quick Save";
            this.lblSortFolder.TextAlignLocked = false;
            this.lblSortFolder.TextColorKey = null;
            this.lblSortFolder.TextDatabaseKey = "FormLargeImageSet.FolderSort";
            this.lblSortFolder.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Text;
            this.lblSortFolder.TextMargin = 0;
            this.lblSortFolder.TextOpacity = ((byte)(255));
            this.lblSortFolder.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblSortFolder.TextUseParentText = true;
            this.lblSortFolder.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // btnEnableSortFolder
            // 
            this.btnEnableSortFolder.Checked = false;
            this.btnEnableSortFolder.DatabaseKey = "CommonAdminForm.RadioButton";
            this.btnEnableSortFolder.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.btnEnableSortFolder.Hilighted = false;
            this.btnEnableSortFolder.IdentifierForControl = null;
            this.btnEnableSortFolder.Location = new System.Drawing.Point(43, 210);
            this.btnEnableSortFolder.Name = "btnEnableSortFolder";
            this.btnEnableSortFolder.Size = new System.Drawing.Size(40, 52);
            this.btnEnableSortFolder.StaticContentControl = true;
            this.btnEnableSortFolder.TabIndex = 311;
            this.btnEnableSortFolder.Text = null;
            this.btnEnableSortFolder.TextAlignLocked = false;
            this.btnEnableSortFolder.TextColorKey = null;
            this.btnEnableSortFolder.TextDatabaseKey = null;
            this.btnEnableSortFolder.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.btnEnableSortFolder.TextMargin = 0;
            this.btnEnableSortFolder.TextOpacity = ((byte)(255));
            this.btnEnableSortFolder.TextTrimming = System.Drawing.StringTrimming.Word;
            this.btnEnableSortFolder.TextUseParentText = false;
            this.btnEnableSortFolder.Trimming = System.Drawing.StringTrimming.Word;
            this.btnEnableSortFolder.Click += new System.EventHandler(this.btnEnableSortFolder_Click);
            // 
            // lblSortDate
            // 
            this.lblSortDate.DatabaseKey = "FormLargeImageSet.DateSort";
            this.lblSortDate.Font = new System.Drawing.Font("Arial", 10F);
            this.lblSortDate.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Text;
            this.lblSortDate.ForeColor = System.Drawing.Color.White;
            this.lblSortDate.IdentifierForControl = null;
            this.lblSortDate.Location = new System.Drawing.Point(112, 288);
            this.lblSortDate.Name = "lblSortDate";
            this.lblSortDate.Size = new System.Drawing.Size(308, 27);
            this.lblSortDate.StaticContentControl = true;
            this.lblSortDate.TabIndex = 314;
            this.lblSortDate.Text = "Quick Save";
            this.lblSortDate.TextAlignLocked = false;
            this.lblSortDate.TextColorKey = null;
            this.lblSortDate.TextDatabaseKey = "FormLargeImageSet.DateSort";
            this.lblSortDate.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Text;
            this.lblSortDate.TextMargin = 0;
            this.lblSortDate.TextOpacity = ((byte)(255));
            this.lblSortDate.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblSortDate.TextUseParentText = true;
            this.lblSortDate.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // btnEnableSortDate
            // 
            this.btnEnableSortDate.Checked = false;
            this.btnEnableSortDate.DatabaseKey = "CommonAdminForm.RadioButton";
            this.btnEnableSortDate.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.btnEnableSortDate.Hilighted = false;
            this.btnEnableSortDate.IdentifierForControl = null;
            this.btnEnableSortDate.Location = new System.Drawing.Point(43, 279);
            this.btnEnableSortDate.Name = "btnEnableSortDate";
            this.btnEnableSortDate.Size = new System.Drawing.Size(40, 52);
            this.btnEnableSortDate.StaticContentControl = true;
            this.btnEnableSortDate.TabIndex = 313;
            this.btnEnableSortDate.Text = null;
            this.btnEnableSortDate.TextAlignLocked = false;
            this.btnEnableSortDate.TextColorKey = null;
            this.btnEnableSortDate.TextDatabaseKey = null;
            this.btnEnableSortDate.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.btnEnableSortDate.TextMargin = 0;
            this.btnEnableSortDate.TextOpacity = ((byte)(255));
            this.btnEnableSortDate.TextTrimming = System.Drawing.StringTrimming.Word;
            this.btnEnableSortDate.TextUseParentText = false;
            this.btnEnableSortDate.Trimming = System.Drawing.StringTrimming.Word;
            this.btnEnableSortDate.Click += new System.EventHandler(this.btnEnableSortDate_Click);
            // 
            // FormLargeImageSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.lblSortDate);
            this.Controls.Add(this.btnEnableSortDate);
            this.Controls.Add(this.lblSortFolder);
            this.Controls.Add(this.btnEnableSortFolder);
            this.Controls.Add(this.lblNoSort);
            this.Controls.Add(this.btnEnableNoSort);
            this.Controls.Add(this.lblDefaultView);
            this.Controls.Add(this._registerGroup_imgBox);
            this.Name = "FormLargeImageSetup";
            this.Text = "FormLargeImageSetup";
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.lblSave, 0);
            this.Controls.SetChildIndex(this.lblCancel, 0);
            this.Controls.SetChildIndex(this.rule, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this._registerGroup_imgBox, 0);
            this.Controls.SetChildIndex(this.lblDefaultView, 0);
            this.Controls.SetChildIndex(this.btnEnableNoSort, 0);
            this.Controls.SetChildIndex(this.lblNoSort, 0);
            this.Controls.SetChildIndex(this.btnEnableSortFolder, 0);
            this.Controls.SetChildIndex(this.lblSortFolder, 0);
            this.Controls.SetChildIndex(this.btnEnableSortDate, 0);
            this.Controls.SetChildIndex(this.lblSortDate, 0);
            this.ResumeLayout(false);

        }
        #endregion







        /// <summary>
        /// Contract the form's controller must implement; the sort mode crosses it as the
        /// SortViewMode name string.
        /// </summary>
        public interface IController
        {
            void CancelBtnClicked();
            void SaveBtnClicked();
            string LargeImageSetSortViewMode { get; set; }
            int LargeImageSetThreshold();
        }




    }
}
