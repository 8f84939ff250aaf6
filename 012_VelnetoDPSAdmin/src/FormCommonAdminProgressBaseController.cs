/*
 * Runs the admin progress screen for moving data between the kiosk and a CD, or a settings folder
 * on the hard disk. The tasks are saving settings, copying diagnostics or the activity log to a
 * blank disc, loading settings or a personality from a disc, copying a limited set of setting
 * groups off a disc, and saving or restoring settings in the safe area. The form calls
 * InitializeForm to fix the mode string, then EnteringForm to choose the setting groups, then
 * DoWork, which starts a background thread for that mode. Background threads reach the UI only
 * through thisForm.Invoke, and the handlers they call show a dialog and then navigate to
 * "success", retry on a new thread, or continue. The disc helper mDataHelper is shared by every
 * thread, created lazily, and released in CleanUpWriterDevice.
 */
using System;
using System.Collections;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;
using System.Xml;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.RpCommonCode;
using Velneto.RetailPlatform.DataHelper;
using Velneto.RetailPlatform.Config;
using Velneto.DPS.AppObjects;
using Velneto.PM.AppObjects;
using SaveLoadSettings = Velneto.PM.SaveLoadSettings;
using Velneto.RetailPlatform.Logging;

namespace Velneto.DPS.Admin
{
	/// <summary>
	/// One instance serves one form. The mode string stored by InitializeForm selects the work in
	/// DoWork, the folder in GetSourceFolder, the message keys, and the retry path in
	/// HandleProblem.
	/// </summary>
	public class FormCommonAdminProgressBaseController : KioskFormController, FormCommonAdminProgress.IController
	{
		#region data members & constructor

		//DataHelper properties
		private const int DRIVE_CDROM = 5; // For cd drives

		//diags constants
		private const string diagsConfigSet = "SetupDiagnosticsPrivate";
		/// <summary>
		/// Key names read from the SetupDiagnosticsPrivate config set: the tool command, its
		/// arguments, and the folder the tool fills.
		/// </summary>
		private const string cmdKey = "CreateDiagnosticsCommand";
		private const string argsKey = "CommandLineArguments";
		/// <summary>
		/// The folder read under this key becomes m_strDiagnosticFolder, which is the source folder
		/// written to disc in diagnostics mode.
		/// </summary>
		private const string outputDirKey = "DiagnosticsResultFolder";

		/// <summary>
		/// Mode values are compared to myMode with ordinal string equality, so the form must pass
		/// exactly these strings, case included. For loadBralarenSettings it is the value, not the
		/// constant's name, that has to match.
		/// </summary>
		private const string saveSettings = "SAVESETTINGS";
		private const string loadSettings = "LOADSETTINGS";
        private const string saveSettingsToSafeArea = "SAVESETTINGSTOSAFEAREA";
        private const string loadSettingsFromSafeArea = "LOADSETTINGSFROMSAFEAREA";
		private const string copyDiagnostics = "COPYDIAGNOSTICS";
		private const string activityLog = "ACTIVITYLOG";
        private const string loadBralarenSettings = "LOADKPKSETTINGS";
        private const string noMode = "NOMODE";

        private const string loadPersonality = "LOADPERSONALITY";

        private LoggingHelper _logger = new LoggingHelper("FormCommonAdminProgress");

		/// <summary>
		/// Stays empty until InitializeForm runs. An empty or unknown mode sends DoWork to
		/// DefaultProc, and DoBackup then finds no source folder and reports a generic problem,
		/// unless attaching the writer fails first.
		/// </summary>
		private string myMode = "";
		/// <summary>
		/// Read from thisForm.Handle on the UI thread in each *Proc method before its thread
		/// starts, so the background thread never reads the control's handle itself. DoFinishWork
		/// passes it to the helper as ParentWindow.
		/// </summary>
		private IntPtr myHandle;
		/// <summary>
		/// Filled by EnteringForm and read later by SaveSettings, LoadSettings and
		/// allowedBralarenGroups, so EnteringForm must run before DoWork.
		/// </summary>
		private string[] arr_groups;
        /// <summary>
        /// Both folder strings hold a path token until the constructor replaces them with qualified
        /// paths.
        /// </summary>
        private string saveSettingsFolder = "{system-base-root}\\Temp\\SaveSettings";
        private string loadSettingsFolder = "{system-base-root}\\Temp\\LoadSettings";
		private const string diagsRoot = "diags-root";
        private const string settingGroups = "SettingGroups";
        /// <summary>
        /// Token qualified at each use in the safe-area methods, not in the constructor.
        /// </summary>
        private const string SAFE_SETTINGS_LOCATION = "{SettingsSafeLocation}";

		/// <summary>
		/// Holds only the most recently started worker. The handlers set it to null when a run
		/// ends, and nothing joins or aborts it.
		/// </summary>
		private System.Threading.Thread mBackgroundThread;
		/// <summary>
		/// A single helper is shared by the disc-writing, disc-reading and retry threads. It is
		/// null until the first DoBackup, DoRestore or LoadBralarenSettings, and it is set back to
		/// null by CleanUpWriterDevice.
		/// </summary>
		private IDataHelper4 mDataHelper;
		/// <summary>
		/// Acts as a guard: HandleProblem and HandleWriteSucceeded show a dialog only while this is
		/// null, so a report that arrives while another dialog is open shows nothing.
		/// </summary>
		private KioskMessageBox dlg;
        /// <summary>
        /// Tracks the last drawer command. OpenWriterDrawer stores its own success, and
        /// CloseWriterDrawer stores the opposite of its success.
        /// </summary>
        private bool opendrawer = false; 
		private object objForm;
        private ViewSettings viewSettings;

		private FormCommonAdminProgress thisForm
		{
			get {return (FormCommonAdminProgress) objForm;}
		}

		/// <summary>
		/// Field initializers run before this body, so if PathAccessor throws partway, the fields
		/// not yet assigned keep their earlier values. For example, an exception while resolving
		/// diags-root leaves both m_strLogFolder and m_strDiagnosticFolder as "".
		/// </summary>
		public FormCommonAdminProgressBaseController(Navigator navigator)
			: base(navigator)
		{
			try
			{
				saveSettingsFolder = PathAccessor.Qualify(saveSettingsFolder);
				loadSettingsFolder = PathAccessor.Qualify(loadSettingsFolder);
				m_strLogFolder = PathAccessor.GetPath(diagsRoot);
				m_strDiagnosticFolder = PathAccessor.Qualify(Velneto.RetailPlatform.Config.Cfg.GetString(diagsConfigSet, outputDirKey));				
			}
			catch (Exception e)
			{
				_logger.LogErr("Problem with PathAccessor: {0}", e.ToString());
			}
		}
		#endregion

        #region Methods implementing the FormCommonAdminProgress.IController interface

        #region EnteringForm

