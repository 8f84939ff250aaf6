using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Velneto.RetailPlatform.BusinessObjects;
using Velneto.RetailPlatform.Imaging.Common;
using Velneto.RetailPlatform.Imaging.ImageObjects;
using Velneto.RetailPlatform.Imaging.Transforms;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.ShoppingCart.Conversion;

namespace Velneto.RetailPlatform.ShoppingCart
{
    /// <summary>
    /// A product in the cart. Its name, UPC, price, page size and minimum resolution come from the
    /// ProductInfo table row of its ProductTag; a BundleSpec product is a bundle of parts. It is
    /// written into an order as a Product row with its attributes, modifiers and input image.
    /// </summary>
    [Serializable]
    public class ProductInfo : IProductInfo24, IShoppingCartItemInternal, IRenderable
    {
        private readonly Dictionary<string, object> m_attributes = new Dictionary<string, object>();
        private readonly List<object> m_slots = new List<object>();
        private readonly List<IProductInfo2> m_parts = new List<IProductInfo2>();
        private readonly ModifierCollection m_modifiers = new ModifierCollection();
        private readonly ChargeCollection m_charges = new ChargeCollection();
        private string m_productTag;
        private IShoppingCartItem m_bundle;
        private IShoppingCartItem m_package;
        [NonSerialized] private IRow m_catalogue;
        [NonSerialized] private IBusinessObj m_lastBO;
        [NonSerialized] private IBusinessObj m_lastOrder;
        [NonSerialized] private ConversionErrorType m_lastErr = ConversionErrorType.DidNotComplete;
        [NonSerialized] private LoggingHelper m_log;

        public ProductInfo()
        {
            BundleGroupId = -1;
            MultiPageGroupNumber = -1;
            NumberOfCopies = 1;
        }

        /// <summary>
        /// Created on first use because [NonSerialized] fields come back null after deserialization
        /// and field initializers do not run then. m_catalogue is refetched the same way, and
        /// m_lastErr comes back as the enum's default value, not DidNotComplete.
        /// </summary>
        private LoggingHelper Log
        {
            get { return m_log ?? (m_log = new LoggingHelper("ProductInfo")); }
        }

        /// <summary>The catalogue row of the product (null when the product is not in the catalogue).</summary>
        private IRow Catalogue
        {
            get
            {
                // Only a found row is kept. A tag with no catalogue row is looked up again on
                // every access, and setting ProductTag clears the row so the new tag gets its own.
                if (m_catalogue == null && m_productTag != null)
                    m_catalogue = (IRow)new BOFactory().GetBO("ProductInfo", new string[] { "ProductIdentifier" }, new object[] { m_productTag }, true);
                return m_catalogue;
            }
        }

        private object Field(string column)
        {
            return Catalogue == null ? null : Catalogue[column];
        }

        public string ProductTag
        {
            get { return m_productTag; }
            set { m_productTag = value; m_catalogue = null; }
        }

        public string ProductDestinationTag { get; set; }
        public string FulfilledProductTag { get { return ProductTag; } }
        /// <summary>
        /// Falls back to the tag when there is no catalogue row or its Name is null.
        /// </summary>
        public string Name { get { return (string)Field("Name") ?? ProductTag; } }
        public string UPC { get { return (string)Field("UPC"); } }
        public string CreativeIdentifier { get; set; }
        public int BundleGroupId { get; set; }
        public int MultiPageGroupNumber { get; set; }
        public int NumberOfCopies { get; set; }
        public bool IsABundle { get { return (string)Field("BOFactoryID") == "BundleSpec"; } }
        public bool OmitFromInvoice { get { return false; } }
        /// <summary>A price that replaces the unit price; 0 when there is none.</summary>
        public decimal PriceOverride { get { return 0m; } }
        public decimal UnitPrice { get { return Field("Price") == null ? 0m : Convert.ToDecimal(Field("Price")); } }

        /// <summary>The unit price (or its override) for every copy, plus the charges.</summary>
        public decimal TotalPrice
        {
            // PriceOverride is always 0 here, so this is the catalogue price. For example, 2.50
            // with 3 copies and charges of 0.40 gives 7.90.
            get { return (PriceOverride > 0m ? PriceOverride : UnitPrice) * NumberOfCopies + m_charges.Sum(c => c.Amount); }
        }

        public ChargeCollection Charges { get { return m_charges; } }
        public int NumberOfCharges { get { return m_charges.Count; } }
        public ModifierCollection Modifiers { get { return m_modifiers; } }

        public void AddModifier(string modifier)
        {
            // Keeps the collection free of duplicates.
            if (!m_modifiers.Contains(modifier))
                m_modifiers.Add(modifier);
        }

        public bool HasModifier(string modifier) { return m_modifiers.Contains(modifier); }
        /// <summary>
        /// Case-sensitive, and returns the first match in collection order.
        /// </summary>
        public string ModifierStartingWith(string prefix) { return m_modifiers.FirstOrDefault(m => m.StartsWith(prefix, StringComparison.Ordinal)); }
        public void RemoveModifier(string modifier) { m_modifiers.Remove(modifier); }
        public void RemoveAllModifiers() { m_modifiers.Clear(); }

