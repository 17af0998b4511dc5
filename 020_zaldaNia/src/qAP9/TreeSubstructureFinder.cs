/*
 * Finds tree-shaped substructures of a graph and returns them as thYK objects, searching once per
 * partition when this.a(graph) yields more than one. If every node's EApx() matches its dpMap
 * entry and IsTree accepts the graph, the whole graph is one result. Otherwise, nodes whose EApx()
 * differs are tied into a triangle with two temporary dummy nodes, FindTrees runs, and the dummies
 * are removed. FindTrees either keeps whole components of at least minimumSize nodes or calls
 * FindAttachedTrees. That method grows trees inward from leaves, first along directed edges and
 * then along undirected ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace qAP9
{
	internal partial class TreeSubstructureFinder : Wqoo
	{
		/// <summary>
		/// An empty list is returned at once when yAmf() is below minimumSize or vAmy() is below
		/// minimumSize − 1. With the default of 3, that requires yAmf() of at least 3 and vAmy() of
		/// at least 2.
		/// </summary>
		internal override System.Collections.Generic.IList<object> Gjn0(zaldaNia.Algorithms.Graph graph)
		{
			Lqf3 evil = new Lqf3();
			if (graph.yAmf() < minimumSize || graph.vAmy() < minimumSize - 1)
			{
				return evil;
			}
			NqCc dpMap = graph.IjbT();
			this.a(graph, dpMap);
			chOO hider = new chOO(graph);
			this.a(graph, hider);
			IDataProvider directedness = graph.ijb7(bhYQ.yhul);
			System.Collections.Generic.IList<object> partitions = this.a(graph);
			GhOA partitionView = null;
			if (partitions.Count > 1)
			{
				IDataProvider partitionIds = graph.ijb7(bhYQ.RhuR);
				partitionView = new GhOA(graph, partitionIds);
			}
			for (IIterator it = mqf8.c<object>(partitions); it.HasNext();)
			{
				System.Object partition = it.Next();
				if (partitionView != null)
				{
					partitionView.OY6v(partition);
				}
				Phhn state = new Phhn();
				bool[] flags = this.a(graph, directedness, state);
				// flags[0] selects components from Mhu0 and flags[1] selects the attached-tree
				// search; with neither set, components from hhuT are used.
				bool useDirectedComponents = flags[0];
				bool searchAttachedTrees = flags[1];
				bool isTree = false;
				if (HasOriginalDegrees(graph.Vjbm(), (IDataProvider)dpMap))
				{
					isTree = IsTree(graph, flags);
				}
				if (isTree)
				{
					evil.Add(new thYK(graph));
				}
				else
				{
					// The dummy pair is created on the first differing node, so a partition in
					// which all nodes match gets no dummies even when IsTree rejected it.
					Cqsf dummies = new Cqsf();
					rAp6 firstDummy = null;
					rAp6 secondDummy = null;
					for (gqJh mit = graph.Vjbm(); mit.vj5N(); mit.fj57())
					{
						rAp6 node = mit.qjnJ;
						if (node.EApx() == dpMap.GetInt(node))
						{
							continue;
						}
						if (firstDummy == null)
						{
							firstDummy = graph.tjbA();
							dummies.Add(firstDummy);
							secondDummy = graph.tjbA();
							dummies.Add(secondDummy);
							graph.fjbV(firstDummy, secondDummy);
						}
						graph.fjbV(node, firstDummy);
						graph.fjbV(node, secondDummy);
					}
					evil.ro(FindTrees(graph, directedness, useDirectedComponents, searchAttachedTrees, minimumSize));
					for (gqJh dit = dummies.iqsw(); dit.vj5N(); dit.fj57())
					{
						graph.ejbq(dit.qjnJ);
					}
				}
				// This runs for every partition after its search, on both branches.
				this.a(graph, state);
			}
			if (partitionView != null)
			{
				partitionView.xY6i();
			}
			hider.xY6i();
			graph.Djb6(dpMap);
			return evil;
		}

		/// <summary>
		/// Consumes the given cursor. Returns false at the first node whose value differs from
		/// EApx(), and true for an empty sequence.
		/// </summary>
		private static bool HasOriginalDegrees(gqJh nodes, IDataProvider degrees)
		{
			for (; nodes.vj5N(); nodes.fj57())
			{
				rAp6 n = nodes.qjnJ;
				if (degrees.GetInt(n) != n.EApx())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Attached-tree mode (flags[1] without flags[0]) always yields false, so that case always
		/// takes the dummy and FindTrees path.
		/// </summary>
		private static bool IsTree(zaldaNia.Algorithms.Graph graph, bool[] flags)
		{
			bool useDirectedComponents = flags[0];
			bool searchAttachedTrees = flags[1];
			bool result = false;
			if (useDirectedComponents)
			{
				result = ahuU.vhuB(graph);
			}
			else if (!searchAttachedTrees)
			{
				result = ahuU.Rhuv(graph);
			}
			return result;
		}

		private static System.Collections.Generic.IList<object> FindTrees(zaldaNia.Algorithms.Graph graph, IDataProvider directedness, bool useDirectedComponents, bool searchAttachedTrees, int minSize)
		{
			Lqf3 evil = new Lqf3();
			// Component mode drops components smaller than minSize; with minSize 3, a two-node
			// component is skipped.
			bool undirectedComponents = !useDirectedComponents && !searchAttachedTrees;
			if (useDirectedComponents || undirectedComponents)
			{
				Cqsf[] connectedComponentsNodeLists = useDirectedComponents ? ahuU.Mhu0(graph) : ahuU.hhuT(graph);
				for (int i = 0; i < connectedComponentsNodeLists.Length; i++)
				{
					Cqsf ccnl = connectedComponentsNodeLists[i];
					if (ccnl.Count >= minSize)
					{
						evil.Add(new thYK((sbyte)3, ccnl));
					}
				}
			}
			else
			{
				evil.ro(FindAttachedTrees(graph, directedness, minSize));
			}
			return evil;
		}

		private static bool IsUndirected(zaldaNia.Algorithms.Edge edge, IDataProvider directedness)
		{
			// Only an exact 0.0 counts as undirected; any other value, negative included, is
			// treated as directed.
			return directedness.GetDouble(edge) == 0.0;
		}

		/// <summary>
		/// Per node id, bfsLayers and dfsLayers hold the nodes collected below that node in the
		/// directed and undirected phases. The counts track how many children have reported to each
		/// node.
		/// </summary>
		private static System.Collections.Generic.IList<object> FindAttachedTrees(zaldaNia.Algorithms.Graph graph, IDataProvider directedness, int minSize)
		{
			System.Collections.Generic.IList<object> evil = new Lqf3();
			Cqsf[] bfsLayers = new Cqsf[graph.yAmf()];
			Cqsf[] dfsLayers = new Cqsf[graph.yAmf()];
			int[] bfsLayerCount = new int[graph.yAmf()];
			int[] dfsLayerCount = new int[graph.yAmf()];
			Cqsf currentBfsLayer = new Cqsf();
			Cqsf currentDfsLayer = new Cqsf();
			oqwb isTreeNode = new oqwb();
			NqCc peDP = graph.IjbT();
			// Seeds for the directed phase are nodes with EApx() of 1 whose only edge is directed
			// and points at them.
			for (gqJh mit = graph.Vjbm(); mit.vj5N(); mit.fj57())
			{
				rAp6 treeNode = mit.qjnJ;
				if (treeNode.EApx() != 1)
				{
					continue;
				}
				zaldaNia.Algorithms.Edge e = treeNode.QApv().SjnK;
				if (!IsUndirected(e, directedness) && e.Target == (System.Object)treeNode)
				{
					currentBfsLayer.Add(treeNode);
					bfsLayers[treeNode.mApJ()] = new Cqsf();
				}
			}

			while (!currentBfsLayer.kqOp())
			{
				// A child reports to the source of its first incoming edge, handing over itself
				// and what it collected. The parent moves on once EApx() − 1 children have
				// reported, its YAp5() is 1 and that edge is directed. For example, a parent with
				// EApx() 3 moves on after its second child.
				rAp6 child = currentBfsLayer.GqsS();
				rAp6 parent = child.CApn.Source;
				int id = parent.mApJ();
				if (bfsLayers[id] == null)
				{
					bfsLayers[id] = new Cqsf();
				}
				Cqsf subtree = bfsLayers[id];
				subtree.Add(child);
				subtree.sqOo(bfsLayers[child.mApJ()]);
				bfsLayerCount[id]++;
				if (bfsLayerCount[id] == parent.EApx() - 1 && parent.YAp5() == 1 && !IsUndirected(parent.CApn, directedness))
				{
					currentBfsLayer.XqOG(parent);
				}
			}

			oqwb roots = new oqwb();
			for (gqJh nit = graph.Vjbm(); nit.vj5N(); nit.fj57())
			{
				rAp6 node = nit.qjnJ;
				Cqsf subtree = bfsLayers[node.mApJ()];
				if (subtree == null)
				{
					// Seeds for the undirected phase are leaves attached by an undirected edge to
					// a node without a directed list. peDP holds each node's edge toward its
					// parent.
					if (node.EApx() == 1)
					{
						zaldaNia.Algorithms.Edge edge = node.QApv().SjnK;
						if (IsUndirected(edge, directedness) && bfsLayers[edge.jAye(node).mApJ()] == null)
						{
							currentDfsLayer.Add(node);
							dfsLayers[node.mApJ()] = new Cqsf();
							isTreeNode.Add(node);
							peDP.Set(node, edge);
						}
					}
				}
				else if (subtree.Count + 1 >= minSize && !roots.Contains(node))
				{
					roots.Add(node);
					subtree.bqOR(node);
					evil.Add(new thYK((sbyte)3, subtree));
				}
			}

			while (!currentDfsLayer.kqOp())
			{
				rAp6 child = currentDfsLayer.GqsS();
				rAp6 parent = ((zaldaNia.Algorithms.Edge)peDP.Get(child)).jAye(child);
				int id = parent.mApJ();
				if (dfsLayers[id] == null)
				{
					dfsLayers[id] = new Cqsf();
				}
				Cqsf subtree = dfsLayers[id];
				subtree.Add(child);
				subtree.sqOo(dfsLayers[child.mApJ()]);
				dfsLayerCount[id]++;
				// Once EApx() − 1 children have reported, the parent looks for an undirected edge
				// to a node that is not yet in the tree and has no directed list; if several
				// match, the last one found wins. Example: on path a–b–c–d with minSize 3, a lifts
				// b toward c, d reports to c, and c finds no free edge. b's report then gives c
				// the list {d, b, a}, reported as {d, b, a, c}.
				if (dfsLayerCount[id] != parent.EApx() - 1)
				{
					continue;
				}
				bool hasParentEdge = false;
				for (fqJR eit = parent.QApv(); eit.vj5N(); eit.fj57())
				{
					zaldaNia.Algorithms.Edge edge = eit.SjnK;
					rAp6 opposite = edge.jAye(parent);
					if (!isTreeNode.Contains(opposite) && bfsLayers[opposite.mApJ()] == null && IsUndirected(edge, directedness))
					{
						hasParentEdge = true;
						peDP.Set(parent, edge);
					}
				}
				if (hasParentEdge)
				{
					currentDfsLayer.XqOG(parent);
					isTreeNode.Add(parent);
				}
			}

			for (gqJh nit = graph.Vjbm(); nit.vj5N(); nit.fj57())
			{
				rAp6 node = nit.qjnJ;
				Cqsf subtree = dfsLayers[node.mApJ()];
				if (subtree != null && subtree.Count + 1 >= minSize && !roots.Contains(node))
				{
					roots.Add(node);
					subtree.bqOR(node);
					evil.Add(new thYK((sbyte)3, subtree));
				}
			}

			graph.Djb6(peDP);
			return evil;
		}

		/// <summary>
		/// The default is 3, and the setter does not check the value it is given.
		/// </summary>
		private int minimumSize = 3;
		public TreeSubstructureFinder()
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int GetMinimumSize()
		{
			return minimumSize;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetMinimumSize(int value)
		{
			minimumSize = value;
		}
	}
}