        /// <summary>
        /// Chooses arr_groups, the personality flag and the CD drive for the mode, and must run
        /// after InitializeForm because it reads viewSettings. The save modes take every group the
        /// manager offers. The load, personality and limited-group modes prefer the navigator's
        /// SettingGroups attribute and fall back to all groups, or to the allowed list for the
        /// limited-group mode. Diagnostics mode only looks up the CD drive. Activity-log mode and
        /// unknown modes change nothing.
        /// </summary>
        public virtual void EnteringForm()
        {
            if (myMode == FormCommonAdminProgressBaseController.saveSettings || myMode == FormCommonAdminProgressBaseController.saveSettingsToSafeArea)
            {
                arr_groups = SaveLoadSettings.SaveLoadSettingsMgr.Instance.GetAvailableSettingsGroupsToSave();
                return;
            }
            if (myMode == FormCommonAdminProgressBaseController.loadSettings || myMode == FormCommonAdminProgressBaseController.loadSettingsFromSafeArea)
            {
                // A default of "" means an attribute that is absent or empty picks the fallback
                // list below.
                string gp = viewSettings.Navigator.GetAttribute(settingGroups, "");

                // Plain settings loads clear the flag and personality loads set it. LoadSettings
                // passes it to the manager, since both modes share RestoreProc and DoRestore.
                m_isPersonalityCD = false;
                if (gp != String.Empty)
                {
                    // Split does not trim, so "A,B" gives ["A","B"] but "A, B" gives ["A"," B"].
                    // The second name keeps its leading space.
                    arr_groups = gp.Split(',');
                    return;
                }
                arr_groups = SaveLoadSettings.SaveLoadSettingsMgr.Instance.GetAvailableSettingsGroupsToSave();
                return;
            }
            if (myMode == FormCommonAdminProgressBaseController.copyDiagnostics)
            {
                m_cdDevice = GetCDROMDrive();
                return;
            }
            if (myMode == FormCommonAdminProgressBaseController.activityLog)
            {
                return;
            }
            if (myMode == FormCommonAdminProgressBaseController.loadBralarenSettings)
            {
                string gp = viewSettings.Navigator.GetAttribute(settingGroups, "");
                if (gp != String.Empty)
                {
                    arr_groups = gp.Split(',');
                    return;
                }
                else
                {
                    // With no attribute, the whole allowed list is requested, which
                    // allowedBralarenGroups then accepts.
                    arr_groups = SaveLoadSettingsHelper.AllowedBralarenSettings;
                    return;
                }
            }

            if (myMode == FormCommonAdminProgressBaseController.loadPersonality)
            {
                string gp = viewSettings.Navigator.GetAttribute(settingGroups, "");
                m_isPersonalityCD = true;
                if (gp != String.Empty)
                {
                    arr_groups = gp.Split(',');
                    return;
                }
                else
                {
                    arr_groups = SaveLoadSettings.SaveLoadSettingsMgr.Instance.GetAvailableSettingsGroupsToSave();
                    return;
                }
            }
        } // EnteringForm
        #endregion

        #region InitializeForm

        /// <summary>
        /// Only stores its arguments. It must be called before EnteringForm and DoWork, which read
        /// all three.
        /// </summary>
        public virtual void InitializeForm(FormCommonAdminProgress thisForm, string thisMode, ViewSettings vs)
        {
            objForm = thisForm;
            myMode = thisMode;
            viewSettings = vs;
        } // InitializeForm
        #endregion

        #region DoWork

		/// <summary>
		/// Each *Proc method runs on the calling thread and returns as soon as its worker starts.
		/// The catch therefore sees only failures before the thread starts, such as BackupProc
		/// failing to empty the folder or to save settings. loadPersonality shares RestoreProc with
		/// loadSettings and differs only through m_isPersonalityCD.
		/// </summary>
		public virtual void DoWork()
		{
			try
			{
				if (myMode == saveSettings)
				{
					BackupProc();
				}
                else if (myMode == saveSettingsToSafeArea)
                {
                    BackupToSafeAreaProc();
                }
				else if (myMode == loadSettings || myMode == loadPersonality)
				{
					RestoreProc();
				}
                else if (myMode == loadSettingsFromSafeArea)
                {
                    RestoreFromSafeAreaProc();
                }
				else if (myMode == copyDiagnostics)
				{
					DiagnosticProc();
				}
				else if (myMode == activityLog)
				{
					CopyActivityLogProc();
				}
				else if (myMode == loadBralarenSettings)
				{
					LoadBralarenProc();
				}
				else
				{
					DefaultProc();
				}
			}
			catch (Exception e)
			{
				_logger.LogErr("An error occurred while writing to CD: {0}.", e.ToString());
                // Stops the animation, releases the writer and leaves the screen, without showing
                // a dialog for the failure.
                thisForm.StopFlashViewer();
                Cleanup();
				this.Continue();
			}
        } // DoWork
        #endregion

        #region Cleanup
        public virtual void Cleanup()
        {
           this.CleanUpWriterDevice();
        }
        #endregion

        #region Continue
        /// <summary>
        /// Leaves the screen through the base class's action handling. The cancel path, the retry
        /// path for unlisted modes and the DoWork failure path all end here.
        /// </summary>
        public virtual void Continue()
        {
            base.HandleAction();
        } // Continue
        #endregion

        #region DoFinishWork

		/// <summary>
		/// Runs on the background thread once the source folder is set. The disc checks go from
		/// least to most specific. Each failure opens the drawer so the user can change the disc,
		/// and the problem is then reported on the UI thread. Retrying the diagnostics mode starts
		/// again here once the source folder is set, and otherwise in DoBackup.
		/// </summary>
		public virtual void DoFinishWork()
		{
            this.CloseWriterDrawer(true);
			if (!mDataHelper.IsDiscLoaded)
			{
                opendrawer = this.OpenWriterDrawer(); // opendrawer flag is set here.
				// Control.Invoke is synchronous, so this worker waits until the handler and its
				// modal dialog have finished. A retry chosen there starts a new worker while this
				// one is still blocked.
				thisForm.Invoke(new DelegateErrorHandler(HandleNoDisk));
				return;
			}

			if (!mDataHelper.IsDiscBlank)
			{
				opendrawer = this.OpenWriterDrawer(); // opendrawer flag is set here.
				thisForm.Invoke(new DelegateErrorHandler(HandleDiscNotBlank));
				return;
			}

			if (!mDataHelper.CanWriteToDisc)
			{
				opendrawer = this.OpenWriterDrawer(); // opendrawer flag is set here.
				thisForm.Invoke(new DelegateErrorHandler(HandleCannotWriteToDisc));
				return;
			}
            //Added in case CD writing fails - defect 19223.
			try
			{
                // ParentWindow receives the form handle captured on the UI thread by the *Proc
                // method.
                mDataHelper.ParentWindow = myHandle;
                // The handlers are subscribed before the write starts, so a quick completion is
                // not missed. They are removed again in HandleWriteSucceeded, in
                // HandleWriteProblem and when starting the write throws. A retry through DoBackup
                // subscribes them again.
                mDataHelper.OnWriteCompletedSuccessfully += new EventHandler(HandleWriteSucceeded);
                mDataHelper.OnWriteCompletedWithError += new EventHandler(HandleWriteFailure);
				// A false result is only logged. The handlers stay subscribed, and no dialog is
				// raised from here.
				if (mDataHelper.AsyncWriteDisc() == false)
				{
                    _logger.LogErr("DataCDHelper.AsyncWriteDisc returned false.");
				}
			}
			catch(Exception e)
			{
                _logger.LogErr("DataCDHelper.AsyncWriteDisc threw an exception\n\n{0}",e.ToString());
                // Removing a freshly created EventHandler works because delegates compare equal
                // when their target and method match.
                mDataHelper.OnWriteCompletedSuccessfully -= new EventHandler(HandleWriteSucceeded);
                mDataHelper.OnWriteCompletedWithError -= new EventHandler(HandleWriteFailure);
                thisForm.Invoke(new DelegateErrorHandler(HandleLaunchFailureForAsyncWrite));
			}
            return;
        } // DoFinishWork
        #endregion

