using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Gui.WinForm;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Default UIP launcher window. 
    /// </summary>
    /// <remarks>
    /// Creates and shows a window, and launches the task specified by 'TaskName'. 
    /// </remarks>
    public class TaskLaunchWindow: Form, ITaskLauncher
    {
		private ImageBox background;
		private ImageBox logo;
		private ImageBox messageArea;
		private System.ComponentModel.Container components = null;
		string _taskName;
        ITask _iTask;
        Guid _taskId = Guid.Empty;

        /// <summary>
        /// Default Contructor
        /// </summary>
		public TaskLaunchWindow()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.background = new ImageBox();
			this.logo = new ImageBox();
			this.messageArea = new ImageBox();
			this.SuspendLayout();
			this.background.DatabaseKey = "KioskFormBase.Background";
			this.background.Location = new Point(0, 0);
			this.background.Name = "background";
			this.background.Size = new Size(1024, 768);
			this.background.TabIndex = 0;
			this.logo.DatabaseKey = "KioskFormBase.VelnetoLogo";
			this.logo.Location = new Point(0, 0);
			this.logo.Name = "logo";
			this.logo.Size = new Size(115, 84);
			this.logo.TabIndex = 1;
			this.messageArea.DatabaseKey = "KioskFormBase.Instructions";
			this.messageArea.Location = new Point(115, 0);
			this.messageArea.Name = "messageArea";
			this.messageArea.Size = new Size(909, 84);
			this.messageArea.TabIndex = 2;
			this.AutoScaleBaseSize = new Size(5, 13);
			this.ClientSize = new Size(1024, 768);
			this.Controls.Add(this.messageArea);
			this.Controls.Add(this.logo);
			this.Controls.Add(this.background);
			this.FormBorderStyle = FormBorderStyle.None;
			this.Name = "TaskLaunchWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "TaskLaunchWindow";
			this.ResumeLayout(false);
		}
		#endregion

		public string TaskName
		{
			set{_taskName = value;}
		}

		public ITask ITask
		{
			set{_iTask = value;}
		}

        /// <summary>
        /// Launches the specified task.
        /// </summary>
        /// <returns>The task id</returns>
		public Guid LaunchTask()
		{
			// The window is shown and painted before the task starts, since starting the task
			// blocks the UI thread until it returns.
			Show();
			Update();
            // With no ITask set the task is started by name alone; otherwise the given task object
            // is passed along.
            if (_iTask == null)
            {
                _taskId = UIPManager.StartNavigationTask(_taskName);
            }
            else
            {
                _taskId = UIPManager.StartNavigationTask(_taskName, _iTask);
            }
			// The launch window closes as soon as the task has started; it only covers the screen
			// during startup.
			Close();
            return _taskId;
		}
    }
}
