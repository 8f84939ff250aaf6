using System;
using System.Collections.Generic;
using System.Linq;
using Velneto.RetailPlatform.BusinessObjects;
using Velneto.RetailPlatform.Imaging.ImageObjects;
using Velneto.RetailPlatform.Imaging.Transforms;
using Velneto.RetailPlatform.ShoppingCart;
using Velneto.RetailPlatform.ShoppingCart.Conversion;
using Roi = Velneto.RetailPlatform.Imaging.Common.Roi;

namespace Velneto.RetailPlatform.MultiPanel
{
    #region Type Definitions

    /// <summary>
    /// Public Interface for a MultiPanel Filter
    /// </summary>
    public interface IMultiPanel : INeedInput, IShoppingCartItem, IConvertObject, IPrepareForConversion
    {
        /// <summary> Gets the product identifier. </summary>
        /// <value> The product identifier. </value>
        string ProductIdentifier { get; }


        /// <summary> Gets the layouts. </summary>
        /// <value> The layouts. </value>
        List<ILayout> Layouts { get; }

        /// <summary> Gets or sets the index of the selected layout. </summary>
        /// <value> The index of the selected layout. </value>
        int SelectedLayoutIndex { get; set; }

        /// <summary> Selected layout name. </summary>
        /// <value> The name of the selected layout. </value>
        string SelectedLayoutName { get; set; }
    }

    /// <summary> Interface for providing Input editing. </summary>
    public interface INeedInput
    {
        /// <summary>Gets or sets the input.</summary>
        /// <value> The input. </value>
        ProductEdits Input { get; set; }
    }

    /// <summary>
    /// Public interface for a MultiPanel Panel.
    /// </summary>
    public interface IPanel : INeedInput, IConvertObject, IPrepareForConversion, IShoppingCartItemPart
    {
        /// <summary>Gets the product identifier.</summary>
        /// <value> The product identifier. </value>
        string ProductIdentifier { get; }

        /// <summary>Gets the print x offset.</summary>
        /// <value>The print x offset (in inches).</value>
        double PrintXOffset { get; }

        /// <summary>Gets the print y offset.</summary>
        /// <value> The print y offset (in inches). </value>
        double PrintYOffset { get; }

        /// <summary>Gets the print width.</summary>
        /// <value> The width of the print (in inches). </value>
        double PrintWidth { get; }

        /// <summary>Gets the print height.</summary>
        /// <value> The height of the print (in inches). </value>
        double PrintHeight { get; }

        /// <summary>Gets the print amount trimmed from panel (in inches).</summary>
        /// <value> The amount trimmed from panel (in inches). </value>
        double PrintTrimAmount { get; }

        /// <summary>Gets the panel x offset.</summary>
        /// <value> The panel x offset (in inches). </value>
        double PanelXOffset { get; }

        /// <summary>Gets the panel y offset.</summary>
        /// <value> The panel y offset (in inches). </value>
        double PanelYOffset { get; }

        /// <summary>Gets the panel width.</summary>
        /// <value> The width (in inches). </value>
        double PanelWidth { get; }

        /// <summary>Gets the panel height.</summary>
        /// <value> The height (in inches). </value>
        double PanelHeight { get; }

        /// <summary>
        /// Gets the region of interest.
        /// </summary>
        /// <value>The ROI.</value>
        Imaging.Common.IRoi ROI { get; }

        /// <summary>Gets a value indicating whether the resolution is okay.</summary>
        /// <value> true if resolution okay, false if not. </value>
        bool ResolutionOK { get; }
    }
    #endregion
}
