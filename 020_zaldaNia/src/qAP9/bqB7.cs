/*
 * Reorders the nodes inside each layer of a layered graph to lower a weighted count of edge
 * crossings. bjxW builds per-layer lists and position and layer arrays from the sequence, adds
 * dummy nodes for certain edges, and places nodes once with b(graph, null). It then alternates
 * downward and upward sweeps that sort each layer by barycenter or median weights taken from the
 * neighboring layer, optionally followed by swapping adjacent nodes. Each sweep is scored by
 * CountCrossings together with a count from Eq9k, and randomized restarts keep the best positions
 * found. The finally block re-sorts and releases the working arrays, and the dummy nodes are then
 * removed and the layers written back to the sequence.
 */
using System;
using System.Collections.Generic;

namespace qAP9 {
	using System;
	using System.Collections.Generic;

	internal class bqB7 : XAQZ {
		private IComparer<object> weightComparer;
		/// <summary>
		/// Stored as the sbyte of a blac value; the sweeps in a and b call GetBarycenter when it is
		/// 0 and GetMedian when it is 1.
		/// </summary>
		private sbyte weightHeuristic;
		/// <summary>
		/// Per-node sort key indexed by mApJ(), sized from graph.yAmf(); read by sqEg and by both
		/// edge comparers, so it must be filled before a layer or edge list is sorted.
		/// </summary>
		private float[] nodeWeights;
		/// <summary>
		/// Scratch buffer for GetMedian, sized maxDegree + 2 in bjxW so it can hold one port
		/// position per edge of the busiest node.
		/// </summary>
		private float[] medianValues;
		/// <summary>
		/// Scratch array shared by SortLayer and ApplyPositions; it is indexed by position within a
		/// layer.
		/// </summary>
		private rAp6[] nodeBuffer;
		private int[] weightFactors;
		private int[] weightOffsets;
		/// <summary>
		/// One reusable list cell per edge index; during a crossing count a non-null AhGX means the
		/// edge has been reached from one end and not yet from the other.
		/// </summary>
		private HhGx[] edgeCells;
		/// <summary>
		/// Per-edge weight taken from bjtB(); a crossing costs the product of the two edges'
		/// weights.
		/// </summary>
		private double[] edgeWeights;
		/// <summary>
		/// These four lists are scratch state for the two-layer count and are cleared at the start
		/// of each layer pair.
		/// </summary>
		private qqOh upperOpenEdges;
		private qqOh lowerOpenEdges;
		private qqOh upperPendingEdges;
		private qqOh lowerPendingEdges;
		/// <summary>
		/// Per-edge side values; InitializeEdgeOrder fills them with -2, which the crossing code
		/// treats as no side, and other values index lqEv as side + 2.
		/// </summary>
		private sbyte[] sourceSides;
		private sbyte[] targetSides;
		private int[] sourceOffsets;
		private int[] targetOffsets;
		/// <summary>
		/// Edge comparers built from the aqqy returned by InitializeEdgeOrder; the two initial ones
		/// restore the edge order before each full crossing count.
		/// </summary>
		private IComparer<object> inEdgeOrder;
		private IComparer<object> outEdgeOrder;
		private IComparer<object> outEdgeSwapOrder;
		private IComparer<object> inEdgeSwapOrder;
		private IComparer<object> initialInEdgeOrder;
		private IComparer<object> initialOutEdgeOrder;
		private LqyC layoutGraph;
		private pVhg layoutData;
		private qqOh[] layers;
		private long startTime;
		/// <summary>
		/// Layer index for each node in the sequence; a dummy node added while building layer i
		/// stores -(i + 1), so a negative value marks an edge that passes through a dummy node.
		/// </summary>
		private int[] nodeLayers;
		/// <summary>
		/// Index of each node within its layer; dummy nodes start at -1.
		/// </summary>
		private int[] nodePositions;
		/// <summary>
		/// Per-layer arrays filled by CollectMarkedNodes; a layer with no marked node keeps null in
		/// both, and unmarkedNodes is only set where a layer has marked nodes too.
		/// </summary>
		private rAp6[][] markedNodes;
		private rAp6[][] unmarkedNodes;
		private int firstMarkedLayer;
		private int lastMarkedLayer;
		/// <summary>
		/// Zero means no node is marked, and then every layer takes part in sweeps and counts.
		/// </summary>
		private int markedNodeCount;
		/// <summary>
		/// Per-node subgraph number or -1, set by a(graph, layerList, data); null when no subgraph
		/// ordering applies.
		/// </summary>
		internal int[] YqE3;
		/// <summary>
		/// Per-layer value used to scale the weights of nodes with no subgraph number; it starts as
		/// the largest subgraph number.
		/// </summary>
		internal int[] tqEO;
		internal IComparer<object> rqE1;
		private AqPJ subgraphSupport;
		private lqT7 sequenceSupport;
		private xqHP partitionSupport;
		private wqYi groupSupport;
		private oVhv[] nodeData;
		private bool groupTranspositionEnabled;
		private khli abortHandler;
		private Eq9k constraintEvaluator;
		/// <summary>
		/// Four running weight totals indexed by side + 2, so index 0 collects side -2 and indices
		/// 1 to 3 collect sides -1, 0 and 1; reset at the start of each per-node crossing count.
		/// </summary>
		internal readonly double[] lqEv;

		public bqB7() {
			this.lqEv = new double[4];
		}

		/// <summary>
		/// Orders edges by the nodeWeights entry of their source node; RandomizeWeights passes it
		/// to hjbU after writing new weights.
		/// </summary>
		private sealed class SourceWeightComparer : IComparer<object> {
			private readonly bqB7 sequencer;

			public SourceWeightComparer(bqB7 enclosingInstance) {
				this.sequencer = enclosingInstance;
			}

			public int Compare(object o1, object o2) {
				return aA0I.a(gqw7.a(this.sequencer.nodeWeights[((zaldaNia.Algorithms.Edge)o1).Source.mApJ()]), gqw7.a(this.sequencer.nodeWeights[((zaldaNia.Algorithms.Edge)o2).Source.mApJ()]));
			}
		}

		/// <summary>
		/// Orders edges by the nodeWeights entry of their target node, the counterpart of
		/// SourceWeightComparer.
		/// </summary>
		private sealed class TargetWeightComparer : IComparer<object> {
			private readonly bqB7 sequencer;

			public TargetWeightComparer(bqB7 enclosingInstance) {
				this.sequencer = enclosingInstance;
			}

			public int Compare(object o1, object o2) {
				return aA0I.a(gqw7.a(this.sequencer.nodeWeights[((zaldaNia.Algorithms.Edge)o1).Target.mApJ()]), gqw7.a(this.sequencer.nodeWeights[((zaldaNia.Algorithms.Edge)o2).Target.mApJ()]));
			}
		}

		/// <summary>
		/// Visitor used by b(graph, random): cells and layerNumbers map a node index to its layer
		/// cell and to its layer number plus one, so an entry of 0 means the node is in no layer
		/// and is ignored.
		/// </summary>
		private sealed class LayerVisitor : VAWB {
			private readonly HhGx[] cells;

			private readonly int[] layerNumbers;

			private readonly bqB7 sequencer;

			public LayerVisitor(bqB7 enclosingInstance, HhGx[] cells, int[] layerNumbers) {
				this.sequencer = enclosingInstance;
				this.cells = cells;
				this.layerNumbers = layerNumbers;
			}

			/// <summary>
			/// Only marked nodes are touched; each one has WqOM and then MqOP applied to its cell
			/// in its layer list, in the order the visitor reaches the nodes.
			/// </summary>
			protected override void djNo(rAp6 node, int depth) {
				HhGx cell = this.cells[node.mApJ()];
				int layerIndex = this.layerNumbers[node.mApJ()] - 1;
				if (layerIndex >= 0) {
					qqOh layer = this.sequencer.layers[layerIndex];
					if (this.sequencer.IsMarked(node)) {
						layer.WqOM(cell);
						layer.MqOP(cell);
					}
				}
			}
		}

		/// <summary>
		/// Compares nodes by their entries in the given float array through aA0I.uA6H; bjxW uses it
		/// over nodeWeights as weightComparer.
		/// </summary>
		internal sealed class sqEg : IComparer<object> {
			internal readonly float[] HqE5;

			internal sqEg(float[] f) {
				this.HqE5 = f;
			}

			public int Compare(object o1, object o2) {
				return aA0I.uA6H(this.HqE5[((rAp6)o1).mApJ()], this.HqE5[((rAp6)o2).mApJ()]);
			}
		}

		/// <summary>
		/// Reads optional settings by string key; a value of the wrong type is skipped, so the
		/// field keeps its current value.
		/// </summary>
		internal virtual void a(Bqwq A_0) {
			object weightHeuristicValue = A_0.get_Item("SubgraphLayerSequencer.weightHeuristic");
			if (weightHeuristicValue is IConvertible) {
				this.a((blac)gqw7.e((IConvertible)weightHeuristicValue));
			}
			object maximalDurationValue = A_0.get_Item("SubgraphLayerSequencer.maximalDuration");
			if (maximalDurationValue is IConvertible) {
				this.a(gqw7.a((IConvertible)maximalDurationValue));
			}
			object transpositionValue = A_0.get_Item("SubgraphLayerSequencer.transpositionEnabled");
			if (transpositionValue is bool?) {
				this.c(gqw7.Vqwk((IConvertible)(bool?)transpositionValue));
			}
			object groupTranspositionValue = A_0.get_Item("SubgraphLayerSequencer.groupTranspositionEnabled");
			if (groupTranspositionValue is bool?) {
				this.b(gqw7.Vqwk((IConvertible)(bool?)groupTranspositionValue));
			}
			object randomizationRoundsValue = A_0.get_Item("SubgraphLayerSequencer.randomizationRounds");
			if (randomizationRoundsValue is IConvertible) {
				this.b(gqw7.b((IConvertible)randomizationRoundsValue));
			}
		}

		public virtual bool f() {
			return this.groupTranspositionEnabled;
		}

		public virtual void b(bool enable) {
			this.groupTranspositionEnabled = enable;
		}

		public virtual bool g() {
			return this.transpositionEnabled;
		}

		public virtual void c(bool enable) {
			this.transpositionEnabled = enable;
		}

		public virtual blac h() {
			return (blac)this.weightHeuristic;
		}

		/// <summary>
		/// Only Barycenter and Median are accepted; any other value throws ArgumentException and
		/// leaves the setting unchanged.
		/// </summary>
		public virtual void a(blac value) {
			if (value != blac.Barycenter && value != blac.Median) {
				throw new ArgumentException();
			}
			this.weightHeuristic = (sbyte)value;
		}

		public virtual long i() {
			return this.maximalDuration;
		}

		public virtual void a(long l) {
			this.maximalDuration = l;
		}

		/// <summary>
		/// Number of randomized restarts in bjxW; with subgraph support it is capped at 50.
		/// </summary>
		private int randomizationRounds = 250;

		public virtual int j() {
			return this.randomizationRounds;
		}

		public virtual void b(int value) {
			this.randomizationRounds = value;
		}

		private bool transpositionEnabled = true;

		/// <summary>
		/// Defaults to long.MaxValue, so the duration test in HasTimeLeft does not end the search
		/// unless a smaller value is set.
		/// </summary>
		private long maximalDuration = 9223372036854775807L;

		/// <summary>
		/// Allocates the side arrays filled with -2 and the offset arrays at zero, sized by
		/// graph.vAmy(), then hands them to aqqy.a along with layer indices and positions; the
		/// returned aqqy supplies the edge comparers used in bjxW.
		/// </summary>
		private aqqy InitializeEdgeOrder(LqyC graph, TVhJ sequence, pVhg data, int[] positions, int[] layerIndices) {
			this.sourceSides = new sbyte[graph.vAmy()];
			Mqfm.a(this.sourceSides, (sbyte)-2);
			this.sourceOffsets = new int[graph.vAmy()];
			this.targetSides = new sbyte[graph.vAmy()];
			Mqfm.a(this.targetSides, (sbyte)-2);
			this.targetOffsets = new int[graph.vAmy()];
			return aqqy.a(graph, sequence, data, layerIndices, positions, this.sourceSides, this.sourceOffsets, this.targetSides, this.targetOffsets, 1, 0);
		}

