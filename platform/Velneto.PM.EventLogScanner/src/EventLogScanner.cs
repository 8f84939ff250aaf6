using System;
using System.Globalization;
using System.IO;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.EventLogScanner
{
    /// <summary>
    /// Counts the entries of an event log that contain a text, over the last Days days. There is
    /// no Windows event log here: the log named WhichLog is the text files in the folder that
    /// EventLogScannerPrivate\Logs/&lt;WhichLog&gt; names (default {system-base}\EventLogs\&lt;WhichLog&gt;),
    /// one entry a line. An entry's time is the "yyyy-MM-dd HH:mm:ss" or syslog "MMM d HH:mm:ss"
    /// stamp that starts the line, else its file's last write time.
    /// </summary>
    public class EventLogScanner
    {
        private readonly LoggingHelper m_log = new LoggingHelper("EventLogScanner");

        public string WhichLog { get; set; }
        public string SearchString { get; set; }
        public int Days { get; set; }

        /// <summary>Matching entries found by the last PerformSearch.</summary>
        public int Hits { get; private set; }

        /// <summary>Time of the newest matching entry (DateTime.MinValue when none).</summary>
        public DateTime LastHit { get; private set; }

        public void PerformSearch()
        {
            Hits = 0;
            LastHit = DateTime.MinValue;
            string folder = PathAccessor.Qualify(Cfg.GetString(@"EventLogScannerPrivate\Logs", WhichLog,
                @"{system-base}\EventLogs\" + WhichLog));
            if (!Directory.Exists(folder) || string.IsNullOrEmpty(SearchString))
            {
                m_log.LogWarn("No {0} log to search at {1}", WhichLog, folder);
                return;
            }
            DateTime since = DateTime.Now.AddDays(-Days);
            foreach (string file in Directory.GetFiles(folder))
            {
                DateTime fileTime = File.GetLastWriteTime(file);
                foreach (string line in File.ReadLines(file))
                {
                    if (line.IndexOf(SearchString, StringComparison.OrdinalIgnoreCase) < 0)
                        continue;
                    DateTime when = EntryTime(line, fileTime);
                    if (when < since)
                        continue;
                    Hits++;
                    if (when > LastHit)
                        LastHit = when;
                }
            }
            m_log.LogInfo("{0} entries with '{1}' in the {2} log over {3} days", Hits, SearchString, WhichLog, Days);
        }

        private static DateTime EntryTime(string line, DateTime fileTime)
        {
            DateTime when;
            if (line.Length >= 19 && DateTime.TryParseExact(line.Substring(0, 19), "yyyy-MM-dd HH:mm:ss",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out when))
                return when;
            if (line.Length >= 15 && DateTime.TryParseExact(line.Substring(0, 15).Replace("  ", " "), "MMM d HH:mm:ss",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out when))
                return when > DateTime.Now ? when.AddYears(-1) : when;
            return fileTime;
        }
    }
}
