using System.Collections.Generic;
using Velneto.RetailPlatform.Device;

namespace Velneto.PM.AppObjects
{
    /// <summary>
    /// Questions about the kiosk's devices, answered from the devices that the DeviceManager holds.
    /// </summary>
    public class DeviceHelper
    {
        /// <summary>
        /// Those of the given device names (surrounding blanks ignored) that the DeviceManager
        /// holds a device of, in the given order; empty when none.
        /// </summary>
        public string[] DeviceAvailable(string[] names)
        {
            List<string> available = new List<string>();
            if (names == null)
            {
                return available.ToArray();
            }
            Velneto.RetailPlatform.DeviceManager.DeviceManager manager = Velneto.RetailPlatform.DeviceManager.DeviceManager.Instance;
            foreach (string name in names)
            {
                string trimmed = name == null ? string.Empty : name.Trim();
                if (trimmed.Length > 0 && manager.GetDevice(trimmed) != null && !available.Contains(trimmed))
                {
                    available.Add(trimmed);
                }
            }
            return available.ToArray();
        }

        /// <summary>The enabler that gates a device: the Enabler value of its DeviceManager settings key, or null.</summary>
        public string GetDeviceEnabler(string deviceName)
        {
            string enabler = Velneto.RetailPlatform.Config.Cfg.GetString(Velneto.RetailPlatform.DeviceManager.DeviceManager.DevicesKey + "\\" + deviceName, "Enabler", "");
            return string.IsNullOrEmpty(enabler) ? null : enabler;
        }
    }
}
