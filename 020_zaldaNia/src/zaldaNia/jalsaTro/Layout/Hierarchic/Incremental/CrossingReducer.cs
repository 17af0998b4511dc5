/*
 * Reorders the nodes inside each layer of a layered graph so that fewer edges cross between
 * neighboring layers. AssignLayerCoordinates copies the layers into private linked lists and
 * splits each same-layer edge through a temporary helper node. It then runs barycenter or median
 * sweeps (SweepLayers, repeated by FindBestOrdering) starting from a DFS-based order and from
 * randomized restarts, and keeps the order with the fewest counted crossings. Transposition of
 * adjacent nodes, bounded by sequence constraints, swimlanes and groups, refines each sweep and
 * the final result. All per-run state lives in instance fields that AssignLayerCoordinates fills
 * first and clears in its finally block, so the private helpers only work during that call and one
 * instance cannot serve two runs at once.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	using System;
	using System.Collections;
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Algorithms.Util;
	using zaldaNia.jalsaTro.Util;
	
	/// <summary>
	/// A <see cref="ILayerItemPlacer"/> implementation that orders the nodes within each layer
	/// so that the number of edge crossings between neighboring layers is reduced.
	/// The order is found by layer sweeps that sort the nodes by barycenter or median values,
	/// by randomized restarts and by swapping neighboring nodes (transposition).
	/// </summary>
	public class CrossingReducer : ILayerItemPlacer
	{
		/// <summary>
		/// Edge kind values. The methods below test the literals -1, 0, 1 and -2 directly, and
		/// those literals equal these constants; -2 (Blocked) is skipped by every kind-based
		/// tie-break and bucket subtraction.
		/// </summary>
		internal const sbyte Reversed = -1;
		internal const sbyte Neutral = 0;
		internal const sbyte Forward = 1;
		internal const sbyte Blocked = -2;
		
		/// <summary>
		/// If this property is enabled, neighboring nodes are swapped whenever this
		/// reduces the number of crossings.
		/// This property is enabled by default.
		/// </summary>
		virtual public bool TranspositionEnabled
		{
			get
			{
				return transpositionEnabled;
			}
			
			set
			{
				transpositionEnabled = value;
			}
			
		}
		
		/// <summary>
		/// Determines whether transposition is also performed while group layers are in use.
		/// This property is false by default.
		/// </summary>
		public virtual bool GroupTranspositionEnabled
		{
			get
			{
				return groupTranspositionEnabled;
			}
			
			set
			{
				groupTranspositionEnabled = value;
			}
			
		}
		
		/// <summary>
		/// Gets or sets whether barycenter or median values are used to order the nodes
		/// of a layer. Only the default mode and <see cref="BarycenterMode.Median"/> are accepted.
		/// </summary>
		public virtual BarycenterMode CrossingReductionMode
		{
			get
			{
				return (BarycenterMode) crossingReductionMode;
			}
			
			set
			{
				// Only two values pass: default(BarycenterMode) and Median. Anything else throws
				// before the field changes, so a bad value never reaches the sweep switches.
				if (value != default(BarycenterMode) && value != BarycenterMode.Median)
					throw new System.ArgumentException();
				// Stored as an sbyte that the sweep switches read directly: 0 selects
				// ComputeBarycenter and 1 selects ComputeMedian.
				crossingReductionMode = (sbyte) value;
			}
			
		}


		/// <summary>
		/// The desired number of random node ordering rounds performed during layout.
		/// The default number of iterations is 50.
		/// </summary>
		public virtual int RandomizationRounds
		{
			get
			{
				return randomizationRounds;
			}
			
			set
			{
				// Not range-checked. Zero or a negative value skips the randomized restarts,
				// because the restart loop only runs while round < randomizationRounds.
				randomizationRounds = value;
			}
			
		}
		
		/// <summary>
		/// The maximal time for the randomized improvement rounds in milliseconds. 
		/// </summary>
		/// <remarks>
		/// <p>
		/// The rounds stop as soon as this time has passed; the round that is running
		/// at that moment is still completed.
		/// The default is 10000ms.
		/// </p>
		/// </remarks>
		/// <value>the time limit in milliseconds.</value>
		public virtual long MaximalDuration
		{
			get
			{
				return maximalDuration;
			}
			
			set
			{
				// Compared against the milliseconds elapsed since AssignLayerCoordinates started.
				// The first FindBestOrdering always runs, and the time is only checked between
				// rounds.
				maximalDuration = value;
			}
			
		}
		
		
		/// <summary>
		/// Allocates the four per-edge kind and group arrays, sized by the current edge count so
		/// that the edges added through helper nodes get slots too. It then lets
		/// OrderingState.Create fill them. The arrays are kept in fields because the counting,
		/// transposition and barycenter code index them by edge index.
		/// </summary>
		private OrderingState CreateOrderingState(LayoutGraph graph, ILayerList glayers, IItemDataProvider ldp, int[] positions, int[] layerIndices)
		{
			sourceEdgeKinds = new sbyte[graph.EdgeCount];
			sourceEdgeGroups = new int[graph.EdgeCount];
			targetEdgeKinds = new sbyte[graph.EdgeCount];
			targetEdgeGroups = new int[graph.EdgeCount];
			return OrderingState.Create(graph, glayers, ldp, layerIndices, positions, sourceEdgeKinds, sourceEdgeGroups, targetEdgeKinds, targetEdgeGroups, 1, 0);
		}


		/// <summary>
		/// Builds the ordering state and then runs PropagateBlockedKind over every edge twice, once
		/// for each end. This carries kinds across helper nodes before SortLayersByDirection and
		/// the comparers read them.
		/// </summary>
		private OrderingState PrepareOrderingState(LayoutGraph graph, ILayerList glayers, IItemDataProvider ldp, int[] positions, int[] layerIndices)
		{
			OrderingState state = CreateOrderingState(graph, glayers, ldp, positions, layerIndices);
			zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = graph.CreateEdgeCursor();
			while (edgeCursor.Ok)
			{
				zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
				PropagateBlockedKind(edge, sourceEdgeKinds, targetEdgeKinds, layerIndices);
				PropagateBlockedKind(edge, targetEdgeKinds, sourceEdgeKinds, layerIndices);
				edgeCursor.Next();
			}
			return state;
		}


		/// <summary>
		/// Works on an edge whose kind at this end is -1 or 1 and whose target is a helper node
		/// (negative layer index). If the helper's other in-edge carries -2 in the opposite array,
		/// kinds are mirrored onto it. Example: kinds[e] = 1 and otherKinds[s] = -2 give
		/// otherKinds[e] = -1, otherKinds[s] = 1 and kinds[s] = -1. Edges into real nodes and kinds
		/// of 0 or -2 are left unchanged.
		/// </summary>
		private static void PropagateBlockedKind(zaldaNia.jalsaTro.Algorithms.Edge edge, sbyte[] kinds, sbyte[] otherKinds, int[] layerIndices)
		{
			int index = edge.Index;
			if (System.Math.Abs(kinds[index]) == 1)
			{
				if (layerIndices[edge.Target.Index] >= 0)
				{
					return;
				}
				// A helper reached as a target is entered by exactly its two split edges, so the
				// neighbor in its in-edge list is the other half of the same-layer edge.
				zaldaNia.jalsaTro.Algorithms.Edge sibling = (edge.NextInEdge == null) ? edge.PrevInEdge : edge.NextInEdge;
				int siblingIndex = sibling.Index;
				if (otherKinds[siblingIndex] == -2)
				{
					otherKinds[index] = (sbyte) (- kinds[index]);
					otherKinds[siblingIndex] = kinds[index];
					kinds[siblingIndex] = (sbyte) (- kinds[index]);
				}
			}
		}


		/// <summary>
		/// Gives every node a random integer coordinate, then sorts each node's in-edges by source
		/// coordinate and its out-edges by target coordinate. The later DFS in RandomizeLayerOrder
		/// therefore meets neighbors in a randomized order.
		/// </summary>
		private void SortEdgesRandomly(zaldaNia.jalsaTro.Algorithms.Graph graph, zaldaNia.jalsaTro.Algorithms.Util.ExtendedRandom random)
		{
			zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.CreateNodeCursor();
			while (nodeCursor.Ok)
			{
				nodeCoordinates[nodeCursor.Node.Index] = random.NextInt();
				nodeCursor.Next();
			}
			graph.SortEdges(new SourceCoordinateComparer(this), new TargetCoordinateComparer(this));
		}


		/// <summary>
		/// Total crossings over all pairs of neighboring layers. A graph with fewer than two layers
		/// yields 0.
		/// </summary>
		private int CountCrossings()
		{
			// The count comparers must order every edge list first, because the pairwise counting
			// walks the open-edge lists in that order.
			SortEdges(currentGraph, countInEdgeComparer, countOutEdgeComparer);
			int crossings = 0;
			// Pairs are visited from the bottom up: (n-2, n-1), then (n-3, n-2), and so on down to
			// (0, 1).
			int layerIndex = layerLists.Length - 1;
			while (layerIndex > 0)
			{
				crossings += CountCrossings(layerLists[layerIndex - 1], layerLists[layerIndex]);
				layerIndex--;
			}
			return crossings;
		}


		/// <summary>
		/// Counts crossings between two layers in one simultaneous scan. Each step handles the next
		/// upper node and the next lower node at the same index. An edge is opened by whichever
		/// endpoint is reached first and closed by the other, and each closing counts the open
		/// edges it passes. When one layer runs out, the rest of the other layer is processed
		/// alone.
		/// </summary>
		private int CountCrossings(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList upperLayer, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList lowerLayer)
		{
			zaldaNia.jalsaTro.Algorithms.LinkedNode upperCell = upperLayer.FirstCell;
			zaldaNia.jalsaTro.Algorithms.LinkedNode lowerCell = lowerLayer.FirstCell;
			// The four working lists are shared fields reused for every layer pair, so they are
			// emptied before each pair.
			openLowerEdges.Clear();
			openUpperEdges.Clear();
			upperSameLayerEdges.Clear();
			lowerSameLayerEdges.Clear();
			int crossings = 0;
			while (true)
			{
				if (upperCell != null)
				{
					if (lowerCell != null)
					{
						// Upper nodes open edges into openUpperEdges and close edges that lower
						// nodes opened in openLowerEdges. The lower call below uses the lists in
						// mirrored roles.
						crossings += CountUpperNodeCrossings((zaldaNia.jalsaTro.Algorithms.Node) upperCell.Info, openLowerEdges, upperSameLayerEdges, openUpperEdges);
						crossings += CountLowerNodeCrossings((zaldaNia.jalsaTro.Algorithms.Node) lowerCell.Info, openUpperEdges, lowerSameLayerEdges, openLowerEdges);
						upperCell = upperCell.Previous();
						lowerCell = lowerCell.Previous();
						continue;
					}
					crossings += CountUpperNodeCrossings((zaldaNia.jalsaTro.Algorithms.Node) upperCell.Info, openLowerEdges, upperSameLayerEdges, openUpperEdges);
					upperCell = upperCell.Previous();
					continue;
				}
				if (lowerCell == null)
				{
					break;
				}
				crossings += CountLowerNodeCrossings((zaldaNia.jalsaTro.Algorithms.Node) lowerCell.Info, openUpperEdges, lowerSameLayerEdges, openLowerEdges);
				lowerCell = lowerCell.Previous();
			}
			return crossings;
		}



		/// <summary>
		/// Processes the out-edges of one upper node. An edge whose cell is free (Info null) is
		/// opened. An edge whose cell is occupied was opened earlier by its lower end, and it is
		/// closed here while the open edges it must cross are counted. A helper edge whose cell is
		/// occupied closes a same-layer connection that an earlier node in this layer started.
		/// edgeCountBuckets is reset per node and counts, by kind, the edges this node has opened
		/// so far.
		/// </summary>
		private int CountUpperNodeCrossings(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList oppositeEdges, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList sameLayerEdges, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList ownEdges)
		{
			int position = nodePositions[node.Index];
			// Chained assignment: it clears all four kind buckets and starts the crossing count at
			// 0.
			int crossings = edgeCountBuckets[0] = edgeCountBuckets[1] = edgeCountBuckets[2] = edgeCountBuckets[3] = 0;
			for (zaldaNia.jalsaTro.Algorithms.Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				int edgeIndex = edge.Index;
				zaldaNia.jalsaTro.Algorithms.LinkedNode cell = edgeCells[edgeIndex];
				// A null Info marks a free cell. Setting Info to the edge marks it as open, and
				// resetting it to null on closing keeps that rule true.
				if (cell.Info == null)
				{
					// Target in a real layer: the edge crosses every same-layer connection
					// currently open on this side, then joins the open upper edges.
					if (nodeLayers[edge.Target.Index] >= 0)
					{
						crossings += sameLayerEdges.Count;
						ownEdges.AddLastCell(cell);
						cell.Info = edge;
					}
					else
					{
						// Target is a helper: the sibling's cell is placed in the same-layer list.
						// A later node in this layer reaches that sibling as one of its own
						// out-edges and closes it in the last branch.
						zaldaNia.jalsaTro.Algorithms.Edge sibling = (edge.NextInEdge == null) ? edge.PrevInEdge : edge.NextInEdge;
						zaldaNia.jalsaTro.Algorithms.LinkedNode siblingCell = edgeCells[sibling.Index];
						sameLayerEdges.AddLastCell(siblingCell);
						siblingCell.Info = sibling;
					}
					// The bucket index is kind + 2, so kinds -2, -1, 0 and 1 map to buckets 0, 1,
					// 2 and 3.
					edgeCountBuckets[sourceEdgeKinds[edgeIndex] + 2]++;
				}
				else if (nodeLayers[edge.Target.Index] >= 0)
				{
					// Closing an edge that its lower end opened. It crosses the open edges lying
					// on its Next() side in the lower list whose source is further along or whose
					// kind ranks higher. It also crosses every open upper edge and same-layer
					// connection.
					oppositeEdges.RemoveCell(cell);
					cell.Info = null;
					// A grouped edge (group > 0) counts every later open edge without any position
					// or kind test.
					if (sourceEdgeGroups[edgeIndex] > 0)
					{
						for (zaldaNia.jalsaTro.Algorithms.LinkedNode other = cell.Next(); other != null; other = other.Next())
						{
							crossings++;
						}
						crossings += ownEdges.Count;
						crossings += sameLayerEdges.Count;
					}
					else
					{
						sbyte kind = sourceEdgeKinds[edgeIndex];
						for (zaldaNia.jalsaTro.Algorithms.LinkedNode other = cell.Next(); other != null; other = other.Next())
						{
							zaldaNia.jalsaTro.Algorithms.Edge otherEdge = (zaldaNia.jalsaTro.Algorithms.Edge) other.Info;
							// Kind -2 disables the kind test, so only the source position decides.
							if (nodePositions[otherEdge.Source.Index] > position || (kind != -2 && sourceEdgeKinds[otherEdge.Index] > kind))
							{
								crossings++;
							}
						}
						// ownEdges includes the edges this node opened earlier in this loop. The
						// switch below takes back those with the same kind, since edges sharing
						// this endpoint and kind are not counted against each other. Example: two
						// kind-0 edges opened before give bucket 2 = 2, so 2 is subtracted.
						crossings += ownEdges.Count + sameLayerEdges.Count;
						switch (kind)
						{
							case -1:
								crossings -= edgeCountBuckets[1];
								break;
							case 0:
								crossings -= edgeCountBuckets[2];
								break;
							case 1:
								crossings -= edgeCountBuckets[3];
								break;
						}
					}
				}
				else
				{
					// The sibling cell of a same-layer connection opened by an earlier node in
					// this layer is closed here. Every entry on its Previous() side in the
					// same-layer list is counted as a crossing.
					sameLayerEdges.RemoveCell(cell);
					cell.Info = null;
					for (zaldaNia.jalsaTro.Algorithms.LinkedNode other = cell.Previous(); other != null; other = other.Previous())
					{
						crossings++;
					}
				}
			}
			return crossings;
		}


		/// <summary>
		/// Mirror of CountUpperNodeCrossings for a lower node. It walks in-edges, tests the source
		/// layer instead of the target layer, compares target positions, and uses the target-side
		/// kind and group arrays.
		/// </summary>
		private int CountLowerNodeCrossings(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList oppositeEdges, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList sameLayerEdges, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList ownEdges)
		{
			int position = nodePositions[node.Index];
			int crossings = edgeCountBuckets[0] = edgeCountBuckets[1] = edgeCountBuckets[2] = edgeCountBuckets[3] = 0;
			for (zaldaNia.jalsaTro.Algorithms.Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
			{
				int edgeIndex = edge.Index;
				zaldaNia.jalsaTro.Algorithms.LinkedNode cell = edgeCells[edgeIndex];
				if (cell.Info == null)
				{
					if (nodeLayers[edge.Source.Index] >= 0)
					{
						crossings += sameLayerEdges.Count;
						ownEdges.AddLastCell(cell);
						cell.Info = edge;
					}
					else
					{
						zaldaNia.jalsaTro.Algorithms.Edge sibling = (edge.NextOutEdge == null) ? edge.PrevOutEdge : edge.NextOutEdge;
						zaldaNia.jalsaTro.Algorithms.LinkedNode siblingCell = edgeCells[sibling.Index];
						sameLayerEdges.AddLastCell(siblingCell);
						siblingCell.Info = sibling;
					}
					edgeCountBuckets[targetEdgeKinds[edgeIndex] + 2]++;
				}
				else if (nodeLayers[edge.Source.Index] >= 0)
				{
					oppositeEdges.RemoveCell(cell);
					cell.Info = null;
					if (targetEdgeGroups[edgeIndex] > 0)
					{
						for (zaldaNia.jalsaTro.Algorithms.LinkedNode other = cell.Next(); other != null; other = other.Next())
						{
							crossings++;
						}
						crossings += ownEdges.Count + sameLayerEdges.Count;
					}
					else
					{
						sbyte kind = targetEdgeKinds[edgeIndex];
						for (zaldaNia.jalsaTro.Algorithms.LinkedNode other = cell.Next(); other != null; other = other.Next())
						{
							zaldaNia.jalsaTro.Algorithms.Edge otherEdge = (zaldaNia.jalsaTro.Algorithms.Edge) other.Info;
							if (nodePositions[otherEdge.Target.Index] > position || (kind != -2 && targetEdgeKinds[otherEdge.Index] > kind))
							{
								crossings++;
							}
						}
						crossings += ownEdges.Count + sameLayerEdges.Count;
						switch (kind)
						{
							case -1:
								crossings -= edgeCountBuckets[1];
								break;
							case 0:
								crossings -= edgeCountBuckets[2];
								break;
							case 1:
								crossings -= edgeCountBuckets[3];
								break;
						}
					}
				}
				else
				{
					sameLayerEdges.RemoveCell(cell);
					cell.Info = null;
					for (zaldaNia.jalsaTro.Algorithms.LinkedNode other = cell.Previous(); other != null; other = other.Previous())
					{
						crossings++;
					}
				}
			}
			return crossings;
		}


		/// <summary>
		/// Full transposition over all layers, from layer 0 to the last one.
		/// </summary>
		private sbyte Transpose(int[] positions)
		{
			return Transpose(0, layerLists.Length - 1, positions);
		}


		/// <summary>
		/// Repeats transposition sweeps over the given range of layers until no sweep lowers
		/// crossings. If firstLayer is greater than lastLayer, the layers are walked downward. Each
		/// layer's edge lists are sorted with the swap comparers before its pairs are compared. The
		/// returned flags are the OR of all TransposeLayer results.
		/// </summary>
		private sbyte Transpose(int firstLayer, int lastLayer, int[] positions)
		{
			sbyte result = 0;
			if (firstLayer > lastLayer)
			{
				bool changed = true;
				// The pre-decrement allows at most 19 sweeps even if improvements keep coming.
				int rounds = 20;
				while (changed && --rounds > 0)
				{
					changed = false;
					for (int i = firstLayer; i >= lastLayer; i--)
					{
						zaldaNia.jalsaTro.Algorithms.DoublyLinkedList layer = layerLists[i];
						SortLayerEdges(layer, swapInEdgeComparer, swapOutEdgeComparer);
						sbyte flags = TransposeLayer(layer, true, true, positions);
						// Only bit 4 (a swap that strictly lowered crossings) causes another
						// sweep. Tie swaps chosen by same-layer balance do not, so they cannot
						// keep the loop going.
						changed |= ((flags & 4) != 0);
						result |= flags;
					}
				}
			}
			else
			{
				bool changed = true;
				int rounds = 20;
				while (changed && --rounds > 0)
				{
					changed = false;
					for (int i = firstLayer; i <= lastLayer; i++)
					{
						zaldaNia.jalsaTro.Algorithms.DoublyLinkedList layer = layerLists[i];
						SortLayerEdges(layer, swapInEdgeComparer, swapOutEdgeComparer);
						sbyte flags = TransposeLayer(layer, true, true, positions);
						changed |= ((flags & 4) != 0);
						result |= flags;
					}
				}
			}
			return result;
		}


		/// <summary>
		/// Runs one pass over the adjacent pairs in list order and one in reverse order. It ORs
		/// their flags: 4 = a strict improvement, 2 = a swapped node had in-edges, 1 = a swapped
		/// node had out-edges.
		/// </summary>
		private sbyte TransposeLayer(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList layer, bool useInEdges, bool useOutEdges, int[] positions)
		{
			sbyte forwardFlags = TransposeForward(layer, useInEdges, useOutEdges, positions);
			sbyte backwardFlags = TransposeBackward(layer, useInEdges, useOutEdges, positions);
			return (sbyte) (forwardFlags | backwardFlags);
		}


		/// <summary>
		/// Walks the adjacent pairs starting at FirstCell and stepping with Previous(). The node in
		/// the later cell is called right. A swap exchanges the two nodes' positions and cell
		/// contents, so the pair after it then starts with the node that just moved.
		/// </summary>
		private sbyte TransposeForward(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList layer, bool useInEdges, bool useOutEdges, int[] positions)
		{
			bool changed = false;
			bool outChanged = false;
			bool inChanged = false;
			zaldaNia.jalsaTro.Algorithms.LinkedNode rightCell = layer.FirstCell;
			for (int i = 0; i < layer.Count - 1; i++)
			{
				zaldaNia.jalsaTro.Algorithms.LinkedNode leftCell = rightCell;
				rightCell = leftCell.Previous();
				zaldaNia.jalsaTro.Algorithms.Node left = (zaldaNia.jalsaTro.Algorithms.Node) leftCell.Info;
				zaldaNia.jalsaTro.Algorithms.Node right = (zaldaNia.jalsaTro.Algorithms.Node) rightCell.Info;
				// Sequence constraints take precedence. Lanes are only checked when no constraints
				// exist, and nodes in two different known lanes are never swapped.
				if (sequenceConstraints != null)
				{
					if (sequenceConstraints.IsOrdered(currentGraph, left, right))
					{
						continue;
					}
				}
				else if (laneIndices != null)
				{
					int leftLane = laneIndices[left.Index];
					int rightLane = laneIndices[right.Index];
					if (leftLane >= 0 && rightLane >= 0 && leftLane != rightLane)
					{
						continue;
					}
				}
				// With group layering active, only nodes of the same group may trade places, and a
				// pair is skipped if either node has Type 12 or 13 or has no node info.
				if (groupLayering.Active)
				{
					if (nodeInfos[right.Index] == null || nodeInfos[left.Index] == null || nodeInfos[left.Index].GroupNode != nodeInfos[right.Index].GroupNode)
					{
						continue;
					}
					sbyte leftType = (sbyte) nodeInfos[left.Index].Type;
					sbyte rightType = (sbyte) nodeInfos[right.Index].Type;
					if (leftType == 12 || leftType == 13 || rightType == 12 || rightType == 13)
					{
						continue;
					}
				}
				int crossings = 0;
				int swappedCrossings = 0;
				// Crossing counts are never negative. When only one edge direction is used and the
				// current order has 0 crossings, the swapped count is skipped and left at 0,
				// because no swap can beat 0.
				if (useInEdges)
				{
					crossings = CountInEdgeCrossings(left, right, positions);
					if (useOutEdges || crossings > 0)
					{
						swappedCrossings = CountInEdgeCrossings(right, left, positions);
					}
				}
				if (useOutEdges)
				{
					crossings += CountOutEdgeCrossings(left, right, positions);
					if (useInEdges || crossings > 0)
					{
						swappedCrossings += CountOutEdgeCrossings(right, left, positions);
					}
				}
				// Fewer crossings in the current order: keep it. More: swap. Equal: fall through
				// to the same-layer balance test.
				if (crossings < swappedCrossings)
				{
					continue;
				}
				if (crossings > swappedCrossings)
				{
					changed = true;
					int position = positions[left.Index];
					positions[left.Index] = positions[right.Index];
					positions[right.Index] = position;
					rightCell.Info = left;
					leftCell.Info = right;
					// Records which edge directions were touched, so that callers know which
					// neighbor edge lists may now be out of order.
					outChanged |= (left.OutDegree > 0 || right.OutDegree > 0);
					inChanged |= (left.InDegree > 0 || right.InDegree > 0);
					// After the swap, left is now the later node. UpdateEdgeOrder brings the edge
					// lists of both nodes back into comparer order.
					UpdateEdgeOrder(left, useInEdges ? swapInEdgeComparer : null, useOutEdges ? swapOutEdgeComparer : null, true);
					UpdateEdgeOrder(right, useInEdges ? swapInEdgeComparer : null, useOutEdges ? swapOutEdgeComparer : null, false);
					continue;
				}
				// Balance is the sum of signs of (neighbor position - node position) over
				// same-layer connections, ignoring the connection between the pair itself. The
				// pair is swapped if that sum gets smaller. In a full transposition (both
				// directions) the pair is also swapped when the sums are equal.
				int balance = CountSameLayerBalance(left, right, true, true, positions);
				int swappedBalance = CountSameLayerBalance(right, left, true, true, positions);
				if (swappedBalance < balance || (swappedBalance == balance && useInEdges && useOutEdges))
				{
					int position = positions[left.Index];
					positions[left.Index] = positions[right.Index];
					positions[right.Index] = position;
					rightCell.Info = left;
					leftCell.Info = right;
					outChanged |= (left.OutDegree > 0 || right.OutDegree > 0);
					inChanged |= (left.InDegree > 0 || right.InDegree > 0);
					UpdateEdgeOrder(left, useInEdges ? swapInEdgeComparer : null, useOutEdges ? swapOutEdgeComparer : null, true);
					UpdateEdgeOrder(right, useInEdges ? swapInEdgeComparer : null, useOutEdges ? swapOutEdgeComparer : null, false);
				}
			}
			// Packs the three flags as 4 | 2 | 1. For example, a strict improvement that touched
			// only in-edges returns 6.
			return (sbyte) ((changed ? 4 : 0) | (inChanged ? 2 : 0) | (outChanged ? 1 : 0));
		}



		/// <summary>
		/// Same pair test as TransposeForward, but it starts at LastCell and steps with Next(), so
		/// pairs are visited in the opposite order.
		/// </summary>
		private sbyte TransposeBackward(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList layer, bool useInEdges, bool useOutEdges, int[] positions)
		{
			bool changed = false;
			bool outChanged = false;
			bool inChanged = false;
			zaldaNia.jalsaTro.Algorithms.LinkedNode leftCell = layer.LastCell;
			for (int i = layer.Count - 2; i >= 0; i--)
			{
				zaldaNia.jalsaTro.Algorithms.LinkedNode rightCell = leftCell;
				leftCell = leftCell.Next();
				zaldaNia.jalsaTro.Algorithms.Node left = (zaldaNia.jalsaTro.Algorithms.Node) leftCell.Info;
				zaldaNia.jalsaTro.Algorithms.Node right = (zaldaNia.jalsaTro.Algorithms.Node) rightCell.Info;
				if (sequenceConstraints != null)
				{
					if (sequenceConstraints.IsOrdered(currentGraph, left, right))
					{
						continue;
					}
				}
				else if (laneIndices != null)
				{
					int leftLane = laneIndices[left.Index];
					int rightLane = laneIndices[right.Index];
					if (leftLane >= 0 && rightLane >= 0 && leftLane != rightLane)
					{
						continue;
					}
				}
				if (groupLayering.Active)
				{
					if (nodeInfos[right.Index] == null || nodeInfos[left.Index] == null || nodeInfos[right.Index].GroupNode != nodeInfos[left.Index].GroupNode)
					{
						continue;
					}
					sbyte leftType = (sbyte) nodeInfos[left.Index].Type;
					sbyte rightType = (sbyte) nodeInfos[right.Index].Type;
					if (leftType == 12 || leftType == 13 || rightType == 12 || rightType == 13)
					{
						continue;
					}
				}
				int crossings = 0;
				int swappedCrossings = 0;
				if (useInEdges)
				{
					crossings = CountInEdgeCrossings(left, right, positions);
					if (useOutEdges || crossings > 0)
					{
						swappedCrossings = CountInEdgeCrossings(right, left, positions);
					}
				}
				if (useOutEdges)
				{
					crossings += CountOutEdgeCrossings(left, right, positions);
					if (useInEdges || crossings > 0)
					{
						swappedCrossings += CountOutEdgeCrossings(right, left, positions);
					}
				}
				if (crossings < swappedCrossings)
				{
					continue;
				}
				if (crossings > swappedCrossings)
				{
					changed = true;
					int position = positions[left.Index];
					positions[left.Index] = positions[right.Index];
					positions[right.Index] = position;
					rightCell.Info = left;
					leftCell.Info = right;
					outChanged |= (left.OutDegree > 0 || right.OutDegree > 0);
					inChanged |= (left.InDegree > 0 || right.InDegree > 0);
					UpdateEdgeOrder(left, useInEdges ? swapInEdgeComparer : null, useOutEdges ? swapOutEdgeComparer : null, true);
					UpdateEdgeOrder(right, useInEdges ? swapInEdgeComparer : null, useOutEdges ? swapOutEdgeComparer : null, false);
					continue;
				}
				int balance = CountSameLayerBalance(left, right, true, true, positions);
				int swappedBalance = CountSameLayerBalance(right, left, true, true, positions);
				if (swappedBalance < balance || (swappedBalance == balance && useInEdges && useOutEdges))
				{
					int position = positions[left.Index];
					positions[left.Index] = positions[right.Index];
					positions[right.Index] = position;
					rightCell.Info = left;
					leftCell.Info = right;
					outChanged |= (left.OutDegree > 0 || right.OutDegree > 0);
					inChanged |= (left.InDegree > 0 || right.InDegree > 0);
					UpdateEdgeOrder(left, useInEdges ? swapInEdgeComparer : null, useOutEdges ? swapOutEdgeComparer : null, true);
					UpdateEdgeOrder(right, useInEdges ? swapInEdgeComparer : null, useOutEdges ? swapOutEdgeComparer : null, false);
				}
			}
			return (sbyte) ((changed ? 4 : 0) | (inChanged ? 2 : 0) | (outChanged ? 1 : 0));
		}


		/// <summary>
		/// Re-establishes comparer order in the node's own in-edge and out-edge lists after a swap,
		/// by rotating edges one at a time. Each ChangeEdge keeps the edge's place at its other
		/// endpoint by anchoring it next to its neighbor there. A null comparer or a degree below 2
		/// skips that side.
		/// </summary>
		private void UpdateEdgeOrder(zaldaNia.jalsaTro.Algorithms.Node node, System.Collections.IComparer inComparer, System.Collections.IComparer outComparer, bool movedRight)
		{
			if (movedRight)
			{
				// For the node that moved right, the last in-edge is moved to the front of the
				// in-edge list for as long as the comparer ranks the first in-edge after the last
				// one.
				if (inComparer != null && node.InDegree > 1)
				{
					zaldaNia.jalsaTro.Algorithms.Edge firstInEdge = node.FirstInEdge;
					zaldaNia.jalsaTro.Algorithms.Edge lastInEdge = node.LastInEdge;
					while (inComparer.Compare(firstInEdge, lastInEdge) > 0)
					{
						// The last edge in the source's out-list has no next edge, so it is
						// anchored After its previous edge instead of Before its next edge.
						if (lastInEdge.NextOutEdge == null)
						{
							currentGraph.ChangeEdge(lastInEdge, lastInEdge.PrevOutEdge, firstInEdge, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After, zaldaNia.jalsaTro.Algorithms.RelativePlacement.Before);
						}
						else
						{
							currentGraph.ChangeEdge(lastInEdge, lastInEdge.NextOutEdge, firstInEdge, zaldaNia.jalsaTro.Algorithms.RelativePlacement.Before, zaldaNia.jalsaTro.Algorithms.RelativePlacement.Before);
						}
						lastInEdge = node.LastInEdge;
					}
				}
				if (outComparer != null && node.OutDegree > 1)
				{
					zaldaNia.jalsaTro.Algorithms.Edge firstOutEdge = node.FirstOutEdge;
					zaldaNia.jalsaTro.Algorithms.Edge lastOutEdge = node.LastOutEdge;
					while (outComparer.Compare(firstOutEdge, lastOutEdge) > 0)
					{
						if (lastOutEdge.NextInEdge == null)
						{
							currentGraph.ChangeEdge(lastOutEdge, firstOutEdge, lastOutEdge.PrevInEdge, zaldaNia.jalsaTro.Algorithms.RelativePlacement.Before, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After);
						}
						else
						{
							currentGraph.ChangeEdge(lastOutEdge, firstOutEdge, lastOutEdge.NextInEdge, zaldaNia.jalsaTro.Algorithms.RelativePlacement.Before, zaldaNia.jalsaTro.Algorithms.RelativePlacement.Before);
						}
						lastOutEdge = node.LastOutEdge;
					}
				}
				return;
			}
			// For the node that moved left, the first in-edge is moved to the back instead, again
			// until the first in-edge no longer ranks after the last one.
			if (inComparer != null && node.InDegree > 1)
			{
				zaldaNia.jalsaTro.Algorithms.Edge lastInEdge = node.LastInEdge;
				zaldaNia.jalsaTro.Algorithms.Edge firstInEdge = node.FirstInEdge;
				while (inComparer.Compare(firstInEdge, lastInEdge) > 0)
				{
					if (firstInEdge.NextOutEdge == null)
					{
						currentGraph.ChangeEdge(firstInEdge, firstInEdge.PrevOutEdge, lastInEdge, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After);
					}
					else
					{
						currentGraph.ChangeEdge(firstInEdge, firstInEdge.NextOutEdge, lastInEdge, zaldaNia.jalsaTro.Algorithms.RelativePlacement.Before, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After);
					}
					firstInEdge = node.FirstInEdge;
				}
			}
			if (outComparer != null && node.OutDegree > 1)
			{
				zaldaNia.jalsaTro.Algorithms.Edge lastOutEdge = node.LastOutEdge;
				zaldaNia.jalsaTro.Algorithms.Edge firstOutEdge = node.FirstOutEdge;
				while (outComparer.Compare(firstOutEdge, lastOutEdge) > 0)
				{
					if (firstOutEdge.NextInEdge == null)
					{
						currentGraph.ChangeEdge(firstOutEdge, lastOutEdge, firstOutEdge.PrevInEdge, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After);
					}
					else
					{
						currentGraph.ChangeEdge(firstOutEdge, lastOutEdge, firstOutEdge.NextInEdge, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After, zaldaNia.jalsaTro.Algorithms.RelativePlacement.Before);
					}
					firstOutEdge = node.FirstOutEdge;
				}
			}
		}
		
	
		
		/// <summary>
		/// Sums the in-edge and out-edge balances selected by the two flags. TransposeForward and
		/// TransposeBackward always pass true for both.
		/// </summary>
		private int CountSameLayerBalance(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Node other, bool useInEdges, bool useOutEdges, int[] positions)
		{
			int balance = 0;
			if (useInEdges)
			{
				balance = CountInSameLayerBalance(node, other, positions);
			}
			if (useOutEdges)
			{
				balance += CountOutSameLayerBalance(node, other, positions);
			}
			return balance;
		}


		/// <summary>
		/// Balance over the same-layer connections that enter the node through a helper. Each
		/// neighbor after the node adds +1 and each neighbor before it adds -1. Example: neighbors
		/// at positions 5 and 1 around a node at position 3 give 0.
		/// </summary>
		private int CountInSameLayerBalance(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Node other, int[] positions)
		{
			int balance = 0;
			int position = positions[node.Index];
			for (zaldaNia.jalsaTro.Algorithms.Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
			{
				// A negative layer index marks a helper node.
				if (nodeLayers[edge.Source.Index] < 0)
				{
					// A helper that is the source of this edge has exactly two out-edges, so the
					// adjacent out-edge leads to the other end of the same-layer edge.
					zaldaNia.jalsaTro.Algorithms.Node neighbor = (edge.NextOutEdge == null) ? edge.PrevOutEdge.Target : edge.NextOutEdge.Target;
					// The edge between the two nodes being compared is left out, because its
					// direction flips with the swap anyway.
					if (neighbor != other)
					{
						int diff = positions[neighbor.Index] - position;
						balance += ((diff > 0) ? 1 : ((diff < 0) ? (- 1) : 0));
					}
				}
			}
			return balance;
		}


		/// <summary>
		/// Out-edge version of CountInSameLayerBalance, for helpers that are entered by two
		/// in-edges.
		/// </summary>
		private int CountOutSameLayerBalance(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Node other, int[] positions)
		{
			int balance = 0;
			int position = positions[node.Index];
			for (zaldaNia.jalsaTro.Algorithms.Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				if (nodeLayers[edge.Target.Index] < 0)
				{
					zaldaNia.jalsaTro.Algorithms.Node neighbor = (edge.NextInEdge == null) ? edge.PrevInEdge.Source : edge.NextInEdge.Source;
					if (neighbor != other)
					{
						int diff = positions[neighbor.Index] - position;
						balance += ((diff > 0) ? 1 : ((diff < 0) ? (- 1) : 0));
					}
				}
			}
			return balance;
		}


		/// <summary>
		/// Counts the crossings between the out-edges of left and right if left stands before
		/// right. Both out-edge lists must already be sorted with the swap comparers. The two lists
		/// are merged: passed counts the right edges already placed, and each left edge placed
		/// after them crosses all of them. Example: left targets at positions 1 and 3, right target
		/// at 2. The edge to 1 adds 0, the right edge passes, and the edge to 3 adds 1, for a total
		/// of 1.
		/// </summary>
		private int CountOutEdgeCrossings(zaldaNia.jalsaTro.Algorithms.Node left, zaldaNia.jalsaTro.Algorithms.Node right, int[] positions)
		{
			zaldaNia.jalsaTro.Algorithms.Edge leftEdge = left.FirstOutEdge;
			zaldaNia.jalsaTro.Algorithms.Edge rightEdge = right.FirstOutEdge;
			// passed holds the number of right edges merged before the current left edge.
			int passed = 0;
			int crossings = 0;
			while (leftEdge != null && rightEdge != null)
			{
				bool leftFirst = true;
				// Four cases follow: both edges go to real nodes; only right's edge goes to a
				// helper; left's edge goes to a helper and right's does not; both go to helpers.
				if (nodeLayers[leftEdge.Target.Index] >= 0)
				{
					if (nodeLayers[rightEdge.Target.Index] >= 0)
					{
						int leftPosition = positions[leftEdge.Target.Index];
						int rightPosition = positions[rightEdge.Target.Index];
						// On equal target positions the edges share a target. Target kinds break
						// the tie, then positive groups, and a -2 kind keeps left first.
						if (leftPosition != rightPosition)
						{
							leftFirst = leftPosition < rightPosition;
						}
						else
						{
							int leftIndex = leftEdge.Index;
							int rightIndex = rightEdge.Index;
							sbyte leftKind = targetEdgeKinds[leftIndex];
							sbyte rightKind = targetEdgeKinds[rightIndex];
							if (leftKind != -2 && rightKind != -2)
							{
								if (leftKind > rightKind)
								{
									leftFirst = false;
								}
								else if (leftKind == rightKind)
								{
									int leftGroup = targetEdgeGroups[leftIndex];
									int rightGroup = targetEdgeGroups[rightIndex];
									if (leftGroup != 0 && rightGroup != 0 && leftGroup > rightGroup)
									{
										leftFirst = false;
									}
								}
							}
						}
					}
					else
					{
						// Right's edge is a same-layer connection. If it leads back to left it is
						// skipped; otherwise its end in this layer is compared with left's
						// position.
						zaldaNia.jalsaTro.Algorithms.Node rightNeighbor = (rightEdge.NextInEdge == null) ? rightEdge.PrevInEdge.Source : rightEdge.NextInEdge.Source;
						if (rightNeighbor == left)
						{
							rightEdge = rightEdge.NextOutEdge;
							continue;
						}
						leftFirst = positions[rightNeighbor.Index] >= positions[left.Index];
					}
				}
				else
				{
					// Left's edge is a same-layer connection. leftBefore says whether its other
					// end lies before left in this layer.
					zaldaNia.jalsaTro.Algorithms.Edge leftSibling = (leftEdge.NextInEdge == null) ? leftEdge.PrevInEdge : leftEdge.NextInEdge;
					zaldaNia.jalsaTro.Algorithms.Node leftNeighbor = leftSibling.Source;
					if (leftNeighbor == right)
					{
						leftEdge = leftEdge.NextOutEdge;
						continue;
					}
					bool leftBefore = positions[leftNeighbor.Index] < positions[left.Index];
					if (nodeLayers[rightEdge.Target.Index] >= 0)
					{
						leftFirst = leftBefore;
					}
					else
					{
						zaldaNia.jalsaTro.Algorithms.Edge rightSibling = (rightEdge.NextInEdge == null) ? rightEdge.PrevInEdge : rightEdge.NextInEdge;
						zaldaNia.jalsaTro.Algorithms.Node rightNeighbor = rightSibling.Source;
						if (rightNeighbor == left)
						{
							rightEdge = rightEdge.NextOutEdge;
							continue;
						}
						bool rightBefore = positions[rightNeighbor.Index] < positions[right.Index];
						// For two same-layer connections pointing in different directions, the one
						// pointing backward comes first. If they point the same way, the farther
						// neighbor comes first, and on equal neighbors the source kinds and groups
						// decide in reversed sense.
						if (rightBefore != leftBefore)
						{
							leftFirst = leftBefore;
						}
						else
						{
							int distance = positions[leftNeighbor.Index] - positions[rightNeighbor.Index];
							if (distance != 0)
							{
								leftFirst = distance > 0;
							}
							else
							{
								int leftIndex = leftSibling.Index;
								int rightIndex = rightSibling.Index;
								sbyte leftKind = sourceEdgeKinds[leftIndex];
								sbyte rightKind = sourceEdgeKinds[rightIndex];
								if (leftKind != -2 && rightKind != -2)
								{
									if (leftKind < rightKind)
									{
										leftFirst = false;
									}
									else if (leftKind == rightKind)
									{
										int leftGroup = sourceEdgeGroups[leftIndex];
										int rightGroup = sourceEdgeGroups[rightIndex];
										if (leftGroup != 0 && rightGroup != 0 && leftGroup < rightGroup)
										{
											leftFirst = false;
										}
									}
								}
							}
						}
					}
				}
				// A left edge placed after passed right edges crosses all of them. A right edge
				// placed first raises passed for every later left edge.
				if (leftFirst)
				{
					crossings += passed;
					leftEdge = leftEdge.NextOutEdge;
				}
				else
				{
					passed++;
					rightEdge = rightEdge.NextOutEdge;
				}
			}
			// Once right's edges are used up, every remaining left edge crosses all passed right
			// edges, except the same-layer connection from left to right itself.
			if (passed > 0)
			{
				while (leftEdge != null)
				{
					if (nodeLayers[leftEdge.Target.Index] >= 0)
					{
						crossings += passed;
					}
					else
					{
						zaldaNia.jalsaTro.Algorithms.Node leftNeighbor = (leftEdge.NextInEdge == null) ? leftEdge.PrevInEdge.Source : leftEdge.NextInEdge.Source;
						if (leftNeighbor != right)
						{
							crossings += passed;
						}
					}
					leftEdge = leftEdge.NextOutEdge;
				}
			}
			return crossings;
		}


		/// <summary>
		/// In-edge mirror of CountOutEdgeCrossings. It merges the in-edge lists, compares source
		/// positions, and uses the source-side kinds for real edges and the target-side kinds for
		/// helper edges.
		/// </summary>
		private int CountInEdgeCrossings(zaldaNia.jalsaTro.Algorithms.Node left, zaldaNia.jalsaTro.Algorithms.Node right, int[] positions)
		{
			zaldaNia.jalsaTro.Algorithms.Edge leftEdge = left.FirstInEdge;
			zaldaNia.jalsaTro.Algorithms.Edge rightEdge = right.FirstInEdge;
			int passed = 0;
			int crossings = 0;
			while (leftEdge != null && rightEdge != null)
			{
				bool leftFirst = true;
				if (nodeLayers[leftEdge.Source.Index] >= 0)
				{
					if (nodeLayers[rightEdge.Source.Index] >= 0)
					{
						int leftPosition = positions[leftEdge.Source.Index];
						int rightPosition = positions[rightEdge.Source.Index];
						if (leftPosition != rightPosition)
						{
							leftFirst = leftPosition < rightPosition;
						}
						else
						{
							int leftIndex = leftEdge.Index;
							int rightIndex = rightEdge.Index;
							sbyte leftKind = sourceEdgeKinds[leftIndex];
							sbyte rightKind = sourceEdgeKinds[rightIndex];
							if (leftKind != -2 && rightKind != -2)
							{
								if (leftKind > rightKind)
								{
									leftFirst = false;
								}
								else if (leftKind == rightKind)
								{
									int leftGroup = sourceEdgeGroups[leftIndex];
									int rightGroup = sourceEdgeGroups[rightIndex];
									if (leftGroup != 0 && rightGroup != 0 && leftGroup > rightGroup)
									{
										leftFirst = false;
									}
								}
							}
						}
					}
					else
					{
						zaldaNia.jalsaTro.Algorithms.Node rightNeighbor = (rightEdge.NextOutEdge == null) ? rightEdge.PrevOutEdge.Target : rightEdge.NextOutEdge.Target;
						if (rightNeighbor == left)
						{
							rightEdge = rightEdge.NextInEdge;
							continue;
						}
						leftFirst = positions[rightNeighbor.Index] >= positions[left.Index];
					}
				}
				else
				{
					zaldaNia.jalsaTro.Algorithms.Edge leftSibling = (leftEdge.NextOutEdge == null) ? leftEdge.PrevOutEdge : leftEdge.NextOutEdge;
					zaldaNia.jalsaTro.Algorithms.Node leftNeighbor = leftSibling.Target;
					if (leftNeighbor == right)
					{
						leftEdge = leftEdge.NextInEdge;
						continue;
					}
					bool leftBefore = positions[leftNeighbor.Index] < positions[left.Index];
					if (nodeLayers[rightEdge.Source.Index] >= 0)
					{
						leftFirst = leftBefore;
					}
					else
					{
						zaldaNia.jalsaTro.Algorithms.Edge rightSibling = (rightEdge.NextOutEdge == null) ? rightEdge.PrevOutEdge : rightEdge.NextOutEdge;
						zaldaNia.jalsaTro.Algorithms.Node rightNeighbor = rightSibling.Target;
						if (rightNeighbor == left)
						{
							rightEdge = rightEdge.NextInEdge;
							continue;
						}
						bool rightBefore = positions[rightNeighbor.Index] < positions[right.Index];
						if (rightBefore != leftBefore)
						{
							leftFirst = leftBefore;
						}
						else
						{
							int distance = positions[leftNeighbor.Index] - positions[rightNeighbor.Index];
							if (distance != 0)
							{
								leftFirst = distance > 0;
							}
							else
							{
								int leftIndex = leftSibling.Index;
								int rightIndex = rightSibling.Index;
								sbyte leftKind = targetEdgeKinds[leftIndex];
								sbyte rightKind = targetEdgeKinds[rightIndex];
								if (leftKind != -2 && rightKind != -2)
								{
									if (leftKind < rightKind)
									{
										leftFirst = false;
									}
									else if (leftKind == rightKind)
									{
										int leftGroup = targetEdgeGroups[leftIndex];
										int rightGroup = targetEdgeGroups[rightIndex];
										if (leftGroup != 0 && rightGroup != 0 && leftGroup < rightGroup)
										{
											leftFirst = false;
										}
									}
								}
							}
						}
					}
				}
				if (leftFirst)
				{
					crossings += passed;
					leftEdge = leftEdge.NextInEdge;
				}
				else
				{
					passed++;
					rightEdge = rightEdge.NextInEdge;
				}
			}
			if (passed > 0)
			{
				while (leftEdge != null)
				{
					if (nodeLayers[leftEdge.Source.Index] >= 0)
					{
						crossings += passed;
					}
					else
					{
						zaldaNia.jalsaTro.Algorithms.Node leftNeighbor = (leftEdge.NextOutEdge == null) ? leftEdge.PrevOutEdge.Target : leftEdge.NextOutEdge.Target;
						if (leftNeighbor != right)
						{
							crossings += passed;
						}
					}
					leftEdge = leftEdge.NextInEdge;
				}
			}
			return crossings;
		}

	
		/// <summary>
		/// Orders the nodes within each layer of the specified graph so that the number
		/// of edge crossings between neighboring layers is reduced.
		/// </summary>
		/// <param name="graph">the input graph.</param>
		/// <param name="glayers">
		/// the layers of the input graph; their node order is replaced by the computed order.
		/// </param>
		/// <param name="ldp">data provider for additional node and edge information.</param>
		/// <param name="itemFactory">the factory used to reroute edges between nodes of the same layer.</param>
		public virtual void AssignLayerCoordinates(LayoutGraph graph, ILayerList glayers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
			// Both managers are fetched through graph data providers under the layerer's keys.
			// groupLayering is used without a null check, so that provider must supply an
			// instance. A null SequenceConstraints means no constraints apply.
			groupLayering = (GroupLayeringManager) graph.GetDataProvider(GroupedIncrementalLayerer.ContextDpKey).Get(graph);
			sequenceConstraints = (SequenceConstraints) graph.GetDataProvider(GroupedIncrementalLayerer.ConstraintSupportDpKey).Get(graph);
			// Private linked copies of the layers. The results are only written back into glayers
			// after the finally block.
			layerLists = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList[glayers.Size()];
			int maxDegree = 0;
			zaldaNia.jalsaTro.Util.IList helperNodes = new ObjectList();
			int cellCount = 0;
			// Sums the same-layer edge cells over all nodes. Half of that sum is reserved for
			// helper nodes, one per same-layer edge when each such edge has a cell at both of its
			// ends.
			for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.CreateNodeCursor(); nodeCursor.Ok; nodeCursor.Next())
			{
				INodeInfo nodeInfo = ldp.GetNodeData(nodeCursor.Node);
				cellCount += nodeInfo.CellCount();
			}
			// nodeLayers holds the layer index for layer nodes and -(layer + 1) for helpers.
			// nodePositions holds the position within the layer. Both are indexed by node index.
			nodeLayers = new int[graph.N + cellCount / 2];
			nodePositions = new int[graph.N + cellCount / 2];
			// Node infos are only cached when group layering is active, because only the
			// transposition group checks read them.
			if (groupLayering.Active)
			{
				nodeInfos = new INodeInfo[graph.N + cellCount / 2];
				for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.CreateNodeCursor(); nodeCursor.Ok; nodeCursor.Next())
				{
					INodeInfo nodeInfo = ldp.GetNodeData(nodeCursor.Node);
					nodeInfos[nodeCursor.Node.Index] = nodeInfo;
				}
			}
			for (int i = 0; i < glayers.Size(); i++)
			{
				layerLists[i] = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
				int position = 0;
				// Walks each row from FirstCell through Previous(), numbering nodes 0, 1, 2, ...
				// in that order.
				for (zaldaNia.jalsaTro.Algorithms.LinkedNode cell = glayers.GetRow(i).List.FirstCell; cell != null; cell = cell.Previous())
				{
					zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node) cell.Info;
					INodeInfo nodeInfo = ldp.GetNodeData(node);
					if (nodeInfo.CellCount() > 0)
					{
						for (zaldaNia.jalsaTro.Algorithms.LinkedNode edgeCell = nodeInfo.FirstSameLayerEdgeCell; edgeCell != null; edgeCell = edgeCell.Previous())
						{
							zaldaNia.jalsaTro.Algorithms.Edge edge = (zaldaNia.jalsaTro.Algorithms.Edge) edgeCell.Info;
							IEdgeData edgeData = ldp.GetEdgeData(edge);
							// Each same-layer edge is handled only at its source, so it gets
							// exactly one helper node.
							if (edge.Source != node)
							{
								continue;
							}
							// The helper takes part in counting and barycenters but not in any
							// layer list. It is removed in the finally block.
							zaldaNia.jalsaTro.Algorithms.Node helperNode = graph.CreateNode();
							helperNodes.Add(helperNode);
							// The factory's RedirectEdge and ReconnectEdge calls route the edge
							// through the helper, in a different order for upper and lower
							// same-layer edges. The degree of the neighbor end is noted for the
							// median buffer.
							if (edgeData.UpperSameLayerEdge)
							{
								itemFactory.RedirectEdge(helperNode, node, edge, false, true);
								itemFactory.ReconnectEdge(helperNode, edge.Target, edge, false, true);
								maxDegree = System.Math.Max(maxDegree, edge.Target.InDegree);
							}
							else
							{
								itemFactory.ReconnectEdge(node, helperNode, edge, true, false);
								itemFactory.RedirectEdge(edge.Target, helperNode, edge, true, false);
								maxDegree = System.Math.Max(maxDegree, edge.Target.OutDegree);
							}
							// Once any helper exists, maxDegree is at least 2.
							maxDegree = System.Math.Max(2, maxDegree);
							nodePositions[helperNode.Index] = -1;
							// Example: a helper made while reading layer 0 gets -1 and one made in
							// layer 3 gets -4. The value is negative even for layer 0, so a test
							// for >= 0 separates real nodes from helpers.
							nodeLayers[helperNode.Index] = -(i + 1);
						}
					}
					maxDegree = System.Math.Max(maxDegree, System.Math.Max(node.InDegree, node.OutDegree));
					layerLists[i].AddLast(node);
					nodePositions[node.Index] = position;
					nodeLayers[node.Index] = i;
					position++;
				}
			}
			openLowerEdges = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
			openUpperEdges = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
			upperSameLayerEdges = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
			lowerSameLayerEdges = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
			nodeBuffer = new zaldaNia.jalsaTro.Algorithms.Node[graph.NodeCount];
			nodeCoordinates = new float[graph.NodeCount];
			// One detached list cell per edge. AddFirst followed by Pop creates the cell and
			// unlinks it again, so CountCrossings can move the cells between its open lists
			// without allocating.
			edgeCells = new zaldaNia.jalsaTro.Algorithms.LinkedNode[graph.E];
			zaldaNia.jalsaTro.Algorithms.DoublyLinkedList cellPool = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
			for (int i = graph.E - 1; i >= 0; i--)
			{
				edgeCells[i] = cellPool.AddFirst(null);
				cellPool.Pop();
			}
			// Holds one value per incident edge of a node. maxDegree covers every layer node and
			// the helper ends recorded above.
			medianBuffer = new float[maxDegree + 2];
			nodeComparer = new NodeCoordinateComparer(nodeCoordinates);
			// Kinds must be ready before SortLayersByDirection reads them. The helper nodes must
			// exist before this call so that the edge arrays cover the split edges.
			OrderingState state = PrepareOrderingState(graph, glayers, ldp, nodePositions, nodeLayers);
			// Initial order: nodes whose edges have only kind 1 first, then mixed or neutral ones,
			// then those with only kind -1.
			SortLayersByDirection(graph, layerLists, nodePositions);
			// Sequence constraints and lanes exclude each other. Lanes are only tried when there
			// are no constraints, and both re-sort every layer into an order they accept.
			if (sequenceConstraints != null)
			{
				coordinateScales = new int[graph.NodeCount];
				coordinateOffsets = new int[graph.NodeCount];
				sequenceConstraints.Prepare(graph, ldp, false);
				sequenceConstraints.GetCoordinateRanges(graph, coordinateOffsets, coordinateScales);
				System.Collections.IComparer constraintComparer = sequenceConstraints.GetComparer(graph, layerLists, nodePositions);
				for (int i = 0; i < layerLists.Length; i++)
				{
					SortLayer(layerLists[i], nodePositions, constraintComparer);
				}
			}
			else if (TryAssignLanes(graph, layerLists, ldp))
			{
				// Orders nodes by lane index. It is also reused by RandomizeLayerOrder and the
				// finally block.
				laneComparer = new OrderingState.NodeNumberComparer(laneIndices);
				for (int i = 0; i < layerLists.Length; i++)
				{
					SortLayer(layerLists[i], nodePositions, laneComparer);
				}
			}
			// currentGraph is read by the transposition and counting helpers; it is set here and
			// cleared in the finally block.
			currentGraph = graph;
			try
			{
				// Sweeps sort by the full comparers, while transposition uses the primary
				// comparers. Note the reversed boolean between GetComparer and GetPrimaryComparer
				// for in-edges and out-edges.
				layerInEdgeComparer = state.GetComparer(true);
				layerOutEdgeComparer = state.GetComparer(false);
				swapOutEdgeComparer = state.GetPrimaryComparer(true);
				swapInEdgeComparer = state.GetPrimaryComparer(false);
				countInEdgeComparer = layerInEdgeComparer;
				countOutEdgeComparer = layerOutEdgeComparer;
				long startTime = MathUtils.CurrentTimeMillis();
				// A fixed seed makes the same input always produce the same ordering.
				zaldaNia.jalsaTro.Algorithms.Util.ExtendedRandom random = new zaldaNia.jalsaTro.Algorithms.Util.ExtendedRandom(666L);
				// A null random makes RandomizeLayerOrder start the DFS at the first node of the
				// first layer and skips the random edge shuffle, which gives the deterministic
				// baseline.
				RandomizeLayerOrder(graph, layerLists, nodePositions, null);
				groupLayering.ComputeLayerPositions(layerLists, nodePositions, true);
				int[] bestPositions = new int[nodePositions.Length];
				// The baseline result sets the first best value. Its positions are copied so that
				// later restarts can only replace it with a strictly better ordering.
				int bestCrossings = FindBestOrdering(random);
				CopyPositions(nodePositions, bestPositions);
				// Restarts only run when time remains and crossings are still above 0.
				if (MathUtils.CurrentTimeMillis() - startTime < maximalDuration && bestCrossings > 0)
				{
					for (int round = 0; round < randomizationRounds && bestCrossings > 0 && MathUtils.CurrentTimeMillis() - startTime < maximalDuration; round++)
					{
						// Rounds alternate in pairs: round & 3 of 0 or 1 uses a random DFS order,
						// and 2 or 3 uses random coordinates. Example: round 5 gives 1 (DFS) and
						// round 6 gives 2 (coordinates).
						if ((round & 3) < 2)
						{
							RandomizeLayerOrder(graph, layerLists, nodePositions, random);
						}
						else
						{
							if (laneIndices != null)
							{
								for (int i = 0; i < layerLists.Length; i++)
								{
									for (zaldaNia.jalsaTro.Algorithms.LinkedNode cell = layerLists[i].FirstCell; cell != null; cell = cell.Previous())
									{
										zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node) cell.Info;
										int index = node.Index;
										int lane = laneIndices[index];
										if (lane >= 0)
										{
											// Lane nodes get lane + 1 times 2 plus a random
											// fraction. Lane 0 falls in [2, 3) and lane 1 in [4,
											// 5), so a sort keeps the lanes apart and shuffles
											// only within a lane.
											nodeCoordinates[index] = random.NextFloat() + (lane + 1) * 2;
										}
										else
										{
											// Nodes without a lane are spread over the whole range
											// [0, (laneCount + 1) * 2).
											nodeCoordinates[index] = random.NextFloat() * (layerLaneCounts[i] + 1) * 2f;
										}
									}
								}
							}
							else if (sequenceConstraints != null)
							{
								for (int i = 0; i < nodeCoordinates.Length; i++)
								{
									// Each node draws a coordinate inside its own range, offset
									// plus a random fraction of its scale, as reported by the
									// sequence constraints.
									nodeCoordinates[i] = random.NextFloat() * coordinateScales[i] + coordinateOffsets[i];
								}
							}
							else
							{
								for (int i = 0; i < nodeCoordinates.Length; i++)
								{
									nodeCoordinates[i] = random.NextFloat();
								}
							}
							for (int i = 0; i < layerLists.Length; i++)
							{
								SortLayer(layerLists[i], nodePositions, nodeComparer);
							}
						}
						// The group manager recomputes positions for the new order before the
						// sweeps run.
						groupLayering.ComputeLayerPositions(layerLists, nodePositions, true);
						int crossings = FindBestOrdering(random);
						if (crossings < bestCrossings)
						{
							CopyPositions(nodePositions, bestPositions);
							bestCrossings = crossings;
						}
					}
					// Reinstates the best ordering found across all restarts, since the last
					// restart may have been worse.
					RestorePositions(bestPositions);
				}
				// One final full transposition on the chosen order. Unlike the sweeps, it runs
				// even while group layering is active.
				if (transpositionEnabled)
				{
					Transpose(nodePositions);
				}
			}
			finally
			{
				// Runs even after an exception. It re-sorts the layers into constraint or lane
				// order, and removes the helper nodes so that the graph keeps only its own nodes.
				if (sequenceConstraints != null)
				{
					System.Collections.IComparer constraintComparer = sequenceConstraints.GetComparer(graph, layerLists, nodePositions);
					for (int i = 0; i < layerLists.Length; i++)
					{
						SortLayer(layerLists[i], nodePositions, constraintComparer);
					}
					sequenceConstraints.Restore(graph, ldp, false);
				}
				else if (laneComparer != null)
				{
					for (int i = 0; i < layerLists.Length; i++)
					{
						SortLayer(layerLists[i], nodePositions, laneComparer);
					}
				}
				for (int i = 0; i < helperNodes.Count; i++)
				{
					graph.RemoveNode((zaldaNia.jalsaTro.Algorithms.Node) helperNodes.Get(i));
				}
				// Drops all per-run arrays and comparers. layerLists and groupLayering stay set
				// because the write-back below still needs them.
				currentGraph = null;
				nodePositions = null;
				nodeLayers = null;
				upperSameLayerEdges = null;
				lowerSameLayerEdges = null;
				openLowerEdges = null;
				openUpperEdges = null;
				nodeCoordinates = null;
				edgeCells = null;
				medianBuffer = null;
				nodeBuffer = null;
				sourceEdgeKinds = null;
				targetEdgeKinds = null;
				nodeComparer = null;
				sourceEdgeGroups = null;
				targetEdgeGroups = null;
				layerInEdgeComparer = null;
				layerOutEdgeComparer = null;
				swapOutEdgeComparer = null;
				swapInEdgeComparer = null;
				countInEdgeComparer = null;
				countOutEdgeComparer = null;
				laneComparer = null;
				laneIndices = null;
			}
			// Only reached when no exception escaped. The computed order replaces each row's order
			// in glayers.
			if (layerLists != null)
			{
				for (int i = 0; i < glayers.Size(); i++)
				{
					glayers.GetRow(i).SetSameLayerEdges(layerLists[i]);
				}
				groupLayering.ComputeLayerPositions(glayers);
			}
			layerLists = null;
			groupLayering = null;	
		}


		/// <summary>
		/// Gives each node a direction from the kinds at its own end of its edges: 1 if only kind 1
		/// occurs, -1 if only kind -1 occurs, and 0 if neither or both occur. Every layer is then
		/// sorted by that direction.
		/// </summary>
		private void SortLayersByDirection(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList[] layers, int[] positions)
		{
			int[] directions = new int[positions.Length];
			for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.CreateNodeCursor(); nodeCursor.Ok; nodeCursor.Next())
			{
				zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
				int direction = 0;
				// Seeing both -1 and 1 sets direction to -3, which ends the loop early. The value
				// is then stored as 0.
				for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = node.CreateEdgeCursor(); edgeCursor.Ok && direction > -3; edgeCursor.Next())
				{
					zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
					sbyte kind = (edge.Source == node) ? sourceEdgeKinds[edge.Index] : targetEdgeKinds[edge.Index];
					if (kind == -1)
					{
						direction = (direction == 1) ? -3 : -1;
					}
					else if (kind == 1)
					{
						direction = (direction == -1) ? -3 : 1;
					}
				}
				directions[node.Index] = (direction < -1) ? 0 : direction;
			}
			// The comparer swaps its arguments, so nodes with the larger direction sort ahead.
			System.Collections.IComparer comparer = new NodePositionComparer(directions);
			for (int i = 0; i < layers.Length; i++)
			{
				SortLayer(layers[i], positions, comparer);
			}
		}
		
		
		/// <summary>
		/// Reads each layer node's lane index from its node data. Lanes are only enabled when at
		/// least one node has a lane and the largest index is above 0. Nodes without a lane keep
		/// -1. On failure both lane fields are cleared, so later lane tests see null.
		/// </summary>
		internal virtual bool TryAssignLanes(zaldaNia.jalsaTro.Algorithms.Graph graph, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList[] layers, IItemDataProvider ldp)
		{
			int[] lanes = new int[graph.N];
			int index = 0;
			while (index < lanes.Length)
			{
				lanes[index] = -1;
				index++;
			}
			int laneNodeCount = 0;
			int maxLane = -1;
			for (int i = 0; i < layers.Length; i++)
			{
				zaldaNia.jalsaTro.Algorithms.DoublyLinkedList layer = layers[i];
				for (zaldaNia.jalsaTro.Algorithms.LinkedNode cell = layer.FirstCell; cell != null; cell = cell.Previous())
				{
					zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node)cell.Info;
					LaneKey lane = ldp.GetNodeData(node).Context;
					if (lane != null)
					{
						laneNodeCount++;
						// A single lane with index 0 gives maxLane = 0, so lanes stay off.
						int laneIndex = lane.ComputedLaneIndex;
						lanes[node.Index] = laneIndex;
						maxLane = System.Math.Max(maxLane, laneIndex);
					}
				}
			}
			if (laneNodeCount > 0 && maxLane > 0)
			{
				laneIndices = lanes;
				layerLaneCounts = new int[layers.Length];
				for (int i = 0; i < layerLaneCounts.Length; i++)
				{
					// Every layer starts with maxLane as its lane count. The group manager may
					// change these counts per layer.
					layerLaneCounts[i] = maxLane;
				}
				if (groupLayering != null && groupLayering.Active)
				{
					groupLayering.AssignSwimlaneIndices(layers, lanes, layerLaneCounts);
				}
				return true;
			}
			laneIndices = null;
			layerLaneCounts = null;
			return false;
		}

		/// <summary>
		/// Rebuilds every layer in the order a DFS discovers its nodes, then assigns new positions.
		/// With a random generator the DFS starts at a random node and meets neighbors in shuffled
		/// order; with null it starts at the first node of the first layer.
		/// </summary>
		internal virtual void RandomizeLayerOrder(zaldaNia.jalsaTro.Algorithms.Graph graph, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList[] layers, int[] nodePositions, zaldaNia.jalsaTro.Algorithms.Util.ExtendedRandom random)
		{
			zaldaNia.jalsaTro.Algorithms.Node startNode = null;
			zaldaNia.jalsaTro.Algorithms.LinkedNode[] cells = new zaldaNia.jalsaTro.Algorithms.LinkedNode[graph.N];
			int[] layerNumbers = new int[graph.N];
			for (int i = 0; i < layers.Length; i++)
			{
				zaldaNia.jalsaTro.Algorithms.DoublyLinkedList layer = layers[i];
				// Takes the first node of the first layer whose First is not null.
				if (startNode == null)
				{
					startNode = (zaldaNia.jalsaTro.Algorithms.Node) layer.First;
				}
				for (zaldaNia.jalsaTro.Algorithms.LinkedNode cell = layer.FirstCell; cell != null; cell = cell.Previous())
				{
					zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node) cell.Info;
					cells[node.Index] = cell;
					// Layer numbers are stored plus one, so 0 marks nodes outside every layer
					// (helper nodes), which the DFS ignores.
					layerNumbers[node.Index] = i + 1;
				}
			}
			if (random != null)
			{
				// The start node is the skip-th node in cursor order. That may be a helper node,
				// since helpers are graph nodes too.
				int skip = random.NextInt(graph.N);
				for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.CreateNodeCursor(); nodeCursor.Ok; nodeCursor.Next())
				{
					if (skip == 0)
					{
						startNode = nodeCursor.Node;
						break;
					}
					skip--;
				}
				SortEdgesRandomly(graph, random);
				// Positions are zeroed because the DFS reorder makes the old values meaningless.
				VectorNormalizer.Fill(nodePositions, 0);
			}
			// Sorts in-edges by target-side kind and out-edges by source-side kind before the DFS
			// walks them.
			graph.SortEdges(new OrderingState.EdgeKindComparer(targetEdgeKinds), new OrderingState.EdgeKindComparer(sourceEdgeKinds));
			// Undirected DFS. Each discovered node's cell moves to the end of its layer, so a
			// layer's final order is its discovery order.
			zaldaNia.jalsaTro.Algorithms.Dfs dfs = new LayerRankingDfs(cells, layerNumbers, layers);
			dfs.DirectedMode = false;
			dfs.LookFurtherMode = true;
			dfs.Start(graph, startNode);
			// Constraint and lane orders take precedence over the DFS order. Without them the DFS
			// order is simply numbered from 0.
			if (sequenceConstraints != null)
			{
				System.Collections.IComparer constraintComparer = sequenceConstraints.GetComparer(graph, layers, nodePositions);
				for (int i = 0; i < layers.Length; i++)
				{
					SortLayer(layers[i], nodePositions, constraintComparer);
				}
			}
			else if (laneComparer != null)
			{
				for (int i = 0; i < layers.Length; i++)
				{
					SortLayer(layers[i], nodePositions, laneComparer);
				}
			}
			else
			{
				for (int i = 0; i < layers.Length; i++)
				{
					AssignPositions(layers[i], nodePositions);
				}
			}
		}


		/// <summary>
		/// Repeats sweeps from the current order, alternating between the two modes from a random
		/// first mode. It stops after 2 worse sweeps, after 6 sweeps that only tie the best count,
		/// or at 0 crossings. It returns the best crossing count and leaves the layers in the
		/// matching order.
		/// </summary>
		private int FindBestOrdering(zaldaNia.jalsaTro.Algorithms.Util.ExtendedRandom random)
		{
			zaldaNia.jalsaTro.Algorithms.AlgorithmException.ThrowIfDebug();
			bool improved = false;
			int best = int.MaxValue;
			int current = int.MaxValue;
			int[] bestPositions = new int[nodePositions.Length];
			// 0 starts the sweep in the upper half of the layers and 1 in the lower half; each
			// sweep toggles the mode.
			int mode = random.NextInt(2);
			int equalRounds = 0;
			int worseRounds = 0;
			while (worseRounds < 2 && equalRounds < 6 && best > 0)
			{
				current = SweepLayers(mode, random);
				if (current < best)
				{
					best = current;
					improved = true;
					CopyPositions(nodePositions, bestPositions);
				}
				else if (current == best)
				{
					equalRounds++;
				}
				else
				{
					worseRounds++;
				}
				mode = (mode + 1) % 2;
			}
			// The layers are restored only when the last sweep ended worse than the best one.
			// After an equal sweep, the current order already has the best count.
			if (improved && current > best)
			{
				RestorePositions(bestPositions);
			}
			return best;
		}


		/// <summary>
		/// Sorts the in-edges and out-edges of every node in one layer. Either comparer may be null
		/// to leave that side untouched.
		/// </summary>
		private void SortLayerEdges(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList layer, System.Collections.IComparer inComparer, System.Collections.IComparer outComparer)
		{
			if (inComparer == null && outComparer == null)
			{
				return;
			}
			for (zaldaNia.jalsaTro.Algorithms.LinkedNode cell = layer.FirstCell; cell != null; cell = cell.Previous())
			{
				zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node) cell.Info;
				if (inComparer != null)
				{
					node.SortInEdges(inComparer);
				}
				if (outComparer != null)
				{
					node.SortOutEdges(outComparer);
				}
			}
		}

		/// <summary>
		/// Sorts the edge lists of the whole graph, unless both comparers are null.
		/// </summary>
		private void SortEdges(zaldaNia.jalsaTro.Algorithms.Graph graph, System.Collections.IComparer inComparer, System.Collections.IComparer outComparer)
		{
			if (inComparer != null || outComparer != null)
			{
				graph.SortEdges(inComparer, outComparer);
			}
		}


		/// <summary>
		/// One sweep: keeps a start layer fixed, reorders the layers above it from the bottom
		/// neighbor upward, then the layers below it from the top neighbor downward. It optionally
		/// transposes and then returns the total crossings.
		/// </summary>
		private int SweepLayers(int mode, zaldaNia.jalsaTro.Util.Random random)
		{
			int startLayer = 0;
			switch (mode)
			{
			case 0:
				// Mode 0 picks from the first half of the layers. Example with 6 layers:
				// NextInt(6) / 2 gives 0, 1 or 2.
				startLayer = random.NextInt(layerLists.Length) / 2;
				break;
			case 1:
				// Mode 1 picks from the second half. With 6 layers, (6 + 0..5) / 2 gives 3, 4 or
				// 5.
				startLayer = (layerLists.Length + random.NextInt(layerLists.Length)) / 2;
				break;
			case 2:
				startLayer = random.NextInt(layerLists.Length);
				break;
			}
			groupLayering.RemoveLayerAt(startLayer);
			// Each layer above the start is ordered by its out-edge neighbors in layer i + 1,
			// which has already been placed.
			for (int i = startLayer - 1; i >= 0; i--)
			{
				ComputeLowerBarycenters(layerLists, i, nodePositions);
			}
			// Each layer below the start is ordered by its in-edge neighbors in layer i - 1.
			for (int i = startLayer + 1; i < layerLists.Length; i++)
			{
				ComputeUpperBarycenters(layerLists, i, nodePositions);
			}
			// Transposition runs inside sweeps only without group layering, unless
			// GroupTranspositionEnabled allows it.
			if (transpositionEnabled && (!groupLayering.Active || groupTranspositionEnabled))
			{
				Transpose(nodePositions);
			}
			return CountCrossings();
		}


		/// <summary>
		/// Reorders one layer by the barycenter or median of its in-edge neighbors in layer
		/// layerIndex - 1. Lanes, sequence constraints or the group manager then adjust the values,
		/// and an in-edge-only transposition may follow.
		/// </summary>
		internal virtual void ComputeUpperBarycenters(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList[] layers, int layerIndex, int[] nodePosition)
		{
			zaldaNia.jalsaTro.Algorithms.DoublyLinkedList neighborLayer = layers[layerIndex - 1];
			zaldaNia.jalsaTro.Algorithms.DoublyLinkedList layer = layers[layerIndex];
			int neighborCount = neighborLayer.Count;
			int count = layer.Count;
			float maxCoordinate = 1f;
			for (zaldaNia.jalsaTro.Algorithms.LinkedNode cell = layer.FirstCell; cell != null; cell = cell.Previous())
			{
				zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node) cell.Info;
				int index = node.Index;
				switch (crossingReductionMode)
				{
				case 0:
					nodeCoordinates[index] = ComputeBarycenter(node, count, false, neighborCount, nodePosition);
					break;
				case 1:
					nodeCoordinates[index] = ComputeMedian(node, count, false, neighborCount, nodePosition);
					break;
				}
				// Tie-breaker: adds the old position divided by 200 times the neighbor layer size,
				// so equal values keep their previous order. Example: 5 neighbors and old position
				// 3 add 3 / 1000 = 0.003.
				nodeCoordinates[index] += (float) nodePosition[index] / (float) (neighborCount * 200);
				if (laneIndices != null)
				{
					int lane = laneIndices[index];
					if (lane >= 0)
					{
						// Moves each lane into its own band (lane + 1) * (2 * neighborCount + 2)
						// wide, so a sort never mixes lanes. Example: with 5 neighbors, lane 0
						// adds 12 and lane 1 adds 24.
						nodeCoordinates[index] += (lane + 1) * ((neighborCount + 1) * 2);
					}
					else
					{
						// Nodes without a lane are stretched across all lane bands, so they may
						// land among any lane.
						nodeCoordinates[index] = 2f * nodeCoordinates[index] * (layerLaneCounts[layerIndex] + 1);
					}
				}
				if (maxCoordinate < nodeCoordinates[index])
				{
					maxCoordinate = nodeCoordinates[index];
				}
			}
			// maxCoordinate is at least 1. Dividing by it maps each value into about [0, 1], which
			// is then placed inside the node's allowed coordinate range.
			if (sequenceConstraints != null)
			{
				for (zaldaNia.jalsaTro.Algorithms.LinkedNode cell = layer.FirstCell; cell != null; cell = cell.Previous())
				{
					int index = ((zaldaNia.jalsaTro.Algorithms.Node) cell.Info).Index;
					// Example: value 2 with maximum 4, scale 10 and offset 30 gives 2 / 4 * 10 +
					// 30 = 35.
					nodeCoordinates[index] = nodeCoordinates[index] / maxCoordinate * coordinateScales[index] + coordinateOffsets[index];
				}
			}
			if (groupLayering.Active)
			{
				groupLayering.SortLayer(layer, layerIndex, nodeCoordinates, nodePosition, true);
			}
			else
			{
				SortLayer(layer, nodePosition, nodeComparer);
			}
			// Only this layer's in-edges are sorted and transposed. Afterwards the neighbor
			// layer's out-edges are sorted again, because they are ordered by positions in this
			// layer, which may have changed.
			if (transpositionEnabled && (!groupLayering.Active || groupTranspositionEnabled))
			{
				SortLayerEdges(layer, swapInEdgeComparer, null);
				TransposeLayer(layer, true, false, nodePosition);
				SortLayerEdges(neighborLayer, null, layerOutEdgeComparer);
			}
		}


		/// <summary>
		/// Mirror of ComputeUpperBarycenters that uses out-edge neighbors in layer layerIndex + 1,
		/// transposes only by out-edges and afterwards sorts the neighbor layer's in-edges again.
		/// </summary>
		internal virtual void ComputeLowerBarycenters(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList[] layers, int layerIndex, int[] nodePosition)
		{
			zaldaNia.jalsaTro.Algorithms.DoublyLinkedList neighborLayer = layers[layerIndex + 1];
			zaldaNia.jalsaTro.Algorithms.DoublyLinkedList layer = layers[layerIndex];
			int neighborCount = neighborLayer.Count;
			int count = layer.Count;
			float maxCoordinate = 1f;
			for (zaldaNia.jalsaTro.Algorithms.LinkedNode cell = layer.FirstCell; cell != null; cell = cell.Previous())
			{
				zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node) cell.Info;
				int index = node.Index;
				switch (crossingReductionMode)
				{
				case 0:
					nodeCoordinates[index] = ComputeBarycenter(node, count, true, neighborCount, nodePosition);
					break;
				case 1:
					nodeCoordinates[index] = ComputeMedian(node, count, true, neighborCount, nodePosition);
					break;
				}
				nodeCoordinates[index] += (float) nodePosition[index] / (float) (neighborCount * 200);
				if (laneIndices != null)
				{
					int lane = laneIndices[index];
					if (lane >= 0)
					{
						nodeCoordinates[index] += (lane + 1) * ((neighborCount + 1) * 2);
					}
					else
					{
						nodeCoordinates[index] = 2f * nodeCoordinates[index] * (layerLaneCounts[layerIndex] + 1);
					}
				}
				if (maxCoordinate < nodeCoordinates[index])
				{
					maxCoordinate = nodeCoordinates[index];
				}
			}
			if (sequenceConstraints != null)
			{
				for (zaldaNia.jalsaTro.Algorithms.LinkedNode cell = layer.FirstCell; cell != null; cell = cell.Previous())
				{
					int index = ((zaldaNia.jalsaTro.Algorithms.Node) cell.Info).Index;
					nodeCoordinates[index] = nodeCoordinates[index] / maxCoordinate * coordinateScales[index] + coordinateOffsets[index];
				}
			}
			if (groupLayering.Active)
			{
				groupLayering.SortLayer(layer, layerIndex, nodeCoordinates, nodePosition, false);
			}
			else
			{
				SortLayer(layer, nodePosition, nodeComparer);
			}
			if (transpositionEnabled && (!groupLayering.Active || groupTranspositionEnabled))
			{
				SortLayerEdges(layer, null, swapOutEdgeComparer);
				TransposeLayer(layer, false, true, nodePosition);
				SortLayerEdges(neighborLayer, layerInEdgeComparer, null);
			}
		}
		
		
		/// <summary>
		/// Median of the neighbor values of a node along its out-edges or in-edges, used when
		/// CrossingReductionMode is Median. Each value is shifted by 0.3 toward its edge kind plus
		/// 0.01 per group number.
		/// </summary>
		private float ComputeMedian(zaldaNia.jalsaTro.Algorithms.Node node, int layerCount, bool useOutEdges, int neighborCount, int[] positions)
		{
			int count = 0;
			if (useOutEdges)
			{
				for (zaldaNia.jalsaTro.Algorithms.Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					int targetIndex = edge.Target.Index;
					float value;
					// An edge into a real node contributes the target's position. An edge into a
					// helper stands for a same-layer edge and contributes the other end's position
					// in this layer, rescaled to the neighbor layer's size.
					if (nodeLayers[targetIndex] >= 0)
					{
						value = positions[targetIndex];
					}
					else
					{
						zaldaNia.jalsaTro.Algorithms.Node neighbor = (edge.NextInEdge == null) ? edge.PrevInEdge.Source : edge.NextInEdge.Source;
						// Rescaling maps 0..layerCount-1 onto 0..neighborCount-1. Example:
						// position 2 in a layer of 5 with 9 neighbors gives 8 * 2 / 4 = 4.
						value = (float)((neighborCount - 1) * positions[neighbor.Index]) / (float) (layerCount - 1);
					}
					// Kind 1 pushes the value up by 0.3 and kind -1 pulls it down by 0.3, so edges
					// with equal positions still sort by kind.
					if (targetEdgeKinds != null)
					{
						int edgeIndex = edge.Index;
						switch (targetEdgeKinds[edgeIndex])
						{
						case -1:
							value -= 0.3f;
							break;
						case 1:
							value += 0.3f;
							break;
						}
						value += targetEdgeGroups[edgeIndex] * 0.01f;
					}
					medianBuffer[count] = value;
					count++;
				}
			}
			else
			{
				for (zaldaNia.jalsaTro.Algorithms.Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					int sourceIndex = edge.Source.Index;
					float value;
					if (nodeLayers[sourceIndex] >= 0)
					{
						value = positions[sourceIndex];
					}
					else
					{
						zaldaNia.jalsaTro.Algorithms.Node neighbor = (edge.NextOutEdge == null) ? edge.PrevOutEdge.Target : edge.NextOutEdge.Target;
						value = positions[neighbor.Index];
					}
					if (sourceEdgeKinds != null)
					{
						int edgeIndex = edge.Index;
						switch (sourceEdgeKinds[edgeIndex])
						{
						case -1:
							value -= 0.3f;
							break;
						case 1:
							value += 0.3f;
							break;
						}
						value += sourceEdgeGroups[edgeIndex] * 0.01f;
					}
					medianBuffer[count] = value;
					count++;
				}
			}
			// A node with no edges on this side keeps its own position, rescaled to the neighbor
			// layer.
			if (count == 0)
			{
				return (float)((neighborCount - 1) * positions[node.Index]) / (float) (layerCount - 1);
			}
			// Only the first count entries are sorted. The buffer is reused between nodes and may
			// hold older values beyond them.
			Array.Sort(medianBuffer, 0, count);
			int middle = count >> 1;
			if (count % 2 == 1)
			{
				return medianBuffer[middle];
			}
			// Two values: their mean. One value or any odd count: the middle value.
			if (count == 2)
			{
				return (medianBuffer[0] + medianBuffer[1]) * 0.5f;
			}
			// For even counts above 2, the two middle values are weighted by the spread of the
			// opposite half, so the result leans toward the more tightly packed side. Example: [1,
			// 2, 6, 7, 8, 20] gives spreads 5 and 13 and (6 * 13 + 7 * 5) / 18 ≈ 6.28.
			float leftSpan = medianBuffer[middle - 1] - medianBuffer[0];
			float rightSpan = medianBuffer[count - 1] - medianBuffer[middle];
			if (leftSpan == 0f && rightSpan == 0f)
			{
				return (medianBuffer[middle - 1] + medianBuffer[middle]) * 0.5f;
			}
			return (medianBuffer[middle - 1] * rightSpan + medianBuffer[middle] * leftSpan) / (leftSpan + rightSpan);
		}


		/// <summary>
		/// Barycenter (mean) of the neighbor values along out-edges or in-edges, with the same kind
		/// and group shifts as ComputeMedian. Edges to helpers contribute the rescaled position of
		/// the same-layer partner, and the sibling's kind and group are applied with the opposite
		/// sign.
		/// </summary>
		private float ComputeBarycenter(zaldaNia.jalsaTro.Algorithms.Node node, int layerCount, bool useOutEdges, int neighborCount, int[] positions)
		{
			float sum = 0f;
			int degree = useOutEdges ? node.OutDegree : node.InDegree;
			// Nodes with no edges on this side keep their own rescaled position.
			if (degree == 0)
			{
				return (float)((neighborCount - 1) * positions[node.Index]) / (float) (layerCount - 1);
			}
			if (useOutEdges)
			{
				for (zaldaNia.jalsaTro.Algorithms.Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					int targetIndex = edge.Target.Index;
					if (nodeLayers[targetIndex] >= 0)
					{
						sum += positions[targetIndex];
						if (targetEdgeKinds != null)
						{
							switch (targetEdgeKinds[edge.Index])
							{
							case -1:
								sum -= 0.3f;
								break;
							case 1:
								sum += 0.3f;
								break;
							}
							sum += targetEdgeGroups[edge.Index] * 0.01f;
						}
					}
					else
					{
						// The helper's other in-edge starts at the same-layer partner, and the
						// partner's position is rescaled into the neighbor layer range.
						zaldaNia.jalsaTro.Algorithms.Edge sibling = (edge.NextInEdge == null) ? edge.PrevInEdge : edge.NextInEdge;
						sum += (float)((neighborCount - 1) * positions[sibling.Source.Index]) / (float) (layerCount - 1);
						if (sourceEdgeKinds != null)
						{
							switch (sourceEdgeKinds[sibling.Index])
							{
							case -1:
								sum += 0.3f;
								break;
							case 1:
								sum -= 0.3f;
								break;
							}
							sum -= sourceEdgeGroups[sibling.Index] * 0.01f;
						}
					}
				}
			}
			else
			{
				for (zaldaNia.jalsaTro.Algorithms.Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					int sourceIndex = edge.Source.Index;
					if (nodeLayers[sourceIndex] >= 0)
					{
						sum += positions[sourceIndex];
						if (sourceEdgeKinds != null)
						{
							switch (sourceEdgeKinds[edge.Index])
							{
							case 1:
								sum += 0.3f;
								break;
							case -1:
								sum -= 0.3f;
								break;
							}
							sum += sourceEdgeGroups[edge.Index] * 0.01f;
						}
					}
					else
					{
						zaldaNia.jalsaTro.Algorithms.Edge sibling = (edge.NextOutEdge == null) ? edge.PrevOutEdge : edge.NextOutEdge;
						sum += (float)((neighborCount - 1) * positions[sibling.Target.Index]) / (float) (layerCount - 1);
						if (targetEdgeKinds != null)
						{
							switch (targetEdgeKinds[sibling.Index])
							{
							case 1:
								sum -= 0.3f;
								break;
							case -1:
								sum += 0.3f;
								break;
							}
							sum -= targetEdgeGroups[sibling.Index] * 0.01f;
						}
					}
				}
			}
			// The degree includes the helper edges, so every edge counts once in the mean.
			return sum / degree;
		}

		/// <summary>
		/// Numbers the nodes of a layer 0, 1, 2, ... in list order starting at FirstCell.
		/// </summary>
		private void AssignPositions(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList layer, int[] positions)
		{
			int position = 0;
			zaldaNia.jalsaTro.Algorithms.LinkedNode cell = layer.FirstCell;
			while (cell != null)
			{
				positions[((zaldaNia.jalsaTro.Algorithms.Node) cell.Info).Index] = position++;
				cell = cell.Previous();
			}
		}


		private void CopyPositions(int[] source, int[] destination)
		{
			System.Array.Copy(source, 0, destination, 0, source.Length);
		}


		/// <summary>
		/// Copies the saved positions back and rebuilds every layer to match them. Each layer's
		/// saved positions must be exactly 0..count-1.
		/// </summary>
		private void RestorePositions(int[] savedPositions)
		{
			CopyPositions(savedPositions, nodePositions);
			for (int i = 0; i < layerLists.Length; i++)
			{
				ReorderLayer(layerLists[i], nodePositions);
			}
		}


		/// <summary>
		/// Places each node of the layer into nodeBuffer at its position, then rewrites the cells
		/// in that order. nodeBuffer is sized by node count, so any position below that fits.
		/// </summary>
		private void ReorderLayer(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList layer, int[] positions)
		{
			zaldaNia.jalsaTro.Algorithms.LinkedNode firstCell = layer.FirstCell;
			while (firstCell != null)
			{
				zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node) firstCell.Info;
				nodeBuffer[positions[node.Index]] = node;
				firstCell = firstCell.Previous();
			}
			int position = 0;
			for (zaldaNia.jalsaTro.Algorithms.LinkedNode cell = layer.FirstCell; cell != null; cell = cell.Previous())
			{
				cell.Info = nodeBuffer[position];
				position++;
			}
		}


		/// <summary>
		/// Copies the layer into nodeBuffer, sorts the buffer with the comparer, writes it back
		/// into the same cells and renumbers the positions from 0. The cell objects stay in place
		/// and only their Info changes.
		/// </summary>
		private void SortLayer(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList layer, int[] positions, System.Collections.IComparer comparer)
		{
			int position = 0;
			for (zaldaNia.jalsaTro.Algorithms.LinkedNode cell = layer.FirstCell; cell != null; cell = cell.Previous())
			{
				nodeBuffer[position] = (zaldaNia.jalsaTro.Algorithms.Node) cell.Info;
				position++;
			}
			zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Sort(nodeBuffer, 0, layer.Count, comparer);
			position = 0;
			for (zaldaNia.jalsaTro.Algorithms.LinkedNode cell = layer.FirstCell; cell != null; cell = cell.Previous())
			{
				zaldaNia.jalsaTro.Algorithms.Node node = nodeBuffer[position];
				cell.Info = node;
				positions[node.Index] = position;
				position++;
			}
		}
		
		private bool groupTranspositionEnabled;
		private System.Collections.IComparer nodeComparer;
		private sbyte crossingReductionMode;
		/// <summary>
		/// Per-node sort key for SortLayer and the edge comparers, holding barycenters, medians or
		/// random values depending on the step.
		/// </summary>
		private float[] nodeCoordinates;
		private float[] medianBuffer;
		private zaldaNia.jalsaTro.Algorithms.Node[] nodeBuffer;
		private int[] coordinateScales;
		private int[] coordinateOffsets;
		/// <summary>
		/// One reusable list cell per edge index; Info is null while the edge is not open in
		/// CountCrossings.
		/// </summary>
		private zaldaNia.jalsaTro.Algorithms.LinkedNode[] edgeCells;
		private zaldaNia.jalsaTro.Algorithms.DoublyLinkedList openLowerEdges;
		private zaldaNia.jalsaTro.Algorithms.DoublyLinkedList openUpperEdges;
		private zaldaNia.jalsaTro.Algorithms.DoublyLinkedList upperSameLayerEdges;
		private zaldaNia.jalsaTro.Algorithms.DoublyLinkedList lowerSameLayerEdges;
		/// <summary>
		/// Kind of each edge at its source end and at its target end, indexed by edge index and
		/// filled through OrderingState.
		/// </summary>
		private sbyte[] sourceEdgeKinds;
		private sbyte[] targetEdgeKinds;
		private int[] sourceEdgeGroups;
		private int[] targetEdgeGroups;
		private System.Collections.IComparer layerInEdgeComparer;
		private System.Collections.IComparer layerOutEdgeComparer;
		private System.Collections.IComparer swapOutEdgeComparer;
		private System.Collections.IComparer swapInEdgeComparer;
		private System.Collections.IComparer countInEdgeComparer;
		private System.Collections.IComparer countOutEdgeComparer;
		private LayoutGraph currentGraph;
		private zaldaNia.jalsaTro.Algorithms.DoublyLinkedList[] layerLists;
		/// <summary>
		/// Layer index of each node, or -(layer + 1) for helper nodes.
		/// </summary>
		private int[] nodeLayers;
		/// <summary>
		/// Current position of each node within its layer list; helpers start at -1.
		/// </summary>
		private int[] nodePositions;
		/// <summary>
		/// Lane index per node, with -1 for nodes without a lane. It is null when lanes are off.
		/// </summary>
		internal int[] laneIndices;
		internal int[] layerLaneCounts;
		internal System.Collections.IComparer laneComparer;
		private SequenceConstraints sequenceConstraints;
		private GroupLayeringManager groupLayering;
		private INodeInfo[] nodeInfos;
		/// <summary>
		/// Counts by kind + 2 of the edges a node has opened so far during one CountCrossings step.
		/// </summary>
		internal readonly int[] edgeCountBuckets;
		private int randomizationRounds = 50;
		private bool transpositionEnabled = true;
		private long maximalDuration = 10000L;
		/// <summary>
		/// Only the bucket array is allocated here. Everything else is created per run in
		/// AssignLayerCoordinates.
		/// </summary>
		public CrossingReducer()
		{
			edgeCountBuckets = new int[4];
		}
		
		/// <summary>
		/// Orders edges by the current nodeCoordinates value of their sources. It reads the owner's
		/// field on every call, so it follows later changes to the coordinates.
		/// </summary>
		private sealed class SourceCoordinateComparer : System.Collections.IComparer
		{
			private readonly CrossingReducer owner;
			public SourceCoordinateComparer(CrossingReducer owner)
			{
				this.owner = owner;
			}
			public int Compare(object a, object b)
			{
				return zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Compare(owner.nodeCoordinates[((zaldaNia.jalsaTro.Algorithms.Edge) a).Source.Index], owner.nodeCoordinates[((zaldaNia.jalsaTro.Algorithms.Edge) b).Source.Index]);
			}
		}
		
		/// <summary>
		/// Orders edges by the current nodeCoordinates value of their targets.
		/// </summary>
		private sealed class TargetCoordinateComparer : System.Collections.IComparer
		{
			private readonly CrossingReducer owner;
			public TargetCoordinateComparer(CrossingReducer owner)
			{
				this.owner = owner;
			}
			public int Compare(object a, object b)
			{
				return zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Compare(owner.nodeCoordinates[((zaldaNia.jalsaTro.Algorithms.Edge) a).Target.Index], owner.nodeCoordinates[((zaldaNia.jalsaTro.Algorithms.Edge) b).Target.Index]);
			}
		}
		
		/// <summary>
		/// Orders nodes by an integer rank per node index, highest rank first.
		/// </summary>
		private sealed class NodePositionComparer : System.Collections.IComparer
		{
			private readonly int[] ranks;
			public NodePositionComparer(int[] ranks)
			{
				this.ranks = ranks;
			}
			public int Compare(object o1, object o2)
			{
				zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node) o1;
				zaldaNia.jalsaTro.Algorithms.Node node2 = (zaldaNia.jalsaTro.Algorithms.Node) o2;
				// The arguments are passed in reverse, which puts the larger rank ahead.
				return zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Compare(ranks[node2.Index], ranks[node.Index]);
			}
		}
		
		/// <summary>
		/// DFS that rebuilds layer orders. Every discovered node is appended to the end of its own
		/// layer, so each layer ends up in discovery order. Nodes with layer number 0 are skipped.
		/// </summary>
		private sealed class LayerRankingDfs : zaldaNia.jalsaTro.Algorithms.Dfs
		{
			private readonly zaldaNia.jalsaTro.Algorithms.LinkedNode[] cells;
			private readonly int[] layerNumbers;
			private readonly zaldaNia.jalsaTro.Algorithms.DoublyLinkedList[] layers;
			public LayerRankingDfs(zaldaNia.jalsaTro.Algorithms.LinkedNode[] cells, int[] layerNumbers, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList[] layers)
			{
				this.cells = cells;
				this.layerNumbers = layerNumbers;
				this.layers = layers;
			}
			/// <summary>
			/// Removing the cell and appending it again keeps the same cell object, which the cells
			/// array still refers to.
			/// </summary>
			protected override void OnNodeDiscovered(zaldaNia.jalsaTro.Algorithms.Node v, int dfsNum)
			{
				zaldaNia.jalsaTro.Algorithms.LinkedNode cell = cells[v.Index];
				int layerIndex = layerNumbers[v.Index] - 1;
				if (layerIndex >= 0)
				{
					zaldaNia.jalsaTro.Algorithms.DoublyLinkedList layer = layers[layerIndex];
					layer.RemoveCell(cell);
					layer.AddLastCell(cell);
				}
			}
		}
		
		/// <summary>
		/// Orders nodes by ascending value in the coordinate array it was given. The array is
		/// shared, not copied, so new values apply without a new comparer.
		/// </summary>
		internal sealed class NodeCoordinateComparer : System.Collections.IComparer
		{
			internal readonly float[] coordinates;
			internal NodeCoordinateComparer(float[] coordinates)
			{
				this.coordinates = coordinates;
			}
			public int Compare(object o1, object o2)
			{
				return zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Compare(coordinates[((zaldaNia.jalsaTro.Algorithms.Node) o1).Index], coordinates[((zaldaNia.jalsaTro.Algorithms.Node) o2).Index]);
			}
		}

		/// <summary>
		/// Orders edges by their first kind, then by first group (any positive group before none,
		/// ascending among positives), then by target position, then by the second kind and group
		/// in the same way. It returns 0 only when all of these tie.
		/// </summary>
		internal sealed class TargetEdgeOrderComparer : System.Collections.IComparer
		{
			internal readonly sbyte[] firstKinds;
			internal readonly sbyte[] secondKinds;
			internal readonly int[] firstGroups;
			internal readonly int[] secondGroups;
			internal readonly int[] positions;
			internal TargetEdgeOrderComparer(int[] positions, sbyte[] firstKinds, int[] firstGroups, sbyte[] secondKinds, int[] secondGroups)
			{
				this.positions = positions;
				this.firstKinds = firstKinds;
				this.secondKinds = secondKinds;
				this.firstGroups = firstGroups;
				this.secondGroups = secondGroups;
			}
			public int Compare(object o1, object o2)
			{
				zaldaNia.jalsaTro.Algorithms.Edge edge = (zaldaNia.jalsaTro.Algorithms.Edge) o1;
				zaldaNia.jalsaTro.Algorithms.Edge edge2 = (zaldaNia.jalsaTro.Algorithms.Edge) o2;
				int index = edge.Index;
				int index2 = edge2.Index;
				int kind = firstKinds[index];
				int kind2 = firstKinds[index2];
				int result = zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Compare(kind, kind2);
				if (result != 0)
				{
					return result;
				}
				int group = firstGroups[index];
				int group2 = firstGroups[index2];
				// Positive groups come first and sort ascending. Edges with group 0 or below tie
				// here and fall through to the position test.
				if (group > 0)
				{
					if (group2 > 0)
					{
						return zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Compare(group, group2);
					}
					return - 1;
				}
				if (group2 > 0)
				{
					return 1;
				}
				// Only reached when kinds and group status are equal.
				int positionResult = zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Compare(positions[edge.Target.Index], positions[edge2.Target.Index]);
				if (positionResult != 0)
				{
					return positionResult;
				}
				int secondKind = secondKinds[index];
				int secondKind2 = secondKinds[index2];
				int kindResult = zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Compare(secondKind, secondKind2);
				if (kindResult != 0)
				{
					return kindResult;
				}
				int secondGroup = secondGroups[index];
				int secondGroup2 = secondGroups[index2];
				if (secondGroup > 0)
				{
					if (secondGroup2 > 0)
					{
						return zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Compare(secondGroup, secondGroup2);
					}
					return - 1;
				}
				if (secondGroup2 > 0)
				{
					return 1;
				}
				return 0;
			}
		}
		
		/// <summary>
		/// Same cascade as TargetEdgeOrderComparer, but it starts with the second kind and group,
		/// compares source positions, and uses the first kind and group last.
		/// </summary>
		internal class SourceEdgeOrderComparer : System.Collections.IComparer
		{
			internal readonly sbyte[] firstKinds;
			internal readonly sbyte[] secondKinds;
			internal readonly int[] firstGroups;
			internal readonly int[] secondGroups;
			internal readonly int[] positions;
			internal SourceEdgeOrderComparer(int[] positions, sbyte[] firstKinds, int[] firstGroups, sbyte[] secondKinds, int[] secondGroups)
			{
				this.positions = positions;
				this.firstKinds = firstKinds;
				this.secondKinds = secondKinds;
				this.firstGroups = firstGroups;
				this.secondGroups = secondGroups;
			}
			public virtual int Compare(object o1, object o2)
			{
				zaldaNia.jalsaTro.Algorithms.Edge edge = (zaldaNia.jalsaTro.Algorithms.Edge) o1;
				zaldaNia.jalsaTro.Algorithms.Edge edge2 = (zaldaNia.jalsaTro.Algorithms.Edge) o2;
				int index = edge.Index;
				int index2 = edge2.Index;
				int kind = secondKinds[index];
				int kind2 = secondKinds[index2];
				int result = zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Compare(kind, kind2);
				if (result != 0)
				{
					return result;
				}
				int group = secondGroups[index];
				int group2 = secondGroups[index2];
				if (group > 0)
				{
					if (group2 > 0)
					{
						return zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Compare(group, group2);
					}
					return - 1;
				}
				if (group2 > 0)
				{
					return 1;
				}
				// On equal source positions the first kind and first group decide.
				int positionResult = zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Compare(positions[edge.Source.Index], positions[edge2.Source.Index]);
				if (positionResult != 0)
				{
					return positionResult;
				}
				int firstKind = firstKinds[index];
				int firstKind2 = firstKinds[index2];
				int kindResult = zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Compare(firstKind, firstKind2);
				if (kindResult != 0)
				{
					return kindResult;
				}
				int firstGroup = firstGroups[index];
				int firstGroup2 = firstGroups[index2];
				if (firstGroup > 0)
				{
					if (firstGroup2 > 0)
					{
						return zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Compare(firstGroup, firstGroup2);
					}
					return - 1;
				}
				if (firstGroup2 > 0)
				{
					return 1;
				}
				return 0;
			}
		}
	}
}
