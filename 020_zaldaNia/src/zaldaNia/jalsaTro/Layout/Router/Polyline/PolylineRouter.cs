namespace zaldaNia.jalsaTro.Layout.Router.Polyline { using zaldaNia.jalsaTro.Util;using zaldaNia.jalsaTro.Util.Geom;using zaldaNia.jalsaTro.Algorithms;using zaldaNia.jalsaTro.Algorithms.Util;using zaldaNia.jalsaTro.Algorithms.Geometry;  
using System;
using Graph = zaldaNia.jalsaTro.Algorithms.Graph;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Router;
using IList = zaldaNia.jalsaTro.Util.IList;
using zaldaNia.jalsaTro.Layout.Grouping;
using LineSegment = zaldaNia.jalsaTro.Algorithms.Geometry.LineSegment;

	/// <summary>
	/// A layout stage that routes edges with orthogonal routes as polylines around the obstacles of the graph.
	/// </summary>
	public class PolylineRouter : CoreDelegatingLayouter
	{
		/// <summary>
		/// One router configuration is shared by all instances, and each PerformLayout call
		/// overwrites its MinimalNodeToEdgeDistance with this instance's value before routing.
		/// </summary>
		private static readonly EdgeRouter routerConfiguration = CreateRouterConfiguration();

		/// <summary>
		/// Tolerance for comparing coordinates. Cell lookups probe 2 * Epsilon along a segment, and
		/// cell bounds are widened by Epsilon on each side.
		/// </summary>
		private const double Epsilon = 1e-06;
		/// <summary>
		/// DataProvider key that defines which edges shall be routed. Only effective
		/// if <see cref="RoutingMode"/> is set to <see cref="RoutingScope.RouteSelectedEdges"/>. 
		/// </summary>
		/// <seealso cref="SelectedNodesDpKey"/>
		public virtual object SelectedEdgesDpKey
		{
			get
			{
				return selectedEdgesDpKey;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("null");
				}
				this.selectedEdgesDpKey = value;
			}
		}

		/// <seealso cref="SelectedEdgesDpKey"/>
		/// <summary>
		/// DataProvider key that defines which nodes shall be routed. Only effective
		/// if <see cref="RoutingMode"/> is set to <see cref="RoutingScope.RouteEdgesAtSelectedNodes"/>.
		/// </summary>
		/// <remarks>The selected nodes are needed to determine the routing type <see cref="RoutingScope.RouteEdgesAtSelectedNodes"/></remarks>
		public virtual object SelectedNodesDpKey
		{
			get
			{
				return selectedNodesDpKey;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("null");
				}
				selectedNodesDpKey = value;
			}
		}

		private object selectedEdgesDpKey;
		private object selectedNodesDpKey;
		
		
		private sbyte routingMode;
		
		
		private double minimalNodeToEdgeDistance = 10.0;
		private double maximumNonOrthogonalSegmentRatio = 0.5;
		private double preferredPolylineSegmentLength = 50.0;
		
		
		/// <summary>
		/// Creates a new instance that delegates to the given core layouter.
		/// </summary>
		/// <param name="coreLayouter">the core layouter that is applied before the edges are routed.</param>
		public PolylineRouter(ILayoutStage coreLayouter) : base(coreLayouter)
		{
			this.selectedEdgesDpKey = LayouterKeys.SelectedEdgesDpKey;
			selectedNodesDpKey = LayouterKeys.SelectedNodesDpKey;
		}
		public PolylineRouter()
		{
			this.selectedEdgesDpKey = LayouterKeys.SelectedEdgesDpKey;
			selectedNodesDpKey = LayouterKeys.SelectedNodesDpKey;
		}

		private static EdgeRouter CreateRouterConfiguration()
		{
			EdgeRouter router = new EdgeRouter();
			router.Scope = RoutingScope.RouteSelectedEdges;
			return router;
		}

		/// <summary>
		/// Specifies which edges shall be routed.
		/// The default value is <see cref="RoutingScope.RouteAllEdges"/>.
		/// </summary>
		/// <seealso cref="SelectedEdgesDpKey"/>
		/// <seealso cref="SelectedNodesDpKey"/>
		public virtual RoutingScope RoutingMode
		{
			get
			{
				return (RoutingScope) this.routingMode;
			}
			set
			{
				// Only the three scopes are accepted, and any other value throws.
				switch (value)
				{
					case RoutingScope.RouteAllEdges:
					case RoutingScope.RouteSelectedEdges:
					case RoutingScope.RouteEdgesAtSelectedNodes:
						this.routingMode = (sbyte) value;
						return;
				}
				throw new System.ArgumentException("Argument '" + ((sbyte) value) + "' not allowed.");
			}
		}

		/// <summary>
		/// Returns the minimum distance between the start/end points of polyline edges that have been routed with
		/// the polyline router and obstacles (like nodes) that they do not connect to.
		/// The default value is <code>10</code>.
		/// </summary>
		/// <returns>Returns the minimum distance between edges and the obstacles.</returns>
		public virtual double MinimalNodeToEdgeDistance
		{
			get
			{
				return minimalNodeToEdgeDistance;
			}
			set
			{
				if (value < 0)
				{
					throw new System.ArgumentException("The distance must not be less than 0!");
				}
				this.minimalNodeToEdgeDistance = value;
			}
		}

		/// <summary>
		/// Gets and sets the maximum ratio of the length of a non-orthogonal part of a segment
		/// and the whole segment length. The value must be between 0 and 0.5; the default value is 0.5.
		/// </summary>
		public virtual double MaximumNonOrthogonalSegmentRatio
		{
			get
			{
				return maximumNonOrthogonalSegmentRatio;
			}
			set
			{
				// The ratio must stay within [0, 0.5], and both bounds are allowed.
				if (value < 0 || value > 0.5)
				{
					throw new System.ArgumentException("The ratio must be between 0 and 0.5!");
				}
				maximumNonOrthogonalSegmentRatio = value;
			}
		}

		/// <summary>
		/// Gets or sets the preferred segment length of a polyline edge which has been routed with the
		/// polyline router.
		/// </summary>
		/// <value>The length.</value>

		/// <returns>Returns the preferred segment length.</returns>
		public virtual double PreferredPolylineSegmentLength
		{
			get
			{
				return preferredPolylineSegmentLength;
			}
			set
			{
				if (value < 0)
				{
					throw new System.ArgumentException("The length must not be less than 0!");
				}
				preferredPolylineSegmentLength = value;
			}
		}

		// -- LayoutStage interface ------------------------------

		public override bool CanLayout(LayoutGraph graph)
		{
			return CanApplyCoreLayout(graph);
		}

		public override void PerformLayout(LayoutGraph graph)
		{
			// The core layout runs first because routing works on the positions it produces.
			ApplyCoreLayout(graph);

			// create the selected edge list
			EdgeList selectedEdges = new EdgeList();

			// hide all edges that are not routed orthogonally
			GraphHider model = new GraphHider(graph);
			IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.Ok)
			{
				Edge e = edges.Edge;
				// Edges without an orthogonal route are hidden for the whole stage, so they take
				// no part in routing or simplification. They are only unhidden at the end.
				if (EdgeRouter.IsOrthogonalRoute(e, graph))
				{
					if (IsSelected(e, graph))
					{
						selectedEdges.Add(e);
					}
				}
				else
				{
					model.HideEdge(e);
				}
				edges.Next();
			}

			// eigenschaften des layout algorithmus laden
			routerConfiguration.MinimalNodeToEdgeDistance = MinimalNodeToEdgeDistance;

			ObstacleCellPartitioner constraintComposition = new ObstacleCellPartitioner();

			ObstacleBoundsProvider partition = new ObstacleBoundsProvider(constraintComposition);
			partition.AddListener(new CellObstacleFilter());
			partition.AddListener(new GroupObstacleFilter());

			GroupHierarchy groupingSupport = new GroupHierarchy(graph);
			PolylineRoutingContext gridLayoutModel = new PolylineRoutingContext(graph, groupingSupport, routerConfiguration);
			partition.Initialize(gridLayoutModel);

			PathInfoCache cellSegmentOffsetModel = setupSegmentGroups(graph, partition, gridLayoutModel);


			// Post-processing needs the segment groups and the partition cells, so it runs after
			// the groups are set up and before the partition is cleared.
			SegmentPostProcessor routing = new SegmentPostProcessor();
			routing.SetMaximumNonOrthogonalSegmentRatio(this.MaximumNonOrthogonalSegmentRatio);
			routing.SetPreferredPolylineSegmentLength(this.PreferredPolylineSegmentLength);
			routing.Process(selectedEdges, cellSegmentOffsetModel, gridLayoutModel);

			// free any claimed resources
			partition.Clear();

			// Runs while non-orthogonal edges are still hidden, so only the remaining edges are
			// simplified.
			PolylineSimplifier removerOfFakeControlPoints = new PolylineSimplifier();
			removerOfFakeControlPoints.PerformLayout(graph);

			groupingSupport.Dispose();
			model.UnhideAll();
		}

		private bool IsSelected(Edge edge, Graph graph)
		{
			switch (this.RoutingMode)
			{
				case RoutingScope.RouteAllEdges:
					return true;
				case RoutingScope.RouteSelectedEdges:
				{
					// If the data provider is missing, no edge counts as selected and nothing is
					// routed.
					IDataAccessor selectedEdges = graph.GetDataProvider(SelectedEdgesDpKey);
					if (selectedEdges == null)
					{
						return false;
					}
					return selectedEdges.GetBool(edge);
				}
				case RoutingScope.RouteEdgesAtSelectedNodes:
				{
					IDataAccessor selectedNodes = graph.GetDataProvider(SelectedNodesDpKey);
					if (selectedNodes == null)
					{
						return false;
					}
					// An edge is selected when either of its end nodes is selected.
					return selectedNodes.GetBool(edge.Source) || selectedNodes.GetBool(edge.Target);
				}
				default:
					return false;
			}
		}

		private PathInfoCache setupSegmentGroups(LayoutGraph graph, GraphPartition partition, PolylineRoutingContext context)
		{
			PathInfoCache pathInfos = new PathInfoCache(context);
			IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.Ok)
			{
				Edge edge = edges.Edge;
				PolylineEdgeRoute2 route = CreateEdgeRoute(edge, graph, partition, context);
				pathInfos.SetEdgePathInfo(edge, route);
				edges.Next();
			}
			AssignSegmentGroups(graph, pathInfos);
			return pathInfos;
		}

		/// <summary>
		/// Puts segments that start at the same bend point into one FixedLocationSegmentGroup, so
		/// later stages keep them on a common line. A first pass matches exact points. A second
		/// pass merges points that differ by less than Epsilon in both X and Y.
		/// </summary>
		private void AssignSegmentGroups(LayoutGraph graph, PathInfoCache pathInfos)
		{
			// maps each bend point to the first segment that starts there
			HashMapping segmentInfoList = new HashMapping();
			IEdgeCursor i = graph.GetEdgeCursor();
			while (i.Ok)
			{
				PolylineEdgeRoute2 l = pathInfos.GetPathInfo(i.Edge);
				if (l != null)
				{
					// The first point of the list is skipped and k starts at 1, so the point after
					// it is paired with segment 1. Segment 0 of a route never joins a group in
					// this pass.
					IIterator points = l.CreatePointList().GetIterator();
					points.Next();
					int k = 1;
					while (k < l.GetSegmentCount() && points.HasNext)
					{
						Point2D point = (Point2D) points.Next();
						CompositeSegmentInfo segment = l.GetSegment(k);
						// The first segment seen at a point is the map's representative, and later
						// segments at that point join its group. The new group takes the
						// representative's LocationRange.
						if (!segmentInfoList.ContainsKey(point))
						{
							segmentInfoList.Put(point, segment);
						}
						else
						{
							CompositeSegmentInfo other = (CompositeSegmentInfo) segmentInfoList.Get(point);
							FixedLocationSegmentGroup group = other.FixedLocationSegmentGroup;
							if (group != null)
							{
								group.SegmentInfos.Add(segment);
								segment.FixedLocationSegmentGroup = group;
							}
							else
							{
								DoublyLinkedList groupSegments = new DoublyLinkedList();
								groupSegments.Add(other);
								groupSegments.Add(segment);
								group = new FixedLocationSegmentGroup(other.LocationRange, groupSegments);
								other.FixedLocationSegmentGroup = group;
								segment.FixedLocationSegmentGroup = group;
							}
						}
						k++;
					}
				}
				i.Next();
			}

			// join the groups of points that lie almost on the same location
			DoublyLinkedList listCell = new DoublyLinkedList(segmentInfoList.GetKeys());
			// Sorting with the tolerance comparer places nearly equal points next to each other,
			// so comparing each point with its predecessor is enough. For example, (10, 20) and
			// (10.0000005, 20) end up adjacent and are merged.
			listCell.Sort(new SegmentOrderComparer());
			Point2D lastPoint = null;
			FixedLocationSegmentGroup lastCellInfo = null;
			IIterator cit = listCell.GetIterator();
			while (cit.HasNext)
			{
				Point2D point = (Point2D) cit.Next();
				if (lastPoint == null
				    || !(System.Math.Abs(lastPoint.X - point.X) < Epsilon)
				    || !(System.Math.Abs(lastPoint.Y - point.Y) < Epsilon))
				{
					// A gap of Epsilon or more in X or Y ends the current run, so the next near
					// match starts a new group.
					lastCellInfo = null;
				}
				else if (lastCellInfo == null && ((CompositeSegmentInfo) segmentInfoList.Get(lastPoint)).FixedLocationSegmentGroup == null)
				{
					CompositeSegmentInfo previous = (CompositeSegmentInfo) segmentInfoList.Get(lastPoint);
					CompositeSegmentInfo current = (CompositeSegmentInfo) segmentInfoList.Get(point);
					if (current.FixedLocationSegmentGroup == null)
					{
						lastCellInfo = new FixedLocationSegmentGroup(previous.LocationRange, new DoublyLinkedList());
						lastCellInfo.SegmentInfos.Add(previous);
						lastCellInfo.SegmentInfos.Add(current);
						previous.FixedLocationSegmentGroup = lastCellInfo;
						current.FixedLocationSegmentGroup = lastCellInfo;
					}
					else
					{
						// The current point already has a group, so the previous point's
						// representative joins that group instead of a new one being created.
						lastCellInfo = current.FixedLocationSegmentGroup;
						lastCellInfo.SegmentInfos.Add(previous);
						previous.FixedLocationSegmentGroup = lastCellInfo;
					}
				}
				else
				{
					// A run that starts at a point grouped by the exact pass goes on in that
					// group, so the point's own group-mates stay with it.
					if (lastCellInfo == null)
					{
						lastCellInfo = ((CompositeSegmentInfo) segmentInfoList.Get(lastPoint)).FixedLocationSegmentGroup;
					}
					CompositeSegmentInfo current = (CompositeSegmentInfo) segmentInfoList.Get(point);
					if (current.FixedLocationSegmentGroup == null)
					{
						current.FixedLocationSegmentGroup = lastCellInfo;
						lastCellInfo.SegmentInfos.Add(current);
					}
					else
					{
						// Both points already belong to groups, so every member of the current
						// point's group is moved into lastCellInfo. The old group object keeps its
						// list, but no segment refers to it any more.
						IIterator members = current.FixedLocationSegmentGroup.SegmentInfos.GetIterator();
						while (members.HasNext)
						{
							CompositeSegmentInfo member = (CompositeSegmentInfo) members.Next();
							member.FixedLocationSegmentGroup = lastCellInfo;
							lastCellInfo.SegmentInfos.Add(member);
						}
					}
				}
				lastPoint = point;
			}
		}

		/// <summary>
		/// Returns null when the edge has no overlapping path or no orthogonal segments. Otherwise
		/// it cuts each segment into one CellSegmentInfo per partition cell it crosses.
		/// </summary>
		private PolylineEdgeRoute2 CreateEdgeRoute(Edge edge, LayoutGraph graph, GraphPartition partition, PolylineRoutingContext context)
		{
			if (!EdgeRouter.IsOverlappingPath(edge, graph))
			{
				return null;
			}
			IList cellSegments = new DoublyLinkedList();
			LineSegment[] segments = EdgeRouter.ComputeOrthogonalSegments(edge, graph);
			if (segments.Length == 0)
			{
				return null;
			}
			for (int segmentIndex = 0; segmentIndex < segments.Length; segmentIndex++)
			{
				PartitionCell cell = null;
				LineSegment segment = segments[segmentIndex];
				Direction direction = GetDirection(segment);
				// Walks the segment cell by cell. parts[1] is the rest after the current cell
				// border, and it is null once the segment ends in the cell. The previous cell is
				// passed as a lookup hint.
				while (segment != null)
				{
					cell = FindCell(segment, partition, cell);
					LineSegment[] parts = SplitAtCellBorder(segment, cell, direction);
					double location;
					Interval range;
					if (segment.IsHorizontal)
					{
						location = segment.FirstEndPoint.Y;
						range = new Interval(parts[0].FirstEndPoint.X, parts[0].SecondEndPoint.X);
					}
					else
					{
						location = segment.FirstEndPoint.X;
						range = new Interval(parts[0].FirstEndPoint.Y, parts[0].SecondEndPoint.Y);
					}
					// Pieces of zero length, such as a segment that starts exactly on a cell
					// border, produce no cell segment info.
					if (range.Size > 0)
					{
						// The location range is collapsed to the segment's current coordinate, so
						// the piece is treated as fixed on that line.
						CellSegmentInfo info = new CellSegmentInfo(edge, segmentIndex, direction, new Interval(location, location), range, range, cell);
						info.Location = location;
						cellSegments.Add(info);
					}
					segment = parts[1];
				}
			}
			PolylineEdgeRoute2 route = new PolylineEdgeRoute2(edge, cellSegments, context);
			// Each composite segment takes the location of its first cell piece.
			for (int k = 0; k < route.GetSegmentCount(); k++)
			{
				CompositeSegmentInfo segmentInfo = route.GetSegment(k);
				CellSegmentInfo first = segmentInfo.GetCellSegment(0);
				segmentInfo.Location = first.Location;
			}
			return route;
		}

		/// <summary>
		/// Finds the cell in which the given segment starts, preferring the given cell and its neighbors.
		/// </summary>
		private PartitionCell FindCell(LineSegment segment, GraphPartition partition, PartitionCell previousCell)
		{
			// The probe point lies 2 * Epsilon past the start of the segment in its direction. A
			// start point on a shared cell border therefore resolves to the cell the segment
			// enters. For example, (0,0)-(10,0) is probed at x = 0.000002. The 3e-06 threshold
			// keeps the probe from passing the end point. Shorter segments are probed at their end
			// point instead.
			double x, y;
			double length = GetLength(segment);
			if (length > 3e-06)
			{
				x = segment.FirstEndPoint.X + (segment.SecondEndPoint.X - segment.FirstEndPoint.X) / length * Epsilon * 2;
				y = segment.FirstEndPoint.Y + (segment.SecondEndPoint.Y - segment.FirstEndPoint.Y) / length * Epsilon * 2;
			}
			else
			{
				x = segment.SecondEndPoint.X;
				y = segment.SecondEndPoint.Y;
			}

			// The previous cell is checked first because consecutive pieces of one segment usually
			// continue in it or in a neighbour.
			if (previousCell != null)
			{
				RectangleD bounds = previousCell.Bounds;
				if (RectangleD.Contains(bounds.X - Epsilon, bounds.Y - Epsilon, bounds.Width + 2 * Epsilon, bounds.Height + 2 * Epsilon, x, y, true))
				{
					return previousCell;
				}
			}

			IList cells;
			if (previousCell != null)
			{
				cells = new DoublyLinkedList();
				IIterator neighbors = partition.GetCellIntervals(previousCell).GetIterator();
				while (neighbors.HasNext)
				{
					PartitionCell neighbor = (PartitionCell) neighbors.Next();
					RectangleD bounds = neighbor.Bounds;
					if (RectangleD.Contains(bounds.X - Epsilon, bounds.Y - Epsilon, bounds.Width + 2 * Epsilon, bounds.Height + 2 * Epsilon, x, y, true))
					{
						cells.Add(neighbor);
					}
				}
			}
			else
			{
				// Without a hint, the whole partition is searched in a 2 * Epsilon square around
				// the probe.
				RectangleD probe = new RectangleD(x - Epsilon, y - Epsilon, 2 * Epsilon, 2 * Epsilon);
				cells = partition.GetObstaclesInRect(probe);
			}

			// When several cells match, the first one is taken. The result is null when no cell
			// contains the probe.
			if (!cells.Empty)
			{
				return (PartitionCell) cells.Get(0);
			}
			return null;
		}

		/// <summary>
		/// For axis-parallel segments the coordinate difference is the exact length and avoids a
		/// square root.
		/// </summary>
		private double GetLength(LineSegment segment)
		{
			if (segment.IsHorizontal)
			{
				return System.Math.Abs(segment.FirstEndPoint.X - segment.SecondEndPoint.X);
			}
			if (segment.IsVertical)
			{
				return System.Math.Abs(segment.FirstEndPoint.Y - segment.SecondEndPoint.Y);
			}
			return segment.Length();
		}

		/// <summary>
		/// Determines the direction of an orthogonal segment.
		/// </summary>
		/// <param name="segment">segment with start and end point</param>
		/// <returns>the direction from the first to the second end point</returns>
		private static Direction GetDirection(LineSegment segment)
		{
			Point2D first = segment.FirstEndPoint;
			Point2D second = segment.SecondEndPoint;
			if (first.X < second.X && System.Math.Abs(first.Y - second.Y) < Epsilon)
			{
				return Direction.Right;
			}
			if (first.Y < second.Y && System.Math.Abs(first.X - second.X) < Epsilon)
			{
				return Direction.Down;
			}
			if (second.X < first.X && System.Math.Abs(first.Y - second.Y) < Epsilon)
			{
				return Direction.Left;
			}
			if (second.Y < first.Y && System.Math.Abs(first.X - second.X) < Epsilon)
			{
				return Direction.Up;
			}
			throw new System.ArgumentException("Segment isn't orthogonal");
		}

		/// <summary>
		/// Splits the segment at the border of the cell it starts in.
		/// The second part is <c>null</c> if the segment ends inside the cell.
		/// </summary>
		private LineSegment[] SplitAtCellBorder(LineSegment segment, PartitionCell cell, Direction direction)
		{
			RectangleD bounds = cell.Bounds;
			Point2D first = segment.FirstEndPoint;
			Point2D second = segment.SecondEndPoint;
			double x, y;
			double length = GetLength(segment);
			if (length > 3e-06)
			{
				x = first.X + (second.X - first.X) / length * Epsilon * 2;
				y = first.Y + (second.Y - first.Y) / length * Epsilon * 2;
			}
			else
			{
				x = second.X;
				y = second.Y;
			}

			double cellX = bounds.X;
			double cellWidth = bounds.Width;
			double cellY = bounds.Y;
			double cellHeight = bounds.Height;
			if (!RectangleD.Contains(cellX - Epsilon, cellY - Epsilon, cellWidth + 2 * Epsilon, cellHeight + 2 * Epsilon, x, y, true))
			{
				throw new System.ArgumentException("LineSegment doesn't start in passed cell");
			}

			// Only the coordinate along the direction is tested. The cross coordinate is taken to
			// be inside already because the probe was found in this cell.
			bool endsInCell = direction.Horizontal
				? IsInRange(cellX, cellX + cellWidth, second.X)
				: IsInRange(cellY, cellY + cellHeight, second.Y);
			if (endsInCell)
			{
				LineSegment[] whole = new LineSegment[2];
				whole[0] = segment;
				return whole;
			}

			Point2D border;
			if (Direction.Right.Equals(direction))
			{
				border = new Point2D(cell.MaxX, first.Y);
			}
			else if (Direction.Left.Equals(direction))
			{
				border = new Point2D(cell.MinX, first.Y);
			}
			else if (Direction.Down.Equals(direction))
			{
				border = new Point2D(first.X, cell.MaxY);
			}
			else
			{
				border = new Point2D(first.X, cell.MinY);
			}
			LineSegment[] parts = new LineSegment[2];
			parts[0] = new LineSegment(first, border);
			parts[1] = new LineSegment(border, second);
			return parts;
		}

		/// <summary>
		/// Inclusive range test that accepts values up to Epsilon outside [min, max].
		/// </summary>
		private static bool IsInRange(double min, double max, double value)
		{
			return value + Epsilon >= min && value - Epsilon <= max;
		}

		private class ObstacleBoundsProvider : GraphPartition
		{
			public ObstacleBoundsProvider(IObstacleIndex obstacleIndex) : base(obstacleIndex)
			{
			}

			/// <summary>
			/// The graph bounding box is united with every obstacle's bounds, then padded by 100 on
			/// each side. For example, a 300 x 200 box becomes 500 x 400.
			/// </summary>
			internal override RectangleD ComputeObstacleBounds(LayoutGraph graph, IList obstacles)
			{
				RectangleBase bounds = LayoutHelper.GetBoundingBox(graph, graph.GetNodeCursor(), graph.GetEdgeCursor());
				IIterator it = obstacles.GetIterator();
				while (it.HasNext)
				{
					ObstacleItem obstacle = (ObstacleItem) it.Next();
					RectangleD obstacleBounds = obstacle.Bounds;
					RectangleBase.Double rect = new RectangleBase.Double(obstacleBounds.X, obstacleBounds.Y, obstacleBounds.Width, obstacleBounds.Height);
					RectangleBase.Union(bounds, rect, bounds);
				}
				return new RectangleD(bounds.X - 100, bounds.Y - 100, bounds.Width + 200, bounds.Height + 200);
			}
		}

		/// <summary>
		/// Orders points by X, then by Y, with coordinates treated as equal within Epsilon. Points
		/// equal within Epsilon in both coordinates are ordered by the sign of the difference of
		/// their coordinate sums. For example, (1, 1) comes before (1.0000005, 1).
		/// </summary>
		private sealed class SegmentOrderComparer : System.Collections.IComparer
		{
			public int Compare(object o1, object o2)
			{
				Point2D p1 = (Point2D) o1;
				Point2D p2 = (Point2D) o2;
				if (p1.X < p2.X - Epsilon)
				{
					return -1;
				}
				if (p1.X > p2.X + Epsilon)
				{
					return 1;
				}
				if (p1.Y < p2.Y - Epsilon)
				{
					return -1;
				}
				if (p1.Y > p2.Y + Epsilon)
				{
					return 1;
				}
				return MathUtils.Sign(p1.X + p1.Y - (p2.X + p2.Y));
			}
		}
	}

	/// <summary>
	/// Collects cell segment information of a segment set that is supposed to be routed on a fixed location.
	/// </summary>
	public class FixedLocationSegmentGroup
	{
		/// <summary> Collection of segment infos that are fixed to be placed on the same location. </summary>
		private zaldaNia.jalsaTro.Util.IList segmentInfos;

		/// <summary> Common location range of all contained segment infos. </summary> 
		private Interval commonLocationRange;

		/// <summary> Common segment info that spans all contained segment infos. </summary>
		private CompositeSegmentInfo commonSegmentInfo;

		/// <summary>
		/// Stays 0 until SetCommonSegmentInfo or ComputeCommonLocation sets it to the identity
		/// hash. A group must not be stored in a hashed collection before one of these calls,
		/// because its hash changes then.
		/// </summary>
		private int hashCode;

		public FixedLocationSegmentGroup(Interval commonLocationRange, zaldaNia.jalsaTro.Util.IList segmentInfos)
		{
			this.commonLocationRange = commonLocationRange;
			this.segmentInfos = segmentInfos;
		}

		/// <summary>
		/// Common location range of all contain CellSegmentInfo.
		/// </summary>
		public virtual Interval CommonLocationRange
		{
			get
			{
				return this.commonLocationRange;
			}
		}

		/// <param name="commonLocationRange">specifies set of all contain CellSegmentInfo.</param>
		internal virtual void SetCommonLocationRange(Interval commonLocationRange)
		{
			this.commonLocationRange = commonLocationRange;
		}

		/// <summary>
		/// returns a segment info collection that is fixed to be routed along the
		/// same location.
		/// </summary>
		public virtual zaldaNia.jalsaTro.Util.IList SegmentInfos
		{
			get
			{
				return this.segmentInfos;
			}
		}

		/// <returns>the common CellSegmentInstance</returns>
		public virtual CompositeSegmentInfo CommonSegmentInfo
		{
			get
			{
				return this.commonSegmentInfo;
			}
		}

		/// <summary>Sets the segment info that contains common bounds of all contained segment infos.</summary>
		/// <param name="commonSegmentInfo">specifies the common segment info object.</param>
		internal virtual void SetCommonSegmentInfo(CompositeSegmentInfo commonSegmentInfo)
		{
			this.commonSegmentInfo = commonSegmentInfo;
			hashCode = base.GetHashCode();
		}

		/// <summary>
		/// Creates the common segment info that spans the extensions of all contained segment infos.
		/// </summary>
		internal virtual void ComputeCommonLocation()
		{
			// Requires at least one member. The segment index and direction are taken from the
			// first member.
			CompositeSegmentInfo s = (CompositeSegmentInfo) this.segmentInfos.Get(0);
			int x = s.SegmentIndex;
			Direction direction = s.Direction;
			sbyte commonAlignment = (sbyte) s.PreferredAlignment;
			bool aligned = true;
			double cellLocation = System.Double.MaxValue;
			double maximum = System.Double.MinValue;
			double min = System.Double.MaxValue;
			double max = System.Double.MinValue;
			IIterator e = this.segmentInfos.GetIterator();
			while (e.HasNext)
			{
				CompositeSegmentInfo csi = (CompositeSegmentInfo) e.Next();
				// The common alignment is kept only if every member has the same
				// PreferredAlignment.
				aligned &= commonAlignment == (sbyte) csi.PreferredAlignment;
				Interval minExtension = csi.MinExtension;
				// Members without a minimum extension do not count toward the common minimum
				// extension.
				if (minExtension != null)
				{
					if (cellLocation > minExtension.Min)
						cellLocation = minExtension.Min;
					if (maximum < minExtension.Max)
						maximum = minExtension.Max;
				}
				Interval maxExtension = csi.MaxExtension;
				if (min > maxExtension.Min)
					min = maxExtension.Min;
				if (max < maxExtension.Max)
					max = maxExtension.Max;
			}
			// The result is null when no member has a minimum extension or when the combined range
			// is empty.
			Interval commonMinExtension = cellLocation < maximum ? new Interval(cellLocation, maximum) : null;
			// The common segment info belongs to no edge and has no cell pieces. Its maximum
			// extension spans all members.
			this.commonSegmentInfo = new CompositeSegmentInfo(null, x, direction, this.commonLocationRange, commonMinExtension, new Interval(min, max), ListSorter.EmptyList);

			this.commonSegmentInfo.FixedLocationSegmentGroup = this;

			if (aligned)
			{
				this.commonSegmentInfo.PreferredAlignment = (BoundKind) commonAlignment;
			}
			hashCode = base.GetHashCode();
		}

		public override int GetHashCode()
		{
			return hashCode;
		}
	}

	/// <summary> A segment info that wraps the cell segment infos of one edge segment. </summary>
	public class CompositeSegmentInfo : SegmentInfo
	{
		/// <summary> Collection of cell segment infos of this segment. </summary>
		private zaldaNia.jalsaTro.Util.IList cellSegmentInfos;

		/// <summary> Minimal distance between different edges. </summary>
		private double minimalEdgeToEdgeDistance;

		private bool atStrongPortConstraint;

		private FixedLocationSegmentGroup segmentGroup;
		
		/// <param name="direction">the direction of the segment</param>
		/// <param name="locationRange">range in which a segment is allowed to be routed</param>
		/// <param name="minExtension">minimum extension range</param>
		/// <param name="maxExtension">maximum extension range</param>
		/// <param name="cellSegmentInfos">the cell segment infos of this segment</param>
		public CompositeSegmentInfo(Edge edge, int segmentIndex, Direction direction, Interval locationRange, Interval minExtension, Interval maxExtension, zaldaNia.jalsaTro.Util.IList cellSegmentInfos) : base(edge, segmentIndex, direction, locationRange, minExtension, maxExtension)
		{
			this.cellSegmentInfos = cellSegmentInfos;
		}

		public CompositeSegmentInfo(Edge edge, int segmentIndex, zaldaNia.jalsaTro.Algorithms.Geometry.LineSegment segment) : base(edge, segmentIndex, segment)
		{
		}

		internal virtual FixedLocationSegmentGroup GetSegmentGroup()
		{
			return segmentGroup;
		}

		/// <param name="fixedLocationSegmentGroup">specifies the segment group.</param>
		internal virtual void SetSegmentGroup(FixedLocationSegmentGroup fixedLocationSegmentGroup)
		{
			segmentGroup = fixedLocationSegmentGroup;
		}

		/// <returns>count of CellSegmentInfo located in this controller</returns>
		public virtual int GetCellSegmentCount()
		{
			return this.cellSegmentInfos.Count;
		}	
		/// <param name="index">segment index.</param>
		/// <returns>CellSegmentInfo stored in given index.</returns>
		public virtual CellSegmentInfo GetCellSegment(int index)
		{
			return (CellSegmentInfo) this.cellSegmentInfos.Get(index);
		}

		/// <summary>
		/// Sets the <see cref="zaldaNia.jalsaTro.Layout.Router.Polyline.FixedLocationSegmentGroup"/> to all of the wrapped <see cref="zaldaNia.jalsaTro.Layout.Router.Polyline.CellSegmentInfo"/>.
		/// </summary>
		public override FixedLocationSegmentGroup FixedLocationSegmentGroup
		{
			// The group is also assigned to every wrapped cell piece. cellSegmentInfos is null
			// when the segment-based constructor was used.
			set
			{
				base.FixedLocationSegmentGroup = value;
				if (this.cellSegmentInfos != null)
				{
					IIterator listAdr = this.cellSegmentInfos.GetIterator();
					while (listAdr.HasNext)
					{
						CellSegmentInfo seg = (CellSegmentInfo) listAdr.Next();
						seg.FixedLocationSegmentGroup = value;
					}
				}
			}
		}

		/// <summary>Returns the minimal distance between different edges.</summary>
		/// <returns>the minimal distance between edges</returns>
		internal virtual double GetMinimalEdgeToEdgeDistance()
		{
			return this.minimalEdgeToEdgeDistance;
		}

		/// <summary>Sets the minimal distance between different edges.</summary>
		/// <param name="minimalEdgeToEdgeDistance">the minimal distance between edges</param>
		internal virtual void SetMinimalEdgeToEdgeDistance(double minimalEdgeToEdgeDistance)
		{
			this.minimalEdgeToEdgeDistance = minimalEdgeToEdgeDistance;
		}

		/// <summary>
		/// Flag that indicates that this segment is involved in a constraint that has to be equal!
		/// </summary>
		public virtual bool AtStrongPortConstraint
		{
			get
			{
				return this.atStrongPortConstraint;
			}
			set
			{
				this.atStrongPortConstraint = value;
			}
		}
	}
}
