/*
 * Maps a zoom factor to its base-1.2 logarithm and back, so each step of 1 in the bound value
 * scales the zoom by 1.2. For example, a zoom of 1.44 becomes 2.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace JetBrains.Diagramming.Wrapper
{
  [ValueConversion(typeof(double), typeof(double))]
  public class ZoomConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var zoom = (double) value;
      return Math.Log(zoom, 1.2);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return Math.Pow(1.2, (double) value);
    }
  }
}
