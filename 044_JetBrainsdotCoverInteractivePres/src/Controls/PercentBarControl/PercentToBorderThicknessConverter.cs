/*
 * Gives the bar a border thickness by percentage. At 0 or 100 the single visible segment gets a
 * full 1-pixel border. Otherwise only one horizontal side is kept: 40 gives (1,1,0,1), or
 * (0,1,1,1) when PercentInverted.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using JetBrains.Annotations;

namespace JetBrains.dotCover.Interactive.Presentation.Controls.PercentBarControl
{
  internal class PercentToBorderThicknessConverter : IValueConverter
  {
    public bool PercentInverted { [UsedImplicitly] get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var percent = System.Convert.ToInt32(value);
      if (percent == 0 || percent == 100)
        return new Thickness(1d);

      var left  = PercentInverted ? 0 : 1;
      var right = PercentInverted ? 1 : 0;
      return new Thickness(left, 1d, right, 1d);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
