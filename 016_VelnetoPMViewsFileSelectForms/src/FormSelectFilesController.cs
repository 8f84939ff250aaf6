using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.Common.Session;
using Velneto.RetailPlatform.Analytics;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.IPRConnector;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.DeviceManager;
using Velneto.RetailPlatform.Device.IPR;
using Velneto.RetailPlatform.WifiCaptureDevice;

namespace Velneto.PM.Views.FileSelect.Forms
{
	/// <summary>
	/// Form controller that uses a media device to select file(s).
	/// </summary>
	public class FormSelectFilesController : KioskFormController, IViewLifecycle, ISelectFilesController, INotifyPropertyChanged
	{
		#region Constructor

		/// <summary>
		/// Creates a form controller that uses a media device to select file(s).
		/// </summary>
		/// <param name="nav"><see cref="KioskFormController.KioskFormController(Navigator)"/></param>
		public FormSelectFilesController( Navigator nav ) : base( nav ) {}

		#endregion

		#region Public Types / Constants / etc.



		/// <summary>
		/// State key to specify the list of file extensions to use when searching for files. The value to use
		/// is a semicolon-separated string of extensions: Semicolons should separate values, no period or any 
		/// other character should precede the extensions.
		/// </summary>
		public const string StateKey_FormSelectFilesController_FileExtensions = "LookForImages.FileFilters";

		/// <summary>
		/// Use this StateKey in the State to specify the files selected.  Value type is List::IFile.
		/// </summary>
		public const string StateKey_FormSelectFilesController_SelectedFiles = "StateKey_FormSelectFilesController_SelectedFiles";
		private const string _ANALYTICS_VIEW_ID = "FormSelectFiles";

		private const string _ANALYTICS_EVENT_CATEGORY_FILES = "Files";
		private const string _ANALYTICS_EVENT_ACTION_GET_INPUT_DEVICE = "Input Device";

		public const string FileSelectTemporaryFilesDirectory = "{imaging-scratch}\\file_select\\";

		public const string StateKey_FileSelectTemporaryFilesDirectory = "StateKey_FileSelectTemporaryFilesDirectory";

		public const string StateKey_FileSelectMaxNumberOfFilesSelectionLimit = "StateKey_FileSelectMaxNumberOfFilesSelectionLimit";

		#region Dialog IDs

		internal const int DialogIDNoDialog = 0; // No dialog -- the form is not modal.
		internal const int DialogIDDownloadProgress = -1;

		#endregion

		#endregion

		#region Private Fields

		/// <summary>
		/// This object handles logging.
		/// </summary>
		private ILoggingHelper _log = null;

		private string _deviceId = null;
		private IDevice _device = null;
		private bool _isInitializing = false;
		private bool _isNavigated = false;
		private List<string> _fileExtensions = null;
		private FileSearchData _searchData = null;
		private string _temporaryFilesDirectory = null;
		private IFileProvider _fileProvider = null;
		private FileSearcher _searcher = null;
		private int? _maxNumberOfFiles = null;
		private int _currentDialogId = DialogIDNoDialog;
		private DialogProperties _currentDialog = null;

		#endregion

		#region Protected Properties
		/// <summary>
		/// Gets the Analytics interface. This comes from the Session.
		/// </summary>
		protected virtual IAnalytics Analytics
		{
			get
			{
				if (!State.Contains( "Analytics_Object" ))
				{
					return null;
				}
				return State[ "Analytics_Object" ] as IAnalytics;
			}
		}

		/// <summary>
		/// This ILoggingHelper instance handles logging for this class.
		/// </summary>
		protected virtual ILoggingHelper Log
		{
			get
			{
				if (_log == null)
				{
					_log = new LoggingHelper( "FormSelectFilesController" );
				}
				return _log;
			}
		}

