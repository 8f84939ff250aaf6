/*
 * Runs a virtual device that, at startup, reads the hub retailer and store identity, has the hub
 * settings helper verify it, and reports the result as init data events and as RBM health-check
 * alert files. DoInitDevice drives the flow: it caches the IDs, maps the verification status to a
 * normal or error state, sends localized text lines, and then calls AddHealthCheckInfo. On a
 * failing path the chosen error message is kept in rbmErrorString so that AddHealthCheckInfo can
 * put it into the DV_ST2 alert. On success the DV_ST1 alert is written instead.
 */
using System;
using System.Collections.Generic;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.ExternalInterfaceAgent;
using Velneto.RetailPlatform.HUBSettingsHelper;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.RBMSupport;

namespace Velneto.RetailPlatform.HubAndSpokeDevice
{
    /// <summary>
    /// Implements IAddHealthCheckInfoForRBM through AddHealthCheckInfo, which fills parallel name
    /// and value lists.
    /// </summary>
    public class HubAndSpokeDevice : DeviceBase, IAddHealthCheckInfoForRBM
    {
        #region Constructor

        public HubAndSpokeDevice()
            : base()
        {
            _eventLogger = new LoggingHelper("HubAndSpokeDevice");
        }

        #endregion

        #region Device Methods

        protected override bool DoInitDevice()
        {
            // These lists are new on each call. AddHealthCheckInfo fills them as parallel name and
            // value pairs, and they are written out only when the device is in error.
            List<string> names = new List<string>();
            List<string> values = new List<string>();
            
            _eventLogger.LogInfo(string.Format("Initializing virtual device: {0}", _deviceName));
            _deviceHealthy = true;

            // This must run before the switch, because the Build...String helpers read the
            // hubStoreID and hubRetailerID fields filled here. If reading fails, those fields stay
            // empty strings.
            GetHubIdentityInfo();
            HUBSettingsHelper.HUBSettingsHelper.StatusCode hubValidateCode = 
                ValidateHubInformation();
            // The retailer and store failures each send the localized error and then both ID
            // lines. Only the message key differs between the not-a-number case and the
            // out-of-range case.
            switch (hubValidateCode)
            {
                case HUBSettingsHelper.HUBSettingsHelper.StatusCode.RetailerNotNumber:
                    _errorCode = DeviceStatusCode.Error;
                    BuildErrorString("Setup.HubAndSpoke.InvalidRetailerID");
                    break;
                case HUBSettingsHelper.HUBSettingsHelper.
                    StatusCode.RetailIDOutsideAllowableRange:
                    _errorCode = DeviceStatusCode.Error;
                    BuildErrorString("Setup.HubAndSpoke.InvalidRetailerID");
                    break;
                case HUBSettingsHelper.HUBSettingsHelper.StatusCode.StoreNotNumber:
                    _errorCode = DeviceStatusCode.Error;
                    BuildErrorString("Setup.HubAndSpoke.InvalidStoreID");
                    break;
                case HUBSettingsHelper.HUBSettingsHelper.
                    StatusCode.StoreIDOutsideAllowableRange:
                    _errorCode = DeviceStatusCode.Error;
                    BuildErrorString("Setup.HubAndSpoke.InvalidStoreID");
                    break;
                case HUBSettingsHelper.HUBSettingsHelper.StatusCode.SUCCESS:
                    _errorCode = DeviceStatusCode.Normal;
                    SendInitDataEvent(BuildHubRetailerIDInformationString());
                    SendInitDataEvent(BuildHubStoreIDInformationString());

                    // If DateOfLastImport is empty or not in the 14-digit format, ParseExact
                    // throws and the exception is swallowed. ClearRbmAlert is then not reached, so
                    // no DV_ST1 alert is written on that start.
                    try
                    {
                        SendInitDataEvent(BuildLastLoadDateInformationString());
                        ClearRbmAlert();
                    }
                    catch (System.Exception)
                    {
                    }
                    break;
                // This branch handles UNKNOWNERROR, which ValidateHubInformation returns when
                // verification throws, and any other status not listed above. Unlike
                // BuildErrorString, it sends no ID lines.
                default:
                    _errorCode = DeviceStatusCode.Error;
                    string errorMessage = 
                        MediaSupport.Instance.GetTextString("Setup.HubAndSpoke.NetworkError");
                    rbmErrorString = errorMessage;
                    SendInitDataEvent(errorMessage);
                    break;
            }
            // This runs after every branch, so in the error state the DV_ST2 alert carries the
            // rbmErrorString set above.
            AddHealthCheckInfo(names, values);
            return _deviceHealthy;
        }

