using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// The orientation of the tree.
	/// </summary>
	public enum Orientation : sbyte
	{
		/// <summary>
		/// Layouts the tree horizontally.
		/// </summary>
		Horizontal = 0,
		/// <summary>
		/// Layouts the tree vertically.
		/// </summary>
		Vertical = 1
	}


	/// <summary>
	/// Defines how to lead edges into their target nodes.
	/// </summary>
	public enum PortStyle : int
	{
		/// <summary>
		/// Uses the centers of the nodes as the endpoints of all edges.
		/// </summary>
		NodeCenter = 0,
		/// <summary>
		/// Uses the centers of the borders of the nodes as the endpoints of all edges.
		/// </summary>
		BorderCenter = 1,
		/// <summary>
		/// Distributes the endpoints of the edges around the borders of the nodes.
		/// </summary>
		BorderDistributed = 2
	}


	/// <summary>
	/// Has the same names and values as EdgeStyle. Casting between the two keeps the meaning.
	/// </summary>
	public enum EdgeRouting : int
	{
		Orthogonal = 1,
		Plain = 0
	}

	public enum EdgeStyle : int
	{
		Orthogonal = 1,
		Plain = 0
	}

	/// <summary>
	/// North, East, South and West are 0 to 3 clockwise, the same as ConnectorSide, so a cast
	/// between them keeps the side.
	/// </summary>
	public enum CardinalDirection : int
	{
		South = 2,
		East = 1,
		North = 0,
		West = 3
	}

	/// <summary>
	/// Symmetric: subtrees are arranged symmetrically.
	/// Compact: tries to reduce the space required for the subtrees.
	/// </summary>
	public enum CompactionMode : sbyte
	{
		/// <summary>
		/// Compact is 0, so an unset field selects Compact, not Symmetric.
		/// </summary>
		Symmetric = 1,
		Compact = 0
	}

	// Determines the layouting style of the edges.
	public enum BusRoutingStyle : sbyte
	{
		/// <summary>
		/// No member is 0. default(BusRoutingStyle) is an unnamed value.
		/// </summary>
		Straight = 3,
		PolyLine = 4,
		Fork = 1,
		ForkAtRoot = 2
	}

	/// <summary>
	/// Determines where edges are attached to a bus.
	/// </summary>
	public enum BusAttachment : sbyte
	{
		/// <summary>
		/// The values run 0 to 7 with no gaps. The two OnBus members come after TrailingOffset
		/// rather than next to their counterparts.
		/// </summary>
		LeadingOffset = 0,
		Leading = 1,
		Center = 2,
		Median = 3,
		Trailing = 4,
		TrailingOffset = 5,
		TrailingOnBus = 6,
		LeadingOnBus = 7
	}

	/// <summary>
	/// Determines the placement of all leaf nodes in regards to their adjacent nodes.
	/// </summary>
	public enum LeafArrangement : sbyte
	{
		/// <summary>
		/// The leaves will be stacked on top of another directly adjacent to the parent.
		/// </summary>
		LeavesStacked = 0,
		/// <summary>
		/// The leaves will be stacked on top of another, extending to the left of the parent.
		/// </summary>
		LeavesStackedLeft = 1,
		/// <summary>
		/// The leaves will be stacked on top of another, extending to the right of the parent.
		/// </summary>
		LeavesStackedRight = 2,
		/// <summary>
		/// The leaves will be stacked on top of another, extending to the left and right of the parent.
		/// </summary>
		LeavesStackedLeftAndRight = 3,
		/// <summary>
		/// All leaves of the entire tree will be placed on the same layer.
		/// </summary>
		AllLeavesOnSameLayer = 4,
		/// <summary>
		/// Only leaves on the same depth will be placed on the same layer.
		/// </summary>
		SiblingsOnSameLayer = 5
	}

	/// <summary>
	/// Determines how edges are assigned to the ports of their nodes.
	/// </summary>
	public enum PortAssignmentMode : sbyte
	{
		/// <summary>
		/// No special port assignment is applied.
		/// </summary>
		None = 0,

		/// <summary>
		/// Edges will be assigned based on their <see cref="PortConstraint"/>.
		/// </summary>
		PortConstraint = 1,

		/// <summary>
		/// Edges at a node's north side will be evenly distributed.
		/// </summary>
		DistributedNorth = 2,
		
		/// <summary>
		/// Edges at a node's south side will be evenly distributed.
		/// </summary>
		DistributedSouth = 3,
		
		/// <summary>
		/// Edges at a node's east side will be evenly distributed.
		/// </summary>
		DistributedEast = 4,
		
		/// <summary>
		/// Edges at a node's west side will be evenly distributed.
		/// </summary>
		DistributedWest = 5
	}


	/// <summary>
	/// The values are powers of two and can be OR-ed, for example North | South = 5. Without
	/// [Flags], ToString prints combined values as numbers.
	/// </summary>
	public enum SideFlags : sbyte {
		North = 1,
		East = 2,
		South = 4,
		West = 8
	}

	/// <summary>
	/// Numbered 0 to 3 without following declaration order: HorizontalDownward is 0 and
	/// VerticalToRight is 3.
	/// </summary>
	public enum ConnectorDirection : sbyte {
		VerticalToLeft = 1,
		VerticalToRight = 3,
		HorizontalUpward = 2,
		HorizontalDownward = 0
	}

	public enum ConnectorSide : sbyte {
		/// <summary>
		/// The negative values lie outside the 0 to 3 range of real sides. Check for them before
		/// using a value as a side or casting it to CardinalDirection.
		/// </summary>
		None = -2,
		Any = -1,
		North = 0,
		East = 1,
		South = 2,
		West = 3
	}

	/// <summary>
	/// (no comment needed)
	/// </summary>
	public enum RootSelection : sbyte {
		DirectedRoot = 0,
		CenterRoot = 1,
		WeightedCenterRoot = 2
	}


	/// <summary>
	/// No member is 0. default(ContentAlignment) is an unnamed value.
	/// </summary>
	public enum ContentAlignment : sbyte {
		Leading = 1,
		Trailing = 2,
		Justify = 3,
		Centered = 4
	}

	/// <summary>
	/// Places the subtree of a local root.
	/// </summary>
	public interface ISubtreePlacer
	{
		/// <summary>
		/// connectorMap is written per node, so call this before LayoutSubtree reads connector
		/// positions.
		/// </summary>
		void AssignConnectors(Node localRoot, DoubleDataProvider connectorMap);

		/// <summary>
		/// parentConnectorDirection may be ConnectorSide.None or ConnectorSide.Any as well as a
		/// real side.
		/// </summary>
		GenericTreeLayouter.SubtreeShape LayoutSubtree(IDataAccessor nodeShapeProvider, IDataAccessor subtreeShapeProvider, LayoutGraph graph, Node localRoot, ConnectorSide parentConnectorDirection);

		ISubtreeLayoutStrategy CreateLayoutStrategy(GenericTreeLayouter layouter, LayoutGraph graph, Node currentRoot);
	}

	/// <summary>
	/// A subtree placer that orders the children of a node.
	/// </summary>
	public interface IOrderedSubtreePlacer : ISubtreePlacer
	{
		/// <summary>
		/// Returns a non-generic IComparer, so children are compared as object.
		/// </summary>
		System.Collections.IComparer GetChildComparer();
	}
}
