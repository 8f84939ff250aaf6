using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Velneto.RetailPlatform.BusinessObjects;
using Velneto.RetailPlatform.Imaging.ImageObjects;
using Velneto.RetailPlatform.Imaging.Transforms;
using Velneto.RetailPlatform.ShoppingCart;
using Velneto.RetailPlatform.ShoppingCart.Conversion;
using Roi = Velneto.RetailPlatform.Imaging.Common.Roi;

namespace Velneto.RetailPlatform.MultiPanel
{
    /// <summary> A group of panel pieces. </summary>
    [Serializable]
    public class Panel : BaseProduct, IPanel, INeedInput, IConvertObject, IPrepareForConversion, IPanelInternal, IShoppingCartItemPart, IRenderable
    {
        #region Member Vars

        /// <summary>
        /// The caller's edits. Product slot 0 holds this object or, after AddInputClone, a cropped
        /// clone of it.
        /// </summary>
        private ProductEdits mInput;
        private LayoutDataForPrintCrop mLayoutDataForPrintCrop;
        private Imaging.Common.IRoi mROI;

        /// <summary>
        /// Conversion cache fields are not serialized. After deserialization they are empty, and
        /// LastErr reads as 0, meaning no error recorded.
        /// </summary>
        [NonSerialized]
        private IBusinessObj mLastBO;
        [NonSerialized]
        private ConversionErrorType mLastErr;
        [NonSerialized]
        private IBusinessObj mLastOrder;

        #endregion

        #region Construction    

        /// <summary> For internal use only. </summary>
        /// <param name="productIdentifier">The product Identifier.</param>
        /// <param name="productDestination">Destination for the product.</param>
        internal Panel(string productIdentifier, string productDestination)
            : base(productIdentifier, productDestination)
        {
            ClassName = "Multi-Panel Panel";
        }

        /// <summary>
        /// Create a new Panel.
        /// </summary>
        /// <param name="productIdentifier">The Product identifier.</param>
        /// <param name="productDestination">Destination for the product.</param>
        /// <param name="printWidth"> The width to use when creating the print. </param>
        /// <param name="printHeight"> The height to use when creating the print. </param>
        /// <param name="printTrimAmount">
        /// The dimensional amount to use for trimming the print.
        /// </param>
        /// <param name="panelXOffset">
        /// The horizontal starting position for the panel on the larger print.
        /// </param>
        /// <param name="panelYOffset">
        /// The vertical starting position for the panel on the larger print.
        /// </param>
        public Panel(
            string productIdentifier,
            string productDestination,
            double printWidth,
            double printHeight,
            double printTrimAmount,
            double panelXOffset,
            double panelYOffset)
            : this(productIdentifier, productDestination)
        {
            // Together these checks keep PanelWidth and PanelHeight above zero and keep
            // PrintXOffset and PrintYOffset non-negative.
            if (printTrimAmount < 0.0)
            {
                throw new ArgumentOutOfRangeException("print trim amount must be >= 0");
            }

            if (printWidth <= 0.0 || printHeight <= 0.0)
            {
                throw new ArgumentOutOfRangeException("print width and height must be > 0");
            }

            if (printWidth <= 2.0 * printTrimAmount || printHeight <= 2.0 * printTrimAmount)
            {
                throw new ArgumentOutOfRangeException(
                    "print width and height must be > 2 * printTrimAmount");
            }

            if (panelXOffset < 0.0 || panelYOffset < 0.0)
            {
                throw new ArgumentOutOfRangeException("Offsets must be > 0");
            }

            // The print extends one trim amount beyond the panel on every side. The panel offset
            // must leave room for that margin so the print offset is not negative.
            if (panelXOffset < printTrimAmount || panelYOffset < printTrimAmount)
            {
                throw new ArgumentOutOfRangeException("Offsets must be >= trim amount");
            }

            // Example: panelXOffset 10, trim 0.125 and printWidth 10.25 give PrintXOffset 9.875
            // and PanelWidth 10.0.
            PrintXOffset = panelXOffset - printTrimAmount;
            PrintYOffset = panelYOffset - printTrimAmount;
            PrintWidth = printWidth;
            PrintHeight = printHeight;
            PrintTrimAmount = printTrimAmount;
            PanelXOffset = panelXOffset;
            PanelYOffset = panelYOffset;
            PanelWidth = printWidth - (PrintTrimAmount * 2.0);
            PanelHeight = printHeight - (PrintTrimAmount * 2.0);
        }

