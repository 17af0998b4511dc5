/*
 * Works out a crossing order for the segments (ql7P) that share each channel in channels, then
 * serves it through Compare. Initialize goes over every channel not flagged by OYVC and compares
 * each pair of segments by overlap, by turns at their ends, by centres and by NYVv. Each result
 * becomes either a hard entry in fixedOrders or a weight in an EdgeOrderGraph, which keeps a
 * forward and a backward node per routing edge. Any channel that got hard entries has its segment
 * list re-sorted at once. The weighted graph is then made acyclic and numbered to fill
 * forwardRanks and backwardRanks, which Compare falls back on after fixedOrders.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace qAP9
{
	internal class gA4S : IComparer<object>
	{
		private readonly qqOh channels;

		private readonly NlNJ edgeSegments;

		/// <summary>
		/// Maps a SegmentPair of group keys, in that order, to the signed order recorded by
		/// AddFixedOrder; Compare checks it before the ranks, so these entries always win over the
		/// graph result.
		/// </summary>
		private readonly IDictionary<object, object> fixedOrders;

		private readonly QlNU routingData;

		/// <summary>
		/// Rank per routing edge, indexed by nAyb(): the first half of the order graph's result
		/// goes here, the second half into backwardRanks.
		/// </summary>
		private int[] forwardRanks;

		private int[] backwardRanks;

		/// <summary>
		/// Scratch buffers for IsAcyclic, kept between calls and only reallocated when the graph
		/// has more nodes than they hold.
		/// </summary>
		private int[] inDegrees;

		private pqnz pendingNodes;

		public gA4S(qqOh channels, NlNJ edgeSegments, QlNU routingData)
		{
			this.channels = channels;
			this.edgeSegments = edgeSegments;
			this.routingData = routingData;
			fixedOrders = new Bqwq();
			// Must run last in the constructor, as it reads channels, edgeSegments and routingData
			// and fills every rank array that Compare indexes.
			Initialize();
		}

		/// <summary>
		/// A negative result puts x before y. Segments in the same LYVk group share a key, so they
		/// look up the same fixedOrders entry; a hit on the reversed pair is negated. Without a
		/// hit, the rank is taken from the forward or backward array per segment: a segment with
		/// ranks 7 and 4 against one ranked 2 returns 5, so it sorts after.
		/// </summary>
		public virtual int Compare(object x, object y)
		{
			ql7P first = (ql7P)x;
			ql7P second = (ql7P)y;
			ql7P firstKey = ((first.LYVk() == null) ? first : first.LYVk().DYhQ());
			ql7P secondKey = ((second.LYVk() == null) ? second : second.LYVk().DYhQ());
			SegmentPair pair = new SegmentPair(this, firstKey, secondKey);
			if (fixedOrders.ContainsKey(pair))
			{
				return gqw7.b((IConvertible)fixedOrders[pair]);
			}
			SegmentPair reversedPair = new SegmentPair(this, secondKey, firstKey);
			if (fixedOrders.ContainsKey(reversedPair))
			{
				return -gqw7.b((IConvertible)fixedOrders[reversedPair]);
			}
			// With CYV2 set, only cqSx counts as forward, otherwise only Right; this picks which
			// rank array is read.
			bool firstForward = (first.CYV2 ? hqSe.cqSx == first.WjI7() : hqSe.Right == first.WjI7());
			bool secondForward = (second.CYV2 ? hqSe.cqSx == second.WjI7() : hqSe.Right == second.WjI7());
			int firstRank = (firstForward ? forwardRanks[first.SjnK.nAyb()] : backwardRanks[first.SjnK.nAyb()]);
			int secondRank = (secondForward ? forwardRanks[second.SjnK.nAyb()] : backwardRanks[second.SjnK.nAyb()]);
			return firstRank - secondRank;
		}

		private void Initialize()
		{
			// Holds two nodes per routing edge, so the comparisons of all channels pile up in one
			// weighted graph before a single ranking pass.
			EdgeOrderGraph orderGraph = new EdgeOrderGraph(this, routingData.XjKM);
			HhGx cell = channels.kqOD;
			while (cell != null)
			{
				sl2m channel = (sl2m)cell.AhGX;
				if (!channel.OYVC())
				{
					CollectChannelOrder(channel, orderGraph);
				}
				cell = cell.ShGg();
			}
			ComputeRanks(orderGraph);
		}

		/// <summary>
		/// Compares every pair (i, j) with j &gt; i once. Hard results go to fixedPairs and
		/// fixedOrders, soft ones only to the order graph. The choice depends on how many segments
		/// each edge has here and whether their WjI7 values agree (EdgeSegmentInfo.kind).
		/// </summary>
		private void CollectChannelOrder(sl2m channel, EdgeOrderGraph orderGraph)
		{
			lqaY segments = channel.lYVo();
			SegmentTurns[] turns = new SegmentTurns[segments.a()];
			EdgeSegmentInfo[] infos = CreateEdgeInfos(channel);
			for (int i = 0; i < segments.a(); i++)
			{
				turns[i] = CreateTurns((ql7P)segments.b(i));
			}
			Lqf3 fixedPairs = new Lqf3();
			for (int i = 0; i < segments.a(); i++)
			{
				ql7P segment = (ql7P)segments.b(i);
				SegmentTurns segmentTurns = turns[i];
				zaldaNia.Algorithms.Edge edge = segment.SjnK;
				vliw range = segment.dYVT();
				EdgeSegmentInfo info = infos[i];
				for (int j = i + 1; j < segments.a(); j++)
				{
					int order = 0;
					ql7P other = (ql7P)segments.b(j);
					// Two segments of the same non-null LYVk group move as one, so no order
					// between them is recorded.
					if (segment.LYVk() != null && segment.LYVk() == other.LYVk())
					{
						continue;
					}
					SegmentTurns otherTurns = turns[j];
					zaldaNia.Algorithms.Edge otherEdge = other.SjnK;
					vliw otherRange = other.dYVT();
					EdgeSegmentInfo otherInfo = infos[j];
					bool isFixed = false;
					// True when each range's fYlu lies below the other's BYlO, so the ranges share
					// an inner stretch and the turn rules apply; ranges that only touch go to the
					// else branch.
					if (range.BYlO() > otherRange.fYlu() && range.fYlu() < otherRange.BYlO())
					{
						vliw firstRange = GetFirstRange(segment);
						vliw secondRange = GetSecondRange(segment);
						vliw otherFirstRange = GetFirstRange(other);
						vliw otherSecondRange = GetSecondRange(other);
						// Each end range of this segment that lies within 1.0 of the other segment
						// adds its turn, and each such end of the other segment subtracts its own.
						// An end that also passes OverlapsNeighbor counts toward fixedTurns, any
						// other close end toward freeTurns.
						int fixedTurns = 0;
						int freeTurns = 0;
						if (IsClose(firstRange, other))
						{
							if (OverlapsNeighbor(firstRange, other))
							{
								fixedTurns += segmentTurns.FirstTurn();
							}
							else
							{
								freeTurns += segmentTurns.FirstTurn();
							}
						}
						if (IsClose(secondRange, other))
						{
							if (OverlapsNeighbor(secondRange, other))
							{
								fixedTurns += segmentTurns.SecondTurn();
							}
							else
							{
								freeTurns += segmentTurns.SecondTurn();
							}
						}
						if (IsClose(otherFirstRange, segment))
						{
							if (OverlapsNeighbor(otherFirstRange, segment))
							{
								fixedTurns -= otherTurns.FirstTurn();
							}
							else
							{
								freeTurns -= otherTurns.FirstTurn();
							}
						}
						if (IsClose(otherSecondRange, segment))
						{
							if (OverlapsNeighbor(otherSecondRange, segment))
							{
								fixedTurns -= otherTurns.SecondTurn();
							}
							else
							{
								freeTurns -= otherTurns.SecondTurn();
							}
						}
						// fixedTurns beats freeTurns, which beats the centre comparison, which
						// beats the NYVv difference. Only a nonzero fixedTurns makes the result
						// hard.
						if (fixedTurns != 0)
						{
							order += fixedTurns;
							isFixed = true;
						}
						else if (freeTurns != 0)
						{
							order += freeTurns;
						}
						else
						{
							int centerOrder = CompareCenters(range, otherRange);
							if (centerOrder != 0)
							{
								order += centerOrder;
							}
							else
							{
								order += (sbyte)segment.NYVv() - (sbyte)other.NYVv();
							}
						}
					}
					else
					{
						// Disjoint ranges give a hard ±5. Example: this range from 0 to 2 against
						// the other from 3 to 5 gives before, so order is -5 and this segment goes
						// first.
						bool before = range.fYlu() < otherRange.BYlO();
						bool after = otherRange.fYlu() < range.BYlO();
						if (before)
						{
							order = -5;
							isFixed = true;
						}
						else if (after)
						{
							order = 5;
							isFixed = true;
						}
					}
					// A zero order records nothing, so the pair is left to the ranks or to later
					// pairs.
					if (order == 0)
					{
						continue;
					}
					// Both edges have a single segment in this channel: the graph always gets the
					// weight, and fixedOrders also gets it when the result was hard.
					if (info.kind == 0 && otherInfo.kind == 0)
					{
						if (isFixed)
						{
							AddFixedOrder(segment, other, order, fixedPairs);
						}
						orderGraph.AddOrder(segment, other, order);
					}
					else if (info.Equals(otherInfo))
					{
						if (info.kind != 1 && !isFixed)
						{
							order = -order;
						}
						AddFixedOrder(segment, other, order, fixedPairs);
					}
					else if (info.kind == 2 && otherInfo.kind == 2)
					{
						if (info.firstSegment.WjI7() != otherInfo.firstSegment.WjI7())
						{
							AddFixedOrder(segment, other, order, fixedPairs);
						}
						else
						{
							orderGraph.AddOrder(segment, other, order);
						}
					}
					else if (info.kind == 2 || otherInfo.kind == 2)
					{
						AddFixedOrder(segment, other, order, fixedPairs);
						if (info.kind == 1 || otherInfo.kind == 1)
						{
							ql7P next = edgeSegments.wYhr(edge).fYqf(info.firstSegment);
							ql7P otherNext = edgeSegments.wYhr(otherEdge).fYqf(otherInfo.firstSegment);
							if (info.kind == 2)
							{
								hqSe direction = info.firstSegment.WjI7();
								// Sign comes only from the kind-2 side's first direction: Right or
								// nqSg gives -|order|, anything else +|order|, so an order of -5
								// becomes -5 or 5.
								int value = ((direction == hqSe.Right || direction == hqSe.nqSg) ? (-Math.Abs(order)) : Math.Abs(order));
								orderGraph.AddOrder(next, otherNext, value);
							}
							else
							{
								hqSe direction = otherInfo.firstSegment.WjI7();
								int value = ((direction == hqSe.Right || direction == hqSe.nqSg) ? (-Math.Abs(order)) : Math.Abs(order));
								orderGraph.AddOrder(otherNext, next, value);
							}
						}
					}
					else
					{
						if (isFixed)
						{
							AddFixedOrder(segment, other, order, fixedPairs);
						}
						orderGraph.AddOrder(segment, other, order);
					}
				}
			}
			if (fixedPairs.get_Count() > 0)
			{
				// Reorders this channel's segment list from the hard pairs, and only when at least
				// one was recorded.
				SortSegments(segments, fixedPairs);
			}
		}

		/// <summary>
		/// False when the segment has no jYVm. Otherwise true only if range.fYlu() exceeds jYVm's
		/// fYlu by more than about -1 and range.BYlO() is below jYVm's BYlO plus about 1, a
		/// tolerance of 1.0 plus 1E-06 on each side.
		/// </summary>
		private bool OverlapsNeighbor(vliw range, ql7P segment)
		{
			if (segment.jYVm() == null)
			{
				return false;
			}
			double upper = segment.jYVm().fYlu() - 1.0 - 1E-06;
			double lower = segment.jYVm().BYlO() + 1.0 + 1E-06;
			if (!(upper < range.fYlu()))
			{
				return false;
			}
			return range.BYlO() < lower;
		}

		private bool IsClose(vliw range, ql7P segment)
		{
			// The tolerance is 1.0 on the value GYlp gives between the range and the segment's
			// tYVU.
			return range.GYlp(segment.tYVU()) <= 1.0;
		}

		/// <summary>
		/// Stores the order under the group keys of both segments and skips pairs that fall in the
		/// same group. It also adds a directed pair to fixedPairs that points from the segment that
		/// should come first.
		/// </summary>
		private void AddFixedOrder(ql7P first, ql7P second, int order, Lqf3 fixedPairs)
		{
			ql7P firstKey = ((first.LYVk() == null) ? first : first.LYVk().DYhQ());
			ql7P secondKey = ((second.LYVk() == null) ? second : second.LYVk().DYhQ());
			if (firstKey == secondKey)
			{
				return;
			}
			fixedOrders[new SegmentPair(this, firstKey, secondKey)] = order;
			// Negative order means first goes before second, so the pair is kept as is. Zero and
			// positive orders store the reversed pair.
			if (order < 0)
			{
				fixedPairs.Add(new SegmentPair(this, firstKey, secondKey));
			}
			else
			{
				fixedPairs.Add(new SegmentPair(this, secondKey, firstKey));
			}
		}

		/// <summary>
		/// Builds a small graph with one node per distinct key in fixedPairs and one weight-1 edge
		/// per pair, ranks it with ComputeOrder, and sorts the keys by that rank. Each key then
		/// expands into its group members, and segments never placed are reinserted at their old
		/// index.
		/// </summary>
		private void SortSegments(lqaY segments, Lqf3 fixedPairs)
		{
			zaldaNia.Algorithms.Graph graph = new zaldaNia.Algorithms.Graph();
			XqXT weights = graph.Cjb0();
			lqaY orderedSegments = new lqaY();
			oqwb seen = new oqwb(segments.a());
			NqCc nodeSegments = graph.IjbT();
			Bqwq segmentNodes = new Bqwq();
			for (int i = 0; i < fixedPairs.get_Count(); i++)
			{
				SegmentPair pair = (SegmentPair)fixedPairs.get_Item(i);
				ql7P first = pair.first;
				if (seen.Add(first))
				{
					rAp6 node = graph.tjbA();
					segmentNodes.set_Item(first, node);
					nodeSegments.Set(node, first);
					orderedSegments.a(first);
				}
				ql7P second = pair.second;
				if (seen.Add(second))
				{
					rAp6 node = graph.tjbA();
					segmentNodes.set_Item(second, node);
					nodeSegments.Set(node, second);
					orderedSegments.a(second);
				}
				rAp6 source = (rAp6)segmentNodes.get_Item(first);
				rAp6 target = (rAp6)segmentNodes.get_Item(second);
				zaldaNia.Algorithms.Edge edge = graph.fjbV(source, target);
				weights.SetInt(edge, 1);
			}
			rAp6[] nodes = graph.DAmL();
			// The same numbering as the channel ranking is reused, mirror pairing by index halves
			// and cycle removal included.
			int[] order = ComputeOrder(graph, nodes, weights);
			Bqwq ranks = new Bqwq();
			for (int i = 0; i < nodes.Length; i++)
			{
				ranks.set_Item(nodeSegments.Get(nodes[i]), order[i]);
			}
			// RankComparer sorts by descending rank, and ComputeOrder gives earlier-numbered nodes
			// higher values, so the source of each fixed pair lands first when no cycle was cut.
			orderedSegments.a(new RankComparer(ranks));
			lqaY result = new lqaY(orderedSegments.a());
			for (int i = 0; i < orderedSegments.a(); i++)
			{
				ql7P segment = (ql7P)orderedSegments.b(i);
				if (segment.LYVk() == null)
				{
					result.a(segment);
				}
				else
				{
					// A key standing for a group brings every JYhS member, and each is marked seen
					// so the next loop skips it.
					IIterator cursor = mqf8.c<object>(segment.LYVk().JYhS());
					while (cursor.HasNext())
					{
						object grouped = cursor.Next();
						seen.Add(grouped);
						result.a(grouped);
					}
				}
			}
			// Segments in neither a fixed pair nor a placed group go in with their original index
			// i.
			for (int i = 0; i < segments.a(); i++)
			{
				ql7P segment = (ql7P)segments.b(i);
				if (seen.Add(segment))
				{
					result.b(i, segment);
				}
			}
			segments.b();
			segments.a(result);
		}

		/// <summary>
		/// One EdgeSegmentInfo is shared by all segments of the same edge in this channel, so
		/// infos[i] and infos[j] are the same instance exactly when both segments belong to one
		/// edge.
		/// </summary>
		private EdgeSegmentInfo[] CreateEdgeInfos(sl2m channel)
		{
			lqaY segments = channel.lYVo();
			EdgeSegmentInfo[] infos = new EdgeSegmentInfo[segments.a()];
			Bqwq edgeInfos = new Bqwq();
			for (int i = 0; i < segments.a(); i++)
			{
				ql7P segment = (ql7P)segments.b(i);
				zaldaNia.Algorithms.Edge edge = segment.SjnK;
				EdgeSegmentInfo info;
				if (!edgeInfos.ContainsKey(edge))
				{
					info = new EdgeSegmentInfo(segment);
					edgeInfos.set_Item(edge, info);
				}
				else
				{
					info = (EdgeSegmentInfo)edgeInfos.get_Item(edge);
					info.Add(segment);
				}
				infos[i] = info;
			}
			return infos;
		}

		/// <summary>
		/// Turns come from the previous and next segments in the edge's chain; at a chain end the
		/// missing neighbour contributes 0.
		/// </summary>
		private SegmentTurns CreateTurns(ql7P segment)
		{
			ElbN segmentChain = edgeSegments.wYhr(segment.SjnK);
			ql7P previous = segmentChain.nYqI(segment);
			ql7P next = segmentChain.fYqf(segment);
			return new SegmentTurns(previous, segment, next);
		}

		/// <summary>
		/// With a jYVm, tYVU is split at it: under CYV2 the first range runs from jYVm's BYlO to
		/// tYVU's BYlO, otherwise from tYVU's fYlu to jYVm's fYlu. GetSecondRange takes the
		/// opposite piece. Without jYVm both return the whole tYVU.
		/// </summary>
		private vliw GetFirstRange(ql7P segment)
		{
			if (segment.jYVm() != null)
			{
				if (segment.CYV2)
				{
					return new vliw(segment.jYVm().BYlO(), segment.tYVU().BYlO());
				}
				return new vliw(segment.tYVU().fYlu(), segment.jYVm().fYlu());
			}
			return segment.tYVU();
		}

		private vliw GetSecondRange(ql7P segment)
		{
			if (segment.jYVm() != null)
			{
				if (segment.CYV2)
				{
					return new vliw(segment.tYVU().fYlu(), segment.jYVm().fYlu());
				}
				return new vliw(segment.jYVm().BYlO(), segment.tYVU().BYlO());
			}
			return segment.tYVU();
		}

		/// <summary>
		/// Orders by NYl1: a difference of 2.5 becomes 1.0 before conversion, so only the sign
		/// decides.
		/// </summary>
		private int CompareCenters(vliw first, vliw second)
		{
			return gqw7.a(Sign(first.NYl1 - second.NYl1));
		}

		/// <summary>
		/// Keeps NaN and zero as they are and maps every other value to ±1.0.
		/// </summary>
		private static double Sign(double value)
		{
			if (double.IsNaN(value))
			{
				return double.NaN;
			}
			if (value > 0.0)
			{
				return 1.0;
			}
			if (value < 0.0)
			{
				return -1.0;
			}
			return value;
		}

		private void ComputeRanks(EdgeOrderGraph orderGraph)
		{
			// The result holds 2·E entries, forward nodes first and backward nodes after, in the
			// node order of EdgeOrderGraph.
			int[] order = orderGraph.ComputeOrder();
			forwardRanks = new int[routingData.XjKM.E];
			backwardRanks = new int[routingData.XjKM.E];
			Array.Copy(order, 0, forwardRanks, 0, forwardRanks.Length);
			Array.Copy(order, forwardRanks.Length, backwardRanks, 0, backwardRanks.Length);
		}

		/// <summary>
		/// Returns one value per node, where a higher value means placed earlier. The graph is
		/// first made acyclic in place, then numbered by repeatedly taking ready nodes from a keyed
		/// queue. Node i pairs with node i ± half, and once one of a pair has a number, the other
		/// is queued under the negated number.
		/// </summary>
		internal int[] ComputeOrder(zaldaNia.Algorithms.Graph graph, rAp6[] nodes, XqXT weights)
		{
			khli options = khli.shl7(routingData.XjKM);
			long duration = routingData.iYhj();
			bool useFeedbackSet;
			// Example: no nYq9 option, 3000 vAmy and duration 20000 misses both early rules and
			// 3000 ≤ 5000, so weight-based removal is used.
			if (options.nYq9())
			{
				useFeedbackSet = true;
			}
			else if (graph.vAmy() > 1000 && duration < 10000)
			{
				useFeedbackSet = true;
			}
			else if (duration >= 50000)
			{
				useFeedbackSet = false;
			}
			else
			{
				useFeedbackSet = graph.vAmy() > 5000;
			}
			if (useFeedbackSet)
			{
				RemoveCyclesByFeedbackSet(graph, (IDataProvider)weights);
			}
			else
			{
				RemoveCyclesByWeight(graph, (IDataProvider)weights);
			}
			lqnD queue = new WqaV(graph);
			int nextNumber = 1;
			int[] remaining = new int[graph.qAm8()];
			int[] result = new int[graph.qAm8()];
			int half = graph.qAm8() / 2;
			for (int i = 0; i < nodes.Length; i++)
			{
				rAp6 node = nodes[i];
				// Nodes with incoming edges wait in remaining; only nodes with a YAp5 of zero are
				// queued at the start.
				if (node.YAp5() != 0)
				{
					remaining[i] = node.YAp5();
					continue;
				}
				// Nodes i and i + half form a pair, so with 20 nodes node 3 pairs with 13 and node
				// 13 with 3.
				int mirrorIndex = ((i < half) ? (i + half) : (i - half));
				if (result[mirrorIndex] == 0)
				{
					result[i] = nextNumber;
					queue.BjnI(node, nextNumber++);
				}
				else
				{
					result[i] = -result[mirrorIndex];
					queue.BjnI(node, result[i]);
				}
			}
			int position = 1;
			while (!queue.dr())
			{
				rAp6 node = queue.ojnw();
				// The queue key only sets the pop order; each node's final value is its pop
				// position.
				result[node.mApJ()] = position++;
				for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd)
				{
					rAp6 target = edge.Target;
					int count = remaining[target.mApJ()];
					remaining[target.mApJ()]--;
					// count is read before the decrement, so 1 means this edge was the target's
					// last pending incoming edge and the target is now ready.
					if (count == 1)
					{
						rAp6 mirrorNode = ((target.mApJ() < half) ? nodes[target.mApJ() + half] : nodes[target.mApJ() - half]);
						if (result[mirrorNode.mApJ()] == 0)
						{
							result[target.mApJ()] = nextNumber;
							queue.BjnI(target, nextNumber++);
						}
						else
						{
							queue.BjnI(target, -result[mirrorNode.mApJ()]);
						}
					}
				}
			}
			// Negating makes the first popped node -1 and later ones more negative, so earlier
			// placement gives a larger value.
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = -result[i];
			}
			return result;
		}

		/// <summary>
		/// Asks Hhhj.DhhY to mark feedback edges using the weights as doubles, then hides every
		/// marked edge that is still present along with its mirror edge, keeping the two halves of
		/// the graph alike.
		/// </summary>
		private void RemoveCyclesByFeedbackSet(zaldaNia.Algorithms.Graph graph, IDataProvider weights)
		{
			if (IsAcyclic(graph))
			{
				return;
			}
			XqXT feedbackEdges = graph.Cjb0();
			Hhhj.DhhY(graph, feedbackEdges, new WeightProvider(weights));
			rAp6[] nodes = graph.DAmL();
			int half = graph.qAm8() / 2;
			fqJR cursor = graph.Cjbp();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				if (graph.SjbO(edge) && feedbackEdges.GetBool(edge))
				{
					graph.kjbl(edge);
					int source = edge.Source.mApJ();
					int target = edge.Target.mApJ();
					int mirrorSource = ((source >= half) ? (source - half) : (source + half));
					int mirrorTarget = ((target >= half) ? (target - half) : (target + half));
					zaldaNia.Algorithms.Edge mirrorEdge = nodes[mirrorSource].EApM(nodes[mirrorTarget]);
					if (mirrorEdge != null && graph.SjbO(mirrorEdge))
					{
						graph.kjbl(mirrorEdge);
					}
				}
				cursor.fj57();
			}
			graph.Fjbv(feedbackEdges);
		}

		/// <summary>
		/// Approximates a cheap cycle cut. Each found cycle loses its smallest remaining weight on
		/// every edge, and edges reaching zero are hidden with their mirror. The hidden pairs are
		/// then restored heaviest first, and each one stays only if the graph stays acyclic.
		/// </summary>
		private void RemoveCyclesByWeight(zaldaNia.Algorithms.Graph graph, IDataProvider weights)
		{
			if (IsAcyclic(graph))
			{
				return;
			}
			XqXT remainingWeights = uhOT.ahOd();
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				remainingWeights.SetInt(edge, weights.GetInt(edge));
				edges.fj57();
			}
			rAp6[] nodes = graph.DAmL();
			int half = graph.qAm8() / 2;
			Lqf3 removedPairs = new Lqf3();
			Phhn cycle;
			while (!(cycle = Hhhj.Hhh3(graph, true)).kqOp())
			{
				// A single-edge cycle has no cheaper edge to cut, so it is rejected with an
				// exception.
				if (cycle.Count == 1)
				{
					throw new InvalidOperationException("Selfloop in Order Graph!");
				}
				int minWeight = int.MaxValue;
				fqJR cycleEdges = cycle.thhs();
				while (cycleEdges.vj5N())
				{
					int weight = remainingWeights.GetInt(cycleEdges.SjnK);
					if (weight < minWeight)
					{
						minWeight = weight;
					}
					cycleEdges.fj57();
				}
				cycleEdges = cycle.thhs();
				while (cycleEdges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = cycleEdges.SjnK;
					int source = edge.Source.mApJ();
					int target = edge.Target.mApJ();
					int mirrorSource = ((source >= half) ? (source - half) : (source + half));
					int mirrorTarget = ((target >= half) ? (target - half) : (target + half));
					zaldaNia.Algorithms.Edge mirrorEdge = nodes[mirrorSource].EApM(nodes[mirrorTarget]);
					// Example: cycle weights 3, 5 and 2 give a minimum of 2 and leave 1, 3 and 0,
					// so only the third edge is hidden. The mirror edge is set to the same value
					// rather than reduced on its own.
					int weight = remainingWeights.GetInt(edge) - minWeight;
					remainingWeights.SetInt(edge, weight);
					if (mirrorEdge != null)
					{
						remainingWeights.SetInt(mirrorEdge, weight);
					}
					if (weight == 0)
					{
						EdgePair pair = new EdgePair(graph, edge, mirrorEdge);
						pair.Hide();
						removedPairs.Add(pair);
					}
					cycleEdges.fj57();
				}
			}
			// WeightComparer uses the original weights in descending order, so a pair of weight 9
			// is retried before one of weight 4.
			Eqfc.a((IList<object>)removedPairs, new WeightComparer(weights));
			for (int i = 0; i < removedPairs.get_Count(); i++)
			{
				EdgePair pair = (EdgePair)removedPairs.get_Item(i);
				pair.Unhide();
				if (!IsAcyclic(graph))
				{
					pair.Hide();
				}
			}
		}

		/// <summary>
		/// Kahn's test: it counts nodes freed by removing in-degree-zero nodes and succeeds only
		/// when all yAmf() nodes were reached. It walks only the edges still present, so hidden
		/// edges do not count.
		/// </summary>
		private bool IsAcyclic(zaldaNia.Algorithms.Graph graph)
		{
			if (inDegrees == null || inDegrees.Length < graph.yAmf())
			{
				inDegrees = new int[graph.yAmf()];
				pendingNodes = new pqnz(graph.yAmf());
			}
			else
			{
				Mqfm.b(inDegrees, 0);
				pendingNodes.d();
			}
			int visited = 0;
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				int degree = (inDegrees[node.mApJ()] = node.YAp5());
				if (degree == 0)
				{
					pendingNodes.b(node);
				}
				nodeCursor.fj57();
			}
			while (!pendingNodes.g())
			{
				rAp6 node = (rAp6)pendingNodes.c();
				visited++;
				for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd)
				{
					int degree = (--inDegrees[edge.Target.mApJ()]);
					if (degree == 0)
					{
						pendingNodes.b(edge.Target);
					}
				}
			}
			return visited == graph.yAmf();
		}

		private sealed class RankComparer : IComparer<object>
		{
			private readonly Bqwq ranks;

			public RankComparer(Bqwq ranks)
			{
				this.ranks = ranks;
			}

			/// <summary>
			/// Higher rank sorts first, because the result is the second rank minus the first.
			/// </summary>
			public int Compare(object x, object y)
			{
				ql7P first = (ql7P)x;
				ql7P second = (ql7P)y;
				int firstRank = gqw7.b((IConvertible)ranks.get_Item(first));
				return gqw7.b((IConvertible)ranks.get_Item(second)) - firstRank;
			}
		}

		private sealed class WeightProvider : DataProviderBase
		{
			private readonly IDataProvider weights;

			public WeightProvider(IDataProvider weights)
			{
				this.weights = weights;
			}

			/// <summary>
			/// Exposes integer weights as doubles for Hhhj.DhhY.
			/// </summary>
			public override double GetDouble(object d)
			{
				return weights.GetInt(d);
			}
		}

		internal sealed class WeightComparer : IComparer<object>
		{
			private IDataProvider weights;

			internal WeightComparer(IDataProvider weights)
			{
				this.weights = weights;
			}

			/// <summary>
			/// Descending by the weight of the primary edge only; the mirror edge is ignored.
			/// </summary>
			public int Compare(object x, object y)
			{
				EdgePair first = (EdgePair)x;
				EdgePair second = (EdgePair)y;
				int firstWeight = weights.GetInt(first.edge);
				return weights.GetInt(second.edge) - firstWeight;
			}
		}

		/// <summary>
		/// Hides and restores an edge together with its mirror. Each step checks SjbO on the
		/// mirror, so a mirror already in the wanted state is left alone.
		/// </summary>
		private class EdgePair
		{
			internal readonly zaldaNia.Algorithms.Edge edge;

			private readonly zaldaNia.Algorithms.Edge mirrorEdge;

			private readonly zaldaNia.Algorithms.Graph graph;

			internal EdgePair(zaldaNia.Algorithms.Graph graph, zaldaNia.Algorithms.Edge edge, zaldaNia.Algorithms.Edge mirrorEdge)
			{
				this.edge = edge;
				this.mirrorEdge = mirrorEdge;
				this.graph = graph;
			}

			internal virtual void Unhide()
			{
				graph.hjbR(edge);
				if (mirrorEdge != null && !graph.SjbO(mirrorEdge))
				{
					graph.hjbR(mirrorEdge);
				}
			}

			internal virtual void Hide()
			{
				graph.kjbl(edge);
				if (mirrorEdge != null && graph.SjbO(mirrorEdge))
				{
					graph.kjbl(mirrorEdge);
				}
			}
		}

		/// <summary>
		/// Node i stands for routing edge i in the forward direction and node i + E for the
		/// backward one. The order recorded between two edges is also recorded, negated, between
		/// their opposite-direction nodes.
		/// </summary>
		private class EdgeOrderGraph
		{
			private readonly int nodeCount;

			internal readonly zaldaNia.Algorithms.Graph graph;

			internal readonly rAp6[] nodes;

			internal readonly XqXT weights;

			private readonly gA4S owner;

			internal EdgeOrderGraph(gA4S owner, zaldaNia.Algorithms.Graph routingGraph)
			{
				this.owner = owner;
				nodeCount = 2 * routingGraph.vAmy();
				graph = new zaldaNia.Algorithms.Graph();
				nodes = new rAp6[nodeCount];
				for (int i = 0; i < nodeCount; i++)
				{
					nodes[i] = graph.tjbA();
				}
				weights = graph.Cjb0();
			}

			/// <summary>
			/// Positive order means first should end after second, matching Compare. A forward
			/// segment is one whose WjI7 is cqSx or Right.
			/// </summary>
			internal virtual void AddOrder(ql7P first, ql7P second, int order)
			{
				bool firstForward = hqSe.cqSx == first.WjI7() || hqSe.Right == first.WjI7();
				bool secondForward = hqSe.cqSx == second.WjI7() || hqSe.Right == second.WjI7();
				int source = first.SjnK.nAyb() + (firstForward ? 0 : (nodeCount / 2));
				int target = second.SjnK.nAyb() + (secondForward ? 0 : (nodeCount / 2));
				AddWeight(source, target, order);
				int mirrorSource = first.SjnK.nAyb() + (firstForward ? (nodeCount / 2) : 0);
				int mirrorTarget = second.SjnK.nAyb() + (secondForward ? (nodeCount / 2) : 0);
				AddWeight(mirrorSource, mirrorTarget, -order);
			}

			/// <summary>
			/// Keeps at most one edge per node pair, always from the higher index to the lower, and
			/// negates the weight when swapping. Example: weight 5 for 3→7 is stored as -5 on 7→3;
			/// opposing orders add up and can cancel.
			/// </summary>
			internal virtual void AddWeight(int source, int target, int weight)
			{
				if (source < target)
				{
					int swap = target;
					target = source;
					source = swap;
					weight = -weight;
				}
				rAp6 sourceNode = nodes[source];
				rAp6 targetNode = nodes[target];
				zaldaNia.Algorithms.Edge edge = null;
				int current = 0;
				if (sourceNode.XApW() > 0)
				{
					fqJR cursor = sourceNode.BApE(null);
					while (cursor.vj5N())
					{
						zaldaNia.Algorithms.Edge candidate = cursor.SjnK;
						if (candidate.Target.Equals(targetNode))
						{
							edge = candidate;
							current = weights.GetInt(edge);
							break;
						}
						cursor.fj57();
					}
				}
				if (edge == null)
				{
					edge = graph.fjbV(sourceNode, targetNode);
				}
				weights.SetInt(edge, current + weight);
			}

			/// <summary>
			/// Normalize must run first so that edge direction carries the order and every weight
			/// is positive.
			/// </summary>
			internal virtual int[] ComputeOrder()
			{
				Normalize();
				return owner.ComputeOrder(graph, nodes, weights);
			}

			/// <summary>
			/// Drops edges whose weights cancelled to zero, and reverses negative ones with a
			/// positive weight. Example: 7→3 with -5 becomes 3→7 with 5.
			/// </summary>
			private void Normalize()
			{
				fqJR cursor = graph.Cjbp();
				while (cursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = cursor.SjnK;
					int weight = weights.GetInt(edge);
					if (weight == 0)
					{
						graph.kjbl(edge);
					}
					else if (weight < 0)
					{
						graph.ReverseEdge(edge);
						weights.SetInt(edge, -weight);
					}
					cursor.fj57();
				}
			}

			/// <summary>
			/// Dump for debugging, with a blank line between the forward and backward halves. Each
			/// edge is shown as a sign, a two-digit weight and its target, so -3 prints as "-03".
			/// </summary>
			public override string ToString()
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append("Edge Order Graph:\n");
				for (int i = 0; i < nodeCount; i++)
				{
					rAp6 node = nodes[i];
					if (i == nodeCount / 2)
					{
						stringBuilder.Append("\n");
					}
					stringBuilder.Append(node.ToString());
					fqJR cursor = node.BApE(null);
					while (cursor.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = cursor.SjnK;
						int weight = weights.GetInt(edge);
						if (weight < 0)
						{
							stringBuilder.Append("-");
						}
						else
						{
							stringBuilder.Append("+");
						}
						if (Math.Abs(weight) < 10)
						{
							stringBuilder.Append(0);
						}
						stringBuilder.Append(Math.Abs(weight));
						stringBuilder.Append(" (");
						stringBuilder.Append(edge.Target.ToString());
						stringBuilder.Append(")  ");
						cursor.fj57();
					}
					stringBuilder.Append("\n");
				}
				return stringBuilder.ToString();
			}
		}

		/// <summary>
		/// Holds the signed turn at each end of a segment. The caller adds the turns when the
		/// segment's end is near another segment and subtracts them for that segment's own ends.
		/// </summary>
		private class SegmentTurns
		{
			private int firstTurn;

			private int secondTurn;

			internal SegmentTurns(int firstTurn, int secondTurn)
			{
				this.firstTurn = firstTurn;
				this.secondTurn = secondTurn;
			}

			/// <summary>
			/// side is +1 for Right or cqSx, else -1. secondTurn looks at next when side is +1 and
			/// previous otherwise, and firstTurn looks at the other neighbour. Example: a Right
			/// segment with a Left next and no previous gives secondTurn -1 and firstTurn 0.
			/// </summary>
			internal SegmentTurns(ql7P previous, ql7P segment, ql7P next)
			{
				int side = GetSide(segment);
				int factor = 1;
				int signedSide = Multiply(side, factor);
				int turn = GetTurn(Select(signedSide, previous, next));
				secondTurn = signedSide * turn;
				factor = -1;
				signedSide = Multiply(side, factor);
				turn = GetTurn(Select(signedSide, previous, next));
				firstTurn = signedSide * turn;
			}

			private int GetSide(ql7P segment)
			{
				hqSe direction = segment.WjI7();
				if (hqSe.Right != direction)
				{
					if (hqSe.cqSx != direction)
					{
						return -1;
					}
					return 1;
				}
				return 1;
			}

			private ql7P Select(int side, ql7P previous, ql7P next)
			{
				if (side <= 0)
				{
					return previous;
				}
				return next;
			}

			private int Multiply(int value, int factor)
			{
				return value * factor;
			}

			/// <summary>
			/// A missing neighbour gives 0, Left or cqSx gives -1, and any other direction gives 1.
			/// </summary>
			private int GetTurn(ql7P segment)
			{
				if (segment != null)
				{
					hqSe direction = segment.WjI7();
					if (hqSe.Left != direction)
					{
						if (hqSe.cqSx != direction)
						{
							return 1;
						}
						return -1;
					}
					return -1;
				}
				return 0;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual int FirstTurn()
			{
				return firstTurn;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual int SecondTurn()
			{
				return secondTurn;
			}
		}

		private sealed class SegmentPair
		{
			internal readonly ql7P first;

			internal readonly ql7P second;

			private readonly gA4S owner;

			public SegmentPair(gA4S owner, ql7P first, ql7P second)
			{
				this.owner = owner;
				this.first = first;
				this.second = second;
			}

			/// <summary>
			/// Ordered equality: (a, b) and (b, a) differ, which is why Compare looks up both and
			/// negates the reversed hit.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (this == obj)
				{
					return true;
				}
				if (obj == null || GetType() != obj.GetType())
				{
					return false;
				}
				SegmentPair other = (SegmentPair)obj;
				if (!first.Equals(other.first))
				{
					return false;
				}
				return second.Equals(other.second);
			}

			public override int GetHashCode()
			{
				int hash = first.GetHashCode();
				return 31 * hash + second.GetHashCode();
			}
		}

		/// <summary>
		/// kind is 0 while an edge has one segment in the channel, 1 once more segments share
		/// firstSegment's WjI7, and 2 from the first differing WjI7 onward. It never drops back
		/// from 2.
		/// </summary>
		public sealed class EdgeSegmentInfo
		{
			internal sbyte kind;

			internal ql7P firstSegment;

			public EdgeSegmentInfo(ql7P segment)
			{
				kind = 0;
				firstSegment = segment;
			}

			/// <summary>
			/// The direction check runs before firstSegment may switch to the segment with the
			/// smaller lYVM, so it compares against the lowest segment seen so far.
			/// </summary>
			public void Add(ql7P segment)
			{
				if (firstSegment.WjI7() != segment.WjI7())
				{
					kind = 2;
				}
				else if (kind != 2)
				{
					kind = 1;
				}
				if (segment.lYVM() < firstSegment.lYVM())
				{
					firstSegment = segment;
				}
			}
		}
	}
}
