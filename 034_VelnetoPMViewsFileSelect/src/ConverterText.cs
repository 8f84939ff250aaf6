/*
 * Turns text keys into localized strings through MediaSupport for WPF bindings. The single-value
 * form takes the key from the converter parameter and an optional bound value to substitute into
 * it. The multi-value form takes the key from the first bound value and substitutes the remaining
 * values in order. Both return null rather than throwing when input is missing or the lookup
 * fails, and neither converts back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Velneto.RetailPlatform.Media;

namespace Velneto.PM.Views.FileSelect
{
    public class ConverterText : System.Windows.Data.IValueConverter, System.Windows.Data.IMultiValueConverter
    {
        #region IValueConverter Members

        public object Convert( object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            // A missing parameter means there is no key, and an unset bound value means the
            // binding has not resolved yet, so nothing is shown.
            if (( parameter == null ) || ( parameter == DependencyProperty.UnsetValue ) ||
                 ( ( value != null ) && ( value == DependencyProperty.UnsetValue ) ) )
            {
                return null;
            }

            string text = null;
            // Lookup exceptions are swallowed, so a bad key leaves the target empty (null) instead
            // of breaking the binding.
            try
            {
                // A null value selects the plain string; any other value becomes the single
                // substitution, passed as its ToString text.
                if (value == null)
                {
                    text = MediaSupport.Instance.GetTextString( parameter as string );
                }
                else
                {
                    text = MediaSupport.Instance.GetTextStringSubst( parameter as string, new string[] { value.ToString() } );
                }
            }
            catch
            {
            }
            return text;
        }

        public object ConvertBack( object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            throw new System.NotSupportedException();
        }

        #endregion

        #region IMultiValueConverter Members

        public object Convert( object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            if (( values == null ) || ( values.Length < 1 ))
            {
                return null;
            }

            // A first value that is not a non-blank string, including an unset one, yields null.
            string key = values[0] as string;

            if (string.IsNullOrWhiteSpace( key ))
            {
                return null;
            }

            List<string> replacements = new List<string>();
            // Entries that fail conversion or convert to null are skipped, which moves every later
            // entry one substitution slot earlier.
            for (int index = 1; index < values.Length; index++)
            {
                string substitution = null;

                try
                {
                    substitution = System.Convert.ToString( values[index] );
                }
                catch
                {
                    continue;
                }

                if (substitution != null)
                {
                    replacements.Add( substitution );
                }
            }

            string text = null;
            try
            {
                // With no usable substitutions the key is looked up as plain text.
                if (0 < replacements.Count)
                {
                    text = MediaSupport.Instance.GetTextStringSubst( key, replacements.ToArray() );
                }
                else
                {
                    text = MediaSupport.Instance.GetTextString( key );
                }
            }
            catch
            {
            }
            return text;
        }

        public object[] ConvertBack( object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture )
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
