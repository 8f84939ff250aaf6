/*
 * Confirms a shutdown with the user, then reports it and powers the machine down either fully or
 * by sleeping and rebooting. LaunchUIP shows a No/Yes box and returns on No. On Yes it reports a
 * message that depends on whether auto-startup is enabled, shows a wait dialog through
 * MyPleaseWait, raises the shutdown event and picks the power-down method. The wait dialog is
 * cleared in a finally block, and any exception is logged rather than thrown.
 */
using System;
using Microsoft.Win32;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.DPS.CommonForms;
using Velneto.RetailPlatform.Logging;
using Velneto.PM.AppObjects;

namespace Velneto.DPS.Admin
{
	/// <summary>
	/// FormShutdownSystemButtonController controls the flow of KioskshutdownSystem window.
	/// </summary>
	public class FormShutdownSystemButtonController : ControllerBase, ILaunchUIP, ILaunchNameAssignable
    {
        #region Private and Protected Member Variables

        private Velneto.RetailPlatform.Logging.LoggingHelper  m_log;
        private string                                      _launchName;
        protected PleaseWaitDialog                          _pleaseWaitBox;

		#endregion

		public FormShutdownSystemButtonController(Navigator navigator) : base(navigator)
		{
            m_log = new Velneto.RetailPlatform.Logging.LoggingHelper("FormShutdownSystemButtonController");
		}

        /// <summary>
        /// Set and clear the warning annotation.
        /// </summary>
        private string MyPleaseWait
        {
            // A non-null value is a text key for a new wait dialog. Null hides and disposes the
            // current one and is harmless when none is shown.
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
                    // The dialog is painted at once, since the caller next blocks on a one-second
                    // sleep.
                    _pleaseWaitBox.Update();
                }
            }
        }

        #region ILaunchUIP Members

        public virtual bool CanLaunchUIP()
        {
            return true;
        }

        /// <summary>
        /// Launch the UIP.
        /// </summary>
        /// <returns>command results</returns>
        public virtual void LaunchUIP()
        {
            try
            {
                KioskMessageBox msgBox = new KioskMessageBox();
                msgBox.TextColor = System.Drawing.Color.FromArgb(72, 72, 72);
                msgBox.LabelDatabaseKeys = "Dialog.Button.No,Dialog.Button.Yes";
                msgBox.ButtonDatabaseKeys = "Dialog.Button.No,Dialog.Button.Yes";
                msgBox.BackgroundDatabaseKey = "Dialog.Background.Question";
                msgBox.MessageDatabaseKey = "Dialog.Message.ConfirmShutdown";
                msgBox.ShowDialog();

                // Index 0 is the first key in the list, so only "No" leaves here. Closing the box
                // any other way continues.
                if (msgBox.ButtonPressed == 0)	// no pressed 
                    return;

                // Read once and used both for the report and for the choice below. With
                // auto-startup enabled the report is MANUAL_SHUTDOWN_AUTOSTARTUP_ENABLED,
                // otherwise MANUAL_SHUTDOWN.
                bool tryingToSleep = AutoShutdownStartupSettings.AutoShutdownEnabled;
                SystemModuleHelper.InformRBM(tryingToSleep ? "MANUAL_SHUTDOWN_AUTOSTARTUP_ENABLED" : "MANUAL_SHUTDOWN");

                try
                {
                    MyPleaseWait = "Common.PleaseWait";
                    // The wait dialog stays on screen for one second before the shutdown event is
                    // raised.
                    System.Threading.Thread.Sleep(1000);
                    ShutdownHelper.RaiseShutdownEvent();

                    // There are three outcomes. Auto-startup with a WakeUpOnAlarm-capable model
                    // gives a full shutdown. Auto-startup on any other model gives sleep then
                    // reboot. No auto-startup gives a full shutdown.
                    if (tryingToSleep)
                    {
                        SystemModelHelper hw = new SystemModelHelper();
                        if ( hw.IsModelCompatible(new string[] { "WakeUpOnAlarm" }) )
                        {
                            m_log.LogInfo("Model is compatible with WakeUpOnAlarm, doing true shutdown");
                            ShutdownHelper.Shutdown();
                        }
                        else
                        {
                            m_log.LogInfo("Model is NOT compatible with WakeUpOnAlarm, doing sleep and reboot");
                            ShutdownHelper.SleepAndReboot();
                        }
                    }
                    else
                    {
                        m_log.LogInfo("No wakeup configured, doing true shutdown");
                        ShutdownHelper.Shutdown();
                    }
                }
                finally
                {
                    // This runs even if the shutdown calls throw, so the dialog never outlives
                    // this method. The exception still goes to the outer catch.
                    MyPleaseWait = null;
                }
            }
            catch (Exception exc)
            {
                // Every exception ends here, so a failed shutdown returns to the caller with only
                // a log entry.
                m_log.LogErr("An error occurred while trying to shutdown the system: " + exc.ToString());
            }
        }

        public string LaunchName 
        {
            set { _launchName = value; }
        }

        #endregion
	}
}
