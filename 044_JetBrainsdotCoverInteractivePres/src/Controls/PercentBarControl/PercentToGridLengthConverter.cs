/*
 * Turns a percentage into a star-sized grid column, or its complement when PercentInverted.
 * Example: 30 gives 30* normally and 70* inverted. Zero gives 0 pixels, so that column collapses.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using JetBrains.Annotations;

namespace JetBrains.dotCover.Interactive.Presentation.Controls.PercentBarControl
{
  internal class PercentToGridLengthConverter : IValueConverter
  {
    public bool PercentInverted { [UsedImplicitly] get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var   percent = System.Convert.ToInt32(value);
      if (PercentInverted)
        percent = 100 - percent;
      return new GridLength(percent, percent == 0 ? GridUnitType.Pixel : GridUnitType.Star);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
