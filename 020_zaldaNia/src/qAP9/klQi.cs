/*
 * Builds a parent/child tree over the nodes of a graph from the node-id, parent-id and group-flag
 * providers, with null standing for a virtual root. The constructor links each node to its parent
 * through a NodeInfo kept in a graph node map. It then computes, for each group, the edges that
 * have exactly one end inside its subtree. The query methods read that tree, and TjeK disposes the
 * map, after which no other call works.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	// Grouping hierarchy of a graph, built from the data providers registered with the keys of LlQv.
	public class klQi
	{
		private zaldaNia.Algorithms.Graph graph;
		/// <summary>
		/// Holds a NodeInfo for each node. It is created by nYUC and freed by MYUr inside TjeK.
		/// </summary>
		private NqCc infoMap;
		/// <summary>
		/// The info for the virtual root. Its children are the top-level nodes.
		/// </summary>
		private NodeInfo rootInfo;

		public klQi([NotNull] zaldaNia.Algorithms.Graph graph)
		{
			this.graph = graph;
			IYqP();
		}

		/// <summary>
		/// Runs two passes over the nodes. The first maps ids to nodes; the second links each node
		/// to the node its parent id names, or to the root when there is none.
		/// </summary>
		protected virtual void IYqP()
		{
			IDataProvider nodeIds = graph.ijb7(LlQv.QlQB);
			IDataProvider parentIds = graph.ijb7(LlQv.ilQE);
			bool hasParentIds = parentIds != null;
			IDataProvider groups = graph.ijb7(LlQv.KlQe);
			bool hasGroups = groups != null;
			infoMap = nYUC(graph);
			rootInfo = new NodeInfo(null, new Cqsf());
			IDictionary<object, object> idToNode = new Bqwq();
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				// With duplicate ids, the last node visited wins.
				idToNode[GetId(node, nodeIds)] = node;
			}
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				object parentId = hasParentIds ? parentIds.Get(node) : null;
				rAp6 parent = (rAp6) idToNode[parentId];
				NodeInfo info = GetInfo(node);
				NodeInfo parentInfo = GetInfo(parent);
				AddChild(parentInfo, node);
				info.Parent = parent;
				// A flagged group with no children still gets an empty list, so vYUD counts it as
				// a group. AddChild also gives a list to any node that has children, so such a
				// node counts as a group whatever its flag.
				if (hasGroups && groups.GetBool(node) && info.Children == null)
				{
					info.Children = new Cqsf();
				}
			}
			CalculateInterEdges(kYUL, rootInfo);
		}

		/// <summary>
		/// When there is no provider or no id, the node itself serves as its id.
		/// </summary>
		private static object GetId(rAp6 node, IDataProvider ids)
		{
			object id = ids != null ? ids.Get(node) : null;
			return id != null ? id : node;
		}

		/// <summary>
		/// Works depth first. Edges of the direct children whose other end has another parent are
		/// collected first. Then each child group's InEdges and OutEdges are merged in, and an edge
		/// that appears once as incoming and once as outgoing cancels out. Example: an edge from
		/// deep inside child C1 to deep inside child C2 leaves C1's list, meets the same edge in
		/// C2's InEdges, and is removed. This leaves only the edges with one end outside the group.
		/// </summary>
		private void CalculateInterEdges(rAp6 group, NodeInfo groupInfo)
		{
			if (groupInfo.Children == null)
			{
				return;
			}
			Vqa3 outEdgeCells = new Vqa3();
			Vqa3 inEdgeCells = new Vqa3();
			Phhn outEdges = new Phhn();
			Phhn inEdges = new Phhn();
			for (HhGx cell = groupInfo.Children.kqOD; cell != null; cell = cell.ShGg())
			{
				rAp6 child = (rAp6) cell.AhGX;
				for (zaldaNia.Algorithms.Edge edge = child.CApn; edge != null; edge = edge.cAyg)
				{
					if (MYUt(edge.Source) != group)
					{
						inEdgeCells.a(edge, inEdges.XqOG(edge));
					}
				}
				for (zaldaNia.Algorithms.Edge edge = child.GApt; edge != null; edge = edge.gAyd)
				{
					if (MYUt(edge.Target) != group)
					{
						outEdgeCells.a(edge, outEdges.XqOG(edge));
					}
				}
				NodeInfo childInfo = (NodeInfo) infoMap.Get(child);
				CalculateInterEdges(child, childInfo);
			}
			for (HhGx cell = groupInfo.Children.kqOD; cell != null; cell = cell.ShGg())
			{
				rAp6 child = (rAp6) cell.AhGX;
				NodeInfo childInfo = (NodeInfo) infoMap.Get(child);
				// InEdges and OutEdges are always assigned together, so checking OutEdges covers
				// both. Leaves have neither list.
				if (childInfo.OutEdges == null)
				{
					continue;
				}
				for (HhGx edgeCell = childInfo.OutEdges.kqOD; edgeCell != null; edgeCell = edgeCell.ShGg())
				{
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) edgeCell.AhGX;
					HhGx inCell = (HhGx) inEdgeCells.b(edge);
					if (inCell == null)
					{
						outEdgeCells.a(edge, outEdges.XqOG(edge));
					}
					else
					{
						inEdges.WqOM(inCell);
						inEdgeCells.a(edge);
					}
				}
				for (HhGx edgeCell = childInfo.InEdges.kqOD; edgeCell != null; edgeCell = edgeCell.ShGg())
				{
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) edgeCell.AhGX;
					HhGx outCell = (HhGx) outEdgeCells.b(edge);
					if (outCell == null)
					{
						inEdgeCells.a(edge, inEdges.XqOG(edge));
					}
					else
					{
						outEdges.WqOM(outCell);
						outEdgeCells.a(edge);
					}
				}
			}
			// The virtual root gets lists too, because CalculateInterEdges starts at it.
			groupInfo.InEdges = inEdges;
			groupInfo.OutEdges = outEdges;
		}

		[CanBeNull]
		public virtual zaldaNia.Algorithms.Graph XjKM
		{
			get
			{
				return graph;
			}
		}

		/// <summary>
		/// Adds the given node to the list of child nodes of the group described by <paramref name="groupInfo"/>.
		/// </summary>
		private void AddChild(NodeInfo groupInfo, rAp6 node)
		{
			if (groupInfo.Children == null)
			{
				groupInfo.Children = new Cqsf();
			}
			groupInfo.Children.Add(node);
		}

		/// <summary>
		/// Null maps to the root. A node without an info gets a new empty one, which is stored as a
		/// side effect.
		/// </summary>
		private NodeInfo GetInfo(rAp6 node)
		{
			if (node == null)
			{
				return rootInfo;
			}
			NodeInfo info = (NodeInfo) infoMap.Get(node);
			if (info == null)
			{
				info = new NodeInfo(null, null);
				infoMap.Set(node, info);
			}
			return info;
		}

		/// <summary>
		/// Creates the node info map.
		/// </summary>
		[NotNull]
		protected virtual NqCc nYUC([NotNull] zaldaNia.Algorithms.Graph graph)
		{
			// This method and MYUr are an overridable pair, so a subclass can supply and free the
			// map in another way.
			return graph.IjbT();
		}

		/// <summary>
		/// Disposes the node info map.
		/// </summary>
		protected virtual void MYUr([CanBeNull]zaldaNia.Algorithms.Graph graph, [CanBeNull]NqCc infoMap)
		{
			if (graph != null && infoMap != null)
			{
				graph.Djb6(infoMap);
			}
		}

		/// <summary>
		/// Returns the parent of the given node. </summary>
		[CanBeNull]
		public virtual rAp6 MYUt([NotNull]rAp6 node)
		{
			if (node == null)
			{
				throw new System.ArgumentException("Given node is the virtual root!");
			}
			// Top-level nodes return null, which is the virtual root.
			return ((NodeInfo) infoMap.Get(node)).Parent;
		}

		/// <summary>
		/// Returns the virtual root node.
		/// </summary>
		[CanBeNull]
		public virtual rAp6 kYUL
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the direct children of <code>parent</code>.
		/// </summary>
		[CanBeNull]
		public virtual Cqsf aYUs([CanBeNull]rAp6 parent)
		{
			if (parent != null)
			{
				return ((NodeInfo) infoMap.Get(parent)).Children;
			}
			else
			{
				return rootInfo.Children;
			}
		}

		/// <summary>
		/// Returns all descendants of <code>parent</code>.
		/// </summary>
		[NotNull]
		public virtual Cqsf wYUa([CanBeNull]rAp6 parent)
		{
			Cqsf descendants = new Cqsf();
			CollectDescendants(parent, descendants);
			return descendants;
		}

		private void CollectDescendants(rAp6 parent, Cqsf descendants)
		{
			// The parent must have a child list, that is, it must be a group. Each node is added
			// before its subtree.
			NodeInfo info = parent == null ? rootInfo : (NodeInfo) infoMap.Get(parent);
			for (HhGx cell = info.Children.kqOD; cell != null; cell = cell.ShGg())
			{
				rAp6 node = (rAp6) cell.AhGX;
				descendants.Add(node);
				if (vYUD(node))
				{
					CollectDescendants(node, descendants);
				}
			}
		}

		public virtual bool vYUD([CanBeNull]rAp6 node)
		{
			// Null, the virtual root, always counts as a group.
			return node == null || ((NodeInfo) infoMap.Get(node)).Children != null;
		}

		public virtual bool gYU8([NotNull]rAp6 node)
		{
			// True for a group that has at least one child.
			return vYUD(node) && !aYUs(node).kqOp();
		}

		/// <summary>
		/// Indicates whether source and target of the given edge have the same parent.
		/// </summary>
		public virtual bool EYUI([NotNull]zaldaNia.Algorithms.Edge edge)
		{
			return MYUt(edge.Source) == MYUt(edge.Target);
		}

		/// <summary>
		/// Returns the edges that enter the given group from outside.
		/// </summary>
		[CanBeNull]
		public virtual Phhn DYUf([CanBeNull]rAp6 group)
		{
			// For a node that has no info, GetInfo creates an empty one, so this returns null.
			return GetInfo(group).InEdges;
		}

		/// <summary>
		/// Returns the edges that leave the given group.
		/// </summary>
		[CanBeNull]
		public virtual Phhn XYUw([CanBeNull]rAp6 group)
		{
			return GetInfo(group).OutEdges;
		}

		[CanBeNull]
		public virtual rAp6 gYUZ([NotNull]rAp6 node, [CanBeNull]rAp6 group)
		{
			// Climbs from the node to the ancestor that is a direct child of the group. Example:
			// with the chain n→A→B and group B, the result is A. If the group is null, the
			// top-level ancestor is returned; if the group is not an ancestor, the result is null.
			if (node == null)
			{
				throw new System.ArgumentException("no representative for virtual root!");
			}
			rAp6 parent = MYUt(node);
			while (parent != group && parent != null)
			{
				node = parent;
				parent = MYUt(node);
			}
			if (parent != null || group == null)
			{
				return node;
			}
			return null;
		}

		/// <summary>
		/// Disposes the map and clears all fields. Later queries dereference null.
		/// </summary>
		public virtual void TjeK()
		{
			MYUr(graph, infoMap);
			graph = null;
			infoMap = null;
			rootInfo = null;
		}

		public static bool LlQM([NotNull] zaldaNia.Algorithms.Graph graph)
		{
			return graph.ijb7(LlQv.KlQe) != null && graph.ijb7(LlQv.QlQB) != null && graph.ijb7(LlQv.ilQE) != null;
		}

		/// <summary>
		/// True when any of the three grouping providers is missing, or when no node's id is used
		/// as any node's parent id, which means the hierarchy is flat.
		/// </summary>
		public static bool XlQN([NotNull] zaldaNia.Algorithms.Graph graph)
		{
			if (LlQM(graph))
			{
				IDataProvider nodeIds = graph.ijb7(LlQv.QlQB);
				IDataProvider parentIds = graph.ijb7(LlQv.ilQE);
				oqwb parents = new oqwb();
				for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
				{
					parents.Add(parentIds.Get(cursor.qjnJ));
					if (parents.Contains(GetId(cursor.qjnJ, nodeIds)))
					{
						return false;
					}
				}
				for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
				{
					if (parents.Contains(GetId(cursor.qjnJ, nodeIds)))
					{
						return false;
					}
				}
				return true;
			}
			return true;
		}

		/// <summary>
		/// Returns the lowest common ancestor of the two passed nodes.
		/// </summary>
		[CanBeNull]
		public virtual rAp6 fYUy([CanBeNull]rAp6 node1, [CanBeNull]rAp6 node2)
		{
			if (node1 == null)
			{
				return null;
			}
			if (node2 == null)
			{
				return null;
			}
			if (node1 == node2)
			{
				return MYUt(node1);
			}
			int[] ancestorMarks = new int[node1.Graph.qAm8()];
			for (rAp6 ancestor = MYUt(node1); ancestor != null; ancestor = MYUt(ancestor))
			{
				ancestorMarks[ancestor.mApJ()]++;
			}
			for (rAp6 ancestor = MYUt(node2); ancestor != null; ancestor = MYUt(ancestor))
			{
				if (ancestorMarks[ancestor.mApJ()] > 0)
				{
					return ancestor;
				}
			}
			return kYUL;
		}

		/// <summary>
		/// Children null marks a node that is not a group. InEdges and OutEdges are set only for
		/// groups, by CalculateInterEdges.
		/// </summary>
		internal sealed class NodeInfo
		{
			internal rAp6 Parent;
			internal Cqsf Children;
			internal Phhn InEdges;
			internal Phhn OutEdges;
			internal NodeInfo(rAp6 parent, Cqsf children)
			{
				Parent = parent;
				this.Children = children;
			}
		}
	}
}
