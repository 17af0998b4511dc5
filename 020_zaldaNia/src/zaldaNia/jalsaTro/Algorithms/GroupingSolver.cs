using System;
using System.Collections.Generic;

namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// Divides a graph's nodes into between a minimum and a maximum number of groups, such that many (or costly)
	/// edges run inside groups and few between them: greedy agglomeration by modularity. Each node starts as a group
	/// of its own (nodes that already share an id start together); the two groups joined by edges whose merge raises
	/// the modularity most are merged, while that gain is positive or there are more groups than the maximum, and
	/// never below the minimum. Groups that no edge joins are merged smallest first when there are still too many.
	/// Edge costs weigh the edges (1 without costs); the direction of the edges is not considered. On return the ids
	/// map holds 0..k-1 for k groups. Written from its caller (<see cref="Clustering.PartitionGraphByCount"/>).
	/// </summary>
	public class GroupingSolver
	{
		public virtual int Solve(Graph graph, INodeMap ids, int minGroupCount, int maxGroupCount, bool directed, IEdgeMap costs)
		{
			Node[] nodes = graph.GetNodeArray();
			Dictionary<Node, int> group = new Dictionary<Node, int>();
			Dictionary<object, int> given = new Dictionary<object, int>();
			int count = 0;
			foreach (Node node in nodes)
			{
				object id = ids.Get(node);
				int existing;
				if (id != null && given.TryGetValue(id, out existing))
				{
					group[node] = existing;
				}
				else
				{
					group[node] = count;
					if (id != null)
					{
						given[id] = count;
					}
					count++;
				}
			}
			// Weight between groups, and each group's total weight of edge ends (its degree).
			Dictionary<long, double> between = new Dictionary<long, double>();
			double[] degree = new double[count];
			int[] size = new int[count];
			bool[] alive = new bool[count];
			foreach (Node node in nodes)
			{
				size[group[node]]++;
				alive[group[node]] = true;
			}
			double total = 0d;
			for (IEdgeCursor edgeCursor = graph.CreateEdgeCursor(); edgeCursor.Ok; edgeCursor.Next())
			{
				Edge edge = edgeCursor.Edge;
				double weight = costs != null ? costs.GetDouble(edge) : 1d;
				int a = group[edge.Source];
				int b = group[edge.Target];
				total += weight;
				degree[a] += weight;
				degree[b] += weight;
				if (a != b)
				{
					long key = Key(a, b);
					double old;
					between.TryGetValue(key, out old);
					between[key] = old + weight;
				}
			}
			// Each group number was given to a node, so every group holds one at first.
			int groups = count;
			while (groups > Math.Max(1, minGroupCount))
			{
				long bestKey = -1;
				double bestGain = double.NegativeInfinity;
				foreach (KeyValuePair<long, double> pair in between)
				{
					int a = (int)(pair.Key >> 32);
					int b = (int)(pair.Key & 0xffffffffL);
					double gain = pair.Value / total - degree[a] * degree[b] / (2d * total * total);
					if (gain > bestGain || (gain == bestGain && pair.Key < bestKey))
					{
						bestGain = gain;
						bestKey = pair.Key;
					}
				}
				int keep;
				int gone;
				if (bestKey >= 0 && (bestGain > 0d || groups > maxGroupCount))
				{
					keep = (int)(bestKey >> 32);
					gone = (int)(bestKey & 0xffffffffL);
				}
				else if (groups > maxGroupCount)
				{
					// No edge joins two groups: the two smallest are merged.
					keep = -1;
					gone = -1;
					for (int i = 0; i < count; i++)
					{
						if (alive[i] && (keep < 0 || size[i] < size[keep]))
						{
							gone = keep;
							keep = i;
						}
						else if (alive[i] && (gone < 0 || size[i] < size[gone]))
						{
							gone = i;
						}
					}
				}
				else
				{
					break;
				}
				Merge(keep, gone, between, degree, size, alive);
				foreach (Node node in nodes)
				{
					if (group[node] == gone)
					{
						group[node] = keep;
					}
				}
				groups--;
			}
			// Renumbers the groups 0..k-1 in the order of the nodes.
			Dictionary<int, int> number = new Dictionary<int, int>();
			foreach (Node node in nodes)
			{
				int id;
				if (!number.TryGetValue(group[node], out id))
				{
					id = number.Count;
					number[group[node]] = id;
				}
				ids.SetInt(node, id);
			}
			return number.Count;
		}

		private static long Key(int a, int b)
		{
			return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
		}

		private static void Merge(int keep, int gone, Dictionary<long, double> between, double[] degree, int[] size, bool[] alive)
		{
			List<KeyValuePair<long, double>> moved = new List<KeyValuePair<long, double>>();
			foreach (KeyValuePair<long, double> pair in between)
			{
				int a = (int)(pair.Key >> 32);
				int b = (int)(pair.Key & 0xffffffffL);
				if (a == gone || b == gone)
				{
					moved.Add(pair);
				}
			}
			foreach (KeyValuePair<long, double> pair in moved)
			{
				between.Remove(pair.Key);
				int a = (int)(pair.Key >> 32);
				int b = (int)(pair.Key & 0xffffffffL);
				int other = a == gone ? b : a;
				if (other != keep)
				{
					long key = Key(keep, other);
					double old;
					between.TryGetValue(key, out old);
					between[key] = old + pair.Value;
				}
			}
			degree[keep] += degree[gone];
			size[keep] += size[gone];
			alive[gone] = false;
		}
	}
}
