using System.Collections.Generic;
using Velneto.RetailPlatform.BusinessObjects;
using Velneto.RetailPlatform.Imaging.ImageObjects;
using Velneto.RetailPlatform.Imaging.Transforms;
using Velneto.RetailPlatform.ShoppingCart;
using Velneto.RetailPlatform.ShoppingCart.Conversion;
using Debug = System.Diagnostics.Debug;
using Roi = Velneto.RetailPlatform.Imaging.Common.Roi;

namespace Velneto.RetailPlatform.MultiPanel
{
    /// <summary>
    /// Public interface for a multipanel layout.
    /// </summary>
    public interface ILayout : INeedInput, IConvertObject, IPrepareForConversion, IShoppingCartItemPart
    {
        /// <summary>Gets the layout name.</summary>
        /// <value>The layout name.</value>
        string LayoutName { get; }

        /// <summary>Gets the product identifier.</summary>
        /// <value>The product identifier.</value>
        string ProductIdentifier { get; }

        /// <summary>Gets the width of the layout (in inches).</summary>
        /// <value> The width. </value>
        double Width { get; }

        /// <summary>Gets the height of the layout (in inches).</summary>
        /// <value> The height. </value>
        double Height { get; }

        /// <summary>Gets the region of interest.</summary>
        /// <value> The ROI. </value>
        Imaging.Common.IRoi ROI { get; }

        /// <summary>Gets the panels.</summary>
        /// <value> The panels. </value>
        List<IPanel> Panels { get; }

        /// <summary> Query if this Layout is resolution okay. </summary>
        /// <value> true if resolution okay, false if not. </value>
        bool ResolutionOK { get; }
    }

    /// <summary>
    /// Internal interface for a Multipanel layout.
    /// </summary>
    /// <remarks>
    /// When a layout is re-selected, the input and other properties must be reset.
    /// Since we do not save attributes, we need a way to access
    /// the ROI that was used.
    /// </remarks>
    public interface ILayoutInternal : ILayout
    {
        /// <summary> Gets or sets the ROI last used.</summary>
        /// <value> ROI last used. </value>
        Imaging.Common.IRoi ROILastUsed { get; set; }
    }
}
