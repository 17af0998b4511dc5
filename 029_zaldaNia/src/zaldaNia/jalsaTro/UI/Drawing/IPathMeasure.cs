using System.Reflection;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Describes the geometry of a path.
  /// </summary>
  public interface IPathMeasure
  {
    /// <summary>
    /// Gets the point and tangent at the given ratio of the whole path.
    /// </summary>
    bool GetTangent(double ratio, out PointD p, out PointD tangent);

    /// <summary>
    /// Gets the point and tangent at the given ratio of the given segment.
    /// </summary>
    bool GetTangent(int segmentIndex, double ratio, out PointD p, out PointD tangent);

    /// <summary>
    /// Gets the number of segments.
    /// </summary>
    int GetSegmentCount();

    /// <summary>
    /// Gets the path.
    /// </summary>
    [CanBeNull]
    GeometryPath GetPath();
  }
}
