using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media;
using zaldaNia.Canvas.Geometry;

namespace zaldaNia.Canvas.Drawing
{
  /// <summary>
  /// Reads a <see cref="GeometryPath"/> from the path markup of WPF (for instance
  /// <c>"M 0,0 L 10,0 L 10,10 Z"</c>), as XAML hands it in.
  /// </summary>
  public class GeometryPathConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string text = value as string;
      if (text == null)
      {
        return base.ConvertFrom(context, culture, value);
      }
      GeometryPath path = new GeometryPath();
      path.Append(PathGeometry.CreateFromGeometry(System.Windows.Media.Geometry.Parse(text)), new Matrix2D(), false);
      return path;
    }
  }
}
