/*
 * Copies a directory tree file by file, deciding for each existing target file whether to
 * overwrite it based on an OverwriteMode, then recursing into each subfolder with the same mode.
 * Every File.Copy goes through copyFile, which retries after a fixed pause, so one stubborn file
 * can hold a call for minutes. The first file or subfolder that fails stops the walk, and false is
 * passed back up through every level. Files already copied stay in place, and CopyFiles logs
 * errors instead of throwing them.
 */
using System;
using Velneto.RetailPlatform.Logging;
using System.IO;

namespace MhuLib
{
    public class FileCopier
    {
        /// <summary>
        /// Number of File.Copy tries per file in copyFile.
        /// </summary>
        private static int MAX_ATTEMPTS = 3;
        /// <summary>
        /// Pause in milliseconds after a failed try (60 s); with 3 tries, a file that keeps failing
        /// costs two pauses, 120 s, before copyFile gives up.
        /// </summary>
        private static int RETRY_WAIT = 60000;

        /// <summary>
        /// Builds a new logger tagged with this class's source name on every call; none is cached.
        /// </summary>
        private static EventLoggingHelper MyLog()
        {
            return new EventLoggingHelper("MHU-FileCopier");
        }

        /// <summary>
        /// Overwrites any existing destination file, since it passes OverwriteMode.Always.
        /// </summary>
        public static bool CopyFiles(string sourcePath, string targetPath)
        {
            return CopyFiles(sourcePath, targetPath, OverwriteMode.Always);
        }

