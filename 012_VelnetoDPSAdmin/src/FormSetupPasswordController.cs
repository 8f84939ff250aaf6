/*
 * Connects the password setup form to a PasswordHelper that holds the settings being edited. The
 * getters and setters pass values straight through to that helper. Save persists the settings and
 * Cancel restores the current ones, and both then return to the previous view. RefreshData reloads
 * the settings without navigating.
 */
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Logging;
using Velneto.DPS.AppObjects;

namespace Velneto.DPS.Admin
{
	/// <summary>
	/// Summary description for SetupPasswordController.
	/// </summary>
	public class FormSetupPasswordController : KioskFormController, FormSetupPassword.IController
	{       
        private LoggingHelper   m_log;
        /// <summary>
        /// One helper instance serves this controller for its whole life, so edits stay in it until
        /// they are saved or restored.
        /// </summary>
        private Velneto.DPS.AppObjects.PasswordHelper m_ConfigHelper;
		public FormSetupPasswordController(Microsoft.ApplicationBlocks.UIProcess.Navigator navigator): base(navigator)
		{
			m_log = new LoggingHelper("DPSFormSetupPassword");
            m_ConfigHelper = new PasswordHelper();
		}
		#region FormSetupPassword.IController Members

		public void SaveBtnClicked()
		{
            m_ConfigHelper.SaveAllSettings();
            // The settings are saved before navigating back, so the previous view sees the new
            // values.
            HandlePrevious();
        }
        public void CancelBtnClicked()
        {
            m_ConfigHelper.RestoreCurrentSettings();
            HandlePrevious();
        }
        public void RefreshData()
        {
            // Discards any unsaved edits but stays on the current view.
            m_ConfigHelper.RestoreCurrentSettings();
        }
		public bool GetPasswordEnabled()
		{
			return m_ConfigHelper.PasswordEnabled;
		}	
		
		public void SetPasswordEnabled(bool bEnabled)
		{
			m_ConfigHelper.PasswordEnabled = bEnabled;
		}

		public string GetPassword()
		{
			return m_ConfigHelper.Password;
		}
	
		public void SetPassword(string strPassword)
		{
			m_ConfigHelper.Password = strPassword;
		}
				
		public string GetSvcPassword()
		{
			return m_ConfigHelper.SvcPassword;
		}
		
		public void SetSvcPassword(string strPassword)
		{
			m_ConfigHelper.SvcPassword = strPassword;
		}
		#endregion
	}
}
