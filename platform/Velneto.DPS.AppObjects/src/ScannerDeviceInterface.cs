namespace Velneto.DPS.AppObjects
{
    /// <summary>A status text (by database key) and the number of frames scanned so far.</summary>
    public delegate void StatusUpdateHandler(string DatabaseKey, int TotalScanned);

    /// <summary>The film-scanner maintenance controller, as the scanner maintenance screen drives it.</summary>
    public interface ScannerDeviceInterface
    {
        event StatusUpdateHandler StatusUpdate;
        void SetScanMode(bool scanMode);
        void LeavingForm();
        void ReverseFilm();
        void PauseFilm();
        void ForwardFilm();
        void ReconnectScanner();
        void RunTrackTest();
        void RunCorrections();
        bool EnableReconnectKey();
        bool EnableFilmMovementKeys();
        bool EnableTrackTestKey();
        bool EnableCalibrationKey();
        string StateString();
        string VideoDatabaseKey();
    }
}