        public object GetAttribute(string attrName)
        {
            object value;
            // A missing name and a stored null both give null.
            return m_attributes.TryGetValue(attrName, out value) ? value : null;
        }

        public string[] GetAttributeNames() { return m_attributes.Keys.ToArray(); }
        public void SetAttribute(string attrName, object attrValue) { m_attributes[attrName] = attrValue; }

        public void FindProducts(string productIdentifier, string destinationTag, ref ArrayList matchingProducts)
        {
            // Tags match ignoring case, and a null destinationTag matches any destination. The
            // search then recurses into parts, but only those that are also IShoppingCartItem.
            if (string.Equals(ProductTag, productIdentifier, StringComparison.OrdinalIgnoreCase) &&
                (destinationTag == null || string.Equals(ProductDestinationTag, destinationTag, StringComparison.OrdinalIgnoreCase)))
                matchingProducts.Add(this);
            foreach (IShoppingCartItem part in m_parts.OfType<IShoppingCartItem>())
                part.FindProducts(productIdentifier, destinationTag, ref matchingProducts);
        }

        public IShoppingCartItem ShoppingCartItemBundleIBelongTo { get { return m_bundle; } }
        public IShoppingCartItem[] ShoppingCartItemBundleParts { get { return m_parts.OfType<IShoppingCartItem>().ToArray(); } }
        public IShoppingCartItem ShoppingCartItemPackageIBelongTo { get { return m_package; } }
        public void SetShoppingCartItemPackageIBelongTo(IShoppingCartItem package) { m_package = package; }
        public IProductInfo2[] BundleParts { get { return m_parts.ToArray(); } }

        public void AddBundleParts(IProductInfo2[] parts)
        {
            // Only ProductInfo parts get the back-reference to this bundle. Adding the same part
            // twice lists it twice.
            foreach (IProductInfo2 part in parts)
            {
                m_parts.Add(part);
                ProductInfo product = part as ProductInfo;
                if (product != null)
                    product.m_bundle = this;
            }
        }

        public void RemoveBundleParts(IProductInfo2[] parts)
        {
            // An empty array removes every part. The loop walks a copy, because removing from
            // m_parts while enumerating it would throw.
            foreach (IProductInfo2 part in parts.Length == 0 ? m_parts.ToArray() : parts)
            {
                m_parts.Remove(part);
                ProductInfo product = part as ProductInfo;
                if (product != null)
                    product.m_bundle = null;
            }
        }

        public object this[int slot]
        {
            // A slot past the end reads as null instead of throwing.
            get { return slot < m_slots.Count ? m_slots[slot] : null; }
            set
            {
                // Grows the list with nulls, so setting slot 3 on an empty list makes 4 entries.
                while (m_slots.Count <= slot)
                    m_slots.Add(null);
                m_slots[slot] = value;
            }
        }

        /// <summary>The input's region (or whole image) has at least MinResolution pixels per inch of the page on both sides.</summary>
        public bool ResolutionOK(int slot)
        {
            ProductEdits input = this[slot] as ProductEdits;
            // No input, or an input of zero width, always fails. A product without the catalogue
            // limits always passes.
            if (input == null || input.ProductInputWidth == 0d)
                return false;
            if (Field("MinResolution") == null || Field("PageWidth") == null || Field("PageHeight") == null)
                return true;
            double dpi = Convert.ToDouble(Field("MinResolution"));
            double pageW = Convert.ToDouble(Field("PageWidth")), pageH = Convert.ToDouble(Field("PageHeight"));
            Roi roi = input.RegionOfInterest ?? new Roi(0, 0, input.ProductInputWidth, input.ProductInputHeight);
            // Longer side is compared with longer side, so orientation does not matter. At 300 dpi
            // a 6 by 4 page needs 1800 by 1200, and a 1200 by 1800 region passes.
            return Math.Max(roi.Width, roi.Height) >= dpi * Math.Max(pageW, pageH) &&
                   Math.Min(roi.Width, roi.Height) >= dpi * Math.Min(pageW, pageH);
        }

        #region IRenderable
        public bool SuppliesChain { get { return false; } }

        /// <summary>This product draws through GetImage, so it has no chain.</summary>
        public ITransform GetChain(string colorSpace, ImageSize res, string editExclusions)
        {
            return null;
        }