		/// <summary>
		/// Writes a fresh hqDO value into every node's weight, then re-sorts edges with hjbU by the
		/// new weights of their source and target nodes; the layer order itself is left as it is.
		/// </summary>
		private void RandomizeWeights(zaldaNia.Algorithms.Graph graph, hqDO random) {
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57()) {
				this.nodeWeights[nodes.qjnJ.mApJ()] = random.a();
			}
			graph.hjbU(new SourceWeightComparer(this), new TargetWeightComparer(this));
		}

		/// <summary>
		/// Restores the initial edge order and then sums the crossings of each adjacent layer pair
		/// from the bottom up, so 4 layers give the pairs (2,3), (1,2) and (0,1). With marked
		/// nodes, a pair in which neither layer has marked nodes is skipped.
		/// </summary>
		private double CountCrossings() {
			this.SortEdges(this.layoutGraph, this.initialInEdgeOrder, this.initialOutEdgeOrder);
			double result = 0.0;
			for (int i = this.layers.Length - 1; i > 0; i--) {
				if (this.markedNodeCount != 0 && this.markedNodes[i] == null && this.markedNodes[i - 1] == null) {
					continue;
				}
				result += this.CountCrossings(this.layers[i - 1], this.layers[i]);
			}
			return result;
		}

		/// <summary>
		/// Walks both layers in step, one upper node and then one lower node, so edges are opened
		/// and closed in left-to-right order on both sides; once the shorter layer ends, the rest
		/// of the longer one is processed alone.
		/// </summary>
		private double CountCrossings(qqOh upper, qqOh lower) {
			HhGx upperCell = upper.kqOD;
			HhGx lowerCell = lower.kqOD;
			this.upperOpenEdges.Clear();
			this.lowerOpenEdges.Clear();
			this.upperPendingEdges.Clear();
			this.lowerPendingEdges.Clear();
			double result = 0.0;
			while (upperCell != null && lowerCell != null) {
				result += this.CountOutgoingCrossings((rAp6)upperCell.AhGX, this.upperOpenEdges, this.upperPendingEdges, this.lowerOpenEdges);
				result += this.CountIncomingCrossings((rAp6)lowerCell.AhGX, this.lowerOpenEdges, this.lowerPendingEdges, this.upperOpenEdges);
				upperCell = upperCell.ShGg();
				lowerCell = lowerCell.ShGg();
			}
			while (upperCell != null) {
				result += this.CountOutgoingCrossings((rAp6)upperCell.AhGX, this.upperOpenEdges, this.upperPendingEdges, this.lowerOpenEdges);
				upperCell = upperCell.ShGg();
			}
			while (lowerCell != null) {
				result += this.CountIncomingCrossings((rAp6)lowerCell.AhGX, this.lowerOpenEdges, this.lowerPendingEdges, this.upperOpenEdges);
				lowerCell = lowerCell.ShGg();
			}
			return result;
		}

