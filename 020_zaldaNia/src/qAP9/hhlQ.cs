/*
 * Fills caller-supplied node or edge maps with centrality values. Most methods hand the graph and
 * maps to helper calls, picking the overload that takes costs when edge costs are given. Degree
 * values are computed here directly. chhR and ahhG rescale a map so its largest value becomes 1.
 * PageRank registers its optional inputs on the graph under BqC5 keys for the run and unregisters
 * them afterward.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	
	public static class hhlQ
	{
		public static void shlz([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] NqCc centrality, bool directed, [CanBeNull] IDataProvider edgeCosts)
		{
			// Every node is set to 0.0 before the helper call, so no node keeps a value from
			// earlier use of the map unless the helper writes one.
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				centrality.SetDouble(nodes.qjnJ, 0.0);
			}
			// A null cost provider selects the overload without costs. Otherwise the costs are
			// passed on unchanged.
			if (edgeCosts == null)
			{
				Cqoc.a(graph, centrality, directed);
			}
			else
			{
				Cqoc.a(graph, centrality, edgeCosts, directed);
			}
		}

		public static void BhhH([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] XqXT centrality, bool directed, [CanBeNull] IDataProvider edgeCosts)
		{
			// Same reset as above, but over every edge of the edge map.
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				centrality.SetDouble(edges.SjnK, 0.0);
			}
			if (edgeCosts == null)
			{
				Cqoc.a(graph, centrality, directed);
			}
			else
			{
				Cqoc.a(graph, centrality, edgeCosts, directed);
			}
		}

		public static void JhhA([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] NqCc nodeCentrality, [NotNull] XqXT edgeCentrality, bool directed, [CanBeNull] IDataProvider edgeCosts)
		{
			// Both maps are zeroed before the helper call that fills them together.
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				nodeCentrality.SetDouble(nodes.qjnJ, 0.0);
			}
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				edgeCentrality.SetDouble(edges.SjnK, 0.0);
			}
			if (edgeCosts == null)
			{
				Cqoc.a(graph, nodeCentrality, edgeCentrality, directed);
			}
			else
			{
				Cqoc.a(graph, nodeCentrality, edgeCentrality, edgeCosts, directed);
			}
		}

		public static void ghhV([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] NqCc closeness, bool directed, [CanBeNull] IDataProvider edgeCosts)
		{
			// Unlike the methods above, this one does not clear the map before the call.
			if (edgeCosts == null)
			{
				yqoK.a(graph, closeness, directed);
			}
			else
			{
				yqoK.a(graph, closeness, edgeCosts, directed);
			}
		}

		public static void Qhhq([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] NqCc centrality, bool directed, [CanBeNull] IDataProvider edgeCosts)
		{
			if (edgeCosts == null)
			{
				CqXy.a(graph, centrality, directed);
			}
			else
			{
				CqXy.a(graph, centrality, edgeCosts, directed);
			}
		}

		public static void Uhhl([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] NqCc centrality, bool considerInEdges, bool considerOutEdges)
		{
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				// The value is an integer count. With both flags set, a node whose YAp5 is 2 and
				// XApW is 3 gets 5.0. With neither flag set, every node gets 0.
				int value = 0;
				if (considerInEdges)
				{
					value += nodes.qjnJ.YAp5();
				}
				if (considerOutEdges)
				{
					value += nodes.qjnJ.XApW();
				}
				centrality.SetDouble(nodes.qjnJ, value);
			}
		}

		public static void jhhh([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] NqCc centrality, bool considerInEdges, bool considerOutEdges, [CanBeNull] IDataProvider edgeWeights)
		{
			// Without weights this gives exactly Uhhl's counts.
			if (edgeWeights == null)
			{
				Uhhl(graph, centrality, considerInEdges, considerOutEdges);
				return;
			}
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				double sum = 0.0;
				if (considerInEdges)
				{
					// Sums the weight of each edge from mApB when counting incoming, and from BApE
					// when counting outgoing.
					for (fqJR edges = nodes.qjnJ.mApB(null); edges.vj5N(); edges.fj57())
					{
						sum += edgeWeights.GetDouble(edges.SjnK);
					}
				}
				if (considerOutEdges)
				{
					for (fqJR edges = nodes.qjnJ.BApE(null); edges.vj5N(); edges.fj57())
					{
						sum += edgeWeights.GetDouble(edges.SjnK);
					}
				}
				centrality.SetDouble(nodes.qjnJ, sum);
			}
		}

		public static void chhR([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] NqCc map)
		{
			// Starts at double.MinValue, so a graph with no nodes leaves max there and the
			// positive check below returns.
			double max = double.MinValue;
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				double value = map.GetDouble(nodes.qjnJ);
				if (value > max)
				{
					max = value;
				}
			}
			// If no value is positive, the map is left as it is, which also avoids dividing by
			// zero. Values 2, 4 and 1 become 0.5, 1 and 0.25. A negative value stays negative
			// after division.
			if (!(max > 0.0))
			{
				return;
			}
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				map.SetDouble(nodes.qjnJ, map.GetDouble(nodes.qjnJ) / max);
			}
		}

		public static void ahhG([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] XqXT map)
		{
			// Edge counterpart of chhR: find the largest edge value, then divide every edge by it
			// if it is positive.
			double max = double.MinValue;
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				double value = map.GetDouble(edges.SjnK);
				if (value > max)
				{
					max = value;
				}
			}
			if (!(max > 0.0))
			{
				return;
			}
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				map.SetDouble(edges.SjnK, map.GetDouble(edges.SjnK) / max);
			}
		}

		public static bool RhhP([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] NqCc centralityMap, double precision = 0.001)
		{
			return rqX0.a(graph, centralityMap, precision);
		}

		public static double PageRank([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] NqCc pageRank, [CanBeNull] IDataProvider initialPageRank = null, [CanBeNull] IDataProvider nodeWeight = null, [CanBeNull] IDataProvider edgeWeight = null, [CanBeNull] IDataProvider edgeDirectedness = null, double dampingFactor = 0.85, double precision = 0.001)
		{
			BqC5 pageRankAlgorithm = new BqC5();
			// Damping is clamped to the range 0 to 1, and precision is raised to at least 0. For
			// example, 1.2 becomes 1.0 and -0.5 becomes 0.0.
			double damping = System.Math.Max(0.0, System.Math.Min(1.0, dampingFactor));
			pageRankAlgorithm.a(damping);
			pageRankAlgorithm.b(System.Math.Max(0.0, precision));
			// Each optional provider is registered under its BqC5 key only when given. The
			// matching removals after the run touch the same keys only.
			if (nodeWeight != null)
			{
				graph.ujeh(BqC5.QqCW, nodeWeight);
			}
			if (edgeWeight != null)
			{
				graph.ujeh(BqC5.WqCX, edgeWeight);
			}
			if (initialPageRank != null)
			{
				graph.ujeh(BqC5.uqCo, initialPageRank);
			}
			if (edgeDirectedness != null)
			{
				graph.ujeh(BqC5.xqCJ, edgeDirectedness);
			}
			// The ranks are written into pageRank, and the returned double is whatever this run
			// produces.
			double result = pageRankAlgorithm.a(graph, pageRank);
			if (nodeWeight != null)
			{
				graph.Ijbk(BqC5.QqCW);
			}
			if (edgeWeight != null)
			{
				graph.Ijbk(BqC5.WqCX);
			}
			if (initialPageRank != null)
			{
				graph.Ijbk(BqC5.uqCo);
			}
			if (edgeDirectedness != null)
			{
				graph.Ijbk(BqC5.xqCJ);
			}
			return result;
		}
	}
}
