using System;
using System.Text;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;
using Math = System.Math;


namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// Contains <see cref="CompositeSegmentInfo"/> objects for describing the shape of an edge.
	/// </summary>
	public class PolylineEdgeRoute2
	{
		private const double Epsilon = 1e-6;

		private readonly Edge edge;
		private readonly PolylineRoutingContext context;
		private readonly bool isFixed;

		private CompositeSegmentInfo[] segments;   // holds the segments of the route
		private readonly IList edgeCellInfos;           // holds the info about the cell path of the edge
		private readonly DataMap entranceInfos;
		internal PartitionCell[] segmentCells;
		internal PartitionCell[] lowerBoundCells;
		internal PartitionCell[] upperBoundCells;
		private Point2D strongSourcePort;
		private Point2D strongTargetPort;

		/// <summary>
		/// Creates fixed segments from the current path of the edge in the graph.
		/// </summary>
		internal PolylineEdgeRoute2(Edge edge, PolylineRoutingContext context)
		{
			entranceInfos = new HashMapping();
			this.context = context;
			this.edge = edge;
			isFixed = true;
			edgeCellInfos = ListSorter.EmptyList;
			LayoutGraph graph = context.Graph;
			// A path that does not overlap anything keeps its own bends. Segments that are neither
			// horizontal nor vertical are dropped, so the index of each segment may differ from
			// the position of its line in the path.
			if (!EdgeRouter.IsOverlappingPath(edge, graph))
			{
				IList preservedBendPath = new ObjectList();
				PointPath path = graph.GetPath(edge);
				for (int i = 0; i < path.Length() - 1; i++)
				{
					LineSegment segment = path.GetLineSegment(i);
					if (IsAxisParallel(segment))
					{
						preservedBendPath.Add(segment);
					}
				}
				segments = new CompositeSegmentInfo[preservedBendPath.Count];
				for (int i = 0; i < preservedBendPath.Count; i++)
				{
					segments[i] = new CompositeSegmentInfo(edge, i, (LineSegment)preservedBendPath.Get(i));
				}
				return;
			}
			// An overlapping path is replaced by orthogonal segments computed from the edge.
			LineSegment[] pathSegments = EdgeRouter.ComputeOrthogonalSegments(edge, graph);
			segments = new CompositeSegmentInfo[pathSegments.Length];
			int index = 0;
			while (index < pathSegments.Length)
			{
				segments[index] = new CompositeSegmentInfo(edge, index, pathSegments[index]);
				index++;
			}
		}

		/// <summary>
		/// Restricts the location range of each segment to its current location and
		/// updates the infos of the cells crossed by the edge.
		/// </summary>
		internal virtual void ApplyLocationIntervals()
		{
			NodeSet processed = new NodeSet();
			for (int i = 0; i < segments.Length; i++)
			{
				CompositeSegmentInfo defaultSegmentInfo = segments[i];
				double floatingLocation = defaultSegmentInfo.Location;
				// The range is set to the single current location, which fixes the segment in
				// place.
				Interval locationRange = new Interval(floatingLocation, floatingLocation);
				defaultSegmentInfo.SetLocationRange(locationRange);
				FixedLocationSegmentGroup portInfo = defaultSegmentInfo.FixedLocationSegmentGroup;
				if (portInfo == null)
				{
					continue;
				}
				// Segments that share a fixed location group are handled only once. Add returns
				// false for a group that has already been handled.
				if (!processed.Add(portInfo))
				{
					continue;
				}
				portInfo.SetCommonLocationRange(locationRange);
				portInfo.CommonSegmentInfo.SetLocationRange(locationRange);
			}
			// EdgeCellInfos is empty for routes built from geometry, so no infos are updated in
			// that case.
			IIterator iterator = EdgeCellInfos.GetIterator();
			while (iterator.HasNext)
			{
				((PolylineEdgeRoute)iterator.Next()).EdgeRouteModified(this);
			}
		}

		/// <summary>
		/// Returns <see langword="true"/> if the segment is horizontal or vertical.
		/// </summary>
		private bool IsAxisParallel(LineSegment segment) {
			return segment.IsHorizontal || segment.IsVertical;
		}

		public PolylineEdgeRoute2(Path path, PolylineRoutingContext configuration)
		{
			entranceInfos = new HashMapping();
			context = configuration;
			edge = path.Edge;
			isFixed = false;

			edgeCellInfos = CreateEntranceInfos(path);

			// the general outlook of the path is given by the order of the cells and segments it crosses/encloses
			// the exact location of the path is derived from the CellSegmentInfos
			DoublyLinkedList result = CollectCellSegmentInfos(edgeCellInfos);
			CreateSegments(result);
			RestrictEndSegments(segments);
		}

		/// <summary>
		/// Creates the segments from the given list of <see cref="CellSegmentInfo"/> objects.
		/// </summary>
		internal PolylineEdgeRoute2(Edge edge, IList path, PolylineRoutingContext context)
		{
			entranceInfos = new HashMapping();
			this.context = context;
			this.edge = edge;
			isFixed = false;
			edgeCellInfos = null;
			CreateSegments(path);
		}

		/// <summary>
		/// Gets indicator whether this edge routing is fixed.
		/// </summary>
		public virtual bool Fixed
		{
			get { return isFixed; }
		}

		/// <summary>
		/// Only the second and the second-to-last segments are restricted, because these are the
		/// segments that run parallel to the node sides next to the first and last segments. A
		/// route of zero or one segment has no such neighbour and is left unchanged.
		/// </summary>
		private void RestrictEndSegments(CompositeSegmentInfo[] routeSegments)
		{
			if (routeSegments.Length <= 1)
			{
				return;
			}
			PolylineRouterSettings settings = context.Edgerouter.GetEdgeLayoutDescriptor(edge);
			CompositeSegmentInfo q = routeSegments[1];
			RectangleD sourceBounds = context.Graph.GetBounds(edge.Source);
			RestrictLocationRange(q, sourceBounds, settings.MinimalFirstSegmentLength);
			CompositeSegmentInfo q1 = routeSegments[routeSegments.Length - 2];
			RectangleD targetBounds = context.Graph.GetBounds(edge.Target);
			RestrictLocationRange(q1, targetBounds, settings.MinimalLastSegmentLength);
		}

		/// <summary>
		/// Narrows the location range of a segment next to an end node so it keeps at least
		/// minimumNodeSegmentLength away from the node's side. Nothing changes when the range does
		/// not touch the blocked band around the node.
		/// </summary>
		private void RestrictLocationRange(CompositeSegmentInfo info, RectangleD nodeBounds, double minimumNodeSegmentLength)
		{
			// A vertical segment is positioned by its x coordinate, so the node blocks its x
			// extent. A horizontal segment is blocked by the node's y extent.
			Interval nodeOccupation = info.Vertical ? new Interval(nodeBounds.X, nodeBounds.X + nodeBounds.Width) : new Interval(nodeBounds.Y, nodeBounds.Y + nodeBounds.Height);
			// The blocked band is the node extent widened by the minimal segment length on both
			// sides. For example, a node at x 100 to 140 with a minimum of 10 gives 90 to 150.
			Interval unblockedLocations = new Interval(nodeOccupation.Min - minimumNodeSegmentLength, nodeOccupation.Max + minimumNodeSegmentLength);
			Interval locationRange = info.LocationRange;
			if (!unblockedLocations.Intersects(locationRange, Epsilon))
			{
				return;
			}
			// A range that starts past the node's minimum is treated as lying after the node, so
			// only values at or beyond the band's end are kept. With band 90 to 150 and range 120
			// to 200 this gives 150 to 200.
			if (locationRange.Min >= nodeOccupation.Min + Epsilon)
			{
				double newMax = Math.Min(unblockedLocations.Max, locationRange.Max);
				info.SetLocationRange(new Interval(newMax, locationRange.Max));
				return;
			}
			// Otherwise the range is treated as lying before the node and is cut at the band's
			// start. With band 90 to 150 and range 50 to 120 this gives 50 to 90.
			double newMin = Math.Max(locationRange.Min, unblockedLocations.Min);
			info.SetLocationRange(new Interval(locationRange.Min, newMin));
		}

		private IList CreateEntranceInfos(Path path)
		{
			if (path.Length() == 0)
			{
				return ListSorter.EmptyList;
			}

			IList entrances = new DoublyLinkedList();
			SearchEntrance lastEntrance = null;
			CellInterval lastEnterInterval = null;

			// Entrances are walked from the last one back to the first and inserted at the front,
			// so each info can use the following entrance's interval and direction while the list
			// stays in source-to-target order.
			int entranceCount = path.Length() - 1;
			for (int i = entranceCount; i >= 0; --i)
			{
				SearchEntrance entrance = path.GetEntrance(i);
				PartitionCell pathCell = entrance.Cell;
				CellInterval t0 = entrance.EnterInterval;
				if (i == 0)
				{
					// Entrance 0 has no interval of its own. It only receives the exit interval
					// and direction of the next entrance. If the path has only this one entrance,
					// lastEntrance is still null at this point.
					PolylineEdgeRoute noPathCellEntrance = new PolylineEdgeRoute(edge, pathCell, null, lastEnterInterval, Direction.None, lastEntrance.EnterDirection, 0);
					entrances.Add(0, noPathCellEntrance);
					entranceInfos.Put(entrance, noPathCellEntrance);
				}
				else if (lastEntrance == null)
				{
					// For the last entrance, the enter interval can be collapsed onto the first
					// recorded cell location of the edge. This happens only when the context has
					// info for the edge and that cell list is not empty.
					CellLocator dummy = context.GetEdgeInfo(edge);
					if (dummy != null)
					{
						IList dummyCellInfos = dummy.GetCellInfos(dummy.GetCellPath(path, false));
						if (!dummyCellInfos.Empty)
						{
							bool directionVertical = entrance.EnterDirection.Vertical;
							CellEdgeSegmentManager.CellEntry dummyCellInfo = (CellEdgeSegmentManager.CellEntry)dummyCellInfos.Get(0);
							Point2D dummyLocation = dummy.GetLocation(dummyCellInfo, false);
							double dummyLoc = directionVertical ? dummyLocation.X : dummyLocation.Y;
							t0 = new CellInterval(dummyLoc, dummyLoc, t0.Location, !directionVertical);
						}
					}
					PolylineEdgeRoute entranceInfo = new PolylineEdgeRoute(edge, pathCell, t0, null, entrance.EnterDirection, Direction.None, 0);
					entrances.Add(0, entranceInfo);
					entranceInfos.Put(entrance, entranceInfo);
				}
				else
				{
					// add segmentInfo for entering the cell
					CellInterval c = lastEnterInterval;
					// Consecutive entrances in the same direction whose intervals overlap are
					// merged, so the straight run keeps its common range.
					if (entrance.EnterDirection == lastEntrance.EnterDirection && t0.Intersects(c))
					{
						t0 = CellInterval.Combine(c, entrance.EnterInterval);
					}
					PolylineEdgeRoute entranceInfo = new PolylineEdgeRoute(edge, pathCell, t0, c, entrance.EnterDirection, lastEntrance.EnterDirection, 0);
					entrances.Add(0, entranceInfo);
					entranceInfos.Put(entrance, entranceInfo);
				}
				lastEntrance = entrance;
				lastEnterInterval = t0;
			}
			return ListSorter.UnmodifiableList(entrances);
		}

		private DoublyLinkedList CollectCellSegmentInfos(IList entranceInfoList) {
			int segmentNo = 0;

			DoublyLinkedList result = new DoublyLinkedList();
			IIterator iterator = entranceInfoList.GetIterator();
			while (iterator.HasNext)
			{
				PolylineEdgeRoute entranceInfo = (PolylineEdgeRoute)iterator.Next();
				// Each entrance info receives the running segment number that ended the previous
				// info, which keeps segment numbering continuous along the path.
				entranceInfo.EnterSegmentNo = segmentNo;
				DoublyLinkedList cellSegmentInfos = entranceInfo.CellSegmentInfos;
				result.AddAll(cellSegmentInfos);
				segmentNo = entranceInfo.ExitSegmentNo;
			}
			return result;
		}

		private void CreateSegments(IList segmentInfos)
		{
			// The array length comes from the SegmentIndex of the last info, so the infos must be
			// ordered by segment index and the list must not be empty. An empty list fails here.
			CompositeSegmentInfo[] m = new CompositeSegmentInfo[((CellSegmentInfo)segmentInfos.Get(segmentInfos.Count - 1)).SegmentIndex + 1];
			// There is one boundary cell per pair of consecutive segments, so these arrays have
			// one entry fewer than the segment array.
			segmentCells = new PartitionCell[m.Length - 1];
			lowerBoundCells = new PartitionCell[m.Length - 1];
			upperBoundCells = new PartitionCell[m.Length - 1];
			Direction prevSegmentDirection = Direction.None;
			int prevSegmentIndex = -1;
			CellSegmentInfo lastCreatedCellSegmentInfo = null;
			Interval previousMinExtension = null, previousMaxExtension = null;
			IList segmentChanges = new ObjectList();
			IIterator iterator = segmentInfos.GetIterator();
			while (iterator.HasNext)
			{
				CellSegmentInfo cellSegmentInfo = (CellSegmentInfo)iterator.Next();
				// Consecutive infos with the same SegmentIndex belong to one segment.
				// prevSegmentIndex is increased by one rather than copied, so segment indices must
				// grow without gaps.
				if (prevSegmentIndex != cellSegmentInfo.SegmentIndex)
				{
					// a new segment is crossed, finalize the old one
					// and create one for this segment
					if (lastCreatedCellSegmentInfo != null)
					{
						Direction direction = cellSegmentInfo.Direction;
						CompositeSegmentInfo runSegment = new CompositeSegmentInfo(lastCreatedCellSegmentInfo.Edge,
							prevSegmentIndex, lastCreatedCellSegmentInfo.Direction,
							lastCreatedCellSegmentInfo.LocationRange,
							previousMinExtension, previousMaxExtension,
							segmentChanges);
						segmentChanges = new ObjectList();
						m[prevSegmentIndex] = runSegment;
						// If the new segment runs opposite to the one before the finished segment,
						// the finished segment forms a U-turn. It prefers the side it turns back
						// from: Min after Down or Right, Max after Up or Left.
						if (prevSegmentDirection != Direction.None && direction.Mirror == prevSegmentDirection)
						{
							// the direction is reversed
							if (prevSegmentDirection == Direction.Down || prevSegmentDirection == Direction.Right)
							{
								runSegment.PreferredAlignment = BoundKind.Min;
							}
							else
							{
								runSegment.PreferredAlignment = BoundKind.Max;
							}
						}
						prevSegmentDirection = lastCreatedCellSegmentInfo.Direction;
					}
					lastCreatedCellSegmentInfo = cellSegmentInfo;
					previousMaxExtension = cellSegmentInfo.MaxExtension;
					previousMinExtension = cellSegmentInfo.MinExtension;
					prevSegmentIndex = prevSegmentIndex + 1;
				}
				else
				{
					if (cellSegmentInfo.MinExtension != null)
					{
						previousMinExtension = (previousMinExtension == null) ? cellSegmentInfo.MinExtension : Interval.Combine(previousMinExtension, cellSegmentInfo.MinExtension);
					}
					// The max extensions are combined without a null check, unlike the min
					// extensions above.
					previousMaxExtension = Interval.Combine(previousMaxExtension, cellSegmentInfo.MaxExtension);
				}
				segmentChanges.Add(cellSegmentInfo);
			}

			// The last segment is never finished inside the loop, because no later index triggers
			// it, so it is built here.
			if (lastCreatedCellSegmentInfo != null)
			{
				m[m.Length - 1] = new CompositeSegmentInfo(
					lastCreatedCellSegmentInfo.Edge,
					m.Length - 1, lastCreatedCellSegmentInfo.Direction,
					lastCreatedCellSegmentInfo.LocationRange,
					previousMinExtension, previousMaxExtension,
					segmentChanges);
			}

			// pick cells from last segment
			for (int i = 0; i < m.Length - 1; i++)
			{
				CompositeSegmentInfo s_i = m[i];
				CompositeSegmentInfo s_ip1 = m[i + 1];
				// The boundary cell between segment i and segment i+1 is the first cell that
				// segment i+1 crosses.
				PartitionCell cell_i_ip1 = s_ip1.GetCellSegment(0).Cell;
				segmentCells[i] = cell_i_ip1;

				if (s_i.GetCellSegmentCount() > 1)
				{
					CellSegmentInfo lastCellSegment = s_i.GetCellSegment(s_i.GetCellSegmentCount() - 2);
					if (lastCellSegment.Vertical)
					{
						upperBoundCells[i] = lastCellSegment.Cell;
					}
					else
					{
						lowerBoundCells[i] = lastCellSegment.Cell;
					}
				}
				if (s_ip1.GetCellSegmentCount() > 1)
				{
					// The cell after the turn is written after the cell before it, so it wins when
					// both lie on the same bound side.
					CellSegmentInfo firstCellSegment = s_ip1.GetCellSegment(1);
					if (firstCellSegment.Vertical)
					{
						upperBoundCells[i] = firstCellSegment.Cell;
					}
					else
					{
						lowerBoundCells[i] = firstCellSegment.Cell;
					}
				}
			}
			segments = m;
		}

		/// <summary>
		/// Gets the edge for which this route has been calculated.
		/// </summary>
		public virtual Edge Edge
		{
			get { return edge; }
		}

		/// <summary>
		/// Gets the <see cref="PolylineEdgeRoute"/> objects sorted in the order along the edge routing.
		/// </summary>
		public virtual IList EdgeCellInfos
		{
			get { return edgeCellInfos; }
		}

		/// <summary>
		/// Returns the infos object describing the entrance.
		/// </summary>
		public virtual PolylineEdgeRoute GetEntranceInfo(SearchEntrance entrance) {
			return (PolylineEdgeRoute)entranceInfos.Get(entrance);
		}

		/// <summary>
		/// Returns the <see cref="CompositeSegmentInfo"/> object for the given segment index.
		/// </summary>
		/// <param name="segmentIndex">the index of the segment to return; <see langword="null"/> is returned if segmentIndex is greater than or equal to <see cref="GetSegmentCount"/></param>
		public virtual CompositeSegmentInfo GetSegment(int segmentIndex)
		{
			return segmentIndex < segments.Length ? segments[segmentIndex] : null;
		}

		/// <summary>
		/// Returns the <see cref="CompositeSegmentInfo"/> object predecessor of the provided 
		/// <see cref="CompositeSegmentInfo"/>.
		/// </summary>
		public virtual CompositeSegmentInfo GetPreviousSegment(CompositeSegmentInfo segment)
		{
			return segment.SegmentIndex > 0 ? GetSegment(segment.SegmentIndex - 1) : null;
		}

		/// <summary>
		/// Returns the <see cref="CompositeSegmentInfo"/> object successor of the provided 
		/// <see cref="CompositeSegmentInfo"/>.
		/// </summary>
		public virtual CompositeSegmentInfo GetNextSegment(CompositeSegmentInfo segment)
		{
			return GetSegment(segment.SegmentIndex + 1);
		}

		/// <summary>
		/// Returns the number of segments making up the virtual edge.
		/// </summary>
		public virtual int GetSegmentCount()
		{
			return segments.Length;
		}

		/// <summary>
		/// Returns the orientations of the edge segments from source to target.
		/// </summary>
		public override string ToString()
		{
			StringBuilder buffer = new StringBuilder();
			for (int i = 0; i < segments.Length; i++)
			{
				buffer.Append(segments[i].Direction.ToString());
			}
			return buffer.ToString();
		}

		/// <summary>
		/// Gets or sets the strong location hint for the endpoint at the source node or edge group
		/// and updates the first segment's location respectively.
		/// </summary>
		public virtual Point2D StrongSourcePort
		{
			get { return strongSourcePort; }
			set
			{
				strongSourcePort = value;
				CompositeSegmentInfo q = segments[0];
				q.AtStrongPortConstraint = true;
				if (q.Fixed)
				{
					if (q.Vertical)
					{
						// check coordinate against fixed vertical segment
						if (Math.Abs(q.Location - value.XValue) > Epsilon)
						{
							throw new ArgumentException("Port location (" + value.X + ", " + value.Y + ") contradict the fixed location " + q.Location + " of the first segment");
						}
					}
					else // horizontal
					{
						// check coordinate against fixed horizontal segment
						if (Math.Abs(q.Location - value.YValue) > Epsilon)
						{
							throw new ArgumentException("Port location (" + value.X + ", " + value.Y + ") contradict the fixed location " + q.Location + " of the first segment");
						}
					}
					return;
				}
				if (q.Vertical)
				{
					q.Location = value.XValue;
					return;
				}
				q.Location = value.YValue;
			}
		}

		/// <summary>
		/// Gets or sets the strong location hint for the endpoint at the target node or edge group
		/// and updates the last segment's location respectively.
		/// </summary>
		public virtual Point2D StrongTargetPort
		{
			get { return strongTargetPort; }
			set
			{
				strongTargetPort = value;
				// Same rule as the source port, applied to the last segment. The exception text
				// still mentions the first segment.
				CompositeSegmentInfo q = segments[GetSegmentCount() - 1];
				q.AtStrongPortConstraint = true;
				if (q.Fixed)
				{
					if (q.Vertical)
					{
						// check coordinate against fixed vertical segment
						if (Math.Abs(q.Location - value.XValue) > Epsilon)
						{
							throw new ArgumentException("Port location (" + value.X + ", " + value.Y + ") contradict the fixed location " + q.Location + " of the first segment");
						}
					}
					else // horizontal
					{
						// check coordinate against fixed horizontal segment
						if (Math.Abs(q.Location - value.YValue) > Epsilon)
						{
							throw new ArgumentException("Port location (" + value.X + ", " + value.Y + ") contradict the fixed location " + q.Location + " of the first segment");
						}
					}
					return;
				}
				if (q.Vertical)
				{
					q.Location = value.XValue;
					return;
				}
				q.Location = value.YValue;
			}
		}

		private Point2D GetSourcePoint()
		{
			if (strongSourcePort != null)
			{
				return strongSourcePort;
			}
			RectangleD sourceBounds = context.Graph.GetBounds(edge.Source);
			CompositeSegmentInfo q = segments[0];
			// Without a strong port, the end point lies on the side of the source node that the
			// first segment leaves through. For example, a segment heading Down starts at the
			// node's bottom.
			if (Direction.Down == q.Direction)
			{
				return new Point2D(q.Location, sourceBounds.Y + sourceBounds.Height);
			}
			if (Direction.Up == q.Direction)
			{
				return new Point2D(q.Location, sourceBounds.Y);
			}
			if (Direction.Left == q.Direction)
			{
				return new Point2D(sourceBounds.X, q.Location);
			}
			return new Point2D(sourceBounds.X + sourceBounds.Width, q.Location);
		}

		private Point2D GetTargetPoint()
		{
			if (strongTargetPort != null)
			{
				return strongTargetPort;
			}
			RectangleD targetBounds = context.Graph.GetBounds(edge.Target);
			CompositeSegmentInfo q = segments[segments.Length - 1];
			// The target end point lies on the side of the target node that the last segment
			// enters. A segment heading Down ends at the node's top.
			if (Direction.Down == q.Direction)
			{
				return new Point2D(q.Location, targetBounds.Y);
			}
			if (Direction.Up == q.Direction)
			{
				return new Point2D(q.Location, targetBounds.Y + targetBounds.Height);
			}
			if (Direction.Left == q.Direction)
			{
				return new Point2D(targetBounds.X + targetBounds.Width, q.Location);
			}
			return new Point2D(targetBounds.X, q.Location);
		}

		/// <summary>
		/// Gets the line segments between consecutive points of the route.
		/// </summary>
		public virtual LineSegment[] GetPolylinePoints()
		{
			// With n segments there are n+1 points, so exactly n lines fill the array.
			LineSegment[] m = new LineSegment[GetSegmentCount()];
			Point2D point = null;
			int index = 0;
			IIterator iterator = CreatePointList().GetIterator();
			while (iterator.HasNext)
			{
				Point2D nextPoint = (Point2D)iterator.Next();
				if (point == null)
				{
					point = nextPoint;
					continue;
				}
				m[index++] = new LineSegment(point, nextPoint);
				point = nextPoint;
			}
			return m;
		}

		/// <summary>
		/// Gets all the bend locations, including the source and the target.
		/// </summary>
		public virtual DoublyLinkedList CreatePointList()
		{
			DoublyLinkedList result = new DoublyLinkedList();
			result.Add(GetSourcePoint());
			result.AppendAll(CreateBendPoints());
			result.Add(GetTargetPoint());
			return result;
		}

		/// <summary>
		/// Creates <see cref="Point2D"/> instances for all segment locations orthogonal to the
		/// edge direction in the result path order, i.e. from the source to the target node.
		/// </summary>
		private DoublyLinkedList CreateBendPoints()
		{
			DoublyLinkedList points = new DoublyLinkedList();
			if (segments.Length <= 1)
			{
				return points;
			}
			// Each bend combines the latest vertical location, which gives x, with the latest
			// horizontal location, which gives y. Every segment must be fixed, otherwise an
			// exception is thrown.
			if (AllSegmentsFixed())
			{
				CompositeSegmentInfo info = segments[0];
				double location = info.Location;
				double location2 = info.Location;
				int index = 1;
				while (index < segments.Length)
				{
					info = segments[index];
					if (info.Vertical)
					{
						location2 = info.Location;
					}
					else
					{
						location = info.Location;
					}
					points.Add(new Point2D(location2, location));
					index++;
				}
				return points;
			}
			throw new Exception("found segments without fixed locations!");
		}

		private bool AllSegmentsFixed()
		{
			for (int i = 0; i < segments.Length; i++)
			{
				CompositeSegmentInfo info = segments[i];
				if (!info.Fixed)
				{
					return false;
				}
			}
			return true;
		}

		internal virtual void InsertSegment(CompositeSegmentInfo segmentInfo1, CompositeSegmentInfo segmentInfo2)
		{
			// The two new segments take the lower of their two indices and are placed in index
			// order. Every existing segment from that index on is shifted by two and has its index
			// rewritten, so that GetSegment(i) stays consistent.
			bool firstIsLower = segmentInfo1.SegmentIndex < segmentInfo2.SegmentIndex;
			int i = firstIsLower ? segmentInfo1.SegmentIndex : segmentInfo2.SegmentIndex;
			CompositeSegmentInfo[] targetSegments = new CompositeSegmentInfo[segments.Length + 2];
			for (int j = 0; j < i; j++)
			{
				targetSegments[j] = segments[j];
			}
			if (firstIsLower)
			{
				targetSegments[i] = segmentInfo1;
				targetSegments[i + 1] = segmentInfo2;
			}
			else
			{
				targetSegments[i] = segmentInfo2;
				targetSegments[i + 1] = segmentInfo1;
			}
			for (int j = i; j < segments.Length; j++)
			{
				CompositeSegmentInfo segmentInfo3 = segments[j];
				segmentInfo3.SetSegmentIndex(j + 2);
				targetSegments[j + 2] = segmentInfo3;
			}
			segments = targetSegments;
		}
	}

	/// <summary>
	/// Base class for routing stages that keeps the routing context and the graph partition
	/// between <see cref="Configure"/> and <see cref="Finish"/>.
	/// </summary>
	public abstract class PolylineStageBase : IPolylineRouter
	{
		private PolylineRoutingContext configuration;
		private GraphPartition partition;

		protected virtual GraphPartition Partition
		{
			get { return partition; }
		}

		protected virtual PolylineRoutingContext Configuration
		{
			get { return configuration; }
		}

		public virtual void OnCellCreated(PartitionCell createdCell)
		{
		}

		public virtual void OnCellSplit(PartitionCell cell, IList subCells)
		{
		}

		public virtual void OnCellFinalized(PartitionCell finalizedCell)
		{
		}

		public virtual void Configure(PolylineRoutingContext configuration, GraphPartition graphPartition)
		{
			// The context and partition are kept only until Finish clears them. Outside that span
			// both properties return null.
			this.configuration = configuration;
			this.partition = graphPartition;
		}

		public virtual void Finish()
		{
			configuration = null;
			partition = null;
		}
	}
}
