/*
 * Binding converter that answers whether the selected tab is not the tab whose ID is given as the
 * converter parameter. Anything it cannot interpret, such as no tab or a non-numeric or negative
 * parameter, counts as "not my tab".
 */
using System;
using System.Windows.Data;

using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.Views.FileSelect
{
    public class SelectedTabToIsNotMyTabConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Tab selectedTab = value as Tab;
            if (selectedTab == null)
                return true;

            int i = -1;
            try
            {
                // Accepts a string parameter from XAML: for example "2" gives 2, while "abc"
                // throws and yields true.
                i = System.Convert.ToInt32(parameter);
            }
            catch
            {
                return true;
            }
            if (i < 0)
                return true;

            return (!selectedTab.ID.Equals(i));
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
