// Stand-in for WPF's converter of font styles (PresentationCore; test-only WPF under Mono): a style's name (Normal,
// Oblique, Italic) as the style.
using System.ComponentModel;
using System.Globalization;

namespace System.Windows
{
  public sealed class FontStyleConverter : TypeConverter
  {
    internal static readonly string[] Names = { "Normal", "Oblique", "Italic" };

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
      sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (!(value is string text))
        return base.ConvertFrom(context, culture, value);
      int style = Array.FindIndex(Names, name => string.Equals(name, text.Trim(), StringComparison.OrdinalIgnoreCase));
      return style >= 0 ? new FontStyle(style) : throw new FormatException("No font style: " + text);
    }
  }
}