        #endregion

        #region IPanel Members

        /// <summary>
        /// Gets the horizontal starting position for the print on the larger print.
        /// </summary>
        /// <value>The horizontal starting position for the print on the larger print.</value>
        public double PrintXOffset { get; private set; }

        /// <summary>
        /// Gets the vertical starting position for the print on the larger print.
        /// </summary>
        /// <value>The vertical starting position for the print on the larger print.</value>
        public double PrintYOffset { get; private set; }

        /// <summary> Gets the width to use when creating the print. </summary>
        /// <value> The width to use when creating the print. </value>
        public double PrintWidth { get; private set; }

        /// <summary> Gets the height to use when creating the print. </summary>
        /// <value> The height to use when creating the print. </value>
        public double PrintHeight { get; private set; }

        /// <summary>
        /// Gets the dimensional amount to use for trimming the print.
        /// </summary>
        /// <value>The dimensional amount to use for trimming the print.</value>
        public double PrintTrimAmount { get; private set; }

        /// <summary>
        /// Gets the horizontal starting position for the panel on the larger print.
        /// </summary>
        /// <value>The horizontal starting position for the panel on the larger print.</value>
        public double PanelXOffset { get; private set; }

        /// <summary>
        /// Gets the vertical starting position for the panel on the larger print.
        /// </summary>
        /// <value>The vertical starting position for the panel on the larger print.</value>
        public double PanelYOffset { get; private set; }

        /// <summary>Gets the width to use when creating the panel.</summary>
        /// <value>The width to use when creating the panel.</value>
        public double PanelWidth { get; private set; }

        /// <summary>Gets the height to use when creating the panel.</summary>
        /// <value>The height to use when creating the panel.</value>
        public double PanelHeight { get; private set; }

        /// <summary> Gets or sets the input. </summary>
        /// <value> The input. </value>
        public ProductEdits Input
        {
            get
            {
                return mInput;
            }

            set
            {
                // Slot 0 is the only part of this product. The raw input goes there until
                // AddInputClone replaces it with a cropped clone.
                ProductInfo[0] = value;
                mInput = value;
                // Clearing the cached crop makes the next ROI read rebuild it from the new input.
                mROI = null; // force recalc
            }
        }

        /// <summary> Gets or sets the layout data for print crop. </summary>
        /// <value> The layout data for print crop. </value>
        public LayoutDataForPrintCrop LayoutDataForPrintCrop
        {
            get
            {
                return mLayoutDataForPrintCrop;
            }

            set
            {
                mLayoutDataForPrintCrop = value;
                // A new layout size changes the scale, so the cached crop is dropped.
                mROI = null; // force recalc
            }
        }

        /// <summary> Gets the ROI. </summary>
        /// <value> The ROI. </value>
        public Imaging.Common.IRoi ROI
        {
            get
            {
                // Every unusable-input branch returns an empty Roi rather than null and clears the
                // cache.
                Imaging.Common.IRoi empty = new Roi();
                if (Input == null)
                {
                    mROI = null;
                    return empty;
                }

                if (Input.RegionOfInterest == null)
                {
                    // only calc if Input has a proper ROI
                    mROI = null;
                    return empty;
                }

                if (LayoutDataForPrintCrop == null)
                {
                    mROI = null;
                    return empty;
                }

                // These guards keep the scale factors below finite and non-zero.
                if (LayoutDataForPrintCrop.Width <= 0.0 || LayoutDataForPrintCrop.Height <= 0.0)
                {
                    mROI = null;
                    return empty;
                }

                if (mROI != null)
                {
                    // The cached crop is reused only when it equals the input's own region.
                    // Otherwise it is rebuilt from scratch.
                    if (Input.RegionOfInterest.Equals(mROI))
                    {
                        // ROI was already setup, use it
                        return mROI;
                    }
                }

                // The input region, in image pixels, covers the whole layout. The scale converts
                // image pixels to layout inches on each axis independently, so the axes may
                // stretch differently.
                Roi baseRoi = Input.RegionOfInterest;
                double xScale = LayoutDataForPrintCrop.Width / baseRoi.Width;
                double yScale = LayoutDataForPrintCrop.Height / baseRoi.Height;
                // This is the input region's origin in layout inches. It is divided back out
                // below, so xStart works out to XLoc + PrintXOffset / xScale.
                double xOffsetImagePx = baseRoi.XLoc * xScale;
                double yOffsetImagePx = baseRoi.YLoc * yScale;
                // Example: layout width 30 in, region width 3000 px, XLoc 100 give xScale 0.01.
                // With PrintXOffset 9.875, xStart is 10.875 / 0.01 = 1087.5 px. With PrintWidth
                // 10.25, the width is 1025 px.
                double xStartImagePx = (PrintXOffset + xOffsetImagePx) / xScale;
                double yStartImagePx = (PrintYOffset + yOffsetImagePx) / yScale;
                // The crop covers the full print, including trim, not just the visible panel.
                double widthImagePx = PrintWidth / xScale;
                double heightImagePx = PrintHeight / yScale;
                mROI = new Roi(xStartImagePx, yStartImagePx, widthImagePx, heightImagePx);
                return mROI;
            }
        }

