using zaldaNia.Support.Annotations;

using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  ///   Describes how a location moves, either on its own or depending on a horizontal and a vertical anchor.
  /// </summary>
  public abstract class MoveAnchor
  {
    private PortMovementModes moveType;
    private readonly PointD originalLocation;
    private MoveAnchor horizontalAnchorInfo;
    private MoveAnchor verticalAnchorInfo;

    /// <summary>
    ///   Gets the current location.
    /// </summary>
    public abstract IPoint CurrentLocation { get; }

    /// <summary>
    ///   Initializes a new instance of the <see cref = "MoveAnchor" /> class.
    ///   Constructs an instance of this class that will store the movement constraints.
    /// </summary>
    /// <param name = "originalLocation">
    ///   The original location.
    /// </param>
    /// <param name = "moveType">
    ///   Type of the move.
    /// </param>
    protected MoveAnchor(PointD originalLocation, PortMovementModes moveType)
    {
      this.moveType = moveType;
      this.originalLocation = originalLocation;
    }

    /// <summary>
    ///   Gets or sets the move info that determines the horizontal movement behavior.
    /// </summary>
    /// <remarks>
    ///   The dependence <c>f</c> of this location from this anchor must be linear (<c>f(x) = ax + b</c>).
    /// </remarks>
    [CanBeNull]
    public MoveAnchor HorizontalAnchor
    {
      get { return horizontalAnchorInfo; }
      set { horizontalAnchorInfo = value; }
    }


    /// <summary>
    ///   Gets or sets the move info that determines the vertical movement behavior.
    /// </summary>
    /// <remarks>
    ///   The dependence <c>g</c> of this location from this anchor must be linear (<c>g(x) = ax + b</c>).
    /// </remarks>
    [CanBeNull]
    public MoveAnchor VerticalAnchor
    {
      get { return verticalAnchorInfo; }
      set { verticalAnchorInfo = value; }
    }


    /// <summary>
    ///   Gets the original location, i.e. the point at which the drag operation started.
    /// </summary>
    /// <value>
    ///   The original location.
    /// </value>
    public PointD OriginalLocation
    {
      get
      {
        return originalLocation;
      }
    }

    /// <summary>
    ///   Gets or sets the move type.
    /// </summary>
    /// <value>
    ///   The type of the move.
    /// </value>
    /// <remarks>
    ///   For each direction that has an anchor, the anchor's move type is used instead of this value.
    /// </remarks>
    public PortMovementModes MoveType
    {
      get
      {
        // Only the X bits of the horizontal anchor and the Y bits of the vertical anchor are
        // taken, so each anchor can drive just its own direction; the bits of this instance's own
        // mode fill in any direction that has no anchor.
        PortMovementModes hType = (HorizontalAnchor != null)
                                ? (HorizontalAnchor.MoveType & PortMovementModes.MovementX)
                                : (moveType & PortMovementModes.MovementX);
        PortMovementModes vType = (VerticalAnchor != null)
                                ? (VerticalAnchor.MoveType & PortMovementModes.MovementY)
                                : (moveType & PortMovementModes.MovementY);
        return hType | vType;
      }
      set
      {
        moveType = value;
      }
    }

    /// <summary>
    ///   Determines whether the specified info and this instance are y-dependent.
    /// </summary>
    /// <param name="info">The other <see cref="MoveAnchor"/> instance.</param>
    /// <returns>
    /// <b>True</b> if the specified info and this instance are y-dependent; otherwise, <b>false</b>.
    /// </returns>
    public virtual bool IsVerticalMoveCompatible([NotNull] MoveAnchor info)
    {
      // Compatibility means that for every drag offset both locations end up with the same y
      // coordinate or the same y offset. An anchor chain is followed until one side is the other
      // or until neither side has an anchor left.
      if (VerticalAnchor != null)
      {
        if (info == VerticalAnchor)
          return true;
        return VerticalAnchor.IsVerticalMoveCompatible(info);
      }
      // This mirrors the case above so that the check gives the same answer whichever of the two
      // instances it is called on.
      if (info.VerticalAnchor != null)
      {
        if (info.VerticalAnchor == this)
          return true;
        return info.VerticalAnchor.IsVerticalMoveCompatible(this);
      }
      // This instance's own field is used here because it has no vertical anchor, while the other
      // side's effective MoveType is used because its anchor may still apply.
      PortMovementModes t = moveType & PortMovementModes.MovementY;
      PortMovementModes t2 = info.MoveType & PortMovementModes.MovementY;
      // Two fixed locations never move apart, and two linear ones move by the same dy. Any other
      // mix of modes counts as incompatible.
      if (t == 0) return t2 == PortMovementModes.Fixed;
      if (t == PortMovementModes.LinearMoveY) return t2 == PortMovementModes.LinearMoveY;
      return false;
    }

    /// <summary>
    ///   Determines whether the specified info and this instance are x-dependent.
    /// </summary>
    /// <param name="info">The other <see cref="MoveAnchor"/> instance.</param>
    /// <returns>
    /// <b>True</b> if the specified info and this instance are x-dependent; otherwise, <b>false</b>.
    /// </returns>
    public virtual bool IsHorizontalMoveCompatible([NotNull] MoveAnchor info)
    {
      if (HorizontalAnchor != null)
      {
        if (info == HorizontalAnchor)
          return true;
        return HorizontalAnchor.IsHorizontalMoveCompatible(info);
      }
      if (info.HorizontalAnchor != null)
      {
        if (info.HorizontalAnchor == this)
          return true;
        return info.HorizontalAnchor.IsHorizontalMoveCompatible(this);
      }
      // This is the x counterpart of the vertical check, with the same rules about own and
      // effective mode.
      PortMovementModes t = moveType & PortMovementModes.MovementX;
      PortMovementModes t2 = info.MoveType & PortMovementModes.MovementX;
      if (t == 0) return t2 == PortMovementModes.Fixed;
      if (t == PortMovementModes.LinearMoveX) return t2 == PortMovementModes.LinearMoveX;
      return false;
    }

    /// <summary>
    ///   Gets a value indicating whether this instance can move vertically.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is vertically fixed; <c>false</c> otherwise.
    /// </value>
    public bool IsVerticallyFixed
    {
      get
      {
        return (MoveType & PortMovementModes.MovementY) == 0;
      }
    }

    /// <summary>
    ///   Gets a value indicating whether this instance can move horizontally.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is horizontally fixed; <c>false</c> otherwise.
    /// </value>
    public bool IsHorizontallyFixed
    {
      get
      {
        return (MoveType & PortMovementModes.MovementX) == 0;
      }
    }

    /// <summary>
    /// Calculates the location for the given offset <paramref name="p"/>.
    /// </summary>
    internal PointD ComputeLocation(PointD p)
    {
      return new PointD(ComputeHorizontalLocation(p.X), ComputeVerticalLocation(p.Y));
    }

    /// <summary>
    ///   Calculates the x coordinate for a certain offset.
    /// </summary>
    /// <returns>The x coordinate.</returns>
    /// <param name='dx'>
    ///   the x offset of the total location.
    /// </param>
    public double ComputeHorizontalLocation(double dx)
    {
      // The anchor computes the coordinate from its own original location, so this instance
      // follows the anchor's x and ignores its own originalLocation.X. For example, with an anchor
      // at x 10 moving linearly and dx 5, this returns 15 wherever this location started.
      if (HorizontalAnchor != null)
      {
        // A cycle of anchors never ends this recursion and overflows the stack, so anchor chains
        // must not loop.
        return HorizontalAnchor.ComputeHorizontalLocation(dx);
      }

      // This test only checks whether any LinearMoveX bit is set, while the compatibility checks
      // need the X bits to equal LinearMoveX exactly.
      if ((moveType & PortMovementModes.LinearMoveX) != 0)
      {
        // The coordinate moves by the full offset with factor 1. From x 40 with dx -3 the result
        // is 37.
        return originalLocation.X + dx;
      }
      // return the old value
      return originalLocation.X;
    }

    /// <summary>
    ///   Calculates the y coordinate for a certain offset.
    /// </summary>
    /// <returns>The y coordinate.</returns>
    /// <param name='dy'>
    ///   the y offset of the total location.
    /// </param>
    public double ComputeVerticalLocation(double dy)
    {
      if (VerticalAnchor != null)
      {
        return VerticalAnchor.ComputeVerticalLocation(dy);
      }

      // This works like the horizontal case: any LinearMoveY bit moves the location by dy, and
      // otherwise y stays at its original value.
      if ((moveType & PortMovementModes.LinearMoveY) != 0)
      {
        return originalLocation.Y + dy;
      }
      return originalLocation.Y;
    }
  }
}
