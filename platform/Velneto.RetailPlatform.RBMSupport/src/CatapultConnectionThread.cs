using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.RBMSupport
{
    public class ConnectionEventArgs : EventArgs
    {
        /// <summary>
        /// 1 means no usable answer.
        /// </summary>
        public int resultCode;

        public ConnectionEventArgs(int code)
        {
            resultCode = code;
        }
    }

    public delegate void ConnectionHandler(object controller, ConnectionEventArgs info);

    /// <summary>
    /// One request to the remote-management (Catapult) server on a background thread:
    /// GET http://host:port/catapult?cmd=..&amp;knumber=..&amp;country=.., answered by lines
    /// name=value with the result code in "result". The answer is raised as ConnectionStatus;
    /// an unreachable server gives code 1. Pre-licence and licence answers are kept for RBMHelper.
    /// </summary>
    public class CatapultConnectionThread
    {
        public const string CMD_TEST_CONNECTION = "TEST_CONNECTION";
        public const string CMD_PRELICENSE = "PRELICENSE";
        public const string CMD_LICENSE = "LICENSE";
        public const string CMD_DEACTIVATE = "DEACTIVATE";

        public event ConnectionHandler ConnectionStatus;

        private readonly LoggingHelper m_log = new LoggingHelper("CatapultConnectionThread");
        private string m_host, m_port, m_country, m_knumber, m_command;
        private Dictionary<string, string> m_answer = new Dictionary<string, string>();
        /// <summary>
        /// Volatile because cancel runs on the caller's thread while Run reads the flag on the
        /// worker.
        /// </summary>
        private volatile bool m_cancelled;

        public void setHostName(string host) { m_host = host; }
        public void setHostPort(string port) { m_port = port; }
        public void setCountryCode(string country) { m_country = country; }
        public void setKNumber(string knumber) { m_knumber = knumber; }
        public void setCommand(string command) { m_command = command; }

        public void Start()
        {
            // A background thread does not keep the process alive. The setters must run before
            // Start, because Run reads the fields on the new thread.
            new Thread(Run) { IsBackground = true }.Start();
        }

        /// <summary>No event is raised after this.</summary>
        public void cancel()
        {
            m_cancelled = true;
        }

        public string getRetailerBannerName() { return Answer("banner"); }
        public string getRetailerStoreID() { return Answer("store"); }

        private string Answer(string name)
        {
            string value;
            return m_answer.TryGetValue(name, out value) ? value : "";
        }

        private void Run()
        {
            // Stays 1 if the request fails or the answer lacks a numeric "result", for example a
            // missing result parses "" and throws.
            int code = 1;
            // Only the query values are escaped; host and port go in as given.
            string url = "http://" + m_host + ":" + m_port + "/catapult?cmd=" + Uri.EscapeDataString(m_command ?? "") +
                "&knumber=" + Uri.EscapeDataString(m_knumber ?? "") + "&country=" + Uri.EscapeDataString(m_country ?? "");
            try
            {
                string text;
                using (WebClient client = new WebClient())
                    text = client.DownloadString(url);
                // The whole answer is replaced, so the getters return what was sent once
                // ConnectionStatus is raised.
                m_answer = RBMHelper.ParseLines(text);
                code = int.Parse(Answer("result"));
                // The answer is recorded for RBMHelper only after a numeric result code was read.
                RBMHelper.RecordServerAnswer(m_command, code, text);
                m_log.LogInfo("{0} answered {1} by {2}:{3}", m_command, code, m_host, m_port);
            }
            catch (Exception e)
            {
                m_log.LogWarn("{0} to {1}:{2} failed: {3}", m_command, m_host, m_port, e.Message);
            }
            // The event is raised on the worker thread, so UI handlers must marshal to the UI
            // thread.
            ConnectionHandler handler = ConnectionStatus;
            if (!m_cancelled && handler != null)
                handler(this, new ConnectionEventArgs(code));
        }
    }
}
