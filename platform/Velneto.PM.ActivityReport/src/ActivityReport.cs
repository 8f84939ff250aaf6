using System;
using System.Collections.Generic;
using System.IO;
using Velneto.RetailPlatform.BusinessObjects;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.ActivityReport
{
    /// <summary>
    /// The kiosk's activity report: written by the report writer class that
    /// ActivityReportPrivate\Report/GeneratorClass names (a ReportGeneratorBase), from the
    /// activity counters (BRALAREN_* tables) of the order database; cleared by emptying them.
    /// </summary>
    public class ActivityReport
    {
        private const string ReportKey = @"ActivityReportPrivate\Report";

        private readonly LoggingHelper m_log = new LoggingHelper("ActivityReport");

        /// <summary>The report's file name in the diagnostics folder: ActivityReportPrivate\Report/FileName.</summary>
        public static string DefaultReportFileName
        {
            get { return Cfg.GetString(ReportKey, "FileName", "ActivityReport.txt"); }
        }

        public bool CreateActivityReport(string fullFileName)
        {
            string generatorClass = Cfg.GetString(ReportKey, "GeneratorClass", "Velneto.DPS.Admin.ReportGeneratorAPEX, Velneto.DPS.Admin");
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fullFileName)));
                ReportGeneratorBase generator = (ReportGeneratorBase)Activator.CreateInstance(Type.GetType(generatorClass, true));
                return generator.generate(fullFileName);
            }
            catch (Exception ex)
            {
                m_log.LogErr("Could not create the activity report {0} with {1}: {2}", fullFileName, generatorClass, ex.ToString());
                return false;
            }
        }

        /// <summary>Empties the activity counter tables (BRALAREN_*) of the kiosk's order database.</summary>
        public bool ClearDBActivity()
        {
            try
            {
                BODatabase db = new BODatabase(BOFactory.DefaultDatabase);
                List<string> tables = new List<string>();
                foreach (Dictionary<string, object> table in db.Query("SELECT name FROM sqlite_master WHERE type = 'table' AND name LIKE @p0 ESCAPE '\\'", "BRALAREN\\_%"))
                    tables.Add((string)table["name"]);
                foreach (string table in tables)
                    db.Execute("DELETE FROM [" + table + "]");
                m_log.LogInfo("Cleared activity tables {0}", string.Join(",", tables.ToArray()));
                return true;
            }
            catch (Exception ex)
            {
                m_log.LogErr("Could not clear the activity tables: {0}", ex.ToString());
                return false;
            }
        }
    }
}
