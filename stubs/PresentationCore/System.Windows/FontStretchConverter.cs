// Stand-in for WPF's converter of font stretches (PresentationCore; test-only WPF under Mono): a stretch's name
// (UltraCondensed … Normal … UltraExpanded) as the stretch.
using System.ComponentModel;
using System.Globalization;

namespace System.Windows
{
  public sealed class FontStretchConverter : TypeConverter
  {
    internal static readonly string[] Names =
      { "UltraCondensed", "ExtraCondensed", "Condensed", "SemiCondensed", "Normal", "SemiExpanded", "Expanded", "ExtraExpanded", "UltraExpanded" };

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
      sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (!(value is string text))
        return base.ConvertFrom(context, culture, value);
      int index = Array.FindIndex(Names, name => string.Equals(name, text.Trim(), StringComparison.OrdinalIgnoreCase));
      return index >= 0 ? new FontStretch(index + 1) : throw new FormatException("No font stretch: " + text);
    }
  }
}
