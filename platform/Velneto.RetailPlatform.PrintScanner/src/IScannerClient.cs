using System;
using Velneto.RetailPlatform.Device;

namespace Velneto.RetailPlatform.PrintScanner
{
    /// <summary>The answer of a scanner to a request.</summary>
    public enum ClientScanResult
    {
        ResultSuccess,
        ResultBusy,
        ResultGeneralError
    }

    /// <summary>How a scanner calibration ended.</summary>
    public class ClientScannerCalibrationEndEventArgs : EventArgs
    {
        public ClientScannerCalibrationEndEventArgs(ClientScanResult result, bool scannerCalibrationSucceeded)
        {
            Result = result;
            ScannerCalibrationSucceeded = scannerCalibrationSucceeded;
        }

        public ClientScanResult Result { get; private set; }

        public bool ScannerCalibrationSucceeded { get; private set; }
    }

    /// <summary>
    /// The print scanner (flatbed scanner for prints). BeginScannerCalibration starts a calibration
    /// and returns at once; OnScannerCalibrationEnd tells how it ended.
    /// </summary>
    public interface IScannerClient : IDevice
    {
        event EventHandler<ClientScannerCalibrationEndEventArgs> OnScannerCalibrationEnd;

        /// <summary>ResultSuccess when the calibration started; ResultBusy while the scanner is busy.</summary>
        ClientScanResult BeginScannerCalibration();
    }
}
