namespace Velneto.RetailPlatform.MultiPanel
{
    /// <summary>
    /// Internal interface for a MultiPanel Panel.
    /// </summary>
    public interface IPanelInternal
    {
        /// <summary> Gets or sets the layout data for print crop. </summary>
        /// <value> The layout data for print crop. </value>
        LayoutDataForPrintCrop LayoutDataForPrintCrop
        { get; set;}
    }
}
