/*
 * A kiosk setup screen where an operator sets whether completed orders can be viewed and how many
 * days completed orders, offsite (photo gifting) completed orders and active orders for
 * resubmission are kept. KioskViewActivated copies the controller's current values and limits into
 * the controls and into the in_ snapshot fields. Each of the three keypad buttons opens a bounded
 * numeric keypad and writes the result into its text field. PromptForVerify compares the controls
 * against the snapshot to decide whether to ask before leaving. HandleAction parses the controls
 * back into the controller and calls SaveAllData, so KioskViewActivated must run first to fill the
 * snapshot and fields.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Velneto.PM.EnablerManagement;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.PM.GUIComponents;
using Velneto.PM.Views.Keyboards;
using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.PM.Views.SetupOrderManagement
{
    public class FormOmSetupMain : SetupKioskFormBase, IKioskViewTransition, IKioskActionSettings
    {
        #region Windows Form Designer generated code
        /// <summary>
        /// Contract the form needs from its controller: current settings with read/write access,
        /// read-only min/max limits for the day fields, visibility flags, and SaveAllData to
        /// persist what HandleAction writes.
        /// </summary>
        public interface IController
        {
            void EnteringForm();
            ViewChange ShouldShowForm();
            bool CompletedQueueEnabled { get; }
            bool ViewCompletedOrders { get; set; }
            int DaysKeepCompletedOrders { get; set; }

            bool ViewCompletedPhotoGiftingOrders { get; set; }

            int DaysKeepCompletedPhotoGiftingOrders { get; set; }
            int MaxDaysKeepCompletedOrders { get; }
            int MinDaysKeepCompletedOrders { get; }
            bool IsDaysKeepActiveOrderForResubmitVisible { get; }
            int DaysKeepActiveOrderForResubmit { get; set; }
            int MinDaysKeepActiveOrderForResubmit { get; }
            int MaxDaysKeepActiveOrderForResubmit { get; }
            bool SaveAllData();
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private LoggingHelper _logger;

        private RetailPlatform.Gui.WinForm.ImageBox imageBox1;
        private RetailPlatform.Gui.WinForm.TransparentLabel queueListHeadingLabel;
        private RetailPlatform.Gui.WinForm.TransparentLabel viewCompletedOrdersLabel;
        private RetailPlatform.Gui.WinForm.ImageToggleButton _enableViewDoneOrders_ToggleBtn;
        private RetailPlatform.Gui.WinForm.TextField _keepDoneOrdersDays_TextField;
        private RetailPlatform.Gui.WinForm.TransparentLabel transparentLabel3;
        private RetailPlatform.Gui.WinForm.ImageButton _keepDoneOrdersDays_ImageButton;
        private RetailPlatform.Gui.WinForm.TransparentLabel transparentLabel4;
        private RetailPlatform.Gui.WinForm.ImageBox imageBox3;
        /// <summary>
        /// Fallback controller created on first use by MyController, only when no Controller is
        /// attached and DebugMode is on.
        /// </summary>
        private DummyController _dummy;
        /// <summary>
        /// Snapshot of the toggle state taken on activation; PromptForVerify compares the live
        /// toggle against it.
        /// </summary>
        private bool in_viewDoneOrders;
        /// <summary>
        /// Snapshot strings are compared to the text fields as text, so "30" against "30" counts as
        /// unchanged.
        /// </summary>
        private string in_currKeepDoneOrders;
        /// <summary>
        /// Limits passed to both completed-order keypads, the offsite one included.
        /// </summary>
        private int in_minKeepDoneOrders;
        private RetailPlatform.Gui.WinForm.TransparentLabel queueListHeadingPhotoGiftingLabel;
        private RetailPlatform.Gui.WinForm.TextField _keepDonePhotoGiftingOrdersDays_TextField;
        private RetailPlatform.Gui.WinForm.TransparentLabel transparentLabel7;
        private RetailPlatform.Gui.WinForm.ImageButton _keepDonePhotoGiftingOrdersDays_ImageButton;
        private RetailPlatform.Gui.WinForm.TransparentLabel transparentLabel8;
        private int in_maxKeepDoneOrders;
        private bool in_viewDonePhotoGiftingOrders;
        private RetailPlatform.Gui.WinForm.ImageBox activeOrdersDivider_imageBox;
        private RetailPlatform.Gui.WinForm.TransparentLabel activeOrdersHeading_label;
        private RetailPlatform.Gui.WinForm.TransparentLabel activeOrdersNote_label;
        private RetailPlatform.Gui.WinForm.ImageButton activeOrdersDays_imageButton;
        private RetailPlatform.Gui.WinForm.TransparentLabel activeOrdersDays_label;
        private RetailPlatform.Gui.WinForm.TextField activeOrdersDays_textField;
        private string in_currKeepDonePhotoGiftingOrders;
        private string in_currKeepActiveOrders;
        /// <summary>
        /// Limits for the active-order keypad, read from the controller on activation.
        /// </summary>
        private int _minKeepActiveOrders;
        private int _maxKeepActiveOrders;

        /// <summary>
        /// Returns the attached Controller cast with 'as', which yields null if it does not
        /// implement IController; falls back to the debug controller only when Controller is null
        /// and DebugMode is true.
        /// </summary>
        private IController MyController
        {
            get
            {
                if (this.Controller == null && this.DebugMode)
                {
                    if (_dummy == null)
                        _dummy = new DummyController(null);
                    return _dummy as IController;
                }
                return this.Controller as IController;
            }
        }

        public FormOmSetupMain(Microsoft.ApplicationBlocks.UIProcess.ViewSettings viewSettings)
            : base(viewSettings)
        {
            // Controls must exist before KioskViewActivated or any click handler touches them.
            InitializeComponent();
            _logger = new LoggingHelper("FormOmSetupMain");
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Builds the controls and wires the three keypad buttons to their click handlers. The
        /// closing run of SetChildIndex(x, 0) calls moves each control to the front in turn, so
        /// imageBox1, the background panel, ends up behind every other control set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.imageBox1 = new RetailPlatform.Gui.WinForm.ImageBox();
            this.queueListHeadingLabel = new RetailPlatform.Gui.WinForm.TransparentLabel();
            this._enableViewDoneOrders_ToggleBtn = new RetailPlatform.Gui.WinForm.ImageToggleButton();
            this.viewCompletedOrdersLabel = new RetailPlatform.Gui.WinForm.TransparentLabel();
            this._keepDoneOrdersDays_TextField = new RetailPlatform.Gui.WinForm.TextField();
            this.transparentLabel3 = new RetailPlatform.Gui.WinForm.TransparentLabel();
            this._keepDoneOrdersDays_ImageButton = new RetailPlatform.Gui.WinForm.ImageButton();
            this.transparentLabel4 = new RetailPlatform.Gui.WinForm.TransparentLabel();
            this.imageBox3 = new RetailPlatform.Gui.WinForm.ImageBox();
            this.queueListHeadingPhotoGiftingLabel = new RetailPlatform.Gui.WinForm.TransparentLabel();
            this._keepDonePhotoGiftingOrdersDays_TextField = new RetailPlatform.Gui.WinForm.TextField();
            this.transparentLabel7 = new RetailPlatform.Gui.WinForm.TransparentLabel();
            this._keepDonePhotoGiftingOrdersDays_ImageButton = new RetailPlatform.Gui.WinForm.ImageButton();
            this.transparentLabel8 = new RetailPlatform.Gui.WinForm.TransparentLabel();
            this.activeOrdersDivider_imageBox = new RetailPlatform.Gui.WinForm.ImageBox();
            this.activeOrdersHeading_label = new RetailPlatform.Gui.WinForm.TransparentLabel();
            this.activeOrdersNote_label = new RetailPlatform.Gui.WinForm.TransparentLabel();
            this.activeOrdersDays_imageButton = new RetailPlatform.Gui.WinForm.ImageButton();
            this.activeOrdersDays_label = new RetailPlatform.Gui.WinForm.TransparentLabel();
            this.activeOrdersDays_textField = new RetailPlatform.Gui.WinForm.TextField();
            this.SuspendLayout();
            // 
            // imageBox1
            // 
            this.imageBox1.DatabaseKey = "Setup.Panel";
            this.imageBox1.IdentifierForControl = "Setup.Panel";
            this.imageBox1.Location = new System.Drawing.Point(0, 81);
            this.imageBox1.Name = "imageBox1";
            this.imageBox1.Size = new System.Drawing.Size(704, 679);
            this.imageBox1.StaticContentControl = false;
            this.imageBox1.TabIndex = 7;
            // 
            // queueListHeadingLabel
            // 
            this.queueListHeadingLabel.DatabaseKey = "FormOmCompletedOrders.QueueListHeading";
            this.queueListHeadingLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.queueListHeadingLabel.FontCategory = RetailPlatform.Media.TextCategory.ActionTextDisabled;
            this.queueListHeadingLabel.ForeColor = System.Drawing.Color.White;
            this.queueListHeadingLabel.IdentifierForControl = null;
            this.queueListHeadingLabel.Location = new System.Drawing.Point(38, 92);
            this.queueListHeadingLabel.Name = "queueListHeadingLabel";
            this.queueListHeadingLabel.Size = new System.Drawing.Size(641, 22);
            this.queueListHeadingLabel.StaticContentControl = true;
            this.queueListHeadingLabel.TabIndex = 9;
            this.queueListHeadingLabel.Text = "queueListHeadingLabel";
            this.queueListHeadingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.queueListHeadingLabel.TextAlignLocked = false;
            this.queueListHeadingLabel.TextColorKey = null;
            this.queueListHeadingLabel.TextDatabaseKey = "FormOmCompletedOrders.QueueListHeading";
            this.queueListHeadingLabel.TextFontCategory = RetailPlatform.Media.TextCategory.ActionTextDisabled;
            this.queueListHeadingLabel.TextMargin = 0;
            this.queueListHeadingLabel.TextOpacity = 255;
            this.queueListHeadingLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.queueListHeadingLabel.TextUseParentText = true;
            this.queueListHeadingLabel.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // _enableViewDoneOrders_ToggleBtn
            // 
            this._enableViewDoneOrders_ToggleBtn.Checked = true;
            this._enableViewDoneOrders_ToggleBtn.DatabaseKey = "Common.CheckBoxSmall";
            this._enableViewDoneOrders_ToggleBtn.FontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this._enableViewDoneOrders_ToggleBtn.Hilighted = true;
            this._enableViewDoneOrders_ToggleBtn.IdentifierForControl = null;
            this._enableViewDoneOrders_ToggleBtn.Location = new System.Drawing.Point(59, 121);
            this._enableViewDoneOrders_ToggleBtn.Name = "_enableViewDoneOrders_ToggleBtn";
            this._enableViewDoneOrders_ToggleBtn.SecureLogging = false;
            this._enableViewDoneOrders_ToggleBtn.Size = new System.Drawing.Size(68, 68);
            this._enableViewDoneOrders_ToggleBtn.StaticContentControl = true;
            this._enableViewDoneOrders_ToggleBtn.TabIndex = 10;
            this._enableViewDoneOrders_ToggleBtn.Text = "imageToggleButton1";
            this._enableViewDoneOrders_ToggleBtn.TextAlignLocked = false;
            this._enableViewDoneOrders_ToggleBtn.TextColorKey = null;
            this._enableViewDoneOrders_ToggleBtn.TextDatabaseKey = null;
            this._enableViewDoneOrders_ToggleBtn.TextFontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this._enableViewDoneOrders_ToggleBtn.TextMargin = 0;
            this._enableViewDoneOrders_ToggleBtn.TextOpacity = 255;
            this._enableViewDoneOrders_ToggleBtn.TextTrimming = System.Drawing.StringTrimming.Word;
            this._enableViewDoneOrders_ToggleBtn.TextUseParentText = false;
            this._enableViewDoneOrders_ToggleBtn.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // viewCompletedOrdersLabel
            // 
            this.viewCompletedOrdersLabel.DatabaseKey = "FormOmSetupMain.ViewCompletedOrders";
            this.viewCompletedOrdersLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.viewCompletedOrdersLabel.FontCategory = RetailPlatform.Media.TextCategory.ButtonSmall;
            this.viewCompletedOrdersLabel.ForeColor = System.Drawing.Color.White;
            this.viewCompletedOrdersLabel.IdentifierForControl = null;
            this.viewCompletedOrdersLabel.Location = new System.Drawing.Point(134, 128);
            this.viewCompletedOrdersLabel.Name = "viewCompletedOrdersLabel";
            this.viewCompletedOrdersLabel.Size = new System.Drawing.Size(555, 50);
            this.viewCompletedOrdersLabel.StaticContentControl = true;
            this.viewCompletedOrdersLabel.TabIndex = 11;
            this.viewCompletedOrdersLabel.Text = "viewCompletedOrdersLabel";
            this.viewCompletedOrdersLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.viewCompletedOrdersLabel.TextAlignLocked = false;
            this.viewCompletedOrdersLabel.TextColorKey = null;
            this.viewCompletedOrdersLabel.TextDatabaseKey = "FormOmSetupMain.ViewCompletedOrders";
            this.viewCompletedOrdersLabel.TextFontCategory = RetailPlatform.Media.TextCategory.ButtonSmall;
            this.viewCompletedOrdersLabel.TextMargin = 0;
            this.viewCompletedOrdersLabel.TextOpacity = 255;
            this.viewCompletedOrdersLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.viewCompletedOrdersLabel.TextUseParentText = true;
            this.viewCompletedOrdersLabel.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // _keepDoneOrdersDays_TextField
            // 
            this._keepDoneOrdersDays_TextField.CaretBackgroundColor = System.Drawing.Color.White;
            this._keepDoneOrdersDays_TextField.CaretColor = System.Drawing.Color.Black;
            this._keepDoneOrdersDays_TextField.CaretHeight = 20;
            this._keepDoneOrdersDays_TextField.CaretPosition = 0;
            this._keepDoneOrdersDays_TextField.CaretWidth = 2;
            this._keepDoneOrdersDays_TextField.DatabaseKey = "Setup.WideText";
            this._keepDoneOrdersDays_TextField.ForeColor = System.Drawing.Color.White;
            this._keepDoneOrdersDays_TextField.Location = new System.Drawing.Point(69, 224);
            this._keepDoneOrdersDays_TextField.Name = "_keepDoneOrdersDays_TextField";
            this._keepDoneOrdersDays_TextField.Size = new System.Drawing.Size(78, 41);
            this._keepDoneOrdersDays_TextField.SpaceWidth = 6;
            this._keepDoneOrdersDays_TextField.TabIndex = 12;
            this._keepDoneOrdersDays_TextField.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._keepDoneOrdersDays_TextField.TextAlignLocked = false;
            this._keepDoneOrdersDays_TextField.TextColorKey = null;
            this._keepDoneOrdersDays_TextField.TextDatabaseKey = null;
            this._keepDoneOrdersDays_TextField.TextFontCategory = RetailPlatform.Media.TextCategory.ActionTextActive;
            this._keepDoneOrdersDays_TextField.TextMargin = 5;
            this._keepDoneOrdersDays_TextField.TextOpacity = 255;
            this._keepDoneOrdersDays_TextField.TextTrimming = System.Drawing.StringTrimming.Word;
            this._keepDoneOrdersDays_TextField.TextUseParentText = true;
            // 
            // transparentLabel3
            // 
            this.transparentLabel3.DatabaseKey = "FormOmSetupMain.KeepDoneOrdersDays";
            this.transparentLabel3.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabel3.FontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this.transparentLabel3.ForeColor = System.Drawing.Color.White;
            this.transparentLabel3.IdentifierForControl = null;
            this.transparentLabel3.Location = new System.Drawing.Point(69, 197);
            this.transparentLabel3.Name = "transparentLabel3";
            this.transparentLabel3.Size = new System.Drawing.Size(523, 25);
            this.transparentLabel3.StaticContentControl = true;
            this.transparentLabel3.TabIndex = 13;
            this.transparentLabel3.Text = "transparentLabel3";
            this.transparentLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.transparentLabel3.TextAlignLocked = false;
            this.transparentLabel3.TextColorKey = null;
            this.transparentLabel3.TextDatabaseKey = "FormOmSetupMain.KeepDoneOrdersDays";
            this.transparentLabel3.TextFontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this.transparentLabel3.TextMargin = 0;
            this.transparentLabel3.TextOpacity = 255;
            this.transparentLabel3.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabel3.TextUseParentText = true;
            this.transparentLabel3.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // _keepDoneOrdersDays_ImageButton
            // 
            this._keepDoneOrdersDays_ImageButton.DatabaseKey = "Keypad.Button";
            this._keepDoneOrdersDays_ImageButton.FontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this._keepDoneOrdersDays_ImageButton.Hilighted = false;
            this._keepDoneOrdersDays_ImageButton.IdentifierForControl = null;
            this._keepDoneOrdersDays_ImageButton.Location = new System.Drawing.Point(170, 224);
            this._keepDoneOrdersDays_ImageButton.Name = "_keepDoneOrdersDays_ImageButton";
            this._keepDoneOrdersDays_ImageButton.SecureLogging = false;
            this._keepDoneOrdersDays_ImageButton.Size = new System.Drawing.Size(79, 79);
            this._keepDoneOrdersDays_ImageButton.StaticContentControl = true;
            this._keepDoneOrdersDays_ImageButton.TabIndex = 14;
            this._keepDoneOrdersDays_ImageButton.Text = "imageButton1";
            this._keepDoneOrdersDays_ImageButton.TextAlignLocked = false;
            this._keepDoneOrdersDays_ImageButton.TextColorKey = null;
            this._keepDoneOrdersDays_ImageButton.TextDatabaseKey = null;
            this._keepDoneOrdersDays_ImageButton.TextFontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this._keepDoneOrdersDays_ImageButton.TextMargin = 0;
            this._keepDoneOrdersDays_ImageButton.TextOpacity = 255;
            this._keepDoneOrdersDays_ImageButton.TextTrimming = System.Drawing.StringTrimming.Word;
            this._keepDoneOrdersDays_ImageButton.TextUseParentText = false;
            this._keepDoneOrdersDays_ImageButton.Trimming = System.Drawing.StringTrimming.Word;
            this._keepDoneOrdersDays_ImageButton.Click += new System.EventHandler(this._keepDoneOrdersDays_ImageButton_Click);
            // 
            // transparentLabel4
            // 
            this.transparentLabel4.DatabaseKey = "FormOmSetupMain.KeepDoneOrdersDaysWarning";
            this.transparentLabel4.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabel4.FontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this.transparentLabel4.ForeColor = System.Drawing.Color.White;
            this.transparentLabel4.IdentifierForControl = null;
            this.transparentLabel4.Location = new System.Drawing.Point(264, 231);
            this.transparentLabel4.Name = "transparentLabel4";
            this.transparentLabel4.Size = new System.Drawing.Size(418, 64);
            this.transparentLabel4.StaticContentControl = true;
            this.transparentLabel4.TabIndex = 15;
            this.transparentLabel4.Text = "transparentLabel4";
            this.transparentLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.transparentLabel4.TextAlignLocked = false;
            this.transparentLabel4.TextColorKey = null;
            this.transparentLabel4.TextDatabaseKey = "FormOmSetupMain.KeepDoneOrdersDaysWarning";
            this.transparentLabel4.TextFontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this.transparentLabel4.TextMargin = 0;
            this.transparentLabel4.TextOpacity = 255;
            this.transparentLabel4.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabel4.TextUseParentText = true;
            this.transparentLabel4.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // imageBox3
            // 
            this.imageBox3.DatabaseKey = "Setup.HorizontalLine";
            this.imageBox3.IdentifierForControl = "Setup.HorizontalLine";
            this.imageBox3.Location = new System.Drawing.Point(13, 318);
            this.imageBox3.Name = "imageBox3";
            this.imageBox3.Size = new System.Drawing.Size(649, 3);
            this.imageBox3.StaticContentControl = false;
            this.imageBox3.TabIndex = 16;
            // 
            // queueListHeadingPhotoGiftingLabel
            // 
            this.queueListHeadingPhotoGiftingLabel.DatabaseKey = "FormOmCompletedOrders.QueueListHeadingGenericOffsite";
            this.queueListHeadingPhotoGiftingLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.queueListHeadingPhotoGiftingLabel.FontCategory = RetailPlatform.Media.TextCategory.ActionTextDisabled;
            this.queueListHeadingPhotoGiftingLabel.ForeColor = System.Drawing.Color.White;
            this.queueListHeadingPhotoGiftingLabel.IdentifierForControl = null;
            this.queueListHeadingPhotoGiftingLabel.Location = new System.Drawing.Point(38, 346);
            this.queueListHeadingPhotoGiftingLabel.Name = "queueListHeadingPhotoGiftingLabel";
            this.queueListHeadingPhotoGiftingLabel.Size = new System.Drawing.Size(641, 22);
            this.queueListHeadingPhotoGiftingLabel.StaticContentControl = true;
            this.queueListHeadingPhotoGiftingLabel.TabIndex = 17;
            this.queueListHeadingPhotoGiftingLabel.Text = "queueListHeadingPhotoGiftingLabel";
            this.queueListHeadingPhotoGiftingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.queueListHeadingPhotoGiftingLabel.TextAlignLocked = false;
            this.queueListHeadingPhotoGiftingLabel.TextColorKey = null;
            this.queueListHeadingPhotoGiftingLabel.TextDatabaseKey = "FormOmCompletedOrders.QueueListHeadingGenericOffsite";
            this.queueListHeadingPhotoGiftingLabel.TextFontCategory = RetailPlatform.Media.TextCategory.ActionTextDisabled;
            this.queueListHeadingPhotoGiftingLabel.TextMargin = 0;
            this.queueListHeadingPhotoGiftingLabel.TextOpacity = 255;
            this.queueListHeadingPhotoGiftingLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.queueListHeadingPhotoGiftingLabel.TextUseParentText = true;
            this.queueListHeadingPhotoGiftingLabel.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // _keepDonePhotoGiftingOrdersDays_TextField
            // 
            this._keepDonePhotoGiftingOrdersDays_TextField.CaretBackgroundColor = System.Drawing.Color.White;
            this._keepDonePhotoGiftingOrdersDays_TextField.CaretColor = System.Drawing.Color.Black;
            this._keepDonePhotoGiftingOrdersDays_TextField.CaretHeight = 20;
            this._keepDonePhotoGiftingOrdersDays_TextField.CaretPosition = 0;
            this._keepDonePhotoGiftingOrdersDays_TextField.CaretWidth = 2;
            this._keepDonePhotoGiftingOrdersDays_TextField.DatabaseKey = "Setup.WideText";
            this._keepDonePhotoGiftingOrdersDays_TextField.ForeColor = System.Drawing.Color.White;
            this._keepDonePhotoGiftingOrdersDays_TextField.Location = new System.Drawing.Point(69, 419);
            this._keepDonePhotoGiftingOrdersDays_TextField.Name = "_keepDonePhotoGiftingOrdersDays_TextField";
            this._keepDonePhotoGiftingOrdersDays_TextField.Size = new System.Drawing.Size(78, 41);
            this._keepDonePhotoGiftingOrdersDays_TextField.SpaceWidth = 6;
            this._keepDonePhotoGiftingOrdersDays_TextField.TabIndex = 20;
            this._keepDonePhotoGiftingOrdersDays_TextField.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._keepDonePhotoGiftingOrdersDays_TextField.TextAlignLocked = false;
            this._keepDonePhotoGiftingOrdersDays_TextField.TextColorKey = null;
            this._keepDonePhotoGiftingOrdersDays_TextField.TextDatabaseKey = null;
            this._keepDonePhotoGiftingOrdersDays_TextField.TextFontCategory = RetailPlatform.Media.TextCategory.ActionTextActive;
            this._keepDonePhotoGiftingOrdersDays_TextField.TextMargin = 5;
            this._keepDonePhotoGiftingOrdersDays_TextField.TextOpacity = 255;
            this._keepDonePhotoGiftingOrdersDays_TextField.TextTrimming = System.Drawing.StringTrimming.Word;
            this._keepDonePhotoGiftingOrdersDays_TextField.TextUseParentText = true;
            // 
            // transparentLabel7
            // 
            this.transparentLabel7.DatabaseKey = "FormOmSetupMain.KeepDoneOrdersDays";
            this.transparentLabel7.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabel7.FontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this.transparentLabel7.ForeColor = System.Drawing.Color.White;
            this.transparentLabel7.IdentifierForControl = null;
            this.transparentLabel7.Location = new System.Drawing.Point(70, 386);
            this.transparentLabel7.Name = "transparentLabel7";
            this.transparentLabel7.Size = new System.Drawing.Size(637, 31);
            this.transparentLabel7.StaticContentControl = true;
            this.transparentLabel7.TabIndex = 21;
            this.transparentLabel7.Text = "transparentLabel7";
            this.transparentLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.transparentLabel7.TextAlignLocked = false;
            this.transparentLabel7.TextColorKey = null;
            this.transparentLabel7.TextDatabaseKey = "FormOmSetupMain.KeepDoneOrdersDays";
            this.transparentLabel7.TextFontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this.transparentLabel7.TextMargin = 0;
            this.transparentLabel7.TextOpacity = 255;
            this.transparentLabel7.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabel7.TextUseParentText = true;
            this.transparentLabel7.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // _keepDonePhotoGiftingOrdersDays_ImageButton
            // 
            this._keepDonePhotoGiftingOrdersDays_ImageButton.DatabaseKey = "Keypad.Button";
            this._keepDonePhotoGiftingOrdersDays_ImageButton.FontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this._keepDonePhotoGiftingOrdersDays_ImageButton.Hilighted = false;
            this._keepDonePhotoGiftingOrdersDays_ImageButton.IdentifierForControl = null;
            this._keepDonePhotoGiftingOrdersDays_ImageButton.Location = new System.Drawing.Point(170, 419);
            this._keepDonePhotoGiftingOrdersDays_ImageButton.Name = "_keepDonePhotoGiftingOrdersDays_ImageButton";
            this._keepDonePhotoGiftingOrdersDays_ImageButton.SecureLogging = false;
            this._keepDonePhotoGiftingOrdersDays_ImageButton.Size = new System.Drawing.Size(79, 79);
            this._keepDonePhotoGiftingOrdersDays_ImageButton.StaticContentControl = true;
            this._keepDonePhotoGiftingOrdersDays_ImageButton.TabIndex = 22;
            this._keepDonePhotoGiftingOrdersDays_ImageButton.Text = "imageButton1";
            this._keepDonePhotoGiftingOrdersDays_ImageButton.TextAlignLocked = false;
            this._keepDonePhotoGiftingOrdersDays_ImageButton.TextColorKey = null;
            this._keepDonePhotoGiftingOrdersDays_ImageButton.TextDatabaseKey = null;
            this._keepDonePhotoGiftingOrdersDays_ImageButton.TextFontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this._keepDonePhotoGiftingOrdersDays_ImageButton.TextMargin = 0;
            this._keepDonePhotoGiftingOrdersDays_ImageButton.TextOpacity = 255;
            this._keepDonePhotoGiftingOrdersDays_ImageButton.TextTrimming = System.Drawing.StringTrimming.Word;
            this._keepDonePhotoGiftingOrdersDays_ImageButton.TextUseParentText = false;
            this._keepDonePhotoGiftingOrdersDays_ImageButton.Trimming = System.Drawing.StringTrimming.Word;
            this._keepDonePhotoGiftingOrdersDays_ImageButton.Click += new System.EventHandler(this._keepDonePhotoGiftingOrdersDays_ImageButton_Click);
            // 
            // transparentLabel8
            // 
            this.transparentLabel8.DatabaseKey = "FormOmSetupMain.KeepDoneOrdersDaysWarning";
            this.transparentLabel8.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabel8.FontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this.transparentLabel8.ForeColor = System.Drawing.Color.White;
            this.transparentLabel8.IdentifierForControl = null;
            this.transparentLabel8.Location = new System.Drawing.Point(264, 434);
            this.transparentLabel8.Name = "transparentLabel8";
            this.transparentLabel8.Size = new System.Drawing.Size(418, 64);
            this.transparentLabel8.StaticContentControl = true;
            this.transparentLabel8.TabIndex = 23;
            this.transparentLabel8.Text = "transparentLabel8";
            this.transparentLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.transparentLabel8.TextAlignLocked = false;
            this.transparentLabel8.TextColorKey = null;
            this.transparentLabel8.TextDatabaseKey = "FormOmSetupMain.KeepDoneOrdersDaysWarning";
            this.transparentLabel8.TextFontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this.transparentLabel8.TextMargin = 0;
            this.transparentLabel8.TextOpacity = 255;
            this.transparentLabel8.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabel8.TextUseParentText = true;
            this.transparentLabel8.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // activeOrdersDivider_imageBox
            // 
            this.activeOrdersDivider_imageBox.DatabaseKey = "Setup.HorizontalLine";
            this.activeOrdersDivider_imageBox.IdentifierForControl = "Setup.HorizontalLine";
            this.activeOrdersDivider_imageBox.Location = new System.Drawing.Point(13, 532);
            this.activeOrdersDivider_imageBox.Name = "activeOrdersDivider_imageBox";
            this.activeOrdersDivider_imageBox.Size = new System.Drawing.Size(649, 3);
            this.activeOrdersDivider_imageBox.StaticContentControl = false;
            this.activeOrdersDivider_imageBox.TabIndex = 24;
            // 
            // activeOrdersHeading_label
            // 
            this.activeOrdersHeading_label.DatabaseKey = "FormOmSetupMain.KeepActiveOrders.Header";
            this.activeOrdersHeading_label.Font = new System.Drawing.Font("Arial", 10F);
            this.activeOrdersHeading_label.FontCategory = RetailPlatform.Media.TextCategory.ActionTextDisabled;
            this.activeOrdersHeading_label.ForeColor = System.Drawing.Color.White;
            this.activeOrdersHeading_label.IdentifierForControl = null;
            this.activeOrdersHeading_label.Location = new System.Drawing.Point(38, 563);
            this.activeOrdersHeading_label.Name = "activeOrdersHeading_label";
            this.activeOrdersHeading_label.Size = new System.Drawing.Size(641, 22);
            this.activeOrdersHeading_label.StaticContentControl = true;
            this.activeOrdersHeading_label.TabIndex = 25;
            this.activeOrdersHeading_label.Text = "transparentLabel1";
            this.activeOrdersHeading_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.activeOrdersHeading_label.TextAlignLocked = false;
            this.activeOrdersHeading_label.TextColorKey = null;
            this.activeOrdersHeading_label.TextDatabaseKey = "FormOmSetupMain.KeepActiveOrders.Header";
            this.activeOrdersHeading_label.TextFontCategory = RetailPlatform.Media.TextCategory.ActionTextDisabled;
            this.activeOrdersHeading_label.TextMargin = 0;
            this.activeOrdersHeading_label.TextOpacity = 255;
            this.activeOrdersHeading_label.TextTrimming = System.Drawing.StringTrimming.Word;
            this.activeOrdersHeading_label.TextUseParentText = true;
            this.activeOrdersHeading_label.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // activeOrdersNote_label
            // 
            this.activeOrdersNote_label.DatabaseKey = "FormOmSetupMain.KeepActiveOrders.Note";
            this.activeOrdersNote_label.Font = new System.Drawing.Font("Arial", 10F);
            this.activeOrdersNote_label.FontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this.activeOrdersNote_label.ForeColor = System.Drawing.Color.White;
            this.activeOrdersNote_label.IdentifierForControl = null;
            this.activeOrdersNote_label.Location = new System.Drawing.Point(264, 638);
            this.activeOrdersNote_label.Name = "activeOrdersNote_label";
            this.activeOrdersNote_label.Size = new System.Drawing.Size(418, 64);
            this.activeOrdersNote_label.StaticContentControl = true;
            this.activeOrdersNote_label.TabIndex = 29;
            this.activeOrdersNote_label.Text = "transparentLabel2";
            this.activeOrdersNote_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.activeOrdersNote_label.TextAlignLocked = false;
            this.activeOrdersNote_label.TextColorKey = null;
            this.activeOrdersNote_label.TextDatabaseKey = "FormOmSetupMain.KeepActiveOrders.Note";
            this.activeOrdersNote_label.TextFontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this.activeOrdersNote_label.TextMargin = 0;
            this.activeOrdersNote_label.TextOpacity = 255;
            this.activeOrdersNote_label.TextTrimming = System.Drawing.StringTrimming.Word;
            this.activeOrdersNote_label.TextUseParentText = true;
            this.activeOrdersNote_label.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // activeOrdersDays_imageButton
            // 
            this.activeOrdersDays_imageButton.DatabaseKey = "Keypad.Button";
            this.activeOrdersDays_imageButton.FontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this.activeOrdersDays_imageButton.Hilighted = false;
            this.activeOrdersDays_imageButton.IdentifierForControl = null;
            this.activeOrdersDays_imageButton.Location = new System.Drawing.Point(170, 623);
            this.activeOrdersDays_imageButton.Name = "activeOrdersDays_imageButton";
            this.activeOrdersDays_imageButton.SecureLogging = false;
            this.activeOrdersDays_imageButton.Size = new System.Drawing.Size(79, 79);
            this.activeOrdersDays_imageButton.StaticContentControl = true;
            this.activeOrdersDays_imageButton.TabIndex = 28;
            this.activeOrdersDays_imageButton.Text = "imageButton1";
            this.activeOrdersDays_imageButton.TextAlignLocked = false;
            this.activeOrdersDays_imageButton.TextColorKey = null;
            this.activeOrdersDays_imageButton.TextDatabaseKey = null;
            this.activeOrdersDays_imageButton.TextFontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this.activeOrdersDays_imageButton.TextMargin = 0;
            this.activeOrdersDays_imageButton.TextOpacity = 255;
            this.activeOrdersDays_imageButton.TextTrimming = System.Drawing.StringTrimming.Word;
            this.activeOrdersDays_imageButton.TextUseParentText = false;
            this.activeOrdersDays_imageButton.Trimming = System.Drawing.StringTrimming.Word;
            this.activeOrdersDays_imageButton.Click += new System.EventHandler(this.activeOrdersDays_imageButton_Click);
            // 
            // activeOrdersDays_label
            // 
            this.activeOrdersDays_label.DatabaseKey = "FormOmSetupMain.KeepActiveOrders.Days";
            this.activeOrdersDays_label.Font = new System.Drawing.Font("Arial", 10F);
            this.activeOrdersDays_label.FontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this.activeOrdersDays_label.ForeColor = System.Drawing.Color.White;
            this.activeOrdersDays_label.IdentifierForControl = null;
            this.activeOrdersDays_label.Location = new System.Drawing.Point(70, 590);
            this.activeOrdersDays_label.Name = "activeOrdersDays_label";
            this.activeOrdersDays_label.Size = new System.Drawing.Size(637, 31);
            this.activeOrdersDays_label.StaticContentControl = true;
            this.activeOrdersDays_label.TabIndex = 27;
            this.activeOrdersDays_label.Text = "transparentLabel5";
            this.activeOrdersDays_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.activeOrdersDays_label.TextAlignLocked = false;
            this.activeOrdersDays_label.TextColorKey = null;
            this.activeOrdersDays_label.TextDatabaseKey = "FormOmSetupMain.KeepActiveOrders.Days";
            this.activeOrdersDays_label.TextFontCategory = RetailPlatform.Media.TextCategory.SetupInputField;
            this.activeOrdersDays_label.TextMargin = 0;
            this.activeOrdersDays_label.TextOpacity = 255;
            this.activeOrdersDays_label.TextTrimming = System.Drawing.StringTrimming.Word;
            this.activeOrdersDays_label.TextUseParentText = true;
            this.activeOrdersDays_label.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // activeOrdersDays_textField
            // 
            this.activeOrdersDays_textField.CaretBackgroundColor = System.Drawing.Color.White;
            this.activeOrdersDays_textField.CaretColor = System.Drawing.Color.Black;
            this.activeOrdersDays_textField.CaretHeight = 20;
            this.activeOrdersDays_textField.CaretPosition = 0;
            this.activeOrdersDays_textField.CaretWidth = 2;
            this.activeOrdersDays_textField.DatabaseKey = "Setup.WideText";
            this.activeOrdersDays_textField.ForeColor = System.Drawing.Color.White;
            this.activeOrdersDays_textField.Location = new System.Drawing.Point(69, 623);
            this.activeOrdersDays_textField.Name = "activeOrdersDays_textField";
            this.activeOrdersDays_textField.Size = new System.Drawing.Size(78, 41);
            this.activeOrdersDays_textField.SpaceWidth = 6;
            this.activeOrdersDays_textField.TabIndex = 26;
            this.activeOrdersDays_textField.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.activeOrdersDays_textField.TextAlignLocked = false;
            this.activeOrdersDays_textField.TextColorKey = null;
            this.activeOrdersDays_textField.TextDatabaseKey = null;
            this.activeOrdersDays_textField.TextFontCategory = RetailPlatform.Media.TextCategory.ActionTextActive;
            this.activeOrdersDays_textField.TextMargin = 5;
            this.activeOrdersDays_textField.TextOpacity = 255;
            this.activeOrdersDays_textField.TextTrimming = System.Drawing.StringTrimming.Word;
            this.activeOrdersDays_textField.TextUseParentText = true;
            // 
            // FormOmSetupMain
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.activeOrdersNote_label);
            this.Controls.Add(this.activeOrdersDays_imageButton);
            this.Controls.Add(this.activeOrdersDays_label);
            this.Controls.Add(this.activeOrdersDays_textField);
            this.Controls.Add(this.activeOrdersHeading_label);
            this.Controls.Add(this.activeOrdersDivider_imageBox);
            this.Controls.Add(this.transparentLabel8);
            this.Controls.Add(this._keepDonePhotoGiftingOrdersDays_ImageButton);
            this.Controls.Add(this.transparentLabel7);
            this.Controls.Add(this._keepDonePhotoGiftingOrdersDays_TextField);
            this.Controls.Add(this.queueListHeadingPhotoGiftingLabel);
            this.Controls.Add(this.imageBox3);
            this.Controls.Add(this.transparentLabel4);
            this.Controls.Add(this._keepDoneOrdersDays_ImageButton);
            this.Controls.Add(this.transparentLabel3);
            this.Controls.Add(this._keepDoneOrdersDays_TextField);
            this.Controls.Add(this.viewCompletedOrdersLabel);
            this.Controls.Add(this._enableViewDoneOrders_ToggleBtn);
            this.Controls.Add(this.queueListHeadingLabel);
            this.Controls.Add(this.imageBox1);
            this.MessageTextKey = "FormOmSetupMain.Message";
            this.Name = "FormOmSetupMain";
            this.ShowInTaskbar = false;
            this.Text = "FormOmSetupMain";
            this.Controls.SetChildIndex(this.imageBox1, 0);
            this.Controls.SetChildIndex(this.queueListHeadingLabel, 0);
            this.Controls.SetChildIndex(this._enableViewDoneOrders_ToggleBtn, 0);
            this.Controls.SetChildIndex(this.viewCompletedOrdersLabel, 0);
            this.Controls.SetChildIndex(this._keepDoneOrdersDays_TextField, 0);
            this.Controls.SetChildIndex(this.transparentLabel3, 0);
            this.Controls.SetChildIndex(this._keepDoneOrdersDays_ImageButton, 0);
            this.Controls.SetChildIndex(this.transparentLabel4, 0);
            this.Controls.SetChildIndex(this.imageBox3, 0);
            this.Controls.SetChildIndex(this.queueListHeadingPhotoGiftingLabel, 0);
            this.Controls.SetChildIndex(this._keepDonePhotoGiftingOrdersDays_TextField, 0);
            this.Controls.SetChildIndex(this.transparentLabel7, 0);
            this.Controls.SetChildIndex(this._keepDonePhotoGiftingOrdersDays_ImageButton, 0);
            this.Controls.SetChildIndex(this.transparentLabel8, 0);
            this.Controls.SetChildIndex(this.activeOrdersDivider_imageBox, 0);
            this.Controls.SetChildIndex(this.activeOrdersHeading_label, 0);
            this.Controls.SetChildIndex(this.activeOrdersDays_textField, 0);
            this.Controls.SetChildIndex(this.activeOrdersDays_label, 0);
            this.Controls.SetChildIndex(this.activeOrdersDays_imageButton, 0);
            this.Controls.SetChildIndex(this.activeOrdersNote_label, 0);
            this.ResumeLayout(false);

        }
        #endregion

        #region Kiosk Form View Interface

		public void KioskViewActivated()
		{
			// Called before any setting or limit is read from the controller.
			MyController.EnteringForm();

            // Disables the completed-order controls only; they are still filled below and still
            // written back by HandleAction, so their stored values pass through unchanged.
            if(!MyController.CompletedQueueEnabled)
            {
                _enableViewDoneOrders_ToggleBtn.Enabled = false;
                viewCompletedOrdersLabel.Enabled = false;
                transparentLabel3.Enabled = false;
                _keepDoneOrdersDays_ImageButton.Enabled = false;
                _keepDoneOrdersDays_TextField.Enabled = false;
            }

			// The chained assignment gives the snapshot and the toggle the same starting value.
			in_viewDoneOrders = _enableViewDoneOrders_ToggleBtn.Checked = MyController.ViewCompletedOrders;

			// Set day field to days to be kept
			in_currKeepDoneOrders = _keepDoneOrdersDays_TextField.Text = MyController.DaysKeepCompletedOrders.ToString();

			in_currKeepDonePhotoGiftingOrders = _keepDonePhotoGiftingOrdersDays_TextField.Text = MyController.DaysKeepCompletedPhotoGiftingOrders.ToString();


			in_minKeepDoneOrders = MyController.MinDaysKeepCompletedOrders;
			in_maxKeepDoneOrders = MyController.MaxDaysKeepCompletedOrders;

			// Hide the offsite order retention controls if the device is disabled
			bool bEnable = EnablerManager.IsDeviceEnabled("AnyOffsiteOrderRetentionSetup");

			// Only visibility changes; the hidden offsite field is still filled and still saved by
			// HandleAction.
			_keepDonePhotoGiftingOrdersDays_ImageButton.Visible = bEnable;
			_keepDonePhotoGiftingOrdersDays_TextField.Visible = bEnable;
			queueListHeadingPhotoGiftingLabel.Visible = bEnable;
			transparentLabel7.Visible = bEnable;
			transparentLabel8.Visible = bEnable;


		    // The active-order section is hidden or shown as one group, but its value and limits
		    // are loaded either way so that saving and PromptForVerify still work.
		    bool setupVisible = MyController.IsDaysKeepActiveOrderForResubmitVisible;
		    activeOrdersDays_imageButton.Visible = setupVisible;
		    activeOrdersDays_label.Visible = setupVisible;
		    activeOrdersDays_textField.Visible = setupVisible;
		    activeOrdersDivider_imageBox.Visible = setupVisible;
		    activeOrdersHeading_label.Visible = setupVisible;
		    activeOrdersNote_label.Visible = setupVisible;

		    in_currKeepActiveOrders = activeOrdersDays_textField.Text = MyController.DaysKeepActiveOrderForResubmit.ToString();
		    _minKeepActiveOrders = MyController.MinDaysKeepActiveOrderForResubmit;
		    _maxKeepActiveOrders = MyController.MaxDaysKeepActiveOrderForResubmit;
		}

        /// <summary>
        /// Leaves the decision whether to show this view to the controller.
        /// </summary>
        public override ViewChange InitializeKioskFormView()
        {
            return MyController.ShouldShowForm();
        }

        /// <summary>
        /// Opens a numeric keypad bounded by the completed-order limits and waits for it to close.
        /// If it was not canceled, the entered value becomes the field text; for example, field
        /// "30" and entry 45 gives "45" and a repaint, while entry 30 returns early with no change.
        /// Any exception is logged and the field keeps its old text.
        /// </summary>
        private void _keepDoneOrdersDays_ImageButton_Click(object sender, System.EventArgs e)
        {
            FormKeypadG4 form = new FormKeypadG4();
            form.PasswordMode = false;
            form.MinValue = in_minKeepDoneOrders;
            form.MaxValue = in_maxKeepDoneOrders;
            form.InstructionalText = "FormOmsetupMain.KeepDoneOrdersOutOfRange";
            form.BadValueText = "FormOmsetupMain.KeepDoneOrdersOutOfRange";
            form.CancelConfirmationMessage = null;


            form.ShowDialog();
            if (!form.WasCanceled)
            {
                try
                {
                    // Turns the keypad's entered value into the text stored in the field and later
                    // read by int.Parse in HandleAction.
                    string Convert = string.Concat(form.EnteredValue);
                    if (_keepDoneOrdersDays_TextField.Text.Equals(Convert))
					{
						return;                  
					}
  
                        _keepDoneOrdersDays_TextField.Text = Convert;
                        _keepDoneOrdersDays_TextField.Update();
                }
                catch (Exception ex)
                {
                    _logger.LogErr("keepDoneOrdersDays_ImageButton_Click: " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Same flow as the completed-order keypad, using the same min/max limits and message keys,
        /// but writes to the offsite field.
        /// </summary>
        private void _keepDonePhotoGiftingOrdersDays_ImageButton_Click(object sender, System.EventArgs e)
        {
            FormKeypadG4 form = new FormKeypadG4();
            form.PasswordMode = false;
            form.MinValue = in_minKeepDoneOrders;
            form.MaxValue = in_maxKeepDoneOrders;
            form.InstructionalText = "FormOmsetupMain.KeepDoneOrdersOutOfRange";
            form.BadValueText = "FormOmsetupMain.KeepDoneOrdersOutOfRange";
            form.CancelConfirmationMessage = null;


            form.ShowDialog();
            if (!form.WasCanceled)
            {
                try
                {
                    string Convert = string.Concat(form.EnteredValue);
                    if (_keepDonePhotoGiftingOrdersDays_TextField.Text.Equals(Convert))
                    {
                        return;
                    }

                    _keepDonePhotoGiftingOrdersDays_TextField.Text = Convert;
                    _keepDonePhotoGiftingOrdersDays_TextField.Update();
                }
                catch (Exception ex)
                {
                    _logger.LogErr("keepDonePhotoGiftingOrdersDays_ImageButton_Click: " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Same keypad flow, bounded by the active-order limits read on activation.
        /// </summary>
        private void activeOrdersDays_imageButton_Click(object sender, EventArgs e)
        {
            FormKeypadG4 form = new FormKeypadG4();
            form.PasswordMode = false;
            form.MinValue = _minKeepActiveOrders;
            form.MaxValue = _maxKeepActiveOrders;
            form.InstructionalText = "FormOmsetupMain.KeepDoneOrdersOutOfRange";
            form.BadValueText = "FormOmsetupMain.KeepDoneOrdersOutOfRange";
            form.CancelConfirmationMessage = null;

            form.ShowDialog();
            if (!form.WasCanceled)
            {
                try
                {
                    string convert = string.Concat(form.EnteredValue);
                    if (activeOrdersDays_textField.Text.Equals(convert))
                        return;

                    activeOrdersDays_textField.Text = convert;
                    activeOrdersDays_textField.Update();
                }
                catch (Exception ex)
                {
                    _logger.LogErr("activeOrdersDays_imageButton_Click: " + ex);
                }
            }
        }

        #endregion

        #region IKioskActionSettings Members

        /// <summary>
        /// The Save action is always shown, with fixed text and graphic keys.
        /// </summary>
        public bool ActionVisible
        {
            get
            {
                return true;
            }
        }

        public string ActionTextKey
        {
            get
            {
                return "Navigate.Save";
            }
        }

        public string ActionGraphicKey
        {
            get
            {
                return "Navigate.Action.Done";
            }
        }

        #endregion

        /// <summary>
        /// Returns false only when all four controls match their activation snapshot. Editing a
        /// field from "30" to "45" and back to "30" counts as unchanged. Relies on
        /// KioskViewActivated having set the snapshot strings.
        /// </summary>
        protected override bool PromptForVerify()
        {
            bool prompt = true;

            if ((in_currKeepDoneOrders.Equals(_keepDoneOrdersDays_TextField.Text))
                && (in_viewDoneOrders == _enableViewDoneOrders_ToggleBtn.Checked)
                && (in_currKeepDonePhotoGiftingOrders.Equals(_keepDonePhotoGiftingOrdersDays_TextField.Text))
                && (in_currKeepActiveOrders.Equals(activeOrdersDays_textField.Text)))
            {
                prompt = false;
            }

            return prompt;
        }

        /// <summary>
        /// Process the action
        /// </summary>
        public override void HandleAction()
        {
            // Writes all four values, hidden or disabled ones included, before SaveAllData.
            // int.Parse relies on the fields holding only integer text from the controller or the
            // keypad.
            if (MyController != null)
            {
                MyController.ViewCompletedOrders = _enableViewDoneOrders_ToggleBtn.Checked;
                MyController.DaysKeepCompletedOrders = int.Parse(_keepDoneOrdersDays_TextField.Text);
                MyController.DaysKeepCompletedPhotoGiftingOrders = int.Parse(_keepDonePhotoGiftingOrdersDays_TextField.Text);
                MyController.DaysKeepActiveOrderForResubmit = int.Parse(activeOrdersDays_textField.Text);
                MyController.SaveAllData();
            }
            // Runs whether or not a controller was available.
            base.HandleAction();
        }
    }
}