		/// <summary>
		/// Gets the main web application name. This value is used to identify an Analytics session.
		/// </summary>
		protected virtual string AnalyticsAppID
		{
			get
			{
				// Analytics sessions are keyed by this ID, so a missing or blank app name is
				// reported as "unknown" rather than null.
				string retVal = "unknown";
				if (State.Contains( "WebApp.Application" ))
				{
					retVal = State[ "WebApp.Application" ] as string;
					retVal = !string.IsNullOrWhiteSpace( retVal ) ? retVal : "unknown";
				}
				return retVal;
			}
		}

		protected virtual string DeviceID
		{
			get
			{
				// The device ID is cached only once it is non-blank. "current-capture-device"
				// wins, and "last-selected-capture-device" is the fallback.
				if (string.IsNullOrWhiteSpace( _deviceId ))
				{
					ISession sessionInstance = SessionManager.Instance.GetTaskSession( State.TaskId );
					Hashtable sessStateTable = (Hashtable)sessionInstance.GetBusinessObject( "session-state" );
					if (sessStateTable.ContainsKey( "current-capture-device" ))
					{
						_deviceId = (string)sessStateTable[ "current-capture-device" ];
					}
					if (string.IsNullOrWhiteSpace( _deviceId ) && sessStateTable.ContainsKey( "last-selected-capture-device" ))
					{
						_deviceId = (string)sessStateTable[ "last-selected-capture-device" ];
					}
				}
				return _deviceId;
			}
		}

		protected virtual IDevice Device
		{
			get
			{
				if (_device == null)
				{
					// The device is looked up once and cached until ViewRemoved. A null result is
					// not cached, so the lookup and its "failed" analytics event repeat on every
					// access.
					_device = DeviceManager.Instance.GetDevice( DeviceID );
					if (_device != null)
					{
						TrackEvent( _ANALYTICS_EVENT_CATEGORY_FILES, _ANALYTICS_EVENT_ACTION_GET_INPUT_DEVICE,
						            "Selected " + ( _device != null ? DeviceID : "NULL" ) );
						// DeviceName depends on Device, so bound views refresh once the device is
						// resolved.
						RaisePropertyChanged( "DeviceName" );
					}
					else
					{
						TrackEvent( _ANALYTICS_EVENT_CATEGORY_FILES, _ANALYTICS_EVENT_ACTION_GET_INPUT_DEVICE,
						            "Get device failed no ID" );
					}
				}
				return _device;
			}
		}

		protected string NavigateTo { get; set; }

		protected virtual void DoNavigate( string navChoice )
		{
			Log.LogDebug( "DoNavigate - navChoice: '{0}'", navChoice );

			// Navigation is refused between ViewInitializing and ViewActivated; callers get an
			// exception rather than a silent no-op.
			if (_isInitializing)
			{
				throw new InvalidOperationException( "Can't navigate when the view is initializing." );
			}

			// Only one navigation per activation is carried out. The progress-dialog Cancel button
			// and the download-finished handler can both call DoNavigate, and this guard makes the
			// second call do nothing. ViewActivated clears the flag.
			if (_isNavigated)
			{
				return;
			}

			bool okToNavigate = true;
			NavigateEventArgs e = new NavigateEventArgs() { NavigateTo = navChoice };
			if (BeforeNavigate != null)
			{
				Log.LogDebug( "DoNavigate - doing BeforeNavigate." );
				// Each handler is invoked separately so that one that throws is logged and the
				// rest still run. The first handler that sets IsNavigateCanceled stops the loop,
				// and the cancel stands.
				foreach (Delegate d in BeforeNavigate.GetInvocationList())
				{
					EventHandler<NavigateEventArgs> handler = (EventHandler<NavigateEventArgs>)d;
					try
					{
						handler(this,e);

						// The first handler to do this 'wins.'
						if (e.IsNavigateCanceled)
						{
							break;
						}
					}
					catch (Exception anyEx)
					{
						Log.LogErr( "DoNavigate - a BeforeNavigate handler threw an exception. " + anyEx.ToString() );
					}
				}
				okToNavigate = !e.IsNavigateCanceled;
				Log.LogDebug( "DoNavigate - ok to navigate: {0}", okToNavigate );
			}

			if (!okToNavigate )
			{
				Log.LogInfo( "DoNavigate - navigation to {0} was canceled.", navChoice );
				return;
			}
			// Save selected files for potential use later.
			if (e.SelectedFiles != null && 0 < e.SelectedFiles.Count)
			{
				List<object> selectedFiles = null;
				if( State.Contains( StateKey_FormSelectFilesController_SelectedFiles ) && State[ StateKey_FormSelectFilesController_SelectedFiles ]!=null )
				{
					selectedFiles = State[ StateKey_FormSelectFilesController_SelectedFiles ] as List<Object>;
				}
				selectedFiles = selectedFiles != null ? selectedFiles : new List<object>();
				foreach (IFile f in e.SelectedFiles)
				{
					selectedFiles.Add( f );
				}
				State[ StateKey_FormSelectFilesController_SelectedFiles ] = selectedFiles;
				
				
			}

			Log.LogDebug( "DoNavigate - navigating." );

			// We only want to do this once
			_isNavigated = true;

			this.Navigate( navChoice );
		}