        #region BackupProc
        /// <summary>
        /// Runs on the UI thread. It empties and recreates the save folder and writes the chosen
        /// groups into it before the worker starts, so DoBackup always burns a freshly saved set.
        /// If saving throws, the exception reaches the catch in DoWork.
        /// </summary>
        public virtual void BackupProc()
		{
			myHandle = thisForm.Handle;

            FileHelper.DeleteDirectory(saveSettingsFolder, _logger);
			Directory.CreateDirectory(saveSettingsFolder);
			SaveSettings(saveSettingsFolder);

			mBackgroundThread = new Thread(new ThreadStart(DoBackup));
			mBackgroundThread.Start();
		} // BackupProc
        #endregion

        #region BackupToSafeAreaProc
        /// <summary>
        /// Saves to the hard disk only and never touches the disc helper. TrySetApartmentState must
        /// come before Start; if it fails, the failure is only logged and the thread starts in its
        /// default apartment.
        /// </summary>
        public virtual void BackupToSafeAreaProc()
        {
            myHandle = thisForm.Handle;

            mBackgroundThread = new Thread(new ThreadStart(DoBackupToSafeArea));
            // This is needed for additional COM containment
            System.Threading.ApartmentState apState = mBackgroundThread.GetApartmentState();
            bool sta = mBackgroundThread.TrySetApartmentState(ApartmentState.STA);

            if (!sta)
            {
                _logger.LogWarn("BackupToSafeAreaProc - setting the apartment state for the DoBackupToSafeArea thread to STA failed");
            }
            mBackgroundThread.Start();
        } // BackupToSafeAreaProc
        #endregion

        #region RestoreProc
        /// <summary>
        /// Shared by the loadSettings and loadPersonality modes. DoRestore reads the disc and loads
        /// on the worker thread.
        /// </summary>
        public virtual void RestoreProc()
		{
			myHandle = thisForm.Handle;
			mBackgroundThread = new Thread(new ThreadStart(DoRestore));
			mBackgroundThread.Start();
        } // RestoreProc
        #endregion

        #region RestoreFromSafeAreaProc
        public virtual void RestoreFromSafeAreaProc()
        {
            myHandle = thisForm.Handle;
            mBackgroundThread = new Thread(new ThreadStart(DoRestoreFromSafeArea));
            // This is needed for additional COM containment
            System.Threading.ApartmentState apState = mBackgroundThread.GetApartmentState();
            bool sta = mBackgroundThread.TrySetApartmentState(ApartmentState.STA);

            if (!sta)
            {
                _logger.LogWarn("RestoreFromSafeAreaProc - setting the apartment state for the DoRestoreFromSafeArea thread to STA failed");
            }
            mBackgroundThread.Start();
        } // RestoreFromSafeAreaProc
        #endregion

        #region DiagnosticProc

        /// <summary>
        /// Diagnostics, activity log and unknown modes all run DoBackup. They differ only through
        /// myMode inside GetSourceFolder, DoPreWriteWork and the message keys.
        /// </summary>
        public virtual void DiagnosticProc()
		{
			myHandle = thisForm.Handle;
			mBackgroundThread = new Thread(new ThreadStart(DoBackup));
			mBackgroundThread.Start();
		} // DiagnosticProc
        #endregion

        #region CopyActivityLogProc

        public virtual void CopyActivityLogProc()
		{
			myHandle = thisForm.Handle;
			mBackgroundThread = new Thread(new ThreadStart(DoBackup));
			mBackgroundThread.Start();
		} // CopyActivityLogProc

		/// <summary>
		/// The worker copies files only. It does not attach the writer or load settings.
		/// </summary>
		public virtual void LoadBralarenProc()
		{
			myHandle = thisForm.Handle;
			mBackgroundThread = new Thread(new ThreadStart(this.LoadBralarenSettings));
			mBackgroundThread.Start();
        } // LoadBralarenProc

		#region Default Proc

		public virtual void DefaultProc()
		{
			myHandle = thisForm.Handle;
			mBackgroundThread = new Thread(new ThreadStart(DoBackup));
			mBackgroundThread.Start();
		} // Default Proc
        #endregion

        #endregion

        #region GetSourceFolder
        /// <summary>
        /// Only three modes have a folder. Every other mode gets "", which DoBackup treats as a
        /// failure. GenerateDiags also uses this to check that the tool produced its folder.
        /// </summary>
        public virtual string GetSourceFolder()
		{
			if (myMode == copyDiagnostics)
			{
				return m_strDiagnosticFolder;
			}
			else if (myMode == activityLog)
			{
				return m_strLogFolder;
			}
			else if (myMode == saveSettings)
			{
				return saveSettingsFolder;
			}
			else return "";
		} // GetSourceFolder
        #endregion

        #region GetPreWorkMessage
        /// <summary>
        /// Returns a text database key for lblMessage, set by HandlePreWriteMessage. An empty key
        /// is returned where a mode has no message.
        /// </summary>
        public virtual string GetPreWorkMessage()
		{
			if (myMode == activityLog)
			{
				return "FormCopyActivityLog.msgPreparingLog";
			}
			else if (myMode == saveSettings)
			{
				return "";
			}
			else if (myMode == loadSettings)
			{
				return "";
			}
			else if (myMode == copyDiagnostics)
			{
				return "FormDiagnostics.GeneratingDiags";
			}
			else return "";
		} // GetPreWorkMessage
        #endregion

        #region DoPreWriteWork
        /// <summary>
        /// Returns false when the diagnostics fail or the tool cannot be run. The failure is
        /// reported through HandleDiagsGenProblem on the UI thread, and DoBackup then stops.
        /// </summary>
        public virtual bool DoPreWriteWork()
		{
			try
			{
				if (myMode == copyDiagnostics)
				{
					if (GenerateDiags() == false)
					{
						_logger.LogErr("Problem preparing diagnostics files.");
						thisForm.Invoke(new DelegateErrorHandler(HandleDiagsGenProblem));
						return false;
					}
				}
			}
			catch(Exception e)
			{
				_logger.LogErr("An error occurred while preparing to write to CD. {0}",e.ToString());
				// In any mode other than diagnostics, an exception is logged and swallowed, and
				// the method falls through to return true, so DoBackup goes on to write.
				if (myMode == copyDiagnostics)
				{
					thisForm.Invoke(new DelegateErrorHandler(HandleDiagsGenProblem));
					return false;
				}
			}
			return true;
		} // DoPreWriteWork
        #endregion

        #region GetPreWorkErrorMessage
        /// <summary>
        /// Only activity-log mode has a pre-work error key. The other modes give "" to
        /// HandleProblem.
        /// </summary>
        public virtual string GetPreWorkErrorMessage()
		{
			if (myMode == saveSettings)
			{
				return "";
			}
			else if (myMode == loadSettings)
			{
				return "";
			}
			else if (myMode == copyDiagnostics)
			{
				return "";
			}
			else if (myMode == activityLog)
			{
				return "FormCopyActivityLog.msgPreWorkError";
			}
			else return "";
		} // GetPreWorkErrorMessage
        #endregion

        #endregion
        

