// Stand-in for WPF's converter of font weights (PresentationCore; test-only WPF under Mono): a weight's name (Thin …
// Normal … Black) or OpenType number as the weight.
using System.ComponentModel;
using System.Globalization;

namespace System.Windows
{
  public sealed class FontWeightConverter : TypeConverter
  {
    private static readonly string[] ourNames =
      { "Thin", "ExtraLight", "Light", "Normal", "Medium", "SemiBold", "Bold", "ExtraBold", "Black" };

    internal static string NameOf(int weight) =>
      weight % 100 == 0 && weight >= 100 && weight <= 900 ? ourNames[weight / 100 - 1] : weight.ToString(CultureInfo.InvariantCulture);

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
      sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (!(value is string text))
        return base.ConvertFrom(context, culture, value);
      int index = Array.FindIndex(ourNames, name => string.Equals(name, text.Trim(), StringComparison.OrdinalIgnoreCase));
      if (index >= 0)
        return new FontWeight((index + 1) * 100);
      return int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int weight) && weight >= 1 && weight <= 999
        ? new FontWeight(weight)
        : throw new FormatException("No font weight: " + text);
    }
  }
}
