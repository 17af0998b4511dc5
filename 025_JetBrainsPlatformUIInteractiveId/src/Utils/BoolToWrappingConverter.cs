/*
 * A one-way binding converter maps a boxed true to TextWrapping.Wrap, and maps false, null or any
 * non-bool value to NoWrap. ConvertBack returns null for any input.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace JetBrains.Platform.UIInteractive.Ide.Controls.Utils
{
  public class BoolToWrappingConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      switch (value)
      {
        case bool v when v: return TextWrapping.Wrap;
        default: return TextWrapping.NoWrap;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return null;
    }
  }
}
