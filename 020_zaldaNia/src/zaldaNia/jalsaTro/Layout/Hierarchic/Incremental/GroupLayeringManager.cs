/*
 * Keeps the group (nested node) side of an incremental layered layout consistent with the layer
 * list, through a HierarchyLayering tree of GroupBounds that mirrors the group hierarchy over the
 * layers. Nearly every method does nothing unless Active is true, that is, unless the layering is
 * enabled. A typical run hides group nodes in InitializeGroupLayering, swaps edge ends at group
 * nodes for proxy nodes in ApplyPortConstraints, and keeps group members contiguous while layers
 * are reset, sorted and reordered. It then moves side-port edges onto GroupBegin/GroupEnd border
 * nodes in RouteEdgesAroundGroups and CleanUpSameLayerEdges, and puts the ends back later through
 * ApplyEdgeBindings, RerouteProxyEdges and ReattachEdgeEnds, which clip paths at the group bounds.
 * The graph, the node and edge data provider, the proxy edge maps, the binding list and the lane
 * border cache are shared across these calls. The constructor installs a group data provider of
 * its own and Dispose restores the previous one.
 */
using Math = System.Math;
using Array = System.Array;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util.Geom;


namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {

	/// <summary>
	/// This is a helper class collecting several problem specific methods 
	/// operating on the layer sequence.
	/// </summary>
	public partial class GroupLayeringManager {

		/// <summary>
		/// Tolerance used by IsDiagonal to detect 45 degree segments and passed to the exact line
		/// intersection in ClipSegment.
		/// </summary>
		private const double Epsilon = 0.001;
		
		/// <summary>
		/// Filled by CollectProxyEdges with hidden east/west side edges that join two proxy nodes
		/// of the same group; RouteEdgesAroundGroups unhides and reroutes each of them.
		/// </summary>
		internal readonly EdgeList ProxyEdges;
		internal LayoutGraph graph;
		internal IItemDataProvider nodeInfos;
		internal IDataAccessor groupNodeData;
		internal GroupingLayouter groupingLayerer;
		internal IDataAccessor groupKeyProvider;
		/// <summary>
		/// EdgeProxyBinding records created by RouteEdgesAroundGroups (cleared at its start) and
		/// replayed in insertion order by ApplyEdgeBindings.
		/// </summary>
		private DoublyLinkedList edgeBindings;
		/// <summary>
		/// Created by InitializeGroupLayering in active mode; it holds the hidden group nodes until
		/// ReleaseGroupLayering unhides them and drops the hider.
		/// </summary>
		private GraphHider hider;
		private HierarchyLayering layering;
		private double minimumGroupDistance;
		/// <summary>
		/// These two maps, keyed by edge, hold the proxy node an edge end was moved away from in
		/// CleanUpSameLayerEdges; RerouteProxyEdges reads them to move that end back.
		/// </summary>
		private readonly IEdgeMap sourceProxyMap;
		private readonly IEdgeMap targetProxyMap;
		/// <summary>
		/// Maps a group node to a two-element LaneKey array (top lane, bottom lane) built lazily by
		/// ComputeGroupBorderData; an entry is computed once and then reused.
		/// </summary>
		private readonly DataMap groupBorderCache;
		/// <summary>
		/// Seeded with 0, so the random node weights drawn in ComputeLayerPositions are the same on
		/// every run and the layout stays deterministic.
		/// </summary>
		private zaldaNia.jalsaTro.Util.Random random;
		/// <summary>
		/// Node ordering accessor set through SetVarNodesData and handed to every weight
		/// computation and layer sort.
		/// </summary>
		internal IDataAccessor varNodesData;

		/// <summary>
		/// Constructor.
		/// </summary>
		internal GroupLayeringManager(LayoutGraph graph, IItemDataProvider ldp, IDataAccessor groupNodeDp) {
			ProxyEdges = new EdgeList();
			this.edgeBindings = new DoublyLinkedList();
			// Fixed seed of 0: repeated layouts of the same graph draw the same weight sequence.
			this.random = new zaldaNia.jalsaTro.Util.Random(0L);
			this.graph = graph;
			nodeInfos = ldp;
			groupNodeData = groupNodeDp;
			// The layering must exist before GroupNodeMap is installed below, because that map
			// answers through IsGroupNode, which reads Active and so the layering.
			this.layering = new HierarchyLayering(this, graph, ldp);
			this.groupBorderCache = new HashMapping();
			this.sourceProxyMap = MapFactory.CreateHashedEdgeMap();
			this.targetProxyMap = MapFactory.CreateHashedEdgeMap();
			// An existing group data provider is remembered and replaced by a GroupNodeMap whose
			// GetBool answers with IsGroupNode, so later readers see this manager's group view;
			// Dispose puts the remembered provider back.
			groupKeyProvider = graph.GetDataProvider(GroupingKeys.GroupDpKey);
			if(groupKeyProvider != null) {
				IDataAccessor dp = new GroupNodeMap(this);
				graph.AddDataProvider(GroupingKeys.GroupDpKey, dp);
			}
		}

		/// <summary>
		/// Returns whether group node descriptors exist, that means, whether the graph 
		/// is a clustered graph. 
		/// </summary>
		internal virtual bool HasGroupData() {
			// Null group node data means the graph has no clustering; RemoveEmptyLayers and the
			// lane border queries then do nothing or return null.
			return groupNodeData != null;
		}

		/// <summary>
		/// Must be paired with ReleaseGroupLayering. In active mode each group node is hidden so
		/// that only member nodes and proxies take part in layering; in inactive mode a fresh
		/// GroupingLayouter prepares the graph, and ReleaseGroupLayering relies on it.
		/// </summary>
		public virtual void InitializeGroupLayering() {
			if(Active) {
				this.hider = new GraphHider(graph);
				for(int i = 0; i < this.layering.Groups.Count; i++) {
					GroupBounds group = (GroupBounds)this.layering.Groups.Get(i);
					// Entries without a group node (the root layering) are skipped, as are group
					// nodes that are no longer in the graph; only nodes still present are hidden.
					if(group.GroupNode == null)
						continue;
					if(group.GroupNode.Graph == null)
						continue;
					this.hider.HideNode(group.GroupNode);
				}
			} else {
				groupingLayerer = new GroupingLayouter();
				groupingLayerer.PrepareGraph(graph);
			}
		}

		public virtual void ReleaseGroupLayering() {
			// Unhides everything hidden in InitializeGroupLayering and drops the hider, so a
			// second release in active mode does nothing.
			if(Active) {
				if(this.hider != null) {
					this.hider.UnhideAll();
					this.hider = null;
				}
			} else {
				// Inactive mode restores through the GroupingLayouter created in
				// InitializeGroupLayering, so that call must have come first.
				groupingLayerer.RestoreGraph(graph);
			}
		}

		/// <summary>
		/// Same as <see cref="ResetLayers(ILayerList, INodeMap)"/> but with a <c>null</c>
		/// <c>ignoredNodes</c> map.
		/// </summary>
		internal virtual void ResetLayers(ILayerList layers) {
			ResetLayers(layers, null);
		}

		/// <summary>
		/// Recomputes the layers each group spans; ignoredNodes, when given, marks nodes the
		/// layering leaves out (ResolveIncrementalEdges passes its incremental marks here).
		/// </summary>
		internal virtual void ResetLayers(ILayerList layers, INodeMap ignoredNodes) {
			if(!Active)
				return;
			this.layering.ResetLayers(layers, ignoredNodes);
		}

		/// <summary>
		/// Pushes the layering's per-node group data into the shared node data provider.
		/// </summary>
		internal virtual void ApplyNodeData(ILayerList layers) {
			if(!Active)
				return;
			this.layering.ApplyNodeData(this.nodeInfos);
		}

		/// <summary>
		/// Assigns layers to groups; the layering is passed as both receiver and root argument.
		/// </summary>
		internal virtual void ApplyLayerEdges(ILayerList layers)  {
			if(!Active)
				return;
			this.layering.AssignLayers(layers, nodeInfos, this.layering);
		}

		/// <summary>
		/// Lets the layering record the upper and lower border layers and the bounds of each group
		/// from the current layer list.
		/// </summary>
		internal virtual void ApplyLayerBounds(ILayerList layers) {
			if(!Active)
				return;
			this.layering.ApplyLayerBounds(layers, nodeInfos);
		}

		/// <summary>
		/// Builds each group's rectangle from its border nodes and then applies it to the group
		/// node. GroupBegin nodes add their left x, GroupEnd nodes their right x (x plus width),
		/// both at the node's y. In the group's upper or lower border layer a begin node also
		/// extends the box up by UpperOffset or down by LowerOffset. Example: a begin node at (10,
		/// 50) in the upper border layer with UpperOffset 20 adds (10, 50) and (10, 30).
		/// </summary>
		internal virtual void AlignGroupNodes(ILayerList layers) {
			if(!Active) {
				return;
			}
			for(int i = 0; i < layers.Size(); i++) {
				ILayer layer = layers.GetRow(i);
				// Layers that hold only source or target group nodes are not used for bounds.
				if(layer.Type == LayerItemType.SourceGroupNodes || layer.Type == LayerItemType.TargetGroupNodes) {
					continue;
				}
				for(LinkedNode cell = layer.List.FirstCell; cell != null; cell = cell.Previous()) {
					Node groupNode = (Node) cell.Info;
					INodeInfo groupData = nodeInfos.GetNodeData(groupNode);
					if(groupData.Type != NodeKind.GroupBegin && groupData.Type != NodeKind.GroupEnd) {
						continue;
					}
					double tmpSum = graph.GetX(groupNode);
					if(groupData.Type == NodeKind.GroupEnd) {
						tmpSum += graph.GetWidth(groupNode);
					}
					GroupBounds groupLayer = GetGroupNodeData(groupData.GroupNode);
					// The first border node found starts a zero-size rectangle at its point; later
					// nodes grow it through Add.
					if(groupLayer.Bounds != null) {
						groupLayer.Bounds.Add(tmpSum, graph.GetY(groupNode));
					} else {
						groupLayer.Bounds = new RectangleBase.Double(tmpSum, graph.GetY(groupNode), 0d, 0d);
					}
					if(groupData.Type == NodeKind.GroupBegin) {
						if(groupLayer.UpperBorderLayer == layer) {
							groupLayer.Bounds.Add(tmpSum, graph.GetY(groupNode) - groupLayer.UpperOffset);
						}
						if(groupLayer.LowerBorderLayer == layer) {
							groupLayer.Bounds.Add(tmpSum, graph.GetY(groupNode) + groupLayer.LowerOffset);
						}
					}
				}
			}

			// The root layering has no group node of its own, so it is skipped; every other group
			// node gets the collected bounds as its size and top-left corner.
			for(IIterator cursor = this.layering.Groups.GetIterator(); cursor.HasNext;) {
				GroupBounds gLayer = (GroupBounds) cursor.Next();
				if(gLayer == this.layering)
					continue;
				graph.SetSize(gLayer.GroupNode, gLayer.Bounds.Width, gLayer.Bounds.Height);
				graph.SetTopLeft(gLayer.GroupNode, gLayer.Bounds.X, gLayer.Bounds.Y);
			}
		}

		/// <summary>
		/// Runs only with clustering data. It finds the top-level ancestor of every node in
		/// visiting order, compacts each top-level group once (CompactGroup recurses into
		/// subgroups), and finally deletes the layers that became empty.
		/// </summary>
		internal virtual void RemoveEmptyLayers(ILayerList layers) {
			if(!Active) {
				return;
			}
			if(!HasGroupData()) {
				return;
			}

			// Add all nodes that have no parent node.
			// We do this in order of appearance to ensure a
			// deterministic algorithm order.
			IList topLevelNodes = new NodeList();
			// AncestorPathCollector maps each visited node to its outermost ancestor, so one
			// top-level group can appear several times; for nodes a and b inside group G the list
			// is [G, G], and the set below makes G compact once.
			this.VisitGroup(this.layering, new AncestorPathCollector(this, topLevelNodes));
			ISet added = new NodeSet();
			IIterator cursor = topLevelNodes.GetIterator();
			while(cursor.HasNext) {
				Node node = (Node) cursor.Next();
				if(added.Contains(node)) continue;
				added.Add(node);
				if(IsGroupNode(node)) {
					CompactGroup(node, layers);
				}
			}

			// Walks from the last layer down, so Remove(li) never shifts the index of a layer that
			// has not been checked yet.
			for(int li = layers.Size(); li-- > 0;) {
				ILayer layer = layers.GetRow(li);
				if(layer.List.Empty) {
					layers.Remove(li);
				}
			}
		}

		/// <summary>
		/// Packs a group's members into consecutive layers and moves foreign nodes that fall into
		/// the group's lane range out of its layer span. Members are collected per layer; outside
		/// nodes whose lane lies strictly between the group's border lanes, or on a border lane
		/// when their own parent reaches into the range, are moved. Their parent groups become
		/// subgroups whose layer span is tracked. Members are then reinserted around an index
		/// derived from where moved nodes want to sit, and subgroups are placed above or below.
		/// Child groups are compacted afterwards.
		/// </summary>
		private void CompactGroup(Node groupNode, ILayerList layers) {
			GroupBounds group = GetGroupNodeData(groupNode);
			if(group == null) {
				return;
			}
			Node parent = GetParentNode(groupNode);

			LaneKey topData = GetGroupTopData(groupNode);
			// Missing top or bottom lane data counts as lane 0.
			int minLane = topData != null ? topData.ComputedLaneIndex : 0;
			LaneKey bottomData = GetGroupBottomData(groupNode);
			int maxLane = bottomData != null ? bottomData.ComputedLaneIndex : 0;

			int lastLayer = group.BottomLayer.Index;
			int firstLayer = group.TopLayer.Index;
			// lanes[i] gathers the group's own members found in layer firstLayer + i.
			DoublyLinkedList[] lanes = new DoublyLinkedList[lastLayer - firstLayer + 1];
			int minSubLayer = int.MaxValue;
			int maxSubLayer = int.MinValue;

			IList movedNodes = new NodeList();
			ISet movedNodesSet = new NodeSet();
			IList subGroups = new NodeList();
			ISet subGroupsSet = new NodeSet();

			for(int i = firstLayer; i < lastLayer + 1; i++) {
				lanes[i - firstLayer] = new DoublyLinkedList();
				ILayer layer = layers.GetRow(i);
				for(INodeCursor nodes = layer.List.Nodes(); nodes.Ok; nodes.Next()) {
					Node node = nodes.Node;
					LaneKey laneData = nodeInfos.GetNodeData(node).Context;
					if(IsInGroup(node, groupNode)) {
						lanes[i - firstLayer].Add(node);
						continue;
					}
					if(laneData == null) {
						continue;
					}
					int lane = laneData.ComputedLaneIndex;
					bool inside = false;
					// Example with minLane 1 and maxLane 3: a node in lane 2 is inside; a node in
					// lane 1 counts only if its parent group's bottom lane is above 1, i.e. its
					// parent extends into the range. With minLane equal to maxLane only the strict
					// test applies, so nothing counts.
					if(minLane < lane && lane < maxLane) {
						inside = true;
					} else if(minLane != maxLane) {
						Node ownerParent = GetParentNode(node);
						if(ownerParent != null) {
							if(minLane == lane) {
								LaneKey parentBottom = GetGroupBottomData(ownerParent);
								inside |= parentBottom != null && parentBottom.ComputedLaneIndex > minLane;
							}
							if(maxLane == lane) {
								LaneKey parentTop = GetGroupTopData(ownerParent);
								inside |= parentTop != null && parentTop.ComputedLaneIndex < maxLane;
							}
						}
					}
					// Nodes already moved are skipped so no node is handled twice.
					if(!inside || movedNodesSet.Contains(node)) {
						continue;
					}
					movedNodes.Add(node);
					movedNodesSet.Add(node);
					Node movedParent = GetParentNode(node);
					// The parent of a moved node is recorded as a subgroup unless it is missing,
					// is this group's own parent, or was already recorded; the subgroup's top and
					// bottom layers widen the sub-layer span.
					if(movedParent == null || movedParent == parent || subGroupsSet.Contains(movedParent)) {
						continue;
					}
					subGroups.Add(movedParent);
					subGroupsSet.Add(movedParent);
					GroupBounds subGroup = GetGroupNodeData(movedParent);
					if(subGroup == null) {
						continue;
					}
					if(minSubLayer > subGroup.TopLayer.Index) {
						minSubLayer = subGroup.TopLayer.Index;
					}
					if(maxSubLayer < subGroup.BottomLayer.Index) {
						maxSubLayer = subGroup.BottomLayer.Index;
					}
				}
			}

			// Only moved nodes at this group's own nesting level (same parent, or top level)
			// decide the insert point. Each one reports whether it prefers a position above the
			// group content; the deepest upper layer and the shallowest lower layer are kept.
			if(!movedNodes.Empty) {
				bool hasUpper = false;
				bool hasLower = false;
				int maxUpperLayer = int.MinValue;
				int minLowerLayer = int.MaxValue;
				ISet groupContent = new NodeSet();
				for(int i = 0; i < lanes.Length; i++) {
					groupContent.AddAll(lanes[i]);
				}
				for(IIterator it = movedNodes.GetIterator(); it.HasNext;) {
					Node node = (Node) it.Next();
					Node nodeParent = GetParentNode(node);
					if(nodeParent != null && nodeParent != parent) {
						continue;
					}
					int layerIndex = nodeInfos.GetNodeData(node).Layer;
					if(PrefersUpperPosition(groupContent, node)) {
						hasUpper = true;
						if(maxUpperLayer < layerIndex) {
							maxUpperLayer = layerIndex;
						}
					} else {
						hasLower = true;
						if(minLowerLayer > layerIndex) {
							minLowerLayer = layerIndex;
						}
					}
				}

				// One upper and one lower lane list per layer of the combined subgroup span
				// starting at minSubLayer.
				int subLayerCount = maxSubLayer - minSubLayer + 1;
				DoublyLinkedList[] upperLanes = new DoublyLinkedList[subLayerCount];
				DoublyLinkedList[] lowerLanes = new DoublyLinkedList[subLayerCount];
				for(int i = 0; i < subLayerCount; i++) {
					upperLanes[i] = new DoublyLinkedList();
					lowerLanes[i] = new DoublyLinkedList();
				}
				// Subgroups nested inside another recorded subgroup are skipped because
				// MoveChildrenToLanes on the outer one already recurses into them; each outermost
				// subgroup goes to the lower or the upper lanes according to IsGroupUpperPreferred
				// over its leaf descendants.
				for(IIterator it = subGroups.GetIterator(); it.HasNext;) {
					Node subGroupNode = (Node) it.Next();
					if(HasAncestorIn(subGroupNode, subGroupsSet)) {
						continue;
					}
					if(!IsGroupUpperPreferred(GetDescendants(subGroupNode), firstLayer, lastLayer)) {
						MoveChildrenToLanes(subGroupNode, layers, lowerLanes, minSubLayer);
					} else {
						MoveChildrenToLanes(subGroupNode, layers, upperLanes, minSubLayer);
					}
				}

				// Example: with maxUpperLayer 4 and minLowerLayer 7 the sum is 11 and insertIndex
				// becomes 6 (the middle, rounded up); with only upper nodes it is the layer after
				// the deepest one; with only lower nodes the shallowest lower layer; otherwise
				// firstLayer.
				int insertIndex;
				if(hasUpper && hasLower) {
					int sum = maxUpperLayer + minLowerLayer;
					insertIndex = sum % 2 == 0 ? sum / 2 : sum / 2 + 1;
				} else if(hasUpper) {
					insertIndex = maxUpperLayer + 1;
				} else if(hasLower) {
					insertIndex = minLowerLayer;
				} else {
					insertIndex = firstLayer;
				}

				int offset;
				// When moved nodes take part, every member is taken out of its layer and one new
				// Normal layer is inserted per non-empty member layer, starting at insertIndex, so
				// the group becomes contiguous; offset then ends just after the last inserted
				// layer. Otherwise the lower sub-layers go right after lastLayer.
				if(hasUpper || hasLower) {
					for(int i = 0; i < lanes.Length; i++) {
						if(lanes[i].Empty) {
							continue;
						}
						ILayer layer = layers.GetRow(firstLayer + i);
						for(ICursor c = lanes[i].Cursor(); c.Ok; c.Next()) {
							layer.Remove((Node) c.Current);
						}
					}
					offset = 0;
					for(int i = 0; i < lanes.Length; i++) {
						if(lanes[i].Empty) {
							continue;
						}
						ILayer layer = layers.Insert(LayerItemType.Normal, insertIndex + offset);
						for(ICursor c = lanes[i].Cursor(); c.Ok; c.Next()) {
							layer.Add((Node) c.Current);
						}
						offset++;
					}
					offset += insertIndex;
				} else {
					offset = lastLayer + 1;
				}

				// Lower sub-layers are inserted first, after the group; the upper ones are
				// inserted afterwards at insertIndex, which pushes the group and the lower layers
				// down by subLayerCount, so upper content ends above the group and lower content
				// below it. Emptied layers are deleted later by RemoveEmptyLayers.
				for(int i = 0; i < subLayerCount; i++) {
					ILayer layer = layers.Insert(LayerItemType.Normal, offset + i);
					for(ICursor c = lowerLanes[i].Cursor(); c.Ok; c.Next()) {
						layer.Add((Node) c.Current);
					}
				}
				for(int i = 0; i < subLayerCount; i++) {
					ILayer layer = layers.Insert(LayerItemType.Normal, insertIndex + i);
					for(ICursor c = upperLanes[i].Cursor(); c.Ok; c.Next()) {
						layer.Add((Node) c.Current);
					}
				}
				// Group layer spans are recomputed so the child groups visited next see the new
				// layer indices.
				ResetLayers(layers);
			}

			// Child groups are compacted after the parent, on the updated layer list.
			for(INodeCursor children = GetChildren(groupNode).Nodes(); children.Ok; children.Next()) {
				if(IsGroupNode(children.Node)) {
					CompactGroup(children.Node, layers);
				}
			}
		}

		/// <summary>
		/// Counts the node's in-edges from group content in the same or an upper layer and its
		/// out-edges to group content in the same or a lower layer. The node prefers the upper
		/// position when the first count does not exceed the second; ties, and nodes with no such
		/// edges, go up.
		/// </summary>
		private bool PrefersUpperPosition(ISet groupContent, Node node) {
			int predecessorCount = 0;
			int successorCount = 0;
			int layer = nodeInfos.GetNodeData(node).Layer;
			for(IEdgeCursor cursor = node.CreateInEdgeCursor(); cursor.Ok; cursor.Next()) {
				Node opposite = cursor.Edge.Source;
				if(groupContent.Contains(opposite) && !(nodeInfos.GetNodeData(opposite).Layer > layer)) {
					predecessorCount++;
				}
			}
			for(IEdgeCursor cursor = node.CreateOutEdgeCursor(); cursor.Ok; cursor.Next()) {
				Node opposite = cursor.Edge.Target;
				if(groupContent.Contains(opposite) && !(nodeInfos.GetNodeData(opposite).Layer < layer)) {
					successorCount++;
				}
			}
			return predecessorCount <= successorCount;
		}

		/// <summary>
		/// Counts edges leaving the node set: in-edges from layers between minLayer and the
		/// member's own layer, and out-edges to layers between the member's layer and maxLayer;
		/// edges inside the set are ignored. Example: one counted in-edge against two counted
		/// out-edges returns true, so the set goes above.
		/// </summary>
		private bool IsGroupUpperPreferred(NodeList nodes, int minLayer, int maxLayer) {
			int inEdgeCount = 0;
			int outEdgeCount = 0;
			ISet set = new NodeSet(nodes);
			for(INodeCursor cursor = nodes.Nodes(); cursor.Ok; cursor.Next()) {
				int nodeLayer = nodeInfos.GetNodeData(cursor.Node).Layer;
				for(IEdgeCursor inEdges = cursor.Node.CreateInEdgeCursor(); inEdges.Ok; inEdges.Next()) {
					Node opposite = inEdges.Edge.Source;
					if(set.Contains(opposite)) {
						continue;
					}
					int oppositeLayer = nodeInfos.GetNodeData(opposite).Layer;
					if(oppositeLayer >= minLayer && oppositeLayer <= nodeLayer) {
						inEdgeCount++;
					}
				}
				for(IEdgeCursor outEdges = cursor.Node.CreateOutEdgeCursor(); outEdges.Ok; outEdges.Next()) {
					Node opposite = outEdges.Edge.Target;
					if(set.Contains(opposite)) {
						continue;
					}
					int oppositeLayer = nodeInfos.GetNodeData(opposite).Layer;
					if(oppositeLayer <= maxLayer && oppositeLayer >= nodeLayer) {
						outEdgeCount++;
					}
				}
			}
			return inEdgeCount <= outEdgeCount;
		}

		/// <summary>
		/// Delegates to the layering, which resolves merged nodes.
		/// </summary>
		internal virtual Node FindMergedNode(Node n1, Node n2) {
			return layering.FindMergedNode(n1, n2);
		}

		/// <summary>
		/// Flattens a group recursively: every non-group descendant is removed from its layer row
		/// and appended to lanes[layer - minLayer]. Each descendant's layer must lie within the
		/// lane array's range.
		/// </summary>
		private void MoveChildrenToLanes(Node groupNode, ILayerList layers, DoublyLinkedList[] lanes, int minLayer) {
			INodeCursor nodes = this.GetChildren(groupNode).Nodes();
			while(nodes.Ok) {
				Node node = nodes.Node;
				if(this.IsGroupNode(node)) {
					this.MoveChildrenToLanes(node, layers, lanes, minLayer);
				} else {
					int layer = this.nodeInfos.GetNodeData(node).Layer;
					layers.GetRow(layer).Remove(node);
					lanes[layer - minLayer].Add(node);
				}
				nodes.Next();
			}
		}

		/// <summary>
		/// Walks the parent chain upward, excluding the node itself; top-level nodes return false.
		/// </summary>
		private bool HasAncestorIn(Node node, ISet nodes) {
			Node parent = GetParentNode(node);
			while(parent != null) {
				if(nodes.Contains(parent)) {
					return true;
				}
				parent = GetParentNode(parent);
			}
			return false;
		}

		/// <summary>
		/// Top border lane of the group (smallest lane index among its descendants), or null
		/// without clustering data or lane data.
		/// </summary>
		internal virtual LaneKey GetGroupTopData(Node groupNode) {
			if(HasGroupData()) {
				this.ComputeGroupBorderData(groupNode);
				return ((LaneKey[])this.groupBorderCache.Get(groupNode))[0];
			}

			return null;
		}

		/// <summary>
		/// Bottom border lane (largest lane index), or null as for the top lane.
		/// </summary>
		internal virtual LaneKey GetGroupBottomData(Node groupNode) {
			if(HasGroupData()) {
				this.ComputeGroupBorderData(groupNode);
				return ((LaneKey[])this.groupBorderCache.Get(groupNode))[1];
			}

			return null;
		}

		/// <summary>
		/// Folds lane keys over the group tree and caches the result: entry 0 keeps the key with
		/// the smallest ComputedLaneIndex, entry 1 the largest. Leaf nodes use their own Context,
		/// else the group node data if it is a LaneKey; subgroups contribute their cached pair.
		/// Example: children in lanes 2 and 5 plus a subgroup spanning lanes 1..3 give [lane 1,
		/// lane 5]. Both entries stay null when no descendant has lane data.
		/// </summary>
		private void ComputeGroupBorderData(Node groupNode) {
			if(this.groupBorderCache.ContainsKey(groupNode)) {
				return;
			}
			LaneKey[] borderLanes = new LaneKey[2];
			INodeCursor nodes = this.GetChildren(groupNode).Nodes();
			while(nodes.Ok) {
				Node node = nodes.Node;
				if(this.IsGroupNode(node)) {
					this.ComputeGroupBorderData(node);
					LaneKey[] childBorderLanes = (LaneKey[])this.groupBorderCache.Get(node);
					if(childBorderLanes[0] != null) {
						if(borderLanes[0] == null || borderLanes[0].ComputedLaneIndex > childBorderLanes[0].ComputedLaneIndex) {
							borderLanes[0] = childBorderLanes[0];
						}
					}
					if(childBorderLanes[1] != null) {
						if(borderLanes[1] == null || borderLanes[1].ComputedLaneIndex < childBorderLanes[1].ComputedLaneIndex) {
							borderLanes[1] = childBorderLanes[1];
						}
					}
				} else {
					LaneKey dat = this.nodeInfos.GetNodeData(node).Context;
					if(dat == null) {
						object groupData = this.groupNodeData.Get(node);
						if(groupData is LaneKey) {
							dat = (LaneKey) groupData;
						}
					}
					if(dat != null) {
						if(borderLanes[0] == null || borderLanes[0].ComputedLaneIndex > dat.ComputedLaneIndex) {
							borderLanes[0] = dat;
						}
						if(borderLanes[1] == null || borderLanes[1].ComputedLaneIndex < dat.ComputedLaneIndex) {
							borderLanes[1] = dat;
						}
					}
				}
				nodes.Next();
			}
			this.groupBorderCache.Put(groupNode, borderLanes);
		}

		/// <summary>
		/// Stores the order of nodes in the layers as node weights and
		/// sorts the layers of the group hierarchy accordingly.
		/// </summary>
		/// <param name="layers">the layer sequence</param>
		internal virtual void ComputeLayerPositions(ILayerList layers) {
			if(!Active) {
				return;
			}
			// Indexed by node index, so it is sized to the node count of the graph.
			float[] tmp = new float[this.graph.N];
			// Marks every group lying within the whole layer range before sorting.
			this.UpdateLayerRange(0, layers.Size());
			// Without a top or bottom layer on the root there is nothing to sort.
			if(layering.TopLayer == null || layering.BottomLayer == null) {
				return;
			}
			int first = layering.TopLayer.Index;
			int last = layering.BottomLayer.Index;
			for(int i = first; i <= last; i++) {
				DoublyLinkedList tmpList = layers.GetRow(i).List;
				int position = 0;
				// Each node's weight is its current position within the layer: 0, 1, 2 and so on.
				for(LinkedNode cell = tmpList.FirstCell; cell != null; cell = cell.Previous()) {
					Node node = (Node) cell.Info;
					tmp[node.Index] = position;
					position++;
				}
				// Order matters: weights are derived first, then the layering sorts its group tree
				// for this layer, then ReorderLayer writes that order back into the real layer
				// list starting at its first cell.
				this.layering.ComputeNodeWeights(i, tmp, this.GetVarNodesData(), this.nodeInfos, true);
				this.layering.SortLayer(i, true, this.GetVarNodesData());
				this.layering.ReorderLayer(i, tmpList.FirstCell);
			}
			// Cached cells on the root and every group are cleared once all layers are reordered.
			this.ResetGroupLayers();
		}

		/// <summary>
		/// Stores the node ordering data provider.
		/// </summary>
		/// <param name="varNodesDP">node ordering data structure</param>
		internal virtual void SetVarNodesData(IDataAccessor varNodesDP) {
			this.varNodesData = varNodesDP;
		}

		internal virtual IDataAccessor GetVarNodesData() {
			return this.varNodesData;
		}

		internal virtual void RemoveLayerAt(int layerIndex) {
			if(!Active)
				return;
			this.layering.RemoveLayer(layerIndex);
		}

		/// <summary>
		/// Same as the other overload, but on plain lists. Weights come from nodePosition
		/// (converted from int to float by Array.Copy) or from the seeded generator. After each
		/// layer is reordered, StorePositions writes the new order into nodePosition for the
		/// caller.
		/// </summary>
		internal virtual void ComputeLayerPositions(DoublyLinkedList[] layers, int[] nodePosition, bool useNodePositionAsWeight) {
			if(!Active) {
				return;
			}
			IDataAccessor idp = this.GetVarNodesData();
			float[] nodeWeight = new float[this.graph.N];
			if(useNodePositionAsWeight) {
				Array.Copy(nodePosition, 0, nodeWeight, 0, 
					nodeWeight.Length);
			} else {
				for(int i = 0; i < nodeWeight.Length; i++) {
					nodeWeight[i] = this.random.NextFloat();
				}
			}
			this.UpdateLayerRange(0, layers.Length);
			int first = this.layering.TopLayer.Index;
			int last = this.layering.BottomLayer.Index;
			for(int layerIndex = first; layerIndex <= last; layerIndex++) {
				DoublyLinkedList currentLayer = layers[layerIndex];
				this.layering.ComputeNodeWeights(layerIndex, nodeWeight, idp, this.nodeInfos, true);
				this.layering.SortLayer(layerIndex, true, idp);
				this.layering.ReorderLayer(layerIndex, currentLayer.FirstCell);
				this.StorePositions(currentLayer, nodePosition);
			}
			this.ResetGroupLayers();
		}

		/// <summary>
		/// Sets State to -1 on groups whose layers lie entirely within [minLayerIndex,
		/// maxLayerIndex]; groups with no layer bounds, or starting above minLayerIndex, are left
		/// as they are.
		/// </summary>
		internal virtual void UpdateLayerRange(int minLayerIndex, int maxLayerIndex) {
			if(!Active) {
				return;
			}
			ObjectList groups = this.layering.Groups;
			for(int i = groups.Count - 1; i >= 0; i--) {
				GroupBounds group = (GroupBounds) groups.Get(i);
				if(group.TopLayer == null || group.BottomLayer == null) {
					continue;
				}
				if(group.TopLayer.Index < minLayerIndex) {
					continue;
				}
				if(group.BottomLayer.Index <= maxLayerIndex) {
					group.State = - 1;
				}
			}
		}

		/// <summary>
		/// Writes each node's zero-based index within the layer list into nodePosition.
		/// </summary>
		private void StorePositions(DoublyLinkedList layer, int[] nodePosition) {
			if(Active) {
				int position = 0;
				for(LinkedNode cell = layer.FirstCell; cell != null; cell = cell.Previous()) {
					Node node = (Node) cell.Info;
					nodePosition[node.Index] = position;
					position++;
				}
			}
		}

		/// <summary>
		/// Single-layer form of the weight, sort and reorder steps, in the given sweep direction,
		/// followed by updating nodePosition.
		/// </summary>
		internal virtual void SortLayer(DoublyLinkedList layer, int layerIndex, float[] nodeWeight, int[] nodePosition, bool topDown) {
			if(!Active) {
				return;
			}
			IDataAccessor idp = this.GetVarNodesData();
			this.layering.ComputeNodeWeights(layerIndex, nodeWeight, idp, this.nodeInfos, topDown);
			this.layering.SortLayer(layerIndex, topDown, idp);
			this.layering.ReorderLayer(layerIndex, layer.FirstCell);
			this.StorePositions(layer, nodePosition);
		}

		internal virtual void FinalizeLayers() {
			if(!Active) {
				return;
			}
			this.layering.FinalizeLayers();
		}

		internal virtual void Dispose() {
			// The layering is released, so Active and every method reading the layering can no
			// longer be used on this manager.
			this.layering = null;
			// Restores the group data provider that the constructor replaced.
			if(groupKeyProvider != null) {
				graph.AddDataProvider(GroupingKeys.GroupDpKey, groupKeyProvider);
			}
		}

		/// <summary>
		/// Strips every edge from GroupBegin and GroupEnd border nodes. The while loops re-read the
		/// first edge each time, because each removal changes the node's edge list.
		/// </summary>
		internal virtual void RemoveProxyEdges() {
			if(!Active) {
				return;
			}
			for(INodeCursor nc = this.graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				NodeKind type = nodeInfos.GetNodeData(node).Type;
				if(type == NodeKind.GroupBegin || type == NodeKind.GroupEnd) {
					while(node.InDegree > 0) {
						this.graph.RemoveEdge(node.FirstInEdge);
					}
					while(node.OutDegree > 0) {
						this.graph.RemoveEdge(node.FirstOutEdge);
					}
				}
			}
		}
	
		/// <summary>
		/// Chains border nodes down the layers: each GroupBegin is linked by a new edge from the
		/// previous GroupBegin that has the same AssociatedNode, and GroupEnd nodes likewise
		/// through the second map. Example: begin nodes of one group in layers 2, 3 and 4 get edges
		/// b2→b3 and b3→b4.
		/// </summary>
		internal virtual void MapItemsToLayers(ILayerList layers, ILayeredItemFactory itemFactory) {
			if(!Active) {
				return;
			}
			HashMapping dict1 = new HashMapping();
			HashMapping dict2 = new HashMapping();
			for(int i = 0; i < layers.Size(); i++) {
				NodeList list = layers.GetRow(i).List;
				for(LinkedNode cell = list.FirstCell; cell != null; cell = cell.Previous()) {
					Node node = (Node) cell.Info;
					INodeInfo dat = this.nodeInfos.GetNodeData(node);

					if(dat.Type == NodeKind.GroupBegin) {
						object associatedEdge = dat.AssociatedNode;
						Node tmpNode = (Node) dict1.Get(associatedEdge);
						if(tmpNode != null && tmpNode.FindEdgeTo(node) == null) {
							// only connect if there is no edge yet
							itemFactory.CreateEdge(tmpNode, node);
						}
						dict1.Put(associatedEdge, node);
					} else if(dat.Type == NodeKind.GroupEnd) {
						object associatedEdge = dat.AssociatedNode;
						Node tmpNode1 = (Node) dict2.Get(associatedEdge);
						if(tmpNode1 != null && tmpNode1.FindEdgeTo(node) == null) {
							// only connect if there is no edge yet
							itemFactory.CreateEdge(tmpNode1, node);
						}
						dict2.Put(associatedEdge, node);
					}
				}
			}
		}

		/// <summary>
		/// Cached cells are cleared before the layering hands its items to the factory.
		/// </summary>
		internal virtual void ApplyItemFactory(ILayerList layers, ILayeredItemFactory itemFactory) {
			if(!Active) {
				return;
			}
			ResetGroupLayers();
			this.layering.ApplyItemFactory(layers, itemFactory);
		}

		/// <summary>
		/// Clears cached cells on the root layering and on every group in its list.
		/// </summary>
		internal virtual void ResetGroupLayers() {
			this.layering.ResetCells();
			IIterator lIt = this.layering.Groups.GetIterator();
			while(lIt.HasNext) {
				GroupBounds tmpLayer = (GroupBounds) lIt.Next();
				tmpLayer.ResetCells();
			}
		}

		/// <summary>
		/// First drops the border node cells from each layer list and refreshes that layer's
		/// same-layer edges, then clears the layering's node data, and finally removes the border
		/// nodes from the graph itself.
		/// </summary>
		internal virtual void RemoveProxyNodes(ILayerList layers) {
			if(!Active) {
				return;
			}
			for(int i = 0; i < layers.Size(); i++) {
				ILayer layer = layers.GetRow(i);
				NodeList list = layer.List;

				for(LinkedNode cell = list.FirstCell; cell != null; cell = cell.Previous()) {
					Node node = (Node) cell.Info;
					NodeKind type = nodeInfos.GetNodeData(node).Type;
					if(type == NodeKind.GroupBegin || type == NodeKind.GroupEnd) {
						list.RemoveCell(cell);
					}
				}
				layer.SetSameLayerEdges(list);
			}
			this.layering.ClearNodeData(nodeInfos);
			for(INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next()) {
				Node node = nodes.Node;
				NodeKind type = nodeInfos.GetNodeData(node).Type;
				if(type == NodeKind.GroupBegin || type == NodeKind.GroupEnd) {
					graph.RemoveNode(node);
				}
			}
		}

		/// <summary>
		/// Debug helper that writes node labels to the console on one line.
		/// </summary>
		internal virtual void PrintNodeList(NodeList list) {
			INodeCursor nfj = list.Nodes();
			while(nfj.Ok) {
				System.Console.Out.Write(this.GetNodeLabel(nfj.Node) + ' ');
				nfj.Next();
			}
			System.Console.Out.WriteLine();
		}

		/// <summary>
		/// Uses the node id provider for the label and falls back to the node's own string when the
		/// id is null; a null node gives "&lt;null&gt;".
		/// </summary>
		internal virtual string GetNodeLabel(Node n) {
			IDataAccessor adk = graph.GetDataProvider(GroupingKeys.NodeIdDpKey);
			if(n == null) {
				return "<null>";
			} else if(adk.Get(n) != null) {
				return adk.Get(n).ToString();
			}
			return n.ToString();
		}

		/// <summary>
		/// Temporarily releases group layering so hidden group nodes are visible while labels are
		/// read, then initializes it again; it therefore belongs only between
		/// InitializeGroupLayering and ReleaseGroupLayering.
		/// </summary>
		internal virtual string ToString(ILayerList layers, string msg) {
			ReleaseGroupLayering();
			System.Text.StringBuilder buf = new System.Text.StringBuilder();
			buf.Append(msg + "\n");
			for(int i = 0; i < layers.Size(); i++) {
				buf.Append(this.ToString(layers.GetRow(i)));
				buf.Append('\n');
			}
			InitializeGroupLayering();
			return buf.ToString();
		}

		/// <summary>
		/// Same as the layer list form, for plain lists of nodes.
		/// </summary>
		internal virtual string ToString(DoublyLinkedList[] layers, string msg) {
			ReleaseGroupLayering();
			System.Text.StringBuilder buf = new System.Text.StringBuilder();
			buf.Append(msg + "\n");
			for(int i = 0; i < layers.Length; i++) {
				buf.Append(this.ToString(layers[i]));
				buf.Append('\n');
			}
			InitializeGroupLayering();
			return buf.ToString();
		}

		internal virtual string ToString(DoublyLinkedList layer) {
			System.Text.StringBuilder buf = new System.Text.StringBuilder();
			for(ICursor cell = layer.Cursor(); cell.Ok; cell.Next()) {
				Node node = (Node) cell.Current;
				INodeInfo nodeDat = nodeInfos.GetNodeData(node);
				buf.Append(ToString(node, nodeDat) + "  ");
			}
			return buf.ToString();
		}

		/// <summary>
		/// The layer type is printed as its numeric value.
		/// </summary>
		internal virtual string ToString(ILayer layer) {
			System.Text.StringBuilder buf = new System.Text.StringBuilder();
			buf.Append("TYPE=" + (sbyte) layer.Type + ": ");
			INodeCursor cell = layer.List.Nodes();
			while(cell.Ok) {
				Node node = cell.Node;
				INodeInfo nodeDat = nodeInfos.GetNodeData(node);
				buf.Append(ToString(node, nodeDat) + "  ");
				cell.Next();
			}
			return buf.ToString();
		}

		/// <summary>
		/// Returns an empty string without a node id provider. Normal nodes print as N(id)[group
		/// id], border nodes as BEGIN(id) or END(id) of their associated node, and other kinds as
		/// ?(node)[group id].
		/// </summary>
		internal virtual string ToString(Node n, INodeInfo data) {
			IDataAccessor adk = graph.GetDataProvider(GroupingKeys.NodeIdDpKey);
			if(adk == null) {
				return string.Empty;
			}
			string tempStr = "?(" + n.ToString() + ")";
			GroupBounds layer = layering.GetOwnerGroup(n);
			object tmp = "?";
			if(layer != null && layer.GroupNode != null) {
				tmp = adk.Get(layer.GroupNode);
			}
			tempStr = tempStr + "[" + tmp + "]";
			switch(data.Type) {
				case NodeKind.Normal:
					tempStr = "N(" + adk.Get(n) + ")[" + tmp + "]";
					break;
				case NodeKind.GroupBegin:
					tempStr = "BEGIN(" + adk.Get(((GroupedIncrementalLayerer.TypedEdgeCellProxy) data).AssociatedNode) + ")";
					break;
				case NodeKind.GroupEnd:
					tempStr = "END(" + adk.Get(((GroupedIncrementalLayerer.TypedEdgeCellProxy) data).AssociatedNode) + ")";
					break;
			}
			return tempStr;
		}

		/// <summary>
		/// Id as text through string concatenation.
		/// </summary>
		internal virtual string GetNodeId(Node n) {
			IDataAccessor adk = graph.GetDataProvider(GroupingKeys.NodeIdDpKey);
			return string.Empty + adk.Get(n);
		}

		/// <summary>
		/// Null when inactive; zero insets when no insets provider exists or it yields nothing for
		/// the node.
		/// </summary>
		internal virtual Insets GetGroupInsets(Node groupNode) {
			if(!Active) {
				return null;
			}
			Insets tmp = null;
			IDataAccessor insetsDp = graph.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
			if(insetsDp != null) {
				tmp = MathUtils.AsInsets(insetsDp.Get(groupNode));
			}
			if(tmp == null) {
				tmp = new Insets(0d, 0d, 0d, 0d);
			}
			return tmp;
		}

		/// <summary>
		/// Delegates the accumulated vertical shift for the layer's channel to the layering.
		/// </summary>
		internal virtual void ApplyChannelShift(BorderRoute channelRouter, ILayer layer, bool upper, double akkuYShift) {
			if(!Active) {
				return;
			}
			layering.ApplyChannelShift(channelRouter, layer, upper, akkuYShift);
		}

		/// <summary>
		/// For each GroupBegin in the layer whose group the channel router knows, reads the channel
		/// position. In the upper pass on the group's upper border layer, UpperOffset becomes node
		/// y plus akkuShift minus the position, and the profile is capped at the position plus the
		/// top inset over the group's span. Example: y 100, akkuShift 10, position 80 gives
		/// UpperOffset 30. In the lower pass, LowerPosition is position plus akkuShift and
		/// LowerOffset is position minus akkuShift minus node y.
		/// </summary>
		internal virtual void ComputeChannelPositions(BorderRoute channelRouter, ILayer layer, bool upper, double akkuShift) {
			if(!Active) {
				return;
			}
			PiecewiseLinearFunction bumps = channelRouter.GetUpperProfile();

			for(LinkedNode cell = layer.List.FirstCell; cell != null; cell = cell.Previous()) {
				Node node = (Node) cell.Info;
				INodeInfo dat = this.nodeInfos.GetNodeData(node);
				if(dat.Type != NodeKind.GroupBegin) {
					continue;
				}
				GroupBounds realLayer = this.GetGroupNodeData(dat.GroupNode);
				if(!channelRouter.Contains(realLayer)) {
					continue;
				}
				double yDown = channelRouter.GetPosition(realLayer);
				Insets box = this.GetGroupInsets(realLayer.GroupNode);

				if(upper) {
					if(realLayer.UpperBorderLayer == layer) {
						double yUp = yDown;
						realLayer.UpperOffset = this.graph.GetY(node) + akkuShift - yUp;
						realLayer.UpperPosition = yUp;
						if(bumps != null) {
							BorderRoute.BorderSpan span = channelRouter.GetSpan(realLayer);
							bumps.TakeMinimumWith(span.Start, span.End, yUp + box.top);
						}
					}
				} else {
					if(realLayer.LowerBorderLayer == layer) {
						double yUp = yDown;
						realLayer.LowerPosition = yUp + akkuShift;
						realLayer.LowerOffset = yUp - akkuShift - this.graph.GetY(node);
						if(bumps != null) {
							BorderRoute.BorderSpan span = channelRouter.GetSpan(realLayer);
							bumps.TakeMinimumWith(span.Start, span.End, yUp);
						}
					}
				}
			}
		}

		/// <summary>
		/// Plain stored value; the manager keeps it for callers.
		/// </summary>
		public virtual double MinimumGroupDistance {
			get {
				return this.minimumGroupDistance;
			}
			set {
				this.minimumGroupDistance = value;
			}
		}

		/// <summary>
		/// Lets the layering purge its per-layer data against the current layer list.
		/// </summary>
		internal virtual void PurgeGroupLayers(ILayerList layers) {
			if(Active) {
				layering.PurgeLayers(layers, nodeInfos);
			}
		}

		/// <summary>
		/// Lets the layering rebuild its per-layer data from the current layer list.
		/// </summary>
		internal virtual void RefreshGroupLayers(ILayerList layers) {
			if(Active) {
				layering.RefreshLayers(layers, nodeInfos);
			}
		}

		/// <summary>
		/// Marks every border node as incremental so ResetLayers ignores them while group spans are
		/// recomputed; after the layer edges are applied, border nodes that fall inside their
		/// group's new span are unmarked again. Example: for a group spanning layers 3 to 5, a
		/// begin node in layer 6 stays marked.
		/// </summary>
		internal virtual void ResolveIncrementalEdges(ILayerList layers, INodeMap markedAsIncremental) {
			if(!Active) {
				return;
			}
			for(INodeCursor eme = graph.GetNodeCursor(); eme.Ok; eme.Next()) {
				Node node = eme.Node;
				INodeInfo dat = nodeInfos.GetNodeData(node);
				if(dat.Type == NodeKind.GroupBegin || dat.Type == NodeKind.GroupEnd) {
					markedAsIncremental.SetBool(node, true);
				}
			}

			this.ResetLayers(layers, markedAsIncremental);
			this.ApplyLayerEdges(layers);
			for(INodeCursor eme = graph.GetNodeCursor(); eme.Ok; eme.Next()) {
				Node node = eme.Node;
				INodeInfo dat = nodeInfos.GetNodeData(node);

				if(dat.Type == NodeKind.GroupBegin || dat.Type == NodeKind.GroupEnd) {
					GroupBounds groupLayer = this.GetGroupNodeData(dat.GroupNode);
					if(groupLayer.TopLayer == null || groupLayer.BottomLayer == null) {
						continue;
					}
					if(groupLayer.TopLayer.Index > dat.Layer) {
						continue;
					}
					if(groupLayer.BottomLayer.Index < dat.Layer) {
						continue;
					}
					markedAsIncremental.SetBool(node, false);
				}
			}
		}

		/// <summary>
		/// Hands layer insertions and removals to the layering.
		/// </summary>
		public virtual void ApplyLayerChanges(ILayerList layers) {
			if(!Active) {
				return;
			}
			layering.ApplyLayerChanges(layers);
		}

		/// <summary>
		/// Nodes of the source or target group node kinds are detached from their group data
		/// (AddNode(null)) and assigned to the root group; the group spans and layer edges are then
		/// recomputed.
		/// </summary>
		public virtual void FixSourceGroupEdges(ILayerList layers) {
			if(!Active) {
				return;
			}
			for(INodeCursor cur = this.graph.GetNodeCursor(); cur.Ok; cur.Next()) {
				Node node = cur.Node;
				INodeInfo dat = this.nodeInfos.GetNodeData(node);
				if(dat.Type == NodeKind.SourceGroupNode || dat.Type == NodeKind.TargetGroupNode) {
					((GroupedIncrementalLayerer.IEdgeCellHolder) dat).AddNode(null);
					layering.AssignToGroup(node, layering);
				}
			}
			this.ResetLayers(layers);
			this.ApplyLayerEdges(layers);
		}

		/// <summary>
		/// False when inactive; otherwise true only for nodes registered in the layering's group
		/// map.
		/// </summary>
		public virtual bool IsGroupNode(Node node) {
			if(!Active) {
				return false;
			}

			return layering.GroupMap.Get(node) != null;
		}

		/// <summary>
		/// Runs with group nodes visible: released first and initialized again at the end. Each
		/// edge end at a group node is moved to a proxy node created inside that group in a layer
		/// chosen from the port constraint and the relative layers. Ends whose edge data names a
		/// source or target group share one proxy per (group node, that group) key. Proxies are
		/// centered where the edge met the group, and when a port size is given they get east and
		/// west distances of half the port width.
		/// </summary>
		internal virtual void ApplyPortConstraints(ILayerList layers, ILayeredItemFactory itemFactory) {
			if(!Active) {
				return;
			}
			ReleaseGroupLayering();
			DataMap dict = new HashMapping();
			NodeList list = new NodeList();
			for(IEdgeCursor cursor = this.graph.GetEdgeCursor(); cursor.Ok; cursor.Next()) {
				Edge edge = cursor.Edge;
				IEdgeData adg = this.nodeInfos.GetEdgeData(edge);
				Node source = edge.Source;
				Node target = edge.Target;

				if(IsGroupNode(source)) {
					Node sourceProxy = null;
					object sourceKey = null;
					if(adg.SourceGroup != null) {
						sourceKey = new PairKey(this, source, adg.SourceGroup);
						sourceProxy = (Node) dict.Get(sourceKey);
					}
					if(sourceProxy == null) {
						GroupBounds sourceGroup = GetGroupNodeData(source);
						ILayer topLayer = sourceGroup.TopLayer;
						ILayer bottomLayer = sourceGroup.BottomLayer;
						INodeInfo targetData = nodeInfos.GetNodeData(target);
						if(targetData == null) {
							throw new System.InvalidOperationException("nodeData == null for node " + target);
						}
						// A constraint allowing any side counts as no constraint; a real side is
						// copied onto the edge as a fresh constraint.
						PortConstraint spc = (adg.Spc == null || adg.Spc.AtAnySide) ? null : adg.Spc;
						if(spc != null) {
							itemFactory.SetPortConstraint(edge, true, PortConstraint.Create(spc.Side));
						}
						ILayer proxyLayer;
						// Layer choice: a north or south port picks the top or bottom layer. When
						// the target is also a group, nesting either way picks the bottom layer
						// with a south port; an edge back to the same group picks the top layer
						// unless a south target port meets an east or west source port; a group
						// wholly above or below picks the facing border layer; overlapping groups
						// use the middle of the overlap, e.g. 2..8 and 5..10 overlap in 5..8, so
						// row 6.
						if(spc != null && spc.AtNorth) {
							proxyLayer = topLayer;
						} else if(spc != null && spc.AtSouth) {
							proxyLayer = bottomLayer;
						} else if(IsGroupNode(target)) {
							GroupBounds targetGroup = GetGroupNodeData(target);
							if(IsInGroup(target, source) || IsInGroup(source, targetGroup.GroupNode)) {
								proxyLayer = bottomLayer;
								if(spc == null) {
									itemFactory.SetPortConstraint(edge, true, PortConstraint.Create(SideDirection.South));
								}
							} else if(source == targetGroup.GroupNode) {
								PortConstraint tpc = (adg.Tpc == null || adg.Tpc.AtAnySide) ? null : adg.Tpc;
								if(spc != null && tpc != null && tpc.AtSouth && (spc.AtEast || spc.AtWest)) {
									proxyLayer = bottomLayer;
								} else {
									proxyLayer = topLayer;
								}
								if(spc == null) {
									itemFactory.SetPortConstraint(edge, true, PortConstraint.Create(SideDirection.South));
								}
							} else if(topLayer.Index > targetGroup.BottomLayer.Index) {
								proxyLayer = topLayer;
							} else if(bottomLayer.Index < targetGroup.TopLayer.Index) {
								proxyLayer = bottomLayer;
							} else {
								int overlapTop = Math.Max(topLayer.Index, targetGroup.TopLayer.Index);
								int overlapBottom = Math.Min(bottomLayer.Index, targetGroup.BottomLayer.Index);
								// The two preceding tests already rule out disjoint spans, so the
								// overlap here is non-empty whenever each span has its top at or
								// above its bottom.
								if(overlapBottom < overlapTop) {
									throw new System.InvalidOperationException("huh?");
								}
								proxyLayer = layers.GetRow((overlapTop + overlapBottom) / 2);
							}
						} else if(topLayer.Index > targetData.Layer) {
							proxyLayer = topLayer;
						} else if(bottomLayer.Index < targetData.Layer) {
							proxyLayer = bottomLayer;
						} else if(spc == null && IsInGroup(target, source)) {
							proxyLayer = bottomLayer;
							itemFactory.SetPortConstraint(edge, true, PortConstraint.Create(SideDirection.South));
							PortConstraint tpc = (adg.Tpc == null || adg.Tpc.AtAnySide) ? null : adg.Tpc;
							if(tpc == null) {
								itemFactory.SetPortConstraint(edge, false, PortConstraint.Create(SideDirection.North));
							}
						} else {
							proxyLayer = layers.GetRow(targetData.Layer);
						}
						// The proxy is remembered only when a sharing key exists, and it is
						// assigned to the group so it counts as a member.
						sourceProxy = itemFactory.CreateGroupedEdgeNode(source, sourceGroup, proxyLayer, edge);
						if(sourceKey != null) {
							dict.Put(sourceKey, sourceProxy);
						}
						list.Add(sourceProxy);
						this.layering.AssignToGroup(sourceProxy, sourceGroup);
					}
					// The absolute port point is read before ChangeEdge moves the end; the proxy
					// is then centered there and the relative port reset to the origin, so the
					// edge still meets the same spot.
					Point2D sourcePoint = this.graph.GetAbsoluteSourcePoint(edge);
					this.graph.ChangeEdge(edge, sourceProxy, edge.Target);
					this.graph.SetCenter(sourceProxy, sourcePoint);
					this.graph.SetSourcePoint(edge, Point2D.Origin);
				}

				// Mirror of the source case for the target end; nesting here picks the top layer
				// with a north target port instead.
				if(IsGroupNode(target)) {
					Node targetProxy = null;
					object targetKey = null;
					if(adg.TargetGroup != null) {
						targetKey = new PairKey(this, target, adg.TargetGroup);
						targetProxy = (Node) dict.Get(targetKey);
					}
					if(targetProxy == null) {
						GroupBounds targetGroup = GetGroupNodeData(target);
						ILayer topLayer = targetGroup.TopLayer;
						ILayer bottomLayer = targetGroup.BottomLayer;
						INodeInfo sourceData = nodeInfos.GetNodeData(source);
						if(sourceData == null) {
							throw new System.InvalidOperationException("nodeData == null for node " + source);
						}
						PortConstraint tpc = (adg.Tpc == null || adg.Tpc.AtAnySide) ? null : adg.Tpc;
						if(tpc != null) {
							itemFactory.SetPortConstraint(edge, false, PortConstraint.Create(tpc.Side));
						}
						ILayer proxyLayer;
						if(tpc != null && tpc.AtNorth) {
							proxyLayer = topLayer;
						} else if(tpc != null && tpc.AtSouth) {
							proxyLayer = bottomLayer;
						} else if(IsGroupNode(source)) {
							GroupBounds sourceGroup = GetGroupNodeData(source);
							if(IsInGroup(source, target) || IsInGroup(target, sourceGroup.GroupNode)) {
								proxyLayer = topLayer;
								if(tpc == null) {
									itemFactory.SetPortConstraint(edge, false, PortConstraint.Create(SideDirection.North));
								}
							} else if(target == sourceGroup.GroupNode) {
								PortConstraint spc = (adg.Spc == null || adg.Spc.AtAnySide) ? null : adg.Spc;
								if(spc != null && tpc != null && spc.AtSouth && (tpc.AtEast || tpc.AtWest)) {
									proxyLayer = bottomLayer;
								} else {
									proxyLayer = topLayer;
								}
								if(tpc == null) {
									itemFactory.SetPortConstraint(edge, false, PortConstraint.Create(SideDirection.North));
								}
							} else if(topLayer.Index > sourceGroup.BottomLayer.Index) {
								proxyLayer = topLayer;
							} else if(bottomLayer.Index < sourceGroup.TopLayer.Index) {
								proxyLayer = bottomLayer;
							} else {
								int overlapTop = Math.Max(topLayer.Index, sourceGroup.TopLayer.Index);
								int overlapBottom = Math.Min(bottomLayer.Index, sourceGroup.BottomLayer.Index);
								if(overlapBottom < overlapTop) {
									throw new System.InvalidOperationException("huh?");
								}
								proxyLayer = layers.GetRow((overlapTop + overlapBottom) / 2);
							}
						} else if(topLayer.Index > sourceData.Layer) {
							proxyLayer = topLayer;
						} else if(bottomLayer.Index < sourceData.Layer) {
							proxyLayer = bottomLayer;
						} else if(tpc == null && IsInGroup(source, target)) {
							proxyLayer = topLayer;
							PortConstraint spc = (adg.Spc == null || adg.Spc.AtAnySide) ? null : adg.Spc;
							if(spc == null) {
								itemFactory.SetPortConstraint(edge, true, PortConstraint.Create(SideDirection.South));
							}
							itemFactory.SetPortConstraint(edge, false, PortConstraint.Create(SideDirection.North));
						} else {
							proxyLayer = layers.GetRow(sourceData.Layer);
						}
						targetProxy = itemFactory.CreateGroupedEdgeNode(target, targetGroup, proxyLayer, edge);
						if(targetKey != null) {
							dict.Put(targetKey, targetProxy);
						}
						list.Add(targetProxy);
						this.layering.AssignToGroup(targetProxy, targetGroup);
					}
					Point2D targetPoint = this.graph.GetAbsoluteTargetPoint(edge);
					this.graph.ChangeEdge(edge, edge.Source, targetProxy);
					this.graph.SetCenter(targetProxy, targetPoint);
					this.graph.SetTargetPoint(edge, Point2D.Origin);
				}
			}

			// Group nodes are hidden again before sizing the proxies.
			InitializeGroupLayering();
			Dimension2D portSize = this.GetNodePortSize();
			if(portSize == null) {
				return;
			}
			// Both distance maps must be present as node maps whenever a port size is given; each
			// proxy reserves half the port width on each side.
			double halfWidth = portSize.WidthValue * 0.5;
			INodeMap westDistances = (INodeMap) graph.GetDataProvider(SequenceConstraintCalculator.WestDistanceDpKey);
			INodeMap eastDistances = (INodeMap) graph.GetDataProvider(SequenceConstraintCalculator.EastDistanceDpKey);
			for(INodeCursor nodes = list.Nodes(); nodes.Ok; nodes.Next()) {
				Node node = nodes.Node;
				westDistances.SetDouble(node, halfWidth);
				eastDistances.SetDouble(node, halfWidth);
			}
		}

		/// <summary>
		/// The port size is stored on the graph itself, so the provider is queried with the graph
		/// as key; null when no provider exists.
		/// </summary>
		private Dimension2D GetNodePortSize() {
			IDataAccessor portSizeDp = graph.GetDataProvider(GroupedIncrementalLayerer.NodePortSizeDpKey);
			if(portSizeDp == null) {
				return null;
			}
			return (Dimension2D) portSizeDp.Get(graph);
		}

		private bool IsWestPort(Node node, Edge edge, IItemDataProvider data) {
			return this.HasPortSide(node, edge, data, SideDirection.West);
		}

		private bool IsEastPort(Node node, Edge edge, IItemDataProvider data) {
			return this.HasPortSide(node, edge, data, SideDirection.East);
		}

		/// <summary>
		/// The node decides which end's constraint is read: the source end if the node is the
		/// edge's source, else the target end. Without a constraint the answer is false.
		/// </summary>
		private bool HasPortSide(Node node, Edge edge, IItemDataProvider data, SideDirection side) {
			bool atSource = node == edge.Source;
			IEdgeData edgeData = data.GetEdgeData(edge);
			PortConstraint pc = atSource ? edgeData.Spc : edgeData.Tpc;
			if(pc == null) {
				return false;
			}
			return pc.Side == side;
		}

		/// <summary>
		/// Fast path when the list's first item is already a GroupBegin; otherwise searches for the
		/// begin node of this group and returns null if none exists.
		/// </summary>
		private Node FindGroupBegin(Node groupNode, DoublyLinkedList list, IItemDataProvider data) {
			Node node1 = (Node) list.First;
			if ( data.GetNodeData(node1).Type == NodeKind.GroupBegin )
				return node1;
			return this.FindBorderNode(groupNode, list, data, NodeKind.GroupBegin);
		}

		/// <summary>
		/// Same as FindGroupBegin, looking at the last item and GroupEnd nodes.
		/// </summary>
		private Node FindGroupEnd(Node groupNode, DoublyLinkedList list, IItemDataProvider data) {
			Node node1 = (Node) list.Last;
			if ( data.GetNodeData(node1).Type == NodeKind.GroupEnd )
				return node1;
			return this.FindBorderNode(groupNode, list, data, NodeKind.GroupEnd);
		}

		private Node FindBorderNode(Node groupNode, DoublyLinkedList list, IItemDataProvider data, NodeKind kind) {
			for( LinkedNode cell = list.FirstCell; cell != null; cell = cell.Previous() ) {
				// Group entries (non-Node items) in a layer item list are skipped.
				if( !(cell.Info is Node) )
					continue;
				Node node1 = (Node) cell.Info;
				INodeInfo nodeData = data.GetNodeData(node1);
				if ( nodeData.GroupNode != groupNode )
					continue;
				if ( nodeData.Type == kind )
					return node1;
			}
			return null;
		}

		internal virtual void ApplyEdgeBindings() {
			if (!Active)
				return;

			// Bindings are replayed in the order they were added; see EdgeProxyBinding.Reconnect
			// for why this matters for loops.
			for(ICursor ccf = this.edgeBindings.Cursor(); ccf.Ok; ccf.Next()) {
				EdgeProxyBinding binding = (EdgeProxyBinding) ccf.Current;
				binding.Reconnect();
			}
		}

		/// <summary>
		/// Selects edges whose ends are both ProxyForEdgeAtGroup nodes of the same group and that
		/// carry the same PortConstraint instance at both ends with an east or west side; they are
		/// recorded and hidden until RouteEdgesAroundGroups.
		/// </summary>
		internal virtual void CollectProxyEdges(LayoutGraph graph, IItemDataProvider ldp) {
			ProxyEdges.Clear();
			for(IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.Ok; cursor.Next()) {
				Edge edge = cursor.Edge;
				IEdgeData edgeData = ldp.GetEdgeData(edge);
				INodeInfo sourceData = ldp.GetNodeData(edge.Source);
				INodeInfo targetData = ldp.GetNodeData(edge.Target);
				PortConstraint spc = edgeData.Spc;
				if(sourceData.Type != NodeKind.ProxyForEdgeAtGroup || targetData.Type != sourceData.Type) {
					continue;
				}
				if(sourceData.GroupNode != targetData.GroupNode || spc == null || spc != edgeData.Tpc) {
					continue;
				}
				if(spc.AtEast || spc.AtWest) {
					ProxyEdges.Add(edge);
					graph.Hide(edge);
				}
			}
		}

		/// <summary>
		/// Half the port width plus the minimum distance plus the larger of the widest label and
		/// the longer minimum segment; without settings the segment length is 15 and the distance
		/// 5. Example: port width 10, no settings, one label 30 wide gives 5 + 5 + 30 = 40.
		/// </summary>
		private double GetRequiredEdgeDistance(Edge edge) {
			HierarchicIncrementalSettings descriptor = nodeInfos.GetEdgeData(edge).Layers;
			double segmentLength = descriptor != null
				? Math.Max(descriptor.MinimumFirstSegmentLength, descriptor.MinimumLastSegmentLength)
				: 15d;
			double labelWidth = 0d;
			ILabelLayout[] labels = graph.GetEdgeLabelLayouts(edge);
			if(labels != null) {
				for(int i = 0; i < labels.Length; i++) {
					labelWidth = Math.Max(labelWidth, labels[i].Box.Width);
				}
			}
			double minDistance = descriptor != null ? descriptor.MinimumDistance : 5d;
			Dimension2D portSize = this.GetNodePortSize();
			double halfPortWidth = portSize == null ? 0d : portSize.WidthValue * 0.5;
			return halfPortWidth + minDistance + Math.Max(labelWidth, segmentLength);
		}

		/// <summary>
		/// Uses the first segment length when the node is the start of the edge in layout direction
		/// (source of a normal edge or target of a reversed one), else the last; without settings
		/// it is half the port width plus 5.
		/// </summary>
		private double GetRequiredEndDistance(Edge edge, Node node) {
			double segmentLength = 0d;
			HierarchicIncrementalSettings descriptor = nodeInfos.GetEdgeData(edge).Layers;
			if(descriptor != null) {
				bool reversed = nodeInfos.GetEdgeData(edge).Reversed;
				if(edge.Source == node && !reversed) {
					segmentLength = descriptor.MinimumFirstSegmentLength;
				} else if(edge.Target == node && reversed) {
					segmentLength = descriptor.MinimumFirstSegmentLength;
				} else {
					segmentLength = descriptor.MinimumLastSegmentLength;
				}
			}
			double minDistance = descriptor != null ? descriptor.MinimumDistance : 5d;
			Dimension2D portSize = this.GetNodePortSize();
			double halfPortWidth = portSize != null ? portSize.WidthValue * 0.5 : 0d;
			return halfPortWidth + minDistance + segmentLength;
		}

		/// <summary>
		/// In the first phase each collected proxy edge is unhidden and turned into a loop at the
		/// group's border node in the source proxy's layer (begin for west, end for east). Both
		/// ends are bound for later reconnection, proxies left without edges or cells are hidden
		/// and dropped from their layer and group, the border node's side distance grows to fit,
		/// and the loop goes to selfloopSupport. The second phase moves west/east edge ends and
		/// same-layer edge cells of remaining proxies to border nodes the same way.
		/// </summary>
		internal virtual void RouteEdgesAroundGroups(ILayerList layers, global::LayerAssigner selfloopSupport) {
			if(!Active) {
				return;
			}
			edgeBindings.Clear();
			INodeMap westDistances = (INodeMap) graph.GetDataProvider(SequenceConstraintCalculator.WestDistanceDpKey);
			INodeMap eastDistances = (INodeMap) graph.GetDataProvider(SequenceConstraintCalculator.EastDistanceDpKey);
			for(IEdgeCursor cursor = ProxyEdges.Edges(); cursor.Ok; cursor.Next()) {
				Edge edge = cursor.Edge;
				graph.Unhide(edge);
				Node source = edge.Source;
				INodeInfo sourceData = nodeInfos.GetNodeData(source);
				Node target = edge.Target;
				INodeInfo targetData = nodeInfos.GetNodeData(target);
				bool west = this.IsWestPort(source, edge, nodeInfos);
				Node associated = sourceData.AssociatedNode;
				GroupBounds associatedGroup = GetGroupNodeData(associated);
				DoublyLinkedList items = associatedGroup.GetLayerItems(sourceData.Layer);
				Node borderNode = west ? this.FindGroupBegin(associated, items, nodeInfos) : this.FindGroupEnd(associated, items, nodeInfos);
				// Source binding first, then target: Reconnect relies on this order to restore a
				// loop's two ends correctly.
				edgeBindings.Add(new EdgeProxyBinding(this, edge, source, borderNode));
				edgeBindings.Add(new EdgeProxyBinding(this, edge, target, borderNode));
				graph.ChangeEdge(edge, borderNode, borderNode);

				ILayer sourceLayer = layers.GetRow(sourceData.Layer);
				// A proxy is removed once it has no edges and no edge cells left; the layer's
				// same-layer edges are refreshed either way.
				if(source.Degree == 0 && sourceData.CellCount() == 0) {
					graph.Hide(source);
					sourceLayer.List.Remove(source);
					GroupBounds sourceGroup = GetGroupNodeData(sourceData.GroupNode);
					DoublyLinkedList sourceItems = sourceGroup.GetLayerItems(sourceData.Layer);
					sourceItems.Remove(source);
				}
				sourceLayer.SetSameLayerEdges(sourceLayer.List);
				ILayer targetLayer = layers.GetRow(targetData.Layer);
				if(target.Degree == 0 && targetData.CellCount() == 0) {
					graph.Hide(target);
					targetLayer.List.Remove(target);
					GroupBounds targetGroup = GetGroupNodeData(targetData.GroupNode);
					DoublyLinkedList targetItems = targetGroup.GetLayerItems(targetData.Layer);
					targetItems.Remove(target);
				}
				targetLayer.SetSameLayerEdges(targetLayer.List);
				// Max keeps the largest requirement over all edges sharing this border node.
				if(west) {
					double distance = westDistances.GetDouble(borderNode);
					westDistances.SetDouble(borderNode, Math.Max(distance, this.GetRequiredEdgeDistance(edge)));
				} else {
					double distance = eastDistances.GetDouble(borderNode);
					eastDistances.SetDouble(borderNode, Math.Max(distance, this.GetRequiredEdgeDistance(edge)));
				}
				selfloopSupport.ProcessEdge(graph, edge);
			}

			for(int i = 0; i < layers.Size(); i++) {
				ILayer layer = layers.GetRow(i);
				bool changed = false;
				for(LinkedNode cell = layer.List.FirstCell; cell != null; cell = cell.Previous()) {
					Node node = (Node) cell.Info;
					INodeInfo nodeData = nodeInfos.GetNodeData(node);
					if(nodeData.Type != NodeKind.ProxyForEdgeAtGroup) {
						continue;
					}
					GroupedIncrementalLayerer.IEdgeCellHolder holder = (GroupedIncrementalLayerer.IEdgeCellHolder) nodeData;
					for(IEdgeCursor edges = node.CreateEdgeCursor(); edges.Ok; edges.Next()) {
						Edge edge = edges.Edge;
						bool west = this.IsWestPort(node, edge, nodeInfos);
						bool east = this.IsEastPort(node, edge, nodeInfos);
						if(!west && !east) {
							continue;
						}
						Node associated = holder.AssociatedNode;
						GroupBounds associatedGroup = GetGroupNodeData(associated);
						DoublyLinkedList items = associatedGroup.GetLayerItems(holder.Layer);
						Node borderNode = west ? this.FindGroupBegin(associated, items, nodeInfos) : this.FindGroupEnd(associated, items, nodeInfos);
						edgeBindings.Add(new EdgeProxyBinding(this, edge, node, borderNode));
						if(edge.Source == node) {
							graph.ChangeEdge(edge, borderNode, edge.Target);
						} else {
							graph.ChangeEdge(edge, edge.Source, borderNode);
						}
						if(west) {
							double distance = westDistances.GetDouble(borderNode);
							westDistances.SetDouble(borderNode, Math.Max(distance, this.GetRequiredEndDistance(edge, node)));
						} else {
							double distance = eastDistances.GetDouble(borderNode);
							eastDistances.SetDouble(borderNode, Math.Max(distance, this.GetRequiredEndDistance(edge, node)));
						}
						// A proxy whose last edge has moved is hidden and taken out of the layer
						// and its group's items; changed makes the layer refresh its same-layer
						// edges once at the end.
						if(node.Degree == 0 && nodeData.CellCount() == 0) {
							graph.Hide(node);
							layer.List.RemoveCell(cell);
							changed = true;
							GroupBounds group = GetGroupNodeData(holder.GroupNode);
							DoublyLinkedList groupItems = group.GetLayerItems(holder.Layer);
							groupItems.Remove(node);
						}
					}
					// Same-layer edges are held as cells on the proxy: the border node's holder is
					// asked for the edge's cell and the proxy's cell is removed, then the end
					// itself is moved.
					for(LinkedNode edgeCell = nodeData.FirstSameLayerEdgeCell; edgeCell != null; edgeCell = edgeCell.Previous()) {
						Edge edge = (Edge) edgeCell.Info;
						bool west = this.IsWestPort(node, edge, nodeInfos);
						bool east = this.IsEastPort(node, edge, nodeInfos);
						if(!west && !east) {
							continue;
						}
						Node associated = holder.AssociatedNode;
						GroupBounds associatedGroup = GetGroupNodeData(associated);
						DoublyLinkedList items = associatedGroup.GetLayerItems(holder.Layer);
						Node borderNode = west ? this.FindGroupBegin(associated, items, nodeInfos) : this.FindGroupEnd(associated, items, nodeInfos);
						GroupedIncrementalLayerer.IEdgeCellHolder borderData = (GroupedIncrementalLayerer.IEdgeCellHolder) nodeInfos.GetNodeData(borderNode);
						borderData.GetEdgeCell(edge);
						holder.RemoveCell(edgeCell);
						edgeBindings.Add(new EdgeProxyBinding(this, edge, node, borderNode));
						if(edge.Source != node) {
							graph.ChangeEdge(edge, edge.Source, borderNode);
						} else {
							graph.ChangeEdge(edge, borderNode, edge.Target);
						}
						if(west) {
							double distance = westDistances.GetDouble(borderNode);
							westDistances.SetDouble(borderNode, Math.Max(distance, this.GetRequiredEndDistance(edge, node)));
						} else {
							double distance = eastDistances.GetDouble(borderNode);
							eastDistances.SetDouble(borderNode, Math.Max(distance, this.GetRequiredEndDistance(edge, node)));
						}
						if(node.Degree == 0 && nodeData.CellCount() == 0) {
							graph.Hide(node);
							layer.List.RemoveCell(cell);
							changed = true;
							GroupBounds group = GetGroupNodeData(holder.GroupNode);
							DoublyLinkedList groupItems = group.GetLayerItems(holder.Layer);
							groupItems.Remove(node);
						}
					}
				}
				if(changed) {
					layer.SetSameLayerEdges(layer.List);
				}
			}
		}

		/// <summary>
		/// Undoes the end moves recorded in CleanUpSameLayerEdges: each proxy is unhidden if
		/// needed, centered on the node currently holding the end, and reconnected, with the
		/// absolute port point kept where it was.
		/// </summary>
		internal virtual void RerouteProxyEdges(LayoutGraph graph) {
			if(!Active) {
				return;
			}
			for(IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.Ok; cursor.Next()) {
				Edge edge = cursor.Edge;
				Node sourceProxy = (Node) this.sourceProxyMap.Get(edge);
				if(sourceProxy != null) {
					if(!graph.Contains(sourceProxy)) {
						graph.Unhide(sourceProxy);
					}
					Point2D sourcePoint = graph.GetAbsoluteSourcePoint(edge);
					graph.SetCenter(sourceProxy, graph.GetCenter(edge.Source));
					graph.ChangeEdge(edge, sourceProxy, edge.Target);
					graph.SetAbsoluteSourcePoint(edge, sourcePoint);
				}
				Node targetProxy = (Node) this.targetProxyMap.Get(edge);
				if(targetProxy != null) {
					if(!graph.Contains(targetProxy)) {
						graph.Unhide(targetProxy);
					}
					Point2D targetPoint = graph.GetAbsoluteTargetPoint(edge);
					graph.SetCenter(targetProxy, graph.GetCenter(edge.Target));
					graph.ChangeEdge(edge, edge.Source, targetProxy);
					graph.SetAbsoluteTargetPoint(edge, targetPoint);
				}
			}
		}

		/// <summary>
		/// For proxy nodes with same-layer edges, moves those edges to the first or last item of
		/// the group in that layer, unless the opposite node is in the same group, is a backloop
		/// proxy, or the port is north or south. A non-direct same-layer edge stays put only when
		/// the proxy is in the group's bottom layer (not also its top layer) and the edge runs
		/// below; every other case is rerouted.
		/// </summary>
		internal virtual void CleanUpSameLayerEdges(ILayerList layers) {
			if(!Active) {
				return;
			}
			for(int i = 0; i < layers.Size(); i++) {
				ILayer layer = layers.GetRow(i);
				DoublyLinkedList groupItems = null;
				bool changed = false;
				for(LinkedNode cell = layer.List.FirstCell; cell != null; cell = cell.Previous()) {
					Node node = (Node) cell.Info;
					INodeInfo nodeData = nodeInfos.GetNodeData(node);
					if(nodeData.Type != NodeKind.ProxyForEdgeAtGroup) {
						continue;
					}
					LinkedNode edgeCell = nodeData.FirstSameLayerEdgeCell;
					if(edgeCell == null) {
						continue;
					}
					GroupedIncrementalLayerer.EdgeAtGroupProxy proxy = (GroupedIncrementalLayerer.EdgeAtGroupProxy) nodeData;
					GroupBounds group = GetGroupNodeData(proxy.AssociatedNode);
					Edge edge = (Edge) edgeCell.Info;
					IEdgeData edgeData = nodeInfos.GetEdgeData(edge);
					PortConstraint pc = edge.Source == node ? edgeData.Spc : edgeData.Tpc;
					GroupedIncrementalLayerer.IEdgeCellHolder oppositeData = (GroupedIncrementalLayerer.IEdgeCellHolder) nodeInfos.GetNodeData(edge.GetOpposite(node));
					if(oppositeData.GroupNode == group.GroupNode) {
						continue;
					}
					if(oppositeData.Type == NodeKind.SourceBackloopProxy || oppositeData.Type == NodeKind.TargetBackloopProxy) {
						continue;
					}
					if(pc != null && (pc.AtNorth || pc.AtSouth)) {
						continue;
					}
					if(edgeData.Type != EdgeKind.DirectSameLayerEdge) {
						bool reroute = false;
						if(group.TopLayer.Index == proxy.Layer && !edgeData.UpperSameLayerEdge) {
							reroute = true;
						} else if(group.BottomLayer.Index != proxy.Layer || edgeData.UpperSameLayerEdge) {
							reroute = true;
						}
						if(!reroute) {
							continue;
						}
					}
					groupItems = group.GetLayerItems(proxy.Layer);
					Node firstNode = (Node) groupItems.First;
					Node lastNode = (Node) groupItems.Last;
					GroupedIncrementalLayerer.IEdgeCellHolder firstData = (GroupedIncrementalLayerer.IEdgeCellHolder) nodeInfos.GetNodeData(firstNode);
					GroupedIncrementalLayerer.IEdgeCellHolder lastData = (GroupedIncrementalLayerer.IEdgeCellHolder) nodeInfos.GetNodeData(lastNode);
					// Example with first position 3 and last 9: an opposite node at 2 goes to the
					// first item, one at 10 to the last; for an opposite at 7 inside the group, a
					// proxy at 5 picks the first item and a proxy at 8 the last. The proxy is
					// recorded in the source or target map for RerouteProxyEdges.
					for(; edgeCell != null; edgeCell = edgeCell.Previous()) {
						edge = (Edge) edgeCell.Info;
						Node opposite = edge.GetOpposite(node);
						GroupedIncrementalLayerer.IEdgeCellHolder otherData = (GroupedIncrementalLayerer.IEdgeCellHolder) nodeInfos.GetNodeData(opposite);
						Node borderNode;
						GroupedIncrementalLayerer.IEdgeCellHolder borderData;
						if(otherData.Position < firstData.Position) {
							borderNode = firstNode;
							borderData = firstData;
						} else if(otherData.Position > lastData.Position) {
							borderNode = lastNode;
							borderData = lastData;
						} else if(proxy.Position <= otherData.Position) {
							borderNode = firstNode;
							borderData = firstData;
						} else {
							borderNode = lastNode;
							borderData = lastData;
						}
						borderData.GetEdgeCell(edge);
						proxy.RemoveCell(edgeCell);
						if(edge.Source != node) {
							graph.ChangeEdge(edge, edge.Source, borderNode);
							targetProxyMap.Set(edge, node);
						} else {
							graph.ChangeEdge(edge, borderNode, edge.Target);
							sourceProxyMap.Set(edge, node);
						}
					}
					if(node.Degree == 0 && proxy.CellCount() == 0) {
						graph.Hide(node);
						layer.List.RemoveCell(cell);
						groupItems.Remove(node);
						changed = true;
					}
				}
				// After the layer changed, its same-layer edges are refreshed and items whose node
				// has no graph are dropped from the group item list.
				if(changed) {
					layer.SetSameLayerEdges(layer.List);
					for(LinkedNode itemCell = groupItems.FirstCell; itemCell != null; itemCell = itemCell.Previous()) {
						if(itemCell.Info is Node && ((Node) itemCell.Info).Graph == null) {
							groupItems.RemoveCell(itemCell);
						}
					}
				}
			}
			// Layering cells and layer order are resynchronized once every layer has been handled.
			SyncLayerCells(layers);
		}

		/// <summary>
		/// Syncs the layering with the layers, then reorders each layer list from the group tree
		/// and refreshes its same-layer edges.
		/// </summary>
		internal virtual void SyncLayerCells(ILayerList layers) {
			if(!Active) {
				return;
			}
			this.layering.SyncLayers(layers, nodeInfos);
			for(int i = 0; i < layers.Size(); i++) {
				DoublyLinkedList list = layers.GetRow(i).List;
				this.layering.ReorderLayer(i, list.FirstCell);
				layers.GetRow(i).SetSameLayerEdges(list);
			}
		}

		/// <summary>
		/// Reattaches edge ends to the real group nodes: ends at proxies and non-border edges at
		/// border nodes are moved to the group node and their path clipped at the group bounds
		/// computed by AlignGroupNodes; proxies are removed afterwards. Edge lists are copied
		/// before iterating because ChangeEdge alters the node's adjacency.
		/// </summary>
		internal virtual void ReattachEdgeEnds() {
			if(!Active) {
				return;
			}
			for(INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next()) {
				Node node = nodes.Node;
				INodeInfo nodeData = nodeInfos.GetNodeData(node);
				if(nodeData.Type == NodeKind.ProxyForEdgeAtGroup) {
					for(IEdgeCursor inEdges = new EdgeList(node.CreateInEdgeCursor()).Edges(); inEdges.Ok; inEdges.Next()) {
						Edge edge = inEdges.Edge;
						GroupBounds group = GetGroupNodeData(nodeData.GroupNode);
						Node groupNode = group.GroupNode;
						RectangleBase bounds = group.Bounds;
						DoublyLinkedList path = graph.GetFullPathPoints(edge);
						// Incoming edges are clipped at the back (their target end), outgoing ones
						// at the front, so only the part inside the group box is cut off.
						ClipPath(path, false, true, new RectangleD(bounds.X, bounds.Y, bounds.Width, bounds.Height));
						graph.ChangeEdge(edge, edge.Source, groupNode);
						graph.SetPath(edge, path);
					}
					for(IEdgeCursor outEdges = new EdgeList(node.CreateOutEdgeCursor()).Edges(); outEdges.Ok; outEdges.Next()) {
						Edge edge = outEdges.Edge;
						GroupBounds group = GetGroupNodeData(nodeData.GroupNode);
						Node groupNode = group.GroupNode;
						DoublyLinkedList path = graph.GetFullPathPoints(edge);
						RectangleBase bounds = group.Bounds;
						graph.ChangeEdge(edge, groupNode, edge.Target);
						ClipPath(path, true, false, new RectangleD(bounds.X, bounds.Y, bounds.Width, bounds.Height));
						graph.SetPath(edge, path);
					}
					graph.RemoveNode(node);
				} else if(nodeData.Type == NodeKind.GroupBegin || nodeData.Type == NodeKind.GroupEnd) {
					for(IEdgeCursor edges = new EdgeList(node.CreateEdgeCursor()).Edges(); edges.Ok; edges.Next()) {
						Edge edge = edges.Edge;
						IEdgeData edgeData = nodeInfos.GetEdgeData(edge);
						if(edgeData.Type == EdgeKind.BorderEdge) {
							continue;
						}
						GroupBounds group = GetGroupNodeData(nodeData.GroupNode);
						Node groupNode = group.GroupNode;
						if(edge.Target == node) {
							DoublyLinkedList path = graph.GetFullPathPoints(edge);
							RectangleBase bounds = group.Bounds;
							ClipPath(path, false, true, new RectangleD(bounds.X, bounds.Y, bounds.Width, bounds.Height));
							graph.ChangeEdge(edge, edge.Source, groupNode);
							graph.SetPath(edge, path);
						} else if(edge.Source == node) {
							DoublyLinkedList path = graph.GetFullPathPoints(edge);
							RectangleBase bounds = group.Bounds;
							graph.ChangeEdge(edge, groupNode, edge.Target);
							ClipPath(path, true, false, new RectangleD(bounds.X, bounds.Y, bounds.Width, bounds.Height));
							graph.SetPath(edge, path);
						}
					}
				}
			}
		}

		/// <summary>
		/// After the layering spaces each layer, border nodes are made tall enough to stack one
		/// port per non-border edge. Example: 3 such edges with port height 8 on a node of height
		/// 20 give height 24; a taller node keeps its height.
		/// </summary>
		internal virtual void ApplyLayerSpacing(ILayerList layers) {
			if(!Active) {
				return;
			}
			for(int i = 0; i < layers.Size(); i++) {
				this.layering.ApplyLayer(layers.GetRow(i), graph);
			}
			Dimension2D portSize = this.GetNodePortSize();
			if(portSize == null) {
				return;
			}
			for(INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next()) {
				Node node = nodes.Node;
				NodeKind type = nodeInfos.GetNodeData(node).Type;
				if(type != NodeKind.GroupBegin && type != NodeKind.GroupEnd) {
					continue;
				}
				int count = 0;
				for(IEdgeCursor edges = node.CreateEdgeCursor(); edges.Ok; edges.Next()) {
					if(nodeInfos.GetEdgeData(edges.Edge).Type != EdgeKind.BorderEdge) {
						count++;
					}
				}
				double height = Math.Max(count * portSize.HeightValue, graph.GetHeight(node));
				graph.SetSize(node, new Dimension2D(graph.GetWidth(node), height));
			}
		}

		/// <summary>
		/// Passes each edge cell holder node's index within its layer to InsertLayer.
		/// </summary>
		internal virtual void RemoveBendNodes(ILayerList layers) {
			if(!Active) {
				return;
			}
			for(int i = 0; i < layers.Size(); i++) {
				ILayer layer = layers.GetRow(i);
				int position = 0;
				for(LinkedNode cell = layer.List.FirstCell; cell != null; cell = cell.Previous()) {
					Node node = (Node) cell.Info;
					INodeInfo nodeData = nodeInfos.GetNodeData(node);
					if(nodeData is GroupedIncrementalLayerer.IEdgeCellHolder) {
						((GroupedIncrementalLayerer.IEdgeCellHolder) nodeData).InsertLayer(position);
					}
					position++;
				}
			}
		}

		/// <summary>
		/// Paths with fewer than two points are left as they are. Front clipping pops leading
		/// points inside the box and prepends the crossing between the last popped point and the
		/// first outside point; back clipping mirrors this. If fewer than two points remain, the
		/// saved copy is restored. Example: (0,0), (5,0), (20,0) against a box from x 0 to 10
		/// around y 0 becomes (10,0), (20,0).
		/// </summary>
		internal virtual void ClipPath(DoublyLinkedList path, bool clipFront, bool clipBack, RectangleD box) {
			if(path.Count < 2) {
				return;
			}
			DoublyLinkedList clonedPath = new DoublyLinkedList(path.Cursor());

			if(clipFront) {
				Point2D firstPre = null;
				Point2D firstPost = null;
				while(!path.Empty) {
					if(!box.Contains((Point2D) path.First)) {
						firstPost = (Point2D) path.First;
						break;
					}
					firstPre = (Point2D) path.Pop();
				}
				if(firstPre != null) {
					path.AddFirst(this.ClipSegment(firstPre, firstPost, box));
				}
			}

			if(clipBack) {
				Point2D lastPre = null;
				Point2D lastPost = null;
				while(!path.Empty) {
					if(!box.Contains((Point2D) path.Last)) {
						lastPost = (Point2D) path.Last;
						break;
					}
					lastPre = (Point2D) path.RemoveLast();
				}
				if(lastPre != null) {
					path.AddLast(this.ClipSegment(lastPre, lastPost, box));
				}
			}

			if(path.Count < 2) {
				path.Clear();
				path.AppendAll(clonedPath);
			}
		}

		/// <summary>
		/// True when the segment runs at 45 degrees within Epsilon, i.e. its x and y extents match.
		/// </summary>
		private static bool IsDiagonal(Point2D p1, Point2D p2) {
			double dx = Math.Abs(p1.XValue - p2.XValue);
			double dy = Math.Abs(p1.YValue - p2.YValue);
			return Math.Abs(dx - dy) < GroupLayeringManager.Epsilon;
		}

		/// <summary>
		/// Diagonal segments use the exact line intersection with the box. Other segments keep the
		/// inside point's coordinates and move x and y to the box side the outside point lies
		/// beyond, which gives the crossing for axis-parallel segments. Null when either point is
		/// missing.
		/// </summary>
		private Point2D ClipSegment(Point2D inside, Point2D outside, RectangleD box) {
			if(inside == null || outside == null) {
				return null;
			}
			if(IsDiagonal(inside, outside)) {
				return OrientedRectangle.GetLineIntersection(new OrientedRectangle(box), new LineSegment(inside, outside), Epsilon);
			}
			double x = inside.X;
			double y = inside.Y;
			if(outside.XValue < box.X) {
				x = box.X;
			} else if(outside.XValue > box.X + box.Width) {
				x = box.X + box.Width;
			}
			if(outside.YValue < box.Y) {
				y = box.Y;
			} else if(outside.YValue > box.Y + box.Height) {
				y = box.Y + box.Height;
			}
			return new Point2D(x, y);
		}

		/// <summary>
		/// Assigns the nodes of the label layers to the group they are nested in.
		/// </summary>
		/// <param name="layers"></param>
		/// <param name="itemFactory"></param>
		public virtual void InsertLabelsIntoLayers(ILayerList layers, ILayeredItemFactory itemFactory) {
			if(!Active) {
				return;
			}
			bool labelLayerFound = false;
			for(int i = 0; i < layers.Size(); i++) {
				ILayer layer = layers.GetRow(i);
				if(layer.Type != LayerItemType.Label) {
					continue;
				}
				labelLayerFound = true;
				GroupBounds parentLayer = layering;
				DoublyLinkedList layerStack = new DoublyLinkedList();
				layerStack.Add(parentLayer);
				for(LinkedNode cell = layer.List.FirstCell; cell != null; cell = cell.Previous()) {
					Node node = (Node) cell.Info;
					GroupedIncrementalLayerer.IEdgeCellHolder nodeData = (GroupedIncrementalLayerer.IEdgeCellHolder) this.nodeInfos.GetNodeData(node);
					if(nodeData.Type == NodeKind.Bend || nodeData.Type == NodeKind.Label) {
						nodeData.AddNode(parentLayer.GroupNode);
						parentLayer.AddItem(node);
						this.layering.RegisterLabelNode(parentLayer.GroupNode, nodeData);
					} else if(nodeData.Type == NodeKind.GroupBegin) {
						parentLayer = GetGroupNodeData(nodeData.GroupNode);
						layerStack.Push(parentLayer);
					} else if(nodeData.Type == NodeKind.GroupEnd) {
						layerStack.Pop();
						parentLayer = (GroupBounds) layerStack.Peek();
					}
				}
			}
			if(labelLayerFound) {
				ApplyLayerBounds(layers);
				RemoveBendNodes(layers);
			}
		}

		/// <summary>
		/// True only for GroupBegin and GroupEnd border nodes.
		/// </summary>
		internal virtual bool IsProxyNode(Node sourceLayerNode) {
			NodeKind type = nodeInfos.GetNodeData(sourceLayerNode).Type;
			return type == NodeKind.GroupBegin || type == NodeKind.GroupEnd;
		}

		/// <summary>
		/// For every edge with a group node at either end, clears the source-side port constraint
		/// (and source data of mirrored edges) and then, under the same condition, the target-side
		/// constraint (and target data), so both ends are cleared.
		/// </summary>
		internal virtual void UpdateEdgeGroupFlags() {
			IEdgeCursor cursor = this.graph.GetEdgeCursor();
			while(cursor.Ok) {
				Edge edge = cursor.Edge;

				if(this.IsGroupNode(edge.Source) || this.IsGroupNode(edge.Target)) {
					IEdgeData adatEdge = this.nodeInfos.GetEdgeData(edge);
					if(adatEdge is GroupedIncrementalLayerer.MirroredEdgeState) {
						GroupedIncrementalLayerer.MirroredEdgeState tmpEdge = (GroupedIncrementalLayerer.MirroredEdgeState) adatEdge;
						tmpEdge.WithPortConstraint(true, null);
						tmpEdge.SetSourceData(null);
					} else if(adatEdge is GroupedIncrementalLayerer.EdgePortState) {
						GroupedIncrementalLayerer.EdgePortState portEdge = (GroupedIncrementalLayerer.EdgePortState) adatEdge;
						portEdge.WithPortConstraint(true, null);
					}
				}

				if(this.IsGroupNode(edge.Target) || this.IsGroupNode(edge.Source)) {
					IEdgeData adatEdge = this.nodeInfos.GetEdgeData(edge);
					if(adatEdge is GroupedIncrementalLayerer.MirroredEdgeState) {
						GroupedIncrementalLayerer.MirroredEdgeState tmpEdge = (GroupedIncrementalLayerer.MirroredEdgeState) adatEdge;
						tmpEdge.WithPortConstraint(false, null);
						tmpEdge.SetTargetData(null);
					} else if(adatEdge is GroupedIncrementalLayerer.EdgePortState) {
						GroupedIncrementalLayerer.EdgePortState portEdge = (GroupedIncrementalLayerer.EdgePortState) adatEdge;
						portEdge.WithPortConstraint(false, null);
					}
				}

				cursor.Next();
			}
		}

		/// <summary>
		/// Compares copies of the router's upper and lower profiles; when their closest gap is
		/// below minLayerDistance, the router is shifted by the missing amount, which is also added
		/// to the returned total. Example: minimum 20 and gap 12 shift by 8. Inactive returns
		/// delta2 unchanged.
		/// </summary>
		internal virtual double AdjustLayerDistance(BorderRoute channelRouter, double minLayerDistance, double delta2) {
			if(Active) {
				PiecewiseLinearFunction boundingBox4 = channelRouter.GetUpperProfile().Copy(false, false);
				PiecewiseLinearFunction boundingBox5 = channelRouter.GetLowerProfile().Copy(false, false);
				double intersectionHeight = boundingBox4.MinimumDifferenceTo(boundingBox5);

				if (intersectionHeight < minLayerDistance) {
					double delta = minLayerDistance - intersectionHeight;
					channelRouter.Shift(delta);
					delta2 += delta;
				}
			}

			return delta2;
		}

		/// <summary>
		/// Sets the swimlane index for nodes in the lanes.
		/// </summary>
		internal virtual void AssignSwimlaneIndices(DoublyLinkedList[] layers, int[] swimLaneArray, int[] maxSwimlaneIndex) {
			int[] swimLaneArray2 = new int[this.layering.Groups.Count];
			int[] swimLaneArray3 = new int[this.layering.Groups.Count];
			System.Collections.IComparer freqQueueEntryHolderComparer = new LayerNodeComparer(swimLaneArray,
				swimLaneArray2, swimLaneArray3);

			for(int l = 0; l < this.layering.Groups.Count; l++) {
				GroupBounds g = (GroupBounds) this.layering.Groups.Get(l);
				g.Id = l;
			}

			for(int i = 0; i < layers.Length; i++) {
				GroupBounds rootBackLoop = this.layering;
				this.ComputeLaneRange(rootBackLoop, swimLaneArray, i, swimLaneArray2, swimLaneArray3);
				maxSwimlaneIndex[i] += this.AssignLaneIndices(rootBackLoop, i, swimLaneArray,
					swimLaneArray2, swimLaneArray3,
					freqQueueEntryHolderComparer, 0);
			}
		}

		/// <summary>
		/// Sorts the group's items in the layer by lane, then shifts each node's lane by laneOffset
		/// (negative lanes stay untouched). Around a group spanning several lanes the offset grows
		/// by one before it when the preceding item touches its minimum lane, and by one after it
		/// when the next item starts at or below its maximum. Example: a node in lane 2 followed by
		/// a group spanning 2..4 raises the offset by one before the group. The accumulated offset
		/// is returned.
		/// </summary>
		private int AssignLaneIndices(GroupBounds group, int layerIndex, int[] swimLaneArray,
			int[] swimLaneMin, int[] swimLaneMax, System.Collections.IComparer freqQueueEntryHolderComparer,
			int laneOffset) {
			DoublyLinkedList layer = group.GetLayerItems(layerIndex);
			ObjectList ringList = new ObjectList(layer);
			SortHelper.Sort(ringList, freqQueueEntryHolderComparer);
			for(int i = 0; i < ringList.Count; i++) {
				object item = ringList.Get(i);
				if(!(item is GroupBounds)) {
					Node node = (Node) item;
					int swimlane = swimLaneArray[node.Index];
					if(swimlane < 0) {
						continue;
					}
					swimlane += laneOffset;
					swimLaneArray[node.Index] = swimlane;
					continue;
				}
				GroupBounds groupBackLoop = (GroupBounds) item;
				bool isRange = swimLaneMin[groupBackLoop.Id] != swimLaneMax[groupBackLoop.Id];
				if(isRange && i > 0) {
					object previous = ringList.Get(i - 1);
					if(previous is Node) {
						int diff = swimLaneArray[((Node) previous).Index] - laneOffset;
						if(diff == -1 || diff == swimLaneMin[groupBackLoop.Id]) {
							laneOffset++;
						}
					} else if(swimLaneMax[((GroupBounds) previous).Id] == swimLaneMin[groupBackLoop.Id]) {
						laneOffset++;
					}
				}
				laneOffset = this.AssignLaneIndices(groupBackLoop, layerIndex, swimLaneArray,
					swimLaneMin, swimLaneMax, freqQueueEntryHolderComparer, laneOffset);
				if(!isRange || i >= ringList.Count - 1) {
					continue;
				}
				object nextOne = ringList.Get(i + 1);
				if(nextOne is Node) {
					if(swimLaneArray[((Node) nextOne).Index] > swimLaneMax[groupBackLoop.Id]) {
						continue;
					}
					laneOffset++;
				} else {
					if(swimLaneMin[((GroupBounds) nextOne).Id] > swimLaneMax[groupBackLoop.Id]) {
						continue;
					}
					laneOffset++;
				}
			}
			return laneOffset;
		}

		/// <summary>
		/// Computes the minimum and maximum swimlane of the group and its children
		/// </summary>
		private void ComputeLaneRange(GroupBounds group, int[] swimLaneArray, int layerIndex,
			int[] swimLaneArray2, int[] swimLaneArray3) {
			swimLaneArray2[group.Id] = int.MaxValue;
			swimLaneArray3[group.Id] = -1;
			DoublyLinkedList list = group.GetLayerItems(layerIndex);
			for(LinkedNode cell = list.FirstCell; cell != null; cell = cell.Previous()) {
				if (cell.Info is GroupBounds) {
					GroupBounds g = (GroupBounds)cell.Info;
					this.ComputeLaneRange(g, swimLaneArray, layerIndex,
						swimLaneArray2, swimLaneArray3);
					int min = swimLaneArray2[g.Id];
					if(min >= 0) {
						swimLaneArray2[group.Id] = Math.Min(swimLaneArray2[group.Id], min);
					}
					int max = swimLaneArray3[g.Id];
					if(max >= 0) {
						swimLaneArray3[group.Id] = Math.Max(swimLaneArray3[group.Id], max);
					}
				} else {
					Node node = (Node) cell.Info;
					int idx = swimLaneArray[node.Index];
					if (idx < 0) {
						continue;
					}
					swimLaneArray2[group.Id] = Math.Min(swimLaneArray2[group.Id], idx);
					swimLaneArray3[group.Id] = Math.Max(swimLaneArray3[group.Id], idx);
				}
			}
		}

		/// <summary>
		/// Null when inactive or when the node is not a group node.
		/// </summary>
		internal virtual GroupBounds GetGroupNodeData(Node groupNode) {
			if(!Active) {
				return null;
			}

			return (GroupBounds) layering.GroupMap.Get(groupNode);
		}

		/// <summary>
		/// Returns whether any incremental layering is performed.
		/// </summary>
		public virtual bool Active {
			get {
				return layering.IsEnabled();
			}
		}

		/// <summary>
		/// Visits every node of the group at any depth; does nothing when inactive.
		/// </summary>
		public virtual void TraverseGroup(Node groupNode, IGroupVisitor visitor) {
			if(!Active)
				return;
			GroupBounds group = GetGroupNodeData(groupNode);
			this.VisitGroup(group, visitor);
		}

		/// <summary>
		/// Depth-first over the group contents: nodes are reported with the containing group's node
		/// as parent (null at the root), and nested groups are entered instead of being reported.
		/// </summary>
		private void VisitGroup(GroupBounds group, IGroupVisitor visitor) {
			if(!Active) {
				return;
			}
			// Visit all subgroups and nodes 
			IIterator cursor = group.GetContents().GetIterator();
			while(cursor.HasNext) {
				object content = cursor.Next();
				if(content is Node) {
					visitor.VisitNode((Node) content, group.GroupNode);
				} else if(content is GroupBounds) {
					this.VisitGroup((GroupBounds) content, visitor);
				}
			}
		}

		/// <summary>
		/// Leaf nodes at any depth below the group; nested group nodes themselves are not included.
		/// Null when inactive.
		/// </summary>
		public virtual NodeList GetDescendants(Node groupNode) {
			if (!Active)
				return null;
			NodeList list = new NodeList();
			this.VisitGroup(GetGroupNodeData(groupNode), new DescendantCollector(list));
			return list;
		}

		/// <summary>
		/// Returns the nodes that are directly contained in the group node 
		/// according to the rules of this model.
		/// </summary>
		public virtual NodeList GetChildren(Node groupNode) {
			if(!Active) {
				return null;
			}
			GroupBounds layer = GetGroupNodeData(groupNode);
			NodeList children = new NodeList();

			IIterator cursor = layer.GetContents().GetIterator();
			while(cursor.HasNext) {
				object content = cursor.Next();
				if(content is Node) {
					children.Add(content);
				} else {
					GroupBounds childLayer = (GroupBounds) content;
					children.Add(childLayer.GroupNode);
				}
			}
			return children;
		}

		/// <summary>
		/// Returns the node containing the given node.
		/// </summary>
		public virtual Node GetParentNode(Node node) {
			if (!Active)
				return null;
			return layering.GetOwnerGroup(node).GroupNode;
		}

		/// <summary>
		/// Climbs the parent chain until it reaches groupNode or runs out; a null groupNode
		/// therefore matches every node.
		/// </summary>
		public virtual bool IsInGroup(Node node, Node groupNode) {
			Node parentNode = GetParentNode(node);
			while(parentNode != groupNode && parentNode != null) {
				parentNode = GetParentNode(parentNode);
			}
			return parentNode == groupNode;
		}

		/// <summary>
		/// A null group contains every edge; otherwise both ends must lie somewhere inside the
		/// group.
		/// </summary>
		internal virtual bool IsEdgeInGroup(Node groupNode, Edge e) {
			if(groupNode == null) {
				return true;
			}
			if(!IsInGroup(e.Source, groupNode)) {
				return false;
			}
			return IsInGroup(e.Target, groupNode);
		}

		/// <summary>
		/// Group data provider installed by the constructor; a boolean query answers whether the
		/// node is a group node.
		/// </summary>
		private sealed class GroupNodeMap : DataAccessor {
			private readonly GroupLayeringManager owner;

			public GroupNodeMap(GroupLayeringManager owner) {
				this.owner = owner;
			}

			public override bool GetBool(object obj) {
				return this.owner.IsGroupNode((Node) obj);
			}
		}

		/// <summary>
		/// Climbs from each visited node to its outermost ancestor and appends that one, so the
		/// list can hold the same top-level node more than once.
		/// </summary>
		private sealed class AncestorPathCollector : IGroupVisitor {
			private readonly IList list;
			private readonly GroupLayeringManager owner;

			public AncestorPathCollector(GroupLayeringManager owner, IList list) {
				this.owner = owner;
				this.list = list;
			}

			public void VisitNode(Node node, Node parentNode) {
				if(parentNode == null) {
					this.list.Add(node);
					return;
				}
				VisitNode(parentNode, this.owner.GetParentNode(parentNode));
			}
		}

		/// <summary>
		/// Orders layer items by lane: nodes occupy one lane, groups a min..max range. Two single
		/// lanes compare by lane, and a range wholly before another sorts first. Example: node lane
		/// 3 against group 3..5 gives -1, since the node touches the group's minimum; node lane 4
		/// against the same group gives 0.
		/// </summary>
		private sealed class LayerNodeComparer : System.Collections.IComparer {
			private readonly int[] swimLanes;
			private readonly int[] swimLaneMin;
			private readonly int[] swimLaneMax;

			public LayerNodeComparer(int[] swimLanes, int[] swimLaneMin, int[] swimLaneMax) {
				this.swimLanes = swimLanes;
				this.swimLaneMin = swimLaneMin;
				this.swimLaneMax = swimLaneMax;
			}

			public int Compare(object o1, object o2) {
				int min1, max1, min2, max2;
				bool isRange1, isRange2;
				if(o1 is Node) {
					min1 = max1 = this.swimLanes[((Node) o1).Index];
					isRange1 = false;
				} else {
					GroupBounds group1 = (GroupBounds) o1;
					min1 = this.swimLaneMin[group1.Id];
					max1 = this.swimLaneMax[group1.Id];
					isRange1 = min1 != max1;
				}
				if(o2 is Node) {
					min2 = max2 = this.swimLanes[((Node) o2).Index];
					isRange2 = false;
				} else {
					GroupBounds group2 = (GroupBounds) o2;
					min2 = this.swimLaneMin[group2.Id];
					max2 = this.swimLaneMax[group2.Id];
					isRange2 = min2 != max2;
				}
				if(!isRange1 && !isRange2) {
					return SortHelper.Compare(max1, max2);
				}
				if(max1 < min2) {
					return -1;
				}
				if(max2 < min1) {
					return 1;
				}
				if(isRange1 && isRange2) {
					if(max1 > min2) {
						return max2 > min1 ? 0 : 1;
					}
					return -1;
				}
				if(!isRange1) {
					if(min1 < max2) {
						return max1 > min2 ? 0 : -1;
					}
					return 1;
				}
				if(min2 < max1) {
					return max2 > min1 ? 0 : 1;
				}
				return -1;
			}
		}

		/// <summary>
		/// Appends every visited node.
		/// </summary>
		private sealed class DescendantCollector : IGroupVisitor {
			private readonly NodeList list;

			public DescendantCollector(NodeList list) {
				this.list = list;
			}

			public void VisitNode(Node node, Node parentNode) {
				this.list.Add(node);
			}
		}

		/// <summary>
		/// Value key for sharing proxies: equal when both parts are equal (nulls match nulls), with
		/// hash 31 times the first hash plus the second; the owner plays no part.
		/// </summary>
		internal class PairKey {
			internal readonly object First;
			internal readonly object Second;
			private readonly GroupLayeringManager owner;

			internal PairKey(GroupLayeringManager owner, object first, object second) {
				this.owner = owner;
				this.First = first;
				this.Second = second;
			}

			public override bool Equals(object obj) {
				if(this == obj) {
					return true;
				}
				if(obj == null) {
					return false;
				}
				if(this.GetType() != obj.GetType()) {
					return false;
				}
				PairKey other = (PairKey) obj;

				if(this.First != null) {
					if (!this.First.Equals(other.First)) {
						return false;
					}
				} else if(other.First != null) {
					return false;
				}

				if(this.Second != null) {
					if (!this.Second.Equals(other.Second)) {
						return false;
					}
				} else if(other.Second != null) {
					return false;
				}

				return true;
			}

			public override int GetHashCode() {
				int i = (this.First != null) ? this.First.GetHashCode() : 0;
				i = 31 * i + ((this.Second != null) ? this.Second.GetHashCode() : 0);
				return i;
			}
		}

		/// <summary>
		/// Remembers which original node an edge end belonged to before it was moved onto a border
		/// node.
		/// </summary>
		internal class EdgeProxyBinding {
			internal readonly Edge Edge;
			internal readonly Node OriginalNode;
			internal readonly Node GroupNode;

			private readonly GroupLayeringManager owner;

			internal EdgeProxyBinding(GroupLayeringManager owner, Edge edge, Node originalNode, Node groupNode) {
				this.owner = owner;
				this.Edge = edge;
				this.OriginalNode = originalNode;
				this.GroupNode = groupNode;
			}

			/// <summary>
			/// Throws unless the edge still touches the border node. The original node is unhidden
			/// if needed and given the border node's size and center, then the source end is moved
			/// when it sits on the border node, else the target end. For loops from
			/// RouteEdgesAroundGroups, the source binding was added first, so the first call
			/// restores the source end and the second the target end.
			/// </summary>
			internal void Reconnect() {
				if(Edge.Source != this.GroupNode && Edge.Target != this.GroupNode) {
					throw new System.Exception("Edge should contain endpoint " + this.GroupNode);
				}

				if(!this.owner.graph.Contains(this.OriginalNode)) {
					this.owner.graph.Unhide(this.OriginalNode);
				}
				this.owner.graph.SetSize(this.OriginalNode, this.owner.graph.GetSize(this.GroupNode));
				this.owner.graph.SetCenter(this.OriginalNode, this.owner.graph.GetCenter(this.GroupNode));

				if(Edge.Source == this.GroupNode) {
					this.owner.graph.ChangeEdge(Edge, this.OriginalNode, Edge.Target);
				} else {
					this.owner.graph.ChangeEdge(Edge, Edge.Source, this.OriginalNode);
				}
			}
		}

		/// <summary>
		/// Callback for VisitGroup; parentNode is the group node of the containing group, null at
		/// the root.
		/// </summary>
		public interface IGroupVisitor {
		    void VisitNode(Node node, Node parentNode);
		}
	}
}
