namespace Velneto.PM.Views.FileSelection
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    
    /// <summary>
    /// This value converter is used in binding expressions that want to bind to a boolean value
    /// to indicate the inverse state of the value. Example - when scrolling left or up is disabled, 
    /// scroll thumb visibility is false. However, styles which hide the scroll thumb visibility 
    /// do so via converting value which is greater than 0. A false value for the scroll thumb visibility
    /// causes the scroll thumb to be visible. In this scenario, we need to invert the scroll thumb visibilty
    /// value for the proper operation of the style.
    /// </summary>
    public class BooleanInverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // For any target type other than Boolean, null is returned and the bound value is not
            // touched.
            if (targetType != typeof(Boolean))
            {
                return null;
            }

            // The value must be a Boolean; any other value or null throws an invalid cast.
            return !(Boolean)value;
        }

        /// <summary>
        /// Converts a value.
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
            // Inverting is its own reverse, so converting back uses the same inversion.
            return this.Convert(value, targetType, parameter, culture);
        }
    }
}
