using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.PM.GUIComponents
{
	/// <summary>
	/// Common interface for sessions to manage launching individual BRALAREN Tasks.
	/// </summary>
	public interface ITaskLauncher
	{
		#region TaskName property

		/// <summary>
		/// Name of Task that will be launched.
		/// </summary>
		string TaskName { set; }

		#endregion

		#region ITask property

		/// <summary>
		/// BRALAREN Stuff.  Required to launch BRALAREN task.
		/// </summary>
		ITask ITask { set; }

		#endregion

		#region LaunchTask method

		/// <summary>
		/// Call on session to launch task.
		/// </summary>
		/// <returns>Guid of task launched</returns>
		System.Guid LaunchTask();

		#endregion

		#region Dispose method

		/// <summary>
		/// Call on task before programmer attempts to relaunch a task.
		/// </summary>
		void Dispose();

		#endregion
	}
}
