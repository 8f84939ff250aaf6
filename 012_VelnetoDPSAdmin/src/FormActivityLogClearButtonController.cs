/*
 * Asks the user to confirm, then clears the stored activity log and records in configuration when
 * this was done. CanLaunchUIP always allows launching. LaunchUIP shows a Cancel/OK kiosk dialog
 * and returns on Cancel. Otherwise it clears through ActivityReport, logs the previous and new
 * clear times, and stores the new time. All exceptions are logged and swallowed, so callers never
 * see a failure.
 */
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Config;

namespace Velneto.DPS.Admin
{
	/// <summary>
	/// Summary description for FormActivityLogClearButtonController.
	/// </summary>
	public class FormActivityLogClearButtonController : ControllerBase, ILaunchUIP, ILaunchNameAssignable
	{
		private LoggingHelper m_log = null;
		public FormActivityLogClearButtonController(Navigator navigator) : base(navigator)
		{
			m_log = new LoggingHelper("FormActivityLogClearButtonController");
		}

		#region Public Methods

		public virtual bool CanLaunchUIP()
		{
			return true;
		}

		public virtual void LaunchUIP()
		{
			try
			{
				// Ask for verification
				KioskMessageBox mBox = new KioskMessageBox();
				mBox.TextColor = System.Drawing.Color.FromArgb(72,72,72);
				// Cancel is listed first in both key lists, so the ButtonPressed index 0 checked
				// below is the Cancel button.
				mBox.LabelDatabaseKeys = "Common.Cancel,Common.OK";
				mBox.ButtonDatabaseKeys = "Dialog.Button.Cancel,Dialog.Button.OK";
				mBox.BackgroundDatabaseKey = "Dialog.Background.Question";
				mBox.MessageDatabaseKey = "FormActivityLogMain.msgConfirmClear";
				mBox.ShowDialog();

				if(mBox.ButtonPressed == 0)
					return;	// cancel was pressed
				                    
				//
				// clear the log
				//
				Velneto.PM.ActivityReport.ActivityReport ar = new Velneto.PM.ActivityReport.ActivityReport();
							
				bool b = ar.ClearDBActivity();
				// A false result only logs a warning and the timestamp is still updated.
				if(b == false)
				{
					m_log.LogWarn("ActivityReport.ClearDBActivity() returned false. Continuing ...");
				}

				// The previous value is read before it is overwritten so the log line can show
				// both times.
				string prevClearTime = Cfg.GetString("TimeStampPrivateValues", "ActivityLogCleared");
				// The invariant culture keeps the stored text in the same format whatever the
				// machine's locale.
				string nowClearTime = System.DateTime.Now.ToString("G", System.Globalization.DateTimeFormatInfo.InvariantInfo);
				m_log.LogInfo("Cleared:{0}, Last Cleared:{1}", nowClearTime, prevClearTime);
				Cfg.SetString("TimeStampPrivateValues", "ActivityLogCleared", nowClearTime);
			}
			catch(System.Exception eX)
			{
				m_log.LogErr("An error occurred while clearing the activity log. {0}", eX.ToString());
			}
		}

		#endregion

		#region ILaunchNameAssignable Members
		private string _launchName;

		public string LaunchName
		{
			set{	_launchName = value;	}
		}
		#endregion
	}
}
