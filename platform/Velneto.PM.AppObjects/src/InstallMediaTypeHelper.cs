using System;
using System.Collections.Generic;
using System.IO;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.AppObjects
{
    public enum InstallMediaType
    {
        InstallMedia_Software,
        InstallMedia_Border,
        InstallMedia_Module
    }

    /// <summary>
    /// Finds install media in the CD/DVD drives (or the drives or folders listed in
    /// SetupPrivate\Constants/Install_MediaDrives) by the marker files that
    /// SetupPrivate\Constants names: Install_ProgramFileName (software), Install_BorderFileName
    /// (borders) and Install_ModuleFileName (modules).
    /// </summary>
    public static class InstallMediaTypeHelper
    {
        private const string ConstantsKey = @"SetupPrivate\Constants";
        private static readonly LoggingHelper s_log = new LoggingHelper("InstallMediaTypeHelper");

        /// <summary>
        /// The media types on the first drive that holds any, and that drive's root (ending in a
        /// separator); an empty list and "" when no drive holds install media.
        /// </summary>
        public static List<InstallMediaType> InstallMediaTypesAndDriveLetter(out string driveLetter)
        {
            List<InstallMediaType> found = new List<InstallMediaType>();
            driveLetter = "";
            foreach (string drive in MediaDrives())
            {
                if (HasFile(drive, "Install_ProgramFileName"))
                    found.Add(InstallMediaType.InstallMedia_Software);
                if (HasFile(drive, "Install_BorderFileName"))
                    found.Add(InstallMediaType.InstallMedia_Border);
                if (HasFile(drive, "Install_ModuleFileName"))
                    found.Add(InstallMediaType.InstallMedia_Module);
                if (found.Count > 0)
                {
                    driveLetter = drive;
                    s_log.LogInfo("Install media in {0}: {1}", drive, string.Join(",", found));
                    break;
                }
            }
            return found;
        }

        private static bool HasFile(string drive, string valueName)
        {
            string name = Cfg.GetString(ConstantsKey, valueName, "");
            return name.Length > 0 && File.Exists(Path.Combine(drive, name));
        }

        private static IEnumerable<string> MediaDrives()
        {
            List<string> drives = new List<string>();
            string configured = Cfg.GetString(ConstantsKey, "Install_MediaDrives", "");
            foreach (string d in configured.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string path = PathAccessor.Qualify(d.Trim());
                drives.Add(path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar);
            }
            foreach (DriveInfo info in DriveInfo.GetDrives())
            {
                if (info.DriveType == DriveType.CDRom && info.IsReady)
                    drives.Add(info.RootDirectory.FullName);
            }
            return drives;
        }
    }
}
