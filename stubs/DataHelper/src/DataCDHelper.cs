// Stand-in for the CD/DVD burner library (the burner is hardware that cannot be had here). The
// disc in the writer is the folder that DataHelperPrivate\CDWriter/DiscFolder names: the disc is
// loaded while that folder exists and the drawer is closed, blank while the folder is empty, and
// "burning" copies SourceFolder into it. One DataCDHelper at a time can hold the writer.
using System;
using System.IO;
using System.Threading;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.DataHelper
{
    public enum AttchDevStatusCode
    {
        siSuccess = 0,
        /// <summary>The writer is held by another user.</summary>
        siErrUnableToInitializeInstallShield,
        /// <summary>No writer is configured.</summary>
        siErrNoWriterDevice
    }

    /// <summary>A disc writer.</summary>
    public interface IDataHelper4 : IDisposable
    {
        event EventHandler OnWriteCompletedSuccessfully;
        event EventHandler OnWriteCompletedWithError;

        IntPtr ParentWindow { set; }
        string SourceFolder { set; }
        bool IsDiscLoaded { get; }
        bool IsDiscBlank { get; }
        bool CanWriteToDisc { get; }

        bool AttachWriterDevice(out AttchDevStatusCode statusCode);
        void DetachWriterDevice();
        bool IsWriterDeviceAttached();
        bool AsyncWriteDisc();
        bool CloseDrawer();
        bool CloseDrawerOnly();
        bool OpenDrawer();
    }

    public class DataCDHelper : IDataHelper4
    {
        public const string WriterKey = @"DataHelperPrivate\CDWriter";

        private static readonly object s_writerLock = new object();
        private static DataCDHelper s_writerOwner;
        private static bool s_drawerOpen;

        private readonly LoggingHelper _log = new LoggingHelper("DataCDHelper");
        private string _discFolder;
        private string _sourceFolder;
        private volatile bool _writing;

        public event EventHandler OnWriteCompletedSuccessfully;
        public event EventHandler OnWriteCompletedWithError;

        /// <summary>The window that owns the writer's dialogs; the stand-in shows none.</summary>
        public IntPtr ParentWindow { set; private get; }

        public string SourceFolder
        {
            set { _sourceFolder = value; }
        }

        public bool AttachWriterDevice(out AttchDevStatusCode statusCode)
        {
            string disc = Cfg.GetString(WriterKey, "DiscFolder", string.Empty);
            if (disc.Length == 0)
            {
                _log.LogErr("No disc writer: {0}/DiscFolder is not set", WriterKey);
                statusCode = AttchDevStatusCode.siErrNoWriterDevice;
                return false;
            }
            lock (s_writerLock)
            {
                if (s_writerOwner != null && s_writerOwner != this)
                {
                    statusCode = AttchDevStatusCode.siErrUnableToInitializeInstallShield;
                    return false;
                }
                s_writerOwner = this;
            }
            _discFolder = PathAccessor.Qualify(disc);
            statusCode = AttchDevStatusCode.siSuccess;
            _log.LogInfo("Writer attached, disc folder {0}", _discFolder);
            return true;
        }

        public void DetachWriterDevice()
        {
            lock (s_writerLock)
            {
                if (s_writerOwner == this)
                {
                    s_writerOwner = null;
                }
            }
        }

        public bool IsWriterDeviceAttached()
        {
            lock (s_writerLock)
            {
                return s_writerOwner == this;
            }
        }

        public bool IsDiscLoaded
        {
            get { return IsWriterDeviceAttached() && !s_drawerOpen && Directory.Exists(_discFolder); }
        }

        public bool IsDiscBlank
        {
            get { return IsDiscLoaded && Directory.GetFileSystemEntries(_discFolder).Length == 0; }
        }

        /// <summary>A blank disc that is not being written and is not read-only.</summary>
        public bool CanWriteToDisc
        {
            get
            {
                return IsDiscBlank && !_writing
                    && (new DirectoryInfo(_discFolder).Attributes & FileAttributes.ReadOnly) == 0;
            }
        }

        /// <summary>Starts copying SourceFolder to the disc; the events tell how it ended.</summary>
        public bool AsyncWriteDisc()
        {
            if (!CanWriteToDisc || string.IsNullOrEmpty(_sourceFolder) || !Directory.Exists(_sourceFolder))
            {
                _log.LogErr("AsyncWriteDisc: cannot write '{0}' to the disc", _sourceFolder);
                return false;
            }
            _writing = true;
            Thread thread = new Thread(WriteDisc);
            thread.Name = "DataCDHelperWrite";
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        private void WriteDisc()
        {
            bool ok;
            try
            {
                CopyFolder(_sourceFolder, _discFolder);
                ok = true;
                _log.LogInfo("Disc written from {0}", _sourceFolder);
            }
            catch (Exception ex)
            {
                _log.LogErr("Disc write failed: {0}", ex.Message);
                ok = false;
            }
            _writing = false;
            EventHandler handler = ok ? OnWriteCompletedSuccessfully : OnWriteCompletedWithError;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private static void CopyFolder(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), false);
            }
            foreach (string folder in Directory.GetDirectories(source))
            {
                CopyFolder(folder, Path.Combine(target, Path.GetFileName(folder)));
            }
        }

        /// <summary>Closes the drawer and checks that it is closed.</summary>
        public bool CloseDrawer()
        {
            return CloseDrawerOnly() && !s_drawerOpen;
        }

        /// <summary>Sends the close request.</summary>
        public bool CloseDrawerOnly()
        {
            if (!IsWriterDeviceAttached())
            {
                return false;
            }
            s_drawerOpen = false;
            return true;
        }

        public bool OpenDrawer()
        {
            if (!IsWriterDeviceAttached() || _writing)
            {
                return false;
            }
            s_drawerOpen = true;
            return true;
        }

        public void Dispose()
        {
            DetachWriterDevice();
        }
    }
}
