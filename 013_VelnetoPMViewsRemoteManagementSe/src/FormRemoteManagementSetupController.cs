/*
 * Caches remote management settings for the setup form: EnteringForm loads server name, port,
 * banner name, store ID and three length limits from a RemoteMgrSetupSettings helper. The form
 * reads and changes those cached values through getters and setters, and SaveAllSettings writes
 * four of them back through the same helper. Country code and K number are instead looked up in
 * RetailerSettings.Available on every call.
 */
using System.Windows.Forms;
using System.Net.Sockets;
using System.Security;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.AppObjects;
using Velneto.PM.CommonForms;
using Velneto.PM.EnablerManagement;
using Velneto.PM.GUIComponents;
using Velneto.PM.JobScheduler;
using Velneto.PM.Views.Keyboards;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.RBMSupport;

namespace Velneto.PM.Views.RemoteManagementSetup {
  /// <summary>
  /// This is the Controller for the Remote Management Setup 
  /// </summary>
  public class FormRemoteManagementSetupController : Velneto.PM.GUIComponents.SetupKioskFormController, FormRemoteManagementSetup.IController
    {
        readonly LoggingHelper _logger;
        #region ivars

        /// <summary>
        /// One instance, created in the constructor, is both the source read by EnteringForm and
        /// the sink written by SaveAllSettings.
        /// </summary>
        RemoteMgrSetupSettings helperClass;

        /// <summary>
        /// Holders for the remote management settings
        /// </summary>
        private string rmServerName;
        /// <summary>
        /// These stay null or 0 until EnteringForm runs; setters change only this cache until
        /// SaveAllSettings is called.
        /// </summary>
        private string rmPortNum;
        private string rmBannerName;
        private string rmStoreID;
        private string rmCountryCode;
        private string rmKNumber;
        /// <summary>
        /// Loaded in EnteringForm and exposed only through getters; nothing here writes them back.
        /// </summary>
        private int rmHostNameMaxLgth;
        private int rmHostPortMaxLgth;
        private int rmLocationInfoMaxLgth;

        #endregion


        #region Constructor

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="navigator"></param>
        public FormRemoteManagementSetupController( Navigator navigator ) : base( navigator )
        {
          _logger = new LoggingHelper( "FormRemoteManagementSetupController" );

          helperClass = new RemoteMgrSetupSettings();
        }

        #endregion


        #region Setters and Getters

        public string getServerName()
        {
            return rmServerName;
        }

        public void setServerName(string sName)
        {
            rmServerName = sName;
        }

        public string getPortNumber()
        {
            return rmPortNum;
        }

        public void setPortNumber(string pNum)
        {
            rmPortNum = pNum;
        }

        public int getHostNameMaxLgth()
        {
            return rmHostNameMaxLgth;
        }

        public int getHostPortMaxLgth()
        {
            return rmHostPortMaxLgth;
        }

        public int getLocationInfoMaxLgth()
        {
            return rmLocationInfoMaxLgth;
        }

        public string getBannerName()
        {
            return rmBannerName;
        }

        public string getStoreID()
        {
            return rmStoreID;
        }

        public void setBannerName(string bannerName)
        {
            rmBannerName = bannerName;
        }

        public void setStoreID(string storeID)
        {
            rmStoreID = storeID;
        }

        public string getCountryCode()
        {
            // Stops at the first entry whose KeyName is exactly "CountryCode". If none matches,
            // the previously cached value, null at first, is returned.
            foreach (RetailerSettings.RetailerSettingsDefinition rsd in Velneto.PM.AppObjects.RetailerSettings.Available)
            {
                if (rsd.KeyName == "CountryCode")
                {
                    rmCountryCode = rsd.KeyValue;
                    break;
                }
            }
            return rmCountryCode;
        }

        public string getKNumber()
        {
            // Same scan for the key "Knumber", with the same fallback to the last cached value.
            foreach (RetailerSettings.RetailerSettingsDefinition rsd in Velneto.PM.AppObjects.RetailerSettings.Available)
            {
                if (rsd.KeyName == "Knumber")
                {
                    rmKNumber = rsd.KeyValue;
                    break;
                }
            }
            return rmKNumber;
        }

        #endregion Setters and Getters


        #region Database loading
        /// <summary>
        /// Writes server name, port, banner name and store ID, then returns true whatever the
        /// helper's own save does.
        /// </summary>
        public bool SaveAllSettings()
        {
            helperClass.setServerName(rmServerName);
            helperClass.setPortNum(rmPortNum);
            helperClass.setBannerName(rmBannerName);
            helperClass.setStoreID(rmStoreID);
            helperClass.SaveAllSettings();
            return true;
        }
        #endregion Database loading

        #region Connection event handlers
        /// <summary>
        /// Reloads every cached field from the helper, discarding any set* values not yet saved; it
        /// is virtual so subclasses can change the load.
        /// </summary>
        public virtual void EnteringForm()
        {
            rmServerName = helperClass.getServerName();
            rmPortNum = helperClass.getPortNum();
            rmBannerName = helperClass.getBannerName();
            rmStoreID = helperClass.getStoreID();
            rmHostNameMaxLgth = helperClass.getHostNameMaxLgth();
            rmHostPortMaxLgth = helperClass.getHostPortMaxLgth();
            rmLocationInfoMaxLgth = helperClass.getLocationInfoMaxLgth();
        }
        #endregion Connection event handlers

    }
}
