/*
 * Kiosk admin screen for choosing one output profile from up to four radio-style toggle buttons.
 * On activation it asks the controller to prepare, reads the profile dictionary and the current
 * profile, and binds each of the first four dictionary keys to a button through its Tag. A click
 * records that button's key and re-checks the enabled buttons. Save writes the chosen key back to
 * the controller only when it differs from the key read at activation. Save and Cancel both return
 * through HandlePrevious.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velneto.PM.AppObjects;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Logging;
using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.DPS.Admin
{
    public class FormSetupCustomOutputProfiles : FormSetupBase, IKioskViewTransition
    {
        #region Local Constants

        /// <summary>
        /// KioskViewActivated calls EnteringForm before it reads ProfileData and CurrentProfile.
        /// </summary>
        public interface IController
        {
            void EnteringForm();
            Dictionary<string, CustomOutputProfileInfo> ProfileData { get; }
            string CurrentProfile { get; set; }
        }

        #endregion

        #region Local Private Fields

        /// <summary>
        /// Null when the base Controller does not implement IController, in which case each use
        /// below throws NullReferenceException.
        /// </summary>
        private IController MyController =>
            Controller as IController;
        #endregion
        
        #region Constructors, Destructor
        public FormSetupCustomOutputProfiles(ViewSettings viewSettings) : base(viewSettings)
        {
            InitializeComponent();
            ButtonPlatformVisible = false;
            _logger = new LoggingHelper("FormSetupCustomOutputProfiles");

            // The array order decides the binding: the Nth dictionary key goes to _optList[N].
            _optList = new[] { _opt1_toggle, _opt2_toggle, _opt3_toggle, _opt4_toggle };
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != components)
                    components?.Dispose();
            }
            
            base.Dispose(disposing);
        }
        #endregion

        private Container components = null;

        private ImageButtonWithLabel _opt1_toggle = null;
        private ImageButtonWithLabel _opt2_toggle = null;
        private ImageButtonWithLabel _opt3_toggle = null;
        private ImageButtonWithLabel _opt4_toggle = null;
        private LoggingHelper _logger = null;
        private ImageButtonWithLabel[] _optList = null;
        private Dictionary<string, CustomOutputProfileInfo> _profilePackData = null;
        private string _currentProfile = null;
        private BorderPanel _customPanel_BorderPanel;
        /// <summary>
        /// Profile key as read at activation, compared with _currentProfile to decide whether Save
        /// is enabled and whether anything is written.
        /// </summary>
        private string _originalProfile;

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._opt1_toggle = new ImageButtonWithLabel();
            this._opt2_toggle = new ImageButtonWithLabel();
            this._opt3_toggle = new ImageButtonWithLabel();
            this._opt4_toggle = new ImageButtonWithLabel();
            this._customPanel_BorderPanel = new BorderPanel();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.DatabaseKey = "CustomOutputProfiles.ScreenTitle";
            this.lblTitle.TextDatabaseKey = "CustomOutputProfiles.ScreenTitle";
            // 
            // _opt1_toggle
            // 
            this._opt1_toggle.ButtonClickTogglesHighlight = true;
            this._opt1_toggle.ButtonSize = new Size(40, 40);
            this._opt1_toggle.Checked = true;
            this._opt1_toggle.DatabaseKey = "CommonAdminForm.RadioButton";
            this._opt1_toggle.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Value;
            this._opt1_toggle.Hilighted = true;
            this._opt1_toggle.IdentifierForControl = null;
            this._opt1_toggle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._opt1_toggle.Location = new System.Drawing.Point(63, 123);
            this._opt1_toggle.Name = "_opt1_toggle";
            this._opt1_toggle.Padding = new System.Windows.Forms.Padding(20);
            this._opt1_toggle.SecureLogging = false;
            this._opt1_toggle.Size = new System.Drawing.Size(295, 68);
            this._opt1_toggle.StaticContentControl = true;
            this._opt1_toggle.TabIndex = 22;
            this._opt1_toggle.Text = "imageToggleButton1";
            this._opt1_toggle.TextAlignLocked = false;
            this._opt1_toggle.TextColorKey = null;
            this._opt1_toggle.TextDatabaseKey = "CustomOutputProfiles.FactoryDefault";
            this._opt1_toggle.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Value;
            this._opt1_toggle.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._opt1_toggle.TextMargin = 10;
            this._opt1_toggle.TextOpacity = 255;
            this._opt1_toggle.TextTrimming = System.Drawing.StringTrimming.Word;
            this._opt1_toggle.TextUseParentText = false;
            this._opt1_toggle.Trimming = System.Drawing.StringTrimming.Word;
            this._opt1_toggle.Click += new System.EventHandler(this._opt1_toggle_Click);
            // 
            // _opt2_toggle
            // 
            this._opt2_toggle.ButtonClickTogglesHighlight = true;
            this._opt2_toggle.ButtonSize = new Size(40, 40);
            this._opt2_toggle.Checked = false;
            this._opt2_toggle.DatabaseKey = "CommonAdminForm.RadioButton";
            this._opt2_toggle.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Value;
            this._opt2_toggle.Hilighted = false;
            this._opt2_toggle.IdentifierForControl = null;
            this._opt2_toggle.Location = new System.Drawing.Point(63, 204);
            this._opt2_toggle.Name = "_opt2_toggle";
            this._opt2_toggle.SecureLogging = false;
            this._opt2_toggle.Size = new System.Drawing.Size(295, 68);
            this._opt2_toggle.StaticContentControl = true;
            this._opt2_toggle.TabIndex = 40;
            this._opt2_toggle.Text = "imageToggleButton2";
            this._opt2_toggle.TextAlignLocked = false;
            this._opt2_toggle.TextColorKey = null;
            this._opt2_toggle.TextDatabaseKey = "CustomOutputProfiles.CustomCVS";
            this._opt2_toggle.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Value;
            this._opt2_toggle.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._opt2_toggle.TextMargin = 10;
            this._opt2_toggle.TextOpacity = 255;
            this._opt2_toggle.TextTrimming = System.Drawing.StringTrimming.Word;
            this._opt2_toggle.TextUseParentText = false;
            this._opt2_toggle.Trimming = System.Drawing.StringTrimming.Word;
            this._opt2_toggle.Click += new System.EventHandler(this._opt2_toggle_Click);
            // 
            // _opt3_toggle
            // 
            this._opt3_toggle.ButtonClickTogglesHighlight = true;
            this._opt3_toggle.ButtonSize = new Size(40, 40);
            this._opt3_toggle.Checked = false;
            this._opt3_toggle.DatabaseKey = "CommonAdminForm.RadioButton";
            this._opt3_toggle.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Value;
            this._opt3_toggle.Hilighted = false;
            this._opt3_toggle.IdentifierForControl = null;
            this._opt3_toggle.Location = new System.Drawing.Point(63, 285);
            this._opt3_toggle.Name = "_opt3_toggle";
            this._opt3_toggle.SecureLogging = false;
            this._opt3_toggle.Size = new System.Drawing.Size(295, 68);
            this._opt3_toggle.StaticContentControl = true;
            this._opt3_toggle.TabIndex = 41;
            this._opt3_toggle.Text = "imageToggleButton3";
            this._opt3_toggle.TextAlignLocked = false;
            this._opt3_toggle.TextColorKey = null;
            this._opt3_toggle.TextDatabaseKey = "CustomOutputProfiles.Custom";
            this._opt3_toggle.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Value;
            this._opt3_toggle.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._opt3_toggle.TextMargin = 10;
            this._opt3_toggle.TextOpacity = 255;
            this._opt3_toggle.TextTrimming = System.Drawing.StringTrimming.Word;
            this._opt3_toggle.TextUseParentText = false;
            this._opt3_toggle.Trimming = System.Drawing.StringTrimming.Word;
            this._opt3_toggle.Click += new System.EventHandler(this._opt3_toggle_Click);
            // 
            // _opt4_toggle
            // 
            this._opt4_toggle.ButtonClickTogglesHighlight = true;
            this._opt4_toggle.ButtonSize = new Size(40, 40);
            this._opt4_toggle.Checked = false;
            this._opt4_toggle.DatabaseKey = "CommonAdminForm.RadioButton";
            this._opt4_toggle.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Value;
            this._opt4_toggle.Hilighted = false;
            this._opt4_toggle.IdentifierForControl = null;
            this._opt4_toggle.Location = new System.Drawing.Point(63, 368);
            this._opt4_toggle.Name = "_opt4_toggle";
            this._opt4_toggle.SecureLogging = false;
            this._opt4_toggle.Size = new System.Drawing.Size(295, 68);
            this._opt4_toggle.StaticContentControl = true;
            this._opt4_toggle.TabIndex = 42;
            this._opt4_toggle.Text = "imageToggleButton4";
            this._opt4_toggle.TextAlignLocked = false;
            this._opt4_toggle.TextColorKey = null;
            this._opt4_toggle.TextDatabaseKey = "CustomOutputProfiles.Custom";
            this._opt4_toggle.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Value;
            this._opt4_toggle.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._opt4_toggle.TextMargin = 10;
            this._opt4_toggle.TextOpacity = 255;
            this._opt4_toggle.TextTrimming = System.Drawing.StringTrimming.Word;
            this._opt4_toggle.TextUseParentText = false;
            this._opt4_toggle.Trimming = System.Drawing.StringTrimming.Word;
            this._opt4_toggle.Click += new System.EventHandler(this._opt4_toggle_Click);
            // 
            // _customPanel_BorderPanel
            // 
            this._customPanel_BorderPanel.DatabaseKey = "FormRBMAutoLicense.txtInstructionBox";
            this._customPanel_BorderPanel.Location = new System.Drawing.Point(39, 100);
            this._customPanel_BorderPanel.Name = "_customPanel_BorderPanel";
            this._customPanel_BorderPanel.Size = new System.Drawing.Size(379, 364);
            this._customPanel_BorderPanel.TabIndex = 232;
            this._customPanel_BorderPanel.TabStop = false;
            // 
            // FormSetupCustomOutputProfiles
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this._opt4_toggle);
            this.Controls.Add(this._opt3_toggle);
            this.Controls.Add(this._opt2_toggle);
            this.Controls.Add(this._opt1_toggle);
            this.Controls.Add(this._customPanel_BorderPanel);
            this.MessageTextKey = "CustomOutputProfiles.MessageTitle";
            this.Name = "FormSetupCustomOutputProfiles";
            this.ShowInTaskbar = false;
            this.Text = "FormSetupCustomOutputProfiles";
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.lblSave, 0);
            this.Controls.SetChildIndex(this.lblCancel, 0);
            this.Controls.SetChildIndex(this.rule, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this._customPanel_BorderPanel, 0);
            this.Controls.SetChildIndex(this._opt1_toggle, 0);
            this.Controls.SetChildIndex(this._opt2_toggle, 0);
            this.Controls.SetChildIndex(this._opt3_toggle, 0);
            this.Controls.SetChildIndex(this._opt4_toggle, 0);
            this.ResumeLayout(false);
        }
        #endregion

        #region IKioskViewTransition Members

        public void KioskViewActivated()
        {
            // Disable all controls
            foreach (ImageButtonWithLabel ctl in _optList)
                ctl.Visible = ctl.Enabled = false;

            MyController.EnteringForm();

            _profilePackData = MyController.ProfileData;
           
            // Both start equal, so AnyChanges stays false until a different button is clicked.
            _currentProfile = _originalProfile = MyController.CurrentProfile;
            int i = 0;
            var max = _optList.Length - 1;
            foreach (var keyName in _profilePackData.Keys)
            {
                // Keys past the fourth are counted but get no button. With five profiles, for
                // example, the fifth cannot be selected, while the panel height below still uses
                // the full Count.
                if (i <= max)
                {
                    _optList[i].Enabled = _optList[i].Visible = true;
                    _optList[i].TextDatabaseKey = _profilePackData[keyName].TextTag;

                    _optList[i].Checked = keyName == _currentProfile;

                    _optList[i].Tag = keyName;
                }
                i++;
            }
            // The panel grows 78 pixels per profile plus 45, so three profiles give 78*3+45 = 279.
            _customPanel_BorderPanel.Size = new Size(_customPanel_BorderPanel.Size.Width, 
                78 *_profilePackData.Count + 45);

            // Save stays disabled until the selection differs from the original.
            btnSave.Enabled = false;
        }
        #endregion

        #region Event Handlers

        protected override void btnSave_Click(object sender, System.EventArgs e)
        {
            // Clicking back to the original profile leaves AnyChanges false, so the controller is
            // not written.
            if (AnyChanges)
            {
                MyController.CurrentProfile = _currentProfile;
            }

            HandlePrevious();
        }

        protected override void btnCancel_Click(object sender, System.EventArgs e)
        {
            HandlePrevious();
        }

        private void _opt1_toggle_Click(object sender, EventArgs e)
        {
            updateCheckedState(sender);
        }

        private void _opt2_toggle_Click(object sender, EventArgs e)
        {
            updateCheckedState(sender);
        }

        private void _opt3_toggle_Click(object sender, EventArgs e)
        {
            updateCheckedState(sender);
        }

        private void _opt4_toggle_Click(object sender, EventArgs e)
        {
            updateCheckedState(sender);
        }

        /// <summary>
        /// Reads the key stored in Tag during activation. Only enabled buttons change state, so
        /// hidden buttons keep theirs.
        /// </summary>
        private void updateCheckedState(object objCurrent)
        {
            var btn = (ImageButtonWithLabel) objCurrent;
            _currentProfile = (string)btn.Tag;
            foreach (ImageButtonWithLabel ctl in _optList)
            {
                if (ctl.Enabled)
                    ctl.Checked = btn == ctl;
            }

            btnSave.Enabled = AnyChanges;
        }

        private bool AnyChanges
        {
            get
            {
                // String != compares values, so a reselected original key counts as no change.
                return _currentProfile != _originalProfile;
            }
        }

        #endregion
    }
}
