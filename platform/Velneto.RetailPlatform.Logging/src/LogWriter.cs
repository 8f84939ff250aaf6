using System;
using System.IO;
using System.Text;

namespace Velneto.RetailPlatform.Logging
{
    /// <summary>
    /// Severity of a logged event. Both Info and Information are used by callers.
    /// </summary>
    public enum EventSeverity
    {
        Debug = 0,
        Info = 1,
        Information = Info,
        Warning = 2,
        Error = 3
    }

    public enum EventCategory
    {
        Undefined = 0,
        ControlFlow,
        DeviceStatus
    }

    /// <summary>
    /// Writes the log lines of every logger in the process to one file a day under LogFolder:
    /// the Logs folder under the SystemBase environment variable (else the temp folder).
    /// </summary>
    public static class LogWriter
    {
        private static readonly object s_lock = new object();

        public static string LogFolder
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("SystemBase");
                return Path.Combine(string.IsNullOrEmpty(root) ? Path.GetTempPath() : root, "Logs");
            }
        }

        public static string LogFile
        {
            get { return Path.Combine(LogFolder, DateTime.Now.ToString("yyyyMMdd") + ".log"); }
        }

        public static void Write(EventSeverity severity, string source, string fmt, params object[] args)
        {
            string message = (args == null || args.Length == 0 || fmt == null) ? fmt : string.Format(fmt, args);
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}{4}",
                DateTime.Now, severity, source, message, Environment.NewLine);
            lock (s_lock)
            {
                try
                {
                    Directory.CreateDirectory(LogFolder);
                    File.AppendAllText(LogFile, line, Encoding.UTF8);
                }
                catch (IOException)
                {
                    Console.Error.Write(line);
                }
                catch (UnauthorizedAccessException)
                {
                    Console.Error.Write(line);
                }
            }
        }
    }
}
