using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// Produces a topological layering of each connected component of a given graph.
	/// </summary>
	/// <remarks>Reverses the edges that point against the layering and optionally improves the layers afterwards.
	/// </remarks>
	public class TopologicalLayerer : ILayerCrossingCounter, Incremental.IIncrementalLayerer
	{
		/// <summary>
		/// Holds the RankingPolicy value: 1 runs downshifting, 2 runs downshifting followed by
		/// simplex ranking, and any other value applies no improvement.
		/// </summary>
		internal sbyte layeringStrategyCode;

		/// <summary>
		/// Creates a new instance of TopologicalLayerer.
		/// </summary>
		public TopologicalLayerer()
		{
		}

		/// <summary>
		/// Determines which improvement is applied to the layers after the topological layering.
		/// </summary>
		public virtual RerankingMode RankingPolicy
		{
			get
			{
				return (RerankingMode)layeringStrategyCode;
			}
			set
			{
				layeringStrategyCode = (sbyte)value;
			}
		}

		public virtual int ApplyGivenLayers(LayoutGraph g, INodeMap layer, EdgeList reversedEdges)
		{
			Logger.Log(this, "Topological layering ...");
			// An empty graph gets layer count 0.
			if (g.Empty)
			{
				return 0;
			}
			INodeMap componentMap = g.CreateNodeMap();
			int componentCount = ConnectivityAlgorithms.LabelComponents(g, componentMap);
			PartitionedGraphRemover remover = new PartitionedGraphRemover(g, componentMap);
			int maxLayerCount = 0;
			int i = 0;
			// Each component is layered on its own, with every other node hidden. The result is
			// the largest layer count of any component, and layers start at 0 in each component.
			while (i < componentCount)
			{
				remover.RemoveNodesOutsidePartition(i);
				int layerCount = ComputeLayerIndices(g, layer);
				Logger.Log(this, "Reverse edges ...");
				ReverseEdges(g, layer, reversedEdges);
				switch (layeringStrategyCode)
				{
					case 1:
						Logger.Log(this, "Downshift nodes ...");
						DownshiftNodes(g, layer, layerCount);
						break;
					case 2:
						Logger.Log(this, "doGanserStuff");
						DownshiftNodes(g, layer, layerCount);
						layerCount = ApplySimplexRanking(g, layer);
						break;
				}
				maxLayerCount = Math.Max(maxLayerCount, layerCount);
				i++;
			}
			// This restores the nodes that were hidden per component.
			remover.FlushPendingCells();
			g.DisposeNodeMap(componentMap);
			return maxLayerCount;
		}

		internal virtual int ComputeLayerIndices(Graph g, INodeMap LayerKey)
		{
			NodeList order = TopologicalSort.ComputeOrder(g);
			// The reversed order is walked so that every predecessor already has its layer. Each
			// node then lands one below its deepest predecessor, with sources at 0.
			order.Reverse();
			int maxLayer = 0;
			INodeCursor nodes = order.Nodes();
			while (nodes.Ok)
			{
				// The -1 sentinel makes a node without layered predecessors end up in layer 0.
				LayerKey.SetInt(nodes.Node, -1);
				nodes.Next();
			}
			INodeCursor orderedNodes = order.Nodes();
			while (orderedNodes.Ok)
			{
				Node node = orderedNodes.Node;
				int maxPredecessorLayer = -1;
				INodeCursor predecessors = node.CreatePredecessorCursor();
				while (predecessors.Ok)
				{
					maxPredecessorLayer = Math.Max(maxPredecessorLayer, LayerKey.GetInt(predecessors.Node));
					predecessors.Next();
				}
				LayerKey.SetInt(node, maxPredecessorLayer + 1);
				maxLayer = Math.Max(maxLayer, maxPredecessorLayer + 1);
				orderedNodes.Next();
			}
			// This is the count of layers, one more than the highest index.
			return maxLayer + 1;
		}

		private void ReverseEdges(Graph graph, INodeMap layer, EdgeList reversedEdges)
		{
			reversedEdges.AppendAll(FixedGraphLayerer.FindReversedEdges(graph, layer));
		}

		private void DownshiftNodes(Graph graph, INodeMap layer, int maxLayer)
		{
			// The caller passes the layer count, so the array has one spare slot. Indices are
			// still valid.
			DoublyLinkedList[] layers = new DoublyLinkedList[maxLayer + 1];
			int layerIndex = 0;
			while (layerIndex <= maxLayer)
			{
				layers[layerIndex] = new DoublyLinkedList();
				layerIndex++;
			}
			INodeCursor nodes = graph.CreateNodeCursor();
			while (nodes.Ok)
			{
				layers[layer.GetInt(nodes.Node)].AddLast(nodes.Node);
				nodes.Next();
			}
			// Layers are processed bottom-up, so successors have already moved before their
			// predecessors are checked.
			int current = maxLayer - 1;
			while (current >= 0)
			{
				DoublyLinkedList layerNodes = layers[current];
				ICursor cursor = layerNodes.Cursor();
				while (cursor.Ok)
				{
					Node node = (Node)cursor.Current;
					if (node.OutDegree != 0)
					{
						int minSuccessorLayer = maxLayer;
						INodeCursor successors = node.CreateSuccessorCursor();
						while (successors.Ok)
						{
							minSuccessorLayer = Math.Min(minSuccessorLayer, layer.GetInt(successors.Node));
							successors.Next();
						}
						// A node moves down to just above its nearest successor only when that
						// gains at least one layer and the node has no more incoming than outgoing
						// edges. Edges to its predecessors stretch, but there are no more of them
						// than the shortened outgoing ones.
						if (minSuccessorLayer > layer.GetInt(node) + 1 && node.OutDegree >= node.InDegree)
						{
							layer.SetInt(node, minSuccessorLayer - 1);
						}
					}
					cursor.Next();
				}
				current--;
			}
		}

		private int ApplySimplexRanking(Graph graph, INodeMap layer)
		{
			int[] ranks = new int[graph.N];
			INodeCursor nodes = graph.CreateNodeCursor();
			while (nodes.Ok)
			{
				Node node = nodes.Node;
				ranks[node.Index] = layer.GetInt(node);
				nodes.Next();
			}
			int[] minLengths = new int[graph.E];
			// Every edge must span at least one layer.
			VectorNormalizer.Fill(minLengths, 1);
			int result = NetworkSimplexRanking.Simple(graph, ranks, minLengths);
			INodeCursor rankedNodes = graph.CreateNodeCursor();
			while (rankedNodes.Ok)
			{
				Node node = rankedNodes.Node;
				layer.SetInt(node, ranks[node.Index]);
				rankedNodes.Next();
			}
			return result;
		}

		/// <summary>
		/// Assigns the nodes to layers by delegating to an adapter around this layerer.
		/// </summary>
		/// <param name="graph">The hierarchy.</param>
		/// <param name="layers">The layers to assign each node to.</param>
		/// <param name="ldp">provider for layer ids.</param>
		public virtual void AssignLayers(LayoutGraph graph, Incremental.ILayerList layers, Incremental.IItemDataProvider ldp)
		{
			new Incremental.LayererAdapter(this).AssignLayers(graph, layers, ldp);
		}
	}
}
