using System;
using System.Windows.Forms;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.AppObjects
{
    /// <summary>
    /// Ends the kiosk application and asks for the machine's power actions. Stand-in for the power
    /// actions: restart, shutdown and sleep-and-reboot of the machine are not done here; each is
    /// logged and the application exits, as it would before the machine goes down.
    /// </summary>
    public static class ShutdownHelper
    {
        private static readonly LoggingHelper s_log = new LoggingHelper("ShutdownHelper");

        /// <summary>Raised in-process by RaiseShutdownEvent, before a shutdown.</summary>
        public static event EventHandler ShutdownEvent;

        /// <summary>Restarts the machine (stand-in: logs and exits the application).</summary>
        public static void Restart()
        {
            s_log.LogInfo("System restart requested");
            ApplicationExit();
        }

        /// <summary>Powers the machine off (stand-in: logs and exits the application).</summary>
        public static void Shutdown()
        {
            s_log.LogInfo("System shutdown requested");
            ApplicationExit();
        }

        /// <summary>Puts the machine to sleep until its wake-up time, then reboots (stand-in: logs and exits the application).</summary>
        public static void SleepAndReboot()
        {
            s_log.LogInfo("System sleep and reboot requested");
            ApplicationExit();
        }

        /// <summary>Tells the parts of the kiosk that listen that a shutdown is coming.</summary>
        public static void RaiseShutdownEvent()
        {
            s_log.LogInfo("Raising shutdown event");
            EventHandler handler = ShutdownEvent;
            if (handler != null)
                handler(null, EventArgs.Empty);
        }

        /// <summary>Ends the application so that a started installer can replace its files.</summary>
        public static void InstallSW()
        {
            s_log.LogInfo("Exiting the application for software install");
            ApplicationExit();
        }

        /// <summary>Ends the kiosk application: closes its windows and ends its message loop.</summary>
        public static void ApplicationExit()
        {
            s_log.LogInfo("Application exit");
            Application.Exit();
        }
    }
}
