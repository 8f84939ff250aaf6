/*
 * Drives the scanner maintenance screen through one state field: each film or test command goes
 * through Change, which logs the move, stores the new state and raises StatusUpdate with a key
 * built from the state's name. The Enable methods derive which keys are available from that state
 * and the scan-mode flag, so a screen should query them again after each change. ReconnectScanner
 * resets to Idle without reporting, then pings through FilmScannerHelper, whose StatusUpdate
 * reaches the same subscribers.
 */
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.DPS.AppObjects;
using Velneto.PM.GUIComponents;
using Velneto.RetailPlatform.Logging;

namespace Velneto.DPS.Admin
{
    /// <summary>
    /// The film-scanner maintenance controller: keeps what the scanner is doing (film moving
    /// forward or back, paused, a track test or corrections running), reports each change as a
    /// status key and offers only the keys that fit it. Reconnect asks the scanner device again;
    /// a screen listening here also hears each ping's result from FilmScannerHelper.
    /// </summary>
    public class FormScannerMaintanenceController : SetupKioskFormController, ScannerDeviceInterface
    {
        private enum ScannerState
        {
            Idle,
            Forward,
            Reverse,
            Paused,
            TrackTest,
            Corrections
        }

        private ScannerState _state = ScannerState.Idle;
        private bool _scanMode;
        private LoggingHelper _log = new LoggingHelper("FormScannerMaintanenceController");

        private StatusUpdateHandler _statusUpdate;

        public event StatusUpdateHandler StatusUpdate
        {
            // Each subscriber is attached to both the local delegate and FilmScannerHelper's
            // event, and removing it through this event detaches it from both.
            add { _statusUpdate += value; FilmScannerHelper.Instance.StatusUpdate += value; }
            remove { _statusUpdate -= value; FilmScannerHelper.Instance.StatusUpdate -= value; }
        }

        public FormScannerMaintanenceController(Navigator navigator) : base(navigator)
        {
        }

        public void SetScanMode(bool scanMode)
        {
            _scanMode = scanMode;
        }

        public void LeavingForm()
        {
            // Leaving while Idle reports nothing; any other state is reported as Idle on the way
            // out.
            if (_state != ScannerState.Idle)
                Change(ScannerState.Idle);
        }

        public void ReverseFilm()
        {
            Change(ScannerState.Reverse);
        }

        public void PauseFilm()
        {
            Change(ScannerState.Paused);
        }

        public void ForwardFilm()
        {
            Change(ScannerState.Forward);
        }

        public void ReconnectScanner()
        {
            // Set directly rather than through Change, so the reset writes no log line and reports
            // no State key.
            _state = ScannerState.Idle;
            FilmScannerHelper.Instance.PingScanner();
        }

        public void RunTrackTest()
        {
            Change(ScannerState.TrackTest);
        }

        public void RunCorrections()
        {
            Change(ScannerState.Corrections);
        }

        /// <summary>Reconnecting is offered unless a test or correction is running.</summary>
        public bool EnableReconnectKey()
        {
            return !Testing;
        }

        public bool EnableFilmMovementKeys()
        {
            return !_scanMode && !Testing;
        }

        public bool EnableTrackTestKey()
        {
            // Only Idle or Paused qualify, so during Forward, Reverse or a running test this is
            // false even outside scan mode.
            return !_scanMode && (_state == ScannerState.Idle || _state == ScannerState.Paused);
        }

        public bool EnableCalibrationKey()
        {
            return EnableTrackTestKey();
        }

        public string StateString()
        {
            return _state.ToString();
        }

        public string VideoDatabaseKey()
        {
            // The key follows the state name, e.g. TrackTest gives
            // FormScannerMaintanence.Video.TrackTest.
            return "FormScannerMaintanence.Video." + _state;
        }

        private bool Testing
        {
            get { return _state == ScannerState.TrackTest || _state == ScannerState.Corrections; }
        }

        private void Change(ScannerState state)
        {
            _log.LogInfo("Film scanner: {0} -> {1}", _state, state);
            _state = state;
            Report("FormScannerMaintanence.State." + state);
        }

        private void Report(string databaseKey)
        {
            // Copied to a local so that a handler removed between the null check and the call
            // cannot leave a null delegate to invoke.
            StatusUpdateHandler handler = _statusUpdate;
            if (handler != null)
                handler(databaseKey, 0);
        }
    }
}
