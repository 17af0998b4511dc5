// Stand-in for WPF's converter of colours (PresentationCore; test-only WPF under Mono): a colour's text (#AARRGGBB or
// #RRGGBB) or name (one of the named brushes' colours) as the colour, and a colour as its text.
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace System.Windows.Media
{
  public class ColorConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
      sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
      value is string text ? ConvertFromString(text) : base.ConvertFrom(context, culture, value);

    public static object ConvertFromString(string value)
    {
      string text = value.Trim();
      if (text.StartsWith("#"))
      {
        uint argb = uint.Parse(text.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        if (text.Length == 7)
          argb |= 0xFF000000;
        else if (text.Length != 9)
          throw new FormatException("No colour: " + value);
        return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
      }
      PropertyInfo named = typeof(Brushes).GetProperty(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
      if (named == null)
        throw new FormatException("No colour: " + value);
      return ((SolidColorBrush)named.GetValue(null, null)).Color;
    }
  }
}
