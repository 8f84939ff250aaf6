// Stand-in for the kiosk's media reader hardware (USB, CD-ROM and camera-card readers and their
// media detection), which cannot be had here: it always reports an OK status, and InsertMedia
// plays the part of a medium being put into a watched reader.
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Device;

namespace KioskDevices
{
    /// <summary>
    /// A media reader with media detection. While detection runs, InsertMedia raises
    /// MediaDetectedEvent.
    /// </summary>
    public class MediaReaderDevice : DeviceBase, IMediaDetectionDevice, IMediaDetectEvents, IFileCaptureDevice
    {
        private readonly object _lock = new object();
        private bool _detecting;

        public event MediaDetectedEventHandler MediaDetectedEvent;

        /// <summary>The folders that stand for the reader's drives (setting InputDrives, comma-separated).</summary>
        public string InputDrives
        {
            get { return PathAccessor.Qualify(Cfg.GetString(PrivateConfigurationKey, "InputDrives", "")); }
        }

        protected override bool DoInitDevice()
        {
            _deviceHealthy = true;
            _errorCode = DeviceStatusCode.OK;
            _eventLogger.LogInfo("Media reader stand-in {0} ready", _deviceName);
            return true;
        }

        public void StartMediaDetection(object context, string devices)
        {
            lock (_lock)
            {
                _detecting = true;
            }
            _eventLogger.LogInfo("Media detection started on '{0}'", devices);
        }

        public void StopMediaDetection()
        {
            lock (_lock)
            {
                _detecting = false;
            }
            _eventLogger.LogInfo("Media detection stopped");
        }

        /// <summary>
        /// Tells the device that a medium was inserted: raises MediaDetectedEvent when detection is
        /// running and returns whether it did.
        /// </summary>
        public bool InsertMedia()
        {
            MediaDetectedEventHandler handler;
            lock (_lock)
            {
                if (!_detecting)
                {
                    return false;
                }
                handler = MediaDetectedEvent;
            }
            if (handler != null)
            {
                handler();
            }
            return true;
        }
    }
}
