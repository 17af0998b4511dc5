/*
 * Moves unlocked vertical edge segments whose x values lie within 5 of each other so that parallel
 * runs keep a preferred distance, without crossing node sides or segments that are already placed.
 * PerformLayout first runs the core layouter. It then sweeps the graph twice, once directly and
 * once inside a PartitionOrientationLayouter, to count pairwise votes on the order of segments
 * from different edges; the votes go into a triangular sbyte array with two slots per edge.
 * ComputeOrders turns those votes into a rank per slot, and SegmentOrderComparer hands the ranks
 * to the nested SegmentCompactor as its tie breaker. Two distribution sweeps then compact each
 * cluster of overlapping segments with SegmentCompactor.CompactDescending and write the assigned
 * positions back into the edge paths. The steps share their state through instance fields, so the
 * call order in PerformLayout matters.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router
{
	/// <summary>
	/// Layout stage that optimizes the distance between segments of the edges.
	/// </summary>
	public class OrthogonalSegmentDistributionStage : CoreDelegatingLayouter
	{
		/// <summary>
		/// Key for the edge data of affected edges.
		/// </summary>
		public static readonly object DefaultAffectedEdgesDpKey =
			"y.layout.router.OrthogonalSegmentDistributionStage.AFFECTED_EDGES";
		/// <summary>
		/// Graph of the current PerformLayout call. ComputeOrders and RecordConstraints read its
		/// edge count and CompactGroup writes paths through it, so it must be set before any sweep
		/// runs.
		/// </summary>
		private LayoutGraph layoutGraph;
		private bool lockFirstAndLastSegment;
		/// <summary>
		/// Compares EdgeSegment keys by the ranks in firstOrder or secondOrder; CompactGroup passes
		/// it to the compactor as the tie breaker.
		/// </summary>
		private System.Collections.IComparer segmentComparer;
		/// <summary>
		/// Rank per edge for segments whose first endpoint y is at least their second endpoint y
		/// (the edge's base slot). It holds the negated ranks from ComputeOrders, so a slot ranked
		/// earlier has the larger value.
		/// </summary>
		private int[] firstOrder;
		/// <summary>
		/// Rank per edge for segments that run the other way, taken from slots E to 2E-1.
		/// </summary>
		private int[] secondOrder;
		private object affectedEdgesDpKey;
		private bool gridEnabled;
		private double gridOffsetX;
		private double gridOffsetY;
		/// <summary>
		/// True during the first distribution, so the grid origin comes from gridOffsetX; false in
		/// the second pass, which uses gridOffsetY.
		/// </summary>
		private bool horizontalPass;
		private bool gridWidthAdjustable;
		private bool preferredDistanceAdjustable;
		/// <summary>
		/// Either 0 or 3, cast to LayoutOrientation when IsAtFixedCandidate asks port candidates
		/// for their oriented offsets. The nested stages set 3 and PerformLayout resets it to 0.
		/// </summary>
		private sbyte orientation;
		private double preferredDistance = 10.0;
		private double gridWidth = 10.0;

		/// <summary>
		/// Creates a new compaction post processor.
		/// </summary>
		public OrthogonalSegmentDistributionStage()
		{
			// Unless a provider is registered under this key, every edge counts as affected. Both
			// adjustments start switched on.
			affectedEdgesDpKey = DefaultAffectedEdgesDpKey;
			gridWidthAdjustable = true;
			preferredDistanceAdjustable = true;
			// The comparer keeps a reference to this stage and reads firstOrder and secondOrder
			// only while it compares, which happens after ComputeOrders has filled them.
			segmentComparer = new SegmentOrderComparer(this);
		}

		/// <summary>
		/// Determines whether this stage is applicable to the specified graph.
		/// </summary>
		/// <remarks>
		/// This stage is applicable if there is no core layouter or the core layouter is applicable.
		/// </remarks>
		/// <param name="graph">the graph to work on.</param>
		public override bool CanLayout(LayoutGraph graph)
		{
			// With no core layouter there is nothing else to check, so any graph is accepted.
			ILayoutStage coreLayouter = this.CoreLayouter;
			return coreLayouter == null || coreLayouter.CanLayout(graph);
		}

		/// <summary>
		/// Runs the core layouter and distributes the segments of the edges afterwards.
		/// </summary>
		/// <param name="graph">The graph to layout.</param>
		public override void PerformLayout(LayoutGraph graph)
		{
			// Stored for ComputeOrders, RecordConstraints and CompactGroup, which reach the graph
			// through this field rather than through a parameter.
			layoutGraph = graph;
			ApplyCoreLayout(graph);
			// With no edges the stage stops after the core layout, before the constraint array
			// would be sized from zero slots.
			if (graph.EdgeCount == 0)
			{
				return;
			}
			// Each edge owns two slots. Slot e holds segments whose first endpoint y is at least
			// their second endpoint y, and slot e + E holds the others.
			int slotCount = graph.E*2;
			// The array is the strict lower triangle of a slotCount by slotCount matrix, with the
			// pair (i, k), i > k, stored at i*(i-1)/2 + k. For example, 2 edges give 4 slots and 6
			// cells, and (3, 1) sits at cell 4; 1000 edges give 1,999,000 cells. In ComputeOrders
			// a positive cell becomes an order edge from slot i to slot k.
			sbyte[] constraints = new sbyte[slotCount*(slotCount - 1)/2];
			// Votes from the unrotated graph use orientation 0 for the port candidate offsets.
			orientation = 0;
			CollectOrderConstraints(graph, constraints);
			// The same constraint collection runs again as the core of a
			// PartitionOrientationLayouter set to LeftToRight. SegmentAssignmentLayouter switches
			// the orientation to 3 and adds its votes to the same array.
			PartitionOrientationLayouter firstLayouter = new PartitionOrientationLayouter(LayoutOrientation.LeftToRight);
			firstLayouter.CoreLayouter = new SegmentAssignmentLayouter(this, constraints);
			firstLayouter.PerformLayout(graph);
			// Must run after both collections and before any distribution, because segmentComparer
			// reads the arrays this call fills.
			ComputeOrders(constraints);
			// First distribution, on the unrotated graph; horizontalPass selects gridOffsetX as
			// the grid origin.
			horizontalPass = true;
			orientation = 0;
			DistributeSegments(graph);
			// The second distribution runs inside the same kind of wrapper, with horizontalPass
			// false so that the grid origin becomes gridOffsetY.
			PartitionOrientationLayouter secondLayouter = new PartitionOrientationLayouter(LayoutOrientation.LeftToRight);
			horizontalPass = false;
			secondLayouter.CoreLayouter = new SegmentRedistributionLayouter(this);
			secondLayouter.PerformLayout(graph);
		}

		/// <summary>
		/// Builds the events for vertical segments and node sides, sorts them by x using
		/// SweepEvent.CompareTo, and lets the sweep add votes for the clusters it finds. Called
		/// once directly and once from SegmentAssignmentLayouter.
		/// </summary>
		private void CollectOrderConstraints(LayoutGraph graph, sbyte[] constraints)
		{
			IList events = CreateEdgeSegments(graph);
			events.AddAll(CreateNodeSideEvents(graph));
			SortHelper.Sort(events, null);
			CollectConstraintsSweep(events, constraints);
		}

		/// <summary>
		/// Rebuilds the event list from the current paths on every call, because the first
		/// distribution moves segments before the second one runs.
		/// </summary>
		private void DistributeSegments(LayoutGraph graph)
		{
			IList events = CreateEdgeSegments(graph);
			events.AddAll(CreateNodeSideEvents(graph));
			SortHelper.Sort(events, null);
			DistributeSweep(events);
		}

		/// <summary>
		/// Walks the sorted events left to right. Segment events within 5 of the group's first x
		/// are collected into a group, and each group is distributed when the next group starts, a
		/// node side arrives, or the list ends. The blocked function records the x of node sides
		/// and placed segments over their y spans, and every group receives it as the compactor's
		/// upper range.
		/// </summary>
		private void DistributeSweep(IList events)
		{
			IList group = new ObjectList();
			// MinValue makes sure the first segment event always opens a new group.
			double groupCoordinate = double.MinValue;
			PiecewiseLinearFunction blocked = new PiecewiseLinearFunction(double.MinValue);
			for (int i = 0; i < events.Count; i++)
			{
				SweepEvent sweepEvent = (SweepEvent) events.Get(i);
				sbyte kind = sweepEvent.GetKind();
				if (kind == SweepEvent.SegmentKind)
				{
					// Distance is measured to the group's first coordinate, which joining segments
					// do not update. With a group opened at x = 100, a segment at 104 joins, but
					// one at 106 opens the next group even though a member sits at 104.
					if (System.Math.Abs(sweepEvent.GetCoordinate() - groupCoordinate) < 5.0)
					{
						group.Add(sweepEvent);
					}
					else
					{
						if (group.Count > 0)
						{
							// DistributeGroup clears the list, so the new segment starts a fresh
							// group.
							DistributeGroup(group, blocked, i, events);
						}
						group.Add(sweepEvent);
						groupCoordinate = sweepEvent.GetCoordinate();
					}
				}
				else if (kind == SweepEvent.BendKind)
				{
					// BendKind events are the left sides of nodes (see NodeSideEvent), so the
					// pending group is placed before the node's span is blocked.
					if (group.Count > 0)
					{
						DistributeGroup(group, blocked, i, events);
					}
					NodeSideEvent side = (NodeSideEvent) sweepEvent;
					// Records the node's left x over its y span, widened by 2 at the top and the
					// bottom.
					blocked.SetValue(side.GetSegment().FirstEndPoint.Y - 2.0, side.GetSegment().SecondEndPoint.Y + 2.0, sweepEvent.GetCoordinate());
				}
				else if (kind == SweepEvent.NodeSideKind)
				{
					// NodeSideKind events are the right sides of nodes.
					if (group.Count > 0)
					{
						DistributeGroup(group, blocked, i, events);
					}
					NodeSideEvent side = (NodeSideEvent) sweepEvent;
					// Records the node's right x over its exact y span.
					blocked.SetValue(side.GetSegment().FirstEndPoint.Y, side.GetSegment().SecondEndPoint.Y, sweepEvent.GetCoordinate());
				}
			}
			// Places the last group. Because index equals the event count, ComputeUpperRange finds
			// no events to its right and falls back to maxCoordinate.
			DistributeGroup(group, blocked, events.Count, events);
		}

		/// <summary>
		/// Groups segment events the same way DistributeSweep does, but blocks nothing. Node sides
		/// only end the current group, and groups of a single segment are dropped because they form
		/// no pair.
		/// </summary>
		private void CollectConstraintsSweep(IList events, sbyte[] constraints)
		{
			IList group = new ObjectList();
			double groupCoordinate = double.MinValue;
			for (int i = 0; i < events.Count; i++)
			{
				SweepEvent sweepEvent = (SweepEvent) events.Get(i);
				sbyte kind = sweepEvent.GetKind();
				if (kind == SweepEvent.SegmentKind)
				{
					if (System.Math.Abs(sweepEvent.GetCoordinate() - groupCoordinate) < 5.0)
					{
						group.Add(sweepEvent);
					}
					else
					{
						if (group.Count > 1)
						{
							CollectGroupConstraints(group, constraints);
						}
						// CollectGroupConstraints leaves the list intact, unlike DistributeGroup,
						// so the group is cleared here.
						group.Clear();
						group.Add(sweepEvent);
						groupCoordinate = sweepEvent.GetCoordinate();
					}
				}
				else if (kind == SweepEvent.BendKind || kind == SweepEvent.NodeSideKind)
				{
					if (group.Count > 1)
					{
						CollectGroupConstraints(group, constraints);
					}
					group.Clear();
				}
			}
			if (group.Count > 1)
			{
				CollectGroupConstraints(group, constraints);
			}
			group.Clear();
		}

		/// <summary>
		/// Turns the vote matrix into one rank per slot. It builds a directed graph over the 2E
		/// slots, removes edges in partner pairs until no edge runs from an earlier to a later slot
		/// in the topological order, and then ranks the slots with a priority queue that pulls the
		/// two slots of an edge close together. The ranks are negated and split into firstOrder
		/// (slots 0 to E-1) and secondOrder (slots E to 2E-1).
		/// </summary>
		private void ComputeOrders(sbyte[] constraints)
		{
			Graph orderGraph = new Graph();
			Node[] nodes = new Node[layoutGraph.E*2];
			for (int i = 0; i < layoutGraph.E*2; i++)
			{
				nodes[i] = orderGraph.CreateNode();
			}
			// Only the lower triangle is read. A positive cell gives an edge from slot i to slot
			// k, a negative cell an edge from k to i, and a zero cell no edge.
			for (int i = 1; i < layoutGraph.E*2; i++)
			{
				for (int k = 0; k < i; k++)
				{
					sbyte constraint = constraints[i*(i - 1)/2 + k];
					if (constraint > 0)
					{
						orderGraph.CreateEdge(nodes[i], nodes[k]);
					}
					else if (constraint < 0)
					{
						orderGraph.CreateEdge(nodes[k], nodes[i]);
					}
				}
			}
			int[] order = new int[orderGraph.N];
			// Slot s and slot s ± half belong to the same edge. With E = 3, slot 1 pairs with slot
			// 4 and slot 5 pairs with slot 2.
			int half = orderGraph.N/2;
			bool changed = true;
			// Each round recomputes the topological order and takes the first edge whose source is
			// ordered before its target. It removes that edge together with the edge that
			// FindEdgeFrom returns between the two partner slots, then starts over. Every round
			// that continues has removed an edge, so the loop ends.
			while (changed)
			{
				changed = false;
				TopologicalSort.ComputeOrder(orderGraph, order);
				IEdgeCursor edges = orderGraph.CreateEdgeCursor();
				while (edges.Ok)
				{
					Edge edge = edges.Edge;
					int source = edge.Source.Index;
					int target = edge.Target.Index;
					if (order[source] < order[target])
					{
						source = source < half ? source + half : source - half;
						target = target < half ? target + half : target - half;
						orderGraph.RemoveEdge(edge);
						orderGraph.RemoveEdge(nodes[source].FindEdgeFrom(nodes[target]));
						changed = true;
						break;
					}
					edges.Next();
				}
			}
			// Second phase: a slot enters the queue once all of its incoming edges have been
			// consumed, in the manner of Kahn's algorithm.
			IIntPriorityQueue queue = new IntNodePriorityQueue(orderGraph);
			int nextPriority = 1;
			int[] remainingInDegree = new int[orderGraph.N];
			for (int i = 0; i < order.Length; i++)
			{
				// The order array is reused here, and 0 means the slot has no priority or rank
				// yet.
				order[i] = 0;
			}
			for (int i = 0; i < nodes.Length; i++)
			{
				Node node = nodes[i];
				if (node.InDegree != 0)
				{
					remainingInDegree[i] = node.InDegree;
				}
				else
				{
					// A source slot whose partner has no entry yet gets the next positive
					// priority. Otherwise it gets its partner's entry negated, so a partner
					// priority of 3 gives -3, which is below every positive priority handed out.
					int partner = i < half ? i + half : i - half;
					if (order[partner] == 0)
					{
						order[i] = nextPriority;
						queue.Add(node, nextPriority++);
					}
					else
					{
						order[i] = -order[partner];
						queue.Add(node, order[i]);
					}
				}
			}
			// Ranks count from 1 in removal order and overwrite the priorities stored in the order
			// array.
			int rank = 1;
			while (!queue.Empty)
			{
				Node node = queue.RemoveMin();
				order[node.Index] = rank++;
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					Node target = edge.Target;
					int degree = remainingInDegree[target.Index];
					remainingInDegree[target.Index]--;
					// degree holds the count from before the decrement, so a value of 1 means this
					// edge was the target's last incoming edge.
					if (degree == 1)
					{
						Node partner = target.Index < half ? nodes[target.Index + half] : nodes[target.Index - half];
						if (order[partner.Index] == 0)
						{
							order[target.Index] = nextPriority;
							queue.Add(target, nextPriority++);
						}
						else
						{
							// The partner's entry may already be a rank by now, in which case the
							// negated rank becomes the priority. order[target] stays 0 until the
							// target is removed.
							queue.Add(target, -order[partner.Index]);
						}
					}
				}
			}
			// Negation makes later ranks smaller: ranks 1, 2, 3 become -1, -2, -3, so
			// SegmentOrderComparer sees a slot ranked later as the smaller value.
			for (int i = 0; i < order.Length; i++)
			{
				order[i] = -order[i];
			}
			// Slots 0 to E-1 become firstOrder and slots E to 2E-1 become secondOrder, matching
			// the slot mapping in AdjustConstraint.
			firstOrder = new int[layoutGraph.E];
			secondOrder = new int[layoutGraph.E];
			Array.Copy(order, 0, firstOrder, 0, firstOrder.Length);
			Array.Copy(order, firstOrder.Length, secondOrder, 0, secondOrder.Length);
		}

		/// <summary>
		/// Falls back to EdgeFlagProvider, which reports true for every Edge, so when no provider
		/// is registered all edges are affected.
		/// </summary>
		private IDataAccessor GetAffectedEdgesProvider(LayoutGraph graph)
		{
			IDataAccessor provider = graph.GetDataProvider(affectedEdgesDpKey);
			if (provider == null)
			{
				provider = new EdgeFlagProvider();
			}
			return provider;
		}

		/// <summary>
		/// Places one group of segments that share nearly the same x. A lone segment, and any
		/// locked segment, is only added to blocked. The unlocked segments are split by their y
		/// spans into clusters of overlapping segments, and each cluster of two or more is
		/// compacted against blocked and against a range built from the events to its right. The
		/// group is cleared before the method returns.
		/// </summary>
		private void DistributeGroup(IList group, PiecewiseLinearFunction blocked, int index, IList events)
		{
			if (group.Count < 2)
			{
				if (group.Count > 0)
				{
					EdgeSegment segment = (EdgeSegment) group.Get(0);
					BlockSegment(blocked, segment);
				}
				group.Clear();
				return;
			}
			IList endpoints = new ObjectList(group.Count*2);
			IIterator iterator = group.GetIterator();
			while (iterator.HasNext)
			{
				EdgeSegment segment = (EdgeSegment) iterator.Next();
				if (segment.IsLocked())
				{
					BlockSegment(blocked, segment);
				}
				else
				{
					// Start and end events are created in ascending y, whatever direction the
					// segment runs along its path.
					double y = segment.GetLineSegment().FirstEndPoint.Y;
					double y2 = segment.GetLineSegment().SecondEndPoint.Y;
					if (y <= y2)
					{
						endpoints.Add(new EndpointEvent(SweepEvent.StartKind, y, segment));
						endpoints.Add(new EndpointEvent(SweepEvent.EndKind, y2, segment));
					}
					else
					{
						endpoints.Add(new EndpointEvent(SweepEvent.StartKind, y2, segment));
						endpoints.Add(new EndpointEvent(SweepEvent.EndKind, y, segment));
					}
				}
			}
			// EndpointEvent sorts an end before a start at the same y, so segments that only
			// touch, such as 0..20 and 20..40, fall into separate clusters.
			SortHelper.Sort(endpoints, null);
			int open = 0;
			// clusterEnd is not reset between clusters. Because end events arrive in ascending y,
			// the maximum always equals the closing end of the current cluster.
			double clusterStart = 0.0;
			double clusterEnd = 0.0;
			IList cluster = new ObjectList();
			IIterator endpointIterator = endpoints.GetIterator();
			while (endpointIterator.HasNext)
			{
				EndpointEvent endpoint = (EndpointEvent) endpointIterator.Next();
				if (endpoint.GetKind() == SweepEvent.StartKind)
				{
					if (open == 0)
					{
						clusterStart = endpoint.GetCoordinate();
					}
					else
					{
						clusterStart = System.Math.Min(endpoint.GetCoordinate(), clusterStart);
					}
					cluster.Add(endpoint.GetEdgeSegment());
					open++;
				}
				else
				{
					open--;
					clusterEnd = System.Math.Max(endpoint.GetCoordinate(), clusterEnd);
					if (open == 0)
					{
						// A cluster that holds one unlocked segment is left in place and is not
						// added to blocked.
						if (cluster.Count > 1)
						{
							// The range is built over the cluster's y span widened by 10 at each
							// end.
							PiecewiseLinearFunction range = ComputeUpperRange(index, events, cluster, clusterStart - 10.0, clusterEnd + 10.0);
							CompactGroup(cluster, blocked, range);
						}
						cluster.Clear();
					}
				}
			}
			group.Clear();
		}

		/// <summary>
		/// Records the segment's x over its y span, with the ends put in ascending order, so that
		/// groups distributed later take this x into account over that span.
		/// </summary>
		private void BlockSegment(PiecewiseLinearFunction blocked, EdgeSegment segment)
		{
			double x = segment.GetLineSegment().FirstEndPoint.Y;
			double y = segment.GetLineSegment().SecondEndPoint.Y;
			double a = System.Math.Min(x, y);
			double b = System.Math.Max(x, y);
			blocked.SetValue(a, b, segment.GetLineSegment().FirstEndPoint.X);
		}

		/// <summary>
		/// Uses the same y clustering as DistributeGroup, but leaves locked segments out entirely
		/// and only records votes for each cluster of two or more.
		/// </summary>
		private void CollectGroupConstraints(IList group, sbyte[] constraints)
		{
			IList endpoints = new ObjectList(group.Count*2);
			IIterator iterator = group.GetIterator();
			while (iterator.HasNext)
			{
				EdgeSegment segment = (EdgeSegment) iterator.Next();
				if (!segment.IsLocked())
				{
					double y = segment.GetLineSegment().FirstEndPoint.Y;
					double y2 = segment.GetLineSegment().SecondEndPoint.Y;
					if (y <= y2)
					{
						endpoints.Add(new EndpointEvent(SweepEvent.StartKind, y, segment));
						endpoints.Add(new EndpointEvent(SweepEvent.EndKind, y2, segment));
					}
					else
					{
						endpoints.Add(new EndpointEvent(SweepEvent.StartKind, y2, segment));
						endpoints.Add(new EndpointEvent(SweepEvent.EndKind, y, segment));
					}
				}
			}
			SortHelper.Sort(endpoints, null);
			int open = 0;
			IList cluster = new ObjectList();
			IIterator endpointIterator = endpoints.GetIterator();
			while (endpointIterator.HasNext)
			{
				EndpointEvent endpoint = (EndpointEvent) endpointIterator.Next();
				if (endpoint.GetKind() == SweepEvent.StartKind)
				{
					cluster.Add(endpoint.GetEdgeSegment());
					open++;
				}
				else
				{
					open--;
					if (open == 0)
					{
						if (cluster.Count > 1)
						{
							RecordConstraints(cluster, constraints);
						}
						cluster.Clear();
					}
				}
			}
		}

		/// <summary>
		/// Builds the function that bounds a cluster from the events that follow it. Node sides
		/// whose y span overlaps [low, high] add their x, clipped to that span, and a final entry
		/// covers low - 20 to high + 20 with the x at which the scan stopped. The scan runs up to
		/// the right side plus 1 of any source or target node of a first or last segment in the
		/// cluster; otherwise it runs PreferredDistance * (count + 1) past the group's last event.
		/// </summary>
		private PiecewiseLinearFunction ComputeUpperRange(int index, IList events, IList group, double low, double high)
		{
			int count = group.Count;
			double limit = double.MinValue;
			IIterator iterator = group.GetIterator();
			while (iterator.HasNext)
			{
				EdgeSegment segment = (EdgeSegment) iterator.Next();
				Edge edge = segment.GetEdge();
				if (segment.IsFirst())
				{
					INodeLayout node = ((LayoutGraph) edge.Graph).GetLayout(edge.Source);
					double right = node.X + node.Width;
					limit = System.Math.Max(limit, right + 1.0);
				}
				if (segment.IsLast())
				{
					INodeLayout node = ((LayoutGraph) edge.Graph).GetLayout(edge.Target);
					double right = node.X + node.Width;
					limit = System.Math.Max(limit, right + 1.0);
				}
			}
			PiecewiseLinearFunction range = new PiecewiseLinearFunction(double.MaxValue);
			// For example, a last group event at x = 100 with 3 segments and PreferredDistance 10
			// gives 140.
			double maxCoordinate = ((SweepEvent) events.Get(index - 1)).GetCoordinate() + PreferredDistance*(count + 1);
			double coordinate = maxCoordinate;
			for (int i = index; i < events.Count; i++)
			{
				SweepEvent sweepEvent = (SweepEvent) events.Get(i);
				coordinate = sweepEvent.GetCoordinate();
				// When a cluster segment is the first or last of its edge, only the node limit
				// ends the scan and maxCoordinate is ignored.
				if (limit > double.MinValue)
				{
					if (coordinate > limit)
					{
						break;
					}
				}
				else if (coordinate > maxCoordinate)
				{
					break;
				}
				sbyte kind = sweepEvent.GetKind();
				if (kind == SweepEvent.BendKind)
				{
					NodeSideEvent side = (NodeSideEvent) sweepEvent;
					double a = side.GetSegment().FirstEndPoint.Y;
					double b = side.GetSegment().SecondEndPoint.Y;
					if (b > low && a < high)
					{
						a = System.Math.Max(low, a);
						b = System.Math.Min(b, high);
						range.TakeMaximumWith(a, b, sweepEvent.GetCoordinate());
					}
				}
				else if (kind == SweepEvent.NodeSideKind)
				{
					NodeSideEvent side = (NodeSideEvent) sweepEvent;
					// Here the right sides of nodes are widened by 2 in y, whereas DistributeSweep
					// widens the left sides.
					double a = side.GetSegment().FirstEndPoint.Y - 2.0;
					double b = side.GetSegment().SecondEndPoint.Y + 2.0;
					if (b > low && a < high)
					{
						a = System.Math.Max(a, low);
						b = System.Math.Min(b, high);
						range.TakeMaximumWith(a, b, sweepEvent.GetCoordinate());
					}
				}
			}
			// coordinate holds the x of the event that stopped the scan or of the last event read,
			// and still holds maxCoordinate if no event was read.
			range.TakeMaximumWith(low - 20.0, high + 20.0, coordinate);
			return range;
		}

		/// <summary>
		/// Finds positions for one cluster by repeated compaction. The inner loop lowers the
		/// spacing after each pass by the displacement divided by (count + 1), and the outer loop
		/// halves the grid width. Positions are written back only when the last pass fits, meaning
		/// a displacement of at most 0.001.
		/// </summary>
		private void CompactGroup(IList segments, PiecewiseLinearFunction blocked, PiecewiseLinearFunction range)
		{
			SegmentCompactor compactor = new SegmentCompactor();
			// NaN as the default position means nodes the compactor skips report NaN and keep
			// their current place.
			compactor.SetDefaultPosition(double.NaN);
			// Ties between segments with identical y spans are broken by the ranks from
			// ComputeOrders.
			compactor.SetSortComparer(segmentComparer);
			if (gridEnabled)
			{
				compactor.SetGridWidth(gridWidth);
				compactor.SetGridOrigin(horizontalPass ? gridOffsetX : gridOffsetY);
			}
			double currentGridWidth = gridWidth;
			int passes = 0;
			while (true)
			{
				// Each outer round starts again from the full preferred distance, at the current
				// grid width.
				double distance = PreferredDistance;
				while (true)
				{
					compactor.Reset();
					IIterator iterator = segments.GetIterator();
					while (iterator.HasNext)
					{
						EdgeSegment segment = (EdgeSegment) iterator.Next();
						LineSegment line = segment.GetLineSegment();
						// Start and end flexibility come from the neighbouring horizontal runs.
						// Create makes a Forward or Reverse node exactly when these two flags
						// differ, and HasOrderingConflict is true in that case, so every such node
						// here is flagged.
						compactor.AddFlaggedSegment(segment, 0.0, distance, line.FirstEndPoint.Y, segment.IsOrderedWithNeighbors(), line.SecondEndPoint.Y, segment.IsOrderedAfterNeighbors(), segment.HasOrderingConflict());
					}
					compactor.SetLowerRange(range);
					compactor.SetUpperRange(blocked);
					compactor.CompactDescending();
					double displacement = compactor.GetMaxDisplacement();
					// For example, a distance of 10, a displacement of 6 and two segments give 10
					// - 6/3 = 8.
					distance -= displacement/(segments.Count + 1);
					passes++;
					// passes is not reset for each outer round, so once it exceeds 20 every
					// further round gets a single compaction.
					if (!preferredDistanceAdjustable || !(compactor.GetMaxDisplacement() > 0.001) || !(distance > 0.1) || passes > 20)
					{
						break;
					}
				}
				// Starting from a width of 10, rounds run at 10, 5, 2.5 and 1.25, and halving to
				// 0.625 ends the loop. The width is also set when the grid is off, but the loop
				// then exits before another compaction uses it.
				currentGridWidth /= 2.0;
				compactor.SetGridWidth(currentGridWidth);
				if (!gridEnabled || !gridWidthAdjustable || !(compactor.GetMaxDisplacement() > 0.0) || !(currentGridWidth >= 1.0))
				{
					break;
				}
			}
			// If the last compaction still needed more room, the cluster keeps its current route.
			if (compactor.GetMaxDisplacement() > 0.001)
			{
				return;
			}
			IIterator segmentIterator = segments.GetIterator();
			while (segmentIterator.HasNext)
			{
				EdgeSegment segment = (EdgeSegment) segmentIterator.Next();
				double position = compactor.GetAssignedPosition(segment);
				Edge edge = segment.GetEdge();
				// Locked segments are not moved, and neither are segments whose position stayed
				// NaN, such as those shorter than the 0.5 snap threshold.
				if (!segment.IsLocked() && !double.IsNaN(position))
				{
					DoublyLinkedList points = ((LayoutGraph) edge.Graph).GetFullPathPoints(edge);
					// Segment i of the full path runs from point i to point i + 1; both points get
					// the new x and keep their y.
					LinkedNode cell = points.GetCell(segment.GetSegmentIndex());
					Point2D point = (Point2D) cell.Info;
					LinkedNode cell2 = points.GetCell(segment.GetSegmentIndex() + 1);
					Point2D point2 = (Point2D) cell2.Info;
					point = new Point2D(position, point.YValue);
					point2 = new Point2D(position, point2.YValue);
					double minY = System.Math.Min(point.YValue, point2.YValue);
					double maxY = System.Math.Max(point.YValue, point2.YValue);
					// Spans longer than 4 are shortened by 1 at each end before blocking, so a
					// segment from 10 to 30 blocks 11 to 29.
					if (minY + 2 < maxY - 2)
					{
						minY += 1.0;
						maxY -= 1.0;
					}
					blocked.TakeMinimumWith(minY, maxY, position);
					cell.Info = point;
					cell2.Info = point2;
					layoutGraph.SetPath(edge, points);
				}
			}
			compactor.Reset();
		}

		/// <summary>
		/// Registers the cluster in a separate compactor with spacing 10 only to classify each
		/// segment's kind. Every pair from different edges is then compared with PositionComparer,
		/// which has no tie breaker. Each pair casts one vote for the slots matching the segments'
		/// current directions and the opposite vote for the partner slots.
		/// </summary>
		private void RecordConstraints(IList segments, sbyte[] constraints)
		{
			SegmentCompactor compactor = new SegmentCompactor();
			SegmentCompactor.CompactionNode[] nodes = new SegmentCompactor.CompactionNode[segments.Count];
			int count = 0;
			IIterator iterator = segments.GetIterator();
			while (iterator.HasNext)
			{
				EdgeSegment segment = (EdgeSegment) iterator.Next();
				LineSegment lineSegment = segment.GetLineSegment();
				nodes[count] = compactor.RegisterSegment(segment, 0.0, 10.0, lineSegment.FirstEndPoint.Y, segment.IsOrderedWithNeighbors(), lineSegment.SecondEndPoint.Y, segment.IsOrderedAfterNeighbors());
				count++;
			}
			System.Collections.IComparer comparer = new SegmentCompactor.PositionComparer(null);
			int edgeCount = layoutGraph.E;
			for (int firstIndex = 0; firstIndex < nodes.Length; firstIndex++)
			{
				SegmentCompactor.CompactionNode first = nodes[firstIndex];
				for (int i = firstIndex + 1; i < nodes.Length; i++)
				{
					SegmentCompactor.CompactionNode second = nodes[i];
					int index = ((EdgeSegment) first.GetKey()).edge.Index;
					int index2 = ((EdgeSegment) second.GetKey()).edge.Index;
					// Segments of the same edge never vote against each other.
					if (index != index2)
					{
						int comparison = comparer.Compare(first, second);
						LineSegment firstLine = ((EdgeSegment) first.GetKey()).GetLineSegment();
						// A segment uses its edge's base slot when its first endpoint y is at
						// least its second, the same test that SegmentOrderComparer applies.
						bool firstInBaseSlot = firstLine.FirstEndPoint.Y >= firstLine.SecondEndPoint.Y;
						LineSegment secondLine = ((EdgeSegment) second.GetKey()).GetLineSegment();
						bool secondInBaseSlot = secondLine.FirstEndPoint.Y >= secondLine.SecondEndPoint.Y;
						if (first.kind == SegmentCompactor.CompactionNode.FixedKind && second.kind == SegmentCompactor.CompactionNode.FixedKind)
						{
							// For two fixed nodes the sign of the comparison is flipped before it
							// is recorded.
							comparison = -comparison;
						}
						AdjustConstraint(index, index2, firstInBaseSlot, secondInBaseSlot, edgeCount, comparison, constraints);
						// The partner slots of both edges receive the opposite vote.
						AdjustConstraint(index, index2, !firstInBaseSlot, !secondInBaseSlot, edgeCount, -comparison, constraints);
					}
				}
			}
		}

		/// <summary>
		/// Maps edge indices to slots, adding edgeCount for the non-base slot. It then puts the
		/// larger slot first, negating the comparison when it swaps, and moves the cell one step
		/// toward the comparison's sign. For example, with edgeCount 3, edge 2 (base) and edge 0
		/// (non-base) map to slots 2 and 3, are swapped to (3, 2), and change cell 5.
		/// </summary>
		private void AdjustConstraint(int firstSlot, int secondSlot, bool firstInBaseSlot, bool secondInBaseSlot, int edgeCount, int comparison, sbyte[] constraints)
		{
			if (!firstInBaseSlot)
			{
				firstSlot += edgeCount;
			}
			if (!secondInBaseSlot)
			{
				secondSlot += edgeCount;
			}
			if (firstSlot < secondSlot)
			{
				int swap = firstSlot;
				firstSlot = secondSlot;
				secondSlot = swap;
				comparison = -comparison;
			}
			// A comparison of 0 leaves the cell untouched. Opposite votes cancel, so a cell can
			// return to 0 and then produces no order edge.
			if (comparison != 0)
			{
				int cell = firstSlot*(firstSlot - 1)/2 + secondSlot;
				sbyte b = constraints[cell];
				if (comparison > 0)
				{
					// The count saturates at 127 instead of wrapping to -128, and likewise at -128
					// below.
					if (b >= sbyte.MaxValue)
					{
						return;
					}
					constraints[cell] = (sbyte) (b + 1);
				}
				else
				{
					if (b <= sbyte.MinValue)
					{
						return;
					}
					constraints[cell] = (sbyte) (b - 1);
				}
			}
		}

		/// <summary>
		/// Creates two events per node. NodeSideEvent turns WestSide into the node's right side and
		/// EastSide into its left side.
		/// </summary>
		private IList CreateNodeSideEvents(LayoutGraph graph)
		{
			IList list = new ObjectList(graph.N*2);
			INodeCursor nodes = graph.CreateNodeCursor();
			while (nodes.Ok)
			{
				Node node = nodes.Node;
				list.Add(new NodeSideEvent(node, NodeSideEvent.WestSide));
				list.Add(new NodeSideEvent(node, NodeSideEvent.EastSide));
				nodes.Next();
			}
			return list;
		}

		/// <summary>
		/// Creates one EdgeSegment for each vertical segment (x difference below 0.001) of every
		/// edge, reaching each edge once through its source's out-edges. The lock state is decided
		/// for every segment, but only vertical segments become events.
		/// </summary>
		private IList CreateEdgeSegments(LayoutGraph graph)
		{
			IDataAccessor affected = GetAffectedEdgesProvider(graph);
			IList list = new ObjectList();
			IDataAccessor sourceConstraints = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
			IDataAccessor targetConstraints = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
			IDataAccessor sourceCandidates = graph.GetDataProvider(PortCandidate.SourcePcListDpKey);
			IDataAccessor targetCandidates = graph.GetDataProvider(PortCandidate.TargetPcListDpKey);
			INodeCursor nodes = graph.CreateNodeCursor();
			while (nodes.Ok)
			{
				Node source = nodes.Node;
				IEdgeCursor edges = source.CreateOutEdgeCursor();
				while (edges.Ok)
				{
					Edge edge = edges.Edge;
					// i counts every segment of the path, horizontal ones included, so the stored
					// index matches the position in the path.
					int i = 0;
					// The index of the last segment is the point count minus 2.
					int lastSegmentIndex = graph.GetPath(edge).Length() - 2;
					ILineSegmentCursor cursor = graph.GetPath(edge).GetLineSegments();
					while (cursor.Ok)
					{
						LineSegment lineSegment = cursor.LineSegment;
						// Segments of unaffected edges are always locked. With
						// LockFirstAndLastSegment set, the end segments are locked without looking
						// at ports. Otherwise an end segment is locked by a strong port constraint
						// or by a fixed port candidate at that end.
						bool locked = false;
						if (!affected.GetBool(edge))
						{
							locked = true;
						}
						else if (lockFirstAndLastSegment && (i == 0 || i + 1 == cursor.Size))
						{
							locked = true;
						}
						else if (i == 0)
						{
							// For a path with a single segment, the first segment is also the
							// last, so the target end is checked as well.
							locked = HasStrongPortConstraint(edge, sourceConstraints) || IsAtFixedCandidate(graph, edge, sourceCandidates, true);
							if (!locked && i == lastSegmentIndex)
							{
								locked = HasStrongPortConstraint(edge, targetConstraints) || IsAtFixedCandidate(graph, edge, targetCandidates, false);
							}
						}
						else if (i == lastSegmentIndex)
						{
							locked = HasStrongPortConstraint(edge, targetConstraints) || IsAtFixedCandidate(graph, edge, targetCandidates, false);
						}
						if (System.Math.Abs(lineSegment.FirstEndPoint.X - lineSegment.SecondEndPoint.X) < 0.001)
						{
							list.Add(new EdgeSegment(SweepEvent.SegmentKind, lineSegment, edge, locked, i, i == 0, i == lastSegmentIndex));
						}
						cursor.Next();
						i++;
					}
					edges.Next();
				}
				nodes.Next();
			}
			return list;
		}

		/// <summary>
		/// Returns true when one fixed candidate for this end of the edge, placed relative to the
		/// node centre with the current orientation, matches the first path point (source) or last
		/// path point (target) within 0.001 in both x and y. A missing provider, a null list or no
		/// fixed candidate gives false.
		/// </summary>
		private bool IsAtFixedCandidate(LayoutGraph graph, Edge edge, IDataAccessor candidates, bool atSource)
		{
			if (candidates != null)
			{
				ICollection collection = ListSorter.a(candidates.Get(edge));
				if (collection == null)
				{
					return false;
				}
				IIterator iterator = collection.GetIterator();
				while (iterator.HasNext)
				{
					PortCandidate candidate = (PortCandidate) iterator.Next();
					if (candidate.Fixed)
					{
						INodeLayout node;
						Point2D port;
						if (atSource)
						{
							node = graph.GetLayout(edge.Source);
							port = graph.GetPath(edge).First;
						}
						else
						{
							node = graph.GetLayout(edge.Target);
							port = graph.GetPath(edge).Last;
						}
						// For example, a node at (0, 0) that is 40 wide and 20 high, with oriented
						// offsets (20, 0), gives the point (40, 10).
						double x = node.X + 0.5*node.Width + candidate.GetOrientedX((LayoutOrientation) orientation);
						double y = node.Y + 0.5*node.Height + candidate.GetOrientedY((LayoutOrientation) orientation);
						double x2 = port.X;
						double y2 = port.Y;
						if (System.Math.Abs(x - x2) < 0.001 && System.Math.Abs(y - y2) < 0.001)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Only a non-null PortConstraint with Strong set locks the segment; weak constraints leave
		/// it movable.
		/// </summary>
		private bool HasStrongPortConstraint(Edge edge, IDataAccessor constraints)
		{
			if (constraints != null)
			{
				PortConstraint portConstraint = (PortConstraint) constraints.Get(edge);
				if (portConstraint != null && portConstraint.Strong)
				{
					return true;
				}
			}
			return false;
		}

		#region Properties.

		/// <summary>
		/// The data provider key that marks the edges whose segments may be moved.
		/// </summary>
		public virtual object AffectedEdgesDpKey
		{
			get { return affectedEdgesDpKey; }
			set { affectedEdgesDpKey = value; }
		}

		/// <summary>
		/// Specifies whether the preferred distance may be reduced if the segments do not fit.
		/// </summary>
		public virtual bool PreferredDistanceAdjustable
		{
			get { return preferredDistanceAdjustable; }
			set { preferredDistanceAdjustable = value; }
		}

		/// <summary>
		/// Specifies whether the grid width may be reduced if the segments do not fit.
		/// </summary>
		/// <seealso cref="P:zaldaNia.jalsaTro.Layout.Router.OrthogonalSegmentDistributionStage.GridEnabled"/>
		public virtual bool GridWidthAdjustable
		{
			get { return gridWidthAdjustable; }
			set { gridWidthAdjustable = value; }
		}

		/// <summary>
		/// Determines whether the distributed segments are placed on a grid.
		/// </summary>
		public virtual bool GridEnabled
		{
			get { return gridEnabled; }
			set { gridEnabled = value; }
		}

		/// <summary>
		/// The grid width that is used when the grid is enabled.
		/// </summary>
		public virtual double GridWidth
		{
			// Starting width for CompactGroup, which halves it while GridWidthAdjustable allows
			// and the width stays at least 1.
			get { return gridWidth; }
			set { gridWidth = value; }
		}

		/// <summary>
		/// Specifies the position of the global coordinate grid.
		/// </summary>
		/// <param name="offsetX">The x offset of the grid.</param>
		/// <param name="offsetY">The y offset of the grid.</param>
		public virtual void SetGridOffset(double offsetX, double offsetY)
		{
			// The x offset is the grid origin in the first distribution pass, and the y offset in
			// the second.
			gridOffsetX = offsetX;
			gridOffsetY = offsetY;
		}

		/// <summary>
		/// Returns the x coordinate of the global coordinate grid.
		/// </summary>
		public virtual double GridOffsetX
		{
			get { return gridOffsetX; }
		}

		/// <summary>
		/// Returns the y coordinate of the global coordinate grid.
		/// </summary>
		public virtual double GridOffsetY
		{
			get { return gridOffsetY; }
		}

		/// <summary>
		/// Returns whether the first and the last segment of an orthogonal edge router
		/// should keep their positions.
		/// </summary>
		/// <remarks>
		/// A true value returned by this property indicates that the first and the
		/// last segment of an orthogonal edge routing is not moved.
		/// </remarks>
		public virtual bool LockFirstAndLastSegment
		{
			get { return lockFirstAndLastSegment; }
			set { lockFirstAndLastSegment = value; }
		}

		/// <summary>
		/// Gets or sets the preferred distance between edges.
		/// </summary>
		/// <value>Default is 10.0</value>
		public virtual double PreferredDistance
		{
			// Initial spacing in CompactGroup, and the step that decides how far ComputeUpperRange
			// looks ahead.
			get { return preferredDistance; }
			set { preferredDistance = value; }
		}

		#endregion

		#region Nested Type: SegmentOrderComparer
		/// <summary>
		/// Orders EdgeSegments by the rank of the slot that matches their direction. A segment
		/// whose y goes from 40 to 10 uses firstOrder, and one whose y goes from 10 to 40 uses
		/// secondOrder.
		/// </summary>
		private sealed class SegmentOrderComparer : System.Collections.IComparer
		{
			private readonly OrthogonalSegmentDistributionStage stage;

			public SegmentOrderComparer(OrthogonalSegmentDistributionStage stage)
			{
				this.stage = stage;
			}

			public int Compare(object o1, object o2)
			{
				EdgeSegment first = (EdgeSegment) o1;
				LineSegment lineSegment = first.GetLineSegment();
				bool useFirstOrder = lineSegment.FirstEndPoint.Y >= lineSegment.SecondEndPoint.Y;
				EdgeSegment second = (EdgeSegment) o2;
				LineSegment lineSegment2 = second.GetLineSegment();
				bool useFirstOrder2 = lineSegment2.FirstEndPoint.Y >= lineSegment2.SecondEndPoint.Y;
				int rank = useFirstOrder ? stage.firstOrder[first.edge.Index] : stage.secondOrder[first.edge.Index];
				int rank2 = useFirstOrder2 ? stage.firstOrder[second.edge.Index] : stage.secondOrder[second.edge.Index];
				return SortHelper.Compare(rank, rank2);
			}
		}
		#endregion

		#region Nested Type: SegmentAssignmentLayouter
		/// <summary>
		/// Runs CollectOrderConstraints on the graph it receives, with orientation 3, adding to the
		/// shared vote array.
		/// </summary>
		private sealed class SegmentAssignmentLayouter : ILayoutStage
		{
			private readonly sbyte[] constraints;
			private readonly OrthogonalSegmentDistributionStage stage;

			public SegmentAssignmentLayouter(OrthogonalSegmentDistributionStage stage, sbyte[] constraints)
			{
				this.stage = stage;
				this.constraints = constraints;
			}

			public bool CanLayout(LayoutGraph graph)
			{
				return true;
			}

			public void PerformLayout(LayoutGraph graph)
			{
				this.stage.orientation = 3;
				this.stage.CollectOrderConstraints(graph, this.constraints);
			}
		}
		#endregion

		#region Nested Type: SegmentRedistributionLayouter
		/// <summary>
		/// Runs DistributeSegments on the graph it receives, with orientation 3.
		/// </summary>
		private sealed class SegmentRedistributionLayouter : ILayoutStage
		{
			private readonly OrthogonalSegmentDistributionStage stage;

			public SegmentRedistributionLayouter(OrthogonalSegmentDistributionStage stage)
			{
				this.stage = stage;
			}

			public bool CanLayout(LayoutGraph graph)
			{
				return true;
			}

			public void PerformLayout(LayoutGraph graph)
			{
				this.stage.orientation = 3;
				this.stage.DistributeSegments(graph);
			}
		}
		#endregion

		#region Nested Type: EdgeFlagProvider
		/// <summary>
		/// Default affected-edges accessor: true for any Edge and false for anything else.
		/// </summary>
		private sealed class EdgeFlagProvider : DataAccessor
		{
			public override bool GetBool(object dataHolder)
			{
				return (dataHolder is Edge);
			}
		}
		#endregion

		#region Nested Type: SweepEvent

		/// <summary>
		/// Base of every sweep event: a kind plus the coordinate the events are sorted by.
		/// CompareTo orders by coordinate first. At equal coordinates it puts node right sides
		/// (NodeSideKind) before segments and node left sides (BendKind) after them; EndpointEvent
		/// orders the start and end kinds itself.
		/// </summary>
		private abstract class SweepEvent : IComparable, IStableComparer
		{
			internal const sbyte SegmentKind = 0;

			internal const sbyte NodeSideKind = 1;

			internal const sbyte BendKind = 2;

			internal const sbyte StartKind = 3;

			internal const sbyte EndKind = 4;

			private sbyte kind;

			private double coordinate;

			protected SweepEvent(sbyte kind, double coordinate)
			{
				this.kind = kind;
				this.coordinate = coordinate;
			}

			public virtual double GetCoordinate()
			{
				return coordinate;
			}

			public virtual void SetCoordinate(double value)
			{
				coordinate = value;
			}

			public virtual sbyte GetKind()
			{
				return kind;
			}

			public virtual void SetKind(sbyte value)
			{
				kind = value;
			}

			public virtual int CompareTo(object o)
			{
				SweepEvent other = (SweepEvent) o;
				int comparison = SortHelper.Compare(coordinate, other.GetCoordinate());
				if (comparison != 0)
				{
					return comparison;
				}
				// Where a node's right side and a segment share an x, the side comes first and
				// ends the previous group. At a left side, the segment joins its group before the
				// node's span is blocked.
				switch (GetKind())
				{
					case SegmentKind:
						switch (other.GetKind())
						{
							case SegmentKind:
								return 0;
							case NodeSideKind:
								return 1;
							case BendKind:
								return -1;
						}
						return 0;
					case NodeSideKind:
						switch (other.GetKind())
						{
							case SegmentKind:
								return -1;
							case NodeSideKind:
								return 0;
							case BendKind:
								return -1;
						}
						return 0;
					case BendKind:
						switch (other.GetKind())
						{
							case SegmentKind:
								return 1;
							case NodeSideKind:
								return 1;
							case BendKind:
								return 0;
						}
						return 0;
				}
				return 0;
			}
		}

		#endregion

		#region Nested Type: NodeSideEvent

		/// <summary>
		/// One vertical side of a node as a sweep event. The side's x is the coordinate, and the
		/// side itself is a segment running from top to bottom.
		/// </summary>
		private class NodeSideEvent : SweepEvent
		{
			internal const sbyte WestSide = 0;
			internal const sbyte EastSide = 1;
			private Node node;
			private LineSegment segment;

			internal NodeSideEvent(Node node, sbyte side) : base(NodeSideKind, 0.0)
			{
				this.node = node;
				INodeLayout layout = ((LayoutGraph) node.Graph).GetLayout(node);
				Point2D topLeft = new Point2D(layout.X, layout.Y);
				Point2D topRight = new Point2D(layout.X + layout.Width, layout.Y);
				Point2D bottomLeft = new Point2D(layout.X, layout.Y + layout.Height);
				Point2D bottomRight = new Point2D(layout.X + layout.Width, layout.Y + layout.Height);
				switch (side)
				{
					// WestSide builds the right side (x + width) with NodeSideKind.
					case WestSide:
						SetKind(NodeSideKind);
						segment = new LineSegment(topRight, bottomRight);
						SetCoordinate(segment.FirstEndPoint.X);
						break;
					// EastSide builds the left side (x) with BendKind.
					case EastSide:
						SetKind(BendKind);
						segment = new LineSegment(topLeft, bottomLeft);
						SetCoordinate(segment.FirstEndPoint.X);
						break;
				}
			}

			public virtual Node GetNode()
			{
				return node;
			}

			public virtual LineSegment GetSegment()
			{
				return segment;
			}

			public override string ToString()
			{
				return "Node: " + GetNode().Index + ", Side: " + ((GetKind() == NodeSideKind) ? "EAST" : "WEST");
			}
		}
		#endregion

		#region Nested Type: EndpointEvent

		/// <summary>
		/// Start or end of a segment's y span, used by the clustering in DistributeGroup and
		/// CollectGroupConstraints.
		/// </summary>
		private class EndpointEvent : SweepEvent
		{
			private readonly EdgeSegment segment;

			internal EndpointEvent(sbyte kind, double coordinate, EdgeSegment segment) : base(kind, coordinate)
			{
				this.segment = segment;
			}

			internal virtual EdgeSegment GetEdgeSegment()
			{
				return segment;
			}

			public override int CompareTo(object o)
			{
				SweepEvent other = (SweepEvent) o;
				int comparison = SortHelper.Compare(GetCoordinate(), other.GetCoordinate());
				if (comparison != 0)
				{
					return comparison;
				}
				// At equal y an end sorts before a start, so a cluster closes before the next one
				// opens.
				switch (GetKind())
				{
					case EndKind:
						switch (other.GetKind())
						{
							case StartKind:
								return -1;
							case EndKind:
								return 0;
						}
						return 0;
					case StartKind:
						switch (other.GetKind())
						{
							case StartKind:
								return 0;
							case EndKind:
								return 1;
						}
						return 0;
				}
				return 0;
			}

			public override string ToString()
			{
				return "x = " + GetCoordinate() + ", type = " + ((GetKind() == StartKind) ? "Start" : "End");
			}
		}
		#endregion

		#region Nested Type: EdgeSegment

		/// <summary>
		/// A vertical path segment as a sweep event at its x. It carries its edge, its index in the
		/// path, its lock state, and whether it is the first or last segment.
		/// </summary>
		private class EdgeSegment : SweepEvent
		{
			private LineSegment lineSegment;
			internal Edge edge;
			private bool locked;
			private int segmentIndex;
			private readonly bool isFirst;
			private readonly bool isLast;

			public EdgeSegment(sbyte kind, LineSegment lineSegment, Edge edge, bool locked, int segmentIndex, bool isFirst, bool isLast)
				: base(kind, lineSegment.FirstEndPoint.X)
			{
				this.lineSegment = lineSegment;
				this.edge = edge;
				this.locked = locked;
				this.segmentIndex = segmentIndex;
				this.isFirst = isFirst;
				this.isLast = isLast;
			}

			public virtual LineSegment GetLineSegment()
			{
				return lineSegment;
			}

			private bool HasPreviousSegment()
			{
				return GetSegmentIndex() > 0;
			}

			/// <summary>
			/// True when the path point before the segment lies at or to the left of the segment's
			/// start. Without a previous segment it defers to IsOrderedAfterNeighbors, or returns
			/// true for a segment with no neighbours. The two methods only call each other when one
			/// neighbour is missing, and the called method then has that neighbour, so the
			/// recursion stops after one step.
			/// </summary>
			public virtual bool IsOrderedWithNeighbors()
			{
				DoublyLinkedList points = ((LayoutGraph) GetEdge().Graph).GetFullPathPoints(edge);
				if (HasPreviousSegment())
				{
					Point2D previous = (Point2D) points.GetCell(GetSegmentIndex() - 1).Info;
					Point2D current = (Point2D) points.GetCell(GetSegmentIndex()).Info;
					return previous.X <= current.X;
				}
				if (!HasFollowingSegment())
				{
					return true;
				}
				return IsOrderedAfterNeighbors();
			}

			private bool HasFollowingSegment()
			{
				DoublyLinkedList points = ((LayoutGraph) GetEdge().Graph).GetFullPathPoints(edge);
				// With 4 points there are segments 0, 1 and 2, and only segments 0 and 1 have a
				// following segment.
				return GetSegmentIndex() < points.Count - 2;
			}

			/// <summary>
			/// True when the path continues toward smaller x after the segment, that is, when point
			/// i + 2 lies strictly left of point i + 1.
			/// </summary>
			public virtual bool IsOrderedAfterNeighbors()
			{
				DoublyLinkedList points = ((LayoutGraph) GetEdge().Graph).GetFullPathPoints(edge);
				if (HasFollowingSegment())
				{
					Point2D next = (Point2D) points.GetCell(GetSegmentIndex() + 1).Info;
					Point2D afterNext = (Point2D) points.GetCell(GetSegmentIndex() + 2).Info;
					return !(next.X <= afterNext.X);
				}
				if (!HasPreviousSegment())
				{
					return true;
				}
				return IsOrderedWithNeighbors();
			}

			/// <summary>
			/// True for first and last segments, and when the two tests above disagree, for example
			/// when the path arrives from the left and leaves to the right.
			/// </summary>
			public virtual bool HasOrderingConflict()
			{
				if (!HasPreviousSegment() || !HasFollowingSegment())
				{
					return true;
				}
				return IsOrderedWithNeighbors() != IsOrderedAfterNeighbors();
			}

			public virtual Edge GetEdge()
			{
				return edge;
			}

			public virtual bool IsLocked()
			{
				return locked;
			}

			public virtual int GetSegmentIndex()
			{
				return segmentIndex;
			}

			public override string ToString()
			{
				return "Edge: " + edge.Source + " -> " + edge.Target + ", " + (IsLocked() ? "locked" : "unlocked") + " segment " + GetSegmentIndex() + ", " + lineSegment.ToString();
			}

			public virtual bool IsFirst()
			{
				return isFirst;
			}

			public virtual bool IsLast()
			{
				return isLast;
			}
		}
		#endregion

		#region Nested Type: SegmentCompactor

		/// <summary>
		/// Compacts a set of segments between a lower and an upper range.
		/// </summary>
		internal class SegmentCompactor
		{
			/// <summary>
			/// Maps each registered key, and after PrepareSegments each chain list, to its
			/// CompactionNode. LookupNode falls back to chainByMember for chain members.
			/// </summary>
			private HashMapping nodesByKey;
			private IList fixedNodes;
			private IList flexibleNodes;
			private double maxPosition;
			private HashMapping chainsByKey;
			private IList chains;
			private HashMapping chainByMember;
			private ISet registeredKeys;
			/// <summary>
			/// lowerRange becomes the lower profile with its values negated; upperRange becomes the
			/// upper profile as it is.
			/// </summary>
			private PiecewiseLinearFunction lowerRange;
			private PiecewiseLinearFunction upperRange;
			private double defaultPosition;
			/// <summary>
			/// Largest required spacing found so far. It is 0 after Reset, and CompactGroup treats
			/// a value above 0.001 as not fitting.
			/// </summary>
			private double maxDisplacement;
			/// <summary>
			/// Used as the margin of the boundary entries in the profiles.
			/// </summary>
			private double currentOffset;
			private System.Collections.IComparer sortComparer;
			private double gridWidth;
			private double gridOrigin;
			private System.Collections.IComparer nodeComparer;
			private CompactionNode[] fixedArray;
			private CompactionNode[] flexibleArray;
			/// <summary>
			/// Lists of ProfileEntry ordered by position, walked from FirstCell with Previous().
			/// </summary>
			private DoublyLinkedList lowerProfile;
			private DoublyLinkedList upperProfile;
			private double minStart;
			private double maxEnd;
			/// <summary>
			/// Bounds used where a range has no value: lowestPosition for the upper profile and
			/// -highestPosition for the lower profile.
			/// </summary>
			private double lowestPosition = double.MinValue;
			private double highestPosition = double.MaxValue;
			private double defaultSpacing = 10.0;
			private bool snappingEnabled = true;
			/// <summary>
			/// Profile entries within this distance of a node's ends are also taken into account
			/// when their flexibility differs from that end.
			/// </summary>
			private double neighborTolerance = 1.0;
			/// <summary>
			/// While snapping is on, nodes shorter than this are not placed and keep a NaN offset.
			/// </summary>
			private double snapThreshold = 0.5;

			public virtual double GetGridWidth()
			{
				return gridWidth;
			}

			public virtual void SetGridWidth(double value)
			{
				gridWidth = value;
			}

			public virtual double GetGridOrigin()
			{
				return gridOrigin;
			}

			public virtual void SetGridOrigin(double value)
			{
				gridOrigin = value;
			}

			public SegmentCompactor()
			{
				chainsByKey = new HashMapping();
				chains = new ObjectList();
				chainByMember = new HashMapping();
				registeredKeys = new NodeSet();
				nodesByKey = new HashMapping();
				fixedNodes = new ObjectList(62);
				flexibleNodes = new ObjectList(62);
			}

			public virtual System.Collections.IComparer GetSortComparer()
			{
				return sortComparer;
			}

			public virtual void SetSortComparer(System.Collections.IComparer comparer)
			{
				sortComparer = comparer;
			}

			internal virtual void SetLowestPosition(double value)
			{
				lowestPosition = value;
			}

			/// <summary>
			/// Clears the registrations and maxDisplacement, but keeps the ranges, grid settings,
			/// comparer and the profiles from the last run. CompactGroup calls it before every
			/// pass.
			/// </summary>
			public virtual void Reset()
			{
				maxDisplacement = 0.0;
				registeredKeys.Clear();
				chainByMember.Clear();
				chains.Clear();
				chainsByKey.Clear();
				nodesByKey.Clear();
				fixedNodes.Clear();
				flexibleNodes.Clear();
				currentOffset = 0.0;
				maxPosition = -1.0;
			}

			public virtual double GetDefaultPosition()
			{
				return defaultPosition;
			}

			public virtual void SetDefaultPosition(double value)
			{
				defaultPosition = value;
			}

			public virtual double GetCurrentOffset()
			{
				return currentOffset;
			}

			public virtual void SetCurrentOffset(double value)
			{
				currentOffset = value;
			}

			public virtual PiecewiseLinearFunction GetLowerRange()
			{
				return lowerRange;
			}

			public virtual void SetLowerRange(PiecewiseLinearFunction range)
			{
				lowerRange = range;
			}

			public virtual PiecewiseLinearFunction GetUpperRange()
			{
				return upperRange;
			}

			public virtual void SetUpperRange(PiecewiseLinearFunction range)
			{
				upperRange = range;
			}

			public virtual void AddSegment(object key, double start, bool startFlexible, double end, bool endFlexible)
			{
				RegisterSegment(key, 0.0, defaultSpacing, start, startFlexible, end, endFlexible);
			}

			/// <summary>
			/// Registers the segment like RegisterSegment, then replaces the kind-based flag with
			/// the given one.
			/// </summary>
			public virtual CompactionNode AddFlaggedSegment(object key, double width, double spacing, double start, bool startFlexible, double end, bool endFlexible, bool flagged)
			{
				CompactionNode node = RegisterSegment(key, width, spacing, start, startFlexible, end, endFlexible);
				node.AssignFlagged(flagged);
				return node;
			}

			/// <summary>
			/// When start &gt; end, swaps start and end together with their flexibility, so every
			/// registered node has start &lt;= end; then files the node as fixed or flexible. A key
			/// registered twice maps to the newer node, but both nodes stay in the lists.
			/// </summary>
			public virtual CompactionNode RegisterSegment(object key, double width, double spacing, double start, bool startFlexible, double end, bool endFlexible)
			{
				CompactionNode node;
				if (start > end)
				{
					node = CompactionNode.Create(key, width, spacing, end, endFlexible, start, startFlexible);
				}
				else
				{
					node = CompactionNode.Create(key, width, spacing, start, startFlexible, end, endFlexible);
				}
				nodesByKey.Put(key, node);
				if (node.kind != CompactionNode.FixedKind)
				{
					flexibleNodes.Add(node);
				}
				else
				{
					fixedNodes.Add(node);
				}
				registeredKeys.Add(key);
				return node;
			}

			public virtual CompactionNode AddChainSegment(object key, object chainKey, double start, bool startFlexible, double end, bool endFlexible)
			{
				return AddChainSegmentRanged(key, chainKey, 0.0, defaultSpacing, start, startFlexible, end, endFlexible);
			}

			/// <summary>
			/// Adds a member to the chain of chainKey, creating the chain on first use. Members are
			/// not placed on their own; BuildChainNodes merges them into one node.
			/// </summary>
			public virtual CompactionNode AddChainSegmentRanged(object key, object chainKey, double width, double spacing, double start, bool startFlexible, double end, bool endFlexible)
			{
				DoublyLinkedList chain = (DoublyLinkedList) chainsByKey.Get(chainKey);
				if (chain == null)
				{
					chain = new DoublyLinkedList();
					chainsByKey.Put(chainKey, chain);
					chains.Add(chain);
				}
				CompactionNode node = CompactionNode.Create(key, width, spacing, start, startFlexible, end, endFlexible);
				chain.Add(node);
				chainByMember.Put(key, chain);
				return node;
			}

			public virtual IIterator GetRegisteredKeys()
			{
				return registeredKeys.GetIterator();
			}

			public virtual bool IsRegistered(object key)
			{
				return registeredKeys.Contains(key);
			}

			/// <summary>
			/// True only once PrepareSegments has built the node for that chain.
			/// </summary>
			public virtual bool HasRegisteredChain(object key)
			{
				object chain = chainsByKey.Get(key);
				return chain != null && nodesByKey.ContainsKey(chain);
			}

			/// <summary>
			/// Must run after the ranges are set, because BuildProfiles reads them. It merges
			/// chains, copies the nodes into arrays, records the smallest start and largest end
			/// over all nodes, sorts each array with PositionComparer using sortComparer as tie
			/// breaker, and builds both profiles.
			/// </summary>
			public virtual void PrepareSegments()
			{
				if (chainsByKey.Size() > 0)
				{
					BuildChainNodes();
				}
				this.fixedArray = new CompactionNode[this.fixedNodes.Count];
				this.flexibleArray = new CompactionNode[this.flexibleNodes.Count];
				this.minStart = double.MaxValue;
				this.maxEnd = double.MinValue;
				for (int i = this.fixedNodes.Count - 1; i >= 0; i--)
				{
					CompactionNode node = (CompactionNode) this.fixedNodes.Get(i);
					this.maxEnd = System.Math.Max(this.maxEnd, node.end);
					this.minStart = System.Math.Min(this.minStart, node.start);
					this.fixedArray[i] = node;
				}
				for (int j = this.flexibleNodes.Count - 1; j >= 0; j--)
				{
					CompactionNode node2 = (CompactionNode) this.flexibleNodes.Get(j);
					this.maxEnd = System.Math.Max(this.maxEnd, node2.end);
					this.minStart = System.Math.Min(this.minStart, node2.start);
					this.flexibleArray[j] = node2;
				}
				this.nodeComparer = new PositionComparer(this.sortComparer);
				SortHelper.Sort(this.fixedArray, this.nodeComparer);
				SortHelper.Sort(this.flexibleArray, this.nodeComparer);
				this.BuildProfiles();
			}

			/// <summary>
			/// Turns each range into one profile entry per function segment. The lower profile
			/// stores negated values, with MaxValue mapped to -highestPosition; the upper profile
			/// stores the values as they are, with MinValue mapped to lowestPosition. Padding
			/// entries at minStart or maxEnd are added where a range does not cover the span of the
			/// nodes, and a missing range gives two boundary entries.
			/// </summary>
			private void BuildProfiles()
			{
				lowerProfile = new DoublyLinkedList();
				if (lowerRange == null)
				{
					lowerProfile.AddFirst(new ProfileEntry(minStart, -highestPosition, 0.0, currentOffset, false));
					lowerProfile.AddLast(new ProfileEntry(maxEnd, -highestPosition, 0.0, currentOffset, false));
				}
				else
				{
					PiecewiseLinearFunction.Segment first = lowerRange.FirstSegment();
					if (lowerRange.GetPosition(first) > minStart)
					{
						lowerProfile.AddFirst(new ProfileEntry(minStart, -highestPosition, 0.0, currentOffset, false));
					}
					for (PiecewiseLinearFunction.Segment segment = lowerRange.FirstSegment(); segment != null; segment = lowerRange.Next(segment))
					{
						double value = lowerRange.GetValue(segment);
						double position = lowerRange.GetPosition(segment);
						double offset = value != double.MaxValue ? -value : -highestPosition;
						lowerProfile.AddLast(new ProfileEntry(position, offset, 0.0, currentOffset, false));
					}
					PiecewiseLinearFunction.Segment last = lowerRange.LastSegment();
					if (lowerRange.GetPosition(last) < maxEnd)
					{
						lowerProfile.AddLast(new ProfileEntry(maxEnd, -highestPosition, 0.0, currentOffset, false));
					}
				}
				upperProfile = new DoublyLinkedList();
				if (upperRange == null)
				{
					upperProfile.AddFirst(new ProfileEntry(minStart, lowestPosition, 0.0, currentOffset, true));
					upperProfile.AddLast(new ProfileEntry(maxEnd, lowestPosition, 0.0, currentOffset, true));
					return;
				}
				PiecewiseLinearFunction.Segment firstUpper = upperRange.FirstSegment();
				if (upperRange.GetPosition(firstUpper) > minStart)
				{
					upperProfile.AddFirst(new ProfileEntry(minStart, lowestPosition, 0.0, currentOffset, false));
				}
				for (PiecewiseLinearFunction.Segment segment = upperRange.FirstSegment(); segment != null; segment = upperRange.Next(segment))
				{
					double value = upperRange.GetValue(segment);
					double position = upperRange.GetPosition(segment);
					double offset = value != double.MinValue ? value : lowestPosition;
					upperProfile.AddLast(new ProfileEntry(position, offset, 0.0, currentOffset, false));
				}
				PiecewiseLinearFunction.Segment lastUpper = upperRange.LastSegment();
				if (upperRange.GetPosition(lastUpper) < maxEnd)
				{
					upperProfile.AddLast(new ProfileEntry(maxEnd, lowestPosition, 0.0, currentOffset, true));
				}
			}

			/// <summary>
			/// Merges the two profiles by position. For each pair of entries it meets, it takes the
			/// room between them as -(upper offset + gap) - (lower offset + gap) and the shortfall
			/// as the larger margin minus that room, and returns the largest shortfall negated. For
			/// example, upper offset 30, lower offset -60, gaps 0 and margin 10 give a room of 30
			/// and a shortfall of -20.
			/// </summary>
			private double ComputeSeparation(DoublyLinkedList lower, DoublyLinkedList upper)
			{
				LinkedNode lowerCell = lower.FirstCell;
				LinkedNode upperCell = upper.FirstCell;
				double num = double.MinValue;
				while (lowerCell != null && upperCell != null)
				{
					ProfileEntry lowerEntry = (ProfileEntry) lowerCell.Info;
					ProfileEntry upperEntry = (ProfileEntry) upperCell.Info;
					double num2 = -(upperEntry.offset + upperEntry.gap) - (lowerEntry.offset + lowerEntry.gap);
					num = System.Math.Max(num, System.Math.Max(lowerEntry.margin, upperEntry.margin) - num2);
					if (lowerCell.Previous() != null && upperCell.Previous() != null)
					{
						if (((ProfileEntry) lowerCell.Previous().Info).position < ((ProfileEntry) upperCell.Previous().Info).position)
						{
							lowerCell = lowerCell.Previous();
						}
						else
						{
							upperCell = upperCell.Previous();
						}
					}
					else if (upperCell.Previous() != null)
					{
						upperCell = upperCell.Previous();
					}
					else if (lowerCell.Previous() != null)
					{
						lowerCell = lowerCell.Previous();
					}
					else
					{
						break;
					}
				}
				return -num;
			}

			public virtual double GetRequiredSpacing(DoublyLinkedList first, DoublyLinkedList second)
			{
				double spacing = System.Math.Max(maxDisplacement, -ComputeSeparation(first, second));
				if (spacing == double.MinValue)
				{
					spacing = 0.0;
				}
				return spacing;
			}

			/// <summary>
			/// With either flag set, inserts the flexible nodes of one kind into the upper profile:
			/// both flags select ZeroKind, only first selects ReverseKind, and only second selects
			/// ForwardKind. With neither flag set, it inserts every fixed node into the lower
			/// profile the way CompactAscending does.
			/// </summary>
			public virtual void ApplyOrientation(bool first, bool second)
			{
				if (first || second)
				{
					sbyte kind;
					if (first)
					{
						kind = second ? CompactionNode.ZeroKind : CompactionNode.ReverseKind;
					}
					else
					{
						kind = CompactionNode.ForwardKind;
					}
					for (int i = 0; i < this.flexibleArray.Length; i++)
					{
						CompactionNode node = this.flexibleArray[i];
						if (node.kind == kind)
						{
							this.InsertIntoProfile(this.upperProfile, node, 0.0, false);
						}
					}
					return;
				}
				for (int i = 0; i < this.fixedArray.Length; i++)
				{
					CompactionNode node = this.fixedArray[i];
					double baseShift = node.GetBaseShift();
					double reverseShift = node.GetReverseShift();
					// Base and reverse shift are swapped and negated for the lower profile, whose
					// values are negated, and restored afterwards. With Create's defaults
					// (MinValue and MaxValue) the swap gives the same pair, because -MinValue
					// equals MaxValue.
					node.SetReverseShift(-baseShift);
					node.SetBaseShift(-reverseShift);
					this.InsertIntoProfile(this.lowerProfile, node, 0.0, false);
					node.SetOffset(-node.offset);
					node.SetBaseShift(baseShift);
					node.SetReverseShift(reverseShift);
				}
			}

			/// <summary>
			/// Places every fixed node against the lower profile and every flexible node against
			/// the upper profile, ignoring flags, then records the spacing the two profiles still
			/// need.
			/// </summary>
			public virtual void CompactAscending()
			{
				this.PrepareSegments();
				for (int i = 0; i < this.fixedArray.Length; i++)
				{
					CompactionNode node = this.fixedArray[i];
					double baseShift = node.GetBaseShift();
					double reverseShift = node.GetReverseShift();
					node.SetReverseShift(-baseShift);
					node.SetBaseShift(-reverseShift);
					this.InsertIntoProfile(this.lowerProfile, node, 0.0, false);
					node.SetOffset(-node.offset);
					node.SetBaseShift(baseShift);
					node.SetReverseShift(reverseShift);
				}
				for (int i = 0; i < this.flexibleArray.Length; i++)
				{
					this.InsertIntoProfile(this.upperProfile, this.flexibleArray[i], 0.0, false);
				}
				this.maxDisplacement = System.Math.Max(this.maxDisplacement, this.GetRequiredSpacing(this.upperProfile, this.lowerProfile));
			}

			/// <summary>
			/// Places the unflagged fixed nodes against the lower profile and the unflagged
			/// ZeroKind nodes against the upper profile. The flagged nodes are then placed twice,
			/// first into a copy of the upper profile and then into a copy of the lower profile,
			/// and keep the mean of the two positions. Unflagged Forward and Reverse nodes are not
			/// placed and keep a NaN offset.
			/// </summary>
			public virtual void CompactDescending()
			{
				this.PrepareSegments();
				for (int i = 0; i < this.fixedArray.Length; i++)
				{
					CompactionNode node = this.fixedArray[i];
					if (!node.IsFlagged())
					{
						double baseShift = node.GetBaseShift();
						double reverseShift = node.GetReverseShift();
						node.SetReverseShift(-baseShift);
						node.SetBaseShift(-reverseShift);
						this.InsertIntoProfile(this.lowerProfile, node, 0.0, false);
						node.SetOffset(-node.GetOffset());
						node.SetBaseShift(baseShift);
						node.SetReverseShift(reverseShift);
					}
				}
				for (int i = 0; i < this.flexibleArray.Length; i++)
				{
					CompactionNode node = this.flexibleArray[i];
					if (node.GetKind() == CompactionNode.ZeroKind && !node.IsFlagged())
					{
						this.InsertIntoProfile(this.upperProfile, node, 0.0, false);
					}
				}
				// The copies are taken before any flagged node goes in, so the flagged placements
				// leave the profiles of the unflagged nodes unchanged.
				DoublyLinkedList lowerCopy = this.CopyProfile(this.lowerProfile);
				DoublyLinkedList upperCopy = this.CopyProfile(this.upperProfile);
				for (int i = 0; i < this.flexibleArray.Length; i++)
				{
					CompactionNode node = this.flexibleArray[i];
					if (node.IsFlagged())
					{
						this.InsertIntoProfile(upperCopy, node, 0.0, false);
					}
				}
				// Flagged fixed nodes go into the upper copy in reverse sort order.
				for (int i = this.fixedArray.Length - 1; i >= 0; i--)
				{
					CompactionNode node = this.fixedArray[i];
					if (node.IsFlagged())
					{
						this.InsertIntoProfile(upperCopy, node, 0.0, false);
					}
				}
				// Spacing between the upper copy, which now holds the flagged nodes, and the lower
				// profile with the unflagged fixed nodes.
				this.maxDisplacement = System.Math.Max(this.maxDisplacement, this.GetRequiredSpacing(upperCopy, this.lowerProfile));
				for (int i = 0; i < this.fixedArray.Length; i++)
				{
					CompactionNode node = this.fixedArray[i];
					if (node.IsFlagged())
					{
						double baseShift = node.GetBaseShift();
						double reverseShift = node.GetReverseShift();
						node.SetReverseShift(-baseShift);
						node.SetBaseShift(-reverseShift);
						// previous keeps the position from the upper copy; InsertIntoProfile
						// centres against it as the reference.
						double previous = node.GetOffset();
						this.InsertIntoProfile(lowerCopy, node, previous, true);
						node.SetOffset(-node.GetOffset());
						// The final offset is the mean of both placements: an upper-copy position
						// of 20 and a negated lower-copy position of 40 give 30.
						node.SetOffset((node.offset + previous)*0.5);
						node.SetBaseShift(baseShift);
						node.SetReverseShift(reverseShift);
					}
				}
				for (int i = this.flexibleArray.Length - 1; i >= 0; i--)
				{
					CompactionNode node = this.flexibleArray[i];
					if (node.IsFlagged())
					{
						double baseShift = node.GetBaseShift();
						double reverseShift = node.GetReverseShift();
						node.SetReverseShift(-baseShift);
						node.SetBaseShift(-reverseShift);
						double previous = node.GetOffset();
						this.InsertIntoProfile(lowerCopy, node, previous, true);
						node.SetOffset(-node.GetOffset());
						node.SetOffset((node.GetOffset() + previous)*0.5);
						node.SetBaseShift(baseShift);
						node.SetReverseShift(reverseShift);
					}
				}
				// Spacing between the unflagged upper profile and the lower copy that holds the
				// flagged nodes.
				this.maxDisplacement = System.Math.Max(this.maxDisplacement, this.GetRequiredSpacing(this.upperProfile, lowerCopy));
			}

			/// <summary>
			/// Replaces every entry of the copied list with a MemberwiseClone, so that an offset
			/// written through one profile does not show in the other.
			/// </summary>
			private DoublyLinkedList CopyProfile(DoublyLinkedList profile)
			{
				DoublyLinkedList copy = new DoublyLinkedList(profile);
				LinkedNode cell = copy.FirstCell;
				while (cell != null)
				{
					ProfileEntry entry = (ProfileEntry) cell.Info;
					cell.Info = entry.Clone();
					cell = cell.Previous();
				}
				return copy;
			}

			public virtual double GetUpperPosition(double position)
			{
				return GetUpperPositionWithMin(position, 0.0);
			}

			public virtual double GetUpperPositionWithMin(double position, double minimum)
			{
				ProfileEntry entry = FindProfileEntry(upperProfile, position);
				return entry.offset + System.Math.Max(entry.margin, minimum);
			}

			public virtual double GetLowerPosition(double position)
			{
				return GetLowerPositionWithMin(position, 0.0);
			}

			/// <summary>
			/// The lower profile stores negated values, so the result is negated back.
			/// </summary>
			public virtual double GetLowerPositionWithMin(double position, double minimum)
			{
				ProfileEntry entry = FindProfileEntry(lowerProfile, position);
				return -(entry.offset + System.Math.Max(entry.margin, minimum));
			}

			public virtual double GetUpperExtent(double from, double to, double minimum)
			{
				return GetMaxProfileValue(upperProfile, from, to, minimum);
			}

			public virtual double GetLowerExtent(double from, double to, double minimum)
			{
				return -GetMaxProfileValue(lowerProfile, from, to, minimum);
			}

			/// <summary>
			/// Finds the first entry whose successor lies past from, then takes the largest offset
			/// plus margin (at least minimum) over the following entries until one reaches to.
			/// Returns NaN when no entry lies past from.
			/// </summary>
			private double GetMaxProfileValue(DoublyLinkedList profile, double from, double to, double minimum)
			{
				ProfileEntry entry = (ProfileEntry) profile.First;
				LinkedNode cell = profile.FirstCell.Previous();
				while (cell != null)
				{
					ProfileEntry next = (ProfileEntry) cell.Info;
					if (next.position > from)
					{
						double maxOffset = entry.offset + System.Math.Max(entry.margin, minimum);
						while (cell != null)
						{
							ProfileEntry current = (ProfileEntry) cell.Info;
							if (current.position >= to)
							{
								return maxOffset;
							}
							maxOffset = System.Math.Max(maxOffset, current.offset + System.Math.Max(next.margin, minimum));
							cell = cell.Previous();
						}
						return maxOffset;
					}
					entry = next;
					cell = cell.Previous();
				}
				return double.NaN;
			}

			/// <summary>
			/// Returns the entry whose position is at most the given position while the next
			/// entry's position is at least it. Returns null when no such pair exists, including
			/// for a position past the last entry.
			/// </summary>
			private ProfileEntry FindProfileEntry(DoublyLinkedList profile, double position)
			{
				ProfileEntry entry = (ProfileEntry) profile.First;
				LinkedNode cell = profile.FirstCell.Previous();
				while (cell != null)
				{
					ProfileEntry next = (ProfileEntry) cell.Info;
					if (entry.position <= position && next.position >= position)
					{
						return entry;
					}
					entry = next;
					cell = cell.Previous();
				}
				return null;
			}

			/// <summary>
			/// Moves the lower range, the offsets of the fixed nodes (except NaN ones) and the
			/// lower profile by delta. Profile offsets are reduced by delta because that profile
			/// stores negated values. A delta of 0 changes nothing.
			/// </summary>
			public virtual void ShiftAll(double delta)
			{
				if (delta == 0.0)
				{
					return;
				}
				if (lowerRange != null)
				{
					lowerRange.ShiftPositions(delta);
				}
				for (int i = fixedNodes.Count - 1; i >= 0; i--)
				{
					CompactionNode node = (CompactionNode) fixedNodes.Get(i);
					if (!double.IsNaN(node.GetOffset()))
					{
						node.SetOffset(node.GetOffset() + delta);
					}
				}
				for (LinkedNode cell = lowerProfile.FirstCell; cell != null; cell = cell.Previous())
				{
					ProfileEntry entry = (ProfileEntry) cell.Info;
					entry.offset -= delta;
				}
			}

			public virtual double GetMaxDisplacement()
			{
				return maxDisplacement;
			}

			/// <summary>
			/// Merges each chain into one node spanning from the smallest start to the largest end,
			/// with the largest half width and spacing, the largest base shift and the smallest
			/// reverse shift. Start flexibility comes from the member with the smallest start
			/// (Reverse or Zero kind), and end flexibility from the member with the largest end
			/// (Forward or Zero kind). On equal starts or ends the earlier member wins, because
			/// only strictly smaller or larger values replace it.
			/// </summary>
			private void BuildChainNodes()
			{
				for (int i = chains.Count - 1; i >= 0; i--)
				{
					double minChainStart = double.MaxValue;
					double maxChainEnd = double.MinValue;
					double maxBaseShift = double.MinValue;
					double minReverseShift = double.MaxValue;
					bool startFlexible = true;
					bool endFlexible = true;
					DoublyLinkedList chain = (DoublyLinkedList) chains.Get(i);
					double maxSpacing = 0.0;
					double maxHalfWidth = 0.0;
					for (LinkedNode cell = chain.FirstCell; cell != null; cell = cell.Previous())
					{
						CompactionNode node = (CompactionNode) cell.Info;
						maxBaseShift = System.Math.Max(maxBaseShift, node.GetBaseShift());
						minReverseShift = System.Math.Min(minReverseShift, node.GetReverseShift());
						maxHalfWidth = System.Math.Max(maxHalfWidth, node.halfWidth);
						maxSpacing = System.Math.Max(maxSpacing, node.spacing);
						if (node.start < minChainStart)
						{
							minChainStart = node.start;
							sbyte kind = node.GetKind();
							startFlexible = kind == CompactionNode.ReverseKind || kind == CompactionNode.ZeroKind;
						}
						if (node.end > maxChainEnd)
						{
							maxChainEnd = node.end;
							sbyte kind = node.GetKind();
							endFlexible = kind == CompactionNode.ForwardKind || kind == CompactionNode.ZeroKind;
						}
						registeredKeys.Add(node.GetKey());
					}
					// The width is passed as twice the largest half width, so the chain node's
					// halfWidth equals that half width.
					CompactionNode chainNode = CompactionNode.Create(chain, maxHalfWidth*2.0, maxSpacing, minChainStart, startFlexible, maxChainEnd, endFlexible);
					chainNode.SetBaseShift(maxBaseShift);
					chainNode.SetReverseShift(minReverseShift);
					nodesByKey.Put(chain, chainNode);
					if (chainNode.kind != CompactionNode.FixedKind)
					{
						flexibleNodes.Add(chainNode);
					}
					else
					{
						fixedNodes.Add(chainNode);
					}
				}
			}

			public virtual bool HasExtent()
			{
				return maxPosition > 0.0;
			}

			/// <summary>
			/// NaN offsets, from skipped or never placed nodes, return defaultPosition, which
			/// CompactGroup sets to NaN.
			/// </summary>
			public virtual double GetAssignedPosition(object key)
			{
				double offset = LookupNode(key).GetOffset();
				if (double.IsNaN(offset))
				{
					return defaultPosition;
				}
				return offset;
			}

			public virtual double GetSegmentStart(object key)
			{
				return LookupNode(key).start;
			}

			public virtual double GetSegmentEnd(object key)
			{
				return LookupNode(key).end;
			}

			public virtual double GetChainPosition(object key)
			{
				return GetAssignedPosition(chainsByKey.Get(key));
			}

			/// <summary>
			/// Places one node on a profile and updates the profile. It skips ahead to the node's
			/// start minus half width, and takes the highest offset + gap + max(margin, spacing)
			/// over the entries the node covers (ends widened by half width) and over neighbours
			/// within 1 whose flexibility differs. It raises that value to the node's base shift,
			/// snaps it to the grid, and replaces the covered entries with one entry holding the
			/// new offset plus one entry that restores the previous level after the node's end.
			/// </summary>
			private void InsertIntoProfile(DoublyLinkedList profile, CompactionNode node, double reference, bool center)
			{
				// With snapping on, a node shorter than 0.5 gets a NaN offset and leaves the
				// profile unchanged.
				if (snappingEnabled && System.Math.Abs(node.end - node.start) < snapThreshold)
				{
					node.SetOffset(double.NaN);
					return;
				}
				sbyte kind = node.GetKind();
				ProfileEntry startEntry = new ProfileEntry(node.start, 0.0, node.halfWidth, node.spacing, kind == CompactionNode.ZeroKind || kind == CompactionNode.ReverseKind);
				ProfileEntry endEntry = new ProfileEntry(node.end, 0.0, node.halfWidth, node.spacing, kind == CompactionNode.ForwardKind || kind == CompactionNode.ZeroKind);
				LinkedNode cell = profile.FirstCell;
				ProfileEntry entry = (ProfileEntry) cell.Info;
				double value = entry.offset + entry.gap + System.Math.Max(entry.margin, node.spacing);
				ProfileEntry last = entry;
				while (node.start - node.halfWidth > entry.position + entry.gap)
				{
					value = entry.offset + entry.gap + System.Math.Max(entry.margin, node.spacing);
					last = entry;
					cell = cell.Previous();
					entry = (ProfileEntry) cell.Info;
				}
				// With the default base shift of MinValue, this leaves the value unchanged.
				value = System.Math.Max(value, node.GetBaseShift());
				for (; cell != null && node.start > entry.position; cell = cell.Previous(), entry = (ProfileEntry) cell.Info)
				{
					value = System.Math.Max(value, entry.offset + entry.gap + System.Math.Max(entry.margin, node.spacing));
					last = entry;
				}
				LinkedNode inserted = profile.InsertBefore(startEntry, cell);
				double previousOffset = value;
				// Entries within the node's span are removed from the profile, and their levels
				// still count toward the value.
				while (node.end >= entry.position)
				{
					last = entry;
					previousOffset = entry.offset;
					value = System.Math.Max(previousOffset + entry.gap + System.Math.Max(entry.margin, node.spacing), value);
					profile.RemoveCell(cell);
					cell = cell.Previous();
					if (cell == null)
					{
						break;
					}
					entry = (ProfileEntry) cell.Info;
				}
				while (cell != null && node.end + node.halfWidth > entry.position - entry.gap)
				{
					value = System.Math.Max(entry.offset + entry.gap + System.Math.Max(entry.margin, node.spacing), value);
					cell = cell.Previous();
					if (cell == null)
					{
						break;
					}
					entry = (ProfileEntry) cell.Info;
				}
				if (inserted.Next() != null)
				{
					ProfileEntry before = (ProfileEntry) inserted.Next().Info;
					if (before.position + neighborTolerance > node.start && before.isFlexible != startEntry.isFlexible && inserted.Next().Next() != null)
					{
						before = (ProfileEntry) inserted.Next().Next().Info;
						value = System.Math.Max(value, before.offset + before.gap + System.Math.Max(before.margin, node.spacing));
					}
				}
				if (inserted.Previous() != null)
				{
					ProfileEntry after = (ProfileEntry) inserted.Previous().Info;
					if (after.position - neighborTolerance < node.end && after.isFlexible != endEntry.isFlexible)
					{
						value = System.Math.Max(value, after.offset + after.gap + System.Math.Max(after.margin, node.spacing));
					}
				}
				if (gridWidth > 0.0)
				{
					// Rounds up to the next grid line: a value of 23 with origin 0 and width 10
					// becomes 30.
					value = System.Math.Ceiling((value - gridOrigin)/gridWidth)*gridWidth + gridOrigin;
					// When centring, a midpoint with the reference that falls off the grid adds
					// one more width: value 30 and reference 15 give a midpoint of 22.5, so the
					// value becomes 40.
					if (center && System.Math.Abs(((value + reference)*0.5 - gridOrigin)%gridWidth) > 0.0)
					{
						value += gridWidth;
					}
				}
				value += node.halfWidth;
				// The start entry now carries the node's position with a gap of the full width,
				// and the entry inserted at the node's end brings back the level of the last
				// covered entry.
				inserted.Info = new ProfileEntry(node.start, value, node.halfWidth*2.0, node.spacing, node.kind == CompactionNode.ReverseKind || node.kind == CompactionNode.ZeroKind);
				profile.InsertAfter(
					new ProfileEntry(node.end, last.offset, last.gap*2, last.margin, node.kind == CompactionNode.ZeroKind || node.kind == CompactionNode.ForwardKind), inserted);
				node.SetOffset(value);
				// With Create's default reverse shift of MaxValue, finite values never raise
				// maxDisplacement here.
				if (value - node.GetReverseShift() > maxDisplacement)
				{
					maxDisplacement = System.Math.Max(maxDisplacement, value - node.GetReverseShift());
				}
				// maxPosition is what HasExtent checks against 0.
				maxPosition = System.Math.Max(maxPosition, value);
			}

			/// <summary>
			/// Looks up direct keys first, then chain members through their chain; an unknown key
			/// throws ArgumentException.
			/// </summary>
			private CompactionNode LookupNode(object key)
			{
				CompactionNode node = (CompactionNode) nodesByKey.Get(key);
				if (node == null)
				{
					object chain = chainByMember.Get(key);
					if (chain == null)
					{
						throw new ArgumentException("No such key registered!");
					}
					return (CompactionNode) nodesByKey.Get(chain);
				}
				return node;
			}

			public virtual bool IsSnappingEnabled()
			{
				return snappingEnabled;
			}

			public virtual void SetSnappingEnabled(bool value)
			{
				snappingEnabled = value;
			}

			public virtual double GetSnapThreshold()
			{
				return snapThreshold;
			}

			public virtual void SetSnapThreshold(double value)
			{
				snapThreshold = value;
			}

			#region Nested Type: ProfileEntry

			/// <summary>
			/// One step of a profile: from position onward the boundary lies at offset, widened by
			/// gap. A node placed on top sits at least max(margin, its own spacing) past offset +
			/// gap, and isFlexible records the flexibility of the node end that produced the entry.
			/// </summary>
			private class ProfileEntry : ICloneable
			{
				internal readonly bool isFlexible;

				internal readonly double position;

				internal double offset;

				internal readonly double gap;

				internal readonly double margin;

				internal ProfileEntry(double position, double offset)
					: this(position, offset, 0.0, 0.0, true)
				{
				}

				internal ProfileEntry(double position, double offset, double gap, double margin)
					: this(position, offset, gap, margin, true)
				{
				}

				internal ProfileEntry(double position, double offset, bool isFlexible)
					: this(position, offset, 0.0, 0.0, isFlexible)
				{
				}

				internal ProfileEntry(double position, double offset, double gap, double margin, bool isFlexible)
				{
					this.margin = margin;
					this.position = position;
					this.gap = gap;
					this.offset = offset;
					this.isFlexible = isFlexible;
				}

				public virtual object Clone()
				{
					return this.MemberwiseClone();
				}
			}
			#endregion

			#region Nested Type: PositionComparer

			/// <summary>
			/// Sorts nodes by kind first, in the order Zero, Forward, Reverse, Fixed, and within a
			/// kind by how their spans nest and where they start. Identical spans go to the tie
			/// breaker, or compare as 0 when there is none.
			/// </summary>
			internal class PositionComparer : System.Collections.IComparer, IStableComparer
			{
				private System.Collections.IComparer tieBreaker;

				public PositionComparer(System.Collections.IComparer tieBreaker)
				{
					this.tieBreaker = tieBreaker;
				}

				public virtual int Compare(object o1, object o2)
				{
					CompactionNode first = (CompactionNode) o1;
					CompactionNode second = (CompactionNode) o2;
					sbyte firstKind = first.GetKind();
					sbyte secondKind = second.GetKind();
					if (firstKind != secondKind)
					{
						return SortHelper.Compare((int) firstKind, (int) secondKind);
					}
					switch (firstKind)
					{
						// Fixed: a span inside the other comes first, otherwise the smaller start
						// comes first. For identical spans the tie breaker gets the keys swapped.
						case CompactionNode.FixedKind:
							if (first.start == second.start && first.end == second.end)
							{
								if (this.tieBreaker != null)
								{
									return this.tieBreaker.Compare(second.GetKey(), first.GetKey());
								}
								return 0;
							}
							if (first.start >= second.start && first.end <= second.end)
							{
								return -1;
							}
							if (second.start >= first.start && second.end <= first.end)
							{
								return 1;
							}
							if (first.start < second.start)
							{
								return -1;
							}
							if (second.start < first.start)
							{
								return 1;
							}
							return 0;
						// Reverse: a span strictly inside the other comes first; equal starts put
						// the longer span first, equal ends put the longer span last, and
						// otherwise the larger start comes first.
						case CompactionNode.ReverseKind:
							if (first.start == second.start && first.end == second.end)
							{
								if (this.tieBreaker != null)
								{
									return this.tieBreaker.Compare(first.GetKey(), second.GetKey());
								}
								return 0;
							}
							if (first.start > second.start && first.end < second.end)
							{
								return -1;
							}
							if (second.start > first.start && second.end < first.end)
							{
								return 1;
							}
							if (second.start == first.start)
							{
								return first.end < second.end ? 1 : -1;
							}
							if (second.end == first.end)
							{
								return first.start < second.start ? 1 : -1;
							}
							if (first.start < second.start)
							{
								return 1;
							}
							if (second.start < first.start)
							{
								return -1;
							}
							return 0;
						// Forward: a span strictly inside the other comes last; equal starts put
						// the shorter span first, equal ends put the longer span first, and
						// otherwise the smaller start comes first.
						case CompactionNode.ForwardKind:
							if (first.start == second.start && first.end == second.end)
							{
								if (this.tieBreaker != null)
								{
									return this.tieBreaker.Compare(first.GetKey(), second.GetKey());
								}
								return 0;
							}
							if (first.start > second.start && first.end < second.end)
							{
								return 1;
							}
							if (second.start > first.start && second.end < first.end)
							{
								return -1;
							}
							if (second.start == first.start)
							{
								return first.end < second.end ? -1 : 1;
							}
							if (second.end == first.end)
							{
								return first.start < second.start ? -1 : 1;
							}
							if (first.start < second.start)
							{
								return -1;
							}
							if (second.start < first.start)
							{
								return 1;
							}
							return 0;
						// Zero: the same rules as Fixed, except that the tie breaker gets the keys
						// in their given order.
						case CompactionNode.ZeroKind:
							if (first.start == second.start && first.end == second.end)
							{
								if (this.tieBreaker != null)
								{
									return this.tieBreaker.Compare(first.GetKey(), second.GetKey());
								}
								return 0;
							}
							if (first.start >= second.start && first.end <= second.end)
							{
								return -1;
							}
							if (second.start >= first.start && second.end <= first.end)
							{
								return 1;
							}
							if (first.start < second.start)
							{
								return -1;
							}
							if (second.start < first.start)
							{
								return 1;
							}
							return 0;
						default:
							return 0;
					}
				}
			}

			#endregion

			#region Nested Type: CompactionNode

			/// <summary>
			/// A segment to place. It holds its span (start &lt;= end after Create), half width and
			/// spacing, a kind derived from the flexibility of its ends, the assigned offset (NaN
			/// until placed), and base and reverse shift bounds.
			/// </summary>
			internal class CompactionNode
			{
				internal const sbyte ZeroKind = 0;

				internal const sbyte ReverseKind = 2;

				internal const sbyte ForwardKind = 1;

				internal const sbyte FixedKind = 3;

				private readonly object key;

				internal readonly double start;

				internal readonly double end;

				internal double offset;

				internal readonly double halfWidth;

				internal readonly double spacing;

				private double baseShift;

				private double reverseShift;

				internal readonly sbyte kind;

				private bool flagged;

				private CompactionNode(
					object key, double width, double spacing, double start, double end, sbyte kind, double baseShift,
					double reverseShift)
				{
					SetBaseShift(baseShift);
					SetReverseShift(reverseShift);
					halfWidth = width*0.5;
					this.spacing = spacing;
					this.key = key;
					SetOffset(double.NaN);
					this.kind = kind;
					this.start = start;
					this.end = end;
					// Forward and Reverse nodes start flagged and Zero and Fixed nodes unflagged;
					// AddFlaggedSegment can override this.
					switch (kind)
					{
						case ForwardKind:
						case ReverseKind:
							SetFlagged(true);
							return;
						case ZeroKind:
						case FixedKind:
							SetFlagged(false);
							return;
					}
					SetFlagged(true);
				}

				public virtual sbyte GetKind()
				{
					return kind;
				}

				internal static CompactionNode Create(object key, double width, double spacing, double start,
									 bool startFlexible, double end, bool endFlexible)
				{
					return CreateRanged(key, width, spacing, start, startFlexible, end, endFlexible, double.MinValue, double.MaxValue);
				}

				/// <summary>
				/// With start &lt;= end, both ends flexible give ZeroKind, only the start
				/// ReverseKind, only the end ForwardKind, and neither FixedKind. For start &gt; end
				/// the span and the flags are swapped first, so the flag of the lower end serves as
				/// the start flag.
				/// </summary>
				internal static CompactionNode CreateRanged(object key, double width, double spacing, double start,
									 bool startFlexible, double end, bool endFlexible, double baseShift, double reverseShift)
				{
					if (start > end)
					{
						sbyte b;
						if (endFlexible)
						{
							b = startFlexible ? ZeroKind : ReverseKind;
						}
						else
						{
							b = startFlexible ? ForwardKind : FixedKind;
						}
						return new CompactionNode(key, width, spacing, end, start, b, baseShift, reverseShift);
					}
					sbyte b2;
					if (startFlexible)
					{
						b2 = endFlexible ? ZeroKind : ReverseKind;
					}
					else
					{
						b2 = endFlexible ? ForwardKind : FixedKind;
					}
					return new CompactionNode(key, width, spacing, start, end, b2, baseShift, reverseShift);
				}

				public virtual void AssignFlagged(bool value)
				{
					SetFlagged(value);
				}

				public virtual bool IsFlagged()
				{
					return flagged;
				}

				public virtual void SetFlagged(bool value)
				{
					flagged = value;
				}

				public virtual object GetKey()
				{
					return key;
				}

				public virtual double GetOffset()
				{
					return offset;
				}

				public virtual void SetOffset(double value)
				{
					offset = value;
				}

				public virtual double GetBaseShift()
				{
					return baseShift;
				}

				public virtual void SetBaseShift(double value)
				{
					baseShift = value;
				}

				public virtual double GetReverseShift()
				{
					return reverseShift;
				}

				public virtual void SetReverseShift(double value)
				{
					reverseShift = value;
				}
			}
			#endregion
		}

		#endregion
	}
}
