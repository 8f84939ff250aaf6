/*
 * Runs an admin setup screen where the operator picks one loaded media type from four toggle
 * buttons that behave as a radio group. Activation asks the controller to prepare, rebuilds a
 * table from the controller's media-type strings to the buttons, and checks the button for the
 * controller's current LoadedMediaType. Each button click enables Save and goes through a reverse
 * lookup to the string overload of UpdateCheckBoxes, which checks that button and writes its type
 * back to the controller. Save with no changes is handled as Cancel.
 */
#region Namespaces
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;

using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Gui.WinForm;
#endregion

namespace Velneto.DPS.Admin
{
    public class FormDVDDispenserSetup : FormSetupBase, IKioskViewTransition
    {
        #region Private Member Variables
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private TransparentLabel lblEnablePictureDVD;
        private TransparentLabel lblEnablePictureCD;
        private ImageToggleButton btnEnablePictureDVD;
        private ImageToggleButton btnEnablePictureCD;
        private TransparentLabel lblAutoDispenserPanel;
        private BorderPanel imgAutoDispenserPanel;
        private LoggingHelper _logger;
        private TransparentLabel lblEnableRetailerCD;
        private ImageToggleButton btnEnableRetailerCD;
        /// <summary>
        /// Set only by SettingChanged and cleared on activation; btnSave_Click reads it to choose
        /// between saving and cancelling.
        /// </summary>
        private bool m_haveChanges = false;
        private TransparentLabel transparentLabel1;
        private ImageToggleButton btnEnableArchiveDVD;

        #endregion

