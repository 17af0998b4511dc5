/*
 * Builds sightpatch nodes next to a routing segment and turns a chosen chain of segment cells into
 * an orthogonal bend path for one edge. TraceLowerSightpatch and TraceUpperSightpatch each add one
 * new graph node for part of a segment's range. They link that node to the segment node's
 * neighbours whose spans overlap it, copying edge costs. RouteEdgeCore picks start and end points,
 * walks the cells placing one bend per cell, and can hand each finished segment to RouteSegment.
 * It then stores the path and updates per-segment bookkeeping. The shared fields connectingEdge
 * and considerEdgeLabels are set before each ComputeRouteAnchor call, so call order inside
 * RouteEdgeCore matters.
 */
using System;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Router
{
	public partial class OrthogonalEdgeRouter : RouterBase
	{
		/// <summary>
		/// Returns null when the interval [range[0], range[1]] is empty or inverted. Otherwise it
		/// returns a new sightpatch with its own graph node, joined to every neighbour of the
		/// segment's node whose span strictly overlaps that interval. Side 1 (vertical) or 8
		/// (otherwise) goes to both UpdateCellOwnersBySide and RegisterBendCategories.
		/// </summary>
		NodeRouteInfo2 TraceLowerSightpatch(NodeRouteInfo2 segment, double[] first, double[] second, bool vertical)
		{

			// Only slots 0 and 1 are used here; the upper variant uses slots 2 and 3 of the same
			// four-slot layout.
			double[] range = new double[4];
			double[] neighborRange = new double[2];
			sbyte side;
			
			NodeRouteInfo2 sightpatch = null;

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

			Node segmentNode = (Node) gridRouter.Get(segment);

			// Equal bounds count as empty, so a zero-length range never produces a node, and
			// callers must accept a null result.
			if (range[1] > range[0])
			{
				
				if (vertical)
				{					
					
					sightpatch = new NodeRouteInfo(first[1], second[0], first[2], second[1], true);
					UpdateCellOwnersBySide(segment, sightpatch, side);
				}
				else
				{
					sightpatch = new NodeRouteInfo(first[0], second[1], first[1], second[2], false);
					UpdateCellOwnersBySide(segment, sightpatch, side);
				}
				
				// edgeRouteSelection must map the new node to its sightpatch, because neighbour
				// scans such as the loop below find route info only through that map.
				Node newNode = graph.tpeofjrqdn();
				edgeRouteSelection.Set(newNode, sightpatch);

				gridRouter.a(sightpatch, newNode);
				
				IEdgeCursor edges = segmentNode.qetabofqmmnpr();

				// Neighbours with no route info in edgeRouteSelection are skipped.
				while (edges.IsValid)
				{
					Edge edge = edges.Edge;
					Node neighbor = edge.ronektcm(segmentNode);
					NodeRouteInfo2 neighborSegment = (NodeRouteInfo2) edgeRouteSelection.Get(neighbor);
					
					if (neighborSegment == null)
					{
						edges.Next();
						continue;
					}

					// For a vertical segment the neighbour's span comes from the b coordinates of
					// its deq and b points, otherwise from their a coordinates.
					if (vertical)
					{
						neighborRange[0] = neighborSegment.deq.b;
						neighborRange[1] = neighborSegment.b.b;
					}
					else
					{
						neighborRange[0] = neighborSegment.deq.a;
						neighborRange[1] = neighborSegment.b.a;
					}

					// The overlap test is strict, so spans that only touch are not connected.
					// Example: range 10..20 with neighbour 20..30 gives 20 >= 20 and is skipped.
					if (neighborRange[0] >= range[1] || neighborRange[1] <= range[0])
					{
						edges.Next();
						continue;
					}
					
					// The new edge inherits the cost of the segment edge it parallels, so path
					// costs through the sightpatch match the original route.
					Edge newEdge = graph.CreateEdge(newNode, neighbor);
					costMap.Set(newEdge, costMap.Get(edge));
					edges.Next();
				}
				
				RegisterBendCategories(segment, sightpatch, side);
			}
			
			return sightpatch;
		}

		/// <summary>
		/// Mirror of TraceLowerSightpatch for the interval [range[2], range[3]], with side 2
		/// (vertical) or 4 (otherwise). The same null and strict-overlap rules hold.
		/// </summary>
		NodeRouteInfo2 TraceUpperSightpatch(NodeRouteInfo2 segment, double[] first, double[] second, bool vertical)
		{

			double[] range = new double[4];
			double[] neighborRange = new double[2];
			sbyte side;

			NodeRouteInfo2 sightpatch = null;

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

			Node segmentNode = (Node) gridRouter.Get(segment);

			if (range[2] < range[3])
			{
				
				if (vertical)
				{					
					
					sightpatch = new NodeRouteInfo(first[1], second[2], first[2], second[3], true);
					UpdateCellOwnersBySide(segment, sightpatch, side);
				}
				else
				{
					sightpatch = new NodeRouteInfo(first[2], second[1], first[3], second[2], false);
					UpdateCellOwnersBySide(segment, sightpatch, side);					
				}

				Node newNode = graph.tpeofjrqdn();
				edgeRouteSelection.Set(newNode, sightpatch);

				gridRouter.a(sightpatch, newNode);

				IEdgeCursor edges = segmentNode.qetabofqmmnpr();

				while (edges.IsValid)
				{
					Edge edge = edges.Edge;
					Node neighbor = edge.ronektcm(segmentNode);
					NodeRouteInfo2 neighborSegment = (NodeRouteInfo2) edgeRouteSelection.Get(neighbor);
					
					if (neighborSegment == null)
					{
						edges.Next();
						continue;
					}

					if (vertical)
					{
						neighborRange[0] = neighborSegment.deq.b;
						neighborRange[1] = neighborSegment.b.b;
					}
					else
					{
						neighborRange[0] = neighborSegment.deq.a;
						neighborRange[1] = neighborSegment.b.a;
					}

					if (neighborRange[0] >= range[3] || neighborRange[1] <= range[2])
					{
						edges.Next();
						continue;
					}

					Edge newEdge = graph.CreateEdge(newNode, neighbor);
					costMap.Set(newEdge, costMap.Get(edge));
					edges.Next();
				}
				
				RegisterBendCategories(segment, sightpatch, side);
			}
			return sightpatch;
		}

		void RouteSegment(NodeRouteInfo2 segment, Point2D start, Point2D end)
		{
			// Dispatches on the segment's aa() flag, which the rest of this file also treats as
			// the vertical case.
			if (segment.aa()) ApplyVerticalSegment(segment, start, end);
			else ApplyHorizontalSegment(segment, start, end);
		}

		/// <summary>
		/// Picks the neighbour of the first segment's node whose position lies closest to the first
		/// segment's position. Position is r() when vertical, otherwise s(). It returns the
		/// three-entry path first, nearest, first. Ties keep the earlier neighbour because the
		/// comparison is strict. Example: position 50 with neighbours at 40 and 62 chooses 40.
		/// </summary>
		PointPath FindNearestSightpatch(PointPath segments)
		{
			// In this (extreme) case we force the path to
			// catch a second point on one side of the node.

			NodeRouteInfo2 first = (NodeRouteInfo2) segments.First;
			bool vertical = first.aa();

			double position, neighborPosition;
			NodeRouteInfo2 neighbor;
			NodeRouteInfo2 nearest = null;

			if (vertical)
			{
				position = first.r();
			}
			else
			{
				position = first.s();
			}

			Node node = (Node) gridRouter.Get(first);

			double minDistance = double.MaxValue;

			INodeCursor neighbors = node.lldkdhmhmrkimcpbk();

			while (neighbors.IsValid)
			{
				neighbor = (NodeRouteInfo2) edgeRouteSelection.Get(neighbors.Node);

				if (neighbor == null)
				{
					neighbors.Next();
					continue;
				}

				if (vertical)
				{
					neighborPosition = neighbor.r();
				}
				else
				{
					neighborPosition = neighbor.s();
				}
				
				if (Math.Abs(position - neighborPosition) < minDistance)
				{
					nearest = neighbor;
					minDistance = Math.Abs(position - neighborPosition);
				}
				
				neighbors.Next();
			}

			// Reached only when no neighbour carries route info.
			if (nearest == null) throw new InvalidOperationException("Sightpatch missing for special case treatment");

			PointPath result = new PointPath();

			result.Add(first);
			result.Add(nearest);
			result.Add(first);

			return result;

		}
		
		/// <summary>
		/// Routes the edge and also applies each segment via RouteSegment.
		/// </summary>
		void RouteEdge(Edge edge, PointPath segments)
		{
			RouteEdgeCore(edge, segments, true);
		}

		void RouteEdgeCore(Edge edge, PointPath segments, bool applySegments)
		{
			PointPath path = new PointPath();
			EdgeCandidate candidate = (EdgeCandidate) edgeData.Get(edge);
			
			Point2D center = GetEdgeCenter(edge);

			connectingEdge = edge;

			Point2D sourcePoint = null, targetPoint = null;

			// With a single segment both anchors are computed up front; edge labels are considered
			// only for the source anchor.
			if (segments.Count == 1)
			{
				NodeRouteInfo2 onlySegment = (NodeRouteInfo2) segments.First;

				considerEdgeLabels = true;
				Point2D sourceAnchor = ComputeRouteAnchor(edge.Source, onlySegment, center);
				considerEdgeLabels = false;
				Point2D targetAnchor = ComputeRouteAnchor(edge.Target, onlySegment, center);

				// When only candidate.d(true) holds, targetPoint reuses one coordinate of
				// graphData.heilddfhheishihtq(edge), the point later used as the start, so start
				// and target share that axis.
				if (candidate.d(true) && !candidate.d(false))
				{
					sourcePoint = sourceAnchor;
					if (onlySegment.aa())
					{
						targetPoint = new Point2D(graphData.heilddfhheishihtq(edge).a, targetAnchor.b);
					}
					else
					{
						targetPoint = new Point2D(targetAnchor.a, graphData.heilddfhheishihtq(edge).b);
					}
					candidate.b(false, true);
				}
				else if (!candidate.d(true) && candidate.d(false))
				{
					if (onlySegment.aa())
					{
						sourcePoint = new Point2D(graphData.jitkhgmpcaojqaeeq(edge).a, sourceAnchor.b);
					}
					else
					{
						sourcePoint = new Point2D(sourceAnchor.a, graphData.jitkhgmpcaojqaeeq(edge).b);
					}
					targetPoint = targetAnchor;
					candidate.b(true, true);
				}
				else
				{
					sourcePoint = sourceAnchor;
					targetPoint = targetAnchor;
				}

				// If both d checks hold and the two graphData points differ on the segment's axis,
				// one straight segment cannot join them, so the path is replaced by first,
				// nearest, first.
				if (candidate.d(true) && candidate.d(false))
				{
					bool aligned;
					if (onlySegment.aa())
					{
						aligned = graphData.heilddfhheishihtq(edge).a == graphData.jitkhgmpcaojqaeeq(edge).a;
					}
					else
					{
						aligned = graphData.heilddfhheishihtq(edge).b == graphData.jitkhgmpcaojqaeeq(edge).b;
					}

					if (!aligned)
					{
						segments = FindNearestSightpatch(segments);
					}
				}
			}

			NodeRouteInfo2 segment = (NodeRouteInfo2) segments.First;
			Point2D startPoint;

			// Start point priority: the stored graphData point, then the precomputed sourcePoint,
			// then a freshly computed anchor.
			if (candidate.d(true))
			{
				startPoint = graphData.heilddfhheishihtq(edge);
			}
			else if (candidate.f(true))
			{
				startPoint = sourcePoint;
			}
			else
			{
				considerEdgeLabels = true;
				if (segments.Count != 1)
				{
					startPoint = ComputeRouteAnchor(edge.Source, segment, center);
				}
				else
				{
					startPoint = ComputeAnchorPoint(edge.Source, edge.Target, segment, center);
				}
			}

			NodeRouteInfo2 previousSegment = segment;
			// The start point is stored on the edge before the walk, and the end point after it.
			graphData.qmlqdlekbaqqjkdok(edge, startPoint);
			path.Add(startPoint);

			double x = startPoint.a;
			double y = startPoint.b;

			NodeRouteInfo2 lastSegment = (NodeRouteInfo2) segments.Last;
			Point2D endPoint;

			if (candidate.d(false))
			{
				endPoint = graphData.jitkhgmpcaojqaeeq(edge);
			}
			else if (candidate.f(false))
			{
				endPoint = targetPoint;
			}
			else
			{
				considerEdgeLabels = false;
				Point2D lastAnchor = ComputeRouteAnchor(edge.Target, lastSegment, center);

				// In these modes a single segment keeps the start's x (aa) or y, so the path stays
				// straight. Example: start (10,5), anchor (30,80), aa gives end (10,80).
				if (segments.Count == 1 && (isPreferMiddle || (isPreferShortPath && allowCrossing) || isBalanced))
				{
					if (lastSegment.aa())
					{
						endPoint = new Point2D(x, lastAnchor.b);
					}
					else
					{
						endPoint = new Point2D(lastAnchor.a, y);
					}
				}
				else
				{
					endPoint = lastAnchor;
				}
			}

			Point2D bend = startPoint;

			// The walk starts at the second cell; each cell adds one bend, and the segment before
			// it is routed from the previous bend to the new one.
			for (CellCursor cell = segments.FirstCell.qnng(); cell != null; cell = cell.qnng())
			{
				previousSegment = segment;
				Point2D previousBend = bend;
				segment = (NodeRouteInfo2) cell.Info;

				// Short-path mode, or balanced mode with a visible path, hugs the nearer border.
				// Middle mode, or balanced mode without visibility, uses a grid line. Otherwise
				// the lower border is used.
				bool visible = IsPathVisible(cell, startPoint, endPoint);
				bool nearestSide = isPreferShortPath || (isBalanced && visible);
				bool gridLine = isPreferMiddle || (isBalanced && !visible);

				// The last cell's bend lines up with endPoint on the segment's axis, so the final
				// leg reaches the end point.
				if (cell.qnng() == null)
				{
					if (segment.aa())
					{
						bend = new Point2D(endPoint.a, y);
					}
					else
					{
						bend = new Point2D(x, endPoint.b);
					}
				}
				else if (segment.aa())
				{
					if (!gridRouting)
					{
						if (nearestSide)
						{
							// Picks the border closer to the edge centre, and ties go to deq.
							// Example: deq.a=0, b.a=100, center.a=40 gives 40<=60, so
							// x=0+borderCapacity.
							if (Math.Abs(segment.deq.a - center.a) <= Math.Abs(segment.b.a - center.a))
							{
								// Assigning x here carries the new coordinate into every later
								// bend.
								bend = new Point2D(x = segment.deq.a + borderCapacity, y);
							}
							else
							{
								bend = new Point2D(x = segment.b.a - borderCapacity, y);
							}
						}
						else if (gridLine)
						{
							bend = new Point2D(x = GetNearestFreeGridLine(segment), y);
						}
						else
						{
							bend = new Point2D(x = segment.deq.a + borderCapacity, y);
						}
					}
					else
					{
						// Grid routing snaps to SnapCoordinate results instead of offsetting by
						// borderCapacity.
						if (nearestSide)
						{
							if (Math.Abs(segment.deq.a - center.a) <= Math.Abs(segment.b.a - center.a))
							{
								x = SnapCoordinate(segment, true, true);
							}
							else
							{
								x = SnapCoordinate(segment, true, false);
							}
						}
						else if (gridLine)
						{
							x = GetNearestGridLine(segment);
						}
						else
						{
							x = SnapCoordinate(segment, true, true);
						}
						bend = new Point2D(x, y);
					}
				}
				else
				{
					if (!gridRouting)
					{
						if (nearestSide)
						{
							if (Math.Abs(segment.deq.b - center.b) <= Math.Abs(segment.b.b - center.b))
							{
								bend = new Point2D(x, y = segment.deq.b + borderCapacity);
							}
							else
							{
								bend = new Point2D(x, y = segment.b.b - borderCapacity);
							}
						}
						else if (gridLine)
						{
							bend = new Point2D(x, y = GetNearestFreeGridLine(segment));
						}
						else
						{
							bend = new Point2D(x, y = segment.deq.b + borderCapacity);
						}
					}
					else
					{
						if (nearestSide)
						{
							if (Math.Abs(segment.deq.b - center.b) <= Math.Abs(segment.b.b - center.b))
							{
								y = SnapCoordinate(segment, false, true);
							}
							else
							{
								y = SnapCoordinate(segment, false, false);
							}
						}
						else if (gridLine)
						{
							y = GetNearestGridLine(segment);
						}
						else
						{
							y = SnapCoordinate(segment, false, true);
						}
						bend = new Point2D(x, y);
					}
				}

				path.Add(bend);

				// For a segment with f set, the routed point is pulled to 2*GetBendOffset()+1
				// short of endPoint on the side of previousBend. This adjusted point is not added
				// to path; it only ends the previous segment and starts the next.
				if (segment.f)
				{
					if (segment.aa())
					{
						if (previousBend.a < endPoint.a)
						{
							bend = new Point2D(endPoint.a - 2*GetBendOffset() - 1, y);
						}
						else
						{
							bend = new Point2D(endPoint.a + 2*GetBendOffset() + 1, y);
						}
					}
					else
					{
						if (previousBend.b < endPoint.b)
						{
							bend = new Point2D(x, endPoint.b - 2*GetBendOffset() - 1);
						}
						else
						{
							bend = new Point2D(x, endPoint.b + 2*GetBendOffset() + 1);
						}
					}
				}

				// Segments with f set are never handed to RouteSegment; if g() holds,
				// RerouteCellSegments runs first.
				if (applySegments && !previousSegment.f)
				{
					if (((NodeRouteInfo) previousSegment).g())
					{
						RerouteCellSegments(previousSegment);
					}
					RouteSegment(previousSegment, previousBend, bend);
				}
			}

			graphData.mmpdafdqidsfsllol(edge, endPoint);
			path.Add(endPoint);

			// After the loop previousSegment is the next-to-last segment. If it has f set and the
			// last does not, the last leg's start moves 2*GetBendOffset()+1 toward endPoint.
			if (previousSegment.f && !lastSegment.f)
			{
				if (previousSegment.aa())
				{
					if (bend.a > endPoint.a)
					{
						bend = new Point2D(bend.a - 2*GetBendOffset() - 1, bend.b);
					}
					else
					{
						bend = new Point2D(bend.a + 2*GetBendOffset() + 1, bend.b);
					}
				}
				else
				{
					if (bend.b > endPoint.b)
					{
						bend = new Point2D(bend.a, bend.b - 2*GetBendOffset() - 1);
					}
					else
					{
						bend = new Point2D(bend.a, bend.b + 2*GetBendOffset() + 1);
					}
				}
			}

			if (applySegments && !lastSegment.f)
			{
				if (((NodeRouteInfo) lastSegment).g())
				{
					RerouteCellSegments(lastSegment);
				}
				RouteSegment(lastSegment, bend, endPoint);
			}

			// The stored path holds the start point, one bend per walked cell and the end point;
			// adjusted points are excluded.
			graphData.peifhji(edge, path);

			// Each bend entry of the source side receives the stored start coordinate, a for aa()
			// infos and b otherwise; the target block below mirrors this.
			if (candidate.d(true))
			{
				Point2D sourcePort = graphData.heilddfhheishihtq(edge);
				PointPath entries = candidate.b(true);
				ICursor cursor = entries.Cursor();

				while (cursor.IsValid)
				{
					EdgeCandidate.BendEntry entry = (EdgeCandidate.BendEntry) cursor.Current;
					NodeRouteInfo info = (NodeRouteInfo) entry.a;

					double coordinate = info.aa() ? sourcePort.a : sourcePort.b;

					info.b(edge, coordinate, true);
					cursor.Next();
				}
			}

			if (candidate.d(false))
			{
				Point2D targetPort = graphData.jitkhgmpcaojqaeeq(edge);
				PointPath entries = candidate.b(false);
				ICursor cursor = entries.Cursor();

				while (cursor.IsValid)
				{
					EdgeCandidate.BendEntry entry = (EdgeCandidate.BendEntry) cursor.Current;
					NodeRouteInfo info = (NodeRouteInfo) entry.a;

					double coordinate = info.aa() ? targetPort.a : targetPort.b;

					info.b(edge, coordinate, false);
					cursor.Next();
				}
			}

			UpdateSpanBounds(edge, segments);
		}

		/// <summary>
		/// True only when the reference values from two cells back and two cells ahead both lie
		/// strictly on the same side of this cell's position. Start or end coordinates stand in at
		/// the ends. Example: position 50, before 30, after 40 gives true; before 30, after 60
		/// gives false. The first and last cells always give false.
		/// </summary>
		bool IsPathVisible(CellCursor cell, Point2D start, Point2D end)
		{
			NodeRouteInfo2 info = (NodeRouteInfo2) cell.Info;
			bool vertical = info.aa();

			double position;
			
			if (vertical)
			{
				position = info.s();
			}
			else
			{
				position = info.r();
			}

			if (cell.qnng() == null)
			{
				return false;
			}

			if (cell.tapt() == null)
			{
				return false;
			}

			double before;
			CellCursor previous = cell.tapt().tapt();

			if (previous != null)
			{
				NodeRouteInfo2 previousInfo = (NodeRouteInfo2) previous.Info;
				
				if (vertical)
				{
					before = previousInfo.s();
				}
				else
				{
					before = previousInfo.r();
				}
			}
			else if (vertical)
			{
				before = start.X;
			}
			else
			{
				before = start.Y;
			}

			double after;
			CellCursor next = cell.qnng().qnng();

			if (next != null)
			{
				NodeRouteInfo2 nextInfo = (NodeRouteInfo2) next.Info;

				if (vertical)
				{
					after = nextInfo.s();
				}
				else
				{
					after = nextInfo.r();
				}
			}
			else if (vertical)
			{
				after = end.X;
			}
			else
			{
				after = end.Y;
			}

			if (before > position && after > position)
			{
				return true;
			}

			// Equal values fall through to false.
			if (before < position)
			{
				return after < position;
			}

			return false;
		}

		/// <summary>
		/// Only the source side, or else the target side, is handled, and only when HasNodeMarker
		/// holds for that node. It reads the two path points at that end. For a segment with f set,
		/// it widens the float bounds g..h to cover their coordinate. Example: g=10, h=20 with
		/// values 5 and 25 gives g=5, h=25.
		/// </summary>
		internal virtual void UpdateSpanBounds(Edge e, PointPath spList)
		{
			NodeRouteInfo2 segment = null;
			Point2D first = null;
			Point2D second = null;

			if (HasNodeMarker(e.Source))
			{
				segment = (NodeRouteInfo2) spList.First;
				PointPath points = graphData.mlosqasosbd(e);
				first = (Point2D) points.Get(0);
				second = (Point2D) points.Get(1);
			}
			else if (HasNodeMarker(e.Target))
			{
				segment = (NodeRouteInfo2) spList.Last;
				PointPath points = graphData.mlosqasosbd(e);
				first = (Point2D) points.Get(points.Count - 1);
				second = (Point2D) points.Get(points.Count - 2);
			}
			else
			{
				return;
			}

			if (segment.f)
			{
				double value;

				if (segment.aa())
				{
					value = first.b;
				}
				else
				{
					value = first.a;
				}
			
				segment.h = Math.Max(segment.h, (float) value);
				segment.g = Math.Min(segment.g, (float) value);

				if (segment.aa())
				{
					value = second.b;
				}
				else
				{
					value = second.a;
				}

				segment.h = Math.Max(segment.h, (float) value);
				segment.g = Math.Min(segment.g, (float) value);
			}
		}

		/// <summary>
		/// Example: with gridRouting and currentStep 10 the offset is 5, so the pull-back 2*5+1 is
		/// 11.
		/// </summary>
		double GetBendOffset()
		{
			if (gridRouting)
			{
				return currentStep / 2d;
			}
			return borderCapacity;
		}

		/// <summary>
		/// Keeps the source anchor unless one of the three modes is on and crossing is allowed.
		/// Then it keeps the source anchor if it lies strictly nearer its node's esnghqqrop (aa) or
		/// jjdradtjfl value than the target anchor does. Otherwise it takes the target's coordinate
		/// on that axis.
		/// </summary>
		Point2D ComputeAnchorPoint(Node source, Node target, NodeRouteInfo2 segment, Point2D center)
		{
			Point2D sourceAnchor = ComputeRouteAnchor(source, segment, center);
			
			if (!(isPreferMiddle || isPreferShortPath || isBalanced))
			{
				return sourceAnchor;
			}

			if (!allowCrossing)
			{
				return sourceAnchor;
			}
				
			Point2D targetAnchor = ComputeRouteAnchor(target, segment, center);
				
			if (segment.aa())
			{
				if (Math.Abs(sourceAnchor.a - graphData.esnghqqrop(source)) < Math.Abs(targetAnchor.a - graphData.esnghqqrop(target)))
				{
					return sourceAnchor;
				}
				return new Point2D(targetAnchor.a, sourceAnchor.b);
			}
			
			if (Math.Abs(sourceAnchor.b - graphData.jjdradtjfl(source)) < Math.Abs(targetAnchor.b - graphData.jjdradtjfl(target)))
			{
				return sourceAnchor;
			}

			return new Point2D(sourceAnchor.a, targetAnchor.b);
		}

		/// <summary>
		/// The returned point is the midpoint of the second and third entries of each four-value
		/// array after my.a has processed it. Each array holds the start and start-plus-extent of
		/// both nodes.
		/// </summary>
		Point2D GetEdgeCenter(Edge edge)
		{
			Node source, target;

			double[] xs = new double[4];
			double[] ys = new double[4];

			source = edge.Source; 
			target = edge.Target;

			double sourceMinX = graphData.ffaj(source);
			double sourceMaxX = sourceMinX + graphData.aqqlphgj(source);
			double sourceMinY = graphData.hkab(source);
			double sourceMaxY = sourceMinY + graphData.lksofokrf(source);
			double targetMinX = graphData.ffaj(target);
			double targetMaxX = targetMinX + graphData.aqqlphgj(target);
			double targetMinY = graphData.hkab(target);
			double targetMaxY = targetMinY + graphData.lksofokrf(target);

			xs[0] = sourceMinX;
			xs[1] = sourceMaxX;
			xs[2] = targetMinX;
			xs[3] = targetMaxX;

			ys[0] = sourceMinY;
			ys[1] = sourceMaxY;
			ys[2] = targetMinY;
			ys[3] = targetMaxY;

			my.a(xs);
			my.a(ys);

			return new Point2D((xs[1] + xs[2])/2, (ys[1] + ys[2])/2);
		}
	}
}
