using System;
using System.Collections.Generic;
using System.IO;
using Velneto.RetailPlatform.Config;

namespace Velneto.PM.DiskDrives
{
    /// <summary>
    /// The kiosk's hard disks and the event-log text that marks a disk error, from
    /// SetupDiagnosticsPrivate\HardDiskDiag: PhysicalDrives (comma list of drive roots; default
    /// every ready fixed drive) and EventLogKeys (comma list; default "Disk").
    /// </summary>
    public static class DiskDrives
    {
        private const string DiagKey = @"SetupDiagnosticsPrivate\HardDiskDiag";

        public static string[] PhysicalDrives
        {
            get
            {
                string[] configured = List("PhysicalDrives", "");
                if (configured.Length > 0)
                    return configured;
                List<string> drives = new List<string>();
                foreach (DriveInfo info in DriveInfo.GetDrives())
                {
                    if (info.DriveType == DriveType.Fixed && info.IsReady)
                        drives.Add(info.RootDirectory.FullName);
                }
                return drives.ToArray();
            }
        }

        public static string[] EventLogKeys
        {
            get { return List("EventLogKeys", "Disk"); }
        }

        private static string[] List(string valueName, string defaultValue)
        {
            List<string> items = new List<string>();
            foreach (string item in Cfg.GetString(DiagKey, valueName, defaultValue).Split(','))
            {
                if (item.Trim().Length > 0)
                    items.Add(item.Trim());
            }
            return items.ToArray();
        }
    }
}
