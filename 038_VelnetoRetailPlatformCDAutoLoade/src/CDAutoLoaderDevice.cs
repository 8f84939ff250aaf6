/*
 * Brings up a CD autoloader through a COM-based CD authoring component and reports its health to
 * the device framework. DoInitObject reads the retry and manufacturer settings, creates the
 * component and polls it until it reports ready. DoInitDevice relies on the component that
 * DoInitObject stored in _cdInfo, so it must run afterwards. It resets the drives, checks that the
 * reported manufacturer matches the configured one, unloads any media and sends the autoloader's
 * drive address. Problems in DoInitDevice are logged and recorded in _deviceHealthy and _errorCode
 * rather than returned as false.
 */
using EPXCDALARMAUTHORINGLib;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.Logging;
using System;

namespace Velneto.RetailPlatform.CDAutoLoaderDevice
{
    public class CDAutoLoaderDevice : DeviceBase
    {
        private const string RETRY_VALUE_NAME = "CDAuthoringRetries";
        private const string RETRY_WAIT_VALUE_NAME = "CDAuthoringRetryWaitTime";
        private const string MANUFACTURER_VALUE_NAME = "Manufacturer";
        /// <summary>
        /// Created in DoInitObject and reused by DoInitDevice and CheckManufacturer.
        /// </summary>
        IEpxCDDeviceInfo _cdInfo;
        /// <summary>
        /// Maximum readiness checks, 3 by default. A value of zero or less skips polling, so
        /// initialisation fails.
        /// </summary>
        int _totalRetries;
        int _retryWaitTime;
        /// <summary>
        /// Expected maker. Unknown never matches a device, which leaves the device Critical.
        /// </summary>
        private Manufacturer _manufacturer;

        private enum Manufacturer
        {
            Unknown = 0,
            MicroOrbit,
            DataTronics,
            Acronova
        }

        public CDAutoLoaderDevice() : base() { }

        protected override bool DoInitObject()
        {
            try
            {
                LoadConfigData();

                _cdInfo = new EpxCDAuthoringCollectionClass();

                bool bResult = false;
                int retryCount = 0;

                // With the defaults of 3 and 1000 ms, a component that never becomes ready is
                // queried three times with two one-second sleeps between the checks.
                while (bResult == false && retryCount < _totalRetries)
                {
                    bResult = _cdInfo.IsCDAuthoringComponentInitialized();
                    retryCount++;

                    // No sleep follows the last attempt, so failure is reported without an extra
                    // wait.
                    if ((bResult == false) && (retryCount < _totalRetries))
                    {
                        System.Threading.Thread.Sleep(_retryWaitTime);
                    }
                }

                if (bResult == false)
                {
                    _eventLogger.LogEvent(EventSeverity.Error, EventCategory.DeviceStatus,
                        "CDAuthoring not initialized");
                    return false;
                }
            }
            catch (Exception e)
            {
                // Also catches failures from LoadConfigData, such as a manufacturer name that is
                // not an enum member.
                _eventLogger.LogEvent(EventSeverity.Error, EventCategory.DeviceStatus,
                "Error creating Hopmanager" + e.ToString());
                return false;
            }
            
            return true;
        }

