using System;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;
using Velneto.RetailPlatform.Config;

namespace Velneto.RetailPlatform.BusinessObjects
{
    /// <summary>
    /// One order database: a SQLite file named after the database in the folder that the setting
    /// BusinessObjects\DataFolder names (else Data under SystemBase). A new file gets the shipped
    /// schema (sql/BusinessObjects.sql). Values always go in as parameters.
    /// </summary>
    public class BODatabase
    {
        /// <summary>
        /// Files whose schema script has already run in this process, shared by all instances and
        /// guarded by locking the set itself. Keys compare case-insensitively, so two paths that
        /// differ only in case count as one file.
        /// </summary>
        private static readonly HashSet<string> s_ready = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly string m_connection;

        public BODatabase(string dbName)
        {
            string folder = PathAccessor.Qualify(Cfg.GetString("BusinessObjects", "DataFolder", null));
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(ConfigSetManager.SystemBase, "Data");
            string file = Path.Combine(folder, dbName + ".sqlite");
            m_connection = "Data Source=" + file + ";Version=3";
            // The check, the script run and the add all happen under one lock, so two instances
            // for the same file never run the script at the same time. The script runs once per
            // file in each process, whether or not the file already exists.
            lock (s_ready)
            {
                if (s_ready.Contains(file))
                    return;
                // SQLite creates a missing file but not a missing folder. This call does nothing
                // if the folder exists.
                Directory.CreateDirectory(folder);
                using (Stream s = typeof(BODatabase).Assembly.GetManifestResourceStream("BusinessObjects.sql"))
                using (StreamReader r = new StreamReader(s))
                    Execute(r.ReadToEnd());
                // The file is added only after the script succeeds, so if the script throws, the
                // next instance tries again.
                s_ready.Add(file);
            }
        }

        private SqliteCommand Command(SqliteConnection conn, string sql, object[] args)
        {
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; args != null && i < args.Length; i++)
                cmd.Parameters.Add(new SqliteParameter("@p" + i, args[i] ?? DBNull.Value));
            return cmd;
        }

        public int Execute(string sql, params object[] args)
        {
            // Every call opens and closes its own connection, so no transaction or connection
            // state carries from one call to the next.
            using (SqliteConnection conn = new SqliteConnection(m_connection))
            {
                conn.Open();
                using (SqliteCommand cmd = Command(conn, sql, args))
                    return cmd.ExecuteNonQuery();
            }
        }

        public object Scalar(string sql, params object[] args)
        {
            using (SqliteConnection conn = new SqliteConnection(m_connection))
            {
                conn.Open();
                using (SqliteCommand cmd = Command(conn, sql, args))
                    return cmd.ExecuteScalar();
            }
        }

        /// <summary>The rows of a query, each as column name to value (database NULL as null).</summary>
        public List<Dictionary<string, object>> Query(string sql, params object[] args)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            using (SqliteConnection conn = new SqliteConnection(m_connection))
            {
                conn.Open();
                using (SqliteCommand cmd = Command(conn, sql, args))
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Column names compare case-insensitively, so row["OrderId"] finds a
                        // column named orderid.
                        Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            object value = reader.GetValue(i);
                            // SQLite keeps every integer as 64 bits; the callers read int columns as int.
                            if (value is long && (long)value <= int.MaxValue && (long)value >= int.MinValue)
                                value = (int)(long)value;
                            // Callers test for null; they never see DBNull.
                            row[reader.GetName(i)] = value is DBNull ? null : value;
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        /// <summary>The names of the tables that have this column.</summary>
        public List<string> TablesWithColumn(string column)
        {
            List<string> tables = new List<string>();
            foreach (Dictionary<string, object> t in Query("SELECT name FROM sqlite_master WHERE type = 'table'"))
            {
                string name = (string)t["name"];
                // table_info returns one row per column of the table, with the column's name in
                // "name".
                foreach (Dictionary<string, object> c in Query("PRAGMA table_info([" + name + "])"))
                {
                    if (string.Equals((string)c["name"], column, StringComparison.OrdinalIgnoreCase))
                        tables.Add(name);
                }
            }
            return tables;
        }
    }
}
