/*
 * Decides whether short route segments can be given more room within the space their neighbouring
 * segments leave, and turns the outcome into per-edge weights and node marks. In free routing,
 * AssignLanes walks a segment list and calls RouteSegment, which derives a span from the adjacent
 * segments, gathers overlapping neighbours on both sides with ResolveSpan and FindMinimumPosition,
 * and splits the missing length between those sides; in grid routing a value from this.a decides
 * instead. A segment that fails gives BendScale to every edge of its node and, when allowReroute
 * is set, marks that node in markedNodes. ApplyEdgeWeights and ResetNodeFlags apply the same tests
 * across the whole graph, the latter restoring weight 1.0 and clearing marks on nodes that now
 * pass. DistributeEdges and SetBucketWeights set weights for groups of edges and then add per-edge
 * offsets, while ClassifyPort and PropagatePorts fill the eight side lists of NodeSideLists.
 */
using System;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Router
{
	public partial class OrthogonalEdgeRouter2 : LayoutStage
	{
		/// <summary>
		/// Tries to give the segment at index at least limit of room. The shortfall, limit minus
		/// p(), must be covered by the smallest positions of overlapping neighbours found forward
		/// (dpk) and backward (dpl). When the two together fall short, it sets f(false) and returns
		/// false. Otherwise it sets f(true), stores the covered span through d and e, and splits
		/// the shortfall between b (lowered from z()) and c (raised from q()).
		/// </summary>
		private bool RouteSegment(DoublyLinkedList segments, double limit, int index)
		{
			#region -- Impl --

			double lower;
			double upper;
			bool sourceSide = false;
			bool targetSide = false;
			BendPenaltyInfo previous = null;
			BendPenaltyInfo next = null;
			BendPenaltyInfo current = (BendPenaltyInfo)(segments.ElementAt(index));
			// The first segment has no predecessor, so sourceSide records whether the source
			// node's geometry value lies below r() when aa() holds, or below s() otherwise.
			if (index > 0)
			{
				previous = (BendPenaltyInfo)(segments.ElementAt(index - 1));
			}
			else if (current.aa())
			{
				sourceSide = this.geometry.bbqcgsllfo(this.sourceNode) < current.r();
			}
			else
			{
				sourceSide = this.geometry.rpfjjhppok(this.sourceNode) < current.s();
			}
			// The last segment has no successor, so targetSide records the same comparison for the
			// target node.
			if (index < segments.Count - 1)
			{
				next = (BendPenaltyInfo)(segments.ElementAt(index + 1));
			}
			else if (current.aa())
			{
				targetSide = this.geometry.bbqcgsllfo(this.targetNode) < current.r();
			}
			else
			{
				targetSide = this.geometry.rpfjjhppok(this.targetNode) < current.s();
			}

			// A lone segment spans its own dpg-to-b range, using the b components when aa() holds
			// and the a components otherwise.
			if (previous == null && next == null)
			{
				if (current.aa())
				{
					lower = current.dpg.b;
					upper = ((EdgeRouteInfo)current).b.b;
				}
				else
				{
					lower = current.dpg.a;
					upper = ((EdgeRouteInfo)current).b.a;
				}
			}
			else if (previous != null && next != null)
			{
				// Between two neighbours, the span runs from the smaller dpg value to the larger b
				// value of the two, so it covers both neighbours' extents.
				if (current.aa())
				{
					lower = System.Math.Min(previous.dpg.b, next.dpg.b);
					upper = System.Math.Max(((EdgeRouteInfo)previous).b.b, ((EdgeRouteInfo)next).b.b);
				}
				else
				{
					lower = System.Math.Min(previous.dpg.a, next.dpg.a);
					upper = System.Math.Max(((EdgeRouteInfo)previous).b.a, ((EdgeRouteInfo)next).b.a);
				}
			}
			else if (previous != null)
			{
				// With only a predecessor, targetSide decides which end of the span stays at the
				// current segment. The other end reaches the predecessor's larger value when
				// targetSide holds and its smaller value otherwise. The predecessor is read on its
				// a components when previous.aa() holds, the reverse of the rule used for current.
				if (targetSide)
				{
					if (current.aa())
						lower = current.dpg.b;
					else
						lower = current.dpg.a;
					if (previous.aa())
						upper = System.Math.Max(previous.dpg.a, ((EdgeRouteInfo)previous).b.a);
					else
						upper = System.Math.Max(previous.dpg.b, ((EdgeRouteInfo)previous).b.b);
				}
				else
				{
					if (current.aa())
						upper = ((EdgeRouteInfo)current).b.b;
					else
						upper = ((EdgeRouteInfo)current).b.a;
					if (previous.aa())
						lower = System.Math.Min(previous.dpg.a, ((EdgeRouteInfo)previous).b.a);
					else
						lower = System.Math.Min(previous.dpg.b, ((EdgeRouteInfo)previous).b.b);
				}
			}
			else
			{
				// With only a successor, the same rule is mirrored, using next and sourceSide.
				if (sourceSide)
				{
					if (current.aa())
						lower = current.dpg.b;
					else
						lower = current.dpg.a;
					if (next.aa())
						upper = System.Math.Max(next.dpg.a, ((EdgeRouteInfo)next).b.a);
					else
						upper = System.Math.Max(next.dpg.b, ((EdgeRouteInfo)next).b.b);
				}
				else
				{
					if (current.aa())
						upper = ((EdgeRouteInfo)current).b.b;
					else
						upper = ((EdgeRouteInfo)current).b.a;
					if (next.aa())
						lower = System.Math.Min(next.dpg.a, ((EdgeRouteInfo)next).b.a);
					else
						lower = System.Math.Min(next.dpg.b, ((EdgeRouteInfo)next).b.b);
				}
			}

			bool resolved = false;
			// AssignLanes only calls this with p() at least cornerDistance+1 and below limit, so
			// there excess is positive.
			double excess = limit - current.p();
			double[] span = new double[2];
			span[0] = lower;
			span[1] = upper;

			// An unresolved side contributes a shift of 0, but its gathered items are still handed
			// to current below.
			DoublyLinkedList forwardItems = new DoublyLinkedList();
			resolved = this.ResolveSpan(current, true, span, forwardItems);
			double forwardShift = 0;
			if (resolved)
			{
				forwardShift = this.FindMinimumPosition(forwardItems);
			}

			// ResolveSpan writes the covered range into span, so it is reset for the second pass.
			span[0] = lower;
			span[1] = upper;
			DoublyLinkedList backwardItems = new DoublyLinkedList();
			resolved = this.ResolveSpan(current, false, span, backwardItems);
			double backwardShift = 0;
			if (resolved)
			{
				backwardShift = this.FindMinimumPosition(backwardItems);
			}

			// Example: an excess of 10 with shifts of 4 and 5 gives a sum of 9, so the segment is
			// rejected.
			if (forwardShift + backwardShift < excess)
			{
				current.f(false);
				return false;
			}

			// span now holds the range widened by the backward pass, or lower and upper again when
			// that pass did not reach both ends.
			current.f(true);
			current.d(span[0]);
			current.e(span[1]);

			// Neither side covers excess alone, so the side with the smaller shift gives all it
			// can and the other side takes the remainder. Example: excess 10, forwardShift 4 and
			// backwardShift 8 give b(z()-4) and c(q()+6).
			if (forwardShift < excess && backwardShift < excess)
			{
				if (forwardShift < backwardShift)
				{
					current.b(current.z() - forwardShift);
					current.c(current.q() + (excess - forwardShift));
				}
				else
				{
					current.b(current.z() - (excess - backwardShift));
					current.c(current.q() + backwardShift);
				}
				current.a(forwardItems);
				current.b(backwardItems);
			}
			else if (forwardShift < excess)
			{
				// Only the forward side is short, so it gives all of forwardShift; the backward
				// side, holding at least excess, takes the rest.
				current.b(current.z() - forwardShift);
				current.c(current.q() + (excess - forwardShift));
				current.a(forwardItems);
				current.b(backwardItems);
			}
			else if (backwardShift < excess)
			{
				// Mirror case: the backward side gives all of backwardShift and the forward side
				// takes the remainder.
				current.b(current.z() - (excess - backwardShift));
				current.c(current.q() + backwardShift);
				current.a(forwardItems);
				current.b(backwardItems);
			}
			else if (forwardShift < backwardShift)
			{
				// Either side alone covers excess, so the whole excess goes to the side with the
				// smaller shift, and only that side's items are stored.
				current.b(current.z() - excess);
				current.c(current.q());
				current.a(forwardItems);
			}
			else
			{
				current.b(current.z());
				current.c(current.q() + excess);
				current.b(backwardItems);
			}

			return true;

			#endregion -- Impl --
		}

		/// <summary>
		/// Collects into result the neighbours (dpk forward, dpl backward) whose u()-to-w() range
		/// overlaps the open interval span[0] to span[1], with touching ends excluded. Returns
		/// false when they do not reach to or past both ends. Otherwise it widens span to their
		/// combined range and returns whether their lengths add up to at least its width, each
		/// overlapping item counted in full. Example: span 10–20 with items 5–12 and 12–25 becomes
		/// 5–25 with covered 7+13=20, so the result is true.
		/// </summary>
		private bool ResolveSpan(BendPenaltyInfo segment, bool forward, double[] span, DoublyLinkedList result)
		{
			#region -- Impl --

			DoublyLinkedList neighbours;
			if (forward)
			{
				neighbours = segment.dpk;
			}
			else
			{
				neighbours = segment.dpl;
			}

			double covered = 0;
			// min and max start inverted at the span ends, so for a non-empty span with no
			// overlapping item, min stays above span[0] and the method returns false.
			double min = span[1];
			double max = span[0];

			keinrga cursor = neighbours.Cursor();
			while (cursor.Ok)
			{
				BendPenaltyInfo item = (BendPenaltyInfo)cursor.Current;
				double start = item.u();
				double end = item.w();

				if (end <= span[0])
				{
					cursor.Next();
					continue;
				}
				if (start >= span[1])
				{
					cursor.Next();
					continue;
				}
				// result is filled before the reach checks, so it keeps its items even when false
				// is returned.
				result.Add(item);
				if (start < min)
				{
					min = start;
				}
				if (end > max)
				{
					max = end;
				}
				covered += end - start;
				cursor.Next();
			}
			if (min > span[0])
			{
				return false;
			}
			if (max < span[1])
			{
				return false;
			}
			span[0] = min;
			span[1] = max;
			return !(covered < System.Math.Abs(max - min));

			#endregion -- Impl --
		}

		/// <summary>
		/// Returns the smallest p() among items, or 0 for an empty list, so an empty side adds
		/// nothing to the shifts in RouteSegment.
		/// </summary>
		private double FindMinimumPosition(DoublyLinkedList items)
		{
			#region -- Impl --

			if (items.Empty)
			{
				return 0;
			}

			double min = double.PositiveInfinity;

			keinrga cursor = items.Cursor();
			while (cursor.Ok)
			{
				BendPenaltyInfo item = (BendPenaltyInfo)cursor.Current;
				double position = item.p();
				if (position < min)
				{
					min = position;
				}
				cursor.Next();
			}

			return min;

			#endregion -- Impl --
		}

		/// <summary>
		/// Recursive test over dpk or dpl. Neighbours whose p() exceeds limit count when they
		/// overlap span. The others count only if they pass this same test over their own range,
		/// with limit reduced by their p(). Returns true when the counted lengths add up to less
		/// than the extent they spread over, so that extent cannot be fully covered.
		/// </summary>
		private bool CanSlide(BendPenaltyInfo segment, bool forward, double[] span, double limit)
		{
			#region -- Impl --

			DoublyLinkedList neighbours;
			if (forward)
			{
				neighbours = segment.dpk;
			}
			else
			{
				neighbours = segment.dpl;
			}

			double covered = 0;
			// min and max start swapped at the segment's own w() and u(), so the first counted
			// item sets them; with no counted item, the result compares 0 with u() minus w().
			double min = segment.w();
			double max = segment.u();

			keinrga cursor = neighbours.Cursor();
			while (cursor.Ok)
			{
				BendPenaltyInfo item = (BendPenaltyInfo)cursor.Current;
				double start = item.u();
				double end = item.w();

				if (item.p() > limit)
				{
					if (end <= span[0])
					{
						cursor.Next();
						continue;
					}
					if (start >= span[1])
					{
						cursor.Next();
						continue;
					}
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
				else
				{
					// The neighbour's own range becomes its span, and the recursive branch does
					// not check overlap with the caller's span.
					double[] itemSpan = new double[2];
					itemSpan[0] = start;
					itemSpan[1] = end;
					double rest = limit - item.p();
					if (this.CanSlide(item, forward, itemSpan, rest))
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
				cursor.Next();
			}

			return covered < (max - min);

			#endregion -- Impl --
		}

		/// <summary>
		/// Checks each segment of the list and penalises the node mapped to every segment that
		/// fails: BendScale on all its edges and, with allowReroute, a mark in markedNodes. Returns
		/// false for an empty list or when any segment fails, and true otherwise. Null entries are
		/// skipped.
		/// </summary>
		private bool AssignLanes(DoublyLinkedList segments)
		{
			#region -- Impl --

			if (segments.Empty)
			{
				return false;
			}
			bool result = true;
			// Free routing: segments shorter than 2*cornerDistance must be widened to that length
			// by RouteSegment, and those under cornerDistance+1 fail without trying. Example:
			// cornerDistance 5 gives a threshold of 10, so p() 5.5 fails outright and p() 8 goes
			// to RouteSegment.
			if (!this.gridRouting)
			{
				double threshold = 2 * this.cornerDistance;
				int index = 0;
				// An index loop is used because RouteSegment finds neighbours by position.
				while (index < segments.Count)
				{
					EdgeRouteInfo info = (EdgeRouteInfo)(segments.ElementAt(index));
					if (info == null)
					{
						index++;
						continue;
					}
					Node node = (Node)this.nodeMap.Get(info);
					if (info.p() < threshold)
					{
						if (info.p() < this.cornerDistance + 1 || !this.RouteSegment(segments, threshold, index))
						{
							catmolopqhi edges = node.CreateEdgeCursor();
							while (edges.Ok)
							{
								this.edgeWeights.SetDouble(edges.Edge, BendScale);
								edges.Next();
							}
							if (this.allowReroute)
							{
								this.markedNodes.SetBool(node, true);
							}
							result = false;
						}
					}
					index++;
				}
			}
			else
			{
				// Grid routing: a segment fails when this.a returns less than 1 for its z() and
				// q().
				keinrga cursor = segments.Cursor();
				while (cursor.Ok)
				{
					EdgeRouteInfo info = (EdgeRouteInfo)cursor.Current;
					if (info != null)
					{
						Node node = (Node)this.nodeMap.Get(info);
						int capacity = this.a(info.z(), info.q());
						if (capacity < 1)
						{
							catmolopqhi edges = node.CreateEdgeCursor();
							while (edges.Ok)
							{
								this.edgeWeights.SetDouble(edges.Edge, BendScale);
								edges.Next();
							}
							if (this.allowReroute)
							{
								this.markedNodes.SetBool(node, true);
							}
							result = false;
						}
					}
					cursor.Next();
				}
			}

			return result;

			#endregion -- Impl --
		}

		/// <summary>
		/// Applies the failure tests of AssignLanes to every edge of the graph, after calling
		/// eqrsegcr(1) on edgeWeights. An edge gets BendScale when its source fails, or else when
		/// its target fails, and with allowReroute the failing end is marked. When both ends fail,
		/// only the source is marked.
		/// </summary>
		private void ApplyEdgeWeights()
		{
			#region -- Impl --

			this.edgeWeights.eqrsegcr(1);

			if (this.gridRouting)
			{
				catmolopqhi edges = this.graph.ogaojdoselrcr();
				while (edges.Ok)
				{
					Edge edge = edges.Edge;
					EdgeRouteInfo sourceInfo = (EdgeRouteInfo)this.infoMap.Get(edge.Source);
					EdgeRouteInfo targetInfo = (EdgeRouteInfo)this.infoMap.Get(edge.Target);
					int sourceCapacity = this.a(sourceInfo.z(), sourceInfo.q());
					int targetCapacity = this.a(targetInfo.z(), targetInfo.q());

					if (sourceCapacity < 1)
					{
						this.edgeWeights.SetDouble(edge, BendScale);
						if (this.allowReroute)
						{
							this.markedNodes.SetBool(edge.Source, true);
						}
					}
					else if (targetCapacity < 1)
					{
						this.edgeWeights.SetDouble(edge, BendScale);
						if (this.allowReroute)
						{
							this.markedNodes.SetBool(edge.Target, true);
						}
					}
					edges.Next();
				}
			}
			else
			{
				// The free-routing test here is p() below cornerDistance+1 with f not set. A
				// successful RouteSegment sets f, which exempts the node.
				double threshold = this.cornerDistance + 1;
				catmolopqhi edges = this.graph.ogaojdoselrcr();
				while (edges.Ok)
				{
					Edge edge = edges.Edge;
					EdgeRouteInfo sourceInfo = (EdgeRouteInfo)this.infoMap.Get(edge.Source);
					EdgeRouteInfo targetInfo = (EdgeRouteInfo)this.infoMap.Get(edge.Target);

					if (sourceInfo.p() < threshold && !sourceInfo.f)
					{
						this.edgeWeights.SetDouble(edge, BendScale);
						if (this.allowReroute)
						{
							this.markedNodes.SetBool(edge.Source, true);
						}
					}
					else if (targetInfo.p() < threshold && !targetInfo.f)
					{
						this.edgeWeights.SetDouble(edge, BendScale);
						if (this.allowReroute)
						{
							this.markedNodes.SetBool(edge.Target, true);
						}
					}
					edges.Next();
				}
			}

			#endregion -- Impl --
		}

		/// <summary>
		/// Clears marks that no longer apply. Each marked node that now passes the same test as
		/// ApplyEdgeWeights gets weight 1.0 on all its edges and is unmarked, while nodes that
		/// still fail keep their mark and weights. Resetting a node's edges also resets edges
		/// shared with a neighbour that still fails.
		/// </summary>
		private void ResetNodeFlags()
		{
			#region -- Impl --

			if (this.gridRouting)
			{
				INodeCursor nodes = this.graph.oqjttplshogij();
				while (nodes.Ok)
				{
					Node node = nodes.Node;
					if (!this.markedNodes.GetBool(node))
					{
						// Every continue advances the cursor first; without that, the loop would
						// revisit the same node forever.
						nodes.Next();
						continue;
					}

					EdgeRouteInfo info = (EdgeRouteInfo)this.infoMap.Get(node);
					int capacity = this.a(info.z(), info.q());
					if (capacity < 1)
					{
						nodes.Next();
						continue;
					}

					catmolopqhi edges = node.CreateEdgeCursor();
					while (edges.Ok)
					{
						Edge edge = edges.Edge;
						this.edgeWeights.SetDouble(edge, 1.0);

						edges.Next();
					}
					this.markedNodes.SetBool(node, false);
					nodes.Next();
				}
			}
			else
			{
				double threshold = this.cornerDistance + 1;
				INodeCursor nodes = this.graph.oqjttplshogij();
				while (nodes.Ok)
				{
					Node node = nodes.Node;
					if (!this.markedNodes.GetBool(node))
					{
						nodes.Next();
						continue;
					}

					EdgeRouteInfo info = (EdgeRouteInfo)this.infoMap.Get(node);
					if (info.p() < threshold && !info.f)
					{
						nodes.Next();
						continue;
					}

					catmolopqhi edges = node.CreateEdgeCursor();
					while (edges.Ok)
					{
						Edge edge = edges.Edge;
						this.edgeWeights.SetDouble(edge, 1.0);

						edges.Next();
					}
					this.markedNodes.SetBool(node, false);
					nodes.Next();
				}
			}

			#endregion -- Impl --
		}

		/// <summary>
		/// Sorts edgeList into four buckets by the end other than opposite, compared with node's
		/// centre from the geometry. For aa() segments the split is r() below center.YValue (bucket
		/// 0) or not (bucket 1); for other segments it is s() below center.XValue (bucket 2) or not
		/// (bucket 3). In each bucket the edge closest to the centre gets baseWeight and the rest
		/// get baseWeight+extraWeight. Then role-marked nodes override edges with f set, and
		/// finally edge offsets are added.
		/// </summary>
		private void DistributeEdges(EdgeList edgeList, Node node, Node opposite, Edge reference, double baseWeight, double extraWeight)
		{
			#region -- Impl --

			Point2D center = this.geometry.pilmnjrqq(node);
			EdgeList[] buckets = new EdgeList[4];
			int index = 0;
			while (index < 4)
			{
				buckets[index] = new EdgeList();
				index++;
			}
			catmolopqhi edges = edgeList.Edges();
			while (edges.Ok)
			{
				Edge edge = edges.Edge;

				EdgeRouteInfo info = (EdgeRouteInfo)this.infoMap.Get(edge.GetOpposite(opposite));
				if (info.aa())
				{
					if (info.r() < center.YValue)
					{
						buckets[0].Add(edge);
					}
					else
					{
						buckets[1].Add(edge);
					}
				}
				else
				{
					if (info.s() < center.XValue)
					{
						buckets[2].Add(edge);
					}
					else
					{
						buckets[3].Add(edge);
					}
				}
				edges.Next();
			}

			// A segment whose dpg-to-b range on the other axis contains the centre coordinate wins
			// at once; otherwise the nearest end decides, and the earlier candidate keeps ties.
			// Example: center.XValue 50 with ends at 60 and 80 gives a distance of 10. An empty
			// bucket leaves closest null and sets nothing.
			Edge[] closest = new Edge[4];
			int bucket = 0;
			while (bucket < 4)
			{
				double best = double.PositiveInfinity;
				catmolopqhi candidates = buckets[bucket].Edges();
				while (candidates.Ok)
				{
					Edge candidate = candidates.Edge;
					EdgeRouteInfo info = (EdgeRouteInfo)this.infoMap.Get(candidate.GetOpposite(opposite));
					if (info.aa())
					{
						if (center.XValue >= info.dpg.a && center.XValue <= info.b.a)
						{
							closest[bucket] = candidate;
							break;
						}
						double toStart = System.Math.Abs(center.XValue - info.dpg.a);
						double toEnd = System.Math.Abs(center.XValue - info.b.a);
						if (toStart < best)
						{
							closest[bucket] = candidate;
							best = toStart;
						}
						if (toEnd < best)
						{
							closest[bucket] = candidate;
							best = toEnd;
						}
					}
					else
					{
						if (center.YValue >= info.dpg.b && center.YValue <= info.b.b)
						{
							closest[bucket] = candidate;
							break;
						}
						double toStart = System.Math.Abs(center.YValue - info.dpg.b);
						double toEnd = System.Math.Abs(center.YValue - info.b.b);
						if (toStart < best)
						{
							closest[bucket] = candidate;
							best = toStart;
						}
						if (toEnd < best)
						{
							closest[bucket] = candidate;
							best = toEnd;
						}
					}

					candidates.Next();
				}

				catmolopqhi bucketEdges = buckets[bucket].Edges();
				while (bucketEdges.Ok)
				{
					Edge edge = bucketEdges.Edge;
					if (edge == closest[bucket])
					{
						this.edgeWeights.SetDouble(edge, baseWeight);
					}
					else
					{
						this.edgeWeights.SetDouble(edge, baseWeight + extraWeight);
					}
					bucketEdges.Next();
				}
				bucket++;
			}

			// Edges with f set get 0 when reference ends at node and 0.5 when it starts there. If
			// reference touches node at neither end, they keep their bucket weight.
			if (this.HasNodeRoleMark(node))
			{
				catmolopqhi fixedEdges = edgeList.Edges();
				while (fixedEdges.Ok)
				{
					Edge edge = fixedEdges.Edge;
					EdgeRouteInfo info = (EdgeRouteInfo)this.infoMap.Get(edge.GetOpposite(opposite));
					if (info.f)
					{
						if (reference.Target == node)
						{
							this.edgeWeights.SetDouble(edge, 0);
						}
						else if (reference.Source == node)
						{
							this.edgeWeights.SetDouble(edge, 0.5);
						}
					}
					fixedEdges.Next();
				}
			}

			// Offsets are added last, on top of whichever weight each edge received above.
			this.AccumulateEdgeOffsets(edgeList);

			#endregion -- Impl --
		}

		/// <summary>
		/// Gives every edge in the list the same weight, then adds its offset.
		/// </summary>
		private void SetBucketWeights(EdgeList edgeList, double weight)
		{
			#region -- Impl --

			catmolopqhi edges = edgeList.Edges();
			while (edges.Ok)
			{
				Edge edge = edges.Edge;
				this.edgeWeights.SetDouble(edge, weight);
				edges.Next();
			}

			this.AccumulateEdgeOffsets(edgeList);

			#endregion -- Impl --
		}

		/// <summary>
		/// Adds each edge's offset Cost from edgeOffsets to its current weight, and edges without
		/// an entry keep theirs. Because it adds, it must run after weights are set, and running it
		/// twice on one list adds the cost twice.
		/// </summary>
		private void AccumulateEdgeOffsets(EdgeList edgeList)
		{
			#region -- Impl --

			catmolopqhi edges = edgeList.Edges();
			while (edges.Ok)
			{
				Edge edge = edges.Edge;
				rsifagflsroka offset = (rsifagflsroka)(this.edgeOffsets.Get(edge));

				if (offset == null)
				{
					edges.Next();
					continue;
				}

				this.edgeWeights.SetDouble(edge, this.edgeWeights.GetDouble(edge) + offset.Cost);
				edges.Next();
			}

			#endregion -- Impl --
		}

		/// <summary>
		/// Appends info to one of the eight side lists in each node's NodeSideLists from nodeBoxes,
		/// chosen by side code 1, 2, 4, 8, 10, 20, 40 or 80. Any other code adds nothing.
		/// </summary>
		private void ClassifyPort(DoublyLinkedList nodes, EdgeRouteInfo info, sbyte side)
		{
			#region -- Impl --

			keinrga cursor = nodes.Cursor();
			while (cursor.Ok)
			{
				Node node = (Node)cursor.Current;
				NodeSideLists sideLists = (NodeSideLists)(this.nodeBoxes.Get(node));

				switch (side)
				{
					case 1:
						sideLists.dgw.Add(info);
						break;
					case 2:
						sideLists.dgy.Add(info);
						break;
					case 4:
						sideLists.dhc.Add(info);
						break;
					case 8:
						sideLists.dha.Add(info);
						break;
					case 10:
						sideLists.dgx.Add(info);
						break;
					case 20:
						sideLists.dgz.Add(info);
						break;
					case 40:
						sideLists.dhd.Add(info);
						break;
					case 80:
						sideLists.dhb.Add(info);
						break;
				}
				cursor.Next();
			}

			#endregion -- Impl --
		}

		/// <summary>
		/// Carries port lists from source's NodeSideLists in nodePorts over to target. For side 1,
		/// 2, 4 or 8, target gets the matching pair of lists and is filed with every node in them
		/// under paired codes: 1 gives 2 and 20, 2 gives 1 and 10, 4 gives 8 and 80, 8 gives 4 and
		/// 40. Without source lists nothing happens; any other side still stores a new
		/// NodeSideLists for target with none of those fields assigned.
		/// </summary>
		private void PropagatePorts(EdgeRouteInfo source, EdgeRouteInfo target, sbyte side)
		{
			#region -- Impl --

			NodeSideLists sourceLists = (NodeSideLists)(this.nodePorts.Get(source));
			if (sourceLists == null)
			{
				return;
			}

			NodeSideLists targetLists = new NodeSideLists();
			switch (side)
			{
				case 1:
					targetLists.dgw = sourceLists.dgw;
					targetLists.dgx = sourceLists.dgx;
					this.ClassifyPort(sourceLists.dgw, target, 2);
					this.ClassifyPort(sourceLists.dgx, target, 20);
					break;
				case 2:
					targetLists.dgy = sourceLists.dgy;
					targetLists.dgz = sourceLists.dgz;
					this.ClassifyPort(sourceLists.dgy, target, 1);
					this.ClassifyPort(sourceLists.dgz, target, 10);
					break;
				case 4:
					targetLists.dhc = sourceLists.dhc;
					targetLists.dhd = sourceLists.dhd;
					this.ClassifyPort(sourceLists.dhc, target, 8);
					this.ClassifyPort(sourceLists.dhd, target, 80);
					break;
				case 8:
					targetLists.dha = sourceLists.dha;
					targetLists.dhb = sourceLists.dhb;
					this.ClassifyPort(sourceLists.dha, target, 4);
					this.ClassifyPort(sourceLists.dhb, target, 40);
					break;
			}
			((DummyNodeMap)this.nodePorts).a(target, targetLists);

			#endregion -- Impl --
		}
	}
}
