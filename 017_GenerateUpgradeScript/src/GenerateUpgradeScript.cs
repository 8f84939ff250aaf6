/*
 * Copies a target Access database to an extract file, fills the extract file's configured tables
 * with rows read from SQL Server, and then compares those rows with a per-application copy of the
 * target to write a SQL Server script of INSERT, UPDATE and DELETE statements. Main drives the
 * steps in a fixed order, and the shared InfoHelper state carries the connections, paths, flags
 * and the DuplicateDeletes buffer between them. Table lists, key columns, start indexes, overrides
 * and extra commands all come from the InitializeProducts configuration tree read through Cfg.
 * Every statement is built as text, with single quotes doubled by
 * FixStringWithSingleQuoteForSQLOperation. When requested, the finished script is run with sqlcmd.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Velneto.RetailPlatform.Config;

namespace GenerateUpgradeScript
{
    /// <summary>
    /// Every member is static, and the only state carried from one call to the next lives in
    /// InfoHelper, which is why the order of calls in Main matters.
    /// </summary>
    class GenerateUpgradeScript
    {
        /// <summary>
        /// Root of the configuration tree used in the format strings; several paths below spell the
        /// same root as a literal, so changing this value does not move those paths.
        /// </summary>
        private const string Config_InitializeProductsKey = "InitializeProducts";
        /// <summary>
        /// Column name skipped by GetValues and GetSetValues; that match is case-sensitive, whereas
        /// GetColumns drops a column named application in any casing.
        /// </summary>
        private const string APP_KEY = "Application";

        /// <summary>
        /// Each step that reports failure ends the run at once, so the later steps, including
        /// CloseConnections and CloseLogs, do not run in that case.
        /// </summary>
        private static void Main(string[] args)
        {
            // read config values
            if (!InfoHelper.SetArgumentValues(args))
            {
                return;
            }

            // copy target.mdb to extract.mdb
            CreateExtractDatabase();

            // Runs after CreateExtractDatabase; PopulateExtractDatabase and CreateUpgradeScript
            // both read and write through the connections made here.
            if (!InfoHelper.CreateDatabaseConnections())
            {
                return;
            }

            // Must finish before CreateUpgradeScript, which compares the extract tables filled
            // here with the application copy of the target.
            if (!PopulateExtractDatabase())
            {
                return;
            }

            // With ExtractOnly set, no script is written from this run's data, yet RunScript still
            // hands sqlcmd the script path when RunScript is set.
            if (!InfoHelper.ExtractOnly)
            {
                if (!CreateUpgradeScript())
                {
                    return;
                }
            }

            InfoHelper.CloseConnections();

            if (InfoHelper.RunScript)
            {
                RunScript();
            }

            InfoHelper.CloseLogs();
        }

        /// <summary>
        /// Runs the script file against InfoHelper.SQLDatabaseName as the sa login through sqlcmd
        /// and logs the command line, all standard output, all standard error and then COMPLETE.
        /// The exit code is not examined, so COMPLETE is logged whether or not the script
        /// succeeded; the ERRORS section is where failures show up.
        /// </summary>
        private static void RunScript()
        {
            InfoHelper.Log("");
            InfoHelper.Log("");
            InfoHelper.Log("Running Upgrade Script");
            InfoHelper.Log("");

            // AppSettings returns null when the SqlAdminPassword key is missing.
            string sqlPassword = System.Configuration.ConfigurationManager.AppSettings["SqlAdminPassword"];

            using (Process p = new Process())
            {
                p.StartInfo.CreateNoWindow = true;
                // UseShellExecute must be false for the stream redirection and for the
                // EnvironmentVariables entry below to take effect.
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.FileName = "sqlcmd";
                // sqlcmd takes the password from its environment, so it is not on the command line.
                p.StartInfo.EnvironmentVariables["SQLCMDPASSWORD"] = sqlPassword;
                // Produces arguments such as /U sa /d ShopDb /i "upgrade.sql"; the script path is
                // quoted so that spaces in it survive.
                p.StartInfo.Arguments = string.Format(@"/U sa /d {0} /i ""{1}""",
                                                      InfoHelper.SQLDatabaseName,
                                                      InfoHelper.UpgradeScriptName);

                InfoHelper.Log("");
                InfoHelper.Log(string.Format("{0} {1}", p.StartInfo.FileName, p.StartInfo.Arguments));
                InfoHelper.Log("");

                p.Start();

                string commandLineOutput = p.StandardOutput.ReadToEnd();
                string commandLineErrors = p.StandardError.ReadToEnd();
                InfoHelper.Log("");
                InfoHelper.Log("OUTPUT:");
                InfoHelper.Log(commandLineOutput);
                InfoHelper.Log("");
                InfoHelper.Log("");
                InfoHelper.Log("ERRORS:");
                InfoHelper.Log(commandLineErrors);
                InfoHelper.Log("");

                p.WaitForExit();

                InfoHelper.Log("COMPLETE");
            }
        }

        /// <summary>
        /// Overwrites any earlier extract file, then resets its attributes, because File.Copy
        /// carries a ReadOnly flag over from the source and the later deletes and inserts must
        /// write to the copy.
        /// </summary>
        private static void CreateExtractDatabase()
        {
            File.Copy(InfoHelper.TargetDatabase, InfoHelper.ExtractDatabase, true);

            // Remove the ReadOnly Attribute, if set
            File.SetAttributes(InfoHelper.ExtractDatabase, FileAttributes.Normal);
        }

        /// <summary>
        /// Refills the extract database from SQL Server. It first empties every table listed under
        /// DeleteTablesAccess. Then, for each table under Tables, it reads the SQL Server rows in
        /// key order and inserts them into the extract table, with the Application column set to
        /// InfoHelper.ApplicationName. Rows sharing a key collapse to the first one. Without a
        /// GROUP BY, each such pair also adds a DELETE and a re-INSERT of that first row to
        /// InfoHelper.DuplicateDeletes for the script. Any exception is logged and returns false,
        /// which ends Main.
        /// </summary>
        private static bool PopulateExtractDatabase()
        {
            // get configured delete tables, delete all rows from these tables
            string[] aTables = Cfg.GetSubKeyNames(string.Format(@"InitializeProducts\Databases\{0}\DeleteTablesAccess", InfoHelper.ConfigDatabaseName));
            foreach (string sTable in aTables)
            {
                // The Access form DELETE * empties the table before rows are copied in, so these
                // tables in the extract file end up holding only what this run inserts.
                OleDbCommand cmd = new OleDbCommand(@"delete * from [" + sTable + "]", InfoHelper.ExtractDatabaseConnection);
                cmd.ExecuteScalar();
            }

            // get configured tables
            aTables = Cfg.GetSubKeyNames(string.Format(@"InitializeProducts\Databases\{0}\Tables", InfoHelper.ConfigDatabaseName));

            // for each table
            StringBuilder sb = new StringBuilder();
            foreach (string sTable in aTables)
            {
                try
                {
                    Dictionary<string, string> extractOverrides = GetExtractOverridesForTable(sTable);

                    // get reader on the extract database
                    string sSQL = "SELECT * FROM [" + sTable + "]";
                    OleDbCommand cmd = new OleDbCommand(sSQL, InfoHelper.ExtractDatabaseConnection);
                    // This reader is used only for its column list, so the extract table's schema
                    // decides which columns are selected from SQL Server.
                    OleDbDataReader dbRdr = cmd.ExecuteReader();

                    // StartIndex skips leading columns: with StartIndex 1 and fields ID, Name,
                    // Application, GetColumns returns name.
                    int startIndex = Cfg.GetInt(@"InitializeProducts\Databases\" + InfoHelper.ConfigDatabaseName + @"\Tables\" + sTable, "StartIndex", 0);
                    string columns = GetColumns(dbRdr, startIndex);
                    string[] columnNames = columns.Split(',');
                    // A groupbyidentifier override switches the SQL Server query to GROUP BY and
                    // also turns off the duplicate check below, which tests groupBy.Length == 0.
                    string groupBy = GroupBy(extractOverrides);

                    // get the unique id fields for the table
                    string[] fieldNames = GetUniqueIdFields(sTable);

                    // Get DataTable for Sql Server database data based on selection from extract database
                    string queryString = "SELECT " + ModifyColumnsToMatchGroupBy(columns, extractOverrides) + " FROM " + sTable + WhereClause(sTable) + groupBy + OrderBy(fieldNames);
                    // The query has the shape SELECT id,name FROM Items WHERE Active=1 ORDER BY
                    // id; ordering on the unique fields puts rows with equal keys next to each
                    // other, which the duplicate detection and skipping below rely on.
                    SqlDataAdapter sqlServerAdapter = new SqlDataAdapter(queryString + " ", InfoHelper.SQLDatabaseConnection);
                    DataTable sqlServerDataTable = new DataTable();
                    sqlServerAdapter.Fill(sqlServerDataTable);

                    // index is advanced inside the body, not in the for header. Each pass handles
                    // the first row of a run of equal keys and then jumps to the first row with a
                    // different key. For keys A, A, B the passes run at index 0 and 2, and the
                    // second A is never inserted.
                    for (int index = 0; index < sqlServerDataTable.Rows.Count; )
                    {
                        DataRow dataRow = sqlServerDataTable.Rows[index];

                        try
                        {
                            // Keys are compared as their WHERE text, lowercased and trimmed, so
                            // key values that differ only in case count as the same key.
                            string whereClauseForDataRow = GetWhereClauseForDataRow(dataRow, fieldNames);
                            string whereClauseNextDataRow;
                            if (groupBy.Length == 0 && index + 1 < sqlServerDataTable.Rows.Count)
                            {
                                whereClauseNextDataRow = GetWhereClauseForDataRow(sqlServerDataTable.Rows[index + 1], fieldNames);

                                // Only the next row is checked. For keys A, A the script gets a
                                // DELETE of every row with that key and one INSERT of the first
                                // row's values, which leaves a single row with that key in SQL
                                // Server; a run of three A rows still yields one pair.
                                if (whereClauseForDataRow.ToLower().Trim() == whereClauseNextDataRow.ToLower().Trim())
                                {
                                    StringBuilder deleteStatement = new StringBuilder();
                                    deleteStatement.Append("\tDELETE FROM [");
                                    deleteStatement.Append(sTable);
                                    deleteStatement.Append("] ");
                                    deleteStatement.Append(whereClauseForDataRow);
                                    InfoHelper.DuplicateDeletes.AppendLine(deleteStatement.ToString());

                                    StringBuilder insertStatement = new StringBuilder();
                                    insertStatement.Append("\tINSERT INTO [");
                                    insertStatement.Append(sTable);
                                    insertStatement.Append("] (");
                                    // false leaves out [Application], so this INSERT lists only
                                    // the extract columns and no application value follows them.
                                    insertStatement.Append(GetColumnNamesForQuery(columns, false));
                                    insertStatement.Append(") VALUES(");
                                    for (int columnIndex = 0; columnIndex < columnNames.Length; columnIndex++)
                                    {
                                        // Values come straight from the SQL Server row through
                                        // GetValue; the extract overrides used for the Access
                                        // insert below are not applied here.
                                        insertStatement.Append(GetValue(dataRow[columnNames[columnIndex]], dataRow[columnNames[columnIndex]].GetType()) + (columnIndex < columnNames.Length - 1 ? "," : ""));
                                    }
                                    insertStatement.Append(")");
                                    InfoHelper.DuplicateDeletes.AppendLine(insertStatement.ToString());
                                }
                            }

                            // build insert
                            sb = new StringBuilder();
                            // sb is declared outside the loops so that the catch below can log the
                            // partly built statement that failed.
                            sb.Append(@"INSERT INTO [");
                            sb.Append(sTable);
                            sb.Append(@"] (");
                            // true appends [Application], which is matched by the application name
                            // added after the value loop, so the column and value counts line up.
                            sb.Append(GetColumnNamesForQuery(columns, true));
                            sb.Append(@") VALUES(");

                            for (int columnIndex = 0; columnIndex < columnNames.Length; columnIndex++)
                            {
                                string columnName = columnNames[columnIndex];
                                if (columnIndex > 0)
                                {
                                    sb.Append(",");
                                }

                                // Overrides are looked up by lowercased column name. Override text
                                // stands in for the row's value;
                                // FixStringWithSingleQuoteForSQLOperation doubles any single
                                // quotes in it, and no surrounding quotes are added.
                                string overrideValue = GetOverrideValue(columnName, extractOverrides);
                                if (overrideValue != null)
                                {
                                    sb.Append(FixStringWithSingleQuoteForSQLOperation(overrideValue));
                                }
                                else
                                {
                                    sb.Append(GetValue(dataRow[columnName], dataRow[columnName].GetType()));
                                }
                            }

                            // Closes the VALUES list with the application name as a quoted
                            // literal, giving for example ,'POS').
                            sb.Append(string.Format(",'{0}')", InfoHelper.ApplicationName));

                            // exec insert in access
                            OleDbCommand insertCommand = new OleDbCommand(sb.ToString(), InfoHelper.ExtractDatabaseConnection);
                            insertCommand.ExecuteScalar();

                            // reset variable before next comparison
                            whereClauseNextDataRow = whereClauseForDataRow;

                            // whereClauseNextDataRow was just set equal to the current key, so the
                            // skip loop below always advances at least once; after the last row
                            // there is nothing to skip, so the pass ends here.
                            if (index + 1 == sqlServerDataTable.Rows.Count)
                            {
                                break;
                            }

                            // skip the rows with the same key
                            while (index + 1 < sqlServerDataTable.Rows.Count &&
                                   whereClauseForDataRow.ToLower().Trim() == whereClauseNextDataRow.ToLower().Trim())
                            {
                                // Pre-increment moves index onto the row being tested; the loop
                                // stops at the first different key and leaves index on that row
                                // for the next pass.
                                whereClauseNextDataRow = GetWhereClauseForDataRow(sqlServerDataTable.Rows[++index], fieldNames);
                            }

                            // Keys still equal here means the rows ran out while the key stayed
                            // the same, so every remaining row was a duplicate and the table is
                            // finished.
                            if (whereClauseForDataRow.ToLower().Trim() == whereClauseNextDataRow.ToLower().Trim())
                            {
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure, such as a column missing from the SQL Server result or
                            // a failed Access insert, stops the whole extract rather than skipping
                            // the row.
                            InfoHelper.Log(sb.ToString() + "Exception: " + ex.ToString());
                            return false;
                        }

                    }
                }
                catch (Exception ex)
                {
                    InfoHelper.Log("Updating table:" + sTable + "  Exception: " + ex.ToString());
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Joins [field]=value for each unique field with AND, using GetValue for the literals, and
        /// then rewrites =NULL as IS NULL. Fields id and code with values 5 and an empty string
        /// give WHERE [id]=5 AND [code] IS NULL, since GetValue turns an empty string into NULL.
        /// The text serves both as the key for duplicate comparisons and as the WHERE of the
        /// duplicate DELETE statements.
        /// </summary>
        private static string GetWhereClauseForDataRow(DataRow dataRow, string[] uniqueIdFields)
        {
            StringBuilder whereClause = new StringBuilder();
            whereClause.Append("WHERE ");

            // The last field is appended after the loop so that no trailing AND is left; with a
            // single field the loop body never runs.
            for (int i = 0; i < uniqueIdFields.Length - 1; ++i)
            {
                whereClause.Append("[" + uniqueIdFields[i] + "]=" + GetValue(dataRow[uniqueIdFields[i]], dataRow[uniqueIdFields[i]].GetType()) + " AND ");
            }
            whereClause.Append("[" + uniqueIdFields[uniqueIdFields.Length - 1] + "]=" + GetValue(dataRow[uniqueIdFields[uniqueIdFields.Length - 1]], dataRow[uniqueIdFields[uniqueIdFields.Length - 1]].GetType()));

            return whereClause.ToString().Replace("=NULL", " IS NULL");
        }

        /// <summary>
        /// Fields id and code give " ORDER BY id,code": each name gets a leading comma and
        /// Substring(1) drops the first one. GetUniqueIdFields always returns at least one element,
        /// so there is always a comma to drop.
        /// </summary>
        private static string OrderBy(string[] uniqueIdFields)
        {
            StringBuilder orderBy = new StringBuilder();

            foreach (var field in uniqueIdFields)
            {
                orderBy.Append(",");
                orderBy.Append(field);
            }
           
            return " ORDER BY " + orderBy.ToString().Substring(1);
        }

        /// <summary>
        /// With a groupbyidentifier override the SELECT list becomes that override text, so the
        /// selected columns are the ones named in the GROUP BY that GroupBy adds; otherwise the
        /// extract table's column list is used unchanged.
        /// </summary>
        private static string ModifyColumnsToMatchGroupBy(string columns, Dictionary<string, string> extractOverrides)
        {
            if (extractOverrides.ContainsKey("groupbyidentifier"))
            {
                return extractOverrides["groupbyidentifier"];
            }
            return columns;
        }

        /// <summary>
        /// The value names under {APP}_ExtractOverrides\WhereClauseAdditions, not their values, are
        /// the SQL conditions, joined by single spaces: names Active=1 and AND Kind&lt;&gt;2 give "
        /// WHERE  Active=1 AND Kind&lt;&gt;2". Any AND or OR between conditions must therefore be
        /// part of the names. With no names the result is empty and the query has no WHERE.
        /// </summary>
        private static string WhereClause(string table)
        {
            string whereClause = "";
            string sSubKeyFormat = @"{0}\Databases\{1}\Tables\{2}\{3}_ExtractOverrides\WhereClauseAdditions";
            string sSubKey = string.Format(sSubKeyFormat, Config_InitializeProductsKey, InfoHelper.ConfigDatabaseName, table, InfoHelper.ApplicationName.ToUpper());
            string[] sValueNames = Cfg.GetValueNames(sSubKey);
            foreach (string sValueName in sValueNames)
            {
                whereClause = whereClause + " " + sValueName;
            }
            if (whereClause.Length > 0)
            {
                whereClause = " WHERE " + whereClause;
            }

            return whereClause;
        }

        /// <summary>
        /// Returns " GROUP BY " plus the override text, or an empty string; PopulateExtractDatabase
        /// treats the empty result as the signal to run its duplicate check.
        /// </summary>
        private static string GroupBy(Dictionary<string, string> extractOverrides)
        {
            if (extractOverrides.ContainsKey("groupbyidentifier"))
            {
                return " GROUP BY " + extractOverrides["groupbyidentifier"];
            }
            return "";
        }

        /// <summary>
        /// Reads every value under Tables\{table}\{APP}_ExtractOverrides, where APP is the
        /// application name in upper case, into a map keyed by lowercased value name. Lowercasing
        /// lets GetOverrideValue match column names in any case and lets groupbyidentifier be
        /// spelled in any case. If two names differ only in case, the one read last wins. The same
        /// map holds both the per-column values and the groupbyidentifier setting.
        /// </summary>
        private static Dictionary<string, string> GetExtractOverridesForTable(string table)
        {
            Dictionary<string, string> extractOverrides = new Dictionary<string, string>();
            string sSubKeyFormat = @"{0}\Databases\{1}\Tables\{2}\{3}_ExtractOverrides";
            string sSubKey = string.Format(sSubKeyFormat, Config_InitializeProductsKey, InfoHelper.ConfigDatabaseName, table, InfoHelper.ApplicationName.ToUpper());
            string[] overrideNames = Cfg.GetValueNames(sSubKey);
            foreach (string overrideName in overrideNames)
            {
                extractOverrides[overrideName.ToLower()] = Cfg.GetString(sSubKey, overrideName);
            }

            return extractOverrides;
        }

        /// <summary>
        /// Returns null when no override exists, which is how the caller knows to use the row's own
        /// value; an override configured as an empty string is still returned.
        /// </summary>
        private static string GetOverrideValue(string columnName, Dictionary<string, string> overrides)
        {
            if (overrides.ContainsKey(columnName.ToLower()))
            {
                return overrides[columnName.ToLower()];
            }
            return null;
        }

        /// <summary>
        /// Builds the per-application copy of the target, then collects the script text of each
        /// configured table that is not excluded for this application. A null from ProcessTable
        /// aborts with false, and blank text is dropped. The script file is written only when there
        /// are duplicate deletes or table changes and is deleted otherwise; AdditionalCommands
        /// blocks are then appended unless OnlyRemoveDuplicates is set.
        /// </summary>
        private static bool CreateUpgradeScript()
        {
            if (!CreateApplicationDB(InfoHelper.TargetDatabase, InfoHelper.ApplicationSpecificTargetDatabase))
            {
                return false;
            }
            if (!InfoHelper.CreateApplicationSpecificDatabaseConnection())
            {
                return false;
            }

            StringBuilder sb = new StringBuilder();
            string[] tables = Cfg.GetSubKeyNames(string.Format(@"InitializeProducts\Databases\{0}\Tables", InfoHelper.ConfigDatabaseName));
            foreach (string table in tables)
            {
                if (!TableShouldBeIgnored(table))
                {
                    InfoHelper.LogUpdate(" ");
                    InfoHelper.LogUpdate("Table: " + table);

                    string tableScript = ProcessTable(InfoHelper.ApplicationName, InfoHelper.ExtractDatabase, InfoHelper.ApplicationSpecificTargetDatabase, table);
                    if (tableScript == null)
                    {
                        return false;
                    }
                    if (!string.IsNullOrWhiteSpace(tableScript))
                    {
                        sb.AppendLine(tableScript);
                    }
                }
            }

            // WriteSQLScript opens the file for overwrite and AppendAdditionalCommands opens it
            // for append, so this write must come first; reversing them would erase the extra
            // blocks. After the delete branch, the append creates a new file holding only the
            // extra blocks.
            if (InfoHelper.DuplicateDeletes.Length > 0 || sb.Length > 0)
            {
                WriteSQLScript(sb);
            }
            else
            {
                File.Delete(InfoHelper.UpgradeScriptName);
            }

            if (!InfoHelper.OnlyRemoveDuplicates)
            {
                AppendAdditionalCommands();
            }

            return true;
        }

        /// <summary>
        /// ExcludeFromApplications is a comma list compared in lower case, and its entries are not
        /// trimmed: the list "pos, web" excludes an application named POS, but not one named WEB,
        /// whose entry is " web". A missing setting yields one empty entry, which excludes nothing
        /// unless the application name is empty.
        /// </summary>
        private static bool TableShouldBeIgnored(string table)
        {
            string sSubKeyFormat = @"{0}\Databases\{1}\Tables\{2}";
            string sSubKey = string.Format(sSubKeyFormat, Config_InitializeProductsKey, InfoHelper.ConfigDatabaseName, table);
            string apps = Cfg.GetString(sSubKey, "ExcludeFromApplications", "").ToLower();
            string[] exAppNames = apps.Split(',');
            return exAppNames.Contains<string>(InfoHelper.ApplicationName.ToLower());
        }

        /// <summary>
        /// Each subkey under AdditionalCommands\{application} becomes its own BEGIN, transaction,
        /// COMMIT, GO block appended to the script, in sorted subkey order. Within a block, all
        /// value strings are joined by spaces onto one line, ordered by sorting their value names
        /// as text, so a value named 10 comes before one named 2. With no subkeys the file is left
        /// untouched.
        /// </summary>
        private static void AppendAdditionalCommands()
        {
            string sSubKeyFormat = @"InitializeProducts\Databases\{0}\AdditionalCommands\{1}";
            string sSubKey = string.Format(sSubKeyFormat, InfoHelper.ConfigDatabaseName, InfoHelper.ApplicationName);
            string[] sSubKeys = Cfg.GetSubKeyNames(sSubKey);
            Array.Sort(sSubKeys);

            if (sSubKeys.Length > 0)
            {
                // Append mode keeps what WriteSQLScript wrote and creates the file if it is
                // missing; Encoding.Unicode matches WriteSQLScript, so the file stays in one
                // encoding.
                StreamWriter sw = new StreamWriter(InfoHelper.UpgradeScriptName, true, Encoding.Unicode);
    
                foreach (string subKeyName in sSubKeys)
                {
                    sw.WriteLine("");
                    sw.WriteLine("BEGIN");
                    sw.WriteLine("SET NOCOUNT ON");
                    sw.WriteLine("BEGIN TRANSACTION");
                    sw.WriteLine("");

                    string sSubKey2Format = @"InitializeProducts\Databases\{0}\AdditionalCommands\{1}\{2}";
                    string sSubKey2 = string.Format(sSubKey2Format, InfoHelper.ConfigDatabaseName, InfoHelper.ApplicationName, subKeyName);
                    string[] lines = Cfg.GetValueNames(sSubKey2);
                    Array.Sort(lines);

                    StringBuilder sb = new StringBuilder();
                    sb.Append("\t");

                    foreach (string line in lines)
                    {
                        sb.Append(Cfg.GetString(sSubKey2, line));
                        sb.Append(" ");
                    }

                    // All of a block's values land on this single line, separated by one space, so
                    // each value must end where the next one can follow.
                    sw.WriteLine(sb.ToString());
                    
                    sw.WriteLine("");
                    sw.WriteLine("COMMIT");
                    sw.WriteLine("SET NOCOUNT OFF");
                    sw.WriteLine("END");
                    sw.WriteLine("GO");
                }

                sw.Flush();
                sw.Close();
            }
        }

        /// <summary>
        /// Overwrites the script file with one BEGIN ... COMMIT ... END block followed by GO. The
        /// duplicate deletes come first and the table statements in sb follow, all inside a single
        /// transaction. The duplicate section is written only when DuplicateDeletes has text.
        /// Encoding.Unicode writes UTF-16 with a byte order mark.
        /// </summary>
        private static void WriteSQLScript(StringBuilder sb)
        {
            // Create SQL script
            StreamWriter sw = new StreamWriter(InfoHelper.UpgradeScriptName, false, Encoding.Unicode);

            // Write generic header
            sw.WriteLine("BEGIN");
            sw.WriteLine("SET NOCOUNT ON");
            sw.WriteLine("BEGIN TRANSACTION");
            sw.WriteLine("");

            // Write duplicate deletes
            if (InfoHelper.DuplicateDeletes.Length > 0)
            {
                sw.WriteLine("\tprint 'Eliminating duplicates'" + Environment.NewLine);
                sw.WriteLine(InfoHelper.DuplicateDeletes.ToString());

                sw.WriteLine("");
            }

            // Write inserts, updates, deletes
            sw.Write(sb.ToString());

            sw.WriteLine("COMMIT");
            sw.WriteLine("SET NOCOUNT OFF");
            sw.WriteLine("END");
            sw.WriteLine("GO");

            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Chooses the table's key list, preferring the {application}_UniqueIdentifier value over
        /// UniqueIdentifier, and returns the script from MergeDBTable. A table with no keys
        /// configured returns an empty string, which CreateUpgradeScript skips without failing. A
        /// merge failure passes on as null.
        /// </summary>
        private static string ProcessTable(string sAppName, string oldDBPath, string newDBPath, string table)
        {
            string sScript = "";

            // get zero-based index, start of app keys
            int startIndex = Cfg.GetInt(string.Format(@"{0}\Databases\{1}\Tables\{2}", Config_InitializeProductsKey, InfoHelper.ConfigDatabaseName, table), "StartIndex",0);

            // get key names
            string keys;
            if (Cfg.ValueExists(string.Format(@"{0}\Databases\{1}\Tables\{2}", Config_InitializeProductsKey, InfoHelper.ConfigDatabaseName, table), InfoHelper.ApplicationName + "_UniqueIdentifier"))
            {
                keys = Cfg.GetString(string.Format(@"{0}\Databases\{1}\Tables\{2}", Config_InitializeProductsKey, InfoHelper.ConfigDatabaseName, table), InfoHelper.ApplicationName + "_UniqueIdentifier");
            }
            else
            {
                keys = Cfg.GetString(string.Format(@"{0}\Databases\{1}\Tables\{2}", Config_InitializeProductsKey, InfoHelper.ConfigDatabaseName, table), "UniqueIdentifier", "");
            }
            if (!string.IsNullOrWhiteSpace(keys))
            {
                // cleanup keys string
                keys = RemoveUnwantedKeys(keys);

                // The list id,outgoingproductmapid,code becomes id,,code after RemoveUnwantedKeys;
                // RemoveEmptyEntries drops the empty middle entry, leaving id and code.
                string[] aKeys = keys.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                // call proc to merge new changes
                sScript = MergeDBTable(InfoHelper.ExtractDatabaseConnection, InfoHelper.ApplicationSpecificTargetDatabaseConnection, sAppName, table, aKeys, startIndex);
            }

            return sScript;
        }

        /// <summary>
        /// Removes outgoingproductmapid from the key list and any leading or trailing comma left
        /// behind; for "id,outgoingproductmapid" the result is "id". Only one end comma is trimmed,
        /// and an empty key list is returned empty.
        /// </summary>
        private static string RemoveUnwantedKeys(string uniqueId)
        {
            string keys = uniqueId.ToLower();
            keys = keys.Replace("outgoingproductmapid", "");

            if (keys.Length > 0 && keys[0] == ',')
            {
                keys = keys.Substring(1);
            }
            if (keys.Length > 0 && keys[keys.Length - 1] == ',')
            {
                keys = keys.Substring(0, keys.Length - 1);
            }

            return keys;
        }

        /// <summary>
        /// oldDB is the extract database refilled from SQL Server and newDB is the application copy
        /// of the target, so the script turns the first into the second: CompareOldToNew adds
        /// UPDATEs and DELETEs, and CompareNewToOld adds INSERTs. A thrown exception returns null
        /// and fails the run. Failed queries that the compare methods log and return from leave a
        /// partial script and do not fail it. A print line naming the table goes in front of any
        /// statements.
        /// </summary>
        private static string MergeDBTable(OleDbConnection oldDB, OleDbConnection newDB, string strAppName, string tableName, string[] keys, int startIndex)
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                CompareOldToNew(InfoHelper.ApplicationName, tableName, keys, startIndex, sb, oldDB, newDB);
                // With OnlyRemoveDuplicates set, CompareOldToNew still runs its queries but emits
                // nothing, and no inserts are produced.
                if (!InfoHelper.OnlyRemoveDuplicates)
                {
                    CompareNewToOld(InfoHelper.ApplicationName, tableName, keys, startIndex, sb, oldDB, newDB);
                }
                InfoHelper.Log(string.Format("End MergeDBTable for Application '{0}' on table '{1}'.", InfoHelper.ApplicationName, tableName));
            }
            catch (Exception ex)
            {
                InfoHelper.Log(string.Format("Exception in MergeDBTable: {0}", ex.ToString()));
                return null;
            }

            if (sb.Length > 0)
            {
                sb.Insert(0, "\tprint 'Updating " + tableName + "'" + Environment.NewLine);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Walks every row of the application copy and looks it up by key in the extract database;
        /// a row with no match becomes an INSERT of its columns from StartIndex on. The SQL Server
        /// identity column is looked up once per table. When that column is among the inserted
        /// columns, the first INSERT is preceded by SET IDENTITY_INSERT ON, and OFF follows the
        /// table's inserts.
        /// </summary>
        private static void CompareNewToOld(string strAppName, string strTableName, string[] keys, int startIndex, StringBuilder sb, OleDbConnection oldDB, OleDbConnection newDB)
        {
            OleDbDataReader dbRdrOld = null;
            OleDbDataReader dbRdrNew = null;

            try
            {
                // create reader on new database
                string sSQL = "SELECT * FROM [" + strTableName + "]";
                OleDbCommand dbCmdNew = new OleDbCommand(sSQL, newDB);
                dbRdrNew = dbCmdNew.ExecuteReader();
            }
            catch (Exception e)
            {
                InfoHelper.Log(string.Format("FAILED to run query: {0}.", e.ToString()));
                return;
            }

            // Work around to the limitation that the Access DB does not provide the IDENTITY_INSERT attribute.
            // Get the identity column name to catch this column below.
            bool bHasIdentity = false;
            bool identityOnForLog = false;
            // The schema is passed as null, so the first dbo identity column whose table name
            // matches is used.
            string identityColumnName = GetIdentityColumnName(InfoHelper.SQLDatabaseConnection, new Tuple<string, string>(null, strTableName));
            if (!String.IsNullOrEmpty(identityColumnName))
            {
                string columns = GetColumns(dbRdrNew, startIndex).ToLower();
                // Both sides are lowercased before the test, matching the lowercase names
                // GetColumns returns.
                bHasIdentity = columns.Contains(identityColumnName.ToLower());

            }
            // loop through recordset
            while (dbRdrNew.Read())
            {
                // MakeFilter throws for key values other than text, Int16, Int32 or null; nothing
                // here catches that, so the exception reaches MergeDBTable and fails the run.
                string sKey = MakeFilter(dbRdrNew, keys);

                try
                {
                    // create reader on old database based on provided keys
                    string sSQL2 = "SELECT * FROM [" + strTableName + "] WHERE " + sKey;
                    OleDbCommand dbCmdOld = new OleDbCommand(sSQL2, oldDB);
                    dbRdrOld = dbCmdOld.ExecuteReader();
                }
                catch (Exception e)
                {
                    InfoHelper.Log(string.Format("FAILED to run sub-query: {0}.", e.ToString()));
                    return;
                }

                // does this row exist in rsOld?
                if (!dbRdrOld.HasRows && !InfoHelper.OnlyRemoveDuplicates)
                {
                    // The column and value lists both come from the current row from StartIndex
                    // on, so they name the same columns in the same order.
                    string sColumns = GetColumns(dbRdrNew, startIndex);
                    string sValues = GetValues(dbRdrNew, startIndex);
                    if (bHasIdentity)
                    {
                        sb.AppendLine("\tSET IDENTITY_INSERT " + strTableName + " ON");
                        // Cleared so that ON is written only once per table; identityOnForLog
                        // remembers to write the matching OFF after the loop.
                        bHasIdentity = false;
                        identityOnForLog = true;
                    }

                    InfoHelper.LogUpdate("    Insert (Key: " + sKey + ")");
                    InfoHelper.LogUpdate("");

                    sb.AppendLine(@"	INSERT INTO [" + strTableName + "] (" + sColumns + ") VALUES (" + sValues + ")");
                }

                // clean up
                dbRdrOld.Close();
            }

            // Close database
            dbRdrNew.Close();
            // SQL Server allows IDENTITY_INSERT ON for only one table at a time in a session, so
            // this OFF must be written before another table's ON.
            if (identityOnForLog)
            {
                sb.AppendLine("\tSET IDENTITY_INSERT " + strTableName + " OFF");
            }
        }

        /// <summary>
        /// Values follow the same order as GetColumns; the Application column and the columns
        /// before StartIndex are skipped. A type other than text, bool, number or date throws.
        /// </summary>
        public static string GetValues(OleDbDataReader dbRdr, int startIndex)
        {
            string s = "";
            for (int i = startIndex; i < dbRdr.FieldCount; i++)
            {
                if (dbRdr.GetName(i) == APP_KEY)
                {
                    continue;
                }

                if (dbRdr.IsDBNull(i))
                {
                    s += "NULL,";
                    continue;
                }

                string sType = dbRdr.GetDataTypeName(i);
                switch (sType)
                {
                    // Wide text gets an N prefix and doubled quotes: a row of 5, it's, true and
                    // NULL gives 5,N'it''s',1,NULL.
                    case "DBTYPE_WVARCHAR":
                    case "DBTYPE_WLONGVARCHAR":
                        s = s + "N'" + FixStringWithSingleQuoteForSQLOperation((string)dbRdr[i]) + "',";
                        break;
                    case "DBTYPE_BOOL":
                        s += (dbRdr.GetBoolean(i) ? "1," : "0,");
                        break;
                    case "DBTYPE_I4":
                    case "DBTYPE_I2":
                    case "DBTYPE_NUMERIC":
                    case "DBTYPE_R8":
                        // Numbers are written as their default ToString text.
                        s += dbRdr[i] + ",";
                        break;
                    case "DBTYPE_DATE":
                        // Dates use the sortable pattern yyyy-MM-ddTHH:mm:ss, with no fraction or
                        // time zone.
                        s += "'" + dbRdr.GetDateTime(i).ToString("s") + "',";
                        break;
                    default:
                        throw new Exception("Unknown data type: " + sType);
                }
            }

            // Remove last ','
            if (s.Length > 0)
            {
                s = s.Substring(0, s.Length - 1);
            }

            return s;
        }

        /// <summary>
        /// Walks every row of the extract database and looks it up by key in the application copy.
        /// A match whose values differ becomes an UPDATE of only the changed columns. A row with no
        /// match becomes a DELETE, but only when IncludeDeletesInScript is set. When the lookup
        /// returns several rows, only the first one is compared.
        /// </summary>
        private static void CompareOldToNew(string strAppName, string strTableName, string[] keys, int startIndex, StringBuilder sb, OleDbConnection oldDB, OleDbConnection newDB)
        {
            OleDbDataReader dbRdrOld = null;
            OleDbDataReader dbRdrNew = null;

            try
            {
                // get sets
                string sSQL = "SELECT * FROM [" + strTableName + "]";
                OleDbCommand dbCmdOld = new OleDbCommand(sSQL, oldDB);
                dbRdrOld = dbCmdOld.ExecuteReader();
            }
            catch (Exception e)
            {
                InfoHelper.Log(string.Format("FAILED to run query: {0}.", e.ToString()));
                return;
            }

            bool bGetNext = dbRdrOld.Read();
            while (bGetNext)
            {
                string sKey = MakeFilter(dbRdrOld, keys);

                try
                {
                    // create reader on new database
                    string sSQL2 = "SELECT * FROM [" + strTableName + "] WHERE " + sKey;
                    OleDbCommand dbCmdNew = new OleDbCommand(sSQL2, newDB);
                    dbRdrNew = dbCmdNew.ExecuteReader();
                }
                catch (Exception e)
                {
                    InfoHelper.Log(string.Format("FAILED to run sub-query: {0}.", e.ToString()));
                    return;
                }

                // does this row exist in the new database?
                if (dbRdrNew.HasRows)
                {
                    dbRdrNew.Read();
                    // ValuesChanged is a quick test; GetSetValues then builds the SET list, and an
                    // empty list, as when the column counts differ but no column value does,
                    // writes no UPDATE.
                    if (!InfoHelper.OnlyRemoveDuplicates && ValuesChanged(dbRdrOld, dbRdrNew, startIndex))
                    {
                        // if yes, update
                        string sSv = GetSetValues(dbRdrOld, dbRdrNew, startIndex);
                        if (sSv.Length > 0)
                        {
                            InfoHelper.LogUpdate("      (Key: " + sKey + ")");
                            InfoHelper.LogUpdate("");

                            // Produces statements of the shape UPDATE [Items] SET name=N'x' WHERE
                            // [id]=7, keyed by the extract row's key values.
                            sb.AppendLine(@"	UPDATE [" + strTableName + "] SET " + sSv + " WHERE " + sKey);
                        }
                    }
                }
                else
                {
                    // if not, delete
                    if (InfoHelper.IncludeDeletesInScript && !InfoHelper.OnlyRemoveDuplicates)
                    {
                        InfoHelper.LogUpdate("    Delete (Key: " + sKey + ")");
                        InfoHelper.LogUpdate("");
                        sb.AppendLine(@"	DELETE FROM [" + strTableName + "] WHERE " + sKey);
                    }
                }

                // clean up
                dbRdrNew.Close();

                // get next
                bGetNext = dbRdrOld.Read();
            }

            // Close database
            dbRdrOld.Close();
        }

        /// <summary>
        /// Builds the SET list from the new row's values, for each column from StartIndex that
        /// differs from the old row, skipping Application, and logs each change. Columns are
        /// matched by position, so both readers must have the same column order. Text compares
        /// ignore case, so a change from Tea to tea writes nothing, while price 2 to 3 gives
        /// price=3. A change from a value to NULL in any type becomes col=NULL. A type outside the
        /// switch throws.
        /// </summary>
        public static string GetSetValues(OleDbDataReader dbRdrOld, OleDbDataReader dbRdrNew, int startIndex)
        {
            string s = "";

            for (int i = startIndex; i < dbRdrNew.FieldCount; i++)
            {
                if (dbRdrNew.GetName(i) == APP_KEY)
                {
                    continue;
                }

                if (dbRdrNew.IsDBNull(i) && !dbRdrOld.IsDBNull(i))
                {
                    // changing VALUE to NULL
                    InfoHelper.LogUpdate(string.Format("     {0}: \"{1}\" to \"{2}\"", dbRdrNew.GetName(i), dbRdrOld[i].ToString(), "NULL"));
                    s = s + dbRdrNew.GetName(i) + "=NULL,";
                    continue;
                }

                string sType = dbRdrNew.GetDataTypeName(i);
                switch (sType)
                {
                    case "DBTYPE_WVARCHAR":
                    case "DBTYPE_WLONGVARCHAR":
                        if (string.Compare(dbRdrNew[i].ToString(), dbRdrOld[i].ToString(), true) != 0)
                        {
                            InfoHelper.LogUpdate(string.Format("     {0}: \"{1}\" to \"{2}\"", dbRdrNew.GetName(i), dbRdrOld[i].ToString(), dbRdrNew[i].ToString()));
                            s = s + dbRdrNew.GetName(i) + "=N'" + FixStringWithSingleQuoteForSQLOperation(dbRdrNew[i].ToString()) + "',";
                        }
                        break;
                    case "DBTYPE_BOOL":
                        if (dbRdrNew.GetBoolean(i) != dbRdrOld.GetBoolean(i))
                        {
                            InfoHelper.LogUpdate(string.Format("     {0}: \"{1}\" to \"{2}\"", dbRdrNew.GetName(i), dbRdrOld.GetBoolean(i).ToString(), dbRdrNew.GetBoolean(i).ToString()));
                            s = s + dbRdrNew.GetName(i) + (dbRdrNew.GetBoolean(i) ? "=1," : "=0,");
                        }
                        break;
                    case "DBTYPE_I4":
                    case "DBTYPE_I2":
                    case "DBTYPE_NUMERIC":
                    case "DBTYPE_R8":
                        if (string.Compare(dbRdrNew[i].ToString(), dbRdrOld[i].ToString()) != 0)
                        {
                            InfoHelper.LogUpdate(string.Format("     {0}: \"{1}\" to \"{2}\"", dbRdrNew.GetName(i), dbRdrOld[i].ToString(), dbRdrNew[i].ToString()));
                            s = s + dbRdrNew.GetName(i) + "=" + dbRdrNew[i] + ",";
                        }
                        break;
                    case "DBTYPE_DATE":
                        if (dbRdrOld.IsDBNull(i) && !dbRdrNew.IsDBNull(i))
                        {
                            // Is type different, change, old one is NULL
                            InfoHelper.LogUpdate(string.Format("     {0}: \"{1}\" to \"{2}\"", dbRdrNew.GetName(i), "NULL", dbRdrNew[i].ToString()));
                            // Date values go in quoted, in ISO 8601 form.
                            s = s + dbRdrNew.GetName(i) + "='" + dbRdrNew.GetDateTime(i).ToString("s") + "',";
                        }
                        else if (!dbRdrOld.IsDBNull(i) || !dbRdrNew.IsDBNull(i))
                        {
                            // Are both NULL, no change

                            // Is value different, change
                            if (DateTime.Compare(Convert.ToDateTime(dbRdrNew[i]), Convert.ToDateTime(dbRdrOld[i])) != 0)
                            {
                                InfoHelper.LogUpdate(string.Format("     {0}: \"{1}\" to \"{2}\"", dbRdrNew.GetName(i), dbRdrOld[i].ToString(), dbRdrNew[i].ToString()));
                                s = s + dbRdrNew.GetName(i) + "='" + dbRdrNew.GetDateTime(i).ToString("s") + "',";
                            }
                        }
                        break;
                    default:
                        throw new Exception("Unknown data type: " + sType);
                }
            }
            // Remove last ','
            if (s.Length > 0)
            {
                s = s.Substring(0, s.Length - 1);
            }
            return s;
        }

        /// <summary>
        /// Returns true at the first differing column from StartIndex, or at once when the column
        /// counts differ. One NULL and one value counts as a change, and two NULLs as none; text
        /// compares ignore case. Application is not skipped here, unlike in GetSetValues. Any
        /// exception in a column, including the unknown-type one, is swallowed, and that column
        /// counts as unchanged.
        /// </summary>
        public static bool ValuesChanged(OleDbDataReader dbRdrOld, OleDbDataReader dbRdrNew, int startIndex)
        {
            bool bChanged = false;

            if (dbRdrOld.FieldCount != dbRdrNew.FieldCount)
            {
                return true;
            }

            for (int i = startIndex; i < dbRdrOld.FieldCount; i++)
            {
                try
                {
                    bool bOldNull = dbRdrOld.IsDBNull(i);
                    bool bNewNull = dbRdrNew.IsDBNull(i);
                    if (bOldNull || bNewNull)
                    {
                        // Are both NULL, no change
                        // Is type different, change
                        bChanged = bOldNull != bNewNull;
                    }
                    else
                    {
                        string sType = dbRdrOld.GetDataTypeName(i);
                        switch (sType)
                        {
                            case "DBTYPE_WVARCHAR":
                            case "DBTYPE_WLONGVARCHAR":
                                bChanged = string.Compare(dbRdrOld.GetString(i), dbRdrNew.GetString(i), true) != 0;
                                break;
                            case "DBTYPE_I4":
                                bChanged = dbRdrOld.GetInt32(i) != dbRdrNew.GetInt32(i);
                                break;
                            case "DBTYPE_BOOL":
                                bChanged = dbRdrOld.GetBoolean(i) != dbRdrNew.GetBoolean(i);
                                break;
                            case "DBTYPE_I2":
                                bChanged = dbRdrOld.GetInt16(i) != dbRdrNew.GetInt16(i);
                                break;
                            case "DBTYPE_NUMERIC":
                                bChanged = dbRdrOld.GetDecimal(i) != dbRdrNew.GetDecimal(i);
                                break;
                            case "DBTYPE_R8":
                                bChanged = dbRdrOld.GetDouble(i) != dbRdrNew.GetDouble(i);
                                break;
                            case "DBTYPE_DATE":
                                bChanged = dbRdrOld.GetDateTime(i) != dbRdrNew.GetDateTime(i);
                                break;
                            default:
                                throw new Exception("Unknown data type: " + sType);
                        }
                    }

                    if (bChanged)
                    {
                        break;
                    }
                }
                catch (Exception)
                {
                    // Ignore reader exceptions.
                }
            }
            return bChanged;
        }

        /// <summary>
        /// Builds the WHERE text from the row's key columns: id 7 and code A'B give [id]=7 AND
        /// [code]='A''B', and a null code gives [code] IS NULL. Text is quoted without an N prefix.
        /// Other types, such as decimals or dates, throw. An empty key array gives an empty string.
        /// </summary>
        public static string MakeFilter(OleDbDataReader dbRdr, string[] keys)
        {
            string sKey = "";
            foreach (string key in keys)
            {
                string sType = dbRdr[key].GetType().ToString();
                switch (sType)
                {
                    case "System.String":
                        sKey = sKey + "[" + key + "]='" + FixStringWithSingleQuoteForSQLOperation((string)dbRdr[key]) + "' AND ";
                        break;
                    case "System.DBNull":
                        sKey = sKey + "[" + key + "] IS NULL AND ";
                        break;
                    case "System.Int16":
                    case "System.Int32":
                        sKey = sKey + "[" + key + "]=" + dbRdr[key] + " AND ";
                        break;
                    default:
                        throw new Exception("Unknown data type: " + sType);
                }
            }
            if (sKey.Length > 0)
            {
                // Cuts the trailing " AND " left after the last key.
                sKey = sKey.Substring(0, sKey.Length - " AND ".Length);
            }
            return sKey;
        }

        /// <summary>
        /// Replaces the application copy with a fresh copy of the target. Then, for each table
        /// under DeleteTablesAccess, it keeps only this application's rows and drops the
        /// Application column, stopping at the first table that fails. bRval starts false, so with
        /// no DeleteTablesAccess tables configured the method logs a failure and returns false.
        /// </summary>
        public static bool CreateApplicationDB(string targetDatabase, string applicationSpecificTargetDatabase)
        {
            try
            {
                // Delete Application Database
                File.Delete(applicationSpecificTargetDatabase);

                // Copy the target database to application directory
                File.Copy(targetDatabase, applicationSpecificTargetDatabase, true);

                // Remove the ReadOnly Attribute, if set
                File.SetAttributes(applicationSpecificTargetDatabase, FileAttributes.Normal);
            }
            catch (Exception ex)
            {
                InfoHelper.Log(string.Format("Application {0} failed to copy from {1} to {2} (Exception: {3})", InfoHelper.ApplicationName, targetDatabase, applicationSpecificTargetDatabase, ex.ToString()));

                return false;
            }

            // Open the new database
            OleDbConnection appDBcn = new OleDbConnection();
            // Jet 4.0 is the OLE DB provider that opens .mdb files.
            appDBcn.ConnectionString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + applicationSpecificTargetDatabase + ";Persist Security Info=False";
            appDBcn.Open();

            // Perform filtering (get sub tables) - Any tables listed in DeleteTablesAccess?
            string[] aTables = Cfg.GetSubKeyNames(string.Format(@"InitializeProducts\Databases\{0}\DeleteTablesAccess", InfoHelper.ConfigDatabaseName));
            bool bRval = false;
            foreach (string table in aTables)
            {
                bRval = FilterTableByApplication(appDBcn, table, InfoHelper.ApplicationName);
                if (!bRval)
                {
                    break;
                }
            }

            if (!bRval)
            {
                InfoHelper.Log(string.Format("Failed to filter database for application {0}", InfoHelper.ApplicationName));
            }

            appDBcn.Close();

            return bRval;
        }

        /// <summary>
        /// Rows are kept when the application name appears anywhere in Application through LIKE
        /// '%name%': for POS, the values POS and POS,WEB are kept, while NULL and WEB are deleted.
        /// Dropping the column afterwards leaves these tables in the application copy without an
        /// Application column. A negative result from either command returns false.
        /// </summary>
        private static bool FilterTableByApplication(OleDbConnection appDBcn, string sTableName, string sAppName)
        {
            // delete any rows that do not match app
            string sCommandText = @"DELETE FROM [" + sTableName + "] WHERE Application IS NULL OR Application NOT LIKE '%" + sAppName + "%'";
            int iRetVal = ExecuteDatabaseCommand(appDBcn, sCommandText);
            if (iRetVal >= 0)
            {
                InfoHelper.Log(@"Application: " + sAppName + " Table: " + sTableName + @" filtered successfully. Number of rows affected:" + iRetVal);
            }
            else
            {
                InfoHelper.Log(@"ERROR - Application: " + sAppName + " Table: " + sTableName + @" query command faild. ");
                return false;
            }

            // remove application column
            sCommandText = "ALTER TABLE [" + sTableName + "] DROP COLUMN Application";
            iRetVal = ExecuteDatabaseCommand(appDBcn, sCommandText);
            if (iRetVal < 0)
            {
                InfoHelper.Log(@"ERROR - Application: " + sAppName + " Table: " + sTableName + @" failed to remove application column. ");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the count from ExecuteNonQuery, or -1 after logging when the command throws;
        /// callers treat any negative value as failure. The command is disposed either way.
        /// </summary>
        private static int ExecuteDatabaseCommand(OleDbConnection appDBcn, string sCommandText)
        {
            OleDbCommand cmdFilterTable = appDBcn.CreateCommand();
            cmdFilterTable.CommandText = sCommandText;
            int iRetVal = -1;
            try
            {
                iRetVal = cmdFilterTable.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                InfoHelper.Log(@"ERROR - Database command execution failed. SQL:" + sCommandText + "  Exception:" + e.ToString());
            }
            cmdFilterTable.Dispose();
            
            return iRetVal;
        }

        /// <summary>
        /// Returns the field names from startIndex on, lowercased and comma-joined, leaving out a
        /// column named application in any case: fields ID, Application, Name with startIndex 0
        /// give id,name. When no fields are left, the result is an empty string.
        /// </summary>
        private static string GetColumns(OleDbDataReader dbRdr, int startIndex)
        {
            string s = "";
            for (int i = startIndex; i < dbRdr.FieldCount; i++)
            {
                if (dbRdr.GetName(i).ToLower() != "application")
                {
                    s += dbRdr.GetName(i).ToLower() + ",";
                }
            }
            if (s.Length > 0)
            {
                s = s.Substring(0, s.Length - 1);
            }
            return s;
        }

        /// <summary>
        /// Brackets each name and can add [Application]: id,name gives [id],[name],[Application]
        /// with the default true, or [id],[name] with false.
        /// </summary>
        private static string GetColumnNamesForQuery(string columns, bool bIncludeApplication = true)
        {
            StringBuilder sb = new StringBuilder();
            string[] aColumns = columns.Split(',');
            for (int i = 0; i < aColumns.Length; ++i)
                sb.Append("[" + aColumns[i] + (i < aColumns.Length - 1 ? "]," : "]"));
            if (bIncludeApplication)
            {
                sb.Append(",[Application]");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Chooses the literal by the lowercased .NET type name. DBNull and empty strings give
        /// NULL, Boolean gives 1 or 0, and the numeric types give their ToString text. Non-empty
        /// strings are quoted with their single quotes doubled. Any other type, DateTime for one,
        /// is logged and wrapped in quotes as its ToString text.
        /// </summary>
        private static string GetValue(object dataValue, Type systemType)
        {
            string dataType = systemType.Name.ToLower();
            switch (dataType)
            {
                // is null?   return NULL
                case "dbnull":
                    // break leaves the switch and reaches the NULL returned after it.
                    break;
                // if Boolean return 1 or 0
                case "boolean":
                    return (bool)dataValue ? "1" : "0";

                // if numeric return val
                case "decimal":
                case "int":
                case "int16":
                case "int32":
                case "int64":
                case "float":
                case "double":
                    return dataValue.ToString();

                // if empty string, return NULL
                case "string":
                    // An empty string becomes NULL, which GetWhereClauseForDataRow then rewrites
                    // as IS NULL.
                    return dataValue.ToString().Length == 0 ? "NULL" : "'" + FixStringWithSingleQuoteForSQLOperation(dataValue.ToString()) + "'";

                // return val
                default:
                    InfoHelper.Log("\nUnrecognized data type: " + dataType + "\n");
                    return "'" + dataValue + "'";
            }

            return "NULL";
        }

        /// <summary>
        /// Makes the same key choice as ProcessTable, but splits the list as written: no
        /// lowercasing, no outgoingproductmapid removal, and empty entries are kept. A missing
        /// setting gives a one-element array holding an empty string.
        /// </summary>
        private static string[] GetUniqueIdFields(string table)
        {
            string keys;
            if (Cfg.ValueExists(string.Format(@"{0}\Databases\{1}\Tables\{2}", Config_InitializeProductsKey, InfoHelper.ConfigDatabaseName, table), InfoHelper.ApplicationName + "_UniqueIdentifier"))
            {
                keys = Cfg.GetString(string.Format(@"{0}\Databases\{1}\Tables\{2}", Config_InitializeProductsKey, InfoHelper.ConfigDatabaseName, table), InfoHelper.ApplicationName + "_UniqueIdentifier");
            }
            else
            {
                keys = Cfg.GetString(string.Format(@"{0}\Databases\{1}\Tables\{2}", Config_InitializeProductsKey, InfoHelper.ConfigDatabaseName, table), "UniqueIdentifier", "");
            }

            return keys.Split(',');
        }

        /// <summary>
        /// Routine will find the identity column of the specified table in the selected
        /// sqlConnection.
        /// </summary>
        /// <param name="sqlConnection">SQL Server database connection.</param>
        /// <param name="table">Tuple of schema and table name.  If the schema in not provided then any schema with a table name match will be identified.  The name is not case sensitive.</param>
        /// <returns>The name of the identity column, or empty string if no identity exists for the specified table in the specified connection.</returns>
        private static string GetIdentityColumnName(SqlConnection sqlConnection, Tuple<string, string> table)
        {
            string identityColumnName = string.Empty;
            DataSet dataSet = new DataSet();
            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
            // The query lists the identity columns of every dbo table; the match on table name
            // happens in the loop below, and the first match wins.
            sqlDataAdapter.SelectCommand = new SqlCommand("select TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME from INFORMATION_SCHEMA.COLUMNS where TABLE_SCHEMA = 'dbo' and COLUMNPROPERTY(object_id(TABLE_NAME), COLUMN_NAME, 'IsIdentity') = 1 order by TABLE_NAME", sqlConnection);

            sqlDataAdapter.Fill(dataSet);
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                {
                    // We use this form of 'if' so there is no ambiguity relative to the NULL condition of the values.
                    if (string.Compare(table.Item2.ToLower(), ((string)dataRow[1]).ToLower(), true) == 0)  // case insensitive compare so we dont have to trim strings.
                    {
                        // A null or blank schema accepts any schema, although the query already
                        // limits rows to dbo.
                        if (string.IsNullOrWhiteSpace(table.Item1) || string.Compare(table.Item1.ToLower(), ((string)dataRow[0]).ToLower()) == 0)
                        {
                            identityColumnName = dataRow[2] as string;
                            break;
                        }
                    }
                }
            }

            return identityColumnName;
        }

        /// <summary>
        /// Route will protect any single quote in the provided inputString by repeating it so istemence as "'" is replaced with "''" since within a query a single quote that is not terminating the term is not handled correctly which could caused unhandled exceptions.
        /// </summary>
        private static string FixStringWithSingleQuoteForSQLOperation(string inputString)
        {
            // Null and empty input are returned unchanged; it's becomes it''s.
            string fixedString = inputString;
            if (!string.IsNullOrEmpty(fixedString))
            {
                fixedString = fixedString.Replace("'", "''");
            }
            return fixedString;
        }
    }
}
