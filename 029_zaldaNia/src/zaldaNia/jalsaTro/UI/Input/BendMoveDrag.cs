using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using IPoint = zaldaNia.Canvas.Geometry.IPoint;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Drag anchor for a bend. The start location is fixed at construction, but the current location
  /// always reads the bend's live position, so it follows whatever the bend is moved to.
  /// </summary>
  public class BendMoveDrag : MoveAnchor
  {
    private readonly IBend _bend;

    public BendMoveDrag(
      [NotNull] IBend bend, 
      PointD originalLocation, 
      PortMovementModes moveType)
      : base(originalLocation, moveType)
    {
      _bend = bend;
    }

    /// <summary>
    /// Takes the bend's location at the time of the call as the start point. Create the drag before
    /// the bend is moved, or the start point will already be shifted.
    /// </summary>
    public BendMoveDrag(
      [NotNull] IBend bend, 
      PortMovementModes moveType)
      : this(bend, bend.Location.ToPointD(), moveType)
    {
    }

    public IBend Bend
    {
      get { return _bend; }
    }

    ///<summary>
    /// The <see cref="zaldaNia.Canvas.Geometry.IPoint.X"/> and <see cref="zaldaNia.Canvas.Geometry.IPoint.Y"/> 
    /// coordinates of the currently dragged point in world coordinates.
    ///</summary>
    ///<value>The current location of the dragged point.</value>
    public override IPoint CurrentLocation
    {
      get
      {
        // Returns the bend's own point rather than a snapshot, so later reads see later moves.
        return _bend.Location;
      }
    }
  }
}
