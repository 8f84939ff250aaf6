/*
 * Controller for the check-disk screen. EnteringForm scans the System event log on the caller's
 * thread for the first disk event key over a configured number of days, and keeps the hit count
 * and last hit for the form. BeginCheckDisk runs a disk check on the thread pool, or inline if
 * queuing fails. When the check's progress reaches its maximum, every finish subscriber is called
 * on that worker thread. IsRestartRequired reads from the most recent check and is false before
 * the first one.
 */
using System;
using System.Threading;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Tidy;
using Velneto.PM.AppObjects;
using Velneto.PM.EventLogScanner;
using Velneto.PM.DiskDrives;

namespace Velneto.DPS.Admin
{
	public class FormSetupCheckDiskController : KioskFormController, FormSetupCheckDisk.IController2
	{
		public FormSetupCheckDiskController( Navigator navigator ) : base( navigator )
		{
			_logger = new LoggingHelper( "FormSetupCheckDiskController" );
		}

		#region IController Members

		/// <summary>
		/// Initiated when user enters the form.
		/// </summary>
		public virtual void EnteringForm()
		{
			EventLogScanner eventLogScanner = new EventLogScanner();
			eventLogScanner.WhichLog = "System";
			eventLogScanner.SearchString = DiskDrives.EventLogKeys[ 0 ];
			eventLogScanner.Days = this.NumberOfDaysBackToSearch;
			eventLogScanner.PerformSearch();

			this.NumberOfErrors	= eventLogScanner.Hits;
			this.LastError = eventLogScanner.LastHit;
		}

		private int _daysBack = 0;
		public int NumberOfDaysBackToSearch
		{
			get
			{
				if ( _daysBack == 0 )
				{
					// Read from config on first use, defaulting to 7; because 0 marks "not
					// loaded", a configured 0 is read again on every call.
					_daysBack = Cfg.GetInt( @"SetupDiagnosticsPrivate\HardDiskDiag", "Days", 7 );
				}
				return _daysBack;
			}
		}

		private int _errorCount = 0;
		public int NumberOfErrors
		{
			get { return _errorCount; }
			set { _errorCount = value; }
		}

		private DateTime _lastError = DateTime.MinValue;
		public DateTime LastError
		{
			get { return _lastError; }
			set { _lastError = value; }
		}

		#endregion

		private void DoCheckDisk( object state )
		{
			// Unhooks the previous check, so its late progress reports can't raise the finish
			// event a second time.
			if ( _tidy != null )
			{
				_tidy.OnTidyProgress -= new TidyProgressHandler( TidyProgress );
			}
			_tidy = new Tidy( "checkdisk" );
			_tidy.OnTidyProgress += new TidyProgressHandler( TidyProgress );
            _tidy.TidyUp( false, new object[0] );
		}

		private void TidyProgress( int min, int max, int thumbValue, string name )
		{
			// Only the final report counts: with max 100, thumbValue 100 finishes, while 50 or 99
			// are ignored.
			if ( max == thumbValue )
			{
				CheckDiskFinished();
			}
		}

		private void CheckDiskFinished()
		{
			// Unsubscribing first means a repeated final progress report from the same check can't
			// notify subscribers twice.
			_tidy.OnTidyProgress -= new TidyProgressHandler( TidyProgress );
			if ( OnCheckDiskFinished != null )
			{
				foreach ( EventHandler h in OnCheckDiskFinished.GetInvocationList() )
				{
					h( this, null );
				}
			}
		}

		#region IController2 Members

		private LoggingHelper _logger;
		public event EventHandler OnCheckDiskFinished;

		private Tidy _tidy;
		public bool IsRestartRequired
		{
			get
			{
				bool isRestartRequired = false;
				if ( _tidy != null )
				{
					isRestartRequired = _tidy.IsRestartRequired;
				}
				return isRestartRequired;
			}
		}

		public void BeginCheckDisk()
		{
			// QueueUserWorkItem returns false when it can't queue; the check then runs on the
			// caller's thread, so the finish event arrives there without marshalling.
			if ( !ThreadPool.QueueUserWorkItem( new WaitCallback( DoCheckDisk ), null ) )
			{
				DoCheckDisk( null );
			}
		}

		public void ContinueTheFlow()
		{
			// Navigates along the "continue" transition, which the form triggers from its Done
			// button.
			Navigate( "continue" );
		}

		#endregion
	}
}
