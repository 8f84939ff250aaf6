using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.DPS.ManageOrders;
using Velneto.PM.Common.Session;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.DPS.AdminProgram
{
    /// <summary>
    /// The kiosk admin program: loads the settings, starts logging and UIP, and runs the admin
    /// navigation task (Config/uipConfiguration.xml) until its window closes.
    /// </summary>
    public static class Program
    {
        public const string AdminTask = "DPSAdmin";

        /// <summary>Puts the task's startup-info into its session as UIP creates the task.</summary>
        public class AdminTaskInfo : ITask
        {
            /// <summary>When the kiosk started: by default when the machine started.</summary>
            public DateTime StartupTime = DateTime.Now - TimeSpan.FromMilliseconds(Environment.TickCount & int.MaxValue);

            public void Create(Guid taskId)
            {
                DPSStartupInfo startupInfo = new DPSStartupInfo();
                startupInfo.StartupTime = StartupTime;
                SessionDAL.CreateSession(taskId).SetBusinessObject("startup-info", startupInfo);
            }
        }

        /// <summary>Starts the admin task and returns the window that shows it.</summary>
        public static Form Start(AdminTaskInfo task)
        {
            ConfigSetManager settings = Cfg.CfgMgr;
            new LoggingHelper("DPSAdmin").LogInfo("Admin program starting, version {0}", VersionService.ProductVersion);
            if (UIPManager.InvokeControl == null)
            {
                Control invoker = new Control();
                invoker.CreateControl();
                UIPManager.InvokeControl = invoker;
            }
            Guid taskId = UIPManager.StartNavigationTask(AdminTask, task);
            return Application.OpenForms.OfType<KioskFormContainer>().Single(c => c.Navigator.CurrentState.TaskId == taskId);
        }

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            // The scheduled jobs (the auto-licence job) run while the program runs.
            Velneto.PM.JobScheduler.JobScheduler scheduler = Velneto.PM.JobScheduler.JobScheduler.Instance;
            Application.Run(Start(new AdminTaskInfo()));
            scheduler.Stop();
        }
    }
}
