/*
 * Backs the restore-system form by running external programs whose paths are read from the
 * SetupDiagnosticsPrivate configuration section. RestorePointAvailable runs a check program, waits
 * for it, and then reports whether its configured output file exists. RestoreToLastPoint runs the
 * restore program and waits for it. Both calls block until the program exits. Errors are logged
 * and turned into false or ignored, never rethrown. Save and Cancel both return to the previous
 * form.
 */
using Microsoft.ApplicationBlocks.UIProcess;

using System;
using System.IO;
using System.Diagnostics;

using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;
using Velneto.PM.GUIComponents;

namespace Velneto.DPS.Admin
{
    /// <summary>
    /// Summary description for FormRestoreSystemController.
    /// </summary>
    internal class FormRestoreSystemController : SetupKioskFormController, FormRestoreSystem.IFormRestoreSystemController
    {
        private LoggingHelper _logger;
        /// <summary>
        /// Holds the output file last checked by RestorePointAvailable, which is the only method
        /// that sets it.
        /// </summary>
        private FileInfo fileInfo;

        public FormRestoreSystemController(Navigator navigator)
            : base(navigator)
        {
            _logger = new LoggingHelper("FormRestoreSystemController");
        }

        #region IFormRestoreSystemController Members

        public void Save()
        {
            // Navigate to the previous form
            Navigator.Navigate("previous");
        }

        public void Cancel()
        {
            // Navigate to the previous form
            Navigator.Navigate("previous");
        }

        #endregion

        public bool RestorePointAvailable()
        {
            try
            {
                string exeName = Cfg.GetString("SetupDiagnosticsPrivate", "CheckForRestorePoint");
                exeName = PathAccessor.Qualify(exeName);

                // A missing setting makes Qualify give null or empty, and in that case no program
                // is started.
                if (exeName == null || exeName.Length == 0)
                {
                    _logger.LogErr("Could not retrieve diagnostic path for the Restore Available Command.");
                    return false;
                }

                System.Diagnostics.Process RestoreAvailable = new Process();
                RestoreAvailable.StartInfo.FileName = exeName;
                RestoreAvailable.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                RestoreAvailable.Start();

                // The output file is checked only after the program exits, so the wait must come
                // first.
                RestoreAvailable.WaitForExit();

                string fileName = Cfg.GetString("SetupDiagnosticsPrivate", "RestorePoint");
                fileName = PathAccessor.Qualify(fileName);

                if (fileName == null || fileName.Length == 0)
                {
                    _logger.LogErr("Could not retrieve diagnostic path for the Restore Output File Name.");
                    return false;
                }

                fileInfo = new FileInfo(fileName);

                // The program's exit code is not read; only the presence of the output file
                // decides the result.
                if (fileInfo.Exists)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                _logger.LogErr("Exception occurred while looking for a restore point. {0}", ex.ToString());
                return false;
            }
        }

        public void RestoreToLastPoint()
        {
            try
            {
                // This method gets called from the form class...since we do NOT have gui controls
                // here, we can only perform tasks.

                string exeName = Cfg.GetString("SetupDiagnosticsPrivate", "RestoreTheLatestPoint");
                exeName = PathAccessor.Qualify(exeName);

                // With no configured path the restore is skipped after logging, and the caller is
                // not told.
                if (exeName == null || exeName.Length == 0)
                {
                    _logger.LogErr("Could not retrieve diagnostic path for the Restore to Last Point.");
                    return;
                }

                System.Diagnostics.Process restoreLastPoint = new Process();
                restoreLastPoint.StartInfo.FileName = exeName;
                restoreLastPoint.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                restoreLastPoint.Start();

                // Blocks until the restore program ends. Its exit code is not checked.
                restoreLastPoint.WaitForExit();
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the form cannot tell a failed restore from a
                // successful one.
                _logger.LogErr("Exception occurred while restoring the last restore point. {0}", ex.ToString());
            }
        }
    }
}