		#region save and backup settings methods
		/// <summary>
		/// Errors are not returned to the caller. When the manager returns an error document, it
		/// replaces SaveSettingsError.xml in the fulfillment temp folder. XmlTextWriter with a null
		/// encoding writes UTF-8.
		/// </summary>
		private void SaveSettings(string dir)
		{
            XmlDocument errors = null;
          
            errors = SaveLoadSettings.SaveLoadSettingsMgr.Instance.SaveSettings(dir, arr_groups);
            if (errors != null)
            {
                _logger.LogErr("Problem saving settings to folder {0}", dir);
                string path = PathAccessor.Qualify("{fulfillment-temp}") + "\\SaveSettingsError.xml";

                if (File.Exists(path) == true)
                    File.Delete(path);
                
                XmlTextWriter tw = new XmlTextWriter(path, null);
                errors.WriteTo(tw);
                tw.Close();
            }   
		}

		/// <summary>
		/// Navigates with the "success" action. Each successful run ends here, after any disc
		/// cleanup.
		/// </summary>
		private void Success()
		{
			this.Navigate("success");
		}

		/// <summary>
		/// Runs on a worker thread and prepares the writer. The order is: message, lazy helper,
		/// attach, pre-write work, write message, source folder, then DoFinishWork on the same
		/// thread. Clearing m_isSourceFolderSet first makes a diagnostics retry start from here
		/// unless this run gets as far as setting the folder.
		/// </summary>
		private void DoBackup()
		{
			AttchDevStatusCode statusCode = new AttchDevStatusCode();
			m_isSourceFolderSet = false;
			try
			{
				thisForm.Invoke(new DelegateMessageHandler(HandlePreWriteMessage));
                if (mDataHelper == null)
                {
                    _logger.LogInfo("Before DataCDHelper() constructor");
                    // The helper is created once and reused by later retries until
                    // CleanUpWriterDevice disposes it and sets it to null.
                    mDataHelper = new DataCDHelper();
                    _logger.LogInfo("After DataCDHelper() constructor");
                }
				if (mDataHelper.AttachWriterDevice(out statusCode) == false)
				{
					// Only the busy status shows a dialog. Any other failing status returns with
					// no dialog and no navigation.
					if (statusCode == AttchDevStatusCode.siErrUnableToInitializeInstallShield)
					{
						_logger.LogWarn("Cant attach to writer: BUSY");
						thisForm.Invoke(new DelegateErrorHandler(HandleDeviceBusy));
					}
					return;
				}

				// Runs after the attach, so in diagnostics mode the tool runs only once a writer
				// is attached. In that mode DoPreWriteWork has already reported the failure, which
				// is why the handler below is skipped.
				if (DoPreWriteWork() == false)
				{
					if (myMode != copyDiagnostics)
					{
						thisForm.Invoke(new DelegateErrorHandler(HandlePreWorkError));
					}
					return;
				}

				thisForm.Invoke(new DelegateMessageHandler(HandleWriteMessage));
				string sourceFolder = GetSourceFolder();
				if (sourceFolder == null || sourceFolder.Length == 0)
				{
					_logger.LogErr("Couldn't get the source directory for writing files to CD.");
					opendrawer = this.OpenWriterDrawer(); // opendrawer flag set here.
					thisForm.Invoke(new DelegateErrorHandler(HandleGenericProblem));
					return;
				}
				mDataHelper.SourceFolder = sourceFolder;
				// Set only after SourceFolder is assigned. HandleProblem relies on this flag to
				// send a diagnostics retry straight to DoFinishWork.
				m_isSourceFolderSet = true;
			}
			catch
			{
				// Any exception from the invokes, the attach or setting the folder ends up here,
				// including an attach that throws instead of returning false.
				_logger.LogErr("Problem setting source folder for CD writing.");
				opendrawer = this.OpenWriterDrawer(); // opendrawer flag set here.
				thisForm.Invoke(new DelegateErrorHandler(HandleGenericProblem));
				return;
			}

			// all set, lets perform the writing.

			DoFinishWork();
		} // DoBackup
        #endregion

        #region DoBackupToSafeArea
        /// <summary>
        /// Backup non-user settings groups to the safe location on the system hard disk
        /// </summary>
        private void DoBackupToSafeArea()
        {
            // Saves every available group, not arr_groups. On success it reuses
            // HandleWriteSucceeded, which in this mode skips the drawer and helper steps and shows
            // the safe-area success message.
            try
            {

                // backup all of the available groups
                string safeSettingsLocation = PathAccessor.Qualify(SAFE_SETTINGS_LOCATION);
                XmlDocument errors = SaveLoadSettings.SaveLoadSettingsMgr.Instance.SaveSettings(safeSettingsLocation, SaveLoadSettings.SaveLoadSettingsMgr.Instance.GetAvailableSettingsGroupsToSave());
                if (errors == null)
                {
                    // no error
                    thisForm.Invoke(new DelegateErrorHandler(HandleWriteSucceeded));
                }
                else
                {
                    _logger.LogErr("FormCommonAdminProgressBaseController:  Error occurred while writing the settings to the safe area of the system hard disk.  Some settings may not have been written.  Look at the error.txt file in the safe location for additional hints");

                    // error occurred while attempting to save to the system hard disk save area
                    // write the error doc and notify the user
                    string filePath = Path.Combine(safeSettingsLocation, "errors.txt");
                    WriteToFile(filePath, errors);
                    thisForm.Invoke(new DelegateErrorHandler(HandleAccessSafeAreaProblem));
                }
            }
            catch (Exception e)
            {
                _logger.LogErr("DoBackupToSafeArea - exception during processing, message = " + e);
                thisForm.Invoke(new DelegateErrorHandler(HandleAccessSafeAreaProblem));
            }
        } // DoBackupToSafeArea
        #endregion

        #region DoRestoreFromSafeArea
        /// <summary>
        /// Restore non-user settings groups from the safe location on the system hard disk
        /// </summary>
        private void DoRestoreFromSafeArea()
        {
            try
            {
                // copy driver data from SettingsSafe area to temp
                string safeSettingsLocation = PathAccessor.Qualify(SAFE_SETTINGS_LOCATION);

                // The groups are read from what the safe location holds. The temp location is
                // emptied before copying so files from an earlier run do not mix in, and the load
                // then reads from the temp copy with the personality flag false.
                String[] groups = SaveLoadSettings.SaveLoadSettingsMgr.Instance.GetAvailableSettingsGroupsToLoad(safeSettingsLocation, true);
                
                // erase the temp location
                SaveLoadSettings.SaveLoadSettingsMgr.Instance.EmptyOutTempLocation();

                foreach (String groupName in groups)
                {
                    SaveLoadSettings.SaveLoadSettingsMgr.Instance.CopyToTempLocation(safeSettingsLocation, groupName);
                }

                XmlDocument errors = SaveLoadSettings.SaveLoadSettingsMgr.Instance.LoadSettings(SaveLoadSettings.SaveLoadSettingsMgr.Instance.TemporaryLocation, groups, false);
                if (errors == null)
                {
                    // no error
                    thisForm.Invoke(new DelegateErrorHandler(HandleRestoreSuccess));
                }
                else
                {
                    _logger.LogErr("FormCommonAdminProgressBaseController:  Error occurred while loading the settings from the safe area of the system hard disk.  Some settings may not be loaded.  Look at the error.txt file in the safe location for additional hints");

                    // error occurred while attempting to load from the system hard disk save area
                    // write the error doc and notify the user
                    string filePath = Path.Combine(safeSettingsLocation, "errors.txt");
                    WriteToFile(filePath, errors);
                    thisForm.Invoke(new DelegateErrorHandler(HandleAccessSafeAreaProblem));
                }

            }
            catch (Exception e)
            {
                _logger.LogErr("DoRestoreFromSafeArea - exception during processing, message = " + e);
                thisForm.Invoke(new DelegateErrorHandler(HandleAccessSafeAreaProblem));
            }
        } // DoRestoreFromSafeArea
        #endregion

