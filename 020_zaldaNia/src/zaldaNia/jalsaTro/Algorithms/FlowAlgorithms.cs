namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// This class provides methods for computing minimum cost flows in a graph and
	/// maximum flows and minimum cuts in graphs.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The set of feasible flows is given by:
	/// <code>
	/// lCapDP(s,t) &lt;= f(s,t) &lt;= uCapDP(s,t) for all (s,t) in E
	/// supplyDP(s)=sum(f(s,t),(s,t) in E) - sum(f(t,s),(t,s) in E) holds for all s in V
	/// </code>
	/// </para>
	/// <para>
	/// where functions 'supplyDP(s)', 'lCapDP(s,t)', and 'uCapDP(s,t)' are given by data providers and
	/// represent the supply or demand at 's', and the lower and upper bound on the flow along the edge '(s,t)'.
	/// </para>
	/// <para>
	/// The flow values on edges are returned as integer numbers in the map 'flowEM'.
	/// The dual variables, i.e. one potential for every node, are returned in the map 'dualsNM'.
	/// </para>
	/// </remarks>
	public class FlowAlgorithms
	{
		/// <param name="graph">
		/// the input graph
		/// </param>
		/// <param name="lCapDP">
		/// a data provider mapping all edges of 'graph' to their lower capacities
		/// </param>
		/// <param name="uCapDP">
		/// a data provider mapping all edges of 'graph' to their upper capacities
		/// </param>
		/// <param name="cost0DP">
		/// a data provider mapping all edges of 'graph' to their costs
		/// </param>
		/// <param name="supplyDP">
		/// a data provider mapping all nodes of 'graph' to their supplies
		/// </param>
		/// <param name="flowEM">
		/// an Int-EdgeMap to which will be written the flows
		/// </param>
		/// <param name="dualsNM">
		/// a Int-NodeMap to which will be written the duals
		/// </param>
		/// <returns>
		/// cost of flow
		/// </returns>
		public static int FindFeasibleFlowWithBounds(Graph graph, IDataAccessor lCapDP, IDataAccessor uCapDP, IDataAccessor cost0DP, IDataAccessor supplyDP, IEdgeMap flowEM, INodeMap dualsNM)
		{
			FlowSolver constructor = new FlowSolver();
			return constructor.Solve(graph, lCapDP, uCapDP, cost0DP, supplyDP, flowEM, dualsNM);
		}

		/// <param name="graph">
		/// the input graph
		/// </param>
		/// <param name="uCapDP">
		/// a data provider mapping all edges of 'graph' to their upper capacities
		/// </param>
		/// <param name="cost0DP">
		/// a data provider mapping all edges of 'graph' to their costs
		/// </param>
		/// <param name="supplyDP">
		/// a data provider mapping all nodes of 'graph' to their supplies
		/// </param>
		/// <param name="flowEM">
		/// an Int-EdgeMap to which will be written the flows
		/// </param>
		/// <param name="dualsNM">
		/// a Int-NodeMap to which will be written the duals
		/// </param>
		/// <returns>
		/// cost of flow
		/// </returns>
		/// <remarks>
		/// A lower bound of 0 is used for all the edge capacities.
		/// </remarks>
		public static int FindFeasibleFlow(Graph graph, IDataAccessor uCapDP, IDataAccessor cost0DP, IDataAccessor supplyDP, IEdgeMap flowEM, INodeMap dualsNM)
		{
			// A new, empty edge map stands in for the lower bounds, which the class remarks give
			// as 0 for every edge.
			IEdgeMap lCapDP = graph.CreateEdgeMap();
			return FindFeasibleFlowWithBounds(graph, lCapDP, uCapDP, cost0DP, supplyDP, flowEM, dualsNM);
		}

		/// <summary>
		/// Finds a minimum cost S-T-flow, where S={<tt>s</tt>}, T={<tt>t</tt>}
		/// for a given directed graph.
		/// </summary>
		/// <param name="graph">
		/// a directed graph
		/// </param>
		/// <param name="s">
		/// the source, a node of 'graph'
		/// </param>
		/// <param name="t">
		/// the sink, a node of 'graph'
		/// </param>
		/// <param name="uCapDP">
		/// a data provider mapping all edges of 'graph' to their upper capacities
		/// </param>
		/// <param name="cost0DP">
		/// a data provider mapping all edges of 'graph' to their costs
		/// </param>
		/// <param name="flowEM">
		/// a Int-EdgeMap to which will be written the flows
		/// </param>
		/// <param name="dualsNM">
		/// a Int-NodeMap to which will be written the duals
		/// </param>
		/// <returns>
		/// the cost of the flow
		/// </returns>
		public static int FindFeasibleFlowBetween(Graph graph, Node s, Node t, IDataAccessor uCapDP, IDataAccessor cost0DP, IEdgeMap flowEM, INodeMap dualsNM)
		{
			FlowSolver constructor = new FlowSolver();
			return constructor.Solve(graph, s, t, uCapDP, cost0DP, flowEM, dualsNM);
		}

		/// <summary>
		/// Returns a maximum flow from node <tt>source</tt> to node <tt>sink</tt> with edge capacities given by data provider <tt>eCapDP</tt>.
		/// </summary>
		/// <param name="graph">a directed graph</param>
		/// <param name="source">a node of 'graph'</param>
		/// <param name="sink">a node of 'graph'</param>
		/// <param name="eCapDP">a data provider mapping all edges of 'graph' to integer values
		///</param>
		/// <param name="flowEM">a Int-EdgeMap to which will be written the flow values of the
		/// maximum flow</param> <returns>a maximum flow</returns>
		public static int ComputeMaxFlow(Graph graph, Node source, Node sink, IDataAccessor eCapDP, IEdgeMap flowEM)
		{
			MaxFlowSolver F = new MaxFlowSolver();
			return F.Solve(graph, source, sink, eCapDP, flowEM);
		}

		/// <summary>
		/// Returns a minimum (source,sink) cut given by a set of nodes <tt>S</tt> such
		/// that <tt>source</tt> in <tt>S</tt> and <tt>sink</tt> not in <tt>S</tt>.
		/// </summary>
		public static int ComputeMinCut(Graph graph, Node source, Node sink, IDataAccessor eCapDP, IEdgeMap flowEM, INodeMap sourceCutNM)
		{
			// The max-flow value equals the capacity of the minimum cut, so the same value is
			// returned as the cut value.
			int flow = ComputeMaxFlow(graph, source, sink, eCapDP, flowEM);
			// Must run after the max flow is computed: the nodes that can be reached in the
			// residual graph of a maximum flow form the source side S.
			MarkReachable(source, eCapDP, flowEM, sourceCutNM);
			return flow;
		}

		/// <summary>
		/// Recursive auxiliary method for <code>ComputeMinCut</code>
		/// that given a Node s, sets true all nodes that can be reached from s via
		/// non-saturated edges.
		/// </summary>
		private static void MarkReachable(Node node, IDataAccessor capacities, IDataAccessor flows, INodeMap sourceCut)
		{
			// The node is marked before its neighbours are visited, so each node is entered at
			// most once. The recursion depth can grow with the node count.
			sourceCut.SetBool(node, true);

			//search out forwards
			for (Edge e = node.FirstOutEdge; e != null; e = e.NextOutEdge)
			{
				if (!sourceCut.GetBool(e.Target))
				{
					// A forward residual edge exists only while the flow is below the capacity; a
					// saturated edge crosses the cut.
					if (capacities.GetInt(e) - flows.GetInt(e) > 0)
					{
						MarkReachable(e.Target, capacities, flows, sourceCut);
					}
				}
			}

			//search in backwards
			for (Edge e = node.FirstInEdge; e != null; e = e.NextInEdge)
			{
				if (!sourceCut.GetBool(e.Source))
				{
					// Positive flow on an incoming edge can be pushed back, which makes the tail
					// of that edge reachable as well.
					if (flows.GetInt(e) > 0)
					{
						MarkReachable(e.Source, capacities, flows, sourceCut);
					}
				}
			}
		}
	}
}
