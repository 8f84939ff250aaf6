/*
 * Launches an external diagnostic program from a workflow button, but only when no orders are
 * active; otherwise it shows a topmost alert instead. All printers are switched into maintenance
 * mode before the launch and switched back after it, and the launch blocks until the program
 * exits.
 */
using Microsoft.ApplicationBlocks.UIProcess;
using Microsoft.Win32;
using Velneto.PM.Views.SelectionViews;
using Velneto.PM.GUIComponents;
using System;
using System.Diagnostics;
using Velneto.RetailPlatform.Logging;
using Velneto.PM.AppObjects;
using Velneto.DPS.AppObjects;
using Velneto.PM.Views.MainScreen;

namespace Velneto.DPS.Admin
{
    class Form7000PrinterDiagnosticButtonController : ModuleActivatedWorkflowButtonController
    {
        private LoggingHelper m_log;

        public override void LaunchUIP()
        {
            // # 42787 test if diag app should be launched
            if (!OrderStatusHelper.Instance.AnyActiveOrders())
            {
                LaunchDiagnosticApp(_launchName);
            }
            else
            {
                KioskMessageBox alert = new KioskMessageBox();
                alert.BackgroundDatabaseKey = "Dialog.Background.Alert";
                alert.MessageDatabaseKey = "Form7000PrinterDiagnosticButton.CantEnterActiveOrders";
                alert.LabelDatabaseKeys = "Common.OK";
                alert.ButtonDatabaseKeys = "Dialog.Button.OK";
                alert.TopMost = true;
                alert.ShowDialog();
            }
        }

		/// <summary>
		/// The maintenance flag is set before the try block and cleared after it, so a failed start
		/// is logged and printers still leave maintenance mode.
		/// </summary>
		private void LaunchDiagnosticApp(string appname)
		{
			// Tell printer drivers that they are executing diagnostics
			Velneto.PM.AppObjects.PrinterSetupSettings.Instance.SetAllPrintersToMaintenanceMode( true );

			try
			{
				// Start diagnostic app
				Process p = new Process();
				p.StartInfo.FileName = appname;
				p.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
				p.Start();
				// Blocks the calling thread until the diagnostic program closes, so maintenance
				// mode stays on for the program's whole lifetime.
				p.WaitForExit();
			}
			catch (Exception e)
			{
				m_log.LogErr( "Launch7000DiagnosticApp exception: " + e.ToString() );
			}

			// Tell printer drivers that they are no longer executing diagnostics
			Velneto.PM.AppObjects.PrinterSetupSettings.Instance.SetAllPrintersToMaintenanceMode( false );
		}

		private void OnProcessExit()
		{
		}

		public Form7000PrinterDiagnosticButtonController(Navigator navigator)
			: base( navigator )
        {
			m_log = new LoggingHelper( "Form7000PrinterDiagnosticButtonController" );
        }
    }
}
