/*
 * Models a multi-panel bundle product for the shopping cart and for order conversion. Cart-level
 * data lives in a shared ProductInfo, and the layouts come lazily from the MultiPanelLayouts
 * table, one per distinct layout name. A caller picks a layout through SelectedLayoutIndex or
 * SelectedLayoutName. From then on, Input, copies, group number, destination and attributes
 * written here are mirrored to that layout, and changing the selection carries each layout's
 * region of interest and pushes the cart properties again. Conversion runs PrepareForConversion on
 * the layout first, then AddObjectToOrder, which builds the bundle from ProductInfo and then adds
 * the layout, caching the outcome per order instance and deleting the bundle if a later step
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velneto.RetailPlatform.ShoppingCart.Conversion;
using Velneto.RetailPlatform.ShoppingCart;
using Velneto.RetailPlatform.BusinessObjects;
using System.Collections;
using System.Globalization;
using Velneto.RetailPlatform.Imaging.ImageObjects;
using Velneto.RetailPlatform.Imaging.Common;

namespace Velneto.RetailPlatform.MultiPanel
{
    [Serializable]
    public class MultiPanel : BaseProduct, IMultiPanel, INeedInput, IShoppingCartItem, IConvertObject, IPrepareForConversion, IShoppingCartItemInternal
    {
        /// <summary>
        /// Image edits shared by this product and the selected layout; only the selected layout is
        /// given this instance, others receive it when they become selected.
        /// </summary>
        Velneto.RetailPlatform.Imaging.ImageObjects.ProductEdits mInput = null;
        /// <summary>
        /// Null until Layouts is first read, which fills it from the database; index positions in
        /// this list are what SelectedLayoutIndex refers to.
        /// </summary>
        List<ILayout> mLayouts = null;

        // The 'last' PrepareForConversion measurements
        [NonSerializedAttribute]
        IBusinessObj mLastBO = null;
        /// <summary>
        /// Starts as DidNotComplete, the value DumpCachedBOReferences restores; a cancellation only
        /// overwrites the error while it still holds this value.
        /// </summary>
        [NonSerializedAttribute]
        ConversionErrorType mLastErr = ConversionErrorType.DidNotComplete;
        [NonSerializedAttribute]
        IBusinessObj mLastOrder = null;
        /// <summary>
        /// Created on first use by the Factory property, so it is rebuilt when null, for example
        /// after deserialization since it is not serialized.
        /// </summary>
        [NonSerializedAttribute]
        IBOFactory mFactory = null;
        /// <summary>
        /// Cached ProductBundle row collection used to look up the bundle group id; filled lazily
        /// by ProductBundleCollection.
        /// </summary>
        [NonSerializedAttribute]
        IRowCollectionBase mProductBundleCollection = null;

        /// <summary>
        /// -1 means no layout is selected; every method that delegates to a layout checks this
        /// first and skips the layout when it is negative.
        /// </summary>
        private int mSelectedLayoutIndex = -1;
        /// <summary>
        /// Holds the last value passed to AdjustYellableFlags so it can be reapplied to a newly
        /// selected layout; -1 means it was never set.
        /// </summary>
        private int ProductsPerYell = -1;

        /// <summary>
        /// Passes both identifiers to BaseProduct; no layout is loaded or selected until Layouts or
        /// SelectedLayoutIndex is used.
        /// </summary>
        public MultiPanel(string productIdentifier, string productDestination)
            : base(productIdentifier, productDestination)
        {
            // KindOfProduct returns this same text.
            this.ClassName = "Multi-Panel Product";
        }

        #region IMultiPanel Members

        public Velneto.RetailPlatform.Imaging.ImageObjects.ProductEdits Input
        {
            get
            {
                return mInput;
            }
            set
            {
                // Stores the edits first, then forwards them to the selected layout if there is
                // one; with no selection the value waits until a layout is chosen.
                mInput = value;
                if (this.SelectedLayoutIndex >= 0)
                {
                    ((INeedInput)this.Layouts[this.mSelectedLayoutIndex]).Input = this.Input;
                }
            }
        }
        public List<ILayout> Layouts
        {
            get
            {
                // defer creation until used
                if (this.mLayouts == null)
                {
                    // create the layout
                    this.mLayouts = new List<ILayout>();
                    // Opens a short-lived context for the query only; the Layout objects created
                    // below do not hold it.
                    using (DLXEntities context = new DLXEntities())
                    {
                        try
                        {
                            // Matches product identifiers case-insensitively, so "ABC" and "abc"
                            // load the same layouts.
                            var query = from x in context.MultiPanelLayouts
                                        where string.Compare(x.MultiPanelProductIdentifier, this.ProductIdentifier, true) == 0
                                        select x;
                            if (query != null)
                            {
                                // The table can hold several rows per layout name, so names are
                                // reduced to distinct values and each name yields one Layout; no
                                // sort is applied, so the order is whatever the query returns.
                                List<string> distinctLayoutNames = query.Select(x => x.LayoutName).Distinct().ToList<string>();
                                foreach (string layoutName in distinctLayoutNames)
                                {
                                    ILayout layout = new Layout(this.ProductIdentifier, layoutName, this.ProductDestinationTag);
                                    this.mLayouts.Add(layout);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Logs the product identifier with the exception and rethrows, so
                            // callers of Layouts see the failure.
                            Log.LogErr(@"Exception caught while querying for multi-panel layouts for bundle product id = {0}...exception = {1}", this.ProductIdentifier, ex);
                            throw ex;
                        }
                    }
                }
                return this.mLayouts;
            }
        }
        public int SelectedLayoutIndex
        {
            get
            {
                return this.mSelectedLayoutIndex;
            }
            set
            {
                // Reading Layouts.Count triggers the lazy load, so the range is checked against
                // the loaded layouts; for 3 layouts only 0, 1 and 2 pass.
                if (value < 0 || value >= this.Layouts.Count)
                {
                    throw new ArgumentOutOfRangeException("SelectedLayoutIndex", string.Format("SelectedLayoutIndex = {0}, Layout count = {1}", value, this.Layouts.Count));
                }
                // Assigning the current index again does nothing, so properties are not re-pushed
                // and bundle parts are not removed.
                if (mSelectedLayoutIndex != value)
                {
                    // With Input present, switching from layout 0 to 1 saves Input's current
                    // region of interest on layout 0, hands Input to layout 1, and restores layout
                    // 1's saved region if it has one, so each layout keeps its own crop.
                    if (this.Input != null)
                    {
                        if (this.mSelectedLayoutIndex >= 0)
                        {
                            ILayoutInternal cur = this.Layouts[this.mSelectedLayoutIndex] as ILayoutInternal;
                            if (cur != null)
                            {
                                cur.ROILastUsed = this.Input.RegionOfInterest;
                            }
                        }
                        ILayout newL = this.Layouts[value];
                        // Skips the assignment when the new layout already holds this exact
                        // instance, avoiding a redundant Input setter call on the layout.
                        if (!object.ReferenceEquals(((INeedInput)newL).Input, this.Input))
                        {
                            ((INeedInput)newL).Input = this.Input;
                        }
                        ILayoutInternal newI = newL as ILayoutInternal;
                        if (newI != null)
                        {
                            if (newI.ROILastUsed != null)
                            {
                                this.Input.RegionOfInterest = (Roi)newI.ROILastUsed;
                            }
                        }
                    }
                    // The index must be stored before pushing properties, since the setters called
                    // by SetShoppingCartPropertiesOnLayout forward to the layout at
                    // mSelectedLayoutIndex.
                    this.mSelectedLayoutIndex = value;
                    this.SetShoppingCartPropertiesOnLayout();
                    // Called after every selection change; AddBundleParts adds parts only while
                    // ProductInfo has none, so parts from an earlier layout would otherwise stay
                    // in place.
                    this.RemoveBundleParts();
                }
            }
        }
        public string SelectedLayoutName
        {
            get
            {
                // Returns null instead of throwing when nothing is selected.
                if (this.SelectedLayoutIndex < 0 || this.SelectedLayoutIndex >= this.Layouts.Count)
                {
                    return null;
                }
                return this.Layouts[this.SelectedLayoutIndex].LayoutName;
            }
            set
            {
                // Case-insensitive search that takes the first match; when nothing matches,
                // FirstOrDefault yields null and IndexOf returns -1, which leads to the exception
                // below.
                int foundIndex = this.Layouts.IndexOf(this.Layouts.FirstOrDefault(l => string.Compare(l.LayoutName, value, true) == 0));

                if (foundIndex < 0)
                {
                    throw new ArgumentOutOfRangeException("SelectedLayoutName", string.Format("SelectedLayoutName = {0}, Layout count = {1}", value, this.Layouts.Count));
                }
                // Goes through the index setter so the region-of-interest, property and
                // bundle-part handling runs for name changes too.
                this.SelectedLayoutIndex = foundIndex;
            }
        }
        #endregion

        #region INeedInput Members

        #endregion

        #region IShoppingCartItem Members

        public void AddModifier(string modifier)
        {
            this.ProductInfo.AddModifier(modifier);
        }
        public void AdjustYellableFlags(int everyNthProductPerYell, List<IShoppingCartItem> allItems)
        {
            // Recorded before the selection check so the value can be reapplied when a layout is
            // selected later.
            ProductsPerYell = everyNthProductPerYell;
            if (this.SelectedLayoutIndex < 0)
            {
                return;
            }
            ILayout layout = this.Layouts[this.SelectedLayoutIndex];
            ((IShoppingCartItemPart)layout).AdjustYellableFlags(everyNthProductPerYell, allItems);
        }
        /// <summary>
        /// A negative id on ProductInfo is treated as not yet loaded; the first read fetches it
        /// from the ProductBundle table and stores it on ProductInfo, so later reads skip the
        /// lookup.
        /// </summary>
        public int BundleGroupId
        {
            get
            {
                if (this.ProductInfo.BundleGroupId < 0)
                {
                    this.ProductInfo.BundleGroupId = this.BundleGroupIdFromDB;
                }
                return this.ProductInfo.BundleGroupId;
            }
        }
        public Velneto.RetailPlatform.ShoppingCart.ChargeCollection Charges
        {
            get
            {
                return this.ProductInfo.Charges;
            }
        }
        /// <summary>
        /// Makes sure ProductInfo has the selected layout's parts before returning the layout's
        /// contained items; returns null when no layout is selected.
        /// </summary>
        public IShoppingCartItem[] ContainedShoppingCartItems
        {
            get
            {
                if (SelectedLayoutIndex < 0)
                    return null;
                this.AddBundleParts();
                return ((IShoppingCartItemPart)Layouts[SelectedLayoutIndex]).ContainedShoppingCartItems;
            }
        }
        public string CreativeIdentifier
        {
            get
            {
                return this.ProductInfo.CreativeIdentifier;
            }
            set
            {
                this.ProductInfo.CreativeIdentifier = value;
            }
        }
        /// <summary>
        /// Searches only the selected layout; with none selected the list passed in is left
        /// unchanged.
        /// </summary>
        public void FindProducts(string productIdentifier, string destinationTag, ref ArrayList matchingProducts)
        {
            if (this.SelectedLayoutIndex < 0)
            {
                return;
            }
            ((IShoppingCartItemPart)this.Layouts[this.SelectedLayoutIndex]).FindProducts(productIdentifier, destinationTag, ref matchingProducts);
        }
        public string FulfilledProductTag
        {
            get
            {
                return this.ProductInfo.FulfilledProductTag;
            }
        }
        public object GetAttribute(string attrName)
        {
            return this.ProductInfo.GetAttribute(attrName);
        }
        public string[] GetAttributeNames()
        {
            return this.ProductInfo.GetAttributeNames();
        }
        /// <summary>
        /// Returns an empty list instead of null when no layout is selected.
        /// </summary>
        public List<string> GetProductDestinationTags()
        {
            if (this.SelectedLayoutIndex < 0)
            {
                return new List<string>();
            }
            return ((IShoppingCartItemPart)this.Layouts[this.SelectedLayoutIndex]).GetProductDestinationTags();
        }
        public bool HasModifier(string modifier)
        {
            return this.ProductInfo.HasModifier(modifier);
        }
        public bool IsABundle
        {
            get
            {
                return this.ProductInfo.IsABundle;
            }
        }
        /// <summary>
        /// This product is never a package, so IsAPackage, PackageGroupId and
        /// ShoppingCartItemPackageParts return fixed non-package values.
        /// </summary>
        public bool IsAPackage
        {
            get
            {
                return false;
            }
        }
        public string KindOfProduct
        {
            get
            {
                // We should not use a loc str here
                return this.ClassName;
            }
        }
        public string ModifierStartingWith(string prefix)
        {
            return this.ProductInfo.ModifierStartingWith(prefix);
        }
        public Velneto.RetailPlatform.ShoppingCart.ModifierCollection Modifiers
        {
            get
            {
                return this.ProductInfo.Modifiers;
            }
        }
        /// <summary>
        /// The setters of MultiPageGroupNumber, NumberOfCopies and ProductDestinationTag, and
        /// SetAttribute, all write ProductInfo first and then mirror the value to the selected
        /// layout, so ProductInfo remains the source SetShoppingCartPropertiesOnLayout replays
        /// from.
        /// </summary>
        public int MultiPageGroupNumber
        {
            get
            {
                return this.ProductInfo.MultiPageGroupNumber;
            }
            set
            {
                this.ProductInfo.MultiPageGroupNumber = value;
                if (this.SelectedLayoutIndex < 0)
                {
                    return;
                }
                ((IShoppingCartItemPart)this.Layouts[this.SelectedLayoutIndex]).MultiPageGroupNumber = value;
            }
        }
        public string Name
        {
            get
            {
                return this.ProductInfo.Name;
            }
        }
        public int NumberOfCharges
        {
            get
            {
                return this.ProductInfo.NumberOfCharges;
            }
        }
        public int NumberOfCopies
        {
            get
            {
                return this.ProductInfo.NumberOfCopies;
            }
            set
            {
                this.ProductInfo.NumberOfCopies = value;
                if (this.SelectedLayoutIndex < 0)
                {
                    return;
                }
                ((IShoppingCartItemPart)this.Layouts[this.SelectedLayoutIndex]).NumberOfCopies = value;
            }
        }
        public bool OmitFromInvoice
        {
            get
            {
                return this.ProductInfo.OmitFromInvoice;
            }
        }
        public int PackageGroupId
        {
            get
            {
                return -1;
            }
        }
        public decimal PriceOverride
        {
            get
            {
                return this.ProductInfo.PriceOverride;
            }
        }
        public string ProductDestinationTag
        {
            get
            {
                return this.ProductInfo.ProductDestinationTag;
            }
            set
            {
                this.ProductInfo.ProductDestinationTag = value;
                if (this.SelectedLayoutIndex < 0)
                {
                    return;
                }
                ((IShoppingCartItemPart)this.Layouts[this.SelectedLayoutIndex]).ProductDestinationTag = value;
            }
        }
        public string ProductTag
        {
            get
            {
                return this.ProductInfo.ProductTag;
            }
        }
        public void RemoveAllModifiers()
        {
            this.ProductInfo.RemoveAllModifiers();
        }
        public void RemoveModifier(string modifier)
        {
            this.ProductInfo.RemoveModifier(modifier);
        }
        public void SetAttribute(string attrName, object attrValue)
        {
            this.ProductInfo.SetAttribute(attrName, attrValue);
            if (this.SelectedLayoutIndex < 0)
            {
                return;
            }
            ((IShoppingCartItemPart)this.Layouts[this.SelectedLayoutIndex]).SetAttribute(attrName, attrValue);
        }
        public IShoppingCartItem ShoppingCartItemBundleIBelongTo
        {
            get
            {
                return this.ProductInfo.ShoppingCartItemBundleIBelongTo;
            }
        }
        /// <summary>
        /// Fills ProductInfo's bundle parts from the selected layout before returning them, so
        /// callers see the layout's parts even if they were never added explicitly.
        /// </summary>
        public IShoppingCartItem[] ShoppingCartItemBundleParts
        {
            get
            {
                this.AddBundleParts();
                return this.ProductInfo.ShoppingCartItemBundleParts;
            }
        }
        public IShoppingCartItem ShoppingCartItemPackageIBelongTo
        {
            get
            {
                return this.ProductInfo.ShoppingCartItemPackageIBelongTo;
            }
        }
        public IShoppingCartItem[] ShoppingCartItemPackageParts
        {
            get
            {
                // This is not a package
                return null;
            }
        }
        public decimal TotalPrice
        {
            get
            {
                return this.ProductInfo.TotalPrice;
            }
        }
        public string UPC
        {
            get
            {
                return this.ProductInfo.UPC;
            }
        }
        public decimal UnitPrice
        {
            get
            {
                return this.ProductInfo.UnitPrice;
            }
        }
        #endregion

        #region IShoppingCartInternal Members
        /// <summary>
        /// Forwards only when ProductInfo implements the internal interface; otherwise the call has
        /// no effect.
        /// </summary>
        public void SetShoppingCartItemPackageIBelongTo(IShoppingCartItem package)
        {
            IShoppingCartItemInternal imp = this.ProductInfo as IShoppingCartItemInternal;
            if (imp != null)
            {
                imp.SetShoppingCartItemPackageIBelongTo(package);
            }
        }
        #endregion

        #region IConvertObject Members

        private IBusinessObj LastBO
        {
            set { mLastBO = value; }
            get { return mLastBO; }
        }
        private ConversionErrorType LastErr
        {
            set { mLastErr = value; }
            get { return mLastErr; }
        }
        private IBusinessObj LastOrder
        {
            set { mLastOrder = value; }
            get { return mLastOrder; }
        }
        /// <summary>
        /// Converts this product into an order bundle: ProductInfo builds the bundle spec, then the
        /// selected layout adds its layout records. The result and error are cached against the
        /// order instance, so a second call with the same order returns them without converting
        /// again.
        /// </summary>
        public IBusinessObj AddObjectToOrder(IBusinessObj order, IBusinessObj relatedObject, ICheckConversionCancellation check, out ConversionErrorType err)
        {
            // figure out if we got cancelled
            if (check.ConversionCancelled)
            {
                // A cancellation replaces the cached error only if no conversion has recorded a
                // result since the last reset; an earlier outcome is kept, while the caller still
                // receives ConversionCancelled.
                if (this.LastErr == ConversionErrorType.DidNotComplete)
                {
                    this.LastErr = ConversionErrorType.ConversionCancelled;
                }
                err = ConversionErrorType.ConversionCancelled;
                return null;
            }

            // if we got the same order, return the cached BO
            if (this.LastOrder != null && object.ReferenceEquals(this.LastOrder, order))
            {
                err = this.LastErr;
                return this.LastBO;
            }

            // make sure we got an IOrder
            if (!(order is IOrder))
            {
                Log.LogErr(@"AddObjectToOrder: order must implement IOrder");
                // Validation failures here return before LastOrder is updated, so the cache still
                // refers to whatever order was converted before.
                this.LastErr = err = ConversionErrorType.BadUserInput;
                return null;
            }

            // check the selected layout
            if (this.SelectedLayoutIndex < 0 || this.SelectedLayoutIndex >= this.Layouts.Count)
            {
                Log.LogErr(@"AddObjectToOrder: SelectedLayoutIndex must be set before converting to order database. Returning err = ConversionErrorType.BadUserInput");
                this.LastErr = err = ConversionErrorType.BadUserInput;
                return null;
            }

            // init the error state
            this.LastBO = null;
            // Starts pessimistic; every successful path overwrites this, so any early return below
            // leaves UnexpectedError or a more specific error cached for this order.
            this.LastErr = ConversionErrorType.UnexpectedError;
            this.LastOrder = order as IOrder;

            // Bundle id first
            if (!this.ProductInfo.IsABundle)
            {
                Log.LogErr(@"AddObjectToOrder: the ProductInfo, " + this.ProductIdentifier + ", must be a BundleSpec. Returning err = ConversionErrorType.UnexpectedError");
                this.LastErr = err = ConversionErrorType.UnexpectedError;
                return null;
            }

            // Group Id
            if (this.MultiPageGroupNumber == -1)
            {
                Log.LogErr(@"AddObjectToOrder: MultiPageGroupNumber must be set before converting to order database.  Returning err = ConversionErrorType.BadUserInput");
                this.LastErr = err = ConversionErrorType.BadUserInput;
                return null;
            }

            // now convert to the database
            IBusinessObj bundleSpec = null;
            try
            {
                ILayout layout = this.Layouts[this.SelectedLayoutIndex];
                if (layout == null)
                {
                    Log.LogErr(@"AddObjectToOrder: the layout was null. Returning err = ConversionErrorType.BadUserInput");
                    this.LastErr = err = ConversionErrorType.BadUserInput;
                    return null;
                }

                // Group Id
                int bundleGroupId = this.BundleGroupId;

                // Add the bundle parts to productInfo
                // UpdateYell-OnCart now operates on the productInfo (it's bundle parts) and MultiPanel goes onto the Cart as the productInfo, 
                // Yell/Announcement goes in as the container for productInfo and the yellable item is consfigured based upon siblings
                this.AddBundleParts();

                // Call the ShoppingCartItem.AddObjectToOrder on the MultiPanel. This will create the bundle with its config, products, etc.
                bundleSpec = ((IConvertObject)this.ProductInfo).AddObjectToOrder(order, relatedObject, check, out err) as IBundleSpecProduct;

                if (bundleSpec == null)
                {
                    this.LastErr = err = ConversionErrorType.UnexpectedError;
                    return null;
                }
                if (err != ConversionErrorType.None)
                {
                    this.LastErr = err;
                    return null;
                }

                // Add the MultiPanelLayout and MultiPanelLayoutDetails based on ILayout. retail product should be there already(placeholder at least)
                ((IConvertObject)layout).AddObjectToOrder(order, relatedObject, check, out err);
                if (err != ConversionErrorType.None)
                {
                    this.LastErr = err;
                    return null;
                }

                // cache the BusinessObject onto the part
                this.LastBO = bundleSpec;
                this.LastErr = err;
                return this.LastBO;
            }
            catch (Exception ex)
            {
                Log.LogErr(@"AddObjectToOrder: Exception = {0}", ex);
                this.LastErr = err = ConversionErrorType.UnexpectedError;
                return null;
            }
            finally
            {
                // Rolls back a bundle that was created when a later step failed: for example, if
                // the layout conversion returns an error after bundleSpec was built, LastErr is
                // not None and the bundle and its parts are deleted from the order.
                if (null != bundleSpec && this.LastErr != ConversionErrorType.None)
                {
                    if (bundleSpec is IBundleSpecProduct)
                    {
                        ((IOrder)order).DeleteBundleAndParts((IBundleSpecProduct)bundleSpec);
                    }
                }
            }
        }

        /// <summary>
        /// Reset internal values that hold previous "state", such as the last order/Err/BO.
        /// Internal marker that helps us contextually "know which upstream values relate toto current BO or table values."
        /// </summary>
        public void DumpCachedBOReferences(bool bForwardCallToUpstreamObjects)
        {
            // Clears the per-order cache so the next AddObjectToOrder or PrepareForConversion call
            // converts again, even for the same order instance.
            this.LastBO = null;
            this.LastErr = ConversionErrorType.DidNotComplete;
            this.LastOrder = null;
            ((IConvertObject)this.ProductInfo).DumpCachedBOReferences(bForwardCallToUpstreamObjects);
            // Only the selected layout is reset; other layouts are not touched.
            if (this.SelectedLayoutIndex >= 0 && this.SelectedLayoutIndex < this.Layouts.Count)
            {
                ((IConvertObject)this.Layouts[this.SelectedLayoutIndex]).DumpCachedBOReferences(bForwardCallToUpstreamObjects);
            }
        }

        public ConversionErrorType LastConversionError
        {
            get { return this.LastErr; }
        }

        /// <summary>
        /// Removes ProductInfo's objects and the selected layout's objects, then clears the local
        /// cache without forwarding, since both were just handled directly.
        /// </summary>
        public void RemoveObjectFromOrder()
        {
            ((IConvertObject)this.ProductInfo).RemoveObjectFromOrder();
            if (this.SelectedLayoutIndex >= 0 && this.SelectedLayoutIndex < this.Layouts.Count)
            {
                ((IConvertObject)this.Layouts[this.SelectedLayoutIndex]).RemoveObjectFromOrder();
            }
            this.DumpCachedBOReferences(false);
        }
        #endregion


        #region IPrepareForConversion Members

        /// <summary>
        /// Prepares the selected layout for conversion against an order, using the same
        /// cancellation check and per-order cache as AddObjectToOrder.
        /// </summary>
        public Velneto.RetailPlatform.BusinessObjects.IBusinessObj PrepareForConversion(Velneto.RetailPlatform.BusinessObjects.IBusinessObj order, ICheckConversionCancellation check, out ConversionErrorType err)
        {
            // figure out if we got cancelled
            if (check.ConversionCancelled)
            {
                if (this.LastErr == ConversionErrorType.DidNotComplete)
                {
                    this.LastErr = ConversionErrorType.ConversionCancelled;
                }
                err = ConversionErrorType.ConversionCancelled;
                return null;
            }

            // if we got the same creator, return the cached BO
            if (this.LastOrder != null && object.ReferenceEquals(this.LastOrder, order))
            {
                err = this.LastErr;
                return this.LastBO;
            }

            // check the selected layout
            if (this.SelectedLayoutIndex < 0 || this.SelectedLayoutIndex >= this.Layouts.Count)
            {
                // Only err is set here; LastErr keeps its previous value because this return
                // happens before the try and its finally.
                Log.LogErr(@"PrepareForConversion: SelectedLayoutIndex must be set before converting to order database. Returning err = ConversionErrorType.BadUserInput");
                err = ConversionErrorType.BadUserInput;
                return null;
            }

            // init the error state
            this.LastBO = null;
            this.LastErr = err = ConversionErrorType.UnexpectedError;
            // There is no IOrder check before this cast, so an order of another type raises
            // InvalidCastException here, outside the try.
            this.LastOrder = (IOrder)order;

            // now convert to the database
            try
            {
                ILayout layout = this.Layouts[this.SelectedLayoutIndex];
                if (layout == null)
                {
                    Log.LogErr(@"PrepareForConversion: the layout was null. Returning err = ConversionErrorType.BadUserInput");
                    this.LastErr = err = ConversionErrorType.BadUserInput;
                    return null;
                }

                // Group Id
                int bundleGroupId = this.BundleGroupId;

                // Add the bundle parts to productInfo
                // UpdateYell-OnCart now operates on the productInfo (it's bundle parts) and MultiPanel goes onto the Cart as the productInfo, 
                // Yell/Announcement goes in as the container for productInfo and the yellable item is consfigured based upon siblings
                this.AddBundleParts();

                // call PrepareForConversion on the layout
                ((IPrepareForConversion)layout).PrepareForConversion(order, check, out err);
                // After a cancellation the cache is dropped by clearing LastOrder, so a later call
                // with the same order runs again instead of returning the cancelled result.
                if (err == ConversionErrorType.ConversionCancelled)
                {
                    this.LastOrder = null;
                    return null;
                }
                if (err != ConversionErrorType.None)
                {
                    Log.LogErr(@"PrepareForConversion: the layout failed to PrepareForConversion");
                    return null;
                }

                // cache the BusinessObject onto the part
                this.LastBO = null;
                this.LastErr = err;
                return this.LastBO;
            }
            catch (Exception ex)
            {
                Log.LogErr(@"PrepareForConversion: Exception = {0}", ex.ToString());
                err = ConversionErrorType.UnexpectedError;
                return null;
            }
            finally
            {
                // Runs on every exit from the try, so the cached error always matches the err
                // handed back, including UnexpectedError from the catch.
                this.LastErr = err;
            }
        }
        #endregion

        #region Helpers

        private void AddBundleParts()
        {
            // Does nothing once ProductInfo holds any parts, so repeated calls from the getters
            // and conversion methods add the parts only once.
            if (this.ProductInfo.BundleParts.Length > 0)
            {
                return;
            }
            if (this.SelectedLayoutIndex < 0)
            {
                return;
            }
            try
            {
                this.ProductInfo.AddBundleParts(((IShoppingCartItemPart)Layouts[this.SelectedLayoutIndex]).Parts);
            }
            catch (Exception ex)
            {
                // Failures are logged as warnings and swallowed, so callers continue with whatever
                // parts ProductInfo already has.
                Log.LogWarn(@"Unable to add bundle parts to MultiPanel ProductInfo with id = {0}...exception = {1}", this.ProductIdentifier, ex);
            }
        }

        private void RemoveBundleParts()
        {
            try
            {
                // Called with an empty array on each layout change; a failure is logged and does
                // not stop the selection change.
                this.ProductInfo.RemoveBundleParts(new IProductInfo2[] { });
            }
            catch (Exception ex)
            {
                Log.LogWarn(@"Unable to remove bundle parts from MultiPanel ProductInfo with id = {0}...exception = {1}", this.ProductIdentifier, ex);
            }
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its quoted filter literal; for example,
        /// Kid's becomes Kid''s.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Looks up the ProductBundle row for this product's tag and destination and returns its
        /// BundleGroupId, using only the first matching row.
        /// </summary>
        private int BundleGroupIdFromDB
        {
            get
            {
                IRow[] results = this.ProductBundleCollection.GetRows(true, string.Format(CultureInfo.CurrentCulture, @"[BundleName] = '{0}' AND [Destination] = '{1}'", EscapeFilterValue(this.ProductTag), EscapeFilterValue(this.ProductDestinationTag)));
                if (results.Length == 0)
                {
                    // No matching row, a null ProductIdentifier or a null BundleGroupId each raise
                    // ArgumentException with the tag and destination in the message.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, @"BundleName ({0}) with Destination ({1}) has to have at least one record in the ProductBundle table", this.ProductTag, this.ProductDestinationTag), @"bundleProductInfo-missing ProductBundle row");
                }
                if (results[0]["ProductIdentifier"] == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "BundleName ({0}) with Destination ({1}) has a row in the ProductBundle table with a null ProductIdentifier", this.ProductTag, this.ProductDestinationTag), @"bundleProductInfo-ProductBundle missing ProductIdentifier");
                }
                if (results[0]["BundleGroupId"] == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "BundleName ({0}) with Destination ({1}) has a row in the ProductBundle table with a null BundleGroupId", this.ProductTag, this.ProductDestinationTag), @"bundleProductInfo- ProductBundle missing BundleGroupId");
                }
                // A direct unboxing cast, so the column value must be a boxed int.
                return (int)results[0]["BundleGroupId"];
            }
        }

        protected IBOFactory Factory
        {
            get
            {
                // The factory is created once per instance on first use and then reused.
                if (null == this.mFactory)
                {
                    this.mFactory = new BOFactory();
                }
                return this.mFactory;
            }
        }
        private IRowCollectionBase ProductBundleCollection
        {
            get
            {
                if (null == this.mProductBundleCollection)
                {
                    // Requested from the factory by name and cast with as, so a factory result of
                    // another type leaves this null.
                    this.mProductBundleCollection = Factory.GetBO("ProductBundleCollection") as IRowCollectionBase;
                }
                return this.mProductBundleCollection;
            }
        }

        /// <summary>
        /// Replays the cart-level settings held on ProductInfo onto the newly selected layout,
        /// through the setters that forward to it.
        /// </summary>
        private void SetShoppingCartPropertiesOnLayout()
        {
            // Reapplies the yell spacing only if AdjustYellableFlags was called before; null is
            // passed for the list of all cart items.
            if (this.ProductsPerYell > -1)
            {
                this.AdjustYellableFlags(this.ProductsPerYell, null);
            }
            // These self-assignments look redundant but go through the setters, which copy
            // ProductInfo's current values to the selected layout.
            this.MultiPageGroupNumber = this.MultiPageGroupNumber;
            this.NumberOfCopies = this.NumberOfCopies;
            this.ProductDestinationTag = this.ProductDestinationTag;

            // Attributes
            string[] names = this.GetAttributeNames();
            if (names != null)
            {
                // Each attribute is read from ProductInfo and set again, so SetAttribute mirrors
                // it onto the selected layout.
                foreach (string name in this.GetAttributeNames())
                {
                    this.SetAttribute(name, this.GetAttribute(name));
                }
            }
        }

        #endregion
    }
}
