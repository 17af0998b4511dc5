/*
 * Gives a 1-pixel left and right margin only when both ShowBorder and Empty are true; otherwise
 * the margin is zero. values[0] is ShowBorder and values[1] is Empty.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JetBrains.dotCover.Interactive.Presentation.Controls.PercentBarControl
{
  internal class ShowBorderAndEmptyToMarginConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      var showBorder = System.Convert.ToBoolean(values[0]);
      var isEmpty    = System.Convert.ToBoolean(values[1]);

      return showBorder && isEmpty
        ? new Thickness(1d, 0d, 1d, 0d)
        : new Thickness(0d);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