		/// <summary>
		/// Tracks an analytics event, when debug logging is enabled, verbose event/view/app logging is done so that 
		/// exceptions while tracking relate to an event can be reconstructed.
		/// </summary>
		/// <param name="category">The category of the event</param>
		/// <param name="actor">Who/what took the action?</param>
		/// <param name="action">What was the action that's worth tracking?</param>
		/// <param name="result">Was there a result value related to the action worth tracking? May be null.</param>
		protected void TrackEvent( string category, string actor, string action, int? result = null )
		{
			try
			{
				// Analytics event tracking will need a view name and an app name.
				if (null == Analytics)
				{
					Log.LogWarn( "TrackEvent - there is no IAnalytics object in State. No event tracking will be done." );
					return;
				}

				if (result.HasValue)
				{
					Analytics.TrackEvent<int>( AnalyticsAppID, _ANALYTICS_VIEW_ID, category, actor, action, result.Value );
				}
				else
				{
					Analytics.TrackEvent( AnalyticsAppID, _ANALYTICS_VIEW_ID, category, actor, action );
				}
			}
			catch (Exception e)
			{
				StringBuilder sb = new StringBuilder( "TrackEvent - exception tracking." );
				sb.AppendLine();
				// If debug logging is enabled, this verbosity becomes useful:
				sb.AppendLine( string.Format( "appId: '{0}'", AnalyticsAppID ) );
				sb.AppendLine( string.Format( "viewId: '{0}'", _ANALYTICS_VIEW_ID ) );
				sb.AppendLine( string.Format( "eventCategory: '{0}'", category != null ? category : "NULL" ) );
				sb.AppendLine( string.Format( "eventName: '{0}'", actor != null ? actor : "NULL" ) );
				sb.AppendLine( string.Format( "eventLabel: '{0}'", action != null ? action : "NULL" ) );
				sb.AppendLine( e.ToString() );
				Log.LogWarn( sb.ToString() );
			}
		}

		#endregion

		#region IViewLifecycle Implementation

		/// <summary>
		/// Implements <see cref="IViewLifecycle.ViewInitializing"/>
		/// </summary>
		public ViewChange ViewInitializing()
		{
			// DoNavigate throws while this flag is set; ViewActivated clears it.
			_isInitializing = true;
			return ViewChange.None;
		}

