/*
 * Calibrates the print scanner from a kiosk setup screen. The screen shows a target image and
 * instructions. Pressing the calibrate button swaps in a progress animation, subscribes to the
 * controller's completion and error events, and starts the controller's StartScan on a new thread
 * after one short timer tick. Whichever event arrives is moved back to the UI thread. That handler
 * unsubscribes both handlers, restores the idle layout, shows an OK or failure message box and
 * asks the controller to Complete. KioskViewActivated must run when the view appears, because it
 * notifies the controller and loads the progress movie that a scan later plays.
 */
using System;
using Velneto.PM.GUIComponents;
using Velneto.RetailPlatform.Logging;
using System.Drawing;
using System.ComponentModel;
using Velneto.RetailPlatform.Gui.WinForm;
using System.Windows.Forms;
using Velneto.RetailPlatform.Media;

using System.Threading;
using Velneto.RetailPlatform.PrintScanner;
using Velneto.RetailPlatform.Device;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.AppObjects;

#pragma warning disable 1587 // Disable "XML Comment not applied to a valid language element" warning

namespace Velneto.DPS.Admin
{
	/// <summary>
	/// lblTitle, btnSave, lblSave, btnCancel, lblCancel and rule come from FormSetupBase; btnSave
	/// is wired here to start calibration rather than to save.
	/// </summary>
	public class FormCalPrintScanner : FormSetupBase, IKioskViewTransition
    {
        #region Interface

        /// <summary>
        /// What the form needs from its controller: EnteringForm on activation, StartScan run off
        /// the UI thread, Complete to leave, and two result events that the form subscribes to
        /// together and removes together.
        /// </summary>
        public interface IController
        {
            void EnteringForm();
            void StartScan();
            void Complete();

            /// <summary>
            /// Raised on the thread that runs StartScan, so form handlers must marshal to the UI
            /// thread before touching controls.
            /// </summary>
            event ScanCompleteEventHandler ScanCompleteEvent;
            event ScanErrorEventHandler ScanErrorEvent;
        }

        #region EventDelegates

        public delegate void ScanCompleteEventHandler();
        /// <summary>
        /// The form only logs errorMessage; the user sees localized failure text instead.
        /// </summary>
        public delegate void ScanErrorEventHandler(string errorMessage);

        #endregion

        #endregion

		#region Member variables

        private Container components = null;
        private ImageBox imageBox1;
        private ImageBox imageBox3;
        private TransparentLabel txtInstructionTitle;
        private TransparentLabel txtInstructions;
        Velneto.RetailPlatform.Logging.LoggingHelper _log = new LoggingHelper("FormCalPrintScanner");
        /// <summary>
        /// Shares the top-left position (28, 68) with imgScanner; the code keeps only one of the
        /// two visible at a time.
        /// </summary>
        private AxShockwaveFlashObjects.AxShockwaveFlash flashViewer;
        private ImageBox imgScanner;
        /// <summary>
        /// Created on each calibrate click and disposed on its first tick; null means no scan start
        /// is pending.
        /// </summary>
        private System.Windows.Forms.Timer _delayTimer;

        #endregion

		#region Constructors / Destructor

        public FormCalPrintScanner(ViewSettings viewSettings)
            : base(viewSettings)
		{
			//
			// Required for Windows Form Designer support
			//
            InitializeComponent();
		}

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Properties

        /// <summary>
        /// Hides the base member with new and casts base.Controller, so a controller that does not
        /// implement IController throws InvalidCastException here.
        /// </summary>
        new private IController MyController
        {
            get { return (IController)base.Controller; }
        }
        #endregion
        
