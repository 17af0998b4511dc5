/*
 * Turns ShowBorder into a uniform margin: 1 pixel on every side when true, none when false. Only
 * one-way conversion is supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JetBrains.dotCover.Interactive.Presentation.Controls.PercentBarControl
{
  internal class ShowBorderToMarginConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var showBorder = System.Convert.ToBoolean(value);
      return new Thickness(showBorder ? 1 : 0);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