        protected override bool DoInitDevice()
        {
            // Starts pessimistic, so every path that doesn't reach the success block leaves the
            // device Critical.
            _deviceHealthy = false;
            _errorCode = DeviceStatusCode.Critical;



            if (_cdInfo.IsCDAuthoringComponentInitialized())
            {
                try
                {
                    _cdInfo.ResetCDDevices();
                }
                catch (Exception e)
                {
                    // A failed reset is only logged, and the autoloader checks still run.
                    _eventLogger.LogEvent(EventSeverity.Error, EventCategory.DeviceStatus,
                        "Error Reset CD Devices" + e.ToString());
                }
                try
                {
                    if (_cdInfo.IsAutoLoaderAvailable())
                    {
                        try
                        {
                            if (!CheckManufacturer())
                            {
                                _deviceHealthy = false;
                                _errorCode = DeviceStatusCode.Critical;
                                // Returns true even on a mismatch because the result is carried by
                                // the status fields. Media is not unloaded for a device of the
                                // wrong make.
                                return true;
                            }

                            _cdInfo.AutoLoaderUnloadMedia();

                            String drive = null;
                            _cdInfo.GetAutoLoaderAddress(ref drive);
                            if (drive != null)
                            {
                                // The init event is sent only when the component returned an
                                // address.
                                SendInitDataEvent(drive);
                            }

                            _deviceHealthy = true;
                            _errorCode = DeviceStatusCode.Normal;
                        }
                        catch (Exception e)
                        {
                            _eventLogger.LogEvent(EventSeverity.Error, EventCategory.DeviceStatus,
                                "Error unloading autoloader media: " + e.ToString());
                            _deviceHealthy = false;
                            // A failure while unloading or reading the address is reported as a
                            // communication error rather than Critical.
                            _errorCode = DeviceStatusCode.CommunicationError;
                        }
                    }
                    else
                    {
                        _eventLogger.LogEvent(EventSeverity.Error, EventCategory.DeviceStatus,
                            "Autoloader not available");
                    }
                }
                catch (Exception e)
                {
                    _eventLogger.LogEvent(EventSeverity.Error, EventCategory.DeviceStatus,
                        "Error checking autoloader" + e.ToString());
                }

            }
            else
            {
                _eventLogger.LogEvent(EventSeverity.Error, EventCategory.DeviceStatus,
                    "CDAuthoring not initialized");                
            }


            // Always true. Callers must read _deviceHealthy and _errorCode to learn the outcome.
            return true;
        }

        private void LoadConfigData()
        {
            _totalRetries = Cfg.GetInt(PrivateConfigurationKey, RETRY_VALUE_NAME, 3);
            _retryWaitTime = Cfg.GetInt(PrivateConfigurationKey,RETRY_WAIT_VALUE_NAME, 1000);
            string manufacturer = Cfg.GetString(PrivateConfigurationKey, MANUFACTURER_VALUE_NAME, Manufacturer.Unknown.ToString());
            // Matching ignores case, so "unknown" or "UNKNOWN" parse as well. A name outside the
            // enum makes Enum.Parse throw.
            _manufacturer = (Manufacturer)Enum.Parse(typeof(Manufacturer), manufacturer, true);
        }

        /// <summary>
        /// Returns true only when the configured maker equals the maker reported by the component.
        /// </summary>
        private bool CheckManufacturer()
        {
            bool manufacturerFound = false;
            // This explicit cast throws if the component lacks the second interface. That
            // exception is caught in DoInitDevice and reported as a communication error.
            IEpxCDDeviceInfo2 tmpInfo = (IEpxCDDeviceInfo2)_cdInfo;
            Epx_DVDCD_DeviceManufacture man = new Epx_DVDCD_DeviceManufacture();
            if (tmpInfo != null)
            {
                tmpInfo.GetDeviceManufacture(ref man);                
                if (_manufacturer == Manufacturer.MicroOrbit)
                {
                    if (man == Epx_DVDCD_DeviceManufacture.Epx_DVDCD_DeviceManufacture_MicroOrbit)
                    {
                        manufacturerFound = true;
                    }
                }
                else if (_manufacturer == Manufacturer.DataTronics)
                {
                    if (man == Epx_DVDCD_DeviceManufacture.Epx_DVDCD_DeviceManufacture_Datatronics)
                    {
                        manufacturerFound = true;
                    }
                }
                else if (_manufacturer == Manufacturer.Acronova)
                {
                    if (man == Epx_DVDCD_DeviceManufacture.Epx_DVDCD_DeviceManufacture_1Acronova)
                    {
                        manufacturerFound = true;
                    }
                }

            }

            // Stays false for Unknown, since no branch handles that value.
            return manufacturerFound;
        }
    }
}
