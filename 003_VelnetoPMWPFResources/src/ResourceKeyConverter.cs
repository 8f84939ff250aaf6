/*
 * Turns a bound ComponentResourceKey into its resource through SharedResourceManager, for one-way
 * bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
namespace Velneto.PM.WPF.Resources
{
	public class ResourceKeyConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return null;
			}
			// Any value that is not a ComponentResourceKey yields null rather than an error.
			ComponentResourceKey key = value as ComponentResourceKey;
			if (key == null)
			{
				return null;
			}
			return SharedResourceManager.FindSharedResource(key);
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Conversion is one-way only.
			throw new NotSupportedException();
		}
	}
}