        #region Event Based RMB stuff.

        /// <summary>
        /// Retailer and store IDs are added first, read live from the settings helper rather than
        /// from the cached fields. The catalog version pair is added only when DateOfLastImport
        /// parses, and in the error state the lists are written as a DV_ST2 component alert.
        /// </summary>
        public void AddHealthCheckInfo(List<string> names, List<string> values)
        {

            string hubTimeDateEntry = "";

            names.Add("hub.retailer.id");
            values.Add(HubRetailerID);

            names.Add("hub.store.id");
            values.Add(HubStoreID);

            try
            {
                DateTime siautTimeDate = DateTime.ParseExact(DateOfLastImport,
                             MANIFEST_VERSION_SEQNO_FORMAT, null);

                // ToString uses the current culture's default date and time pattern, so the stored
                // 14-digit value is reformatted rather than passed through.
                hubTimeDateEntry += siautTimeDate.ToString();

                names.Add("hub.catalog.version");
                values.Add(hubTimeDateEntry);
            }
            catch (System.Exception)
            {

            }

            if (_errorCode == DeviceStatusCode.Error)
            {
                names.Add("display_text");
                // display_text receives the enum name of the status, which is Error in this
                // branch.
                values.Add(_errorCode.ToString());

                names.Add("message_text");
                values.Add(rbmErrorString);

                RBMHelper.WriteComponentAlertMsgFile(RBMName, "DV_ST2", names, values);
            }
        }

        protected void ClearRbmAlert()
        {
            try
            {
                // Writes a DV_ST1 alert with a fixed Device Found message, the counterpart of the
                // DV_ST2 alert written on error. Failures are logged and not rethrown.
                RBMHelper.WriteComponentAlertMsgFile
                    (RBMName, "DV_ST1", "Device Found", string.Empty);

                // This is logged at error level even though the write succeeded.
                _eventLogger.LogErr("ClearRbmAlert");
            }
            catch (System.Exception ex)
            {
                _eventLogger.LogErr("ClearRbmAlert" + " - exception! " + ex.ToString());
            }
        }

        protected string RBMName
        {
            get
            {
                // Reads the RBM Name key from the DeviceManagerValues section and falls back to
                // the device name, which DoInitObject sets to HUBANDSPOKEDEVICE.
                return Cfg.GetString(@"DeviceManagerValues", "RBM Name", 
                    _deviceName);  
            }
        }

        #endregion

        protected override bool DoInitObject()
        {
            // _deviceName feeds the init log line and the RBMName default, so it needs to be set
            // before DoInitDevice runs.
            _deviceName = DEVICENAME;
            return true;
        }

        private string BuildHubStoreIDInformationString()
        {
            string hubIDString = 
                MediaSupport.Instance.GetTextString("Setup.HubAndSpoke.HubStoreID") + ": ";
            hubIDString += hubStoreID;
            return hubIDString;
        }

        private string BuildHubRetailerIDInformationString()
        {
            string hubIDString = 
                MediaSupport.Instance.GetTextString("Setup.HubAndSpoke.HubRetailerID") + ": ";
            hubIDString += hubRetailerID;
            return hubIDString;
        }

