using System;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.Device
{
    /// <summary>
    /// Handler of DeviceBase.InitDataEvent: a line of text that a device reports while it initialises.
    /// </summary>
    public delegate void DeviceInitDataEventHandler(IDevice device, string text);

    /// <summary>
    /// Base of the device classes that the DeviceManager creates from settings. InitObject gives the
    /// device its name and its private settings key and runs DoInitObject; InitDevice runs
    /// DoInitDevice, but only after DoInitObject succeeded.
    /// </summary>
    public abstract class DeviceBase : IDevice
    {
        protected string _deviceName;
        protected bool _deviceHealthy;
        protected DeviceStatusCode _errorCode = DeviceStatusCode.NotInitialized;
        protected LoggingHelper _eventLogger;

        private string _privateConfigurationKey;
        private bool _objectInitialized;

        /// <summary>Raised by SendInitDataEvent.</summary>
        public event DeviceInitDataEventHandler InitDataEvent;

        protected DeviceBase()
        {
            _eventLogger = new LoggingHelper(GetType().Name);
        }

        public string DeviceName
        {
            get { return _deviceName; }
        }

        public bool DeviceHealthy
        {
            get { return _deviceHealthy; }
        }

        public DeviceStatusCode StatusCode
        {
            get { return _errorCode; }
        }

        /// <summary>The key path of this device's own settings.</summary>
        protected string PrivateConfigurationKey
        {
            get { return _privateConfigurationKey; }
        }

        /// <summary>
        /// Names the device and its settings key, then runs DoInitObject. A failure (false or an
        /// exception) leaves the device Critical, and InitDevice will not run.
        /// </summary>
        public bool InitObject(string deviceName, string privateConfigurationKey)
        {
            _deviceName = deviceName;
            _privateConfigurationKey = privateConfigurationKey;
            try
            {
                _objectInitialized = DoInitObject();
            }
            catch (Exception ex)
            {
                _eventLogger.LogErr("InitObject {0}: {1}", _deviceName, ex);
                _objectInitialized = false;
            }
            if (!_objectInitialized)
            {
                _deviceHealthy = false;
                _errorCode = DeviceStatusCode.Critical;
            }
            return _objectInitialized;
        }

        /// <summary>
        /// Runs DoInitDevice, which sets DeviceHealthy and StatusCode. An exception leaves the device
        /// Critical.
        /// </summary>
        public bool InitDevice()
        {
            if (!_objectInitialized)
            {
                _eventLogger.LogWarn("InitDevice {0}: the device object was not initialized", _deviceName);
                return false;
            }
            try
            {
                return DoInitDevice();
            }
            catch (Exception ex)
            {
                _eventLogger.LogErr("InitDevice {0}: {1}", _deviceName, ex);
                _deviceHealthy = false;
                _errorCode = DeviceStatusCode.Critical;
                return false;
            }
        }

        /// <summary>Creates what the device needs; false when it cannot be used at all.</summary>
        protected virtual bool DoInitObject()
        {
            return true;
        }

        /// <summary>Checks the hardware and sets _deviceHealthy and _errorCode.</summary>
        protected virtual bool DoInitDevice()
        {
            _deviceHealthy = true;
            _errorCode = DeviceStatusCode.OK;
            return true;
        }

        /// <summary>Reports a line of initialisation data (a drive, an ID) to the listeners.</summary>
        protected void SendInitDataEvent(string text)
        {
            DeviceInitDataEventHandler handler = InitDataEvent;
            if (handler != null)
            {
                handler(this, text);
            }
        }
    }
}
