using System.Collections.Generic;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// The network simplex method for the ranking problem that <see cref="NetworkSimplexRanking"/> hands on:
	/// integer ranks for the nodes such that each edge spans at least its minimum length (the target's
	/// rank less the source's), with the sum of the edges' spans, each times its weight, as small as it
	/// can be. Written from its callers: it starts from a feasible ranking (the given one, or the longest
	/// paths from the sources), grows a spanning tree of tight edges in each connected component, and
	/// exchanges a tree edge of negative cut value for the non-tree edge of least slack that crosses
	/// back, until no cut value is negative or the time is up.
	/// </summary>
	internal sealed class SimplexSolver
	{
		private int n;
		private int m;
		private Node[] nodes;
		private Edge[] edges;
		private int[] src;
		private int[] tgt;
		private int[] len;
		private int[] weight;
		private int[] rank;
		private bool[] inTree;
		private List<int>[] incident;
		private int[] component;
		private int[] lim;
		private int[] low;
		private int[] parentEdge;
		private int[] cut;

		/// <summary>
		/// Where set, a ranking that is not declared valid is still read from the layer map and raised
		/// until it is feasible, instead of being made anew from the longest paths.
		/// </summary>
		internal bool RaiseGivenRanks { get; set; }

		public int Solve(Graph g, INodeMap layer, IDataAccessor w, IDataAccessor minLength, IDataAccessor tree, Node root, bool validRanking)
		{
			return Solve(g, layer, w, minLength, tree, root, validRanking, long.MaxValue);
		}

		/// <summary>
		/// Writes the ranks to <paramref name="layer"/> (read from it as the start where
		/// <paramref name="validRanking"/> is set) and the edges of the spanning tree, as true, to
		/// <paramref name="tree"/> where it is an edge map; returns the weighted sum of the edges' spans.
		/// </summary>
		public int Solve(Graph g, INodeMap layer, IDataAccessor w, IDataAccessor minLength, IDataAccessor tree, Node root, bool validRanking, long maximalDuration)
		{
			long start = MathUtils.CurrentTimeMillis();
			Load(g, w, minLength);
			for (int i = 0; i < n; i++)
			{
				rank[i] = validRanking || RaiseGivenRanks ? layer.GetInt(nodes[i]) : 0;
			}
			if (!validRanking)
			{
				RaiseToFeasible();
			}
			FindComponents();
			bool[] treed = new bool[n];
			if (root != null && root.Index < n && nodes[root.Index] == root)
			{
				FeasibleTree(root.Index, treed);
			}
			for (int i = 0; i < n; i++)
			{
				if (!treed[i])
				{
					FeasibleTree(i, treed);
				}
			}
			ComputeTreeOrder();
			ComputeCutValues();
			int next = 0;
			while (m > 0)
			{
				int leave = -1;
				for (int k = 0; k < m; k++)
				{
					int e = (next + k) % m;
					if (inTree[e] && cut[e] < 0)
					{
						leave = e;
						break;
					}
				}
				if (leave < 0)
				{
					break;
				}
				next = leave + 1;
				int enter = EnteringEdge(leave);
				if (enter < 0)
				{
					break;
				}
				Exchange(leave, enter);
				if (MathUtils.CurrentTimeMillis() - start > maximalDuration)
				{
					break;
				}
			}
			Normalize();
			IEdgeMap treeMap = tree as IEdgeMap;
			for (int i = 0; i < n; i++)
			{
				layer.SetInt(nodes[i], rank[i]);
			}
			if (treeMap != null)
			{
				for (int e = 0; e < m; e++)
				{
					treeMap.SetBool(edges[e], inTree[e]);
				}
			}
			int cost = 0;
			for (int e = 0; e < m; e++)
			{
				cost += weight[e] * (rank[tgt[e]] - rank[src[e]]);
			}
			return cost;
		}

		private void Load(Graph g, IDataAccessor w, IDataAccessor minLength)
		{
			n = g.NodeCount;
			m = g.EdgeCount;
			nodes = new Node[n];
			edges = new Edge[m];
			for (INodeCursor nc = g.CreateNodeCursor(); nc.Ok; nc.Next())
			{
				nodes[nc.Node.Index] = nc.Node;
			}
			for (IEdgeCursor ec = g.CreateEdgeCursor(); ec.Ok; ec.Next())
			{
				edges[ec.Edge.Index] = ec.Edge;
			}
			src = new int[m];
			tgt = new int[m];
			len = new int[m];
			weight = new int[m];
			rank = new int[n];
			inTree = new bool[m];
			cut = new int[m];
			incident = new List<int>[n];
			for (int i = 0; i < n; i++)
			{
				incident[i] = new List<int>();
			}
			for (int e = 0; e < m; e++)
			{
				src[e] = edges[e].Source.Index;
				tgt[e] = edges[e].Target.Index;
				len[e] = minLength.GetInt(edges[e]);
				weight[e] = w.GetInt(edges[e]);
				if (src[e] != tgt[e])
				{
					incident[src[e]].Add(e);
					incident[tgt[e]].Add(e);
				}
			}
		}

		/// <summary>
		/// Raises the ranks, in topological order, until each edge spans at least its minimum length;
		/// a node on a cycle is taken when no other node is left.
		/// </summary>
		private void RaiseToFeasible()
		{
			int[] pending = new int[n];
			for (int e = 0; e < m; e++)
			{
				if (src[e] != tgt[e])
				{
					pending[tgt[e]]++;
				}
			}
			bool[] done = new bool[n];
			Queue<int> ready = new Queue<int>();
			for (int i = 0; i < n; i++)
			{
				if (pending[i] == 0)
				{
					ready.Enqueue(i);
				}
			}
			int taken = 0;
			int scan = 0;
			while (taken < n)
			{
				if (ready.Count == 0)
				{
					while (done[scan])
					{
						scan++;
					}
					ready.Enqueue(scan);
				}
				int v = ready.Dequeue();
				if (done[v])
				{
					continue;
				}
				done[v] = true;
				taken++;
				foreach (int e in incident[v])
				{
					if (src[e] != v)
					{
						continue;
					}
					int t = tgt[e];
					if (!done[t])
					{
						if (rank[t] < rank[v] + len[e])
						{
							rank[t] = rank[v] + len[e];
						}
						if (--pending[t] == 0)
						{
							ready.Enqueue(t);
						}
					}
				}
			}
		}

		private void FindComponents()
		{
			component = new int[n];
			for (int i = 0; i < n; i++)
			{
				component[i] = -1;
			}
			Stack<int> stack = new Stack<int>();
			for (int i = 0; i < n; i++)
			{
				if (component[i] >= 0)
				{
					continue;
				}
				component[i] = i;
				stack.Push(i);
				while (stack.Count > 0)
				{
					int v = stack.Pop();
					foreach (int e in incident[v])
					{
						int u = src[e] == v ? tgt[e] : src[e];
						if (component[u] < 0)
						{
							component[u] = i;
							stack.Push(u);
						}
					}
				}
			}
		}

		private int Slack(int e)
		{
			return rank[tgt[e]] - rank[src[e]] - len[e];
		}

		/// <summary>
		/// Grows a tree of tight edges from the start node over its component, moving the tree's
		/// ranks by the least slack of the edges that leave it whenever it can grow no further.
		/// </summary>
		private void FeasibleTree(int startNode, bool[] treed)
		{
			List<int> members = new List<int>();
			treed[startNode] = true;
			members.Add(startNode);
			int grown = 0;
			while (true)
			{
				for (int k = grown; k < members.Count; k++)
				{
					int v = members[k];
					foreach (int e in incident[v])
					{
						int u = src[e] == v ? tgt[e] : src[e];
						if (!treed[u] && Slack(e) == 0)
						{
							treed[u] = true;
							inTree[e] = true;
							members.Add(u);
						}
					}
				}
				grown = members.Count;
				int best = -1;
				int bestSlack = int.MaxValue;
				foreach (int v in members)
				{
					foreach (int e in incident[v])
					{
						int u = src[e] == v ? tgt[e] : src[e];
						if (!treed[u] && System.Math.Abs(Slack(e)) < bestSlack)
						{
							best = e;
							bestSlack = System.Math.Abs(Slack(e));
						}
					}
				}
				if (best < 0)
				{
					return;
				}
				int delta = treed[src[best]] ? Slack(best) : -Slack(best);
				foreach (int v in members)
				{
					rank[v] += delta;
				}
				grown = 0;
			}
		}

		/// <summary>
		/// Numbers the nodes of each tree in post order (lim), with the least number in each subtree
		/// (low), and notes each node's edge to its parent.
		/// </summary>
		private void ComputeTreeOrder()
		{
			lim = new int[n];
			low = new int[n];
			parentEdge = new int[n];
			bool[] seen = new bool[n];
			int counter = 0;
			Stack<int> stack = new Stack<int>();
			Stack<int> position = new Stack<int>();
			for (int r = 0; r < n; r++)
			{
				if (seen[r])
				{
					continue;
				}
				seen[r] = true;
				parentEdge[r] = -1;
				low[r] = counter;
				stack.Push(r);
				position.Push(0);
				while (stack.Count > 0)
				{
					int v = stack.Peek();
					int k = position.Pop();
					List<int> list = incident[v];
					while (k < list.Count && (!inTree[list[k]] || list[k] == parentEdge[v]))
					{
						k++;
					}
					if (k < list.Count)
					{
						position.Push(k + 1);
						int e = list[k];
						int u = src[e] == v ? tgt[e] : src[e];
						seen[u] = true;
						parentEdge[u] = e;
						low[u] = counter;
						stack.Push(u);
						position.Push(0);
					}
					else
					{
						stack.Pop();
						lim[v] = counter++;
					}
				}
			}
		}

		private bool InSubtree(int x, int c)
		{
			return low[c] <= lim[x] && lim[x] <= lim[c];
		}

		/// <summary>
		/// The cut value of a tree edge: the weight of the edges from its tail's side to its head's
		/// side, less the weight of those back. The net outflow of a subtree is the sum of its nodes'
		/// outgoing less incoming weight, as the edges inside it cancel.
		/// </summary>
		private void ComputeCutValues()
		{
			int[] net = new int[n];
			for (int e = 0; e < m; e++)
			{
				if (src[e] != tgt[e])
				{
					net[src[e]] += weight[e];
					net[tgt[e]] -= weight[e];
				}
			}
			int[] byLim = new int[n];
			for (int v = 0; v < n; v++)
			{
				byLim[lim[v]] = v;
			}
			int[] subtreeNet = new int[n];
			for (int k = 0; k < n; k++)
			{
				int v = byLim[k];
				subtreeNet[v] += net[v];
				int e = parentEdge[v];
				if (e >= 0)
				{
					int parent = src[e] == v ? tgt[e] : src[e];
					subtreeNet[parent] += subtreeNet[v];
					cut[e] = src[e] == v ? subtreeNet[v] : -subtreeNet[v];
				}
			}
		}

		private int ChildOf(int e)
		{
			return parentEdge[src[e]] == e ? src[e] : tgt[e];
		}

		/// <summary>The non-tree edge of least slack from the head's side of the tree edge to its tail's side.</summary>
		private int EnteringEdge(int leave)
		{
			int c = ChildOf(leave);
			bool headIsSubtree = c == tgt[leave];
			int best = -1;
			int bestSlack = int.MaxValue;
			for (int e = 0; e < m; e++)
			{
				if (inTree[e] || src[e] == tgt[e] || component[src[e]] != component[c])
				{
					continue;
				}
				bool srcIn = InSubtree(src[e], c);
				bool tgtIn = InSubtree(tgt[e], c);
				bool crossesBack = headIsSubtree ? srcIn && !tgtIn : !srcIn && tgtIn;
				if (crossesBack && Slack(e) < bestSlack)
				{
					best = e;
					bestSlack = Slack(e);
				}
			}
			return best;
		}

		private void Exchange(int leave, int enter)
		{
			int c = ChildOf(leave);
			int delta = Slack(enter);
			if (c == tgt[leave])
			{
				delta = -delta;
			}
			// The subtree side moves so that the entering edge becomes tight.
			for (int v = 0; v < n; v++)
			{
				if (component[v] == component[c] && InSubtree(v, c))
				{
					rank[v] -= delta;
				}
			}
			inTree[leave] = false;
			inTree[enter] = true;
			ComputeTreeOrder();
			ComputeCutValues();
		}

		private void Normalize()
		{
			if (n == 0)
			{
				return;
			}
			int min = int.MaxValue;
			for (int i = 0; i < n; i++)
			{
				if (rank[i] < min)
				{
					min = rank[i];
				}
			}
			for (int i = 0; i < n; i++)
			{
				rank[i] -= min;
			}
		}
	}
}
