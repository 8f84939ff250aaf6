// Stand-ins for the kiosk's capture devices that the select-files screen reads: a card/USB reader
// (a folder stands for its drive) and the online photo-service device (its connector serves the
// albums of a folder, see FolderPhotoConnector).
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.Device.IPR;
using Velneto.RetailPlatform.IPRConnector;

namespace FileSelectDevices
{
    /// <summary>
    /// A removable-media reader; its current drive is the folder of the setting Drive.
    /// </summary>
    public class FileCaptureDevice : DeviceBase, IFileCaptureDevice3, IRemovableMedia
    {
        public string CurrentDrive
        {
            get { return PathAccessor.Qualify(Cfg.GetString(PrivateConfigurationKey, "Drive", "")); }
        }

        protected override bool DoInitDevice()
        {
            _deviceHealthy = true;
            _errorCode = DeviceStatusCode.OK;
            return true;
        }
    }

    /// <summary>
    /// The online photo-service device; the screen reads its private _connector.
    /// </summary>
    public class IprCaptureDevice : DeviceBase, IIPRCaptureDevice
    {
        private IIprConnectorPhoto _connector;

        /// <summary>The most pictures a customer may take from the account (setting ImageTransferLimit, 0 for none).</summary>
        public int ImageTransferLimit
        {
            get { return Cfg.GetInt(PrivateConfigurationKey, "ImageTransferLimit", 0); }
        }

        public SearchCriteria TheSearchCriteria
        {
            get { return new SearchCriteria { SearchFocus = SearchCriteriaTypes.eSearchByAlbum }; }
        }

        protected override bool DoInitDevice()
        {
            _connector = new FolderPhotoConnector(PathAccessor.Qualify(Cfg.GetString(PrivateConfigurationKey, "AccountFolder", "")));
            _deviceHealthy = true;
            _errorCode = DeviceStatusCode.OK;
            return true;
        }
    }
}