        #region constructor
        public FormDVDDispenserSetup(Microsoft.ApplicationBlocks.UIProcess.ViewSettings viewSettings)
            : base(viewSettings)
        {
            InitializeComponent();

            this.lblTitle.DatabaseKey = "Setup.DVDDispenserSetup.lblTitle";

            _logger = new LoggingHelper("FormDVDDispenserSetup");
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// The "as" cast yields null if the controller does not implement IController, so every
        /// call through it would then throw NullReferenceException.
        /// </summary>
        private IController MyController
        {
            get { return this.Controller as IController; }
        }
        #endregion

        #region Public Interfaces
        /// <summary>
        /// LoadedMediaType is read once on activation and written on every selection; the four
        /// MediaType_ strings become Hashtable keys, so they must be non-null and distinct or
        /// InitChoices throws.
        /// </summary>
        public interface IController
        {
            void EnteringForm();
            ViewChange ShouldShowForm();
            void SaveBtnClicked();
            void CancelBtnClicked();
            string LoadedMediaType
            {
                get;
                set;
            }
            string MediaType_CD
            {
                get;
            }
            string MediaType_DVD
            {
                get;
            }
            string MediaType_RetailerCD
            {
                get;
            }
            string MediaType_ArchiveDVD
            {
                get;
            }
        }
        #endregion

        #region Private Methods

        #region Dispose
        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if(disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblEnablePictureDVD = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.lblEnablePictureCD = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.btnEnablePictureDVD = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
            this.btnEnablePictureCD = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
            this.lblAutoDispenserPanel = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.imgAutoDispenserPanel = new Velneto.RetailPlatform.Gui.WinForm.BorderPanel();
            this.lblEnableRetailerCD = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.btnEnableRetailerCD = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
            this.transparentLabel1 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.btnEnableArchiveDVD = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.DatabaseKey = "Setup.DVDDispenserSetup.lblTitle";
            this.lblTitle.TextDatabaseKey = "Setup.DVDDispenserSetup.lblTitle";
            // 
            // lblEnablePictureDVD
            // 
            this.lblEnablePictureDVD.DatabaseKey = "Setup.DVDDispenserSetup.lblPictureDVD";
            this.lblEnablePictureDVD.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEnablePictureDVD.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Instructions;
            this.lblEnablePictureDVD.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
            this.lblEnablePictureDVD.IdentifierForControl = null;
            this.lblEnablePictureDVD.Location = new System.Drawing.Point(104, 219);
            this.lblEnablePictureDVD.Name = "lblEnablePictureDVD";
            this.lblEnablePictureDVD.Size = new System.Drawing.Size(296, 29);
            this.lblEnablePictureDVD.StaticContentControl = true;
            this.lblEnablePictureDVD.TabIndex = 205;
            this.lblEnablePictureDVD.Text = "label";
            this.lblEnablePictureDVD.TextAlignLocked = false;
            this.lblEnablePictureDVD.TextColorKey = null;
            this.lblEnablePictureDVD.TextDatabaseKey = "Setup.DVDDispenserSetup.lblPictureDVD";
            this.lblEnablePictureDVD.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Instructions;
            this.lblEnablePictureDVD.TextMargin = 3;
            this.lblEnablePictureDVD.TextOpacity = ((byte)(255));
            this.lblEnablePictureDVD.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblEnablePictureDVD.TextUseParentText = true;
            this.lblEnablePictureDVD.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // lblEnablePictureCD
            // 
            this.lblEnablePictureCD.DatabaseKey = "Setup.DVDDispenserSetup.lblPictureCD";
            this.lblEnablePictureCD.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEnablePictureCD.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Instructions;
            this.lblEnablePictureCD.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
            this.lblEnablePictureCD.IdentifierForControl = null;
            this.lblEnablePictureCD.Location = new System.Drawing.Point(104, 136);
            this.lblEnablePictureCD.Name = "lblEnablePictureCD";
            this.lblEnablePictureCD.Size = new System.Drawing.Size(304, 29);
            this.lblEnablePictureCD.StaticContentControl = true;
            this.lblEnablePictureCD.TabIndex = 204;
            this.lblEnablePictureCD.Text = "label";
            this.lblEnablePictureCD.TextAlignLocked = false;
            this.lblEnablePictureCD.TextColorKey = null;
            this.lblEnablePictureCD.TextDatabaseKey = "Setup.DVDDispenserSetup.lblPictureCD";
            this.lblEnablePictureCD.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Instructions;
            this.lblEnablePictureCD.TextMargin = 3;
            this.lblEnablePictureCD.TextOpacity = ((byte)(255));
            this.lblEnablePictureCD.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblEnablePictureCD.TextUseParentText = true;
            this.lblEnablePictureCD.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // btnEnablePictureDVD
            // 
            this.btnEnablePictureDVD.Checked = false;
            this.btnEnablePictureDVD.DatabaseKey = "CommonAdminForm.RadioButton";
            this.btnEnablePictureDVD.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Unspecified;
            this.btnEnablePictureDVD.Hilighted = false;
            this.btnEnablePictureDVD.IdentifierForControl = null;
            this.btnEnablePictureDVD.Location = new System.Drawing.Point(56, 211);
            this.btnEnablePictureDVD.Name = "btnEnablePictureDVD";
            this.btnEnablePictureDVD.Size = new System.Drawing.Size(40, 40);
            this.btnEnablePictureDVD.StaticContentControl = true;
            this.btnEnablePictureDVD.TabIndex = 203;
            this.btnEnablePictureDVD.Text = "EnableAutoReleaseBtn";
            this.btnEnablePictureDVD.TextAlignLocked = false;
            this.btnEnablePictureDVD.TextColorKey = null;
            this.btnEnablePictureDVD.TextDatabaseKey = null;
            this.btnEnablePictureDVD.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Unspecified;
            this.btnEnablePictureDVD.TextMargin = 0;
            this.btnEnablePictureDVD.TextOpacity = ((byte)(255));
            this.btnEnablePictureDVD.TextTrimming = System.Drawing.StringTrimming.Word;
            this.btnEnablePictureDVD.TextUseParentText = false;
            this.btnEnablePictureDVD.Trimming = System.Drawing.StringTrimming.Word;
            this.btnEnablePictureDVD.Click += new System.EventHandler(this.btnEnablePictureDVD_Click);
            // 
            // btnEnablePictureCD
            // 
            this.btnEnablePictureCD.Checked = false;
            this.btnEnablePictureCD.DatabaseKey = "CommonAdminForm.RadioButton";
            this.btnEnablePictureCD.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Unspecified;
            this.btnEnablePictureCD.Hilighted = false;
            this.btnEnablePictureCD.IdentifierForControl = null;
            this.btnEnablePictureCD.Location = new System.Drawing.Point(56, 128);
            this.btnEnablePictureCD.Name = "btnEnablePictureCD";
            this.btnEnablePictureCD.Size = new System.Drawing.Size(40, 40);
            this.btnEnablePictureCD.StaticContentControl = true;
            this.btnEnablePictureCD.TabIndex = 202;
            this.btnEnablePictureCD.Text = "EnableAutoReleaseBtn";
            this.btnEnablePictureCD.TextAlignLocked = false;
            this.btnEnablePictureCD.TextColorKey = null;
            this.btnEnablePictureCD.TextDatabaseKey = null;
            this.btnEnablePictureCD.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Unspecified;
            this.btnEnablePictureCD.TextMargin = 0;
            this.btnEnablePictureCD.TextOpacity = ((byte)(255));
            this.btnEnablePictureCD.TextTrimming = System.Drawing.StringTrimming.Word;
            this.btnEnablePictureCD.TextUseParentText = false;
            this.btnEnablePictureCD.Trimming = System.Drawing.StringTrimming.Word;
            this.btnEnablePictureCD.Click += new System.EventHandler(this.btnEnablePictureCD_Click);
            // 
            // lblAutoDispenserPanel
            // 
            this.lblAutoDispenserPanel.DatabaseKey = "Setup.DVDDispenserSetup.lblMediaLoaded";
            this.lblAutoDispenserPanel.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAutoDispenserPanel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Instructions;
            this.lblAutoDispenserPanel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
            this.lblAutoDispenserPanel.IdentifierForControl = null;
            this.lblAutoDispenserPanel.Location = new System.Drawing.Point(24, 64);
            this.lblAutoDispenserPanel.Name = "lblAutoDispenserPanel";
            this.lblAutoDispenserPanel.Size = new System.Drawing.Size(456, 32);
            this.lblAutoDispenserPanel.StaticContentControl = true;
            this.lblAutoDispenserPanel.TabIndex = 201;
            this.lblAutoDispenserPanel.Text = "HDDStorageHeadingLbl";
            this.lblAutoDispenserPanel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblAutoDispenserPanel.TextAlignLocked = false;
            this.lblAutoDispenserPanel.TextColorKey = null;
            this.lblAutoDispenserPanel.TextDatabaseKey = "Setup.DVDDispenserSetup.lblMediaLoaded";
            this.lblAutoDispenserPanel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Instructions;
            this.lblAutoDispenserPanel.TextMargin = 3;
            this.lblAutoDispenserPanel.TextOpacity = ((byte)(255));
            this.lblAutoDispenserPanel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblAutoDispenserPanel.TextUseParentText = true;
            this.lblAutoDispenserPanel.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // imgAutoDispenserPanel
            // 
            this.imgAutoDispenserPanel.DatabaseKey = "CommonAdminForm.SetupPlatform1";
            this.imgAutoDispenserPanel.Location = new System.Drawing.Point(24, 104);
            this.imgAutoDispenserPanel.Name = "imgAutoDispenserPanel";
            this.imgAutoDispenserPanel.Size = new System.Drawing.Size(458, 339);
            this.imgAutoDispenserPanel.TabIndex = 200;
            this.imgAutoDispenserPanel.TabStop = false;
            // 
            // lblEnableRetailerCD
            // 
            this.lblEnableRetailerCD.DatabaseKey = "FormEnterOrder.lblRetailCD";
            this.lblEnableRetailerCD.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEnableRetailerCD.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Instructions;
            this.lblEnableRetailerCD.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
            this.lblEnableRetailerCD.IdentifierForControl = null;
            this.lblEnableRetailerCD.Location = new System.Drawing.Point(104, 304);
            this.lblEnableRetailerCD.Name = "lblEnableRetailerCD";
            this.lblEnableRetailerCD.Size = new System.Drawing.Size(296, 29);
            this.lblEnableRetailerCD.StaticContentControl = true;
            this.lblEnableRetailerCD.TabIndex = 207;
            this.lblEnableRetailerCD.Text = "label";
            this.lblEnableRetailerCD.TextAlignLocked = false;
            this.lblEnableRetailerCD.TextColorKey = null;
            this.lblEnableRetailerCD.TextDatabaseKey = "FormEnterOrder.lblRetailCD";
            this.lblEnableRetailerCD.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Instructions;
            this.lblEnableRetailerCD.TextMargin = 3;
            this.lblEnableRetailerCD.TextOpacity = ((byte)(255));
            this.lblEnableRetailerCD.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblEnableRetailerCD.TextUseParentText = true;
            this.lblEnableRetailerCD.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // btnEnableRetailerCD
            // 
            this.btnEnableRetailerCD.Checked = false;
            this.btnEnableRetailerCD.DatabaseKey = "CommonAdminForm.RadioButton";
            this.btnEnableRetailerCD.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Unspecified;
            this.btnEnableRetailerCD.Hilighted = false;
            this.btnEnableRetailerCD.IdentifierForControl = null;
            this.btnEnableRetailerCD.Location = new System.Drawing.Point(56, 296);
            this.btnEnableRetailerCD.Name = "btnEnableRetailerCD";
            this.btnEnableRetailerCD.Size = new System.Drawing.Size(40, 40);
            this.btnEnableRetailerCD.StaticContentControl = true;
            this.btnEnableRetailerCD.TabIndex = 206;
            this.btnEnableRetailerCD.Text = "EnableAutoReleaseBtn";
            this.btnEnableRetailerCD.TextAlignLocked = false;
            this.btnEnableRetailerCD.TextColorKey = null;
            this.btnEnableRetailerCD.TextDatabaseKey = null;
            this.btnEnableRetailerCD.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Unspecified;
            this.btnEnableRetailerCD.TextMargin = 0;
            this.btnEnableRetailerCD.TextOpacity = ((byte)(255));
            this.btnEnableRetailerCD.TextTrimming = System.Drawing.StringTrimming.Word;
            this.btnEnableRetailerCD.TextUseParentText = false;
            this.btnEnableRetailerCD.Trimming = System.Drawing.StringTrimming.Word;
            this.btnEnableRetailerCD.Click += new System.EventHandler(this.btnEnableRetailerCD_Click);
            // 
            // transparentLabel1
            // 
            this.transparentLabel1.DatabaseKey = "PictureDVDArchive";
            this.transparentLabel1.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.transparentLabel1.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Instructions;
            this.transparentLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
            this.transparentLabel1.IdentifierForControl = null;
            this.transparentLabel1.Location = new System.Drawing.Point(104, 389);
            this.transparentLabel1.Name = "transparentLabel1";
            this.transparentLabel1.Size = new System.Drawing.Size(296, 29);
            this.transparentLabel1.StaticContentControl = true;
            this.transparentLabel1.TabIndex = 209;
            this.transparentLabel1.Text = "label";
            this.transparentLabel1.TextAlignLocked = false;
            this.transparentLabel1.TextColorKey = null;
            this.transparentLabel1.TextDatabaseKey = "PictureDVDArchive";
            this.transparentLabel1.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Instructions;
            this.transparentLabel1.TextMargin = 3;
            this.transparentLabel1.TextOpacity = ((byte)(255));
            this.transparentLabel1.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabel1.TextUseParentText = true;
            this.transparentLabel1.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // btnEnableArchiveDVD
            // 
            this.btnEnableArchiveDVD.Checked = false;
            this.btnEnableArchiveDVD.DatabaseKey = "CommonAdminForm.RadioButton";
            this.btnEnableArchiveDVD.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Unspecified;
            this.btnEnableArchiveDVD.Hilighted = false;
            this.btnEnableArchiveDVD.IdentifierForControl = null;
            this.btnEnableArchiveDVD.Location = new System.Drawing.Point(56, 381);
            this.btnEnableArchiveDVD.Name = "btnEnableArchiveDVD";
            this.btnEnableArchiveDVD.Size = new System.Drawing.Size(40, 40);
            this.btnEnableArchiveDVD.StaticContentControl = true;
            this.btnEnableArchiveDVD.TabIndex = 208;
            this.btnEnableArchiveDVD.Text = "EnableAutoReleaseBtn";
            this.btnEnableArchiveDVD.TextAlignLocked = false;
            this.btnEnableArchiveDVD.TextColorKey = null;
            this.btnEnableArchiveDVD.TextDatabaseKey = null;
            this.btnEnableArchiveDVD.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Unspecified;
            this.btnEnableArchiveDVD.TextMargin = 0;
            this.btnEnableArchiveDVD.TextOpacity = ((byte)(255));
            this.btnEnableArchiveDVD.TextTrimming = System.Drawing.StringTrimming.Word;
            this.btnEnableArchiveDVD.TextUseParentText = false;
            this.btnEnableArchiveDVD.Trimming = System.Drawing.StringTrimming.Word;
            this.btnEnableArchiveDVD.Click += new System.EventHandler(this.btnEnableArchiveDVD_Click);
            // 
            // FormDVDDispenserSetup
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.transparentLabel1);
            this.Controls.Add(this.btnEnableArchiveDVD);
            this.Controls.Add(this.lblEnableRetailerCD);
            this.Controls.Add(this.btnEnableRetailerCD);
            this.Controls.Add(this.lblEnablePictureDVD);
            this.Controls.Add(this.lblEnablePictureCD);
            this.Controls.Add(this.btnEnablePictureDVD);
            this.Controls.Add(this.btnEnablePictureCD);
            this.Controls.Add(this.lblAutoDispenserPanel);
            this.Controls.Add(this.imgAutoDispenserPanel);
            this.Name = "FormDVDDispenserSetup";
            this.ShowInTaskbar = false;
            this.Text = "FormDVDDispenserSetup";
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.lblSave, 0);
            this.Controls.SetChildIndex(this.lblCancel, 0);
            this.Controls.SetChildIndex(this.rule, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this.imgAutoDispenserPanel, 0);
            this.Controls.SetChildIndex(this.lblAutoDispenserPanel, 0);
            this.Controls.SetChildIndex(this.btnEnablePictureCD, 0);
            this.Controls.SetChildIndex(this.btnEnablePictureDVD, 0);
            this.Controls.SetChildIndex(this.lblEnablePictureCD, 0);
            this.Controls.SetChildIndex(this.lblEnablePictureDVD, 0);
            this.Controls.SetChildIndex(this.btnEnableRetailerCD, 0);
            this.Controls.SetChildIndex(this.lblEnableRetailerCD, 0);
            this.Controls.SetChildIndex(this.btnEnableArchiveDVD, 0);
            this.Controls.SetChildIndex(this.transparentLabel1, 0);
            this.ResumeLayout(false);

        }
        #endregion

