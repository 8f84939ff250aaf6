/*
 * Launches an external PC diagnostics program and blocks until it exits. Its executable path and
 * working directory are read from the SetupDiagnosticsPrivate configuration section, with empty
 * defaults, and qualified through PathAccessor. The window opens maximized, and a Win32Exception
 * from starting it is logged as a warning instead of being rethrown.
 */
using System.Diagnostics;

using Microsoft.ApplicationBlocks.UIProcess;

using Velneto.PM.GUIComponents;
using Velneto.PM.Views.SelectionViews;
using Velneto.PM.AppObjects;

using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.DPS.Admin
{
    internal class FormPcDiagLaunchController : ModuleActivatedWorkflowButtonController
    {
        private LoggingHelper m_log;

        public FormPcDiagLaunchController(Navigator navigator)
            : base(navigator)
        {
            m_log = new LoggingHelper("FormPcDiagLaunchController");
        }

        public override void LaunchUIP()
        {
            string launcherPath = Cfg.GetString("SetupDiagnosticsPrivate",
                                                "PCDiagnosticsTool", "");
            launcherPath = PathAccessor.Qualify(launcherPath);
            

            string launcherDir = Cfg.GetString("SetupDiagnosticsPrivate", 
                                                "PCDiagnosticsDirectory", "");
            launcherDir = PathAccessor.Qualify(launcherDir);

            Process process1 = new Process();
            try
            {
                process1.StartInfo.FileName = launcherPath;
                process1.StartInfo.WorkingDirectory = launcherDir;
                process1.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Maximized;
                process1.Start();
                // WaitForExit blocks the calling thread until the diagnostics program closes, so
                // LaunchUIP does not return before then.
                process1.WaitForExit();
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                m_log.LogWarn("Opening PC Diagnostics failed - " + ex.ToString());
            }
        }
    }
}