        /// <summary>The input image of slot 0 cut to its region and scaled so its longer side is at most maxSize.</summary>
        public Image GetImage(uint maxSize)
        {
            ProductEdits input = this[0] as ProductEdits;
            if (input == null || input.InputFileName == null)
                return null;
            // The source is disposed here, which also releases the file lock taken by
            // Image.FromFile. The caller owns the returned bitmap.
            using (Image source = Image.FromFile(input.InputFileName))
            {
                RectangleF crop = input.RegionOfInterest == null
                    ? new RectangleF(0, 0, source.Width, source.Height)
                    : new RectangleF((float)input.RegionOfInterest.XLoc, (float)input.RegionOfInterest.YLoc, (float)input.RegionOfInterest.Width, (float)input.RegionOfInterest.Height);
                // Capped at 1, so the image is never enlarged. A 4000 by 3000 crop with maxSize
                // 1000 gives 0.25, so 1000 by 750.
                double scale = Math.Min(1d, maxSize / Math.Max(crop.Width, crop.Height));
                // At least 1 pixel per side, since a Bitmap cannot be 0 wide.
                Bitmap result = new Bitmap(Math.Max(1, (int)Math.Round(crop.Width * scale)), Math.Max(1, (int)Math.Round(crop.Height * scale)));
                using (Graphics g = Graphics.FromImage(result))
                    g.DrawImage(source, new RectangleF(0, 0, result.Width, result.Height), crop, GraphicsUnit.Pixel);
                return result;
            }
        }
        #endregion

        #region Conversion
        public ConversionErrorType LastConversionError { get { return m_lastErr; } }

        /// <summary>Writes the product (with its attributes, modifiers and input) into the order; a bundle comes back as an IBundleSpecProduct.</summary>
        public IBusinessObj AddObjectToOrder(IBusinessObj order, IBusinessObj relatedObject, ICheckConversionCancellation check, out ConversionErrorType err)
        {
            // A cancelled call leaves the cached result and m_lastErr untouched.
            if (check != null && check.ConversionCancelled)
            {
                err = ConversionErrorType.ConversionCancelled;
                return null;
            }
            // The same order object gets the earlier result back without a second Product row.
            // Only a successful write sets m_lastOrder, so failed calls try again.
            if (m_lastOrder != null && ReferenceEquals(m_lastOrder, order))
            {
                err = m_lastErr;
                return m_lastBO;
            }
            IOrder target = order as IOrder;
            if (target == null)
            {
                err = m_lastErr = ConversionErrorType.BadUserInput;
                return null;
            }
            try
            {
                IRow product = target.AddProduct(new Dictionary<string, object>
                {
                    { "fulfilledproductidentifier", FulfilledProductTag },
                    { "factoryid", Field("BOFactoryID") },
                    { "numberofcopies", NumberOfCopies },
                    { "MultiPageGroupNumber", MultiPageGroupNumber },
                    { "BundleGroupId", BundleGroupId },
                    { "revenue", (int)Math.Round(TotalPrice * 100m) }
                }, IsABundle);
                foreach (KeyValuePair<string, object> attribute in m_attributes)
                    target.AddProductDetail(product, "ProductAttribute", new Dictionary<string, object> { { "attributeName", attribute.Key }, { "attributeValue", Convert.ToString(attribute.Value) } });
                foreach (string modifier in m_modifiers)
                    target.AddProductDetail(product, "Modifier", new Dictionary<string, object> { { "modifieritemname", modifier } });
                ProductEdits input = this[0] as ProductEdits;
                if (input != null)
                {
                    Roi roi = input.RegionOfInterest ?? new Roi();
                    target.AddProductDetail(product, "ImageNode", new Dictionary<string, object> { { "filename", input.InputFileName },
                        { "roix", roi.XLoc }, { "roiy", roi.YLoc }, { "roiwidth", roi.Width }, { "roiheight", roi.Height } });
                }
                // The result is cached only after every detail row was written.
                m_lastOrder = order;
                m_lastBO = product;
                err = m_lastErr = ConversionErrorType.None;
                return m_lastBO;
            }
            catch (Exception ex)
            {
                // Logged and swallowed. The caller learns of the failure only through err.
                Log.LogErr("AddObjectToOrder {0}: {1}", ProductTag, ex);
                err = m_lastErr = ConversionErrorType.UnexpectedError;
                return null;
            }
        }

        /// <summary>Checks that the product is in the catalogue; nothing is written, so the result is null.</summary>
        public IBusinessObj PrepareForConversion(IBusinessObj order, ICheckConversionCancellation check, out ConversionErrorType err)
        {
            if (check != null && check.ConversionCancelled)
                err = ConversionErrorType.ConversionCancelled;
            else
                err = Catalogue == null ? ConversionErrorType.BadUserInput : ConversionErrorType.None;
            return null;
        }

        public void DumpCachedBOReferences(bool bForwardCallToUpstreamObjects)
        {
            m_lastBO = null;
            m_lastOrder = null;
            m_lastErr = ConversionErrorType.DidNotComplete;
        }

        /// <summary>Deletes the product this item last wrote into an order.</summary>
        public void RemoveObjectFromOrder()
        {
            IOrder order = m_lastOrder as IOrder;
            if (order != null && m_lastBO != null)
                order.RemoveProduct((IRow)m_lastBO);
            // Clearing the cache makes the next AddObjectToOrder write the product again.
            DumpCachedBOReferences(false);
        }
        #endregion
    }
}
