namespace JetBrains.dotCover.StandaloneRunner.History.Misc
{
  using System;
  using System.Globalization;
  using System.Windows.Data;
  using JetBrains.Util.Logging;

  /// <summary>
  ///   Converts byte numbers to their <see cref="string"/> representation.
  /// </summary>
  public class FileSizeFormatter : IValueConverter
  {
    /// <summary>
    ///   Converts bytes number to its <see cref="string"/> representation.
    /// </summary>
    /// <param name="value">A byte number.</param>
    /// <param name="targetType">Not used.</param>
    /// <param name="parameter">Not used.</param>
    /// <param name="culture">Not used.</param>
    /// <returns>
    ///   A <see cref="string"/> that represents <paramref name="value"/> converted to <see cref="long"/>,
    ///   or <c>null</c> if <paramref name="value"/> is <c>null</c> or cannot be cast.
    /// </returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null)
        return null;

      long size;
      try
      {
        // Strings and other IConvertible values are converted too; only InvalidCastException is
        // caught, so a non-numeric string or an out-of-range value throws instead of returning
        // null.
        size = System.Convert.ToInt64(value);
      }
      catch (InvalidCastException exc)
      {
        Logger.LogException(exc);
        return null;
      }

      // Thresholds are decimal (1000) but divisors binary (1024), so 1000000 bytes shows as "976.6
      // Kb" rather than "1.0 Mb", and 999 bytes stays "999 b".
      if (size < 1000)
        return size + " b";
      if (size < 1000000)
        return (size/1024.0).ToString("0.0") + " Kb";
      if (size < 1000000000)
        return (size/1048576.0).ToString("0.0") + " Mb";
      if (size < 1000000000000)
        return (size/1073741824.0).ToString("0.0") + " Gb";
      else
        return (size/1099511627776.0).ToString("0.0") + " Tb";
    }

    /// <summary>
    ///   Not used.
    /// </summary>
    /// <exception cref="NotSupportedException">Always.</exception>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
