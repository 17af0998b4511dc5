using System;
using zaldaNia.Geometry;

namespace zaldaNia.Internal
{
  /// <summary>
  /// Converter used in XAML serialization for converting resources of type <see cref="T:zaldaNia.Geometry.PointD"/> to
  /// its equivalent XAML representation.
  /// </summary>
  sealed class PointDValueSerializer : DoubleArrayValueSerializer<PointD>
  {
    protected override double[] GetValues(PointD point)
    {
      return new double[2]{ point.X, point.Y };
    }

    /// <summary>
    /// The literal "Origin" is accepted as well as the numeric form. Any other text goes to the
    /// base parser.
    /// </summary>
    internal override PointD ParseValue(string text, System.Globalization.CultureInfo culture, System.Windows.Markup.IValueSerializerContext context)
    {
      switch (text)
      {
        case "Origin":
          return PointD.Origin;
        default:
          return base.ParseValue(text, culture, context);
      }
    }

    /// <summary>
    /// Exactly two numbers, X then Y, are required; any other count throws.
    /// </summary>
    protected override PointD CreateValue(params double[] values)
    {
      if (values.Length != 2)
        throw new ArgumentException("Wrong number of tokens", "values");
      return new PointD(values[0], values[1]);
    }
  }
}
