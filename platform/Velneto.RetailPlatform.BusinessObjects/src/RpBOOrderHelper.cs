namespace Velneto.RetailPlatform.BusinessObjects
{
    /// <summary>One order of the kiosk database with its customer, products and their product information.</summary>
    public class RpBOOrderHelper
    {
        private readonly IBOFactory m_factory = new BOFactory();
        private IRowCollection m_outgoingProductMap;

        public IRow Order { get; private set; }
        public IRow Customer { get; private set; }

        /// <summary>Loads the order; false when there is no such order.</summary>
        public bool Init(int orderId)
        {
            Order = (IRow)m_factory.GetBO("Order", orderId, true);
            if (Order == null)
                return false;
            Customer = (IRow)Order.GetChild("Customer");
            return true;
        }

        /// <summary>The order's product with that id, or null.</summary>
        public IRow GetProduct(int productId)
        {
            return (IRow)m_factory.GetBO("Product", new string[] { "productid", "orderid" }, new object[] { productId, Order.Id }, true);
        }

        /// <summary>The product information of the product that fulfils the order's product, or null.</summary>
        public IRow GetProductInfo(int productId)
        {
            IRow product = GetProduct(productId);
            if (product == null)
                return null;
            return (IRow)m_factory.GetBO("ProductInfo", new string[] { "ProductIdentifier" }, new object[] { product["fulfilledproductidentifier"] }, true);
        }

        public IRowCollection OutgoingProductMapColl
        {
            get
            {
                if (m_outgoingProductMap == null)
                    m_outgoingProductMap = (IRowCollection)m_factory.GetBO("OutgoingProductMapCollection", true);
                return m_outgoingProductMap;
            }
        }

        public void Dispose()
        {
            Order = null;
            Customer = null;
        }
    }
}
