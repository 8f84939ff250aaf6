using System;
using System.IO;
using Microsoft.Win32;

namespace Velneto.PM.AppObjects
{
    /// <summary>
    /// The machine's maker and model: from the BIOS values in the registry on Windows, from
    /// /sys/class/dmi/id elsewhere; "" when unknown.
    /// </summary>
    public static class Sysver
    {
        public static string SysManufacturer
        {
            get { return Read("SystemManufacturer", "sys_vendor"); }
        }

        public static string SysModel
        {
            get { return Read("SystemProductName", "product_name"); }
        }

        private static string Read(string biosValue, string dmiFile)
        {
            // Every NT-based Windows reads the registry; any other platform reads the DMI files.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\BIOS"))
                {
                    // A missing BIOS key or value gives "".
                    object value = key == null ? null : key.GetValue(biosValue);
                    return value == null ? "" : value.ToString().Trim();
                }
            }
            string path = Path.Combine("/sys/class/dmi/id", dmiFile);
            // A missing file gives "". Trim drops the newline that ends each sysfs value.
            return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
        }
    }
}
