/*
 * Runs a progress screen that downloads a client package through RBMClientFlushNFillHelper and
 * then installs it. The calls must come in order: EnteringForm builds the helper and wires its
 * events, InitializeForm stores the form, and DoWork starts the animation and the download; DoWork
 * throws if either field is still null. The helper's events then drive everything else. A finished
 * transfer starts the install, and a finished install stops the viewer and navigates to
 * "previous". A transfer error instead shows a modal alert and logs the failure.
 */
using System;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Logging;
using Velneto.PM.AppObjects;

namespace Velneto.DPS.Admin
{
    public class FormRBMFlushNFillProgressController : KioskFormController, FormCommonAdminProgress.IController
    {
        private LoggingHelper _logger;
        private FormCommonAdminProgress _progressForm;
        private RBMClientFlushNFillHelper _rbmHelper;
        private KioskMessageBox _dlg;

        public FormRBMFlushNFillProgressController(Navigator navigator)
            : base(navigator)
        {
            _logger = new LoggingHelper("FormRBMFlushNFillProgressController");
        }

        public void EnteringForm()
        {
            // A new helper is built on each entry. Its handlers are attached here so that they are
            // in place before DoWork starts the download.
            _rbmHelper = new RBMClientFlushNFillHelper("APEX");
            _rbmHelper.ProgressEvent += new WebDownloadHelper.WebDownloadEventHandler(_rbmHelper_ProgressEvent);
            _rbmHelper.TransferStartedEvent += new WebDownloadHelper.WebDownloadEventHandler(_rbmHelper_TransferStartedEvent);
            _rbmHelper.TransferCompleteEvent += new WebDownloadHelper.WebDownloadEventHandler(_rbmHelper_TransferCompleteEvent);
            _rbmHelper.TransferErrorEvent += new WebDownloadHelper.WebDownloadEventHandler(_rbmHelper_TransferErrorEvent);
            _rbmHelper.InstallStartedEvent += new EventHandler(_rbmHelper_InstallStartedEvent);
            _rbmHelper.InstallCompleteEvent += new EventHandler(_rbmHelper_InstallCompleteEvent);
        }
        public void InitializeForm(FormCommonAdminProgress thisForm, string mode, ViewSettings vs)
        {
            _progressForm = thisForm;
        }

        public void DoWork()
        {
            _progressForm.ShowProgressAnimation();
            _rbmHelper.Download(null, false);
        }

        private void _rbmHelper_ProgressEvent(object sender, WebDownloadEventArgs a)
        {
            // Only multiples of ten are logged, so 30 is logged but 35 is not. A percent that is
            // reported twice is logged twice.
            if (a.PercentComplete % 10 == 0) _logger.LogDebug("DMD Client download percent: {0}", a.PercentComplete);
        }

        private void _rbmHelper_TransferStartedEvent(object sender, WebDownloadEventArgs a)
        {
            _logger.LogInfo("DMD client download started.");
        }

        private void _rbmHelper_TransferCompleteEvent(object sender, WebDownloadEventArgs a)
        {
            _logger.LogInfo("DMD client download completed successfully.");
            // The install starts only from this handler, so a failed transfer never reaches
            // installation.
            _rbmHelper.Execute(true);
        }

        private void _rbmHelper_TransferErrorEvent(object sender, WebDownloadEventArgs a)
        {
            // HandleProblem blocks on ShowDialog, so this log line runs only after the alert is
            // closed.
            HandleProblem("FormRBMFlushNFill.DMDTransferError");
            _logger.LogErr("Error downloading DMD client at percent {0}. XferError: {1}", a.PercentComplete, a.XferError.ToString());
        }

        private void _rbmHelper_InstallStartedEvent(object sender, EventArgs e)
        {
            _logger.LogInfo("DMD client install started.");
        }

        private void _rbmHelper_InstallCompleteEvent(object sender, EventArgs e)
        {
            _logger.LogInfo("DMD client install completed successfully.");
            _progressForm.StopFlashViewer();
            // This is the only path that leaves the screen after a successful install.
            NavContinue();
        }

        private void NavContinue()
        {
            Navigate("previous");
        }

        private void HandleProblem(string message)
        {
            _progressForm.StopFlashViewer();
            if (_dlg == null)
            {
                _dlg = new KioskMessageBox();
                _dlg.BackgroundDatabaseKey = "Dialog.Background.Alert";
                _dlg.MessageDatabaseKey = message;
                _dlg.LabelDatabaseKeys = "Common.OK";
                _dlg.ButtonDatabaseKeys = "Dialog.Button.OK";
            }
            // Keeps the alert above the kiosk form that is showing the progress animation.
            _dlg.TopMost = true;
            _dlg.ShowDialog();
            // The screen navigates back only when the dialog closes with DialogResult.None. Any
            // other result leaves the progress screen in place.
            if (_dlg.DialogResult == DialogResult.None)
            {
                NavContinue();
            }
            // The dialog is disposed and cleared, so a later problem builds a fresh dialog with
            // its message key.
            _dlg.Dispose();
            _dlg = null;
        }
    }
}
