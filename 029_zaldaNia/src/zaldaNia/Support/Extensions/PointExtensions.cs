using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
namespace zaldaNia.Support.Extensions
{
  /// <summary>
  /// Extension methods for points.
  /// </summary>
  public static class PointExtensions
  {
    /// <summary>
    /// Converts the supplied <see cref="IPoint"/> to its <see cref="PointD"/> representation.
    /// </summary>
    public static PointD ToPointD(this IPoint point)
    {
      return new PointD(point.X, point.Y);
    }

    /// <summary>
    /// Converts the supplied <see cref="IPoint"/> to a WPF point.
    /// </summary>
    public static System.Windows.Point ToWindowsPoint(this IPoint point)
    {
      return new System.Windows.Point(point.X, point.Y);
    }

    /// <summary>
    /// The euclidean distance between the supplied point and the other one.
    /// </summary>
    public static double DistanceTo(this IPoint point, PointD other)
    {
      return ToPointD(point).DistanceTo(other);
    }

    /// <summary>
    /// Moves the supplied point to the given location.
    /// </summary>
    public static void Set(this IMutablePoint point, PointD location)
    {
      point.X = location.X;
      point.Y = location.Y;
    }
  }
}