        #region CleanUpWriterDevice
        /// <summary>
        /// Detaches, disposes and clears the helper in that order. If a step throws, the exception
        /// is logged, the later steps are skipped and mDataHelper keeps its reference. A null
        /// helper also ends up in this catch.
        /// </summary>
        private void CleanUpWriterDevice()
		{
			try
			{	
				mDataHelper.DetachWriterDevice();
				mDataHelper.Dispose();
				mDataHelper = null;
			}
			catch (Exception e1)
			{
                _logger.LogErr("CleanUpWriterDevice: Exception caught when calling (IDataHelper3)DataCDHelper.Dispose(): {0}", e1.ToString());
			}

        } // CleanUpWriterDevice
       
        #endregion

        #region CloseWriterDrawer
        /// <summary>
        /// Returns false without changing opendrawer when there is no attached helper. Otherwise
        /// opendrawer ends up as the opposite of the result, so a failed close records the drawer
        /// as open.
        /// </summary>
        private bool CloseWriterDrawer(bool validating){

            if (mDataHelper == null || mDataHelper.IsWriterDeviceAttached() == false ){
                _logger.LogErr("No instance of DataCDHelper against which to call CloseDrawer");
                return false;
            }
            
            bool status = false;
            try
            {
                // we have to close the drawer because some methods, like IsDiscLoaded, will not
                // give accurate results until the drawer is closed.

                // validating determines if the drawer is closed using the sensors, or merely
                // if a request to close the drawer has been sent.
                if (validating)
                {
                    status = mDataHelper.CloseDrawer();
                }
                else
                {
                    status = mDataHelper.CloseDrawerOnly();
                }

                if (status == false)
                {
                    _logger.LogErr("DataCDHelper.CloseDrawer returned false");
                }

            }
            catch (Exception e)
            {
                _logger.LogErr("Exception caught when calling DataCDHelper.CloseDrawer\n\n{0}", e.ToString());
            }

            opendrawer = !status;
            return status;
        } // CloseWriterDrawer

        #endregion

        #region OpenWriterDrawer

        /// <summary>
        /// Uses the same guard as CloseWriterDrawer. On success opendrawer becomes true, and on a
        /// failed or thrown open it becomes false, the same value the callers assign again from the
        /// return.
        /// </summary>
        private bool OpenWriterDrawer()
        {
            if (mDataHelper == null || mDataHelper.IsWriterDeviceAttached() == false)
            {
                _logger.LogErr("No instance of DataCDHelper against which to call OpenDrawer");
                return false;
            }

            bool status = false;
            try
            {
                if (mDataHelper.OpenDrawer() == false)
                {
                    _logger.LogErr("DataCDHelper.OpenDrawer returned false");
                }
                else
                {
                    status = true;
                }
            }
            catch (Exception e)
            {
                _logger.LogErr("Exception caught when calling DataCDHelper.OpenDrawer\n\n{0}", e.ToString());
            }

            opendrawer = status;

            return status;
        } // OpenWriterDrawer

        #endregion

        #region Load settings methods

        /// <summary>
        /// Verifies the disc, resets the load folder, copies the disc into it, loads the groups and
        /// reports the result. The catch around the first part only logs, so the copy and load
        /// steps still run after a folder failure. Each failure is reported once through its own
        /// handler, and the retry starts here again.
        /// </summary>
        private void DoRestore()
		{
			try
			{
				if (mDataHelper == null)
				{
					mDataHelper = new DataCDHelper();
				}

				if (VerifySettingsCD() == false)
				{
					thisForm.Invoke(new DelegateErrorHandler(HandleLoadDiscProblem));
					return;
				}

				FileHelper.DeleteDirectory(loadSettingsFolder, _logger);
				Directory.CreateDirectory(loadSettingsFolder);
			}
			catch
			{
				_logger.LogErr("Problem loading folder for Load Settings.");
			}

			// CopyFilesFromCD returns false when a copy fails.
			if (CopyFilesFromCD(loadSettingsFolder) == false)
			{
				thisForm.Invoke(new DelegateErrorHandler(HandleCopySettingsProblem));
				return;
			}

			if (LoadSettings(loadSettingsFolder) == false)
			{
				thisForm.Invoke(new DelegateErrorHandler(HandleLoadProblem));
				return;
			}

			thisForm.Invoke(new DelegateErrorHandler(HandleRestoreSuccess));
		} // DoRestore

		/// <summary>
		/// Only groups from AllowedBralarenSettings may be requested. The files are copied into the load
		/// folder and the screen then moves on. This method does not load any settings itself.
		/// </summary>
		private void LoadBralarenSettings()
		{
			// Validate the requested setting groups
			if (!allowedBralarenGroups(this.arr_groups))
			{
				thisForm.Invoke(new DelegateErrorHandler(this.HandleLoadBralarenProblem));
				return;
			}

			try
			{
				if (mDataHelper == null)
				{
					mDataHelper = new DataCDHelper();
				}

				if (this.VerifyBralarenSettingsCD() == false)
				{
					thisForm.Invoke(new DelegateErrorHandler(this.HandleLoadDiscProblem));
					return;
				}

				FileHelper.DeleteDirectory(loadSettingsFolder, _logger);
				Directory.CreateDirectory(loadSettingsFolder);
				if (CopyFilesFromCD(loadSettingsFolder) == false)
				{
					thisForm.Invoke(new DelegateErrorHandler(HandleCopySettingsProblem));
				}
				else
				{
					_logger.LogInfo("LoadBralarenSettings(): CleanupWriterDevice");
					// The writer is released only on success. After a failed copy the helper is
					// kept for the retry that HandleProblem offers.
					this.CleanUpWriterDevice();

					_logger.LogInfo("Successfully copied BRALAREN Settings to {0}. Calling Success()...", loadSettingsFolder);
					thisForm.Invoke(new DelegateErrorHandler(this.Success));

				}
			}
			catch
			{
				_logger.LogErr("Problem loading folder for Pricing Data.");
				thisForm.Invoke(new DelegateErrorHandler(HandleCopySettingsProblem));
			}
		}

		/// <summary>
		/// Fails when the request has more names than the allowed list, even if every name is
		/// allowed. For example, allowed [A,B] and request [A,A,B] fails on count. Otherwise each
		/// name must be in the list: ArrayList.Contains uses string equality, so the match is
		/// case-sensitive, and an empty request passes.
		/// </summary>
		private bool allowedBralarenGroups(string[] groups)
		{
            bool status = true;
            ArrayList allowedGroups = new ArrayList(SaveLoadSettingsHelper.AllowedBralarenSettings);

			if (groups.Length > allowedGroups.Count)
			{
				status = false;
				_logger.LogErr("There are more BRALAREN Setting Groups than the allowed BRALAREN Group list. group.length={0}, allowedGroups.length={1}", groups.Length, allowedGroups.Count);
			}
			else
			{
				for (int i = 0; i < groups.Length; i++)
				{
					if (allowedGroups.Contains(groups[i]) == false)
					{
						status = false;
						_logger.LogErr("The BRALAREN Setting Group: {0}, is not in the subset of allowed BRALAREN SettingGroups.", groups[i]);
						break;
					}
				}
			}		
        
            return status;
		
		}

