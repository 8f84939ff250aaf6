/*
 * Backs a kiosk setup screen where a banner name and store ID are entered and the kiosk is then
 * auto-licensed. When the view is activated, the controller is told the form is being entered, the
 * stored values and length limits are loaded, and the three buttons are disabled if an
 * auto-license job ID is already recorded. Edits to either text box set hasDataChanged, which
 * makes VerifyStartOver and VerifyPrevious ask before leaving. The license button runs HttpPost,
 * which checks both fields, saves them through the controller and posts a start status. On success
 * it creates or reschedules an hourly job, thaws it and enables "RBMWanted".
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Velneto.PM.CommonForms;
using Velneto.PM.GUIComponents ;
using Velneto.PM.AppObjects;
using Velneto.PM.JobScheduler;
using Velneto.PM.Views.Keyboards;
using Velneto.PM.EnablerManagement;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.RBMSupport;
using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.PM.Views.RemoteManagementSetup
{
    public class FormRMForceLicenseSetupXL : SetupKioskFormBaseXL, IKioskViewTransition, IKioskActionSettings
    {
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The cast yields null when the base Controller does not implement this interface, and
        /// KioskViewActivated then does nothing.
        /// </summary>
        private FormRMForceLicenseSetup.IController MyController
        {
            get
            {
                return Controller as FormRMForceLicenseSetup.IController;
            }
        }
        private TransparentLabel BannerNameLbl;
        private TextBox BannerNameData;
        private ImageButtonWithLabel BannerNameBtn;
        private TransparentLabel StoreIDLbl;
        private TextBox StoreIDData;
        private ImageButtonWithLabel StoreIDBtn;
        private ImageButtonWithLabel LicenseKioskBtn;
        private LoggingHelper _logger;
        /// <summary>
        /// Set by either TextChanged handler and cleared only at the end of loadData; it drives the
        /// leave-confirmation dialogs.
        /// </summary>
        private bool hasDataChanged = false;
        /// <summary>
        /// Filled by loadData from the controller and then applied to the text boxes, replacing the
        /// designer's MaxLength of 24.
        /// </summary>
        private int maxBannerNameLength =  0;
        private int maxStoreIDLength =  0;
        private string [] errFieldName = new string[1];

		public FormRMForceLicenseSetupXL( ViewSettings viewSettings )
			: base( viewSettings )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            _logger = new LoggingHelper("FormRMForceLicenseSetupXL");
        }
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.BannerNameLbl = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.BannerNameData = new System.Windows.Forms.TextBox();
            this.BannerNameBtn = new Velneto.RetailPlatform.Gui.WinForm.ImageButtonWithLabel();
            this.StoreIDLbl = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.StoreIDData = new System.Windows.Forms.TextBox();
            this.StoreIDBtn = new Velneto.RetailPlatform.Gui.WinForm.ImageButtonWithLabel();
            this.LicenseKioskBtn = new Velneto.RetailPlatform.Gui.WinForm.ImageButtonWithLabel();
            this.SuspendLayout();
            // 
            // BannerNameLbl
            // 
            this.BannerNameLbl.DatabaseKey = "FormRMForceLicenseSetup.BannerNameLbl";
            this.BannerNameLbl.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold);
            this.BannerNameLbl.FontCategory = Velneto.RetailPlatform.Media.TextCategory.FormLabel;
            this.BannerNameLbl.ForeColor = System.Drawing.Color.White;
            this.BannerNameLbl.IdentifierForControl = null;
            this.BannerNameLbl.Location = new System.Drawing.Point(44, 106);
            this.BannerNameLbl.Name = "BannerNameLbl";
            this.BannerNameLbl.Size = new System.Drawing.Size(390, 48);
            this.BannerNameLbl.StaticContentControl = true;
            this.BannerNameLbl.TabIndex = 0;
            this.BannerNameLbl.Text = "BannerNameLbl";
            this.BannerNameLbl.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.BannerNameLbl.TextAlignLocked = false;
            this.BannerNameLbl.TextColorKey = null;
            this.BannerNameLbl.TextDatabaseKey = "FormRMForceLicenseSetup.BannerNameLbl";
            this.BannerNameLbl.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.FormLabel;
            this.BannerNameLbl.TextMargin = 0;
            this.BannerNameLbl.TextOpacity = 255;
            this.BannerNameLbl.TextTrimming = System.Drawing.StringTrimming.Word;
            this.BannerNameLbl.TextUseParentText = true;
            this.BannerNameLbl.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // BannerNameData
            // 
            this.BannerNameData.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.BannerNameData.Location = new System.Drawing.Point(44, 160);
            this.BannerNameData.MaxLength = 24;
            this.BannerNameData.Name = "BannerNameData";
            this.BannerNameData.Size = new System.Drawing.Size(390, 26);
            this.BannerNameData.TabIndex = 0;
            this.BannerNameData.TextChanged += new System.EventHandler(this.BannerName_Changed);
            // 
            // BannerNameBtn
            // 
            this.BannerNameBtn.ButtonSize = new System.Drawing.Size(111, 91);
            this.BannerNameBtn.Checked = false;
            this.BannerNameBtn.DatabaseKey = "TED.Button";
            this.BannerNameBtn.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.BannerNameBtn.Hilighted = false;
            this.BannerNameBtn.IdentifierForControl = null;
            this.BannerNameBtn.Location = new System.Drawing.Point(445, 128);
            this.BannerNameBtn.Name = "BannerNameBtn";
            this.BannerNameBtn.SecureLogging = false;
            this.BannerNameBtn.Size = new System.Drawing.Size(75, 75);
            this.BannerNameBtn.StaticContentControl = true;
            this.BannerNameBtn.TabIndex = 139;
            this.BannerNameBtn.Text = null;
            this.BannerNameBtn.TextAlignLocked = false;
            this.BannerNameBtn.TextColorKey = null;
            this.BannerNameBtn.TextDatabaseKey = null;
            this.BannerNameBtn.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.BannerNameBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BannerNameBtn.TextMargin = 50;
            this.BannerNameBtn.TextOpacity = 255;
            this.BannerNameBtn.TextTrimming = System.Drawing.StringTrimming.Word;
            this.BannerNameBtn.TextUseParentText = true;
            this.BannerNameBtn.Trimming = System.Drawing.StringTrimming.Word;
            this.BannerNameBtn.Click += new System.EventHandler(this.BannerNameBtn_Click);
            // 
            // StoreIDLbl
            // 
            this.StoreIDLbl.DatabaseKey = "FormRMForceLicenseSetup.StoreIDLbl";
            this.StoreIDLbl.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold);
            this.StoreIDLbl.FontCategory = Velneto.RetailPlatform.Media.TextCategory.FormLabel;
            this.StoreIDLbl.ForeColor = System.Drawing.Color.White;
            this.StoreIDLbl.IdentifierForControl = null;
            this.StoreIDLbl.Location = new System.Drawing.Point(44, 246);
            this.StoreIDLbl.Name = "StoreIDLbl";
            this.StoreIDLbl.Size = new System.Drawing.Size(390, 48);
            this.StoreIDLbl.StaticContentControl = true;
            this.StoreIDLbl.TabIndex = 0;
            this.StoreIDLbl.Text = "StoreIDLbl";
            this.StoreIDLbl.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.StoreIDLbl.TextAlignLocked = false;
            this.StoreIDLbl.TextColorKey = null;
            this.StoreIDLbl.TextDatabaseKey = "FormRMForceLicenseSetup.StoreIDLbl";
            this.StoreIDLbl.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.FormLabel;
            this.StoreIDLbl.TextMargin = 0;
            this.StoreIDLbl.TextOpacity = 255;
            this.StoreIDLbl.TextTrimming = System.Drawing.StringTrimming.Word;
            this.StoreIDLbl.TextUseParentText = true;
            this.StoreIDLbl.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // StoreIDData
            // 
            this.StoreIDData.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.StoreIDData.Location = new System.Drawing.Point(44, 300);
            this.StoreIDData.MaxLength = 24;
            this.StoreIDData.Name = "StoreIDData";
            this.StoreIDData.Size = new System.Drawing.Size(390, 26);
            this.StoreIDData.TabIndex = 0;
            this.StoreIDData.TextChanged += new System.EventHandler(this.StoreID_Changed);
            // 
            // StoreIDBtn
            // 
            this.StoreIDBtn.ButtonSize = new System.Drawing.Size(111, 91);
            this.StoreIDBtn.Checked = false;
            this.StoreIDBtn.DatabaseKey = "TED.Button";
            this.StoreIDBtn.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.StoreIDBtn.Hilighted = false;
            this.StoreIDBtn.IdentifierForControl = null;
            this.StoreIDBtn.Location = new System.Drawing.Point(445, 267);
            this.StoreIDBtn.Name = "StoreIDBtn";
            this.StoreIDBtn.SecureLogging = false;
            this.StoreIDBtn.Size = new System.Drawing.Size(75, 75);
            this.StoreIDBtn.StaticContentControl = true;
            this.StoreIDBtn.TabIndex = 139;
            this.StoreIDBtn.Text = null;
            this.StoreIDBtn.TextAlignLocked = false;
            this.StoreIDBtn.TextColorKey = null;
            this.StoreIDBtn.TextDatabaseKey = null;
            this.StoreIDBtn.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.StoreIDBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.StoreIDBtn.TextMargin = 50;
            this.StoreIDBtn.TextOpacity = 255;
            this.StoreIDBtn.TextTrimming = System.Drawing.StringTrimming.Word;
            this.StoreIDBtn.TextUseParentText = true;
            this.StoreIDBtn.Trimming = System.Drawing.StringTrimming.Word;
            this.StoreIDBtn.Click += new System.EventHandler(this.StoreIDBtn_Click);
            // 
            // LicenseKioskBtn
            // 
            this.LicenseKioskBtn.ButtonSize = new System.Drawing.Size(79, 79);
            this.LicenseKioskBtn.Checked = false;
            this.LicenseKioskBtn.DatabaseKey = "FormRemoteManagementSetup.BtnLicenseKioskIcon";
            this.LicenseKioskBtn.FontCategory = Velneto.RetailPlatform.Media.TextCategory.SmallButton;
            this.LicenseKioskBtn.Hilighted = false;
            this.LicenseKioskBtn.IdentifierForControl = null;
            this.LicenseKioskBtn.Location = new System.Drawing.Point(394, 414);
            this.LicenseKioskBtn.Name = "LicenseKioskBtn";
            this.LicenseKioskBtn.SecureLogging = false;
            this.LicenseKioskBtn.Size = new System.Drawing.Size(192, 153);
            this.LicenseKioskBtn.StaticContentControl = true;
            this.LicenseKioskBtn.TabIndex = 139;
            this.LicenseKioskBtn.TextAlignLocked = false;
            this.LicenseKioskBtn.TextColorKey = "Form.SmallButtonLabel";
            this.LicenseKioskBtn.TextDatabaseKey = "FormRemoteManagementSetup.AutoLicenseKioskLabel";
            this.LicenseKioskBtn.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.SmallButton;
            this.LicenseKioskBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.LicenseKioskBtn.TextMargin = 0;
            this.LicenseKioskBtn.TextOpacity = 255;
            this.LicenseKioskBtn.TextTrimming = System.Drawing.StringTrimming.Word;
            this.LicenseKioskBtn.TextUseParentText = false;
            this.LicenseKioskBtn.Trimming = System.Drawing.StringTrimming.Word;
            this.LicenseKioskBtn.UseVisualStyleBackColor = true;
            this.LicenseKioskBtn.Click += new System.EventHandler(this.LicenseKioskBtn_Click);
            // 
            // FormRMForceLicenseSetupXL
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1920, 1080);
            this.Controls.Add(this.LicenseKioskBtn);
            this.Controls.Add(this.StoreIDBtn);
            this.Controls.Add(this.StoreIDData);
            this.Controls.Add(this.StoreIDLbl);
            this.Controls.Add(this.BannerNameBtn);
            this.Controls.Add(this.BannerNameData);
            this.Controls.Add(this.BannerNameLbl);
            this.MessageTextKey = "FormRMForceLicenseSetup.Message";
            this.Name = "FormRMForceLicenseSetupXL";
            this.ShowInTaskbar = false;
            this.Text = "FormRMForceLicenseSetupXL";
            this.Controls.SetChildIndex(this.BannerNameLbl, 0);
            this.Controls.SetChildIndex(this.BannerNameData, 0);
            this.Controls.SetChildIndex(this.BannerNameBtn, 0);
            this.Controls.SetChildIndex(this.StoreIDLbl, 0);
            this.Controls.SetChildIndex(this.StoreIDData, 0);
            this.Controls.SetChildIndex(this.StoreIDBtn, 0);
            this.Controls.SetChildIndex(this.LicenseKioskBtn, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// EnteringForm runs before loadData, so the controller is notified before its values are
        /// read into the text boxes.
        /// </summary>
        public void KioskViewActivated()
        {
			if (MyController != null)
			{
				MyController.EnteringForm();
				loadData();
				_logger.LogInfo("KioskViewActivated()");
                
                // An empty job ID means no auto-license job is recorded, so the buttons stay
                // usable; any stored ID locks them and shows the in-progress message instead.
                string myID= RBMHelper.AutoLicenseJobID;
				if (myID.Length == 0) 
				{
					LicenseKioskBtn.Enabled = true;
                    BannerNameBtn.Enabled = true;
                    StoreIDBtn.Enabled = true;
                    this.BannerNameData.Focus();
				}
				else
				{
                    LicenseKioskBtn.Enabled = false;
                    BannerNameBtn.Enabled = false;
                    StoreIDBtn.Enabled = false;
                    //mainly to inform that you are in progess and cannot change banner name or store id
                    string message = "REMOTE_MANAGEMENT_AUTOLICENSE_INPROGRESS";
                    PostDialog(message);
				}
			}
        }

        public bool ActionVisible
        {
            get {return true;}
        }

        public string ActionGraphicKey 
        {
            get {return "Navigate.Action.Done";}
        }

        public string ActionTextKey 
        {
            get {return "Common.Done";}
        }

        //override the verify start over to include handling of data change dialog
        protected override bool VerifyStartOver()
        {
            // A ButtonPressed of 0 cancels the move and keeps the form open; any other value lets
            // navigation go ahead, and nothing is saved here either way.
            bool okToMove = true;

            if (hasDataChanged) 
            {
                KioskMessageBoxXL dialog = new KioskMessageBoxXL();

                dialog.TextColor = Color.White;
                dialog.LabelDatabaseKeys = "Common.Yes,Common.No";
                dialog.ButtonDatabaseKeys = "Dialog.Button.Continue,Dialog.Button.Cancel";
                dialog.MessageDatabaseKey = "Dialog.SaveBeforeContinue";
                dialog.BackgroundDatabaseKey = "Dialog.Background.Question";

                dialog.ShowDialog();

                if (dialog.ButtonPressed == 0) 
                {
                    okToMove = false;
                }
            }
            return okToMove;
        }

        //override the previous button to log it
        public override void HandlePrevious()
        {
            _logger.LogInfo(" Previous button clicked");
            base.HandlePrevious();
        }

        /// <summary>
        /// Uses the same unsaved-changes check and dialog as VerifyStartOver, applied to the
        /// previous button.
        /// </summary>
        protected override bool VerifyPrevious()
        {
            bool okToMove = true;

            if (hasDataChanged) 
            {
                KioskMessageBoxXL dialog = new KioskMessageBoxXL();

                dialog.TextColor = Color.White;
                dialog.LabelDatabaseKeys = "Common.Yes,Common.No";
                dialog.ButtonDatabaseKeys = "Dialog.Button.Continue,Dialog.Button.Cancel";
                dialog.MessageDatabaseKey = "Dialog.SaveBeforeContinue";
                dialog.BackgroundDatabaseKey = "Dialog.Background.Question";

                dialog.ShowDialog();

                if (dialog.ButtonPressed == 0) 
                {
                    okToMove = false;
                }
            }

            return okToMove;
        }

        //override the action button to log it
        public override void HandleAction()
        {
            _logger.LogInfo(" Action button clicked");
            base.HandleAction();
        }

        /// <summary>
        /// Setting Text raises TextChanged, which marks the data as changed, so hasDataChanged must
        /// be reset after both assignments or every entry would look edited.
        /// </summary>
        private void loadData()
        {
            string bannerName = MyController.getBannerName();
            string storeID = MyController.getStoreID();
            maxBannerNameLength = MyController.getMaxBannerNameLength();
            maxStoreIDLength = MyController.getMaxStoreIDLength();

            BannerNameData.Text = bannerName;
            StoreIDData.Text = storeID;

            //different screens that allow input have different max lengths, use that value
            BannerNameData.MaxLength = maxBannerNameLength;
            StoreIDData.MaxLength = maxStoreIDLength;

            hasDataChanged = false;
        }
        /// <summary>
        /// Called only from HttpPost, so both values are persisted before the license status is
        /// posted, even if that post later fails.
        /// </summary>
        private void saveData()
        {
			// Save the information 
			MyController.setBannerName(BannerNameData.Text);
			MyController.setStoreID(StoreIDData.Text);
			MyController.SaveAllSettings();

        }

        /// <summary>
        /// The wait dialog is shown and forced to paint with Update before the post, which blocks
        /// the UI thread until it returns.
        /// </summary>
        private void LicenseKioskBtn_Click(object sender, EventArgs e)
        {
            _logger.LogInfo("Auto License Kiosk button clicked");
            // show a wait dialog
            PleaseWaitDialogXL wait = new PleaseWaitDialogXL();
            wait.Visible = true;
            wait.BringToFront();
            wait.SetLabelText("Dialog.PleaseWait");
            wait.Update();

            try
            {
                if (HttpPost())
                {
                    _logger.LogInfo(" Kiosk autolicense setup successful.");
                    LicenseKioskBtn.Enabled = false;
                    wait.Visible = false;
                    wait.Dispose();
                    wait = null;

                    //post new change to the schedule on successful license return
                    JobScheduler.JobScheduler scheduler = JobScheduler.JobScheduler.Instance;
                    System.Guid myID;
                    DateTime startDate = DateTime.Now;
                    DateTime endDate = DateTime.MaxValue;
                    DateTime dayTime = startDate;
                    // The job repeats every AutoLicenseHourInterval hours, from now until
                    // DateTime.MaxValue, with the first run time-of-day taken from now.
                    int whatInterval = Velneto.RetailPlatform.RBMSupport.RBMHelper.AutoLicenseHourInterval;

                    Schedule schedule =	new Schedule( startDate, 
                        endDate, 
                        dayTime, 
                        ScheduleUnit.Hours, 
                        whatInterval);

                    string autoLicenseID = Velneto.RetailPlatform.RBMSupport.RBMHelper.AutoLicenseJobID;
                    // The length test short-circuits, so new Guid is never given an empty string.
                    // If a stored ID is unknown to the scheduler, a new job is created and its ID
                    // replaces the old one.
                    if (autoLicenseID.Length == 0 || !scheduler.JobScheduled(new System.Guid(autoLicenseID)))
                    {
                        // schedule the job and store its ID
                        myID = scheduler.ScheduleClassJob( Velneto.RetailPlatform.RBMSupport.RBMHelper.AutoLicenseJobDLL() ,
                            Velneto.RetailPlatform.RBMSupport.RBMHelper.AutoLicenseJobClass(), 
                            null, 
                            "Any", 
                            schedule, 
                            false ); 
                        // Storing the ID is what makes the next KioskViewActivated disable the
                        // buttons.
                        Velneto.RetailPlatform.RBMSupport.RBMHelper.AutoLicenseJobID = myID.ToString();								
                    }
                    else
                    {
                        myID = new System.Guid(autoLicenseID);
                        //modify the existing schedule program.
                        scheduler.ModifyScheduledJob( myID, schedule, false );
                    }						
					
                    // thaw the job
                    scheduler.ThawJob( myID );

                    EnablerManager.EnableThis("RBMWanted");
                    string message = "REMOTE_MANAGEMENT_AUTOLICENSE_OK";
                    PostDialog(message);
                }
                else
                {
                    wait.Visible = false;
                    wait.Dispose();
                    wait = null;
                    string message = "REMOTE_MANAGEMENT_AUTOLICENSE_FAILED";
                    PostDialog(message);
                }
            }
            catch (Exception exc)
            {
                // This catches any failure, including a malformed stored ID in new Guid, scheduler
                // errors or post errors. It only logs and hides the wait dialog; no message is
                // shown to the user.
                _logger.LogErr("Exception while autolicensing kiosk: " + exc.Message);
                // The success path may already have disposed the dialog and set it to null before
                // the exception was thrown.
                if (wait != null) 
                {
                    wait.Visible = false;
                    wait.Dispose();
                    wait = null;
                }

            }
        }

        /// <summary>
        /// Opens the on-screen text entry with the current text and the box's MaxLength. Only OK
        /// copies the result back, and that assignment raises TextChanged, marking the data as
        /// changed, when the text differs.
        /// </summary>
        private void BannerNameBtn_Click(object sender, EventArgs e)
        {
            _logger.LogInfo(" BannerName TED button clicked");
            //show a keyboard
            StringBuilder text = new StringBuilder(BannerNameData.Text);
            DialogResult newDialogResult = DialogTextEntryXL.DoSingleLineTextDialog(
                this, 
                text, 
                BannerNameData.MaxLength);
            if (newDialogResult == DialogResult.OK)
            {
                BannerNameData.Text = text.ToString();
            }
        }

        /// <summary>
        /// Same flow as BannerNameBtn_Click, applied to the store ID field.
        /// </summary>
        private void StoreIDBtn_Click(object sender, EventArgs e)
        {
            _logger.LogInfo(" StoreID TED button clicked");
            //show a keyboard
            StringBuilder text = new StringBuilder(StoreIDData.Text);
            DialogResult newDialogResult = DialogTextEntryXL.DoSingleLineTextDialog(
                this, 
                text, 
                StoreIDData.MaxLength);
            if (newDialogResult == DialogResult.OK)
            {
                StoreIDData.Text = text.ToString();
            }
        }

        private void BannerName_Changed(object sender, EventArgs e)
        {
            hasDataChanged = true;
        }
        private void StoreID_Changed(object sender, EventArgs e)
        {
            hasDataChanged = true;
        }

        /// <summary>
        /// Returns false without saving or posting when either field is empty. In that case the
        /// caller then also shows the failed dialog, so the user sees the incomplete-data message
        /// followed by the failure message.
        /// </summary>
        private bool HttpPost()
        {
            bool myState = false;

            string myBanner = BannerNameData.Text;
            string myStore = StoreIDData.Text;
            if ((myBanner == null) || (myBanner.Length == 0) ||
                (myStore == null) || (myStore.Length == 0))
            {
                _logger.LogInfo("Banner Name and/or Store ID not defined.");
                string myMsg = "REMOTE_MANAGEMENT_INCOMPLETE_FORCE_DATA_MSG";
                PostDialog(myMsg);
                return myState;
            }
            // The retailer address is read before saveData runs.
            string retailerAddress = MyController.getRetailerAddress();
            saveData();
            myState = RBMHelper.PostAutoLicenseStatus("Auto_Lic_Start", retailerAddress, false);

            return myState;
        }
        /// <summary>
        /// Shows a modal alert with a single OK button, using theKey as the message database key.
        /// </summary>
        private void PostDialog(string theKey)
        {
            KioskMessageBoxXL dialog = new KioskMessageBoxXL();

            dialog.TextColor = Color.White;
            dialog.LabelDatabaseKeys = "Common.OK";
            dialog.ButtonDatabaseKeys = "Common.SmallDone";
            dialog.MessageDatabaseKey = theKey;
            dialog.BackgroundDatabaseKey = "Dialog.Background.Alert";

            dialog.ShowDialog();
        }
    }
}
