/*
 * Orders the nodes inside each layer to reduce edge crossings. SortLayers splits each same-layer
 * edge at a new dummy node and builds per-node position and layer arrays and per-edge state
 * arrays. It then alternates between seeding a layer order, from a graph DFS or from random
 * values, and Sift, which ranks and swaps nodes layer by layer, and it keeps the order with the
 * fewest counted crossings. Constraint or lane comparers reorder the layers after each DFS seeding
 * and again at the end, so their order wins over the crossing result. The finally block removes
 * the dummies and clears the working arrays, so those fields hold data only during one SortLayers
 * call.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using IList = zaldaNia.jalsaTro.Util.IList;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public partial class TranspositionSequencer
	{
		/// <summary>
		/// The lane manager must be present, since its members are called directly; a null
		/// constraint checker only skips the constraint steps. The final order is written back into
		/// glayers only when no exception leaves the try block.
		/// </summary>
		public virtual void SortLayers(LayoutGraph graph, ILayerList glayers, IIncrementalItemInfoProvider ldp, IIncrementalItemFactory itemFactory)
		{
			laneManager = (LaneManager)graph.GetDataProvider(GraphElementDataFactory.LayouterDataDpKey).Get(graph);
			chain = (ConstraintChecker)graph.GetDataProvider(GraphElementDataFactory.PreparedDataDpKey).Get(graph);
			layers = new PointPath[glayers.Size()];
			int maxDegree = 0;
			IList dummyNodes = new ObjectList();
			int sameLayerEdgeCount = 0;
			INodeCursor nc = graph.GetNodeCursor();
			while (nc.IsValid)
			{
				IGroupInfo info = ldp.GetNodeData(nc.Node);
				sameLayerEdgeCount += info.GetEdgeCount();
				nc.Next();
			}
			// The sum counts same-layer edges node by node; half of it is added to the node count,
			// which leaves room for one dummy per edge when each edge is counted at both of its
			// nodes.
			layerIndex = new int[graph.N + sameLayerEdgeCount / 2];
			cellPositionPerNode = new int[graph.N + sameLayerEdgeCount / 2];
			// The group data is cached only with lanes active, because only the lane and group
			// checks of the swap passes read nodeInfos.
			if (laneManager.Active)
			{
				nodeInfos = new IGroupInfo[graph.N + sameLayerEdgeCount / 2];
				INodeCursor nc2 = graph.GetNodeCursor();
				while (nc2.IsValid)
				{
					nodeInfos[nc2.Node.Index] = ldp.GetNodeData(nc2.Node);
					nc2.Next();
				}
			}
			for (int layerNumber = 0; layerNumber < glayers.Size(); layerNumber++)
			{
				layers[layerNumber] = new PointPath();
				int position = 0;
				CellCursor cell = glayers.GetLayer(layerNumber).List.FirstCell;
				while (cell != null)
				{
					Node node = (Node)cell.Info;
					IGroupInfo nodeInfo = ldp.GetNodeData(node);
					if (nodeInfo.GetEdgeCount() > 0)
					{
						for (CellCursor edgeCell = nodeInfo.FirstSameLayerEdgeCell; edgeCell != null; edgeCell = edgeCell.Succ())
						{
							Edge edge = (Edge)edgeCell.Info;
							ILayoutItemInfo edgeInfo = ldp.GetEdgeData(edge);
							// Only the source end splits the edge, so each same-layer edge gets
							// one dummy. An upper edge becomes two edges that both leave the
							// dummy, and any other becomes two edges that both enter it; later
							// code finds one half from the other as the dummy's other out- or
							// in-edge.
							if (edge.Source == node)
							{
								Node dummy = graph.CreateNode();
								dummyNodes.Add(dummy);
								if (edgeInfo.UpperSameLayerEdge)
								{
									itemFactory.RerouteEdgeInPlace(dummy, node, edge, false, true);
									itemFactory.RerouteEdge(dummy, edge.Target, edge, false, true);
									maxDegree = Math.Max(maxDegree, edge.Target.InDegree);
								}
								else
								{
									itemFactory.RerouteEdge(node, dummy, edge, true, false);
									itemFactory.RerouteEdgeInPlace(edge.Target, dummy, edge, true, false);
									maxDegree = Math.Max(maxDegree, edge.Target.OutDegree);
								}
								// A dummy has two edges, so the degree is at least 2; medianValues
								// is sized maxDegree + 2 and must hold one entry per neighbor.
								maxDegree = Math.Max(2, maxDegree);
								// A dummy gets no slot in any layer list. Its layer is stored
								// negative and shifted by one, e.g. layer 0 gives -1, so a dummy
								// always tests below 0 and a real node at 0 or above.
								cellPositionPerNode[dummy.Index] = -1;
								layerIndex[dummy.Index] = -(layerNumber + 1);
							}
						}
					}
					// The degree is read after the node's dummies are attached, so the split edges
					// are included.
					maxDegree = Math.Max(maxDegree, Math.Max(node.InDegree, node.OutDegree));
					layers[layerNumber].AddLast(node);
					cellPositionPerNode[node.Index] = position;
					layerIndex[node.Index] = layerNumber;
					position++;
					cell = cell.Succ();
				}
			}
			openFromBelow = new PointPath();
			openFromAbove = new PointPath();
			pendingAbove = new PointPath();
			pendingBelow = new PointPath();
			// Scratch buffer for SortNodesOnPositions, sized by NodeCount, which now includes the
			// dummies.
			nodes = new Node[graph.NodeCount];
			XCoord = new float[graph.NodeCount];
			// One detached list cell per edge, made by adding and popping. Exchange and Exchange1
			// link these cells into the open-edge lists, and a null Info means the edge is not
			// open.
			layerCell = new CellCursor[graph.E];
			PointPath cellSource = new PointPath();
			for (int i = graph.E - 1; i >= 0; i--)
			{
				layerCell[i] = cellSource.AddFirst(null);
				cellSource.Pop();
			}
			medianValues = new float[maxDegree + 2];
			nodeValueComparer = new NodeValueComparer(XCoord);
			// Fills the four per-edge state arrays, which SortByDominantState reads next.
			CrossingCounter crossingCounter = InitYSiftStructure(graph, glayers, ldp, cellPositionPerNode, layerIndex);
			SortByDominantState(graph, layers, cellPositionPerNode);
			// A constraint checker takes precedence: lane indices are computed only when there is
			// none.
			if (chain != null)
			{
				valueScales = new int[graph.NodeCount];
				valueOffsets = new int[graph.NodeCount];
				chain.Prepare(graph, ldp, false);
				chain.InitializeValueRanges(graph, valueOffsets, valueScales);
				IComparer constraintComparer = chain.CreateNodeComparer(graph, layers, cellPositionPerNode);
				for (int i = 0; i < layers.Length; i++)
				{
					SortNodesOnPositions(layers[i], cellPositionPerNode, constraintComparer);
				}
			}
			else if (TryComputeLaneIndices(graph, layers, ldp))
			{
				laneComparer = new CrossingCounter.LaneIndexComparer(laneIndices);
				for (int i = 0; i < layers.Length; i++)
				{
					SortNodesOnPositions(layers[i], cellPositionPerNode, laneComparer);
				}
			}
			// Sift and doRefreshOut sort and move edges on realGraph.
			realGraph = graph;
			try
			{
				secondaryInComparator = crossingCounter.CreateSecondaryComparer(false);
				secondaryOutComparator = crossingCounter.CreateSecondaryComparer(true);
				primaryOutComparator = crossingCounter.CreatePrimaryComparer(true);
				primaryInComparator = crossingCounter.CreatePrimaryComparer(false);
				// Sift sorts the edges with this pair before counting crossings.
				edgeInComparator = secondaryInComparator;
				edgeOutComparator = secondaryOutComparator;

				long start = TimeSource.CurrentTimeMillis();
				// The constant seed gives the same random sequence on every call.
				RandomGenerator random = new RandomGenerator(666L);
				// The first seeding uses no random values: the DFS starts at the first node of the
				// first non-empty layer.
				InitializeLayerOrder(graph, layers, cellPositionPerNode, null);
				laneManager.Synchronize(layers, cellPositionPerNode, true);
				int[] bestPositions = new int[cellPositionPerNode.Length];
				int bestCrossings = Sift(random);
				CopyIntegerArray(cellPositionPerNode, bestPositions);
				// Randomized rounds run only while time remains and crossings are left, and each
				// round checks both conditions again.
				if (TimeSource.CurrentTimeMillis() - start < maximalDuration && bestCrossings > 0)
				{
					for (int round = 0; round < randomizationRounds && bestCrossings > 0 && TimeSource.CurrentTimeMillis() - start < maximalDuration; round++)
					{
						// Rounds whose number modulo 4 is 0 or 1 reseed by a DFS from a random
						// start; rounds with 2 or 3 assign random values and sort by them. For
						// example rounds 0, 1, 4 and 5 use the DFS, and rounds 2, 3, 6 and 7 use
						// random values.
						if ((round & 3) < 2)
						{
							InitializeLayerOrder(graph, layers, cellPositionPerNode, random);
						}
						else
						{
							if (laneIndices != null)
							{
								for (int i = 0; i < layers.Length; i++)
								{
									for (CellCursor cell = layers[i].FirstCell; cell != null; cell = cell.Succ())
									{
										int index = ((Node)cell.Info).Index;
										int lane = laneIndices[index];
										if (lane >= 0)
										{
											// A lane node gets a value in [2(lane+1),
											// 2(lane+1)+1), e.g. lane 0 in [2,3) and lane 1 in
											// [4,5), so lanes keep their order; nodes without a
											// lane spread over [0, 2(count+1)).
											XCoord[index] = random.NextFloat() + (lane + 1) * 2;
										}
										else
										{
											XCoord[index] = random.NextFloat() * (layerLaneCounts[i] + 1) * 2f;
										}
									}
								}
							}
							else if (chain != null)
							{
								for (int i = 0; i < XCoord.Length; i++)
								{
									// Each random value falls inside the node's range from the
									// constraint checker.
									XCoord[i] = random.NextFloat() * valueScales[i] + valueOffsets[i];
								}
							}
							else
							{
								for (int i = 0; i < XCoord.Length; i++)
								{
									XCoord[i] = random.NextFloat();
								}
							}
							for (int i = 0; i < layers.Length; i++)
							{
								SortNodesOnPositions(layers[i], cellPositionPerNode, nodeValueComparer);
							}
						}
						laneManager.Synchronize(layers, cellPositionPerNode, true);
						int crossings = Sift(random);
						// Only strictly fewer crossings replace the saved positions.
						if (crossings < bestCrossings)
						{
							CopyIntegerArray(cellPositionPerNode, bestPositions);
							bestCrossings = crossings;
						}
					}
					// The layer lists are rebuilt from the best saved positions before the final
					// transposition pass.
					RestorePositions(bestPositions);
				}
				if (transpositionEnabled)
				{
					DeterminePrimaryStructure(cellPositionPerNode);
				}
			}
			finally
			{
				// This runs even when an exception leaves the try block: the constraint or lane
				// order is applied again, the checker is restored, and each dummy is removed so
				// the graph gets back its input nodes.
				if (chain != null)
				{
					IComparer constraintComparer = chain.CreateNodeComparer(graph, layers, cellPositionPerNode);
					for (int i = 0; i < layers.Length; i++)
					{
						SortNodesOnPositions(layers[i], cellPositionPerNode, constraintComparer);
					}
					chain.Restore(graph, ldp, false);
				}
				else if (laneComparer != null)
				{
					for (int i = 0; i < layers.Length; i++)
					{
						SortNodesOnPositions(layers[i], cellPositionPerNode, laneComparer);
					}
				}
				for (int i = 0; i < dummyNodes.Count; i++)
				{
					graph.RemoveNode((Node)dummyNodes.Get(i));
				}
				// The working arrays are dropped here and must not be read after SortLayers
				// returns.
				realGraph = null;
				cellPositionPerNode = null;
				layerIndex = null;
				pendingAbove = null;
				pendingBelow = null;
				openFromBelow = null;
				openFromAbove = null;
				XCoord = null;
				layerCell = null;
				medianValues = null;
				nodes = null;
				minOutPrimaryStructure = null;
				minInPrimaryStructure = null;
				nodeValueComparer = null;
				minOutSecondaryStructure = null;
				minInSecondaryStructure = null;
				secondaryInComparator = null;
				secondaryOutComparator = null;
				primaryOutComparator = null;
				primaryInComparator = null;
				edgeInComparator = null;
				edgeOutComparator = null;
				laneComparer = null;
				laneIndices = null;
			}
			// Writes each layer's final node order back, then lets the lane manager sync the layer
			// list.
			if (layers != null)
			{
				for (int i = 0; i < glayers.Size(); i++)
				{
					glayers.GetLayer(i).SetNodeOrder(layers[i]);
				}
				laneManager.Synchronize(glayers);
			}
			layers = null;
			laneManager = null;
		}

		/// <summary>
		/// Gives each node a side from the primary states of its edges: Left or Right when its
		/// non-neutral edges agree, otherwise 0. A conflict becomes -3, which ends the scan and is
		/// stored as 0, and Fixed states are ignored. NodeOrderComparer sorts higher values first,
		/// so Right (1) nodes come before neutral ones and Left (-1) nodes come last.
		/// </summary>
		private void SortByDominantState(LayoutGraph graph, PointPath[] layers, int[] positions)
		{
			int[] dominantStates = new int[positions.Length];
			INodeCursor nc = graph.GetNodeCursor();
			while (nc.IsValid)
			{
				Node node = nc.Node;
				sbyte state = NeutralState;
				IEdgeCursor ec = node.GetEdgeCursor();
				while (ec.IsValid && state > -3)
				{
					Edge edge = ec.Edge;
					sbyte edgeState = edge.Source == node ? minOutPrimaryStructure[edge.Index] : minInPrimaryStructure[edge.Index];
					if (edgeState == LeftState)
					{
						state = state == RightState ? (sbyte)-3 : LeftState;
					}
					else if (edgeState == RightState)
					{
						state = state == LeftState ? (sbyte)-3 : RightState;
					}
					ec.Next();
				}
				dominantStates[node.Index] = state < -1 ? 0 : state;
				nc.Next();
			}
			IComparer comparer = new NodeOrderComparer(dominantStates);
			for (int i = 0; i < layers.Length; i++)
			{
				SortNodesOnPositions(layers[i], positions, comparer);
			}
		}

		/// <summary>
		/// Stores the computed lane index of each layered node, with -1 meaning no lane. Lanes
		/// count as present only if some node has one and the highest index is above 0; otherwise
		/// both arrays are cleared and false is returned. Every layer's lane count is set to that
		/// highest index.
		/// </summary>
		internal virtual bool TryComputeLaneIndices(Graph graph, PointPath[] layers, IIncrementalItemInfoProvider ldp)
		{
			int[] lanes = new int[graph.N];
			for (int i = 0; i < lanes.Length; i++)
			{
				lanes[i] = -1;
			}
			int laneNodeCount = 0;
			int maxLane = -1;
			for (int i = 0; i < layers.Length; i++)
			{
				for (CellCursor cell = layers[i].FirstCell; cell != null; cell = cell.Succ())
				{
					Node node = (Node)cell.Info;
					LaneDescriptor lane = ldp.GetNodeData(node).LaneDescriptor;
					if (lane != null)
					{
						laneNodeCount++;
						int laneIndex = lane.ComputedLaneIndex;
						lanes[node.Index] = laneIndex;
						maxLane = Math.Max(maxLane, laneIndex);
					}
				}
			}
			if (laneNodeCount <= 0 || maxLane <= 0)
			{
				laneIndices = null;
				layerLaneCounts = null;
				return false;
			}
			laneIndices = lanes;
			layerLaneCounts = new int[layers.Length];
			for (int i = 0; i < layerLaneCounts.Length; i++)
			{
				layerLaneCounts[i] = maxLane;
			}
			if (laneManager != null && laneManager.Active)
			{
				laneManager.InitializeLanes(layers, lanes, layerLaneCounts);
			}
			return true;
		}

		/// <summary>
		/// Reorders every layer by DFS discovery. nodeLayers holds layer + 1, so 0 marks nodes
		/// outside the lists, such as the dummies, which the DFS visits but does not move. With a
		/// random generator the DFS starts at a random node and the edges start in random order.
		/// Positions are then rebuilt from the new list order, through the constraint or lane
		/// comparer when one is present.
		/// </summary>
		internal virtual void InitializeLayerOrder(Graph graph, PointPath[] layers, int[] nodePositions, RandomGenerator random)
		{
			Node startNode = null;
			CellCursor[] nodeCells = new CellCursor[graph.N];
			int[] nodeLayers = new int[graph.N];
			for (int i = 0; i < layers.Length; i++)
			{
				PointPath layer = layers[i];
				if (startNode == null)
				{
					startNode = (Node)layer.First;
				}
				for (CellCursor cell = layer.FirstCell; cell != null; cell = cell.Succ())
				{
					Node node = (Node)cell.Info;
					nodeCells[node.Index] = cell;
					nodeLayers[node.Index] = i + 1;
				}
			}
			if (random != null)
			{
				// Takes the node at cursor step skip, e.g. skip 3 takes the fourth node; the pick
				// may be a dummy.
				int skip = random.NextInt(graph.N);
				INodeCursor nc = graph.GetNodeCursor();
				while (nc.IsValid)
				{
					Node node = nc.Node;
					if (skip == 0)
					{
						startNode = node;
						break;
					}
					nc.Next();
					skip--;
				}
				SortByX(graph, random);
				ArrayUtil.Fill(nodePositions, 0);
			}
			// The DFS walks edges in the order of their primary state; with a random generator,
			// this sort starts from the random order that SortByX just made.
			graph.SortEdges(new CrossingCounter.EdgeStateComparer(minInPrimaryStructure), new CrossingCounter.EdgeStateComparer(minOutPrimaryStructure));
			Dfs dfs = new LayerCellOrderingDfs(nodeCells, nodeLayers, layers);
			// The walk is undirected, so edges to the layers both above and below lead to new
			// nodes.
			dfs.DirectedMode = false;
			dfs.LookFurtherMode = true;
			dfs.Start(graph, startNode);
			if (chain != null)
			{
				IComparer constraintComparer = chain.CreateNodeComparer(graph, layers, nodePositions);
				for (int i = 0; i < layers.Length; i++)
				{
					SortNodesOnPositions(layers[i], nodePositions, constraintComparer);
				}
			}
			else if (laneComparer != null)
			{
				for (int i = 0; i < layers.Length; i++)
				{
					SortNodesOnPositions(layers[i], nodePositions, laneComparer);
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
		/// Repeats Order from alternating halves, starting with a random one, and keeps the
		/// positions with the fewest crossings. It stops after two worse rounds, six equal rounds,
		/// or zero crossings. For example, the results 10, 8, 9, 8, 9 stop on the second worse
		/// round; the last order gives 9, which is above 8, so the saved order with 8 is restored.
		/// </summary>
		private int Sift(RandomGenerator rnd)
		{
			AlgorithmException.CheckAborted();
			bool improved = false;
			int best = int.MaxValue;
			int current = int.MaxValue;
			int[] bestPositions = new int[cellPositionPerNode.Length];
			int mode = rnd.NextInt(2);
			int equalRounds = 0;
			int worseRounds = 0;
			while (worseRounds < 2 && equalRounds < 6 && best > 0)
			{
				current = Order(mode, rnd);
				if (current < best)
				{
					best = current;
					improved = true;
					CopyIntegerArray(cellPositionPerNode, bestPositions);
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
			if (improved && current > best)
			{
				RestorePositions(bestPositions);
			}
			return best;
		}

		/// <summary>
		/// Re-sorts the in- and out-edge lists of each node of one layer. A null comparer leaves
		/// that side as it is, and with both null nothing is done.
		/// </summary>
		private void SortByX(PointPath list, IComparer inEdgeComparer, IComparer outEdgeComparer)
		{
			if (inEdgeComparer == null && outEdgeComparer == null)
			{
				return;
			}
			CellCursor listCell = list.FirstCell;
			while (listCell != null)
			{
				Node receiver = (Node)listCell.Info;
				if (inEdgeComparer != null)
				{
					receiver.SortInEdges(inEdgeComparer);
				}
				if (outEdgeComparer != null)
				{
					receiver.SortOutEdges(outEdgeComparer);
				}
				listCell = listCell.Succ();
			}
		}
	}
}
