using System;

namespace Velneto.RetailPlatform.MultiPanel
{
    /// <summary>
    /// Encapsulates print layout data used to size the print crop region of interest.
    /// </summary>
    [Serializable]
    public class LayoutDataForPrintCrop
    {
        #region Construction

        /// <summary> Constructor. </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when one or more arguments are
        ///  outside the required range.</exception>
        /// <param name="width"> The width (in inches). </param>
        /// <param name="height"> The height (in inches). </param>
        public LayoutDataForPrintCrop(double width, double height)
        {
            // Both dimensions must be positive. Panel.ROI divides by the image region using these
            // values, and zero would make every crop empty or degenerate.
            if (width <= 0.0 || height <= 0.0)
            {
                throw new ArgumentOutOfRangeException("Width and height must be > 0 in inches");
            }

            // Values are fixed at construction. Changing them requires a new instance, and
            // assigning it to a panel clears that panel's cached crop.
            Width = width;
            Height = height;
        }
        #endregion

        #region Properties

        /// <summary> Gets the width. </summary>
        /// <value> The width. </value>
        public double Width { get; private set; }

        /// <summary> Gets the height. </summary>
        /// <value> The height. </value>
        public double Height { get; private set; }

        #endregion
    }
}
