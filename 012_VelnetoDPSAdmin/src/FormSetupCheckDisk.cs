/*
 * Setup screen that reports disk errors found in the event log and can start a disk check. On
 * activation it asks its controller to scan, then shows the error count, the search window in days
 * and, if one exists, the date of the last error. The check-disk button asks for confirmation,
 * starts the check and starts a 4-second timer that shows a wait dialog if the check hasn't
 * finished by then. When the controller raises OnCheckDiskFinished, the form moves to the UI
 * thread, clears the timer and wait dialog, and then either restarts the machine or returns to the
 * previous view.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.DataHelper;
using Microsoft.Win32;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Tidy;
using Velneto.DPS.CommonForms;
using Velneto.PM.AppObjects;
using Velneto.PM.EventLogScanner;
using Velneto.PM.DiskDrives;

namespace Velneto.DPS.Admin
{
	public class FormSetupCheckDisk : FormSetupBase, IKioskViewTransition
	{
		#region private member variables

		private System.ComponentModel.Container components = null;

		private LoggingHelper _logger;

		private TransparentLabel statusLabel;
		private TransparentLabel resultLabel;
		private TransparentLabel lastErrorLabel;
		private ImageButton _checkdisk;
		private KioskMessageBox _wait;
		private Timer _waitTimeout;
		private ImageBox imageTZbackground;
		private TransparentLabel eventLogResults;
		private DummyController _dummy;

		#endregion

		public FormSetupCheckDisk(ViewSettings viewSettings)
			: base(viewSettings)
		{
			// Make cancel button invisible. No mechanism exists yet to cancel a tidy operation.
			this.btnCancel.Visible = false;
			this.lblCancel.Visible = false;

			_logger = new LoggingHelper("FormSetupCheckDisk");

			// Runs after the base constructor, which supplies lblTitle, btnSave and the other
			// inherited controls configured here.
			InitializeComponent();

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer generated code

		/// <summary>
		/// Besides layout, this wires btnSave to continueBtn_Click and _checkdisk to
		/// _checkdisk_Click; each closing SetChildIndex call moves a control to z-order index 0, so
		/// eventLogResults, moved last, ends up in front.
		/// </summary>
		private void InitializeComponent()
		{
			this.statusLabel = new TransparentLabel();
			this.resultLabel = new TransparentLabel();
			this.lastErrorLabel = new TransparentLabel();
			this._checkdisk = new ImageButton();
			this.imageTZbackground = new ImageBox();
			this.eventLogResults = new TransparentLabel();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.DatabaseKey = "FormSetup.CheckHardDisk";
			this.lblTitle.TextDatabaseKey = "FormSetup.CheckHardDisk";
			// 
			// btnSave
			// 
			this.btnSave.Click += new EventHandler( this.continueBtn_Click );
			// 
			// lblSave
			// 
			this.lblSave.DatabaseKey = "Common.Done";
			this.lblSave.TextDatabaseKey = "Common.Done";
			// 
			// statusLabel
			// 
			this.statusLabel.DatabaseKey = "Scanning event log ...";
			this.statusLabel.Font = new Font( "Arial", 10F, FontStyle.Regular );
			this.statusLabel.FontCategory = TextCategory.InstructionText;
			this.statusLabel.ForeColor = Color.White;
			this.statusLabel.IdentifierForControl = null;
			this.statusLabel.Location = new Point( 35, 114 );
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new Size( 424, 32 );
			this.statusLabel.StaticContentControl = true;
			this.statusLabel.TabIndex = 7;
			this.statusLabel.Text = "label";
			this.statusLabel.TextAlign = ContentAlignment.MiddleLeft;
			this.statusLabel.TextAlignLocked = false;
			this.statusLabel.TextColorKey = "";
			this.statusLabel.TextDatabaseKey = "Scanning event log ...";
			this.statusLabel.TextFontCategory = TextCategory.InstructionText;
			this.statusLabel.TextMargin = 0;
			this.statusLabel.TextOpacity = 255;
			this.statusLabel.TextTrimming = StringTrimming.Word;
			this.statusLabel.TextUseParentText = true;
			this.statusLabel.Trimming = StringTrimming.Word;
			// 
			// resultLabel
			// 
			this.resultLabel.DatabaseKey = null;
			this.resultLabel.Font = new Font( "Arial", 10F, FontStyle.Regular );
			this.resultLabel.FontCategory = TextCategory.InstructionText;
			this.resultLabel.ForeColor = Color.White;
			this.resultLabel.IdentifierForControl = null;
			this.resultLabel.Location = new Point( 35, 181 );
			this.resultLabel.Name = "resultLabel";
			this.resultLabel.Size = new Size( 424, 68 );
			this.resultLabel.StaticContentControl = true;
			this.resultLabel.TabIndex = 8;
			this.resultLabel.Text = "transparentLabel1";
			this.resultLabel.TextAlignLocked = false;
			this.resultLabel.TextColorKey = null;
			this.resultLabel.TextDatabaseKey = null;
			this.resultLabel.TextFontCategory = TextCategory.InstructionText;
			this.resultLabel.TextMargin = 0;
			this.resultLabel.TextOpacity = 255;
			this.resultLabel.TextTrimming = StringTrimming.Word;
			this.resultLabel.TextUseParentText = true;
			this.resultLabel.Trimming = StringTrimming.Word;
			// 
			// lastErrorLabel
			// 
			this.lastErrorLabel.DatabaseKey = null;
			this.lastErrorLabel.Font = new Font( "Arial", 10F, FontStyle.Regular );
			this.lastErrorLabel.FontCategory = TextCategory.InstructionText;
			this.lastErrorLabel.ForeColor = Color.White;
			this.lastErrorLabel.IdentifierForControl = null;
			this.lastErrorLabel.Location = new Point( 35, 264 );
			this.lastErrorLabel.Name = "lastErrorLabel";
			this.lastErrorLabel.Size = new Size( 424, 68 );
			this.lastErrorLabel.StaticContentControl = true;
			this.lastErrorLabel.TabIndex = 9;
			this.lastErrorLabel.Text = "label";
			this.lastErrorLabel.TextAlignLocked = false;
			this.lastErrorLabel.TextColorKey = null;
			this.lastErrorLabel.TextDatabaseKey = null;
			this.lastErrorLabel.TextFontCategory = TextCategory.InstructionText;
			this.lastErrorLabel.TextMargin = 0;
			this.lastErrorLabel.TextOpacity = 255;
			this.lastErrorLabel.TextTrimming = StringTrimming.Word;
			this.lastErrorLabel.TextUseParentText = true;
			this.lastErrorLabel.Trimming = StringTrimming.Word;
			// 
			// _checkdisk
			// 
			this._checkdisk.DatabaseKey = "Setup.Common.btnButton";
			this._checkdisk.FontCategory = TextCategory.Buttons;
			this._checkdisk.Hilighted = false;
			this._checkdisk.IdentifierForControl = null;
			this._checkdisk.Location = new Point( 16, 357 );
			this._checkdisk.Name = "_checkdisk";
			this._checkdisk.Size = new Size( 139, 56 );
			this._checkdisk.StaticContentControl = true;
			this._checkdisk.TabIndex = 10;
			this._checkdisk.Text = null;
			this._checkdisk.TextAlignLocked = false;
			this._checkdisk.TextColorKey = null;
			this._checkdisk.TextDatabaseKey = "FormSetupCheckDisk.CheckDisk";
			this._checkdisk.TextFontCategory = TextCategory.Buttons;
			this._checkdisk.TextMargin = 0;
			this._checkdisk.TextOpacity = 255;
			this._checkdisk.TextTrimming = StringTrimming.Word;
			this._checkdisk.TextUseParentText = false;
			this._checkdisk.Trimming = StringTrimming.Word;
			this._checkdisk.Click += new EventHandler( this._checkdisk_Click );
			// 
			// imageTZbackground
			// 
			this.imageTZbackground.DatabaseKey = "FormSetupCheckDisk.GroupBox";
			this.imageTZbackground.Location = new Point( 20, 90 );
			this.imageTZbackground.Name = "imageTZbackground";
			this.imageTZbackground.Size = new Size( 458, 257 );
			this.imageTZbackground.TabIndex = 390;
			// 
			// eventLogResults
			// 
			this.eventLogResults.DatabaseKey = "FormSetupCheckDisk.EventLogResults";
			this.eventLogResults.Font = new Font( "Arial", 10F, FontStyle.Regular );
			this.eventLogResults.FontCategory = TextCategory.InstructionText;
			this.eventLogResults.ForeColor = Color.White;
			this.eventLogResults.IdentifierForControl = null;
			this.eventLogResults.Location = new Point( 20, 59 );
			this.eventLogResults.Name = "eventLogResults";
			this.eventLogResults.Size = new Size( 333, 36 );
			this.eventLogResults.StaticContentControl = true;
			this.eventLogResults.TabIndex = 391;
			this.eventLogResults.Text = "label";
			this.eventLogResults.TextAlign = ContentAlignment.MiddleLeft;
			this.eventLogResults.TextAlignLocked = false;
			this.eventLogResults.TextColorKey = "";
			this.eventLogResults.TextDatabaseKey = "FormSetupCheckDisk.EventLogResults";
			this.eventLogResults.TextFontCategory = TextCategory.InstructionText;
			this.eventLogResults.TextMargin = 0;
			this.eventLogResults.TextOpacity = 255;
			this.eventLogResults.TextTrimming = StringTrimming.Word;
			this.eventLogResults.TextUseParentText = true;
			this.eventLogResults.Trimming = StringTrimming.Word;
			// 
			// FormSetupCheckDisk
			// 
			this.AutoScaleBaseSize = new Size( 5, 13 );
			this.ClientSize = new Size( 1024, 768 );
			this.Controls.Add( this.eventLogResults );
			this.Controls.Add( this.lastErrorLabel );
			this.Controls.Add( this.resultLabel );
			this.Controls.Add( this.statusLabel );
			this.Controls.Add( this.imageTZbackground );
			this.Controls.Add( this._checkdisk );
			this.MessageTextKey = "FormSetupCheckDisk.Message";
			this.Name = "FormSetupCheckDisk";
			this.ShowInTaskbar = false;
			this.Text = "FormSetupCheckDisk";
			this.Controls.SetChildIndex( this._checkdisk, 0 );
			this.Controls.SetChildIndex( this.imageTZbackground, 0 );
			this.Controls.SetChildIndex( this.statusLabel, 0 );
			this.Controls.SetChildIndex( this.resultLabel, 0 );
			this.Controls.SetChildIndex( this.lastErrorLabel, 0 );
			this.Controls.SetChildIndex( this.btnSave, 0 );
			this.Controls.SetChildIndex( this.btnCancel, 0 );
			this.Controls.SetChildIndex( this.lblSave, 0 );
			this.Controls.SetChildIndex( this.lblCancel, 0 );
			this.Controls.SetChildIndex( this.rule, 0 );
			this.Controls.SetChildIndex( this.lblTitle, 0 );
			this.Controls.SetChildIndex( this.eventLogResults, 0 );
			this.ResumeLayout( false );

		}

		#endregion
		/// <summary>
		/// Returns Controller cast to IController2, which is null if it doesn't implement that
		/// interface; only when Controller is null in DebugMode is a single DummyController created
		/// lazily and reused.
		/// </summary>
		private IController2 MyController
		{
			get
			{
				if ( Controller == null && DebugMode )
				{
					if ( _dummy == null )
					{
						_dummy = new DummyController( null );
					}
					return _dummy;
				}
				return Controller as IController2;
			}
		}

		#region IKioskViewTransition Members

		public void KioskViewActivated()
		{
			statusLabel.TextDatabaseKey = "FormSetupCheckDisk.Scanning";
			// Forces the "scanning" text to paint now, because EnteringForm runs the scan on this
			// thread and no repaint happens until it returns.
			statusLabel.Update();
			
            MyController.EnteringForm();

			statusLabel.TextDatabaseKey = "FormSetupCheckDisk.ScanCompleted";
			// For example, 3 errors found over 7 days pass "3" and "7" into the
			// "FormSetupCheckDisk.Result" text.
			this.resultLabel.Text = MediaSupport.Instance.GetTextStringSubst( "FormSetupCheckDisk.Result", MyController.NumberOfErrors.ToString(), MyController.NumberOfDaysBackToSearch.ToString() );
			// DateTime.MinValue is read as "no last error", which hides the label; any other value
			// is shown as yyyy-MM-dd.
			if ( DateTime.MinValue != MyController.LastError )
			{
				this.lastErrorLabel.Text = MediaSupport.Instance.GetTextStringSubst( "FormSetupCheckDisk.LastError", MyController.LastError.ToString( "yyyy-MM-dd" ) );
				this.lastErrorLabel.Visible = true;
			}
			else
			{
				this.lastErrorLabel.Visible = false;
			}

			// Removing before adding keeps exactly one subscription, however often the view is
			// activated; otherwise the finish handler would run once per activation.
			MyController.OnCheckDiskFinished -= MyController_OnCheckDiskFinished;
			MyController.OnCheckDiskFinished += MyController_OnCheckDiskFinished;
		}

		private void continueBtn_Click( object sender, EventArgs e )
		{
			MyController.ContinueTheFlow();
		}

		private void _checkdisk_Click( object sender, EventArgs e )
		{
			KioskMessageBox confirm = new KioskMessageBox();
			confirm.TextColor = Color.FromArgb( 72, 72, 72 );
			confirm.LabelDatabaseKeys = "Dialog.Button.No,Dialog.Button.Yes";
			confirm.ButtonDatabaseKeys = "Dialog.Button.No,Dialog.Button.Yes";
			confirm.BackgroundDatabaseKey = "Dialog.Background.Question";
			confirm.MessageDatabaseKey = "FormSetupCheckDisk.Dialog.Message.ConfirmShutdown";
			confirm.ShowDialog();
			// Index 0 is the first listed button, No, so declining returns without starting the
			// check.
			if ( confirm.ButtonPressed == 0 )
			{
				return;
			}

			MyController.BeginCheckDisk();
			_waitTimeout = new Timer();
			_waitTimeout.Tick += new EventHandler( WaitTimeout );
			// With the real controller, a check that reports finished within 4000 ms stops this
			// timer before it fires, so the wait dialog never appears.
			_waitTimeout.Interval = 4000;		// 4 seconds
			_waitTimeout.Start();
		}

		private void MyController_OnCheckDiskFinished( object sender, EventArgs e )
		{
			// The real controller raises this event from a thread-pool thread, so the call is
			// reposted to the UI thread before any control or dialog is touched.
			if ( InvokeRequired )
			{
				BeginInvoke( new EventHandler( MyController_OnCheckDiskFinished ), new object[] { sender, e } );
				return;
			}

			if ( _waitTimeout != null )
			{
				_waitTimeout.Stop();
				_waitTimeout.Tick -= new EventHandler( WaitTimeout );
				_waitTimeout.Dispose();
				_waitTimeout = null;
			}

			if ( _wait != null )
			{
				// Closing ends the modal ShowDialog loop still running inside WaitTimeout; this
				// handler reaches the UI thread through that loop's message pump.
				_wait.Close();
				_wait.Dispose();
				_wait = null;
			}

			if ( MyController.IsRestartRequired )
			{
				KioskMessageBox restartAlert = new KioskMessageBox(); //create pop-up
				restartAlert.LabelDatabaseKeys = "Common.OK";
				restartAlert.ButtonDatabaseKeys = "Dialog.Button.OK";
				restartAlert.MessageDatabaseKey = "FormSetupCheckDisk.ChkdskNeedsReboot";
				restartAlert.BackgroundDatabaseKey = "Dialog.Background.Alert";
				restartAlert.ShowDialog();

				// The restart happens only after the user has acknowledged the alert.
				ShutdownHelper.Restart();
			}
			else
			{
				KioskMessageBox alert = new KioskMessageBox(); //create pop-up
				alert.LabelDatabaseKeys = "Common.OK";
				alert.ButtonDatabaseKeys = "Dialog.Button.OK";
				alert.MessageDatabaseKey = "FormSetupCheckDisk.ChkdskFinished";
				alert.BackgroundDatabaseKey = "Dialog.Background.Alert";
				alert.ShowDialog();

				HandlePrevious();
			}
		}

		/// <summary>
		/// Fires once: the timer is stopped and disposed on its first tick, so at most one wait
		/// dialog appears per check, and ShowDialog blocks here until the finish handler closes it.
		/// </summary>
		private void WaitTimeout( object sender, EventArgs e )
		{
			_waitTimeout.Stop();
			_waitTimeout.Tick -= new EventHandler( WaitTimeout );
			_waitTimeout.Dispose();
			_waitTimeout = null;

			_wait = new KioskMessageBox();
			_wait.MessageDatabaseKey = "FormSetupCheckDisk.Wait";
			_wait.BackgroundDatabaseKey = "Dialog.Background.Alert";
			_wait.ShowDialog();
		}

		#endregion

		public class DummyController : KioskFormController, IController2
		{
			public DummyController( Navigator navigator ) : base( navigator )
			{
			}

			#region IController Members

			public void EnteringForm()
			{
			}

			public ViewChange ShouldShowForm()
			{
				return ViewChange.None;
			}

			public int NumberOfDaysBackToSearch
			{
				get { return 30; }
			}

			public int NumberOfErrors
			{
				get { return 0; }
			}

			public DateTime LastError
			{
				get { return DateTime.Now; }
			}

			#endregion

			#region IController2 Members

			public event EventHandler OnCheckDiskFinished;

			public bool IsRestartRequired
			{
				get { return true; }
			}

			public void BeginCheckDisk()
			{
				if ( OnCheckDiskFinished != null )
				{
					OnCheckDiskFinished( this, null );
				}
			}

			public void ContinueTheFlow()
			{
			}

			#endregion
		}

		public interface IController
		{
			void EnteringForm();
			int NumberOfDaysBackToSearch { get; }
			int NumberOfErrors { get; }
			DateTime LastError { get; }
		}

		/// <summary>
		/// IController is what the scan display needs; this adds starting the check, the finish
		/// notification, the restart flag and navigation on Done.
		/// </summary>
		public interface IController2 : IController
		{
			event EventHandler OnCheckDiskFinished;
			bool IsRestartRequired { get; }
			void BeginCheckDisk();
			void ContinueTheFlow();
		}
	}
}
