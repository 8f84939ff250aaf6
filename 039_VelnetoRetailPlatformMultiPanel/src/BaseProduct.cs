/*
 * Validates a required product identifier and stores it, with a destination tag, on a ProductInfo
 * object created on first use. ProductIdentifier reads the tag back from that object.
 */
using System;
using Velneto.RetailPlatform.ShoppingCart;
using Velneto.RetailPlatform.ShoppingCart.Conversion;
using BO = Velneto.RetailPlatform.BusinessObjects;

namespace Velneto.RetailPlatform.MultiPanel
{
    [Serializable]
    public class BaseProduct: BaseHelpers
    {
        IProductInfo24 mProdInfo = null;
        public BaseProduct(string productIdentifier, string productDestination)
        {
            this.Initialize(productIdentifier, productDestination);
        }

        /// <summary>
        /// Called from the constructor, so an override runs before the derived constructor's body.
        /// Only the identifier is checked; a null or empty destination is accepted.
        /// </summary>
        protected virtual void Initialize(string productIdentifier, string productDestination)
        {
            if (string.IsNullOrEmpty(productIdentifier))
                throw new ArgumentException("Null or Empty Product identifier");
            this.ProductInfo.ProductTag = productIdentifier;
            this.ProductInfo.ProductDestinationTag = productDestination;
        }
        protected IProductInfo24 ProductInfo
        {
            get
            {
                if (mProdInfo == null)
                    mProdInfo = new ProductInfo();
                return mProdInfo;
            }
        }
        public string ProductIdentifier
        {
            get => ProductInfo.ProductTag;
        }
    }
}
