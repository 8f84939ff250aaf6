using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.AppObjects
{
    public enum XferErrorCode
    {
        None,
        SourceNotFound,
        CopyFailed
    }

    public class WebDownloadEventArgs : EventArgs
    {
        public WebDownloadEventArgs(int percentComplete, XferErrorCode xferError)
        {
            PercentComplete = percentComplete;
            XferError = xferError;
        }

        public int PercentComplete { get; private set; }
        public XferErrorCode XferError { get; private set; }
    }

    public class WebDownloadHelper
    {
        public delegate void WebDownloadEventHandler(object sender, WebDownloadEventArgs a);
    }

    /// <summary>
    /// Re-downloads ("flush and fill") the remote management client of a product and installs it.
    /// Stand-in for the remote management server: the download copies the files of the folder
    /// RemoteManagementPrivate\FlushNFill\&lt;product&gt;/SourceFolder into DownloadFolder (default
    /// {system-base}\Temp\RBMClient), raising the transfer events; Execute runs InstallCommand
    /// (relative to the download folder) when one is set.
    /// </summary>
    public class RBMClientFlushNFillHelper
    {
        private readonly LoggingHelper m_log = new LoggingHelper("RBMClientFlushNFillHelper");
        private readonly string m_key;

        public event WebDownloadHelper.WebDownloadEventHandler ProgressEvent;
        public event WebDownloadHelper.WebDownloadEventHandler TransferStartedEvent;
        public event WebDownloadHelper.WebDownloadEventHandler TransferCompleteEvent;
        public event WebDownloadHelper.WebDownloadEventHandler TransferErrorEvent;
        public event EventHandler InstallStartedEvent;
        public event EventHandler InstallCompleteEvent;

        public RBMClientFlushNFillHelper(string product)
        {
            m_key = @"RemoteManagementPrivate\FlushNFill\" + product;
        }

        private string DownloadFolder
        {
            get { return PathAccessor.Qualify(Cfg.GetString(m_key, "DownloadFolder", @"{system-base}\Temp\RBMClient")); }
        }

        /// <summary>
        /// Downloads the client from source (null: the configured SourceFolder); on a worker
        /// thread when background is true, else before returning.
        /// </summary>
        public void Download(string source, bool background)
        {
            string from = PathAccessor.Qualify(source ?? Cfg.GetString(m_key, "SourceFolder", ""));
            if (background)
                ThreadPool.QueueUserWorkItem(delegate { Transfer(from); });
            else
                Transfer(from);
        }

        private void Transfer(string from)
        {
            int percent = 0;
            try
            {
                Raise(TransferStartedEvent, 0, XferErrorCode.None);
                if (string.IsNullOrEmpty(from) || !Directory.Exists(from))
                {
                    m_log.LogErr("Client source folder not found: {0}", from);
                    Raise(TransferErrorEvent, 0, XferErrorCode.SourceNotFound);
                    return;
                }
                string to = DownloadFolder;
                if (Directory.Exists(to))
                    Directory.Delete(to, true);
                string[] files = Directory.GetFiles(from, "*", SearchOption.AllDirectories);
                for (int i = 0; i < files.Length; i++)
                {
                    string target = Path.Combine(to, files[i].Substring(from.Length).TrimStart(Path.DirectorySeparatorChar, '\\'));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(files[i], target, true);
                    percent = (i + 1) * 100 / files.Length;
                    Raise(ProgressEvent, percent, XferErrorCode.None);
                }
                Raise(TransferCompleteEvent, 100, XferErrorCode.None);
            }
            catch (Exception ex)
            {
                m_log.LogErr("Client download failed: {0}", ex.ToString());
                Raise(TransferErrorEvent, percent, XferErrorCode.CopyFailed);
            }
        }

        /// <summary>Installs the downloaded client; waits for the installer when wait is true.</summary>
        public void Execute(bool wait)
        {
            if (InstallStartedEvent != null)
                InstallStartedEvent(this, EventArgs.Empty);
            string command = Cfg.GetString(m_key, "InstallCommand", "");
            if (command.Length > 0)
            {
                m_log.LogInfo("Running client installer {0}", command);
                Process installer = Process.Start(new ProcessStartInfo(Path.Combine(DownloadFolder, command)) { WorkingDirectory = DownloadFolder, UseShellExecute = false });
                if (wait)
                    installer.WaitForExit();
            }
            if (InstallCompleteEvent != null)
                InstallCompleteEvent(this, EventArgs.Empty);
        }

        private void Raise(WebDownloadHelper.WebDownloadEventHandler handler, int percent, XferErrorCode error)
        {
            if (handler != null)
                handler(this, new WebDownloadEventArgs(percent, error));
        }
    }
}