        // SUPPORTS RECURSION
        public static bool CopyFiles(string sourcePath, string targetPath, OverwriteMode mode)
        {
            bool rc = true;
            try
            {
                // Paths are compared only as lowercased text, so C:\Data and c:\data match; a
                // match is logged and reported as success with nothing copied.
                if (sourcePath.ToLower().Equals(targetPath.ToLower()))
                {
                    MyLog().LogWarn(string.Format("CopyFiles: source and destination can not be the same." + Environment.NewLine + "src: {1}" + Environment.NewLine + "dst: {2}", Environment.NewLine, sourcePath, targetPath));
                    return true;
                }

                if (!Directory.Exists(targetPath))
                {
                    Directory.CreateDirectory(targetPath);
                }

                // Lists only this folder's own files; subfolders are handled by the recursion
                // below. A missing source folder throws here, and the outer catch returns false.
                string[] fileList = Directory.GetFiles(sourcePath);

                foreach (string srcFile in fileList)
                {
                    string dstFile = Path.Combine(targetPath, Path.GetFileName(srcFile));
                    try
                    {
                        if (File.Exists(dstFile))
                        {
                            // OverwriteMode.Always has no case, so it falls through to clearing
                            // read-only and copying; Never skips every existing file silently.
                            switch (mode)
                            {
                                case OverwriteMode.OnlyIfNewer:
                                    // Compares last-write times, so a source whose contents
                                    // changed after the last copy is copied again.
                                    if (!isFileNewer(srcFile, dstFile))
                                    {
                                        MyLog().LogWarn(string.Format("Destination file [{0}] is newer than source file [{1}] and OverriteMode is [{2}]. Copy skipped for this file.", dstFile, srcFile, mode));
                                        continue;
                                    }
                                    break;
                                case OverwriteMode.Never:
                                    continue;
                            }
                            // Any existing file that reaches this point has its read-only attribute
                            // cleared so File.Copy with overwrite can replace it.
                            if ((File.GetAttributes(dstFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                File.SetAttributes(dstFile, File.GetAttributes(dstFile) & ~FileAttributes.ReadOnly);
                        }
                        // A failed copy ends the file loop and, through rc, also skips all
                        // subfolders at this level.
                        if (!copyFile(srcFile, dstFile))
                        {
                            rc = false;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // An error from the attribute or timestamp calls on this file counts as a
                        // failed copy: it is logged and the walk stops.
                        MyLog().LogErr(string.Format("CopyFiles failure." + Environment.NewLine + "Error: {1}" + Environment.NewLine + "SrcFile: {2}" + Environment.NewLine + "DestFile: {3}", Environment.NewLine, ex.Message, srcFile, dstFile));
                        rc = false;
                        break;
                    }
                }

                {
                    if (rc)
                    {
                        // Recursively copy all folders.
                        string[] pathList = Directory.GetDirectories(sourcePath);
                        foreach (string currentPath in pathList)
                        {
                            string endFolder = Path.GetFileName(currentPath);
                            // Rebuilds the subfolder under the target by its last path segment,
                            // e.g. D:\src\bin is copied into D:\dst\bin.
                            rc = CopyFiles(Path.Combine(sourcePath, endFolder), Path.Combine(targetPath, endFolder), mode);
                            if (!rc)
                            {
                                break;
                            }
                        }
                    }
                }
                return rc;
            }
            catch (Exception ex)
            {
                // Reached for errors outside the per-file try, such as a missing source folder or
                // a failure creating the target or listing subfolders.
                MyLog().LogErr(string.Format("Problen in CopyFiles." + Environment.NewLine + "Error: {1}" + Environment.NewLine + "SrcFile: {2}" + Environment.NewLine + "DestFile: {3}", Environment.NewLine, ex.Message, sourcePath, targetPath));
                rc = false;
            }
            return rc;
        }

        // Remove a read-only file attribute, if needed
        private static void deleteFile(string fileName)
        {
            try
            {
                if ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    File.SetAttributes(fileName, File.GetAttributes(fileName) & ~FileAttributes.ReadOnly);

                // A failure here is only logged as a warning; the void return gives the caller no
                // sign that the file remains.
                File.Delete(fileName);

            }
            catch (Exception ex)
            {
                MyLog().LogWarn(string.Format("Unable to remove file." + Environment.NewLine + "Error: {1}" + Environment.NewLine + "DestFile: {2}", Environment.NewLine, ex.Message, fileName));
            }
        }

        private static bool isFileNewer(string file1, string file2)
        {
            // True only when the source was last written strictly later; equal times count as not
            // newer.
            return (File.GetLastWriteTime(file1) > File.GetLastWriteTime(file2));
        }

        /// <summary>
        /// Calls File.Copy with overwrite up to MAX_ATTEMPTS times and sleeps RETRY_WAIT after
        /// every failure except the last; the first success breaks out. For example, fail, fail,
        /// succeed blocks the thread for two 60 s pauses and then returns true.
        /// </summary>
        private static bool copyFile(string src, string dst)
        {
            bool rc = false;
            string errMsg = "";

            for (int idx = 1; idx <= MAX_ATTEMPTS; idx++)
            {
                try
                {
                    File.Copy(src, dst, true);
                    rc = true;
                }
                catch(Exception ex)
                {
                    errMsg = ex.Message;
                    if (idx < MAX_ATTEMPTS)
                    {
                        MyLog().LogWarn(string.Format("copyFile failure. Will retry in {1} milliseconds." + Environment.NewLine + "Error: {2}" + Environment.NewLine + "From: {3}" + Environment.NewLine + "To: {4}" + Environment.NewLine + "Attempt: {5} of {6}", Environment.NewLine, RETRY_WAIT, errMsg, src, dst, idx, MAX_ATTEMPTS));
                        System.Threading.Thread.Sleep(RETRY_WAIT);
                    }
                    continue;
                }
                break;
            }

            if (!rc)
            {
                // Only the last try's error text is reported here; earlier errors were logged as
                // warnings.
                MyLog().LogErr(string.Format("copyFile failure." + Environment.NewLine + "Error: {1}" + Environment.NewLine + "From: {2}" + Environment.NewLine + "To: {3}" + Environment.NewLine + "Attempts:{4}", Environment.NewLine, errMsg, src, dst, MAX_ATTEMPTS));
            }
            return rc;
        }
    }
}