        /// <summary> Query if this Panel is resolution okay. </summary>
        /// <value> true if resolution okay, false if not. </value>
        public bool ResolutionOK
        {
            // Resolution is judged on slot 0, which holds the cropped clone once a render or
            // conversion has run.
            get { return ProductInfo.ResolutionOK(0); }
        }

        /// <summary> Gets or sets the yellable flag. </summary>
        /// <value> The yellable flag. </value>
        public bool? Yellable
        {
            get { return (bool?)((IShoppingCartItem)ProductInfo).GetAttribute("Yellable"); }
            set { ProductInfo.SetAttribute("Yellable", value); }
        }

        /// <summary> Adjusts the yellable flags. </summary>
        /// <param name="everyNthProductPerYell"> Every nth product per yell. </param>
        /// <param name="allItems"> All items. </param>
        public void AdjustYellableFlags(int everyNthProductPerYell, List<IShoppingCartItem> allItems)
        {
        }

        /// <summary> Gets the contained shopping cart items. </summary>
        /// <value> The contained shopping cart items. </value>
        public IShoppingCartItem[] ContainedShoppingCartItems
        {
            get
            {
                // A panel always exposes exactly one cart item, its underlying product.
                return new IShoppingCartItem[1] { ProductInfo };
            }
        }

        /// <summary> Finds the matching products. </summary>
        /// <param name="productIdentifier"> The product identifier. </param>
        /// <param name="destinationTag"> The destination tag. </param>
        /// <param name="matchingProducts"> [in,out] The matching products. </param>
        public void FindProducts(string productIdentifier, string destinationTag, ref ArrayList matchingProducts)
        {
            ((IShoppingCartItem)ProductInfo).FindProducts(productIdentifier, destinationTag, ref matchingProducts);
        }

        /// <summary> Gets the product destination tags. </summary>
        /// <returns> The product destination tags. </returns>
        public List<string> GetProductDestinationTags()
        {
            return new List<string> { ProductInfo.ProductDestinationTag };
        }

        /// <summary> Gets or sets the product destination tag. </summary>
        /// <value> The product destination tag. </value>
        public string ProductDestinationTag
        {
            get { return ProductInfo.ProductDestinationTag; }
            set { ProductInfo.ProductDestinationTag = value; }
        }

        /// <summary> Gets the parts. </summary>
        /// <value> The parts. </value>
        public IProductInfo2[] Parts
        {
            get { return new IProductInfo2[1] { ProductInfo }; }
        }

        /// <summary> set multi-page group number. </summary>
        /// <value> The multi page group number. </value>
        public int MultiPageGroupNumber
        {
            set { ((IProductInfo20)ProductInfo).MultiPageGroupNumber = value; }
        }

        /// <summary> Sets the number of copies. </summary>
        /// <value> The number of copies. </value>
        public int NumberOfCopies
        {
            set { ProductInfo.NumberOfCopies = value; }
        }

        /// <summary> Sets an attribute. </summary>
        /// <param name="attrName"> Name of the attribute. </param>
        /// <param name="attrValue"> The attribute value. </param>
        public void SetAttribute(string attrName, object attrValue)
        {
            ProductInfo.SetAttribute(attrName, attrValue);
        }

        #endregion

