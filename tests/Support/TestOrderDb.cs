using Mono.Data.Sqlite;
using Velneto.RetailPlatform.BusinessObjects;

namespace Velneto.Tests
{
    /// <summary>Fills the order database that BOFactory opens (its DataFolder set in the TestConfig).</summary>
    public static class TestOrderDb
    {
        /// <summary>Points BusinessObjects at the test folder and runs the statements on the new database.</summary>
        public static void Fill(TestConfig t, params string[] statements)
        {
            Fill(t, new System.Collections.Generic.Dictionary<string, object>(), statements);
        }

        /// <summary>As Fill; a statement's parameter @name takes values[name].</summary>
        public static void Fill(TestConfig t, System.Collections.Generic.Dictionary<string, object> values, params string[] statements)
        {
            t.Set("BusinessObjects", "XmlDocConfigSet", @"{config}\BO.xml", "ReadOnly")
                .File("BO.xml", "<Configuration><Value Name=\"DataFolder\">" + t.Dir + "</Value></Configuration>").Load();
            new BOFactory();
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + t.PathOf(BOFactory.DefaultDatabase + ".sqlite") + ";Version=3"))
            {
                conn.Open();
                foreach (string sql in statements)
                {
                    using (SqliteCommand cmd = new SqliteCommand(sql, conn))
                    {
                        foreach (System.Collections.Generic.KeyValuePair<string, object> value in values)
                            if (sql.Contains("@" + value.Key))
                                cmd.Parameters.AddWithValue("@" + value.Key, value.Value);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }
    }
}
