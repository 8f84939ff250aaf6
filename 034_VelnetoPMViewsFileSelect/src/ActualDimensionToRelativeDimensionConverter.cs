/*
 * Scales a size by the ratio of two others for a multi-binding, giving null when fewer than three
 * values arrive or when any of them isn't a boxed double.
 */
namespace Velneto.PM.Views.FileSelect
{
	using System;
	using System.Globalization;
	using System.Windows.Data;
	using System.Windows;

	public class ActualDimensionToRelativeDimensionConverter : IMultiValueConverter
	{
		/// <summary>
		/// Unboxes rather than converts, so a boxed int or a null ends up in the catch and yields
		/// false with -1.
		/// </summary>
		private bool ConvertToDouble(object value, out double dimension)
		{
			bool success = true;
			dimension = -1;
			try
			{
				dimension = (double)value;
			}
			catch
			{
				success = false;
				dimension = -1;
			}
			return success;
		}

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if(values.Length < 3)
				return null;

			double targetDimension;
			if (!ConvertToDouble(values[0], out targetDimension))
				return null;

			double absoluteDimension;
			if (!ConvertToDouble(values[1], out absoluteDimension))
				return null;

			double sourceDimension;
			if (!ConvertToDouble(values[2], out sourceDimension))
				return null;

			// With target 200, absolute 50 and source 400, the result is 50 * 200 / 400 = 25.
			return (absoluteDimension * targetDimension / sourceDimension);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new System.NotImplementedException();
		}
	}
}
