/*
 * Drives a system clean for a setup form. StartCleaning marks the clean as running and starts a
 * background thread that runs one Tidy pass. That thread turns Tidy's progress callbacks into
 * start, progress and end events and records whether a restart is needed. Callers poll
 * isCleanInProgress and isRestartRequired, which the worker thread writes, and EnteringForm resets
 * both before a new run. After the clean ends, a timestamp line is written to a configured log
 * file, but only if that file already exists.
 */
using System;
using System.Threading;
using System.Text;
using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.DPS.Admin {
    class FormCleanSystemController : Velneto.PM.GUIComponents.SetupKioskFormController, FormCleanSystem.IController {

        private const string LOGGING_SOURCE = "FormSystemCleanController";
        private const string LOGGING_CLASS = "FormSystemCleanController";
        private Velneto.RetailPlatform.Logging.LoggingHelper _log;
        /// <summary>
        /// Set true by StartCleaning on the calling thread and cleared by TidySystem on the worker
        /// thread just before CleanEnd is raised.
        /// </summary>
        private Boolean _isCleanInProgress;
        private Boolean _isRestartRequired;
        /// <summary>
        /// Highest percentage reported so far; tidy_OnTidyProgress drops any later value below it,
        /// so listeners see a percentage that never goes down.
        /// </summary>
        private int _currentProgress;

        #region ---------- delegates ----------

        public event OnCleanStart CleanStart;
        public event OnCleanProgress CleanProgress;
        public event OnCleanEnd CleanEnd;

        #endregion
        #region ---------- constructor ----------

        public FormCleanSystemController(Navigator navigator)
            : base(navigator) {
            this._log = new Velneto.RetailPlatform.Logging.LoggingHelper("FormCleanSystemController");
        }

        #endregion

        #region ---------- IController ----------

        public void EnteringForm() {
            // reset our properties
            _isCleanInProgress = false;
            _isRestartRequired = false;
        }

        public void LeavingForm() {
            this.Navigate("continue");
        }

        /// <summary>
        /// Returns as soon as the thread starts; all three events are raised on that worker thread,
        /// so handlers that touch controls run off the UI thread.
        /// </summary>
        public void StartCleaning() {
            // set our flags
            this._isCleanInProgress = true;
            this._isRestartRequired = false;

            // set up the thread
            System.Threading.Thread thread = new System.Threading.Thread(new ThreadStart(TidySystem));
            thread.Name = "TidyThread";
            thread.Priority = ThreadPriority.AboveNormal;

            // run the thread
            thread.Start();
        }

        public Boolean isCleanInProgress {
            get {
                return _isCleanInProgress;
            }
        }

        public Boolean isRestartRequired {
            get {
                return _isRestartRequired;
            }
        }

        #endregion
        #region ---------- operatins ----------

        /// <summary>
        /// Runs on the worker thread. An exception from TidyUp is logged and not rethrown, so the
        /// steps after it still run and CleanEnd is still raised.
        /// </summary>
        private void TidySystem() {
            Velneto.RetailPlatform.Tidy.Tidy Tidy = new Velneto.RetailPlatform.Tidy.Tidy("clean");
            Tidy.OnTidyProgress += new Velneto.RetailPlatform.Tidy.TidyProgressHandler(tidy_OnTidyProgress);
            try {
                Tidy.TidyUp(false);
            } catch (Exception ex) {
                _log.LogErr("Caught an exception while using Tidy. {0}", ex.Message);
            }
            // unregister from the Tidy object
            if (Tidy != null) {
                Tidy.OnTidyProgress -= new Velneto.RetailPlatform.Tidy.TidyProgressHandler(tidy_OnTidyProgress);
                // Read after unsubscribing, so it reflects the finished pass, and assigned before
                // _isCleanInProgress is cleared.
                this._isRestartRequired = Tidy.IsRestartRequired;
            } else {
                this._isRestartRequired = true;
            }

            // update our flags
            this._isCleanInProgress = false;
            this.RaiseCleanEnd();

            if (Velneto.RetailPlatform.Config.Cfg.ValueExists("SetupDiagnosticsPrivate", "CleanLogPath")) {
                string sLogFile = Velneto.RetailPlatform.Config.Cfg.GetString("SetupDiagnosticsPrivate", "CleanLogPath");
                string qLogFile = Velneto.RetailPlatform.Config.PathAccessor.Qualify(sLogFile);
                try {
                    DateTime now = DateTime.Now;
                    // The fields are not zero-padded, so hour 15 and minute 5 come out as "15:5".
                    string sDateTime = string.Format("TimeDate: {0}/{1}/{2} - {3}:{4}",
                                                    now.Month, now.Day, now.Year, now.Hour, now.Minute);
                    // File.CreateText truncates the existing file, so afterwards it holds only
                    // this one timestamp line; a path that does not exist is not created.
                    if (System.IO.File.Exists(qLogFile)) {
                        using (System.IO.StreamWriter util = System.IO.File.CreateText(qLogFile)) {
                            util.WriteLine(sDateTime);
                            util.Close();
                        }
                    }
                } catch (Exception ex) {
                    _log.LogWarn("Caught an exception reading '{0}'.\n{1}", qLogFile, ex.Message);
                }
            }
        }

        /// <summary>
        /// Each Raise method takes the invocation list and calls the handlers one by one; an
        /// exception from a handler stops the remaining handlers and propagates to the caller.
        /// </summary>
        private void RaiseCleanStart() {
            if (CleanStart != null) {
                Delegate[] handlers = CleanStart.GetInvocationList();
                foreach (OnCleanStart handler in handlers) {
                    handler();
                }
            }
        }

        private void RaiseCleanProgress(int percentComplete, string actionName) {
            if (CleanProgress != null) {
                Delegate[] handlers = CleanProgress.GetInvocationList();
                foreach (OnCleanProgress handler in handlers) {
                    // The handler gets the name first and the percentage second, the reverse of
                    // this method's parameter order.
                    handler(actionName, percentComplete);
                }
            }
        }

        private void RaiseCleanEnd() {
            if (CleanEnd != null) {
                Delegate[] handlers = CleanEnd.GetInvocationList();
                foreach (OnCleanEnd handler in handlers) {
                    handler();
                }
            }
        }

        private void tidy_OnTidyProgress(int min, int max, int thumbValue, string name) {
            // Min=0, Thumb=0 and Name != null indicates that we are starting the tidy process.
            if (0 == min && 0 == thumbValue && null != name && 0 < name.Length) {
                RaiseCleanStart();
                RaiseCleanProgress(0, name);
                return;
            }

            // A 100-of-100 callback is skipped; TidySystem signals the finish through CleanEnd
            // instead.
            if (100 == thumbValue && 100 == max) {
                return;
            }

            // calculate percent complete
            int percentComplete = 0;
            try {
                // Example: thumb 50 with max 200 gives 0.25 * 100, cast to 25; min takes no part
                // in the calculation.
                percentComplete = (int)(((float)thumbValue / (float)max) * 100.0F);
            } catch (System.DivideByZeroException) {
                return;
            }
            if (percentComplete < _currentProgress) {
                return;
            }

            // return valid strings
            if (null == name)
                name = string.Empty;

            // call listener
            RaiseCleanProgress(percentComplete, name);

            _currentProgress = percentComplete;
        }

        #endregion
    }
}
