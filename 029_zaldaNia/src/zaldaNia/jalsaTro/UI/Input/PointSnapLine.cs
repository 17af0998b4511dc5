using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using IPoint = zaldaNia.Canvas.Geometry.IPoint;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// A special snap line type for snapping to a point.
  /// </summary>
  public class PointSnapLine : SnapLine
  {
    /// <summary>
    /// Unlike a plain snap line, this one is tied to a single point, which is kept as given.
    /// </summary>
    private readonly zaldaNia.Canvas.Geometry.IPoint point;

    /// <summary>
    /// Initializes a new instance of the <see cref="PointSnapLine"/> class.
    /// </summary>
    /// <param name="point">The point that encodes the position of this snap shape type.</param>
    /// <param name="orientation">The orientation of this snap shape.</param>
    /// <param name="snapType">The type.</param>
    /// <param name="resourceKey">The resource key.</param>
    /// <param name="coordinates">The coordinates.</param>
    /// <param name="tag">The tag.</param>
    /// <param name="weight">The snap weight.</param>
    public PointSnapLine([NotNull]IPoint point, Orientation2 orientation, Alignment snapType, [NotNull]ResourceKey resourceKey,
                     PointD coordinates, [CanBeNull]object tag, double weight) :
      base(orientation, snapType, resourceKey, coordinates, tag, weight)
    {
      // The point is stored as passed; the coordinates and the from/to range go to the base class
      // separately.
      this.point = point;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PointSnapLine"/> class.
    /// </summary>
    /// <param name="point">The point that encodes the position of this snap shape type.</param>
    /// <param name="orientation">The orientation of this snap shape.</param>
    /// <param name="snapType">The type.</param>
    /// <param name="resourceKey">The resource key.</param>
    /// <param name="coordinates">The coordinates.</param>
    /// <param name="from">from.</param>
    /// <param name="to">to.</param>
    /// <param name="tag">The tag.</param>
    /// <param name="weight">The snap weight.</param>
    public PointSnapLine([NotNull]IPoint point, Orientation2 orientation, Alignment snapType, [NotNull]ResourceKey resourceKey,
                     PointD coordinates, double from, double to, [CanBeNull]object tag, double weight)
      : base(orientation, snapType, resourceKey, coordinates, from, to, tag, weight)
    {
      this.point = point;
    }

    /// <summary>
    /// Gets the point encoding the position of this snap shape type.
    /// </summary>
    [NotNull]
    public IPoint Point
    {
      get { return point; }
    }
  }
}
