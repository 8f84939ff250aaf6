/*
 * Drives a kiosk maintenance screen for a film scanner: its buttons send film-movement, reconnect,
 * track-test and correction commands to the form's controller, and a Flash movie chosen by the
 * controller plays beside them. On activation the form relabels and hides shared base-form
 * controls, turns scan mode off, subscribes to the controller's StatusUpdate event, starts the
 * movie and pings the scanner. Each status update is moved onto the UI thread, may change the
 * status message, and then refreshes which buttons are enabled and which state title is shown. On
 * removal it unsubscribes, tells the controller it is leaving and stops the movie, so activation
 * and removal must be paired.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Velneto.DPS.AppObjects;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;

namespace Velneto.DPS.Admin
{
    public class FormScannerMaintanence : FormSetupBase, IKioskViewTransition, IKioskViewTransition3
    {
        #region Classes and Delegates
        #endregion

        #region Declarations

        /// <summary>
        /// Shared media lookup that PlayMovie uses to turn the controller's video key into the
        /// movie the Flash control loads.
        /// </summary>
        private IMediaSupport _mm = MediaSupport.Instance;
        private TransparentLabel InstructionTitleText;
        private TransparentLabel lblReconnect;
        private TransparentLabel lblCorrect;
        private TransparentLabel lblTrackTest;
        private ImageButton ReconnectBtn;
        private ImageButton TrackTestBtn;
        private ImageButton CorrectBtn;
        private TransparentLabel StatusUpdateLabel;
        private ImageBox imageBox1;
        private TransparentLabel transparentLabel5;
        private TransparentLabel transparentLabel4;
        private ImageButton ForwardFilmButton;
        private ImageButton ReverseFilmButton;
        private ImageBox imageBox3;
        private AxShockwaveFlashObjects.AxShockwaveFlash axShockwaveFlash1;
        private System.ComponentModel.Container components = null;
        #endregion

        #region Constructors and Destructors
        public FormScannerMaintanence(ViewSettings viewSettings) : base(viewSettings)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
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

        #region Constants
        #endregion

        #region Properties
        /// <summary>
        /// Every handler dereferences this, so the form needs its controller to be a
        /// ScannerDeviceInterface; the `as` cast gives null for any other controller type.
        /// </summary>
        private ScannerDeviceInterface MyController
        {
            get
            {
                return Controller as ScannerDeviceInterface;
            }
        }
        #endregion

        #region Public Methods
        #endregion

        #region Protected Methods
        #endregion

        #region Private Methods
        #region Designer generated code
        /// <summary>
        /// Each SetChildIndex call at the end moves its control to index 0, so the last one moved,
        /// the Flash control, ends up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormScannerMaintanence)); 
            this.InstructionTitleText = new TransparentLabel();
            this.lblReconnect = new TransparentLabel();
            this.lblCorrect = new TransparentLabel();
            this.lblTrackTest = new TransparentLabel();
            this.ReconnectBtn = new ImageButton();
            this.TrackTestBtn = new ImageButton();
            this.CorrectBtn = new ImageButton();
            this.StatusUpdateLabel = new TransparentLabel();
            this.imageBox1 = new ImageBox();
            this.transparentLabel5 = new TransparentLabel();
            this.transparentLabel4 = new TransparentLabel();
            this.ForwardFilmButton = new ImageButton();
            this.ReverseFilmButton = new ImageButton();
            this.imageBox3 = new ImageBox();
            this.axShockwaveFlash1  =  new AxShockwaveFlashObjects.AxShockwaveFlash();
            ((System.ComponentModel.ISupportInitialize)(this.axShockwaveFlash1)).BeginInit();  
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
            // InstructionTitleText
            // 
            this.InstructionTitleText.DatabaseKey = "FormScanFilm.ScanState.PREP";
            this.InstructionTitleText.Font = new System.Drawing.Font("Arial", 10F);
            this.InstructionTitleText.FontCategory = TextCategory.ButtonText;
            this.InstructionTitleText.ForeColor = System.Drawing.Color.Black;
            this.InstructionTitleText.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.InstructionTitleText.Location = new System.Drawing.Point(674, 76);
            this.InstructionTitleText.Name = "InstructionTitleText";
            this.InstructionTitleText.Size = new System.Drawing.Size(331, 24);
            this.InstructionTitleText.TabIndex = 198;
            this.InstructionTitleText.Text = "Initializing";
            this.InstructionTitleText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.InstructionTitleText.TextAlignLocked = false;
            this.InstructionTitleText.TextColorKey = null;
            this.InstructionTitleText.TextDatabaseKey = "FormScanFilm.ScanState.PREP";
            this.InstructionTitleText.TextFontCategory = TextCategory.ButtonText;
            this.InstructionTitleText.TextMargin = 0;
            this.InstructionTitleText.TextOpacity = 255;
            this.InstructionTitleText.TextTrimming = System.Drawing.StringTrimming.Word;
            this.InstructionTitleText.TextUseParentText = true;
            this.InstructionTitleText.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // lblReconnect
            // 
            this.lblReconnect.DatabaseKey = "FormScanFilm.ReConnect";
            this.lblReconnect.Font = new System.Drawing.Font("Arial", 10F);
            this.lblReconnect.FontCategory = TextCategory.Header;
            this.lblReconnect.ForeColor = System.Drawing.Color.Black;
            this.lblReconnect.Location = new System.Drawing.Point(674, 527);
            this.lblReconnect.Name = "lblReconnect";
            this.lblReconnect.Size = new System.Drawing.Size(96, 49);
            this.lblReconnect.TabIndex = 206;
            this.lblReconnect.Text = "Delete Order";
            this.lblReconnect.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblReconnect.TextAlignLocked = false;
            this.lblReconnect.TextColorKey = null;
            this.lblReconnect.TextDatabaseKey = "FormScanFilm.ReConnect";
            this.lblReconnect.TextFontCategory = TextCategory.Header;
            this.lblReconnect.TextMargin = 0;
            this.lblReconnect.TextOpacity = 255;
            this.lblReconnect.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblReconnect.TextUseParentText = true;
            this.lblReconnect.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // lblCorrect
            // 
            this.lblCorrect.DatabaseKey = "FormScanFilm.Corrections";
            this.lblCorrect.Font = new System.Drawing.Font("Arial", 10F);
            this.lblCorrect.FontCategory = TextCategory.Header;
            this.lblCorrect.ForeColor = System.Drawing.Color.Black;
            this.lblCorrect.Location = new System.Drawing.Point(898, 527);
            this.lblCorrect.Name = "lblCorrect";
            this.lblCorrect.Size = new System.Drawing.Size(96, 49);
            this.lblCorrect.TabIndex = 205;
            this.lblCorrect.Text = "Delete Order";
            this.lblCorrect.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblCorrect.TextAlignLocked = false;
            this.lblCorrect.TextColorKey = null;
            this.lblCorrect.TextDatabaseKey = "FormScanFilm.Corrections";
            this.lblCorrect.TextFontCategory = TextCategory.Header;
            this.lblCorrect.TextMargin = 0;
            this.lblCorrect.TextOpacity = 255;
            this.lblCorrect.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblCorrect.TextUseParentText = true;
            this.lblCorrect.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // lblTrackTest
            // 
            this.lblTrackTest.DatabaseKey = "FormScanFilm.TrackTest";
            this.lblTrackTest.Font = new System.Drawing.Font("Arial", 10F);
            this.lblTrackTest.FontCategory = TextCategory.Header;
            this.lblTrackTest.ForeColor = System.Drawing.Color.Black;
            this.lblTrackTest.Location = new System.Drawing.Point(786, 527);
            this.lblTrackTest.Name = "lblTrackTest";
            this.lblTrackTest.Size = new System.Drawing.Size(96, 49);
            this.lblTrackTest.TabIndex = 204;
            this.lblTrackTest.Text = "Delete Order";
            this.lblTrackTest.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblTrackTest.TextAlignLocked = false;
            this.lblTrackTest.TextColorKey = null;
            this.lblTrackTest.TextDatabaseKey = "FormScanFilm.TrackTest";
            this.lblTrackTest.TextFontCategory = TextCategory.Header;
            this.lblTrackTest.TextMargin = 0;
            this.lblTrackTest.TextOpacity = 255;
            this.lblTrackTest.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblTrackTest.TextUseParentText = true;
            this.lblTrackTest.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // ReconnectBtn
            // 
            this.ReconnectBtn.DatabaseKey = "FormScanFilm.Reconnect";
            this.ReconnectBtn.FontCategory = TextCategory.ButtonText;
            this.ReconnectBtn.Hilighted = false;
            this.ReconnectBtn.IdentifierForControl = null;
            this.ReconnectBtn.Location = new System.Drawing.Point(694, 469);
            this.ReconnectBtn.Name = "ReconnectBtn";
            this.ReconnectBtn.Size = new System.Drawing.Size(56, 56);
            this.ReconnectBtn.StaticContentControl = true;
            this.ReconnectBtn.TabIndex = 203;
            this.ReconnectBtn.Text = null;
            this.ReconnectBtn.TextAlignLocked = false;
            this.ReconnectBtn.TextColorKey = null;
            this.ReconnectBtn.TextDatabaseKey = null;
            this.ReconnectBtn.TextFontCategory = TextCategory.ButtonText;
            this.ReconnectBtn.TextMargin = 0;
            this.ReconnectBtn.TextOpacity = 255;
            this.ReconnectBtn.TextTrimming = System.Drawing.StringTrimming.Word;
            this.ReconnectBtn.TextUseParentText = false;
            this.ReconnectBtn.Trimming = System.Drawing.StringTrimming.Word;
            this.ReconnectBtn.Click += new System.EventHandler(this.ReconnectBtn_Click);
            // 
            // TrackTestBtn
            // 
            this.TrackTestBtn.DatabaseKey = "FormScanFilm.TrackTest";
            this.TrackTestBtn.FontCategory = TextCategory.ButtonText;
            this.TrackTestBtn.Hilighted = false;
            this.TrackTestBtn.IdentifierForControl = null;
            this.TrackTestBtn.Location = new System.Drawing.Point(806, 469);
            this.TrackTestBtn.Name = "TrackTestBtn";
            this.TrackTestBtn.Size = new System.Drawing.Size(56, 56);
            this.TrackTestBtn.StaticContentControl = true;
            this.TrackTestBtn.TabIndex = 202;
            this.TrackTestBtn.Text = null;
            this.TrackTestBtn.TextAlignLocked = false;
            this.TrackTestBtn.TextColorKey = null;
            this.TrackTestBtn.TextDatabaseKey = null;
            this.TrackTestBtn.TextFontCategory = TextCategory.ButtonText;
            this.TrackTestBtn.TextMargin = 0;
            this.TrackTestBtn.TextOpacity = 255;
            this.TrackTestBtn.TextTrimming = System.Drawing.StringTrimming.Word;
            this.TrackTestBtn.TextUseParentText = false;
            this.TrackTestBtn.Trimming = System.Drawing.StringTrimming.Word;
            this.TrackTestBtn.Click += new System.EventHandler(this.TrackTestBtn_Click);
            // 
            // CorrectBtn
            // 
            this.CorrectBtn.DatabaseKey = "FormScanFilm.Callibrate";
            this.CorrectBtn.FontCategory = TextCategory.ButtonText;
            this.CorrectBtn.Hilighted = false;
            this.CorrectBtn.IdentifierForControl = null;
            this.CorrectBtn.Location = new System.Drawing.Point(918, 469);
            this.CorrectBtn.Name = "CorrectBtn";
            this.CorrectBtn.Size = new System.Drawing.Size(56, 56);
            this.CorrectBtn.StaticContentControl = true;
            this.CorrectBtn.TabIndex = 201;
            this.CorrectBtn.Text = null;
            this.CorrectBtn.TextAlignLocked = false;
            this.CorrectBtn.TextColorKey = null;
            this.CorrectBtn.TextDatabaseKey = null;
            this.CorrectBtn.TextFontCategory = TextCategory.ButtonText;
            this.CorrectBtn.TextMargin = 0;
            this.CorrectBtn.TextOpacity = 255;
            this.CorrectBtn.TextTrimming = System.Drawing.StringTrimming.Word;
            this.CorrectBtn.TextUseParentText = false;
            this.CorrectBtn.Trimming = System.Drawing.StringTrimming.Word;
            this.CorrectBtn.Click += new System.EventHandler(this.CorrectBtn_Click);
            // 
            // StatusUpdateLabel
            // 
            this.StatusUpdateLabel.DatabaseKey = "FormScanFilm.Initializing";
            this.StatusUpdateLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.StatusUpdateLabel.FontCategory = TextCategory.ButtonText;
            this.StatusUpdateLabel.ForeColor = System.Drawing.Color.Black;
            this.StatusUpdateLabel.Location = new System.Drawing.Point(675, 112);
            this.StatusUpdateLabel.Name = "StatusUpdateLabel";
            this.StatusUpdateLabel.Size = new System.Drawing.Size(327, 220);
            this.StatusUpdateLabel.TabIndex = 190;
            this.StatusUpdateLabel.Text = "label";
            this.StatusUpdateLabel.TextAlignLocked = false;
            this.StatusUpdateLabel.TextColorKey = null;
            this.StatusUpdateLabel.TextDatabaseKey = "FormScanFilm.Initializing";
            this.StatusUpdateLabel.TextFontCategory = TextCategory.ButtonText;
            this.StatusUpdateLabel.TextMargin = 0;
            this.StatusUpdateLabel.TextOpacity = 255;
            this.StatusUpdateLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.StatusUpdateLabel.TextUseParentText = true;
            this.StatusUpdateLabel.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // imageBox1
            // 
            this.imageBox1.DatabaseKey = "FormScanFilm.InstructionBox";
            this.imageBox1.Location = new System.Drawing.Point(673, 108);
            this.imageBox1.Name = "imageBox1";
            this.imageBox1.Size = new System.Drawing.Size(333, 225);
            this.imageBox1.TabIndex = 197;
            // 
            // transparentLabel5
            // 
            this.transparentLabel5.DatabaseKey = "FormScanFilm.ReverseFilm";
            this.transparentLabel5.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabel5.FontCategory = TextCategory.Header;
            this.transparentLabel5.ForeColor = System.Drawing.Color.Black;
            this.transparentLabel5.Location = new System.Drawing.Point(674, 421);
            this.transparentLabel5.Name = "transparentLabel5";
            this.transparentLabel5.Size = new System.Drawing.Size(96, 49);
            this.transparentLabel5.TabIndex = 196;
            this.transparentLabel5.Text = "Reverse Film";
            this.transparentLabel5.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.transparentLabel5.TextAlignLocked = false;
            this.transparentLabel5.TextColorKey = null;
            this.transparentLabel5.TextDatabaseKey = "FormScanFilm.ReverseFilm";
            this.transparentLabel5.TextFontCategory = TextCategory.Header;
            this.transparentLabel5.TextMargin = 0;
            this.transparentLabel5.TextOpacity = 255;
            this.transparentLabel5.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabel5.TextUseParentText = true;
            this.transparentLabel5.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // transparentLabel4
            // 
            this.transparentLabel4.DatabaseKey = "FormScanFilm.AdvanceFilm";
            this.transparentLabel4.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabel4.FontCategory = TextCategory.Header;
            this.transparentLabel4.ForeColor = System.Drawing.Color.Black;
            this.transparentLabel4.Location = new System.Drawing.Point(898, 421);
            this.transparentLabel4.Name = "transparentLabel4";
            this.transparentLabel4.Size = new System.Drawing.Size(96, 49);
            this.transparentLabel4.TabIndex = 195;
            this.transparentLabel4.Text = "Advance Film ";
            this.transparentLabel4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.transparentLabel4.TextAlignLocked = false;
            this.transparentLabel4.TextColorKey = null;
            this.transparentLabel4.TextDatabaseKey = "FormScanFilm.AdvanceFilm";
            this.transparentLabel4.TextFontCategory = TextCategory.Header;
            this.transparentLabel4.TextMargin = 0;
            this.transparentLabel4.TextOpacity = 255;
            this.transparentLabel4.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabel4.TextUseParentText = true;
            this.transparentLabel4.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // ForwardFilmButton
            // 
            this.ForwardFilmButton.DatabaseKey = "FormScanFilm.btnRight";
            this.ForwardFilmButton.FontCategory = TextCategory.Hidden;
            this.ForwardFilmButton.Hilighted = false;
            this.ForwardFilmButton.IdentifierForControl = null;
            this.ForwardFilmButton.Location = new System.Drawing.Point(918, 348);
            this.ForwardFilmButton.Name = "ForwardFilmButton";
            this.ForwardFilmButton.Size = new System.Drawing.Size(42, 64);
            this.ForwardFilmButton.StaticContentControl = true;
            this.ForwardFilmButton.TabIndex = 192;
            this.ForwardFilmButton.Text = null;
            this.ForwardFilmButton.TextAlignLocked = false;
            this.ForwardFilmButton.TextColorKey = null;
            this.ForwardFilmButton.TextDatabaseKey = null;
            this.ForwardFilmButton.TextFontCategory = TextCategory.Hidden;
            this.ForwardFilmButton.TextMargin = 0;
            this.ForwardFilmButton.TextOpacity = 255;
            this.ForwardFilmButton.TextTrimming = System.Drawing.StringTrimming.Word;
            this.ForwardFilmButton.TextUseParentText = false;
            this.ForwardFilmButton.Trimming = System.Drawing.StringTrimming.Word;
            this.ForwardFilmButton.Click += new System.EventHandler(this.ForwardFilmButton_Click);
            // 
            // ReverseFilmButton
            // 
            this.ReverseFilmButton.DatabaseKey = "FormScanFilm.btnLeft";
            this.ReverseFilmButton.FontCategory = TextCategory.Hidden;
            this.ReverseFilmButton.Hilighted = false;
            this.ReverseFilmButton.IdentifierForControl = null;
            this.ReverseFilmButton.Location = new System.Drawing.Point(708, 348);
            this.ReverseFilmButton.Name = "ReverseFilmButton";
            this.ReverseFilmButton.Size = new System.Drawing.Size(42, 64);
            this.ReverseFilmButton.StaticContentControl = true;
            this.ReverseFilmButton.TabIndex = 191;
            this.ReverseFilmButton.Text = null;
            this.ReverseFilmButton.TextAlignLocked = false;
            this.ReverseFilmButton.TextColorKey = null;
            this.ReverseFilmButton.TextDatabaseKey = null;
            this.ReverseFilmButton.TextFontCategory = TextCategory.Hidden;
            this.ReverseFilmButton.TextMargin = 0;
            this.ReverseFilmButton.TextOpacity = 255;
            this.ReverseFilmButton.TextTrimming = System.Drawing.StringTrimming.Word;
            this.ReverseFilmButton.TextUseParentText = false;
            this.ReverseFilmButton.Trimming = System.Drawing.StringTrimming.Word;
            this.ReverseFilmButton.Click += new System.EventHandler(this.ReverseFilmButton_Click);
            // 
            // imageBox3
            // 
            this.imageBox3.DatabaseKey = "FormScanFilm.TabBase-long";
            this.imageBox3.Location = new System.Drawing.Point(657, 60);
            this.imageBox3.Name = "imageBox3";
            this.imageBox3.Size = new System.Drawing.Size(367, 690);
            this.imageBox3.TabIndex = 199;
            // 
            // axShockwaveFlash1
            // 
            this.axShockwaveFlash1.Enabled = true;
            this.axShockwaveFlash1.Location = new System.Drawing.Point(28, 68);
            this.axShockwaveFlash1.Name = "axShockwaveFlash1";
            this.axShockwaveFlash1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axShockwaveFlash1.OcxState")));
            this.axShockwaveFlash1.Size  = new System.Drawing.Size(611, 608);
            this.axShockwaveFlash1.TabIndex = 207;
            // 
            // FormScannerMaintanence
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.axShockwaveFlash1);
            this.Controls.Add(this.InstructionTitleText);
            this.Controls.Add(this.lblReconnect);
            this.Controls.Add(this.lblCorrect);
            this.Controls.Add(this.lblTrackTest);
            this.Controls.Add(this.ReconnectBtn);
            this.Controls.Add(this.TrackTestBtn);
            this.Controls.Add(this.CorrectBtn);
            this.Controls.Add(this.StatusUpdateLabel);
            this.Controls.Add(this.imageBox1);
            this.Controls.Add(this.transparentLabel5);
            this.Controls.Add(this.transparentLabel4);
            this.Controls.Add(this.ForwardFilmButton);
            this.Controls.Add(this.ReverseFilmButton);
            this.Controls.Add(this.imageBox3);
            this.Name = "FormScannerMaintanence";
            this.Text = "FormScannerMaintanence";
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.lblCancel, 0);
            this.Controls.SetChildIndex(this.rule, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this.imageBox3, 0);
            this.Controls.SetChildIndex(this.ReverseFilmButton, 0);
            this.Controls.SetChildIndex(this.ForwardFilmButton, 0);
            this.Controls.SetChildIndex(this.transparentLabel4, 0);
            this.Controls.SetChildIndex(this.transparentLabel5, 0);
            this.Controls.SetChildIndex(this.imageBox1, 0);
            this.Controls.SetChildIndex(this.StatusUpdateLabel, 0);
            this.Controls.SetChildIndex(this.CorrectBtn, 0);
            this.Controls.SetChildIndex(this.TrackTestBtn, 0);
            this.Controls.SetChildIndex(this.ReconnectBtn, 0);
            this.Controls.SetChildIndex(this.lblTrackTest, 0);
            this.Controls.SetChildIndex(this.lblCorrect, 0);
            this.Controls.SetChildIndex(this.lblReconnect, 0);
            this.Controls.SetChildIndex(this.InstructionTitleText, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.lblSave, 0);
            this.Controls.SetChildIndex(this.axShockwaveFlash1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.axShockwaveFlash1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        #region Event Handlers
        #region IKioskForm Members
        /// <summary>
        /// Labels are set through database keys, so the shared Save button and its label become
        /// this screen's exit, while Cancel and the rule line are hidden.
        /// </summary>
        public void KioskViewActivated()
        {
            #region hide buttons common to all maintanence forms
            lblTitle.TextDatabaseKey = "FormScannerMaintanence.Title";
            lblSave.TextDatabaseKey = "FormScannerMaintanence.Exit";
            btnCancel.Visible = false;
            lblCancel.Visible = false;
            rule.Visible = false;

            #endregion

            MyController.SetScanMode(false);

            MyController.StatusUpdate += new StatusUpdateHandler(StatusUpdate);

            PlayMovie();

            FilmScannerHelper.Instance.PingScanner();
        }
        public void KioskViewRemoved()
        {
            // A fresh delegate for the same target and method compares equal, so this removes the
            // handler added on activation and the controller stops calling back into a removed
            // form.
            MyController.StatusUpdate -= new StatusUpdateHandler(StatusUpdate);

            MyController.LeavingForm();
            axShockwaveFlash1.Stop();
        }
        #endregion

        /// <summary>
        /// Save acts as Exit here, so it only goes back to the previous view.
        /// </summary>
        protected override void btnSave_Click(object sender, System.EventArgs e)
        {
            base.HandlePrevious();
        }

        private void StatusUpdate(string DatabaseKey, int TotalScanned)
        {
            // The event may be raised off the UI thread; BeginInvoke queues this same call on the
            // UI thread and returns, so controls are only touched there.
            if(InvokeRequired)
            {  
                StatusUpdateHandler CD = new StatusUpdateHandler(StatusUpdate);
                BeginInvoke(CD, new object[] {DatabaseKey, TotalScanned});
                return;
            }
            
            // The key "None" keeps the current message, but the buttons and title are still
            // refreshed.
            if(DatabaseKey != "None")
            {
                StatusUpdateLabel.TextDatabaseKey   = DatabaseKey;
                StatusUpdateLabel.Update();
            }
            RefreshForm();
           
        }

        private void ReverseFilmButton_Click(object sender, System.EventArgs e)
        {
            MyController.ReverseFilm();
        }

        private void PauseFilmButton_Click(object sender, System.EventArgs e)
        {
            MyController.PauseFilm();
        }

        private void ForwardFilmButton_Click(object sender, System.EventArgs e)
        {
            MyController.ForwardFilm();
        }

        private void ReconnectBtn_Click(object sender, System.EventArgs e)
        {
            MyController.ReconnectScanner();
        }

        private void TrackTestBtn_Click(object sender, System.EventArgs e)
        {
            MyController.RunTrackTest();
        }

        private void CorrectBtn_Click(object sender, System.EventArgs e)
        {
            MyController.RunCorrections();
        }

        private void RefreshForm()
        {
            PlayMovie();

            // When the scanner is healthy the controller decides each button, and both
            // film-direction buttons share one answer.
            if(FilmScannerHelper.Instance.IsScannerHealthy)
            {
                ReconnectBtn.Enabled        = MyController.EnableReconnectKey();
                ReverseFilmButton.Enabled   = MyController.EnableFilmMovementKeys();
                ForwardFilmButton.Enabled   = MyController.EnableFilmMovementKeys();
                TrackTestBtn.Enabled        = MyController.EnableTrackTestKey();
                CorrectBtn.Enabled          = MyController.EnableCalibrationKey();
            }
            else
            {
                // if scanner is dead then disable all buttons except reconnect
                ReconnectBtn.Enabled        = true;
                ReverseFilmButton.Enabled   = false;
                ForwardFilmButton.Enabled   = false;
                TrackTestBtn.Enabled        = false;
                CorrectBtn.Enabled          = false;
            }

            // set the state title
            InstructionTitleText.DatabaseKey = "FormScanFilm.ScanState." + MyController.StateString();
            // The title key is built from the controller's state string, so a state of "PREP"
            // gives "FormScanFilm.ScanState.PREP", the key the designer sets at start.
            InstructionTitleText.Update();
        }

        /// <summary>
        /// Runs on every status update, but it loads and plays only when the resolved movie differs
        /// from the current one, so an unchanged state does not restart playback.
        /// </summary>
        private void PlayMovie()
        {
            string tempMovie = _mm.GetMultiMedia( MyController.VideoDatabaseKey() );
            if ( axShockwaveFlash1.Movie != tempMovie )
            {
                axShockwaveFlash1.Movie = tempMovie;
                axShockwaveFlash1.ScaleMode = 2;
                axShockwaveFlash1.Play();
            }
        }

        #endregion
    }
}
