using Velneto.DPS.ManageOrders;

namespace Velneto.DPS.AppObjects
{
    /// <summary>Answers whether the order database holds orders that are still being worked on.</summary>
    public class OrderStatusHelper
    {
        private static readonly OrderStatusHelper s_instance = new OrderStatusHelper();

        public static OrderStatusHelper Instance
        {
            get { return s_instance; }
        }

        /// <summary>True when any order is not yet complete; a database error is thrown to the caller.</summary>
        public bool AnyActiveOrders()
        {
            DPSOrderCollection orders = new DPSOrderCollection();
            orders.GetActiveCollection();
            return orders.Count > 0;
        }
    }
}
