using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Text;

namespace GenerateUpgradeScript
{
    /// <summary>
    /// Holds the run's settings from the command line, the database connections and the two log
    /// files. The Access databases are opened through the Jet OLE DB provider, the live product
    /// database through SqlClient. The run log is echoed to the console; the change log lists the
    /// changes that the script holds.
    /// </summary>
    internal static class InfoHelper
    {
        private const string JetProvider = "Microsoft.Jet.OLEDB.4.0";
        private const string Usage =
            "Usage: GenerateUpgradeScript /app:NAME /configdb:NAME /target:FILE.mdb /extract:FILE.mdb\n" +
            "           /appdb:FILE.mdb /sqlserver:HOST /sqldb:NAME /script:FILE.sql\n" +
            "           [/sqluser:USER /sqlpassword:PASSWORD]\n" +
            "           [/extractonly] [/runscript] [/includedeletes] [/onlyremoveduplicates]\n" +
            "  /configdb is the key under InitializeProducts\\Databases in the settings. The run log and\n" +
            "  the change log are written beside the script file.";

        private static string sqlServer;
        private static string sqlUser;
        private static string sqlPassword;
        private static StreamWriter runLog;
        private static StreamWriter changeLog;

        public static bool ExtractOnly { get; private set; }
        public static bool RunScript { get; private set; }
        public static bool IncludeDeletesInScript { get; private set; }
        public static bool OnlyRemoveDuplicates { get; private set; }
        public static string ApplicationName { get; private set; }
        public static string ConfigDatabaseName { get; private set; }
        public static string SQLDatabaseName { get; private set; }
        public static string TargetDatabase { get; private set; }
        public static string ExtractDatabase { get; private set; }
        public static string ApplicationSpecificTargetDatabase { get; private set; }
        public static string UpgradeScriptName { get; private set; }
        public static OleDbConnection ExtractDatabaseConnection { get; private set; }
        public static OleDbConnection ApplicationSpecificTargetDatabaseConnection { get; private set; }
        public static SqlConnection SQLDatabaseConnection { get; private set; }

        /// <summary>The DELETE and INSERT statements that remove duplicate rows on the server.</summary>
        public static StringBuilder DuplicateDeletes = new StringBuilder();

        /// <summary>
        /// Reads the command line and opens the logs; prints the usage and returns false when an
        /// argument is unknown or a required value is missing.
        /// </summary>
        public static bool SetArgumentValues(string[] args)
        {
            foreach (string arg in args)
            {
                int colon = arg.IndexOf(':');
                string name = (colon < 0 ? arg : arg.Substring(0, colon)).ToLowerInvariant();
                // A required switch given with no colon gets null and fails the check below. A
                // flag given with a value still sets the flag and ignores the value.
                string value = colon < 0 ? null : arg.Substring(colon + 1);
                // A switch given twice keeps its last value.
                switch (name)
                {
                    case "/app": ApplicationName = value; break;
                    case "/configdb": ConfigDatabaseName = value; break;
                    case "/target": TargetDatabase = value; break;
                    case "/extract": ExtractDatabase = value; break;
                    case "/appdb": ApplicationSpecificTargetDatabase = value; break;
                    case "/sqlserver": sqlServer = value; break;
                    case "/sqldb": SQLDatabaseName = value; break;
                    case "/sqluser": sqlUser = value; break;
                    case "/sqlpassword": sqlPassword = value; break;
                    case "/script": UpgradeScriptName = value; break;
                    case "/extractonly": ExtractOnly = true; break;
                    case "/runscript": RunScript = true; break;
                    case "/includedeletes": IncludeDeletesInScript = true; break;
                    case "/onlyremoveduplicates": OnlyRemoveDuplicates = true; break;
                    default:
                        Console.WriteLine("Unknown argument: " + arg);
                        Console.WriteLine(Usage);
                        return false;
                }
            }
            // /sqluser and /sqlpassword are optional. Without a user, the connection uses
            // integrated security.
            string[] required = { ApplicationName, ConfigDatabaseName, TargetDatabase, ExtractDatabase,
                                  ApplicationSpecificTargetDatabase, sqlServer, SQLDatabaseName, UpgradeScriptName };
            // An empty value counts as missing, so "/app:" fails here too.
            if (Array.Exists(required, string.IsNullOrEmpty))
            {
                Console.WriteLine(Usage);
                return false;
            }
            // A relative script path is resolved against the current directory. Both logs go in
            // its folder, and existing log files there are overwritten.
            string folder = Path.GetDirectoryName(Path.GetFullPath(UpgradeScriptName));
            // AutoFlush puts each line on disk as it is written, so the logs are complete up to
            // the point where a run stops.
            runLog = new StreamWriter(Path.Combine(folder, "GenerateUpgradeScript.log")) { AutoFlush = true };
            changeLog = new StreamWriter(Path.Combine(folder, "GenerateUpgradeScript.Changes.log")) { AutoFlush = true };
            Log(string.Format("GenerateUpgradeScript {0}: application {1}, settings {2}, target {3}, SQL Server {4}/{5}, script {6}",
                DateTime.Now, ApplicationName, ConfigDatabaseName, TargetDatabase, sqlServer, SQLDatabaseName, UpgradeScriptName));
            return true;
        }

