/*
 * Provides the admin kiosk screen for installing DVD music, with buttons for installing or
 * replacing everything and a read-only field showing disk usage. Each button click is passed
 * straight to an IController, which the form reaches through the Controller it inherits from its
 * base class. When the kiosk activates the view, the form first calls EnteringForm and then reads
 * DiskSpacePercentage, so the number it shows is read after the controller's entry work has run.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Microsoft.ApplicationBlocks.UIProcess;

using Velneto.RetailPlatform.BusinessObjects;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Gui.WinForm;


namespace Velneto.DPS.Admin
{
	/// <summary>
	/// FormInstallDVDMusic
	/// </summary>
	public class FormInstallDVDMusic : FormSetupBase, IKioskViewTransition
	{
        #region IController interface

        /// <summary>
        /// Contract that the controller behind this view must implement; MyController returns null
        /// when the inherited Controller does not implement it.
        /// </summary>
        public interface IController
        {
            /// <summary>
            /// Called when the form is entered.
            /// </summary>
            void EnteringForm();

            /// <summary>
            /// ShouldShowForm
            /// </summary>
            ViewChange ShouldShowForm();

            /// <summary>
            /// Returns the percentage of disk space used
            /// </summary>
            /// <returns>Percentage</returns>
            int DiskSpacePercentage
            { get; }

            /// <summary>
            /// The Done button has been clicked.
            /// </summary>
            void DoneButtonClick();

            /// <summary>
            /// Raised by the Install All button.
            /// </summary>
            void InstallAllButtonClick();
            /// <summary>
            /// Raised by the Replace All button, which the designer code creates hidden.
            /// </summary>
            void ReplaceAllButtonClick();
        }
        #endregion // IController interface

        /// <summary>
        /// Designer container; Dispose releases it only when it has been created.
        /// </summary>
        private System.ComponentModel.Container components = null;
		#region UI Controls
		private Velneto.RetailPlatform.Gui.WinForm.ImageBox imgInstallMusicPanel;
		private System.Windows.Forms.TextBox editDiskUsage;
		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblDiskUsage;
		private Velneto.RetailPlatform.Gui.WinForm.ImageBox imgDiskUsageField;
		private Velneto.RetailPlatform.Gui.WinForm.ImageButton btnInstallAll;
		private Velneto.RetailPlatform.Gui.WinForm.ImageButton btnReplaceAll;
        #endregion

		#region Initialization
		/// <summary>
		/// Gets the Controller for the view  
		/// </summary>
		private IController MyController
		{
			// Uses "as", so a controller of another type gives null and the next member call
			// throws NullReferenceException.
			get { return Controller as IController; }

		}
        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="viewSettings"></param>
		public FormInstallDVDMusic(ViewSettings viewSettings) : base(viewSettings)
		{
			InitializeComponent();
            // Sets the same title key that InitializeComponent already assigned.
            lblTitle.DatabaseKey = "Setup.InstallPictureDVDMusic2";
            _logger = new LoggingHelper("FormInstallDVDMusic");
		}

        #endregion // Initialization

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		#endregion

        LoggingHelper _logger;



		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.imgInstallMusicPanel = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.editDiskUsage = new System.Windows.Forms.TextBox();
			this.lblDiskUsage = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.imgDiskUsageField = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.btnInstallAll = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
			this.btnReplaceAll = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.DatabaseKey = "Setup.InstallPictureDVDMusic2";
			this.lblTitle.TextDatabaseKey = "Setup.InstallPictureDVDMusic2";
			// 
			// lblSave
			// 
			this.lblSave.DatabaseKey = "CommonForm.Button.Done";
			this.lblSave.TextDatabaseKey = "CommonForm.Button.Done";
			// 
			// btnCancel
			// 
			this.btnCancel.Visible = false;
			// 
			// lblCancel
			// 
			this.lblCancel.Visible = false;
			// 
			// rule
			// 
			this.rule.Visible = false;
			// 
			// imgInstallMusicPanel
			// 
			this.imgInstallMusicPanel.DatabaseKey = "CommonAdminForm.SetupPlatform1";
			this.imgInstallMusicPanel.Location = new System.Drawing.Point(41, 88);
			this.imgInstallMusicPanel.Name = "imgInstallMusicPanel";
			this.imgInstallMusicPanel.Size = new System.Drawing.Size(458, 257);
			this.imgInstallMusicPanel.TabIndex = 190;
			this.imgInstallMusicPanel.TabStop = false;
			// 
			// editDiskUsage
			// 
			this.editDiskUsage.BackColor = System.Drawing.Color.Black;
			this.editDiskUsage.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.editDiskUsage.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.editDiskUsage.ForeColor = System.Drawing.Color.White;
			this.editDiskUsage.Location = new System.Drawing.Point(245, 265);
			this.editDiskUsage.MaxLength = 3;
			this.editDiskUsage.Name = "editDiskUsage";
			this.editDiskUsage.ReadOnly = true;
			this.editDiskUsage.Size = new System.Drawing.Size(56, 22);
			this.editDiskUsage.TabIndex = 192;
			this.editDiskUsage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// lblDiskUsage
			// 
			this.lblDiskUsage.DatabaseKey = "FormInstallPictureDVDMusic.DiskSpaceUsageLabel";
			this.lblDiskUsage.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDiskUsage.FontCategory = Velneto.RetailPlatform.Media.TextCategory.LabelTitle;
			this.lblDiskUsage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
			this.lblDiskUsage.IdentifierForControl = null;
			this.lblDiskUsage.Location = new System.Drawing.Point(134, 216);
			this.lblDiskUsage.Name = "lblDiskUsage";
			this.lblDiskUsage.Size = new System.Drawing.Size(280, 40);
			this.lblDiskUsage.StaticContentControl = true;
			this.lblDiskUsage.TabIndex = 191;
			this.lblDiskUsage.Text = "DfltAreaCodeLbl";
			this.lblDiskUsage.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.lblDiskUsage.TextAlignLocked = false;
			this.lblDiskUsage.TextColorKey = null;
			this.lblDiskUsage.TextDatabaseKey = "FormInstallPictureDVDMusic.DiskSpaceUsageLabel";
			this.lblDiskUsage.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.LabelTitle;
			this.lblDiskUsage.TextMargin = 0;
			this.lblDiskUsage.TextOpacity = ((byte)(255));
			this.lblDiskUsage.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblDiskUsage.TextUseParentText = true;
			this.lblDiskUsage.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// imgDiskUsageField
			// 
			this.imgDiskUsageField.DatabaseKey = "FormPreview.TotalImagesField";
			this.imgDiskUsageField.Location = new System.Drawing.Point(219, 262);
			this.imgDiskUsageField.Name = "imgDiskUsageField";
			this.imgDiskUsageField.Size = new System.Drawing.Size(103, 29);
			this.imgDiskUsageField.TabIndex = 193;
			this.imgDiskUsageField.TabStop = false;
			// 
			// btnInstallAll
			// 
			this.btnInstallAll.DatabaseKey = "Setup.Common.btnButton";
			this.btnInstallAll.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Name;
			this.btnInstallAll.Hilighted = false;
			this.btnInstallAll.IdentifierForControl = null;
			this.btnInstallAll.Location = new System.Drawing.Point(201, 129);
			this.btnInstallAll.Name = "btnInstallAll";
			this.btnInstallAll.Size = new System.Drawing.Size(139, 56);
			this.btnInstallAll.StaticContentControl = true;
			this.btnInstallAll.TabIndex = 194;
			this.btnInstallAll.Text = "SysConfigBtn";
			this.btnInstallAll.TextAlignLocked = false;
			this.btnInstallAll.TextColorKey = null;
			this.btnInstallAll.TextDatabaseKey = "FormInstallPictureDVDMusic.AddAllLabel";
			this.btnInstallAll.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Name;
			this.btnInstallAll.TextMargin = 0;
			this.btnInstallAll.TextOpacity = ((byte)(255));
			this.btnInstallAll.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnInstallAll.TextUseParentText = false;
			this.btnInstallAll.Trimming = System.Drawing.StringTrimming.Word;
			this.btnInstallAll.Click += new System.EventHandler(this.btnInstallAll_Click);
			// 
			// btnReplaceAll
			// 
			this.btnReplaceAll.DatabaseKey = "Setup.Common.btnButton";
			this.btnReplaceAll.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Name;
			this.btnReplaceAll.Hilighted = false;
			this.btnReplaceAll.IdentifierForControl = null;
			this.btnReplaceAll.Location = new System.Drawing.Point(663, 150);
			this.btnReplaceAll.Name = "btnReplaceAll";
			this.btnReplaceAll.Size = new System.Drawing.Size(139, 56);
			this.btnReplaceAll.StaticContentControl = true;
			this.btnReplaceAll.TabIndex = 195;
			this.btnReplaceAll.Text = "SysConfigBtn";
			this.btnReplaceAll.TextAlignLocked = false;
			this.btnReplaceAll.TextColorKey = null;
			this.btnReplaceAll.TextDatabaseKey = "FormInstallPictureDVDMusic.ReplaceAllLabel";
			this.btnReplaceAll.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Name;
			this.btnReplaceAll.TextMargin = 0;
			this.btnReplaceAll.TextOpacity = ((byte)(255));
			this.btnReplaceAll.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnReplaceAll.TextUseParentText = false;
			this.btnReplaceAll.Trimming = System.Drawing.StringTrimming.Word;
			this.btnReplaceAll.Visible = false;
			this.btnReplaceAll.Click += new System.EventHandler(this.btnReplaceAll_Click);
			// 
			// FormInstallDVDMusic
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(1024, 768);
			this.Controls.Add(this.lblDiskUsage);
			this.Controls.Add(this.editDiskUsage);
			this.Controls.Add(this.btnReplaceAll);
			this.Controls.Add(this.btnInstallAll);
			this.Controls.Add(this.imgDiskUsageField);
			this.Controls.Add(this.imgInstallMusicPanel);
			this.Name = "FormInstallDVDMusic";
			this.ShowInTaskbar = false;
			this.Text = "FormInstallDVDMusic";
			this.Controls.SetChildIndex(this.btnSave, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.lblSave, 0);
			this.Controls.SetChildIndex(this.lblCancel, 0);
			this.Controls.SetChildIndex(this.rule, 0);
			this.Controls.SetChildIndex(this.lblTitle, 0);
			this.Controls.SetChildIndex(this.imgInstallMusicPanel, 0);
			this.Controls.SetChildIndex(this.imgDiskUsageField, 0);
			this.Controls.SetChildIndex(this.btnInstallAll, 0);
			this.Controls.SetChildIndex(this.btnReplaceAll, 0);
			this.Controls.SetChildIndex(this.editDiskUsage, 0);
			this.Controls.SetChildIndex(this.lblDiskUsage, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

        #region Event Handlers

        /// <summary>
        /// The two calls must stay in this order, because the percentage is read only after
        /// EnteringForm returns.
        /// </summary>
        public void KioskViewActivated()
        {
            MyController.EnteringForm();
            // The integer is turned into text with a percent sign, so 42 shows as "42%"; MaxLength
            // limits typing only, so a value of 100 still fits.
            editDiskUsage.Text = MyController.DiskSpacePercentage + "%";

        }
        /// <summary>
        /// The inherited Save button, relabelled Done in the designer code, ends the screen through
        /// the controller.
        /// </summary>
        protected override void btnSave_Click(object sender, EventArgs e)
        {
            MyController.DoneButtonClick();
        }
		
		private void btnInstallAll_Click(object sender, System.EventArgs e)
		{
			MyController.InstallAllButtonClick();
		}

		private void btnReplaceAll_Click(object sender, System.EventArgs e)
		{
			MyController.ReplaceAllButtonClick();
		}
        #endregion
	}

}
