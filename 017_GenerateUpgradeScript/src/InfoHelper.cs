using System;
using System.Collections.Generic;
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
    /// updates, inserts and deletes that the script holds.
    /// </summary>
    internal static class InfoHelper
    {
        private const string JetProvider = "Microsoft.Jet.OLEDB.4.0";
        private const string RunLogName = "GenerateUpgradeScript.log";
        private const string ChangeLogName = "GenerateUpgradeScript.Changes.log";

        private static string sqlServer;
        private static string sqlUser;
        private static string sqlPassword;

        private static StreamWriter runLog;
        private static StreamWriter changeLog;

        static InfoHelper()
        {
            DuplicateDeletes = new StringBuilder();
        }

        /// <summary>Build the extract database only; no script is generated.</summary>
        public static bool ExtractOnly { get; private set; }

        /// <summary>Run the generated script with sqlcmd after it is written.</summary>
        public static bool RunScript { get; private set; }

        /// <summary>Script DELETEs for rows that the application's target rows no longer hold.</summary>
        public static bool IncludeDeletesInScript { get; private set; }

        /// <summary>Script only the removal of duplicate rows, no other changes.</summary>
        public static bool OnlyRemoveDuplicates { get; private set; }

        /// <summary>The application whose rows are compared, e.g. the value of the Application column.</summary>
        public static string ApplicationName { get; private set; }

        /// <summary>The key under InitializeProducts\Databases in the settings that describes the tables.</summary>
        public static string ConfigDatabaseName { get; private set; }

        /// <summary>The SQL Server database that holds the current rows.</summary>
        public static string SQLDatabaseName { get; private set; }

        /// <summary>The master Access database (.mdb) with the new rows of all applications.</summary>
        public static string TargetDatabase { get; private set; }

        /// <summary>The Access database (.mdb) that receives the rows SQL Server holds now.</summary>
        public static string ExtractDatabase { get; private set; }

        /// <summary>The copy of the target database filtered to the application.</summary>
        public static string ApplicationSpecificTargetDatabase { get; private set; }

        /// <summary>The T-SQL upgrade script that is written.</summary>
        public static string UpgradeScriptName { get; private set; }

        public static OleDbConnection ExtractDatabaseConnection { get; private set; }

        public static OleDbConnection ApplicationSpecificTargetDatabaseConnection { get; private set; }

        public static SqlConnection SQLDatabaseConnection { get; private set; }

        /// <summary>The DELETE and INSERT statements that remove duplicate rows on the server.</summary>
        public static StringBuilder DuplicateDeletes { get; private set; }

        /// <summary>
        /// Reads the command line (see ShowUsage) and opens the logs. Prints the usage text and
        /// returns false when an argument is unknown or a required value is missing or wrong.
        /// </summary>
        public static bool SetArgumentValues(string[] args)
        {
            List<string> errors = new List<string>();
            bool showHelp = args == null || args.Length == 0;

            ApplicationName = null;
            ConfigDatabaseName = null;
            SQLDatabaseName = null;
            TargetDatabase = null;
            ExtractDatabase = null;
            ApplicationSpecificTargetDatabase = null;
            UpgradeScriptName = null;
            ExtractOnly = false;
            RunScript = false;
            IncludeDeletesInScript = false;
            OnlyRemoveDuplicates = false;
            sqlServer = null;
            sqlUser = null;
            sqlPassword = null;
            DuplicateDeletes = new StringBuilder();

            foreach (string arg in args ?? new string[0])
            {
                if (arg == "/?" || arg == "-?" || arg.Equals("/help", StringComparison.OrdinalIgnoreCase))
                {
                    showHelp = true;
                    continue;
                }

                // An argument is /name or /name:value; the value runs from the first colon to the
                // end, so it may hold colons itself (C:\Data\Target.mdb).
                if (arg.Length < 2 || (arg[0] != '/' && arg[0] != '-'))
                {
                    errors.Add("Unknown argument: " + arg);
                    continue;
                }
                int colon = arg.IndexOf(':');
                string name = (colon < 0 ? arg.Substring(1) : arg.Substring(1, colon - 1)).ToLowerInvariant();
                string value = colon < 0 ? null : arg.Substring(colon + 1).Trim();

                switch (name)
                {
                    case "app":
                        ApplicationName = RequireValue(arg, value, errors);
                        break;
                    case "configdb":
                        ConfigDatabaseName = RequireValue(arg, value, errors);
                        break;
                    case "target":
                        TargetDatabase = RequireValue(arg, value, errors);
                        break;
                    case "extract":
                        ExtractDatabase = RequireValue(arg, value, errors);
                        break;
                    case "appdb":
                        ApplicationSpecificTargetDatabase = RequireValue(arg, value, errors);
                        break;
                    case "sqlserver":
                        sqlServer = RequireValue(arg, value, errors);
                        break;
                    case "sqldb":
                        SQLDatabaseName = RequireValue(arg, value, errors);
                        break;
                    case "sqluser":
                        sqlUser = RequireValue(arg, value, errors);
                        break;
                    case "sqlpassword":
                        // An empty password is allowed.
                        sqlPassword = value ?? "";
                        break;
                    case "script":
                        UpgradeScriptName = RequireValue(arg, value, errors);
                        break;
                    case "extractonly":
                        ExtractOnly = RequireFlag(arg, value, errors);
                        break;
                    case "runscript":
                        RunScript = RequireFlag(arg, value, errors);
                        break;
                    case "includedeletes":
                        IncludeDeletesInScript = RequireFlag(arg, value, errors);
                        break;
                    case "onlyremoveduplicates":
                        OnlyRemoveDuplicates = RequireFlag(arg, value, errors);
                        break;
                    default:
                        errors.Add("Unknown argument: " + arg);
                        break;
                }
            }

            if (showHelp)
            {
                ShowUsage();
                return false;
            }

            CheckRequired(ApplicationName, "/app:NAME", errors);
            CheckRequired(ConfigDatabaseName, "/configdb:NAME", errors);
            CheckRequired(TargetDatabase, "/target:FILE.mdb", errors);
            CheckRequired(ExtractDatabase, "/extract:FILE.mdb", errors);
            CheckRequired(sqlServer, "/sqlserver:HOST", errors);
            CheckRequired(SQLDatabaseName, "/sqldb:NAME", errors);
            if (!ExtractOnly)
            {
                // The application database and the script are only written when a script is made;
                // running a script needs its name even after an extract-only run.
                CheckRequired(ApplicationSpecificTargetDatabase, "/appdb:FILE.mdb", errors);
            }
            if (!ExtractOnly || RunScript)
            {
                CheckRequired(UpgradeScriptName, "/script:FILE.sql", errors);
            }
            if (sqlPassword != null && sqlUser == null)
            {
                errors.Add("/sqlpassword needs /sqluser.");
            }

            if (errors.Count == 0)
            {
                CheckFiles(errors);
            }

            if (errors.Count > 0)
            {
                foreach (string error in errors)
                {
                    Console.WriteLine(error);
                }
                Console.WriteLine();
                ShowUsage();
                return false;
            }

            return OpenLogs();
        }

        /// <summary>
        /// Opens the extract database (Access) and the live product database (SQL Server). Logs
        /// each one that cannot be reached, closes the other and returns false.
        /// </summary>
        public static bool CreateDatabaseConnections()
        {
            ExtractDatabaseConnection = OpenAccessDatabase(ExtractDatabase);
            SQLDatabaseConnection = OpenSqlDatabase();

            if (ExtractDatabaseConnection == null || SQLDatabaseConnection == null)
            {
                Log("Stopped: the databases above could not be opened; no script was written.");
                CloseConnections();
                return false;
            }
            return true;
        }

        /// <summary>Opens the application-specific copy of the target database (Access).</summary>
        public static bool CreateApplicationSpecificDatabaseConnection()
        {
            ApplicationSpecificTargetDatabaseConnection = OpenAccessDatabase(ApplicationSpecificTargetDatabase);
            if (ApplicationSpecificTargetDatabaseConnection == null)
            {
                Log("Stopped: the application database could not be opened; no script was written.");
                CloseConnections();
                return false;
            }
            return true;
        }

        public static void CloseConnections()
        {
            ExtractDatabaseConnection = CloseConnection(ExtractDatabaseConnection);
            ApplicationSpecificTargetDatabaseConnection = CloseConnection(ApplicationSpecificTargetDatabaseConnection);
            if (SQLDatabaseConnection != null)
            {
                try
                {
                    SQLDatabaseConnection.Dispose();
                }
                catch (Exception ex)
                {
                    Log("Closing the SQL Server connection failed: " + ex.Message);
                }
                SQLDatabaseConnection = null;
            }
        }

        public static void CloseLogs()
        {
            Log("");
            Log("GenerateUpgradeScript finished " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            if (changeLog != null)
            {
                changeLog.Close();
                changeLog = null;
            }
            if (runLog != null)
            {
                runLog.Close();
                runLog = null;
            }
        }

        /// <summary>Writes a line to the run log and the console.</summary>
        public static void Log(string message)
        {
            message = message ?? "";
            Console.WriteLine(message);
            if (runLog != null)
            {
                runLog.WriteLine(message);
            }
        }

        /// <summary>Writes a line to the change log.</summary>
        public static void LogUpdate(string message)
        {
            if (changeLog != null)
            {
                changeLog.WriteLine(message ?? "");
            }
        }

        private static void ShowUsage()
        {
            Console.WriteLine("Usage: GenerateUpgradeScript /app:NAME /configdb:NAME /target:FILE.mdb /extract:FILE.mdb");
            Console.WriteLine("           /sqlserver:HOST /sqldb:NAME [/sqluser:USER [/sqlpassword:PASSWORD]]");
            Console.WriteLine("           [/appdb:FILE.mdb] [/script:FILE.sql]");
            Console.WriteLine("           [/extractonly] [/runscript] [/includedeletes] [/onlyremoveduplicates]");
            Console.WriteLine();
            Console.WriteLine("  /app:NAME              Application whose products are compared (required)");
            Console.WriteLine("  /configdb:NAME         Database key under InitializeProducts\\Databases in the settings (required)");
            Console.WriteLine("  /target:FILE.mdb       Master Access database with the new products (required, must exist)");
            Console.WriteLine("  /extract:FILE.mdb      Access database that receives the rows SQL Server holds now (required)");
            Console.WriteLine("  /appdb:FILE.mdb        Copy of the target filtered to the application (required unless /extractonly)");
            Console.WriteLine("  /sqlserver:HOST        SQL Server that holds the current products (required)");
            Console.WriteLine("  /sqldb:NAME            SQL Server database name (required)");
            Console.WriteLine("  /sqluser:USER          SQL Server login; without it integrated security is used");
            Console.WriteLine("  /sqlpassword:PASSWORD  Password of the SQL Server login");
            Console.WriteLine("  /script:FILE.sql       Upgrade script to write (required unless /extractonly without /runscript)");
            Console.WriteLine("  /extractonly           Only build the extract database, write no script");
            Console.WriteLine("  /runscript             Run the script with sqlcmd after writing it");
            Console.WriteLine("  /includedeletes        Also script DELETEs for rows the target no longer holds");
            Console.WriteLine("  /onlyremoveduplicates  Script only the removal of duplicate rows");
            Console.WriteLine("  /?                     Show this text");
            Console.WriteLine();
            Console.WriteLine("The run log (" + RunLogName + ") and the change log (" + ChangeLogName + ") are written");
            Console.WriteLine("to the folder of the script file, else to the current folder.");
        }

        private static string RequireValue(string arg, string value, List<string> errors)
        {
            if (string.IsNullOrEmpty(value))
            {
                errors.Add("Missing value: " + arg);
                return null;
            }
            return value;
        }

        private static bool RequireFlag(string arg, string value, List<string> errors)
        {
            if (value != null)
            {
                errors.Add("This switch takes no value: " + arg);
                return false;
            }
            return true;
        }

        private static void CheckRequired(string value, string syntax, List<string> errors)
        {
            if (string.IsNullOrEmpty(value))
            {
                errors.Add("Missing argument: " + syntax);
            }
        }

        /// <summary>
        /// Makes the file names full paths and checks them: the target must exist, the files that
        /// are written must not be the target and their folders must exist.
        /// </summary>
        private static void CheckFiles(List<string> errors)
        {
            try
            {
                TargetDatabase = Path.GetFullPath(TargetDatabase);
                ExtractDatabase = Path.GetFullPath(ExtractDatabase);
                if (ApplicationSpecificTargetDatabase != null)
                {
                    ApplicationSpecificTargetDatabase = Path.GetFullPath(ApplicationSpecificTargetDatabase);
                }
                if (UpgradeScriptName != null)
                {
                    UpgradeScriptName = Path.GetFullPath(UpgradeScriptName);
                }
            }
            catch (Exception ex)
            {
                errors.Add("Invalid file name: " + ex.Message);
                return;
            }

            if (!File.Exists(TargetDatabase))
            {
                errors.Add("Target database not found: " + TargetDatabase);
            }

            foreach (string file in new string[] { ExtractDatabase, ApplicationSpecificTargetDatabase, UpgradeScriptName })
            {
                if (file == null)
                {
                    continue;
                }
                if (string.Equals(file, TargetDatabase, StringComparison.OrdinalIgnoreCase))
                {
                    errors.Add("This file would overwrite the target database: " + file);
                }
                else if (!Directory.Exists(Path.GetDirectoryName(file)))
                {
                    errors.Add("Folder not found: " + Path.GetDirectoryName(file));
                }
            }

            if (ApplicationSpecificTargetDatabase != null && string.Equals(ApplicationSpecificTargetDatabase, ExtractDatabase, StringComparison.OrdinalIgnoreCase))
            {
                errors.Add("The extract and the application database must be different files: " + ExtractDatabase);
            }
        }

        private static bool OpenLogs()
        {
            string folder = UpgradeScriptName != null ? Path.GetDirectoryName(UpgradeScriptName) : Environment.CurrentDirectory;
            string runLogPath = Path.Combine(folder, RunLogName);
            string changeLogPath = Path.Combine(folder, ChangeLogName);

            try
            {
                runLog = new StreamWriter(runLogPath, false, new UTF8Encoding(false));
                runLog.AutoFlush = true;
                changeLog = new StreamWriter(changeLogPath, false, new UTF8Encoding(false));
                changeLog.AutoFlush = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Cannot write the log files in " + folder + ": " + ex.Message);
                if (runLog != null)
                {
                    runLog.Close();
                    runLog = null;
                }
                return false;
            }

            string started = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            Log("GenerateUpgradeScript started " + started);
            Log("  Application:          " + ApplicationName);
            Log("  Config database:      " + ConfigDatabaseName);
            Log("  Target database:      " + TargetDatabase);
            Log("  Extract database:     " + ExtractDatabase);
            Log("  Application database: " + (ApplicationSpecificTargetDatabase ?? "(none)"));
            Log("  SQL Server:           " + sqlServer + ", database " + SQLDatabaseName + (sqlUser != null ? ", login " + sqlUser : ", integrated security"));
            Log("  Upgrade script:       " + (UpgradeScriptName ?? "(none)"));
            Log("  Options:              " + Options());
            Log("  Change log:           " + changeLogPath);
            Log("");

            LogUpdate("Changes for application " + ApplicationName + " (" + ConfigDatabaseName + "), " + started);
            LogUpdate("  Old: SQL Server " + sqlServer + ", database " + SQLDatabaseName + " (extract " + ExtractDatabase + ")");
            LogUpdate("  New: " + TargetDatabase + " (application database " + (ApplicationSpecificTargetDatabase ?? "(none)") + ")");
            return true;
        }

        private static string Options()
        {
            List<string> options = new List<string>();
            if (ExtractOnly)
            {
                options.Add("extract only");
            }
            if (RunScript)
            {
                options.Add("run script");
            }
            if (IncludeDeletesInScript)
            {
                options.Add("include deletes");
            }
            if (OnlyRemoveDuplicates)
            {
                options.Add("only remove duplicates");
            }
            return options.Count == 0 ? "(none)" : string.Join(", ", options.ToArray());
        }

        /// <summary>Opens an Access database through Jet; logs the failure and returns null.</summary>
        private static OleDbConnection OpenAccessDatabase(string file)
        {
            // Mono's System.Data.OleDb is an empty shell without a factory instance: a connection
            // object throws from its constructor and again from its finalizer, which would end the
            // process, so none is created there.
            if (OleDbFactory.Instance == null)
            {
                Log(string.Format("ERROR - Cannot open the Access database '{0}': the OLE DB provider {1} could not be reached, because this runtime has no OLE DB support (System.Data.OleDb).",
                                  file, JetProvider));
                return null;
            }

            OleDbConnection connection = null;
            try
            {
                connection = new OleDbConnection("Provider=" + JetProvider + ";Data Source=" + file);
                connection.Open();
                Log("Opened Access database " + file);
                return connection;
            }
            catch (Exception ex)
            {
                Log(string.Format("ERROR - Cannot open the Access database '{0}': the OLE DB provider {1} could not be reached, or the file is no Access database. ({2}: {3})",
                                  file, JetProvider, ex.GetType().Name, ex.Message));
                if (connection != null)
                {
                    try
                    {
                        connection.Dispose();
                    }
                    catch (Exception)
                    {
                        // Mono's OleDb throws from Dispose as well; the finalizer would throw it
                        // again at exit.
                        GC.SuppressFinalize(connection);
                    }
                }
                return null;
            }
        }

        /// <summary>Opens the SQL Server database; logs the failure and returns null.</summary>
        private static SqlConnection OpenSqlDatabase()
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = sqlServer;
            builder.InitialCatalog = SQLDatabaseName;
            if (sqlUser != null)
            {
                builder.IntegratedSecurity = false;
                builder.UserID = sqlUser;
                builder.Password = sqlPassword ?? "";
            }
            else
            {
                builder.IntegratedSecurity = true;
            }

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(builder.ConnectionString);
                connection.Open();
                Log("Opened SQL Server database " + SQLDatabaseName + " on " + sqlServer);
                return connection;
            }
            catch (Exception ex)
            {
                Log(string.Format("ERROR - Cannot reach SQL Server '{0}' (database '{1}'). ({2}: {3})",
                                  sqlServer, SQLDatabaseName, ex.GetType().Name, ex.Message));
                if (connection != null)
                {
                    try
                    {
                        connection.Dispose();
                    }
                    catch (Exception)
                    {
                        GC.SuppressFinalize(connection);
                    }
                }
                return null;
            }
        }

        /// <summary>Closes an OLE DB connection if it is set; returns null for the caller to store.</summary>
        private static OleDbConnection CloseConnection(OleDbConnection connection)
        {
            if (connection != null)
            {
                try
                {
                    connection.Dispose();
                }
                catch (Exception ex)
                {
                    GC.SuppressFinalize(connection);
                    Log("Closing the Access connection failed: " + ex.Message);
                }
            }
            return null;
        }
    }
}
