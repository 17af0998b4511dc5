/*
 * Finds edges that lie on cycles, by four methods. A greedy cost-based choice marks edges whose
 * removal breaks cycles. A marking compares topological order values. A depth-first search stops
 * at the first cycle. Component labels from ConnectivityAlgorithms give edge lists: strongly
 * connected components for directed graphs, biconnected components for undirected ones. Each
 * method is static and either fills a caller's edge map with booleans or returns a new EdgeList.
 */
using System;
using zaldaNia.jalsaTro.Algorithms.Util;
namespace zaldaNia.jalsaTro.Algorithms
{
	public class CycleEdgeFinder
	{
		/// <summary>
		/// Keeps path as the chain of tree edges on the current search branch: a tree edge is
		/// appended when visited and the last cell is removed when a tree edge finishes. An edge
		/// that reaches a node whose state is Dfs.Gray cuts path down to the cycle, and cycleFound
		/// then freezes it.
		/// </summary>
		private sealed class CycleCollectingDfs : Dfs
		{
			/// <summary>
			/// Once true, both callbacks ignore all later events, so path keeps the first cycle
			/// met.
			/// </summary>
			internal bool cycleFound = false;
			private readonly EdgeList path;
			public CycleCollectingDfs(EdgeList path)
			{
				this.path = path;
			}
			protected override void OnEdgeVisited(Edge e, Node v, bool treeEdge)
			{
				if (!this.cycleFound)
				{
					if (this.stateMap.Get(v) == Dfs.Gray)
					{
						this.cycleFound = true;
						int edgeCount = this.path.Count;
						IEdgeCursor cursor = this.path.Edges();
						cursor.SeekToEnd();
						// Walks back from the end of the path to the last edge touching v; edgeCount
						// ends as the count of edges up to and including it, 0 if none does.
						while (cursor.Ok)
						{
							if (cursor.Edge.Source == v || cursor.Edge.Target == v)
							{
								break;
							}
							cursor.Previous2();
							edgeCount--;
						}
						// A self-loop is a cycle on its own, so path is emptied before e is added.
						// Example: path [a,b,c,d] where b is the last edge touching v leaves
						// edgeCount 2; one Pop removes a, and adding e gives [b,c,d,e]. With no
						// edge touching v, edgeCount is 0 and --edgeCount gives -1, so nothing is
						// popped.
						if (e.SelfLoop)
						{
							this.path.Clear();
						}
						else
						{
							// Pops from the front edgeCount-1 times so the path ends up as the edges
							// from v onward, before the closing edge is added.
							while (--edgeCount > 0)
							{
								this.path.Pop();
							}
						}
						this.path.AddLast(e);
					}
					else
					{
						// Only tree edges extend the branch; other edges to non-Gray nodes leave
						// path unchanged.
						if (treeEdge)
						{
							this.path.AddLast(e);
						}
					}
				}
			}
			/// <summary>
			/// Undoes the most recent append from OnEdgeVisited; after a cycle is found nothing is
			/// removed, so the cycle stays in path.
			/// </summary>
			protected override void OnTreeEdgeFinished(Edge e, Node v)
			{
				if (!this.cycleFound)
				{
					this.path.RemoveCell(this.path.LastCell);
				}
			}
		}
		/// <summary>
		/// Unit cost for every edge, so the greedy choice compares edge counts.
		/// </summary>
		public static void SelectCycleEdges(Graph graph, IEdgeMap cycleEdges)
		{
			CycleEdgeFinder.SelectCostCycleEdges(graph, cycleEdges, zaldaNia.jalsaTro.Algorithms.Util.DataProviderFactory.CreateConstantDataProvider(1.0));
		}
		/// <summary>
		/// Each node's priority is the smaller of its total out-edge and in-edge cost. The cheapest
		/// node is removed, its unhandled edges on the cheaper side are marked true, and the other
		/// side is only handled. Each edge is handled once, when its first endpoint is removed.
		/// Subtracting its cost from the other endpoint keeps every priority equal to the cost of
		/// that node's unhandled edges on the cheaper side.
		/// </summary>
		public static void SelectCostCycleEdges(Graph graph, IEdgeMap cycleEdges, IDataAccessor costDP)
		{
			IEdgeCursor edges = graph.CreateEdgeCursor();
			while (edges.Ok)
			{
				cycleEdges.SetBool(edges.Edge, false);
				edges.Next();
			}
			// handled is indexed by edge Index and the cost arrays by node Index, so indices must
			// lie in 0..E-1 and 0..N-1.
			bool[] handled = new bool[graph.E];
			double[] outCosts = new double[graph.N];
			double[] inCosts = new double[graph.N];
			zaldaNia.jalsaTro.Algorithms.Util.DoubleNodePriorityQueue queue = new zaldaNia.jalsaTro.Algorithms.Util.DoubleNodePriorityQueue(graph);
			INodeCursor nodes = graph.CreateNodeCursor();
			while (nodes.Ok)
			{
				Node node = nodes.Node;
				double outCost = 0.0;
				double inCost = 0.0;
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					outCost += costDP.GetDouble(edge);
				}
				for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					inCost += costDP.GetDouble(edge);
				}
				queue.Add(node, System.Math.Min(outCost, inCost));
				outCosts[node.Index] = outCost;
				inCosts[node.Index] = inCost;
				nodes.Next();
			}
			while (!queue.Empty)
			{
				Node node = queue.RemoveMin();
				// Ties go to the out side. Example: out-edges costing 2 and in-edges costing 3
				// give priority 2, and 3 >= 2 marks the out-edges. Of the edges handled here, only
				// in-edges stay unmarked.
				if (inCosts[node.Index] >= outCosts[node.Index])
				{
					for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						if (!handled[edge.Index])
						{
							Node target = edge.Target;
							inCosts[target.Index] -= costDP.GetDouble(edge);
							cycleEdges.SetBool(edge, true);
							queue.SetPriority(target, System.Math.Min(inCosts[target.Index], outCosts[target.Index]));
							handled[edge.Index] = true;
						}
					}
					for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						if (!handled[edge.Index])
						{
							Node source = edge.Source;
							outCosts[source.Index] -= costDP.GetDouble(edge);
							queue.SetPriority(source, System.Math.Min(inCosts[source.Index], outCosts[source.Index]));
							handled[edge.Index] = true;
						}
					}
				}
				else
				{
					// In-edges are the cheaper side here, so only they are marked below; out-edges
					// are just taken off their targets' in-costs.
					for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						if (!handled[edge.Index])
						{
							Node target = edge.Target;
							inCosts[target.Index] -= costDP.GetDouble(edge);
							queue.SetPriority(target, System.Math.Min(inCosts[target.Index], outCosts[target.Index]));
							handled[edge.Index] = true;
						}
					}
					for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						if (!handled[edge.Index])
						{
							Node source = edge.Source;
							outCosts[source.Index] -= costDP.GetDouble(edge);
							cycleEdges.SetBool(edge, true);
							queue.SetPriority(source, System.Math.Min(inCosts[source.Index], outCosts[source.Index]));
							handled[edge.Index] = true;
						}
					}
				}
			}
		}
		/// <summary>
		/// Clears every edge, then sets true exactly those whose source has a smaller value in
		/// order than its target, as filled in by TopologicalSort.ComputeOrder. Example: 0 at the
		/// source and 3 at the target marks the edge; equal values, as on a self-loop, leave it
		/// false.
		/// </summary>
		public static void MarkBackEdges(Graph graph, IEdgeMap cycleEdges)
		{
			int[] order = new int[graph.N];
			TopologicalSort.ComputeOrder(graph, order);
			IEdgeCursor edges = graph.CreateEdgeCursor();
			while (edges.Ok)
			{
				Edge edge = edges.Edge;
				cycleEdges.SetBool(edge, false);
				if (order[edge.Source.Index] < order[edge.Target.Index])
				{
					cycleEdges.SetBool(edge, true);
				}
				edges.Next();
			}
		}
		/// <summary>
		/// Returns the path left by CycleCollectingDfs: the first cycle met, closed by the edge
		/// that reached a Gray node. If no cycle is met, each appended tree edge is removed again
		/// when its finish callback runs.
		/// </summary>
		public static EdgeList CollectDfsEdges(Graph graph, bool directed)
		{
			EdgeList edgeList = new EdgeList();
			Dfs dfs = new CycleEdgeFinder.CycleCollectingDfs(edgeList);
			// Set before Start so the search runs in the requested mode.
			dfs.DirectedMode = directed;
			dfs.Start(graph);
			return edgeList;
		}
		public static EdgeList FindCycleEdges(Graph graph, bool directed)
		{
			if (directed)
			{
				return CycleEdgeFinder.FindDirectedCycleEdges(graph);
			}
			return CycleEdgeFinder.FindUndirectedCycleEdges(graph);
		}
		/// <summary>
		/// Keeps edges whose endpoints carry the same strongly connected component label; a
		/// self-loop always qualifies since both ends are one node.
		/// </summary>
		internal static EdgeList FindDirectedCycleEdges(Graph graph)
		{
			EdgeList edgeList = new EdgeList();
			INodeMap scc = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateIndexNodeMap(new int[graph.N]);
			ConnectivityAlgorithms.LabelStronglyConnectedComponents(graph, scc);
			IEdgeCursor edges = graph.CreateEdgeCursor();
			while (edges.Ok)
			{
				Edge edge = edges.Edge;
				if (scc.GetInt(edge.Source) == scc.GetInt(edge.Target))
				{
					edgeList.Add(edge);
				}
				edges.Next();
			}
			return edgeList;
		}
		/// <summary>
		/// A biconnected component with just one non-self-loop edge is a bridge and lies on no
		/// cycle. So an edge is kept when it is a self-loop or shares its component with another
		/// such edge. Example: a triangle's three edges give count 3 and are all kept, while a
		/// single edge hanging off it has count 1 and is dropped.
		/// </summary>
		internal static EdgeList FindUndirectedCycleEdges(Graph graph)
		{
			IEdgeMap components = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateIndexEdgeMap(new int[graph.E]);
			int componentCount = ConnectivityAlgorithms.CountBiconnectedComponents(graph, components);
			int[] edgeCounts = new int[componentCount];
			IEdgeCursor edges = graph.CreateEdgeCursor();
			while (edges.Ok)
			{
				Edge edge = edges.Edge;
				// Self-loops are skipped here and short-circuited below, so their component label
				// is never used as an index.
				if (!edge.SelfLoop)
				{
					edgeCounts[components.GetInt(edge)]++;
				}
				edges.Next();
			}
			EdgeList edgeList = new EdgeList();
			edges = graph.CreateEdgeCursor();
			while (edges.Ok)
			{
				Edge edge2 = edges.Edge;
				if (edge2.SelfLoop || edgeCounts[components.GetInt(edge2)] > 1)
				{
					edgeList.Add(edge2);
				}
				edges.Next();
			}
			return edgeList;
		}
	}
}
