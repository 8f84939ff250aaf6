using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Velneto.RetailPlatform.BusinessObjects
{
    /// <summary>A product row of an order that stands for a bundle of other products.</summary>
    public interface IBundleSpecProduct : IBusinessObj
    {
    }

    /// <summary>An order that products are added to while the shopping cart is converted.</summary>
    public interface IOrder : IBusinessObj
    {
        /// <summary>Adds a product row (the columns given) to the order and returns it.</summary>
        IRow AddProduct(Dictionary<string, object> values, bool isBundle);
        /// <summary>Adds a row of the table (ProductAttribute, Modifier, ImageNode ...) to the product.</summary>
        void AddProductDetail(IRow product, string table, Dictionary<string, object> values);
        /// <summary>Deletes the product and its rows.</summary>
        void RemoveProduct(IRow product);
        /// <summary>Deletes the bundle and the order's products of the same multi-page group.</summary>
        void DeleteBundleAndParts(IBundleSpecProduct bundle);
    }

    internal class BOOrder : BORow, IOrder
    {
        /// <summary>
        /// Kept here because the base class's copy is private.
        /// </summary>
        private readonly BODatabase m_db;

        public BOOrder(BODatabase db, Dictionary<string, object> values) : base(db, "Order", values)
        {
            m_db = db;
        }

        private long Insert(string table, Dictionary<string, object> values)
        {
            string[] names = values.Keys.ToArray();
            StringBuilder sql = new StringBuilder("INSERT INTO [" + table + "] (");
            sql.Append(string.Join(", ", names.Select(n => "[" + n + "]").ToArray())).Append(") VALUES (");
            // Both statements run in one command on one connection. last_insert_rowid is per
            // connection, so reading it from a separate call would not return this insert's id.
            sql.Append(string.Join(", ", names.Select((n, i) => "@p" + i).ToArray())).Append("); SELECT last_insert_rowid();");
            // Values are passed in the same order as the names, so @p0 is the first name's value.
            return Convert.ToInt64(m_db.Scalar(sql.ToString(), names.Select(n => values[n]).ToArray()));
        }

        public IRow AddProduct(Dictionary<string, object> values, bool isBundle)
        {
            // Works on a copy so the caller's dictionary is left unchanged; orderid overrides any
            // value the caller gave for it.
            Dictionary<string, object> row = new Dictionary<string, object>(values);
            row["orderid"] = Id;
            long id = Insert("Product", row);
            // Reading the row back brings in the values the database filled in itself. isBundle
            // makes it a BOBundleProduct.
            return BORow.First(m_db, "Product", "[productid] = @p0", new object[] { id }, isBundle);
        }

        public void AddProductDetail(IRow product, string table, Dictionary<string, object> values)
        {
            Dictionary<string, object> row = new Dictionary<string, object>(values);
            row["productid"] = product.Id;
            Insert(table, row);
        }

        public void RemoveProduct(IRow product)
        {
            // Deletes from every table with a productid column, Product included, in the order
            // sqlite_master lists the tables.
            foreach (string table in m_db.TablesWithColumn("productid"))
                m_db.Execute("DELETE FROM [" + table + "] WHERE productid = @p0", product.Id);
        }

        public void DeleteBundleAndParts(IBundleSpecProduct bundle)
        {
            // Throws if the bundle passed in is not a row.
            IRow row = (IRow)bundle;
            foreach (string table in m_db.TablesWithColumn("productid"))
            {
                // Detail rows go first, while the Product rows that the subquery reads still
                // exist.
                if (table != "Product")
                    m_db.Execute("DELETE FROM [" + table + "] WHERE productid IN (SELECT productid FROM [Product] WHERE orderid = @p0 AND MultiPageGroupNumber = @p1)", Id, row["MultiPageGroupNumber"]);
            }
            // "productid = @p2" also deletes the bundle itself when its group number is NULL,
            // because NULL = NULL is not true in SQL.
            m_db.Execute("DELETE FROM [Product] WHERE orderid = @p0 AND (MultiPageGroupNumber = @p1 OR productid = @p2)", Id, row["MultiPageGroupNumber"], row.Id);
        }
    }

    internal class BOBundleProduct : BORow, IBundleSpecProduct
    {
        public BOBundleProduct(BODatabase db, Dictionary<string, object> values) : base(db, "Product", values)
        {
        }
    }

    /// <summary>One panel of a multi-panel product's layout (sizes and offsets in inches).</summary>
    public class MultiPanelLayout
    {
        public string MultiPanelProductIdentifier { get; set; }
        public string LayoutName { get; set; }
        public string PanelProductIdentifier { get; set; }
        public double PanelPrintWidth { get; set; }
        public double PanelPrintHeight { get; set; }
        public double TrimAmount { get; set; }
        public double PanelXOffset { get; set; }
        public double PanelYOffset { get; set; }
    }

    /// <summary>The DLX product data: the multi-panel layouts of the kiosk database's MultiPanelLayout table.</summary>
    public class DLXEntities : IDisposable
    {
        private readonly List<MultiPanelLayout> m_layouts = new List<MultiPanelLayout>();

        public DLXEntities()
        {
            foreach (Dictionary<string, object> r in new BODatabase(BOFactory.DefaultDatabase).Query("SELECT * FROM [MultiPanelLayout]"))
            {
                m_layouts.Add(new MultiPanelLayout
                {
                    MultiPanelProductIdentifier = (string)r["MultiPanelProductIdentifier"],
                    LayoutName = (string)r["LayoutName"],
                    PanelProductIdentifier = (string)r["PanelProductIdentifier"],
                    PanelPrintWidth = Convert.ToDouble(r["PanelPrintWidth"]),
                    PanelPrintHeight = Convert.ToDouble(r["PanelPrintHeight"]),
                    TrimAmount = Convert.ToDouble(r["TrimAmount"]),
                    PanelXOffset = Convert.ToDouble(r["PanelXOffset"]),
                    PanelYOffset = Convert.ToDouble(r["PanelYOffset"])
                });
            }
        }

        public IQueryable<MultiPanelLayout> MultiPanelLayouts
        {
            // Queries run in memory over the list loaded at construction.
            get { return m_layouts.AsQueryable(); }
        }

        public void Dispose()
        {
        }
    }
}
