/*
 * Two graph measures. CqXy sets each node's centrality to the reciprocal of its largest
 * shortest-path distance, either from an all-pairs table built from given edge costs or from one
 * JhYG.Uniform run per node. YqJO computes core numbers by repeatedly removing the node with the
 * lowest key from a WqaV queue keyed by EApx and lowering its neighbours' keys. Results go into a
 * caller-supplied or locally built NqCc map.
 */
using System;

namespace qAP9
{
	/// <summary>
	/// Computes node centrality as the inverse of the largest shortest-path distance.
	/// </summary>
	internal static class CqXy
	{
		internal static void a(zaldaNia.Algorithms.Graph graph, NqCc centrality, IDataProvider edgeCosts, bool directed)
		{
			// costs[i] belongs to the i-th edge in Cjbp() order.
			double[] costs = new double[graph.vAmy()];
			int index = 0;
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				costs[index] = edgeCosts.GetDouble(edges.SjnK);
				index++;
			}
			int nodeCount = graph.yAmf();
			double[][] distances = (double[][])gqw7.a(typeof(double), nodeCount, nodeCount);
			JhYG.shYB(graph, directed, costs, distances);
			gqJh nodes = graph.Vjbm();
			// Rows are matched to nodes by advancing the Vjbm cursor once per row. A row whose
			// largest distance is 0 yields 1/0, which is positive infinity for a double.
			for (int row = 0; row != nodeCount; row++)
			{
				double maxDistance = 0d;
				for (int column = 0; column != nodeCount; column++)
				{
					if (distances[row][column] > maxDistance)
					{
						maxDistance = distances[row][column];
					}
				}
				centrality.SetDouble(nodes.qjnJ, 1d / maxDistance);
				nodes.fj57();
			}
		}

		internal static void a(zaldaNia.Algorithms.Graph graph, NqCc centrality, bool directed)
		{
			double[] distances = new double[graph.yAmf()];
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				double maxDistance = 0d;
				JhYG.Uniform(graph, node, directed, distances, (zaldaNia.Algorithms.Edge[])null);
				for (int i = 0; i != graph.yAmf(); i++)
				{
					if (distances[i] > maxDistance)
					{
						maxDistance = distances[i];
					}
				}
				centrality.SetDouble(node, 1d / maxDistance);
			}
		}
	}

	/// <summary>
	/// Core decomposition of a graph.
	/// </summary>
	internal class YqJO
	{
		private YqJO()
		{
		}

		internal static int a(zaldaNia.Algorithms.Graph graph, NqCc coreNumbers)
		{
			return ComputeCoreNumbers(graph, coreNumbers, graph.vAmy() + 1);
		}

		/// <summary>
		/// Nodes still marked -1 are the ones not removed before core reached maxCore.
		/// </summary>
		internal static Cqsf a(zaldaNia.Algorithms.Graph graph, int maxCore)
		{
			NqCc coreNumbers = uhOT.lhOB(new int[graph.yAmf()]);
			ComputeCoreNumbers(graph, coreNumbers, maxCore);
			Cqsf result = new Cqsf();
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				if (coreNumbers.GetInt(node) == -1)
				{
					result.Add(node);
				}
			}
			return result;
		}

		private static int ComputeCoreNumbers(zaldaNia.Algorithms.Graph graph, NqCc coreNumbers, int maxCore)
		{
			chOO hider = new chOO(graph);
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (edge.gAy7())
				{
					hider.xjbP(edge);
				}
			}
			// nYq9 on the khli from shl7 is called after every 2500 counted operations, during
			// both setup and removal.
			khli abortHandler = khli.shl7(graph);
			WqaV queue = new WqaV(graph);
			int operations = 0;
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				coreNumbers.SetInt(node, -1);
				queue.BjnI(node, node.EApx());
				operations++;
				if (operations >= 2500)
				{
					abortHandler.nYq9();
					operations = 0;
				}
			}
			int core = 0;
			while (!queue.dr())
			{
				// core never decreases. Example on the path a-b-c: keys 1, 2, 1. Removing a gives
				// core 1 and drops b to 1; removing b drops c to 0; c still gets core 1.
				core = Math.Max(core, queue.a());
				if (core >= maxCore)
				{
					break;
				}
				rAp6 node = queue.ojnw();
				coreNumbers.SetInt(node, core);
				operations++;
				for (gqJh neighbors = node.HApe(); neighbors.vj5N(); neighbors.fj57())
				{
					rAp6 neighbor = neighbors.qjnJ;
					if (queue.vjn8(neighbor))
					{
						queue.Yjnf(neighbor, queue.BjnZ(neighbor) - 1);
						operations++;
					}
				}
				if (operations >= 2500)
				{
					abortHandler.nYq9();
					operations = 0;
				}
			}
			hider.xY6i();
			return core;
		}
	}
}
