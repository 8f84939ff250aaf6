using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Config;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Provides helper methods for launching Navigation tasks
    /// </summary>
    /// 
    public class UIPUtil
    {
            /// <summary>
            /// Launches a Navigation Task
            /// </summary>
            /// <param name="taskName">The name of the current <see cref="Task"/> instance</param>
            /// <param name="itask"></param>
        public static Guid StartNavigationTask(string taskName, ITask itask)
        {
            // Calls from other threads are marshalled to the UI thread and run this same method
            // there, so the launcher is always created on the UI thread.
            if (UIPManager.InvokeRequired())
            {
                // Invoke blocks until the task has launched and hands back its Guid.
                return (Guid)UIPManager.InvokeControl.Invoke(new StartTaskDelegate(UIPUtil.StartNavigationTask), new Object[] { taskName, itask});
            }
            Guid id;
            ITaskLauncher taskLauncher = null;
            
            try
            {
                // The config value is an assembly-qualified type name that must implement
                // ITaskLauncher and have a parameterless constructor.
                string configTaskLaunchWindowType = Cfg.GetString("UIPUtilConfig", "TaskLaunchWindowType", "TaskLaunchWindow");
                if (!String.IsNullOrEmpty(configTaskLaunchWindowType))
                {
                    // Type.GetType returns null for an unknown name; CreateInstance then throws,
                    // and the catch plus finally fall back to TaskLaunchWindow.
                    Type type = Type.GetType(configTaskLaunchWindowType);
                    // A type that does not implement ITaskLauncher yields null through 'as' and
                    // also falls back to TaskLaunchWindow.
                    taskLauncher = Activator.CreateInstance(type) as ITaskLauncher;
                }
            }
            catch
            {
                // ignored
            }
            finally
            {
                if (taskLauncher == null)
                {
                    taskLauncher = new TaskLaunchWindow();
                }
            }
            taskLauncher.TaskName = taskName;
            taskLauncher.ITask = itask;
            // The launcher is disposed once LaunchTask returns, so it must not be kept for later
            // use.
            id = taskLauncher.LaunchTask();
            taskLauncher.Dispose();

            return id;
        }
        /// <summary>
        /// Launches a Navigation Task
        /// </summary>
        /// <param name="taskName">The name of the current <see cref="Task"/> instance</param>
        public static Guid StartNavigationTask(string taskName)
        {
            // A null ITask is passed on to the launcher unchanged.
            return StartNavigationTask(taskName, null);
        }

        /// <summary>
		/// startTaskDelegate delegate 
		/// </summary>
        private delegate Guid StartTaskDelegate(string taskName, ITask iTask);
    }
}
