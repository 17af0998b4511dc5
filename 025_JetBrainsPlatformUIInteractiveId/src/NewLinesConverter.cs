/*
 * Shows text with each line feed replaced by a visible return-arrow glyph, and turns the glyphs
 * back into line feeds on the way back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  public class NewLinesConverter : IValueConverter
  {
    private static IValueConverter myInstance;

    /// <summary>
    /// Created on first access, then reused.
    /// </summary>
    public static IValueConverter Instance => myInstance ?? (myInstance = new NewLinesConverter());

    public object Convert(
        object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Non-string values give null; carriage returns stay, so "a\r\nb" becomes "a\r↵b".
        return (value as string)?.Replace('\n', '↵');
    }

    public object ConvertBack(
        object value, Type targetType, object parameter, CultureInfo culture)
    {
        return (value as string)?.Replace('↵', '\n');
    }
  }
}