        #region View Interface Methods
        /// <summary>
        /// InitChoices must run before UpdateCheckBoxes, which reads _choices; the change flag and
        /// Save button are reset last, so preselecting the stored type never counts as an edit.
        /// </summary>
        public void KioskViewActivated()
        {
            MyController.EnteringForm();
            InitChoices();
            UpdateCheckBoxes(MyController.LoadedMediaType);
            m_haveChanges = false;
            this.btnSave.Enabled = false;
        }

        #endregion


        #region protected Methods
        protected override void btnSave_Click(object sender, EventArgs e)
        {
            // Nothing was clicked since activation, so the controller gets the cancel path and no
            // save is issued.
            if (!m_haveChanges)
            {
                MyController.CancelBtnClicked();
                return;
            }
            MyController.SaveBtnClicked();
        }
        protected override void btnCancel_Click(object sender, EventArgs e)
        {
            MyController.CancelBtnClicked();
        }
        #endregion

        #region Events
        /// <summary>
        /// A click counts as a change even when it reselects the button that is already checked.
        /// </summary>
        private void btnEnablePictureCD_Click(object sender, EventArgs e)
        {
            SettingChanged();
            UpdateCheckBoxes(btnEnablePictureCD);
        }

        private void btnEnablePictureDVD_Click(object sender, EventArgs e)
        {
            SettingChanged();
            UpdateCheckBoxes(btnEnablePictureDVD);
        }

