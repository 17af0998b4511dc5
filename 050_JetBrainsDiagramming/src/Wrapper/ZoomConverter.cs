/*
 * A binding converter that maps a zoom factor to a base-1.2 logarithm and back.
 */
using System;
using System.Windows.Data;

namespace JetBrains.Diagramming.Wrapper
{
	[ValueConversion(typeof(double), typeof(double))]
	public class ZoomConverter : IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var val = (double)value;
			// Example: zoom 1.44 gives 2, and zoom 1 gives 0.
			return Math.Log(val, 1.2);
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return Math.Pow(1.2, (double)value);
		}
	}
}
