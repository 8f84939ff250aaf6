namespace Velneto.RetailPlatform.BusinessObjects
{
    /// <summary>A business object: one row or one collection of rows of the order database.</summary>
    public interface IBusinessObj
    {
        void Dispose();
    }

    public interface IRow : IBusinessObj
    {
        /// <summary>A column's value; null for a missing column or a database NULL.</summary>
        object this[string column] { get; }
        object Id { get; }
        /// <summary>"XCollection": the rows of table X whose column Yid holds this row's key (this row in table Y); "X": the row whose key this row's column Xid holds.</summary>
        object GetChild(string name);
    }

    public interface IRowCollectionBase : IBusinessObj
    {
        int RowCount { get; }
        IRow[] GetRows(bool refresh);
        IRow[] GetRows(bool refresh, string filter);
        IRow[] FindRows(string filter);
    }

    public interface IRowCollection : IRowCollectionBase
    {
        IRow this[int index] { get; }
        IRow[] GetRows(bool refresh, string filter, string orderBy);
    }

    public interface IRowCollectionWithMandatoryFields : IRowCollectionBase
    {
    }

    public interface IProductInputCollection : IRowCollectionBase
    {
    }

    public interface IOrderCollection : IRowCollection
    {
        /// <summary>Deletes the orders with these ids, their products and everything the products hold.</summary>
        void CleanupOrders(object[] ids);
    }

    public interface IBOFactory
    {
        object GetBO(string name);
        object GetBO(string name, bool readOnly);
        object GetBO(string name, int id);
        object GetBO(string name, int id, bool readOnly);
        object GetBO(string name, string[] keyFields, object[] key, bool readOnly);
    }

    public enum eStatus
    {
        eStsNew,
        eStsComplete
    }

    public enum eThermalPrinterType
    {
        eThermalPrinterType816,
        eThermalPrinterType461
    }

    public enum eMediaType
    {
        eThermal,
        ePoster,
        eDuplex,
        eLab,
        ePictureCD,
        eExport
    }

    public enum eColorSpace
    {
        eRGB
    }
}
