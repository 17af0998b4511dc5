// Stand-in for WPF's value serializer of brushes (PresentationCore; test-only WPF under Mono): a brush of one colour as
// its colour's text (#AARRGGBB), and such a text or a colour's name as a brush of that colour.
using System.Windows.Markup;

namespace System.Windows.Media.Converters
{
  public class BrushValueSerializer : ValueSerializer
  {
    public override bool CanConvertToString(object value, IValueSerializerContext context) => value is SolidColorBrush;

    public override string ConvertToString(object value, IValueSerializerContext context) => ((SolidColorBrush)value).Color.ToString();

    public override bool CanConvertFromString(string value, IValueSerializerContext context) => true;

    public override object ConvertFromString(string value, IValueSerializerContext context) =>
      new SolidColorBrush((Color)ColorConverter.ConvertFromString(value));
  }
}
