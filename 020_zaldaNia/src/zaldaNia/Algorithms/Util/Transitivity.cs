using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace zaldaNia.Algorithms.Util
{
	/// <summary>
	/// Transitive closure and transitive reduction of acyclic graphs.
	/// </summary>
	public static class Transitivity
	{
		/// <summary>
		/// Hides all back edges found by a directed depth first search.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="addedEdges">
		/// If <c>null</c>, this method does not record the hidden edges; otherwise it records them in
		/// this list.
		/// </param>
		private static void HideBackEdges(Graph graph, EdgeList addedEdges)
		{
			EdgeList list = addedEdges ?? new EdgeList();
			int[] dfsNumbers = new int[graph.NodeCount()];
			int[] completionNumbers = new int[graph.NodeCount()];
			DfsNumbering dfs = new DfsNumbering(dfsNumbers, completionNumbers);
			dfs.SetDirectedMode(true);
			dfs.Start(graph);
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.Ok)
			{
				Edge last = edgeCursor.Edge;
				int nid = last.Source.GetIndex();
				int nid2 = last.Target.GetIndex();
				if (dfsNumbers[nid] > dfsNumbers[nid2] && completionNumbers[nid] < completionNumbers[nid2])
				{
					list.Add(last);
					graph.HideEdge(last);
				}
				edgeCursor.Next();
			}
		}

		/// <summary>
		/// Replaces all edges of the graph by edges along chains of the topological order.
		/// </summary>
		/// <param name="graph">
		/// The graph. The graph must be acyclic.
		/// </param>
		/// <returns><c>false</c> if the graph has no nodes; otherwise <c>true</c>.</returns>
		private static bool ReplaceEdgesByChains(Graph graph)
		{
			int[] array = SortEdgesDirected(graph);
			if (array.Length == 0)
			{
				return false;
			}
			NodeList order = GraphOrders.ToNodeList(graph, array);
			ObjectList list = new ObjectList();
			SplitIntoChains(order, list);
			NodeList[] array2 = new NodeList[list.Count];
			list.CopyTo(array2);
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.Ok)
			{
				graph.RemoveEdge(edgeCursor.Edge);
				edgeCursor.Next();
			}
			int num = 0;
			while (num < array2.Length)
			{
				INodeCursor nodeCursor = array2[num].Nodes();
				Node target = nodeCursor.Node;
				nodeCursor.Next();
				while (nodeCursor.Ok)
				{
					Node source = target;
					target = nodeCursor.Node;
					graph.CreateEdge(source, target);
					nodeCursor.Next();
				}
				num++;
			}
			return true;
		}

		/// <summary>
		/// Inserts an edge from each node to every node it reaches that is not yet connected to it.
		/// </summary>
		/// <param name="graph">The graph. The graph must be acyclic.</param>
		/// <param name="addedEdges">
		/// If <c>null</c>, this method does not record the inserted edges; otherwise it records them in
		/// this list.
		/// </param>
		public static void MakeTransitiveClosure([NotNull] Graph graph, [CanBeNull] EdgeList addedEdges = null)
		{
			int[] topologicalNumbers = SortEdgesDirected(graph);
			NodeList order = GraphOrders.ToNodeList(graph, topologicalNumbers);
			ObjectList list = new ObjectList();
			SplitIntoChains(order, list);
			NodeList[] chains = new NodeList[list.Count];
			list.CopyTo(chains);
			int[][] backConnectingEdgesMap = GetBackConnectingEdgesMap(chains, GraphOrders.ToNodeList(graph, topologicalNumbers), topologicalNumbers);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.Ok)
			{
				Node source = nodeCursor.Node;
				int num = topologicalNumbers[source.GetIndex()];
				for (int i = 0; i < chains.Length; i++)
				{
					INodeCursor chainCursor = chains[i].Nodes();
					while (chainCursor.Ok)
					{
						Node target = chainCursor.Node;
						if (backConnectingEdgesMap[i][num] <= topologicalNumbers[target.GetIndex()]
							&& source != target
							&& !graph.ContainsEdge(source, target))
						{
							Edge edge = graph.CreateEdge(source, target);
							if (addedEdges != null)
							{
								addedEdges.Add(edge);
							}
						}
						chainCursor.Next();
					}
				}
				nodeCursor.Next();
			}
		}

		/// <summary>
		/// Removes all edges whose end points are also connected by a longer path.
		/// </summary>
		/// <param name="graph">The graph. The graph must be acyclic.</param>
		/// <param name="transitiveEdges">
		/// If <c>null</c>, the transitive edges are removed from the graph; otherwise they are only
		/// recorded in this list.
		/// </param>
		public static void RemoveTransitiveEdges([NotNull] Graph graph, [CanBeNull] EdgeList transitiveEdges = null)
		{
			int[] dfsNumbers = SortEdgesDirected(graph);
			Node[] arr = GraphOrders.ToNodeList(graph, dfsNumbers).ToNodeArray();
			int num = dfsNumbers.Length;
			bool[][] reachable = (bool[][])ArrayHelper.CreateJaggedArray(typeof(bool), num, num);
			bool[] array = new bool[num];
			bool[] array2 = null;
			if (transitiveEdges != null)
			{
				array2 = new bool[graph.E];
			}
			for (int num2 = num - 1; num2 > -1; num2--)
			{
				for (int i = 0; i < num; i++)
				{
					reachable[num2][i] = false;
				}
				reachable[num2][num2] = true;
				array[num2] = true;
				Node node = arr[num2];
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					Node target = edge.Target;
					int num3 = dfsNumbers[target.GetIndex()];
					if (!array[num3])
					{
						for (int num4 = num3; num4 < num; num4++)
						{
							if (reachable[num3][num4] && !array[num4])
							{
								array[num4] = true;
								reachable[num2][num4] = true;
							}
						}
					}
					for (int num5 = num2 + 1; num5 < num3; num5++)
					{
						if (!reachable[num2][num5] || !reachable[num5][num3])
						{
							continue;
						}
						if (transitiveEdges == null)
						{
							if (target.InDegree() >= node.OutDegree())
							{
								for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
								{
									if (outEdge.Target == target)
									{
										graph.RemoveEdge(outEdge);
									}
								}
							}
							else
							{
								for (Edge inEdge = target.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
								{
									if (inEdge.Source == node)
									{
										graph.RemoveEdge(inEdge);
									}
								}
							}
						}
						else if (target.InDegree() >= node.OutDegree())
						{
							for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
							{
								if (outEdge.Target == target && !array2[outEdge.GetIndex()])
								{
									array2[outEdge.GetIndex()] = true;
									transitiveEdges.Add(outEdge);
								}
							}
						}
						else
						{
							for (Edge inEdge = target.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
							{
								if (inEdge.Source == node && !array2[inEdge.GetIndex()])
								{
									array2[inEdge.GetIndex()] = true;
									transitiveEdges.Add(inEdge);
								}
							}
						}
					}
				}
				for (int num6 = num2; num6 < num; num6++)
				{
					if (reachable[num2][num6])
					{
						array[num6] = false;
					}
				}
			}
		}

		/// <summary>
		/// Inserts an edge between visible nodes that are connected only by paths through nodes that are not visible.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="visibleNode">Tells for each node whether it is visible.</param>
		/// <param name="directed">Whether the edge directions are respected.</param>
		/// <returns>The inserted edges.</returns>
		[NotNull]
		public static EdgeList ConnectVisibleNodes([NotNull] Graph graph, [NotNull] IDataProvider visibleNode, bool directed)
		{
			NodeList visibleNodes = new NodeList();
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.Ok)
			{
				Node node = nodeCursor.Node;
				if (visibleNode.GetBool(node))
				{
					visibleNodes.Add(node);
				}
				nodeCursor.Next();
			}
			EdgeList result = new EdgeList();
			INodeCursor visibleCursor = visibleNodes.Nodes();
			while (visibleCursor.Ok)
			{
				Node node = visibleCursor.Node;
				if (!directed)
				{
					INodeCursor neighbors = CollectReachableVisibleNodes(node, visibleNode, new NeighborProvider()).Nodes();
					while (neighbors.Ok)
					{
						result.Add(graph.CreateEdge(node, neighbors.Node));
						neighbors.Next();
					}
				}
				else
				{
					INodeCursor predecessors = CollectReachableVisibleNodes(node, visibleNode, new PredecessorProvider()).Nodes();
					while (predecessors.Ok)
					{
						result.Add(graph.CreateEdge(predecessors.Node, node));
						predecessors.Next();
					}
					INodeCursor successors = CollectReachableVisibleNodes(node, visibleNode, new SuccessorProvider()).Nodes();
					while (successors.Ok)
					{
						result.Add(graph.CreateEdge(node, successors.Node));
						successors.Next();
					}
				}
				visibleCursor.Next();
			}
			return result;
		}

		/// <summary>
		/// Collects the visible nodes that are reached from the start node through nodes that are not visible.
		/// </summary>
		private static NodeList CollectReachableVisibleNodes(Node start, IDataProvider visibleNode, INodeProvider provider)
		{
			NodeSet visited = new NodeSet();
			visited.Add(start);
			NodeList result = new NodeList();
			NodeList queue = new NodeList();
			INodeCursor nodeCursor = provider.GetNodes(start);
			while (nodeCursor.Ok)
			{
				Node node = nodeCursor.Node;
				visited.Add(node);
				if (!visibleNode.GetBool(node))
				{
					queue.Add(node);
				}
				nodeCursor.Next();
			}
			while (!queue.IsEmpty())
			{
				Node current = queue.Pop();
				INodeCursor cursor = provider.GetNodes(current);
				while (cursor.Ok)
				{
					Node node = cursor.Node;
					if (visited.Add(node))
					{
						if (visibleNode.GetBool(node))
						{
							result.Add(node);
						}
						else
						{
							queue.Add(node);
						}
					}
					cursor.Next();
				}
			}
			return result;
		}

		/// <summary>
		/// Splits the nodes into chains of consecutively connected nodes.
		/// </summary>
		private static void SplitIntoChains(NodeList nodes, ObjectList allChains)
		{
			while (!nodes.IsEmpty())
			{
				NodeList chain = new NodeList();
				Node last = nodes.FirstNode();
				nodes.Remove(last);
				chain.Add(last);
				INodeCursor nodeCursor = nodes.Nodes();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					if (last.GetEdgeTo(node) != null)
					{
						nodes.Remove(node);
						chain.Add(node);
						last = node;
					}
					nodeCursor.Next();
				}
				allChains.Add(chain);
			}
		}

		private static int[][] GetBackConnectingEdgesMap(NodeList[] chains, NodeList order, int[] topologicalNumbers)
		{
			int[] array = new int[topologicalNumbers.Length];
			int num = 0;
			while (num < chains.Length)
			{
				INodeCursor nodeCursor = chains[num].Nodes();
				while (nodeCursor.Ok)
				{
					array[topologicalNumbers[nodeCursor.Node.GetIndex()]] = num;
					nodeCursor.Next();
				}
				num++;
			}
			int[][] array2 = (int[][])ArrayHelper.CreateJaggedArray(typeof(int), chains.Length, array.Length);
			int num3 = 0;
			while (num3 < chains.Length)
			{
				int num4 = 0;
				while (num4 < array.Length)
				{
					array2[num3][num4] = int.MaxValue;
					num4++;
				}
				num3++;
			}
			INodeCursor orderCursor = order.Nodes();
			orderCursor.ToLast();
			while (orderCursor.Ok)
			{
				int num5 = topologicalNumbers[orderCursor.Node.GetIndex()];
				IEdgeCursor edgeCursor = orderCursor.Node.GetOutEdges(null);
				while (edgeCursor.Ok)
				{
					int num6 = topologicalNumbers[edgeCursor.Edge.Target.GetIndex()];
					if (num6 <= array2[array[num6]][num6])
					{
						for (int i = 0; i < chains.Length; i++)
						{
							array2[i][num5] = Math.Min(array2[i][num5], array2[i][num6]);
						}
					}
					edgeCursor.Next();
				}
				array2[array[num5]][num5] = num5;
				orderCursor.Prev();
			}
			return array2;
		}

		private static int[] SortEdgesDirected(Graph graph)
		{
			int[] array = new int[graph.NodeCount()];
			if (!GraphOrders.TopologicalNumbering(graph, array))
			{
				throw new InvalidGraphStructureException("Graph must be acyclic for this operation");
			}
			graph.SortEdges(null, Comparers.CreateIntDataTargetComparer(DataProviders.CreateNodeDataProvider(array)));
			return array;
		}

		private sealed class DfsNumbering : Dfs
		{
			private readonly int[] dfsNumbers;
			private readonly int[] completionNumbers;

			public DfsNumbering(int[] dfsNumbers, int[] completionNumbers)
			{
				this.dfsNumbers = dfsNumbers;
				this.completionNumbers = completionNumbers;
			}

			protected override void PostVisit(Node node, int dfsNumber, int completionNumber)
			{
				dfsNumbers[node.GetIndex()] = dfsNumber;
				completionNumbers[node.GetIndex()] = completionNumber;
			}
		}

		internal class NeighborProvider : INodeProvider
		{
			public virtual INodeCursor GetNodes(Node node)
			{
				return node.GetNeighbors();
			}
		}

		internal class SuccessorProvider : INodeProvider
		{
			public virtual INodeCursor GetNodes(Node node)
			{
				return node.GetSuccessors();
			}
		}

		internal class PredecessorProvider : INodeProvider
		{
			public virtual INodeCursor GetNodes(Node node)
			{
				return node.GetPredecessors();
			}
		}

		internal interface INodeProvider
		{
			INodeCursor GetNodes(Node node);
		}
	}
}
