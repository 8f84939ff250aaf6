using Velneto.RetailPlatform.BusinessObjects;

namespace Velneto.DPS.ManageOrders
{
    /// <summary>
    /// The kiosk's orders as the admin screens manage them: load the active (not complete) or the
    /// complete orders, then delete them by their index in what was loaded. A deleted order keeps
    /// its place until the next load, so Count and the later indexes do not move.
    /// </summary>
    public class DPSOrderCollection
    {
        private IRow[] _orders = new IRow[0];

        public int Count
        {
            get { return _orders.Length; }
        }

        public void GetActiveCollection()
        {
            Load("[Order].status<>" + (int)eStatus.eStsComplete);
        }

        public void GetCompleteCollection()
        {
            Load("[Order].status=" + (int)eStatus.eStsComplete);
        }

        /// <summary>Deletes the order loaded at that index, with its products and what they hold.</summary>
        public void DeleteOrder(int index)
        {
            OrderCollection().CleanupOrders(new object[] { _orders[index].Id });
        }

        private void Load(string filter)
        {
            _orders = OrderCollection().GetRows(true, filter) ?? new IRow[0];
        }

        private static IOrderCollection OrderCollection()
        {
            return (IOrderCollection)new BOFactory().GetBO("OrderCollection");
        }
    }
}
