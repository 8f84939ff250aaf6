using System;
using System.Collections.Generic;
using System.Text;

namespace Velneto.RetailPlatform.BusinessObjects
{
    /// <summary>
    /// Gives business objects by name: "XCollection" is the collection of table (or view) X,
    /// any other name is one row of table X, picked by id (its key column Xid) or by key fields.
    /// </summary>
    public class BOFactory : IBOFactory
    {
        /// <summary>The database of the kiosk's own slot.</summary>
        public const string DefaultDatabase = "Kiosk";
        private readonly BODatabase m_db;

        public BOFactory() : this(DefaultDatabase)
        {
        }

        public BOFactory(string dbName)
        {
            // A null or empty name falls back to the kiosk's own database.
            m_db = new BODatabase(string.IsNullOrEmpty(dbName) ? DefaultDatabase : dbName);
        }

        public object GetBO(string name)
        {
            return GetBO(name, new string[0], new object[0], true);
        }

        public object GetBO(string name, bool readOnly)
        {
            return GetBO(name, new string[0], new object[0], readOnly);
        }

        public object GetBO(string name, int id)
        {
            return GetBO(name, new string[] { name + "id" }, new object[] { id }, true);
        }

        public object GetBO(string name, int id, bool readOnly)
        {
            return GetBO(name, new string[] { name + "id" }, new object[] { id }, readOnly);
        }

        /// <summary>A collection filtered on the key fields (none: all rows), or the first row that matches them (null if none).</summary>
        public object GetBO(string name, string[] keyFields, object[] key, bool readOnly)
        {
            // Builds "[a] = @p0 AND [b] = @p1"; key[i] supplies the value of keyFields[i]. With no
            // key fields the condition is empty.
            StringBuilder where = new StringBuilder();
            for (int i = 0; i < keyFields.Length; i++)
                where.Append(i == 0 ? "" : " AND ").Append("[").Append(keyFields[i]).Append("] = @p").Append(i);
            // An ordinal suffix test: "OrderCollection" gives the collection of table Order.
            if (name.EndsWith("Collection", StringComparison.Ordinal))
                return new BOCollection(m_db, name.Substring(0, name.Length - "Collection".Length), where.ToString(), key);
            return BORow.First(m_db, name, where.ToString(), key);
        }
    }

    internal class BORow : IRow
    {
        private readonly BODatabase m_db;
        private readonly string m_table;
        private readonly Dictionary<string, object> m_values;

        public BORow(BODatabase db, string table, Dictionary<string, object> values)
        {
            m_db = db;
            m_table = table;
            m_values = values;
        }

        public static BORow First(BODatabase db, string table, string where, object[] args)
        {
            return First(db, table, where, args, false);
        }

        /// <summary>The first row that matches, or null; an order row is an IOrder, a bundle product an IBundleSpecProduct.</summary>
        public static BORow First(BODatabase db, string table, string where, object[] args, bool bundle)
        {
            // With no ORDER BY, SQLite decides which row is returned when several match.
            string sql = "SELECT * FROM [" + table + "]" + (where.Length > 0 ? " WHERE " + where : "") + " LIMIT 1";
            List<Dictionary<string, object>> rows = db.Query(sql, args);
            if (rows.Count == 0)
                return null;
            // Table Order always gives a BOOrder, even when bundle is true.
            if (table == "Order")
                return new BOOrder(db, rows[0]);
            return bundle ? new BOBundleProduct(db, rows[0]) : new BORow(db, table, rows[0]);
        }

        public object this[string column]
        {
            get
            {
                object value;
                // A missing column reads as null, the same as a database NULL.
                return m_values.TryGetValue(column, out value) ? value : null;
            }
        }

        /// <summary>The key: column Xid of a row of table X.</summary>
        public object Id
        {
            // For example, a row of table Product has the key productid. The lookup is
            // case-insensitive because Query builds its rows that way.
            get { return this[m_table + "id"]; }
        }

        public object GetChild(string name)
        {
            if (name.EndsWith("Collection", StringComparison.Ordinal))
                return new BOCollection(m_db, name.Substring(0, name.Length - "Collection".Length), "[" + m_table + "id] = @p0", new object[] { Id });
            // A single child follows this row's own [Nameid] column to the named table's key
            // column.
            return First(m_db, name, "[" + name + "id] = @p0", new object[] { this[name + "id"] });
        }

        public void Dispose()
        {
        }
    }

    internal class BOCollection : IRowCollection, IOrderCollection, IRowCollectionWithMandatoryFields, IProductInputCollection
    {
        private readonly BODatabase m_db;
        private readonly string m_table;
        private readonly string m_where;
        private readonly object[] m_args;

        public BOCollection(BODatabase db, string table, string where, object[] args)
        {
            m_db = db;
            m_table = table;
            m_where = where;
            m_args = args;
        }

        private string Where(string filter)
        {
            List<string> parts = new List<string>();
            if (m_where.Length > 0)
                parts.Add("(" + m_where + ")");
            if (!string.IsNullOrEmpty(filter))
                parts.Add("(" + filter + ")");
            // Each part is wrapped in parentheses so an OR inside the filter cannot bind across
            // the AND. For example: "(orderid = @p0) AND (a = 1 OR b = 2)".
            return parts.Count == 0 ? "" : " WHERE " + string.Join(" AND ", parts.ToArray());
        }

        public int RowCount
        {
            // Uses the same condition and parameters as GetRows with no filter.
            get { return Convert.ToInt32(m_db.Scalar("SELECT COUNT(*) FROM [" + m_table + "]" + Where(null), m_args)); }
        }

        public IRow this[int index]
        {
            // Every index access runs the query again; an index out of range throws.
            get { return GetRows(true)[index]; }
        }

        public IRow[] GetRows(bool refresh)
        {
            return GetRows(refresh, null, null);
        }

        public IRow[] GetRows(bool refresh, string filter)
        {
            return GetRows(refresh, filter, null);
        }

        /// <summary>The filter is a condition on the columns, as the callers write it; orderBy an ORDER BY list.</summary>
        public IRow[] GetRows(bool refresh, string filter, string orderBy)
        {
            // A filter can use the collection's own @p parameters, but it brings none of its own.
            string sql = "SELECT * FROM [" + m_table + "]" + Where(filter);
            if (!string.IsNullOrEmpty(orderBy))
                sql += " ORDER BY " + orderBy;
            List<IRow> rows = new List<IRow>();
            foreach (Dictionary<string, object> values in m_db.Query(sql, m_args))
                rows.Add(new BORow(m_db, m_table, values));
            return rows.ToArray();
        }

        public IRow[] FindRows(string filter)
        {
            return GetRows(true, filter);
        }

        /// <summary>
        /// For each id: first the detail rows of the order's products, which are found through
        /// Product rows and so must go while those rows still exist; then the rows of every table
        /// with an orderid column, Product included.
        /// </summary>
        public void CleanupOrders(object[] ids)
        {
            foreach (object id in ids)
            {
                foreach (string table in m_db.TablesWithColumn("productid"))
                {
                    if (table != "Product")
                        m_db.Execute("DELETE FROM [" + table + "] WHERE productid IN (SELECT productid FROM [Product] WHERE orderid = @p0)", id);
                }
                foreach (string table in m_db.TablesWithColumn("orderid"))
                    m_db.Execute("DELETE FROM [" + table + "] WHERE orderid = @p0", id);
            }
        }

        public void Dispose()
        {
        }
    }
}
