/*
 * Holds the settings and working state of the layer sequencer and the routines that count and
 * remove crossings between neighboring layers. Sift counts crossings by sweeping each pair of
 * neighboring layers at once, with Exchange and Exchange1 linking edges into open lists and
 * counting the edges they pass. DeterminePrimaryStructure and OptimizeLayer swap adjacent nodes
 * when CrossCountIn and CrossCountOut show that a swap removes crossings, and doRefreshOut keeps
 * the edge lists of swapped nodes sorted. Per-edge primary states and secondary counts decide the
 * order of edges that share an end node.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public partial class TranspositionSequencer : ILayerAssignmentStage
	{
		/// <summary>
		/// Left, Neutral and Right are -1, 0 and 1, so state + 2 indexes transpositionCounts at 1
		/// to 3, and Fixed uses index 0; a Fixed state is left out of the state tie rules.
		/// </summary>
		internal const sbyte LeftState = -1;
		internal const sbyte NeutralState = 0;
		internal const sbyte RightState = 1;
		internal const sbyte FixedState = -2;
		/// <summary>
		/// Start-layer modes for Order.
		/// </summary>
		private const int StartLowerHalf = 0;
		private const int StartUpperHalf = 1;
		private const int StartAnywhere = 2;
		/// <summary>
		/// Flags from the swap passes: 1 means out-edges changed, 2 in-edges changed and 4 a strict
		/// swap happened; 3 combines the first two.
		/// </summary>
		private const sbyte EdgesChangedFlags = 3;
		private const sbyte OutEdgesChangedFlag = 1;
		private const sbyte InEdgesChangedFlag = 2;
		private const sbyte SwappedFlag = 4;

		private bool groupTranspositionEnabled;
		private IComparer nodeValueComparer;
		private SortingMethod sortingMethod;
		/// <summary>
		/// Per-node rank indexed by node Index; it is sorted by nodeValueComparer and also filled
		/// with random values in randomized rounds.
		/// </summary>
		private float[] XCoord;
		/// <summary>
		/// Scratch buffer for MedianRanking, sized maxDegree + 2.
		/// </summary>
		private float[] medianValues;
		private Node[] nodes;
		private int[] valueScales;
		private int[] valueOffsets;
		/// <summary>
		/// One detached cell per edge; a non-null Info means the edge is open in the current sweep.
		/// </summary>
		private CellCursor[] layerCell;
		/// <summary>
		/// Open-edge lists of SwapFromLayltoLayl1: edges opened from each layer and pending
		/// same-layer edges of each, cleared for each pair of layers.
		/// </summary>
		private PointPath openFromBelow;
		private PointPath openFromAbove;
		private PointPath pendingAbove;
		private PointPath pendingBelow;
		/// <summary>
		/// Per-edge primary state and secondary count, read for an edge as an out-edge of its
		/// source (Out) or an in-edge of its target (In); CrossingCounter.Create fills them.
		/// </summary>
		private sbyte[] minOutPrimaryStructure;
		private sbyte[] minInPrimaryStructure;
		private int[] minOutSecondaryStructure;
		private int[] minInSecondaryStructure;
		/// <summary>
		/// Comparers from the crossing counter; edgeInComparator and edgeOutComparator are the pair
		/// Sift sorts with before counting.
		/// </summary>
		private IComparer secondaryInComparator;
		private IComparer secondaryOutComparator;
		private IComparer primaryOutComparator;
		private IComparer primaryInComparator;
		private IComparer edgeInComparator;
		private IComparer edgeOutComparator;
		private LayoutGraph realGraph;
		private PointPath[] layers;
		/// <summary>
		/// Layer of each node, or -(layer+1) for a dummy; a negative value is how every routine
		/// here recognizes a dummy.
		/// </summary>
		private int[] layerIndex;
		/// <summary>
		/// Position of each node within its layer, or -1 for a dummy.
		/// </summary>
		private int[] cellPositionPerNode;
		/// <summary>
		/// Lane index per node, with -1 for no lane; null when lanes are not used.
		/// </summary>
		internal int[] laneIndices;
		internal int[] layerLaneCounts;
		internal IComparer laneComparer;
		private ConstraintChecker chain;
		private LaneManager laneManager;
		private IGroupInfo[] nodeInfos;
		/// <summary>
		/// Counts of the edges opened so far in one Exchange call, per state + 2; each call resets
		/// them.
		/// </summary>
		internal readonly int[] transpositionCounts;
		private int randomizationRounds = 50;
		private bool transpositionEnabled = true;
		/// <summary>
		/// Time budget in milliseconds for the randomized rounds; the first sift always runs.
		/// </summary>
		private long maximalDuration = 10000L;

		public TranspositionSequencer()
		{
			this.transpositionCounts = new int[4];
		}

		/// <summary>
		/// Returns whether transpositions of neighboring nodes are performed.
		/// </summary>
		public virtual bool TranspositionEnabled {
			get{ return transpositionEnabled; }
			set{ this.transpositionEnabled = value; }
		}

		/// <summary>
		/// Returns whether transpositions are also performed while lanes or groups are active.
		/// </summary>
		public virtual bool GroupTranspositionEnabled {
			get{ return groupTranspositionEnabled; }
			set{ this.groupTranspositionEnabled = value; }
		}

		/// <summary>
		/// Returns the ranking method used to compute the node priorities.
		/// </summary>
		public virtual SortingMethod SequencingMode {
			get{ return sortingMethod; }
			set
			{
				// Only barycenter and median are accepted; any other value throws and leaves the
				// setting unchanged.
				if (value != SortingMethod.Barycenter && value != SortingMethod.Median)
					throw new ArgumentException();

				this.sortingMethod = value;
			}
		}

		/// <summary>
		/// Returns the time in milliseconds indicating how long the sequencer at most should run.
		/// </summary>
		public virtual long MaximalDuration {
			get{ return maximalDuration; }
			set{ this.maximalDuration = value; }
		}

		/// <summary>
		/// Returns the number of randomization rounds that should be performed by the sequencer.
		/// </summary>
		public virtual int RandomizationRounds {
			get{ return randomizationRounds; }
			set{ this.randomizationRounds = value; }
		}

		/// <summary>
		/// Allocates the four per-edge arrays for the current edge count, dummy edges included, and
		/// lets CrossingCounter fill them and return the counter whose comparers are used later.
		/// </summary>
		private CrossingCounter InitSiftStructure(LayoutGraph graph, ILayerList glayers, IIncrementalItemInfoProvider ldp, int[] nodePosition, int[] nodeLayer)
		{
			minOutPrimaryStructure = new sbyte[graph.EdgeCount];
			minOutSecondaryStructure = new int[graph.EdgeCount];
			minInPrimaryStructure = new sbyte[graph.EdgeCount];
			minInSecondaryStructure = new int[graph.EdgeCount];

			return CrossingCounter.Create(graph, glayers, ldp, nodeLayer, nodePosition, minOutPrimaryStructure, minOutSecondaryStructure, minInPrimaryStructure, minInSecondaryStructure, 1, 0);
		}

		private CrossingCounter InitYSiftStructure(LayoutGraph g, ILayerList gl, IIncrementalItemInfoProvider ldp, int[] nodePosition, int[] nodeLayer)
		{
			// After the counter fills the states, each edge goes through
			// StableEdgeComparatorInitStep twice, the second time with the Out and In arrays
			// swapped.
			CrossingCounter m = InitSiftStructure(g, gl, ldp, nodePosition, nodeLayer);

			IEdgeCursor ec = g.GetEdgeCursor();
			while (ec.IsValid)
			{
				Edge edge = ec.Edge;
				StableEdgeComparatorInitStep(edge, minOutPrimaryStructure, minInPrimaryStructure, nodeLayer);
				StableEdgeComparatorInitStep(edge, minInPrimaryStructure, minOutPrimaryStructure, nodeLayer);
				ec.Next();
			}

			return m;
		}

		/// <summary>Corrects the minimum indicators of an edge that leads into a same-layer dummy node.</summary>
		/// <param name="edge">Current examined edge.</param>
		private static void StableEdgeComparatorInitStep(Edge edge, sbyte[] minOutPSt, sbyte[] minInPSt, int[] cornerNode)
		{
			int i = edge.Index;
			// Only Left or Right states are handled, and only when the target is a dummy, whose
			// other in-edge is the other half of the same-layer edge.
			if (Math.Abs(minOutPSt[i]) != 1)
			{
				return;
			}
			if (cornerNode[edge.Target.Index] >= 0)
			{
				return;
			}
			Edge other = edge.NextInEdge == null ? edge.PrevInEdge : edge.NextInEdge;
			int j = other.Index;
			// If the other half is Fixed, it takes the mirror of this edge's state: e.g. Out Left
			// (-1) here gives this edge In 1 and the other half In -1 and Out 1.
			if (minInPSt[j] == FixedState)
			{
				minInPSt[i] = (sbyte)-minOutPSt[i];
				minInPSt[j] = minOutPSt[i];
				minOutPSt[j] = (sbyte)-minOutPSt[i];
			}
		}

		/// <summary>
		/// Writes a random int for every node into XCoord and sorts the graph's edges by those
		/// values at their source and target ends, which puts the edges in random order.
		/// </summary>
		private void SortByX(Graph graph, RandomGenerator random)
		{
			INodeCursor nc = graph.GetNodeCursor();
			while (nc.IsValid)
			{
				this.XCoord[nc.Node.Index] = random.NextInt();
				nc.Next();
			}
			graph.SortEdges(new SourcePositionComparer(this), new TargetPositionComparer(this));
		}

		/// <summary>
		/// Counts the crossings of the current order. Edges are sorted first, then each pair of
		/// neighboring layers is counted from the last pair to the first; e.g. with 3 layers the
		/// pairs are (1,2) and then (0,1).
		/// </summary>
		private int Sift()
		{
			SortEdgesOnPositions(this.realGraph, edgeInComparator, edgeOutComparator);
			int num = 0;
			for (int i = this.layers.Length - 1; i > 0; --i)
			{
				num += SwapFromLayltoLayl1(this.layers[i - 1], this.layers[i]);
			}
			return num;
		}

		/// <summary>
		/// Counts the crossings of the edges between two neighboring layers.
		/// </summary>
		/// <param name="layerli">The upper layer.</param>
		/// <param name="layerli1">The lower layer.</param>
		/// <returns>The number of crossings.</returns>
		private int SwapFromLayltoLayl1(PointPath layerli, PointPath layerli1)
		{
			CellCursor lc = layerli.FirstCell;
			CellCursor lc1 = layerli1.FirstCell;
			openFromBelow.Clear();
			openFromAbove.Clear();
			pendingAbove.Clear();
			pendingBelow.Clear();

			int num = 0;
			// Walks both layers together, taking the upper node and then the lower node at each
			// index. An edge is opened at its first end and closed at its second, and the open
			// edges it passes on the lists are the ones it crosses. When one layer runs out, the
			// rest of the other is finished alone.
			while (lc != null && lc1 != null)
			{
				num += Exchange((Node)lc.Info, openFromBelow, pendingAbove, openFromAbove);
				num += Exchange1((Node)lc1.Info, openFromAbove, pendingBelow, openFromBelow);
				lc = lc.Succ();
				lc1 = lc1.Succ();
			}
			while (lc != null)
			{
				num += Exchange((Node)lc.Info, openFromBelow, pendingAbove, openFromAbove);
				lc = lc.Succ();
			}
			while (lc1 != null)
			{
				num += Exchange1((Node)lc1.Info, openFromAbove, pendingBelow, openFromBelow);
				lc1 = lc1.Succ();
			}
			return num;
		}

		/// <summary>
		/// Calculates the crossings caused by the outgoing edges of a node of the upper layer.
		/// </summary>
		/// <param name="exNode">The current examined node.</param>
		/// <param name="openEdges">The edges opened by the lower layer.</param>
		/// <param name="sameLayerEdges">The open edges of same-layer dummies.</param>
		/// <param name="otherOpenEdges">The edges opened by the upper layer.</param>
		/// <returns>The cost of the current node.</returns>
		private int Exchange(Node exNode, PointPath openEdges, PointPath sameLayerEdges, PointPath otherOpenEdges)
		{
			int position = cellPositionPerNode[exNode.Index];
			// The chained assignment resets all four state counters and sets result to 0.
			int result = this.transpositionCounts[0] = this.transpositionCounts[1] = this.transpositionCounts[2] = this.transpositionCounts[3] = 0;
			for (Edge edge = exNode.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				int edgeIndex = edge.Index;
				CellCursor cell = layerCell[edgeIndex];
				// A non-null Info means the lower end already opened the edge, so this node closes
				// it.
				if (cell.Info != null)
				{
					if (layerIndex[edge.Target.Index] >= 0)
					{
						openEdges.RemoveCell(cell);
						cell.Info = null;
						// Each earlier open edge whose source lies further right crosses this one.
						// An edge from this same node crosses only when its primary state is
						// greater, unless this edge is Fixed.
						if (minOutSecondaryStructure[edgeIndex] <= 0)
						{
							int state = minOutPrimaryStructure[edgeIndex];
							for (CellCursor pred = cell.Pred(); pred != null; pred = pred.Pred())
							{
								Edge other = (Edge)pred.Info;
								if (cellPositionPerNode[other.Source.Index] > position)
								{
									result++;
								}
								else if (state != FixedState && minOutPrimaryStructure[other.Index] > state)
								{
									result++;
								}
							}
							// Open edges from above and pending same-layer edges all cross it;
							// edges this node opened earlier in this call with the same state are
							// then taken back out.
							result += otherOpenEdges.Count + sameLayerEdges.Count;
							switch (state)
							{
								case LeftState:
									result -= transpositionCounts[1];
									break;
								case NeutralState:
									result -= transpositionCounts[2];
									break;
								case RightState:
									result -= transpositionCounts[3];
									break;
							}
						}
						else
						{
							// With a positive secondary count, every earlier open edge and every
							// open edge from above is counted, with no state rules.
							for (CellCursor pred = cell.Pred(); pred != null; pred = pred.Pred())
							{
								result++;
							}
							result += otherOpenEdges.Count + sameLayerEdges.Count;
						}
					}
					else
					{
						// Closing a same-layer edge: each edge added to the pending list after it
						// crosses it.
						sameLayerEdges.RemoveCell(cell);
						cell.Info = null;
						for (CellCursor succ = cell.Succ(); succ != null; succ = succ.Succ())
						{
							result++;
						}
					}
				}
				else if (layerIndex[edge.Target.Index] >= 0)
				{
					// Opening a normal edge: it crosses every pending same-layer edge, and its
					// cell joins the edges opened from above.
					result += sameLayerEdges.Count;
					otherOpenEdges.AddLastCell(cell);
					cell.Info = edge;
					transpositionCounts[minOutPrimaryStructure[edgeIndex] + 2]++;
				}
				else
				{
					// An edge into a dummy opens its other half instead, which the other end node
					// in this same layer closes later.
					Edge partner = edge.NextInEdge == null ? edge.PrevInEdge : edge.NextInEdge;
					CellCursor partnerCell = layerCell[partner.Index];
					sameLayerEdges.AddLastCell(partnerCell);
					partnerCell.Info = partner;
					transpositionCounts[minOutPrimaryStructure[edgeIndex] + 2]++;
				}
			}
			return result;
		}

		/// <summary>
		/// Calculates the crossings caused by the incoming edges of a node of the lower layer.
		/// </summary>
		/// <param name="exNode">current examined node.</param>
		/// <param name="openEdges">the edges opened by the upper layer.</param>
		/// <param name="sameLayerEdges">the open edges of same-layer dummies.</param>
		/// <param name="otherOpenEdges">the edges opened by the lower layer.</param>
		/// <returns>the cost of the current node.</returns>
		private int Exchange1(Node exNode, PointPath openEdges, PointPath sameLayerEdges, PointPath otherOpenEdges)
		{
			// Mirrors Exchange for a lower-layer node, with in-edges, target positions and In
			// states in place of out-edges, source positions and Out states.
			int position = cellPositionPerNode[exNode.Index];
			int result = this.transpositionCounts[0] = this.transpositionCounts[1] = this.transpositionCounts[2] = this.transpositionCounts[3] = 0;
			for (Edge edge = exNode.FirstInEdge; edge != null; edge = edge.NextInEdge)
			{
				int edgeIndex = edge.Index;
				CellCursor cell = layerCell[edgeIndex];
				if (cell.Info != null)
				{
					if (layerIndex[edge.Source.Index] >= 0)
					{
						openEdges.RemoveCell(cell);
						cell.Info = null;
						if (minInSecondaryStructure[edgeIndex] <= 0)
						{
							int state = minInPrimaryStructure[edgeIndex];
							for (CellCursor pred = cell.Pred(); pred != null; pred = pred.Pred())
							{
								Edge other = (Edge)pred.Info;
								if (cellPositionPerNode[other.Target.Index] > position)
								{
									result++;
								}
								else if (state != FixedState && minInPrimaryStructure[other.Index] > state)
								{
									result++;
								}
							}
							result += otherOpenEdges.Count + sameLayerEdges.Count;
							switch (state)
							{
								case LeftState:
									result -= transpositionCounts[1];
									break;
								case NeutralState:
									result -= transpositionCounts[2];
									break;
								case RightState:
									result -= transpositionCounts[3];
									break;
							}
						}
						else
						{
							for (CellCursor pred = cell.Pred(); pred != null; pred = pred.Pred())
							{
								result++;
							}
							result += otherOpenEdges.Count + sameLayerEdges.Count;
						}
					}
					else
					{
						sameLayerEdges.RemoveCell(cell);
						cell.Info = null;
						for (CellCursor succ = cell.Succ(); succ != null; succ = succ.Succ())
						{
							result++;
						}
					}
				}
				else if (layerIndex[edge.Source.Index] >= 0)
				{
					result += sameLayerEdges.Count;
					otherOpenEdges.AddLastCell(cell);
					cell.Info = edge;
					transpositionCounts[minInPrimaryStructure[edgeIndex] + 2]++;
				}
				else
				{
					Edge partner = edge.NextOutEdge == null ? edge.PrevOutEdge : edge.NextOutEdge;
					CellCursor partnerCell = layerCell[partner.Index];
					sameLayerEdges.AddLastCell(partnerCell);
					partnerCell.Info = partner;
					transpositionCounts[minInPrimaryStructure[edgeIndex] + 2]++;
				}
			}
			return result;
		}

		private sbyte DeterminePrimaryStructure(int[] nodePos)
		{
			// Runs swap passes over all layers from first to last.
			return DeterminePrimaryStructure(0, this.layers.Length - 1, nodePos);
		}

		private sbyte DeterminePrimaryStructure(int start, int end, int[] nodePos)
		{
			// Sweeps from start to end, in whichever direction end lies, until a sweep makes no
			// strict swap or 19 sweeps are done, since rounds starts at 20 and is decremented
			// before each test. Each layer's edges are sorted by the primary comparators before
			// its swaps.
			sbyte result = 0;
			bool changed = true;
			int rounds = 20;

			if (start <= end)
			{
				while (changed && --rounds > 0)
				{
					changed = false;
					for (int i = start; i <= end; i++)
					{
						PointPath nl = this.layers[i];
						SortByX(nl, primaryInComparator, primaryOutComparator);
						sbyte permQ = OptimizeLayer(nl, true, true, nodePos);
						// A swap in any layer of a sweep causes another sweep, while the result
						// collects the flags of every layer.
						changed |= (permQ & SwappedFlag) != 0;
						result |= permQ;
					}
				}
			}
			else
			{
				while (changed && --rounds > 0)
				{
					changed = false;
					for (int j = start; j >= end; j--)
					{
						PointPath nl2 = this.layers[j];
						SortByX(nl2, primaryInComparator, primaryOutComparator);
						sbyte permQ2 = OptimizeLayer(nl2, true, true, nodePos);
						changed |= (permQ2 & SwappedFlag) != 0;
						result |= permQ2;
					}
				}
			}
			return result;
		}

		private sbyte OptimizeLayer(PointPath nl, bool lookInSt, bool lookOutSt, int[] nodePos)
		{
			// Runs one left-to-right and one right-to-left pass of adjacent swaps and combines the
			// flags of both.
			sbyte forward = CrossingOptimization(nl, lookInSt, lookOutSt, nodePos);
			sbyte backward = CrossingOptimization1(nl, lookInSt, lookOutSt, nodePos);
			return (sbyte)(forward | backward);
		}

		private sbyte CrossingOptimization(PointPath nl, bool lookInSt, bool lookOutSt, int[] nodePos)
		{
			// Left-to-right pass over neighboring pairs. After a swap the moved node sits in the
			// successor cell, so the next pair compares it again and a node can move several
			// places right in one pass.
			bool info = false;
			bool info2 = false;
			bool info3 = false;
			CellCursor lc = nl.FirstCell;
			for (int i = 0; i < nl.Count - 1; i++)
			{
				CellCursor lc2 = lc;
				lc = lc2.Succ();
				Node node = (Node)lc2.Info;
				Node node2 = (Node)lc.Info;
				// A pair is skipped when the constraint checker forbids the swap, or, without a
				// checker, when both nodes have lanes and the lanes differ.
				if (chain != null)
				{
					if (chain.IsSwapForbidden(realGraph, node, node2))
					{
						continue;
					}
				}
				else if (laneIndices != null)
				{
					int num = laneIndices[node.Index];
					int num2 = laneIndices[node2.Index];
					if (num >= 0 && num2 >= 0 && num != num2)
					{
						continue;
					}
				}
				// With lanes or groups active, both nodes need group data with the same group
				// node, and neither may have type 12 or 13.
				if (laneManager.Active)
				{
					if (nodeInfos[node2.Index] == null || nodeInfos[node.Index] == null || nodeInfos[node.Index].GroupNode != nodeInfos[node2.Index].GroupNode)
					{
						continue;
					}
					int type = (int)nodeInfos[node.Index].Type;
					int type2 = (int)nodeInfos[node2.Index].Type;
					if (type == 12 || type == 13 || type2 == 12 || type2 == 13)
					{
						continue;
					}
				}
				// lc1 counts crossings with node left of node2 and lc2x with the two swapped, on
				// the in side, the out side or both. If only one side is checked and it has no
				// crossings, lc2x is not computed, both stay 0, and the tie rule decides.
				int lc1 = 0;
				int lc2x = 0;
				if (lookInSt)
				{
					lc1 = CrossCountIn(node, node2, nodePos);
					if (lookOutSt || lc1 > 0)
					{
						lc2x = CrossCountIn(node2, node, nodePos);
					}
				}
				if (lookOutSt)
				{
					lc1 += CrossCountOut(node, node2, nodePos);
					if (lookInSt || lc1 > 0)
					{
						lc2x += CrossCountOut(node2, node, nodePos);
					}
				}
				if (lc1 >= lc2x)
				{
					// A strict gain swaps positions and cells, records which edge sides changed,
					// and re-sorts the two nodes' edges.
					if (lc1 > lc2x)
					{
						info = true;
						int num3 = nodePos[node.Index];
						nodePos[node.Index] = nodePos[node2.Index];
						nodePos[node2.Index] = num3;
						lc.Info = node;
						lc2.Info = node2;
						info2 |= (node.OutDegree > 0 || node2.OutDegree > 0);
						info3 |= (node.InDegree > 0 || node2.InDegree > 0);
						doRefreshOut(node, lookInSt ? primaryInComparator : null, lookOutSt ? primaryOutComparator : null, true);
						doRefreshOut(node2, lookInSt ? primaryInComparator : null, lookOutSt ? primaryOutComparator : null, false);
					}
					else
					{
						// On a tie, the same-layer edge sums from CrossCount decide, and with both
						// sides checked an equal sum also swaps. Tie swaps set no SwappedFlag, so
						// they never cause another sweep.
						int crossCount = CrossCount(node, node2, true, true, nodePos);
						int crossCount2 = CrossCount(node2, node, true, true, nodePos);
						if (crossCount2 < crossCount || (crossCount2 == crossCount && lookInSt && lookOutSt))
						{
							int num4 = nodePos[node.Index];
							nodePos[node.Index] = nodePos[node2.Index];
							nodePos[node2.Index] = num4;
							lc.Info = node;
							lc2.Info = node2;
							info2 |= (node.OutDegree > 0 || node2.OutDegree > 0);
							info3 |= (node.InDegree > 0 || node2.InDegree > 0);
							doRefreshOut(node, lookInSt ? primaryInComparator : null, lookOutSt ? primaryOutComparator : null, true);
							doRefreshOut(node2, lookInSt ? primaryInComparator : null, lookOutSt ? primaryOutComparator : null, false);
						}
					}
				}
			}
			return (sbyte)((info ? SwappedFlag : 0) | (info3 ? InEdgesChangedFlag : 0) | (info2 ? OutEdgesChangedFlag : 0));
		}

		/// <summary>
		/// Right-to-left mirror of CrossingOptimization: the node moved left sits in the
		/// predecessor cell and can keep moving left.
		/// </summary>
		private sbyte CrossingOptimization1(PointPath nl, bool lookInSt, bool lookOutSt, int[] nodePos)
		{
			bool info = false;
			bool info2 = false;
			bool info3 = false;
			CellCursor listCell = nl.LastCell;
			for (int i = nl.Count - 2; i >= 0; i--)
			{
				CellCursor listCell2 = listCell;
				listCell = listCell.Pred();
				Node node = (Node)listCell.Info;
				Node node2 = (Node)listCell2.Info;
				if (chain != null)
				{
					if (chain.IsSwapForbidden(realGraph, node, node2))
					{
						continue;
					}
				}
				else if (laneIndices != null)
				{
					int num = laneIndices[node.Index];
					int num2 = laneIndices[node2.Index];
					if (num >= 0 && num2 >= 0 && num != num2)
					{
						continue;
					}
				}
				if (laneManager.Active)
				{
					if (nodeInfos[node2.Index] == null || nodeInfos[node.Index] == null || nodeInfos[node2.Index].GroupNode != nodeInfos[node.Index].GroupNode)
					{
						continue;
					}
					int type = (int)nodeInfos[node.Index].Type;
					int type2 = (int)nodeInfos[node2.Index].Type;
					if (type == 12 || type == 13 || type2 == 12 || type2 == 13)
					{
						continue;
					}
				}
				int lc1 = 0;
				int lc2x = 0;
				if (lookInSt)
				{
					lc1 = CrossCountIn(node, node2, nodePos);
					if (lookOutSt || lc1 > 0)
					{
						lc2x = CrossCountIn(node2, node, nodePos);
					}
				}
				if (lookOutSt)
				{
					lc1 += CrossCountOut(node, node2, nodePos);
					if (lookInSt || lc1 > 0)
					{
						lc2x += CrossCountOut(node2, node, nodePos);
					}
				}
				if (lc1 >= lc2x)
				{
					if (lc1 > lc2x)
					{
						info = true;
						int num3 = nodePos[node.Index];
						nodePos[node.Index] = nodePos[node2.Index];
						nodePos[node2.Index] = num3;
						listCell2.Info = node;
						listCell.Info = node2;
						info2 |= (node.OutDegree > 0 || node2.OutDegree > 0);
						info3 |= (node.InDegree > 0 || node2.InDegree > 0);
						doRefreshOut(node, lookInSt ? primaryInComparator : null, lookOutSt ? primaryOutComparator : null, true);
						doRefreshOut(node2, lookInSt ? primaryInComparator : null, lookOutSt ? primaryOutComparator : null, false);
					}
					else
					{
						int crossCount = CrossCount(node, node2, true, true, nodePos);
						int crossCount2 = CrossCount(node2, node, true, true, nodePos);
						if (crossCount2 < crossCount || (crossCount2 == crossCount && lookInSt && lookOutSt))
						{
							int num4 = nodePos[node.Index];
							nodePos[node.Index] = nodePos[node2.Index];
							nodePos[node2.Index] = num4;
							listCell2.Info = node;
							listCell.Info = node2;
							info2 |= (node.OutDegree > 0 || node2.OutDegree > 0);
							info3 |= (node.InDegree > 0 || node2.InDegree > 0);
							doRefreshOut(node, lookInSt ? primaryInComparator : null, lookOutSt ? primaryOutComparator : null, true);
							doRefreshOut(node2, lookInSt ? primaryInComparator : null, lookOutSt ? primaryOutComparator : null, false);
						}
					}
				}
			}
			return (sbyte)((info ? SwappedFlag : 0) | (info3 ? InEdgesChangedFlag : 0) | (info2 ? OutEdgesChangedFlag : 0));
		}

		/// <summary>
		/// Restores comparator order after a swap by moving one edge at a time: while the first
		/// edge compares greater than the last, the last moves to the front (isInNode true) or the
		/// first moves to the back (false). The first comparer orders in-edges and the second
		/// out-edges, and a null comparer skips that side. Each move also gets the edge's own
		/// neighbor in its other list as anchor, so only this node's list changes.
		/// </summary>
		private void doRefreshOut(Node ovlapNode, IComparer primaryComparator, IComparer secondaryComparator, bool isInNode)
		{
			if (isInNode)
			{
				if (primaryComparator != null && ovlapNode.InDegree > 1)
				{
					Edge first = ovlapNode.FirstInEdge;
					Edge last = ovlapNode.LastInEdge;
					while (primaryComparator.Compare(first, last) > 0)
					{
						// An edge that is last in its other list is anchored after its predecessor
						// there, instead of before its successor.
						if (last.NextOutEdge == null)
						{
							realGraph.MoveEdge(last, last.PrevOutEdge, first, InsertionPosition.After, InsertionPosition.Before);
						}
						else
						{
							realGraph.MoveEdge(last, last.NextOutEdge, first, InsertionPosition.Before, InsertionPosition.Before);
						}
						last = ovlapNode.LastInEdge;
					}
				}
				if (secondaryComparator != null && ovlapNode.OutDegree > 1)
				{
					Edge first = ovlapNode.FirstOutEdge;
					Edge last = ovlapNode.LastOutEdge;
					while (secondaryComparator.Compare(first, last) > 0)
					{
						if (last.NextInEdge == null)
						{
							realGraph.MoveEdge(last, first, last.PrevInEdge, InsertionPosition.Before, InsertionPosition.After);
						}
						else
						{
							realGraph.MoveEdge(last, first, last.NextInEdge, InsertionPosition.Before, InsertionPosition.Before);
						}
						last = ovlapNode.LastOutEdge;
					}
				}
			}
			else
			{
				if (primaryComparator != null && ovlapNode.InDegree > 1)
				{
					Edge last = ovlapNode.LastInEdge;
					Edge first = ovlapNode.FirstInEdge;
					while (primaryComparator.Compare(first, last) > 0)
					{
						if (first.NextOutEdge == null)
						{
							realGraph.MoveEdge(first, first.PrevOutEdge, last, InsertionPosition.After, InsertionPosition.After);
						}
						else
						{
							realGraph.MoveEdge(first, first.NextOutEdge, last, InsertionPosition.Before, InsertionPosition.After);
						}
						first = ovlapNode.FirstInEdge;
					}
				}
				if (secondaryComparator != null && ovlapNode.OutDegree > 1)
				{
					Edge last = ovlapNode.LastOutEdge;
					Edge first = ovlapNode.FirstOutEdge;
					while (secondaryComparator.Compare(first, last) > 0)
					{
						if (first.NextInEdge == null)
						{
							realGraph.MoveEdge(first, last, first.PrevInEdge, InsertionPosition.After, InsertionPosition.After);
						}
						else
						{
							realGraph.MoveEdge(first, last, first.NextInEdge, InsertionPosition.After, InsertionPosition.Before);
						}
						first = ovlapNode.FirstOutEdge;
					}
				}
			}
		}

		/// <summary>
		/// Sums the direction of leftNode's same-layer edges: in-edges from dummies when checkRight
		/// is set, out-edges to dummies when checkLeft is set. rightNode serves only as the other
		/// end that is skipped.
		/// </summary>
		private int CrossCount(Node leftNode, Node rightNode, bool checkRight, bool checkLeft, int[] cornerNode)
		{
			int num = 0;
			if (checkRight)
			{
				num += CrossCountInDE(leftNode, rightNode, cornerNode);
			}
			if (checkLeft)
			{
				num += CrossCountOutDE(leftNode, rightNode, cornerNode);
			}
			return num;
		}

		/// <summary>
		/// For each out-edge into a dummy, finds the node at the other end and adds +1 if that node
		/// lies right of leftNode, -1 if it lies left and 0 at the same position; an edge whose
		/// other end is rightNode is skipped. E.g. leftNode at 3 with other ends at 5 and 1 gives
		/// 0.
		/// </summary>
		private int CrossCountOutDE(Node leftNode, Node rightNode, int[] cornerNode)
		{
			int num = 0;
			int num2 = cornerNode[leftNode.Index];
			Edge edge = leftNode.FirstOutEdge;
			while (edge != null)
			{
				if (layerIndex[edge.Target.Index] < 0)
				{
					Node node = ((edge.NextInEdge == null) ? edge.PrevInEdge.Source : edge.NextInEdge.Source);
					if (node != rightNode)
					{
						int num3 = cornerNode[node.Index] - num2;
						num += ((num3 > 0) ? 1 : ((num3 >= 0) ? 0 : (-1)));
					}
				}
				edge = edge.NextOutEdge;
			}
			return num;
		}

		/// <summary>
		/// Mirrors CrossCountOutDE for in-edges from dummies.
		/// </summary>
		private int CrossCountInDE(Node leftNode, Node rightNode, int[] cornerNode)
		{
			int num = 0;
			int num2 = cornerNode[leftNode.Index];
			Edge edge = leftNode.FirstInEdge;
			while (edge != null)
			{
				if (layerIndex[edge.Source.Index] < 0)
				{
					Node node = ((edge.NextOutEdge == null) ? edge.PrevOutEdge.Target : edge.NextOutEdge.Target);
					if (node != rightNode)
					{
						int num3 = cornerNode[node.Index] - num2;
						num += ((num3 > 0) ? 1 : ((num3 >= 0) ? 0 : (-1)));
					}
				}
				edge = edge.NextInEdge;
			}
			return num;
		}

		/// <summary>
		/// Counts crossings among the out-edges of the two nodes when leftNode stays left of
		/// rightNode, by merging both edge lists, which are expected in left-to-right order. passed
		/// is the number of rightNode edges that go before the current left edge, and each left
		/// edge adds passed. E.g. with left targets at 1 and 4 and right targets at 2 and 3, the
		/// edge to 1 adds 0, the edges to 2 and 3 raise passed to 2, and the edge to 4 adds 2.
		/// </summary>
		private int CrossCountOut(Node leftNode, Node rightNode, int[] nodeX)
		{
			Edge leftEdge = leftNode.FirstOutEdge;
			Edge rightEdge = rightNode.FirstOutEdge;
			int passed = 0;
			int crossings = 0;
			while (leftEdge != null && rightEdge != null)
			{
				bool leftFirst = true;
				if (layerIndex[leftEdge.Target.Index] >= 0)
				{
					if (layerIndex[rightEdge.Target.Index] >= 0)
					{
						int leftX = nodeX[leftEdge.Target.Index];
						int rightX = nodeX[rightEdge.Target.Index];
						if (leftX != rightX)
						{
							leftFirst = leftX < rightX;
						}
						else
						{
							// For a shared target, the lower In state goes first, then the smaller
							// nonzero secondary count; a Fixed state keeps the left edge first.
							sbyte leftState = minInPrimaryStructure[leftEdge.Index];
							sbyte rightState = minInPrimaryStructure[rightEdge.Index];
							if (leftState != FixedState && rightState != FixedState)
							{
								if (leftState > rightState)
								{
									leftFirst = false;
								}
								else if (leftState == rightState)
								{
									int leftCount = minInSecondaryStructure[leftEdge.Index];
									int rightCount = minInSecondaryStructure[rightEdge.Index];
									if (leftCount != 0 && rightCount != 0 && leftCount > rightCount)
									{
										leftFirst = false;
									}
								}
							}
						}
					}
					else
					{
						// The right edge runs into a dummy: its same-layer edge back to leftNode
						// is skipped, and otherwise the left normal edge goes first when the other
						// end lies at or right of leftNode.
						Node rightOther = rightEdge.NextInEdge == null ? rightEdge.PrevInEdge.Source : rightEdge.NextInEdge.Source;
						if (rightOther == leftNode)
						{
							rightEdge = rightEdge.NextOutEdge;
							continue;
						}
						leftFirst = nodeX[rightOther.Index] >= nodeX[leftNode.Index];
					}
				}
				else
				{
					Edge leftPartner = leftEdge.NextInEdge == null ? leftEdge.PrevInEdge : leftEdge.NextInEdge;
					Node leftOther = leftPartner.Source;
					// The left edge runs into a dummy: the edge that links it to rightNode is
					// skipped. A same-layer edge going left goes before any normal edge, and one
					// going right goes after.
					if (leftOther == rightNode)
					{
						leftEdge = leftEdge.NextOutEdge;
						continue;
					}
					bool leftOtherBefore = nodeX[leftOther.Index] < nodeX[leftNode.Index];
					if (layerIndex[rightEdge.Target.Index] >= 0)
					{
						leftFirst = leftOtherBefore;
					}
					else
					{
						Edge rightPartner = rightEdge.NextInEdge == null ? rightEdge.PrevInEdge : rightEdge.NextInEdge;
						Node rightOther = rightPartner.Source;
						if (rightOther == leftNode)
						{
							rightEdge = rightEdge.NextOutEdge;
							continue;
						}
						bool rightOtherBefore = nodeX[rightOther.Index] < nodeX[rightNode.Index];
						// Same-layer edges pointing to different sides follow side order. Pointing
						// the same way, the edge whose other end lies further right goes first,
						// and then Out states and counts decide, with the larger value first.
						if (rightOtherBefore != leftOtherBefore)
						{
							leftFirst = leftOtherBefore;
						}
						else
						{
							int difference = nodeX[leftOther.Index] - nodeX[rightOther.Index];
							if (difference != 0)
							{
								leftFirst = difference > 0;
							}
							else
							{
								sbyte leftState = minOutPrimaryStructure[leftPartner.Index];
								sbyte rightState = minOutPrimaryStructure[rightPartner.Index];
								if (leftState != FixedState && rightState != FixedState)
								{
									if (leftState < rightState)
									{
										leftFirst = false;
									}
									else if (leftState == rightState)
									{
										int leftCount = minOutSecondaryStructure[leftPartner.Index];
										int rightCount = minOutSecondaryStructure[rightPartner.Index];
										if (leftCount != 0 && rightCount != 0 && leftCount < rightCount)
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
					leftEdge = leftEdge.NextOutEdge;
				}
				else
				{
					passed++;
					rightEdge = rightEdge.NextOutEdge;
				}
			}
			// Left edges that remain after the right list ends lie beyond every passed right edge,
			// so each adds passed, except the same-layer edge to rightNode.
			if (passed > 0)
			{
				for (; leftEdge != null; leftEdge = leftEdge.NextOutEdge)
				{
					if (layerIndex[leftEdge.Target.Index] >= 0)
					{
						crossings += passed;
					}
					else
					{
						Node leftOther = leftEdge.NextInEdge == null ? leftEdge.PrevInEdge.Source : leftEdge.NextInEdge.Source;
						if (leftOther != rightNode)
						{
							crossings += passed;
						}
					}
				}
			}
			return crossings;
		}

		/// <summary>
		/// Mirrors CrossCountOut for in-edges: it compares source positions, uses Out states for a
		/// shared source and uses In states of the dummy partners.
		/// </summary>
		private int CrossCountIn(Node leftNode, Node rightNode, int[] nodeX)
		{
			Edge leftEdge = leftNode.FirstInEdge;
			Edge rightEdge = rightNode.FirstInEdge;
			int passed = 0;
			int crossings = 0;
			while (leftEdge != null && rightEdge != null)
			{
				bool leftFirst = true;
				if (layerIndex[leftEdge.Source.Index] >= 0)
				{
					if (layerIndex[rightEdge.Source.Index] >= 0)
					{
						int leftX = nodeX[leftEdge.Source.Index];
						int rightX = nodeX[rightEdge.Source.Index];
						if (leftX != rightX)
						{
							leftFirst = leftX < rightX;
						}
						else
						{
							sbyte leftState = minOutPrimaryStructure[leftEdge.Index];
							sbyte rightState = minOutPrimaryStructure[rightEdge.Index];
							if (leftState != FixedState && rightState != FixedState)
							{
								if (leftState > rightState)
								{
									leftFirst = false;
								}
								else if (leftState == rightState)
								{
									int leftCount = minOutSecondaryStructure[leftEdge.Index];
									int rightCount = minOutSecondaryStructure[rightEdge.Index];
									if (leftCount != 0 && rightCount != 0 && leftCount > rightCount)
									{
										leftFirst = false;
									}
								}
							}
						}
					}
					else
					{
						Node rightOther = rightEdge.NextOutEdge == null ? rightEdge.PrevOutEdge.Target : rightEdge.NextOutEdge.Target;
						if (rightOther == leftNode)
						{
							rightEdge = rightEdge.NextInEdge;
							continue;
						}
						leftFirst = nodeX[rightOther.Index] >= nodeX[leftNode.Index];
					}
				}
				else
				{
					Edge leftPartner = leftEdge.NextOutEdge == null ? leftEdge.PrevOutEdge : leftEdge.NextOutEdge;
					Node leftOther = leftPartner.Target;
					if (leftOther == rightNode)
					{
						leftEdge = leftEdge.NextInEdge;
						continue;
					}
					bool leftOtherBefore = nodeX[leftOther.Index] < nodeX[leftNode.Index];
					if (layerIndex[rightEdge.Source.Index] >= 0)
					{
						leftFirst = leftOtherBefore;
					}
					else
					{
						Edge rightPartner = rightEdge.NextOutEdge == null ? rightEdge.PrevOutEdge : rightEdge.NextOutEdge;
						Node rightOther = rightPartner.Target;
						if (rightOther == leftNode)
						{
							rightEdge = rightEdge.NextInEdge;
							continue;
						}
						bool rightOtherBefore = nodeX[rightOther.Index] < nodeX[rightNode.Index];
						if (rightOtherBefore != leftOtherBefore)
						{
							leftFirst = leftOtherBefore;
						}
						else
						{
							int difference = nodeX[leftOther.Index] - nodeX[rightOther.Index];
							if (difference != 0)
							{
								leftFirst = difference > 0;
							}
							else
							{
								sbyte leftState = minInPrimaryStructure[leftPartner.Index];
								sbyte rightState = minInPrimaryStructure[rightPartner.Index];
								if (leftState != FixedState && rightState != FixedState)
								{
									if (leftState < rightState)
									{
										leftFirst = false;
									}
									else if (leftState == rightState)
									{
										int leftCount = minInSecondaryStructure[leftPartner.Index];
										int rightCount = minInSecondaryStructure[rightPartner.Index];
										if (leftCount != 0 && rightCount != 0 && leftCount < rightCount)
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
				for (; leftEdge != null; leftEdge = leftEdge.NextInEdge)
				{
					if (layerIndex[leftEdge.Source.Index] >= 0)
					{
						crossings += passed;
					}
					else
					{
						Node leftOther = leftEdge.NextOutEdge == null ? leftEdge.PrevOutEdge.Target : leftEdge.NextOutEdge.Target;
						if (leftOther != rightNode)
						{
							crossings += passed;
						}
					}
				}
			}
			return crossings;
		}
	}
}
