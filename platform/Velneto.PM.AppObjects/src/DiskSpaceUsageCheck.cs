using System;
using System.IO;
using Velneto.RetailPlatform.Config;

namespace Velneto.PM.AppObjects
{
    /// <summary>
    /// How full the disk is that holds the picture-DVD music (the folder PictureDVDSettings\Music/Folder,
    /// default {system-base}).
    /// </summary>
    public class DiskSpaceUsageCheck
    {
        /// <summary>Used space of that disk in percent (0 when the disk is unknown).</summary>
        public int DiskSpacePercentage
        {
            get
            {
                string folder = Path.GetFullPath(PathAccessor.Qualify(Cfg.GetString(@"PictureDVDSettings\Music", "Folder", "{system-base}")));
                DriveInfo disk = null;
                foreach (DriveInfo info in DriveInfo.GetDrives())
                {
                    string root = info.RootDirectory.FullName;
                    if (info.IsReady && folder.StartsWith(root, StringComparison.OrdinalIgnoreCase)
                        && (disk == null || root.Length > disk.RootDirectory.FullName.Length))
                        disk = info;
                }
                if (disk == null || disk.TotalSize == 0)
                    return 0;
                return (int)((disk.TotalSize - disk.TotalFreeSpace) * 100 / disk.TotalSize);
            }
        }
    }
}
