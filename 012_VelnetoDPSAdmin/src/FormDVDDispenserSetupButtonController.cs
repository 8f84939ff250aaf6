/*
 * Decides whether an admin button may launch, and launches it. CanLaunchUIP reports whether the
 * "DVDAutoloader" device is enabled, and treats any exception as disabled after logging it.
 * LaunchUIP navigates to whatever name was last written through LaunchName.
 */
using System;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.EnablerManagement;
using Velneto.RetailPlatform.Logging;

namespace Velneto.DPS.Admin
{
    public class FormDVDDispenserSetupButtonController : ControllerBase, ILaunchUIP, ILaunchNameAssignable
    {
        LoggingHelper m_log;
        private string _launchName;

        public FormDVDDispenserSetupButtonController(Navigator navigator)
            : base(navigator)
        {
            m_log = new LoggingHelper("FormDVDDispenserSetupButtonController");
        }

        public virtual bool CanLaunchUIP()
        {
            // Starts false, so a failed check leaves the launch unavailable.
            bool enabled = false;
            try
            {
                enabled = EnablerManager.IsDeviceEnabled("DVDAutoloader");
            }
            catch (Exception ex)
            {
                m_log.LogErr("CanLaunchUIP: " + ex.ToString());
            }

            return enabled;
        }

        public virtual void LaunchUIP()
        {
            this.Navigate(this._launchName);
        }

        /// <summary>
        /// This property is write-only, and it must be set before LaunchUIP, or Navigate receives
        /// null.
        /// </summary>
        public string LaunchName { set { _launchName = value; } }
    }
}
