/*
 * Turns a unit test status plus a dark-theme flag into a WPF brush for the status message. The
 * color comes from one of two fixed status-to-color tables, chosen by the flag, with gray as the
 * fallback. The System.Drawing color is then converted to a WPF color. Conversion runs one way
 * only.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Data;
using JetBrains.Common.Util;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.Util.Colors;
using Media = System.Windows.Media;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Views.Converters
{
  public class UnitTestStatusToMessageBrushConverter : IMultiValueConverter
  {
    /// <summary>
    /// Light-theme palette of darker shades; Inconclusive and Ignored share one color, and Failed
    /// and Aborted share another.
    /// </summary>
    private static readonly IReadOnlyDictionary<UnitTestStatus, Color> ourLightStatusColorsDictionary = new Dictionary
      <UnitTestStatus, Color>
    {
      {UnitTestStatus.Inconclusive, Color.DarkOrange},
      {UnitTestStatus.Ignored, Color.DarkOrange},
      {UnitTestStatus.Success, Color.DarkGreen},
      {UnitTestStatus.Failed, Color.Red},
      {UnitTestStatus.Aborted, Color.Red}
    };

    /// <summary>
    /// Dark-theme counterpart with the same pairings, using lighter shades.
    /// </summary>
    private static readonly IReadOnlyDictionary<UnitTestStatus, Color> ourDarkStatusColorsDictionary = new Dictionary
      <UnitTestStatus, Color>
    {
      {UnitTestStatus.Inconclusive, Color.Orange},
      {UnitTestStatus.Ignored, Color.Orange},
      {UnitTestStatus.Success, Color.LightGreen},
      {UnitTestStatus.Failed, Color.FromArgb(227, 21, 0)},
      {UnitTestStatus.Aborted, Color.FromArgb(227, 21, 0)}
    };

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // The binding must supply exactly two values, status first and theme flag second; any other
      // count yields null instead of a brush.
      if (values.Length != 2) return null;

      // These casts throw if the two values are not a status and a bool.
      var status = (UnitTestStatus) values[0];
      var isDarkTheme = (bool) values[1];
      // Any status absent from the chosen table is drawn in gray.
      var color = isDarkTheme
        ? ourDarkStatusColorsDictionary.GetValueSafe(status, Color.Gray)
        : ourLightStatusColorsDictionary.GetValueSafe(status, Color.Gray);

      return new Media.SolidColorBrush(color.ToAvalonColor());
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
