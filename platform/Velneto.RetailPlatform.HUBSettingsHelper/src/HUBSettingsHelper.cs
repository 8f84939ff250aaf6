using System;
using System.Net;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.ExternalInterfaceAgent;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.HUBSettingsHelper
{
    /// <summary>
    /// The kiosk's identity in the hub-and-spoke network: its retailer and store IDs (settings
    /// HubSettingsValues\HubRetailerId and HubStoreId), checked against the hub server whose base
    /// URL is HubSettingsValues\HubServerUrl.
    /// </summary>
    public static class HUBSettingsHelper
    {
        public enum StatusCode
        {
            SUCCESS,
            RetailerNotNumber,
            RetailIDOutsideAllowableRange,
            StoreNotNumber,
            StoreIDOutsideAllowableRange,
            UNKNOWNERROR
        }

        private const string KEY = "HubSettingsValues";
        private static readonly LoggingHelper s_log = new LoggingHelper("HUBSettingsHelper");

        public static string HubRetailerId
        {
            get { return Cfg.GetString(KEY, "HubRetailerId", ""); }
        }

        public static string HubStoreId
        {
            get { return Cfg.GetString(KEY, "HubStoreId", ""); }
        }

        /// <summary>
        /// Both IDs must be positive numbers; the hub server then gives the store's address.
        /// UNKNOWNERROR when the hub cannot be reached or does not know the store.
        /// </summary>
        public static StatusCode VerifyHubIdentity(out Address retailAddress)
        {
            retailAddress = null;
            long retailer, store;
            if (!long.TryParse(HubRetailerId, out retailer))
                return StatusCode.RetailerNotNumber;
            if (retailer <= 0)
                return StatusCode.RetailIDOutsideAllowableRange;
            if (!long.TryParse(HubStoreId, out store))
                return StatusCode.StoreNotNumber;
            if (store <= 0)
                return StatusCode.StoreIDOutsideAllowableRange;
            try
            {
                using (WebClient client = new WebClient())
                {
                    string text = client.DownloadString(Cfg.GetString(KEY, "HubServerUrl", "") + "/retailers/" + retailer + "/stores/" + store + "/address");
                    retailAddress = new Address { Lines = text.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries) };
                }
                return StatusCode.SUCCESS;
            }
            catch (Exception ex)
            {
                s_log.LogErr("Hub identity {0}/{1} not verified: {2}", retailer, store, ex.Message);
                return StatusCode.UNKNOWNERROR;
            }
        }
    }
}
