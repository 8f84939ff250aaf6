/*
 * Holds the banner name and store ID edited on a remote-management license setup form, loading
 * them and their length limits from a RemoteMgrSetupSettings instance and writing them back
 * through it. EnteringForm fills the cached fields, the get and set pairs let the form read and
 * change them, and SaveAllSettings pushes both values to the helper before asking it to save.
 * Country code, K number, retailer address and server name are looked up again on each call rather
 * than cached.
 */
using System;
using Microsoft.ApplicationBlocks.UIProcess;
using System.Windows.Forms;
using Logging = Velneto.RetailPlatform.Logging;
using Velneto.PM.AppObjects;

namespace Velneto.PM.Views.RemoteManagementSetup
{
    public class FormRMForceLicenseSetupController : KioskFormController, FormRMForceLicenseSetup.IController
    {
        private Logging.LoggingHelper _logger;
        /// <summary>
        /// One helper per controller, created in the constructor; every load and save goes through
        /// it.
        /// </summary>
        private Velneto.PM.AppObjects.RemoteMgrSetupSettings helperClass;

        private String rmBannerName;
        private String rmStoreID;
        /// <summary>
        /// Both limits stay 0 until EnteringForm runs, so reading them earlier returns 0.
        /// </summary>
        private int maxBannerNameLength;
        private int maxStoreIDLength;

        public FormRMForceLicenseSetupController(Navigator navigator)
            : base(navigator)
        {
            _logger = new Logging.LoggingHelper("FormRMForceLicenseSetupController");
            helperClass = new RemoteMgrSetupSettings();
        }
        
        public String getBannerName()
        {
            // Null until EnteringForm or setBannerName assigns it.
            return rmBannerName;
        }

        public void setBannerName(String bName)
        {
            rmBannerName = bName;
        }

        public String getStoreID()
        {
            return rmStoreID;
        }

        public void setStoreID(String storeID)
        {
            rmStoreID = storeID;
        }

        public int getMaxBannerNameLength()
        {
            return maxBannerNameLength;
        }

        public int getMaxStoreIDLength()
        {
            return maxStoreIDLength;
        }

        public String getCountryCode()
        {
            // Stays empty when no setting has key CountryCode; the break makes the first match
            // win.
            String countryCodeVal = "";

            foreach (RetailerSettings.RetailerSettingsDefinition setting in RetailerSettings.Available)
            {
                if (setting.KeyName == "CountryCode")
                {
                    countryCodeVal = setting.KeyValue;
                    break;
                }
            }

            return countryCodeVal;
        }

        public String getKNumber()
        {
            RetailerSettings.RetailerSettingsDefinition kNumberSetting = new RetailerSettings.RetailerSettingsDefinition("Knumber", RetailerSettings.KNUMBER_PATH);
            
            return kNumberSetting.CurrentValue;
        }

        public String getRetailerAddress()
        {
            String storeStreet = "";
            String storeCity = "";
            String storeState = "";

            // Unlike getCountryCode there is no break, so a duplicate key later in the list
            // overwrites an earlier value.
            foreach (RetailerSettings.RetailerSettingsDefinition setting in RetailerSettings.Available)
            {
                if (setting.KeyName == "StoreAddr1")
                {
                    storeStreet = setting.KeyValue;
                }
                if (setting.KeyName == "StoreCity")
                {
                    storeCity = setting.KeyValue;
                }
                if (setting.KeyName == "StoreState")
                {
                    storeState = setting.KeyValue;
                }
            }

            // Missing parts stay empty, so with only StoreCity "Springfield" the result is
            // ",Springfield,".
            return storeStreet + "," + storeCity + "," + storeState;
        
        }

        public String getServerName()
        {
            return helperClass.getServerName();
        }

        public virtual void EnteringForm()
        {
            // Replaces any values set before entry with the helper's current values.
            rmBannerName = helperClass.getBannerName();
            rmStoreID = helperClass.getStoreID();
            maxBannerNameLength = helperClass.getBannerNameMaxLgth();
            maxStoreIDLength = helperClass.getStoreIDMaxLgth();
        }

        public Boolean SaveAllSettings()
        {
            // The cached values are copied into the helper first, so its SaveAllSettings stores
            // what the form edited.
            helperClass.setBannerName(rmBannerName);
            helperClass.setStoreID(rmStoreID);
            helperClass.SaveAllSettings();

            // The result is true whenever the calls above return without throwing.
            return true;
        }

        public override void HandleAction()
        {
            base.HandleAction();
        }
    }
}
