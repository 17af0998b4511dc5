/*
 * Turns a colour model value into a WPF brush for one-way bindings. Any other input gives null,
 * and converting back always gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using JetBrains.Util.Media;

namespace JetBrains.Platform.UIInteractive.Ide.Controls.Utils.Converters
{
  /// <summary>A brush of the model's colour; none for anything else. One-way.</summary>
  public class AbstractColorConverter : IValueConverter
  {
    /// <summary>
    /// Shared instance; the converter holds no state, so one object can serve every binding.
    /// </summary>
    public static readonly AbstractColorConverter Instance = new AbstractColorConverter();

    /// <summary>
    /// FromArgb takes alpha first, so the model's A, R, G and B go in that order. Each call makes a
    /// new brush; for example, A=255, R=0, G=128, B=255 gives an opaque brush.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
      value is JetRgbaColor color ? new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B)) : null;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => null;
  }
}
