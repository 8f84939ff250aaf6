/*
 * Builds a multi-panel layout from database rows that match a bundle product and a layout name,
 * then passes each cart, edit and order-conversion call on to its panels. Panels load lazily on
 * first access, which the constructor triggers through the destination tag setter. They are kept
 * ordered by Y offset, then X offset, so index 0 is always the same panel. Setting Input computes
 * a default crop against the layout's overall print size, then hands the same layout data and
 * input to each panel. Conversion calls cache their result per order reference until
 * DumpCachedBOReferences or RemoveObjectFromOrder clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Velneto.RetailPlatform.ShoppingCart;
using Velneto.RetailPlatform.ShoppingCart.Conversion;
using Velneto.RetailPlatform.Imaging.ImageObjects;
using Velneto.RetailPlatform.Imaging.Common;
using BO = Velneto.RetailPlatform.BusinessObjects;

using Velneto.RetailPlatform.Imaging.Transforms;

using EPXCROPCALCULATORLib;
using IRoi = Velneto.RetailPlatform.Imaging.Common.IRoi;

namespace Velneto.RetailPlatform.MultiPanel    
{
    [Serializable]
    public class Layout : BaseHelpers, ILayoutInternal
    {
        ProductEdits mInput = null;
        List<IPanel> mPanels = null;

        /// <summary>
        /// ClassName is set before anything can log. ProductIdentifier and LayoutName must be set
        /// before ProductDestinationTag, because that setter reads Panels, whose query filters on
        /// those two values, so the panels are loaded during construction.
        /// </summary>
        internal Layout(string bundleProductIdentifier, string layoutName, string productDestination)
        {
            if (string.IsNullOrEmpty(bundleProductIdentifier))
                throw new ArgumentException("Null or Empty Bundle Product identifier");
            if (string.IsNullOrEmpty(layoutName))
                throw new ArgumentException("Null or Empty Layout Name");
            ClassName = "Multi-Panel Layout";
            ProductIdentifier       = bundleProductIdentifier;
            LayoutName              = layoutName;
            ProductDestinationTag   = productDestination;        // setting calls OnProductDestinationChange
        }        

        #region ILayout Members
        public string LayoutName { get; private set; }
        public string ProductIdentifier { get; private set; }
        /// <summary>
        /// Order matters: the default crop writes RegionOfInterest on the input before the panels
        /// receive it. ROILastUsed is reset on every assignment, including an assignment of null.
        /// </summary>
        public ProductEdits Input
        {
            get { return mInput;}
            set 
            { 
                mInput = value;
                ApplyDefaultCrop(mInput);
                SetLayoutDataOnPanels(mInput);
                ROILastUsed = null;
            }
        }

        public List<IPanel> Panels
        {
            get
            {
                // mPanels is assigned before the query runs, so if the query throws, later reads
                // return the list as built so far instead of querying again.
                if (mPanels == null)
                {
                    mPanels = new List<IPanel>();
                    using (BO.DLXEntities context = new BO.DLXEntities())
                    {
                        // These are used only in the error message; once rows are read, they hold
                        // the ids of the last row read.
                        string bundleProductId = "Unknown Bundle Product";
                        string pageProductId = "Unknown Page Product";
                        try
                        {
                            // Both ids match case-insensitively, and rows are de-duplicated. For a
                            // 2x2 grid the order is (x0,y0), (x1,y0), (x0,y1), (x1,y1). Index 0
                            // supplies the layout's business object, and the yell pattern counts
                            // from it.
                            var query = (from p in context.MultiPanelLayouts
                                         where (String.Compare(p.MultiPanelProductIdentifier, this.ProductIdentifier, true) == 0 
                                         && (String.Compare(p.LayoutName, this.LayoutName, true) == 0))
                                         select p).Distinct().OrderBy(p => p.PanelYOffset).ThenBy(p => p.PanelXOffset);
                            if (query != null)
                            {
                                double pprintWidth, pprintHeight, trimAmount, pxoffset, pyoffset;
                                foreach (BO.MultiPanelLayout p in query)
                                {
                                    bundleProductId = p.MultiPanelProductIdentifier;
                                    pageProductId = p.PanelProductIdentifier;
                                    pprintWidth = p.PanelPrintWidth;
                                    pprintHeight = p.PanelPrintHeight;
                                    trimAmount = p.TrimAmount;
                                    pxoffset = p.PanelXOffset;
                                    pyoffset = p.PanelYOffset;

                                    // Each panel gets the layout's current destination tag; during
                                    // construction the field already holds it, because the setter
                                    // assigns it before reading Panels.
                                    Panel panel = new Panel(productIdentifier:pageProductId,
                                        productDestination: ProductDestinationTag,
                                        printWidth: pprintWidth,
                                        printHeight: pprintHeight,
                                        printTrimAmount: trimAmount,
                                        panelXOffset: pxoffset, 
                                        panelYOffset: pyoffset);
                                    mPanels.Add(panel);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            this.Log.LogErr("Exception caught while querying for multi-panel layout panels for bundle product id = {0}, panel productId = {1}...exception = {2}",
                                                    bundleProductId, pageProductId, ex);
                            throw ex;
                        }
                    }
                }
                return mPanels;
            }
        }

        /// <summary>
        /// Caches the overall width per extent kind: true for panel offsets and sizes, false for
        /// print offsets and sizes; filled by GetWidth.
        /// </summary>
        readonly Dictionary<bool, double> mWidth = new Dictionary<bool, double>();
        /// <summary>
        /// This is the panel extent, not the print extent used for cropping and layout data.
        /// </summary>
        public double Width
        {
            get
            {
                return GetWidth(true);
            }
        }

        /// <summary>
        /// Caches the overall height per extent kind, on the same keys as mWidth; filled by
        /// GetHeight.
        /// </summary>
        readonly Dictionary<bool, double> mHeight = new Dictionary<bool, double>();
        public double Height
        {
            get
            {
                return GetHeight(true);
            }
        }

        public IRoi ROI
        {
            get
            {
                // With no input, each read returns a fresh Roi, so changes made to it are not
                // kept.
                return Input != null
                    ? Input.RegionOfInterest
                    : new Roi();
            }
        }

        public bool ResolutionOK
        {
            get
            {
                // An empty layout gives false; otherwise the result is true only when no panel
                // reports false.
                if (Panels.Count > 0 && Panels.FirstOrDefault(p => !p.ResolutionOK) == null)
                    return true;
                return false;
            }
        }
        public IRoi ROILastUsed { get; set; }
        /// <summary>
        /// Always reads as null and ignores writes; the yell flags live on the panels and are set
        /// by AdjustYellableFlags.
        /// </summary>
        public bool? Yellable { get { return null; } set { } }
        #endregion

        #region IShoppingCartItemPart Members
        public void AdjustYellableFlags(int everyNthProductPerYell, List<IShoppingCartItem> allItems)
        {
            for (int i = 0; i < Panels.Count; i++)
            {
                var item = Panels[i];
                var currentYellValue = item.Yellable;
                // Flags every Nth panel counting from index 0. With N = 3 and 7 panels, indices 0,
                // 3 and 6 get true and the rest false; an N of zero or less sets all of them
                // false.
                var newYellValue = everyNthProductPerYell > 0 ? i % everyNthProductPerYell == 0 : false;
                // Writes only when the flag is unset or differs, so panels that already match are
                // not touched.
                if (!currentYellValue.HasValue || currentYellValue.Value != newYellValue)
                    item.Yellable = newYellValue;
            }
        }

        public IShoppingCartItem[] ContainedShoppingCartItems 
        { 
            get
            {
                var items = new List<IShoppingCartItem>();
                // A panel that returns null contributes nothing instead of failing; items stay in
                // panel order.
                Panels.ForEach(p => items.AddRange(p.ContainedShoppingCartItems != null
                                ? p.ContainedShoppingCartItems
                                : new IShoppingCartItem[0]));
                return items.ToArray();
            }
        }
        public void FindProducts(string productIdentifier, string destinationTag, ref ArrayList matchingProducts)
        {
            foreach (var panel in Panels)
                panel.FindProducts(productIdentifier, destinationTag, ref matchingProducts);
        }
        public List<string> GetProductDestinationTags()
        {
            var items = new List<string>();;
            // Tags are concatenated panel by panel without removing duplicates, and each panel's
            // method is called twice.
            Panels.ForEach(p => items.AddRange(p.GetProductDestinationTags() != null
                                ? p.GetProductDestinationTags()
                                : new List<string>()));
            return items;
        }
        public string ProductDestinationTag
        { 
            get { return mProductDestinationTag;}
            set 
            { 
                mProductDestinationTag = value;
                // The field is set before Panels is read, so panels created by a first-time load
                // already get this value.
                Panels.ForEach(p => p.ProductDestinationTag = value);
            }
        }
        public IProductInfo2[] Parts
        { 
            get
            {
                var parts = new List<IProductInfo2>();
                Panels.ForEach(p => parts.AddRange(p.Parts != null
                                ? p.Parts
                                : new IProductInfo2[0]));
                return parts.ToArray();
            }
        }
        /// <summary>
        /// These are write-only setters that copy the value to every panel.
        /// </summary>
        public int MultiPageGroupNumber { set { Panels.ForEach(p => p.MultiPageGroupNumber = value); } }
        public int NumberOfCopies { set { Panels.ForEach(p => p.NumberOfCopies = value); } }                
        public void SetAttribute(string attrName, object attrValue) { Panels.ForEach(p => p.SetAttribute(attrName, attrValue)); }
        #endregion
        #region IConvertObject Members

        /// <summary>
        /// Per-order result cache shared by AddObjectToOrder and PrepareForConversion. It is
        /// excluded from serialization, so a deserialized layout starts with empty caches and a
        /// default error.
        /// </summary>
        BO.IBusinessObj LastBO { get { return mLastBO; } set { mLastBO = value; } } [NonSerialized] BO.IBusinessObj mLastBO = null;
        ConversionErrorType LastErr { get { return mLastErr; } set { mLastErr = value; } } [NonSerialized] ConversionErrorType mLastErr;
        BO.IBusinessObj LastOrder { get { return mLastOrder; } set { mLastOrder = value; } } [NonSerialized] BO.IBusinessObj mLastOrder = null;
        /// <summary>
        /// While this is null, SetLayoutDataOnPanels builds new layout data from the print extents
        /// on each call.
        /// </summary>
        LayoutDataForPrintCrop mLayoutDataForPrintCrop = null;
        [NonSerialized] IEpxCropCalculator5 mCropCalculator = null;

        public BO.IBusinessObj AddObjectToOrder(BO.IBusinessObj order, BO.IBusinessObj relatedObject, ICheckConversionCancellation check, out ConversionErrorType err)
        {
            if (check.ConversionCancelled)
            {
                // Cancellation is recorded only if no error is already stored, so an earlier error
                // is not overwritten.
                if (LastErr == default(ConversionErrorType)) LastErr = ConversionErrorType.ConversionCancelled;
                err = ConversionErrorType.ConversionCancelled;
                return null;
            }

            // For the same order object as last time, the cached result is returned without
            // calling the panels again, whether it succeeded or failed.
            if (LastOrder != null && object.ReferenceEquals(LastOrder, order))
            {
                err = LastErr;
                return LastBO;
            }

            // The run is marked not ready and the order remembered before the loop, so an early
            // return or an exception leaves a failed result cached for this order. With zero
            // panels the loop is skipped, and null is returned with notReadyToProcess.
            LastBO = null;
            err = LastErr = ConversionErrorType.notReadyToProcess;
            LastOrder = order;

            BO.IBusinessObj layoutBO = null;
            try
            {
                for (int i = 0; i < Panels.Count; i++)
                {
                    var retBO = Panels[i].AddObjectToOrder(order, relatedObject, check, out err);
                    // A null object from any panel fails the whole layout with notReadyToProcess,
                    // which replaces whatever error that panel reported.
                    if (retBO == null)
                    {
                        err = LastErr = ConversionErrorType.notReadyToProcess;
                        return null;
                    }
                    if (err != ConversionErrorType.None)
                    {
                        LastErr = err;
                        return null;
                    }
                    // Only the first panel's object is returned for the layout, but every panel is
                    // still added to the order.
                    if (i == 0)
                        layoutBO = retBO;
                }
                LastBO = layoutBO;
                LastErr = err;
                return LastBO;
            }
            catch (Exception ex)
            {
                Log.LogErr("AddObjectToOrder: Exception = {0}", ex);
                err = LastErr = ConversionErrorType.notReadyToProcess;
                return null;
            }
        }

        public void DumpCachedBOReferences(bool bForwardCallToUpstreamObjects)
        {
            // Resetting to defaults makes the next conversion call treat any order as new and run
            // the panels again.
            LastBO = null;
            LastErr = default(ConversionErrorType);
            LastOrder = null;
            foreach (IPanel panel in this.Panels)
            {
                if (panel != null)
                    panel.DumpCachedBOReferences(bForwardCallToUpstreamObjects);
            }
        }

        public ConversionErrorType LastConversionError
        {
            get { return LastErr; }
        }

        public void RemoveObjectFromOrder()
        {
            foreach (IPanel panel in this.Panels)
            {
                if (panel != null)
                    panel.RemoveObjectFromOrder();
            }
            // The panels are removed first; the caches are then cleared, with false passed on to
            // each panel's DumpCachedBOReferences.
            DumpCachedBOReferences(false);
        }
        #endregion

        #region IPrepareForConversion Members

        public BO.IBusinessObj PrepareForConversion(BO.IBusinessObj order, ICheckConversionCancellation check, out ConversionErrorType err)
        {
            if (check.ConversionCancelled)
            {
                if (LastErr == default(ConversionErrorType)) LastErr = ConversionErrorType.ConversionCancelled;
                err = ConversionErrorType.ConversionCancelled;
                return null;
            }

            // This uses the same per-order caching as AddObjectToOrder.
            if (LastOrder != null && object.ReferenceEquals(LastOrder, order))
            {
                err = LastErr;
                return LastBO;
            }

            LastBO = null;
            err = LastErr = ConversionErrorType.notReadyToProcess;
            LastOrder = order;

            BO.IBusinessObj layoutBO = null;
            try
            {
                for (int i = 0; i < Panels.Count; i++)
                {
                    var retBO = Panels[i].PrepareForConversion(order, check, out err);
                    // Cancellation inside a panel clears LastOrder, so a later call with the same
                    // order runs again instead of returning the cancelled result; other errors
                    // stay cached. Unlike AddObjectToOrder, a null object from a panel is not
                    // treated as a failure here; only err decides.
                    if (err == ConversionErrorType.ConversionCancelled)
                    {
                        LastOrder = null;
                        LastErr = err;
                        return null;
                    }
                    if (err != ConversionErrorType.None)
                    {
                        LastErr = err;
                        return null;
                    }
                    // The first panel's object becomes the layout's result.
                    if (i == 0)
                        layoutBO = retBO;
                }
                LastBO = layoutBO;
                LastErr = err;
                return LastBO;
            }
            catch (Exception ex)
            {
                Log.LogErr("PrepareForConversion: Exception = {0}", ex);
                err = LastErr = ConversionErrorType.notReadyToProcess;
                return null;
            }
        }
        #endregion

        #region private methods/props
        void SetLayoutDataOnPanels(ProductEdits input)
        {
            // Every panel receives the same layout data object, built from the print extents
            // (GetWidth(false), GetHeight(false)) unless mLayoutDataForPrintCrop is set.
            LayoutDataForPrintCrop layoutData = mLayoutDataForPrintCrop != null
                                        ? mLayoutDataForPrintCrop
                                        : new LayoutDataForPrintCrop(this.GetWidth(false), this.GetHeight(false));
            foreach (IPanel panel in Panels)
            {
                // Only panels that implement IPanelInternal get the layout data. It is assigned
                // before Input, so the panel already has it when the input arrives.
                var inRange = panel as IPanelInternal;
                if (inRange != null)
                    inRange.LayoutDataForPrintCrop = layoutData;

                panel.Input = input;
            }
        }

        IEpxCropCalculator5 CropCalculator
        {
            get
            {
                // Created on first use; the field is excluded from serialization, so a
                // deserialized layout creates a new calculator.
                if (mCropCalculator == null)
                    mCropCalculator = new EpxCropCalculatorClass() as IEpxCropCalculator5;
                return mCropCalculator;
            }
        }
        void ApplyDefaultCrop(ProductEdits input)
        {
            // With no input, or with a zero input width or height, no crop is computed and
            // RegionOfInterest is left as it was.
            if (input == null)
                return;

            if (input.ProductInputWidth == 0d || input.ProductInputHeight == 0d)
                return;

            // These are fixed arguments for the calculator. The region values start at 0, 0, 1, 1
            // and are passed by ref for the call to fill.
            int crop = 0; 
            bool rotate = true;
            double outX = 0d, outY = 0d, outWidth = 1d, outHeight = 1d;

            // The crop is fitted to the layout's overall print size, not to the panel extent.
            CropCalculator.CalculateDefaultCrop5(input.ProductInputWidth,
                                            input.ProductInputHeight,
                                            this.GetWidth(false),
                                            this.GetHeight(false),
                                            crop,
                                            rotate,
                                            ref outX,
                                            ref outY,
                                            ref outWidth,
                                            ref outHeight);

            // This replaces any region already on the input.
            input.RegionOfInterest = new Roi(outX, outY, outWidth, outHeight);
        }
        string mProductDestinationTag;
        #endregion

        #region IHelpers
        public double GetWidth(bool isForPanel)
        {
            // An empty layout gives 0 and caches nothing.
            if (Panels.Count() == 0)
                return 0d;

            // Computed on the first request per kind and reused afterwards, so later changes to
            // panel sizes are not reflected. Panel extent: X offsets 5 and 15, each 10 wide, give
            // 25 - 5 = 20. Print extent uses min 0, so print offsets 5 and 15 with width 10 give
            // 25.
            if (!mWidth.ContainsKey(isForPanel))
            {
                double max = isForPanel
                        ? Panels.Max(p => p.PanelXOffset + p.PanelWidth)
                        : Panels.Max(p => p.PrintXOffset + p.PrintWidth);
                double min = isForPanel
                        ? Panels.Min(p => p.PanelXOffset)
                        : 0d;
                mWidth[isForPanel] = max - min;
            }
            return mWidth[isForPanel];
        }
        public double GetHeight(bool isForPanel)
        {
            if (Panels.Count() == 0)
                return 0d;

            // Same scheme as GetWidth on the Y axis: the panel extent subtracts the smallest Y
            // offset, while the print extent measures from 0.
            if (!mHeight.ContainsKey(isForPanel))
            {
                double max = isForPanel
                        ? Panels.Max(p => p.PanelYOffset + p.PanelHeight)
                        : Panels.Max(p => p.PrintYOffset + p.PrintHeight);
                double min = isForPanel
                        ? Panels.Min(p => p.PanelYOffset)
                        : 0d;
                mHeight[isForPanel] = max - min;
            }
            return mHeight[isForPanel];

        }
        #endregion
    }
}
