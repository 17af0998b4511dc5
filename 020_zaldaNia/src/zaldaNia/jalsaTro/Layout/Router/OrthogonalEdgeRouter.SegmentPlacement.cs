/*
 * Checks whether route segments have enough free room beside them and turns the result into edge
 * costs for a path search. TryPlaceSegment gets an interval from a segment's neighbors in a
 * PointPath, asks CollectReachableSegments for the obstacles on each side and FindMinimumPosition
 * for the room they leave, and then widens the segment when both sides together give enough.
 * ApplyNodeCosts and ApplyEdgeCosts put LargeValue on costMap edges whose segment fails the room
 * or grid-crossing check, and they mark the node in nodeBoxes when skipRefinement is set.
 * MarkNodeEdges sets cost 1 again for marked nodes that now pass, and it clears their mark.
 * DistributeEdgesAroundNode and SetEdgeValues write base costs and then add port weights through
 * AddNodeEdgeWeights.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Router
{
	public partial class OrthogonalEdgeRouter
		: RouterBase
	{
		/// <summary>
		/// Tries to give the segment at index enough room to reach length, and records the outcome
		/// with current.f(true) or current.f(false). The return value is the same outcome.
		/// </summary>
		private bool TryPlaceSegment(PointPath path, double length, int index)
		{
			double lower, upper;
			bool sourceBlocked = false;
			bool targetBlocked = false;
			NodeRouteInfo previous = null;
			NodeRouteInfo next = null;
			NodeRouteInfo current = (NodeRouteInfo) path.ElementAt(index);
			// The first segment has no previous neighbor, so sourceBlocked instead compares a
			// graphData value for sourceNode with current.r(), or with current.s() when aa() is
			// false.
			if (index > 0)
			{
				previous = (NodeRouteInfo) path.ElementAt(index - 1);
			}
			else if (current.aa())
			{
				sourceBlocked = this.graphData.jjdradtjfl(this.sourceNode) < current.r();
			}
			else
			{
				sourceBlocked = this.graphData.esnghqqrop(this.sourceNode) < current.s();
			}
			if (index < path.Count - 1)
			{
				next = (NodeRouteInfo) path.ElementAt(index + 1);
			}
			else if (current.aa())
			{
				targetBlocked = this.graphData.jjdradtjfl(this.targetNode) < current.r();
			}
			else
			{
				targetBlocked = this.graphData.esnghqqrop(this.targetNode) < current.s();
			}
			// With both neighbors, lower is the smaller deq coordinate and upper is the larger b
			// coordinate of the two, read on the axis that current.aa() picks. For example,
			// previous.deq.b 3 and next.deq.b 7 give a lower of 3.
			if (previous != null && next != null)
			{
				if (current.aa())
				{
					lower = Math.Min(previous.deq.b, next.deq.b);
					upper = Math.Max(((NodeRouteInfo2) previous).b.b, ((NodeRouteInfo2) next).b.b);
				}
				else
				{
					lower = Math.Min(previous.deq.a, next.deq.a);
					upper = Math.Max(((NodeRouteInfo2) previous).b.a, ((NodeRouteInfo2) next).b.a);
				}
			}
			else if (previous != null)
			{
				// With only a previous neighbor, one end of the interval is current's own
				// coordinate and the other end comes from previous. When the target end is
				// blocked, lower is fixed and upper comes from previous. Otherwise upper is fixed
				// and lower comes from previous.
				if (targetBlocked)
				{
					lower = current.aa() ? current.deq.b : current.deq.a;
					if (previous.aa())
					{
						upper = Math.Max(previous.deq.a, ((NodeRouteInfo2) previous).b.a);
					}
					else
					{
						upper = Math.Max(previous.deq.b, ((NodeRouteInfo2) previous).b.b);
					}
				}
				else
				{
					upper = current.aa() ? ((NodeRouteInfo2) current).b.b : ((NodeRouteInfo2) current).b.a;
					if (previous.aa())
					{
						lower = Math.Min(previous.deq.a, ((NodeRouteInfo2) previous).b.a);
					}
					else
					{
						lower = Math.Min(previous.deq.b, ((NodeRouteInfo2) previous).b.b);
					}
				}
			}
			else if (next != null)
			{
				// This mirrors the previous-only case for a segment that has only a next neighbor,
				// with sourceBlocked choosing which end is fixed.
				if (sourceBlocked)
				{
					lower = current.aa() ? current.deq.b : current.deq.a;
					if (next.aa())
					{
						upper = Math.Max(next.deq.a, ((NodeRouteInfo2) next).b.a);
					}
					else
					{
						upper = Math.Max(next.deq.b, ((NodeRouteInfo2) next).b.b);
					}
				}
				else
				{
					upper = current.aa() ? ((NodeRouteInfo2) current).b.b : ((NodeRouteInfo2) current).b.a;
					if (next.aa())
					{
						lower = Math.Min(next.deq.a, ((NodeRouteInfo2) next).b.a);
					}
					else
					{
						lower = Math.Min(next.deq.b, ((NodeRouteInfo2) next).b.b);
					}
				}
			}
			else if (current.aa())
			{
				lower = current.deq.b;
				upper = ((NodeRouteInfo2) current).b.b;
			}
			else
			{
				lower = current.deq.a;
				upper = ((NodeRouteInfo2) current).b.a;
			}
			bool found = false;
			// needed is the shortfall. For example, a length of 10 with current.p() at 4 needs 6.
			double needed = length - current.p();
			// minMax is both input and output. CollectReachableSegments may widen it to the
			// obstacles' span, so it is refilled from lower and upper before the second call.
			double[] minMax = new double[2];
			minMax[0] = lower;
			minMax[1] = upper;
			PointPath lowerObstacles = new PointPath();
			// lowerSpace stays 0 unless the lower-side obstacles cover the interval without a gap.
			// When they do, it is the smallest p() among them.
			found = this.CollectReachableSegments(current, true, minMax, lowerObstacles);
			double lowerSpace = 0;
			if (found)
			{
				lowerSpace = this.FindMinimumPosition(lowerObstacles);
			}
			minMax[0] = lower;
			minMax[1] = upper;
			PointPath upperObstacles = new PointPath();
			found = this.CollectReachableSegments(current, false, minMax, upperObstacles);
			double upperSpace = 0;
			if (found)
			{
				upperSpace = this.FindMinimumPosition(upperObstacles);
			}
			// For example, with needed 6, lowerSpace 2 and upperSpace 3, the total of 5 is too
			// small, so placement fails.
			if (lowerSpace + upperSpace < needed)
			{
				current.f(false);
				return false;
			}
			// d and e receive the interval as the upper-side call left it, because minMax was
			// reset before that call.
			current.f(true);
			current.d(minMax[0]);
			current.e(minMax[1]);
			// Neither side suffices alone, so the smaller side is used fully and the rest comes
			// from the other side. For example, with needed 6, lowerSpace 2 and upperSpace 5, z()
			// drops by 2 and q() grows by 4.
			if (lowerSpace < needed && upperSpace < needed)
			{
				if (lowerSpace < upperSpace)
				{
					current.b(current.z() - lowerSpace);
					current.c(current.q() + (needed - lowerSpace));
				}
				else
				{
					current.b(current.z() - (needed - upperSpace));
					current.c(current.q() + upperSpace);
				}
				current.a(lowerObstacles);
				current.b(upperObstacles);
			}
			else if (lowerSpace < needed)
			{
				current.b(current.z() - lowerSpace);
				current.c(current.q() + (needed - lowerSpace));
				current.a(lowerObstacles);
				current.b(upperObstacles);
			}
			else if (upperSpace < needed)
			{
				current.b(current.z() - (needed - upperSpace));
				current.c(current.q() + upperSpace);
				current.a(lowerObstacles);
				current.b(upperObstacles);
			}
			else if (lowerSpace < upperSpace)
			{
				current.b(current.z() - needed);
				current.c(current.q());
				current.a(lowerObstacles);
			}
			else
			{
				current.b(current.z());
				current.c(current.q() + needed);
				current.b(upperObstacles);
			}
			return true;
		}

		/// <summary>
		/// Adds to sortedObstacles the deu obstacles (lower side) or dev obstacles that overlap the
		/// open interval in minMax. It returns true only when they reach past both interval ends
		/// and their summed lengths are at least their overall span. Only a call that reaches both
		/// ends widens minMax to that span. For example, [0,10] with obstacles [-2,4] and [4,12]
		/// gives a sum of 14 over a span of 14, so the result is true and minMax becomes [-2,12].
		/// With [5,12] in place of [4,12], the sum is 13 and the result is false.
		/// </summary>
		private bool CollectReachableSegments(NodeRouteInfo segment, bool lowerSide, double[] minMax, PointPath sortedObstacles)
		{
			PointPath obsts;
			if (lowerSide)
			{
				obsts = segment.deu;
			}
			else
			{
				obsts = segment.dev;
			}
			double covered = 0;
			// The inverted start values make the end checks fail when nothing overlaps a non-empty
			// interval.
			double min = minMax[1];
			double max = minMax[0];
			for (ICursor cursor = obsts.Cursor(); cursor.IsValid; cursor.Next())
			{
				NodeRouteInfo obst = (NodeRouteInfo) cursor.Current;
				double start = obst.u();
				double end = obst.w();
				// An obstacle that only touches an interval end does not overlap.
				if (end <= minMax[0] || start >= minMax[1])
				{
					continue;
				}
				sortedObstacles.Add(obst);
				if (start < min)
				{
					min = start;
				}
				if (end > max)
				{
					max = end;
				}
				covered += end - start;
			}
			if (min > minMax[0])
			{
				return false;
			}
			if (max < minMax[1])
			{
				return false;
			}
			minMax[0] = min;
			minMax[1] = max;
			return !(covered < Math.Abs(max - min));
		}

		/// <summary>
		/// Returns the smallest p() among the obstacles, or 0 for an empty list, which matches the
		/// 0 that TryPlaceSegment uses when no side is found.
		/// </summary>
		private double FindMinimumPosition(PointPath obstacles)
		{
			if (obstacles.Empty)
			{
				return 0;
			}
			double min = double.PositiveInfinity;
			for (ICursor cursor = obstacles.Cursor(); cursor.IsValid; cursor.Next())
			{
				NodeRouteInfo obst = (NodeRouteInfo) cursor.Current;
				double p = obst.p();
				if (p < min)
				{
					min = p;
				}
			}
			return min;
		}

		/// <summary>
		/// Returns true when the counted obstacles on one side leave uncovered length within their
		/// span. An obstacle whose p() exceeds needed counts when it overlaps minMax. Any other
		/// obstacle counts only if the same check, run recursively on its own obstacles with its
		/// span and needed minus its p(), succeeds.
		/// </summary>
		private bool HasSufficientGap(NodeRouteInfo segment, bool lowerSide, double[] minMax, double needed)
		{
			PointPath obsts;
			if (lowerSide)
			{
				obsts = segment.deu;
			}
			else
			{
				obsts = segment.dev;
			}
			double covered = 0;
			// If nothing counts, the result is just whether segment.u() exceeds segment.w().
			double min = segment.w();
			double max = segment.u();
			for (ICursor c = obsts.Cursor(); c.IsValid; c.Next())
			{
				NodeRouteInfo obst = (NodeRouteInfo) c.Current;
				double start = obst.u();
				double end = obst.w();
				bool counts;
				if (obst.p() > needed)
				{
					counts = end > minMax[0] && start < minMax[1];
				}
				else
				{
					double[] range = {start, end};
					double rest = needed - obst.p();
					counts = this.HasSufficientGap(obst, lowerSide, range, rest);
				}
				if (counts)
				{
					if (start < min)
					{
						min = start;
					}
					if (end > max)
					{
						max = end;
					}
					covered += end - start;
				}
			}
			return covered < max - min;
		}

		/// <summary>
		/// Returns false for an empty path or when any segment fails. Each failing segment puts
		/// LargeValue on every edge of its node from gridRouter.
		/// </summary>
		private bool ApplyNodeCosts(PointPath path)
		{
			if (path.Empty)
			{
				return false;
			}
			bool result = true;
			if (this.gridRouting)
			{
				for (ICursor cursor = path.Cursor(); cursor.IsValid; cursor.Next())
				{
					NodeRouteInfo2 segment = (NodeRouteInfo2) cursor.Current;
					if (segment == null)
					{
						continue;
					}
					Node n = (Node) this.gridRouter.Get(segment);
					int crossings = this.CountGridCrossings(segment.z(), segment.q());
					if (crossings < 1)
					{
						for (IEdgeCursor ec = n.qetabofqmmnpr(); ec.IsValid; ec.Next())
						{
							this.costMap.SetDouble(ec.Edge, LargeValue);
						}
						if (this.skipRefinement)
						{
							this.nodeBoxes.SetBool(n, true);
						}
						result = false;
					}
				}
			}
			else
			{
				// With a borderCapacity of 3, offset is 6. A p() of 5 triggers a placement
				// attempt, while 3.5 is below 4 and fails without one. Because of
				// short-circuiting, TryPlaceSegment runs only for segments in the range from
				// borderCapacity + 1 up to offset.
				double offset = 2 * this.borderCapacity;
				for (int counter = 0; counter < path.Count; counter++)
				{
					NodeRouteInfo2 segment = (NodeRouteInfo2) path.ElementAt(counter);
					if (segment == null)
					{
						continue;
					}
					Node n = (Node) this.gridRouter.Get(segment);
					if (segment.p() < offset
						&& (segment.p() < this.borderCapacity + 1d || !this.TryPlaceSegment(path, offset, counter)))
					{
						for (IEdgeCursor ec = n.qetabofqmmnpr(); ec.IsValid; ec.Next())
						{
							this.costMap.SetDouble(ec.Edge, LargeValue);
						}
						if (this.skipRefinement)
						{
							this.nodeBoxes.SetBool(n, true);
						}
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Each edge whose source record, or else whose target record, fails the check gets
		/// LargeValue. Only the first failing end is marked in nodeBoxes.
		/// </summary>
		private void ApplyEdgeCosts()
		{
			this.costMap.fffoncsa(1d);
			if (this.gridRouting)
			{
				for (IEdgeCursor ec = this.graph.qetabofqmmnpr(); ec.IsValid; ec.Next())
				{
					Edge e = ec.Edge;
					NodeRouteInfo2 sourceInfo = (NodeRouteInfo2) this.edgeRouteSelection.Get(e.Source);
					NodeRouteInfo2 targetInfo = (NodeRouteInfo2) this.edgeRouteSelection.Get(e.Target);
					int sourceCrossings = this.CountGridCrossings(sourceInfo.z(), sourceInfo.q());
					int targetCrossings = this.CountGridCrossings(targetInfo.z(), targetInfo.q());
					if (sourceCrossings < 1)
					{
						this.costMap.SetDouble(e, LargeValue);
						if (this.skipRefinement)
						{
							this.nodeBoxes.SetBool(e.Source, true);
						}
					}
					else if (targetCrossings < 1)
					{
						this.costMap.SetDouble(e, LargeValue);
						if (this.skipRefinement)
						{
							this.nodeBoxes.SetBool(e.Target, true);
						}
					}
				}
			}
			else
			{
				double limit = this.borderCapacity + 1d;
				for (IEdgeCursor ec = this.graph.qetabofqmmnpr(); ec.IsValid; ec.Next())
				{
					Edge e = ec.Edge;
					NodeRouteInfo2 sourceInfo = (NodeRouteInfo2) this.edgeRouteSelection.Get(e.Source);
					NodeRouteInfo2 targetInfo = (NodeRouteInfo2) this.edgeRouteSelection.Get(e.Target);
					// The failure test here is p() below borderCapacity + 1 while f is unset.
					if (sourceInfo.p() < limit && !sourceInfo.f)
					{
						this.costMap.SetDouble(e, LargeValue);
						if (this.skipRefinement)
						{
							this.nodeBoxes.SetBool(e.Source, true);
						}
					}
					else if (targetInfo.p() < limit && !targetInfo.f)
					{
						this.costMap.SetDouble(e, LargeValue);
						if (this.skipRefinement)
						{
							this.nodeBoxes.SetBool(e.Target, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies to nodes that are marked in nodeBoxes and whose record now passes the same check
		/// as in ApplyEdgeCosts. Their edges get cost 1 and the mark is removed. Nodes that still
		/// fail stay marked, and their costs are left as they are.
		/// </summary>
		private void MarkNodeEdges()
		{
			if (this.gridRouting)
			{
				for (INodeCursor nc = this.graph.khrgpfroknjss(); nc.IsValid; nc.Next())
				{
					Node n = nc.Node;
					if (!this.nodeBoxes.GetBool(n))
					{
						continue;
					}
					NodeRouteInfo2 info = (NodeRouteInfo2) this.edgeRouteSelection.Get(n);
					int p = this.CountGridCrossings(info.z(), info.q());
					if (p < 1)
					{
						continue;
					}
					for (IEdgeCursor ec = n.qetabofqmmnpr(); ec.IsValid; ec.Next())
					{
						Edge e = ec.Edge;
						this.costMap.SetDouble(e, 1d);
					}
					this.nodeBoxes.SetBool(n, false);
				}
			}
			else
			{
				double limit = this.borderCapacity + 1d;
				for (INodeCursor nc = this.graph.khrgpfroknjss(); nc.IsValid; nc.Next())
				{
					Node n = nc.Node;
					if (!this.nodeBoxes.GetBool(n))
					{
						continue;
					}
					NodeRouteInfo2 o = (NodeRouteInfo2) this.edgeRouteSelection.Get(n);
					if (o.p() < limit && !o.f)
					{
						continue;
					}
					for (IEdgeCursor ec = n.qetabofqmmnpr(); ec.IsValid; ec.Next())
					{
						Edge e = ec.Edge;
						this.costMap.SetDouble(e, 1d);
					}
					this.nodeBoxes.SetBool(n, false);
				}
			}
		}

		/// <summary>
		/// Splits edges into four groups by the record at e.ronektcm(otherEnd). Groups 0 and 1 are
		/// for records where aa() holds, split by r() against box.b. Groups 2 and 3 split by s()
		/// against box.a.
		/// </summary>
		private void DistributeEdgesAroundNode(EdgeList edges, Node node, Node otherEnd, Edge reference, double startObst, double diff)
		{
			Point2D box = this.graphData.llidgjmdj(node);
			EdgeList[] l = new EdgeList[4];
			int counter = 0;
			while (counter < 4)
			{
				l[counter] = new EdgeList();
				counter ++;
			}
			for (IEdgeCursor ec = edges.Edges(); ec.IsValid; ec.Next())
			{
				Edge e = ec.Edge;
				NodeRouteInfo2 pn = (NodeRouteInfo2) this.edgeRouteSelection.Get(e.ronektcm(otherEnd));
				if (pn.aa())
				{
					if (pn.r() < box.b)
					{
						l[0].Add(e);
					}
					else
					{
						l[1].Add(e);
					}
				}
				else if (pn.s() < box.a)
				{
					l[2].Add(e);
				}
				else
				{
					l[3].Add(e);
				}
			}
			Edge[] lines = new Edge[4];
			for (int side = 0; side < 4; side++)
			{
				// The infinite start lets the first edge of each group become the candidate.
				double oldLength = double.PositiveInfinity;
				for (IEdgeCursor ec = l[side].Edges(); ec.IsValid; ec.Next())
				{
					Edge e = ec.Edge;
					NodeRouteInfo2 ob = (NodeRouteInfo2) this.edgeRouteSelection.Get(e.ronektcm(otherEnd));
					if (ob.aa())
					{
						// A record whose span contains the box coordinate is chosen at once.
						// Otherwise the nearest span end wins. For example, with box.a 10 and
						// spans [2,6] and [13,20], the distances are 4 and 3, so the second is
						// chosen.
						if (box.a >= ob.deq.a && box.a <= ob.b.a)
						{
							lines[side] = e;
							break;
						}
						double l1 = Math.Abs(box.a - ob.deq.a);
						double l2 = Math.Abs(box.a - ob.b.a);
						if (l1 < oldLength)
						{
							lines[side] = e;
							oldLength = l1;
						}
						if (l2 < oldLength)
						{
							lines[side] = e;
							oldLength = l2;
						}
					}
					else
					{
						if (box.b >= ob.deq.b && box.b <= ob.b.b)
						{
							lines[side] = e;
							break;
						}
						double l1 = Math.Abs(box.b - ob.deq.b);
						double l2 = Math.Abs(box.b - ob.b.b);
						if (l1 < oldLength)
						{
							lines[side] = e;
							oldLength = l1;
						}
						if (l2 < oldLength)
						{
							lines[side] = e;
							oldLength = l2;
						}
					}
				}
				// In each group, only the chosen edge costs startObst, and every other edge costs
				// startObst + diff.
				for (IEdgeCursor ec = l[side].Edges(); ec.IsValid; ec.Next())
				{
					Edge e = ec.Edge;
					if (e == lines[side])
					{
						this.costMap.SetDouble(e, startObst);
					}
					else
					{
						this.costMap.SetDouble(e, startObst + diff);
					}
				}
			}
			// For a marked node, this overrides the costs of edges whose record has f set. They
			// cost 0 when reference ends at node, 0.5 when it starts there, and are left unchanged
			// otherwise.
			if (this.HasNodeMarker(node))
			{
				for (IEdgeCursor ec = edges.Edges(); ec.IsValid; ec.Next())
				{
					Edge e = ec.Edge;
					NodeRouteInfo2 pn = (NodeRouteInfo2) this.edgeRouteSelection.Get(e.ronektcm(otherEnd));
					if (!pn.f)
					{
						continue;
					}
					if (reference.Target == node)
					{
						this.costMap.SetDouble(e, 0d);
					}
					else if (reference.Source == node)
					{
						this.costMap.SetDouble(e, 0.5);
					}
				}
			}
			// Port weights are added last, on top of the costs set above.
			this.AddNodeEdgeWeights(edges);
		}

		private void SetEdgeValues(EdgeList edges, double value)
		{
			for (IEdgeCursor ec = edges.Edges(); ec.IsValid; ec.Next())
			{
				Edge e = ec.Edge;
				this.costMap.SetDouble(e, value);
			}
			this.AddNodeEdgeWeights(edges);
		}

		/// <summary>
		/// Adds saan to the current cost of each edge that has a PortInfo in portRegistry. Because
		/// it adds, it must run after the base cost is set, and a repeated call adds again.
		/// </summary>
		private void AddNodeEdgeWeights(EdgeList edges)
		{
			for (IEdgeCursor ec = edges.Edges(); ec.IsValid; ec.Next())
			{
				Edge e = ec.Edge;
				PortInfo info = (PortInfo) this.portRegistry.Get(e);
				if (info != null)
				{
					double temp = this.costMap.GetDouble(e);
					this.costMap.SetDouble(e, temp + info.saan);
				}
			}
		}

		/// <summary>
		/// Appends segment to one of eight lists in each node's EdgeInfo from groupMap. The
		/// category code chooses the list, and an unlisted code adds nothing.
		/// </summary>
		private void AddToEdgeCategories(PointPath nodes, NodeRouteInfo2 segment, sbyte category)
		{
			for (ICursor cursor = nodes.Cursor(); cursor.IsValid; cursor.Next())
			{
				Node n = (Node) cursor.Current;
				EdgeInfo lists = (EdgeInfo) this.groupMap.Get(n);
				switch (category)
				{
					case 1:
						lists.dbv.Add(segment);
						break;
					case 2:
						lists.dbx.Add(segment);
						break;
					case 4:
						lists.dcb.Add(segment);
						break;
					case 8:
						lists.dbz.Add(segment);
						break;
					case 10:
						lists.dbw.Add(segment);
						break;
					case 20:
						lists.dby.Add(segment);
						break;
					case 40:
						lists.dcc.Add(segment);
						break;
					case 80:
						lists.dca.Add(segment);
						break;
				}
			}
		}

		/// <summary>
		/// For side codes 1, 2, 4 and 8, target is added under paired codes (1 gives 2 and 20, 2
		/// gives 1 and 10, 4 gives 8 and 80, 8 gives 4 and 40) to the nodes in two of source's
		/// lists. The two lists are then assigned to a new EdgeInfo that is stored for target. If
		/// source has no entry, nothing happens.
		/// </summary>
		private void RegisterBendCategories(NodeRouteInfo2 source, NodeRouteInfo2 target, sbyte side)
		{
			EdgeInfo info = (EdgeInfo) this.nodeInfoMap.Get(source);
			if (info == null)
			{
				return;
			}
			// Any other side code stores an EdgeInfo with none of these lists assigned.
			EdgeInfo copy = new EdgeInfo();
			switch (side)
			{
				case 1:
					copy.dbv = info.dbv;
					copy.dbw = info.dbw;
					this.AddToEdgeCategories(info.dbv, target, 2);
					this.AddToEdgeCategories(info.dbw, target, 20);
					break;
				case 2:
					copy.dbx = info.dbx;
					copy.dby = info.dby;
					this.AddToEdgeCategories(info.dbx, target, 1);
					this.AddToEdgeCategories(info.dby, target, 10);
					break;
				case 4:
					copy.dcb = info.dcb;
					copy.dcc = info.dcc;
					this.AddToEdgeCategories(info.dcb, target, 8);
					this.AddToEdgeCategories(info.dcc, target, 80);
					break;
				case 8:
					copy.dbz = info.dbz;
					copy.dca = info.dca;
					this.AddToEdgeCategories(info.dbz, target, 4);
					this.AddToEdgeCategories(info.dca, target, 40);
					break;
			}
			((GridRoutingHelper) this.nodeInfoMap).a(target, copy);
		}
	}
}
