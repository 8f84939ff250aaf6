/*
 * Decides whether the print-scanner calibration entry can be offered, and navigates to it.
 * CanLaunchUIP asks the device manager for the scanner device and returns true only when that
 * device exists and reports healthy. LaunchUIP navigates to whatever name was last set through
 * LaunchName.
 */
using System;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.DeviceManager;
using Velneto.RetailPlatform.Device;

namespace Velneto.DPS.Admin
{
	public class FormCalPrintScannerButtonController : ControllerBase, ILaunchUIP, ILaunchNameAssignable
	{

		public FormCalPrintScannerButtonController(Navigator navigator) : base(navigator)
		{
            _log = new Velneto.RetailPlatform.Logging.LoggingHelper("FormCalPrintScannerButtonController");
		}

		public virtual bool CanLaunchUIP()
        {
            bool canLaunch = false;
            try
            {
                // Any exception from the lookup is logged and treated as not launchable.
                IDevice dev = DeviceManager.Instance.GetDevice(DEVICE_NAME);
                if ((null != dev) && (dev.DeviceHealthy))
                {
                    canLaunch = true;
                }
            }
            catch (Exception ex)
            {
                _log.LogErr("CanLaunchUIP: " + ex.ToString());
            }

            return canLaunch;
        }

		public virtual void LaunchUIP()
		{
            // Uses the name stored by the LaunchName setter, so that must be assigned before
            // launching.
            Navigate(_launchName);
		}

        #region ILaunchNameAssignable Members
        public String LaunchName
        {
            set{ _launchName = value; }
        }
        #endregion

        #region Private Members
        private const string DEVICE_NAME = "PRINTSCANNERDEVICE";
        private String _launchName;
        private Velneto.RetailPlatform.Logging.LoggingHelper _log = new Velneto.RetailPlatform.Logging.LoggingHelper("FormCalPrintScannerButtonController");
        #endregion	
	
	}
}
