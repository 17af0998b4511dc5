// Stand-in for WPF's converter of a font family's name (PresentationCore; test-only WPF under Mono): a name gives the
// family of that name.
using System.ComponentModel;
using System.Globalization;

namespace System.Windows.Media
{
  public class FontFamilyConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
      sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
      value is string name ? new FontFamily(name) : base.ConvertFrom(context, culture, value);
  }
}
