/*
 * Wraps a bound BeTextBox in a TranslateCompletionEditModel for WPF bindings. Any other value, and
 * every ConvertBack call, yields null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  public class FakeModelConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (!(value is BeTextBox editProperty))
        return null;
      
      return new TranslateCompletionEditModel(editProperty);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return null;
    }
  }
}
