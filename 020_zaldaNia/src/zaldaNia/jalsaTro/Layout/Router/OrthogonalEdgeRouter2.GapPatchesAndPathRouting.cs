/*
 * Carves an uncovered leading or trailing strip off a routing patch as a new patch, and turns a
 * chain of routing patches into an edge's polyline. A gap patch gets its own graph node,
 * registered in both infoMap (node to patch) and nodeMap (patch to node). It is linked to every
 * neighbor of the original patch whose extent overlaps the strip, reusing that neighbor edge's
 * weight. Routing chooses start and end points, picks one crossing coordinate per patch, routes
 * each non-fixed patch's inner segment and writes the points to the geometry. It then records
 * fixed-port coordinates and widens the extents of fixed end patches, using the currentEdge and
 * isSourceRouting fields and the router's option flags as shared state.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
namespace zaldaNia.jalsaTro.Layout.Router
{
	public partial class OrthogonalEdgeRouter2 : LayoutStage
	{
		/// <summary>
		/// Builds a patch for the range before the main one (indices 0 and 1), taken from second
		/// when vertical and from first otherwise. Returns null when that range is empty or
		/// inverted; otherwise the new patch is wired into the graph and receives the original
		/// patch's ports.
		/// </summary>
		private EdgeRouteInfo CreateLeadingGapPatch(EdgeRouteInfo patch, double[] first, double[] second, bool vertical)
		{
			double[] range = new double[4];
			double[] span = new double[2];
			sbyte side;
			EdgeRouteInfo gap = null;
			
			// The side code passed to ReassignCellsByType and PropagatePorts is 1 for vertical and
			// 8 for horizontal; the trailing variant uses 2 and 4.
			if (vertical)
			{
				range[0] = second[0];
				range[1] = second[1];
				side = 1;
			}
			else
			{
				range[0] = first[0];
				range[1] = first[1];
				side = 8;
			}
			
			Node node = (Node) nodeMap.Get(patch);
			// A range with range[1] <= range[0] has no width, so no patch, node or edges are
			// created.
			if (!(range[1] > range[0]))
				return gap;
			
			if (vertical)
				gap = new BendPenaltyInfo(first[1], second[0], first[2], second[1], true);
			else
				gap = new BendPenaltyInfo(first[0], second[1], first[1], second[2], false);
			ReassignCellsByType(patch, gap, side);
			
			// The patch must be in both maps before the neighbor loop, because later lookups go
			// from node to patch and from patch to node.
			Node gapNode = graph.CreateNode();
			infoMap.Set(gapNode, gap);
			nodeMap.Put(gap, gapNode);
			
			// Only neighbors whose extent along the strip's axis strictly overlaps the range get a
			// copied edge.
			for (IEdgeCursor cursor = node.CreateEdgeCursor(); cursor.Ok; cursor.Next())
			{
				Edge edge = cursor.Edge;
				Node opposite = edge.GetOpposite(node);
				EdgeRouteInfo neighbor = (EdgeRouteInfo) infoMap.Get(opposite);
				if (neighbor == null)
					continue;
				if (vertical)
				{
					span[0] = neighbor.minCorner.YValue;
					span[1] = neighbor.maxCorner.YValue;
				}
				else
				{
					span[0] = neighbor.minCorner.XValue;
					span[1] = neighbor.maxCorner.XValue;
				}
				// Strict comparisons drop neighbors that only touch the range: range [0,10] with
				// neighbor span [10,20] gives 10 < 10 false, so no edge.
				if (span[0] < range[1] && span[1] > range[0])
				{
					Edge copy = graph.CreateEdge(gapNode, opposite);
					edgeWeights.Set(copy, edgeWeights.Get(edge));
				}
			}
			
			PropagatePorts(patch, gap, side);
			return gap;
		}
		
		/// <summary>
		/// Mirror of CreateLeadingGapPatch for the range after the main one (indices 2 and 3), with
		/// side codes 2 and 4; returns null when range[2] &gt;= range[3].
		/// </summary>
		private EdgeRouteInfo CreateTrailingGapPatch(EdgeRouteInfo patch, double[] first, double[] second, bool vertical)
		{
			double[] range = new double[4];
			double[] span = new double[2];
			sbyte side;
			EdgeRouteInfo gap = null;
			
			if (vertical)
			{
				range[2] = second[2];
				range[3] = second[3];
				side = 2;
			}
			else
			{
				range[2] = first[2];
				range[3] = first[3];
				side = 4;
			}
			
			Node node = (Node) nodeMap.Get(patch);
			if (!(range[2] < range[3]))
				return gap;
			
			if (vertical)
				gap = new BendPenaltyInfo(first[1], second[2], first[2], second[3], true);
			else
				gap = new BendPenaltyInfo(first[2], second[1], first[3], second[2], false);
			ReassignCellsByType(patch, gap, side);
			
			Node gapNode = graph.CreateNode();
			infoMap.Set(gapNode, gap);
			nodeMap.Put(gap, gapNode);
			
			for (IEdgeCursor cursor = node.CreateEdgeCursor(); cursor.Ok; cursor.Next())
			{
				Edge edge = cursor.Edge;
				Node opposite = edge.GetOpposite(node);
				EdgeRouteInfo neighbor = (EdgeRouteInfo) infoMap.Get(opposite);
				if (neighbor == null)
					continue;
				if (vertical)
				{
					span[0] = neighbor.minCorner.YValue;
					span[1] = neighbor.maxCorner.YValue;
				}
				else
				{
					span[0] = neighbor.minCorner.XValue;
					span[1] = neighbor.maxCorner.XValue;
				}
				// Same strict overlap rule as the leading case, against range[2] and range[3].
				if (span[0] < range[3] && span[1] > range[2])
				{
					Edge copy = graph.CreateEdge(gapNode, opposite);
					edgeWeights.Set(copy, edgeWeights.Get(edge));
				}
			}
			
			PropagatePorts(patch, gap, side);
			return gap;
		}
		
		/// <summary>
		/// Dispatches on the patch's orientation to the matching segment router.
		/// </summary>
		private void RouteInnerSegment(EdgeRouteInfo patch, Point2D from, Point2D to)
		{
			if (patch.IsVertical())
			{
				RouteVerticalSegment(patch, from, to);
			}
			else
			{
				RouteHorizontalSegment(patch, from, to);
			}
		}
		
		/// <summary>
		/// Replaces a one-patch path with a detour first, nearest, first, where nearest is the
		/// graph neighbor whose coordinate (primary for vertical, secondary otherwise) is closest
		/// to the first patch's.
		/// </summary>
		private DoublyLinkedList BuildSpecialCasePath(DoublyLinkedList path)
		{
			EdgeRouteInfo nearest = null;
			EdgeRouteInfo first = (EdgeRouteInfo) path.First;
			bool firstVertical = first.IsVertical();
			
			double firstValue;
			if (firstVertical)
				firstValue = first.PrimaryCoordinate();
			else
				firstValue = first.SecondaryCoordinate();
			
			Node node = (Node) nodeMap.Get(first);
			double minDistance = Double.MaxValue;
			for (INodeCursor cursor = node.GetNeighbors(); cursor.Ok; cursor.Next())
			{
				EdgeRouteInfo candidate = (EdgeRouteInfo) infoMap.Get(cursor.Node);
				if (candidate == null)
					continue;
				
				double candidateValue;
				if (firstVertical)
					candidateValue = candidate.PrimaryCoordinate();
				else
					candidateValue = candidate.SecondaryCoordinate();
				
				// Strict less-than keeps the earliest neighbor on ties.
				if (Math.Abs(firstValue - candidateValue) < minDistance)
				{
					nearest = candidate;
					minDistance = Math.Abs(firstValue - candidateValue);
				}
			}
			// Neighbors without patch info are skipped, so a patch with no usable neighbor cannot
			// be detoured.
			if (nearest == null)
			{
				throw new InvalidOperationException("Sightpatch missing for special case treatment");
			}
			DoublyLinkedList answer = new DoublyLinkedList();
			answer.Add(first);
			answer.Add(nearest);
			answer.Add(first);
			return answer;
		}
		
		/// <summary>
		/// Default overload that also routes the inner segments of every non-fixed patch.
		/// </summary>
		private void RouteEdgeAlongPath(Edge edge, DoublyLinkedList path)
		{
			RouteEdgeAlongPath(edge, path, true);
		}
		
		/// <summary>
		/// Walks the patch path from source to target and collects the bend points: the start
		/// point, one point per later patch and the end point. Each non-fixed patch's inner segment
		/// is routed between the point entering it and the point leaving it.
		/// </summary>
		private void RouteEdgeAlongPath(Edge edge, DoublyLinkedList path, bool routeInnerSegments)
		{
			DoublyLinkedList points = new DoublyLinkedList();
			EdgeRouteRequest request = (EdgeRouteRequest) edgeDataMap.Get(edge);
			Point2D center = GetEdgeCenter(edge);
			currentEdge = edge;
			Point2D presetSource = null;
			Point2D presetTarget = null;
			
			// A single patch holds both ends: both candidate points are computed up front, with
			// isSourceRouting raised for the source call and lowered for the target call.
			if (path.Count == 1)
			{
				EdgeRouteInfo single = (EdgeRouteInfo) path.First;
				isSourceRouting = true;
				Point2D sourcePoint = ComputeNodeRoutingPoint(edge.Source, single, center);
				isSourceRouting = false;
				Point2D targetPoint = ComputeNodeRoutingPoint(edge.Target, single, center);
				presetSource = sourcePoint;
				presetTarget = targetPoint;
				
				// Only the source is fixed: the preset target is aligned with the source point
				// across the patch and the target is marked fixed too, so the alignment check
				// below runs.
				if (request.HasFixedPort(true) && !request.HasFixedPort(false))
				{
					if (single.IsVertical())
						presetTarget = new Point2D(geometry.GetSourcePointAbs(edge).XValue, targetPoint.YValue);
					else
						presetTarget = new Point2D(targetPoint.XValue, geometry.GetSourcePointAbs(edge).YValue);
					request.SetFixedPort(false, true);
				}
				else if (!request.HasFixedPort(true) && request.HasFixedPort(false))
				{
					// Mirror case: only the target is fixed, so the source is aligned with it and
					// marked fixed.
					if (single.IsVertical())
						presetSource = new Point2D(geometry.GetTargetPointAbs(edge).XValue, sourcePoint.YValue);
					else
						presetSource = new Point2D(sourcePoint.XValue, geometry.GetTargetPointAbs(edge).YValue);
					request.SetFixedPort(true, true);
				}
				
				// With both ends fixed but not on one straight line in this patch, the path
				// becomes a three-patch detour through a neighbor.
				if (request.HasFixedPort(true) && request.HasFixedPort(false))
				{
					bool aligned;
					if (single.IsVertical())
						aligned = geometry.GetSourcePointAbs(edge).XValue == geometry.GetTargetPointAbs(edge).XValue;
					else
						aligned = geometry.GetSourcePointAbs(edge).YValue == geometry.GetTargetPointAbs(edge).YValue;
					if (!aligned)
					{
						// both ends lie in the same patch but cannot be joined by a straight line
						path = BuildSpecialCasePath(path);
					}
				}
			}
			
			// Start priority is fixed port, then preset port, then a computed routing point.
			EdgeRouteInfo current = (EdgeRouteInfo) path.First;
			Point2D start;
			if (request.HasFixedPort(true))
			{
				start = geometry.GetSourcePointAbs(edge);
			}
			else if (request.HasPresetPort(true))
			{
				start = presetSource;
			}
			else
			{
				isSourceRouting = true;
				// A one-patch path may take the target's alignment into account through
				// ComputeSharedRoutingPoint.
				if (path.Count != 1)
					start = ComputeNodeRoutingPoint(edge.Source, current, center);
				else
					start = ComputeSharedRoutingPoint(edge.Source, edge.Target, current, center);
			}
			
			EdgeRouteInfo previous = current;
			geometry.SetSourcePointAbs(edge, start);
			points.Add(start);
			double x = start.XValue;
			double y = start.YValue;
			EdgeRouteInfo last = (EdgeRouteInfo) path.Last;
			
			Point2D end;
			// End priority mirrors the start: fixed, preset, then computed.
			if (request.HasFixedPort(false))
			{
				end = geometry.GetTargetPointAbs(edge);
			}
			else if (request.HasPresetPort(false))
			{
				end = presetTarget;
			}
			else
			{
				isSourceRouting = false;
				Point2D targetPoint = ComputeNodeRoutingPoint(edge.Target, last, center);
				// In a one-patch path under these options, the end keeps the start's x (vertical
				// patch) or y, so the edge stays a straight line.
				if (path.Count == 1 && (isFixedOrientation || allowDirectRoutes || (isBalanced && preferNodeCenter)))
				{
					if (last.IsVertical())
						end = new Point2D(x, targetPoint.YValue);
					else
						end = new Point2D(targetPoint.XValue, y);
				}
				else
				{
					end = targetPoint;
				}
			}
			
			Point2D point = start;
			// Previous() advances toward the target here: the cell whose Previous() is null is
			// treated as the final patch and lined up with end.
			for (LinkedNode cell = path.FirstCell.Previous(); cell != null; cell = cell.Previous())
			{
				previous = current;
				Point2D previousPoint = point;
				current = (EdgeRouteInfo) cell.Info;
				// Tells whether the patches two steps back and two steps ahead lie on the same
				// side, which would make the route a U-turn.
				bool beyond = IsBeyondNeighbors(cell, start, end);
				
				// The last patch takes end's x (vertical) or y, so the final segment runs straight
				// into the end point.
				if (cell.Previous() == null)
				{
					if (current.IsVertical())
						point = new Point2D(end.XValue, y);
					else
						point = new Point2D(x, end.YValue);
				}
				else if (current.IsVertical())
				{
					// Selects the patch border nearer the edge center; on a tie the min corner
					// wins.
					bool closerToMin = Math.Abs(current.minCorner.XValue - center.XValue) <= Math.Abs(current.maxCorner.XValue - center.XValue);
					if (!gridRouting)
					{
						// Balanced mode, or direct routes on a U-turn, insets from the nearer
						// border; fixed orientation or direct routes use the nearest grid line;
						// otherwise the min corner plus cornerDistance is used.
						if (isBalanced || (allowDirectRoutes && beyond))
							x = closerToMin ? current.minCorner.XValue + cornerDistance : current.maxCorner.XValue - cornerDistance;
						else if (isFixedOrientation || allowDirectRoutes)
							x = FindNearestGridLine(current);
						else
							x = current.minCorner.XValue + cornerDistance;
					}
					else
					{
						if (isBalanced || (allowDirectRoutes && beyond))
							x = SnapToGrid(current, true, closerToMin);
						else if (isFixedOrientation || allowDirectRoutes)
							x = FindNearestGridLineAlongAxis(current);
						else
							x = SnapToGrid(current, true, true);
					}
					point = new Point2D(x, y);
				}
				else
				{
					// Same choice as the vertical branch, applied to y.
					bool closerToMin = Math.Abs(current.minCorner.YValue - center.YValue) <= Math.Abs(current.maxCorner.YValue - center.YValue);
					if (!gridRouting)
					{
						if (isBalanced || (allowDirectRoutes && beyond))
							y = closerToMin ? current.minCorner.YValue + cornerDistance : current.maxCorner.YValue - cornerDistance;
						else if (isFixedOrientation || allowDirectRoutes)
							y = FindNearestGridLine(current);
						else
							y = current.minCorner.YValue + cornerDistance;
					}
					else
					{
						if (isBalanced || (allowDirectRoutes && beyond))
							y = SnapToGrid(current, false, closerToMin);
						else if (isFixedOrientation || allowDirectRoutes)
							y = FindNearestGridLineAlongAxis(current);
						else
							y = SnapToGrid(current, false, true);
					}
					point = new Point2D(x, y);
				}
				
				// The chosen point is stored before any fixed-patch shift, so the shift only moves
				// the segment end for the previous patch and the next step.
				points.Add(point);
				// Crossing a fixed patch moves the working point to 2*spacing+1 short of end on
				// the side it came from: end.X 100, previousPoint.X 40 and spacing 5 give x 89.
				if (current.isFixed)
				{
					if (current.IsVertical())
					{
						if (previousPoint.XValue < end.XValue)
							point = new Point2D(end.XValue - 2 * GetSpacing() - 1, y);
						else
							point = new Point2D(end.XValue + 2 * GetSpacing() + 1, y);
					}
					else
					{
						if (previousPoint.YValue < end.YValue)
							point = new Point2D(x, end.YValue - 2 * GetSpacing() - 1);
						else
							point = new Point2D(x, end.YValue + 2 * GetSpacing() + 1);
					}
				}
				
				// The segment is routed for the patch just left, from its entry point to the
				// current point; non-fixed patches are cast to BendPenaltyInfo here.
				if (routeInnerSegments && !previous.isFixed)
				{
					if (((BendPenaltyInfo) previous).NeedsReroute())
						RerouteSegmentPath(previous);
					RouteInnerSegment(previous, previousPoint, point);
				}
			}
			
			geometry.SetTargetPointAbs(edge, end);
			points.Add(end);
			// If the last crossed patch was fixed, the point is pushed 2*spacing+1 toward end
			// before the final segment.
			if (previous.isFixed && !last.isFixed)
			{
				if (previous.IsVertical())
				{
					if (point.XValue > end.XValue)
						point = new Point2D(point.XValue - 2 * GetSpacing() - 1, point.YValue);
					else
						point = new Point2D(point.XValue + 2 * GetSpacing() + 1, point.YValue);
				}
				else
				{
					if (point.YValue > end.YValue)
						point = new Point2D(point.XValue, point.YValue - 2 * GetSpacing() - 1);
					else
						point = new Point2D(point.XValue, point.YValue + 2 * GetSpacing() + 1);
				}
			}
			// For a one-patch path the loop never runs, so this routes the single segment from
			// start to end.
			if (routeInnerSegments && !last.isFixed)
			{
				if (((BendPenaltyInfo) last).NeedsReroute())
					RerouteSegmentPath(last);
				RouteInnerSegment(last, point, end);
			}
			
			geometry.SetPoints(edge, points);
			
			// Every patch in the fixed port's group records the endpoint's x (vertical patch) or y
			// for this edge.
			if (request.HasFixedPort(true))
			{
				Point2D sourceAbs = geometry.GetSourcePointAbs(edge);
				ICursor cursor = request.GetGroupEntries(true).Cursor();
				while (cursor.Ok)
				{
					EdgeRouteRequest.GroupEntry entry = (EdgeRouteRequest.GroupEntry) cursor.Current;
					BendPenaltyInfo patch = (BendPenaltyInfo) entry.Patch;
					double coordinate = patch.IsVertical() ? sourceAbs.XValue : sourceAbs.YValue;
					patch.AssignEdgeCoordinate(edge, coordinate, true);
					cursor.Next();
				}
			}
			if (request.HasFixedPort(false))
			{
				Point2D targetAbs = geometry.GetTargetPointAbs(edge);
				ICursor cursor = request.GetGroupEntries(false).Cursor();
				while (cursor.Ok)
				{
					EdgeRouteRequest.GroupEntry entry = (EdgeRouteRequest.GroupEntry) cursor.Current;
					BendPenaltyInfo patch = (BendPenaltyInfo) entry.Patch;
					double coordinate = patch.IsVertical() ? targetAbs.XValue : targetAbs.YValue;
					patch.AssignEdgeCoordinate(edge, coordinate, false);
					cursor.Next();
				}
			}
			
			// Runs after SetPoints because it reads the polyline just stored.
			UpdateSpanBounds(edge, path);
		}
		
		/// <summary>
		/// Returns true when the patches two cells before and after lie strictly on the same side
		/// of this patch's coordinate, using start or end when the path is too short. Example:
		/// reference 50, next 70 and previous 80 give true; 30 and 60 give false.
		/// </summary>
		private bool IsBeyondNeighbors(LinkedNode cell, Point2D start, Point2D end)
		{
			EdgeRouteInfo patch = (EdgeRouteInfo) cell.Info;
			bool vertical = patch.IsVertical();
			
			double reference;
			if (vertical)
				reference = patch.SecondaryCoordinate();
			else
				reference = patch.PrimaryCoordinate();
			
			// First and last cells never count as beyond.
			if (cell.Previous() == null || cell.Next() == null)
				return false;
			
			double nextValue;
			LinkedNode after = cell.Next().Next();
			if (after != null)
			{
				EdgeRouteInfo afterPatch = (EdgeRouteInfo) after.Info;
				nextValue = vertical ? afterPatch.SecondaryCoordinate() : afterPatch.PrimaryCoordinate();
			}
			else
			{
				nextValue = vertical ? start.X : start.Y;
			}
			
			double previousValue;
			LinkedNode before = cell.Previous().Previous();
			if (before != null)
			{
				EdgeRouteInfo beforePatch = (EdgeRouteInfo) before.Info;
				previousValue = vertical ? beforePatch.SecondaryCoordinate() : beforePatch.PrimaryCoordinate();
			}
			else
			{
				previousValue = vertical ? end.X : end.Y;
			}
			
			if (nextValue > reference && previousValue > reference)
				return true;
			if (nextValue < reference)
				return previousValue < reference;
			return false;
		}
		
		/// <summary>
		/// For an edge whose source (checked first) or else target carries the role mark, widens
		/// the fixed end patch's extents to include the first two polyline points from that end.
		/// Edges with neither mark, and non-fixed patches, are left alone. The polyline needs at
		/// least two points.
		/// </summary>
		internal virtual void UpdateSpanBounds(Edge e, DoublyLinkedList spList)
		{
			EdgeRouteInfo patch = null;
			Point2D firstPoint = null;
			Point2D secondPoint = null;
			if (HasNodeRoleMark(e.Source))
			{
				patch = (EdgeRouteInfo) spList.First;
				DoublyLinkedList line = geometry.GetPointList(e);
				firstPoint = (Point2D) line.Get(0);
				secondPoint = (Point2D) line.Get(1);
			}
			else if (HasNodeRoleMark(e.Target))
			{
				patch = (EdgeRouteInfo) spList.Last;
				DoublyLinkedList line = geometry.GetPointList(e);
				// At the target end the points are read backwards, so firstPoint is the endpoint
				// itself.
				firstPoint = (Point2D) line.Get(line.Count - 1);
				secondPoint = (Point2D) line.Get(line.Count - 2);
			}
			else
			{
				return;
			}
			
			if (!patch.isFixed)
				return;
			
			double value;
			if (patch.IsVertical())
				value = firstPoint.YValue;
			else
				value = firstPoint.XValue;
			// Extents are float: with [10,20] and points at 5 and 15, they become [5,20].
			patch.maxExtent = Math.Max(patch.maxExtent, (float) value);
			patch.minExtent = Math.Min(patch.minExtent, (float) value);
			
			if (patch.IsVertical())
				value = secondPoint.YValue;
			else
				value = secondPoint.XValue;
			patch.maxExtent = Math.Max(patch.maxExtent, (float) value);
			patch.minExtent = Math.Min(patch.minExtent, (float) value);
		}
		
		/// <summary>
		/// Offset unit for fixed-patch shifts: half of bendLimit when grid routing, otherwise
		/// cornerDistance.
		/// </summary>
		private double GetSpacing()
		{
			if (gridRouting)
			{
				return bendLimit / 2.0;
			}
			else
			{
				return cornerDistance;
			}
		}
		
		/// <summary>
		/// Start point when source and target share one patch. Under these options it keeps the
		/// source point only if it deviates less from the source center than the target point does
		/// from the target center. Otherwise it takes the target's coordinate across the patch, so
		/// a tie goes to the target.
		/// </summary>
		private Point2D ComputeSharedRoutingPoint(Node source, Node target, EdgeRouteInfo patch, Point2D center)
		{
			Point2D sourcePoint = ComputeNodeRoutingPoint(source, patch, center);
			if ((isFixedOrientation || isBalanced || allowDirectRoutes) && preferNodeCenter)
			{
				Point2D targetPoint = ComputeNodeRoutingPoint(target, patch, center);
				if (patch.IsVertical())
				{
					if (Math.Abs(sourcePoint.XValue - geometry.GetCenterX(source)) < Math.Abs(targetPoint.XValue - geometry.GetCenterX(target)))
						return sourcePoint;
					return new Point2D(targetPoint.XValue, sourcePoint.YValue);
				}
				if (Math.Abs(sourcePoint.YValue - geometry.GetCenterY(source)) < Math.Abs(targetPoint.YValue - geometry.GetCenterY(target)))
					return sourcePoint;
				return new Point2D(sourcePoint.XValue, targetPoint.YValue);
			}
			return sourcePoint;
		}
		
		/// <summary>
		/// Center of the region between the two nodes: after sorting the four borders on each axis,
		/// the two middle values are averaged.
		/// </summary>
		private Point2D GetEdgeCenter(Edge edge)
		{
			Node n1, n2;
			double[] nodex = new double[4];
			double[] nodey = new double[4];
			
			n1 = edge.Source;
			n2 = edge.Target;
			
			// x valued coordinates of the first node
			double d;
			double n1x1 = geometry.GetX(n1);
			double n1x2 = n1x1 + geometry.GetWidth(n1);
			
			// y valued coordinates of the first node
			double n1y1 = geometry.GetY(n1);
			double n1y2 = n1y1 + geometry.GetHeight(n1);
			
			// x valued coordinates of the second node
			double n2x1 = geometry.GetX(n2);
			double n2x2 = n2x1 + geometry.GetWidth(n2);
			
			// y valued coordinates of the second node
			double n2y1 = geometry.GetY(n2);
			double n2y2 = n2y1 + geometry.GetHeight(n2);
			
			nodex[0] = n1x1;
			nodex[1] = n1x2;
			nodex[2] = n2x1;
			nodex[3] = n2x2;
			
			nodey[0] = n1y1;
			nodey[1] = n1y2;
			nodey[2] = n2y1;
			nodey[3] = n2y2;
			
			ArrayHelper.Sort(nodex);
			ArrayHelper.Sort(nodey);
			
			// Nodes at x 0..10 and 30..50 give 20, the middle of the gap; overlapping 0..40 and
			// 10..20 give 15, the middle of the overlap.
			d = (nodex[1] + nodex[2]) / 2;
			// answer
			return new Point2D(d, (nodey[1] + nodey[2]) / 2);
		}
	}
}
