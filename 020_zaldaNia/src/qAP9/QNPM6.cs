/*
 * Builds a tree of nested groups over a graph's nodes. Nodes flagged by the AqXW provider become
 * groups under a shared root; when connectTopLevelNodes is set, shortest paths between them are
 * added first. The remaining nodes are attached by breadth-first search from those nodes.
 * Beforehand, edges with gAy7 true and edges outside the tree that ohYo.Minimum picks under
 * inverted costs are hidden through chOO. Groups that reach maxChildCount spill into virtual
 * subgroups, and each node's BqXD, which holds a parent link, a virtual flag and count, sum and
 * maximum statistics, is written to the acceptor under RqXo.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	/// <summary>
	/// Assigns each node of a graph to a hierarchy of nested aggregation groups.
	/// </summary>
	internal class yqX5
	{
		public static readonly ThhK<BqXD> RqXo = new ThhK<BqXD>(typeof(yqX5), "GenericAggregation", "AggregationInfoDpKey");
		public static readonly ThhK<bool> AqXW = new ThhK<bool>(typeof(yqX5), "GenericAggregation", "TopLevelNodesDpKey");

		private bool connectTopLevelNodes;
		/// <summary>
		/// maxChildCount limits a group's direct children, virtual subgroups included.
		/// maxNeighborCount limits how many nodes CollectNeighbors returns for one node.
		/// </summary>
		private int maxChildCount = 10;
		private int maxNeighborCount = 5;
		private long limit = long.MaxValue;

		public yqX5()
		{
		}

		public virtual long a()
		{
			return limit;
		}

		public virtual void a(long value)
		{
			limit = value;
		}

		public virtual int b()
		{
			return maxChildCount;
		}

		public virtual void a(int value)
		{
			maxChildCount = value;
		}

		public virtual int c()
		{
			return maxNeighborCount;
		}

		public virtual void b(int value)
		{
			maxNeighborCount = value;
		}

		public virtual bool d()
		{
			return connectTopLevelNodes;
		}

		public virtual void a(bool value)
		{
			connectTopLevelNodes = value;
		}

		/// <summary>
		/// Computes the aggregation group of every node and writes it to the registered data acceptor.
		/// </summary>
		public virtual void a(zaldaNia.Algorithms.Graph graph)
		{
			// Both registrations are checked before any edge is hidden, so a missing one throws
			// with the graph unchanged.
			IDataProvider acceptorProvider = graph.ijb7(RqXo);
			IDataAcceptor acceptor = acceptorProvider as IDataAcceptor;
			if (acceptor == null)
			{
				throw new ArgumentException("No data acceptor registered with key " + RqXo);
			}
			IDataProvider topLevelProvider = graph.ijb7(AqXW);
			if (topLevelProvider == null)
			{
				throw new ArgumentException("No data provider registered with key " + AqXW);
			}
			chOO hider = new chOO(graph);
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (edge.gAy7())
				{
					hider.xjbP(edge);
				}
			}
			Cqsf topLevelNodes = new Cqsf();
			oqwb topLevelSet = new oqwb();
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				if (topLevelProvider.GetBool(node))
				{
					topLevelNodes.Add(node);
					topLevelSet.Add(node);
				}
			}
			if (connectTopLevelNodes)
			{
				ConnectNodes(topLevelNodes, topLevelSet, graph);
			}
			HideNonTreeEdges(topLevelNodes, graph, hider);
			// virtualGroups maps a node to the virtual groups created under it. groupInfos maps
			// each assigned node to its GroupInfo and also marks nodes as already reached.
			NqCc virtualGroups = graph.IjbT();
			NqCc groupInfos = graph.IjbT();
			GroupInfo root = new GroupInfo("Root", null, true);
			int virtualCount = 1;
			for (gqJh nodes = topLevelNodes.iqsw(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				groupInfos.Set(node, new GroupInfo(node, root));
			}
			// One breadth-first search per top-level node; nodes claimed by an earlier search are
			// skipped by later ones.
			for (gqJh tops = topLevelNodes.iqsw(); tops.vj5N(); tops.fj57())
			{
				Cqsf queue = new Cqsf(tops.qjnJ);
				while (!queue.kqOp())
				{
					rAp6 current = queue.GqsS();
					GroupInfo currentInfo = (GroupInfo)groupInfos.Get(current);
					for (gqJh neighbors = CollectNeighbors(current, groupInfos, topLevelSet); neighbors.vj5N(); neighbors.fj57())
					{
						rAp6 neighbor = neighbors.qjnJ;
						if (topLevelSet.Contains(neighbor) || groupInfos.Get(neighbor) != null)
						{
							continue;
						}
						queue.zqOU(neighbor);
						GroupInfo parent;
						// The last child slot is kept free. With maxChildCount 10, nine nodes join
						// directly; the tenth goes into a new virtual group, whose creation counts
						// as the parent's tenth child. Later nodes reuse that group until it holds
						// nine, and then another virtual group is added.
						if (currentInfo.childCount >= maxChildCount - 1)
						{
							GroupInfo virtualGroup = null;
							if (virtualGroups.Get(current) != null)
							{
								IIterator candidates = mqf8.c<object>((IList<object>)virtualGroups.Get(current));
								while (candidates.HasNext())
								{
									GroupInfo candidate = (GroupInfo)candidates.Next();
									if (candidate.childCount < maxChildCount - 1)
									{
										virtualGroup = candidate;
										break;
									}
								}
							}
							if (virtualGroup == null)
							{
								virtualGroup = new GroupInfo("Virtual" + virtualCount, currentInfo, true);
								currentInfo.childCount++;
								virtualCount++;
								if (virtualGroups.Get(current) == null)
								{
									virtualGroups.Set(current, new Lqf3());
								}
								((IList<object>)virtualGroups.Get(current)).Add(virtualGroup);
							}
							parent = virtualGroup;
						}
						else
						{
							parent = currentInfo;
						}
						groupInfos.Set(neighbor, new GroupInfo(neighbor, parent));
						parent.childCount++;
					}
				}
			}
			// Unreached nodes get a plain BqXD directly under root, so every node has an entry
			// before the acceptor is filled.
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				BqXD info = (BqXD)groupInfos.Get(node);
				if (info == null)
				{
					groupInfos.Set(node, new BqXD(root, false));
				}
				else if (info.gjnb == null)
				{
					info.bjnM(root);
				}
			}
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				acceptor.Set(node, groupInfos.Get(node));
			}
			// The temporary maps are disposed and xY6i is called on the chOO only after every
			// result has been handed to the acceptor.
			graph.Djb6(groupInfos);
			graph.Djb6(virtualGroups);
			hider.xY6i();
		}

		/// <summary>
		/// Hides every edge not chosen by ohYo.Minimum on a copy of the costs in which higher
		/// original costs become lower values.
		/// </summary>
		private void HideNonTreeEdges(Cqsf topLevelNodes, zaldaNia.Algorithms.Graph graph, chOO hider)
		{
			IDataProvider edgeCosts = graph.ijb7(nhPx.AhPX);
			IDataProvider nodeCosts = graph.ijb7(nhPx.JhPW);
			XqXT costs = graph.Cjb0();
			double maxCost = 0d;
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				double cost;
				// Cost comes from the edge provider if present, else from the larger cost of the
				// two end nodes, else 1.
				if (edgeCosts != null)
				{
					cost = edgeCosts.GetDouble(edge);
				}
				else if (nodeCosts == null)
				{
					cost = 1d;
				}
				else
				{
					cost = Math.Max(nodeCosts.GetDouble(edge.Source), nodeCosts.GetDouble(edge.Target));
				}
				// Negative costs are stored as 0, while maxCost starts at 0 and is compared
				// against the raw cost.
				costs.SetDouble(edge, Math.Max(0d, cost));
				if (cost > maxCost)
				{
					maxCost = cost;
				}
			}
			rAp6 virtualRoot = graph.tjbA();
			// Root edges get rootCost, whose inverted value is 0, below the inverted value of at
			// least 1 for every other edge. Example: costs 2 and 5 give rootCost 6 and inverted
			// values 4 and 1, so the cost-5 edge ranks first.
			double rootCost = maxCost + 1d;
			for (gqJh nodes = topLevelNodes.iqsw(); nodes.vj5N(); nodes.fj57())
			{
				zaldaNia.Algorithms.Edge edge = graph.fjbV(virtualRoot, nodes.qjnJ);
				costs.SetDouble(edge, rootCost);
			}
			oqwb treeEdges = new oqwb((ICollection<object>)ohYo.Minimum(graph, new InvertedCost(rootCost, costs)));
			// The virtual root is removed before hiding, so its edges never show up in the final
			// loop.
			graph.ejbq(virtualRoot);
			graph.Fjbv(costs);
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (!treeEdges.Contains(edge))
				{
					hider.xjbP(edge);
				}
			}
		}

		/// <summary>
		/// Looks at the targets of BApE(null) edges that are unvisited, not yet chained, not the
		/// node itself, not top-level and unassigned. Targets with XApW() equal to 1 come first;
		/// returns null if none qualify.
		/// </summary>
		private rAp6 FindChainSuccessor(rAp6 node, NqCc groupInfos, oqwb topLevelSet, oqwb seen, oqwb chained)
		{
			Cqsf leaves = new Cqsf();
			Cqsf candidates = new Cqsf();
			for (fqJR edges = node.BApE(null); edges.vj5N(); edges.fj57())
			{
				rAp6 target = edges.SjnK.Target;
				if (chained.Contains(target) || seen.Contains(target) || target.Equals(node) || topLevelSet.Contains(target) || groupInfos.Get(target) != null)
				{
					continue;
				}
				if (target.XApW() == 1)
				{
					leaves.Add(target);
				}
				candidates.Add(target);
			}
			if (leaves.Count > 0)
			{
				return leaves.CqsZ();
			}
			if (candidates.Count > 0)
			{
				return candidates.CqsZ();
			}
			return null;
		}

		/// <summary>
		/// Follows FindChainSuccessor from start until it returns null, marking each step in
		/// chained so the walk cannot revisit a node. start itself is not part of the chain.
		/// </summary>
		private Cqsf CollectChain(rAp6 start, NqCc groupInfos, oqwb topLevelSet, oqwb seen, oqwb chained)
		{
			rAp6 next = FindChainSuccessor(start, groupInfos, topLevelSet, seen, chained);
			Cqsf chain = new Cqsf();
			if (next != null && chained.Add(next))
			{
				while (next != null)
				{
					chain.Add(next);
					next = FindChainSuccessor(next, groupInfos, topLevelSet, seen, chained);
					if (next != null)
					{
						chained.Add(next);
					}
				}
			}
			return chain;
		}

		/// <summary>
		/// Gathers node's unassigned, non-top-level neighbours. When there are some but fewer than
		/// maxNeighborCount, chain nodes fill up the list: with a limit of 5 and two free
		/// neighbours, up to three more are added. The result is sorted by ascending EApx.
		/// </summary>
		private gqJh CollectNeighbors(rAp6 node, NqCc groupInfos, oqwb topLevelSet)
		{
			Cqsf result = new Cqsf();
			for (gqJh neighbors = node.HApe(); neighbors.vj5N(); neighbors.fj57())
			{
				rAp6 neighbor = neighbors.qjnJ;
				if (!topLevelSet.Contains(neighbor) && groupInfos.Get(neighbor) == null)
				{
					result.Add(neighbor);
				}
			}
			if (result.Count > 0 && result.Count < maxNeighborCount)
			{
				// pending, seen and chained start with all neighbours, assigned or not, so every
				// chain starts from one of them and never returns to them.
				Cqsf pending = new Cqsf(node.HApe());
				oqwb seen = new oqwb((ICollection<object>)pending);
				oqwb chained = new oqwb((ICollection<object>)pending);
				bool done = false;
				while (!done)
				{
					rAp6 current = pending.GqsS();
					for (gqJh chain = CollectChain(current, groupInfos, topLevelSet, seen, chained).iqsw(); chain.vj5N(); chain.fj57())
					{
						rAp6 candidate = chain.qjnJ;
						if (candidate.Equals(node) || topLevelSet.Contains(candidate) || groupInfos.Get(candidate) != null)
						{
							continue;
						}
						if (seen.Add(candidate))
						{
							pending.Add(candidate);
							result.Add(candidate);
						}
						if (result.Count == maxNeighborCount)
						{
							done = true;
							break;
						}
					}
					// Extension ends when the limit is reached or no pending node is left to start
					// a chain from.
					if (pending.Count == 0)
					{
						done = true;
					}
				}
			}
			result.iqOg(new DegreeComparer());
			return result.iqsw();
		}

		/// <summary>
		/// Returns at once if the nodes are already connected among themselves. Otherwise it runs
		/// one JhYG.Uniform search from the first node and walks each node's predecessor edges
		/// back, adding the path nodes to both the list and the set.
		/// </summary>
		private static void ConnectNodes(Cqsf nodes, oqwb nodeSet, zaldaNia.Algorithms.Graph graph)
		{
			if (IsConnected(nodes))
			{
				return;
			}
			double[] distances = new double[graph.yAmf()];
			zaldaNia.Algorithms.Edge[] predecessors = new zaldaNia.Algorithms.Edge[graph.yAmf()];
			rAp6 source = nodes.CqsZ();
			JhYG.Uniform(graph, source, false, distances, predecessors);
			for (gqJh cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				zaldaNia.Algorithms.Edge edge = predecessors[node.mApJ()];
				while (edge != null)
				{
					rAp6 previous = edge.jAye(node);
					// The walk stops at the first node already in the set, because the path from
					// there on is already covered.
					if (!nodeSet.Add(previous))
					{
						break;
					}
					nodes.Add(previous);
					edge = predecessors[previous.mApJ()];
					node = previous;
				}
			}
		}

		/// <summary>
		/// Fewer than two nodes count as connected. Otherwise the nodes and the LApb adjacencies
		/// among them are copied into a new graph, which AhRC.khRs then tests.
		/// </summary>
		private static bool IsConnected(Cqsf nodes)
		{
			if (nodes.Count < 2)
			{
				return true;
			}
			zaldaNia.Algorithms.Graph subgraph = new zaldaNia.Algorithms.Graph();
			NqCc copies = uhOT.chOk();
			for (gqJh cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 copy = subgraph.tjbA();
				copies.Set(cursor.qjnJ, copy);
			}
			for (gqJh cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				rAp6 copy = (rAp6)copies.Get(node);
				for (gqJh adjacent = node.LApb(); adjacent.vj5N(); adjacent.fj57())
				{
					rAp6 adjacentCopy = (rAp6)copies.Get(adjacent.qjnJ);
					if (adjacentCopy != null)
					{
						subgraph.fjbV(copy, adjacentCopy);
					}
				}
			}
			return AhRC.khRs(subgraph);
		}

		/// <summary>
		/// offset minus the stored cost reverses the order of edge costs while keeping values
		/// non-negative.
		/// </summary>
		private sealed class InvertedCost : DataProviderBase
		{
			private readonly double offset;
			private readonly XqXT costs;

			public InvertedCost(double offset, XqXT costs)
			{
				this.offset = offset;
				this.costs = costs;
			}

			public override double GetDouble(object item)
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)item;
				return offset - costs.GetDouble(edge);
			}
		}

		/// <summary>
		/// Orders nodes by ascending EApx; equal values compare as 0.
		/// </summary>
		private sealed class DegreeComparer : IComparer<object>
		{
			public DegreeComparer()
			{
			}

			public int Compare(object first, object second)
			{
				rAp6 firstNode = (rAp6)first;
				rAp6 secondNode = (rAp6)second;
				if (firstNode.EApx() < secondNode.EApx())
				{
					return -1;
				}
				if (firstNode.EApx() > secondNode.EApx())
				{
					return 1;
				}
				return 0;
			}
		}

		private class GroupInfo : BqXD
		{
			/// <summary>
			/// Direct children, virtual subgroups included, counted against maxChildCount.
			/// </summary>
			internal int childCount;

			internal GroupInfo(object label, BqXD parent) : base(parent)
			{
			}

			internal GroupInfo(object label, BqXD parent, bool isVirtual) : base(parent, isVirtual)
			{
			}
		}
	}

	/// <summary>
	/// Aggregation information of a node: its parent group and statistics of aggregated values.
	/// </summary>
	public class BqXD
	{
		private BqXD parent;
		internal bool qqXI;
		private int count;
		private double sum;
		private double maximum;

		internal BqXD(BqXD parent) : this(parent, false)
		{
		}

		internal BqXD(BqXD parent, bool isVirtual)
		{
			this.parent = parent;
			qqXI = isVirtual;
		}

		[CanBeNull]
		public virtual BqXD gjnb
		{
			get
			{
				return parent;
			}
		}

		internal virtual void bjnM(BqXD newParent)
		{
			parent = newParent;
		}

		/// <summary>
		/// Adds one value to count, sum and maximum; maximum starts at 0.
		/// </summary>
		internal virtual void CjnN(double value)
		{
			count++;
			sum += value;
			maximum = Math.Max(maximum, value);
		}

		/// <summary>
		/// Merges another object's statistics. Example: count 2, sum 5, max 3 merged with count 1,
		/// sum 4, max 4 gives 3, 9 and 4.
		/// </summary>
		internal virtual void CjnN(BqXD other)
		{
			count += other.count;
			sum += other.sum;
			maximum = Math.Max(maximum, other.maximum);
		}

		public virtual int bjnk()
		{
			return count;
		}

		public virtual double Xjnd()
		{
			return sum;
		}

		public virtual double jjng()
		{
			return maximum;
		}
	}
}
