/*
 * Collects a banner name and store ID for kiosk auto-licensing, then starts a recurring licensing
 * job once the data is accepted. On activation the form has the controller refresh its values,
 * loads them into the text boxes, and disables the entry and license buttons if a job ID is
 * already stored. The license button validates both fields, saves them through the controller and
 * posts a start status to the retailer address. On success it creates or updates an hourly job,
 * thaws it and enables "RBMWanted". A shared hasDataChanged flag drives a confirmation prompt on
 * Previous and Start Over.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.CommonForms;
using Velneto.PM.EnablerManagement;
using Velneto.PM.JobScheduler;
using Velneto.PM.Views.Keyboards;
using Velneto.PM.GUIComponents;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.RBMSupport;


namespace Velneto.PM.Views.RemoteManagementSetup
{
  /// <summary>
  /// Form used for entering the data needed for the Kiosk Autolicense.
  /// </summary>
  public class FormRMForceLicenseSetup : SetupKioskFormBase, 
    IKioskViewTransition, IKioskActionSettings
    {
        private System.ComponentModel.Container components = null;

        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel BannerNameLbl;
        private System.Windows.Forms.TextBox BannerNameData;
        private Velneto.RetailPlatform.Gui.WinForm.ImageButton BannerNameBtn;

        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel StoreIDLbl;
        private System.Windows.Forms.TextBox StoreIDData;
        private Velneto.RetailPlatform.Gui.WinForm.ImageButton StoreIDBtn;

        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel LicenseKioskLbl;
        private Velneto.RetailPlatform.Gui.WinForm.ImageButton LicenseKioskBtn;

        private readonly LoggingHelper _logger;
        /// <summary>
        /// Created lazily by MyController and reused for the rest of the form's life.
        /// </summary>
        DummyController _dummy;
        /// <summary>
        /// Set by both TextChanged handlers and cleared at the end of loadData; VerifyStartOver and
        /// VerifyPrevious prompt only while it is true.
        /// </summary>
        bool hasDataChanged;

        /// <summary>
        /// Filled by loadData from the controller and copied into the text box MaxLength, replacing
        /// the designer value of 24; the TED dialogs read the same limit back from MaxLength.
        /// </summary>
        int maxBannerNameLength;
        int maxStoreIDLength;

        /// <summary>
        /// Returns Controller cast with "as", so a controller that does not implement IController
        /// yields null. In debug mode with no controller it returns the DummyController, and
        /// callers such as KioskViewActivated skip their work when this is null.
        /// </summary>
        IController MyController
        {
            get
            {
                if (Controller == null && this.DebugMode)
                {
                    if (_dummy == null)
                    {
                        _dummy = new DummyController(null);
                    }
                    return _dummy;
                }
                return Controller as IController;
            }

        }
        #region Required Microsoft Designer data and methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.BannerNameLbl = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.BannerNameData = new System.Windows.Forms.TextBox();
            this.BannerNameBtn = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();

            this.StoreIDLbl = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.StoreIDData = new System.Windows.Forms.TextBox();
            this.StoreIDBtn = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();

            this.LicenseKioskLbl = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.LicenseKioskBtn = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.SuspendLayout();

            // BannerName
            this.BannerNameLbl.DatabaseKey = "FormRMForceLicenseSetup.BannerNameLbl";
            this.BannerNameLbl.Font = new System.Drawing.Font("Arial", 13f, FontStyle.Bold);
            this.BannerNameLbl.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Message;
            this.BannerNameLbl.ForeColor = System.Drawing.Color.White;
            this.BannerNameLbl.Location = new System.Drawing.Point(44, 106);
            this.BannerNameLbl.Name = "BannerNameLbl";
            this.BannerNameLbl.Size = new System.Drawing.Size(390, 48);
            this.BannerNameLbl.TabIndex = 0;
            this.BannerNameLbl.Text = "BannerNameLbl";
            this.BannerNameLbl.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.BannerNameLbl.TextAlignLocked = false;
            this.BannerNameLbl.TextColorKey = null;
            this.BannerNameLbl.TextDatabaseKey = "FormRMForceLicenseSetup.BannerNameLbl";
            this.BannerNameLbl.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Message;
            this.BannerNameLbl.TextMargin = 0;
            this.BannerNameLbl.TextOpacity = 255;
            this.BannerNameLbl.TextTrimming = System.Drawing.StringTrimming.Word;
            this.BannerNameLbl.TextUseParentText = true;
            this.BannerNameLbl.Trimming = System.Drawing.StringTrimming.Word;
            this.BannerNameData.AutoSize = false;
            this.BannerNameData.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.BannerNameData.Location = new System.Drawing.Point(44, 160);
            this.BannerNameData.MaxLength = 24;
            this.BannerNameData.Name = "BannerNameData";
            this.BannerNameData.Size = new System.Drawing.Size(390, 32);
            this.BannerNameData.TabIndex = 0;
            this.BannerNameData.Text = "";
            this.BannerNameData.TextChanged += new EventHandler(BannerName_Changed);
            this.BannerNameBtn.DatabaseKey = "TED.Button";
            this.BannerNameBtn.FontCategory = Velneto.RetailPlatform.Media.TextCategory.SmallButton;
            this.BannerNameBtn.Hilighted = false;
            this.BannerNameBtn.Location = new System.Drawing.Point(445, 157);
            this.BannerNameBtn.Name = "BannerNameBtn";
            this.BannerNameBtn.Size = new System.Drawing.Size(79, 79);
            this.BannerNameBtn.TabIndex = 0;
            this.BannerNameBtn.Text = "BannerNameBtn";
            this.BannerNameBtn.TextAlignLocked = false;
            this.BannerNameBtn.TextColorKey = null;
            this.BannerNameBtn.TextDatabaseKey = null;
            this.BannerNameBtn.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.SmallButton;
            this.BannerNameBtn.TextMargin = 0;
            this.BannerNameBtn.TextOpacity = 255;
            this.BannerNameBtn.TextTrimming = System.Drawing.StringTrimming.Word;
            this.BannerNameBtn.TextUseParentText = false;
            this.BannerNameBtn.Trimming = System.Drawing.StringTrimming.Word;
            this.BannerNameBtn.Click += new EventHandler(this.BannerNameBtn_Click);

            // StoreID
            this.StoreIDLbl.DatabaseKey = "FormRMForceLicenseSetup.StoreIDLbl";
            this.StoreIDLbl.Font = new System.Drawing.Font("Arial", 13f, FontStyle.Bold);
            this.StoreIDLbl.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Message;
            this.StoreIDLbl.ForeColor = System.Drawing.Color.White;
            this.StoreIDLbl.Location = new System.Drawing.Point(44, 246);
            this.StoreIDLbl.Name = "StoreIDLbl";
            this.StoreIDLbl.Size = new System.Drawing.Size(390, 48);
            this.StoreIDLbl.TabIndex = 0;
            this.StoreIDLbl.Text = "StoreIDLbl";
            this.StoreIDLbl.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.StoreIDLbl.TextAlignLocked = false;
            this.StoreIDLbl.TextColorKey = null;
            this.StoreIDLbl.TextDatabaseKey = "FormRMForceLicenseSetup.StoreIDLbl";
            this.StoreIDLbl.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Message;
            this.StoreIDLbl.TextMargin = 0;
            this.StoreIDLbl.TextOpacity = 255;
            this.StoreIDLbl.TextTrimming = System.Drawing.StringTrimming.Word;
            this.StoreIDLbl.TextUseParentText = true;
            this.StoreIDLbl.Trimming = System.Drawing.StringTrimming.Word;
            this.StoreIDData.AutoSize = false;
            this.StoreIDData.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.StoreIDData.Location = new System.Drawing.Point(44, 300);
            this.StoreIDData.MaxLength = 24;
            this.StoreIDData.Name = "StoreIDData";
            this.StoreIDData.Size = new System.Drawing.Size(390, 32);
            this.StoreIDData.TabIndex = 0;
            this.StoreIDData.Text = "";
            this.StoreIDData.TextChanged += new EventHandler(StoreID_Changed);
            this.StoreIDBtn.DatabaseKey = "TED.Button";
            this.StoreIDBtn.FontCategory = Velneto.RetailPlatform.Media.TextCategory.SmallButton;
            this.StoreIDBtn.Hilighted = false;
            this.StoreIDBtn.Location = new System.Drawing.Point(445, 297);
            this.StoreIDBtn.Name = "StoreIDBtn";
            this.StoreIDBtn.Size = new System.Drawing.Size(79, 79);
            this.StoreIDBtn.TabIndex = 0;
            this.StoreIDBtn.Text = "StoreIDBtn";
            this.StoreIDBtn.TextAlignLocked = false;
            this.StoreIDBtn.TextColorKey = null;
            this.StoreIDBtn.TextDatabaseKey = null;
            this.StoreIDBtn.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.SmallButton;
            this.StoreIDBtn.TextMargin = 0;
            this.StoreIDBtn.TextOpacity = 255;
            this.StoreIDBtn.TextTrimming = System.Drawing.StringTrimming.Word;
            this.StoreIDBtn.TextUseParentText = false;
            this.StoreIDBtn.Trimming = System.Drawing.StringTrimming.Word;
            this.StoreIDBtn.Click += new EventHandler(this.StoreIDBtn_Click);

            // License Kiosk
            this.LicenseKioskLbl.DatabaseKey = "FormRemoteManagementSetup.AutoLicenseKioskLabel";
            this.LicenseKioskLbl.Font = new System.Drawing.Font("Arial", 13f, FontStyle.Bold);
            this.LicenseKioskLbl.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Message;
            this.LicenseKioskLbl.ForeColor = System.Drawing.Color.White;
            this.LicenseKioskLbl.Location = new System.Drawing.Point(408, 487);
            this.LicenseKioskLbl.Name = "LicenseKioskLbl";
            this.LicenseKioskLbl.Size = new System.Drawing.Size(160, 46);
            this.LicenseKioskLbl.TabIndex = 0;
            this.LicenseKioskLbl.Text = "LicenseKioskLbl";
            this.LicenseKioskLbl.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.LicenseKioskLbl.TextAlignLocked = false;
            this.LicenseKioskLbl.TextColorKey = null;
            this.LicenseKioskLbl.TextDatabaseKey = "FormRemoteManagementSetup.AutoLicenseKioskLabel";
            this.LicenseKioskLbl.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Message;
            this.LicenseKioskLbl.TextMargin = 0;
            this.LicenseKioskLbl.TextOpacity = 255;
            this.LicenseKioskLbl.TextTrimming = System.Drawing.StringTrimming.Word;
            this.LicenseKioskLbl.TextUseParentText = true;
            this.LicenseKioskLbl.Trimming = System.Drawing.StringTrimming.Word;
            this.LicenseKioskBtn.DatabaseKey = "FormRemoteManagementSetup.BtnLicenseKioskIcon";
            this.LicenseKioskBtn.FontCategory = Velneto.RetailPlatform.Media.TextCategory.SmallButton;
            this.LicenseKioskBtn.Hilighted = false;
            this.LicenseKioskBtn.Location = new System.Drawing.Point(445, 407);
            this.LicenseKioskBtn.Name = "LicenseKioskBtn";
            this.LicenseKioskBtn.Size = new System.Drawing.Size(79, 79);
            this.LicenseKioskBtn.TabIndex = 0;
            this.LicenseKioskBtn.Text = "LicenseKioskBtn";
            this.LicenseKioskBtn.TextAlignLocked = false;
            this.LicenseKioskBtn.TextColorKey = null;
            this.LicenseKioskBtn.TextDatabaseKey = null;
            this.LicenseKioskBtn.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.SmallButton;
            this.LicenseKioskBtn.TextMargin = 0;
            this.LicenseKioskBtn.TextOpacity = 255;
            this.LicenseKioskBtn.TextTrimming = System.Drawing.StringTrimming.Word;
            this.LicenseKioskBtn.TextUseParentText = false;
            this.LicenseKioskBtn.Trimming = System.Drawing.StringTrimming.Word;
            this.LicenseKioskBtn.Click += new EventHandler(this.LicenseKioskBtn_Click);

            // This Form
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add((Control)this.LicenseKioskBtn);
            this.Controls.Add((Control)this.LicenseKioskLbl);

            this.Controls.Add((Control)this.StoreIDBtn);
            this.Controls.Add((Control)this.StoreIDData);
            this.Controls.Add((Control)this.StoreIDLbl);

            this.Controls.Add((Control)this.BannerNameBtn);
            this.Controls.Add((Control)this.BannerNameData);
            this.Controls.Add((Control)this.BannerNameLbl);

            this.MessageTextKey = "FormRMForceLicenseSetup.Message";
            this.Name = "FormRMForceLicenseSetup";
            this.ShowInTaskbar = false;
            this.Text = "FormRMForceLicenseSetup";

            this.Controls.SetChildIndex(this.BannerNameLbl, 0);
            this.Controls.SetChildIndex(this.BannerNameData, 0);
            this.Controls.SetChildIndex(this.BannerNameBtn, 0);

            this.Controls.SetChildIndex(this.StoreIDLbl, 0);
            this.Controls.SetChildIndex(this.StoreIDData, 0);
            this.Controls.SetChildIndex(this.StoreIDBtn, 0);

            this.Controls.SetChildIndex(this.LicenseKioskLbl, 0);
            this.Controls.SetChildIndex(this.LicenseKioskBtn, 0);

            this.ResumeLayout(false);
        }
        #endregion
 
        string[] errFieldName = new string[1];
  
    #region IKioskView Implementation
    
    public FormRMForceLicenseSetup( ViewSettings viewSettings )
		  : base( viewSettings )
		  {
			  // Controls must exist before the logger and any activation code touch them.
			  InitializeComponent();

			  _logger = new LoggingHelper( "FormRMForceLicenseSetup" );
		  }

    /// <summary>
    /// Called when the view becomes current; does nothing when MyController is null.
    /// </summary>
    public void KioskViewActivated()
    {
      if ( MyController != null )
      {
        MyController.EnteringForm();

        // EnteringForm runs first so the controller's getters hold current values before loadData
        // reads them.
        loadData();
        _logger.LogInfo( "KioskViewActivated()" );

        // An empty stored job ID is treated as "no job scheduled"; a non-empty one locks the form
        // against scheduling again.
        string _rbmscheduleid = RBMHelper.AutoLicenseJobID;
        // If the RemoteMgrActivationJob has already been scheduled we do not want to allow the
        // user to schedule again
        if(_rbmscheduleid.Length == 0)
        {
          // if job not scheduled then allow the user to click the license button to schedule RemoteMgrActivationJob
          this.LicenseKioskBtn.Enabled = true;
          this.BannerNameBtn.Enabled = true;
          this.StoreIDBtn.Enabled = true;
          this.BannerNameData.Focus();
        }
        else
        { // if job scheduled then do not allow user to click the license button to schedule RemoteMgrActivationJob 

          // Only the buttons are disabled; the text boxes stay editable but cannot be submitted or
          // edited through the TED dialogs.
          this.LicenseKioskBtn.Enabled = false;
          this.BannerNameBtn.Enabled = false;
          this.StoreIDBtn.Enabled = false;
          PostDialog("REMOTE_MANAGEMENT_AUTOLICENSE_INPROGRESS");
        }
      }
    }

    // Use the default done button.
    public bool ActionVisible { get { return true; } }
    /// <summary>
    /// Together with ActionVisible and ActionTextKey, configures the standard Done action button.
    /// </summary>
    public string ActionGraphicKey { get { return "Navigate.Action.Done"; } }
    public string ActionTextKey { get { return "Common.Done"; } }

    /// <summary>
    /// Determine if the start over button can go forward or not. Default is to allow
    /// navigation. This gets called only when the start over button is clicked. 
    /// </summary>
    /// <returns>Return true if navigation is allowed to continue to next step, false otherwise</returns>
    protected override bool VerifyStartOver()
    {
      // Prompts only when a field changed since loadData. Button index 0 (the first, Continue/Yes)
      // keeps the user on the form; any other result lets navigation go on without calling
      // saveData.
      bool isContinueAllowed = true;

      if ( hasDataChanged )
      {
        KioskMessageBox kioskMsgBox = new KioskMessageBox();
        kioskMsgBox.TextColor = Color.White;
        kioskMsgBox.LabelDatabaseKeys = "Common.Yes,Common.No";
        kioskMsgBox.ButtonDatabaseKeys = "Dialog.Button.Continue,Dialog.Button.Cancel";
        kioskMsgBox.MessageDatabaseKey = "Dialog.SaveBeforeContinue";
        kioskMsgBox.BackgroundDatabaseKey = "Dialog.Background.Question";
        kioskMsgBox.ShowDialog();

        // if user does not want to clear data, good
        if ( kioskMsgBox.ButtonPressed == 0 )
        {
          isContinueAllowed = false;
        }
      }

      return isContinueAllowed;
    }

    /// <summary>
    /// Overrides the pressing of the Previous button
    /// </summary>
    public override void HandlePrevious()
    {
         // Logs the click, then defers entirely to the base navigation, which is where
         // VerifyPrevious gets consulted.
         _logger.LogInfo(" Previous button clicked");
      
        base.HandlePrevious();
    }

    /// <summary>
    /// Check to ensure it's okay to move backward, default is to permit movement.
    /// This function gets called only when the previous button is clicked and is the function
    /// that needs to be overridden to change the default behavior.
    /// </summary>
    /// <returns>Return true if navigation is allowed to continue to next step, false otherwise</returns>
    protected override bool VerifyPrevious()
    {
      // Same prompt and result mapping as VerifyStartOver, used for the Previous button.
      bool isContinueAllowed = true;

      if ( hasDataChanged )
      {
        KioskMessageBox kioskMsgBox = new KioskMessageBox();
        kioskMsgBox.TextColor = Color.White;
        kioskMsgBox.LabelDatabaseKeys = "Common.Yes,Common.No";
        kioskMsgBox.ButtonDatabaseKeys = "Dialog.Button.Continue,Dialog.Button.Cancel";
        kioskMsgBox.MessageDatabaseKey = "Dialog.SaveBeforeContinue";
        kioskMsgBox.BackgroundDatabaseKey = "Dialog.Background.Question";
        kioskMsgBox.ShowDialog();

        // if user does not want to clear data, good
        if ( kioskMsgBox.ButtonPressed == 0 )
        {
          isContinueAllowed = false;
        }
      }

      return isContinueAllowed;
    }

    /// <summary>
    /// Overrides the Action button being pressed
    /// </summary>
    public override void HandleAction()
    {
        // Logs, then leaves the Done handling to the base class; nothing here saves the fields.
        _logger.LogInfo(" Action button clicked");
      
        base.HandleAction();
    }


    #endregion IKioskView Implementation

    #region Databse loading

    /// <summary>
    /// Reads the four values from the controller, then applies the length limits after setting the
    /// text.
    /// </summary>
    private void loadData()
    {
        string bName;
        string sID;

        bName = MyController.getBannerName();
        sID = MyController.getStoreID();
        maxBannerNameLength = MyController.getMaxBannerNameLength();
        maxStoreIDLength = MyController.getMaxStoreIDLength();

        BannerNameData.Text = bName;
        StoreIDData.Text = sID;
        BannerNameData.MaxLength = maxBannerNameLength;
        StoreIDData.MaxLength = maxStoreIDLength;

        // Assigning Text above fires BannerName_Changed and StoreID_Changed, which set the flag;
        // clearing it last makes freshly loaded data count as unchanged.
        hasDataChanged = false;
    }

    /// <summary>
    /// Pushes the current text into the controller, then asks it to persist; the result of
    /// SaveAllSettings is ignored.
    /// </summary>
    private void saveData()
    {
        MyController.setBannerName(BannerNameData.Text);
        MyController.setStoreID(StoreIDData.Text);
        MyController.SaveAllSettings();
    }
    #endregion Database loading


    /// <summary>
    /// Shows a wait dialog, runs HttpPost and, on success, schedules the licensing job. Exceptions
    /// are only logged and close the wait dialog, so no message box is shown in that case.
    /// </summary>
    private void LicenseKioskBtn_Click( object sender, EventArgs e )
    {
      _logger.LogInfo("Auto License Kiosk button clicked");
      PleaseWaitDialog pv = new PleaseWaitDialog();
      pv.Visible = true;
      pv.BringToFront();
      pv.SetLabelText( "Dialog.PleaseWait" );
      pv.Update();
      try
      {
        // See if the information is good
        bool result = HttpPost();

        if ( result )
        {
          _logger.LogInfo(" Kiosk autolicense setup successful.");

          // Only the license button is disabled here; the TED buttons stay enabled until the next
          // activation sees the stored job ID.
          LicenseKioskBtn.Enabled = false;
          pv.Visible = false;
          pv.Dispose();
          pv = null;
          // Start the RemoteMgrActivationJob
          JobScheduler.JobScheduler manager = JobScheduler.JobScheduler.Instance;
          Guid jobId;
          DateTime now = DateTime.Now;
          // An end of DateTime.MaxValue keeps the schedule open-ended; it starts now and repeats
          // every AutoLicenseHourInterval hours.
          DateTime end = DateTime.MaxValue; 
          DateTime start = now;

          // Schedule RemoteMgrActivationJob at the configured interval after the start time
          int _rbmHoursInterval = RBMHelper.AutoLicenseHourInterval;
          Schedule schedule = new Schedule(now, end, start, ScheduleUnit.Hours, _rbmHoursInterval);
          String _rbmscheduleid = RBMHelper.AutoLicenseJobID;
          // If the task sched ID does not exist in the reg DB, start the RemoteMgrActivationJob that schedules 
          // the Remote Management Agent
          if ( _rbmscheduleid.Length == 0 || (!manager.JobScheduled(new Guid(_rbmscheduleid))) )
          {  
            // A new job is created when no ID is stored or the scheduler does not know the stored
            // one.
            jobId = manager.ScheduleClassJob(RBMHelper.AutoLicenseJobDLL(), RBMHelper.AutoLicenseJobClass(), null, "Any", schedule, false);
            // Persisting the new ID is what makes later activations disable the buttons.
            RBMHelper.AutoLicenseJobID = jobId.ToString();
          }
          else
          { // If the task sched ID exists in the reg DB, just modify the existing job

            // The stored ID is parsed again so the existing job gets the new schedule rather than
            // a duplicate.
            jobId = new Guid(_rbmscheduleid);
            manager.ModifyScheduledJob(jobId, schedule, false);                    
          }

          // Thawed on both branches, so a newly created or modified job becomes active.
          manager.ThawJob(jobId);
          
          //Enable RBM now
          EnablerManager.EnableThis("RBMWanted");

          PostDialog("REMOTE_MANAGEMENT_AUTOLICENSE_OK");
        }
        else
        {
            pv.Visible = false;
            pv.Dispose();
            pv = null;

          PostDialog("REMOTE_MANAGEMENT_AUTOLICENSE_FAILED");
        }
      }
      catch(Exception ex)
      {
        _logger.LogErr("Exception while autolicensing kiosk: " + ex.Message);
        // pv is nulled after every disposal above, so this check prevents a second Dispose when
        // the exception came after one.
        if ( pv != null )
        { 
          pv.Visible = false;
          pv.Dispose();
          pv = null;
        } 

      }
    }

    /// <summary>
    /// Opens the TED text entry dialog seeded with the current text and limited to MaxLength. On OK
    /// the text is replaced, which fires TextChanged and marks the data changed; any other result
    /// leaves it as it was.
    /// </summary>
    private void BannerNameBtn_Click( object sender, EventArgs e )
    {
      _logger.LogInfo(" BannerName TED button clicked");
        
        StringBuilder sb = new StringBuilder( BannerNameData.Text );
        DialogResult result = DialogTextEntry.DoSingleLineTextDialog( this, sb, BannerNameData.MaxLength );

				if ( result == DialogResult.OK )
        {
          BannerNameData.Text = sb.ToString();
        }


    }
    /// <summary>
    /// Same flow as BannerNameBtn_Click for the store ID field.
    /// </summary>
    private void StoreIDBtn_Click( object sender, EventArgs e )
    {
      _logger.LogInfo(" StoreID TED button clicked");
      
      StringBuilder sb = new StringBuilder( StoreIDData.Text );
      DialogResult result = DialogTextEntry.DoSingleLineTextDialog( this, sb, StoreIDData.MaxLength );

      if ( result == DialogResult.OK )
      {
        StoreIDData.Text = sb.ToString();
      }
    }

    private void BannerName_Changed( object sender, EventArgs e )
    {
        hasDataChanged = true;
    }

    private void StoreID_Changed( object sender, EventArgs e )
    {
        hasDataChanged = true;
    }

    /// <summary>
    /// Returns false without saving or posting if either field is null or empty. In that case the
    /// caller then also shows the failed dialog, so two messages appear in turn.
    /// </summary>
    private bool HttpPost()
    {
      bool isGoodSave = false;

      string bName = BannerNameData.Text;
      string storeID = StoreIDData.Text;
      
      if ( bName == null || bName.Length == 0 || storeID == null || storeID.Length == 0 )
      {
          _logger.LogInfo("Banner Name and/or Store ID not defined.");
         
          PostDialog("REMOTE_MANAGEMENT_INCOMPLETE_FORCE_DATA_MSG");
          return isGoodSave;
      }
      // The retailer address comes from the controller and is passed as the post target argument.
      string retailer = MyController.getRetailerAddress();
      
      // Saving happens before the post, so the entered values stay stored even when the post
      // fails.
      saveData();
      isGoodSave = RBMHelper.PostAutoLicenseStatus("Auto_Lic_Start", retailer, false);

      return isGoodSave;
    }

    /// <summary>
    /// Displays a message dialog for the given key
    /// </summary>
    private void PostDialog( string theKey )
    {
      // Shows a modal alert with one OK button for the given message key; it returns only after
      // the user closes it.
      Microsoft.ApplicationBlocks.UIProcess.KioskMessageBox messageBox =
         new Microsoft.ApplicationBlocks.UIProcess.KioskMessageBox();
      messageBox.TextColor = Color.White;
      messageBox.LabelDatabaseKeys = "Common.OK";
      messageBox.ButtonDatabaseKeys = "Common.SmallDone";
      messageBox.MessageDatabaseKey = theKey;
      messageBox.BackgroundDatabaseKey = "Dialog.Background.Alert";
      messageBox.ShowDialog();
      return;
    }

  /// <summary>
  /// Borrowed controller for debugging purpose
  /// </summary>
  public class DummyController : KioskFormController, FormRMForceLicenseSetup.IController
  {

    /// <summary>
    /// Every getter returns an empty string, both max lengths are 0, setters do nothing and
    /// SaveAllSettings reports true.
    /// </summary>
    public DummyController( Navigator navigator ) : base( navigator ) { ; }

    #region Setters and Getters
    public string getBannerName()
    {
      return "";
    }

    public string getStoreID()
    {
      return "";
    }

    public string getCountryCode()
    {
      return "";
    }

    public string getKNumber()
    {
      return "";
    }

    public string getRetailerAddress()
    {
      return "";
    }
    public string getServerName()
    {
      return "";
    }

    public void setBannerName( string bName )
    {
    }

    public void setStoreID( string storeID )
    {
    }
    public int getMaxBannerNameLength()
    {
        return 0;
    }

    public int getMaxStoreIDLength()
    { 
        return 0;
    }

    #endregion Setters and Getters

    public void EnteringForm()
    {;}

    public bool SaveAllSettings()
    { return true; }

    /// <summary>
    /// Returns ViewChange.Current, keeping navigation on this form.
    /// </summary>
    public Microsoft.ApplicationBlocks.UIProcess.ViewChange ShouldShowForm()
    { return ViewChange.Current; }
  }
  /// <summary>
  /// Controller interface for the form.
  /// </summary>
  public interface IController
  {
    /// <summary>
    /// The form calls EnteringForm before the getters, and the setters before SaveAllSettings.
    /// </summary>
    string getBannerName();
    string getStoreID();
    string getCountryCode();
    string getKNumber();
    string getRetailerAddress();
    string getServerName();
    void setBannerName(string bName);
    void setStoreID(string storeID);
    int getMaxBannerNameLength();
    int getMaxStoreIDLength();
    void EnteringForm();
    bool SaveAllSettings();
  }
}
}
