/*
 * Maps an error message to a border brush for WPF bindings: red for a non-empty string, and the
 * system active-border brush otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using JetBrains.UI.Wpf.Converters;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options.Dialog
{
  internal class ErrorMessageToBorderBrushConverter : MarkupConverterBase
  {
    public override object Convert(object value, Type targetType, object parameter,
        CultureInfo culture) =>
        !string.IsNullOrEmpty(value as string)
        ? Brushes.Red : SystemColors.ActiveBorderBrush;

    /// <summary>
    /// One-way converter; ConvertBack returns null.
    /// </summary>
    public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => null;
  }
}
