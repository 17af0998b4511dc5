/*
 * Builds the status text for a test from its status name and an optional message. For example,
 * Failed with "Timeout" gives "Failed: Timeout", and Success gives plain "Success" when the
 * message is null, empty or not a string.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using JetBrains.MelbeTra.UnitTestFramework;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Views.Converters
{
  public class UnitTestStatusToMessageConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // Exactly two values are expected, status then message; otherwise the result is null.
      if (values.Length != 2) return null;
      var status = (UnitTestStatus) values[0];
      var message = values[1] as string;
      var builder = new StringBuilder(status.ToString());
      if (!string.IsNullOrEmpty(message)) builder.AppendFormat(": {0}", message);
      return builder.ToString();
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
