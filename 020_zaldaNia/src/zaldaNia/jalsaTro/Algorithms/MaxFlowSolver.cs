namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// The maximum flow solver that <see cref="FlowAlgorithms"/> runs: augmenting paths in the
	/// residual network of the graph's edges, every edge at cost 0.
	/// </summary>
	internal sealed class MaxFlowSolver
	{
		/// <summary>A maximum flow from source to sink; writes each edge's flow and returns the flow's value.</summary>
		internal int Solve(Graph graph, Node source, Node sink, IDataAccessor eCapDP, IEdgeMap flowEM)
		{
			FlowSolver.Network net = new FlowSolver.Network(graph.N);
			int[] arcs = FlowSolver.AddEdges(graph, net, eCapDP, null);
			net.MinCostMaxFlow(source.Index, sink.Index);
			int value = 0;
			for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
			{
				Edge e = ec.Edge;
				int flow = net.Flow(arcs[e.Index]);
				flowEM.SetInt(e, flow);
				if (e.Source == source)
				{
					value += flow;
				}
				else if (e.Target == source)
				{
					value -= flow;
				}
			}
			return value;
		}
	}
}
