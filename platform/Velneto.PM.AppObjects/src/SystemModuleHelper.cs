using System;
using System.Globalization;
using System.IO;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.AppObjects
{
    /// <summary>
    /// Stand-in for the report to the remote management (RBM) server: the event is logged and
    /// queued as a line "time TAB event" in the file that RemoteManagementPrivate\Events/QueueFile
    /// names, for the remote management client to send.
    /// </summary>
    public static class SystemModuleHelper
    {
        private static readonly LoggingHelper s_log = new LoggingHelper("SystemModuleHelper");

        public static void InformRBM(string rbmEvent)
        {
            s_log.LogInfo("Inform RBM: {0}", rbmEvent);
            string queue = Cfg.GetString(@"RemoteManagementPrivate\Events", "QueueFile", "");
            if (queue.Length == 0)
                return;
            try
            {
                string file = PathAccessor.Qualify(queue);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.AppendAllText(file, DateTime.Now.ToString("s", CultureInfo.InvariantCulture) + "\t" + rbmEvent + Environment.NewLine);
            }
            catch (Exception ex)
            {
                s_log.LogErr("Could not queue RBM event {0}: {1}", rbmEvent, ex.Message);
            }
        }
    }
}
