using System;
using System.Globalization;

namespace zaldaNia.Canvas.Geometry.Structs
{
  /// <summary>
  /// Reads and writes a size as text for its converter: the width and height, in this order, separated like the
  /// rectangle converter separates its numbers.
  /// </summary>
  internal static class SizeDTextHelper
  {
    internal static SizeD Parse(string text, CultureInfo culture)
    {
      double[] values = CoordinateText.Parse(text, culture, 2);
      return new SizeD(values[0], values[1]);
    }

    internal static string Format(object value, CultureInfo culture)
    {
      var size = (SizeD)value;
      return CoordinateText.Format(culture, size.Width, size.Height);
    }
  }

  /// <summary>
  /// Reads and writes a point as text for its converter: the x and y coordinates, in this order, separated like the
  /// rectangle converter separates its numbers.
  /// </summary>
  internal static class PointDTextHelper
  {
    internal static PointD Parse(string text, CultureInfo culture)
    {
      double[] values = CoordinateText.Parse(text, culture, 2);
      return new PointD(values[0], values[1]);
    }

    internal static string Format(PointD point, CultureInfo culture)
    {
      return CoordinateText.Format(culture, point.X, point.Y);
    }
  }

  internal static class CoordinateText
  {
    internal static double[] Parse(string text, CultureInfo culture, int count)
    {
      string[] tokens = text.Split(RectDConverter.GetListSeparator(culture));
      if (tokens.Length != count)
      {
        throw new ArgumentException("Wrong number of tokens", "text");
      }
      var values = new double[count];
      for (int i = 0; i < count; i++)
      {
        values[i] = Convert.ToDouble(tokens[i].Trim(), culture);
      }
      return values;
    }

    internal static string Format(CultureInfo culture, params double[] values)
    {
      string separator = RectDConverter.GetListSeparator(culture).ToString();
      return string.Join(separator, Array.ConvertAll(values, v => v.ToString(culture)));
    }
  }
}
