/*
 * Opens whatever screen name was assigned through LaunchName. CanLaunchUIP reports that launching
 * is allowed. LaunchUIP passes the stored name to Navigate, so LaunchName has to be set before
 * LaunchUIP runs.
 */
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Logging;

namespace Velneto.DPS.Admin
{
    /// <summary>
    /// Summary description for FormLabManagerMainButtonController.
    /// </summary>
    internal class FormLabManagerMainButtonController : ControllerBase, ILaunchUIP, ILaunchNameAssignable
    {
        private LoggingHelper m_log = null;
        public FormLabManagerMainButtonController(Navigator navigator) : base(navigator)
        {
            m_log = new LoggingHelper("FormPickupTimeSetupButtonController");
        }

        #region Public Methods

        public virtual bool CanLaunchUIP()
        {
            bool b = false;
            try
            {
                b = true;
            }
            catch(System.Exception e)
            {
                m_log.LogErr("CanLaunchUIP: " + e.ToString());
            }

            return b;
        }

        public virtual void LaunchUIP()
        {
           // Navigates by the name stored through the LaunchName setter.
           Navigate(_launchName);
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
