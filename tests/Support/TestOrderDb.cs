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
            t.Set("BusinessObjects", "XmlDocConfigSet", @"{config}\BO.xml", "ReadOnly")
                .File("BO.xml", "<Configuration><Value Name=\"DataFolder\">" + t.Dir + "</Value></Configuration>").Load();
            new BOFactory();
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + t.PathOf(BOFactory.DefaultDatabase + ".sqlite") + ";Version=3"))
            {
                conn.Open();
                foreach (string sql in statements)
                {
                    using (SqliteCommand cmd = new SqliteCommand(sql, conn))
                        cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
