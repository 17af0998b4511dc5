/*
 * Assigns an integer rank (layer) to each node so that every edge spans at least its minimum
 * length, and lowers the weighted excess span by pivoting a spanning tree of tight edges, network
 * simplex style. The entry method copies weights and minimum lengths into arrays indexed by edge,
 * builds or reads a starting ranking and tree, numbers the tree in postorder and computes a cut
 * value per tree edge. It then repeatedly removes a tree edge with a negative cut value and
 * inserts the least-slack non-tree edge that reconnects the halves, patching cut values, parent
 * links, numbering and ranks in place. Cut values use a two-word form when the summed weights
 * could overflow an int. At the end, ranks are shifted to start at zero and written back.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class iqrm
	{
		private Graph graph;
		private int[] weights;
		private int[] minLengths;
		private int[] ranks;
		/// <summary>
		/// Root of the spanning tree: the given root, or else the first node Vjbm yields.
		/// </summary>
		private rAp6 treeRoot;
		/// <summary>
		/// Postorder number per node; a node's subtree is exactly the nodes whose lim lies in
		/// low..lim of that node, so lim minus low counts its descendants.
		/// </summary>
		private int[] lim;
		private int[] low;
		private zaldaNia.Algorithms.Edge[] parentEdges;
		private int[] depths;
		/// <summary>
		/// Tree children of each node, held as the childElements of the connecting edges, with
		/// NodeIndex naming the child.
		/// </summary>
		private iqrm.ElementList[] children;
		/// <summary>
		/// Element of treeEdgeList where the next leaving-edge search starts, so successive
		/// searches rotate through the tree edges.
		/// </summary>
		private iqrm.ListElement searchStart;
		private bool[] treeEdges;
		private iqrm.ElementList treeEdgeList;
		/// <summary>
		/// Cut value per tree edge, or its lower word when cutValuesHigh is in use.
		/// </summary>
		private int[] cutValues;
		/// <summary>
		/// Upper words of the cut values; null whenever WeightSumOverflows found plain int sums
		/// enough.
		/// </summary>
		private int[] cutValuesHigh;
		private int nodeCount;
		private int edgeCount;
		/// <summary>
		/// Per edge, whether it runs against the direction of the last path found by FindPath.
		/// </summary>
		private bool[] pathDirections;
		/// <summary>
		/// Only the parity matters: odd means the node has been expanded in the current numbering
		/// pass, so the counts never need resetting between passes.
		/// </summary>
		private int[] visitCounts;
		/// <summary>
		/// Sized 2 * nodeCount because FindEnteringEdge pushes node and arrival-edge pairs;
		/// NumberSubtree reuses it for plain node indices.
		/// </summary>
		private int[] stack;
		/// <summary>
		/// Rank offset handed from a parent to each child during NumberSubtree.
		/// </summary>
		private int[] rankShifts;
		private zaldaNia.Algorithms.Edge[] edges;
		private int[] sources;
		private int[] targets;
		private Lqf3 path;
		private Lqf3 pathTail;
		/// <summary>
		/// Each edge has two elements because an element's links fit into one list at a time: one
		/// for a child list, one for treeEdgeList.
		/// </summary>
		private iqrm.ListElement[] childElements;
		private iqrm.ListElement[] treeEdgeElements;
		/// <summary>
		/// Edge indices incident to each node, as QApv yields them, so FindEnteringEdge can walk
		/// the tree without iterator objects.
		/// </summary>
		private int[][] adjacentEdges;
		/// <summary>
		/// Scratch value reused as the best cut value in FindLeavingEdge and as the sum in
		/// Exchange.
		/// </summary>
		private iqrm.LongValue workValue;
		/// <summary>
		/// Calls left before FindLeavingEdge scans every tree edge again without stopping early.
		/// </summary>
		private int scansUntilFullScan;
		/// <summary>
		/// Early-stop bound for partial scans, set from the last best cut value.
		/// </summary>
		private iqrm.LongValue threshold;

		/// <summary>
		/// Overloads fill in no tree provider, no root, no valid ranking and an unlimited duration,
		/// as needed.
		/// </summary>
		public virtual int a(Graph graph, NqCc layers, IDataProvider weightProvider, IDataProvider minLengthProvider)
		{
			return a(graph, layers, weightProvider, minLengthProvider, null, null, false, long.MaxValue);
		}

		public virtual int a(Graph graph, NqCc layers, IDataProvider weightProvider, IDataProvider minLengthProvider, long maxDuration)
		{
			return a(graph, layers, weightProvider, minLengthProvider, null, null, false, maxDuration);
		}

		public virtual int a(Graph graph, NqCc layers, IDataProvider weightProvider, IDataProvider minLengthProvider, IDataProvider treeProvider, rAp6 root, bool validRanking)
		{
			return a(graph, layers, weightProvider, minLengthProvider, treeProvider, root, validRanking, long.MaxValue);
		}

		public virtual int a(Graph graph, NqCc layers, IDataProvider weightProvider, IDataProvider minLengthProvider, IDataProvider treeProvider, rAp6 root, bool validRanking, long maxDuration)
		{
			// With no nodes there are zero layers; a single node goes on rank 0 and makes one
			// layer.
			if (graph.yAmf() < 1) return 0;
			if (graph.yAmf() == 1)
			{
				layers.SetInt(graph.aApH, 0);
				return 1;
			}
			long startTime = gqw7.d();
			QuickTime(startTime);

			// The pivot loop stops as soon as nYq9 on this handler returns true.
			khli abortHandler = khli.shl7(graph);
			this.graph = graph;

			// When Init runs out of time or stops early, cut values stay zero; zero never counts
			// as negative, so no pivot follows and the starting ranks are kept.
			Init(layers, weightProvider, minLengthProvider, validRanking, root, treeProvider, maxDuration, startTime);

			// Number of pivots between clock reads: never with an unlimited duration, every pivot
			// at 100 or less, otherwise more pivots for fewer nodes, e.g. 1000 nodes gives 1 plus
			// gqw7.a of 3000.0, capped at 10001.
			int checkInterval;
			if (maxDuration == long.MaxValue)
			{
				checkInterval = int.MaxValue;
			}
			else if (maxDuration <= 100L)
			{
				checkInterval = 1;
			}
			else
			{
				checkInterval = 1 + Math.Min(10000, gqw7.a(100f * iterationFactor / nodeCount));
			}

			int remaining = 0;
			while (!abortHandler.nYq9())
			{
				// remaining starts at 0, so the clock is read before the first pivot.
				if (remaining-- < 1)
				{
					if (gqw7.d() - startTime >= maxDuration) break;
					remaining = checkInterval;
				}
				zaldaNia.Algorithms.Edge leaving = FindLeavingEdge();
				// No tree edge has a negative cut value, so no pivot can lower the objective any
				// further.
				if (leaving == null) break;
				zaldaNia.Algorithms.Edge entering = FindEnteringEdge(leaving);
				Exchange(leaving, entering);
			}

			// The returned layer count is the span of ranks after shifting, e.g. ranks -2..3
			// become 0..5 and give 6.
			int layerCount = NormalizeRanks();
			gqJh nodeIterator = graph.Vjbm();
			while (nodeIterator.vj5N())
			{
				rAp6 node = nodeIterator.qjnJ;
				layers.SetInt(node, ranks[node.mApJ()]);
				nodeIterator.fj57();
			}
			return layerCount;
		}

		private void Init(NqCc layers, IDataProvider weightProvider, IDataProvider minLengthProvider, bool validRanking, rAp6 root, IDataProvider treeProvider, long maxDuration, long startTime)
		{
			// Edge and node indices from nAyb and mApJ serve as array positions, so they must lie
			// in 0..edgeCount-1 and 0..nodeCount-1.
			nodeCount = graph.yAmf();
			edgeCount = graph.vAmy();

			weights = new int[edgeCount];
			// Without providers, each edge gets weight 1 and minimum length 1.
			if (weightProvider == null)
			{
				for (int i = 0; i < weights.Length; i++)
				{
					weights[i] = 1;
				}
			}
			else
			{
				fqJR edgeIterator = graph.Cjbp();
				while (edgeIterator.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgeIterator.SjnK;
					weights[edge.nAyb()] = weightProvider.GetInt(edge);
					edgeIterator.fj57();
				}
			}

			minLengths = new int[edgeCount];
			if (minLengthProvider == null)
			{
				for (int i = 0; i < minLengths.Length; i++)
				{
					minLengths[i] = 1;
				}
			}
			else
			{
				fqJR edgeIterator = graph.Cjbp();
				while (edgeIterator.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgeIterator.SjnK;
					minLengths[edge.nAyb()] = minLengthProvider.GetInt(edge);
					edgeIterator.fj57();
				}
			}

			ranks = new int[nodeCount];
			// validRanking takes the ranks already in the layer map as the start; they are
			// expected to satisfy the minimum lengths.
			if (validRanking)
			{
				gqJh nodeIterator = graph.Vjbm();
				while (nodeIterator.vj5N())
				{
					rAp6 node = nodeIterator.qjnJ;
					ranks[node.mApJ()] = layers.GetInt(node);
					nodeIterator.fj57();
				}
			}
			else
			{
				InitialRanking();
			}

			lim = new int[nodeCount];
			low = new int[nodeCount];
			depths = new int[nodeCount];
			parentEdges = new zaldaNia.Algorithms.Edge[nodeCount];
			cutValues = new int[edgeCount];
			// cut values need a second word when the weights may overflow an int
			cutValuesHigh = WeightSumOverflows() ? new int[edgeCount] : null;
			treeEdgeList = new iqrm.ElementList();
			// A null root falls back to the first node the graph yields.
			treeRoot = root != null ? root : graph.Vjbm().qjnJ;

			childElements = new iqrm.ListElement[edgeCount];
			treeEdgeElements = new iqrm.ListElement[edgeCount];
			fqJR elementIterator = graph.Cjbp();
			while (elementIterator.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = elementIterator.SjnK;
				int index = edge.nAyb();
				childElements[index] = new iqrm.ListElement(index, edge);
				treeEdgeElements[index] = new iqrm.ListElement(index, edge);
				elementIterator.fj57();
			}

			children = new iqrm.ElementList[nodeCount];
			for (int i = 0; i < children.Length; i++)
			{
				children[i] = new iqrm.ElementList();
			}

			treeEdges = new bool[edgeCount];
			// Without a provider the tree is grown from tight edges; otherwise the given edge
			// flags are taken as they stand, and BuildTree follows only the flagged edges it can
			// reach from treeRoot.
			if (treeProvider == null)
			{
				FeasibleTree(maxDuration);
			}
			else
			{
				fqJR edgeIterator = graph.Cjbp();
				while (edgeIterator.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgeIterator.SjnK;
					if (treeProvider.GetBool(edge))
					{
						treeEdges[edge.nAyb()] = true;
					}
					edgeIterator.fj57();
				}
			}

			// BuildTree also fills treeEdgeList, so searchStart can only be set after it.
			BuildTree();
			searchStart = treeEdgeList.First;
			pathDirections = new bool[edgeCount];
			visitCounts = new int[nodeCount];
			rankShifts = new int[nodeCount];
			sources = new int[edgeCount];
			targets = new int[edgeCount];
			// Source and target indices are cached per edge so that the inner loops avoid property
			// calls.
			edges = graph.yAmn();
			for (int i = 0; i < edgeCount; i++)
			{
				zaldaNia.Algorithms.Edge edge = edges[i];
				sources[i] = edge.Source.mApJ();
				targets[i] = edge.Target.mApJ();
			}

			path = new Lqf3(nodeCount);
			pathTail = new Lqf3(nodeCount);
			stack = new int[2 * nodeCount];
			adjacentEdges = new int[nodeCount][];
			gqJh nodeIter = graph.Vjbm();
			while (nodeIter.vj5N())
			{
				rAp6 node = nodeIter.qjnJ;
				int nodeIndex = node.mApJ();
				adjacentEdges[nodeIndex] = new int[node.EApx()];
				int position = 0;
				fqJR edgeIterator = node.QApv();
				while (edgeIterator.vj5N())
				{
					adjacentEdges[nodeIndex][position] = edgeIterator.SjnK.nAyb();
					position++;
					edgeIterator.fj57();
				}
				nodeIter.fj57();
			}

			workValue = new iqrm.LongValue();
			threshold = new iqrm.LongValue();
			scansUntilFullScan = 0;

			// Skips cut values once the time budget is spent or the handler asks to stop; see the
			// note at the Init call.
			if (maxDuration - gqw7.d() + startTime <= 0L) return;
			if (khli.shl7(graph).nYq9()) return;
			InitCutValues();
		}

		private bool WeightSumOverflows()
		{
			// For non-negative weights the first int overflow always lands negative: a sum of at
			// most int.MaxValue plus a weight of at most int.MaxValue wraps into -2^31..-2.
			int sum = 0;
			for (int i = 0; i < weights.Length; i++)
			{
				sum += weights[i];
				if (sum < 0) return true;
			}
			return false;
		}

		// longest path ranking in topological order
		private void InitialRanking()
		{
			// Ranks start at 0 and each node raises the targets of the edges BApE yields to its
			// rank plus the edge's minimum length, e.g. a target reached from rank 0 with length 2
			// and from rank 3 with length 1 ends at 4; this requires every node to come after its
			// predecessors.
			gqJh nodeIterator = khjP.HhjY(graph).iqsw();
			while (nodeIterator.vj5N())
			{
				rAp6 currentNode = nodeIterator.qjnJ;
				int rank = ranks[currentNode.mApJ()];
				fqJR edgeIterator = currentNode.BApE(null);
				while (edgeIterator.vj5N())
				{
					zaldaNia.Algorithms.Edge currentEdge = edgeIterator.SjnK;
					if (rank + minLengths[currentEdge.nAyb()] > ranks[currentEdge.Target.mApJ()])
					{
						ranks[currentEdge.Target.mApJ()] = rank + minLengths[currentEdge.nAyb()];
					}
					edgeIterator.fj57();
				}
				nodeIterator.fj57();
			}
		}

		private static void QuickTime(long startTime)
		{
		}

		// marks a spanning tree of tight edges
		private void FeasibleTree(long maxDuration)
		{
			// Runs before the tree search, which then looks for edges whose span equals their
			// minimum length under the resulting ranks.
			new iqLD().a(graph, ranks, minLengths, maxDuration);
			Lqf3 pending = new Lqf3();
			pending.Add(treeRoot);
			bool[] visited = new bool[nodeCount];
			// One persistent edge iterator per node, so a node resumed after a child returns
			// carries on at the edge where it stopped.
			fqJR[] iterators = new fqJR[nodeCount];

			gqJh nodeIter = graph.Vjbm();
			while (nodeIter.vj5N())
			{
				rAp6 theNode = nodeIter.qjnJ;
				iterators[theNode.mApJ()] = theNode.QApv();
				nodeIter.fj57();
			}

			while (!pending.rr())
			{
				// Depth-first: the top node stays on the stack until its iterator finds no
				// unvisited neighbour across a tight edge.
				rAp6 node = (rAp6)pending[pending.Count - 1];
				visited[node.mApJ()] = true;
				fqJR it = iterators[node.mApJ()];
				while (it.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = it.SjnK;
					rAp6 dest = edge.jAye(node);
					if (!visited[dest.mApJ()] && ranks[edge.Target.mApJ()] - ranks[edge.Source.mApJ()] - minLengths[edge.nAyb()] == 0)
					{
						treeEdges[edge.nAyb()] = true;
						pending.Add(dest);
						// Pushes one neighbour and descends; the iterator is not advanced, so this
						// edge is seen again on return and skipped because the neighbour is
						// visited.
						break;
					}
					it.fj57();
				}
				// The node is popped only when nothing new was pushed above it.
				if (pending[pending.Count - 1] == (object)node)
				{
					pending.rm(pending.Count - 1);
				}
			}
		}

		// builds parent edges and child lists from the marked tree edges
		private void BuildTree()
		{
			Lqf3 pending = new Lqf3();
			pending.Add(treeRoot);
			bool[] visited = new bool[nodeCount];
			fqJR[] iterators = new fqJR[nodeCount];

			gqJh nodeIter = graph.Vjbm();
			while (nodeIter.vj5N())
			{
				rAp6 theNode = nodeIter.qjnJ;
				iterators[theNode.mApJ()] = theNode.QApv();
				nodeIter.fj57();
			}

			while (!pending.rr())
			{
				rAp6 node = (rAp6)pending[pending.Count - 1];
				visited[node.mApJ()] = true;
				fqJR it = iterators[node.mApJ()];
				while (it.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = it.SjnK;
					rAp6 dest = edge.jAye(node);
					// Same iterative depth-first walk as FeasibleTree, but it follows flagged tree
					// edges, and each edge found becomes the parent edge of the node it reaches.
					if (!visited[dest.mApJ()] && treeEdges[edge.nAyb()])
					{
						iqrm.ListElement element = childElements[edge.nAyb()];
						element.NodeIndex = dest.mApJ();
						children[node.mApJ()].Append(element);
						parentEdges[dest.mApJ()] = edge;
						treeEdgeList.Append(treeEdgeElements[edge.nAyb()]);
						pending.Add(dest);
						break;
					}
					it.fj57();
				}
				if (pending[pending.Count - 1] == (object)node)
				{
					pending.rm(pending.Count - 1);
				}
			}
		}

		private double Objective()
		{
			double value = 0d;
			for (int j = 0; j < edgeCount; j++)
			{
				double currentValue = ranks[targets[j]] - ranks[sources[j]];
				if (currentValue >= minLengths[j])
				{
					value += (currentValue - minLengths[j]) * weights[j];
				}
			}
			return value;
		}

		private void InitCutValues()
		{
			// Postorder numbering also fills depths, which set the queue keys below.
			UpdateTreeNumbering(treeRoot, null, 1, 0);
			int layerCount = graph.yAmf();
			// layerCount is the node count, which bounds every depth.
			IqnJ queue = new IqnJ(graph, layerCount + 1);

			gqJh nodeIterator = graph.Vjbm();
			while (nodeIterator.vj5N())
			{
				rAp6 node = nodeIterator.qjnJ;
				// Keys fall as depth grows; ComputeCutValue needs the cut values of a node's child
				// tree edges before it can compute the node's own parent edge.
				queue.BjnI(node, layerCount - depths[node.mApJ()]);
				nodeIterator.fj57();
			}
			while (!queue.dr())
				ComputeCutValue(queue.ojnw());
			queue.fjny();
		}

		// computes the cut value of the parent edge of the given node from the cut values below it
		private void ComputeCutValue(rAp6 node)
		{
			// The root has no parent edge and so no cut value.
			if (node == treeRoot) return;
			zaldaNia.Algorithms.Edge parentEdge = parentEdges[node.mApJ()];
			// The parent edge's own weight starts the sum; each other incident edge then adds or
			// subtracts, e.g. parent u to node of weight 2 and non-tree node to x of weight 3 meet
			// head to tail, so the cut value is 2 - 3 = -1.
			int cutLow = weights[parentEdge.nAyb()];
			int cutHigh = 0;
			iqrm.LongValue result = new iqrm.LongValue();

			// The two-word branch does the same sums as the int branch below, with carries into
			// the upper word.
			if (cutValuesHigh != null)
			{
				fqJR edgeIterator = node.QApv();
				while (edgeIterator.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgeIterator.SjnK;
					int index = edge.nAyb();
					if (!treeEdges[index])
					{
						// AreChained is symmetric, so argument order here and in the int branch
						// gives the same result.
						if (!AreChained(edge, parentEdge))
						{
							Add(cutHigh, cutLow, 0, weights[index], result);
						}
						else
						{
							Subtract(cutHigh, cutLow, 0, weights[index], result);
						}
						cutHigh = result.High;
						cutLow = result.Low;
					}
					else if (edge != parentEdge)
					{
						if (!AreChained(edge, parentEdge))
						{
							Subtract(0, weights[index], cutValuesHigh[index], cutValues[index], result);
						}
						else
						{
							Subtract(cutValuesHigh[index], cutValues[index], 0, weights[index], result);
						}
						Add(cutHigh, cutLow, result.High, result.Low, result);
						cutHigh = result.High;
						cutLow = result.Low;
					}
					edgeIterator.fj57();
				}
			}
			else
			{
				fqJR edgeIterator = node.QApv();
				while (edgeIterator.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgeIterator.SjnK;
					int index = edge.nAyb();
					if (!treeEdges[index])
					{
						if (!AreChained(parentEdge, edge))
						{
							cutLow += weights[index];
						}
						else
						{
							cutLow -= weights[index];
						}
					}
					else if (edge != parentEdge)
					{
						if (!AreChained(edge, parentEdge))
						{
							cutLow += weights[index] - cutValues[index];
						}
						else
						{
							cutLow += cutValues[index] - weights[index];
						}
					}
					edgeIterator.fj57();
				}
			}

			cutValues[parentEdge.nAyb()] = cutLow;
			if (cutValuesHigh != null)
			{
				cutValuesHigh[parentEdge.nAyb()] = cutHigh;
			}
		}

		private bool AreChained(zaldaNia.Algorithms.Edge edge1, zaldaNia.Algorithms.Edge edge2)
		{
			// True when the two edges meet head to tail in either order.
			return edge1.Source == edge2.Target || edge1.Target == edge2.Source;
		}

		private void UpdateTreeNumbering(rAp6 subtreeRoot, rAp6 shiftedNode, int nextLim, int depth)
		{
			NumberSubtree(subtreeRoot, shiftedNode, nextLim, depth);
		}

		// assigns low, lim and depth values in postorder; the shifted node and its subtree are moved
		// so that the parent edge of the shifted node becomes tight
		private void NumberSubtree(rAp6 subtreeRoot, rAp6 shiftedNode, int nextLim, int depth)
		{
			int top = 0;
			// -1 never matches a node index, so with no shifted node every shift stays 0.
			int shiftedIndex = shiftedNode == null ? -1 : shiftedNode.mApJ();
			int rootIndex = subtreeRoot.mApJ();
			stack[0] = rootIndex;
			rankShifts[rootIndex] = 0;

			while (top >= 0)
			{
				int current = stack[top];
				// Second visit: all children are numbered, so the node gets its postorder number
				// and leaves the stack.
				if (visitCounts[current] % 2 != 0)
				{
					visitCounts[current]++;
					lim[current] = nextLim++;
					top--;
					depth--;
					continue;
				}

				int shift = rankShifts[current];
				visitCounts[current]++;
				// low is the first postorder number its subtree will use.
				low[current] = nextLim;
				depths[current] = depth;
				// The shift makes the shifted node's parent edge tight, e.g. as source at rank 2
				// with target 5 and length 1 the shift is -1-2+5 = 2, moving it to 4; its whole
				// subtree then inherits the same shift.
				if (current == shiftedIndex)
				{
					int edgeIndex = parentEdges[shiftedIndex].nAyb();
					int source = sources[edgeIndex];
					int target = targets[edgeIndex];
					if (source == shiftedIndex)
					{
						shift = -minLengths[edgeIndex] - ranks[source] + ranks[target];
					}
					else
					{
						shift = minLengths[edgeIndex] + ranks[source] - ranks[target];
					}
				}
				ranks[current] += shift;
				depth++;
				// Children are pushed above their parent and numbered before it; a node with no
				// children gets lim equal to its low.
				for (iqrm.ListElement child = children[current].First; child != null; child = child.Next)
				{
					int childIndex = child.NodeIndex;
					rankShifts[childIndex] = shift;
					stack[++top] = childIndex;
				}
			}
		}

		private bool IsInRootComponent(zaldaNia.Algorithms.Edge treeEdge, rAp6 node)
		{
			return !Separates(treeEdge, node, treeRoot);
		}

		private bool Separates(zaldaNia.Algorithms.Edge treeEdge, rAp6 first, rAp6 second)
		{
			int target = treeEdge.Target.mApJ();
			int source = treeEdge.Source.mApJ();
			return Separates(target, source, first.mApJ(), second.mApJ());
		}

		// true if exactly one of the two nodes lies in the subtree below the tree edge between the endpoints
		private bool Separates(int endpoint1, int endpoint2, int first, int second)
		{
			int subtreeLim;
			int subtreeLow;
			// The endpoint with the smaller lim is the lower one, so its low..lim range is the
			// subtree cut off by the edge.
			if (lim[endpoint1] <= lim[endpoint2])
			{
				subtreeLim = lim[endpoint1];
				subtreeLow = low[endpoint1];
			}
			else
			{
				subtreeLim = lim[endpoint2];
				subtreeLow = low[endpoint2];
			}
			int firstLim = lim[first];
			int secondLim = lim[second];
			bool firstInside = subtreeLow <= firstLim && firstLim <= subtreeLim;
			bool secondInside = subtreeLow <= secondLim && secondLim <= subtreeLim;
			return firstInside != secondInside;
		}

		// collects the tree path from start to end and returns the common ancestor
		private rAp6 FindPath(rAp6 start, rAp6 end, Lqf3 result, bool[] reversed)
		{
			int startIndex = start.mApJ();
			int endIndex = end.mApJ();

			pathTail.Clear();

			// Climbs the deeper end first until both ends sit at the same depth, e.g. depths 1 and
			// 3 take two steps from the start side.
			while (depths[startIndex] < depths[endIndex])
			{
				zaldaNia.Algorithms.Edge edge = parentEdges[endIndex];
				pathTail.Add(edge);
				// Marks edges whose direction opposes travel from start to end; on the end side
				// travel runs down, so an edge pointing up toward end's parent counts as reversed.
				reversed[edge.nAyb()] = edge.Target != end;
				end = edge.jAye(end);
				endIndex = end.mApJ();
			}

			while (depths[startIndex] > depths[endIndex])
			{
				zaldaNia.Algorithms.Edge edge = parentEdges[startIndex];
				result.Add(edge);
				reversed[edge.nAyb()] = edge.Source != start;
				start = edge.jAye(start);
				startIndex = start.mApJ();
			}

			// At equal depth both ends climb together until they meet at the common ancestor.
			while (start != end)
			{
				zaldaNia.Algorithms.Edge edge = parentEdges[startIndex];
				result.Add(edge);
				reversed[edge.nAyb()] = edge.Source != start;
				start = edge.jAye(start);
				startIndex = start.mApJ();

				zaldaNia.Algorithms.Edge otherEdge = parentEdges[endIndex];
				pathTail.Add(otherEdge);
				reversed[otherEdge.nAyb()] = otherEdge.Target != end;
				end = otherEdge.jAye(end);
				endIndex = end.mApJ();
			}

			// the second half is stored in reversed order
			for (int i = pathTail.Count - 1; i >= 0; i--)
			{
				result.Add(pathTail[i]);
			}
			return start;
		}

		// searches the tree edges for a negative cut value, starting where the last search stopped
		private zaldaNia.Algorithms.Edge FindLeavingEdge()
		{
			bool fullScan = false;
			// Every fullScanInterval-th call scans the whole tree without early stopping; the
			// first call is always one of these.
			if (scansUntilFullScan == 0)
			{
				scansUntilFullScan = fullScanInterval;
				fullScan = true;
			}
			scansUntilFullScan--;

			iqrm.LongValue best = workValue;
			best.High = 0;
			best.Low = 0;
			zaldaNia.Algorithms.Edge result = null;
			int[] lowValues = cutValues;
			int[] highValues = cutValuesHigh;
			bool intMode = highValues == null;
			iqrm.ListElement element = searchStart;
			iqrm.ListElement bestElement = null;
			int steps = 0;

			// At most nodeCount steps, wrapping to the front of the list, which covers the
			// nodeCount - 1 tree edges once.
			while (steps++ < nodeCount)
			{
				if (element == null)
				{
					element = treeEdgeList.First;
				}
				int index = element.Index;
				bool better = false;
				if (intMode)
				{
					// best starts at zero, so only negative cut values are taken.
					if (lowValues[index] < best.Low)
					{
						best.Low = lowValues[index];
						better = true;
					}
				}
				else
				{
					int valueLow = lowValues[index];
					int valueHigh = highValues[index];
					// In two-word form a value is negative exactly when its upper word is.
					if (valueHigh < 0 && (valueHigh < best.High || valueHigh == best.High && valueLow < best.Low))
					{
						best.High = valueHigh;
						best.Low = valueLow;
						better = true;
					}
				}
				if (better)
				{
					result = element.Edge;
					bestElement = element;
					// Partial scans stop at the first value below the threshold rather than
					// looking for the minimum.
					if (!fullScan && Compare(best, threshold, !intMode) < 0)
					{
						break;
					}
				}
				element = element.Next;
			}

			if (result == null)
			{
				// No negative cut value was found, so the tree is optimal and the loop ends.
				searchStart = element;
				return null;
			}
			if (intMode)
			{
				// The next partial scan accepts any value below thresholdFactor times this best,
				// e.g. gqw7.a of -7.0 after a best of -10.
				threshold.Low = gqw7.a(best.Low * thresholdFactor);
			}
			else
			{
				threshold.High = gqw7.a(best.High * thresholdFactor);
			}
			searchStart = bestElement.Next;
			return result;
		}

		// searches the smaller component for the non-tree edge with minimal slack that reconnects the tree
		private zaldaNia.Algorithms.Edge FindEnteringEdge(zaldaNia.Algorithms.Edge leaving)
		{
			int bestIndex = -1;
			int minSlack = int.MaxValue;
			int sourceIndex = leaving.Source.mApJ();
			int targetIndex = leaving.Target.mApJ();
			int targetLim = lim[targetIndex];
			int sourceLim = lim[sourceIndex];
			// lim minus low counts a node's descendants, so each side's node count follows, e.g.
			// with 10 nodes and 2 descendants below the lower endpoint the sides hold 3 and 7.
			int sourceSubtreeSize = sourceLim - low[sourceIndex];
			int targetSubtreeSize = targetLim - low[targetIndex];
			int rootIndex = treeRoot.mApJ();
			int treeSize = lim[rootIndex] - low[rootIndex];

			int sourceSideSize;
			int targetSideSize;
			int subtreeLim;
			int subtreeLow;
			if (sourceLim <= targetLim)
			{
				sourceSideSize = sourceSubtreeSize + 1;
				targetSideSize = treeSize - sourceSubtreeSize;
				subtreeLim = sourceLim;
				subtreeLow = low[sourceIndex];
			}
			else
			{
				sourceSideSize = treeSize - targetSubtreeSize;
				targetSideSize = targetSubtreeSize + 1;
				subtreeLim = targetLim;
				subtreeLow = low[targetIndex];
			}

			// The walk covers the smaller component, so fewer edges are scanned.
			int startNode = sourceSideSize > targetSideSize ? targetIndex : sourceIndex;
			bool leavingTargetInside = subtreeLow <= targetLim && targetLim <= subtreeLim;
			int leavingIndex = leaving.nAyb();

			// Pairs on the stack are arrival edge then node, so a walk along tree edges never
			// steps back over the edge it came in on.
			int[] pending = stack;
			pending[0] = -1;
			pending[1] = startNode;
			int top = 1;

			while (top >= 0)
			{
				int node = pending[top--];
				int arrivalEdge = pending[top--];
				int[] adjacent = adjacentEdges[node];
				for (int i = adjacent.Length - 1; i >= 0; i--)
				{
					int edgeIndex = adjacent[i];
					// Skipping the leaving edge keeps the walk inside one component.
					if (edgeIndex == arrivalEdge || edgeIndex == leavingIndex)
					{
						continue;
					}
					if (treeEdges[edgeIndex])
					{
						pending[++top] = edgeIndex;
						int other = sources[edgeIndex];
						pending[++top] = other == node ? targets[edgeIndex] : other;
						continue;
					}

					int edgeSourceLim = lim[sources[edgeIndex]];
					int edgeTargetLim = lim[targets[edgeIndex]];
					bool sourceInside = subtreeLow <= edgeSourceLim && edgeSourceLim <= subtreeLim;
					bool targetInside = subtreeLow <= edgeTargetLim && edgeTargetLim <= subtreeLim;
					// A candidate must cross the cut in the direction opposite to the leaving
					// edge: its source on the side holding the leaving edge's target.
					if (sourceInside == targetInside || sourceInside != leavingTargetInside)
					{
						continue;
					}

					int slack = ranks[targets[edgeIndex]] - ranks[sources[edgeIndex]] - minLengths[edgeIndex];
					if (slack < minSlack)
					{
						minSlack = slack;
						bestIndex = edgeIndex;
						// Slack cannot go below zero in a feasible ranking, so a tight edge ends
						// the search at once.
						if (minSlack == 0)
						{
							top = -1;
							break;
						}
					}
				}
			}
			return edges[bestIndex];
		}

		// replaces the leaving tree edge by the entering edge and updates cut values, tree structure and ranks
		private void Exchange(zaldaNia.Algorithms.Edge leaving, zaldaNia.Algorithms.Edge entering)
		{
			path.Clear();

			int leavingIndex = leaving.nAyb();
			int enteringIndex = entering.nAyb();
			rAp6 enteringSource = entering.Source;
			rAp6 enteringTarget = entering.Target;

			rAp6 current;
			rAp6 commonAncestor;
			// current is the entering edge's endpoint in the component cut off from the root, so
			// the path runs from it through the leaving edge to the other endpoint.
			if (IsInRootComponent(leaving, enteringTarget))
			{
				current = enteringSource;
				// The entering edge closes the cycle from end back to start; true means it is
				// traversed against its direction.
				pathDirections[enteringIndex] = true;
				commonAncestor = FindPath(enteringSource, enteringTarget, path, pathDirections);
			}
			else
			{
				current = enteringTarget;
				pathDirections[enteringIndex] = false;
				commonAncestor = FindPath(enteringTarget, enteringSource, path, pathDirections);
			}

			zaldaNia.Algorithms.Edge newParentEdge = entering;
			bool restructuring = true;
			int leavingLow = cutValues[leavingIndex];
			int leavingHigh = cutValuesHigh == null ? 0 : cutValuesHigh[leavingIndex];
			bool leavingDirection = pathDirections[leavingIndex];
			int currentIndex = current.mApJ();
			iqrm.LongValue sum = workValue;
			sum.High = 0;
			sum.Low = 0;

			// Each path edge gains the leaving edge's cut value if oriented opposite to it and
			// loses it if oriented alike; the int branch below does the same.
			if (cutValuesHigh != null)
			{
				for (int i = 0; i < path.Count; i++)
				{
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)path[i];
					int edgeIndex = edge.nAyb();
					if (pathDirections[edgeIndex] != leavingDirection)
					{
						Add(cutValuesHigh[edgeIndex], cutValues[edgeIndex], leavingHigh, leavingLow, sum);
					}
					else
					{
						Subtract(cutValuesHigh[edgeIndex], cutValues[edgeIndex], leavingHigh, leavingLow, sum);
					}
					cutValuesHigh[edgeIndex] = sum.High;
					cutValues[edgeIndex] = sum.Low;

					// Until the leaving edge is reached, parent links along the path are reversed:
					// each node takes the edge behind it as parent, and the edge's element moves
					// to the child list of the node below.
					if (restructuring)
					{
						parentEdges[currentIndex] = newParentEdge;
						int previousIndex = currentIndex;
						current = edge.jAye(current);
						currentIndex = current.mApJ();
						iqrm.ListElement element = childElements[edgeIndex];
						children[currentIndex].Remove(element);
						// The leaving edge is only unlinked from its parent's child list; it
						// leaves the tree.
						if (edge == leaving)
						{
							restructuring = false;
						}
						else
						{
							children[previousIndex].Append(element);
							element.NodeIndex = currentIndex;
							newParentEdge = edge;
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < path.Count; i++)
				{
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)path[i];
					int edgeIndex = edge.nAyb();
					if (pathDirections[edgeIndex] != leavingDirection)
					{
						cutValues[edgeIndex] += leavingLow;
					}
					else
					{
						cutValues[edgeIndex] -= leavingLow;
					}

					if (restructuring)
					{
						parentEdges[currentIndex] = newParentEdge;
						int previousIndex = currentIndex;
						current = edge.jAye(current);
						currentIndex = current.mApJ();
						iqrm.ListElement element = childElements[edgeIndex];
						children[currentIndex].Remove(element);
						if (edge == leaving)
						{
							restructuring = false;
						}
						else
						{
							children[previousIndex].Append(element);
							element.NodeIndex = currentIndex;
							newParentEdge = edge;
						}
					}
				}
			}

			if (cutValuesHigh != null)
			{
				if (pathDirections[leavingIndex] != pathDirections[enteringIndex])
				{
					cutValuesHigh[enteringIndex] = leavingHigh;
					cutValues[enteringIndex] = leavingLow;
				}
				else
				{
					Negate(leavingHigh, leavingLow, sum);
					cutValuesHigh[enteringIndex] = sum.High;
					cutValues[enteringIndex] = sum.Low;
				}
			}
			else
			{
				// The entering edge takes the leaving edge's cut value, negated when both run the
				// same way along the cycle.
				cutValues[enteringIndex] = pathDirections[leavingIndex] == pathDirections[enteringIndex] ? -leavingLow : leavingLow;
			}

			treeEdges[leavingIndex] = false;
			treeEdges[enteringIndex] = true;
			treeEdgeList.Remove(treeEdgeElements[leavingIndex]);
			treeEdgeList.Append(treeEdgeElements[enteringIndex]);

			int ancestorIndex = commonAncestor.mApJ();
			iqrm.ListElement enteringElement = childElements[enteringIndex];
			// The endpoint in the root component becomes the parent; renumbering starts from the
			// common ancestor's existing low and depth, since subtree sizes outside it are
			// unchanged.
			if (IsInRootComponent(leaving, enteringSource))
			{
				enteringElement.NodeIndex = enteringTarget.mApJ();
				children[enteringSource.mApJ()].Append(enteringElement);
				UpdateTreeNumbering(commonAncestor, enteringTarget, low[ancestorIndex], depths[ancestorIndex]);
			}
			else
			{
				enteringElement.NodeIndex = enteringSource.mApJ();
				children[enteringTarget.mApJ()].Append(enteringElement);
				UpdateTreeNumbering(commonAncestor, enteringSource, low[ancestorIndex], depths[ancestorIndex]);
			}
		}

		/// <summary>
		/// Every 100th leaving-edge search is a full scan.
		/// </summary>
		private static int fullScanInterval = 100;
		/// <summary>
		/// Early-stop threshold as a fraction of the last best cut value.
		/// </summary>
		private static double thresholdFactor = 0.7;
		/// <summary>
		/// Scales the pivot count between clock reads in the main method.
		/// </summary>
		private static float iterationFactor = 3.0E+04F;

		// shifts the ranks so that the smallest is 0 and returns the number of layers
		private int NormalizeRanks()
		{
			int min = int.MaxValue;
			// max starts one above int.MinValue and is raised by the first rank.
			int max = -2147483647;
			for (int i = 0; i < ranks.Length; i++)
			{
				int current = ranks[i];
				if (current < min) min = current;
				if (current > max) max = current;
			}
			if (min != 0)
			{
				for (int j = 0; j < ranks.Length; j++)
				{
					ranks[j] -= min;
				}
				max -= min;
			}
			return max + 1;
		}

		// two-word addition: (high1, low1) + (high2, low2)
		private static void Add(int high1, int low1, int high2, int low2, LongValue result)
		{
			int resultLow = low1 + low2;
			// Carry out of bit 31 when Low is read as unsigned, e.g. low words -1 and 1 give 0
			// with carry 1 into High.
			int carry = (int)((uint)(low1 & low2 | (low1 | low2) & ~resultLow) >> 31);
			int resultHigh = high1 + high2 + carry;

			result.High = resultHigh;
			result.Low = resultLow;
		}

		// two-word subtraction: (high1, low1) - (high2, low2)
		private static void Subtract(int high1, int low1, int high2, int low2, LongValue result)
		{
			int resultLow = low1 - low2;
			// Borrow into bit 31 with Low read as unsigned, e.g. 0 minus 1 gives -1 and borrows 1
			// from High.
			int borrow = (int)((uint)(~low1 & low2 | ~(low1 ^ low2) & resultLow) >> 31);
			int resultHigh = high1 - high2 - borrow;

			result.High = resultHigh;
			result.Low = resultLow;
		}

		// two-word negation: -(high, low)
		private static void Negate(int high, int lowWord, LongValue result)
		{
			int resultLow = ~lowWord + 1;
			// The carry into the upper word arises only when the low word is zero, so -(0, 0)
			// stays (0, 0).
			int carry = (int)((uint)(~lowWord & ~resultLow) >> 31);
			int resultHigh = ~high + carry;

			result.High = resultHigh;
			result.Low = resultLow;
		}

		/// <returns>
		///   <c>-1</c> if first &lt; second;
		///   <c>1</c> if first &gt; second;
		///   <c>0</c> otherwise
		/// </returns>
		private static int Compare(LongValue first, LongValue second, bool compareHigh)
		{
			if (compareHigh)
			{
				if (first.High < second.High) return -1;
				if (first.High > second.High) return 1;
			}
			if (first.Low < second.Low) return -1;
			if (first.Low > second.Low) return 1;
			return 0;
		}

		/// <summary>
		/// Two 32-bit words of one value, High upper and Low lower; Add, Subtract and Negate treat
		/// Low as unsigned.
		/// </summary>
		private sealed class LongValue
		{
			internal int High;
			internal int Low;
		}

		// element of a doubly linked list referring to an edge
		internal sealed class ListElement
		{
			internal ListElement Next;
			internal ListElement Previous;
			internal readonly int Index;
			/// <summary>
			/// Node this element represents while it sits in a child list; it is rewritten when
			/// Exchange moves the element.
			/// </summary>
			internal int NodeIndex;
			internal readonly zaldaNia.Algorithms.Edge Edge;

			internal ListElement(int index, zaldaNia.Algorithms.Edge theEdge)
			{
				Index = index;
				Edge = theEdge;
			}
		}

		/// <summary>
		///   Simple doubly linked list that supports appending and removing elements.
		/// </summary>
		internal sealed class ElementList
		{
			public ListElement First;
			public ListElement Last;

			/// <summary>
			/// Clears the element's own links first, so an element removed elsewhere can be
			/// appended without stale pointers.
			/// </summary>
			public void Append(ListElement element)
			{
				element.Previous = null;
				element.Next = null;
				if (Last == null)
				{
					First = Last = element;
					return;
				}
				Last.Next = element;
				element.Previous = Last;
				Last = element;
			}

			/// <summary>
			/// The element must belong to this list; its own Next and Previous are left as they
			/// were.
			/// </summary>
			public void Remove(ListElement element)
			{
				if (element == First)
				{
					First = element.Next;
				}
				else
				{
					element.Previous.Next = element.Next;
				}
				if (element == Last)
				{
					Last = element.Previous;
				}
				else
				{
					element.Next.Previous = element.Previous;
				}
			}

			public void Clear()
			{
				First = Last = null;
			}
		}
	}
}