		#region Kiosk/Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCalPrintScanner));
            this.txtInstructionTitle = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.txtInstructions = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.imageBox1 = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.imageBox3 = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.flashViewer = new AxShockwaveFlashObjects.AxShockwaveFlash();
            this.imgScanner = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            ((System.ComponentModel.ISupportInitialize)(this.flashViewer)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.DatabaseKey = "FormCalPrintScanner.lblTitle";
            this.lblTitle.TextDatabaseKey = "FormCalPrintScanner.lblTitle";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(903, 608);
            this.btnSave.Click += new System.EventHandler(this.btnCalibrate_Click);
            // 
            // lblSave
            // 
            this.lblSave.DatabaseKey = "FormCalPrintScanner.CalibrateScanner";
            this.lblSave.Location = new System.Drawing.Point(872, 704);
            this.lblSave.Size = new System.Drawing.Size(136, 32);
            this.lblSave.TextDatabaseKey = "FormCalPrintScanner.CalibrateScanner";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(746, 632);
            this.btnCancel.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // lblCancel
            // 
            this.lblCancel.Location = new System.Drawing.Point(727, 688);
            // 
            // txtInstructionTitle
            // 
            this.txtInstructionTitle.DatabaseKey = "FormCalibratePrinter.lblInstructions";
            this.txtInstructionTitle.Font = new System.Drawing.Font("Arial", 10F);
            this.txtInstructionTitle.FontCategory = Velneto.RetailPlatform.Media.TextCategory.TabSubTitle;
            this.txtInstructionTitle.ForeColor = System.Drawing.Color.Black;
            this.txtInstructionTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtInstructionTitle.Location = new System.Drawing.Point(674, 76);
            this.txtInstructionTitle.Name = "txtInstructionTitle";
            this.txtInstructionTitle.Size = new System.Drawing.Size(331, 24);
            this.txtInstructionTitle.TabIndex = 198;
            this.txtInstructionTitle.Text = "label";
            this.txtInstructionTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtInstructionTitle.TextAlignLocked = false;
            this.txtInstructionTitle.TextColorKey = null;
            this.txtInstructionTitle.TextDatabaseKey = "FormCalibratePrinter.lblInstructions";
            this.txtInstructionTitle.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.TabSubTitle;
            this.txtInstructionTitle.TextMargin = 0;
            this.txtInstructionTitle.TextOpacity = ((byte)(255));
            this.txtInstructionTitle.TextTrimming = System.Drawing.StringTrimming.Word;
            this.txtInstructionTitle.TextUseParentText = true;
            this.txtInstructionTitle.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // txtInstructions
            // 
            this.txtInstructions.DatabaseKey = "FormCalPrintScanner.Instructions";
            this.txtInstructions.Font = new System.Drawing.Font("Arial", 10F);
            this.txtInstructions.FontCategory = Velneto.RetailPlatform.Media.TextCategory.TabSubTitle;
            this.txtInstructions.ForeColor = System.Drawing.Color.Black;
            this.txtInstructions.Location = new System.Drawing.Point(686, 115);
            this.txtInstructions.Name = "txtInstructions";
            this.txtInstructions.Size = new System.Drawing.Size(306, 196);
            this.txtInstructions.TabIndex = 190;
            this.txtInstructions.Text = "label";
            this.txtInstructions.TextAlignLocked = false;
            this.txtInstructions.TextColorKey = null;
            this.txtInstructions.TextDatabaseKey = "FormCalPrintScanner.Instructions";
            this.txtInstructions.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.TabSubTitle;
            this.txtInstructions.TextMargin = 0;
            this.txtInstructions.TextOpacity = ((byte)(255));
            this.txtInstructions.TextTrimming = System.Drawing.StringTrimming.Word;
            this.txtInstructions.TextUseParentText = true;
            this.txtInstructions.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // imageBox1
            // 
            this.imageBox1.DatabaseKey = "FormScanFilm.InstructionBox";
            this.imageBox1.Location = new System.Drawing.Point(673, 108);
            this.imageBox1.Name = "imageBox1";
            this.imageBox1.Size = new System.Drawing.Size(333, 225);
            this.imageBox1.TabIndex = 197;
            // 
            // imageBox3
            // 
            this.imageBox3.DatabaseKey = "FormScanFilm.TabBase-long";
            this.imageBox3.Location = new System.Drawing.Point(657, 60);
            this.imageBox3.Name = "imageBox3";
            this.imageBox3.Size = new System.Drawing.Size(367, 690);
            this.imageBox3.TabIndex = 199;
            // 
            // flashViewer
            // 
            this.flashViewer.Enabled = true;
            this.flashViewer.Location = new System.Drawing.Point(28, 68);
            this.flashViewer.Name = "flashViewer";
            this.flashViewer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("flashViewer.OcxState")));
            this.flashViewer.Size = new System.Drawing.Size(625, 469);
            this.flashViewer.TabIndex = 200;
            // 
            // imgScanner
            // 
            this.imgScanner.DatabaseKey = "FormCalPrintScanner.Scanner";
            this.imgScanner.Location = new System.Drawing.Point(28, 68);
            this.imgScanner.Name = "imgScanner";
            this.imgScanner.Size = new System.Drawing.Size(631, 631);
            this.imgScanner.TabIndex = 201;
            // 
            // FormCalPrintScanner
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.imgScanner);
            this.Controls.Add(this.flashViewer);
            this.Controls.Add(this.txtInstructionTitle);
            this.Controls.Add(this.txtInstructions);
            this.Controls.Add(this.imageBox1);
            this.Controls.Add(this.imageBox3);
            this.Name = "FormCalPrintScanner";
            this.Text = "FormCalPrintScanner";
            this.Controls.SetChildIndex(this.rule, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this.imageBox3, 0);
            this.Controls.SetChildIndex(this.imageBox1, 0);
            this.Controls.SetChildIndex(this.txtInstructions, 0);
            this.Controls.SetChildIndex(this.txtInstructionTitle, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.lblSave, 0);
            this.Controls.SetChildIndex(this.flashViewer, 0);
            this.Controls.SetChildIndex(this.imgScanner, 0);
            this.Controls.SetChildIndex(this.lblCancel, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.flashViewer)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        #region IKioskViewTransition Members

        /// <summary>
        /// Puts the screen into its idle state: animation hidden with the progress movie loaded,
        /// target image shown, and the idle instructions restored in place of the please-wait text
        /// left by an earlier scan.
        /// </summary>
        public void KioskViewActivated()
        {
            try
            {
                // Let the controller know that we've arrived
                MyController.EnteringForm();

                flashViewer.Visible = false;
                // Loading the movie here means ShowProgressAnimation only has to start playback.
                flashViewer.Movie = FlashVars.GetMultiMedia(MediaSupport.Instance, "Setup.Progress");

                imgScanner.Visible = true;

                // Show instructions text
                this.txtInstructions.TextDatabaseKey = "FormCalPrintScanner.Instructions";
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the view stays on screen even if the controller or
                // the media lookup throws.
                _log.LogErr("Exception occurred in KioskViewActivated. {0}", ex.ToString());
            }
        }
        /// <summary>
        /// Hiding the buttons first means no second calibrate or cancel click can arrive while a
        /// scan is running.
        /// </summary>
        private void btnCalibrate_Click(object sender, EventArgs e)
        {
            try
            {
                ShowProgressAnimation();

                // A fresh subscription on each click; whichever result handler runs removes both,
                // so subscribers do not pile up across scans.
                MyController.ScanCompleteEvent += new FormCalPrintScanner.ScanCompleteEventHandler(MyScanCompleteEvent);
                MyController.ScanErrorEvent += new FormCalPrintScanner.ScanErrorEventHandler(MyScanErrorEvent);

                // A Windows Forms timer ticks on the UI thread. Deferring the thread start to a
                // tick lets this handler return, so the message loop can process the visibility
                // changes before the scan begins.
                _delayTimer = new System.Windows.Forms.Timer();
                this._delayTimer.Tick += new System.EventHandler(_delayTimer_Tick);
                _delayTimer.Interval = 10;
                _delayTimer.Start();
                
            }
            catch (Exception ex)
            {
                _log.LogErr("Exception occurred while scanning the calibration target image. {0}", ex.ToString());
            }

        }

        /// <summary>
        /// Create new thread and start the scan.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _delayTimer_Tick(object sender, EventArgs e)
        {
            // A tick that arrives after the timer was disposed does nothing.
            if (_delayTimer == null)
            {
                return;
            }

            // Disposing before starting the thread makes the timer one-shot: only the first tick
            // starts a scan.
            DisposeTimer();

            try
            {
                this._log.LogInfo("Start scanning.");

                // Start calibrating
                System.Threading.ThreadStart threadStart = new System.Threading.ThreadStart(MyController.StartScan);
                // StartScan blocks while it retries the lock and waits for the scanner, so it runs
                // on its own thread to keep the UI responsive.
                System.Threading.Thread trd = new System.Threading.Thread(threadStart);
                // A new Thread is a foreground thread by default, so the process does not end
                // until StartScan returns.
                trd.Start();
            }
            catch (System.Exception eh)
            {
                this._log.LogEvent(EventSeverity.Error, EventCategory.Undefined, eh.ToString());
            }   
        }

        /// <summary>
        /// Stops the timer, unhooks Tick, disposes it and clears the field; the null check makes a
        /// repeated call harmless.
        /// </summary>
        private void DisposeTimer()
        {
            if (_delayTimer == null)
            {
                return;
            }

            _delayTimer.Stop();
            _delayTimer.Tick -= new System.EventHandler(_delayTimer_Tick);
            _delayTimer.Dispose();
            _delayTimer = null;
        }

        /// <summary>
        /// Leaves the screen without scanning; this button is hidden while a scan runs.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            MyController.Complete();
        }

        /// <summary>
        /// When raised from the scan thread, InvokeRequired is true. The handler re-posts itself
        /// with BeginInvoke and returns at once, so the scan thread does not wait for the dialog.
        /// </summary>
        private void MyScanCompleteEvent()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new FormCalPrintScanner.ScanCompleteEventHandler(MyScanCompleteEvent));
                return;
            }

            try
            {
                _log.LogInfo("Calibration completed.");

                // Removal with a new delegate for the same method and target works because
                // delegate removal matches by equality.
                MyController.ScanCompleteEvent -= new FormCalPrintScanner.ScanCompleteEventHandler(MyScanCompleteEvent);
                MyController.ScanErrorEvent -= new FormCalPrintScanner.ScanErrorEventHandler(MyScanErrorEvent);

                StopProgressAnimation();

                // Passes a database key. The error path passes its key too and shows the
                // substituted text through MessageText.
                KioskMessageBox dlg = GetMessageBox("FormCalPrintScanner.Ok");

                // GetMessageBox returns null if its setup threw; the dialog is then skipped but
                // the screen still completes.
                if (dlg != null)
                {
                    // ShowDialog blocks until the user closes the box, so Complete runs only after
                    // that.
                    dlg.ShowDialog();
                }

                MyController.Complete();
            }
            catch (Exception ex)
            {
                _log.LogErr("Exception occurred while calibrating the printer. {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Uses the same marshalling as MyScanCompleteEvent; errorMessage travels as the
        /// BeginInvoke argument.
        /// </summary>
        private void MyScanErrorEvent(string errorMessage)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new FormCalPrintScanner.ScanErrorEventHandler(MyScanErrorEvent), errorMessage);
                return;
            }

            try
            {
                MyController.ScanCompleteEvent -= new FormCalPrintScanner.ScanCompleteEventHandler(MyScanCompleteEvent);
                MyController.ScanErrorEvent -= new FormCalPrintScanner.ScanErrorEventHandler(MyScanErrorEvent);

                // The technical message goes only to the log.
                this._log.LogInfo("Could not perform the scan. " + errorMessage);
               
                StopProgressAnimation();

                string msg = MediaSupport.Instance.GetTextStringSubst("FormCalPrintScanner.Failed", new string[1] { "" });
                KioskMessageBox dlg = GetMessageBox("FormCalPrintScanner.Failed");

                if (dlg != null)
                {
                    dlg.MessageText = msg;
                    dlg.ShowDialog();
                }

                MyController.Complete();
            }
            catch (System.Exception ex)
            {
                _log.LogErr("Exception occurred while handling a scan error event. {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Show the progress animation during scanning.
        /// </summary>
        private void ShowProgressAnimation()
        {
            // Hides the target image and all four button controls so no cancel or second calibrate
            // can happen mid-scan. Any running movie is stopped before Play is called.
            try
            {
                // hide the calibration target image.
                this.imgScanner.Visible = false;

                this.btnCancel.Visible = false;
                this.lblCancel.Visible = false;

                this.btnSave.Visible = false;
                this.lblSave.Visible = false;

                // start the flash animation
                // Check if the animation is playing.
                if (this.flashViewer.IsPlaying())
                {
                    // Stop the animation
                    this.flashViewer.StopPlay();
                }
                // Play the animation
                this.flashViewer.Play();
                // Makes the flash control visible; it has been hidden since KioskViewActivated.
                this.flashViewer.Show();

                // Show instructions text
                this.txtInstructions.TextDatabaseKey = "FormCalPrintScanner.PleaseWait";

            }
            catch (Exception ex)
            {
                _log.LogErr("An error occurred while starting the animation. {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Stop the progress animation.
        /// </summary>
        private void StopProgressAnimation()
        {
            // Reverses ShowProgressAnimation. Both result handlers call it before their message
            // box, so the idle layout sits behind the dialog.
            try
            {
                // stop the flash animation.
                this.flashViewer.StopPlay();
                this.flashViewer.Visible = false;

                // Show calibration target image
                this.imgScanner.Visible = true;

                this.btnCancel.Visible = true;
                this.lblCancel.Visible = true;

                this.btnSave.Visible = true;
                this.lblSave.Visible = true;

            }
            catch (Exception ex)
            {
                _log.LogErr("Exception occurred while stopping the animation. {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Setup and retrieve the message box
        /// </summary>
        /// <param name="strMsg">String - message to be shown.</param>
        /// <returns>KioskMessageBox</returns>
        private KioskMessageBox GetMessageBox(string strMsg)
        {
            // Stays null if construction or setup throws; both callers check for null before
            // showing.
            KioskMessageBox dlg = null;
            try
            {
                dlg = new KioskMessageBox();

                dlg.TextColor = System.Drawing.Color.FromArgb(72, 72, 72);
                dlg.LabelDatabaseKeys = "Dialog.Button.OK";
                dlg.ButtonDatabaseKeys = "Dialog.Button.OK";
                dlg.BackgroundDatabaseKey = "Dialog.Background.Alert";
                // strMsg is a text database key, not display text; the failure path overrides it
                // by setting MessageText afterwards.
                dlg.MessageDatabaseKey = strMsg;
                // TopMost keeps the dialog above other top-level windows.
                dlg.TopMost = true;
            }
            catch (Exception ex)
            {
                _log.LogErr("Exception occurred while setting up a message box. {0}", ex.ToString());
            }
            return dlg;
        }

        #endregion

    }
}
