using System;
using System.Collections.Generic;
using System.Reflection;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.DeviceManager
{
    /// <summary>
    /// Creates the kiosk's devices from settings and holds them. Each sub-key of
    /// DeviceManagerValues\Devices is one device: the key's name is the device name, its Type value
    /// the assembly-qualified name of the device class, and the key itself the device's private
    /// settings key. The first use of Instance creates the devices (InitObject) and runs one
    /// initialisation pass (InitDevices).
    /// </summary>
    public class DeviceManager
    {
        public const string DevicesKey = @"DeviceManagerValues\Devices";
        public const string TypeValueName = "Type";

        private static readonly object s_lock = new object();
        private static DeviceManager s_instance;

        private readonly List<IDevice> _devices = new List<IDevice>();
        private readonly LoggingHelper _log = new LoggingHelper("DeviceManager");

        /// <summary>Raised during InitDevices; handlers run on the initialising thread.</summary>
        public event DeviceManagerEventHandler DeviceManagerEvent;

        private DeviceManager()
        {
            LoadDevices();
        }

        public static DeviceManager Instance
        {
            get
            {
                lock (s_lock)
                {
                    if (s_instance == null)
                    {
                        s_instance = new DeviceManager();
                        s_instance.InitDevices();
                    }
                    return s_instance;
                }
            }
        }

        /// <summary>The name of the capture device that the current screen works with.</summary>
        public static string CurrentCaptureDevice { get; set; }

        /// <summary>The device of that name (ignoring case), or null.</summary>
        public IDevice GetDevice(string deviceName)
        {
            lock (_devices)
            {
                foreach (IDevice device in _devices)
                {
                    if (string.Equals(device.DeviceName, deviceName, StringComparison.OrdinalIgnoreCase))
                    {
                        return device;
                    }
                }
            }
            return null;
        }

        /// <summary>The devices that are of that class or implement that interface; empty when none.</summary>
        public IDevice[] GetDevices(Type type)
        {
            List<IDevice> found = new List<IDevice>();
            if (type != null)
            {
                lock (_devices)
                {
                    foreach (IDevice device in _devices)
                    {
                        if (type.IsInstanceOfType(device))
                        {
                            found.Add(device);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Runs InitDevice on every device, in settings order, raising InitStart, then
        /// DeviceHwStatusChanged for each device, then InitEnd.
        /// </summary>
        public void InitDevices()
        {
            IDevice[] devices;
            lock (_devices)
            {
                devices = _devices.ToArray();
            }

            RaiseEvent(DeviceManagerEventArgs.DeviceManagerEventType.InitStart, null, DeviceStatusCode.OK, null);
            foreach (IDevice device in devices)
            {
                bool result = false;
                try
                {
                    result = device.InitDevice();
                }
                catch (Exception ex)
                {
                    _log.LogErr("InitDevice {0}: {1}", device.DeviceName, ex);
                }
                _log.LogInfo("Device {0}: init {1}, healthy {2}, status {3}", device.DeviceName, result, device.DeviceHealthy, device.StatusCode);
                RaiseEvent(DeviceManagerEventArgs.DeviceManagerEventType.DeviceHwStatusChanged, device.DeviceName, device.StatusCode, null);
            }
            RaiseEvent(DeviceManagerEventArgs.DeviceManagerEventType.InitEnd, null, DeviceStatusCode.OK, null);
        }

        private void LoadDevices()
        {
            foreach (string name in Cfg.GetSubKeyNames(DevicesKey))
            {
                string key = DevicesKey + @"\" + name;
                string typeName = Cfg.GetString(key, TypeValueName);
                try
                {
                    Type type = FindType(typeName);
                    if (type == null || !typeof(IDevice).IsAssignableFrom(type))
                    {
                        _log.LogErr("Device {0}: type '{1}' not found or not a device", name, typeName);
                        continue;
                    }

                    IDevice device = (IDevice)Activator.CreateInstance(type);
                    DeviceBase deviceBase = device as DeviceBase;
                    if (deviceBase != null)
                    {
                        deviceBase.InitDataEvent += OnDeviceInitData;
                        if (!deviceBase.InitObject(name, key))
                        {
                            _log.LogWarn("Device {0}: InitObject failed", name);
                        }
                    }
                    lock (_devices)
                    {
                        _devices.Add(device);
                    }
                    _log.LogInfo("Device {0} created as {1}", device.DeviceName ?? name, type.FullName);
                }
                catch (Exception ex)
                {
                    _log.LogErr("Device {0}: cannot create '{1}': {2}", name, typeName, ex);
                }
            }
        }

        /// <summary>
        /// The type of an assembly-qualified name, loading its assembly from the program's folder;
        /// else a type of that full name in an assembly already loaded.
        /// </summary>
        private static Type FindType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }
            Type type = Type.GetType(typeName, false, true);
            if (type != null)
            {
                return type;
            }
            string fullName = typeName.Split(',')[0].Trim();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(fullName, false, true);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        private void OnDeviceInitData(IDevice device, string text)
        {
            RaiseEvent(DeviceManagerEventArgs.DeviceManagerEventType.DeviceInitData, device.DeviceName, device.StatusCode, text);
        }

        private void RaiseEvent(DeviceManagerEventArgs.DeviceManagerEventType eventType, string deviceName, DeviceStatusCode statusCode, string data)
        {
            DeviceManagerEventHandler handler = DeviceManagerEvent;
            if (handler != null)
            {
                try
                {
                    handler(this, new DeviceManagerEventArgs(eventType, deviceName, statusCode, data));
                }
                catch (Exception ex)
                {
                    _log.LogErr("DeviceManagerEvent {0} handler: {1}", eventType, ex);
                }
            }
        }
    }
}