        #region IRenderable Members

        /// <summary> Gets the chain. </summary>
        /// <param name="colorSpace"> Name of the color space. </param>
        /// <param name="res"> The resource. </param>
        /// <param name="editExclusions"> The edit exclusions. </param>
        /// <returns> The chain. </returns>
        public ITransform GetChain(string colorSpace, Imaging.Common.ImageSize res, string editExclusions)
        {
            // The clone must go in before delegating, so the chain is built from this panel's crop
            // and not the whole image.
            AddInputClone();
            return ((IRenderable)ProductInfo).GetChain(colorSpace, res, editExclusions);
        }

        /// <summary> Gets the image. </summary>
        /// <param name="maxSize"> Size of the maximum. </param>
        /// <returns> The image. </returns>
        public Image GetImage(uint maxSize)
        {
            // Same as GetChain: install the cropped clone first so the image reflects this panel
            // only.
            AddInputClone();
            return ((IRenderable)ProductInfo).GetImage(maxSize);
        }

        /// <summary> Gets a value indicating whether [supplies chain]. </summary>
        /// <value> true if [supplies chain]; otherwise, false. </value>
        public bool SuppliesChain
        {
            get { return ((IRenderable)ProductInfo).SuppliesChain; }
        }

        #endregion

        #region IConvertObject Members

        #region Private Properties

        private IBusinessObj LastBO
        {
            get
            {
                return mLastBO;
            }

            set
            {
                mLastBO = value;
            }
        }

        private ConversionErrorType LastErr
        {
            get
            {
                return mLastErr;
            }

            set
            {
                mLastErr = value;
            }
        }

        private IBusinessObj LastOrder
        {
            get
            {
                return mLastOrder;
            }

            set
            {
                mLastOrder = value;
            }
        }

        #endregion

        /// <summary>Adds the specified object to the order.</summary>
        /// <param name="order">The order object into which to put related items.</param>
        /// <param name="relatedObject">
        /// The related object (i.e. the original order item used to create this product).
        /// </param>
        /// <param name="check">
        /// An object to check if conversion has been cancelled.
        /// </param>
        /// <param name="err"> [out] When conversion fails describes the cause. </param>
        /// <returns>The object that was created in the specfied order.</returns>
        public IBusinessObj AddObjectToOrder(IBusinessObj order, IBusinessObj relatedObject, ICheckConversionCancellation check, out ConversionErrorType err)
        {
            // If cancelled don't continue
            if (check.ConversionCancelled)
            {
                // A cancellation does not overwrite an error already recorded from an earlier
                // attempt. 0 means no error is stored.
                if (LastErr == 0)
                {
                    LastErr = ConversionErrorType.ConversionCancelled;
                }

                err = ConversionErrorType.ConversionCancelled;
                return null;
            }

            // The result is cached by order identity, so repeated calls for the same order do not
            // add the product twice. A cached failure is returned as well.
            if (LastOrder != null && object.ReferenceEquals(LastOrder, order))
            {
                // cached result for the same order that we last received
                err = LastErr;
                return LastBO;
            }

            // try to do:
            LastBO = null;
            // State is recorded as failed before the attempt, so any early exit leaves a failure
            // cached for this order.
            err = LastErr = ConversionErrorType.ConversionFailedUnknownReason;
            LastOrder = order;

            // The underlying product is converted with this panel's crop, not the shared
            // full-image input.
            AddInputClone();

            IBusinessObj bo = null;
            try
            {
                bo = ProductInfo.AddObjectToOrder(order, relatedObject, check, out err);
                // A null result counts as failure even if the product reported no error.
                if (bo == null)
                {
                    err = LastErr = ConversionErrorType.ConversionFailedUnknownReason;
                    return null;
                }

                // A non-null object with an error is discarded, so callers see null plus the
                // error.
                if (err != ConversionErrorType.None)
                {
                    // not NULL but also not success
                    LastErr = err;
                    return null;
                }

                LastBO = bo;
                LastErr = err;
                return LastBO;
            }
            catch (Exception e)
            {
                // Exceptions are logged and turned into a cached failure instead of propagating to
                // the caller.
                Log.LogErr("AddObjectToOrder: Exception = {0}", e);
                err = LastErr = ConversionErrorType.ConversionFailedUnknownReason;
                return null;
            }
        }

