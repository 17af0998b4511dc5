using System.Reflection;
using System.Windows;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Input {
  /// <summary>
  /// A snap line that can be used to restrict a mouse operation perpendicullarly to this snap line.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  public class SnapLine {

    /// <summary>
    /// The resource key for the <see cref="SnapLine"/> of type FixedLine.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey SnapLineFixedLineKey = new ComponentResourceKey(typeof(SnapLine), SnapLineResourceKeys.FixedLine);

    /// <summary>
    /// The resource key for the <see cref="SnapLine"/> of type GridLine.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey GridLineFixedLineKey = new ComponentResourceKey(typeof(SnapLine), SnapLineResourceKeys.FixedLine);

    /// <summary>
    /// The resource key for the <see cref="SnapLine"/> of type Line.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey SnapLineVariableLineKey = new ComponentResourceKey(typeof(SnapLine), SnapLineResourceKeys.Line);

    /// <summary>
    /// The resource key for the <see cref="SnapLine"/> of type BlankLine.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey SnapLineBlankVariableLineKey = new ComponentResourceKey(typeof(SnapLine), SnapLineResourceKeys.BlankLine);

    /// <summary>
    /// The resource key for the <see cref="SnapLine"/> of type ExtendedLine.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey SnapLineExtendedVariableLineKey = new ComponentResourceKey(typeof(SnapLine), SnapLineResourceKeys.ExtendedLine);

    /// <summary>
    /// The resource key for the <see cref="SnapLine"/> of type EqualDistance.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey SnapLineFixedDistanceKey = new ComponentResourceKey(typeof(SnapLine), SnapLineResourceKeys.EqualDistance);

    /// <summary>
    /// The resource key for the <see cref="SnapLine"/> of type CenterBetweenBounds.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey SnapLineCenterBetweenBoundsKey = new ComponentResourceKey(typeof(SnapLine), SnapLineResourceKeys.CenterBetweenBounds);

    /// <summary>
    /// The resource key for the <see cref="SnapLine"/> of type CenterBetweenCenters.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey SnapLineCenterBetweenCentersKey = new ComponentResourceKey(typeof(SnapLine), SnapLineResourceKeys.CenterBetweenCenters);

    /// <summary>
    /// The resource key for the <see cref="SnapLine"/> of type EqualDistanceBetweenBounds.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey SnapLineEqualDistanceBetweenBoundsKey = new ComponentResourceKey(typeof(SnapLine), SnapLineResourceKeys.EqualDistanceBetweenBounds);

    /// <summary>
    /// The resource key for the <see cref="SnapLine"/> of type EqualDistanceBetweenCenters.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey SnapLineEqualDistanceBetweenCentersKey = new ComponentResourceKey(typeof(SnapLine), SnapLineResourceKeys.EqualDistanceBetweenCenters);

    /// <summary>
    /// The resource key for the <see cref="SnapLine"/> of type EqualWidth.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey SnapLineEqualWidthKey = new ComponentResourceKey(typeof(SnapLine), SnapLineResourceKeys.EqualWidth);

    /// <summary>
    /// The resource key for the <see cref="SnapLine"/> of type EqualHeight.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey SnapLineEqualHeightKey = new ComponentResourceKey(typeof(SnapLine), SnapLineResourceKeys.EqualHeight);

    /// <summary>
    /// The resource key for the <see cref="SnapLine"/> of type SnapToGrid.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey SnapToGridKey = new ComponentResourceKey(typeof(SnapLine), "SnapToGrid");

    /// <summary>
    /// The resource key for a pen object that can be used to draw highlighted snap lines.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey SnapLinePenKey = new ComponentResourceKey(typeof(SnapLine), "SnapLinePen");

    /// <summary>
    /// The resource key for a color that can be used to draw highlighted snap lines.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey SnapLineColorKey = new ComponentResourceKey(typeof(SnapLine), "SnapLineColor");

    /// <summary>
    /// A snap line is fixed by its orientation, type, anchor point, tag, style key and weight. Only
    /// its extent from..to can be changed after construction.
    /// </summary>
    private readonly Orientation2 orientation;
    private readonly Alignment type;
    private readonly PointD coordinates;
    private readonly object tag;
    private readonly ResourceKey resourceKey;
    private double from;
    private double to;
    /// <summary>
    /// Weight defaults to 1.0, but both constructors overwrite it.
    /// </summary>
    private readonly double weight = 1.0;

    /// <summary>
    /// Initializes a new instance of the <see cref="SnapLine"/> class.
    /// </summary>
    /// <param name="orientation">The line orientation.</param>
    /// <param name="snapType">The snap type.</param>
    /// <param name="resourceKey">The resource key.</param>
    /// <param name="coordinates">The coordinates.</param> 
    /// <param name="tag">The tag.</param> 
    /// <param name="weight">The weight.</param> 
    public SnapLine(Orientation2 orientation, Alignment snapType, [NotNull] ResourceKey resourceKey, PointD coordinates, object tag, double weight) {
      this.orientation = orientation;
      type = snapType;
      this.resourceKey = resourceKey;
      this.coordinates = coordinates;
      this.tag = tag;
      this.weight = weight;
      // Without explicit bounds, the line reaches 1000 units each way from the anchor along its
      // own direction. For example, a vertical line at Y 200 spans 800..1200.
      if(orientation == Orientation2.Vertical) {
        from = coordinates.Y - 1000d;
        to = coordinates.Y + 1000d;
      }
      else {
        // A line that is not vertical spans along X instead.
        from = coordinates.X - 1000d;
        to = coordinates.X + 1000d;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SnapLine"/> class.
    /// </summary>
    /// <param name="orientation">The line orientation.</param>
    /// <param name="snapType">The snap type.</param>
    /// <param name="resourceKey">The resource key.</param>
    /// <param name="coordinates">The coordinates.</param> 
    /// <param name="from">The from.</param> 
    /// <param name="to">The to.</param> 
    /// <param name="tag">The tag.</param> 
    /// <param name="weight">The weight.</param> 
    public SnapLine(Orientation2 orientation, Alignment snapType, ResourceKey resourceKey, PointD coordinates, double from, double to, object tag, double weight) {
      this.orientation = orientation;
      type = snapType;
      this.resourceKey = resourceKey;
      this.coordinates = coordinates;
      this.tag = tag;
      // Here from and to are taken exactly as passed, with no ordering or range check.
      this.to = to;
      this.from = from;
      this.weight = weight;
    }

    /// <summary>
    /// Gets the orientation.
    /// </summary>
    public Orientation2 Orientation {
      get { return orientation; }
    }


    /// <summary>
    /// Gets the type of the snap line.
    /// </summary>
    public Alignment SnapType {
      get { return type; }
    }

    /// <summary>
    /// Gets the coordinates.
    /// </summary>
    public PointD Coordinates {
      get { return coordinates; }
    }

    /// <summary>
    /// Gets the tag.
    /// </summary>
    public object Tag {
      get { return tag; }
    }

    /// <summary>
    /// Gets the weight.
    /// </summary>
    /// <remarks>This value is used to calculate the shortest snap distance and shortest snap line between multiple snap lines.
    /// For example if a snap source has edges to it it would make sense to assign the edges to the source node with a high weight.</remarks>
    public double Weight {
      get { return weight; }
    }

    /// <summary>
    /// Gets or sets the from.
    /// </summary>
    /// <value>The from.</value>
    public double From {
      get { return from; }
      set { from = value; }
    }

    /// <summary>
    /// Gets or sets the to.
    /// </summary>
    /// <value>The to.</value>
    public double To {
      get { return to; }
      set { to = value; }
    }

    /// <summary>
    /// Gets the resource key.
    /// </summary>
    public ResourceKey ResourceKey {
      get { return resourceKey; }
    }
  }
}
