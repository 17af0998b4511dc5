// Stand-in for WPF's converter of a binding's values (Mono has no WPF): what 025's converters implement.
using System;
using System.Globalization;

namespace System.Windows.Data
{
  public interface IValueConverter
  {
    object Convert(object value, Type targetType, object parameter, CultureInfo culture);

    object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
  }
}
