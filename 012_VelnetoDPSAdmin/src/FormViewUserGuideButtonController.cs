/*
 * Looks on the reader device's drive for the first user-guide file listed by ViewUserGuideHelper
 * and starts it. If nothing is found, it asks the user to retry or cancel. LaunchUIP loops:
 * CheckForFile resolves the drive through MyCDROM and probes each listed CommandName. On a hit it
 * starts the file, shows a wait dialog for the entry's configured time, and may block until the
 * program exits. On a miss a Retry/Cancel box decides whether to loop again. MyPleaseWait owns the
 * single wait dialog shown at a time.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.DPS.CommonForms;
using Velneto.DPS.AppObjects;
using Velneto.RetailPlatform;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.DeviceManager;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.GenericPrinter;
using System.Collections;


namespace Velneto.DPS.Admin
{
	/// <summary>
	/// FormViewUserGuideButtonController controls the flow of KioskViewUserGuide window.
	/// </summary>
	public class FormViewUserGuideButtonController : ControllerBase, ILaunchUIP, ILaunchNameAssignable
    {

        #region Constants

        /// <summary>
        /// This allows MAX_RETIES + 1 passes over the list. With 1 that is two passes, 500 ms
        /// apart, before CheckForFile gives up.
        /// </summary>
        private  readonly int MAX_RETIES = 1;    //Stores the maximum number of retries to apply to check for file.
        private  const string cCDDeviceName = "BORDERCDROMREADERDEVICE";

        #endregion
		#region Private and Protected Member Variables

        private Velneto.RetailPlatform.Logging.LoggingHelper m_log;
        private ViewUserGuideHelper _helper;
        private ArrayList _list;
        string _launchName;
        protected PleaseWaitDialog  _pleaseWaitBox;

		#endregion

        public FormViewUserGuideButtonController(Navigator navigator)
            : base(navigator)
		{
            // If this fails, _list stays null. CheckForFile then always returns null, and the user
            // only ever sees the no-media prompt.
            try
            {
                m_log = new Velneto.RetailPlatform.Logging.LoggingHelper("ViewUserGuideButtonController");
                _helper = new ViewUserGuideHelper();
                _list = _helper.UGList;
            }
            catch (Exception e)
            {
                if (m_log != null)
                    m_log.LogErr(e.ToString());
            }
		}

        #region ILaunchUIP Members

        public bool CanLaunchUIP()
        {
            return true;
        }

        /// <summary>
        /// Launch the UIP.
        /// </summary>
        /// <returns>command results</returns>
        public void LaunchUIP()
        {
            try
            {
                ViewUGInfo fileInfo;
                string fileName;
                bool agreed = false;
                Process process;
                KioskMessageBox msgBox;
                // The loop ends when a file starts or the user presses anything but Retry. There
                // is no upper bound on retries.
                while (!agreed)
                {
                    MyPleaseWait = "Common.Checking";
                    fileInfo = CheckForFile;
                    MyPleaseWait = null;
                    if (fileInfo != null)
                    {
                        // MyCDROM is read again here, which re-initialises the device. If that
                        // read fails it returns an empty string, and Path.Combine then returns
                        // CommandName alone.
                        fileName = System.IO.Path.Combine(MyCDROM, fileInfo.CommandName);
                        m_log.LogInfo("Launching: {0} ...", fileName);

                        if (fileInfo.PleaseWaitEnabled)
                        {
                            MyPleaseWait = "Common.PleaseWait";
                        }
                        process = new Process();
                        process.StartInfo.FileName = fileName;
                        try
                        {
                            process.Start();
                        }
                        catch
                        {
                            // The wait dialog is removed before the start failure leaves the
                            // method. A Win32Exception is logged by the outer catch, and any other
                            // exception propagates to the caller.
                            MyPleaseWait = null;
                            throw;
                        }
                        // The dialog is held for the entry's duration in whole seconds. For
                        // example, a duration of 3 sleeps 3000 ms. A zero or negative duration
                        // skips the hold, and the dialog is cleared straight away.
                        if (fileInfo.PleaseWaitEnabled && fileInfo.PleaseWaitDuration > 0)
                        {
                            Thread.Sleep(fileInfo.PleaseWaitDuration * 1000); // thread sleeps for integer duration in seconds. So covning in milliseconds.
                                MyPleaseWait = null;
                            
                        }
                        MyPleaseWait = null;
                        // Only wait for this action if the flag is set. This is needed for actions that must complete before continuing (like video).
                        if (fileInfo.WindowWaitForExit)
                        {                        
                            // This blocks the call until the started program ends.
                            process.WaitForExit();
                        }
                        agreed = true;
                    }
                    else
                    {
                        msgBox = new KioskMessageBox();
                        msgBox.BackgroundDatabaseKey = "Dialog.Background.Alert";
                        msgBox.MessageDatabaseKey = "Setup.ViewUserGuide.NoMediaLoaded";
                        msgBox.LabelDatabaseKeys = "Common.Retry,Common.Cancel";
                        msgBox.ButtonDatabaseKeys = "Dialog.Button.OK,Dialog.Button.No";
                        msgBox.TopMost = true;
                        msgBox.ShowDialog();
                        // Button 0 is Retry and loops back to check again. Any other button ends
                        // the loop without launching.
                        if (msgBox.ButtonPressed != 0)
                            agreed = true;
                    }
                }
            }
            catch (System.ComponentModel.Win32Exception exc)
            {
                m_log.LogErr("View User Guide threw the exception {0}.", exc.ToString());
            }
        }

        public string LaunchName { set { _launchName = value; } }

        #endregion

        #region Private and Protected Member Functions
        /// <summary>
        /// Selects the reader device as DeviceManager's current capture device and leaves it
        /// selected afterwards. It then initialises the device and returns the first
        /// comma-separated input drive, for example "D:\" from "D:\,E:\".
        /// </summary>
        private string MyCDROM
        {
            get
            {
                string retString = "";
                try
                {
                    DeviceManager.CurrentCaptureDevice = cCDDeviceName;
                    IFileCaptureDevice cdDrive = (IFileCaptureDevice)DeviceManager.Instance.GetDevice(DeviceManager.CurrentCaptureDevice);
                    cdDrive.InitDevice();
                    // Only the reader's first input drive is kept (a folder here); any failure
                    // yields an empty string.
                    retString = cdDrive.InputDrives.Split(',')[0];
                }
                catch (Exception)
                {
                }
                return retString;
            }
        }
        /// <summary>
        /// Checks for existance of any files.
        /// </summary>
        /// <returns>Return the info of the first required file that exists on cd drive, or null.</returns>
        private ViewUGInfo CheckForFile
        {
            get
            {
                // Entries are probed in list order, and the first whose file exists wins. Any
                // exception, including one from the cast, gives null.
                int retries = 0;
                try
                {
                    String cdDriveLetter = MyCDROM;

                    m_log.LogInfo("CDROM drive letter - {0}:\\", cdDriveLetter);
                    
                    if (_list != null)
                    {
                        while (retries <= MAX_RETIES)
                        {
                            for (int i = 0; i < _list.Count; i++)
                            {
                                ViewUGInfo info = (ViewUGInfo)_list[i];
                                String path = System.IO.Path.Combine(cdDriveLetter, info.CommandName);
                                // Verify the base path.
                                if (System.IO.File.Exists(path))
                                    return info;
                            } // end for loop
                            retries++;
                            // The pause also follows the last pass, so a miss costs about one
                            // second in total with MAX_RETIES at 1.
                            System.Threading.Thread.Sleep(500);
                            
                        } // end while
                    }
                }
                catch (Exception)
                {
                }
                return null;
            }
        }

        
        /// <summary>
        /// Set and clear the warning annotation.
        /// </summary>
        private string MyPleaseWait
        {
            // A non-null value is a text key for a new wait dialog. Null hides and disposes the
            // current dialog and is harmless when none is shown.
            set
            {
                if (value == null)
                {
                    if (_pleaseWaitBox != null)
                    {
                        _pleaseWaitBox.Visible = false;
                        _pleaseWaitBox.Dispose();
                        _pleaseWaitBox = null;
                    }
                }
                else
                {
                    _pleaseWaitBox = new PleaseWaitDialog();
                    _pleaseWaitBox.SetLabelText(value);
                    _pleaseWaitBox.Visible = true;
                    // The dialog is painted at once because the caller goes on to block, on the
                    // file check, a sleep or the program's exit.
                    _pleaseWaitBox.Update();
                }
            }
        }

		#endregion
	}
}
