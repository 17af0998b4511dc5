using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Describes the geometry of a shape.
  /// </summary>
  public interface IShapeGeometry
  {
    /// <summary>
    /// Gets the intersection of the line between the two points with the outline.
    /// </summary>
    PointD? GetIntersection(PointD inner, PointD outer);

    /// <summary>
    /// Determines whether the given point lies inside the shape.
    /// </summary>
    bool IsInside(PointD point);

    /// <summary>
    /// Gets the outline of the shape.
    /// </summary>
    [CanBeNull]
    GeometryPath GetOutline();
  }
}
