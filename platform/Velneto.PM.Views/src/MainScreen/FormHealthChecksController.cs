using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.EnablerManagement;
using Velneto.PM.GUIComponents;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.DeviceManager;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.Views.MainScreen
{
    /// <summary>
    /// The device health check. BeginHealthChecks runs, on a worker thread, one initialisation
    /// pass of the DeviceManager over every device (or, while the print queue is busy, reports the
    /// devices' current status without disturbing them, unless a reset was asked for through the
    /// ResetHC enabler). Each DeviceManager event goes to PreDeviceManagerEvent_Hook first; each
    /// device's status is then raised as DeviceInitDone, and SetupDone ends the pass. Devices that
    /// are excluded (HealthCheckExclude setting, or an Enabler setting naming an enabler that is
    /// not enabled) are reported as not to be shown. A failed device with a help table pops up its
    /// help, and the pass waits until the view clears ShowingHelp.
    /// </summary>
    public class FormHealthChecksController : BralarenFormController
    {
        public const string ResetEnabler = "ResetHC";

        protected Velneto.PM.AppObjects.DeviceHelper devHelper = new Velneto.PM.AppObjects.DeviceHelper();
        private readonly LoggingHelper _log = new LoggingHelper("FormHealthChecksController");
        private readonly Dictionary<string, List<string>> _deviceData = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        private volatile bool _showingHelp;

        public event DeviceInitEventHandler DeviceInitEvent;

        public FormHealthChecksController(Navigator navigator) : base(navigator)
        {
        }

        public string ComputerName
        {
            get { return Environment.MachineName; }
        }

        /// <summary>Set by the view when the help it popped up has closed.</summary>
        public bool ShowingHelp
        {
            set { _showingHelp = value; }
        }

        public virtual ViewChange InitializeKioskFormView()
        {
            return ViewChange.Normal;
        }

        /// <summary>Runs before the controller handles each DeviceManager event.</summary>
        public virtual void PreDeviceManagerEvent_Hook(DeviceManagerEventArgs e)
        {
        }

        /// <summary>Runs after each shown device's initialisation; enableSuccess tells whether the device can be used.</summary>
        public virtual bool PostEnableDevice_Hook(bool enableSuccess, string enabler, string device)
        {
            return enableSuccess;
        }

        public virtual bool isPrintQueueBusy()
        {
            return false;
        }

        public virtual void ContinueTheFlow()
        {
            Navigate("continue");
        }

        /// <summary>True when the view's SetupMode attribute is "true": the operator leaves through Done.</summary>
        public bool IsSetupMode()
        {
            return vs != null && string.Equals(vs.Navigator.GetAttribute("SetupMode", ""), "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The names of the devices to show, in the DeviceManager's (settings) order.</summary>
        public IEnumerable<string> GetOrderedDeviceDisplayList()
        {
            List<string> names = new List<string>();
            foreach (IDevice device in DeviceManager.Instance.GetDevices(typeof(IDevice)))
            {
                if (!ExcludeDevice(device.DeviceName))
                    names.Add(device.DeviceName);
            }
            return names;
        }

        /// <summary>The lines of data the device reported during the last pass; empty when none.</summary>
        public string[] GetDeviceData(string deviceName)
        {
            lock (_deviceData)
            {
                List<string> data;
                return deviceName != null && _deviceData.TryGetValue(deviceName, out data) ? data.ToArray() : new string[0];
            }
        }

        /// <summary>The key of the device's help texts (its HealthCheckHelpTable setting), or null.</summary>
        public string GetHelpTableName(string deviceName)
        {
            string table = Cfg.GetString(DeviceKey(deviceName), "HealthCheckHelpTable", "");
            return string.IsNullOrEmpty(table) ? null : table;
        }

        public void LogMsg(string message)
        {
            _log.LogInfo("{0}", message);
        }

        public void LogMsg(string message, string level)
        {
            if (level == "Error")
                _log.LogErr("{0}", message);
            else if (level == "Warning")
                _log.LogWarn("{0}", message);
            else
                _log.LogInfo("{0}", message);
        }

        /// <summary>Starts the pass on a worker thread; the events arrive on that thread.</summary>
        public void BeginHealthChecks()
        {
            Thread worker = new Thread(RunHealthChecks);
            worker.IsBackground = true;
            worker.Name = "HealthChecks";
            worker.Start();
        }

        protected bool ExcludeDevice(string deviceName)
        {
            if (Cfg.GetBool(DeviceKey(deviceName), "HealthCheckExclude", false))
                return true;
            string enabler = devHelper.GetDeviceEnabler(deviceName);
            return enabler != null && !EnablerManager.IsDeviceEnabled(enabler);
        }

        private static string DeviceKey(string deviceName)
        {
            return DeviceManager.DevicesKey + "\\" + deviceName;
        }

        private void RunHealthChecks()
        {
            lock (_deviceData)
                _deviceData.Clear();
            bool reset = EnablerManager.IsDeviceEnabled(ResetEnabler);
            DeviceManager manager = null;
            try
            {
                manager = DeviceManager.Instance;
                manager.DeviceManagerEvent += OnDeviceManagerEvent;
                if (reset || !isPrintQueueBusy())
                {
                    manager.InitDevices();
                }
                else
                {
                    _log.LogInfo("Print queue busy: reporting the devices' status without initialising them");
                    OnDeviceManagerEvent(manager, new DeviceManagerEventArgs(DeviceManagerEventArgs.DeviceManagerEventType.InitStart, null, DeviceStatusCode.OK, null));
                    foreach (IDevice device in manager.GetDevices(typeof(IDevice)))
                        OnDeviceManagerEvent(manager, new DeviceManagerEventArgs(DeviceManagerEventArgs.DeviceManagerEventType.DeviceHwStatusChanged, device.DeviceName, device.StatusCode, null));
                    OnDeviceManagerEvent(manager, new DeviceManagerEventArgs(DeviceManagerEventArgs.DeviceManagerEventType.InitEnd, null, DeviceStatusCode.OK, null));
                }
            }
            catch (Exception ex)
            {
                _log.LogErr("Health check failed: {0}", ex);
            }
            finally
            {
                if (manager != null)
                    manager.DeviceManagerEvent -= OnDeviceManagerEvent;
            }
            if (reset)
            {
                XmlDocument errors = null;
                EnablerManager.Uninstall(ResetEnabler, ref errors);
            }
            Raise(new DeviceInitEventArgs(DeviceInitEventArgs.DeviceInitEventType.SetupDone, null, null, 0, false, false));
        }

        private void OnDeviceManagerEvent(object sender, DeviceManagerEventArgs e)
        {
            try
            {
                PreDeviceManagerEvent_Hook(e);
            }
            catch (Exception ex)
            {
                _log.LogErr("PreDeviceManagerEvent_Hook {0}: {1}", e.EventType, ex);
            }

            if (e.EventType == DeviceManagerEventArgs.DeviceManagerEventType.DeviceInitData && e.DeviceName != null)
            {
                lock (_deviceData)
                {
                    if (!_deviceData.ContainsKey(e.DeviceName))
                        _deviceData[e.DeviceName] = new List<string>();
                    _deviceData[e.DeviceName].Add(e.Data);
                }
            }
            else if (e.EventType == DeviceManagerEventArgs.DeviceManagerEventType.DeviceHwStatusChanged)
            {
                string name = e.DeviceName;
                bool show = !ExcludeDevice(name);
                if (show)
                {
                    bool usable = e.StatusCode == DeviceStatusCode.OK || e.StatusCode == DeviceStatusCode.NoEject;
                    PostEnableDevice_Hook(usable, devHelper.GetDeviceEnabler(name), name);
                }
                bool help = show && e.StatusCode != DeviceStatusCode.OK && GetHelpTableName(name) != null && DeviceInitEvent != null;
                string status = "FormHealthChecks.Status." + (e.StatusCode == DeviceStatusCode.OK ? "OK" : e.StatusCode.ToString());
                LogMsg(string.Format("Device {0}: {1}", name, status));
                _showingHelp = help;
                Raise(new DeviceInitEventArgs(DeviceInitEventArgs.DeviceInitEventType.DeviceInitDone, name, status, (int)e.StatusCode, show, help));
                while (_showingHelp)
                    Thread.Sleep(100);
            }
        }

        private void Raise(DeviceInitEventArgs e)
        {
            DeviceInitEventHandler handler = DeviceInitEvent;
            if (handler == null)
                return;
            try
            {
                handler(this, e);
            }
            catch (Exception ex)
            {
                _showingHelp = false;
                _log.LogErr("DeviceInitEvent {0}: {1}", e.EventType, ex);
            }
        }
    }
}
