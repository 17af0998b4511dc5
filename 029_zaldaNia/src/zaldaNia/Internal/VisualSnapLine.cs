/*
 * A snap line fixed at one stored location that ignores the pointer position. Its snap type
 * decides what it pins: the Y coordinate for HORIZONTAL, the X coordinate for VERTICAL, or the
 * whole point for POINT_2D. Drawing is left to the visual creator passed to the constructor.
 */
using zaldaNia.Geometry;

namespace zaldaNia.Internal
{
  /**
* A fixed snap line with a visual representation.
* 
* It snaps to its fixed location while ignoring the current mouse position.
*/
  internal sealed class VisualSnapLine : AbstractSnapLine
  {
    private readonly PointD snapLocation;
    private readonly IVisualCreator visualCreator;
    private readonly SnapType snapType;

    public VisualSnapLine(PointD location, double priority,
        [CanBeNull] object data, [NotNull] IVisualCreator visualCreator, SnapType snapType)
    {
      snapLocation = location;
      Priority = priority;
      Tag = data;
      this.visualCreator = visualCreator;
      this.snapType = snapType;
    }

    /// <summary>
    /// The location argument is not used; only the context is changed. Any other snap type leaves
    /// the context untouched.
    /// </summary>
    public override void Snap(PointD location, ISnapLineContext context)
    {
      switch(snapType) {
        case SnapType.HORIZONTAL:
          context.SetSnapY(snapLocation.Y);
          break;
        case SnapType.VERTICAL:
          context.SetSnapX(snapLocation.X);
          break;
        case SnapType.POINT_2D:
          context.SetSnapLocation(snapLocation);
          break;
      }
    }

    /// <summary>
    /// Compares the context's current location, not the argument, by exact equality with no
    /// tolerance, so a value that differs by any rounding error counts as not snapped. Snap types
    /// other than these three report false.
    /// </summary>
    public override bool IsSnapped(PointD location, ISnapLineContext context)
    {
      switch(snapType) {
        case SnapType.HORIZONTAL:
          return context.Location.Y == snapLocation.Y;
        case SnapType.VERTICAL:
          return context.Location.X == snapLocation.X;
        case SnapType.POINT_2D:
          return context.Location == snapLocation;
      }

      return false;
    }

    public override IVisualCreator GetVisualCreator()
    {
      return visualCreator;
    }
  }
}
