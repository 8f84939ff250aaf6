/*
 * Runs print scanner calibration for FormCalPrintScanner. StartScan runs on a worker thread and
 * gets the scanner from the device manager. It retries BeginScannerCalibration every 3 seconds
 * while the scanner reports busy, for up to 120 seconds, then waits up to 30 seconds for the
 * scanner's calibration end event. That event's handler stores its arguments and sets the
 * ManualResetEvent that StartScan blocks on. Each StartScan raises exactly one of ScanErrorEvent
 * or ScanCompleteEvent, and Complete returns to the previous view.
 */
using System;
using Velneto.PM.GUIComponents;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.PrintScanner;
using Velneto.RetailPlatform.DeviceManager;
using System.Threading;


namespace Velneto.DPS.Admin
{
	public class FormCalPrintScannerController : SetupKioskFormController, FormCalPrintScanner.IController
	{

	    #region Constructors / Destructor

		public FormCalPrintScannerController(Navigator navigator) : base(navigator)
		{
            _log = new Velneto.RetailPlatform.Logging.LoggingHelper("FormCalPrintScannerController");
		}

        #endregion Constructors / Destructor


        private const string cFlatbedScannerDeviceName = "PRINTSCANNERDEVICE";
        /// <summary>
        /// With a 3-second sleep between busy results, 120 seconds allows about 120 / 3 = 40
        /// attempts.
        /// </summary>
        private const int _LOCK_SCANNER_TIMEOUT_SECONDS = 120;

        /// <summary>
        /// Null means not fetched yet or the fetch failed, so the next access tries again.
        /// </summary>
        private IScannerClient _scannerObj = null;
        private Velneto.RetailPlatform.Logging.LoggingHelper _log;
        /// <summary>
        /// Written by the calibration end handler and read by StartScan after the wait; cleared at
        /// each start so an earlier scan's result is never reused.
        /// </summary>
        private ClientScannerCalibrationEndEventArgs _lastCalibrationArgs;

        public event FormCalPrintScanner.ScanCompleteEventHandler ScanCompleteEvent;
        public event FormCalPrintScanner.ScanErrorEventHandler ScanErrorEvent;

        /// <summary>
        /// Lazily fetches and caches the device. A device that is not an IScannerClient throws on
        /// the cast, which is logged and leaves the cache null.
        /// </summary>
        private IScannerClient TheScanner
        {
            get
            {
                if (_scannerObj == null)
                {
                    try
                    {
                        _scannerObj = (IScannerClient)DeviceManager.Instance.GetDevice(cFlatbedScannerDeviceName);
                    }
                    catch (Exception)
                    {
                        _log.LogErr("TheScanner - error occured when getting the scanner.");
                        _scannerObj = null;
                    }
                }

                return _scannerObj;
            }
        }

        /// <summary>
        /// Starts unsignalled; StartScan resets it and the calibration end handler sets it.
        /// </summary>
        private ManualResetEvent _waitForScanEnd = new ManualResetEvent(false);

        #region IController Members

