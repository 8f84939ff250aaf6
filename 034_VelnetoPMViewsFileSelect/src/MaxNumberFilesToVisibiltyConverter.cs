/*
 * Shows a bound element while no positive file limit is set: null or a value below 1 gives
 * Visible, and any value of 1 or more gives Hidden.
 */
namespace Velneto.PM.Views.FileSelect
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class MaxNumberFilesToVisibiltyConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Visible;
            }
            try
            {
                int maxNumberFiles = System.Convert.ToInt32(value);
                if (maxNumberFiles < 1)
                {
                    return Visibility.Visible;
                }
            }
            catch { }
            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
