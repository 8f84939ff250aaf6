/*
 * Runs the system restore screen, which does all of its work the moment the kiosk activates it. A
 * wait dialog stays up while the controller checks for a restore point. A question box then offers
 * to continue if a point exists, or only reports that none was found. If the user continues, the
 * controller restores the machine while a second wait dialog stays up. The UI thread is then held
 * for ten seconds before that dialog closes. On every path, including a caught exception, the
 * controller's Cancel is posted through BeginInvoke to leave the screen. The Save and Cancel
 * buttons forward straight to the controller.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.ApplicationBlocks.UIProcess;

using Velneto.RetailPlatform.Network;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.BusinessObjects;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;
using Velneto.DPS.CommonForms;
using System.Threading;


namespace Velneto.DPS.Admin
{
	/// <summary>
	/// Summary description for FormRestoreSystem.
	/// </summary>
    public class FormRestoreSystem : FormSetupBase, IKioskViewTransition
    {
        #region IFormRestoreSystemController interface

        /// <summary>
        /// Contract that the controller behind this view must implement; MyController casts to it
        /// directly.
        /// </summary>
        public interface IFormRestoreSystemController
        {
            /// <summary>
            /// The Restore button has been pressed and therefore
            /// informs the controller of this event.
            /// </summary>
            void Save();

            /// <summary>
            /// The Cancel button has been pressed and therefore
            /// informs the controller of this event.
            /// </summary>
            void Cancel();

            /// <summary>
            /// Determines if a restore point is available
            /// </summary>
            /// <returns></returns>
            bool RestorePointAvailable();

            /// <summary>
            /// Restores the machine.
            /// </summary>
            void RestoreToLastPoint();

        }
        #endregion IFormRestoreSystemController interface

        /// <summary>
        /// Designer container, disposed only when it exists.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Hidden text field; the designer code sets Visible to false and nothing here shows it.
        /// </summary>
        private TextField txtTextField;

        /// <summary>
        /// Kept as a field rather than a local so the catch block can close whichever wait dialog
        /// is open when an exception occurs.
        /// </summary>
        PleaseWaitDialog _pleaseWaitDialog;
        /// <summary>
        /// Holds the current question box until it is hidden and disposed.
        /// </summary>
        KioskMessageBox _restorePointQuestion;

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

        LoggingHelper _logger;

        /// <summary>
        /// Gets the Controller for the view  
        /// </summary>
        public FormRestoreSystem.IFormRestoreSystemController MyController
        {
            // A direct cast, so a controller that does not implement the interface throws
            // InvalidCastException instead of returning null.
            get { return (FormRestoreSystem.IFormRestoreSystemController)Controller; }

        }
        
        /// <summary>
        /// Create class object from view settings
        /// </summary>
        /// <param name="vs">View settings</param>
        public FormRestoreSystem(ViewSettings vs)
            : base(vs)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            _logger = new LoggingHelper("FormRestoreSystem");
        }
        /// <summary>
        /// Media support singleton captured when the form is constructed.
        /// </summary>
        private IMediaSupport _mm = MediaSupport.Instance;
        /// <summary>
        /// Has the same signature as the controller's Cancel, so that method can be queued through
        /// BeginInvoke.
        /// </summary>
        private delegate void CancelRestore();
        #region Implmentation of IKioskViewTransition
        public void KioskViewActivated()
        {
            try
            {
                // The starting value is always replaced by the controller's answer below.
                bool retVal = true;
                lblTitle.DatabaseKey = "FormSystemRestore.Title";

                // The Cancel button and its label are hidden, leaving Done as the only button.
                btnCancel.Visible = false;
                lblCancel.Visible = false;
                lblSave.TextDatabaseKey = "Common.Done";

                // The wait dialog is shown and repainted before the controller call, because that
                // call blocks the UI thread and no paint messages would run until it returns.
                _pleaseWaitDialog = new PleaseWaitDialog();
                _pleaseWaitDialog.Owner = Form.ActiveForm;
                _pleaseWaitDialog.Visible = true;
                _pleaseWaitDialog.BringToFront();
                _pleaseWaitDialog.SetLabelText("FormHealthChecks.Message");
                // Update forces the pending paint to happen now, so the message is visible during
                // the blocking check.
                _pleaseWaitDialog.Update();

                retVal = MyController.RestorePointAvailable();

                // The field is set back to null after disposal so the catch block does not dispose
                // this dialog a second time.
                _pleaseWaitDialog.Visible = false;
                _pleaseWaitDialog.Dispose();
                _pleaseWaitDialog = null;

                // Created once and configured by one of the two branches below.
                _restorePointQuestion = new KioskMessageBox();               
               
                if (retVal)
                {
                    _restorePointQuestion.BackgroundDatabaseKey = "Dialog.Background.Question";
                    _restorePointQuestion.MessageDatabaseKey = "FormSetupRapidRestore.RestorePointFound";
                    // Labels and buttons are paired by position, so Continue is ButtonPressed 0
                    // and Cancel is ButtonPressed 1.
                    _restorePointQuestion.LabelDatabaseKeys = "Common.Continue,Common.Cancel";
                    _restorePointQuestion.ButtonDatabaseKeys = "Common.SmallDone,Common.SmallRedCancel";
                    _restorePointQuestion.ShowDialog();
                    // ShowDialog is modal, so ButtonPressed is read only after the user has closed
                    // the box.
                    if (_restorePointQuestion.ButtonPressed == 0)
                    {
                        _restorePointQuestion.Visible = false;
                        _restorePointQuestion.Dispose();
                        _restorePointQuestion = null;

                        // A second wait dialog covers the restore, since that call also runs on
                        // the UI thread.
                        _pleaseWaitDialog = new PleaseWaitDialog();
                        _pleaseWaitDialog.Owner = Form.ActiveForm;
                        _pleaseWaitDialog.Visible = true;
                        _pleaseWaitDialog.BringToFront();
                        _pleaseWaitDialog.SetLabelText("Dialog.PleaseWait");
                        _pleaseWaitDialog.Update();
                    
                        MyController.RestoreToLastPoint();
                    
                        // Blocks the UI thread for 10 × 1000 = 10,000 ms while the wait dialog is
                        // still shown, before it is closed.
                        System.Threading.Thread.Sleep(10 * 1000);

                        _pleaseWaitDialog.Visible = false;
                        _pleaseWaitDialog.Dispose();
                        _pleaseWaitDialog = null;
                    }
                    else if (_restorePointQuestion.ButtonPressed == 1)
                    {
                        _restorePointQuestion.Visible = false;
                        _restorePointQuestion.Dispose();
                        _restorePointQuestion = null;
                    }
                }
                else
                {
                    // With no restore point, the box offers only Cancel and is always disposed
                    // after it closes.
                    _restorePointQuestion.BackgroundDatabaseKey = "Dialog.Background.Question";
                    _restorePointQuestion.MessageDatabaseKey = "FormSetupRapidRestore.RestorePointNotFound";
                    _restorePointQuestion.LabelDatabaseKeys = "Common.Cancel";
                    _restorePointQuestion.ButtonDatabaseKeys = "Common.SmallRedCancel";
                    _restorePointQuestion.ShowDialog();
                    _restorePointQuestion.Visible = false;
                    _restorePointQuestion.Dispose();
                    _restorePointQuestion = null;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the wait dialog is closed; the flow still falls through
                // to the Cancel below so the kiosk does not stay on this screen.
                _logger.LogErr("Exception occurred while restoring the system. {0}", ex.ToString());
                // Only a wait dialog that is still open is closed; the question box is left as it
                // is.
                if (_pleaseWaitDialog != null)
                {
                    _pleaseWaitDialog.Visible = false;
                    _pleaseWaitDialog.Dispose();
                    _pleaseWaitDialog = null;
                }
            }
            // Queued once on every path, so navigation runs after this method has finished and
            // the dialogs are disposed.
            BeginInvoke(new CancelRestore(MyController.Cancel));
        }

        #endregion // Implementation of IKioskViewTransition

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtTextField = new Velneto.RetailPlatform.Gui.WinForm.TextField();
			this.SuspendLayout();
			// 
			// txtTextField
			// 
			this.txtTextField.CaretBackgroundColor = System.Drawing.Color.White;
			this.txtTextField.CaretColor = System.Drawing.Color.Black;
			this.txtTextField.CaretHeight = 20;
			this.txtTextField.CaretPosition = 0;
			this.txtTextField.CaretWidth = 2;
			this.txtTextField.DatabaseKey = "CommonAdminForm.SetupField1";
			this.txtTextField.ForeColor = System.Drawing.Color.White;
			this.txtTextField.Location = new System.Drawing.Point(24, 136);
			this.txtTextField.Name = "txtTextField";
			this.txtTextField.Size = new System.Drawing.Size(245, 40);
			this.txtTextField.SpaceWidth = 6;
			this.txtTextField.TabIndex = 309;
			this.txtTextField.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtTextField.TextAlignLocked = false;
			this.txtTextField.TextColorKey = null;
			this.txtTextField.TextDatabaseKey = null;
			this.txtTextField.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
			this.txtTextField.TextMargin = 5;
			this.txtTextField.TextOpacity = ((byte)(255));
			this.txtTextField.TextTrimming = System.Drawing.StringTrimming.Word;
			this.txtTextField.TextUseParentText = true;
			this.txtTextField.Visible = false;
			// 
			// FormRestoreSystem
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1024, 768);
			this.Controls.Add(this.txtTextField);
			this.Name = "FormRestoreSystem";
			this.Text = "FormRestoreSystem";
			this.Controls.SetChildIndex(this.btnSave, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.lblSave, 0);
			this.Controls.SetChildIndex(this.lblCancel, 0);
			this.Controls.SetChildIndex(this.rule, 0);
			this.Controls.SetChildIndex(this.lblTitle, 0);
			this.Controls.SetChildIndex(this.txtTextField, 0);
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Forwards the Done button to the controller's Save.
        /// </summary>
        protected override void btnSave_Click(object sender, EventArgs e)
        {
            MyController.Save();
        }

        /// <summary>
        /// The Cancel button is hidden on activation, so this runs only if something makes that
        /// button visible again.
        /// </summary>
        protected override void btnCancel_Click(object sender, EventArgs e)
        {
            MyController.Cancel();
        }
    }
}
