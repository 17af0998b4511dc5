using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Algorithms
{
 	/// <summary>
 	/// Computes centrality measures for the nodes and edges of a graph, e.g. the node and/or edge
 	/// betweenness centrality <a href="../../../../resources/reference/referencesAndCitations.html#Freeman">[Freeman 1977]</a>.
 	/// </summary>
 	/// <remarks>
	///  Centrality values are not normalized. Use <see cref="NormalizeByMax(Graph, INodeMap)"/> or
	///  <see cref="NormalizeByMax(Graph, IEdgeMap)"/> to scale them.
 	/// </remarks>
	public class Centrality
	{
		/// <summary>
		/// Computes the node betweenness centrality.
		/// </summary>
		public static void ComputeNodeBetweenness(Graph graph, INodeMap centrality, bool directed, IDataAccessor edgeCosts)
		{
			// A null cost accessor selects the unweighted calculation, where every edge has length
			// one.
			if (edgeCosts == null)
			{
				BetweennessCalculator.Calculate(graph, centrality, directed);
			}
			else
			{
				BetweennessCalculator.Calculate(graph, centrality, edgeCosts, directed);
			}
		}


		/// <summary>
		/// Computes the edge betweenness centrality.
		/// </summary>
		public static void ComputeEdgeBetweenness(Graph graph, IEdgeMap centrality, bool directed, IDataAccessor edgeCosts)
		{
			if (edgeCosts == null)
			{
				BetweennessCalculator.Calculate(graph, centrality, directed);
			}
			else
			{
				BetweennessCalculator.Calculate(graph, centrality, edgeCosts, directed);
			}
		}


		/// <summary>
		/// Computes the node and the edge betweenness centrality.
		/// </summary>
		public static void ComputeBetweennessBoth(Graph graph, INodeMap nodeCentrality, IEdgeMap edgeCentrality, bool directed, IDataAccessor edgeCosts)
		{
			if (edgeCosts == null)
			{
				BetweennessCalculator.Calculate(graph, nodeCentrality, edgeCentrality, directed);
			}
			else
			{
				BetweennessCalculator.Calculate(graph, nodeCentrality, edgeCentrality, edgeCosts, directed);
			}
		}


		/// <summary>
		/// Computes the closeness centrality.
		/// </summary>
		public static void ComputeCloseness(Graph graph, INodeMap closeness, bool directed, IDataAccessor edgeCosts)
		{
			if (edgeCosts == null)
			{
				ClosenessCalculator.Calculate(graph, closeness, directed);
			}
			else
			{
				ClosenessCalculator.Calculate(graph, closeness, edgeCosts, directed);
			}
		}


		/// <summary>
		/// Computes the stress centrality of all nodes.
		/// </summary>
		public static void ComputeStress(Graph graph, INodeMap centrality, bool directed, IDataAccessor edgeCosts)
		{
			if (edgeCosts == null)
			{
				StressCalculator.Calculate(graph, centrality, directed);
			}
			else
			{
				StressCalculator.Calculate(graph, centrality, edgeCosts, directed);
			}
		}


		/// <summary>
		/// Computes the degree for all nodes.
		/// </summary>
		/// <param name="graph">The graph whose nodes to calculate the degree for.</param>
		/// <param name="centrality">The map to store the result centrality values.</param>
		/// <param name="considerInEdges">
		/// <see langword="true"/> to take in edges into account, <see langword="false"/> to ignore in edges.
		/// </param>
		/// <param name="considerOutEdges">
		/// <see langword="true"/> to take out edges into account, <see langword="false"/> to ignore out edges.
		/// </param>
		public static void ComputeDegreeCentrality(Graph graph, INodeMap centrality, bool considerInEdges, bool considerOutEdges)
		{
			INodeCursor nodes = graph.CreateNodeCursor();
			for (; nodes.Ok; nodes.Next())
			{
				int d = 0;
				if (considerInEdges)
				{
					// Each edge counts once at its source and once at its target. With both flags
					// set, a self-loop adds 2, and with both flags false every value is 0.
					d += nodes.Node.InDegree;
				}
				if (considerOutEdges)
				{
					d += nodes.Node.OutDegree;
				}
				centrality.SetDouble(nodes.Node, d);
			}
		}


		/// <summary>
		/// Computes the degree for all nodes but allows passing an <see cref="IDataAccessor"/> so that for each edge in the graph its relative weight is returned.
		/// </summary>
		/// <param name="graph">The graph whose nodes to calculate the degree for.</param>
		/// <param name="centrality">The map to store the result centrality values.</param>
		/// <param name="considerInEdges">
		/// <see langword="true"/> to take in edges into account, <see langword="false"/> to ignore in edges.
		/// </param>
		/// <param name="considerOutEdges">
		/// <see langword="true"/> to take out edges into account, <see langword="false"/> to ignore out edges.
		/// </param>
		/// <param name="edgeWeights">
		/// A look up table that takes <see cref="Edge"/> instances as a key domain and which returns edge weights per edge.
		/// </param>
		public static void ComputeWeightedDegreeCentrality(Graph graph, INodeMap centrality, bool considerInEdges, bool considerOutEdges, IDataAccessor edgeWeights)
		{
			if (edgeWeights == null)
			{
				ComputeDegreeCentrality(graph, centrality, considerInEdges, considerOutEdges);
			}
			else
			{
				INodeCursor nodes = graph.CreateNodeCursor();
				for (; nodes.Ok; nodes.Next())
				{
					// Weights are summed as given, so a negative or zero weight can lower or
					// cancel a node's value.
					double d = 0d;
					if (considerInEdges)
					{
						IEdgeCursor inEdges = nodes.Node.CreateInEdgeCursor();
						for (; inEdges.Ok; inEdges.Next())
						{
							d += edgeWeights.GetDouble(inEdges.Edge);
						}
					}
					if (considerOutEdges)
					{
						IEdgeCursor outEdges = nodes.Node.CreateOutEdgeCursor();
						for (; outEdges.Ok; outEdges.Next())
						{
							d += edgeWeights.GetDouble(outEdges.Edge);
						}
					}
					centrality.SetDouble(nodes.Node, d);
				}
			}
		}


		/// <summary>
		/// Normalizes centrality values for all nodes. Resulting values are computed as
		/// <code>(node value) / (max value)</code> where <code>(max value)</code> is the maximum
		/// centrality value in <code>map</code>. If the maximum is not positive, the values stay unchanged.
		/// </summary>
		/// <param name="graph">the graph containing the nodes</param>
		/// <param name="map">a map holding the (unnormalized) values</param>
		public static void NormalizeByMax(Graph graph, INodeMap map)
		{
			// The search starts at double.MinValue, so any finite value replaces it. If the graph
			// has no nodes, max stays negative and the method returns early.
			double max = double.MinValue; // min double
			// search 'max'
			INodeCursor nodes = graph.CreateNodeCursor();
			for (; nodes.Ok; nodes.Next())
			{
				if (map.GetDouble(nodes.Node) > max)
				{
					max = map.GetDouble(nodes.Node);
				}
			}
			// This test also rejects NaN: if max is zero, negative or NaN, nothing is divided. For
			// example, values {2, 4, 8} become {0.25, 0.5, 1}.
			if (!(max > 0d))
			{
				return;
			}
			// normalize all values
			nodes = graph.CreateNodeCursor();
			for (; nodes.Ok; nodes.Next())
			{
				map.SetDouble(nodes.Node,map.GetDouble(nodes.Node)/max);
			}
		}


		/// <summary>
		/// Normalizes centrality values for all edges by dividing them by the maximum value.
		/// If the maximum is not positive, the values stay unchanged.
		/// </summary>
		/// <param name="graph">The graph whose edges are to be normalized.</param>
		/// <param name="map">A map holding the unnormalized values.</param>
		/// <seealso cref="NormalizeByMax(Graph, INodeMap)"/>
		public static void NormalizeByMax(Graph graph, IEdgeMap map)
		{
			double max = double.MinValue; // min double
			// search 'max'
			IEdgeCursor edges = graph.CreateEdgeCursor();
			for (; edges.Ok; edges.Next())
			{
				if (map.GetDouble(edges.Edge) > max)
				{
					max = map.GetDouble(edges.Edge);
				}
			}
			// This works the same way as the node version: a non-positive maximum, or a graph with
			// no edges, leaves the map unchanged, which prevents division by zero.
			if (!(max > 0d))
			{
				return;
			}
			// normalize all values
			edges = graph.CreateEdgeCursor();
			for (; edges.Ok; edges.Next())
			{
				map.SetDouble(edges.Edge, map.GetDouble(edges.Edge) / max);
			}
		}
	}
}