        private string BuildLastLoadDateInformationString()
        {
            string hubIDString = 
                MediaSupport.Instance.GetTextString("Setup.HubAndSpoke.CatalogVersion") + " ";
            // Throws FormatException when the stored value is empty or not exactly in the
            // yyyyMMddHHmmss layout. The only caller, in DoInitDevice, catches it.
            DateTime siautTimeDate = DateTime.ParseExact(DateOfLastImport,
                                MANIFEST_VERSION_SEQNO_FORMAT, null);

            hubIDString += siautTimeDate.ToString();
            return hubIDString;
        }

        /// <summary>
        /// Builds a hub identification error string by getting the appropriate
        /// string from media support, sending it to the user interface, and
        /// adding it to the rbmErrorString. Additionally the hub store and
        /// hub retailer IDs are built and sent to the user interface 
        /// by this method
        /// </summary>
        private void BuildErrorString(string errorString)
        {
            string stringMessage = 
                MediaSupport.Instance.GetTextString(errorString);
            // Kept so that AddHealthCheckInfo can send it as message_text in the DV_ST2 alert.
            rbmErrorString = stringMessage;
            SendInitDataEvent(stringMessage);
            SendInitDataEvent(BuildHubRetailerIDInformationString());
            SendInitDataEvent(BuildHubStoreIDInformationString());
        }

        /// <summary>
        /// Copies the live IDs into fields once per initialization. An exception is logged and
        /// leaves the previous values, which are empty strings at first.
        /// </summary>
        private void GetHubIdentityInfo()
        {
            try
            {
                hubStoreID = HubStoreID;
                hubRetailerID = HubRetailerID;
            }
            catch (Exception ex)
            {
                _eventLogger.LogErr("HubAndSpokeDevice.cs ran into an error: " + ex.ToString());
            }
        }

        /// <summary>
        /// Any exception from VerifyHubIdentity becomes UNKNOWNERROR, which DoInitDevice handles in
        /// its default branch.
        /// </summary>
        private HUBSettingsHelper.HUBSettingsHelper.StatusCode ValidateHubInformation()
        {
            try
            {
                Address retailAddress;
                HUBSettingsHelper.HUBSettingsHelper.StatusCode returnValue =
                    new HUBSettingsHelper.HUBSettingsHelper.StatusCode();
                returnValue = 
                    HUBSettingsHelper.HUBSettingsHelper.VerifyHubIdentity(out retailAddress);
                return returnValue;
            }
            catch (Exception ex)
            {
                _eventLogger.LogErr("HubAndSpokeDevice.cs ran into an error: " + ex.ToString());
                return HUBSettingsHelper.HUBSettingsHelper.StatusCode.UNKNOWNERROR;
            }

        }

        #endregion

        #region Properties

        public string DateOfLastImport
        {
            get
            {
                // Returns an empty string when the key is missing, and that value fails ParseExact
                // in both of its callers.
                return Cfg.GetString(hubSettingCatalogPath, 
                                                   catalogLastImport, 
                                                   "");
            }
            set
            {
                Cfg.SetString(hubSettingCatalogPath, 
                              catalogLastImport, 
                              value);
            }
        }

        public string HubRetailerID
        {
            get
            {
                return HUBSettingsHelper.HUBSettingsHelper.HubRetailerId;
            }
        }

        public string HubStoreID
        {
            get
            {
                return HUBSettingsHelper.HUBSettingsHelper.HubStoreId;
            }
        }

        #endregion

        #region Member

        /// <summary>
        /// Fourteen digits for year, month, day, hour, minute and second. It is parsed with a null
        /// provider, so the current culture applies.
        /// </summary>
        static string MANIFEST_VERSION_SEQNO_FORMAT = @"yyyyMMddHHmmss";

        private const string DEVICENAME = "HUBANDSPOKEDEVICE";

        const string hubSettingCatalogPath = @"HubSettingsValues\Catalog\";

        const string catalogLastImport = @"DateOfLastImport";

        string hubRetailerID = "";

        string hubStoreID = "";

        /// <summary>
        /// Stays empty unless a failing status path sets it.
        /// </summary>
        string rbmErrorString = "";
        #endregion
    }
}
