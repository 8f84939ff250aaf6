/*
 * Starts the process named by the navigator's "Command" attribute and, on continue, kills it if it
 * is still running before navigating on. SetViewSettings must come before ExecuteCmd; otherwise
 * the command name is empty.
 */
using System.Diagnostics;
using Velneto.RetailPlatform.Logging;
using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.DPS.Admin
{
	/// <summary>
	/// Summary description for FormAdminCommandController.
	/// </summary>
	public class FormAdminCommandController : KioskFormController, FormAdminCommand.IController
	{
		#region private structures
		private const string command = "Command";
		private Process m_commandProcess;
		private LoggingHelper m_log = null;
		private ViewSettings m_vs;
		#endregion

		public FormAdminCommandController( Navigator navigator ) : base( navigator )
		{
			m_log = new LoggingHelper("DPSFormAdminCommand");

		}

		public void SetViewSettings( ViewSettings vs )
		{
			m_vs = vs;
		}

		public void ExecuteCmd()
		{
			try
			{
				// Only Win32Exception is caught here. An empty command name makes Process.Start
				// throw InvalidOperationException, which reaches the form's catch instead.
				m_commandProcess = Process.Start( Command );
			}
			catch ( System.ComponentModel.Win32Exception ex )
			{
				m_log.LogErr( "Error executing command {0}: {1}" , Command , ex.ToString());
			}
		}

		public virtual void Continue()
		{
			// The field is null when starting failed, so nothing is killed in that case.
			if (m_commandProcess != null && !m_commandProcess.HasExited)
			{
				m_commandProcess.Kill();
			}

			HandleAction();
		}

		private string Command
		{
			get
			{
				// Without view settings the name is empty. The attribute default is also empty.
				return m_vs == null ? "" : m_vs.Navigator.GetAttribute( command , "" );
			}
		}
	}
}
