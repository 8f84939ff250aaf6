/*
 * Keeps run-once outcomes in a dictionary keyed by host name and stores them in a text file in the
 * user's temp folder, one host per line as host|True|time. LoadData adds the file's entries to
 * whatever the dictionary already holds. SaveData rewrites the whole file from the dictionary.
 * successfulRunOnce reads only the dictionary, so saved results are visible only after a load.
 * Cleanup deletes the file.
 */
using System;
using Velneto.RetailPlatform.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;


namespace MhuLib
{
    public class RunOnceSuccessTracker
    {
        public static readonly string INFO_FILENAME = Path.Combine(Path.GetTempPath(), "MHU_RunOnceSuccessInfo.txt");
        private const int HOURS_GREATER_TO_START_OVER = 3;
        /// <summary>
        /// Field separator within a line; a host name containing it would shift the fields and stop
        /// the load.
        /// </summary>
        private const char INFO_DATA_SEPARATOR = '|';
        private Dictionary<string, RunOnceInfo> _runOnceKiosklist;

        public Dictionary<string, RunOnceInfo> runOnceKiosklist
        {
            get { return _runOnceKiosklist; }
        }
        EventLoggingHelper _log;

        public RunOnceSuccessTracker()
        {
            _log = new EventLoggingHelper("MHURunOnceSuccessTracker");
            _log.LogInfo(string.Format("Ctor"));
            _runOnceKiosklist = new Dictionary<string, RunOnceInfo>();
        }

        /// <summary>
        /// Keeps the caller's own dictionary, replacing the empty one made by the base constructor,
        /// so later adds and loads change the caller's object.
        /// </summary>
        public RunOnceSuccessTracker(Dictionary<string, RunOnceInfo> runOnceKiosklist)
            : this()
        {
            _runOnceKiosklist = runOnceKiosklist;
        }

        public void add(RunOnceInfo info)
        {
            // Dictionary.Add throws ArgumentException if the host is already present.
            _runOnceKiosklist.Add(info.HostName, info);
        }

        /// <summary>
        /// Matches host names case-sensitively; an unknown host gives false, the same answer as a
        /// recorded failure.
        /// </summary>
        public bool successfulRunOnce(string checkHost)
        {
            bool rc = false;
            foreach (string host in _runOnceKiosklist.Keys)
            {
                if (host.Equals(checkHost))
                {
                    rc = _runOnceKiosklist[host].RunOnceSuccessful;
                }
            }
            return rc;
        }

        public int LoadData()
        {
            return LoadInfo();
        }

        public void SaveData()
        {
            SaveInfo();
        }

        public static void Cleanup()
        {
            try
            {
                if (File.Exists(INFO_FILENAME))
                {
                    File.Delete(INFO_FILENAME);
                }
            }
            catch (Exception)
            {
                #region Docs
                /* do nothing */
                #endregion Docs
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // A null dictionary, which the dictionary-taking constructor can supply, falls back to
            // the default object text.
            if (_runOnceKiosklist != null)
            {
                foreach (KeyValuePair<string, RunOnceInfo> data in _runOnceKiosklist)
                {
                    sb.Append(string.Format("HostName: {0} RunOnceSuccess: {1}\n", data.Key, data.Value.RunOnceSuccessful));
                }
                return sb.ToString();
            }
            else
            {
                return base.ToString();
            }
        }


        private int LoadInfo()
        {
            int rc = 0;
            StreamReader file = null;

            _log.LogInfo(string.Format("Loading: {0} into runOnceSuccessTracker", INFO_FILENAME));

            try
            {
                if (File.Exists(INFO_FILENAME))
                {
                    try
                    {
                        file = new StreamReader(INFO_FILENAME);
                        string line;

                        // Lines without the separator are skipped. A line with fewer than three
                        // fields, an unparsable value or a duplicate host throws, which ends the
                        // load at that line but keeps the entries read so far.
                        while ((line = file.ReadLine()) != null)
                        {
                            if (line.Contains(INFO_DATA_SEPARATOR))
                            {
                                string[] dataArray = line.Split(INFO_DATA_SEPARATOR);
                                // Boolean.Parse accepts True or False in any letter case; the time
                                // is parsed with the current culture, matching how SaveInfo wrote
                                // it.
                                RunOnceInfo data = new RunOnceInfo(dataArray[0], Boolean.Parse(dataArray[1]), DateTime.Parse(dataArray[2]));
                                _runOnceKiosklist.Add(dataArray[0], data);
                                rc++;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.LogErr(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.LogErr(ex.Message);
            }
            finally
            {
                if (file != null)
                    file.Close();
            }

            // The count covers only the entries added by this call.
            return rc;
        }

        private int SaveInfo()
        {
            int rc = 0;
            List<string> lines = new List<string>();

            _log.LogInfo(string.Format("Saving: {0} from runOnceSuccessTracker", INFO_FILENAME));

            try
            {
                foreach (string host in _runOnceKiosklist.Keys)
                {
                    RunOnceInfo info = _runOnceKiosklist[host];
                    // The time is written with the current culture's default DateTime format.
                    lines.Add(string.Format("{1}{0}{2}{0}{3}", INFO_DATA_SEPARATOR, host, info.RunOnceSuccessful, info.DateTimeAttempted));
                }
            }
            catch (Exception ex)
            {
                _log.LogErr(ex.Message);
            }

            CreateTextFile(INFO_FILENAME, lines);

            return rc;
        }

        private bool CreateTextFile(string filename, List<string> lines)
        {
            bool rc = true;
            TextWriter file = null;

            // An existing file is deleted outside the try, so a failure here reaches SaveData's
            // caller instead of being logged.
            if (File.Exists(filename))
            {
                 File.Delete(filename);
            }

            try
            {
                file = new StreamWriter(filename);
                foreach (string line in lines)
                {
                    file.WriteLine(line);
                }
                file.Close();
            }
            catch (Exception ex)
            {
                _log.LogErr(ex.ToString());
                rc = false;
            }
            finally
            {
                if (file != null)
                    file.Close();
            }

            return rc;
        }
    }

}