        /// <summary>
        /// Dump any cached data (related to the last object added to the order,
        /// and the error returned).
        /// </summary>
        /// <param name="bForwardCallToUpstreamObjects"> 
        /// A flag describing whether the call should be forwarded upstream through the chain of
        /// IConvertObject objects, in addition to downstream to other IConvertObject objects at
        /// the same level.
        /// </param>
        public void DumpCachedBOReferences(bool bForwardCallToUpstreamObjects)
        {
            LastBO = null;
            // Resetting to 0 lets the next cancellation record itself as the stored error.
            LastErr = 0;
            LastOrder = null;
            // The reset is forwarded so the underlying product drops its own cached result too.
            ProductInfo.DumpCachedBOReferences(bForwardCallToUpstreamObjects);
        }

        /// <summary>
        /// Gets a value indicating what the last error condition was (if any)
        /// </summary>
        /// <value> What the last error condition was (if any). </value>
        public ConversionErrorType LastConversionError
        {
            get
            {
                return LastErr;
            }
        }

        /// <summary> Removes the object from order. </summary>
        public void RemoveObjectFromOrder()
        {
            ProductInfo.RemoveObjectFromOrder();
            // Local caching is cleared without forwarding upstream, because the product was
            // already told to remove itself.
            DumpCachedBOReferences(false);
        }

        #endregion

        #region IPrepareForConversion Members

        /// <summary>Prepares a new instance for conversion into the specified orderObject.</summary> 
        /// <param name="order">The order object undergoing conversion.</param> 
        /// <param name="check">
        /// An object to check if conversion has been cancelled.
        /// </param>
        /// <param name="err">When conversion fails describes the cause.</param>
        /// <returns> A new IBusinessObj object to be inserted into the order. </returns>
        public IBusinessObj PrepareForConversion(
                                    IBusinessObj order,
                                    ICheckConversionCancellation check,
                                    out ConversionErrorType err)
        {
            // If cancelled don't continue
            if (check.ConversionCancelled)
            {
                // Same cancellation rule as AddObjectToOrder: an earlier error is kept.
                if (LastErr == 0)
                {
                    LastErr = ConversionErrorType.ConversionCancelled;
                }

                err = ConversionErrorType.ConversionCancelled;
                return null;
            }

            // The cache is keyed by order reference, and a failed attempt is cached too.
            if (LastOrder != null && object.ReferenceEquals(LastOrder, order))
            {
                // cached result for the same order that we last received
                err = LastErr;
                return LastBO;
            }

            // try to do:
            LastBO = null;
            err = LastErr = ConversionErrorType.ConversionFailedUnknownReason;
            LastOrder = order;

            AddInputClone();

            IBusinessObj bo = null;
            try
            {
                bo = ProductInfo.PrepareForConversion(order, check, out err);
                if (err == ConversionErrorType.ConversionCancelled)
                {
                    // Unlike other failures, a cancellation is not cached for this order, so a
                    // later call with the same order tries again.
                    LastOrder = null;
                    LastErr = err;
                    return null;
                }

                // A null result with no error is not rejected here. It is cached and returned as
                // success.
                if (err != ConversionErrorType.None)
                {
                    // NULL or other failure
                    LastErr = err;
                    return null;
                }

                LastBO = bo;
                LastErr = err;
                return LastBO;
            }
            catch (Exception e)
            {
                Log.LogErr("PrepareForConversion: Exception = {0}", e);
                err = LastErr = ConversionErrorType.ConversionFailedUnknownReason;
                return null;
            }
        }
        #endregion

        #region Private Methods

        /// <summary> Adds an input clone. </summary>
        private void AddInputClone()
        {
            // clone the input to ensure that any edits that are applied by any future call to
            // updateEditor are not applied to the same input here.
            if (Input == null)
            {
                return;
            }

            // The clone does not share group edit data, so later edits to the original input do
            // not reach the converted or rendered clone.
            bool groupEdits = false; // do NOT share groupedit data from 'this' 
            ProductEdits tempInput = Input.Clone(groupEdits);
            // The crop is computed from the original input's region before the clone replaces slot
            // 0.
            tempInput.RegionOfInterest = (Roi)ROI;
            ProductInfo[0] = tempInput;  // clone of input image object
        }
        #endregion
    }
}