		/// <summary>
		/// Implements <see cref="IViewLifecycle.ViewActivated"/>
		/// </summary>
		public void ViewActivated()
		{
			_isInitializing = false;
			_isNavigated = false;

			// Analytics tracking
			try
			{
				// The tracking of views requires session ID and view ID and that is all.
				if (null != Analytics)
				{
					Analytics.TrackView( AnalyticsAppID, _ANALYTICS_VIEW_ID );
				}
				else
				{
					Log.LogWarn( "ViewActivated - there is no IAnalytics object in State. No view tracking will be done." );
				}
			}
			catch (Exception e)
			{
				Log.LogWarn( "ViewActivated - exception tracking view." + Environment.NewLine + e.ToString() );
			}

			// The session records that removable media was used; later views can read it from
			// "session-state".
			if (Device is IRemovableMedia)
			{
				ISession sessionInstance = SessionManager.Instance.GetTaskSession( State.TaskId );
				Hashtable sessStateTable = (Hashtable)sessionInstance.GetBusinessObject( "session-state" );
				sessStateTable[ "removable-media-used" ] = "true";
			}

			FileSearcher searcher = null;

			// Without a device to search there is no searcher, and the picker stays empty.
			if (SearchData == null)
			{
				return;
			}

			if (SearchData.Type == FileSearchData.FileSearchDataType.FileSystem)
			{
				searcher = new SystemFileSearcher();
				searcher.Data = new SystemFileSearcher.SearcherData( SearchData.Data as DriveInfo, FileExtensions );
			}
			else if (SearchData.Type == FileSearchData.FileSearchDataType.IPR)
			{
				searcher = new IprFileSearcher();
				searcher.Data = new IprFileSearcher.SearcherData( SearchData.Data as IIprConnectorPhoto, FileExtensions );
			}
			// TemporaryFilesDirectory is resolved here, which also creates the folder before any
			// searcher writes to it.
			searcher.TempDirectory = TemporaryFilesDirectory;
			this.Searcher = searcher;
		}

		/// <summary>
		/// Implements <see cref="IViewLifecycle.ViewReactived"/>
		/// </summary>
		public void ViewReactived()
		{
			try
			{
				// The tracking of views requires session ID and view ID and that is all.
				if (null != Analytics)
				{
					Analytics.TrackView( AnalyticsAppID, _ANALYTICS_VIEW_ID );
				}
				else
				{
					Log.LogWarn( "ViewReactived - there is no IAnalytics object in State. No view tracking will be done." );
				}
			}
			catch (Exception e)
			{
				Log.LogWarn( "ViewReactived - exception tracking view." + Environment.NewLine + e.ToString() );
			}
		}

		/// <summary>
		/// Implements <see cref="IViewLifecycle.ViewSuspended"/>
		/// </summary>
		public void ViewSuspended() { }

		/// <summary>
		/// Implements <see cref="IViewLifecycle.ViewRemoved"/>
		/// </summary>
		public void ViewRemoved()
		{
			if (_fileProvider != null)
			{
				( _fileProvider as INotifyPropertyChanged ).PropertyChanged -= NavigateNextWaitForHighResolutionCopy;
				_fileProvider = null;
			}

			if (_device!=null && _device is IWifiDevice )
			{
				try
				{
					Log.LogInfo( "ViewBeingRemoved - stopping the WiFi watchdog." );
					// The WiFi watchdog is only stopped for WiFi devices, and a failure to stop it
					// must not abort the rest of the teardown.
					WifiWatchdog.StopWatching();
				}
				catch (Exception e)
				{
					Log.LogWarn( "ViewBeingRemoved - exception stopping the WiFi watchdog." + Environment.NewLine + e.ToString() );
				}
			}
			// Device, extensions, searcher and search data are reset so the next activation
			// resolves them afresh. The temporary directory and the selection limit stay cached.
			_deviceId = null;
			_device = null;
			_fileExtensions = null;
			_isInitializing = false;
			this.Searcher = null;
			_searchData = null;
		}


		#endregion

		#region Public Methods

		/// <summary>
		/// Releases the view's resources when the form is disposed.
		/// </summary>
		public void FormDisposing()
		{
			// Disposal runs the same teardown as view removal; running it twice is harmless
			// because every step checks for null.
			ViewRemoved();
		}

