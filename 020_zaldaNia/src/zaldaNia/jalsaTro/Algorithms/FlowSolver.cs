using System.Collections.Generic;

namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// The minimum cost flow solver that <see cref="FlowAlgorithms"/> runs: successive shortest
	/// augmenting paths (Bellman-Ford, so negative costs are allowed) in the residual network of
	/// the graph's edges. Capacities, costs, supplies and flows are ints.
	/// </summary>
	internal sealed class FlowSolver
	{
		/// <summary>
		/// A minimum cost flow that meets each node's supply (positive: the node sends, negative:
		/// it receives) as far as the capacities allow, with every edge's flow between its lower
		/// and upper capacity. Writes the flows, and, when dualsNM is given, each node's potential
		/// (its shortest distance in the final residual network). Returns the cost of the flow.
		/// </summary>
		internal int Solve(Graph graph, IDataAccessor lCapDP, IDataAccessor uCapDP, IDataAccessor cost0DP, IDataAccessor supplyDP, IEdgeMap flowEM, INodeMap dualsNM)
		{
			int n = graph.N;
			Network net = new Network(n + 2);
			int superSource = n;
			int superSink = n + 1;
			int[] supply = new int[n];
			for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
			{
				supply[nc.Node.Index] = supplyDP != null ? supplyDP.GetInt(nc.Node) : 0;
			}
			// A lower bound l is sent at once: the source gives l more, the target needs l less,
			// and the edge keeps u - l of room.
			int[] lower = new int[graph.E];
			int[] arcs = new int[graph.E];
			int fixedCost = 0;
			for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
			{
				Edge e = ec.Edge;
				int l = lCapDP.GetInt(e);
				int c = cost0DP.GetInt(e);
				lower[e.Index] = l;
				supply[e.Source.Index] -= l;
				supply[e.Target.Index] += l;
				fixedCost += l * c;
				arcs[e.Index] = net.AddArc(e.Source.Index, e.Target.Index, uCapDP.GetInt(e) - l, c);
			}
			for (int v = 0; v < n; v++)
			{
				if (supply[v] > 0)
				{
					net.AddArc(superSource, v, supply[v], 0);
				}
				else if (supply[v] < 0)
				{
					net.AddArc(v, superSink, -supply[v], 0);
				}
			}
			int cost = fixedCost + net.MinCostMaxFlow(superSource, superSink);
			for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
			{
				Edge e = ec.Edge;
				flowEM.SetInt(e, lower[e.Index] + net.Flow(arcs[e.Index]));
			}
			WriteDuals(graph, net, dualsNM);
			return cost;
		}

		/// <summary>
		/// A maximum flow from s to t of minimum cost among the maximum ones. Writes the flows and,
		/// when dualsNM is given, the node potentials. Returns the cost of the flow.
		/// </summary>
		internal int Solve(Graph graph, Node s, Node t, IDataAccessor uCapDP, IDataAccessor cost0DP, IEdgeMap flowEM, INodeMap dualsNM)
		{
			Network net = new Network(graph.N);
			int[] arcs = AddEdges(graph, net, uCapDP, cost0DP);
			int cost = net.MinCostMaxFlow(s.Index, t.Index);
			for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
			{
				flowEM.SetInt(ec.Edge, net.Flow(arcs[ec.Edge.Index]));
			}
			WriteDuals(graph, net, dualsNM);
			return cost;
		}

		internal static int[] AddEdges(Graph graph, Network net, IDataAccessor capDP, IDataAccessor costDP)
		{
			int[] arcs = new int[graph.E];
			for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
			{
				Edge e = ec.Edge;
				arcs[e.Index] = net.AddArc(e.Source.Index, e.Target.Index, capDP.GetInt(e), costDP != null ? costDP.GetInt(e) : 0);
			}
			return arcs;
		}

		private static void WriteDuals(Graph graph, Network net, INodeMap dualsNM)
		{
			if (dualsNM == null)
			{
				return;
			}
			for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
			{
				dualsNM.SetInt(nc.Node, net.Potential(nc.Node.Index));
			}
		}

		/// <summary>
		/// A residual network: arcs in pairs, arc a forward and a ^ 1 its reverse, each with its
		/// remaining capacity and cost.
		/// </summary>
		internal sealed class Network
		{
			private readonly List<int> head = new List<int>();
			private readonly List<int> residual = new List<int>();
			private readonly List<int> cost = new List<int>();
			private readonly List<int> initial = new List<int>();
			private readonly List<int>[] outArcs;
			private int[] distance;

			internal Network(int nodeCount)
			{
				outArcs = new List<int>[nodeCount];
				for (int v = 0; v < nodeCount; v++)
				{
					outArcs[v] = new List<int>();
				}
				distance = new int[nodeCount];
			}

			/// <summary>Adds an arc from u to v and its reverse; returns the forward arc.</summary>
			internal int AddArc(int u, int v, int capacity, int arcCost)
			{
				int a = head.Count;
				head.Add(v);
				residual.Add(capacity);
				cost.Add(arcCost);
				initial.Add(capacity);
				outArcs[u].Add(a);
				head.Add(u);
				residual.Add(0);
				cost.Add(-arcCost);
				initial.Add(0);
				outArcs[v].Add(a + 1);
				return a;
			}

			internal int Flow(int arc)
			{
				return initial[arc] - residual[arc];
			}

			internal int Potential(int v)
			{
				return distance[v] == int.MaxValue ? 0 : distance[v];
			}

			/// <summary>
			/// Augments along shortest paths from s to t until t can't be reached; returns the cost
			/// of the flow sent.
			/// </summary>
			internal int MinCostMaxFlow(int s, int t)
			{
				int total = 0;
				int[] via = new int[outArcs.Length];
				while (true)
				{
					ShortestPaths(s, via);
					if (distance[t] == int.MaxValue)
					{
						return total;
					}
					int amount = int.MaxValue;
					for (int v = t; v != s; v = head[via[v] ^ 1])
					{
						amount = System.Math.Min(amount, residual[via[v]]);
					}
					for (int v = t; v != s; v = head[via[v] ^ 1])
					{
						residual[via[v]] -= amount;
						residual[via[v] ^ 1] += amount;
						total += amount * cost[via[v]];
					}
				}
			}

			/// <summary>Bellman-Ford from s over the arcs with room left: distance and the arc each node is reached by.</summary>
			private void ShortestPaths(int s, int[] via)
			{
				for (int v = 0; v < distance.Length; v++)
				{
					distance[v] = int.MaxValue;
					via[v] = -1;
				}
				distance[s] = 0;
				bool changed = true;
				for (int round = 0; round < distance.Length && changed; round++)
				{
					changed = false;
					for (int u = 0; u < distance.Length; u++)
					{
						if (distance[u] == int.MaxValue)
						{
							continue;
						}
						foreach (int a in outArcs[u])
						{
							int v = head[a];
							if (residual[a] > 0 && distance[u] + cost[a] < distance[v])
							{
								distance[v] = distance[u] + cost[a];
								via[v] = a;
								changed = true;
							}
						}
					}
				}
			}
		}
	}
}