        private void btnEnableRetailerCD_Click(object sender, EventArgs e)
        {
            SettingChanged();
            UpdateCheckBoxes(btnEnableRetailerCD);
        }

        private void btnEnableArchiveDVD_Click(object sender, EventArgs e)
        {
            SettingChanged();
            UpdateCheckBoxes(btnEnableArchiveDVD);
        }

        #endregion

        private void SettingChanged()
        {
            this.btnSave.Enabled = true;
            m_haveChanges = true;
        }

        /// <summary>
        /// Maps each controller media-type string to its toggle button; it is rebuilt on every
        /// activation.
        /// </summary>
        private Hashtable _choices;
        /// <summary>
        /// Create a table of media types vs GUI components
        /// </summary>
        private void InitChoices()
        {
            if (_choices != null)
            {
                _choices.Clear();
                _choices = null;
            }
            _choices = new Hashtable();
            _choices.Add(MyController.MediaType_CD, this.btnEnablePictureCD);
            _choices.Add(MyController.MediaType_DVD, this.btnEnablePictureDVD);
            _choices.Add(MyController.MediaType_RetailerCD, this.btnEnableRetailerCD);
            _choices.Add(MyController.MediaType_ArchiveDVD, this.btnEnableArchiveDVD);
        }
        /// <summary>
        /// Reset all check boxes, then do preselection of the passed in media type
        /// </summary>
        /// <param name="mType"></param>
        private void UpdateCheckBoxes(string mType)
        {
            try
            {
                // All four are cleared first so that at most one stays checked afterwards.
                foreach (ImageToggleButton btn in _choices.Values)
                {
                    btn.Checked = false;
                }
                // If mType is not a key, the lookup gives null and the dereference throws; the
                // catch logs it, leaving every button unchecked and LoadedMediaType unchanged.
                ImageToggleButton myBtn = _choices[mType] as ImageToggleButton;
                myBtn.Checked = true;
                MyController.LoadedMediaType = mType;

            }
            catch (Exception exc)
            {
                _logger.LogErr("Error in UpdateCheckboxes(). Exception:{0}", exc.ToString());
            }
        }
        /// <summary>
        /// Get the media type using the GUI component. Then do preselection of the media type.
        /// </summary>
        /// <param name="currentButton"></param>
        private void UpdateCheckBoxes(ImageToggleButton currentButton)
        {
            try
            {
                // Reverse lookup by reference equality: clicking btnEnablePictureDVD matches the
                // key MediaType_DVD, and the string overload then unchecks all four, checks that
                // button and sets LoadedMediaType to that string. The nested call only changes
                // button state, not the table, so enumerating Keys continues safely; a button not
                // in the table leaves everything as it was.
                foreach (string key in _choices.Keys)
                {
                    if (_choices[key] == currentButton)
                    {
                        UpdateCheckBoxes(key);
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.LogErr("Error in UpdateCheckboxes(). Exception:{0}", exc.ToString());
            }
        }
    }
            #endregion
}