		/// <summary>
		/// Accepts any CD whose root holds version.txt. Unlike VerifySettingsCD, it does no tag
		/// check and no empty-disc check.
		/// </summary>
		private bool VerifyBralarenSettingsCD()
		{
			bool isCD = false;
			m_cdDevice = GetCDROMDrive();

			if (File.Exists(m_cdDevice + Path.DirectorySeparatorChar + "version.txt"))
			{
				isCD = true;
			}
			return isCD;
		}

		/// <summary>
		/// Uses the groups and the personality flag chosen in EnteringForm.
		/// </summary>
		private bool LoadSettings(string dir)
		{		
			return LoadSettings(dir, arr_groups, m_isPersonalityCD);
		}

		/// <summary>
		/// Returns false when the manager returns an error document, after writing that document to
		/// LoadSettingsError.xml in the fulfillment temp folder and replacing any earlier copy.
		/// </summary>
		private bool LoadSettings(string dir, string[] groups, bool isPersonalityCD)
		{	
			XmlDocument errors = null;		
			
			errors = SaveLoadSettings.SaveLoadSettingsMgr.Instance.LoadSettings(dir,groups,isPersonalityCD);		
			

			if (errors != null)
			{
				_logger.LogErr("Problem loading settings.");
				string path = PathAccessor.Qualify("{fulfillment-temp}") + "\\LoadSettingsError.xml";

				if (File.Exists(path) == true)
                    File.Delete(path);
				
                XmlTextWriter tw = new XmlTextWriter(path, null);
                errors.WriteTo(tw);
                tw.Close();

				return false; // returns false if loading the settings fails
			}
			return true;
		}

		/// <summary>
		/// The result keeps the leading separator, for example "D:\\a\\b.txt" gives "\\b.txt" on
		/// Windows and "/a/b.txt" gives "/b.txt" elsewhere. A path without the platform's separator
		/// comes back unchanged.
		/// </summary>
		private string GetFileName(string path)
		{
			int index = path.LastIndexOf(Path.DirectorySeparatorChar);
			if (index >= 0)
			{
				return path.Substring(index);
			}
			else
			{
				return path;
			}
		}

		/// <summary>
		/// Recursive: files are copied first, then each subfolder is created and filled. File.Copy
		/// without overwrite throws if a target exists, which is why callers empty the destination
		/// first. Setting attributes to Normal clears attributes such as read-only that the copies
		/// bring from the disc.
		/// </summary>
		private void CopyFilesFolders(string srcRoot, string destRoot)
		{
			int i;
			string[] folders = Directory.GetDirectories(srcRoot);
			string[] files = Directory.GetFiles(srcRoot);

			if (srcRoot.EndsWith(Path.DirectorySeparatorChar.ToString()) == false)
			{
				srcRoot += Path.DirectorySeparatorChar;
			}
			if (destRoot.EndsWith(Path.DirectorySeparatorChar.ToString()) == false)
			{
				destRoot += Path.DirectorySeparatorChar;
			}

			for (i = 0; i < files.Length; i++)
			{
				string fn = destRoot + GetFileName(files[i]);
				File.Copy(files[i], fn);
				File.SetAttributes(fn, FileAttributes.Normal);
			}
			for (i = 0; i < folders.Length; i++)
			{
				string name = GetFileName(folders[i]);
				Directory.CreateDirectory(destRoot + name);
				CopyFilesFolders(folders[i], destRoot + name);
			}
		}

		/// <summary>
		/// Reads from m_cdDevice, which one of the verify methods must have set just before. Any
		/// exception gives false, and files already copied are left in place.
		/// </summary>
		private bool CopyFilesFromCD(string dest)
		{
			try
			{
				CopyFilesFolders(m_cdDevice, dest);
			}
			catch (Exception e)
			{
				_logger.LogErr("Problem copying files from CD: {0}", e.ToString());
				return false;
			}

			return true;
		}

		// SettingsCD_VersionFileName can vary from DPS to DPS, so read it from config.
		// We need to verify that the cd has the correct version.txt file to prevent
		// the user from loading a incorrect settings cd for the current kiosk. 
		// Some machines have different printers, scanners or input trays.
		private bool IsDPS900SettingsCD()
		{
			// True only when the configured file exists on the disc and its first line contains
			// one of the configured tags. For example, tags "T1,T2" and first line "build T2 x"
			// match on T2. IndexOf(string) is a culture-sensitive, case-sensitive substring test.
			bool isDPS900SettingsCD = false;
			string settingsFileName = Velneto.RetailPlatform.Config.Cfg.GetString("SetupPrivate\\Constants", "SettingsCD_VersionFileName");
			if (settingsFileName != null && File.Exists(Path.Combine(m_cdDevice, settingsFileName)))
			{
				// open and read the first line to get the file version
				FileStream fsVersion = File.OpenRead(Path.Combine(m_cdDevice, settingsFileName));
				StreamReader srVersion = new StreamReader(fsVersion);
				srVersion.BaseStream.Seek(0, SeekOrigin.Begin);
				String versionRead = srVersion.ReadLine();

				// retrieve a list of version tags to compare
				ArrayList versionTags = SettingsCDVersionTags;

				if (versionRead != null && versionTags != null && versionTags.Count > 0)
				{
					// look through our list of tags and see if one finds a match
					foreach (String versionTag in versionTags)
					{
						if (versionTag != null && versionRead.IndexOf(versionTag) >= 0)
						{
							isDPS900SettingsCD = true;
							break;
						}
					}
				}
			}

			return isDPS900SettingsCD;
		}

		/// <summary>
		/// Builds a new list from config on every read. A missing or empty value gives an empty
		/// list, which makes IsDPS900SettingsCD return false.
		/// </summary>
		private ArrayList SettingsCDVersionTags 
		{
			get 
			{
				ArrayList versionTags = new ArrayList();
				string versionTagString = Velneto.RetailPlatform.Config.Cfg.GetString("SetupPrivate\\Constants", "SettingsCD_VersionTags");
				
				if (versionTagString != null && versionTagString.Length > 0)
				{
					versionTags = new ArrayList(versionTagString.Split(','));
				}

				return versionTags;
			}
		}

		/// <summary>
		/// Fails when there is no CD drive, when the root lists no files and no folders, or when
		/// any exception is raised while listing it. Only then does it apply the version-file
		/// check.
		/// </summary>
		private bool VerifySettingsCD()
		{
			m_cdDevice = GetCDROMDrive();

			if (m_cdDevice == null)
			{
				return false;
			}

			try
			{
				string[] strDirs = Directory.GetDirectories(m_cdDevice);
				string[] strFiles = Directory.GetFiles(m_cdDevice);

				if ((strDirs == null || strDirs.Length <= 0) 
					&& (strFiles == null || strFiles.Length <= 0))
				{
					return false;
				}

				return IsDPS900SettingsCD();
			}
			catch (Exception e)
			{
				_logger.LogInfo("Problem accessing the settings CD. Error: " + e.ToString());
				return false;
			}
		}

