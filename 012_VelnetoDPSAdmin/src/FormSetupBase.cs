/*
 * Provides a base form for kiosk admin setup screens. It lays out a full-screen frame with a
 * title, Save and Cancel image buttons with captions, a divider and a version label, and leaves
 * the button handlers as virtual stubs for subclasses to fill in. The ViewSettings constructor
 * reads a navigator attribute that decides whether the form honours a CMS lock. ActionEnabled
 * combines that flag with the enabler and lock state, and the Save button's EnabledChanged handler
 * switches Save back off while ActionEnabled is false. The navigation overrides hide Previous and
 * Start Over, and reading StartOverVisible also recolours the form's top-level text boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.ApplicationBlocks.UIProcess;

using Velneto.PM.EnablerManagement;
using Velneto.PM.CMSSupport;

using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.Gui.WinForm;

namespace Velneto.DPS.Admin
{
    /// <summary>
    /// Summary description for FormSetupBase.
    /// </summary>
    public class FormSetupBase : KioskFormBase, IKioskNavigationPanelSettings, IKioskVersionLabelSettings
    {
        #region Designer Local

        #region Members

        private RetailPlatform.Gui.WinForm.ImageBox navPanel;
        private RetailPlatform.Gui.WinForm.ImageBox reflectSave;
        private RetailPlatform.Gui.WinForm.ImageBox reflectCancel;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Set only by the ViewSettings constructor, so it stays null when the form is built
        /// through the parameterless constructor.
        /// </summary>
        private ViewSettings _viewSettings;

        #endregion

        #region Protected Members

        #region Dynamic

        protected ImageBox platform;

        protected TransparentLabel lblTitle;

        protected ImageButton btnSave;

        protected TransparentLabel lblSave;

        protected ImageButton btnCancel;

        protected TransparentLabel lblCancel;

        protected TransparentLabel VersionLabel;

        protected ImageBox rule;

        #endregion

        #endregion

        #endregion
      
        /// <summary>
        /// Only the ViewSettings constructor sets this. While it is false, ActionEnabled forces
        /// base.ActionEnabled to true, whatever the CMS state.
        /// </summary>
        private bool _bDisableIfLocked = false;

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewSettings">Can pass the settings to this and have locked setup support</param>
        public FormSetupBase(ViewSettings viewSettings)
            : base(viewSettings)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Replaces the designer placeholder text once InitializeComponent has created the
            // label.
            VersionLabel.Text = VersionService.ProductVersion;

            _viewSettings = viewSettings;

            // A missing attribute yields the empty default, which the check below treats the same
            // as null, so the flag stays false.
            String strCanBeLockedKey = viewSettings.Navigator.GetAttribute("CanBeLockedKey", "");
            if (strCanBeLockedKey != null && strCanBeLockedKey.Length > 0)
            {
                // This is a case-insensitive substring test: "True" and "isTRUE" both turn locking
                // on, while "yes" or "1" leave it off.
                _bDisableIfLocked = strCanBeLockedKey.ToLower().Contains("true");
            }
        
            // This is a second Click subscription, added after the designer wired btnSave_Click.
            // WinForms raises handlers in subscription order, so btnSave_Click runs first.
            this.btnSave.Click += new EventHandler(btnSave_Click_RaiseConfigChanged);

        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FormSetupBase() 
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
        }

        #endregion

        #region Clean up any resources being used.

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // The components container is released only on explicit disposal; base.Dispose
                // runs in both cases.
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Initialize Component

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.platform = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.navPanel = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.btnSave = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.btnCancel = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.reflectSave = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.reflectCancel = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.lblSave = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.lblCancel = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.rule = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.lblTitle = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.VersionLabel = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.SuspendLayout();
            // 
            // platform
            // 
            this.platform.DatabaseKey = "CommonAdminForm.SetupPlatform";
            this.platform.IdentifierForControl = "CommonAdminForm.SetupPlatform";
            this.platform.Location = new System.Drawing.Point(0, 9);
            this.platform.Name = "platform";
            this.platform.Size = new System.Drawing.Size(1024, 741);
            this.platform.StaticContentControl = false;
            this.platform.TabIndex = 180;
            this.platform.TabStop = false;
            // 
            // navPanel
            // 
            this.navPanel.DatabaseKey = null;
            this.navPanel.IdentifierForControl = null;
            this.navPanel.Location = new System.Drawing.Point(704, 47);
            this.navPanel.Name = "navPanel";
            this.navPanel.Size = new System.Drawing.Size(320, 168);
            this.navPanel.StaticContentControl = false;
            this.navPanel.TabIndex = 181;
            this.navPanel.TabStop = false;
            // 
            // btnSave
            // 
            this.btnSave.DatabaseKey = "CommonForm.btnSave";
            this.btnSave.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.btnSave.Hilighted = false;
            this.btnSave.IdentifierForControl = null;
            this.btnSave.Location = new System.Drawing.Point(903, 627);
            this.btnSave.Name = "btnSave";
            this.btnSave.SecureLogging = false;
            this.btnSave.Size = new System.Drawing.Size(85, 85);
            this.btnSave.StaticContentControl = true;
            this.btnSave.TabIndex = 182;
            this.btnSave.Text = null;
            this.btnSave.TextAlignLocked = false;
            this.btnSave.TextColorKey = null;
            this.btnSave.TextDatabaseKey = null;
            this.btnSave.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.btnSave.TextMargin = 0;
            this.btnSave.TextOpacity = 255;
            this.btnSave.TextTrimming = System.Drawing.StringTrimming.Word;
            this.btnSave.TextUseParentText = false;
            this.btnSave.Trimming = System.Drawing.StringTrimming.Word;
            this.btnSave.EnabledChanged += new System.EventHandler(this.btnSave_EnabledChanged);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DatabaseKey = "CommonForm.CancelSmallGold";
            this.btnCancel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.btnCancel.Hilighted = false;
            this.btnCancel.IdentifierForControl = null;
            this.btnCancel.Location = new System.Drawing.Point(746, 645);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.SecureLogging = false;
            this.btnCancel.Size = new System.Drawing.Size(56, 56);
            this.btnCancel.StaticContentControl = true;
            this.btnCancel.TabIndex = 183;
            this.btnCancel.Text = null;
            this.btnCancel.TextAlignLocked = false;
            this.btnCancel.TextColorKey = null;
            this.btnCancel.TextDatabaseKey = null;
            this.btnCancel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.btnCancel.TextMargin = 0;
            this.btnCancel.TextOpacity = 255;
            this.btnCancel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.btnCancel.TextUseParentText = false;
            this.btnCancel.Trimming = System.Drawing.StringTrimming.Word;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // reflectSave
            // 
            this.reflectSave.DatabaseKey = null;
            this.reflectSave.IdentifierForControl = null;
            this.reflectSave.Location = new System.Drawing.Point(728, 151);
            this.reflectSave.Name = "reflectSave";
            this.reflectSave.Size = new System.Drawing.Size(94, 28);
            this.reflectSave.StaticContentControl = false;
            this.reflectSave.TabIndex = 184;
            this.reflectSave.TabStop = false;
            // 
            // reflectCancel
            // 
            this.reflectCancel.DatabaseKey = null;
            this.reflectCancel.IdentifierForControl = null;
            this.reflectCancel.Location = new System.Drawing.Point(846, 145);
            this.reflectCancel.Name = "reflectCancel";
            this.reflectCancel.Size = new System.Drawing.Size(67, 29);
            this.reflectCancel.StaticContentControl = false;
            this.reflectCancel.TabIndex = 185;
            this.reflectCancel.TabStop = false;
            // 
            // lblSave
            // 
            this.lblSave.DatabaseKey = "CommonForm.Button.Save";
            this.lblSave.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSave.FontCategory = Velneto.RetailPlatform.Media.TextCategory.None;
            this.lblSave.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
            this.lblSave.IdentifierForControl = null;
            this.lblSave.Location = new System.Drawing.Point(882, 717);
            this.lblSave.Name = "lblSave";
            this.lblSave.Size = new System.Drawing.Size(122, 22);
            this.lblSave.StaticContentControl = true;
            this.lblSave.TabIndex = 186;
            this.lblSave.Text = "SaveBtn";
            this.lblSave.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblSave.TextAlignLocked = false;
            this.lblSave.TextColorKey = null;
            this.lblSave.TextDatabaseKey = "CommonForm.Button.Save";
            this.lblSave.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.None;
            this.lblSave.TextMargin = 0;
            this.lblSave.TextOpacity = 255;
            this.lblSave.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblSave.TextUseParentText = true;
            this.lblSave.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // lblCancel
            // 
            this.lblCancel.DatabaseKey = "CommonForm.Button.Cancel";
            this.lblCancel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCancel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.None;
            this.lblCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
            this.lblCancel.IdentifierForControl = null;
            this.lblCancel.Location = new System.Drawing.Point(727, 704);
            this.lblCancel.Name = "lblCancel";
            this.lblCancel.Size = new System.Drawing.Size(94, 32);
            this.lblCancel.StaticContentControl = true;
            this.lblCancel.TabIndex = 187;
            this.lblCancel.Text = "CancelLbl";
            this.lblCancel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblCancel.TextAlignLocked = false;
            this.lblCancel.TextColorKey = null;
            this.lblCancel.TextDatabaseKey = "CommonForm.Button.Cancel";
            this.lblCancel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.None;
            this.lblCancel.TextMargin = 0;
            this.lblCancel.TextOpacity = 255;
            this.lblCancel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblCancel.TextUseParentText = true;
            this.lblCancel.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // rule
            // 
            this.rule.DatabaseKey = "FormPreview.VerticalLine";
            this.rule.IdentifierForControl = "FormPreview.VerticalLine";
            this.rule.Location = new System.Drawing.Point(873, 621);
            this.rule.Name = "rule";
            this.rule.Size = new System.Drawing.Size(3, 99);
            this.rule.StaticContentControl = false;
            this.rule.TabIndex = 188;
            this.rule.TabStop = false;
            // 
            // lblTitle
            // 
            this.lblTitle.DatabaseKey = "";
            this.lblTitle.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.FontCategory = Velneto.RetailPlatform.Media.TextCategory.None;
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
            this.lblTitle.IdentifierForControl = null;
            this.lblTitle.Location = new System.Drawing.Point(19, 20);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(982, 23);
            this.lblTitle.StaticContentControl = true;
            this.lblTitle.TabIndex = 189;
            this.lblTitle.Text = "TitleLbl";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.TextAlignLocked = false;
            this.lblTitle.TextColorKey = null;
            this.lblTitle.TextDatabaseKey = "";
            this.lblTitle.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.None;
            this.lblTitle.TextMargin = 0;
            this.lblTitle.TextOpacity = 255;
            this.lblTitle.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblTitle.TextUseParentText = true;
            this.lblTitle.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // VersionLabel
            // 
            this.VersionLabel.DatabaseKey = null;
            this.VersionLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.VersionLabel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.None;
            this.VersionLabel.ForeColor = System.Drawing.Color.White;
            this.VersionLabel.IdentifierForControl = null;
            this.VersionLabel.Location = new System.Drawing.Point(680, 750);
            this.VersionLabel.Name = "VersionLabel";
            this.VersionLabel.Size = new System.Drawing.Size(312, 16);
            this.VersionLabel.StaticContentControl = true;
            this.VersionLabel.TabIndex = 190;
            this.VersionLabel.Text = "APEX Version....";
            this.VersionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.VersionLabel.TextAlignLocked = false;
            this.VersionLabel.TextColorKey = null;
            this.VersionLabel.TextDatabaseKey = null;
            this.VersionLabel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.None;
            this.VersionLabel.TextMargin = 0;
            this.VersionLabel.TextOpacity = 255;
            this.VersionLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.VersionLabel.TextUseParentText = true;
            this.VersionLabel.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // FormSetupBase
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ButtonPlatformVisible = false;
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.VersionLabel);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.rule);
            this.Controls.Add(this.lblCancel);
            this.Controls.Add(this.lblSave);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.platform);
            this.MaximumSize = new System.Drawing.Size(1920, 1080);
            this.MessageVisible = false;
            this.Name = "FormSetupBase";
            this.Controls.SetChildIndex(this.platform, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.lblSave, 0);
            this.Controls.SetChildIndex(this.lblCancel, 0);
            this.Controls.SetChildIndex(this.rule, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this.VersionLabel, 0);
            this.ResumeLayout(false);

        }
        #endregion

        #region Event Stubs

        /// <summary>
        /// Wired to Click in InitializeComponent, so it fires with either constructor.
        /// </summary>
        protected virtual void btnSave_Click(object sender, System.EventArgs e)
        {
        }

        protected virtual void btnCancel_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Attached only by the ViewSettings constructor, so forms built with the parameterless
        /// constructor never reach it.
        /// </summary>
        protected virtual void btnSave_Click_RaiseConfigChanged(object sender, System.EventArgs e)
        {
        }

        protected virtual void btnSave_EnabledChanged(object sender, System.EventArgs e)
        {
            //If this is locked setup and enabler is down the lock is still in place so we
            //need to disable save if its enabled.
            if (!ActionEnabled)
            {
                // Setting Enabled raises EnabledChanged again, but on that pass the value is
                // already false, so nothing changes and the recursion stops.
                this.btnSave.Enabled = false;
            }
        }

        #endregion

        #region IKioskNavigation Members

        /// <summary>
        /// Gets string key for Previous Text.
        /// </summary>
        /// <returns>
        /// The previous text key.
        /// </returns>
        public override string PreviousTextKey
        {
            get { return null; }
        }

        /// <summary>
        /// Gets string key for Start Over Btn.
        /// </summary>
        /// <returns>
        /// The start over Btn key.
        /// </returns>
        public override string StartOverBtnKey
        {
            get { return null; }
        }

        /// <summary>
        /// Gets a value indicating whether [previous visible].
        /// </summary>
        /// <returns>
        /// True to display the previous button.
        /// </returns>
        public override bool PreviousVisible
        {
            // Together with the null keys around it, this keeps the Previous button from being
            // offered.
            get { return false; }
        }

        /// <summary>
        /// Gets string key for Previous button.
        /// </summary>
        /// <returns>
        /// The previous key.
        /// </returns>
        public override string PreviousBtnKey
        {
            get { return null; }
        }

        /// <summary>
        /// Gets string key for Start Over Text.
        /// </summary>
        /// <returns>
        /// The start over text key.
        /// </returns>
        public override string StartOverTextKey
        {
            get { return null; }
        }

        /// <summary>
        /// Gets a value indicating whether [start over visible].
        /// </summary>
        /// <returns>
        /// True to display the start over button.
        /// </returns>
        public override bool StartOverVisible
        {
            get 
            {
                // Walks only direct children, so text boxes inside nested containers keep their
                // colours.
                foreach (Control c in Controls)
                {
                    TextBox textBox = c as TextBox;
                    if (textBox != null)
                    {
                        String fontKey = "TextInput.Forecolor";
                        String backKey = "TextInput.Backcolor";
                        // Colours come from media keys. If a key is missing, the fallback is white
                        // for the background and gray (72,72,72) for the text.
                        textBox.BackColor = MediaSupport.Instance.GetColor(backKey, Color.White);
                        textBox.ForeColor = MediaSupport.Instance.GetColor(fontKey, Color.FromArgb(72, 72, 72));
                    }
                }
                // Each read of this getter applies the colours again before it reports Start Over
                // as hidden.
                return false; 
            }
        }

        /// <summary>
        /// Handles the view timeout.
        /// </summary>
        public override void HandleTimeout()
        {
        }
        #endregion

        #region ILicencesKioskNavigationPanel members

        /// <summary>
        /// get value to indicate VersionLabel visible state
        /// </summary>
        public bool VersionLabelVisible
        {
            // Reports the version label as hidden, even though the constructor fills in its text.
            get { return false; }
        }
        #endregion

        #region Lockable view Members
        /// <summary>
        /// Used to see if locked views should have lock enabled
        /// </summary>

        public override bool ActionEnabled
        {
            // Locking applies only when all three conditions hold: the flag is set, the CMS device
            // is enabled, and the CMS lock agent reports a lock. For example, with the flag set
            // and CMS enabled but unlocked, base.ActionEnabled is forced to true. When all three
            // hold, nothing is written here and the current base value is returned.
            get
            {
                //if the enabler is not installed or the Device is enabled we're not locking
                //so enable it
                if (    !_bDisableIfLocked 
                     || !EnablerManager.IsDeviceEnabled("CMS")
                     || !CMSLockAgentHelper.IsLocked)
                {
                    base.ActionEnabled = true;

                }
                return base.ActionEnabled;
            }

        }

        #endregion
    }
}
