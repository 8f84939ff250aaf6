// Stand-in for the Citrix remote-assistance service and client (a remote service that cannot be
// had here). Settings under ConfigBase:
//   Representatives    value name = a representative's expert number, value = the name shown;
//                      the service is reachable while this key exists.
//   ClientCommand      the remote-control client program; the session "downloads" it (checks
//                      that it exists), runs it with the expert number as argument and ends
//                      remote control when it exits.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.RemoteAssistance
{
    /// <summary>
    /// One remote-assistance session. The Begin calls return at once; the events follow on a
    /// worker thread, in the order the service goes through: SessionStart, Begin/EndMakeConnection,
    /// Begin/EndWaitingForAccept, Begin/EndDownload, Begin/EndRemoteControl, SessionFinish. A
    /// failed step ends the session with SessionFinish(false).
    /// </summary>
    public class AssistSession
    {
        /// <summary>The settings key of the service.</summary>
        public static string ConfigBase;

        private readonly LoggingHelper _log = new LoggingHelper("AssistSession");
        private readonly object _lock = new object();
        private volatile bool _cancelled;
        private Process _client;

        public string KNumber;
        public string StoreName;

        public event ServiceRepresentativesHandler OnAvailableServiceRepresentativesEnd;
        public event ParameterLessHandler OnSessionStart;
        public event ParameterLessHandler OnBeginMakeConnection;
        public event StatusUpdateHandler OnEndMakeConnection;
        public event ParameterLessHandler OnBeginWaitingForAccept;
        public event StatusUpdateHandler OnEndWaitingForAccept;
        public event ParameterLessHandler OnBeginDownload;
        public event StatusUpdateHandler OnEndDownload;
        public event ParameterLessHandler OnBeginRemoteControl;
        public event ParameterLessHandler OnEndRemoteControl;
        public event StatusUpdateHandler OnSessionFinish;

        private string RepresentativesKey
        {
            get { return ConfigBase + @"\Representatives"; }
        }

        public void BeginAvailableServiceRepresentatives()
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                bool reachable = Cfg.KeyExists(RepresentativesKey);
                ServiceRepresentatives reps = reachable ? ReadRepresentatives() : null;
                _log.LogInfo("Kiosk {0} ({1}): service reachable {2}, {3} representative(s)", KNumber, StoreName, reachable, reps == null ? 0 : reps.Count);
                ServiceRepresentativesHandler handler = OnAvailableServiceRepresentativesEnd;
                if (handler != null)
                {
                    handler(reachable, reps);
                }
            });
        }

        public void BeginSession(Representative rep)
        {
            _cancelled = false;
            Thread thread = new Thread(RunSession);
            thread.Name = "AssistSession";
            thread.IsBackground = true;
            thread.Start(rep);
        }

        /// <summary>Stops the session: no further step starts and a running client is ended.</summary>
        public void CancelSession()
        {
            _cancelled = true;
            lock (_lock)
            {
                try
                {
                    if (_client != null && !_client.HasExited)
                    {
                        _client.Kill();
                    }
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        private ServiceRepresentatives ReadRepresentatives()
        {
            ServiceRepresentatives reps = new ServiceRepresentatives();
            foreach (string number in Cfg.GetValueNames(RepresentativesKey))
            {
                reps.Add(new Representative(number, Cfg.GetString(RepresentativesKey, number)));
            }
            return reps;
        }

        private void RunSession(object state)
        {
            Representative rep = (Representative)state;
            Raise(OnSessionStart);

            // Connecting reaches the representative while the service still offers them.
            Raise(OnBeginMakeConnection);
            bool connected = rep != null && Cfg.ValueExists(RepresentativesKey, rep.ExpertNumber);
            Raise(OnEndMakeConnection, connected);
            if (!connected || _cancelled)
            {
                Raise(OnSessionFinish, false);
                return;
            }

            // Representatives accept every connection that reaches them.
            Raise(OnBeginWaitingForAccept);
            Raise(OnEndWaitingForAccept, true);

            Raise(OnBeginDownload);
            string client = PathAccessor.Qualify(Cfg.GetString(ConfigBase, "ClientCommand", string.Empty));
            bool downloaded = client.Length > 0 && File.Exists(client);
            Raise(OnEndDownload, downloaded);
            if (!downloaded || _cancelled)
            {
                Raise(OnSessionFinish, false);
                return;
            }

            Raise(OnBeginRemoteControl);
            bool ok = RunClient(client, rep.ExpertNumber);
            Raise(OnEndRemoteControl);
            Raise(OnSessionFinish, ok && !_cancelled);
        }

        private bool RunClient(string client, string expertNumber)
        {
            try
            {
                Process process;
                lock (_lock)
                {
                    if (_cancelled)
                    {
                        return false;
                    }
                    _client = process = Process.Start(new ProcessStartInfo(client, expertNumber) { UseShellExecute = false });
                }
                process.WaitForExit();
                _log.LogInfo("Remote-control client ended with {0}", process.ExitCode);
                return process.ExitCode == 0;
            }
            catch (Exception ex)
            {
                _log.LogErr("Remote-control client '{0}': {1}", client, ex.Message);
                return false;
            }
        }

        private static void Raise(ParameterLessHandler handler)
        {
            if (handler != null)
            {
                handler();
            }
        }

        private static void Raise(StatusUpdateHandler handler, bool success)
        {
            if (handler != null)
            {
                handler(success);
            }
        }
    }
}
