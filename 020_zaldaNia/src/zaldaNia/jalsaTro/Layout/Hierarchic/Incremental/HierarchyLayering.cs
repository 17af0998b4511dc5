using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The group layering of <see cref="GroupLayeringManager"/>: the root group (itself), a
	/// <see cref="GroupBounds"/> for every group node of the graph's grouping, which group each node
	/// belongs to, and the per-layer rows of every group, rebuilt from the layers and sorted so that
	/// each group's nodes stay together in every layer it spans.
	/// </summary>
	internal class HierarchyLayering : GroupBounds
	{
		private readonly GroupLayeringManager owner;

		private readonly IItemDataProvider itemData;

		private readonly ObjectList groups = new ObjectList();

		private readonly HashMapping groupMap = new HashMapping();

		private readonly HashMapping ownerGroups = new HashMapping();

		private readonly Dictionary<GroupBounds, GroupBounds> parents = new Dictionary<GroupBounds, GroupBounds>();

		private float[] nodeWeights;

		internal HierarchyLayering(GroupLayeringManager owner, LayoutGraph graph, IItemDataProvider ldp) : base(null)
		{
			this.owner = owner;
			this.itemData = ldp;
			groups.Add(this);
			if (!GroupHierarchy.HasGroupingData(graph))
			{
				return;
			}
			GroupHierarchy hierarchy = new GroupHierarchy(graph);
			for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
			{
				if (hierarchy.IsGroupNode(nc.Node))
				{
					GroupBounds group = new GroupBounds(nc.Node);
					groups.Add(group);
					groupMap.Put(nc.Node, group);
				}
			}
			for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
			{
				Node parent = hierarchy.GetParent(nc.Node);
				GroupBounds parentGroup = parent != null ? (GroupBounds) groupMap.Get(parent) : null;
				if (parentGroup == null)
				{
					parentGroup = this;
				}
				GroupBounds group = (GroupBounds) groupMap.Get(nc.Node);
				if (group != null)
				{
					parents[group] = parentGroup;
					parentGroup.AddItem(group);
				}
				AssignToGroup(nc.Node, parentGroup);
			}
			hierarchy.Dispose();
		}

		/// <summary>The root and every group, the root first.</summary>
		internal ObjectList Groups
		{
			get { return groups; }
		}

		/// <summary>Group node to its group.</summary>
		internal DataMap GroupMap
		{
			get { return groupMap; }
		}

		/// <summary>Whether the graph has groups to keep together.</summary>
		internal bool IsEnabled()
		{
			return groups.Count > 1;
		}

		/// <summary>The group the node lies in directly; the root for a node of none.</summary>
		internal GroupBounds GetOwnerGroup(Node node)
		{
			GroupBounds group = (GroupBounds) ownerGroups.Get(node);
			if (group != null)
			{
				return group;
			}
			INodeInfo info = itemData.GetNodeData(node);
			if (info != null && (info.Type == NodeKind.GroupBegin || info.Type == NodeKind.GroupEnd) && groupMap.Get(info.GroupNode) != null)
			{
				return (GroupBounds) groupMap.Get(info.GroupNode);
			}
			return this;
		}

		/// <summary>Moves the node into the group.</summary>
		internal void AssignToGroup(Node node, GroupBounds group)
		{
			GroupBounds previous = (GroupBounds) ownerGroups.Get(node);
			if (previous != null)
			{
				previous.RemoveItem(node);
			}
			ownerGroups.Put(node, group);
			group.AddItem(node);
		}

		/// <summary>Takes the label and bend nodes just added to the group (see AddItem) as its own.</summary>
		internal void RegisterLabelNode(Node groupNode, INodeInfo labelData)
		{
			GroupBounds group = groupNode != null ? (GroupBounds) groupMap.Get(groupNode) : this;
			if (group == null)
			{
				return;
			}
			for (LinkedNode cell = group.GetContents().FirstCell; cell != null; cell = cell.Previous())
			{
				if (cell.Info is Node && ownerGroups.Get(cell.Info) == null)
				{
					ownerGroups.Put(cell.Info, group);
				}
			}
		}

		/// <summary>
		/// Rebuilds every group's rows from the layers: each node, unless ignored, goes into its
		/// group's row of its layer, and a group into its parent's row the first time one of its
		/// nodes appears there; rows keep the order of the layers.
		/// </summary>
		internal void ResetLayers(ILayerList layers, INodeMap ignoredNodes)
		{
			for (int i = 0; i < groups.Count; i++)
			{
				((GroupBounds) groups.Get(i)).ClearRows();
			}
			for (int i = 0; i < layers.Size(); i++)
			{
				for (LinkedNode cell = layers.GetRow(i).List.FirstCell; cell != null; cell = cell.Previous())
				{
					Node node = (Node) cell.Info;
					if (ignoredNodes != null && ignoredNodes.GetBool(node))
					{
						continue;
					}
					GroupBounds group = GetOwnerGroup(node);
					group.GetLayerItems(i).Add(node);
					for (GroupBounds child = group; child != this; child = parents[child])
					{
						DoublyLinkedList parentRow = parents[child].GetLayerItems(i);
						if (parentRow.Contains(child))
						{
							break;
						}
						parentRow.Add(child);
					}
				}
			}
		}

		/// <summary>
		/// Sets the first and last layer each group below the given one spans (its own rows and those
		/// of its child groups); returns the given group's span as {first, last}, {-1, -1} for none.
		/// </summary>
		internal int[] AssignLayers(ILayerList layers, IItemDataProvider infos, GroupBounds group)
		{
			int first = -1;
			int last = -1;
			for (int i = 0; i < group.RowCount && i < layers.Size(); i++)
			{
				if (!group.GetLayerItems(i).Empty)
				{
					if (first < 0)
					{
						first = i;
					}
					last = i;
				}
			}
			for (LinkedNode cell = group.GetContents().FirstCell; cell != null; cell = cell.Previous())
			{
				if (cell.Info is GroupBounds)
				{
					int[] span = AssignLayers(layers, infos, (GroupBounds) cell.Info);
					if (span[0] >= 0 && (first < 0 || span[0] < first))
					{
						first = span[0];
					}
					if (span[1] > last)
					{
						last = span[1];
					}
				}
			}
			group.TopLayer = first >= 0 ? layers.GetRow(first) : null;
			group.BottomLayer = last >= 0 ? layers.GetRow(last) : null;
			return new int[] { first, last };
		}

		/// <summary>Each group's border channels are those of its first and last layer.</summary>
		internal void ApplyLayerBounds(ILayerList layers, IItemDataProvider infos)
		{
			for (int i = 0; i < groups.Count; i++)
			{
				GroupBounds group = (GroupBounds) groups.Get(i);
				group.UpperBorderLayer = group.TopLayer;
				group.LowerBorderLayer = group.BottomLayer;
			}
		}

		/// <summary>Tells every node's data the group node it lies in.</summary>
		internal void ApplyNodeData(IItemDataProvider infos)
		{
			for (int i = 0; i < groups.Count; i++)
			{
				GroupBounds group = (GroupBounds) groups.Get(i);
				for (LinkedNode cell = group.GetContents().FirstCell; cell != null; cell = cell.Previous())
				{
					GroupedIncrementalLayerer.IEdgeCellHolder holder = cell.Info is Node ? infos.GetNodeData((Node) cell.Info) as GroupedIncrementalLayerer.IEdgeCellHolder : null;
					if (holder != null && holder.Type != NodeKind.GroupBegin && holder.Type != NodeKind.GroupEnd)
					{
						holder.AddNode(group.GroupNode);
					}
				}
			}
		}

		/// <summary>Takes the groups' begin and end nodes out of them, which are about to be removed.</summary>
		internal void ClearNodeData(IItemDataProvider infos)
		{
			for (int i = 0; i < groups.Count; i++)
			{
				GroupBounds group = (GroupBounds) groups.Get(i);
				for (LinkedNode cell = group.GetContents().FirstCell; cell != null; cell = cell.Previous())
				{
					if (cell.Info is Node)
					{
						NodeKind type = infos.GetNodeData((Node) cell.Info).Type;
						if (type == NodeKind.GroupBegin || type == NodeKind.GroupEnd)
						{
							group.GetContents().RemoveCell(cell);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gives a begin and an end node to every group in each layer it spans, first and last in its
		/// row, and adds them to the layer.
		/// </summary>
		internal void ApplyItemFactory(ILayerList layers, ILayeredItemFactory itemFactory)
		{
			for (int i = 1; i < groups.Count; i++)
			{
				GroupBounds group = (GroupBounds) groups.Get(i);
				if (group.TopLayer == null || group.BottomLayer == null)
				{
					continue;
				}
				for (int l = group.TopLayer.Index; l <= group.BottomLayer.Index; l++)
				{
					ILayer layer = layers.GetRow(l);
					Node begin = itemFactory.CreateTypedNode(group.GroupNode, layer, (sbyte) NodeKind.GroupBegin);
					Node end = itemFactory.CreateTypedNode(group.GroupNode, layer, (sbyte) NodeKind.GroupEnd);
					layer.Add(begin);
					layer.Add(end);
					DoublyLinkedList row = group.GetLayerItems(l);
					row.AddFirst(begin);
					row.Add(end);
					for (GroupBounds child = group; child != this; child = parents[child])
					{
						DoublyLinkedList parentRow = parents[child].GetLayerItems(l);
						if (parentRow.Contains(child))
						{
							break;
						}
						parentRow.Add(child);
					}
				}
			}
		}

		/// <summary>
		/// Gives the nodes the layering added (edge dummies, proxies) a group: a node whose data names
		/// a group lies in it, any other the innermost group holding both ends of the edge it stands
		/// for.
		/// </summary>
		internal void ApplyLayerChanges(ILayerList layers)
		{
			for (int i = 0; i < layers.Size(); i++)
			{
				for (LinkedNode cell = layers.GetRow(i).List.FirstCell; cell != null; cell = cell.Previous())
				{
					Node node = (Node) cell.Info;
					if (ownerGroups.Get(node) != null)
					{
						continue;
					}
					INodeInfo info = itemData.GetNodeData(node);
					if (info == null || info.Type == NodeKind.GroupBegin || info.Type == NodeKind.GroupEnd)
					{
						continue;
					}
					GroupBounds group = info.GroupNode != null ? (GroupBounds) groupMap.Get(info.GroupNode) : null;
					if (group == null && info.AssociatedEdge != null && info.AssociatedEdge.Graph != null)
					{
						group = CommonGroup(GetOwnerGroup(info.AssociatedEdge.Source), GetOwnerGroup(info.AssociatedEdge.Target));
					}
					AssignToGroup(node, group ?? this);
				}
			}
		}

		/// <summary>Drops the nodes that have left the graph from every group.</summary>
		internal void PurgeLayers(ILayerList layers, IItemDataProvider infos)
		{
			for (int i = 0; i < groups.Count; i++)
			{
				DoublyLinkedList contents = ((GroupBounds) groups.Get(i)).GetContents();
				for (LinkedNode cell = contents.FirstCell; cell != null; cell = cell.Previous())
				{
					if (cell.Info is Node && ((Node) cell.Info).Graph == null)
					{
						ownerGroups.Remove(cell.Info);
						contents.RemoveCell(cell);
					}
				}
			}
		}

		/// <summary>Gives the nodes still without a group in the layers theirs (see ApplyLayerChanges).</summary>
		internal void RefreshLayers(ILayerList layers, IItemDataProvider infos)
		{
			ApplyLayerChanges(layers);
		}

		/// <summary>Rebuilds the rows from the layers as they are now.</summary>
		internal void SyncLayers(ILayerList layers, IItemDataProvider infos)
		{
			ApplyLayerChanges(layers);
			ResetLayers(layers, null);
		}

		/// <summary>Drops the nodes that have left the graph before the layers are rebuilt.</summary>
		internal void FinalizeLayers()
		{
			PurgeLayers(null, itemData);
		}

		/// <summary>Drops a layer's row from every group; the rows below move up.</summary>
		internal void RemoveLayer(int layer)
		{
			for (int i = 0; i < groups.Count; i++)
			{
				((GroupBounds) groups.Get(i)).RemoveRow(layer);
			}
		}

		/// <summary>
		/// Sets the sort weights of the layer: a node's is given by its index, a group's is the mean of
		/// its items' in the layer (child groups first).
		/// </summary>
		internal void ComputeNodeWeights(int layer, float[] weights, IDataAccessor varNodes, IItemDataProvider infos, bool topDown)
		{
			nodeWeights = weights;
			ComputeWeight(this, layer);
		}

		private float ComputeWeight(GroupBounds group, int layer)
		{
			float sum = 0;
			int count = 0;
			for (LinkedNode cell = group.GetLayerItems(layer).FirstCell; cell != null; cell = cell.Previous())
			{
				sum += cell.Info is GroupBounds ? ComputeWeight((GroupBounds) cell.Info, layer) : nodeWeights[((Node) cell.Info).Index];
				count++;
			}
			group.Weight = count > 0 ? sum / count : 0;
			return group.Weight;
		}

		/// <summary>
		/// Orders every group's row of the layer by weight, keeping the order of equal weights; a
		/// group's begin node stays first and its end node last.
		/// </summary>
		internal void SortLayer(int layer, bool topDown, IDataAccessor varNodes)
		{
			for (int i = 0; i < groups.Count; i++)
			{
				GroupBounds group = (GroupBounds) groups.Get(i);
				DoublyLinkedList row = group.GetLayerItems(layer);
				List<object> items = new List<object>();
				object begin = null;
				object end = null;
				for (LinkedNode cell = row.FirstCell; cell != null; cell = cell.Previous())
				{
					NodeKind type = cell.Info is Node ? itemData.GetNodeData((Node) cell.Info).Type : NodeKind.Normal;
					if (type == NodeKind.GroupBegin && group != this)
					{
						begin = cell.Info;
					}
					else if (type == NodeKind.GroupEnd && group != this)
					{
						end = cell.Info;
					}
					else
					{
						items.Add(cell.Info);
					}
				}
				float[] keys = new float[items.Count];
				for (int k = 0; k < keys.Length; k++)
				{
					keys[k] = items[k] is GroupBounds ? ((GroupBounds) items[k]).Weight : nodeWeights[((Node) items[k]).Index];
				}
				int[] order = new int[items.Count];
				for (int k = 0; k < order.Length; k++)
				{
					order[k] = k;
				}
				System.Array.Sort(order, (a, b) => keys[a] != keys[b] ? keys[a].CompareTo(keys[b]) : a.CompareTo(b));
				row.Clear();
				if (begin != null)
				{
					row.Add(begin);
				}
				foreach (int k in order)
				{
					row.Add(items[k]);
				}
				if (end != null)
				{
					row.Add(end);
				}
			}
		}

		/// <summary>
		/// Moves the border positions of the channel's groups whose upper (lower) border lies in the
		/// layer by the accumulated shift.
		/// </summary>
		internal void ApplyChannelShift(BorderRoute channelRouter, ILayer layer, bool upper, double akkuYShift)
		{
			for (int i = 1; i < groups.Count; i++)
			{
				GroupBounds group = (GroupBounds) groups.Get(i);
				if (!channelRouter.Contains(group))
				{
					continue;
				}
				if (upper && group.UpperBorderLayer == layer)
				{
					group.UpperPosition += akkuYShift;
				}
				else if (!upper && group.LowerBorderLayer == layer)
				{
					group.LowerPosition += akkuYShift;
				}
			}
		}

		/// <summary>The group node of the innermost group holding both nodes; null for the root.</summary>
		internal Node FindMergedNode(Node n1, Node n2)
		{
			return CommonGroup(GetOwnerGroup(n1), GetOwnerGroup(n2)).GroupNode;
		}

		private GroupBounds CommonGroup(GroupBounds g1, GroupBounds g2)
		{
			HashSet<GroupBounds> ancestors = new HashSet<GroupBounds>();
			for (GroupBounds g = g1; g != null; g = g == this ? null : parents[g])
			{
				ancestors.Add(g);
			}
			for (GroupBounds g = g2; g != null; g = g == this ? null : parents[g])
			{
				if (ancestors.Contains(g))
				{
					return g;
				}
			}
			return this;
		}
	}
}
