// Stand-in for the laminate pattern downloader of the thermal printers (hardware that cannot be
// had here). Settings in LaminatePatternDownloaderPrivate:
//   PatternFolder   the folder of the pattern files; a pattern's name is its file name without
//                   the extension.
//   DefaultPattern  the pattern the printers hold; set after a download reached every printer.
//   Printers\{name} one key per printer: Type (the text shown with its status) and Folder, the
//                   printer's pattern memory. A printer is connected while its Folder exists;
//                   a download copies the pattern file into it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.LaminatePatternDownloader
{
    public enum DownloadStatus
    {
        Status,
        Complete,
        Error,
        Retry,
        Failed,
        Done,
        WaitingForSFPS,
        Cancel
    }

    /// <summary>The printers a download goes to.</summary>
    public enum PrinterType
    {
        AllThermal
    }

    /// <summary>The status of a printer during a download; Done and Cancel end the download.</summary>
    public delegate void LaminatePatternStatus_D(string printer, DownloadStatus dls, string pattern, string type);

    public interface ILaminatePatternControl
    {
        event LaminatePatternStatus_D LaminatePatternStatus_E;

        PrinterType Printer { set; }
        string DefaultPattern { get; }

        List<string> GetLaminateNames();
        int ConnectedPrinters();
        void SetLaminateName(string pattern);
        void Cancel();
    }

    public class LaminatePatternControl : ILaminatePatternControl, IDisposable
    {
        public const string SettingsKey = "LaminatePatternDownloaderPrivate";
        public const string PrintersKey = SettingsKey + @"\Printers";
        private const int Attempts = 2;

        private readonly LoggingHelper _log = new LoggingHelper("LaminatePatternControl");
        private volatile bool _cancel;
        private Thread _download;

        public event LaminatePatternStatus_D LaminatePatternStatus_E;

        public PrinterType Printer { set; private get; }

        public string DefaultPattern
        {
            get { return Cfg.GetString(SettingsKey, "DefaultPattern", string.Empty); }
        }

        public List<string> GetLaminateNames()
        {
            List<string> names = new List<string>();
            string folder = PathAccessor.Qualify(Cfg.GetString(SettingsKey, "PatternFolder", string.Empty));
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    names.Add(Path.GetFileNameWithoutExtension(file));
                }
                names.Sort(StringComparer.OrdinalIgnoreCase);
            }
            else
            {
                _log.LogErr("Pattern folder '{0}' not found", folder);
            }
            return names;
        }

        public int ConnectedPrinters()
        {
            int count = 0;
            foreach (string printer in Cfg.GetSubKeyNames(PrintersKey))
            {
                if (Directory.Exists(PrinterFolder(printer)))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>Starts downloading the pattern to every printer; the status event reports it.</summary>
        public void SetLaminateName(string pattern)
        {
            _cancel = false;
            _download = new Thread(Download);
            _download.Name = "LaminatePatternDownload";
            _download.IsBackground = true;
            _download.Start(pattern);
        }

        /// <summary>Stops the download after the printer it is at; a Cancel status follows.</summary>
        public void Cancel()
        {
            _cancel = true;
        }

        private void Download(object state)
        {
            string pattern = (string)state;
            string file = FindPatternFile(pattern);
            bool all = file != null;
            foreach (string printer in Cfg.GetSubKeyNames(PrintersKey))
            {
                if (_cancel)
                {
                    Raise(printer, DownloadStatus.Cancel, pattern, string.Empty);
                    return;
                }
                string type = Cfg.GetString(PrintersKey + @"\" + printer, "Type", string.Empty);
                string folder = PrinterFolder(printer);
                if (file == null || !Directory.Exists(folder))
                {
                    Raise(printer, DownloadStatus.Error, pattern, type);
                    all = false;
                    continue;
                }
                Raise(printer, DownloadStatus.Status, pattern, type);
                bool ok = false;
                for (int attempt = 1; attempt <= Attempts && !ok; attempt++)
                {
                    try
                    {
                        File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
                        ok = true;
                    }
                    catch (Exception ex)
                    {
                        _log.LogWarn("Download of '{0}' to {1}, attempt {2}: {3}", pattern, printer, attempt, ex.Message);
                        if (attempt < Attempts)
                        {
                            Raise(printer, DownloadStatus.Retry, pattern, type);
                        }
                    }
                }
                Raise(printer, ok ? DownloadStatus.Complete : DownloadStatus.Failed, pattern, type);
                all &= ok;
            }
            if (all)
            {
                Cfg.SetString(SettingsKey, "DefaultPattern", pattern);
            }
            Raise(string.Empty, DownloadStatus.Done, pattern, string.Empty);
        }

        private string FindPatternFile(string pattern)
        {
            string folder = PathAccessor.Qualify(Cfg.GetString(SettingsKey, "PatternFolder", string.Empty));
            if (string.IsNullOrEmpty(pattern) || !Directory.Exists(folder))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(folder))
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(file), pattern, StringComparison.OrdinalIgnoreCase))
                {
                    return file;
                }
            }
            return null;
        }

        private static string PrinterFolder(string printer)
        {
            return PathAccessor.Qualify(Cfg.GetString(PrintersKey + @"\" + printer, "Folder", string.Empty));
        }

        private void Raise(string printer, DownloadStatus status, string pattern, string type)
        {
            LaminatePatternStatus_D handler = LaminatePatternStatus_E;
            if (handler != null)
            {
                handler(printer, status, pattern, type);
            }
        }

        /// <summary>Stops a running download.</summary>
        public void Dispose()
        {
            _cancel = true;
        }
    }
}
