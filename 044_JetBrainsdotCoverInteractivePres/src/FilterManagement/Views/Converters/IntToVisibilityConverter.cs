/*
 * Maps a value that converts to an integer onto WPF Visibility: zero collapses and any other
 * number shows, and setting Inverted swaps the two results. ConvertBack is not supported.
 */
namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Views.Converters
{
  using System;
  using System.Globalization;
  using System.Windows;
  using System.Windows.Data;

  using JetBrains.Annotations;

  public class IntToVisibilityConverter : IValueConverter
  {
    private bool myInverted;

    public bool Inverted
    {
      [UsedImplicitly]
      get
      {
        return myInverted;
      }
      set
      {
        myInverted = value;
      }
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Conversion uses the invariant culture. A null value becomes 0, so it collapses unless
      // Inverted is set, and a non-numeric string throws FormatException.
      var intValue = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
      if (!Inverted)
        return intValue == 0 ? Visibility.Collapsed : Visibility.Visible;

      return intValue == 0 ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
