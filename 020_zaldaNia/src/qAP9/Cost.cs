/*
 * Computes three graph measures. yqoK sums each node's row of distances, which JhYG fills from the
 * edge costs or uniformly, and stores the reciprocal of that sum as closeness. EqoC repeatedly
 * deletes the edge with the highest score that sqox.a writes into a temporary edge map, and
 * rescores only the group the deleted edge came from. It keeps the component assignment with the
 * highest modularity whose count lies within the given bounds, and puts the deleted edges back
 * before returning. Wqon hides self-loops and repeated edges, stores each node's share of linked
 * neighbor pairs, and returns the mean.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal static class yqoK
	{
		internal static void a(Graph graph, NqCc closeness, IDataProvider edgeCosts, bool directed)
		{
			// Costs are stored in the order Cjbp() enumerates edges, so slot k belongs to the k-th
			// enumerated edge; JhYG.shYB receives the array together with the graph.
			double[] costs = new double[graph.vAmy()];
			int index = 0;
			fqJR edges;
			for (edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				costs[index] = edgeCosts.GetDouble(edges.SjnK);
				index++;
			}
			int nodeCount = graph.yAmf();
			// A nodeCount by nodeCount matrix; the loop below pairs row i with the i-th node from
			// Vjbm(), advancing the node cursor once per row.
			double[][] distances = (double[][])gqw7.a(typeof(double), nodeCount, nodeCount);
			JhYG.shYB(graph, directed, costs, distances);
			gqJh nodes = graph.Vjbm();
			for (int i = 0; i < nodeCount; i++)
			{
				double sum = 0.0;
				for (int j = 0; j < nodeCount; j++)
				{
					sum += distances[i][j];
				}
				// Closeness is 1 over the row sum: distances 1, 1 and 2 give 1/4 = 0.25. A row
				// summing to exactly 0 yields PositiveInfinity.
				closeness.SetDouble(nodes.qjnJ, (sum != 0.0) ? (1.0 / sum) : double.PositiveInfinity);
				nodes.fj57();
			}
		}

		internal static void a(Graph graph, NqCc closeness, bool directed)
		{
			// One buffer of length yAmf() is reused for every source node; JhYG.Uniform refills it
			// for the current node before the sum, with no clearing in between.
			double[] distances = new double[graph.yAmf()];
			gqJh nodes;
			for (nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				double sum = 0.0;
				JhYG.Uniform(graph, node, directed, distances, (zaldaNia.Algorithms.Edge[])null);
				for (int i = 0; i < graph.yAmf(); i++)
				{
					sum += distances[i];
				}
				closeness.SetDouble(node, (sum != 0.0) ? (1.0 / sum) : double.PositiveInfinity);
			}
		}
	}
	internal class EqoC
	{
		/// <summary>
		/// Pairs an edge with its score; a null edge with value -1 is what FindMax and SelectEdge
		/// produce for a group that offers no edge.
		/// </summary>
		private class EdgeValue
		{
			internal zaldaNia.Algorithms.Edge edge;

			internal double value;

			public EdgeValue()
			{
			}
		}

		internal EqoC()
		{
		}

		/// <summary>
		/// Sets the score to 0 for each edge that has an endpoint whose EApx() is 1, so such an
		/// edge is only chosen from a group in which no edge scores above 0.
		/// </summary>
		private static void ResetLeafEdges(IList<object> edges, XqXT values)
		{
			IIterator cursor = mqf8.c<object>(edges);
			while (cursor.HasNext())
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)cursor.Next();
				if (edge.Source.EApx() == 1 || edge.Target.EApx() == 1)
				{
					values.SetDouble(edge, 0.0);
				}
			}
		}

		private void RestoreEdges(Graph graph, zaldaNia.Algorithms.Edge[] edges)
		{
			// Puts back each edge of the saved array that SjbO reports absent and leaves present
			// ones alone, so EqoC.a hands back the graph with every edge it started with.
			for (int i = edges.Length - 1; i >= 0; i--)
			{
				if (!graph.SjbO(edges[i]))
				{
					graph.Ajbj(edges[i]);
				}
			}
		}

		/// <summary>
		/// Used both to save a better partition into bestComponents and, at the end, to write the
		/// best one back into the caller's map.
		/// </summary>
		private void CopyNodeValues(Graph graph, NqCc source, NqCc target)
		{
			gqJh nodes = graph.Vjbm();
			while (true)
			{
				if (!nodes.vj5N())
				{
					break;
				}
				target.SetInt(nodes.qjnJ, source.GetInt(nodes.qjnJ));
				nodes.fj57();
			}
		}

		/// <summary>
		/// Gathers edges by walking each node's chain from GApt through gAyd until null.
		/// </summary>
		private static Lqf3 CollectOutEdges(IList<object> nodes)
		{
			Lqf3 result = new Lqf3();
			IIterator cursor = mqf8.c<object>(nodes);
			while (cursor.HasNext())
			{
				for (zaldaNia.Algorithms.Edge edge = ((rAp6)cursor.Next()).GApt; edge != null; edge = edge.gAyd)
				{
					result.Add(edge);
				}
			}
			return result;
		}

		/// <summary>
		/// EqoC.a zeroes these scores before sqox.a recomputes them for the changed group.
		/// </summary>
		private void ResetValues(IList<object> edges, XqXT values)
		{
			IIterator cursor = mqf8.c<object>(edges);
			while (cursor.HasNext())
			{
				values.SetDouble(cursor.Next(), 0.0);
			}
		}

		/// <summary>
		/// A separate list is needed because SplitComponent removes nodes from the group list held
		/// in groups while it iterates the list it is given.
		/// </summary>
		private Lqf3 Copy(Lqf3 source)
		{
			Lqf3 copy = new Lqf3();
			IIterator cursor = source.ri();
			while (cursor.HasNext())
			{
				copy.Add(cursor.Next());
			}
			return copy;
		}

		/// <summary>
		/// Builds one node list per component id, indexed by the id held in components, so ids must
		/// lie in 0 to componentCount-1. With a single component, every node goes to list 0 without
		/// reading the map.
		/// </summary>
		private IList<object> GroupByComponent(Graph graph, NqCc components, int componentCount)
		{
			IList<object> result = new Lqf3();
			for (int i = 0; i < componentCount; i++)
			{
				result.Add(new Lqf3());
			}
			if (componentCount == 1)
			{
				for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					((Lqf3)result[0]).Add(nodes.qjnJ);
				}
				return result;
			}
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				((Lqf3)result[components.GetInt(nodes.qjnJ)]).Add(nodes.qjnJ);
			}
			return result;
		}

		/// <summary>
		/// Counts edges between each pair of components in a square matrix. It returns the diagonal
		/// total over m, minus the sum of row total times column total over m squared. Undirected
		/// edges are added both ways and the diagonal is halved, so an inner edge counts once.
		/// Example with two edges inside component 0, one inside 1 and one between: m=4, inner 3/4,
		/// expected (3*3+2*2)/16, result -0.0625.
		/// </summary>
		private double Modularity(zaldaNia.Algorithms.Edge[] edges, NqCc components, int componentCount, bool directed)
		{
			double[][] matrix = (double[][])gqw7.a(typeof(double), componentCount, componentCount);
			int edgeCount = edges.Length;
			if (directed)
			{
				for (int i = edgeCount - 1; i >= 0; i--)
				{
					int source = components.GetInt(edges[i].Source);
					int target = components.GetInt(edges[i].Target);
					matrix[source][target] += 1.0;
				}
			}
			else
			{
				for (int i = edgeCount - 1; i >= 0; i--)
				{
					int source = components.GetInt(edges[i].Source);
					int target = components.GetInt(edges[i].Target);
					matrix[source][target] += 1.0;
					matrix[target][source] += 1.0;
				}
				for (int i = componentCount - 1; i >= 0; i--)
				{
					matrix[i][i] = matrix[i][i] / 2.0;
				}
			}
			double inner = 0.0;
			double expected = 0.0;
			for (int i = componentCount - 1; i >= 0; i--)
			{
				inner += matrix[i][i];
				double outSum = 0.0;
				double inSum = 0.0;
				for (int j = componentCount - 1; j >= 0; j--)
				{
					outSum += matrix[i][j];
					inSum += matrix[j][i];
				}
				expected += outSum * inSum;
			}
			// The caller passes the full starting edge array, so m stays fixed while edges are
			// deleted from the graph.
			inner /= (double)edgeCount;
			expected /= (double)edgeCount * edgeCount;
			return inner - expected;
		}

		/// <summary>
		/// Runs AhRC.HhRw from nodes[0] over a reached array indexed by mApJ(); nodes must be
		/// non-empty. If every listed node was reached, nothing changes. Otherwise each unreached
		/// node gets the new id componentCount and moves from its old group list to a new list, and
		/// the count grows by one. The part holding nodes[0] keeps the old id.
		/// </summary>
		private int SplitComponent(Graph graph, IList<object> nodes, NqCc components, IList<object> groups, int componentCount)
		{
			bool[] reached = new bool[graph.qAm8()];
			AhRC.HhRw(graph, (rAp6)nodes[0], false, reached, null);
			IIterator cursor = mqf8.c<object>(nodes);
			bool disconnected = false;
			while (cursor.HasNext())
			{
				if (!reached[((rAp6)cursor.Next()).mApJ()])
				{
					disconnected = true;
					break;
				}
			}
			if (!disconnected)
			{
				return componentCount;
			}
			IList<object> newGroup = new Lqf3();
			IList<object> oldGroup = (Lqf3)groups[components.GetInt((rAp6)nodes[0])];
			IIterator members = mqf8.c<object>(nodes);
			while (members.HasNext())
			{
				rAp6 node = (rAp6)members.Next();
				if (reached[node.mApJ()])
				{
					continue;
				}
				components.SetInt(node, componentCount);
				newGroup.Add(node);
				int index = oldGroup.IndexOf(node);
				if (index >= 0)
				{
					mqf8.a<object>(oldGroup, index);
				}
			}
			// The new id equals the previous count, so appending keeps groups indexed by component
			// id.
			groups.Add(newGroup);
			return componentCount + 1;
		}

		/// <summary>
		/// Returns the highest-scoring edge; on ties the first one seen is kept.
		/// </summary>
		private EdgeValue FindMax(IList<object> edges, XqXT values)
		{
			double max = double.MinValue;
			EdgeValue result = new EdgeValue();
			result.value = -1.0;
			IIterator cursor = mqf8.c<object>(edges);
			while (cursor.HasNext())
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)cursor.Next();
				if (values.GetDouble(edge) > max)
				{
					max = values.GetDouble(edge);
					result.value = values.GetDouble(edge);
					result.edge = edge;
				}
			}
			return result;
		}

		/// <summary>
		/// candidates holds one EdgeValue per component id. When group is not -1, only that group's
		/// entry is refreshed from edges. After a split, edges whose source now has another id form
		/// the entry appended for the new group, and the rest replace the old entry. Without a
		/// split, the old entry is simply replaced. The entry with the highest value over all
		/// groups is then returned.
		/// </summary>
		private zaldaNia.Algorithms.Edge SelectEdge(IList<object> candidates, IList<object> edges, XqXT values, NqCc components, bool split, int group)
		{
			zaldaNia.Algorithms.Edge selected = null;
			if (group != -1)
			{
				if (split)
				{
					double maxInGroup = double.MinValue;
					double maxInNewGroup = double.MinValue;
					EdgeValue inGroup = new EdgeValue();
					EdgeValue inNewGroup = new EdgeValue();
					inGroup.value = -1.0;
					inNewGroup.value = -1.0;
					IIterator cursor = mqf8.c<object>(edges);
					while (cursor.HasNext())
					{
						zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)cursor.Next();
						if (components.GetInt(edge.Source) != group)
						{
							if (values.GetDouble(edge) > maxInNewGroup)
							{
								maxInNewGroup = values.GetDouble(edge);
								inNewGroup.edge = edge;
								inNewGroup.value = maxInNewGroup;
							}
						}
						else if (values.GetDouble(edge) > maxInGroup)
						{
							maxInGroup = values.GetDouble(edge);
							inGroup.edge = edge;
							inGroup.value = maxInGroup;
						}
					}
					candidates[group] = inGroup;
					// Appended in step with SplitComponent's groups.Add, so candidate index keeps
					// matching component id.
					candidates.Add(inNewGroup);
				}
				else
				{
					double max = double.MinValue;
					EdgeValue best = new EdgeValue();
					best.value = -1.0;
					IIterator cursor = mqf8.c<object>(edges);
					while (cursor.HasNext())
					{
						zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)cursor.Next();
						if (values.GetDouble(edge) > max)
						{
							max = values.GetDouble(edge);
							best.value = max;
							best.edge = edge;
						}
					}
					candidates[group] = best;
				}
			}
			double bestValue = double.MinValue;
			IIterator candidateCursor = mqf8.c<object>(candidates);
			while (candidateCursor.HasNext())
			{
				EdgeValue candidate = (EdgeValue)candidateCursor.Next();
				if (candidate.value > bestValue)
				{
					bestValue = candidate.value;
					selected = candidate.edge;
				}
			}
			return selected;
		}

		/// <summary>
		/// Returns the cluster count of the best partition and leaves that partition in components.
		/// With no edges it only returns AhRC.qhRt's count. If no partition within the bounds is
		/// ever recorded, components receives all zeros from bestComponents and 0 is returned.
		/// </summary>
		internal virtual int a(Graph graph, NqCc components, int minClusters, int maxClusters, bool directed, IDataProvider filter)
		{
			if (graph.E == 0)
			{
				return AhRC.qhRt(graph, components);
			}
			zaldaNia.Algorithms.Edge[] edges = graph.yAmn();
			int componentCount = AhRC.qhRt(graph, components);
			IList<object> groups = GroupByComponent(graph, components, componentCount);
			IList<object> candidates = new Lqf3();
			double bestModularity = double.MinValue;
			NqCc bestComponents = uhOT.lhOB(new int[graph.qAm8()]);
			int bestCount = 0;
			// The starting partition is recorded as best when it has at least minClusters
			// components.
			if (componentCount >= minClusters)
			{
				bestModularity = Modularity(edges, components, componentCount, directed);
				CopyNodeValues(graph, components, bestComponents);
				bestCount = componentCount;
			}
			XqXT betweenness = graph.Cjb0();
			IList<object> groupEdges = null;
			int group = -1;
			bool split = false;
			// Scores every group once and seeds candidates with one best edge per group, in
			// component-id order.
			IIterator groupCursor = mqf8.c<object>(groups);
			while (groupCursor.HasNext())
			{
				Lqf3 groupNodes = (Lqf3)groupCursor.Next();
				groupEdges = CollectOutEdges(groupNodes);
				if (filter != null)
				{
					sqox.a(graph, (IList<object>)groupNodes, groupEdges, betweenness, directed, filter);
				}
				else
				{
					sqox.a(graph, (IList<object>)groupNodes, groupEdges, betweenness, directed);
				}
				ResetLeafEdges(groupEdges, betweenness);
				candidates.Add(FindMax(groupEdges, betweenness));
			}
			khli interruption = khli.shl7(graph);
			while (true)
			{
				// On the first pass group is -1, so the edge comes straight from the seeded
				// candidates. Later passes first refresh the previous group's entry, using
				// groupEdges and split from the previous pass.
				zaldaNia.Algorithms.Edge removed = SelectEdge(candidates, groupEdges, betweenness, components, split, group);
				graph.xjbP(removed);
				// Read after the deletion but before SplitComponent, so this is the group's id
				// from before any split.
				group = components.GetInt(removed.Source);
				Lqf3 changedNodes = Copy((Lqf3)groups[group]);
				int newCount = SplitComponent(graph, changedNodes, components, groups, componentCount);
				if (newCount > componentCount)
				{
					split = true;
					// Only counts within minClusters..maxClusters are scored; because
					// bestModularity starts at MinValue, the first scored one is kept unless the
					// starting partition scored higher.
					if (newCount >= minClusters && newCount <= maxClusters)
					{
						double modularity = Modularity(edges, components, newCount, directed);
						if (modularity > bestModularity)
						{
							bestModularity = modularity;
							bestCount = newCount;
							CopyNodeValues(graph, components, bestComponents);
						}
					}
					componentCount = newCount;
				}
				else
				{
					split = false;
				}
				// Edges of both parts of the changed group are zeroed, recomputed by sqox.a over
				// the changed nodes, and then filtered again by ResetLeafEdges.
				groupEdges = CollectOutEdges(changedNodes);
				ResetValues(groupEdges, betweenness);
				if (filter != null)
				{
					sqox.a(graph, (IList<object>)changedNodes, groupEdges, betweenness, directed, filter);
				}
				else
				{
					sqox.a(graph, (IList<object>)changedNodes, groupEdges, betweenness, directed);
				}
				ResetLeafEdges(groupEdges, betweenness);
				// Stops when the khli object reports through nYq9(), when maxClusters is reached,
				// or when no edges remain.
				if (interruption.nYq9() || newCount >= maxClusters || graph.E == 0)
				{
					break;
				}
			}
			// Edges are restored before the best assignment is copied back and the map is passed
			// to Fjbv.
			RestoreEdges(graph, edges);
			CopyNodeValues(graph, bestComponents, components);
			graph.Fjbv(betweenness);
			return bestCount;
		}
	}
	internal class Wqon
	{
		/// <summary>
		/// Key for an edge's endpoint indices, used to spot repeated edges. Two keys are equal when
		/// both fields match, and the hash is 31*source+target, so (2,5) gives 67.
		/// </summary>
		private class EdgeKey
		{
			internal readonly int source;

			internal readonly int target;

			internal EdgeKey(int source, int target)
			{
				this.source = source;
				this.target = target;
			}

			public override bool Equals(object other)
			{
				if ((object)this != other)
				{
					if (other == null)
					{
						return false;
					}
					if (GetType() != other.GetType())
					{
						return false;
					}
					EdgeKey key = (EdgeKey)other;
					if (source != key.source)
					{
						return false;
					}
					if (target != key.target)
					{
						return false;
					}
				}
				return true;
			}

			public override int GetHashCode()
			{
				int hash = source;
				hash = 31 * hash + target;
				return hash;
			}
		}

		private Wqon()
		{
		}

		public static double a(Graph graph, NqCc coefficients, bool directed)
		{
			return Wqon.a(graph, coefficients, directed, null);
		}

		/// <summary>
		/// Nodes whose filter value is false are passed to hider, then self-loops and repeated
		/// edges are too. The mean over the remaining nodes is returned, or 0 when none remain.
		/// Coefficients are written only for those remaining nodes, and hider.xY6i() runs before
		/// either return.
		/// </summary>
		public static double a(Graph graph, NqCc coefficients, bool directed, IDataProvider filter)
		{
			chOO hider = new chOO(graph);
			if (filter != null)
			{
				for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					if (!filter.GetBool(node))
					{
						hider.xjbP(node);
					}
				}
			}
			Wqon.a(graph, hider, directed);
			if (graph.yAmf() == 0)
			{
				hider.xY6i();
				return 0.0;
			}
			double sum = 0.0;
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				double coefficient = LocalCoefficient(node, directed);
				coefficients.SetDouble(node, coefficient);
				sum += coefficient;
			}
			double result = sum / (double)graph.yAmf();
			hider.xY6i();
			return result;
		}

		/// <summary>
		/// Divides the edges found among the distinct neighbors by n(n-1) when directed, or by
		/// n(n-1)/2 otherwise. Three neighbors joined by two edges give 2/3 undirected. Fewer than
		/// two neighbors return 1.0.
		/// </summary>
		private static double LocalCoefficient(rAp6 node, bool directed)
		{
			Cqsf neighbors = Neighbors(node);
			int count = neighbors.Count;
			if (count <= 1)
			{
				return 1.0;
			}
			double edgeCount = CountEdges(neighbors);
			double possibleEdges = directed ? (double)(count * (count - 1)) : count * (count - 1) * 0.5;
			return edgeCount / possibleEdges;
		}

		/// <summary>
		/// Passes to hider every edge for which gAy7() is true and every edge whose key seen
		/// already holds, so one edge per key is left.
		/// </summary>
		internal static void a(Graph graph, chOO hider, bool directed)
		{
			oqwb seen = new oqwb();
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (edge.gAy7())
				{
					hider.xjbP(edge);
				}
				else if (!seen.Add(CreateKey(edge, directed)))
				{
					hider.xjbP(edge);
				}
			}
		}

		private static EdgeKey CreateKey(zaldaNia.Algorithms.Edge edge, bool directed)
		{
			int source = edge.Source.mApJ();
			int target = edge.Target.mApJ();
			if (directed)
			{
				return new EdgeKey(source, target);
			}
			// Ordering the indices makes 3 to 7 and 7 to 3 the same key.
			return new EdgeKey(Math.Min(source, target), Math.Max(source, target));
		}

		/// <summary>
		/// seen keeps each neighbor once even if HApe() lists it more than once.
		/// </summary>
		private static Cqsf Neighbors(rAp6 node)
		{
			Cqsf neighbors = new Cqsf();
			oqwb seen = new oqwb();
			for (gqJh cursor = node.HApe(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 neighbor = cursor.qjnJ;
				if (seen.Add(neighbor))
				{
					neighbors.Add(neighbor);
				}
			}
			return neighbors;
		}

		/// <summary>
		/// Counts BApE(null) edges of each member whose Target is also a member; the outer cursor
		/// advances only once the inner edge list is exhausted.
		/// </summary>
		private static double CountEdges(Cqsf nodes)
		{
			int count = 0;
			oqwb members = new oqwb((ICollection<object>)nodes);
			gqJh cursor = nodes.iqsw();
			while (cursor.vj5N())
			{
				fqJR edges = cursor.qjnJ.BApE(null);
				while (true)
				{
					if (!edges.vj5N())
					{
						cursor.fj57();
						break;
					}
					if (!members.Contains(edges.SjnK.Target))
					{
						edges.fj57();
						continue;
					}
					count++;
					edges.fj57();
				}
			}
			return count;
		}
	}
}