        public virtual void EnteringForm()
        {
            // do nothing
        }

        
        /// <summary>
        /// Controller method to start the scan
        /// </summary>
        /// 
        public virtual void StartScan()
        {
            // Without a scanner, the method reports the error and returns before resetting the
            // wait or subscribing to any scanner event.
            if (TheScanner == null)
            {
                _log.LogErr("Couldn't get the scanner device.");
                if (ScanErrorEvent != null)
                {
                    ScanErrorEvent("Couldn't get the scanner device.");
                }

                return;
            }

            // Reset before subscribing and starting, so only this calibration's end event can
            // release the wait.
            _waitForScanEnd.Reset();
            _lastCalibrationArgs = null;

            // Subscribed before BeginScannerCalibration so an end event that fires quickly is not
            // missed.
            TheScanner.OnScannerCalibrationEnd += new EventHandler<ClientScannerCalibrationEndEventArgs>(TheScanner_OnScannerCalibrationEnd);

            // there is only one scanner so we have to lock it.
            // note that this will block until the scanner is unlocked or we timeout.
            DateTime lockTimeout = DateTime.Now;
            // A start at time T means no new attempt begins after T + 120 s.
            lockTimeout = lockTimeout.AddSeconds(_LOCK_SCANNER_TIMEOUT_SECONDS);

            // This value is reported only if no attempt runs.
            ClientScanResult result = ClientScanResult.ResultGeneralError;

            // this will execute until the scanner is no longer busy,
            // until we timeout, or until an error occurs
            while (DateTime.Now < lockTimeout)
            {
                result = TheScanner.BeginScannerCalibration();
                // Any result other than busy, including success, ends the loop; a busy scanner at
                // the deadline leaves ResultBusy and leads to the error branch.
                if (result != ClientScanResult.ResultBusy)
                {
                    break;
                }

                _log.LogInfo("StartScan - scanner is locked by another client, sleeping and then will try again.");

                // this thread waits for the scanner to be free
                System.Threading.Thread.Sleep(3000);
            }

            if (result == ClientScanResult.ResultSuccess)
            {
                // Waits up to 30 000 ms; false means the end event did not arrive in time.
                if (_waitForScanEnd.WaitOne(30000))
                {
                    // Success needs both the result of the calibration call and the flag saying
                    // calibration succeeded.
                    if ((_lastCalibrationArgs.Result == ClientScanResult.ResultSuccess) && (_lastCalibrationArgs.ScannerCalibrationSucceeded))
                    {
                        RaiseScanCompleteEvent();
                    }
                    else
                    {
                        _log.LogErr("StartScan - scanner calibration was not successful. Ended with result '{0}'.", _lastCalibrationArgs.Result);
                        RaiseScanErrorEvent(string.Format("Scanner calibration was not successful. Ended with result {0}.", _lastCalibrationArgs.Result));
                    }
                }
                else
                {
                    _log.LogErr("StartScan - the calibration scan's calibration end event was not received in time.", result);
                    RaiseScanErrorEvent("Timed out waiting for calibration scan to complete.");
                }
            }
            else
            {
                _log.LogErr("StartScan - error '{0}' while starting the calibration scan.", result);
                RaiseScanErrorEvent("error from DoLockedScannerOperation().");
            }

            // Reached on every path after the subscription, so repeated StartScan calls do not add
            // handlers to the scanner.
            TheScanner.OnScannerCalibrationEnd -= new EventHandler<ClientScannerCalibrationEndEventArgs>(TheScanner_OnScannerCalibrationEnd);
        }

        public void Complete()
        {
            // Leaves through the base controller's HandlePrevious.
            HandlePrevious();
        }

        #endregion

        #region Event Handlers

        private void TheScanner_OnScannerCalibrationEnd(object sender, ClientScannerCalibrationEndEventArgs e)
        {
            // Stored before Set, so StartScan sees these arguments once WaitOne returns.
            _lastCalibrationArgs = e;

            _log.LogInfo("TheScanner_OnScannerCalibrationEnd - calibration succeeded: {0} - scan result: {1}", e.ScannerCalibrationSucceeded, e.Result);

            _waitForScanEnd.Set();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Calls each subscriber on its own and logs its exception, so one failing handler neither
        /// stops the others nor escapes into StartScan.
        /// </summary>
        private void RaiseScanErrorEvent(string message)
        {
            if (ScanErrorEvent != null)
            {
                foreach (FormCalPrintScanner.ScanErrorEventHandler eventHandler in ScanErrorEvent.GetInvocationList())
                {
                    try
                    {
                        eventHandler(message);
                    }
                    catch (Exception ex)
                    {
                        _log.LogErr("RaiseScanErrorEvent - exception invoking a ScanErrorEvent handler.{0}{0}{1}", System.Environment.NewLine, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same per-subscriber isolation as RaiseScanErrorEvent, for the success path.
        /// </summary>
        private void RaiseScanCompleteEvent()
        {
            if (ScanCompleteEvent != null)
            {
                foreach (FormCalPrintScanner.ScanCompleteEventHandler eventHandler in ScanCompleteEvent.GetInvocationList())
                {
                    try
                    {
                        eventHandler();
                    }
                    catch (Exception ex)
                    {
                        _log.LogErr("RaiseScanCompleteEvent - exception invoking a ScanCompleteEvent handler.{0}{0}{1}", System.Environment.NewLine, ex);
                    }
                }
            }
        }

        #endregion

    }
}
