using System;
using System.Windows.Forms;
using Velneto.PM.GUIComponents;
using Velneto.DPS.AppObjects;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Logging;

namespace Velneto.DPS.Admin
{
    /// <summary>
    /// Launches the laminate download view when no orders are active.
    /// </summary>
    internal class FormLaminateDownloadButtonController : ControllerBase, ILaunchUIP, ILaunchNameAssignable
    {
        private LoggingHelper m_log;

        public FormLaminateDownloadButtonController(Navigator navigator)
            : base(navigator)
        {
            m_log = new LoggingHelper("FormLaminateDownloadButtonController");
        }

        ///<summary>
        /// Determines if click actions are allowed to be handled.
        /// </summary>
        public virtual bool CanLaunchUIP()
        {
            bool retVal = false;

            try
            {
                retVal = true;
                
            }
            catch (Exception e)
            {
                m_log.LogErr("CanLaunchUIP: " + e.ToString());
            }

            return retVal;
        }

        /// <summary>
        /// Forwards the controller from the current navigation state into
        /// the next state.
        /// </summary>
        public virtual void LaunchUIP()
        {
            // Check to see if we can allow this navigation here ...
			if (!OrderStatusHelper.Instance.AnyActiveOrders())
			{
				// _launchName comes only from the LaunchName setter and is null until that setter
				// runs.
				Navigate(_launchName);
			}
            else
            {
                KioskMessageBox dialog = new KioskMessageBox();
                dialog.BackgroundDatabaseKey = "Dialog.Background.Alert";
                dialog.MessageDatabaseKey = "FormLaminateDownload.CantEnterActiveOrders";
                dialog.LabelDatabaseKeys = "Common.OK";
                dialog.ButtonDatabaseKeys = "Dialog.Button.OK";
                dialog.TopMost = true;
                dialog.ShowDialog();
            }
        }
        #region ILaunchNameAssignable Members

        private string _launchName;

        public string LaunchName
        {
            set { _launchName = value; }
        }
        #endregion
    }
}
