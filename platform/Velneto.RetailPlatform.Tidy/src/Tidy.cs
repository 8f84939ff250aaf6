using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.Tidy
{
    /// <summary>
    /// Progress of TidyUp: the first report is (0, 100, 0, profile name), then one report per step
    /// with the percentage done, the last one with thumbValue == max.
    /// </summary>
    public delegate void TidyProgressHandler(int min, int max, int thumbValue, string name);

    /// <summary>
    /// Runs the clean-up steps of a profile. Each sub-key of TidyPrivate\Profiles\{profile} is one
    /// step, run in settings order, with the values:
    ///   Action    DeleteFiles: deletes the files matching Pattern (default *) in Folder, and in
    ///             its sub-folders unless Recursive is false; the folders themselves stay.
    ///             CheckDisk: schedules a disk check for the next start by writing the file
    ///             Marker, which needs a restart.
    ///   Name      the text reported with the step's progress (default: the key name).
    /// Folder and Marker are qualified by PathAccessor. A step that fails is logged and the next
    /// one runs.
    /// </summary>
    public class Tidy
    {
        public const string ProfilesKey = @"TidyPrivate\Profiles";
        private const int ProgressMax = 100;

        private readonly string _profile;
        private readonly LoggingHelper _log = new LoggingHelper("Tidy");
        private volatile bool _isRestartRequired;

        public event TidyProgressHandler OnTidyProgress;

        public Tidy(string profile)
        {
            _profile = profile;
        }

        /// <summary>Whether a step that ran needs the kiosk to be restarted.</summary>
        public bool IsRestartRequired
        {
            get { return _isRestartRequired; }
        }

        /// <param name="async">true runs the steps on a new thread and returns at once; false returns when they are done.</param>
        public void TidyUp(bool async)
        {
            TidyUp(async, new object[0]);
        }

        /// <param name="args">Passed on to the steps; no step takes any.</param>
        public void TidyUp(bool async, object[] args)
        {
            if (async)
            {
                Thread thread = new Thread(RunSteps);
                thread.Name = "Tidy " + _profile;
                thread.IsBackground = true;
                thread.Start();
            }
            else
            {
                RunSteps();
            }
        }

        private void RunSteps()
        {
            string profileKey = ProfilesKey + @"\" + _profile;
            string[] steps = Cfg.GetSubKeyNames(profileKey);
            _log.LogInfo("Tidy '{0}': {1} step(s)", _profile, steps.Length);
            RaiseProgress(0, _profile);

            for (int i = 0; i < steps.Length; i++)
            {
                string key = profileKey + @"\" + steps[i];
                string name = Cfg.GetString(key, "Name", steps[i]);
                try
                {
                    RunStep(key);
                }
                catch (Exception ex)
                {
                    _log.LogErr("Tidy '{0}' step {1}: {2}", _profile, steps[i], ex.Message);
                }
                RaiseProgress((i + 1) * ProgressMax / steps.Length, name);
            }
            if (steps.Length == 0)
            {
                RaiseProgress(ProgressMax, _profile);
            }
        }

        private void RunStep(string key)
        {
            string action = Cfg.GetString(key, "Action", string.Empty);
            if (string.Equals(action, "DeleteFiles", StringComparison.OrdinalIgnoreCase))
            {
                string folder = PathAccessor.Qualify(Cfg.GetString(key, "Folder", string.Empty));
                string pattern = Cfg.GetString(key, "Pattern", "*");
                bool recursive = Cfg.GetBool(key, "Recursive", true);
                int deleted = DeleteFiles(folder, pattern, recursive);
                _log.LogInfo("Deleted {0} file(s) '{1}' in {2}", deleted, pattern, folder);
            }
            else if (string.Equals(action, "CheckDisk", StringComparison.OrdinalIgnoreCase))
            {
                string marker = Cfg.GetString(key, "Marker", string.Empty);
                if (marker.Length == 0)
                {
                    throw new InvalidOperationException("no Marker file is set");
                }
                marker = PathAccessor.Qualify(marker);
                Directory.CreateDirectory(Path.GetDirectoryName(marker));
                File.WriteAllText(marker, DateTime.Now.ToString("o", CultureInfo.InvariantCulture));
                _isRestartRequired = true;
                _log.LogInfo("Disk check scheduled: {0}", marker);
            }
            else
            {
                throw new InvalidOperationException("unknown Action '" + action + "'");
            }
        }

        /// <summary>Deletes the matching files that it can; a file in use is skipped.</summary>
        private int DeleteFiles(string folder, string pattern, bool recursive)
        {
            if (folder.Length == 0 || !Directory.Exists(folder))
            {
                _log.LogWarn("Tidy '{0}': folder '{1}' not found", _profile, folder);
                return 0;
            }
            int deleted = 0;
            SearchOption option = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            foreach (string file in Directory.GetFiles(folder, pattern, option))
            {
                try
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                    deleted++;
                }
                catch (Exception ex)
                {
                    _log.LogWarn("Cannot delete {0}: {1}", file, ex.Message);
                }
            }
            return deleted;
        }

        private void RaiseProgress(int thumbValue, string name)
        {
            TidyProgressHandler handler = OnTidyProgress;
            if (handler != null)
            {
                handler(0, ProgressMax, thumbValue, name);
            }
        }
    }
}