		/// <summary>
		/// Override of <see cref="KioskFormController.HandleAction"/>
		/// </summary>
		public override void HandleAction()
		{
			NavigateNext();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// User friendly name of device as found in the config containing the DeviceID.
		/// </summary>
		public string DeviceName
		{
			get
			{
				return MediaSupport.Instance.GetTextString( Device.DeviceName );
			}
		}

		/// <summary>
		/// The file types to search for.
		/// </summary>
		protected List<string> FileExtensions
		{
			get
			{
				if (_fileExtensions == null && State.Contains( StateKey_FormSelectFilesController_FileExtensions ))
				{
					string s = State[ StateKey_FormSelectFilesController_FileExtensions ] as string;
					if (!string.IsNullOrWhiteSpace( s ))
					{
						_fileExtensions =
							s.Split( new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries ).Select( e => e.TrimStart( new char[] { '.' } ) )
							.ToList();
					}
					// The change is raised whenever the State key is present, even if the value is
					// blank and nothing gets cached.
					RaisePropertyChanged( "FileExtensions" );
				}
				// A blank or missing setting is not cached, so State is re-read on each call, and
				// a new empty list is returned each time.
				if (_fileExtensions == null)
				{
					return new List<string>();
				}
				return _fileExtensions;
			}
		}

		protected FileSearchData SearchData
		{
			get
			{
				if (_searchData == null)
				{
					try
					{
						if (Device is IIPRCaptureDevice)
						{
							Log.LogInfo( "get_SearchData - Device is an IIPRCaptureDevice." );
							// The search source for an IPR device is read by reflection from the
							// device's non-public instance field "_connector". If that field is
							// absent, fi is null and GetValue throws; the catch below then leaves
							// SearchData null.
							FieldInfo fi = Device.GetType().GetField( "_connector", BindingFlags.Instance | BindingFlags.NonPublic );
							_searchData = new FileSearchData { Type = FileSearchData.FileSearchDataType.IPR, Data = fi.GetValue( Device ) };
						}
						else
						{
							IFileCaptureDevice3 fcDevice3 = Device as IFileCaptureDevice3;
							if (fcDevice3 != null)
							{
								string drivePath = fcDevice3.CurrentDrive;
								if (!string.IsNullOrWhiteSpace( drivePath ))
								{
									_searchData = new FileSearchData
									{
										Type = FileSearchData.FileSearchDataType.FileSystem,
										Data = new DriveInfo( drivePath )
									};
									Log.LogInfo( "get_SearchData - the IFileCaptureDevice3's current drive is '" + drivePath + "'." );
								}
								else
								{
									Log.LogWarn( "get_SearchData - the current drive '" + ( drivePath == null ? "NULL" : drivePath ) + "' is invalid. Returning null." );
								}
							}
							else
							{
								Log.LogWarn( "get_SearchData - the Device as IFileCaptureDevice3 is null. Returning null."  );
							}
						}
						if (_searchData != null)
						{
							RaisePropertyChanged( "SearchData" );
						}
					}
					catch (Exception e)
					{
						_searchData = null;
						Log.LogErr( "get_SearchData - something bad happened, FileProviderData is returning null." + Environment.NewLine + e.ToString() );
					}
				}
				return _searchData;
			}
		}

		/// <summary>
		/// The directory to store any temporary files created
		/// </summary>
		protected virtual string TemporaryFilesDirectory
		{
			get
			{
				if (_temporaryFilesDirectory == null)
				{
					if (State.Contains( StateKey_FileSelectTemporaryFilesDirectory ))
					{
						_temporaryFilesDirectory = State[ StateKey_FileSelectTemporaryFilesDirectory ] as string;
					}
					if (String.IsNullOrWhiteSpace( _temporaryFilesDirectory ))
					{
						// The qualified default is written back to State, so later readers of the
						// key get the same folder.
						_temporaryFilesDirectory = PathAccessor.Qualify( FileSelectTemporaryFilesDirectory );

						State[ StateKey_FileSelectTemporaryFilesDirectory ] = _temporaryFilesDirectory;
					}

					// A failure to create the directory is only logged; the path is still returned
					// and later file writes may fail.
					if (!Directory.Exists( _temporaryFilesDirectory ))
					{
						try
						{
							Directory.CreateDirectory( _temporaryFilesDirectory );
						}
						catch (Exception x)
						{
							Log.LogErr( "get_TemporaryFilesDirectory - exception creating directory '{0}'. " + x.ToString(), _temporaryFilesDirectory );
						}
					}
				}
				return _temporaryFilesDirectory;
			}
		}

		#endregion

		#region Private / Protected Methods

		protected int GetNextDialogID()
		{
			_currentDialogId++;
			return _currentDialogId;
		}

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void RaisePropertyChanged( string propertyName )
		{
			if (PropertyChanged == null)
			{
				return;
			}
			// Each handler is called on its own so that one throwing listener cannot stop the
			// others or the caller.
			foreach (Delegate d in PropertyChanged.GetInvocationList())
			{
				PropertyChangedEventHandler handler = (PropertyChangedEventHandler)d;
				try
				{
					handler( this, new PropertyChangedEventArgs( propertyName ) );
				}
				catch (Exception e)
				{
					Log.LogErr( "RaisePropertyChanged - event handler threw an exception. " + e.ToString() );
				}
			}
		}

		#endregion

		#endregion

		#region IFormSelectFilesModel Specific 

		public event EventHandler<NavigateEventArgs> BeforeNavigate;

		public IFileProvider FileProvider
		{
			get
			{
				return _fileProvider;
			}
			set
			{
				// The old provider's wait handler is detached before replacement, so only the
				// current provider can trigger navigation.
				if (_fileProvider != null)
				{
					( _fileProvider as INotifyPropertyChanged ).PropertyChanged -= NavigateNextWaitForHighResolutionCopy;
				}
				this._fileProvider = value;
			}
		}

		public FileSearcher Searcher
		{
			get
			{
				return _searcher;
			}
			protected set
			{
				// Assigning the same searcher again raises no change notification.
				if (this._searcher == value)
				{
					return;
				}
				this._searcher = value;
				this.RaisePropertyChanged( "Searcher" );
			}
		}

		public int? MaxSelectedFiles
		{
			get
			{
				// Only a boxed int in State is accepted. Any other type leaves the limit null,
				// meaning no limit, and State is re-checked on each call.
				if (_maxNumberOfFiles == null && State.Contains( StateKey_FileSelectMaxNumberOfFilesSelectionLimit ))
				{
					object o = State[ StateKey_FileSelectMaxNumberOfFilesSelectionLimit ];
					if (o != null && o is int)
					{
						_maxNumberOfFiles = (int)o;
					}
				}
				return _maxNumberOfFiles;
			}
		}

		/// <summary>
		/// Note that a dialog's ID indicates which event handler is responsible for that dialog.
		/// </summary>
		public DialogProperties CurrentDialog
		{
			get
			{
				return _currentDialog;
			}
			protected set
			{
				// A dialog with the same ID as the current one is treated as unchanged and raises
				// no notification. Each new message dialog therefore needs a fresh ID from
				// GetNextDialogID.
				if (this._currentDialog == value || this._currentDialog != null && value != null && 
				    this._currentDialog.DialogID == value.DialogID)
				{
					return;
				}
				this._currentDialog = value;
				RaisePropertyChanged( "CurrentDialog" );
			}
		}

		public void MaxSelectedFilesExceeded()
		{
			DialogProperties d = new DialogProperties();
			// IDs run 1, 2, 3... and stay distinct from DialogIDNoDialog (0) and
			// DialogIDDownloadProgress (-1).
			d.DialogID = GetNextDialogID();
			d.TypeOfDialog = DialogProperties.DialogTypes.Message;
			// A null limit converts to an empty string in the message.
			d.MessageText = MediaSupport.Instance.GetTextStringSubst( "FileSelection.MaxNumberOfFilesExceeded", 
			                                                          Convert.ToString( MaxSelectedFiles ) );
			d.CsvButtonGraphicKeys = "Dialog.Button.OK";
			d.CsvButtonTextKeys = "Common.OK";
			d.ButtonPressed = ( DialogProperties dp, int i ) =>
			{
				if (i < 0)
				{
					return;
				}
				// The dialog is only cleared if it is still current, so an older dialog's button
				// cannot close a newer one.
				if (CurrentDialog != null && CurrentDialog.DialogID == dp.DialogID)
				{
					CurrentDialog = null;
				}
			};
			CurrentDialog = d;
		}

		public void NavigateNext()
		{
			const string DONEFWD = "UploadFiles";

			NavigateTo = DONEFWD;
			// New file gathering is stopped before the download state is checked, so the wait
			// below covers only copies already in progress.
			FileProvider.StopGettingFiles();

			Log.LogInfo( "NavigateNext - FileProvider.IsDownloadingHighResolutionFiles: {0}, FileProvider.HighResolutionCopyProgress: {1}", FileProvider.IsDownloadingHighResolutionFiles, FileProvider.HighResolutionCopyProgress );

			// If the user chooses NEXT while high resolution copies are being downloaded, we show a dialog
			// and wait for the hi-res copies to finish before proceeding.
			if (FileProvider.IsDownloadingHighResolutionFiles)
			{
				( FileProvider as INotifyPropertyChanged ).PropertyChanged += NavigateNextWaitForHighResolutionCopy;
				
				Log.LogInfo( "NavigateNext - setting progress dialog." );
				
				// The progress dialog always uses the fixed ID DialogIDDownloadProgress (-1),
				// which the progress handler matches on. GetNextDialogID only counts up from 0, so
				// it never hands out -1.
				CurrentDialog = new DialogProperties
				{
					DialogID = DialogIDDownloadProgress,
					TypeOfDialog = DialogProperties.DialogTypes.Progress,
					MessageTextKey = "FileSelection.PreparingToUploadFiles",
					CsvButtonGraphicKeys = "Dialog.Button.Cancel",
					CsvButtonTextKeys = "Common.Cancel",
					ButtonPressed = ( DialogProperties d, int i ) =>
					{
						// A negative button index is ignored, so only a real button press
						// dismisses the dialog.
						if (i < 0)
						{
							return;
						}

						// Dismiss dialog.
						if (CurrentDialog != null && CurrentDialog.DialogID == d.DialogID)
						{
							CurrentDialog = null;
						}
						// Cancel does not abort; it navigates immediately without waiting for the
						// copies. A later download-finished event is then absorbed by the
						// _isNavigated guard.
						DoNavigate( NavigateTo );
					}
				};
				Log.LogInfo( "NavigateNext - finished setting progress dialog." );
				return;

			}
			Log.LogInfo( "NavigateNext - not waiting for high resolution files." );
			DoNavigate( NavigateTo );
		}

		/// <summary>
		/// This handles the scenario when a navigate next is perfomed when high resolution copies
		/// are still being downloaded. The progress dialog is updated, and once the downloads
		/// have finished the dialog is cleared and navigation proceeds.
		/// </summary>
		protected virtual void NavigateNextWaitForHighResolutionCopy( object sender, PropertyChangedEventArgs e )
		{
			IFileProvider fp = sender as IFileProvider;
			if (fp == null)
			{
				return;
			}
			if (e.PropertyName == "HighResolutionCopyProgress")
			{
				if (CurrentDialog != null && CurrentDialog.DialogID == DialogIDDownloadProgress )
				{
					// Progress is set on the existing dialog object, not through the CurrentDialog
					// setter, which would ignore a dialog with the same ID anyway.
					CurrentDialog.Progress = fp.HighResolutionCopyProgress;
				}
			}
			else if (e.PropertyName == "IsDownloadingHighResolutionFiles" )
			{
				Log.LogInfo( "NavigateNextWaitForHighResolutionCopy - IsDownloadingHighResolutionFiles: '{0}'", fp.IsDownloadingHighResolutionFiles );
				if (!fp.IsDownloadingHighResolutionFiles)
				{
					Log.LogDebug( "NavigateNextWaitForHighResolutionCopy - clearing progress dialog." );
					// The dialog is only cleared if it is still the progress dialog, so a
					// different dialog shown meanwhile is left in place.
					if (CurrentDialog != null && CurrentDialog.DialogID == DialogIDDownloadProgress)
					{
						CurrentDialog = null;
					}
					Log.LogDebug( "NavigateNextWaitForHighResolutionCopy - invoking DoNavigate." );
					DoNavigate( NavigateTo );
				}
			}
		}

		#endregion
	}
}
