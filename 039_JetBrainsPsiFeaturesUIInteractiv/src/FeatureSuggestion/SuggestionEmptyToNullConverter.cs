/*
 * Maps strings that are empty or only whitespace to null and passes all other values through;
 * converting back is not supported.
 */
using System;
using System.Globalization;
using JetBrains.UI.Wpf.Converters;

namespace JetBrains.PsiFeatures.UIInteractive.Core.FeatureSuggestion
{
  class SuggestionEmptyToNullConverter : MarkupConverterBase
  {
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var stringValue = value as string;
      // For example, "  " yields null, while " a ", null and non-string values are returned as
      // given.
      if (stringValue != null && string.IsNullOrWhiteSpace(stringValue))
      {
        return null;
      }

      return value;
    }

    public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
