/*
 * Runs a configured external command when this screen is shown and waits for the user to press
 * Done before moving on. On activation the form passes its view settings to the controller,
 * relabels the Save button as Done, hides Cancel and the rule, then asks the controller to run the
 * command. Any exception from starting the command is logged, not rethrown. Pressing Done asks the
 * controller to continue.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Velneto.RetailPlatform.Logging;
using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.DPS.Admin
{
	/// <summary>
	/// Summary description for FormAdminCommand.
	/// </summary>
	public class FormAdminCommand : FormSetupBase, IKioskViewTransition
	{
		public interface IController
		{
			void SetViewSettings( ViewSettings vs );
			void ExecuteCmd();
			void Continue();
		}
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		LoggingHelper m_log = null;
		private ViewSettings m_viewSettings;
		
		public FormAdminCommand( ViewSettings viewSettings ): base( viewSettings )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_log = new LoggingHelper("DPSFormAdminCommand");

			m_viewSettings = viewSettings;
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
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
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ButtonPlatformVisible = false;
			this.ClientSize = new System.Drawing.Size(1024, 768);
			this.MessageText = "";
			this.MessageVisible = false;
			this.Name = "FormAdminCommand";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
		#endregion

		public void KioskViewActivated()
		{
			// The settings must reach the controller before ExecuteCmd, because the controller
			// reads the command name from them.
			MyController.SetViewSettings( m_viewSettings );
			btnSave.Enabled = true;
			lblSave.TextDatabaseKey = "Common.Done";

			lblTitle.Name = "";
			lblTitle.Text = "";

			btnCancel.Hide();
			lblCancel.Hide();
			rule.Hide();

			try
			{
				// Exceptions are caught and logged, so activation still completes and the Done
				// button stays usable when the command fails to start.
				MyController.ExecuteCmd();
			}
			catch ( Exception ex )
			{
				m_log.LogErr( "An error occurred while executing the command. {0}", ex.ToString());
			}
		}
	
		/// <summary>
		/// Empty override: a timeout leaves this screen as it is.
		/// </summary>
		public override void HandleTimeout()
		{}

		/// <summary>
		/// Casts the base Controller on each use. It throws InvalidCastException if the assigned
		/// controller does not implement IController.
		/// </summary>
		private IController MyController { get { return (IController)Controller; } }

		protected override void btnSave_Click(object sender, System.EventArgs e)
		{
			MyController.Continue();
		}
	}
}
