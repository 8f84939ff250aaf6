/*
 * Workflow button that starts the Windows Event Viewer as a separate process without waiting for
 * it to exit.
 */
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.Views.SelectionViews;
using System.ComponentModel;
using System.Diagnostics;
using Velneto.RetailPlatform.Logging;

namespace Velneto.DPS.Admin
{
    public class FormStartEventViewerButtonController : ModuleActivatedWorkflowButtonController
    {
        private LoggingHelper m_log;

        public FormStartEventViewerButtonController(Navigator navigator)
            : base( navigator )
        {
            m_log = new LoggingHelper( "FormStartEventViewerButtonController" );
        }

        public override void LaunchUIP()
        {
            try
            {
                // Only Win32Exception is caught and logged; any other exception from Process.Start
                // propagates to the caller.
                Process.Start( "EventVwr.exe" );
            }
            catch (Win32Exception ex)
            {
                m_log.LogErr( "Starting the Event Viewer threw the exception {0}.", ex.ToString() );
            }
        }
    }
}
