namespace qAP9
{
	using System;
	using System.Collections.Generic;
	using Graph = zaldaNia.Algorithms.Graph;
	using Edge = zaldaNia.Algorithms.Edge;
	internal class DqJD
	{
		private DqJD()
		{
		}
		/// <summary>
		/// 	<para>
		/// Detects communities in a graph by label propagation.</para>
		/// </summary>
		/// <param name="G">The graph whose nodes should be grouped.</param>
		/// <returns>The number of communities found.</returns>
		public static int a(Graph G)
		{
			return a(G, null, null, null, null, null, 100);
		}
		/// <summary>
		/// 	<para>
		/// Detects communities in a graph by label propagation.</para>
		/// </summary>
		/// <param name="G">The graph whose nodes should be grouped.</param>
		/// <param name="initialLabels">Optional initial community of each node; negative values mean none.</param>
		/// <param name="result">Receives the community of each node.</param>
		/// <returns>The number of communities found.</returns>
		public static int a(Graph G, IDataProvider initialLabels, NqCc result)
		{
			return a(G, initialLabels, null, null, null, result, 100);
		}
		/// <summary>
		/// 	<para>
		/// Detects communities in a graph by label propagation.</para>
		/// </summary>
		/// <param name="G">The graph whose nodes should be grouped.</param>
		/// <param name="initialLabels">Optional initial community of each node; negative values mean none.</param>
		/// <param name="nodeWeights">An optional map with node weights; default 1.</param>
		/// <param name="edgeWeights">An optional map with edge weights; default 1.</param>
		/// <param name="edgeDirectedness">
		/// An optional map that tells for each edge whether it is undirected (0), directed from source to target (positive)
		/// or directed from target to source (negative).
		/// </param>
		/// <param name="result">Receives the community of each node.</param>
		/// <param name="maxIterations">The maximum number of propagation rounds.</param>
		/// <returns>The number of communities found.</returns>
		public static int a(Graph G, IDataProvider initialLabels, IDataProvider nodeWeights, IDataProvider edgeWeights, IDataProvider edgeDirectedness, NqCc result, int maxIterations)
		{
			Community[] communities = new Community[G.yAmf()];
			Bqwq map = new Bqwq();
			rAp6[] nodes = G.DAmL();
			double[] nodeWeightValues = new double[nodes.Length];
			for (int i = 0; i < nodes.Length; i++)
			{
				rAp6 node = nodes[i];
				nodeWeightValues[node.mApJ()] = nodeWeights == null ? 1d : nodeWeights.GetDouble(node);
				if (initialLabels != null)
				{
					int label = initialLabels.GetInt(node);
					if (label >= 0)
					{
						communities[node.mApJ()] = GetCommunity(label, (IDictionary<object, object>)map);
					}
				}
				else
				{
					communities[node.mApJ()] = new Community(node.mApJ());
				}
			}
			double[] directedness = edgeDirectedness == null ? null : new double[G.vAmy()];
			double[] edgeWeightValues = new double[G.vAmy()];
			for (fqJR edges = G.Cjbp(); edges.vj5N(); edges.fj57())
			{
				Edge edge = edges.SjnK;
				int edgeIndex = edge.nAyb();
				edgeWeightValues[edgeIndex] = edgeWeights == null ? 1d : edgeWeights.GetDouble(edge);
				if (directedness != null)
				{
					directedness[edgeIndex] = edgeDirectedness.GetDouble(edge);
				}
			}
			hqDO random = new hqDO(42L);
			khli abortHandler = khli.shl7(G);
			for (int count = 0; count < maxIterations; count++)
			{
				if (IsStable(G, communities, nodeWeightValues, edgeWeightValues, directedness))
				{
					break;
				}
				if (abortHandler.nYq9())
				{
					break;
				}
				random.a((object[])nodes);
				for (int i = 0; i < nodes.Length; i++)
				{
					rAp6 node = nodes[i];
					Community community = PickRandomCommunity(node, communities, nodeWeightValues, edgeWeightValues, directedness, random);
					if (community != null)
					{
						communities[node.mApJ()] = community;
					}
				}
			}
			return AssignResult(G, communities, result, initialLabels == null);
		}
		/// <summary>
		/// Returns the community with the given id, creating it if needed.
		/// </summary>
		private static Community GetCommunity(int id, System.Collections.Generic.IDictionary<object, object> map)
		{
			int? key = id;
			Community community = (Community)map[key];
			if (community == null)
			{
				community = new Community(id);
				map[key] = community;
			}
			return community;
		}
		/// <summary>
		/// 	<para>
		/// Writes the community of each node into the result map and counts the distinct communities. Nodes without a community get -1.</para>
		/// </summary>
		private static int AssignResult(Graph G, Community[] communities, NqCc result, bool renumber)
		{
			oqwb set = new oqwb();
			int nextIndex = 0;
			gqJh coll = G.Vjbm();
			while (coll.vj5N())
			{
				rAp6 node = coll.qjnJ;
				Community community = communities[node.mApJ()];
				if (community != null)
				{
					if (set.Add(community.Id))
					{
						community.Index = nextIndex++;
					}
				}
				if (result != null)
				{
					if (community == null)
					{
						result.SetInt(node, - 1);
					}
					else
					{
						result.SetInt(node, renumber ? community.Index : community.Id);
					}
				}
				coll.fj57();
			}
			return set.get_Count();
		}
		/// <summary>
		/// Determines whether every node already belongs to one of the best communities among its neighbors.
		/// </summary>
		private static bool IsStable(Graph graph, Community[] communities, double[] nodeWeights, double[] edgeWeights, double[] directedness)
		{
			gqJh coll = graph.Vjbm();
			while (coll.vj5N())
			{
				if (!HasBestCommunity(coll.qjnJ, communities, nodeWeights, edgeWeights, directedness))
				{
					return false;
				}
				coll.fj57();
			}
			return true;
		}
		/// <summary>
		/// Determines whether a given node belongs to one of the best communities among its neighbors.
		/// </summary>
		private static bool HasBestCommunity(rAp6 node, Community[] communities, double[] nodeWeights, double[] edgeWeights, double[] directedness)
		{
			if (node.EApx() == 0)
			{
				return true;
			}
			System.Collections.Generic.IList<object> best = GetBestCommunities(node, communities, nodeWeights, edgeWeights, directedness);
			Community community = communities[node.mApJ()];
			if (community == null)
			{
				return IsEmpty(best);
			}
			if (IsEmpty(best))
			{
				return true;
			}
			return best.Contains(community);
		}
		/// <summary>
		/// Determines whether the community at the other end of a given edge may spread to the given node.
		/// </summary>
		private static bool IsIncoming(Edge conn, rAp6 node, double[] directedness)
		{
			if (directedness == null)
			{
				return true;
			}
			double w = directedness[conn.nAyb()];
			if (w == 0d)
			{
				return true;
			}
			if (w < 0d && (object)conn.Source == (object)node)
			{
				return true;
			}
			if (w > 0d)
			{
				return (object)conn.Target == (object)node;
			}
			return false;
		}
		/// <summary>
		/// Returns the communities of the neighbors with the highest weighted score, or null if there are none.
		/// </summary>
		private static System.Collections.Generic.IList<object> GetBestCommunities(rAp6 node, Community[] communities, double[] nodeWeights, double[] edgeWeights, double[] directedness)
		{
			double score = 0d;
			Lqf3 touched = new Lqf3();
			for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
			{
				Edge conn = edges.SjnK;
				if (!IsIncoming(conn, node, directedness))
				{
					continue;
				}
				rAp6 neighbor = conn.jAye(node);
				Community community = communities[neighbor.mApJ()];
				if (community == null)
				{
					continue;
				}
				if (community.Score == 0d)
				{
					touched.Add(community);
				}
				double weight = nodeWeights[neighbor.mApJ()] * edgeWeights[conn.nAyb()];
				community.Score += weight;
				score = System.Math.Max(score, community.Score);
			}
			if (score <= 0d && touched.rr())
			{
				return null;
			}
			Lqf3 best = new Lqf3();
			IIterator it = touched.ri();
			while (it.HasNext())
			{
				Community community = (Community)it.Next();
				if (score == community.Score)
				{
					best.Add(community);
				}
				//reset for next search
				community.Score = 0d;
			}
			return best;
		}
		/// <summary>
		/// Determines whether a IList is null or empty.
		/// </summary>
		private static bool IsEmpty(System.Collections.Generic.IList<object> list)
		{
			return list == null || mqf8.b<object>(list);
		}
		/// <summary>
		/// Picks one of the best communities among the neighbors at random.
		/// </summary>
		private static Community PickRandomCommunity(rAp6 node, Community[] communities, double[] nodeWeights, double[] edgeWeights, double[] directedness, hqDO random)
		{
			System.Collections.Generic.IList<object> best = GetBestCommunities(node, communities, nodeWeights, edgeWeights, directedness);
			if (!IsEmpty(best))
			{
				return (Community)best[random.ejsh(best.Count)];
			}
			return null;
		}
		/// <summary>
		/// Represents one community.
		/// </summary>
		private class Community
		{
			internal readonly int Id;
			internal double Score = 0d;
			internal int Index = - 1;
			internal Community(int id)
			{
				this.Id = id;
			}
		}
	}
}