		/// <summary>
		/// Processes each outgoing edge of one upper node. The first time an edge is reached, its
		/// cell is put in the other side's list with AhGX set and its weight is added to lqEv[side
		/// + 2]. When it is reached from its second end, the cell is removed and crossings are
		/// charged against earlier open cells and against the opposite and pending lists. An edge
		/// whose target is a dummy node is tracked through the edge that leaves that dummy node.
		/// </summary>
		private double CountOutgoingCrossings(rAp6 node, qqOh openEdges, qqOh pendingEdges, qqOh oppositeEdges) {
			int position = this.nodePositions[node.mApJ()];
			double result = this.lqEv[0] = this.lqEv[1] = this.lqEv[2] = this.lqEv[3] = 0d;
			for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd) {
				int index = edge.nAyb();
				HhGx cell = this.edgeCells[index];
				if (cell.AhGX != null) {
					if (this.nodeLayers[edge.Target.mApJ()] >= 0) {
						openEdges.WqOM(cell);
						cell.AhGX = null;
						// With a positive offset, every earlier open cell counts as a crossing;
						// otherwise only edges from a node further right, or with a larger side
						// value, count.
						if (this.sourceOffsets[index] > 0) {
							for (HhGx other = cell.dhG5(); other != null; other = other.dhG5()) {
								result += this.GetCrossingWeight((zaldaNia.Algorithms.Edge)other.AhGX, edge);
							}
							result += this.GetCrossingWeight(edge, oppositeEdges) + this.GetCrossingWeight(edge, pendingEdges);
						} else {
							int side = this.sourceSides[index];
							for (HhGx other = cell.dhG5(); other != null; other = other.dhG5()) {
								zaldaNia.Algorithms.Edge otherEdge = (zaldaNia.Algorithms.Edge)other.AhGX;
								if (this.nodePositions[otherEdge.Source.mApJ()] > position || (side != -2 && this.sourceSides[otherEdge.nAyb()] > side)) {
									result += this.GetCrossingWeight(otherEdge, edge);
								}
							}
							result += this.GetCrossingWeight(edge, oppositeEdges) + this.GetCrossingWeight(edge, pendingEdges);
							// Takes away the weight total gathered for the same side during this
							// node's loop, which the opposite-list charge above also included.
							switch (side) {
							case -1:
								result -= this.lqEv[1];
								break;
							case 0:
								result -= this.lqEv[2];
								break;
							case 1:
								result -= this.lqEv[3];
								break;
							}
						}
					} else {
						// The edge already came through a dummy node, so it moves to the pending
						// list, and every cell after it in the open list is charged.
						pendingEdges.WqOM(cell);
						cell.AhGX = null;
						for (HhGx other = cell.ShGg(); other != null; other = other.ShGg()) {
							result += this.GetCrossingWeight((zaldaNia.Algorithms.Edge)other.AhGX, edge);
						}
					}
				} else if (this.nodeLayers[edge.Target.mApJ()] >= 0) {
					result += this.GetCrossingWeight(edge, pendingEdges);
					oppositeEdges.MqOP(cell);
					cell.AhGX = edge;
					this.lqEv[this.sourceSides[index] + 2] += this.GetEdgeWeight(index);
				} else {
					// The continuing edge is cAyg when it exists and otherwise vAyX; that edge's
					// cell is the one added to pendingEdges.
					zaldaNia.Algorithms.Edge next = edge.cAyg != null ? edge.cAyg : edge.vAyX;
					HhGx nextCell = this.edgeCells[next.nAyb()];
					pendingEdges.MqOP(nextCell);
					nextCell.AhGX = next;
					this.lqEv[this.sourceSides[index] + 2] += this.GetEdgeWeight(index);
				}
			}
			return result;
		}

		/// <summary>
		/// Mirror of CountOutgoingCrossings for the incoming edges of a lower node, using target
		/// sides and offsets and following gAyd or YAyo through dummy nodes.
		/// </summary>
		private double CountIncomingCrossings(rAp6 node, qqOh openEdges, qqOh pendingEdges, qqOh oppositeEdges) {
			int position = this.nodePositions[node.mApJ()];
			double result = this.lqEv[0] = this.lqEv[1] = this.lqEv[2] = this.lqEv[3] = 0d;
			for (zaldaNia.Algorithms.Edge edge = node.CApn; edge != null; edge = edge.cAyg) {
				int index = edge.nAyb();
				HhGx cell = this.edgeCells[index];
				if (cell.AhGX != null) {
					if (this.nodeLayers[edge.Source.mApJ()] >= 0) {
						openEdges.WqOM(cell);
						cell.AhGX = null;
						if (this.targetOffsets[index] > 0) {
							for (HhGx other = cell.dhG5(); other != null; other = other.dhG5()) {
								result += this.GetCrossingWeight((zaldaNia.Algorithms.Edge)other.AhGX, edge);
							}
							result += this.GetCrossingWeight(edge, oppositeEdges) + this.GetCrossingWeight(edge, pendingEdges);
						} else {
							int side = this.targetSides[index];
							for (HhGx other = cell.dhG5(); other != null; other = other.dhG5()) {
								zaldaNia.Algorithms.Edge otherEdge = (zaldaNia.Algorithms.Edge)other.AhGX;
								if (this.nodePositions[otherEdge.Target.mApJ()] > position || (side != -2 && this.targetSides[otherEdge.nAyb()] > side)) {
									result += this.GetCrossingWeight(otherEdge, edge);
								}
							}
							result += this.GetCrossingWeight(edge, oppositeEdges) + this.GetCrossingWeight(edge, pendingEdges);
							switch (side) {
							case -1:
								result -= this.lqEv[1];
								break;
							case 0:
								result -= this.lqEv[2];
								break;
							case 1:
								result -= this.lqEv[3];
								break;
							}
						}
					} else {
						pendingEdges.WqOM(cell);
						cell.AhGX = null;
						for (HhGx other = cell.ShGg(); other != null; other = other.ShGg()) {
							result += this.GetCrossingWeight((zaldaNia.Algorithms.Edge)other.AhGX, edge);
						}
					}
				} else if (this.nodeLayers[edge.Source.mApJ()] >= 0) {
					result += this.GetCrossingWeight(edge, pendingEdges);
					oppositeEdges.MqOP(cell);
					cell.AhGX = edge;
					this.lqEv[this.targetSides[index] + 2] += this.GetEdgeWeight(index);
				} else {
					zaldaNia.Algorithms.Edge next = edge.gAyd != null ? edge.gAyd : edge.YAyo;
					HhGx nextCell = this.edgeCells[next.nAyb()];
					pendingEdges.MqOP(nextCell);
					nextCell.AhGX = next;
					this.lqEv[this.targetSides[index] + 2] += this.GetEdgeWeight(index);
				}
			}
			return result;
		}

		private double GetEdgeWeight(int edgeIndex) {
			return this.edgeWeights[edgeIndex];
		}

		/// <summary>
		/// A crossing costs the product of the two edge weights, so weights 2 and 3 add 6.
		/// </summary>
		private double GetCrossingWeight(zaldaNia.Algorithms.Edge edge, zaldaNia.Algorithms.Edge intersectingEdge) {
			return this.GetEdgeWeight(edge.nAyb()) * this.GetEdgeWeight(intersectingEdge.nAyb());
		}

		/// <summary>
		/// Charges the principal edge once against every edge whose cell is in the list.
		/// </summary>
		private double GetCrossingWeight(zaldaNia.Algorithms.Edge principalEdge, qqOh edges) {
			double num = 0.0;
			for (HhGx hhGx = edges.kqOD; hhGx != null; hhGx = hhGx.ShGg()) {
				num += this.GetCrossingWeight((zaldaNia.Algorithms.Edge)hhGx.AhGX, principalEdge);
			}
			return num;
		}

		/// <summary>
		/// Shown callers always use this overload, which runs the ascending branch over all layers.
		/// </summary>
		private sbyte Transpose(int[] positions) {
			return this.Transpose(0, this.layers.Length - 1, positions);
		}

		/// <summary>
		/// Repeats the layer passes while some layer reports a swap (bit 4), with at most 19 passes
		/// because rounds is decremented before each test. The result ORs the flags of every layer.
		/// When marking is active, layers without marked nodes are skipped.
		/// </summary>
		private sbyte Transpose(int start, int end, int[] positions) {
			sbyte result = 0;
			if (this.layers != null) {
				if (start <= end) {
					bool changed = true;
					int rounds = 20;
					while (changed && --rounds > 0) {
						changed = false;
						for (int i = start; i <= end; i++) {
							if (this.markedNodeCount != 0 && this.markedNodes[i] == null) {
								continue;
							}
							qqOh layer = this.layers[i];
							// Edges are re-sorted with the swap comparers first, because the pair
							// crossing counts assume sorted edge lists.
							this.SortEdges(layer, this.inEdgeSwapOrder, this.outEdgeSwapOrder);
							sbyte flags = this.TransposeLayer(i, layer, true, true, positions);
							changed |= (flags & 4) != 0;
							result |= flags;
						}
					}
				} else {
					bool changed2 = true;
					int rounds2 = 20;
					while (changed2 && --rounds2 > 0) {
						changed2 = false;
						for (int j = start; j >= end; j--) {
							if (this.markedNodeCount != 0 && this.markedNodes[j] == null) {
								continue;
							}
							qqOh layer2 = this.layers[j];
							this.SortEdges(layer2, this.inEdgeSwapOrder, this.outEdgeSwapOrder);
							sbyte flags2 = this.TransposeLayer(j, layer2, true, true, positions);
							changed2 |= (flags2 & 4) != 0;
							result |= flags2;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Runs a forward and then a backward pass of adjacent swaps; bit 4 of the result means a
		/// swap happened, bit 2 means a swapped node has incoming edges, and bit 1 means it has
		/// outgoing edges.
		/// </summary>
		private sbyte TransposeLayer(int index, qqOh layer, bool doIncoming, bool doOutgoing, int[] positions) {
			if (this.markedNodeCount > 0 && this.markedNodes[index] == null) {
				return 0;
			}
			sbyte b = this.TransposeForward(layer, doIncoming, doOutgoing, positions);
			sbyte b2 = this.TransposeBackward(layer, doIncoming, doOutgoing, positions);
			return (sbyte)(b | b2);
		}

		/// <summary>
		/// Tries to swap each adjacent pair from the start of the layer. A pair is left alone when
		/// marking is active and neither node is marked, inside a partition group, when
		/// subgraphSupport.MjtD forbids it, when both subgraph numbers are set and differ, when the
		/// nodes have different kjge() values, or when either node is a group begin or end.
		/// </summary>
		private sbyte TransposeForward(qqOh layer, bool doIncoming, bool doOutgoing, int[] ixs) {
			bool swapped = false;
			bool outgoingChanged = false;
			bool incomingChanged = false;
			HhGx next = layer.kqOD;
			bool insideGroup = false;
			for (int i = 0; i < layer.Count - 1; i++) {
				HhGx current = next;
				next = current.ShGg();
				rAp6 first = (rAp6)current.AhGX;
				rAp6 second = (rAp6)next.AhGX;
				int firstIndex = first.mApJ();
				int secondIndex = second.mApJ();
				if (this.markedNodeCount <= 0 || this.IsMarked(first) || this.IsMarked(second)) {
					insideGroup = (this.partitionSupport != null && this.UpdateGroupStateForward(firstIndex, insideGroup));
					if (!insideGroup) {
						if (this.subgraphSupport != null) {
							if (this.subgraphSupport.MjtD(this.layoutGraph, first, second)) {
								continue;
							}
						} else if (this.YqE3 != null) {
							int firstSubgraph = this.YqE3[firstIndex];
							int secondSubgraph = this.YqE3[secondIndex];
							if (firstSubgraph >= 0 && secondSubgraph >= 0 && firstSubgraph != secondSubgraph) {
								continue;
							}
						}
						if (this.groupSupport.t()) {
							if (!object.ReferenceEquals(this.nodeData[firstIndex].kjge(), this.nodeData[secondIndex].kjge())) {
								continue;
							}
							HierarchicNodeType firstType = this.nodeData[firstIndex].Wjg7;
							HierarchicNodeType secondType = this.nodeData[secondIndex].Wjg7;
							if (firstType == HierarchicNodeType.GroupBegin || firstType == HierarchicNodeType.GroupEnd || secondType == HierarchicNodeType.GroupBegin || secondType == HierarchicNodeType.GroupEnd) {
								continue;
							}
						}
						// num5 counts crossings in the current order and num6 counts them in the
						// swapped order; when only one edge direction is checked and num5 is 0,
						// num6 is not computed because a swap cannot lower the count.
						int num5 = 0;
						int num6 = 0;
						if (doIncoming) {
							num5 = this.CountIncomingEdgeCrossings(first, second, ixs);
							if (doOutgoing || num5 > 0) {
								num6 = this.CountIncomingEdgeCrossings(second, first, ixs);
							}
						}
						if (doOutgoing) {
							num5 += this.CountOutgoingEdgeCrossings(first, second, ixs);
							if (doIncoming || num5 > 0) {
								num6 += this.CountOutgoingEdgeCrossings(second, first, ixs);
							}
						}
						// A strict decrease swaps positions, cell contents and flags, then
						// RestoreEdgeOrder repositions the two nodes' edges in their neighbors'
						// lists so the lists stay sorted for later counts.
						if (num5 >= num6) {
							if (num5 > num6) {
								swapped = true;
								int num7 = ixs[firstIndex];
								ixs[firstIndex] = ixs[secondIndex];
								ixs[secondIndex] = num7;
								next.AhGX = first;
								current.AhGX = second;
								outgoingChanged |= (first.XApW() > 0 || second.XApW() > 0);
								incomingChanged |= (first.YAp5() > 0 || second.YAp5() > 0);
								this.RestoreEdgeOrder(first, doIncoming ? this.inEdgeSwapOrder : null, doOutgoing ? this.outEdgeSwapOrder : null, true);
								this.RestoreEdgeOrder(second, doIncoming ? this.inEdgeSwapOrder : null, doOutgoing ? this.outEdgeSwapOrder : null, false);
							} else {
								// On a tie, the pair is swapped only when CompareNeighbors rates
								// the swapped order lower.
								int num8 = this.CompareNeighbors(first, second, true, true, ixs);
								if (this.CompareNeighbors(second, first, true, true, ixs) < num8) {
									int num10 = ixs[firstIndex];
									ixs[firstIndex] = ixs[secondIndex];
									ixs[secondIndex] = num10;
									next.AhGX = first;
									current.AhGX = second;
									outgoingChanged |= (first.XApW() > 0 || second.XApW() > 0);
									incomingChanged |= (first.YAp5() > 0 || second.YAp5() > 0);
									this.RestoreEdgeOrder(first, doIncoming ? this.inEdgeSwapOrder : null, doOutgoing ? this.outEdgeSwapOrder : null, true);
									this.RestoreEdgeOrder(second, doIncoming ? this.inEdgeSwapOrder : null, doOutgoing ? this.outEdgeSwapOrder : null, false);
								}
							}
						}
					}
				}
			}
			return (sbyte)((swapped ? 4 : 0) | (incomingChanged ? 2 : 0) | (outgoingChanged ? 1 : 0));
		}

		/// <summary>
		/// Mirror of TransposeForward that walks from the end of the layer toward the start; the
		/// group state is tracked on the right-hand node of each pair.
		/// </summary>
		private sbyte TransposeBackward(qqOh layer, bool doIncoming, bool doOutgoing, int[] ixs) {
			bool swapped = false;
			bool outgoingChanged = false;
			bool incomingChanged = false;
			HhGx previous = layer.TqOI;
			bool insideGroup = false;
			for (int i = layer.Count - 2; i >= 0; i--) {
				HhGx current = previous;
				previous = previous.dhG5();
				rAp6 first = (rAp6)previous.AhGX;
				rAp6 second = (rAp6)current.AhGX;
				int firstIndex = first.mApJ();
				int secondIndex = second.mApJ();
				if (this.markedNodeCount <= 0 || this.IsMarked(first) || this.IsMarked(second)) {
					insideGroup = (this.partitionSupport != null && this.UpdateGroupStateBackward(secondIndex, insideGroup));
					if (!insideGroup) {
						if (this.subgraphSupport != null) {
							if (this.subgraphSupport.MjtD(this.layoutGraph, first, second)) {
								continue;
							}
						} else if (this.YqE3 != null) {
							int firstSubgraph = this.YqE3[firstIndex];
							int secondSubgraph = this.YqE3[secondIndex];
							if (firstSubgraph >= 0 && secondSubgraph >= 0 && firstSubgraph != secondSubgraph) {
								continue;
							}
						}
						if (this.groupSupport.t()) {
							if (!object.ReferenceEquals(this.nodeData[secondIndex].kjge(), this.nodeData[firstIndex].kjge())) {
								continue;
							}
							HierarchicNodeType firstType = this.nodeData[firstIndex].Wjg7;
							HierarchicNodeType secondType = this.nodeData[secondIndex].Wjg7;
							if (firstType == HierarchicNodeType.GroupBegin || firstType == HierarchicNodeType.GroupEnd || secondType == HierarchicNodeType.GroupBegin || secondType == HierarchicNodeType.GroupEnd) {
								continue;
							}
						}
						int num5 = 0;
						int num6 = 0;
						if (doIncoming) {
							num5 = this.CountIncomingEdgeCrossings(first, second, ixs);
							if (doOutgoing || num5 > 0) {
								num6 = this.CountIncomingEdgeCrossings(second, first, ixs);
							}
						}
						if (doOutgoing) {
							num5 += this.CountOutgoingEdgeCrossings(first, second, ixs);
							if (doIncoming || num5 > 0) {
								num6 += this.CountOutgoingEdgeCrossings(second, first, ixs);
							}
						}
						if (num5 >= num6) {
							if (num5 > num6) {
								swapped = true;
								int num7 = ixs[firstIndex];
								ixs[firstIndex] = ixs[secondIndex];
								ixs[secondIndex] = num7;
								current.AhGX = first;
								previous.AhGX = second;
								outgoingChanged |= (first.XApW() > 0 || second.XApW() > 0);
								incomingChanged |= (first.YAp5() > 0 || second.YAp5() > 0);
								this.RestoreEdgeOrder(first, doIncoming ? this.inEdgeSwapOrder : null, doOutgoing ? this.outEdgeSwapOrder : null, true);
								this.RestoreEdgeOrder(second, doIncoming ? this.inEdgeSwapOrder : null, doOutgoing ? this.outEdgeSwapOrder : null, false);
							} else {
								int num8 = this.CompareNeighbors(first, second, true, true, ixs);
								int num9 = this.CompareNeighbors(second, first, true, true, ixs);
								// Unlike the forward pass, an equal neighbor score also swaps when
								// constraintEvaluator.d() is false and both edge directions are
								// checked; num9 below num8 always swaps.
								if (num9 >= num8 && !(!this.constraintEvaluator.d() && num9 == num8 && doIncoming && doOutgoing)) {
									continue;
								}
								int num10 = ixs[firstIndex];
								ixs[firstIndex] = ixs[secondIndex];
								ixs[secondIndex] = num10;
								current.AhGX = first;
								previous.AhGX = second;
								outgoingChanged |= (first.XApW() > 0 || second.XApW() > 0);
								incomingChanged |= (first.YAp5() > 0 || second.YAp5() > 0);
								this.RestoreEdgeOrder(first, doIncoming ? this.inEdgeSwapOrder : null, doOutgoing ? this.outEdgeSwapOrder : null, true);
								this.RestoreEdgeOrder(second, doIncoming ? this.inEdgeSwapOrder : null, doOutgoing ? this.outEdgeSwapOrder : null, false);
							}
						}
					}
				}
			}
			return (sbyte)((swapped ? 4 : 0) | (incomingChanged ? 2 : 0) | (outgoingChanged ? 1 : 0));
		}

		/// <summary>
		/// Returns whether the forward scan is inside a group region: a GroupBegin node whose
		/// kjge() partitionSupport.e accepts starts one, and a GroupEnd node ends it. Without group
		/// support it is always false.
		/// </summary>
		private bool UpdateGroupStateForward(int nodeIndex, bool flag) {
			if (this.groupSupport.t()) {
				if (flag) {
					if (this.nodeData[nodeIndex].Wjg7 == HierarchicNodeType.GroupEnd) {
						return false;
					}
				}
				else if (this.nodeData[nodeIndex].Wjg7 == HierarchicNodeType.GroupBegin) {
					if (this.partitionSupport.e(this.nodeData[nodeIndex].kjge())) {
						return true;
					}
				}
				return flag;
			}
			return false;
		}

		/// <summary>
		/// Backward counterpart: a GroupEnd node accepted by partitionSupport.e starts a region and
		/// a GroupBegin node ends it.
		/// </summary>
		private bool UpdateGroupStateBackward(int nodeIndex, bool flag) {
			if (this.groupSupport.t()) {
				if (flag) {
					if (this.nodeData[nodeIndex].Wjg7 == HierarchicNodeType.GroupBegin) {
						return false;
					}
				}
				else if (this.nodeData[nodeIndex].Wjg7 == HierarchicNodeType.GroupEnd) {
					if (this.partitionSupport.e(this.nodeData[nodeIndex].kjge())) {
						return true;
					}
				}
				return flag;
			}
			return false;
		}

		/// <summary>
		/// After one node moves, checks its first and last edges with the comparer. For the first
		/// location the last edge is repositioned through xjbG relative to the first edge until the
		/// comparer no longer ranks first after last. Otherwise the first edge is repositioned
		/// relative to the last. A null comparer or fewer than two edges skips that direction.
		/// </summary>
		private void RestoreEdgeOrder(rAp6 node, IComparer<object> incomingComparer, IComparer<object> outgoingComparer, bool isFirstLocation) {
			if (isFirstLocation) {
				if (incomingComparer != null && node.YAp5() > 1) {
					zaldaNia.Algorithms.Edge first = node.CApn;
					zaldaNia.Algorithms.Edge last = node.LAp8;
					while (incomingComparer.Compare(first, last) > 0) {
						if (last.gAyd == null) {
							this.layoutGraph.xjbG(last, last.YAyo, first, WhRH.After, WhRH.Before);
						} else {
							this.layoutGraph.xjbG(last, last.gAyd, first, WhRH.Before, WhRH.Before);
						}
						last = node.LAp8;
					}
				}
				if (outgoingComparer != null && node.XApW() > 1) {
					zaldaNia.Algorithms.Edge first = node.GApt;
					zaldaNia.Algorithms.Edge last = node.LApa;
					while (outgoingComparer.Compare(first, last) > 0) {
						if (last.cAyg == null) {
							this.layoutGraph.xjbG(last, first, last.vAyX, WhRH.Before, WhRH.After);
						} else {
							this.layoutGraph.xjbG(last, first, last.cAyg, WhRH.Before, WhRH.Before);
						}
						last = node.LApa;
					}
				}
			} else {
				if (incomingComparer != null && node.YAp5() > 1) {
					zaldaNia.Algorithms.Edge last = node.LAp8;
					zaldaNia.Algorithms.Edge first = node.CApn;
					while (incomingComparer.Compare(first, last) > 0) {
						if (first.gAyd == null) {
							this.layoutGraph.xjbG(first, first.YAyo, last, WhRH.After, WhRH.After);
						} else {
							this.layoutGraph.xjbG(first, first.gAyd, last, WhRH.Before, WhRH.After);
						}
						first = node.CApn;
					}
				}
				if (outgoingComparer != null && node.XApW() > 1) {
					zaldaNia.Algorithms.Edge last = node.LApa;
					zaldaNia.Algorithms.Edge first = node.GApt;
					while (outgoingComparer.Compare(first, last) > 0) {
						if (first.cAyg == null) {
							this.layoutGraph.xjbG(first, last, first.vAyX, WhRH.After, WhRH.After);
						} else {
							this.layoutGraph.xjbG(first, last, first.cAyg, WhRH.After, WhRH.Before);
						}
						first = node.GApt;
					}
				}
			}
		}

		/// <summary>
		/// Sums the dummy-node order scores for the directions asked for; the transpose passes
		/// always ask for both.
		/// </summary>
		private int CompareNeighbors(rAp6 node1, rAp6 node2, bool incomingHorizontal, bool outgoingHorizontal, int[] ixs) {
			int num = 0;
			if (incomingHorizontal) {
				num = this.CountIncomingDummyOrder(node1, node2, ixs);
			}
			if (outgoingHorizontal) {
				num += this.CountOutgoingDummyOrder(node1, node2, ixs);
			}
			return num;
		}

		/// <summary>
		/// For each incoming edge from a dummy node, finds the node that dummy leads to on first's
		/// layer and scores +1 if it is right of first and -1 if it is left, ignoring second.
		/// Example: first at 3 and such nodes at 5 and 1 give 0.
		/// </summary>
		private int CountIncomingDummyOrder(rAp6 first, rAp6 second, int[] positions) {
			int num = 0;
			int num2 = positions[first.mApJ()];
			for (zaldaNia.Algorithms.Edge edge = first.CApn; edge != null; edge = edge.cAyg) {
				if (this.nodeLayers[edge.Source.mApJ()] < 0) {
					rAp6 other = edge.gAyd == null ? edge.YAyo.Target : edge.gAyd.Target;
					if (other != second) {
						int num3 = positions[other.mApJ()] - num2;
						if (num3 > 0) {
							num++;
						} else if (num3 < 0) {
							num--;
						}
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Mirror of CountIncomingDummyOrder for outgoing edges into dummy nodes, using the source
		/// of cAyg or vAyX.
		/// </summary>
		private int CountOutgoingDummyOrder(rAp6 first, rAp6 second, int[] positions) {
			int num = 0;
			int num2 = positions[first.mApJ()];
			for (zaldaNia.Algorithms.Edge edge = first.GApt; edge != null; edge = edge.gAyd) {
				if (this.nodeLayers[edge.Target.mApJ()] < 0) {
					rAp6 other = edge.cAyg == null ? edge.vAyX.Source : edge.cAyg.Source;
					if (other != second) {
						int num3 = positions[other.mApJ()] - num2;
						if (num3 > 0) {
							num++;
						} else if (num3 < 0) {
							num--;
						}
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Counts crossings between the outgoing edges of first and second when first stands left
		/// of second, by merging the two sorted edge lists. pending counts second's edges already
		/// passed, and each later edge of first crosses all of them. Example: first's targets at 2
		/// and 5 and second's at 3 give 1. Equal targets are ordered by side and then offset, and
		/// an edge whose dummy node leads back to the other node of the pair is skipped.
		/// </summary>
		private int CountOutgoingEdgeCrossings(rAp6 first, rAp6 second, int[] positions) {
			zaldaNia.Algorithms.Edge edge1 = first.GApt;
			zaldaNia.Algorithms.Edge edge2 = second.GApt;
			int pending = 0;
			int crossings = 0;
			while (edge1 != null && edge2 != null) {
				bool firstBefore = true;
				if (this.nodeLayers[edge1.Target.mApJ()] >= 0) {
					if (this.nodeLayers[edge2.Target.mApJ()] >= 0) {
						int position1 = positions[edge1.Target.mApJ()];
						int position2 = positions[edge2.Target.mApJ()];
						if (position1 != position2) {
							firstBefore = position1 < position2;
						} else {
							int index1 = edge1.nAyb();
							int index2 = edge2.nAyb();
							sbyte side1 = this.targetSides[index1];
							sbyte side2 = this.targetSides[index2];
							if (side1 != -2 && side2 != -2) {
								if (side1 > side2) {
									firstBefore = false;
								} else if (side1 == side2) {
									int offset1 = this.targetOffsets[index1];
									int offset2 = this.targetOffsets[index2];
									if (offset1 != 0 && offset2 != 0 && offset1 > offset2) {
										firstBefore = false;
									}
								}
							}
						}
					} else {
						// Second's edge goes into a dummy node, so its order is judged by the node
						// that dummy links to on this layer, compared with first's position.
						rAp6 other = edge2.cAyg == null ? edge2.vAyX.Source : edge2.cAyg.Source;
						if (other == first) {
							edge2 = edge2.gAyd;
							continue;
						}
						firstBefore = positions[other.mApJ()] >= positions[first.mApJ()];
					}
				} else {
					zaldaNia.Algorithms.Edge next1 = edge1.cAyg == null ? edge1.vAyX : edge1.cAyg;
					rAp6 source1 = next1.Source;
					if (source1 == second) {
						edge1 = edge1.gAyd;
						continue;
					}
					bool before = positions[source1.mApJ()] < positions[first.mApJ()];
					if (this.nodeLayers[edge2.Target.mApJ()] >= 0) {
						firstBefore = before;
					} else {
						zaldaNia.Algorithms.Edge next2 = edge2.cAyg == null ? edge2.vAyX : edge2.cAyg;
						rAp6 source2 = next2.Source;
						if (source2 == first) {
							edge2 = edge2.gAyd;
							continue;
						}
						// When the two dummy-linked nodes lie on different sides of their own
						// nodes, that side alone decides; otherwise their positions, and then
						// source sides and offsets, break the tie.
						if ((positions[source2.mApJ()] < positions[second.mApJ()]) != before) {
							firstBefore = before;
						} else {
							int difference = positions[source1.mApJ()] - positions[source2.mApJ()];
							if (difference != 0) {
								firstBefore = difference > 0;
							} else {
								int index1 = next1.nAyb();
								int index2 = next2.nAyb();
								sbyte side1 = this.sourceSides[index1];
								sbyte side2 = this.sourceSides[index2];
								if (side1 != -2 && side2 != -2) {
									if (side1 < side2) {
										firstBefore = false;
									} else if (side1 == side2) {
										int offset1 = this.sourceOffsets[index1];
										int offset2 = this.sourceOffsets[index2];
										if (offset1 != 0 && offset2 != 0 && offset1 < offset2) {
											firstBefore = false;
										}
									}
								}
							}
						}
					}
				}
				if (firstBefore) {
					crossings += pending;
					edge1 = edge1.gAyd;
				} else {
					pending++;
					edge2 = edge2.gAyd;
				}
			}
			// Edges of first left after second's list ends each cross all pending edges, except an
			// edge looping through a dummy node back to second.
			if (pending > 0) {
				for (; edge1 != null; edge1 = edge1.gAyd) {
					if (this.nodeLayers[edge1.Target.mApJ()] >= 0) {
						crossings += pending;
					} else {
						rAp6 source1 = edge1.cAyg == null ? edge1.vAyX.Source : edge1.cAyg.Source;
						if (source1 != second) {
							crossings += pending;
						}
					}
				}
			}
			return crossings;
		}

		/// <summary>
		/// Mirror of CountOutgoingEdgeCrossings for incoming edges, comparing source positions and
		/// following gAyd or YAyo through dummy nodes.
		/// </summary>
		private int CountIncomingEdgeCrossings(rAp6 first, rAp6 second, int[] positions) {
			zaldaNia.Algorithms.Edge edge1 = first.CApn;
			zaldaNia.Algorithms.Edge edge2 = second.CApn;
			int pending = 0;
			int crossings = 0;
			while (edge1 != null && edge2 != null) {
				bool firstBefore = true;
				if (this.nodeLayers[edge1.Source.mApJ()] >= 0) {
					if (this.nodeLayers[edge2.Source.mApJ()] >= 0) {
						int position1 = positions[edge1.Source.mApJ()];
						int position2 = positions[edge2.Source.mApJ()];
						if (position1 != position2) {
							firstBefore = position1 < position2;
						} else {
							int index1 = edge1.nAyb();
							int index2 = edge2.nAyb();
							sbyte side1 = this.sourceSides[index1];
							sbyte side2 = this.sourceSides[index2];
							if (side1 != -2 && side2 != -2) {
								if (side1 > side2) {
									firstBefore = false;
								} else if (side1 == side2) {
									int offset1 = this.sourceOffsets[index1];
									int offset2 = this.sourceOffsets[index2];
									if (offset1 != 0 && offset2 != 0 && offset1 > offset2) {
										firstBefore = false;
									}
								}
							}
						}
					} else {
						rAp6 other = edge2.gAyd == null ? edge2.YAyo.Target : edge2.gAyd.Target;
						if (other == first) {
							edge2 = edge2.cAyg;
							continue;
						}
						firstBefore = positions[other.mApJ()] >= positions[first.mApJ()];
					}
				} else {
					zaldaNia.Algorithms.Edge next1 = edge1.gAyd == null ? edge1.YAyo : edge1.gAyd;
					rAp6 target1 = next1.Target;
					if (target1 == second) {
						edge1 = edge1.cAyg;
						continue;
					}
					bool before = positions[target1.mApJ()] < positions[first.mApJ()];
					if (this.nodeLayers[edge2.Source.mApJ()] >= 0) {
						firstBefore = before;
					} else {
						zaldaNia.Algorithms.Edge next2 = edge2.gAyd == null ? edge2.YAyo : edge2.gAyd;
						rAp6 target2 = next2.Target;
						if (target2 == first) {
							edge2 = edge2.cAyg;
							continue;
						}
						if ((positions[target2.mApJ()] < positions[second.mApJ()]) != before) {
							firstBefore = before;
						} else {
							int difference = positions[target1.mApJ()] - positions[target2.mApJ()];
							if (difference != 0) {
								firstBefore = difference > 0;
							} else {
								int index1 = next1.nAyb();
								int index2 = next2.nAyb();
								sbyte side1 = this.targetSides[index1];
								sbyte side2 = this.targetSides[index2];
								if (side1 != -2 && side2 != -2) {
									if (side1 < side2) {
										firstBefore = false;
									} else if (side1 == side2) {
										int offset1 = this.targetOffsets[index1];
										int offset2 = this.targetOffsets[index2];
										if (offset1 != 0 && offset2 != 0 && offset1 < offset2) {
											firstBefore = false;
										}
									}
								}
							}
						}
					}
				}
				if (firstBefore) {
					crossings += pending;
					edge1 = edge1.cAyg;
				} else {
					pending++;
					edge2 = edge2.cAyg;
				}
			}
			if (pending > 0) {
				for (; edge1 != null; edge1 = edge1.cAyg) {
					if (this.nodeLayers[edge1.Source.mApJ()] >= 0) {
						crossings += pending;
					} else {
						rAp6 target1 = edge1.gAyd == null ? edge1.YAyo.Target : edge1.gAyd.Target;
						if (target1 != second) {
							crossings += pending;
						}
					}
				}
			}
			return crossings;
		}

		/// <summary>
		/// Splits each layer into marked and unmarked nodes by markedNodeMap.GetBool, passes each
		/// marked node to graph.tjbu, and records the first and last layer holding a marked node.
		/// It returns true on both paths; with no marked node the marking fields are cleared and
		/// markedNodeCount becomes 0.
		/// </summary>
		private bool CollectMarkedNodes(LqyC graph, TVhJ sequence, IDataProvider markedNodeMap) {
			rAp6[][] marked = new rAp6[sequence.Size()][];
			rAp6[][] unmarked = new rAp6[sequence.Size()][];
			int first = 2147483647;
			int last = 0;
			int count = 0;
			IList<object> markedList = new Lqf3(120);
			IList<object> unmarkedList = new Lqf3(120);
			for (int i = 0; i < sequence.Size(); i++) {
				markedList.Clear();
				unmarkedList.Clear();
				for (HhGx cell = sequence.Hjgy(i).fj5h.kqOD; cell != null; cell = cell.ShGg()) {
					rAp6 node = (rAp6)cell.AhGX;
					if (!markedNodeMap.GetBool(node)) {
						unmarkedList.Add(node);
					} else {
						markedList.Add(node);
						graph.tjbu(node);
					}
				}
				if (markedList.Count > 0) {
					if (unmarkedList.Count > 0) {
						unmarked[i] = (rAp6[])mqf8.a<object>(unmarkedList, new rAp6[unmarkedList.Count]);
					}
					if (i < first) {
						first = i;
					}
					last = i;
					rAp6[] layerMarked = (rAp6[])mqf8.a<object>(markedList, new rAp6[markedList.Count]);
					marked[i] = layerMarked;
					count += layerMarked.Length;
				}
			}
			if (count <= 0) {
				this.markedNodeCount = 0;
				this.markedNodes = null;
				this.unmarkedNodes = null;
				return true;
			}
			this.markedNodes = marked;
			this.markedNodeCount = count;
			this.firstMarkedLayer = first;
			this.lastMarkedLayer = last;
			this.unmarkedNodes = unmarked;
			return true;
		}

		/// <summary>
		/// A node counts as marked when its mApJ() index is below markedNodeCount; with
		/// markedNodeCount 0 no node does.
		/// </summary>
		private bool IsMarked(rAp6 node) {
			return node.mApJ() < this.markedNodeCount;
		}

		/// <summary>
		/// An edge counts as marked when either end passes the same index test.
		/// </summary>
		private bool IsMarked(zaldaNia.Algorithms.Edge edge) {
			return edge.Source.mApJ() < this.markedNodeCount || edge.Target.mApJ() < this.markedNodeCount;
		}

		/// <summary>
		/// Returns null when the graph has no Lq3O.Hq31 provider, no parent value, or a parent
		/// whose fAm4() is true; otherwise it reads the AqPJ stored under Rl8D.hlIP.
		/// </summary>
		private static AqPJ GetSubgraphSupport(zaldaNia.Algorithms.Graph graph) {
			IDataProvider parentMap = graph.ijb7(Lq3O.Hq31);
			if (parentMap == null) {
				return null;
			}
			zaldaNia.Algorithms.Graph parent = (zaldaNia.Algorithms.Graph)parentMap.Get(graph);
			if (parent == null || parent.fAm4()) {
				return null;
			}
			return (AqPJ)graph.ijb7(Rl8D.hlIP).Get(graph);
		}

		/// <summary>
		/// Entry point that orders every layer of the sequence; the steps below fix the order of
		/// setup, optimization, cleanup and write-back.
		/// </summary>
		public virtual void bjxW(LqyC graph, TVhJ sequence, pVhg layoutData, Iqqv itemFactory) {
			this.groupSupport = (wqYi)graph.ijb7(Rl8D.IlIj).Get(graph);
			this.subgraphSupport = bqB7.GetSubgraphSupport(graph);
			this.sequenceSupport = lqT7.a(graph);
			this.partitionSupport = xqHP.a(graph);
			IDataProvider markedNodeMap = graph.ijb7(Rl8D.UlIR);
			bool hasMarkedNodes = markedNodeMap != null && this.CollectMarkedNodes(graph, sequence, markedNodeMap);
			// A marked-node map in which no node is marked means there is nothing to reorder, so
			// the method returns before any setup.
			if (hasMarkedNodes && this.markedNodeCount == 0) {
				return;
			}
			this.abortHandler = khli.shl7(graph);
			this.layers = new qqOh[sequence.Size()];
			int maxDegree = 0;
			IList<object> dummyNodes = new Lqf3();
			int groupEdgeCount = 0;
			// The DjgN() totals size the node arrays: groupEdgeCount / 2 extra slots hold the
			// dummy nodes made below, so a total of 6 adds 3 slots.
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57()) {
				oVhv data = layoutData.rjgw(nodes.qjnJ);
				groupEdgeCount += data.DjgN();
			}
			this.nodeLayers = new int[graph.qAm8() + groupEdgeCount / 2];
			this.nodePositions = new int[graph.qAm8() + groupEdgeCount / 2];
			if (this.groupSupport.t()) {
				this.nodeData = new oVhv[graph.qAm8()];
				for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57()) {
					oVhv data = layoutData.rjgw(nodes.qjnJ);
					this.nodeData[nodes.qjnJ.mApJ()] = data;
				}
			}
			for (int i = 0; i < sequence.Size(); i++) {
				this.layers[i] = new qqOh();
				int position = 0;
				for (HhGx cell = sequence.Hjgy(i).fj5h.kqOD; cell != null; cell = cell.ShGg()) {
					rAp6 node = (rAp6)cell.AhGX;
					oVhv data = layoutData.rjgw(node);
					if (data.DjgN() > 0) {
						for (HhGx edgeCell = data.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg()) {
							zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)edgeCell.AhGX;
							EqhX edgeData = layoutData.Ajgf(edge);
							// Each such edge gets one dummy node, created only when the edge is
							// handled from its source node.
							if (edge.Source != node) {
								continue;
							}
							rAp6 dummy = graph.tjbA();
							dummyNodes.Add(dummy);
							// pjtc() decides in which direction the two new edges run between the
							// node, the dummy node and the edge's target; maxDegree is kept at
							// least 2 either way.
							if (!edgeData.pjtc()) {
								itemFactory.njtV(node, dummy, edge, true, false);
								itemFactory.ojtq(edge.Target, dummy, edge, true, false);
								maxDegree = Math.Max(maxDegree, edge.Target.XApW());
							} else {
								itemFactory.ojtq(dummy, node, edge, false, true);
								itemFactory.njtV(dummy, edge.Target, edge, false, true);
								maxDegree = Math.Max(maxDegree, edge.Target.YAp5());
							}
							maxDegree = Math.Max(2, maxDegree);
							this.nodePositions[dummy.mApJ()] = -1;
							// A dummy node made in layer 0 stores -1, in layer 1 stores -2, so it
							// is never mistaken for a real layer index.
							this.nodeLayers[dummy.mApJ()] = -(i + 1);
						}
					}
					maxDegree = Math.Max(maxDegree, Math.Max(node.YAp5(), node.XApW()));
					this.layers[i].XqOG(node);
					this.nodePositions[node.mApJ()] = position;
					this.nodeLayers[node.mApJ()] = i;
					position++;
				}
			}
			this.upperOpenEdges = new qqOh();
			this.lowerOpenEdges = new qqOh();
			this.upperPendingEdges = new qqOh();
			this.lowerPendingEdges = new qqOh();
			this.nodeBuffer = new rAp6[graph.yAmf()];
			this.nodeWeights = new float[graph.yAmf()];
			this.edgeCells = new HhGx[graph.E];
			this.edgeWeights = new double[graph.E];
			qqOh cellList = new qqOh();
			// Cells are made through cellList and stored from the last index down to 0.
			int cellIndex = graph.E - 1;
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57()) {
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				this.edgeWeights[edge.nAyb()] = layoutData.Ajgf(edge).bjtB();
				this.edgeCells[cellIndex] = cellList.bqOR(null);
				cellList.WqO9();
				cellIndex--;
			}
			this.medianValues = new float[maxDegree + 2];
			this.weightComparer = new sqEg(this.nodeWeights);
			// Without subgraph support, a(graph, layers, layoutData) decides whether subgraph
			// numbers apply; if so the layers are ordered by them once before any sweep.
			if (this.subgraphSupport == null) {
				if (this.a(graph, this.layers, layoutData)) {
					this.rqE1 = new aqqy.eqlS(this.YqE3);
					this.SortLayers(this.rqE1);
				}
			} else {
				this.weightFactors = new int[graph.yAmf()];
				this.weightOffsets = new int[graph.yAmf()];
				// The dqP7 data is registered only for the hjtZ call and removed right after; Ijt8
				// then fills the per-node weight offsets and factors used in scaling.
				graph.ujeh(mqPN.dqP7, Jh3E.oh3x(sequence));
				this.subgraphSupport.hjtZ(graph, layoutData, true);
				graph.Ijbk(mqPN.dqP7);
				this.subgraphSupport.Ijt8(graph, this.weightOffsets, this.weightFactors);
				IComparer<object> subgraphComparer = this.subgraphSupport.Fjtf(graph, this.layers, this.nodePositions, false);
				this.SortLayers(subgraphComparer);
			}
			this.layoutGraph = graph;
			this.layoutData = layoutData;
			// Eq9k shares the position array, edge weights and offsets, so it sees every later
			// change to them.
			this.constraintEvaluator = new Eq9k(graph, layoutData, this.layers, this.nodePositions, this.subgraphSupport, this.sourceOffsets, this.targetOffsets, this.edgeWeights, this.maximalDuration, this.abortHandler);
			this.constraintEvaluator.a(markedNodeMap);
			aqqy edgeOrder = null;
			try {
				edgeOrder = this.InitializeEdgeOrder(graph, sequence, layoutData, this.nodePositions, this.nodeLayers);
				this.inEdgeOrder = edgeOrder.a(false, layoutData);
				this.outEdgeOrder = edgeOrder.a(true, layoutData);
				this.outEdgeSwapOrder = edgeOrder.b(true);
				this.inEdgeSwapOrder = edgeOrder.b(false);
				this.initialInEdgeOrder = this.inEdgeOrder;
				this.initialOutEdgeOrder = this.outEdgeOrder;
				this.startTime = gqw7.d();
				hqDO random = new hqDO(666L);
				// b(graph, null) builds the starting order without randomness; group and partition
				// support then adjust it before the first Optimize.
				this.b(graph, null);
				this.groupSupport.a(this.layers, this.nodePositions, true);
				if (this.partitionSupport != null) {
					this.partitionSupport.a(this.layers, this.nodePositions);
				}
				int[] bestPositions = new int[this.nodePositions.Length];
				SolutionState best = this.Optimize(random);
				this.CopyPositions(this.nodePositions, bestPositions);
				if (this.HasTimeLeft() && best.HasCost()) {
					// Restarts are capped at 50 with subgraph support, so 250 rounds become 50.
					int rounds = this.subgraphSupport == null ? this.randomizationRounds : Math.Min(this.randomizationRounds, 50);
					// If the first result already has zero primary cost, lastImprovement is -1 and
					// the loop stops after round extraRounds, for example 9 rounds when
					// extraRounds is 8. Otherwise the limit only moves once a round reaches zero
					// cost.
					int lastImprovement = best.PrimaryCost() == 0d ? -1 : rounds;
					int extraRounds = this.GetExtraRounds();
					for (int round = 0; round < rounds; round++) {
						if (!this.HasTimeLeft() || !best.HasCost() || round > lastImprovement + extraRounds) {
							break;
						}
						// Rounds 2, 3, 6, 7 and so on reorder layers from new weights, while
						// rounds 0, 1, 4, 5 only re-sort edges through RandomizeWeights.
						if ((round & 3) >= 2) {
							for (int i = 0; i < this.layers.Length; i++) {
								if (this.markedNodeCount != 0) {
									if (this.markedNodes[i] == null || this.markedNodes[i].Length == 0) {
										continue;
									}
									int rank = 0;
									// Unmarked nodes get rising weights that keep their order, and
									// marked ones get hqDO values. Example: 5 nodes with 2 marked
									// give step 0.25 and unmarked weights 0.25, 0.5 and 0.75.
									float step = 1f / (1 + this.layers[i].Count - this.markedNodes[i].Length);
									for (HhGx cell = this.layers[i].kqOD; cell != null; cell = cell.ShGg()) {
										int index = ((rAp6)cell.AhGX).mApJ();
										if (index >= this.markedNodeCount) {
											this.nodeWeights[index] = step * ++rank;
										} else {
											this.nodeWeights[index] = random.c();
										}
									}
									this.SortLayer(this.layers[i], this.nodePositions, this.weightComparer);
									if (this.YqE3 != null) {
										this.SortLayer(this.layers[i], this.nodePositions, this.rqE1);
									}
								} else {
									if (this.YqE3 != null || this.subgraphSupport != null) {
										if (this.YqE3 != null) {
											for (int j = 0; j < this.nodeWeights.Length; j++) {
												int subgraph = this.YqE3[j];
												if (subgraph >= 0) {
													// The (subgraph + 1) * 2 offset raises each
													// subgraph's weights by its number; nodes with no
													// subgraph are scaled by the layer's tqEO value
													// instead.
													this.nodeWeights[j] = random.c() + (subgraph + 1) * 2;
												} else {
													this.nodeWeights[j] = random.c() * (this.tqEO[i] + 1) * 2f;
												}
											}
										} else {
											for (int j = 0; j < this.nodeWeights.Length; j++) {
												this.nodeWeights[j] = random.c() * this.weightFactors[j] + this.weightOffsets[j];
											}
										}
									} else {
										for (int j = 0; j < this.nodeWeights.Length; j++) {
											this.nodeWeights[j] = random.c();
										}
									}
									this.SortLayer(this.layers[i], this.nodePositions, this.weightComparer);
								}
							}
							// Under marking, subgraph constraints are applied again on the marked
							// layers after the random reorder.
							if (this.markedNodeCount != 0 && this.subgraphSupport != null) {
								IComparer<object> comparer = this.subgraphSupport.Fjtf(graph, this.layers, this.nodePositions, false);
								for (int i = 0; i < this.layers.Length; i++) {
									if (this.markedNodes[i] != null && this.markedNodes[i].Length != 0) {
										this.SortLayer(this.layers[i], this.nodePositions, comparer);
									}
								}
							}
						} else {
							this.RandomizeWeights(graph, random);
						}
						this.groupSupport.a(this.layers, this.nodePositions, true);
						if (this.partitionSupport != null) {
							this.partitionSupport.a(this.layers, this.nodePositions);
						}
						SolutionState current = this.Optimize(random);
						// Only a strictly better result replaces the saved positions;
						// lastImprovement moves only when that result has zero primary cost.
						if (current.IsBetterThan(best)) {
							this.CopyPositions(this.nodePositions, bestPositions);
							best = current;
							if (best.PrimaryCost() == 0d) {
								lastImprovement = round;
							}
						}
					}
					// The best layout is restored, because the last round may have left a worse
					// one in place.
					this.RestorePositions(bestPositions);
				}
				if (this.sequenceSupport != null) {
					this.sequenceSupport.a(layoutData, this.nodePositions, this.layers, markedNodeMap);
				}
				// A final transpose runs on the chosen layout when transposition is on and groups
				// either do not apply or allow it.
				if (this.transpositionEnabled && (!this.groupSupport.t() || this.groupTranspositionEnabled)) {
					this.Transpose(this.nodePositions);
				}
			} finally {
				// Runs even when an exception escapes, so subgraph ordering is applied again and
				// the working arrays and comparers are released.
				if (this.subgraphSupport != null) {
					IComparer<object> comparer = this.subgraphSupport.Fjtf(graph, this.layers, this.nodePositions, false);
					this.SortLayers(comparer);
					this.subgraphSupport.Wjtw(graph, layoutData, false);
				} else {
					if (this.rqE1 != null) {
						this.SortLayers(this.rqE1);
					}
				}
				this.layoutGraph = null;
				this.upperPendingEdges = null;
				this.lowerPendingEdges = null;
				this.upperOpenEdges = null;
				this.lowerOpenEdges = null;
				this.nodeWeights = null;
				this.edgeCells = null;
				this.medianValues = null;
				this.nodeBuffer = null;
				this.sourceSides = null;
				this.targetSides = null;
				edgeOrder = null;
				this.weightComparer = null;
				this.sourceOffsets = null;
				this.targetOffsets = null;
				this.inEdgeOrder = null;
				this.outEdgeOrder = null;
				this.outEdgeSwapOrder = null;
				this.inEdgeSwapOrder = null;
				this.initialInEdgeOrder = null;
				this.initialOutEdgeOrder = null;
				this.rqE1 = null;
				this.YqE3 = null;
			}
			// Dummy nodes are removed only after the finally block, so this and the write-back run
			// only on a normal return.
			for (int i = 0; i < dummyNodes.Count; i++) {
				graph.ejbq((rAp6)dummyNodes[i]);
			}
			if (this.layers != null) {
				if (this.partitionSupport != null && this.subgraphSupport != null) {
					this.partitionSupport.a(this.layers, this.nodePositions);
				}
				// Each sequence layer receives the final order through Nj5A, and group support
				// updates the sequence last.
				for (int i = 0; i < sequence.Size(); i++) {
					sequence.Hjgy(i).Nj5A(this.layers[i]);
				}
				this.groupSupport.Vjew(sequence);
			}
			this.nodePositions = null;
			this.layers = null;
		}

		/// <summary>
		/// False once the elapsed gqw7.d() time exceeds maximalDuration or the abort handler
		/// reports nYq9().
		/// </summary>
		private bool HasTimeLeft() {
			return (gqw7.d() - this.startTime <= this.maximalDuration) && !this.abortHandler.nYq9();
		}

		/// <summary>
		/// Extra rounds after a zero-cost result: 0 above 3000 on vAmy() or when the limit is under
		/// 100, 4 above 300, else 8. Example: vAmy() of 500 with no limit gives 4.
		/// </summary>
		private int GetExtraRounds() {
			if (this.layoutGraph.vAmy() > 3000) {
				return 0;
			}
			if (this.maximalDuration < 100L) {
				return 0;
			}
			if (this.layoutGraph.vAmy() > 300) {
				return 4;
			}
			return 8;
		}

		/// <summary>
		/// Assigns each node a subgraph number from its qjgI() data. In each layer, an unmarked
		/// node without data inherits the number of the last unmarked node with data, starting from
		/// -1, while marked nodes without data keep -1. Numbers are kept only when some node has
		/// data and the largest number is above 0.
		/// </summary>
		internal virtual bool a(zaldaNia.Algorithms.Graph graph, qqOh[] layerList, pVhg data) {
			int[] subgraphs = new int[graph.qAm8()];
			for (int n = 0; n < subgraphs.Length; n++) {
				subgraphs[n] = -1;
			}
			int found = 0;
			int maxSubgraph = -1;
			for (int i = 0; i < layerList.Length; i++) {
				qqOh layer = layerList[i];
				int previous = -1;
				for (HhGx cell = layer.kqOD; cell != null; cell = cell.ShGg()) {
					rAp6 node = (rAp6)cell.AhGX;
					bool unmarked = !this.IsMarked(node);
					NlyK subgraphData = data.rjgw(node).qjgI();
					if (subgraphData != null) {
						found++;
						int subgraph = subgraphData.wYUV();
						subgraphs[node.mApJ()] = subgraph;
						maxSubgraph = Math.Max(maxSubgraph, subgraph);
						if (unmarked) {
							previous = subgraph;
						}
					} else if (unmarked) {
						subgraphs[node.mApJ()] = previous;
					}
				}
			}
			if (found > 0 && maxSubgraph > 0) {
				this.YqE3 = subgraphs;
				this.tqEO = new int[layerList.Length];
				for (int k = 0; k < this.tqEO.Length; k++) {
					this.tqEO[k] = maxSubgraph;
				}
				// tqEO starts at the largest subgraph number for every layer and may be changed by
				// group support.
				if (this.groupSupport != null && this.groupSupport.t()) {
					this.groupSupport.a(layerList, subgraphs, this.tqEO);
				}
				return true;
			}
			this.YqE3 = null;
			this.tqEO = null;
			return false;
		}

		/// <summary>
		/// Places nodes before the sweeps: cells and layer numbers are indexed by node, the edges
		/// are sorted by side comparers, and LayerVisitor walks the graph from a start node. With a
		/// random source the start node is picked by skipping a random count of nodes and the
		/// weights are randomized first; with null the start node is the first layer's HqOL.
		/// </summary>
		internal virtual void b(zaldaNia.Algorithms.Graph graph, hqDO random) {
			rAp6 start = null;
			HhGx[] cells = new HhGx[graph.qAm8()];
			int[] layerNumbers = new int[graph.qAm8()];
			for (int i = 0; i < this.layers.Length; i++) {
				qqOh layer = this.layers[i];
				if (start == null) {
					start = (rAp6)layer.HqOL;
				}
				for (HhGx cell = layer.kqOD; cell != null; cell = cell.ShGg()) {
					rAp6 node = (rAp6)cell.AhGX;
					cells[node.mApJ()] = cell;
					layerNumbers[node.mApJ()] = i + 1;
				}
			}
			if (random != null) {
				int skip = random.ejsh(graph.qAm8());
				for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57()) {
					if (skip == 0) {
						start = nodes.qjnJ;
						break;
					}
					skip--;
				}
				this.RandomizeWeights(graph, random);
				Mqfm.b(this.nodePositions, 0);
			}
			IComparer<object> outComparer = this.constraintEvaluator.a(new aqqy.eqhl(this.sourceSides), false, random);
			IComparer<object> inComparer = new aqqy.eqhl(this.targetSides);
			graph.hjbU(inComparer, outComparer);
			LayerVisitor visitor = new LayerVisitor(this, cells, layerNumbers);
			visitor.CjNK(false);
			visitor.AjNr(true);
			visitor.Start(graph, start);
			// Subgraph constraints or subgraph numbers take precedence over the visit order;
			// otherwise positions are simply renumbered from the layer lists.
			if (this.subgraphSupport != null) {
				this.UpdatePositions();
				IComparer<object> comparer = this.subgraphSupport.Fjtf(graph, this.layers, this.nodePositions, false);
				this.SortLayers(comparer);
				return;
			}
			if (this.rqE1 != null) {
				this.SortLayers(this.rqE1);
				return;
			}
			this.UpdatePositions();
		}

		/// <summary>
		/// Alternates sweep direction, starting with a direction chosen by random.d(), and keeps
		/// the best result. It stops after 2 worse sweeps, 6 equal ones, or once the best result
		/// has no cost left. If the last sweep is worse than the best, the saved positions are
		/// restored.
		/// </summary>
		private SolutionState Optimize(hqDO random) {
			bool improved = false;
			SolutionState best = new SolutionState();
			SolutionState current = null;
			// An abort before the first sweep returns a default SolutionState.
			if (this.abortHandler.nYq9()) {
				return best;
			}
			int[] saved = new int[this.nodePositions.Length];
			bool downward = random.d();
			int equalRounds = 0;
			int worseRounds = 0;
			while (worseRounds < 2 && equalRounds < 6 && best.HasCost()) {
				current = this.Sweep(downward);
				if (current.IsBetterThan(best)) {
					best = current;
					improved = true;
					this.CopyPositions(this.nodePositions, saved);
				} else if (!best.IsBetterThan(current)) {
					equalRounds++;
				} else {
					worseRounds++;
				}
				downward = !downward;
			}
			if (improved && best.IsBetterThan(current)) {
				this.RestorePositions(saved);
			}
			return best;
		}

		/// <summary>
		/// Sorts the incoming and outgoing edge lists of every node in the layer; a null comparer
		/// leaves that direction unsorted.
		/// </summary>
		private void SortEdges(qqOh layer, IComparer<object> incomingComparer, IComparer<object> outgoingComparer) {
			if (incomingComparer != null || outgoingComparer != null) {
				for (HhGx cell = layer.kqOD; cell != null; cell = cell.ShGg()) {
					rAp6 node = (rAp6)cell.AhGX;
					if (incomingComparer != null) {
						node.sAp7(incomingComparer);
					}
					if (outgoingComparer != null) {
						node.RApk(outgoingComparer);
					}
				}
			}
		}

		private void SortEdges(zaldaNia.Algorithms.Graph graph, IComparer<object> incomingComparer, IComparer<object> outgoingComparer) {
			if (incomingComparer != null || outgoingComparer != null) {
				graph.hjbU(incomingComparer, outgoingComparer);
			}
		}

		/// <summary>
		/// Without marking, the downward sweep orders layers 1 to the end against the layer above,
		/// and the upward sweep orders from the second-to-last layer to 0 against the layer below.
		/// With marking, only the range of marked layers is visited, and only layers that hold
		/// marked nodes. The sweep is followed by an optional transpose and a fresh evaluation.
		/// </summary>
		private SolutionState Sweep(bool downward) {
			Vqa3 context = new Vqa3();
			if (this.markedNodeCount <= 0) {
				if (downward) {
					this.groupSupport.a(0);
					for (int i = 1; i < this.layers.Length; i++) {
						this.a(this.layers, i, this.nodePositions, this.layoutData, context);
					}
				} else {
					this.groupSupport.a(this.layers.Length - 1);
					for (int i = this.layers.Length - 2; i >= 0; i--) {
						this.b(this.layers, i, this.nodePositions, this.layoutData, context);
					}
				}
			} else if (downward) {
				this.groupSupport.a(Math.Max(1, this.firstMarkedLayer) - 1);
				for (int i = Math.Max(1, this.firstMarkedLayer); i <= this.lastMarkedLayer; i++) {
					if (this.markedNodes[i] != null) {
						this.SweepMarkedLayer(true, i, this.layers[i], this.layers[i - 1], this.nodeWeights, this.nodePositions, this.layoutData, context);
					}
				}
			} else {
				this.groupSupport.a(Math.Min(this.layers.Length - 1, this.lastMarkedLayer));
				for (int i = Math.Min(this.layers.Length - 1, this.lastMarkedLayer) - 1; i >= this.firstMarkedLayer; i--) {
					if (this.markedNodes[i] != null) {
						this.SweepMarkedLayer(false, i, this.layers[i], this.layers[i + 1], this.nodeWeights, this.nodePositions, this.layoutData, context);
					}
				}
			}
			if (this.transpositionEnabled && (!this.groupSupport.t() || this.groupTranspositionEnabled)) {
				this.Transpose(this.nodePositions);
			}
			return this.Evaluate();
		}

		/// <summary>
		/// Primary cost is the weighted crossing count and secondary cost is
		/// constraintEvaluator.e(), or 0 without an evaluator.
		/// </summary>
		private SolutionState Evaluate() {
			double result = this.CountCrossings();
			int b = ((this.constraintEvaluator != null) ? this.constraintEvaluator.e() : 0);
			return new SolutionState(result, b);
		}

		/// <summary>
		/// Repositions only the marked nodes of one layer among its unmarked nodes, which keep
		/// their order. Existing nodes get odd positions 1, 3, 5 and even weights 0, 2, 4, so a
		/// marked node can be put in an even slot between two of them.
		/// </summary>
		private void SweepMarkedLayer(bool downward, int layerIndex, qqOh layer, qqOh neighborLayer, float[] weights, int[] positions, pVhg data, Vqa3 context) {
			int count = layer.Count;
			int range = count * 2;
			float maxWeight = 1f;
			int slot = 0;
			for (HhGx cell = layer.kqOD; cell != null; cell = cell.ShGg(), slot += 2) {
				int index = ((rAp6)cell.AhGX).mApJ();
				positions[index] = slot + 1;
				weights[index] = slot;
				if (maxWeight < weights[index]) {
					maxWeight = weights[index];
				}
			}
			if (downward) {
				this.SortEdges(layer, this.inEdgeSwapOrder, null);
			} else {
				this.SortEdges(layer, null, this.outEdgeSwapOrder);
			}
			rAp6[] marked = this.markedNodes[layerIndex];
			rAp6[] unmarked = this.unmarkedNodes[layerIndex];
			float neighborCount = neighborLayer.Count;
			for (int i = 0; i < marked.Length; i++) {
				rAp6 node = marked[i];
				int index = node.mApJ();
				int degree = 0;
				float barycenter = 0f;
				if (downward) {
					for (zaldaNia.Algorithms.Edge edge = node.CApn; edge != null; edge = edge.cAyg) {
						barycenter += this.GetPortPosition(true, edge, count, range, this.nodePositions);
						degree++;
					}
					// Summed port positions are divided by the neighbor layer size here and scaled
					// by range / degree below, so 2 edges at 2 and 4 with 5 neighbors and range 8
					// give 4.8.
					barycenter /= neighborCount;
				} else {
					float sum = 0f;
					for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd) {
						sum += this.GetPortPosition(false, edge, count, range, this.nodePositions);
						degree++;
					}
					barycenter += sum / neighborCount;
				}
				float target;
				if (degree != 0) {
					barycenter = barycenter * range / degree;
					// The current position divided by 200 is added as a small tie breaker; a node
					// without edges just keeps its position.
					target = barycenter + this.nodePositions[index] / 200f;
				} else {
					target = this.nodePositions[index];
				}
				int crossings = 0;
				int bestCrossings = crossings;
				int bestPosition = -1;
				if (unmarked == null || unmarked.Length == 0) {
					weights[index] = target;
				} else {
					// Walks the unmarked nodes left to right and scores each boundary: the node is
					// placed at candidate and then two slots further, and the crossing difference
					// is added to a running total. The slot with the lowest total wins, ties going
					// to the slot nearest the target, and -1 means before all nodes.
					for (int j = 0; j < unmarked.Length; j++) {
						rAp6 other = unmarked[j];
						if (this.subgraphSupport != null) {
							// Subgraph rules bound the search: a node that must come after other
							// moves its best slot past it, and one that must come before other
							// ends the walk.
							if (this.subgraphSupport.MjtD(node.Graph, other, node)) {
								bestCrossings = crossings;
								bestPosition = this.nodePositions[other.mApJ()] + 1;
								continue;
							}
							if (this.subgraphSupport.MjtD(node.Graph, node, other)) {
								break;
							}
						} else if (this.YqE3 != null && this.YqE3[index] >= 0 && this.YqE3[other.mApJ()] >= 0) {
							if (this.YqE3[index] > this.YqE3[other.mApJ()]) {
								bestCrossings = crossings;
								bestPosition = this.nodePositions[other.mApJ()] + 1;
								continue;
							}
							if (this.YqE3[index] < this.YqE3[other.mApJ()]) {
								break;
							}
						}
						int candidate = this.nodePositions[other.mApJ()] - 1;
						int delta = 0;
						if (downward) {
							positions[index] = candidate;
							this.RestoreEdgeOrder(node, this.inEdgeSwapOrder, null, true);
							delta -= this.CountIncomingEdgeCrossings(node, other, this.nodePositions);
							positions[index] += 2;
							this.RestoreEdgeOrder(node, this.inEdgeSwapOrder, null, true);
							delta += this.CountIncomingEdgeCrossings(other, node, this.nodePositions);
						} else {
							positions[index] = candidate;
							this.RestoreEdgeOrder(node, null, this.outEdgeSwapOrder, true);
							delta -= this.CountOutgoingEdgeCrossings(node, other, this.nodePositions);
							positions[index] += 2;
							this.RestoreEdgeOrder(node, null, this.outEdgeSwapOrder, true);
							delta += this.CountOutgoingEdgeCrossings(other, node, this.nodePositions);
						}
						crossings += delta;
						if (crossings < bestCrossings) {
							bestPosition = candidate;
							bestCrossings = crossings;
						} else if (crossings == bestCrossings && Math.Abs(candidate - target) < Math.Abs(bestPosition - target)) {
							bestPosition = candidate;
						}
					}
					// The chosen slot is the main part of the weight, and target / range orders
					// marked nodes that chose the same slot.
					weights[index] = bestPosition + target / range;
				}
				if (maxWeight < weights[index]) {
					maxWeight = weights[index];
				}
			}
			if (this.subgraphSupport != null) {
				for (HhGx cell = layer.kqOD; cell != null; cell = cell.ShGg()) {
					int index = ((rAp6)cell.AhGX).mApJ();
					// Weights are normalized by the layer maximum and then mapped into each node's
					// subgraph band through weightFactors and weightOffsets.
					weights[index] = weights[index] / maxWeight * this.weightFactors[index] + this.weightOffsets[index];
				}
			} else if (this.YqE3 != null) {
				float scale = layer.Count * 3;
				for (HhGx cell = layer.kqOD; cell != null; cell = cell.ShGg()) {
					int index = ((rAp6)cell.AhGX).mApJ();
					int subgraph = this.YqE3[index];
					if (subgraph < 0) {
						weights[index] = weights[index] / (range + 1) * (this.tqEO[layerIndex] + 1) * scale;
					} else {
						weights[index] = weights[index] + (subgraph + 1) * scale;
					}
				}
			}
			if (this.groupSupport.t()) {
				// Unmarked weights are made strictly increasing before group sorting, so their
				// relative order cannot change.
				bqB7.SeparateWeights(unmarked, weights);
				this.groupSupport.a(layer, layerIndex, weights, this.nodePositions, true, context);
			} else {
				this.SortLayer(layer, this.nodePositions, this.weightComparer);
			}
			// 1 marks a downward sweep and 2 an upward one for the constraint evaluator.
			int direction = downward ? 1 : 2;
			this.constraintEvaluator.a(layerIndex, direction, true);
			if (this.sequenceSupport != null) {
				this.sequenceSupport.a(layer, this.nodePositions, data);
			}
			if (this.partitionSupport != null) {
				this.partitionSupport.a(layer, this.nodePositions, layerIndex);
			}
			if (this.transpositionEnabled && (!this.groupSupport.t() || this.groupTranspositionEnabled)) {
				if (downward) {
					this.TransposeLayer(layerIndex, layer, true, false, this.nodePositions);
				} else {
					this.TransposeLayer(layerIndex, layer, false, true, this.nodePositions);
				}
			}
		}

		/// <summary>
		/// Raises any weight that is not above the previous one to 0.0001 more than it, so 0.5,
		/// 0.5, 0.2 become 0.5, 0.5001, 0.5002; a null array is skipped.
		/// </summary>
		private static void SeparateWeights(rAp6[] nodes, float[] weights) {
			if (nodes == null) {
				return;
			}
			float previous = -1f;
			for (int i = 0; i < nodes.Length; i++) {
				int index = nodes[i].mApJ();
				if (weights[index] <= previous) {
					weights[index] = previous + 0.0001f;
				}
				previous = weights[index];
			}
		}

		/// <summary>
		/// Orders one layer against the layer above it during a downward sweep, using incoming
		/// edges. The weight is a barycenter or median plus the position / (neighborCount * 200)
		/// tie breaker, so position 4 with 10 neighbors adds 0.002. With subgraph numbers, subgraph
		/// s adds (s + 1) * (neighborCount + 1) * 2, or 22 for s = 0 with 10 neighbors.
		/// </summary>
		internal virtual void a(qqOh[] layerList, int index, int[] positions, pVhg data, Vqa3 context) {
			qqOh neighbor = layerList[index - 1];
			qqOh current = layerList[index];
			int neighborCount = neighbor.Count;
			int currentCount = current.Count;
			float maxWeight = 1f;
			for (HhGx cell = current.kqOD; cell != null; cell = cell.ShGg()) {
				rAp6 node = (rAp6)cell.AhGX;
				int nodeIndex = node.mApJ();
				sbyte heuristic = this.weightHeuristic;
				if (heuristic == 0) {
					this.nodeWeights[nodeIndex] = this.GetBarycenter(node, currentCount, false, neighborCount, positions);
				} else if (heuristic == 1) {
					this.nodeWeights[nodeIndex] = this.GetMedian(node, currentCount, false, neighborCount, positions);
				}
				this.nodeWeights[nodeIndex] += (float)positions[nodeIndex] / (neighborCount * 200);
				if (this.YqE3 != null) {
					int subgraph = this.YqE3[nodeIndex];
					if (subgraph >= 0) {
						this.nodeWeights[nodeIndex] += (subgraph + 1) * ((neighborCount + 1) * 2);
					} else {
						this.nodeWeights[nodeIndex] = 2f * this.nodeWeights[nodeIndex] * (this.tqEO[index] + 1);
					}
				}
				if (maxWeight < this.nodeWeights[nodeIndex]) {
					maxWeight = this.nodeWeights[nodeIndex];
				}
			}
			if (this.subgraphSupport != null) {
				for (HhGx cell = current.kqOD; cell != null; cell = cell.ShGg()) {
					int nodeIndex = ((rAp6)cell.AhGX).mApJ();
					this.nodeWeights[nodeIndex] = this.nodeWeights[nodeIndex] / maxWeight * this.weightFactors[nodeIndex] + this.weightOffsets[nodeIndex];
				}
			}
			if (this.groupSupport.t()) {
				this.groupSupport.a(current, index, this.nodeWeights, positions, true, context);
			} else {
				this.SortLayer(current, positions, this.weightComparer);
			}
			if (this.sequenceSupport != null) {
				this.sequenceSupport.a(current, positions, data);
			}
			if (this.partitionSupport != null) {
				this.partitionSupport.a(current, positions, index);
			}
			// After the incoming-only transpose, the upper layer's outgoing edges are re-sorted
			// with outEdgeOrder, because the swaps changed the order of their targets.
			if (this.transpositionEnabled && (!this.groupSupport.t() || this.groupTranspositionEnabled)) {
				this.SortEdges(current, this.inEdgeSwapOrder, null);
				this.TransposeLayer(index, current, true, false, positions);
				this.SortEdges(neighbor, null, this.outEdgeOrder);
			}
		}

		/// <summary>
		/// Upward counterpart of a: orders one layer against the layer below using outgoing edges,
		/// and afterwards re-sorts the lower layer's incoming edges with inEdgeOrder.
		/// </summary>
		internal virtual void b(qqOh[] layerList, int index, int[] positions, pVhg data, Vqa3 context) {
			qqOh neighbor = layerList[index + 1];
			qqOh current = layerList[index];
			int neighborCount = neighbor.Count;
			int currentCount = current.Count;
			float maxWeight = 1f;
			for (HhGx cell = current.kqOD; cell != null; cell = cell.ShGg()) {
				rAp6 node = (rAp6)cell.AhGX;
				int nodeIndex = node.mApJ();
				sbyte heuristic = this.weightHeuristic;
				if (heuristic == 0) {
					this.nodeWeights[nodeIndex] = this.GetBarycenter(node, currentCount, true, neighborCount, positions);
				} else if (heuristic == 1) {
					this.nodeWeights[nodeIndex] = this.GetMedian(node, currentCount, true, neighborCount, positions);
				}
				this.nodeWeights[nodeIndex] += (float)positions[nodeIndex] / (neighborCount * 200);
				if (this.YqE3 != null) {
					int subgraph = this.YqE3[nodeIndex];
					if (subgraph >= 0) {
						this.nodeWeights[nodeIndex] += (subgraph + 1) * ((neighborCount + 1) * 2);
					} else {
						this.nodeWeights[nodeIndex] = 2f * this.nodeWeights[nodeIndex] * (this.tqEO[index] + 1);
					}
				}
				if (maxWeight < this.nodeWeights[nodeIndex]) {
					maxWeight = this.nodeWeights[nodeIndex];
				}
			}
			if (this.subgraphSupport != null) {
				for (HhGx cell = current.kqOD; cell != null; cell = cell.ShGg()) {
					int nodeIndex = ((rAp6)cell.AhGX).mApJ();
					this.nodeWeights[nodeIndex] = this.nodeWeights[nodeIndex] / maxWeight * this.weightFactors[nodeIndex] + this.weightOffsets[nodeIndex];
				}
			}
			if (this.groupSupport.t()) {
				this.groupSupport.a(current, index, this.nodeWeights, positions, false, context);
			} else {
				this.SortLayer(current, positions, this.weightComparer);
			}
			if (this.sequenceSupport != null) {
				this.sequenceSupport.a(current, positions, data);
			}
			if (this.partitionSupport != null) {
				this.partitionSupport.a(current, positions, index);
			}
			if (this.transpositionEnabled && (!this.groupSupport.t() || this.groupTranspositionEnabled)) {
				this.SortEdges(current, null, this.outEdgeSwapOrder);
				this.TransposeLayer(index, current, false, true, positions);
				this.SortEdges(neighbor, this.inEdgeOrder, null);
			}
		}

		/// <summary>
		/// Returns the position of an edge's far end, shifted by 0.3 for side -1 or 1 and by 0.01
		/// per offset unit, so position 4 with side 1 and offset 2 gives 4.32. When the far end is
		/// a dummy node, the node it leads to on this layer is used instead, scaled by (range - 1)
		/// / (count - 1) with signs reversed; range 10, count 5 and position 2 give 4.5.
		/// </summary>
		private float GetPortPosition(bool incoming, zaldaNia.Algorithms.Edge edge, int count, int range, int[] positions) {
			float result;
			if (incoming) {
				int source = edge.Source.mApJ();
				if (this.nodeLayers[source] >= 0) {
					result = positions[source];
					if (this.sourceSides != null) {
						int index = edge.nAyb();
						sbyte side = this.sourceSides[index];
						if (side == -1) {
							result -= 0.3f;
						} else if (side == 1) {
							result += 0.3f;
						}
						result += this.sourceOffsets[index] * 0.01f;
					}
				} else {
					zaldaNia.Algorithms.Edge next = edge.gAyd == null ? edge.YAyo : edge.gAyd;
					result = (float)((range - 1) * positions[next.Target.mApJ()]) / (count - 1);
					if (this.targetSides != null) {
						int index = next.nAyb();
						sbyte side = this.targetSides[index];
						if (side == -1) {
							result += 0.3f;
						} else if (side == 1) {
							result -= 0.3f;
						}
						result -= this.targetOffsets[index] * 0.01f;
					}
				}
			} else {
				int target = edge.Target.mApJ();
				if (this.nodeLayers[target] >= 0) {
					result = positions[target];
					if (this.targetSides != null) {
						int index = edge.nAyb();
						sbyte side = this.targetSides[index];
						if (side == -1) {
							result -= 0.3f;
						} else if (side == 1) {
							result += 0.3f;
						}
						result += this.targetOffsets[index] * 0.01f;
					}
				} else {
					zaldaNia.Algorithms.Edge next = edge.cAyg == null ? edge.vAyX : edge.cAyg;
					result = (float)((range - 1) * positions[next.Source.mApJ()]) / (count - 1);
					if (this.sourceSides != null) {
						int index = next.nAyb();
						sbyte side = this.sourceSides[index];
						if (side == -1) {
							result += 0.3f;
						} else if (side == 1) {
							result -= 0.3f;
						}
						result -= this.sourceOffsets[index] * 0.01f;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Collects one port position per edge into medianValues and applies Mqfm.a to the first
		/// num entries. An odd count returns the middle entry and two entries return their mean.
		/// For larger even counts the two middle entries are weighted by the spread of the opposite
		/// half, so 0, 1, 2, 6 give (1 * 4 + 2 * 1) / 5 = 1.2.
		/// </summary>
		private float GetMedian(rAp6 node, int layerNodeCount, bool outgoing, int neighborNodeCount, int[] positions) {
			int num = 0;
			if (outgoing) {
				for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd) {
					this.medianValues[num] = this.GetPortPosition(false, edge, layerNodeCount, neighborNodeCount, positions);
					num++;
				}
			} else {
				for (zaldaNia.Algorithms.Edge edge = node.CApn; edge != null; edge = edge.cAyg) {
					this.medianValues[num] = this.GetPortPosition(true, edge, layerNodeCount, neighborNodeCount, positions);
					num++;
				}
			}
			// A node with no edges in this direction keeps a weight from its own position: -1 at
			// position 0, the neighbor size when it is last, and otherwise a scaled position, so
			// position 2 of 5 with 9 neighbors gives 8 * 2 / 4 = 4.
			if (num == 0) {
				int position = positions[node.mApJ()];
				if (position == 0) {
					return -1f;
				}
				if (position < layerNodeCount - 1) {
					return (float)((neighborNodeCount - 1) * positions[node.mApJ()]) / (layerNodeCount - 1);
				}
				return neighborNodeCount;
			}
			Mqfm.a(this.medianValues, 0, num);
			int num3 = num >> 1;
			if (num % 2 == 1) {
				return this.medianValues[num3];
			}
			if (num == 2) {
				return (this.medianValues[0] + this.medianValues[1]) * 0.5f;
			}
			float num4 = this.medianValues[num3 - 1] - this.medianValues[0];
			float num5 = this.medianValues[num - 1] - this.medianValues[num3];
			if (num4 == 0f && num5 == 0f) {
				return (this.medianValues[num3 - 1] + this.medianValues[num3]) * 0.5f;
			}
			return (this.medianValues[num3 - 1] * num5 + this.medianValues[num3] * num4) / (num4 + num5);
		}

		/// <summary>
		/// Averages the port positions of the edges in one direction; a node without such edges
		/// uses the same position-based fallback as GetMedian.
		/// </summary>
		private float GetBarycenter(rAp6 node, int layerNodeCount, bool outgoing, int neighborNodeCount, int[] positions) {
			float num = 0f;
			int num2;
			if (outgoing) {
				num2 = node.XApW();
			}
			else {
				num2 = node.YAp5();
			}
			if (num2 == 0) {
				int position = positions[node.mApJ()];
				if (position == 0) {
					return -1f;
				}
				if (position < layerNodeCount - 1) {
					return (float)((neighborNodeCount - 1) * positions[node.mApJ()]) / (layerNodeCount - 1);
				}
				return neighborNodeCount;
			}
			if (outgoing) {
				for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd) {
					num += this.GetPortPosition(false, edge, layerNodeCount, neighborNodeCount, positions);
				}
			} else {
				for (zaldaNia.Algorithms.Edge edge = node.CApn; edge != null; edge = edge.cAyg) {
					num += this.GetPortPosition(true, edge, layerNodeCount, neighborNodeCount, positions);
				}
			}
			num /= num2;
			return num;
		}

		/// <summary>
		/// Renumbers nodePositions from 0 in each layer's current list order.
		/// </summary>
		private void UpdatePositions() {
			int num = 0;
			while (num < this.layers.Length) {
				int num2 = 0;
				HhGx hhGx;
				for (hhGx = this.layers[num].kqOD; hhGx != null; hhGx = hhGx.ShGg()) {
					this.nodePositions[((rAp6)hhGx.AhGX).mApJ()] = num2++;
				}
				num++;
			}
		}

		private void CopyPositions(int[] source, int[] target) {
			Array.Copy(source, 0, target, 0, source.Length);
		}

		/// <summary>
		/// Copies saved positions back and reorders every layer list to match them.
		/// </summary>
		private void RestorePositions(int[] saved) {
			this.CopyPositions(saved, this.nodePositions);
			for (int i = 0; i < this.layers.Length; i++) {
				this.ApplyPositions(this.layers[i], this.nodePositions);
			}
		}

		/// <summary>
		/// Requires the layer's positions to be exactly 0 to Count - 1, since each one is used
		/// directly as an index into nodeBuffer.
		/// </summary>
		private void ApplyPositions(qqOh layer, int[] positions) {
			for (HhGx hhGx = layer.kqOD; hhGx != null; hhGx = hhGx.ShGg()) {
				rAp6 rAp = (rAp6)hhGx.AhGX;
				this.nodeBuffer[positions[rAp.mApJ()]] = rAp;
			}
			int num = 0;
			for (HhGx hhGx2 = layer.kqOD; hhGx2 != null; hhGx2 = hhGx2.ShGg(), num++) {
				hhGx2.AhGX = this.nodeBuffer[num];
			}
		}

		private void SortLayers(IComparer<object> comparer) {
			for (int i = 0; i < this.layers.Length; i++) {
				this.SortLayer(this.layers[i], this.nodePositions, comparer);
			}
		}

		/// <summary>
		/// Copies the layer into nodeBuffer, orders the first Count entries with Mqfm.b and the
		/// comparer, then writes the nodes back and renumbers their positions from 0.
		/// </summary>
		private void SortLayer(qqOh layer, int[] positions, IComparer<object> comparer) {
			int num = 0;
			for (HhGx hhGx = layer.kqOD; hhGx != null; hhGx = hhGx.ShGg()) {
				this.nodeBuffer[num] = (rAp6)hhGx.AhGX;
				num++;
			}
			Mqfm.b(this.nodeBuffer, 0, layer.Count, comparer);
			num = 0;
			for (HhGx hhGx = layer.kqOD; hhGx != null; hhGx = hhGx.ShGg(), num++) {
				rAp6 rAp = this.nodeBuffer[num];
				hhGx.AhGX = rAp;
				positions[rAp.mApJ()] = num;
			}
		}
	}
}
