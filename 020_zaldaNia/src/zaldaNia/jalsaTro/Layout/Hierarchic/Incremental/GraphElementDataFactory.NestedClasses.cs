/*
 * Nested helpers for incremental hierarchic layering. LayerList holds an ordered list of Layer
 * items and recomputes each layer's cached index lazily, after an insert or remove has shifted
 * later layers. Each Layer keeps its nodes and edges, and writes its own layer and each node's
 * position into that node's NodeInfo. GroupingStage lays out a grouped graph one group at a time.
 * It moves edges of group contents onto the group node and hides everything except one group's
 * children. It then runs the next stage and sequencing, restores the graph, recurses into each
 * group node of each layer, and splices the resulting child layers into the parent list in place
 * of the original layer.
 */
using System;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public partial class GraphElementDataFactory : IncrementalLayouterBase
	{
		internal sealed partial class LayerList : ILayerList
		{
			/// <summary>
			/// Valid positions run from 0 to Count, and a position above Count throws
			/// IndexOutOfRangeException. Inserting before the end shifts later layers, so their
			/// cached index fields go stale. For example, with 3 layers, inserting at 1 leaves the
			/// old layers 1 and 2 still holding 1 and 2 until UpdateIndices renumbers them to 2 and
			/// 3. Appending at Count shifts nothing, so the flag is left as it is.
			/// </summary>
			public ILayerItem Insert(LayerItemType type, int position)
			{
				if (layers.Count > position)
				{
					ILayerItem inserted = new Layer(this, (sbyte)type, position);
					layers.Add(position, inserted);
					this.indicesStale = true;
					return inserted;
				}
				if (layers.Count == position)
				{
					ILayerItem appended = new Layer(this, (sbyte)type, position);
					layers.Add(appended);
					return appended;
				}
				throw new IndexOutOfRangeException();
			}

			/// <summary>
			/// Removing the last layer moves no other layer, so only an earlier removal marks the
			/// indices stale.
			/// </summary>
			public void Remove(int index)
			{
				if (index < this.layers.Count - 1)
				{
					this.indicesStale = true;
				}
				Layer removed = (Layer)this.layers.Remove(index);
				// An index of -1 marks the layer as detached, so a later Layer.Remove on it throws
				// instead of removing whatever layer now sits at its old slot.
				removed.index = -1;
			}

			public int Size()
			{
				return this.layers.Count;
			}

			/// <summary>
			/// Renumbers every layer to its current list position in a single pass, and only when
			/// an earlier insert or remove set the stale flag.
			/// </summary>
			internal void UpdateIndices()
			{
				if (this.indicesStale)
				{
					for (int i = 0; i < this.layers.Count; i++)
					{
						Layer layer = (Layer)this.layers.Get(i);
						layer.index = i;
					}
					this.indicesStale = false;
				}
			}

			/// <summary>
			/// A single layer item. Its index field can lag behind after a list change, so callers
			/// read it through Index, which refreshes it first.
			/// </summary>
			internal sealed class Layer : ILayerItem
			{
				internal LayerRow row;

				internal int index;

				internal zaldaNia.jalsaTro.Algorithms.NodeList nodes;

				internal sbyte layerType;

				internal zaldaNia.jalsaTro.Algorithms.EdgeList edges;

				private readonly LayerList owner;

				/// <summary>
				/// Goes through Index rather than the raw field, so a stale index is corrected
				/// before the owner removes by position.
				/// </summary>
				public void Remove()
				{
					if (this.index < 0)
					{
						throw new InvalidOperationException();
					}
					this.owner.Remove(this.Index);
				}

				public Layer(LayerList owner, sbyte layerType, int index)
				{
					this.owner = owner;
					this.row = null;
					this.nodes = new zaldaNia.jalsaTro.Algorithms.NodeList();
					this.edges = new zaldaNia.jalsaTro.Algorithms.EdgeList();
					this.index = index;
					this.layerType = layerType;
				}

				public LayerRow Row
				{
					get
					{
						return this.row;
					}
					set
					{
						this.row = value;
					}
				}

				/// <summary>
				/// Appends the node at the end of the layer. Its position is the count before the
				/// add, so the first node gets 0 and the third gets 2. The owner's node data for
				/// the node must be a NodeInfo.
				/// </summary>
				public void Add(zaldaNia.jalsaTro.Algorithms.Node node)
				{
					NodeInfo info = (NodeInfo)this.owner.nodeInfo.GetNodeData(node);
					info.SetLayer(this);
					info.SetPosition(this.nodes.Count);
					this.nodes.Add(node);
				}

				/// <summary>
				/// Reading any layer's index brings the whole list up to date, not just this one
				/// layer.
				/// </summary>
				public int Index
				{
					get
					{
						if (this.owner.indicesStale)
						{
							this.owner.UpdateIndices();
						}
						return this.index;
					}
				}

				public zaldaNia.jalsaTro.Algorithms.NodeList List
				{
					get
					{
						return this.nodes;
					}
				}

				public LayerItemType Type
				{
					get
					{
						return (LayerItemType)this.layerType;
					}
				}

				/// <summary>
				/// Reorders the layer in place. The new list must have exactly as many nodes as the
				/// layer, otherwise an ArgumentException is thrown. Each existing cell gets the
				/// node at the same place in the new list, and positions are renumbered 0 to n-1 in
				/// the new order. The node's layer assignment is not touched.
				/// </summary>
				public void ReplaceNodes(zaldaNia.jalsaTro.Algorithms.PointPath list)
				{
					if (list.Count != this.nodes.Count)
					{
						throw new ArgumentException();
					}
					zaldaNia.jalsaTro.Algorithms.CellCursor sourceCell = list.FirstCell;
					zaldaNia.jalsaTro.Algorithms.CellCursor targetCell = this.nodes.FirstCell;
					int position = 0;
					while (sourceCell != null)
					{
						zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node)sourceCell.Info;
						targetCell.Info = node;
						NodeInfo info = (NodeInfo)this.owner.nodeInfo.GetNodeData(node);
						info.SetPosition(position);
						position++;
						sourceCell = sourceCell.Successor();
						targetCell = targetCell.Successor();
					}
				}

				/// <summary>
				/// Drops the matching cell and renumbers the remaining nodes so their positions
				/// stay contiguous. For example, removing b from [a, b, c] leaves a at 0 and c at
				/// 1. The removed node's own NodeInfo is left unchanged.
				/// </summary>
				public void Remove(zaldaNia.jalsaTro.Algorithms.Node node)
				{
					int position = 0;
					for (zaldaNia.jalsaTro.Algorithms.CellCursor cell = this.nodes.FirstCell; cell != null; cell = cell.Successor())
					{
						zaldaNia.jalsaTro.Algorithms.Node current = (zaldaNia.jalsaTro.Algorithms.Node)cell.Info;
						if (current == node)
						{
							this.nodes.RemoveCell(cell);
						}
						else
						{
							NodeInfo info = (NodeInfo)this.owner.nodeInfo.GetNodeData(current);
							info.SetPosition(position);
							position++;
						}
					}
				}

				public zaldaNia.jalsaTro.Algorithms.PointPath EdgeList
				{
					get
					{
						return this.edges;
					}
				}

				public void AddEdge(zaldaNia.jalsaTro.Algorithms.Edge edge)
				{
					this.edges.Add(edge);
				}
			}
		}

		/// <summary>
		/// Four lists with room for 120 items each. An instance is built by the owner's
		/// CreateLayerSetup before layering runs, and is then passed into RunSequencing in
		/// LayerGroupChildren.
		/// </summary>
		internal sealed class LayerSetup
		{
			internal readonly zaldaNia.jalsaTro.Util.IList pendingNodes;

			internal readonly zaldaNia.jalsaTro.Util.IList pendingEdges;

			internal readonly zaldaNia.jalsaTro.Util.IList pendingLayers;

			internal readonly zaldaNia.jalsaTro.Util.IList pendingOrders;

			public LayerSetup()
			{
				this.pendingNodes = new ObjectList(120);
				this.pendingEdges = new ObjectList(120);
				this.pendingLayers = new ObjectList(120);
				this.pendingOrders = new ObjectList(120);
			}
		}

		/// <summary>
		/// A layering stage that wraps nextStage. When lanes are active and the graph has groups,
		/// it lays out each group's children separately and merges the results.
		/// </summary>
		private class GroupingStage : ISequenceOptimizer
		{
			private ISequenceOptimizer nextStage;

			private ILayerSequenceAdjuster layering;

			private ISequenceOptimizer fallbackStage;

			private zaldaNia.jalsaTro.Algorithms.IDataMapReader layerKey;

			private zaldaNia.jalsaTro.Algorithms.INodeMap constraintKey;

			private zaldaNia.jalsaTro.Util.INodeMap reroutedTargets;

			private zaldaNia.jalsaTro.Util.INodeMap reroutedSources;

			private bool useGrouping;

			private readonly GraphElementDataFactory owner;

			public GroupingStage(GraphElementDataFactory owner, ISequenceOptimizer nextStage, ISequenceOptimizer fallbackStage, zaldaNia.jalsaTro.Algorithms.IDataMapReader layerKey, zaldaNia.jalsaTro.Algorithms.INodeMap constraintKey, bool useGrouping)
			{
				this.owner = owner;
				this.nextStage = nextStage;
				this.fallbackStage = fallbackStage;
				this.layerKey = layerKey;
				this.constraintKey = constraintKey;
				this.useGrouping = useGrouping;
			}

			/// <summary>
			/// There are three paths. Without a lane provider, the owner's RunLayering runs with no
			/// lane manager. If the lane manager is inactive or the graph is flat, the manager is
			/// restored and RunLayering runs with it. Otherwise the grouped path runs, and it ends
			/// with Restore as well, so every path that calls Prepare also calls Restore.
			/// </summary>
			public virtual void ApplyLayering(LayoutGraph graph, ILayerList layers, IIncrementalItemInfoProvider ldp)
			{
				zaldaNia.jalsaTro.Algorithms.IDataMapReader laneProvider = graph.GetDataProvider(GraphElementDataFactory.LayouterDataDpKey);
				if (laneProvider == null)
				{
					this.owner.RunLayering(graph, this.layerKey, this.nextStage, layers, ldp, this.fallbackStage, this.constraintKey, null);
					return;
				}
				LaneManager laneManager = (LaneManager)laneProvider.Get(graph);
				laneManager.Prepare();
				if (!laneManager.Active || zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy.IsFlat(graph))
				{
					laneManager.Restore();
					this.owner.RunLayering(graph, this.layerKey, this.nextStage, layers, ldp, this.fallbackStage, this.constraintKey, laneManager);
					return;
				}
				zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping = new zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy(graph);
				// A new aligner is created on each run, using the insertion mode current at that
				// time. It merges child layers in LayerGroupChildren.
				this.layering = new LayerAligner(this.owner.GetInsertionMode());
				zaldaNia.jalsaTro.Algorithms.IDataMapReader parentProvider = new GraphElementDataFactory.GroupingStage.ParentNodeProvider(grouping);
				zaldaNia.jalsaTro.Algorithms.Util.SubgraphHider hider = new zaldaNia.jalsaTro.Algorithms.Util.SubgraphHider(graph, parentProvider);
				zaldaNia.jalsaTro.Algorithms.EdgeList helperEdges = new zaldaNia.jalsaTro.Algorithms.EdgeList();
				// For each edge the hierarchy does not count as normal, this finds the deepest
				// group containing both ends. It builds each end's ancestor chain, topmost first,
				// with the root left out, then counts the shared prefix. For example, source chain
				// [G1, G2] and target chain [G1, G3] share a prefix of 1, so the common parent is
				// G1. With no shared prefix, the common parent is the root. A helper edge then
				// joins the two ends' representatives under that parent.
				if (this.useGrouping)
				{
					zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy hierarchy = new zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy(graph);
					try
					{
						zaldaNia.jalsaTro.Util.IList list = new ObjectList();
						zaldaNia.jalsaTro.Util.IList list2 = new ObjectList();
						// The loop walks a snapshot of the edges, so the helper edges created
						// inside it are never visited.
						for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = new zaldaNia.jalsaTro.Algorithms.EdgeList(graph.GetEdgeCursor()).Edges(); edgeCursor.IsValid; edgeCursor.Next())
						{
							zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
							if (!hierarchy.IsNormalEdge(edge))
							{
								list.Clear();
								list2.Clear();
								zaldaNia.jalsaTro.Algorithms.Node source = edge.Source;
								zaldaNia.jalsaTro.Algorithms.Node target = edge.Target;
								zaldaNia.jalsaTro.Algorithms.Node item = hierarchy.GetParent(source);
								while (item != hierarchy.Root)
								{
									list.Add(0, item);
									item = hierarchy.GetParent(item);
								}
								item = hierarchy.GetParent(target);
								while (item != hierarchy.Root)
								{
									list2.Add(0, item);
									item = hierarchy.GetParent(item);
								}
								int num = 0;
								while (num < list.Count && num < list2.Count && list.Get(num) == list2.Get(num))
								{
									num++;
								}
								zaldaNia.jalsaTro.Algorithms.Node node;
								if (num <= 0)
								{
									node = hierarchy.Root;
								}
								else
								{
									node = (zaldaNia.jalsaTro.Algorithms.Node)list.Get(num - 1);
								}
								zaldaNia.jalsaTro.Algorithms.Node commonParent = node;
								zaldaNia.jalsaTro.Algorithms.Node v = hierarchy.GetRepresentative(source, commonParent);
								zaldaNia.jalsaTro.Algorithms.Node node2 = hierarchy.GetRepresentative(target, commonParent);
								helperEdges.Add(graph.CreateEdge(v, node2));
							}
						}
					}
					finally
					{
						// The extra hierarchy is disposed even if edge creation throws.
						hierarchy.Dispose();
					}
				}
				// A null parent starts the recursion at the top level. The helper edges take part
				// in this layering and are removed right after it.
				this.LayerGroupChildren(graph, null, layers, grouping, hider, ldp);
				for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor helperCursor = helperEdges.Edges(); helperCursor.IsValid; helperCursor.Next())
				{
					graph.RemoveEdge(helperCursor.Edge);
				}
				grouping.Dispose();
				laneManager.Restore();
			}

			/// <summary>
			/// Lays out the children of one parent, where null means the top level, and then
			/// expands each group node found in the resulting layers. Rerouting, hiding and state
			/// saving are undone in reverse order before any recursion. This matters because the
			/// recursive call overwrites the reroute maps held in this instance.
			/// </summary>
			private void LayerGroupChildren(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node parent, ILayerList layers, zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping, zaldaNia.jalsaTro.Algorithms.Util.SubgraphHider hider, IIncrementalItemInfoProvider ldp)
			{
				this.RerouteGroupEdges(graph, grouping, grouping.GetChildren(parent));
				hider.HideAllBut(parent);
				ChildGraphState state = new ChildGraphState();
				state.Save(graph);
				GraphElementDataFactory.LayerSetup setup = this.owner.CreateLayerSetup(graph, this.layerKey);
				this.nextStage.ApplyLayering(graph, layers, ldp);
				this.owner.AssignRowsToNodes(graph, layers);
				if (grouping.IsGroupNode(parent))
				{
					// Only a real group node passes the hierarchy and parent to sequencing; the
					// top level passes neither.
					this.owner.RunSequencing(this.fallbackStage, graph, layers, ldp, setup, (zaldaNia.jalsaTro.Algorithms.IDataSetter)this.constraintKey, grouping, parent);
				}
				else
				{
					this.owner.RunSequencing(this.fallbackStage, graph, layers, ldp, setup, (zaldaNia.jalsaTro.Algorithms.IDataSetter)this.constraintKey, null);
				}
				state.Restore(graph);
				hider.UnhideAll();
				this.RestoreReroutedEdges(graph);
				// The index is advanced by hand because the layer list grows and shrinks while
				// this loop runs.
				int num = 0;
				while (num < layers.Size())
				{
					ILayerItem layer = layers.GetLayer(num);
					zaldaNia.jalsaTro.Algorithms.NodeList layerNodes = layer.List;
					ILayerList subLayers = layers.CreateInstance();
					zaldaNia.jalsaTro.Algorithms.NodeList plainNodes = new zaldaNia.jalsaTro.Algorithms.NodeList();
					zaldaNia.jalsaTro.Algorithms.NodeList groupNodes = new zaldaNia.jalsaTro.Algorithms.NodeList();
					for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = layerNodes.Nodes(); nodeCursor.IsValid; nodeCursor.Next())
					{
						zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
						if (grouping.IsGroupNode(node))
						{
							// Each group node gets its own child layer list. A group whose
							// children produce no layers is treated as a plain node. All non-empty
							// groups in the same layer are merged by the aligner into one shared
							// subLayers list.
							ILayerList childLayers = layers.CreateInstance();
							this.LayerGroupChildren(graph, node, childLayers, grouping, hider, ldp);
							if (childLayers.Size() > 0)
							{
								this.layering.AdjustLayers(graph, ldp, childLayers, subLayers);
								groupNodes.Add(node);
							}
							else
							{
								plainNodes.Add(node);
							}
						}
						else
						{
							plainNodes.Add(node);
						}
					}
					// A layer without a group node that has child layers is kept unchanged; only
					// layers holding one are replaced by merged sub-layers.
					if (groupNodes.Count <= 0)
					{
						num++;
						continue;
					}
					// Plain nodes of the layer all go into one sub-layer chosen by insertion mode:
					// Top uses 0, Bottom uses count-1, and Center uses count/2. For example, count
					// 5 gives 2 and count 4 gives 2. Any other mode keeps 0.
					int count = subLayers.Size();
					int targetIndex = 0;
					NodeInsertionMode mode = this.owner.GetInsertionMode();
					if (mode == NodeInsertionMode.Top)
					{
						targetIndex = 0;
					}
					else if (mode == NodeInsertionMode.Bottom)
					{
						targetIndex = count - 1;
					}
					else if (mode == NodeInsertionMode.Center)
					{
						targetIndex = count / 2;
					}
					for (zaldaNia.jalsaTro.Algorithms.INodeCursor plainCursor = plainNodes.Nodes(); plainCursor.IsValid; plainCursor.Next())
					{
						subLayers.GetLayer(targetIndex).Add(plainCursor.Node);
					}
					// Sub-layers are inserted at num through num+count-1, which pushes the
					// original layer to num+count, where it is removed. For example, a layer at 2
					// with 3 sub-layers fills 2, 3 and 4, and the original at 5 is removed. The
					// loop then continues at 5, which is the next original layer.
					for (int num2 = 0; num2 < count; num2++)
					{
						ILayerItem subLayer = subLayers.GetLayer(num2);
						ILayerItem insertedLayer = layers.Insert(subLayer.Type, num + num2);
						for (zaldaNia.jalsaTro.Algorithms.INodeCursor subCursor = subLayer.List.Nodes(); subCursor.IsValid; subCursor.Next())
						{
							insertedLayer.Add(subCursor.Node);
						}
					}
					num += count;
					layers.Remove(num);
				}
			}

			/// <summary>
			/// Both maps are replaced on each call, so edges rerouted by an earlier call must
			/// already be restored. Every edge entering or leaving any descendant of a child group
			/// is reattached to the group node, and its original endpoint is recorded. An edge
			/// between two descendants of the same group has its target moved first, so the
			/// outgoing pass then sees the group as its target and leaves its source alone.
			/// </summary>
			private void RerouteGroupEdges(LayoutGraph graph, zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping, zaldaNia.jalsaTro.Algorithms.NodeList nodes)
			{
				this.reroutedTargets = new EdgeDataMap();
				this.reroutedSources = new EdgeDataMap();
				for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = nodes.Nodes(); nodeCursor.IsValid; nodeCursor.Next())
				{
					zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
					if (grouping.IsGroupNode(node))
					{
						zaldaNia.jalsaTro.Algorithms.NodeList descendants = new zaldaNia.jalsaTro.Algorithms.NodeList();
						this.CollectDescendants(grouping, node, descendants);
						zaldaNia.jalsaTro.Algorithms.EdgeList outEdges = new zaldaNia.jalsaTro.Algorithms.EdgeList();
						zaldaNia.jalsaTro.Algorithms.EdgeList inEdges = new zaldaNia.jalsaTro.Algorithms.EdgeList();
						for (zaldaNia.jalsaTro.Algorithms.INodeCursor descendantCursor = descendants.Nodes(); descendantCursor.IsValid; descendantCursor.Next())
						{
							zaldaNia.jalsaTro.Algorithms.Node descendant = descendantCursor.Node;
							inEdges.AddAll(descendant.InEdges());
							outEdges.AddAll(descendant.OutEdges());
						}
						for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor inCursor = inEdges.Edges(); inCursor.IsValid; inCursor.Next())
						{
							zaldaNia.jalsaTro.Algorithms.Edge edge = inCursor.Edge;
							if (edge.Source != node)
							{
								this.reroutedTargets.Put(edge, edge.Target);
								graph.ChangeEdge(edge, edge.Source, node);
							}
						}
						for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor outCursor = outEdges.Edges(); outCursor.IsValid; outCursor.Next())
						{
							zaldaNia.jalsaTro.Algorithms.Edge edge2 = outCursor.Edge;
							if (edge2.Target != node)
							{
								this.reroutedSources.Put(edge2, edge2.Source);
								graph.ChangeEdge(edge2, node, edge2.Target);
							}
						}
					}
				}
			}

			/// <summary>
			/// Depth-first walk that adds every nested child, including the inner group nodes
			/// themselves.
			/// </summary>
			private void CollectDescendants(zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping, zaldaNia.jalsaTro.Algorithms.Node parent, zaldaNia.jalsaTro.Algorithms.NodeList result)
			{
				zaldaNia.jalsaTro.Algorithms.NodeList children = grouping.GetChildren(parent);
				zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = children.Nodes();
				while (nodeCursor.IsValid)
				{
					zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
					result.Add(node);
					if (grouping.IsGroupNode(node))
					{
						this.CollectDescendants(grouping, node, result);
					}
					nodeCursor.Next();
				}
			}

			/// <summary>
			/// Works over a snapshot of the edges. Sources are restored first, then targets. Each
			/// ChangeEdge keeps the edge's current other end, so an edge rerouted at both ends gets
			/// both of them back after the two passes.
			/// </summary>
			private void RestoreReroutedEdges(LayoutGraph graph)
			{
				zaldaNia.jalsaTro.Algorithms.EdgeList edges = new zaldaNia.jalsaTro.Algorithms.EdgeList(graph.GetEdgeCursor());
				zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = edges.Edges();
				while (edgeCursor.IsValid)
				{
					zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
					zaldaNia.jalsaTro.Algorithms.Node source = (zaldaNia.jalsaTro.Algorithms.Node)this.reroutedSources.Get(edge);
					if (source != null)
					{
						graph.ChangeEdge(edge, source, edge.Target);
					}
					edgeCursor.Next();
				}
				edgeCursor = edges.Edges();
				while (edgeCursor.IsValid)
				{
					zaldaNia.jalsaTro.Algorithms.Edge edge2 = edgeCursor.Edge;
					zaldaNia.jalsaTro.Algorithms.Node target = (zaldaNia.jalsaTro.Algorithms.Node)this.reroutedTargets.Get(edge2);
					if (target != null)
					{
						graph.ChangeEdge(edge2, edge2.Source, target);
					}
					edgeCursor.Next();
				}
			}

			/// <summary>
			/// Gives SubgraphHider each node's parent group, and returns null for a null holder.
			/// </summary>
			private sealed class ParentNodeProvider : zaldaNia.jalsaTro.Algorithms.Util.DataProvider
			{
				private readonly zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping;

				public ParentNodeProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping)
				{
					this.grouping = grouping;
				}

				public override object Get(object dataHolder)
				{
					if (dataHolder == null)
					{
						return null;
					}
					return this.grouping.GetParent((zaldaNia.jalsaTro.Algorithms.Node)dataHolder);
				}
			}
		}

		private partial class EdgeGrouper
		{
			private zaldaNia.jalsaTro.Algorithms.IDataMapReader sourceKey;

			internal zaldaNia.jalsaTro.Algorithms.IDataMapReader targetKey;
		}
	}
}
