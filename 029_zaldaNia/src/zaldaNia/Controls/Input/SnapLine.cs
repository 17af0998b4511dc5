#pragma warning disable
using System.Reflection;
using System.Windows;
using zaldaNia.Annotations;
using zaldaNia.Geometry;



namespace zaldaNia.Controls.Input
{
	/// <summary>
	/// Represents a snap line to which nodes, edges etc. may be snapped to.
	/// </summary>
	[Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
	public class SnapLine
	{
		/// <summary>
		/// The <see cref="SnapLineType"/> of this snap line.
		/// </summary>
		private readonly SnapLineType snapLineType;
		/// <summary>
		/// This snap line's orientation.
		/// </summary>
		private readonly PointD orientation;
		/// <summary>
		/// Arbitrary tag.
		/// </summary>
		private readonly object tag;
		/// <summary>
		/// This snap line's <see cref="System.Windows.ResourceKey"/>.
		/// </summary>
		private readonly ResourceKey resourceKey;
		/// <summary>
		/// This snap line's <see cref="From"/> point.
		/// </summary>
		private PointD from;
		/// <summary>
		/// This snap line's <see cref="To"/> point.
		/// </summary>
		private PointD to;
		/// <summary>
		/// The width of this snap line.
		/// </summary>
		private readonly double width = 1.0;

		/// <summary>
		/// Initializes a new instance of the <see cref="SnapLine"/> class.
		/// </summary>
		/// <param name="lineType">The <see cref="SnapLineType"/> for this snap line.</param>
		/// <param name="resourceKey">The resource key to use for styling</param>
		/// <param name="orientation">The orientation.</param>
		/// <param name="from">From point.</param>
		/// <param name="to">To point.</param>
		/// <param name="tag">The tag.</param>
		/// <param name="width">The width of this line.</param>
		public SnapLine(SnapLineType lineType, [NotNull] ResourceKey resourceKey, PointD orientation, PointD from, PointD to, [CanBeNull] object tag, double width)
		{
			// The type, resource key, orientation, tag and width are fixed once the line is
			// constructed. Only From and To can change afterwards.
			snapLineType = lineType;
			this.resourceKey = resourceKey;
			this.orientation = orientation;
			this.tag = tag;
			To = to;
			From = from;
			// This constructor always assigns the width, so the 1.0 initializer never survives
			// construction.
			this.width = width;
		}

		/// <summary>
		/// Gets the type of this snap line.
		/// </summary>
		public SnapLineType SnapLineType
		{
			get { return snapLineType; }
		}

		/// <summary>
		/// Gets this snap line's orientation.
		/// </summary>
		public PointD Orientation
		{
			get { return orientation; }
		}

		/// <summary>
		/// Gets a custom tag associated with this snap line.
		/// </summary>
		[CanBeNull]
		public object Tag
		{
			get { return tag; }
		}

		/// <summary>
		/// The width of this snap line.
		/// </summary>
		public double Width
		{
			get { return width; }
		}

		/// <summary>
		/// Gets or sets the start point of this snap line.
		/// </summary>
		public PointD From
		{
			// The end points are mutable, so an existing line can be moved without recreating it.
			get { return from; }
			set { from = value; }
		}

		/// <summary>
		/// Gets or sets the end point of this snap line.
		/// </summary>
		public PointD To
		{
			get { return to; }
			set { to = value; }
		}

		/// <summary>
		/// Gets this snap line's resource key.
		/// </summary>
		[NotNull]
		public ResourceKey ResourceKey
		{
			// This key selects the style used to draw the line.
			get { return resourceKey; }
		}

		/// <summary>
		/// Predefined snap line type that depicts a fixed line.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ResourceKey SnapLineFixedLineKey = new ComponentResourceKey(typeof(SnapLine), SnapLineVisualizationType.FixedLine);

		/// <summary>
		/// Predefined snap line type that depicts the line between a node and its predecessors or successors.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ResourceKey SnapLineEdgeSegmentKey = new ComponentResourceKey(typeof(SnapLine), SnapLineVisualizationType.EdgeSegment);

		/// <summary>
		/// Predefined snap line type that depicts a fixed grid line.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ResourceKey GridLineFixedLineKey = new ComponentResourceKey(typeof(SnapLine), SnapLineVisualizationType.FixedLine);

		/// <summary>
		/// Predefined snap line type that depicts a dynamic line or line segment, that depends on a dynamic location.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ResourceKey SnapLineVariableLineKey = new ComponentResourceKey(typeof(SnapLine), SnapLineVisualizationType.VariableLine);

		/// <summary>
		/// Predefined snap line type that depicts a variable line or line segment without a blank value, that depends on a dynamic location.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ResourceKey SnapLineBlankVariableLineKey = new ComponentResourceKey(typeof(SnapLine), SnapLineVisualizationType.VariableBlank);

		/// <summary>
		/// Predefined snap line type that depicts a variable line or line segment with an extended value, that depends on a dynamic location.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ResourceKey SnapLineExtendedVariableLineKey = new ComponentResourceKey(typeof(SnapLine), SnapLineVisualizationType.VariableExtended);

		/// <summary>
		/// Predefined snap line type that depicts the line or line segment with fixed distance to a specific location.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ResourceKey SnapLineFixedDistanceKey = new ComponentResourceKey(typeof(SnapLine), SnapLineVisualizationType.FixedDistance);

		/// <summary>
		/// Predefined snap line type that depicts a line or line segment that represents a location that is distant from a source location and target location by the same distance.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ResourceKey SnapLineCenterBetweenBoundsKey = new ComponentResourceKey(typeof(SnapLine), SnapLineVisualizationType.CenterBetweenBounds);

		/// <summary>
		/// Predefined snap line type that depicts a line or line segment that represents to a location with the same distance to a specific location.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ResourceKey SnapLineCenterBetweenCentersKey = new ComponentResourceKey(typeof(SnapLine), SnapLineVisualizationType.CenterBetweenCenters);

		/// <summary>
		/// Predefined snap line type that depicts a variable line or line segment that denotes equal distances between bounds, that depends on a dynamic location.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ResourceKey SnapLineEqualDistanceBetweenBoundsKey = new ComponentResourceKey(typeof(SnapLine), SnapLineVisualizationType.DynamicEqualDistance);

		/// <summary>
		/// Predefined snap line type that depicts a variable line or line segment that denotes equal distances between centers, that depends on a dynamic location.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ResourceKey SnapLineEqualDistanceBetweenCentersKey = new ComponentResourceKey(typeof(SnapLine), SnapLineVisualizationType.DynamicEqualCenterDistance);

		/// <summary>
		/// Predefined snap line type that depicts a line segment or line that denotes equal widths of nodes.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ResourceKey SnapLineEqualWidthKey = new ComponentResourceKey(typeof(SnapLine), SnapLineVisualizationType.EqualWidth);

		/// <summary>
		/// Predefined snap line type that depicts a line segment or line that denotes equal heights of nodes.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ResourceKey SnapLineEqualHeightKey = new ComponentResourceKey(typeof(SnapLine), SnapLineVisualizationType.EqualHeight);

		/// <summary>
		/// Predefined snap line type used if the snap line is the result of snapping to the grid.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ResourceKey SnapToGridKey = new ComponentResourceKey(typeof(SnapLine), "SnapToGrid");

		/// <summary>
		/// The style resource key for snap line stander pen.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ResourceKey SnapLinePenKey = new ComponentResourceKey(typeof(SnapLine), "SnapLinePen");
	}
}
