/*
 * Converts a BeRichText into a margin string. It returns "1,0,3,0" when both icon and text have
 * values, "0" when either is missing, and null for values that are not BeRichText.
 */
using System;
using System.Windows.Data;
using JetBrains.DataFlow;
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.Platform.UIInteractive.Ide.Controls.Utils
{
  public class ContentMarginConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      var richText = value as BeRichText;
      if (richText == null)
        return null;

      // Both checks treat an unset value the same as null, so an icon without text still gets "0".
      if (richText.Icon.Maybe.ValueOrDefault != null)
      {
        if (richText.Text.Maybe.ValueOrDefault != null)
        {
          return "1,0,3,0";
        }
      }

      return "0";
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return null;
    }
  }
}
