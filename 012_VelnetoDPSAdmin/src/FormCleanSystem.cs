/*
 * Runs a system cleaning pass from a kiosk admin screen and shows its progress. The controller
 * behind the form raises start, progress and end events, possibly on another thread. Each handler
 * moves itself onto the UI thread and calls RefreshForm. RefreshForm rebuilds the label, progress
 * bar and buttons from the controller's in-progress flag, the stored percentage and the local
 * finished flag. KioskViewActivated has to run on each entry: it resets that state, tells the
 * controller the form is entered, and wires up the events. When a run ends and the controller
 * needs a restart, one dialog is shown and then the machine restarts.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.GUIComponents;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.PM.AppObjects;

namespace Velneto.DPS.Admin
{
	/// <summary>
	/// Summary description for FormCleanSystem.
	/// </summary>
	public class FormCleanSystem : FormSetupBase, IKioskViewTransition
	{
        /// <summary>
        /// MyController casts Controller to this interface, so a controller that does not implement
        /// it makes every use throw InvalidCastException.
        /// </summary>
        public interface IController
        {
            event OnCleanStart CleanStart;
            event OnCleanProgress CleanProgress;
            event OnCleanEnd CleanEnd;

            void EnteringForm();
            void LeavingForm();
            void StartCleaning();

            /// <summary>
            /// RefreshForm checks this before _cleaningFinished, so while it is true the
            /// in-progress screen wins even after CleanEnd.
            /// </summary>
            bool isCleanInProgress { get; }
            /// <summary>
            /// This is read only on the finished branch. True leads to the one-time dialog and
            /// ShutdownHelper.Restart.
            /// </summary>
            bool isRestartRequired { get; }
        }

		//Logger for this class
		private LoggingHelper _log;

		//Progress bar tracking variable
		private int _percentCleanProgress;

		//Restart dialog should only be displayed once.
		private bool _restartDialogDisplayed;

		//Once the cleaning process has finished, a restart may be required.
		//If a restart is not required, normal buttons are enabled.
		private bool _cleaningFinished;

		//Need a lock for the restart dialog.
		private object _dialogLock = new object();

        private System.ComponentModel.IContainer components;
        private TransparentLabel cleanupDescription;
        private System.Windows.Forms.ProgressBar _cleanProgress;
        private TransparentLabel _startLabel;
        private ImageButton _startButton;
        
        //Constructor.
        public FormCleanSystem(ViewSettings vs) : base(vs)
        {
            InitializeComponent();

            //Internal and external event handling.
            btnCancel.Visible = lblCancel.Visible = false;
            // Cancel is hidden, so the Save button, captioned Done, is the only way out, and its
            // click calls LeavingForm.
            lblSave.TextDatabaseKey = "Common.Done";
            _log = new LoggingHelper("FormSystemClean");
        }

		//This property is a Type-safe way to force the controller to implement
        // Velneto.DPS.Admin.FormCleanSystem.IController.
        public new IController MyController
        {
            get
            {
                return (IController)this.Controller;
            }
        }

        public void KioskViewActivated()
        {
            //Set the progressbar colors to match the rest of the site.
            GuiUtils.SetProgressBarColors(
                _cleanProgress,
                MediaSupport.Instance.GetColor("ProgressBar.Background", Color.White),
                MediaSupport.Instance.GetColor("ProgressBar.Foreground", Color.FromArgb(248, 190, 62)));

            //Initialize variables.
            _percentCleanProgress = 0;
            // These are reset on each activation so that a later visit can show the finished state
            // and the restart dialog again.
            _restartDialogDisplayed = false;
            _cleaningFinished = false;

            //Set the Min/Max for the ProgressBar.
            _cleanProgress.Minimum = 0;
            // The range matches percentages. A value outside 0–100 makes the Value setter throw
            // ArgumentException, which RefreshForm catches.
            _cleanProgress.Maximum = 100;

			//Tell the controller that we are entering the form.
			MyController.EnteringForm();
            
			//Unsubscribe/subscribe from all controller events.
			MyController.CleanStart -= new OnCleanStart(this.MyController_CleanStart);
            // Removing before adding keeps repeated activations from stacking duplicate handlers
            // that would refresh the form several times per event.
            MyController.CleanProgress -= new OnCleanProgress(this.MyController_CleanProgress);
            MyController.CleanEnd -= new OnCleanEnd(this.MyController_CleanEnd);

            MyController.CleanStart += new OnCleanStart(this.MyController_CleanStart);
            MyController.CleanProgress += new OnCleanProgress(this.MyController_CleanProgress);
            MyController.CleanEnd += new OnCleanEnd(this.MyController_CleanEnd);

            //Start things off...
            this.RefreshForm();
        }
        
        /// <summary>
        /// The state is chosen in this order: in progress shows the stored percentage with all
        /// buttons disabled; finished shows 100% and then either restarts or re-enables; otherwise
        /// the start text shows at 0%.
        /// </summary>
        private void RefreshForm()
        {
            //Determine state of the form with regards to cleaning.
            if (MyController.isCleanInProgress)
            {
                //Update the screen text.
                try
                {
					// For example, a reported percentComplete of 150 throws here. It is logged,
					// and the early return leaves the buttons and label as they were.
					_cleanProgress.Value = _percentCleanProgress;
				}
                catch (ArgumentException)
                {
					_log.LogErr("Caught an ArgumentException while updating the progress bar.\nMin: '{0}'\nMax: '{1}'\nPercentComplete: '{2}'",
						0, 100, _percentCleanProgress);
					return;
                }
                
				// If we are in the middle of updating, disable all the buttons.
                btnCancel.Enabled = false;
                btnSave.Enabled = false;
                _startButton.Enabled = false;
				
				_startLabel.TextDatabaseKey = "FormCleanSystem.lblCleaning";
            }
            else
            {
                //A finished cleaning may require a restart. It's possible that nothing
                // was cleaned though....  so only show the restart if it is required.
                if (_cleaningFinished)
                {
                    //Update the screen text.
					_startLabel.TextDatabaseKey = "FormCleanSystem.lblFinished";
                    // The bar is forced full whatever the last reported percentage was.
                    _cleanProgress.Value = 100;

                    if (MyController.isRestartRequired)
                    {
                        //We need to restart the machine. So we need to handle multi-threaded access
                        // to the dialog
                        lock (_dialogLock)
                        {
                            //If we've already displayed a dialog, don't display another.
                            if (_restartDialogDisplayed)
                            {
                                // Later refreshes return here, so only one dialog and one restart
                                // request happen, and the buttons keep their earlier state.
                                return;
                            }

                            // The flag is claimed inside the lock so a concurrent refresh sees it.
                            // The modal dialog is shown outside the lock so it never holds the
                            // lock while waiting.
                            _restartDialogDisplayed = true;
                        }
                        //Tell the user that we require a restart.
                        KioskMessageBox dlg = new KioskMessageBox();
                        dlg.LabelDatabaseKeys = "Common.OK";
                        dlg.ButtonDatabaseKeys = "Dialog.Button.OK";
                        dlg.MessageDatabaseKey = "FormBackupSystem.RestartMsg";
                        dlg.BackgroundDatabaseKey = "Dialog.Background.Alert";
                        // This is modal, so the restart starts only after the user dismisses the
                        // dialog.
                        dlg.ShowDialog();

                        //Now perform the restart.
                        ShutdownHelper.Restart();
                    }
                    else
                    {
						// When no restart is needed, the controls are re-enabled so the user can
						// clean again or leave.
						_startButton.Enabled = true;
						btnCancel.Enabled = true;
						btnSave.Enabled = true;
                    }
                }
                else
                {
					// This is the idle state: no run has finished since the last activation.
					_startLabel.TextDatabaseKey = "FormEnterOrder.lblStart";
					_startButton.Enabled = true;
					btnCancel.Enabled = true;
					btnSave.Enabled = true;
					_cleanProgress.Value = 0;
                }
			}
        }

		//Handler for the event received by the controller that signals the cleaning
		// action is starting.
		private void MyController_CleanStart()
		{
			// Invoke runs this handler again on the UI thread and blocks the raising thread until
			// it finishes. The return stops the off-thread call from touching controls.
			if (this.InvokeRequired)
			{
				this.Invoke(
					new OnCleanStart(MyController_CleanStart));

				return;
			}
			this.RefreshForm();		
		}
        
        //Handler for the progress event received by the controller
		private void MyController_CleanProgress(string actionName, int percentComplete)
		{
			if (this.InvokeRequired)
			{
				// The arguments are packed in the handler's parameter order.
				this.Invoke(
					new OnCleanProgress(this.MyController_CleanProgress), new Object[] {actionName, percentComplete});	
			
				return;
			}

			_log.LogDebug("Progress event received. Name: '{0}'. Percent Complete: '{1}.", actionName, percentComplete.ToString());

			//Record the percentage completed, and refresh the progress bar.
			_percentCleanProgress = percentComplete;
			// The percentage is stored first because RefreshForm takes no parameters and reads it
			// from the field.
			this.RefreshForm();
        }
        
		//Handler for the event received by the controller signalling the complete of 
        // the clean action.
		private void MyController_CleanEnd()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(
					new OnCleanEnd(MyController_CleanEnd));

				return;
			}

			//Record the fact that cleaning has finished, and refresh the form.
			_cleaningFinished = true;
			// This must be set before refreshing, or the finished branch would never be chosen.
			this.RefreshForm();
        }

		private void _startButton_Click(object sender, EventArgs e)
		{
			// The form changes only when the controller raises its events, not here.
			MyController.StartCleaning();
		}

		private void btnSave_Click_1(object sender, System.EventArgs e)
		{
			MyController.LeavingForm();
		}

		protected override void Dispose( bool disposing )
		{
            // Components are released only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cleanupDescription = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this._cleanProgress = new System.Windows.Forms.ProgressBar();
            this._startLabel = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this._startButton = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.DatabaseKey = "FormCleanSystem.lblTitle";
            this.lblTitle.TextDatabaseKey = "FormCleanSystem.lblTitle";
            // 
            // btnSave
            // 
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click_1);
            // 
            // cleanupDescription
            // 
            this.cleanupDescription.DatabaseKey = "FormCleanSystem.lblInstructions";
            this.cleanupDescription.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold);
            this.cleanupDescription.FontCategory = ((Velneto.RetailPlatform.Media.TextCategory)(6));
            this.cleanupDescription.ForeColor = System.Drawing.Color.White;
            this.cleanupDescription.IdentifierForControl = null;
            this.cleanupDescription.Location = new System.Drawing.Point(244, 116);
            this.cleanupDescription.Name = "cleanupDescription";
            this.cleanupDescription.Size = new System.Drawing.Size(537, 140);
            this.cleanupDescription.StaticContentControl = true;
            this.cleanupDescription.TabIndex = 194;
            this.cleanupDescription.Text = "transparentLabel1";
            this.cleanupDescription.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cleanupDescription.TextAlignLocked = false;
            this.cleanupDescription.TextColorKey = null;
            this.cleanupDescription.TextDatabaseKey = "FormCleanSystem.lblInstructions";
            this.cleanupDescription.TextFontCategory = ((Velneto.RetailPlatform.Media.TextCategory)(6));
            this.cleanupDescription.TextMargin = 0;
            this.cleanupDescription.TextOpacity = ((byte)(255));
            this.cleanupDescription.TextTrimming = System.Drawing.StringTrimming.Word;
            this.cleanupDescription.TextUseParentText = true;
            this.cleanupDescription.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // _cleanProgress
            // 
            this._cleanProgress.Location = new System.Drawing.Point(274, 449);
            this._cleanProgress.Name = "_cleanProgress";
            this._cleanProgress.Size = new System.Drawing.Size(480, 40);
            this._cleanProgress.TabIndex = 193;
            // 
            // _startLabel
            // 
            this._startLabel.DatabaseKey = "FormSystemClean.StartText";
            this._startLabel.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold);
            this._startLabel.FontCategory = ((Velneto.RetailPlatform.Media.TextCategory)(3));
            this._startLabel.ForeColor = System.Drawing.Color.White;
            this._startLabel.IdentifierForControl = null;
            this._startLabel.Location = new System.Drawing.Point(274, 377);
            this._startLabel.Name = "_startLabel";
            this._startLabel.Size = new System.Drawing.Size(480, 55);
            this._startLabel.StaticContentControl = true;
            this._startLabel.TabIndex = 192;
            this._startLabel.Text = "transparentLabel1";
            this._startLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._startLabel.TextAlignLocked = false;
            this._startLabel.TextColorKey = null;
            this._startLabel.TextDatabaseKey = "FormSystemClean.StartText";
            this._startLabel.TextFontCategory = ((Velneto.RetailPlatform.Media.TextCategory)(3));
            this._startLabel.TextMargin = 0;
            this._startLabel.TextOpacity = ((byte)(255));
            this._startLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this._startLabel.TextUseParentText = true;
            this._startLabel.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // _startButton
            // 
            this._startButton.DatabaseKey = "FormEnterOrder.btnStart";
            this._startButton.FontCategory = ((Velneto.RetailPlatform.Media.TextCategory)(12));
            this._startButton.Hilighted = false;
            this._startButton.IdentifierForControl = null;
            this._startButton.Location = new System.Drawing.Point(475, 289);
            this._startButton.Name = "_startButton";
            this._startButton.Size = new System.Drawing.Size(85, 85);
            this._startButton.StaticContentControl = true;
            this._startButton.TabIndex = 191;
            this._startButton.TabStop = false;
            this._startButton.Text = null;
            this._startButton.TextAlignLocked = false;
            this._startButton.TextColorKey = null;
            this._startButton.TextDatabaseKey = null;
            this._startButton.TextFontCategory = ((Velneto.RetailPlatform.Media.TextCategory)(12));
            this._startButton.TextMargin = 0;
            this._startButton.TextOpacity = ((byte)(255));
            this._startButton.TextTrimming = System.Drawing.StringTrimming.Word;
            this._startButton.TextUseParentText = false;
            this._startButton.Trimming = System.Drawing.StringTrimming.Word;
            this._startButton.Click += new System.EventHandler(this._startButton_Click);
            // 
            // FormCleanSystem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.cleanupDescription);
            this.Controls.Add(this._cleanProgress);
            this.Controls.Add(this._startLabel);
            this.Controls.Add(this._startButton);
            this.Name = "FormCleanSystem";
            this.Text = "FormCleanSystem";
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.lblSave, 0);
            this.Controls.SetChildIndex(this.lblCancel, 0);
            this.Controls.SetChildIndex(this.rule, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this._startButton, 0);
            this.Controls.SetChildIndex(this._startLabel, 0);
            this.Controls.SetChildIndex(this._cleanProgress, 0);
            this.Controls.SetChildIndex(this.cleanupDescription, 0);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
