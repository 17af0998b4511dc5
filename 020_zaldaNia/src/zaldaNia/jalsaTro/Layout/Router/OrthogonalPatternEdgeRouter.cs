/*
 * Routes edges as orthogonal polylines by trying fixed route patterns and keeping the cheapest
 * one. For each edge, PerformLayout gathers port candidates for both ends, builds a path for every
 * candidate pair in both directions with ComputePath, prices each path with CalculatePathCost and
 * stores the winner. ComputePath rotates the geometry so the source port faces north, picks a
 * pattern from the relative position of the two boxes and the target side, then rotates the points
 * back. Crossing costs come from two sorted sweep-event lists, one along x and one along y with
 * the axes swapped. Both lists are seeded from nodes and fixed edges and extended with every
 * stored path, so edges routed earlier raise the cost of crossing them later.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Layout.Router
{
/// <summary>
/// Layout stage that runs the core layouter first and then routes edges itself. The properties at
/// the end of the class set the clearance, the grid snapping and the weights that CalculatePathCost
/// uses to choose among route patterns.
/// </summary>
public class OrthogonalPatternEdgeRouter : zaldaNia.jalsaTro.Layout.CoreDelegatingLayouter
	{ private static readonly string NodeSizeCheckedDpKey = "y.layout.router.ORTHOGONAL_PATTERN_EDGE_ROUTER_NODE_SIZE_CHECKED_DPKEY";
	/// <summary>
	/// Penalty added by CalculatePathCost when a path breaks the monotony that RoutingStyle
	/// requires; it is large next to the default bend, crossing and node weights.
	/// </summary>
	private const int NotOnGridCost = 100000;
	/// <summary>
	/// Codes returned by GetRelativePosition. Each names where the target box lies relative to the
	/// source box, with y growing downward; PositionSameNode marks self-loops.
	/// </summary>
	private const sbyte PositionBelow = 0;
	private const sbyte PositionAbove = 1;
	private const sbyte PositionRight = 2;
	private const sbyte PositionLeft = 3;
	private const sbyte PositionBelowRight = 4;
	private const sbyte PositionBelowLeft = 5;
	private const sbyte PositionAboveRight = 6;
	private const sbyte PositionAboveLeft = 7;
	private const sbyte PositionSameNode = 8;
	/// <summary>
	/// Rotation steps for RotateDirection, applied to side-flag indices in the order north, east,
	/// south, west.
	/// </summary>
	private const sbyte RotateClockwise = 0;
	private const sbyte RotateHalfTurn = 1;
	private const sbyte RotateCounterClockwise = 2;
	/// <summary>
	/// Tolerance used when testing whether a segment is axis-parallel and whether two fixed ports
	/// share an x.
	/// </summary>
	private const double Epsilon = 0.001;
	private const bool DebugMode = false;
	/// <summary>
	/// Indices into the counter array of GetMonotony, as produced by PathSegment.GetDirectionCode.
	/// </summary>
	private const int SegmentUp = 0;
	private const int SegmentDown = 1;
	private const int SegmentLeft = 2;
	private const int SegmentRight = 3;
	/// <summary>
	/// Side bit values compared directly against the integer value of PortDirections and
	/// port-constraint sides; DirectionAny is all four bits set.
	/// </summary>
	private const int DirectionNorth = 1;
	private const int DirectionSouth = 2;
	private const int DirectionEast = 4;
	private const int DirectionWest = 8;
	private const int DirectionAny = 15;
	public static readonly object DefaultAffectedEdgesDpKey = "y.layout.router.OrthogonalPatternEdgeRouter.AFFECTED_EDGES";
	/// <summary>
	/// Clearance kept between route segments and node borders; also the inset of self-loop
	/// candidates from node corners.
	/// </summary>
	private double minimumDistance = 10;
	/// <summary>
	/// Weights summed by CalculatePathCost: one unit per bend, per crossing of an existing edge
	/// segment and per pass through a node.
	/// </summary>
	private double bendCost = 1;
	private double edgeCrossingCost = 5;
	private double nodeCrossingCost = 50;
	/// <summary>
	/// When set, snapped moves round outward to grid lines gridWidth apart, and free ports are
	/// shifted to the nearest grid line.
	/// </summary>
	private bool gridRoutingEnabled;
	private zaldaNia.jalsaTro.Algorithms.Geometry.Point2D gridOrigin;
	private double gridWidth = 10;
	/// <summary>
	/// Grid origin in the rotated frame of the current ComputePath call. SnapToGrid reads it, so it
	/// only holds a useful value while a path is being built.
	/// </summary>
	private zaldaNia.jalsaTro.Algorithms.Geometry.Point2D rotatedGridOrigin;
	/// <summary>
	/// Sweep events sorted by SweepEvent.CompareTo. xEvents sweeps along x and carries y ranges.
	/// yEvents holds the same geometry with x and y swapped, so horizontal segments can be queried
	/// with the same code.
	/// </summary>
	private zaldaNia.jalsaTro.Util.IList xEvents;
	private zaldaNia.jalsaTro.Util.IList yEvents;
	/// <summary>
	/// Incremented once per queried segment. AddCrossingCosts writes it into obstacles whose
	/// closing event it passes, so their earlier opening events are skipped for that segment.
	/// </summary>
	private int crossingStamp;
	/// <summary>
	/// Thresholds for SweepEvents. Once the summed age of open obstacles exceeds maxOpenEventTotal,
	/// obstacles open for more than maxOpenSpan events are closed and reopened at the current
	/// position.
	/// </summary>
	private int maxOpenEventTotal = 50;
	private int maxOpenSpan = 20;
	private readonly ObjectList defaultPortCandidates;
	private object affectedEdgesDpKey = DefaultAffectedEdgesDpKey;
	/// <summary>
	/// When non-null, only edges it marks true are routed. The other edges keep their paths and
	/// become obstacles in BuildObstacleEvents.
	/// </summary>
	private IDataAccessor affectedEdges;
	private double edgeOverlapCost;
	/// <summary>
	/// Raw style value: 0 asks for no monotony, 1 for vertical, 2 for horizontal and 3 for both, as
	/// read by the two Requires methods.
	/// </summary>
	private sbyte routingStyle;
	/// <summary>
	/// The default candidates are one free candidate per side, in north, east, south, west order.
	/// The event lists start empty and are filled by BuildObstacleEvents.
	/// </summary>
	public OrthogonalPatternEdgeRouter()
		{ gridOrigin = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(0, 0);
		this.defaultPortCandidates = new ObjectList();
		defaultPortCandidates.Add(PortCandidate.Create(PortDirections.North));
		defaultPortCandidates.Add(PortCandidate.Create(PortDirections.East));
		defaultPortCandidates.Add(PortCandidate.Create(PortDirections.South));
		defaultPortCandidates.Add(PortCandidate.Create(PortDirections.West));
		xEvents = new ObjectList();
		yEvents = new ObjectList();
	}
	   
	/// <summary>
	/// Stored as an sbyte so the private code can compare it against the raw values 0 to 3.
	/// </summary>
	public virtual RoutingAxes RoutingStyle { get{return (RoutingAxes) routingStyle;}set{routingStyle = (sbyte) value;} }

	/// <summary>
	/// True for styles 1 and 3, under which a path must not run both up and down.
	/// </summary>
	private bool RequiresVerticalMonotony()
	{
		return routingStyle == 1 || routingStyle == 3;
	}

	/// <summary>
	/// True for styles 2 and 3, under which a path must not run both left and right.
	/// </summary>
	private bool RequiresHorizontalMonotony()
	{
		return routingStyle == 2 || routingStyle == 3;
	}

	/// <summary>
	/// Returns false instead of throwing when a node has zero width or height. The check is skipped
	/// when an outer call has already registered the marker provider.
	/// </summary>
	public override bool CanLayout(LayoutGraph graph)
	{
		if (graph.GetDataProvider(NodeSizeCheckedDpKey) == null)
		{
			try
			{
				CheckNodeSizes(graph);
			}
			catch (System.ArgumentException ex)
			{
				return false;
			}
		}
		return (CoreLayouter == null) || CoreLayouter.CanLayout(graph);
	}

	 
	public override void PerformLayout(LayoutGraph graph)
	{
		// Records whether this call added the marker, so only the call that added it removes it at
		// the end, and nested stages see it in the meantime.
		bool nodeSizeCheckAdded = false;
		if (graph.GetDataProvider(NodeSizeCheckedDpKey) == null)
		{
			CheckNodeSizes(graph);
			graph.AddDataProvider(NodeSizeCheckedDpKey, zaldaNia.jalsaTro.Algorithms.Util.DataProviderFactory.CreateConstantDataProvider(true));
			nodeSizeCheckAdded = true;
		}
		// The core layout runs before routing because the routes depend on the final node boxes.
		ApplyCoreLayout(graph);
		if (graph.EdgeCount > 0)
		{
			new BoundsEdgeClipper().PerformLayout(graph);
			// Must be read before BuildObstacleEvents, which uses it to decide which existing
			// edges stay fixed as obstacles.
			this.affectedEdges = graph.GetDataProvider(affectedEdgesDpKey);
			bool reversed = false;
			BuildObstacleEvents(graph);
			zaldaNia.jalsaTro.Algorithms.DoublyLinkedList bestPath = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
			// Pass 0 routes ordinary edges and pass 1 routes self-loops, so loops are priced
			// against the events of all other routed edges.
			for (int pass = 0; pass < 2; pass++)
			{
				for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = graph.CreateEdgeCursor(); edgeCursor.Ok; edgeCursor.Next())
				{
					// The best cost restarts at the maximum for each edge, so the first finite
					// cost computed always becomes the current best.
					double bestCost = System.Double.MaxValue;
					bestPath.Clear();
					zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
					if (pass == 0 && edge.SelfLoop || pass == 1 && !edge.SelfLoop)
					{
						continue; 
					}
					// Edges left unmarked by the affected-edges provider keep their existing
					// route.
					if (this.affectedEdges != null && !this.affectedEdges.GetBool(edge))
					{
						continue; 
					}
					Node source = edge.Source;
					Node target = edge.Target;
					zaldaNia.jalsaTro.Util.ICollection sourceCandidates = GetPortCandidates(graph, edge, true);
					zaldaNia.jalsaTro.Util.ICollection targetCandidates = GetPortCandidates(graph, edge, false);
					zaldaNia.jalsaTro.Util.IIterator sourceIterator = sourceCandidates.GetIterator();
					while (sourceIterator.HasNext)
					{
						PortCandidate spc = (PortCandidate) sourceIterator.Next();
						zaldaNia.jalsaTro.Util.IIterator targetIterator = targetCandidates.GetIterator();
						while (targetIterator.HasNext)
						{
							PortCandidate tpc = (PortCandidate) targetIterator.Next();
							// Each candidate pair is tried both ways: from source to target, and
							// from target to source with the candidates swapped. The second path
							// is reversed later if it wins.
							zaldaNia.jalsaTro.Algorithms.DoublyLinkedList path = this.ComputePath(graph, source, target, spc, tpc);
							double cost = CalculatePathCost(edge, path, spc, tpc);
							// A strict comparison keeps the earlier path on ties, so candidate
							// order settles between equal costs.
							if (cost < bestCost)
							{
								bestPath = path;
								bestCost = cost;
								reversed = false;
							}
							zaldaNia.jalsaTro.Algorithms.DoublyLinkedList reversePath = this.ComputePath(graph, target, source, tpc, spc);
							double reverseCost = CalculatePathCost(edge, reversePath, spc, tpc);
							if (reverseCost < bestCost)
							{
								bestPath = reversePath;
								bestCost = reverseCost;
								reversed = true;
							}
						}
					}
					// A path with one point or none is not stored. Otherwise the winner is turned
					// to run from source to target, then added to the sweep lists so later edges
					// pay for crossing it.
					if (bestPath.Count > 1)
					{
						if (reversed)
						{
							bestPath.Reverse();
						}
						graph.SetPath(edge, bestPath);
						AddPathEvents(bestPath);
					}
				}
			}
		}
		if (nodeSizeCheckAdded)
		{
			graph.RemoveDataProvider(NodeSizeCheckedDpKey);
		}
	}
	 
	private void CheckNodeSizes(LayoutGraph graph)
	{
		this.CheckNodeSizes(graph, graph);
	}

	/// <summary>
	/// Nodes flagged by the grouping data provider get the group check and all others get the plain
	/// check; without that provider every node is plain. Either check throws ArgumentException on
	/// zero width or height.
	/// </summary>
	private void CheckNodeSizes(zaldaNia.jalsaTro.Algorithms.IDataProviderHost graph, zaldaNia.jalsaTro.Layout.ILayoutDataProvider layout)
	{
		zaldaNia.jalsaTro.Algorithms.IDataAccessor groupDp = graph.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.GroupDpKey);

		if (groupDp == null)
		{
			groupDp = zaldaNia.jalsaTro.Algorithms.Util.DataProviderFactory.CreateConstantDataProvider(false);
		}
		zaldaNia.jalsaTro.Util.IIterator ienumerator = graph.GetNodeObjects();
		while (ienumerator.HasNext)
		{
			object node = ienumerator.Next();
			if (groupDp.GetBool(node))
			{
				this.CheckGroupNodeSize(layout, node);
			}
			else
			{
				this.CheckNodeSize(layout, node);
			}
		}
	}
    	/// <summary>
    	/// Override point for the accepted sizes of ordinary nodes. Throwing ArgumentException here
    	/// makes CanLayout return false and PerformLayout fail.
    	/// </summary>
    	protected virtual void CheckNodeSize(zaldaNia.jalsaTro.Layout.ILayoutDataProvider layout, object node)
	{
		INodeLayout rectd = layout.GetNodeLayout(node);
		if (rectd.Width == 0 || rectd.Height == 0)
		{
			throw new System.ArgumentException("Graph contains nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
		}
	}

	/// <summary>
	/// Same rule as CheckNodeSize, applied only to group nodes.
	/// </summary>
	protected virtual void CheckGroupNodeSize(zaldaNia.jalsaTro.Layout.ILayoutDataProvider layout, object node)
	{
		INodeLayout rectd = layout.GetNodeLayout(node);
		if (rectd.Width == 0 || rectd.Height == 0)
		{
			throw new System.ArgumentException("Graph contains group nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
		}
	}

	/// <summary>
	/// Builds eight self-loop candidates, two per side, each with cost 0.1. Offsets are relative to
	/// the node centre and inset minimumDistance from the corners. Example: a 60 x 40 node with
	/// distance 10 gets north candidates at (-20, -20) and (20, -20), and east candidates at (30,
	/// -10) and (30, 10).
	/// </summary>
	private zaldaNia.jalsaTro.Util.ICollection CreateSelfLoopCandidates(zaldaNia.jalsaTro.Layout.INodeLayout nodeCoord)
	{
		double candidateCost = 0.1;
		zaldaNia.jalsaTro.Util.ICollection ienumerable = new NodeSet();
		ienumerable.Add(PortCandidate.Create(-nodeCoord.Width * 0.5 + minimumDistance, -nodeCoord.Height * 0.5, PortDirections.North, candidateCost));
		ienumerable.Add(PortCandidate.Create(nodeCoord.Width * 0.5 - minimumDistance, -nodeCoord.Height * 0.5, PortDirections.North, candidateCost));
		ienumerable.Add(PortCandidate.Create(nodeCoord.Width * 0.5, minimumDistance - nodeCoord.Height * 0.5, PortDirections.East, candidateCost));
		ienumerable.Add(PortCandidate.Create(nodeCoord.Width * 0.5, nodeCoord.Height * 0.5 - minimumDistance, PortDirections.East, candidateCost));
		ienumerable.Add(PortCandidate.Create(nodeCoord.Width * 0.5 - minimumDistance, nodeCoord.Height * 0.5, PortDirections.South, candidateCost));
		ienumerable.Add(PortCandidate.Create(-nodeCoord.Width * 0.5 + minimumDistance, nodeCoord.Height * 0.5, PortDirections.South, candidateCost));
		ienumerable.Add(PortCandidate.Create(-nodeCoord.Width * 0.5, nodeCoord.Height * 0.5 - minimumDistance, PortDirections.West, candidateCost));
		ienumerable.Add(PortCandidate.Create(-nodeCoord.Width * 0.5, -nodeCoord.Height * 0.5 + minimumDistance, PortDirections.West, candidateCost));
		return ienumerable;
	}

	private bool IsOrthogonal(zaldaNia.jalsaTro.Algorithms.Geometry.PointPath polyline)
	{
		double tolerance = 0.1;
		zaldaNia.jalsaTro.Algorithms.Geometry.ILineSegmentCursor pathIterator = polyline.GetLineSegments();
		while (pathIterator.Ok)
		{
			zaldaNia.jalsaTro.Algorithms.Geometry.Point2D p1 = pathIterator.LineSegment.FirstEndPoint;
			zaldaNia.jalsaTro.Algorithms.Geometry.Point2D p2 = pathIterator.LineSegment.SecondEndPoint;
			double dx = p1.X - p2.X;
			double dy = p1.Y - p2.Y;
			if (System.Math.Abs(dx) > System.Math.Abs(tolerance) && System.Math.Abs(dy) > System.Math.Abs(tolerance))
			{
				return false;
			}
			pathIterator.Next();
		}
		return true;
	}

	/// <summary>
	/// Rebuilds both sweep lists from scratch. Every node contributes an opening and a closing
	/// event per list. Edges outside the affected set contribute one event pair per path segment.
	/// Both lists are then sorted and annotated by SweepEvents.
	/// </summary>
	private void BuildObstacleEvents(LayoutGraph graph)
	{
		yEvents.Clear();
		xEvents.Clear();
		zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.CreateNodeCursor();
		while (nodeCursor.Ok)
		{
			zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
			INodeLayout rectd = ((LayoutGraph) node.Graph).GetLayout(node);
			// For a node at (10, 20) of size 30 x 40, the x list gets an opening at 10 and a
			// closing at 40, both over y 20..60. The y list gets an opening at 20 and a closing at
			// 60, both over x 10..40.
			OrthogonalPatternEdgeRouter.ObstacleObject graphicalObject = new NodeObstacle(node, rectd.X, rectd.Y, rectd.Width, rectd.Height);
			OrthogonalPatternEdgeRouter.SweepEvent xStart = new OrthogonalPatternEdgeRouter.SweepEvent(true, rectd.X, rectd.Y, rectd.Y + rectd.Height, graphicalObject);
			OrthogonalPatternEdgeRouter.SweepEvent xEnd = new OrthogonalPatternEdgeRouter.SweepEvent(false, rectd.X + rectd.Width, rectd.Y, rectd.Y + rectd.Height, graphicalObject);
			xEvents.Add(xStart);
			xEvents.Add(xEnd);
			graphicalObject = new NodeObstacle(node, rectd.Y, rectd.X, rectd.Height, rectd.Width);
			OrthogonalPatternEdgeRouter.SweepEvent yStart = new OrthogonalPatternEdgeRouter.SweepEvent(true, rectd.Y, rectd.X, rectd.X + rectd.Width, graphicalObject);
			OrthogonalPatternEdgeRouter.SweepEvent yEnd = new OrthogonalPatternEdgeRouter.SweepEvent(false, rectd.Y + rectd.Height, rectd.X, rectd.X + rectd.Width, graphicalObject);
			yEvents.Add(yStart);
			yEvents.Add(yEnd);
			zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = node.CreateOutEdgeCursor();
			while (edgeCursor.Ok)
			{
				zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
				// Only edges that are not rerouted count as fixed obstacles; with no
				// affected-edges provider, none are added here.
				if (this.affectedEdges != null && !this.affectedEdges.GetBool(edge))
				{
					zaldaNia.jalsaTro.Algorithms.Geometry.Point2D firstPoint = null;
					zaldaNia.jalsaTro.Util.IIterator pointIterator = graph.GetFullPathPoints(edge).GetIterator();
					while (pointIterator.HasNext)
					{
						zaldaNia.jalsaTro.Algorithms.Geometry.Point2D secondPoint = (zaldaNia.jalsaTro.Algorithms.Geometry.Point2D) pointIterator.Next();
						if (firstPoint != null)
						{
							zaldaNia.jalsaTro.Algorithms.Geometry.Point2D leftPoint;
							zaldaNia.jalsaTro.Algorithms.Geometry.Point2D rightPoint;
							zaldaNia.jalsaTro.Algorithms.Geometry.Point2D topPoint;
							zaldaNia.jalsaTro.Algorithms.Geometry.Point2D bottomPoint;
							// End points are ordered so the opening event lies at the smaller
							// sweep coordinate in each list.
							if (secondPoint.X <= firstPoint.X)
							{
								leftPoint = secondPoint;
								rightPoint = firstPoint;
							}
							else
							{
								leftPoint = firstPoint;
								rightPoint = secondPoint;
							}
							if (secondPoint.Y <= firstPoint.Y)
							{
								topPoint = secondPoint;
								bottomPoint = firstPoint;
							}
							else
							{
								topPoint = firstPoint;
								bottomPoint = secondPoint;
							}
							this.AddSegmentEvents(xEvents, leftPoint.X, leftPoint.Y, rightPoint.X, rightPoint.Y);
							this.AddSegmentEvents(yEvents, topPoint.Y, topPoint.X, bottomPoint.Y, bottomPoint.X);
						}
						firstPoint = secondPoint;
					}
				}
				edgeCursor.Next();
			}
			nodeCursor.Next();
		}
		this.SweepEvents(xEvents);
		this.SweepEvents(yEvents);
	}

	/// <summary>
	/// Touching boxes count as overlapping because the tests are strict. Returns false only when
	/// one box lies wholly above the other.
	/// </summary>
	private static bool YRangesOverlap(LayoutGraph graphCopy, zaldaNia.jalsaTro.Algorithms.Edge edge)
	{
		if (graphCopy.GetY(edge.Source) + graphCopy.GetHeight(edge.Source) < graphCopy.GetY(edge.Target))
		{
			return false;
		}
		if (graphCopy.GetY(edge.Target) + graphCopy.GetHeight(edge.Target) < graphCopy.GetY(edge.Source))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Horizontal counterpart of YRangesOverlap; returns false only when one box lies wholly left
	/// of the other.
	/// </summary>
	private static bool XRangesOverlap(LayoutGraph graphCopy, zaldaNia.jalsaTro.Algorithms.Edge edge)
	{
		if (graphCopy.GetX(edge.Source) + graphCopy.GetWidth(edge.Source) < graphCopy.GetX(edge.Target))
		{
			return false;
		}
		if (graphCopy.GetX(edge.Target) + graphCopy.GetWidth(edge.Target) < graphCopy.GetX(edge.Source))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Candidate sources are checked in priority order: an explicit per-edge list, then a port
	/// constraint, then the end node's PortCandidateSet. Next, for styles 1 and 2 only, a single
	/// side derived from the node positions. Last come the four defaults, plus the eight inset
	/// candidates for self-loops. The result is expanded per direction by
	/// SplitCandidatesByDirection.
	/// </summary>
	private zaldaNia.jalsaTro.Util.ICollection GetPortCandidates(LayoutGraph graphCopy, zaldaNia.jalsaTro.Algorithms.Edge edge, bool sourceToTarget)
	{
		zaldaNia.jalsaTro.Util.ICollection ienumerable = null;
		zaldaNia.jalsaTro.Algorithms.IDataAccessor candidateListDp;
		if (sourceToTarget)
		{
			candidateListDp = graphCopy.GetDataProvider(PortCandidate.SourcePcListDpKey);
		}
		else
		{
			candidateListDp = graphCopy.GetDataProvider(PortCandidate.TargetPcListDpKey);
		}
		if (candidateListDp != null)
		{
			// A per-edge candidate list, when its provider exists, takes precedence over every
			// other source.
			ienumerable = ListSorter.a(candidateListDp.Get(edge));
		}
		else
		{
			zaldaNia.jalsaTro.Algorithms.IDataAccessor constraintDp;
			if (sourceToTarget)
			{
				constraintDp = graphCopy.GetDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
			}
			else
			{
				constraintDp = graphCopy.GetDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
			}
			if (constraintDp != null)
			{
				PortConstraint pc = (PortConstraint) constraintDp.Get(edge);
				if (pc != null)
				{
					ienumerable = new ObjectList();
					// Side values other than a single side become DirectionAny, which
					// SplitCandidatesByDirection later expands into all four sides.
					int i = this.ToDirection((sbyte) pc.Side);
					// A strong constraint pins the port to the edge's current source or target
					// point on the given side; a weak one only fixes the side.
					if (pc.Strong)
					{
						zaldaNia.jalsaTro.Algorithms.Geometry.Point2D offset;
						if (sourceToTarget)
						{
							offset = graphCopy.GetSourcePoint(edge);
						}
						else
						{
							offset = graphCopy.GetTargetPoint(edge);
						}
						PortCandidate fixedPc = PortCandidate.Create(offset.X, offset.Y, (PortDirections) i);
						ienumerable.Add(fixedPc);
					}
					else
					{
						ienumerable.Add(PortCandidate.Create((PortDirections) i));
					}
				}
			}
		}
		if (ienumerable == null)
		{
			zaldaNia.jalsaTro.Algorithms.IDataAccessor candidateSetDp = graphCopy.GetDataProvider(PortCandidateSet.NodeDpKey);
			if (candidateSetDp != null)
			{
				zaldaNia.jalsaTro.Algorithms.Node portNode = sourceToTarget ? edge.Source : edge.Target;
				PortCandidateSet pa = (PortCandidateSet) candidateSetDp.Get(portNode);
				if (pa != null)
				{
					ienumerable = new ObjectList();
					zaldaNia.jalsaTro.Util.IIterator it = pa.Entries;
					while (it.HasNext)
					{
						PortCandidateSet.IPortCandidateEntry entry = (PortCandidateSet.IPortCandidateEntry) it.Next();
						ienumerable.Add(entry.PortCandidate);
					}
				}
			}
		}
		// Styles 1 and 2 force a single side when the nodes are separated along the routing axis.
		// Example: under style 1, with the target centre above the source centre, the source gets
		// North and the target South.
		if (ienumerable == null && (routingStyle == 2 || routingStyle == 1))
		{
			ienumerable = new ObjectList();
			zaldaNia.jalsaTro.Algorithms.Geometry.Point2D p1 = graphCopy.GetCenter(edge.Source);
			zaldaNia.jalsaTro.Algorithms.Geometry.Point2D p2 = graphCopy.GetCenter(edge.Target);
			if (routingStyle == 1 && !YRangesOverlap(graphCopy, edge))
			{
				bool targetIsAbove = p2.Y < p1.Y;
				if (sourceToTarget)
				{
					ienumerable.Add(PortCandidate.Create(targetIsAbove ? PortDirections.North : PortDirections.South));
				}
				else
				{
					ienumerable.Add(PortCandidate.Create(targetIsAbove ? PortDirections.South : PortDirections.North));
				}
			}
			else if (routingStyle == 2 && !XRangesOverlap(graphCopy, edge))
			{
				bool sourceIsRight = p1.X > p2.X;
				if (sourceToTarget)
				{
					ienumerable.Add(PortCandidate.Create(sourceIsRight ? PortDirections.West : PortDirections.East));
				}
				else
				{
					ienumerable.Add(PortCandidate.Create(sourceIsRight ? PortDirections.East : PortDirections.West));
				}
			}
		}
		// Reached when no other source produced candidates, including when a constraint provider
		// returned null.
		if (ienumerable == null)
		{
			ienumerable = new ObjectList(defaultPortCandidates);
			if (edge.SelfLoop)
			{
				zaldaNia.jalsaTro.Algorithms.Node loopNode = sourceToTarget ? edge.Source : edge.Target;
				ienumerable.AddAll(this.CreateSelfLoopCandidates(graphCopy.GetNodeLayout(loopNode)));
			}
		}
		return this.SplitCandidatesByDirection(ienumerable);
	}

	/// <summary>
	/// The single side values 1, 2, 4 and 8 pass through unchanged; any other value, including
	/// combined sides, becomes 15.
	/// </summary>
	private int ToDirection(sbyte pcSide)
	{
		switch (pcSide) {
		case DirectionNorth:
		case DirectionSouth:
		case DirectionEast:
		case DirectionWest:
			return pcSide;
		default:
			return DirectionAny;
		}
	}

	/// <summary>
	/// Expands a candidate with several direction bits into one candidate per bit, in north, east,
	/// south, west order, keeping its cost and, if fixed, its offsets. Example: a free candidate
	/// with North|South and cost 2 becomes a free north and a free south candidate, each with cost
	/// 2.
	/// </summary>
	private zaldaNia.jalsaTro.Util.ICollection SplitCandidatesByDirection(zaldaNia.jalsaTro.Util.ICollection selectedSpcs)
	{
		zaldaNia.jalsaTro.Util.ICollection spcList = new ObjectList();
		if (selectedSpcs != null)
		{
			zaldaNia.jalsaTro.Util.IIterator ienumerator = selectedSpcs.GetIterator();
			while (ienumerator.HasNext)
			{
				PortCandidate selectedSpc = (PortCandidate) ienumerator.Next();
				if ((selectedSpc.Direction & PortDirections.North) == PortDirections.North)
				{
					if (selectedSpc.Fixed)
					{
						spcList.Add(PortCandidate.Create(selectedSpc.XOffset, selectedSpc.YOffset, PortDirections.North, selectedSpc.Cost));
					}
					else
					{
						spcList.Add(PortCandidate.Create(PortDirections.North, selectedSpc.Cost));
					}
				}
				if ((selectedSpc.Direction & PortDirections.East) == PortDirections.East)
				{
					if (selectedSpc.Fixed)
					{
						spcList.Add(PortCandidate.Create(selectedSpc.XOffset, selectedSpc.YOffset, PortDirections.East, selectedSpc.Cost));
					}
					else
					{
						spcList.Add(PortCandidate.Create(PortDirections.East, selectedSpc.Cost));
					}
				}
				if ((selectedSpc.Direction & PortDirections.South) == PortDirections.South)
				{
					if (selectedSpc.Fixed)
					{
						spcList.Add(PortCandidate.Create(selectedSpc.XOffset, selectedSpc.YOffset, PortDirections.South, selectedSpc.Cost));
					}
					else
					{
						spcList.Add(PortCandidate.Create(PortDirections.South, selectedSpc.Cost));
					}
				}
				if ((selectedSpc.Direction & PortDirections.West) == PortDirections.West)
				{
					if (selectedSpc.Fixed)
					{
						spcList.Add(PortCandidate.Create(selectedSpc.XOffset, selectedSpc.YOffset, PortDirections.West, selectedSpc.Cost));
					}
					else
					{
						spcList.Add(PortCandidate.Create(PortDirections.West, selectedSpc.Cost));
					}
				}
			}
		}
		// An empty or null input yields the shared default list itself rather than a new
		// collection.
		if (spcList.Empty)
		{
			spcList = defaultPortCandidates;
		}
		return spcList;
	}

	/// <summary>
	/// Builds one orthogonal route from a source candidate to a target candidate. The result is a
	/// list of points in graph coordinates, starting at the source port and ending at the target
	/// port where the chosen pattern reaches it.
	/// </summary>
	private zaldaNia.jalsaTro.Algorithms.DoublyLinkedList ComputePath(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node source, zaldaNia.jalsaTro.Algorithms.Node target, PortCandidate sourcePc, PortCandidate targetPc)
	{
		PortCandidate sourceCandidate = sourcePc;
		PortCandidate targetCandidate = targetPc;
		zaldaNia.jalsaTro.Algorithms.DoublyLinkedList path = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
		INodeLayout sourceBox = graph.GetNodeLayout(source);
		INodeLayout targetBox = graph.GetNodeLayout(target);
		int sourceDirection = (int) sourceCandidate.Direction;
		int targetDirection = (int) targetCandidate.Direction;
		// transform holds a 2x2 matrix as [0], [1], [2], [3]. It stays the identity unless the
		// source port faces west, east or south.
		double[] transform = new double[4];
		transform[0] = 1;
		transform[3] = 1;
		// Rotates the frame so that the source side becomes north; the patterns below then always
		// leave the source upward. West example: a box (x, y, w, h) becomes (-(y+h), x, h, w),
		// which maps every point (x, y) to (-y, x).
		switch (sourceDirection) {
		case DirectionWest:
			transform[0] = 0;
			transform[1] = 1;
			transform[2] = -1;
			transform[3] = 0;
			sourceBox = new NodeLayout(-(sourceBox.Y + sourceBox.Height), sourceBox.X, sourceBox.Height, sourceBox.Width);
			targetBox = new NodeLayout(-(targetBox.Y + targetBox.Height), targetBox.X, targetBox.Height, targetBox.Width);
			rotatedGridOrigin = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(-gridOrigin.Y, gridOrigin.X);
			// The target side is rotated by the same step as the frame. For a west source, a west
			// target becomes north: flag index 3 moves to (3+1)%4 = 0.
			targetDirection = RotateDirection(targetDirection, RotateClockwise);
			break;
		case DirectionEast:
			transform[0] = 0;
			transform[1] = -1;
			transform[2] = 1;
			transform[3] = 0;
			sourceBox = new NodeLayout(sourceBox.Y, -(sourceBox.X + sourceBox.Width), sourceBox.Height, sourceBox.Width);
			targetBox = new NodeLayout(targetBox.Y, -(targetBox.X + targetBox.Width), targetBox.Height, targetBox.Width);
			rotatedGridOrigin = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(gridOrigin.Y, -gridOrigin.X);
			targetDirection = RotateDirection(targetDirection, RotateCounterClockwise);
			break;
		case DirectionSouth:
			transform[0] = -1;
			transform[1] = 0;
			transform[2] = 0;
			transform[3] = -1;
			sourceBox = new NodeLayout(-(sourceBox.X + sourceBox.Width), -(sourceBox.Y + sourceBox.Height), sourceBox.Width, sourceBox.Height);
			targetBox = new NodeLayout(-(targetBox.X + targetBox.Width), -(targetBox.Y + targetBox.Height), targetBox.Width, targetBox.Height);
			rotatedGridOrigin = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(-gridOrigin.X, -gridOrigin.Y);
			targetDirection = RotateDirection(targetDirection, RotateHalfTurn);
			break;
		// North, and any value that is not a single other side, keeps the unrotated frame.
		default:
			rotatedGridOrigin = gridOrigin;
			break;
		}
		// Fixed offsets are rotated with the forward matrix. West example: an offset (-w/2, 0)
		// becomes (0, -w/2), the top of the rotated box.
		if (sourcePc.Fixed)
		{
			double offsetX = sourceCandidate.XOffset * transform[0] + sourceCandidate.YOffset * transform[2];
			double offsetY = sourceCandidate.XOffset * transform[1] + sourceCandidate.YOffset * transform[3];
			sourceCandidate = PortCandidate.Create(offsetX, offsetY, sourceCandidate.Direction, sourceCandidate.Cost);
		}
		else
		{
			// A free source candidate is placed at the top centre of the rotated box, shifted to
			// the nearest grid line when grid routing is on.
			sourceCandidate = this.CreateGridAlignedCandidate(sourcePc, sourceBox, DirectionNorth);
		}
		if (targetPc.Fixed)
		{
			double offsetX = targetCandidate.XOffset * transform[0] + targetCandidate.YOffset * transform[2];
			double offsetY = targetCandidate.XOffset * transform[1] + targetCandidate.YOffset * transform[3];
			targetCandidate = PortCandidate.Create(offsetX, offsetY, targetCandidate.Direction, targetCandidate.Cost);
		}
		else
		{
			// A free target candidate is placed at the centre of its rotated side.
			targetCandidate = this.CreateGridAlignedCandidate(targetPc, targetBox, targetDirection);
		}
		sbyte position;
		if (source != target)
		{
			// Self-loops skip GetRelativePosition because both boxes are the same.
			position = this.GetRelativePosition(sourceBox, targetBox);
		}
		else
		{
			position = PositionSameNode;
		}
		double sourceCenterX = sourceBox.X + 0.5 * sourceBox.Width;
		double sourceCenterY = sourceBox.Y + 0.5 * sourceBox.Height;
		double targetCenterX = targetBox.X + 0.5 * targetBox.Width;
		double targetCenterY = targetBox.Y + 0.5 * targetBox.Height;
		// Candidate offsets are relative to the box centre, so the absolute port points are the
		// centre plus the offset.
		double startX = sourceCenterX + sourceCandidate.XOffset;
		double startY = sourceCenterY + sourceCandidate.YOffset;
		double endX = targetCenterX + targetCandidate.XOffset;
		double endY = targetCenterY + targetCandidate.YOffset;
		path.Add(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(startX, startY));
		// Each case appends moves from the start point. Snapped moves round outward: MoveUp and
		// MoveLeft to a smaller coordinate, MoveDown and MoveRight to a larger one, so a snapped
		// detour never ends closer to the box it clears. Unsnapped moves computed from endX or
		// endY land exactly on the end coordinate.
		switch (position) {
		case PositionAbove:
		{
			// Target above the source with overlapping x spans. These flags tell whether the start
			// lies clear of the target on either side.
			bool startLeftOfTarget = startX < targetBox.X;
			bool startRightOfTarget = startX > targetBox.X + targetBox.Width;
			switch (targetDirection) {
			case DirectionNorth:
				if (startLeftOfTarget)
				{
					MoveUp(path, startY - targetBox.Y + minimumDistance, true);
					MoveRight(path, endX - startX, false);
					MoveDown(path, endY - GetLastY(path), false);
				}
				else if (startRightOfTarget)
				{
					MoveUp(path, startY - targetBox.Y + minimumDistance, true);
					MoveLeft(path, startX - endX, false);
					MoveDown(path, endY - GetLastY(path), false);
				}
				else
				{
					// The start lies within the target's x span, so a straight climb would hit it.
					// The route rises above the source, detours past the target's right edge,
					// climbs to minimumDistance above the target and comes down into its top.
					MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
					MoveRight(path, targetBox.X + targetBox.Width - startX + minimumDistance, true);
					MoveUp(path, sourceBox.Y - targetBox.Y, true);
					MoveLeft(path, GetLastX(path) - endX, false);
					MoveDown(path, endY - GetLastY(path), false);
				}
				break;
			case DirectionEast:
				// A start right of the target allows an L route up to endY and then left into the
				// east side; otherwise the route goes around the target's right.
				if (startRightOfTarget)
				{
					MoveUp(path, startY - endY, false);
					MoveLeft(path, startX - endX, false);
				}
				else
				{
					MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
					MoveRight(path, targetBox.X + targetBox.Width - startX + minimumDistance, true);
					MoveUp(path, GetLastY(path) - endY, false);
					MoveLeft(path, GetLastX(path) - endX, false);
				}
				break;
			case DirectionWest:
				if (startLeftOfTarget)
				{
					MoveUp(path, startY - endY, false);
					MoveRight(path, endX - startX, false);
				}
				else
				{
					MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
					MoveLeft(path, startX - targetBox.X + minimumDistance, true);
					MoveUp(path, GetLastY(path) - endY, false);
					MoveRight(path, endX - GetLastX(path), false);
				}
				break;
			case DirectionSouth:
			{
				// overlapStart and overlapEnd bound the shared x span of the two boxes. Example:
				// source 0..100 and target 50..150 give 50..100, with centre 75.
				double overlapStart = sourceBox.X;
				if (targetBox.X > sourceBox.X)
				{
					overlapStart = targetBox.X;
				}
				double overlapEnd = targetBox.X + targetBox.Width;
				if (sourceBox.X + sourceBox.Width < targetBox.X + targetBox.Width)
				{
					overlapEnd = sourceBox.X + sourceBox.Width;
				}
				double overlapCenter = overlapStart + 0.5 * (overlapEnd - overlapStart);
				if (sourcePc.Fixed && targetPc.Fixed)
				{
					// Two fixed ports on the same x are joined by one vertical segment.
					if (System.Math.Abs(startX - endX) < Epsilon)
					{
						MoveUp(path, startY - endY, false);
					}
					else
					{
						MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
						MoveRight(path, endX - startX, false);
						MoveUp(path, GetLastY(path) - endY, false);
					}
				}
				else if (sourcePc.Fixed)
				{
					if (startX >= overlapStart && startX <= overlapEnd)
					{
						MoveUp(path, startY - endY, false);
					}
					else
					{
						MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
						MoveRight(path, overlapCenter - startX, false);
						MoveUp(path, sourceBox.Y - endY - minimumDistance, false);
					}
				}
				else if (targetPc.Fixed)
				{
					if (endX >= overlapStart && endX <= overlapEnd)
					{
						// The route restarts at the target port's x on the source's top edge, so
						// it becomes a single vertical segment.
						path.Clear();
						path.Add(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(endX, sourceBox.Y));
						MoveUp(path, startY - endY, false);
					}
					else
					{
						MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
						MoveRight(path, endX - startX, false);
						MoveUp(path, sourceBox.Y - endY - minimumDistance, false);
					}
				}
				else
				{
					// With both ports free, the route is one vertical segment at the overlap
					// centre, from the source's top edge to the target's bottom edge.
					path.Clear();
					path.Add(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(overlapCenter, sourceBox.Y));
					MoveUp(path, sourceBox.Y - (targetBox.Y + targetBox.Height), false);
				}
				break;
			}
			}
			break;
		}
		// Target left of the source with overlapping y spans.
		case PositionLeft:
		{
			double sourceTopDistance = startY - sourceBox.Y;
			double targetTopDistance = startY - targetBox.Y;
			double verticalGap = startY - endY;
			double gapStart = targetBox.X + targetBox.Width;
			double gapEnd = sourceBox.X;
			// channel is the x of a vertical lane minimumDistance left of the source, snapped left
			// on a grid. FitsBetween accepts it only with minimumDistance to both the target's
			// right edge and the source's left edge. Example: target right edge 100, source left
			// edge 130 and distance 10 give a channel of 120, which fits; a source left edge of
			// 115 gives 105, which does not.
			double channel = gridRoutingEnabled ? SnapToGrid(sourceBox.X - minimumDistance, false, true) : sourceBox.X - minimumDistance;
			switch (targetDirection) {
			case DirectionNorth:
				if (sourceTopDistance > targetTopDistance)
				{
					MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				}
				else
				{
					MoveUp(path, startY - targetBox.Y + minimumDistance, true);
				}
				MoveLeft(path, startX - endX, false);
				MoveDown(path, endY - GetLastY(path), false);
				break;
			case DirectionSouth:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				if (FitsBetween(gapStart, gapEnd, channel))
				{
					MoveLeft(path, startX - sourceBox.X + minimumDistance, true);
					MoveDown(path, targetBox.Y + targetBox.Height + minimumDistance - GetLastY(path), true);
				}
				else
				{
					MoveRight(path, sourceBox.X + sourceBox.Width - startX + minimumDistance, true);
					if (sourceBox.Y + sourceBox.Height + minimumDistance > targetBox.Y + targetBox.Height)
					{
						MoveDown(path, sourceBox.Y + sourceBox.Height + minimumDistance - GetLastY(path), true);
					}
					else
					{
						MoveDown(path, targetBox.Y + targetBox.Height + minimumDistance - GetLastY(path), true);
					}
				}
				MoveLeft(path, GetLastX(path) - endX, false);
				MoveUp(path, GetLastY(path) - endY, false);
				break;
			case DirectionEast:
				// verticalGap >= sourceTopDistance + minimumDistance means the end lies at least
				// minimumDistance above the source's top, so a plain L route clears the source.
				if (verticalGap >= sourceTopDistance + minimumDistance)
				{
					MoveUp(path, verticalGap, false);
					MoveLeft(path, startX - endX, false);
				}
				else
				{
					MoveUp(path, sourceTopDistance + minimumDistance, true);
					if (FitsBetween(gapStart, gapEnd, channel))
					{
						MoveLeft(path, startX - sourceBox.X + minimumDistance, true);
					}
					else
					{
						// Without room for the channel, the route descends through the middle of
						// the gap between the two boxes.
						double gap = sourceBox.X - (targetBox.X + targetBox.Width);
						MoveLeft(path, startX - (targetBox.X + targetBox.Width) - 0.5 * gap, false);
					}
					MoveDown(path, endY - GetLastY(path), false);
					MoveLeft(path, GetLastX(path) - endX, false);
				}
				break;
			case DirectionWest:
				if (sourceTopDistance > targetTopDistance)
				{
					MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				}
				else
				{
					MoveUp(path, startY - targetBox.Y + minimumDistance, true);
				}
				MoveLeft(path, startX - targetBox.X + minimumDistance, true);
				MoveDown(path, endY - GetLastY(path), false);
				MoveRight(path, endX - GetLastX(path), false);
				break;
			}
			break;
		}
		// Target above and left of the source, with no overlap on either axis.
		case PositionAboveLeft:
		{
			double gapStart = targetBox.Y + targetBox.Height;
			double gapEnd = sourceBox.Y;
			// Horizontal lane minimumDistance above the source, snapped up on a grid, tested
			// against the gap between the target's bottom and the source's top.
			double channel = gridRoutingEnabled ? SnapToGrid(sourceBox.Y - minimumDistance, false, false) : sourceBox.Y - minimumDistance;
			switch (targetDirection) {
			case DirectionEast:
				MoveUp(path, startY - endY, false);
				MoveLeft(path, startX - endX, false);
				break;
			case DirectionNorth:
				MoveUp(path, startY - targetBox.Y + minimumDistance, true);
				MoveLeft(path, startX - endX, false);
				MoveDown(path, endY - GetLastY(path), false);
				break;
			case DirectionSouth:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				if (FitsBetween(gapStart, gapEnd, channel))
				{
					MoveLeft(path, startX - endX, false);
					MoveUp(path, GetLastY(path) - endY, false);
				}
				else
				{
					// Without room above the source, the route wraps around the source's right
					// side and bottom before turning left toward the target.
					MoveRight(path, sourceBox.X + sourceBox.Width + minimumDistance - GetLastX(path), true);
					MoveDown(path, sourceBox.Y + sourceBox.Height + minimumDistance - GetLastY(path), true);
					MoveLeft(path, GetLastX(path) - endX, false);
					MoveUp(path, GetLastY(path) - endY, false);
				}
				break;
			case DirectionWest:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				if (FitsBetween(gapStart, gapEnd, channel))
				{
					MoveLeft(path, startX - targetBox.X + minimumDistance, true);
					MoveUp(path, GetLastY(path) - endY, false);
				}
				else
				{
					MoveRight(path, sourceBox.X + sourceBox.Width - startX + minimumDistance, true);
					MoveDown(path, sourceBox.Y + sourceBox.Height + minimumDistance - GetLastY(path), true);
					MoveLeft(path, GetLastX(path) - targetBox.X + minimumDistance, true);
					MoveUp(path, GetLastY(path) - endY, false);
				}
				MoveRight(path, endX - GetLastX(path), false);
				break;
			}
			break;
		}
		// Target below and right of the source, with no overlap on either axis. The channel is a
		// vertical lane right of the source, snapped right on a grid.
		case PositionBelowRight:
		{
			double gapStart = sourceBox.X + sourceBox.Width;
			double gapEnd = targetBox.X;
			double channel = gridRoutingEnabled ? SnapToGrid(sourceBox.X + sourceBox.Width + minimumDistance, true, true) : sourceBox.X + sourceBox.Width + minimumDistance;
			switch (targetDirection) {
			case DirectionNorth:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				MoveRight(path, endX - startX, false);
				MoveDown(path, endY - GetLastY(path), false);
				break;
			case DirectionSouth:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				if (FitsBetween(gapStart, gapEnd, channel))
				{
					MoveRight(path, sourceBox.X + sourceBox.Width + minimumDistance - startX, true);
					MoveDown(path, targetBox.Y + targetBox.Height + minimumDistance - GetLastY(path), true);
					MoveRight(path, endX - GetLastX(path), false);
				}
				else
				{
					MoveRight(path, targetBox.X + targetBox.Width + minimumDistance - startX, true);
					MoveDown(path, targetBox.Y + targetBox.Height + minimumDistance - GetLastY(path), true);
					MoveLeft(path, GetLastX(path) - endX, false);
				}
				MoveUp(path, GetLastY(path) - endY, false);
				break;
			case DirectionEast:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				MoveRight(path, targetBox.X + targetBox.Width - startX + minimumDistance, true);
				MoveDown(path, endY - GetLastY(path), false);
				MoveLeft(path, GetLastX(path) - endX, false);
				break;
			case DirectionWest:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				if (FitsBetween(gapStart, gapEnd, channel))
				{
					MoveRight(path, sourceBox.X + sourceBox.Width + minimumDistance - startX, true);
				}
				else
				{
					MoveLeft(path, startX - sourceBox.X + minimumDistance, true);
				}
				MoveDown(path, endY - GetLastY(path), false);
				MoveRight(path, endX - GetLastX(path), false);
				break;
			}
			break;
		}
		// Target right of the source with overlapping y spans; mirror of the PositionLeft case.
		case PositionRight:
		{
			double sourceTopDistance = startY - sourceBox.Y;
			double targetTopDistance = startY - targetBox.Y;
			double verticalGap = startY - endY;
			double gapStart = sourceBox.X + sourceBox.Width;
			double gapEnd = targetBox.X;
			double channel = gridRoutingEnabled ? SnapToGrid(sourceBox.X + sourceBox.Width + minimumDistance, true, true) : sourceBox.X + sourceBox.Width + minimumDistance;
			switch (targetDirection) {
			case DirectionSouth:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				if (FitsBetween(gapStart, gapEnd, channel))
				{
					MoveRight(path, sourceBox.X + sourceBox.Width - startX + minimumDistance, true);
					MoveDown(path, targetBox.Y + targetBox.Height + minimumDistance - GetLastY(path), true);
				}
				else
				{
					MoveLeft(path, startX - sourceBox.X + minimumDistance, true);
					if (sourceBox.Y + sourceBox.Height + minimumDistance > targetBox.Y + targetBox.Height)
					{
						MoveDown(path, sourceBox.Y + sourceBox.Height + minimumDistance - GetLastY(path), true);
					}
					else
					{
						MoveDown(path, targetBox.Y + targetBox.Height + minimumDistance - GetLastY(path), true);
					}
				}
				MoveRight(path, endX - GetLastX(path), false);
				MoveUp(path, GetLastY(path) - endY, false);
				break;
			case DirectionEast:
				if (sourceTopDistance > targetTopDistance)
				{
					MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				}
				else
				{
					MoveUp(path, startY - targetBox.Y + minimumDistance, true);
				}
				MoveRight(path, targetBox.X + targetBox.Width - startX + minimumDistance, true);
				MoveDown(path, endY - GetLastY(path), false);
				MoveLeft(path, GetLastX(path) - endX, false);
				break;
			case DirectionWest:
				if (verticalGap >= sourceTopDistance + minimumDistance)
				{
					MoveUp(path, verticalGap, false);
					MoveRight(path, endX - startX, false);
				}
				else
				{
					MoveUp(path, sourceTopDistance + minimumDistance, true);
					if (FitsBetween(gapStart, gapEnd, channel))
					{
						MoveRight(path, sourceBox.X + sourceBox.Width + minimumDistance - GetLastX(path), true);
					}
					else
					{
						// Without room for the channel, the route descends through the middle of
						// the gap between the source's right edge and the target's left edge.
						double gap = targetBox.X - (sourceBox.X + sourceBox.Width);
						MoveRight(path, targetBox.X - 0.5 * gap - GetLastX(path), false);
					}
					MoveDown(path, endY - GetLastY(path), false);
					MoveRight(path, endX - GetLastX(path), false);
				}
				break;
			case DirectionNorth:
				if (sourceTopDistance > targetTopDistance)
				{
					MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				}
				else
				{
					MoveUp(path, startY - targetBox.Y + minimumDistance, true);
				}
				MoveRight(path, endX - startX, false);
				MoveDown(path, endY - GetLastY(path), false);
				break;
			}
			break;
		}
		case PositionSameNode:
		{
			// Loops keep half the smaller box side away from the node. Example: a 60 x 40 node
			// gives 20.
			double loopDistance = System.Math.Min(sourceBox.Height, sourceBox.Width) / 2;
			MoveUp(path, startY - sourceBox.Y + loopDistance, true);
			switch (targetDirection) {
			case DirectionNorth:
			{
				double horizontalOffset = startX - endX;
				// When both ends share an x, the route moves left to the box's left edge before
				// descending, rather than straight back down its own rising segment.
				if (horizontalOffset == 0)
				{
					MoveLeft(path, startX - sourceBox.X, false);
				}
				else
				{
					MoveLeft(path, horizontalOffset, false);
				}
				MoveDown(path, endY - GetLastY(path), false);
				break;
			}
			case DirectionSouth:
				MoveLeft(path, startX - sourceBox.X + loopDistance, true);
				MoveDown(path, sourceBox.Y + sourceBox.Height + loopDistance - GetLastY(path), true);
				MoveRight(path, endX - GetLastX(path), false);
				MoveUp(path, GetLastY(path) - endY, false);
				break;
			case DirectionEast:
				MoveRight(path, sourceBox.X + sourceBox.Width - startX + loopDistance, true);
				MoveDown(path, endY - GetLastY(path), false);
				MoveLeft(path, GetLastX(path) - endX, false);
				break;
			case DirectionWest:
				MoveLeft(path, startX - sourceBox.X + loopDistance, true);
				MoveDown(path, endY - GetLastY(path), false);
				MoveRight(path, endX - GetLastX(path), false);
				break;
			}
			break;
		}
		// Target below the source with overlapping x spans. The right-space values measure how far
		// each box extends right of the start x.
		case PositionBelow:
		{
			double sourceRightSpace = sourceBox.X + sourceBox.Width - startX;
			double targetRightSpace = targetBox.X + targetBox.Width - startX;
			double horizontalGap = endX - startX;
			double gapStart = sourceBox.Y + sourceBox.Height;
			double gapEnd = targetBox.Y;
			double channel = gridRoutingEnabled ? SnapToGrid(sourceBox.Y + sourceBox.Height + minimumDistance, true, true) : sourceBox.Y + sourceBox.Height + minimumDistance;
			switch (targetDirection) {
			case DirectionEast:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				// Going around the right of whichever box reaches farther keeps both boxes to the
				// left of the descending segment.
				MoveRight(path, System.Math.Max(targetRightSpace, sourceRightSpace) + minimumDistance, true);
				MoveDown(path, endY - GetLastY(path), false);
				MoveLeft(path, GetLastX(path) - endX, false);
				break;
			case DirectionNorth:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				// If the target port lies more than minimumDistance right of the source's right
				// edge, the route can go straight across and drop into it.
				if (horizontalGap > sourceRightSpace + minimumDistance)
				{
					MoveRight(path, horizontalGap, false);
					MoveDown(path, endY - GetLastY(path), false);
				}
				else
				{
					MoveRight(path, sourceRightSpace + minimumDistance, true);
					if (FitsBetween(gapStart, gapEnd, channel))
					{
						MoveDown(path, sourceBox.Y + sourceBox.Height + minimumDistance - GetLastY(path), true);
					}
					else
					{
						double gap = targetBox.Y - (sourceBox.Y + sourceBox.Height);
						MoveDown(path, sourceBox.Y + sourceBox.Height + 0.5 * gap - GetLastY(path), false);
					}
					MoveLeft(path, GetLastX(path) - endX, false);
					MoveDown(path, endY - GetLastY(path), false);
				}
				break;
			case DirectionSouth:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				if (targetRightSpace > sourceRightSpace)
				{
					MoveRight(path, targetRightSpace + minimumDistance, true);
				}
				else
				{
					MoveRight(path, sourceRightSpace + minimumDistance, true);
				}
				MoveDown(path, targetBox.Y + targetBox.Height + minimumDistance - GetLastY(path), true);
				MoveLeft(path, GetLastX(path) - endX, false);
				MoveUp(path, GetLastY(path) - endY, false);
				break;
			case DirectionWest:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				if (targetRightSpace > sourceRightSpace)
				{
					MoveRight(path, targetRightSpace + minimumDistance, true);
				}
				else
				{
					MoveRight(path, sourceRightSpace + minimumDistance, true);
				}
				MoveDown(path, targetBox.Y + targetBox.Height + minimumDistance - GetLastY(path), true);
				MoveLeft(path, GetLastX(path) - targetBox.X + minimumDistance, true);
				MoveUp(path, GetLastY(path) - endY, false);
				MoveRight(path, endX - GetLastX(path), false);
				break;
			}
			break;
		}
		// Target below and left of the source, with no overlap on either axis. The channel is a
		// vertical lane left of the source, snapped left on a grid.
		case PositionBelowLeft:
		{
			double gapStart = targetBox.X + targetBox.Width;
			double gapEnd = sourceBox.X;
			double channel = gridRoutingEnabled ? SnapToGrid(sourceBox.X - minimumDistance, false, true) : sourceBox.X - minimumDistance;
			switch (targetDirection) {
			case DirectionNorth:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				MoveLeft(path, startX - endX, false);
				MoveDown(path, endY - GetLastY(path), false);
				break;
			case DirectionWest:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				MoveLeft(path, startX - targetBox.X + minimumDistance, true);
				MoveDown(path, endY - GetLastY(path), false);
				MoveRight(path, endX - GetLastX(path), false);
				break;
			case DirectionEast:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				if (FitsBetween(gapStart, gapEnd, channel))
				{
					MoveLeft(path, startX - sourceBox.X + minimumDistance, true);
				}
				else
				{
					MoveRight(path, sourceBox.X + sourceBox.Width - startX + minimumDistance, true);
				}
				MoveDown(path, endY - GetLastY(path), false);
				MoveLeft(path, GetLastX(path) - endX, false);
				break;
			case DirectionSouth:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				if (FitsBetween(gapStart, gapEnd, channel))
				{
					MoveLeft(path, startX - sourceBox.X + minimumDistance, true);
				}
				else
				{
					MoveRight(path, sourceBox.X + sourceBox.Width - startX + minimumDistance, true);
				}
				MoveDown(path, minimumDistance + targetBox.Y + targetBox.Height - GetLastY(path), true);
				MoveLeft(path, GetLastX(path) - endX, false);
				MoveUp(path, GetLastY(path) - endY, false);
				break;
			}
			break;
		}
		// Target above and right of the source, with no overlap on either axis. The channel is a
		// horizontal lane above the source, snapped up on a grid.
		case PositionAboveRight:
		{
			double gapStart = targetBox.Y + targetBox.Height;
			double gapEnd = sourceBox.Y;
			double channel = gridRoutingEnabled ? SnapToGrid(sourceBox.Y - minimumDistance, false, false) : sourceBox.Y - minimumDistance;
			switch (targetDirection) {
			case DirectionNorth:
				MoveUp(path, startY - targetBox.Y + minimumDistance, true);
				MoveRight(path, endX - startX, false);
				MoveDown(path, endY - GetLastY(path), false);
				break;
			case DirectionSouth:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				if (FitsBetween(gapStart, gapEnd, channel))
				{
					MoveRight(path, endX - startX, false);
					MoveUp(path, GetLastY(path) - endY, false);
				}
				else
				{
					MoveLeft(path, startX - sourceBox.X + minimumDistance, true);
					MoveDown(path, sourceBox.Y + sourceBox.Height + minimumDistance - GetLastY(path), true);
					MoveRight(path, endX - GetLastX(path), false);
					MoveUp(path, GetLastY(path) - endY, false);
				}
				break;
			case DirectionEast:
				MoveUp(path, startY - sourceBox.Y + minimumDistance, true);
				if (FitsBetween(gapStart, gapEnd, channel))
				{
					MoveRight(path, targetBox.X + targetBox.Width - startX + minimumDistance, true);
					MoveUp(path, GetLastY(path) - endY, false);
				}
				else
				{
					MoveLeft(path, startX - sourceBox.X + minimumDistance, true);
					MoveDown(path, sourceBox.Y + sourceBox.Height + minimumDistance - GetLastY(path), true);
					MoveRight(path, targetBox.X + targetBox.Width + minimumDistance - GetLastX(path), true);
					MoveUp(path, GetLastY(path) - endY, false);
				}
				MoveLeft(path, GetLastX(path) - endX, false);
				break;
			case DirectionWest:
				MoveUp(path, startY - endY, false);
				MoveRight(path, endX - startX, false);
				break;
			}
			break;
		}
		}
		// Maps points back from the rotated frame with the inverse matrix. In the west case the
		// formula gives (X, Y) = (y, -x), which undoes the (x, y) to (-y, x) rotation.
		for (zaldaNia.jalsaTro.Algorithms.LinkedNode cell = path.FirstCell; cell != null; cell = cell.Previous())
		{
			zaldaNia.jalsaTro.Algorithms.Geometry.Point2D point = (zaldaNia.jalsaTro.Algorithms.Geometry.Point2D) cell.Info;
			cell.Info = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(point.XValue * transform[0] + point.YValue * transform[1], point.XValue * transform[2] + point.YValue * transform[3]);
		}
		return path;
	}

	/// <summary>
	/// Sums the cost terms. Self-loops drop the length and monotony terms and add the self-loop
	/// term instead. Example: a 4-point non-loop path of length 100, bend cost 1, no crossings,
	/// free ports and style 0 costs 0.99 + 2 = 2.99.
	/// </summary>
	protected virtual double CalculatePathCost(zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList path, PortCandidate spc, PortCandidate tpc)
	{
		double pathLengthGraph = GetLengthRatioCost(edge, path, spc, tpc);
		double bendCostGraph = GetBendCost(edge, path, spc, tpc);
		double edgeCrossingCosts = GetCrossingCost(edge, path, spc, tpc);
		double directCostGraph = GetSelfLoopCost(edge, path, spc, tpc);
		double portCostGraph = GetPortCost(edge, path, spc, tpc);
		if (edge.SelfLoop)
		{
			return bendCostGraph + edgeCrossingCosts + directCostGraph + portCostGraph;
		}
		else
		{
			double gridCostGraph = 0;
			// Style 0 skips the monotony check; otherwise a path that fails the required monotony
			// gets NotOnGridCost.
			if (routingStyle != 0)
			{
				sbyte monotony = GetMonotony(path, spc, tpc);
				if (RequiresVerticalMonotony() && monotony != 1 && monotony != 3)
				{
					gridCostGraph = NotOnGridCost;
				}
				else if (RequiresHorizontalMonotony() && monotony != 2 && monotony != 3)
				{
					gridCostGraph = NotOnGridCost;
				}
			}
			return pathLengthGraph + bendCostGraph + edgeCrossingCosts + portCostGraph + gridCostGraph;
		}
	}
	/// <summary>
	/// Counts segments per direction. Returns 1 for vertical monotony, 2 for horizontal, 3 for both
	/// and 0 for neither. For a port with direction Any, the first or last segment must also match
	/// the axis. The tests run in order, so a path monotone both ways whose ends suit vertical
	/// monotony returns 1, not 3.
	/// </summary>
	private sbyte GetMonotony(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList path, PortCandidate sourcePc, PortCandidate targetPc)
	{
		int[] counters = new int[4];
		zaldaNia.jalsaTro.Algorithms.Geometry.Point2D lastPoint = null;
		PathSegment firstSegment = null;
		PathSegment lastSegment = null;
		zaldaNia.jalsaTro.Algorithms.ICursor pointCursor = path.Cursor();
		while (pointCursor.Ok)
		{
			zaldaNia.jalsaTro.Algorithms.Geometry.Point2D point = (zaldaNia.jalsaTro.Algorithms.Geometry.Point2D) pointCursor.Current;
			if (lastPoint != null)
			{
				PathSegment current = new PathSegment(lastPoint, point);
				counters[current.GetDirectionCode()]++;
				if (firstSegment == null)
				{
					firstSegment = current;
				}
				lastSegment = current;
			}
			lastPoint = point;
			pointCursor.Next();
		}
		// A path is vertically monotone if it never has both an upward and a downward segment.
		// Example: up, right, up counts 2 up and 1 right, so it is monotone in both directions.
		bool verticallyMonotone = counters[SegmentUp] == 0 || counters[SegmentDown] == 0;
		bool horizontallyMonotone = counters[SegmentLeft] == 0 || counters[SegmentRight] == 0;
		if (verticallyMonotone
		    && (sourcePc.Direction != PortDirections.Any || firstSegment.IsVertical())
		    && (targetPc.Direction != PortDirections.Any || lastSegment.IsVertical()))
		{
			return 1;
		}
		if (horizontallyMonotone
		    && (sourcePc.Direction != PortDirections.Any || !firstSegment.IsVertical())
		    && (targetPc.Direction != PortDirections.Any || !lastSegment.IsVertical()))
		{
			return 2;
		}
		if (verticallyMonotone && horizontallyMonotone)
		{
			return 3;
		}
		return 0;
	}

	/// <summary>
	/// Sum of the two candidates' own costs, so costlier candidates lose ties against cheaper ones.
	/// </summary>
	protected virtual double GetPortCost(zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList path, PortCandidate spc, PortCandidate tpc)
	{
		return spc.Cost + tpc.Cost;
	}

	/// <summary>
	/// Counts every interior point as a bend. Example: a 4-point path with bend cost 1 costs 2.
	/// </summary>
	protected virtual double GetBendCost(zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList path, PortCandidate spc, PortCandidate tpc)
	{
		return bendCost * (path.Count - 2);
	}

	/// <summary>
	/// Penalises a self-loop that leaves and enters on the same side by one bend plus one.
	/// </summary>
	protected virtual double GetSelfLoopCost(zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList path, PortCandidate spc, PortCandidate tpc)
	{
		if (spc.Direction == tpc.Direction && edge.Target == edge.Source)
		{
			return bendCost + 1;
		}
		return 0;
	}

	/// <summary>
	/// Returns 1 - 1/length, which grows toward 1 as routes lengthen and stays small next to bend
	/// and crossing weights. Example: length 50 gives 0.98; lengths under 1 give negative values.
	/// </summary>
	protected virtual double GetLengthRatioCost(zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList path, PortCandidate spc, PortCandidate tpc)
	{
		double routeLength = 0;
		
		zaldaNia.jalsaTro.Algorithms.Geometry.Point2D previousPoint = null;
		zaldaNia.jalsaTro.Util.IIterator pathIterator = path.GetIterator();
		while (pathIterator.HasNext)
		{
			zaldaNia.jalsaTro.Algorithms.Geometry.Point2D point = (zaldaNia.jalsaTro.Algorithms.Geometry.Point2D) pathIterator.Next();
			if (previousPoint != null)
			{
				routeLength += previousPoint.DistanceTo(point);
			}
			previousPoint = point;
		}
		if (routeLength > 0)
		{
			return 1.0 - 1.0 / routeLength;
		}
		return 0;
	}

	/// <summary>
	/// Skipped entirely when all three crossing weights are zero. Vertical segments are queried in
	/// xEvents at their x; horizontal ones in yEvents at their y. Any segment that is neither
	/// within Epsilon throws InvalidOperationException.
	/// </summary>
	protected virtual double GetCrossingCost(zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList path, PortCandidate spc, PortCandidate tpc)
	{
		double coloringCost = 0;
		if (EdgeCrossingCost != 0 || EdgeOverlapCost != 0 || NodeCrossingCost != 0)
		{
			
			zaldaNia.jalsaTro.Algorithms.Geometry.Point2D previousPoint = null;
			zaldaNia.jalsaTro.Util.IIterator pathIterator = path.GetIterator();
			while (pathIterator.HasNext)
			{
				zaldaNia.jalsaTro.Algorithms.Geometry.Point2D point = (zaldaNia.jalsaTro.Algorithms.Geometry.Point2D) pathIterator.Next();
				if (previousPoint != null)
				{
					// A fresh stamp per segment stops stamps left by earlier segments from hiding
					// obstacles.
					crossingStamp++;
					if (System.Math.Abs(point.X - previousPoint.X) <= Epsilon)
					{
						coloringCost = this.AddCrossingCosts(edge, coloringCost, xEvents, point.X, System.Math.Min(point.Y, previousPoint.Y), System.Math.Max(point.Y, previousPoint.Y));
					}
					else if (System.Math.Abs(point.Y - previousPoint.Y) <= Epsilon)
					{
						coloringCost = this.AddCrossingCosts(edge, coloringCost, this.yEvents, point.Y, System.Math.Min(point.X, previousPoint.X), System.Math.Max(point.X, previousPoint.X));
					}
					else
					{
						throw new System.InvalidOperationException("Edge is not routed orthogonally!");
					}
				}
				previousPoint = point;
			}
		}
		return coloringCost;
	}
	/// <summary>
	/// Walks backward from the last event at or before x. Closing events stamp their obstacle so
	/// its earlier opening is skipped. Each opening of an unstamped obstacle is open at x, so its
	/// cost is added. The walk stops once as many openings as the start event's openEventCount have
	/// been counted, or at the list start.
	/// </summary>
	private double AddCrossingCosts(zaldaNia.jalsaTro.Algorithms.Edge thisEdge, double coloringCost, zaldaNia.jalsaTro.Util.IList sweepEvents, double x, double s, double e)
	{
		int i = FindEventIndex(x, sweepEvents) - 1;
		if (i >= 0)
		{
			OrthogonalPatternEdgeRouter.SweepEvent xEvent = (OrthogonalPatternEdgeRouter.SweepEvent) sweepEvents.Get(i);
			// The count after event i equals the number of obstacles open at x, so it bounds how
			// many openings the walk must find.
			int remaining = xEvent.openEventCount;
			while (remaining != 0 && xEvent != null)
			{
				if (xEvent.isOpening)
				{
					if (xEvent.obstacle.Index != crossingStamp)
					{
						coloringCost += xEvent.obstacle.ComputeCost(thisEdge, x, s, e, this);
						remaining--;
					}
				}
				else
				{
					xEvent.obstacle.Index = crossingStamp;
				}
				if (i > 0)
				{
					xEvent = (OrthogonalPatternEdgeRouter.SweepEvent) sweepEvents.Get(--i);
				}
				else
				{
					xEvent = null;
				}
			}
		}

		return coloringCost;
	}

	/// <summary>
	/// Binary search for the first event after x. Events at exactly x count as before it when
	/// opening and after it when closing, so obstacles that end exactly at x still count as open
	/// there. Example: x2 values 10 open, 20 open, 20 close, 30 close with x = 20 return 2.
	/// </summary>
	private int FindEventIndex(double x, zaldaNia.jalsaTro.Util.IList events)
	{
		if (!events.Empty)
		{
			// If even the first event lies after x, nothing is open and the caller's index becomes
			// -1.
			if (((OrthogonalPatternEdgeRouter.SweepEvent) events.Get(0)).x2 > x)
			{
				return 0;
			}
			int from = 0;
			int to = events.Count;
			int index;
			do
			{
				index = (from + to) / 2;
				OrthogonalPatternEdgeRouter.SweepEvent sweepEvent = (OrthogonalPatternEdgeRouter.SweepEvent) events.Get(index);
				if (sweepEvent.x2 < x)
				{
					from = index;
				}
				else if (sweepEvent.x2 > x)
				{
					to = index;
				}
				else if (sweepEvent.isOpening)
				{
					from = index;
				}
				else
				{
					to = index;
				}
			} while (to - from > 1);
			return to;
		}
		return 0;
	}

	/// <summary>
	/// Binary search for the position after all events that compare equal to or less than x.
	/// Example: a closing at 20 inserted into 10 open, 20 open, 20 close, 30 close goes to index 3.
	/// </summary>
	private int FindInsertIndex(OrthogonalPatternEdgeRouter.SweepEvent x, zaldaNia.jalsaTro.Util.IList events)
	{
		if (!events.Empty)
		{
			if (((OrthogonalPatternEdgeRouter.SweepEvent) events.Get(0)).CompareTo(x) > 0)
			{
				return 0;
			}
			if (((OrthogonalPatternEdgeRouter.SweepEvent) events.Get(events.Count - 1)).CompareTo(x) < 0)
			{
				return events.Count;
			}
			int from = 0;
			int to = events.Count;
			int index;
			do
			{
				index = (from + to) / 2;
				OrthogonalPatternEdgeRouter.SweepEvent sweepEvent = (OrthogonalPatternEdgeRouter.SweepEvent) events.Get(index);
				if (sweepEvent.CompareTo(x) > 0)
				{
					to = index;
				}
				else
				{
					from = index;
				}
			} while (to - from > 1);
			return to;
		}
		return 0;
	}

	/// <summary>
	/// True when coordinate keeps at least minimumDistance from both sn and tn, which needs a gap
	/// of at least twice that distance.
	/// </summary>
	private bool FitsBetween(double sn, double tn, double coordinate)
	{
		return coordinate - sn >= minimumDistance && tn - coordinate >= minimumDistance;
	}

	private double GetLastX(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList path)
	{
		return ((zaldaNia.jalsaTro.Algorithms.Geometry.Point2D) path.Last).X;
	}

	private double GetLastY(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList path)
	{
		return ((zaldaNia.jalsaTro.Algorithms.Geometry.Point2D) path.Last).Y;
	}

	/// <summary>
	/// Places a free candidate at the centre of the given side of the box, as an offset from the
	/// box centre. With grid routing on, the offset along that side moves to the nearest grid line.
	/// </summary>
	private PortCandidate CreateGridAlignedCandidate(PortCandidate pc, zaldaNia.jalsaTro.Layout.INodeLayout nodeCoord, int side)
	{
		double offsetX;
		double offsetY;
		switch (side) {
		case DirectionSouth:
			if (!gridRoutingEnabled)
			{
				offsetX = 0;
			}
			else
			{
				offsetX = GetGridOffset(nodeCoord.X + 0.5 * nodeCoord.Width, true);
			}
			offsetY = nodeCoord.Height * 0.5;
			break;
		case DirectionEast:
			offsetX = nodeCoord.Width * 0.5;
			if (!gridRoutingEnabled)
			{
				offsetY = 0;
			}
			else
			{
				offsetY = GetGridOffset(nodeCoord.Y + 0.5 * nodeCoord.Height, false);
			}
			break;
		case DirectionWest:
			offsetX = -nodeCoord.Width * 0.5;
			if (!gridRoutingEnabled)
			{
				offsetY = 0;
			}
			else
			{
				offsetY = GetGridOffset(nodeCoord.Y + 0.5 * nodeCoord.Height, false);
			}
			break;
		default:
			if (!gridRoutingEnabled)
			{
				offsetX = 0;
			}
			else
			{
				offsetX = GetGridOffset(nodeCoord.X + 0.5 * nodeCoord.Width, true);
			}
			offsetY = -nodeCoord.Height * 0.5;
			break;
		}
		return PortCandidate.Create(offsetX, offsetY, pc.Direction, pc.Cost);
	}

	/// <summary>
	/// Returns the shift from a coordinate to the nearest grid line measured from gridOrigin; ties
	/// go to the higher line. Example: origin 0, width 10 and coordinate 23 give -3; a coordinate
	/// on a line gives 0.
	/// </summary>
	private double GetGridOffset(double coordinateValue, bool onX)
	{
		if (this.gridRoutingEnabled && this.gridWidth > 0)
		{
			double origin = onX ? this.gridOrigin.X : this.gridOrigin.Y;
			double leftDiff = System.Math.Floor((coordinateValue - origin) / this.gridWidth) * this.gridWidth + origin - coordinateValue;
			double rightDiff = System.Math.Ceiling((coordinateValue - origin) / this.gridWidth) * this.gridWidth + origin - coordinateValue;
			if (System.Math.Abs(leftDiff) < System.Math.Abs(rightDiff))
			{
				return leftDiff;
			}
			return rightDiff;
		}
		return 0;
	}
	/// <summary>
	/// When the x spans overlap or touch, the y order decides Below or Above, using the top edges
	/// if the boxes also overlap in y. When only the y spans overlap, the x order decides Right or
	/// Left. Otherwise the top-left corners choose a diagonal code.
	/// </summary>
	private sbyte GetRelativePosition(INodeLayout sourceBox, INodeLayout targetBox)
	{
		double sourceX = sourceBox.X;
		double sourceY = sourceBox.Y;
		double sourceWidth = sourceBox.Width;
		double sourceHeight = sourceBox.Height;
		double targetX = targetBox.X;
		double targetY = targetBox.Y;
		double targetWidth = targetBox.Width;
		double targetHeight = targetBox.Height;
		bool targetIsRight = sourceX < targetX ? sourceX + sourceWidth < targetX : false;
		bool targetIsLeft = sourceX > targetX ? sourceX > targetX + targetWidth : false;
		bool targetIsBelow = sourceY < targetY ? sourceY + sourceHeight < targetY : false;
		bool targetIsAbove = sourceY > targetY ? sourceY > targetY + targetHeight : false;
		if (!targetIsRight && !targetIsLeft)
		{
			if (sourceY + sourceHeight < targetY)
			{
				return PositionBelow;
			}
			if (sourceY > targetY + targetHeight)
			{
				return PositionAbove;
			}
			return sourceY < targetY ? PositionBelow : PositionAbove;
		}
		if (!targetIsBelow && !targetIsAbove)
		{
			if (sourceX + sourceWidth < targetX)
			{
				return PositionRight;
			}
			if (sourceX > targetX + targetWidth)
			{
				return PositionLeft;
			}
			return sourceX < targetX ? PositionRight : PositionLeft;
		}
		if (sourceX < targetX)
		{
			if (sourceY < targetY)
			{
				return PositionBelowRight;
			}
			if (sourceY > targetY)
			{
				return PositionAboveRight;
			}
		}
		else if (sourceX > targetX)
		{
			if (sourceY < targetY)
			{
				return PositionBelowLeft;
			}
			if (sourceY > targetY)
			{
				return PositionAboveLeft;
			}
		}
		return PositionBelow;
	}
	/// <summary>
	/// Flags are indexed north, east, south, west. Only the first set side in that order is kept,
	/// so 15 becomes north alone.
	/// </summary>
	private static bool[] ToSideFlags(int directions)
	{
		bool[] bools = new bool[4];
		if ((directions & DirectionNorth) != 0)
		{
			bools[0] = true;
		}
		else if ((directions & DirectionEast) != 0)
		{
			bools[1] = true;
		}
		else if ((directions & DirectionSouth) != 0)
		{
			bools[2] = true;
		}
		else if ((directions & DirectionWest) != 0)
		{
			bools[3] = true;
		}
		return bools;
	}

	/// <summary>
	/// Inverse of ToSideFlags; only the first set flag is turned back into a bit.
	/// </summary>
	private static int FromSideFlags(bool[] bools)
	{
		int value = 0;
		if (bools[0])
		{
			value |= DirectionNorth;
		}
		else if (bools[1])
		{
			value |= DirectionEast;
		}
		else if (bools[2])
		{
			value |= DirectionSouth;
		}
		else if (bools[3])
		{
			value |= DirectionWest;
		}
		return value;
	}

	/// <summary>
	/// Moves the single set flag by the rotation step; unknown angles throw. Example: west (8) is
	/// flag 3, and a clockwise step gives index 0, north (1).
	/// </summary>
	private int RotateDirection(int directions, sbyte angle)
	{
		bool[] bools = ToSideFlags(directions);
		for (int i = 0; i < bools.Length; i++)
		{
			bool isSet = bools[i];
			if (!isSet)
			{
				continue; 
			}
			int destIndex = 0;
			switch (angle) {
			case RotateCounterClockwise:
				destIndex = (i + 3) % bools.Length;
				break;
			case RotateClockwise:
				destIndex = (i + 1) % bools.Length;
				break;
			case RotateHalfTurn:
				destIndex = (i + 2) % bools.Length;
				break;
			default:
				throw new System.ArgumentException("Undefined angle given: " + angle);
			}
			bools[destIndex] = true;
			bools[i] = false;
			break;
		}
		return FromSideFlags(bools);
	}
	/// <summary>
	/// Rounds a coordinate to a grid line measured from rotatedGridOrigin, up or down as asked;
	/// without grid routing the value is returned as is. Example: origin 0, width 10 and value 23
	/// give 30 rounding up and 20 rounding down.
	/// </summary>
	private double SnapToGrid(double value, bool roundUp, bool onX)
	{
		if (gridRoutingEnabled)
		{
			if (roundUp)
			{
				if (onX)
				{
					return Math.Ceiling((value - rotatedGridOrigin.X) / gridWidth) * gridWidth + rotatedGridOrigin.X;
				}
				else
				{
					return Math.Ceiling((value - rotatedGridOrigin.Y) / gridWidth) * gridWidth + rotatedGridOrigin.Y;
				}
			}
			else
			{
				if (onX)
				{
					return Math.Floor((value - rotatedGridOrigin.X) / gridWidth) * gridWidth + rotatedGridOrigin.X;
				}
				else
				{
					return Math.Floor((value - rotatedGridOrigin.Y) / gridWidth) * gridWidth + rotatedGridOrigin.Y;
				}
			}
		}
		return value;
	}

	/// <summary>
	/// Appends a point distance lower; a snapped move rounds the new y up, away from the start.
	/// </summary>
	private void MoveDown(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList path, double distance, bool snap)
{
	double x = GetLastX(path);
	double y = GetLastY(path);
	double newY;
	if (snap && gridRoutingEnabled)
	{
		newY = SnapToGrid(y + distance, true, false);
	}
	else
	{
		newY = y + distance;
	}
	path.Add(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(x, newY));
	}
	
	/// <summary>
	/// Appends a point distance to the left; a snapped move rounds the new x down.
	/// </summary>
	private void MoveLeft(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList path, double distance, bool snap)
	{
		double x = GetLastX(path);
		double y = GetLastY(path);
		double newX;
		if (snap && gridRoutingEnabled)
		{
			newX = SnapToGrid(x - distance, false, true);
		}
		else
		{
			newX = x - distance;
		}
		path.Add(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(newX, y));
		}

	/// <summary>
	/// Appends a point distance to the right; a snapped move rounds the new x up.
	/// </summary>
	private void MoveRight(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList path, double distance, bool snap)
	{
		double x = GetLastX(path);
		double y = GetLastY(path);
		double newX;
		if (snap && gridRoutingEnabled)
		{
			newX = SnapToGrid(x + distance, true, true);
		}
		else
		{
			newX = x + distance;
		}
		path.Add(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(newX, y));
		}
	
	/// <summary>
	/// Appends a point distance higher; a snapped move rounds the new y down, since y grows
	/// downward.
	/// </summary>
	private void MoveUp(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList path, double distance, bool snap)
	{
		double x = GetLastX(path);
		double y = GetLastY(path);
		double newY;
		if (snap && gridRoutingEnabled)
		{
			newY = SnapToGrid(y - distance, false, false);
		}
		else
		{
			newY = y - distance;
		}
		path.Add(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(x, newY));
		}
	/// <summary>
	/// Appends an opening and a closing event for one fixed edge segment without keeping the list
	/// sorted; SweepEvents sorts afterward.
	/// </summary>
	private void AddSegmentEvents(zaldaNia.jalsaTro.Util.IList events, double x1, double y1, double x2, double y2)
	{
		ObstacleObject graphicalObject = new EdgeObstacle(x1, y1, x2, y2);
		SweepEvent startEvent = new OrthogonalPatternEdgeRouter.SweepEvent(true, x1, System.Math.Min(y1, y2), System.Math.Max(y1, y2), graphicalObject);
		SweepEvent endEvent = new OrthogonalPatternEdgeRouter.SweepEvent(false, x2, System.Math.Min(y1, y2), System.Math.Max(y1, y2), graphicalObject);
		events.Add(startEvent);
		events.Add(endEvent);
	}

	/// <summary>
	/// Sorts the list, then walks it while tracking the set of open obstacles, the current open
	/// count and the summed age of open obstacles. Each event stores the open count after it, which
	/// AddCrossingCosts uses as its stopping bound. Each obstacle's Index holds the position of its
	/// latest opening.
	/// </summary>
	private void SweepEvents(zaldaNia.jalsaTro.Util.IList events)
	{
		zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Sort(events, null);
		zaldaNia.jalsaTro.Util.ISet openObstacles = new NodeSet();
		int openEventCount = 0;
		int openTotal = 0;
		double currentX = double.MinValue;
		int i = 0;
		while (i < events.Count)
		{
			SweepEvent eo = (SweepEvent) events.Get(i);
			// Splits only at a new sweep position, so long-open obstacles are closed and reopened
			// here; a later backward walk then reaches their opening sooner.
			if (eo.x2 > currentX && openTotal > maxOpenEventTotal)
			{
				zaldaNia.jalsaTro.Util.IList removed = new ObjectList();
				zaldaNia.jalsaTro.Util.IIterator graphicalObjects = openObstacles.GetIterator();
				while (graphicalObjects.HasNext)
				{
					ObstacleObject graphicalObject = (ObstacleObject) graphicalObjects.Next();
					if (i - graphicalObject.Index <= maxOpenSpan)
					{
						continue; 
					}
					removed.Add(graphicalObject);
					SweepEvent closeEvent = graphicalObject.CreateEvent(false, eo.x2);
					closeEvent.openEventCount = --openEventCount;
					// The synthetic closing goes before the current event, and i advances past it
					// so the walk stays on the same event.
					events.Add(i, closeEvent);
					// The running total is reduced by the number of events this obstacle stayed
					// open for, taken from graphicalObject's index.
					openTotal -= i - graphicalObject.Index;
					i++;
				}
				// Removed obstacles are reopened at the same position right after the synthetic
				// closings, and stay in the open set throughout.
				for (int j = removed.Count - 1; j >= 0; j--)
				{
					ObstacleObject graphicalObject = (ObstacleObject) removed.Get(j);
					SweepEvent openEvent = graphicalObject.CreateEvent(true, eo.x2);
					openEvent.openEventCount = ++openEventCount;
					events.Add(i, openEvent);
					graphicalObject.Index = i;
					i++;
					openTotal += openEventCount;
				}
			}
			currentX = eo.x2;
			if (eo.isOpening)
			{
				openObstacles.Add(eo.obstacle);
				eo.obstacle.Index = i;
				openEventCount++;
			}
			else
			{
				openObstacles.Remove(eo.obstacle);
				// Subtracts the obstacle's age and resets its Index; together with adding the open
				// count at each step, openTotal stays the sum of ages of open obstacles.
				openTotal -= i - eo.obstacle.Index;
				eo.obstacle.Index = 0;
				openEventCount--;
			}
			openTotal += openEventCount;
			eo.openEventCount = openEventCount;
			i++;
		}
	}
	/// <summary>
	/// Adds every segment of a stored path to both lists: as is to xEvents, and with x and y
	/// swapped to yEvents.
	/// </summary>
	private void AddPathEvents(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList path)
	{
		zaldaNia.jalsaTro.Algorithms.Geometry.Point2D previousPoint = null;
		zaldaNia.jalsaTro.Util.IIterator ienumerator = path.GetIterator();
		while (ienumerator.HasNext)
		{
			zaldaNia.jalsaTro.Algorithms.Geometry.Point2D point = (zaldaNia.jalsaTro.Algorithms.Geometry.Point2D) ienumerator.Next();
			if (previousPoint != null)
			{
				this.InsertSegmentEvents(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(point.YValue, point.XValue), new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(previousPoint.YValue, previousPoint.XValue), yEvents);
				this.InsertSegmentEvents(point, previousPoint, xEvents);
			}
			previousPoint = point;
		}
	}
	/// <summary>
	/// Inserts an opening and a closing event into an already sorted list while keeping the stored
	/// open counts consistent. Events between the two positions gain one open obstacle.
	/// </summary>
	private void InsertSegmentEvents(zaldaNia.jalsaTro.Algorithms.Geometry.Point2D first, zaldaNia.jalsaTro.Algorithms.Geometry.Point2D second, zaldaNia.jalsaTro.Util.IList events)
	{
		zaldaNia.jalsaTro.Algorithms.Geometry.Point2D start;
		zaldaNia.jalsaTro.Algorithms.Geometry.Point2D end;
		if (first.X <= second.X)
		{
			start = first;
			end = second;
		}
		else
		{
			start = second;
			end = first;
		}
		ObstacleObject graphicalObject = new EdgeObstacle(start.X, start.Y, end.X, end.Y);
		SweepEvent openEvent = new OrthogonalPatternEdgeRouter.SweepEvent(true, start.X, start.Y, end.Y, graphicalObject);
		SweepEvent closeEvent = new OrthogonalPatternEdgeRouter.SweepEvent(false, end.X, end.Y, start.Y, graphicalObject);
		// Both positions are computed before any insert. The closing goes in first, because
		// inserting the opening first would shift the closing's position by one.
		int closeIndex = FindInsertIndex(closeEvent, events);
		int openIndex = FindInsertIndex(openEvent, events);
		if (events.Count > closeIndex - 1 && closeIndex > 0)
		{
			SweepEvent pred = (SweepEvent) events.Get(closeIndex - 1);
			// The predecessor's count is read before the increment loop, so the closing gets the
			// count the list will show there once this segment has ended again.
			closeEvent.openEventCount = pred.openEventCount;
		}
		else
		{
			closeEvent.openEventCount = 0;
		}
		for (int i = openIndex; i < closeIndex; i++)
		{
			SweepEvent sweepEvent = (SweepEvent) events.Get(i);
			sweepEvent.openEventCount++;
		}
		int previousCount;
		if (events.Count > openIndex - 1 && openIndex > 0)
		{
			SweepEvent pred = (SweepEvent) events.Get(openIndex - 1);
			previousCount = pred.openEventCount;
		}
		else
		{
			previousCount = 0;
		}
		// The opening adds one to whatever was open just before its position.
		openEvent.openEventCount = previousCount + 1;
		events.Add(closeIndex, closeEvent);
		events.Add(openIndex, openEvent);
	}

	private void ValidateEvents(zaldaNia.jalsaTro.Util.IList events)
	{
		for (int eventIndex = 1; eventIndex < events.Count; eventIndex++)
		{
			SweepEvent previousEvent = (SweepEvent) events.Get(eventIndex - 1);
			SweepEvent sweepEvent = (SweepEvent) events.Get(eventIndex);
			if (previousEvent.x2 > sweepEvent.x2)
			{
				throw new System.Exception("Ah!");
			}
		}
		int openEventsLocal = 0;
		for (int eventIndex = 0; eventIndex < events.Count; eventIndex++)
		{
			SweepEvent sweepEvent = (SweepEvent) events.Get(eventIndex);
			if (sweepEvent.isOpening)
			{
				openEventsLocal++;
			}
			else
			{
				openEventsLocal--;
			}
			if (sweepEvent.openEventCount != openEventsLocal)
			{
				throw new System.Exception("Uh!");
			}
		}
	}
	/// <summary>
	/// Directed segment between two path points, classified for GetMonotony.
	/// </summary>
	private class PathSegment
	{
		private zaldaNia.jalsaTro.Algorithms.Geometry.Point2D start;
		private zaldaNia.jalsaTro.Algorithms.Geometry.Point2D end;

		internal PathSegment(zaldaNia.jalsaTro.Algorithms.Geometry.Point2D start, zaldaNia.jalsaTro.Algorithms.Geometry.Point2D end)
		{
			this.start = start;
			this.end = end;
		}

		internal bool IsVertical()
		{
			return start.X == end.X;
		}

		internal virtual bool IsUpward()
		{
			return this.IsVertical() && start.Y > end.Y;
		}

		internal virtual bool IsDownward()
		{
			return this.IsVertical() && start.Y < end.Y;
		}

		internal virtual bool IsRightward()
		{
			return !this.IsVertical() && start.X < end.X;
		}

		internal virtual bool IsLeftward()
		{
			return !this.IsVertical() && start.X > end.X;
		}

		/// <summary>
		/// A zero-length segment is neither up, down nor left, so it counts as rightward.
		/// </summary>
		internal virtual int GetDirectionCode()
		{
			if (this.IsUpward())
			{
				return SegmentUp;
			}
			if (this.IsDownward())
			{
				return SegmentDown;
			}
			if (this.IsLeftward())
			{
				return SegmentLeft;
			}
			return SegmentRight;
		}
	}
	/// <summary>
	/// Base class for anything a sweep event can open or close. Index is shared state: SweepEvents
	/// stores the obstacle's opening position there, and AddCrossingCosts stores the current
	/// crossing stamp.
	/// </summary>
	internal abstract class ObstacleObject
	{ internal int Index;
		protected ObstacleObject()
		{}
		
		internal abstract double ComputeCost(zaldaNia.jalsaTro.Algorithms.Edge edge, double coordinate, double from, double to, OrthogonalPatternEdgeRouter owner);

		internal abstract OrthogonalPatternEdgeRouter.SweepEvent CreateEvent(bool opening, double x);
	}
	
	/// <summary>
	/// Node rectangle in the frame of one sweep list; the y list passes its coordinates with the
	/// axes swapped.
	/// </summary>
	internal class NodeObstacle : OrthogonalPatternEdgeRouter.ObstacleObject
	{
		private readonly zaldaNia.jalsaTro.Algorithms.Node node;
		private readonly double sweepStart;
		private readonly double rangeStart;
		private readonly double sweepEnd;
		private readonly double rangeEnd;
		
		internal NodeObstacle(zaldaNia.jalsaTro.Algorithms.Node node, double sweepStart, double rangeStart, double sweepSize, double rangeSize) : base()
		{
			this.node = node;
			this.sweepStart = sweepStart;
			this.rangeStart = rangeStart;
			this.sweepEnd = sweepSize + sweepStart;
			this.rangeEnd = rangeSize + rangeStart;
		}

		
		/// <summary>
		/// Returns the node crossing weight when the queried segment touches the node's rectangle,
		/// with inclusive bounds. Returns zero for the edge's own end nodes and for a group node
		/// that is the parent of either end.
		/// </summary>
		internal override double ComputeCost(zaldaNia.jalsaTro.Algorithms.Edge edge, double coordinate, double from, double to, OrthogonalPatternEdgeRouter owner)
		{
			zaldaNia.jalsaTro.Algorithms.Graph graph = edge.Graph;
			zaldaNia.jalsaTro.Algorithms.IDataAccessor groupDp = graph.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.GroupDpKey);
			zaldaNia.jalsaTro.Algorithms.IDataAccessor nodeIdDp = graph.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.NodeIdDpKey);
			zaldaNia.jalsaTro.Algorithms.IDataAccessor parentNodeIdDp = graph.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.ParentNodeIdDpKey);
			// Group exemption needs all three grouping providers; an edge may pass through the
			// group that contains its source or target.
			if (nodeIdDp != null && parentNodeIdDp != null && groupDp != null && groupDp.GetBool(node))
			{
				object nodeId = nodeIdDp.Get(node);
				object sourceParentId = parentNodeIdDp.Get(edge.Source);
				object targetParentId = parentNodeIdDp.Get(edge.Target);
				if (sourceParentId != null && sourceParentId.Equals(nodeId))
				{
					return 0;
				}
				if (targetParentId != null && targetParentId.Equals(nodeId))
				{
					return 0;
				}
			}
			if (node == edge.Source || node == edge.Target)
			{
				return 0;
			}
			if (coordinate >= this.sweepStart && coordinate <= this.sweepEnd && from <= this.rangeEnd && to >= this.rangeStart)
			{
				return owner.NodeCrossingCost;
			}
			return 0;
		}

		/// <summary>
		/// Builds an event at sweep position x over the node's cross range, used when SweepEvents
		/// splits a long-open obstacle.
		/// </summary>
		internal override OrthogonalPatternEdgeRouter.SweepEvent CreateEvent(bool opening, double x)
		{
			return new OrthogonalPatternEdgeRouter.SweepEvent(opening, x, rangeStart, rangeEnd, this);
		}

		public override string ToString()
		{
			return "NodeObject{node=" + node + '}';
		}
	}
	/// <summary>
	/// Segment of a fixed or already routed edge, stored with start x not greater than end x in the
	/// frame of its list.
	/// </summary>
	internal class EdgeObstacle : OrthogonalPatternEdgeRouter.ObstacleObject
	{
		private readonly double startX;
		private readonly double startY;
		private readonly double endX;
		private readonly double endY;
		internal EdgeObstacle(double startX, double startY, double endX, double endY) : base()
		{
			this.startX = startX;
			this.startY = startY;
			this.endX = endX;
			this.endY = endY;
		}

		public override string ToString()
		{
			return "EdgeObject{}";
		}
		
		internal override OrthogonalPatternEdgeRouter.SweepEvent CreateEvent(bool opening, double x)
		{
			return new OrthogonalPatternEdgeRouter.SweepEvent(opening, x, System.Math.Min(this.startY, this.endY), System.Math.Max(this.startY, this.endY), this);
		}

		/// <summary>
		/// Zero when the queried range lies wholly beyond both ends of this segment in the cross
		/// direction. A segment parallel to the query adds the overlap weight when the two ranges
		/// meet; a crossing segment adds the crossing weight when it meets the query range.
		/// </summary>
		internal override double ComputeCost(zaldaNia.jalsaTro.Algorithms.Edge edge, double coordinate, double from, double to, OrthogonalPatternEdgeRouter owner)
		{
			if (to < this.startY && to < this.endY)
			{
				return 0;
			}
			if (from > this.startY && from > this.endY)
			{
				return 0;
			}
			double crossingCost = owner.EdgeCrossingCost;
			if (this.endX == this.startX)
			{
				double overlapCost = owner.EdgeOverlapCost;
				if (this.endY > this.startY)
				{
					return from <= this.endY && to >= this.startY ? overlapCost : 0;
				}
				return from <= this.startY && to >= this.endY ? overlapCost : 0;
			}
			else
			{
				// For a sloped segment of a fixed edge, the y at the query coordinate is
				// interpolated; for horizontal segments the slope is 0, so y is startY.
				double um = (this.endY - this.startY) / (this.endX - this.startX);
				double y = this.startY + um * (coordinate - this.startX);
				return y <= to && y >= from ? crossingCost : 0;
			}
		}
	}
	/// <summary>
	/// One opening or closing of an obstacle at sweep position x2, covering the cross range
	/// yBegin..yEnd.
	/// </summary>
	internal class SweepEvent : System.IComparable
	{
		internal readonly bool isOpening;
		internal readonly double x2;
		internal readonly double yBegin;
		internal readonly double yEnd;
		/// <summary>
		/// Number of obstacles open directly after this event in list order; kept up to date by
		/// SweepEvents and InsertSegmentEvents.
		/// </summary>
		internal int openEventCount;
		internal readonly ObstacleObject obstacle;
		
		internal SweepEvent(bool isOpening, ObstacleObject obstacle) : this(isOpening, 0, 0, 0, obstacle)
		{}

		
		/// <summary>
		/// The cross range is stored in ascending order whatever order it is passed in.
		/// </summary>
		internal SweepEvent(bool isOpening, double x, double y1, double y2, ObstacleObject obstacle)
		{
			this.isOpening = isOpening;
			this.obstacle = obstacle;
			this.x2 = x;
			if (y1 < y2)
			{
				this.yBegin = y1;
				this.yEnd = y2;
			}
			else
			{
				this.yBegin = y2;
				this.yEnd = y1;
			}
		}

		/// <summary>
		/// Orders by sweep position, and at equal positions puts openings before closings. Example:
		/// an opening at 20 sorts before a closing at 20, and two openings at 20 compare equal.
		/// </summary>
		public virtual int CompareTo(object o)
		{
			SweepEvent other = (SweepEvent) o;
			int result = zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Compare(this.x2, other.x2);
			
			if (result == 0) {
				if (this.isOpening) {
					if (other.isOpening) {
						return 0;
					}
					else return -1;
				}
				else {
					if (other.isOpening){ 
						return 1;
					}
					else {
					return 0;
					}
				}
			}
			return result;
		}

		public override string ToString()
		{
			return "Event{open=" + isOpening + 
				", x=" + x2 + 
				", yBegin=" + yBegin + 
				", yEnd=" + yEnd + 
				", openEventCount=" + openEventCount + 
				", graphicalObject=" + obstacle + '}';
		}
	}
	 
	/// <summary>
	/// Provider key looked up in PerformLayout to find which edges to route.
	/// </summary>
	public virtual object AffectedEdgesDpKey { get{return this.affectedEdgesDpKey;} set{affectedEdgesDpKey = value;} }
	   
	public virtual double MinimumDistance { get{return this.minimumDistance;} set{minimumDistance = value;} }
	   
	/// <summary>
	/// Values below 2 are rejected with ArgumentException.
	/// </summary>
	public virtual double GridWidth { get{return this.gridWidth;} set{if (value < 2) {throw new System.ArgumentException("Grid width may not be less than 2 but is " + value + ".");}
		this.gridWidth = value;} }
	   
	public virtual zaldaNia.jalsaTro.Algorithms.Geometry.Point2D GridOrigin { get{return this.gridOrigin;} set{gridOrigin = value;} }
	   
	public virtual bool GridRoutingEnabled { get{return this.gridRoutingEnabled;} set{gridRoutingEnabled = value;} }
	   
	/// <summary>
	/// When this, EdgeOverlapCost and NodeCrossingCost are all zero, GetCrossingCost skips the
	/// sweep queries.
	/// </summary>
	public virtual double EdgeCrossingCost { get{return this.edgeCrossingCost;} set{this.edgeCrossingCost = value;} }
	   
	public virtual double NodeCrossingCost { get{return this.nodeCrossingCost;} set{this.nodeCrossingCost = value;} }
	   
	public virtual double BendCost { get{return this.bendCost;} set{bendCost = value;} }
	   
	public virtual double EdgeOverlapCost { get{return this.edgeOverlapCost;} set{edgeOverlapCost = value;} }
	}
}
