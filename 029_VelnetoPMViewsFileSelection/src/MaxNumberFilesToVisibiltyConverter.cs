namespace Velneto.PM.Views.FileSelection
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// This value converter is used in binding expressions that want to bind to a int value for the maxnumberfiles
    /// and convert to a visibility for maximum files message
    /// </summary>
    public class MaxNumberFilesToVisibiltyConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // No value or a value below 1 shows the message; any other whole number hides it. Zero
            // and negatives count as unset.
            if (value == null)
            {
                return Visibility.Visible;
            }

            try
            {
                // A value that cannot become an Int32, such as text or a number too large, falls
                // through to hidden.
                var intValue = System.Convert.ToInt32(value);
                if (intValue < 1)
                {
                    return Visibility.Visible;
                }
            }
            catch
            {
                // ignore any conversion exception and treat the value as hidden
            }

            return Visibility.Hidden;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