        /// <summary>Opens the extract database and the SQL Server database; false when either can't be reached.</summary>
        public static bool CreateDatabaseConnections()
        {
            // Both are opened even when the first fails, so every database that can't be reached
            // is logged.
            ExtractDatabaseConnection = OpenAccessDatabase(ExtractDatabase);
            SQLDatabaseConnection = OpenSqlDatabase();
            if (ExtractDatabaseConnection != null && SQLDatabaseConnection != null)
                return true;
            Log("Stopped: the databases above could not be opened; no script was written.");
            // Closes whichever one did open, so a failed start holds no connection.
            CloseConnections();
            return false;
        }

        /// <summary>
        /// Kept apart from CreateDatabaseConnections. Returns false, with the reason already
        /// logged, when the file can't be opened.
        /// </summary>
        public static bool CreateApplicationSpecificDatabaseConnection()
        {
            ApplicationSpecificTargetDatabaseConnection = OpenAccessDatabase(ApplicationSpecificTargetDatabase);
            return ApplicationSpecificTargetDatabaseConnection != null;
        }

        public static void CloseConnections()
        {
            if (ExtractDatabaseConnection != null)
                ExtractDatabaseConnection.Close();
            if (ApplicationSpecificTargetDatabaseConnection != null)
                ApplicationSpecificTargetDatabaseConnection.Close();
            if (SQLDatabaseConnection != null)
                SQLDatabaseConnection.Close();
            // Reset to null so that a later open starts from no connection.
            ExtractDatabaseConnection = ApplicationSpecificTargetDatabaseConnection = null;
            SQLDatabaseConnection = null;
        }

        public static void CloseLogs()
        {
            if (runLog != null)
                runLog.Close();
            if (changeLog != null)
                changeLog.Close();
            // Once the logs are closed, Log still prints to the console and LogUpdate writes
            // nothing.
            runLog = changeLog = null;
        }

        /// <summary>
        /// Always prints to the console, and writes to the run log only after SetArgumentValues has
        /// opened it.
        /// </summary>
        public static void Log(string message)
        {
            Console.WriteLine(message);
            if (runLog != null)
                runLog.WriteLine(message);
        }

        /// <summary>
        /// Writes only to the change log, never to the console, and only while the logs are open.
        /// </summary>
        public static void LogUpdate(string message)
        {
            if (changeLog != null)
                changeLog.WriteLine(message);
        }

        /// <summary>
        /// Returns null rather than throwing, and logs the reason.
        /// </summary>
        private static OleDbConnection OpenAccessDatabase(string file)
        {
            // Mono's System.Data.OleDb has no provider factory; a connection object would throw
            // from its constructor and again from its finalizer, so none is created there.
            if (OleDbFactory.Instance == null)
            {
                Log(string.Format("ERROR - Cannot open the Access database '{0}': the OLE DB provider {1} can't be reached on this runtime.", file, JetProvider));
                return null;
            }
            try
            {
                // A missing file or an unusable provider fails in Open and is caught below.
                OleDbConnection connection = new OleDbConnection("Provider=" + JetProvider + ";Data Source=" + file);
                connection.Open();
                return connection;
            }
            catch (Exception ex)
            {
                Log(string.Format("ERROR - Cannot open the Access database '{0}' with {1}: {2}", file, JetProvider, ex.Message));
                return null;
            }
        }

        private static SqlConnection OpenSqlDatabase()
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder { DataSource = sqlServer, InitialCatalog = SQLDatabaseName };
            // A user given without a password logs in with an empty one.
            if (sqlUser != null)
            {
                builder.UserID = sqlUser;
                builder.Password = sqlPassword ?? "";
            }
            else
            {
                builder.IntegratedSecurity = true;
            }
            try
            {
                // The builder quotes each value, so a server or database name holding ';' stays
                // one value.
                SqlConnection connection = new SqlConnection(builder.ConnectionString);
                connection.Open();
                return connection;
            }
            catch (Exception ex)
            {
                Log(string.Format("ERROR - Cannot reach SQL Server '{0}' (database '{1}'): {2}", sqlServer, SQLDatabaseName, ex.Message));
                return null;
            }
        }
    }
}
