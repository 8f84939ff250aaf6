/*
 * Read-only viewer screen that lists lines of text supplied by its controller. The constructor
 * reads the view settings once to choose text keys for the title, header and an optional action
 * button, and to decide whether the header and button are shown. Each activation applies that
 * visibility, relabels Save as Done, hides cancel and the rule, clears the list and asks the
 * controller to fill it. Presses of the action button and the Done button go to the controller.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Gui;
using Velneto.RetailPlatform.Media;

namespace Velneto.DPS.Admin
{
	/// <summary>
	/// Form displays generic file in non editable mode.
	/// </summary>
    public class FormGenericFileViewer : FormSetupBase, IKioskViewTransition
	{
		#region Required Designer variables

		private System.ComponentModel.IContainer components;
        #endregion

        #region private data
        /// <summary>
        /// Optional extra button, shown only when the ActionButton1Visible attribute holds a
        /// true-like value; its click goes to IController.ActionButton1Clicked.
        /// </summary>
        private Velneto.RetailPlatform.Gui.WinForm.ImageButton btnAction1;
        /// <summary>
        /// Holds one line per item; KioskViewActivated clears it before GenerateText, so a repeat
        /// activation does not add to the old content.
        /// </summary>
        private System.Windows.Forms.ListBox listBoxLogFile;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblHeader;
        private Velneto.RetailPlatform.Logging.LoggingHelper		m_log;
        // Simple Boolean Properties
        protected bool _actionButton1Visible;
        /// <summary>
        /// Set once from the view settings in LoadFromViewXml and applied to lblHeader on each
        /// activation.
        /// </summary>
        protected bool _headerVisible;
         #endregion

        #region FormViewActivityLog
        /// <summary>
        /// Initializes a new instance of the <see cref="FormGenericFileViewer"/> class.
		/// </summary>
		public FormGenericFileViewer(Microsoft.ApplicationBlocks.UIProcess.ViewSettings viewSettings) : base(viewSettings)
		{
			// 
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            m_log = new Velneto.RetailPlatform.Logging.LoggingHelper("FormGenericFileViewer");
            // Must follow InitializeComponent, because it writes text keys into the controls that
            // call creates.
            LoadFromViewXml(viewSettings);
        }
        #endregion

        #region Dispose
        /// <summary>
        /// clean up any resources being used
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAction1 = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.listBoxLogFile = new System.Windows.Forms.ListBox();
            this.lblHeader = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Name = "lblTitle";
            // 
            // btnSave
            // 
            this.btnSave.Name = "btnSave";
            // 
            // lblSave
            // 
            this.lblSave.Name = "lblSave";
            // 
            // btnCancel
            // 
            this.btnCancel.Name = "btnCancel";
            // 
            // lblCancel
            // 
            this.lblCancel.Name = "lblCancel";
            // 
            // rule
            // 
            this.rule.Name = "rule";
            // 
            // btnAction1
            // 
            this.btnAction1.DatabaseKey = "FormViewActivityLog.btnCopyLog";
            this.btnAction1.FontCategory = TextCategory.Navigation;
            this.btnAction1.Hilighted = false;
            this.btnAction1.IdentifierForControl = null;
            this.btnAction1.Location = new System.Drawing.Point(40, 656);
            this.btnAction1.Name = "btnAction1";
            this.btnAction1.Size = new System.Drawing.Size(135, 56);
            this.btnAction1.StaticContentControl = true;
            this.btnAction1.TabIndex = 194;
            this.btnAction1.Text = null;
            this.btnAction1.TextAlignLocked = false;
            this.btnAction1.TextColorKey = null;
            this.btnAction1.TextDatabaseKey = "";
            this.btnAction1.TextFontCategory = TextCategory.Navigation;
            this.btnAction1.TextMargin = 0;
            this.btnAction1.TextOpacity = 255;
            this.btnAction1.TextTrimming = StringTrimming.Word;
            this.btnAction1.TextUseParentText = false;
            this.btnAction1.Trimming = StringTrimming.Word;
            this.btnAction1.Click += new System.EventHandler(this.btnAction1_Click);
            // 
            // listBoxLogFile
            // 
            this.listBoxLogFile.Font = new System.Drawing.Font("Courier New", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.listBoxLogFile.HorizontalScrollbar = true;
            this.listBoxLogFile.ItemHeight = 16;
            this.listBoxLogFile.Location = new System.Drawing.Point(42, 87);
            this.listBoxLogFile.Name = "listBoxLogFile";
            this.listBoxLogFile.Size = new System.Drawing.Size(686, 548);
            this.listBoxLogFile.TabIndex = 195;
            // 
            // lblHeader
            // 
            this.lblHeader.DatabaseKey = "";
            this.lblHeader.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.lblHeader.FontCategory = TextCategory.Default;
            this.lblHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
            this.lblHeader.Location = new System.Drawing.Point(43, 55);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(456, 29);
            this.lblHeader.TabIndex = 196;
            this.lblHeader.Text = "LogLbl";
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblHeader.TextAlignLocked = false;
            this.lblHeader.TextColorKey = null;
            this.lblHeader.TextDatabaseKey = "";
            this.lblHeader.TextFontCategory = TextCategory.Default;
            this.lblHeader.TextMargin = 0;
            this.lblHeader.TextOpacity = 255;
            this.lblHeader.TextTrimming = StringTrimming.Word;
            this.lblHeader.TextUseParentText = true;
            this.lblHeader.Trimming = StringTrimming.Word;
            // 
            // FormGenericFileViewer
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.listBoxLogFile);
            this.Controls.Add(this.btnAction1);
            this.Name = "FormGenericFileViewer";
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.lblSave, 0);
            this.Controls.SetChildIndex(this.lblCancel, 0);
            this.Controls.SetChildIndex(this.rule, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this.btnAction1, 0);
            this.Controls.SetChildIndex(this.listBoxLogFile, 0);
            this.Controls.SetChildIndex(this.lblHeader, 0);
            this.ResumeLayout(false);

        }
        #endregion

        #region Properties

        private IController MyController
        {
            get
            {
                return (IController)this.Controller;
            }
        }
        #endregion

        #region LoadFromViewXml
        private void LoadFromViewXml(Microsoft.ApplicationBlocks.UIProcess.ViewSettings viewSettings)
        {
            // Control: lblTitle
            SetLabelText(viewSettings, this.lblTitle, "TitleTextKey", "!UNDEFINED!");

            // Control: btnAction1
            _actionButton1Visible = false;
            // Only y, yes, t or true, in any letter case, turn the flag on; a missing, empty or
            // other value leaves the button hidden.
            string zAttr = viewSettings.Navigator.GetAttribute("ActionButton1Visible", "");
            if( null != zAttr && zAttr.Length > 0 )
            {
                // visible attribute should always be of type Boolean.
                if(zAttr.ToLower().Equals("y") || zAttr.ToLower().Equals("yes") || zAttr.ToLower().Equals("t") || zAttr.ToLower().Equals("true"))
                    _actionButton1Visible = true;
            }
            // The button's text key is set even when the button stays hidden.
            SetButtonText(viewSettings, this.btnAction1, "ActionButton1TextKey", "!UNDEFINED!");

            _headerVisible = false;
            zAttr = viewSettings.Navigator.GetAttribute("HeaderVisible", "");
            if( null != zAttr && zAttr.Length > 0 )
            {
                // visible attribute should always be of type Boolean.
                if(zAttr.ToLower().Equals("y") || zAttr.ToLower().Equals("yes") || zAttr.ToLower().Equals("t") || zAttr.ToLower().Equals("true"))
                    _headerVisible = true;
            }
            SetLabelText(viewSettings, this.lblHeader, "HeaderTextKey", "!UNDEFINED!");
        }

        /// <summary>
        /// Set database key for a Button control.
        /// </summary>
        private void SetButtonText(Microsoft.ApplicationBlocks.UIProcess.ViewSettings vs, Velneto.RetailPlatform.Gui.WinForm.ImageButton obj, string viewAttr, string defVal)
        {
            // A missing or empty attribute falls back to defVal, which LoadFromViewXml always
            // passes as "!UNDEFINED!".
            string zAttr = vs.Navigator.GetAttribute(viewAttr, "");
            if( null != zAttr && zAttr.Length > 0 )
            {
                obj.TextDatabaseKey = zAttr;
            }
            else
            {
                obj.TextDatabaseKey = defVal;
            }
         }

        /// <summary>
        /// Set database key for a Label control.
        /// </summary>
        private void SetLabelText(Microsoft.ApplicationBlocks.UIProcess.ViewSettings vs, Velneto.RetailPlatform.Gui.WinForm.TransparentLabel obj, string viewAttr, string defVal)
        {
            string zAttr = vs.Navigator.GetAttribute(viewAttr, "");
            if( null != zAttr && zAttr.Length > 0 )
            {
                obj.TextDatabaseKey = zAttr;
            }
            else
            {
                obj.TextDatabaseKey = defVal;
            }
        }

        #endregion

        #region IKioskViewTransition Members

        public void KioskViewActivated()
        {
            // btnSave serves as the Done button: its label key becomes Common.Done, and the click
            // override below sends the press to DoneBtnClicked.
            this.btnSave.Enabled = true;

            lblSave.TextDatabaseKey = "Common.Done";
            btnCancel.Hide();
            lblCancel.Hide();
            rule.Hide();

            btnAction1.Visible = _actionButton1Visible;
            lblHeader.Visible = _headerVisible;
            listBoxLogFile.Items.Clear();
            // The list was cleared just above, so the controller always starts from an empty
            // ListBox.
            MyController.GenerateText(listBoxLogFile);
        }
        /// <summary>
        /// Contract for the controller behind this viewer: GenerateText fills the list on each
        /// activation, and the two click methods receive presses of the action button and the Done
        /// button.
        /// </summary>
        public interface IController
        {
            void ActionButton1Clicked();
            void DoneBtnClicked();
            void GenerateText(System.Windows.Forms.ListBox listBox);
        }
        private void btnAction1_Click(object sender, EventArgs e)
        {
            MyController.ActionButton1Clicked();
        }
        #endregion
        /// <summary>
        /// Overrides the base Save handler without calling it, so the only thing a press does is
        /// call DoneBtnClicked.
        /// </summary>
        protected override void btnSave_Click(object sender, EventArgs e)
        {
			MyController.DoneBtnClicked();
        }
	}
}
