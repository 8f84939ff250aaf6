namespace Velneto.PM.WPF.CommonXL
{
    using System;
    using System.Windows.Data;
    using Velneto.RetailPlatform.Config;
    using Velneto.RetailPlatform.Media;

    /// <summary>
    /// This does Product area conversion
    /// </summary>
    public class ProductAreaConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert to inches to cm
        /// </summary>
        private readonly double CNV_INCHES_TO_CM = 2.54;

        /// <summary>
        /// Converts the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// as per WPF Guidelines :)
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string display = string.Empty;
            IMediaSupport ms = MediaSupport.Instance;

            // Expects exactly three bindings in order: area key string, width, height. Any other
            // count yields an empty string rather than throwing.
            if (values.Length == 3)
            {
                string productAreaString = values[0] as string;
                string productAreaNameString;

                // A null, empty or whitespace area key ends conversion early with an empty string,
                // so width and height are never read or cast.
                if (!string.IsNullOrWhiteSpace(productAreaString))
                {
                    productAreaNameString = MediaSupport.Instance.GetTextString(MediaSupport.Instance.GetMetricOrEnglishKey(productAreaString));
                }
                else
                {
                    return string.Empty;
                }

                // Unboxing casts require the bound values to be boxed doubles; an int or a string
                // here throws InvalidCastException.
                double width = (double)values[1];
                double height = (double)values[2];

                // convert to cm?
                if (Cfg.GetBool("Localization", "Metrics Display", false))
                {
                    // Sizes arrive in inches and are scaled only when the metric setting is on,
                    // e.g. 4 x 6 inches becomes 10.16 x 15.24 and displays as "10" x "15".
                    width *= CNV_INCHES_TO_CM;
                    height *= CNV_INCHES_TO_CM;
                }

                // F0 rounds to whole units before substitution, so fractional sizes such as 3.5
                // inches show as "4".
                display = ms.GetTextStringSubst(
                                            productAreaNameString,
                                            new string[] { string.Format("{0:F0}", width), string.Format("{0:F0}", height) });
            }

            return display;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Not Implemented</returns>
        /// <exception cref="System.NotImplementedException">
        /// </exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way converter; bindings must not use TwoWay or OneWayToSource mode.
            throw new NotImplementedException();
        }
    }
}