		// Return CDROM drive path in string
		private string GetCDROMDrive()
		{
			string drivePath = null;
			string[] drivesPath = Directory.GetLogicalDrives();

			for (int i = 0; i < drivesPath.Length; i++)
			{
				if (new DriveInfo(drivesPath[i]).DriveType == DriveType.CDRom)
				{
					drivePath = drivesPath[i];
					_logger.LogInfo("CD-ROM drive found: " + drivePath);
					break;
				}
			}
			return drivePath;
		}

        #endregion

		#region Generate Diags methods

		/// <summary>
		/// Runs the configured tool hidden and waits for it with no timeout, which blocks only the
		/// worker thread. Success is judged by the diagnostics folder existing afterwards, not by
		/// the process. A tool that cannot start throws to DoPreWriteWork, which reports it through
		/// HandleDiagsGenProblem.
		/// </summary>
		private bool GenerateDiags()
		{
			// should read settings from config, and update diag files in source folder
			string toolCommand = Velneto.RetailPlatform.Config.Cfg.GetString(diagsConfigSet, cmdKey);
			toolCommand = PathAccessor.Qualify(toolCommand);
			if (toolCommand == null || toolCommand.Length == 0)
			{
				_logger.LogErr("Could not retrieve diagnostics tool command from configuration; diagnostics not created.");
				return false;
			}

			string toolArgs = Velneto.RetailPlatform.Config.Cfg.GetString(diagsConfigSet, argsKey, "");

			Process toolProc = new Process();
			toolProc.StartInfo.FileName = toolCommand;
			toolProc.StartInfo.Arguments = toolArgs;
			toolProc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

            toolProc.Start();
            toolProc.WaitForExit();

			string srcFolder = GetSourceFolder();
			if (srcFolder != null && srcFolder.Length > 0 && Directory.Exists(srcFolder))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion

		/// <summary>
		/// Gives the key that HandleWriteMessage shows while the disc is being written. Empty keys
		/// are returned where a mode has no message.
		/// </summary>
		private string GetWriteMessage()
		{
			if (myMode == activityLog)
			{
				return "FormCopyActivityLog.msgWritingLog";
			}
			else if (myMode == saveSettings)
			{
				return "";
			}
			else if (myMode == loadSettings)
			{
				return "";
			}
			else if (myMode == copyDiagnostics)
			{
				return "FormDiagnostics.WritingDiags";
			}
			else return "";
		} // GetWriteMessage

		/// <summary>
		/// Called after a write ends. It only returns a key and changes no state.
		/// </summary>
		private string GetPostWorkMessage()
		{
			if (myMode == saveSettings)
			{
				return "";
			}
			else if (myMode == loadSettings)
			{
				return "";
			}
			else if (myMode == copyDiagnostics)
			{
				return "";
			}
			else if (myMode == activityLog)
			{
				return "";
			}
			else return "";
		} // GetPostWorkMessage

		/// <summary>
		/// Returns true for the four named modes and false otherwise. It changes no state.
		/// </summary>
		private bool DoPostWriteWork(bool bWriteSucceeded)
		{
			if (myMode == saveSettings)
			{
				return true;
			}
			else if (myMode == loadSettings)
			{
				return true;
			}
			else if (myMode == copyDiagnostics)
			{
				return true;
			}
			else if (myMode == activityLog)
			{
				return true;
			}
			else return false;
		} // DoPostWriteWork

		/// <summary>
		/// Subscribed to the helper's completion events. These two methods marshal the outcome to
		/// the UI thread; the delegate type picks the parameterless HandleWriteSucceeded overload.
		/// </summary>
		private void HandleWriteFailure(object obj, EventArgs args)
		{
			thisForm.Invoke(new DelegateErrorHandler(this.HandleWriteProblem));
		}

		private void HandleWriteSucceeded(object obj, EventArgs args)
		{
			thisForm.Invoke(new DelegateErrorHandler(this.HandleWriteSucceeded));
		}

		private void HandlePreWriteMessage()
		{
			thisForm.lblMessage.TextDatabaseKey = GetPreWorkMessage();
		}

		private void HandleWriteMessage()
		{
			thisForm.lblMessage.TextDatabaseKey = GetWriteMessage(); 
		}
		private void HandleDeviceBusy()
		{

			HandleProblem("FormBackupRestore.DeviceBusy");
		}
		private void HandleNoDisk()
		{
			HandleProblem("FormBackupRestore.NoMediaLoaded");
		}
		private void HandleCannotWriteToDisc()
		{
			HandleProblem("FormBackupRestore.CannotWriteToMedia");
		}
		private void HandleDiscNotBlank()
		{
			HandleProblem("FormBackupRestore.MediaNotBlank");
		}
		private void HandleLaunchFailureForAsyncWrite()
		{
			HandleProblem("FormBackupRestore.ProblemWritingToMedia");
		}
		/// <summary>
		/// Unsubscribes first, so the next attempt through DoBackup does not add a second pair of
		/// handlers, and then opens the drawer for a new disc.
		/// </summary>
		private void HandleWriteProblem()
		{
			mDataHelper.OnWriteCompletedSuccessfully -= new EventHandler(HandleWriteSucceeded);
			mDataHelper.OnWriteCompletedWithError -= new EventHandler(HandleWriteFailure);
		    opendrawer = this.OpenWriterDrawer();
			HandleProblem("FormBackupRestore.ProblemWritingToMedia");
		}
		private void HandleLoadDiscProblem()
		{
			HandleProblem("FormBackupRestore.BadOrNoLoadDisc");
		}
		private void HandleCopySettingsProblem()
		{
			HandleProblem("FormBackupRestore.CopyFromCDError");
		}
		private void HandleLoadProblem()
		{
			HandleProblem("FormBackupRestore.LoadErrorMsg");
		}

		private void HandleLoadBralarenProblem()
		{

			HandleProblem("FormBackupRestore.LoadErrorMsg");
		}

        private void HandleAccessSafeAreaProblem()
        {
            HandleProblem("FormBackupRestore.UnableToAccessSafeAreaErrorMsg");
        }
       
		/// <summary>
		/// Runs on the UI thread. For disc modes it unsubscribes, opens the drawer, shows the
		/// success dialog modally, releases the writer and navigates. Safe-area mode uses no
		/// helper, so those disc steps are skipped. If another dialog is already open, the message
		/// is skipped but cleanup and navigation still happen.
		/// </summary>
		private void HandleWriteSucceeded()
		{
			mBackgroundThread = null;
            if (myMode != saveSettingsToSafeArea)
            {
                mDataHelper.OnWriteCompletedSuccessfully -= new EventHandler(HandleWriteSucceeded);
                mDataHelper.OnWriteCompletedWithError -= new EventHandler(HandleWriteFailure);
                opendrawer = this.OpenWriterDrawer();
            }

			GetPostWorkMessage();
			DoPostWriteWork(true);

			if (dlg == null)
			{
				dlg = new KioskMessageBox();
				dlg.BackgroundDatabaseKey = "Dialog.Background.Info";
                if (myMode != saveSettingsToSafeArea)
                {
                    dlg.MessageDatabaseKey = "FormBackupRestore.WritingSuccessful";
                }
                else
                {
                    dlg.MessageDatabaseKey = "FormBackupRestore.WritingToSafeAreaSuccessful";
                }
				dlg.LabelDatabaseKeys = "Common.OK";
				dlg.ButtonDatabaseKeys = "Dialog.Button.OK";
				dlg.TopMost = true;
				dlg.ShowDialog();
				dlg.Dispose();
				dlg = null;
			}
			
            if (myMode != saveSettingsToSafeArea)
            {
                this.CleanUpWriterDevice();
            }
			this.Success();
		}

		/// <summary>
		/// Opens the drawer, then asks about a restart. Button index 1 is Yes in YesNoIsYes. After
		/// Restart returns, the method still logs, releases the writer unless restoring from the
		/// safe area, and navigates.
		/// </summary>
		private void HandleRestoreSuccess()
		{
			// open drawer
			opendrawer = this.OpenWriterDrawer();

            if (YesNoIsYes("FormBackupRestore.ResartSystem.Confirm"))
            {
                _logger.LogInfo("HandleRestoreSuccess: Before Restart");      
                ShutdownHelper.Restart();
                _logger.LogInfo("HandleRestoreSuccess: After Restart");
            }
            else
            {
                _logger.LogInfo("HandleRestoreSuccess: not doing a Restart");
            }

            if (myMode != loadSettingsFromSafeArea)
            {
                _logger.LogInfo("HandleRestoreSuccess: CleanUpWriterDevice");
                this.CleanUpWriterDevice();
            }
            
			_logger.LogInfo("HandleRestoreSuccess: MyController.Success()");
			this.Success();
		}

		/// <summary>
		/// Runs on the UI thread for every failure. It clears the worker reference and stops the
		/// animation, and it does nothing more while another dialog is open. Button index 0 is the
		/// first button: Retry for disc modes, OK for the safe-area modes.
		/// </summary>
		private void HandleProblem(string message)
		{
			mBackgroundThread = null;
            thisForm.StopFlashViewer();
			if (dlg == null)
			{
				dlg = new KioskMessageBox();
				dlg.BackgroundDatabaseKey = "Dialog.Background.Alert";
				dlg.MessageDatabaseKey = message;
                // offer retry for all failures except those of the safe area
                if (myMode != saveSettingsToSafeArea && myMode != loadSettingsFromSafeArea)
                {
                    dlg.LabelDatabaseKeys = "Common.Retry,Common.Cancel";
                    dlg.ButtonDatabaseKeys = "Dialog.Button.OK,Dialog.Button.No";
                }
                else
                {
                    dlg.LabelDatabaseKeys = "Common.OK";
                    dlg.ButtonDatabaseKeys = "Dialog.Button.OK";
                }

				dlg.TopMost = true;
				dlg.ShowDialog();
				
				// Retry restarts the step that failed, on a new thread. The save and activity
				// modes start again from device attach, the load modes from disc verification, and
				// diagnostics from the disc checks once the device is attached and the source folder
				// set, so the tool is not run a second time, and otherwise from device attach. A
				// mode that is not listed, such as the safe-area modes when OK is pressed, just
				// moves on.
				if (dlg.ButtonPressed == 0)
				{
					if (myMode == saveSettings || myMode == activityLog)
					{	
						thisForm.ShowProgressAnimation();
						mBackgroundThread = new Thread(new ThreadStart(this.DoBackup));
						mBackgroundThread.Start();
					}
					else if (myMode == loadSettings || myMode == loadPersonality)
					{	
						thisForm.ShowProgressAnimation();
						mBackgroundThread = new Thread(new ThreadStart(this.DoRestore));
						mBackgroundThread.Start();
					}
					else if (myMode == copyDiagnostics)
					{
						thisForm.ShowProgressAnimation();
						if (mDataHelper != null && mDataHelper.IsWriterDeviceAttached() && m_isSourceFolderSet)
						{
							mBackgroundThread = new Thread(new ThreadStart(this.DoFinishWork));
						}
						else
						{
							mBackgroundThread = new Thread(new ThreadStart(this.DoBackup));
						}
						mBackgroundThread.Start();
					}
					else if (myMode == loadBralarenSettings)
					{
						thisForm.ShowProgressAnimation();
						mBackgroundThread = new Thread(new ThreadStart(this.LoadBralarenSettings));
						mBackgroundThread.Start();
					}
					else
					{
						Continue();
					}
				}
				else
				{
                    // Cancel asks for the drawer to close without waiting for the sensors,
                    // releases the writer and leaves the screen.
                    this.CloseWriterDrawer(false);
					GetPostWorkMessage();
					DoPostWriteWork(false);
                    CleanUpWriterDevice();
					Continue();
				}

				dlg.Dispose();
				dlg = null;
			}
		}

		/// <summary>
		/// The buttons are listed No then Yes, so index 1 means Yes. The local dlg hides the field,
		/// so the field's guard is not affected.
		/// </summary>
		private bool YesNoIsYes(string tag)
		{
			KioskMessageBox dlg = new KioskMessageBox();
			dlg.TextColor = Color.White;
			dlg.LabelDatabaseKeys = "Dialog.Button.No,Dialog.Button.Yes";
			dlg.ButtonDatabaseKeys = "Dialog.Button.No,Dialog.Button.Yes";
			dlg.BackgroundDatabaseKey = "Dialog.Background.Question";
			dlg.MessageDatabaseKey = tag;
			dlg.ShowDialog();
			return (dlg.ButtonPressed == 1);
		}

		private void HandlePreWorkError()
		{
			HandleProblem(GetPreWorkErrorMessage());
		}

		private void HandleGenericProblem()
		{
			HandleProblem("FormWriteToCD.GenericErrorMsg");
		}

		private void HandleDiagsGenProblem()
		{
			HandleProblem("FormDiagnostics.DiagsGenErrorMsg");
		}

        #region WriteToFile

		/// <summary>
		/// Parameterless signatures that are only passed to thisForm.Invoke to run handlers on the
		/// UI thread.
		/// </summary>
		private delegate void DelegateErrorHandler();
		private delegate void DelegateMessageHandler();

        /// <summary>
        /// Write the document with the save/load errors to a file
        /// </summary>
        /// <param name="safeLocation">path of the file to write</param>
        /// <param name="errors">document with the save/load errors</param>
        private void WriteToFile(String safeLocation, XmlDocument errors)
        {
            try
            {
                XmlWriterSettings wSettings = new XmlWriterSettings();
                wSettings.CloseOutput = true;
                wSettings.Indent = true;
                wSettings.ConformanceLevel = ConformanceLevel.Document;
                wSettings.Encoding = Encoding.Unicode;
                wSettings.IndentChars = "\t";
                wSettings.NewLineHandling = NewLineHandling.Entitize;

                ConfigUtil.SaveToFile(errors, safeLocation, wSettings, (s, m) => { _logger.LogEvent(s, EventCategory.ControlFlow, m); });
            }
            catch (Exception e)
            {
                _logger.LogErr("Exception writing XmlDocument with save/load errors to location = " + safeLocation + ", message = " + e);
            }
        } // WriteToFile
        #endregion

        #region private methods & members
    
        #region data members

        /// <summary>
        /// Resolved in the constructor from diags-root; this is the source folder in activity-log
        /// mode.
        /// </summary>
        private string m_strLogFolder = "";
		private string m_strDiagnosticFolder = "";

		/// <summary>
		/// Set by GetCDROMDrive in EnteringForm and in the verify methods. It can be null when no
		/// CD drive exists.
		/// </summary>
		private string m_cdDevice = "";
		private bool m_isPersonalityCD = false;
		/// <summary>
		/// Set true by DoBackup only after the helper's source folder is set, and read by
		/// HandleProblem to choose the diagnostics retry entry.
		/// </summary>
		private bool m_isSourceFolderSet = false;

        #endregion

        #endregion
    }
}
