using System;
using System.IO;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.RpCommonCode
{
    public static class FileHelper
    {
        /// <summary>
        /// Deletes the folder and everything in it, read-only files included. A missing folder is
        /// no error; a failure is logged and the rest is left in place.
        /// </summary>
        public static bool DeleteDirectory(string path, LoggingHelper log)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return true;
            }
            try
            {
                foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                }
                Directory.Delete(path, true);
                return true;
            }
            catch (Exception ex)
            {
                if (log != null)
                {
                    log.LogErr("DeleteDirectory '{0}': {1}", path, ex.Message);
                }
                return false;
            }
        }
    }
}
