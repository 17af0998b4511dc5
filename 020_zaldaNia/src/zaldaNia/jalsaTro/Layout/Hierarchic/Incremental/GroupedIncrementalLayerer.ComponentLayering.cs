/*
 * Assigns layers to graphs with nested groups in two ways. ComponentLayouter.LayerGroupSubtree
 * layers one group's partition with the inner layerer while edges of child-group descendants are
 * redirected onto the child group nodes. It then layers each child group recursively and splices
 * the result in place of the row that held it. LayerAssigner.ApplyIncrementalLayering records the
 * current layers and edge order, adds zero-sized top and bottom helper nodes per group with
 * constraints around them, runs a ConstraintLayerer and rebuilds the layer list from the
 * normalized layers. Both paths make temporary graph changes that are undone before they return:
 * rerouted edges, hidden self loops, swapped data providers and helper nodes.
 */
using System;
using Math = System.Math;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    public partial class GroupedIncrementalLayerer : MultiStageLayouter {

        private partial class ComponentLayouter : IIncrementalLayerer {
            /// <summary>
            /// These three values are compared against the owner's recursive group alignment to
            /// choose the sub-layer that receives a row's plain nodes; any other value leaves that
            /// choice at sub-layer 0.
            /// </summary>
            private const int TopAlignment = 18;
            private const int BottomAlignment = 34;
            private const int CenterAlignment = 66;

            /// <summary>
            /// Fills layers for the partition of groupNode and then expands every row that holds a
            /// child group into that group's own sub-layers, recursing as deep as the hierarchy
            /// goes. The remover and itemData are shared by all levels of the recursion.
            /// </summary>
            private void LayerGroupSubtree(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node groupNode, ILayerList layers, zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping, zaldaNia.jalsaTro.Algorithms.Util.PartitionedGraphRemover remover, IItemDataProvider itemData) {
                // Edges touching descendants of each child group are attached to the child group
                // node itself, so the inner layerer sees each child group as a single node.
                this.RerouteGroupEdges(graph, grouping, grouping.GetChildren(groupNode));
                remover.RemoveNodesOutsidePartition(groupNode);
                global::LayerAssigner assigner = new global::LayerAssigner();
                assigner.HideSelfLoops(graph);
                // The change set is taken after self loops are hidden and before layering, and it
                // is passed on to the incremental-node processing below.
                ChangeSet changes = this.owner.CollectUnmarkedChanges(graph, edgeDataKey);
                innerLayerer.AssignLayers(graph, layers, itemData);
                this.owner.AssignRowIndices(graph, layers);
                // Only a real group node gets its grouping and node passed on; otherwise the
                // incremental nodes are processed without a group context (null).
                if (grouping.IsGroupNode(groupNode)) {
                    this.owner.ProcessGroupedIncrementalNodes(this.fallbackLayerer, graph, layers, itemData, changes, this.nodeLayerMap, grouping, groupNode);
                }
                else {
                    this.owner.ProcessIncrementalNodes(this.fallbackLayerer, graph, layers, itemData, changes, this.nodeLayerMap, null);
                }
                // The calls to HideSelfLoops and UnhideSelfLoops wrap the layering of this partition and
                // must stay paired around it.
                assigner.UnhideSelfLoops(graph);
                // The rerouted edges must be restored here, before the row loop below, because the
                // recursive call for a child group runs RerouteGroupEdges again and replaces both
                // bend caches.
                remover.FlushPendingCells();
                this.RestoreRerouteEdges(graph);
                int rowIndex = 0;
                // The size is re-read on each pass because expanding a row inserts sub-layers and
                // removes the original row.
                while (rowIndex < layers.Size()) {
                    ILayer layer = layers.GetRow(rowIndex);
                    NodeList rowNodes = layer.List;
                    // subLayers collects the merged sub-layers of every child group found in this
                    // row.
                    ILayerList subLayers = layers.CreateInstance();
                    NodeList plainNodes = new NodeList();
                    NodeList groupNodes = new NodeList();
                    for (INodeCursor nodes = rowNodes.Nodes(); nodes.Ok; nodes.Next()) {
                        Node node = nodes.Node;
                        if (!grouping.IsGroupNode(node)) {
                            plainNodes.Add(node);
                            continue;
                        }
                        // Each child group is layered into its own fresh list; a group that
                        // produces no layers stays in the row as an ordinary node.
                        ILayerList groupLayers = layers.CreateInstance();
                        LayerGroupSubtree(graph, node, groupLayers, grouping, remover, itemData);
                        if (groupLayers.Size() <= 0) {
                            plainNodes.Add(node);
                        }
                        else {
                            this.groupState.MergeLayers(graph, itemData, groupLayers, subLayers);
                            groupNodes.Add(node);
                        }
                    }
                    // A row without an expanded group is left unchanged.
                    if (groupNodes.Count <= 0) {
                        rowIndex++;
                        continue;
                    }
                    int subLayerCount = subLayers.Size();
                    int targetIndex = 0;
                    // Example: with 3 merged sub-layers, top alignment puts the plain nodes in
                    // sub-layer 0, bottom in 2, and center in 3 / 2 = 1; an unrecognised value
                    // keeps 0.
                    int alignment = (int) this.owner.GetRecursiveGroupAlignment();
                    if (alignment == TopAlignment) {
                        targetIndex = 0;
                    }
                    else if (alignment == BottomAlignment) {
                        targetIndex = subLayerCount - 1;
                    }
                    else if (alignment == CenterAlignment) {
                        targetIndex = subLayerCount / 2;
                    }
                    for (INodeCursor nodes = plainNodes.Nodes(); nodes.Ok; nodes.Next()) {
                        Node node = nodes.Node;
                        subLayers.GetRow(targetIndex).Add(node);
                    }
                    // The sub-layers are inserted in front of the original row and keep their own
                    // layer types. Example: at rowIndex 2 with 3 sub-layers they become rows 2, 3
                    // and 4, and the original row moves to row 5.
                    for (int i = 0; i < subLayerCount; i++) {
                        ILayer subLayer = subLayers.GetRow(i);
                        ILayer insertedLayer = layers.Insert(subLayer.Type, rowIndex + i);
                        for (INodeCursor nodes = subLayer.List.Nodes(); nodes.Ok; nodes.Next()) {
                            Node node = nodes.Node;
                            insertedLayer.Add(node);
                        }
                    }
                    // After the jump rowIndex points at the original row, which is pushed down by
                    // the insertions. Removing it leaves rowIndex on the row that followed it, so
                    // the inserted rows are not scanned again.
                    rowIndex += subLayerCount;
                    layers.Remove(rowIndex);
                }
            }
            /// <summary>
            /// Redirects edges of every descendant of each group node in nodeList onto that group
            /// node. Both caches are created anew on each call, so a second call before
            /// RestoreRerouteEdges loses the earlier originals.
            /// </summary>
            private void RerouteGroupEdges(LayoutGraph graph, zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping, zaldaNia.jalsaTro.Algorithms.NodeList nodeList) {
                this.cachedSourceBends = new HashMapping();
                cachedTargetBends = new HashMapping();
                for (INodeCursor nodes = nodeList.Nodes(); nodes.Ok; nodes.Next()) {
                    Node groupNode = nodes.Node;
                    if (grouping.IsGroupNode(groupNode)) {
                        NodeList descendants = new NodeList();
                        // Descendants are collected at all depths, so edges of nodes inside nested
                        // subgroups are redirected to the outermost group in nodeList.
                        this.CollectDescendantNodes(grouping, groupNode, descendants);
                        EdgeList outEdges = new EdgeList();
                        EdgeList inEdges = new EdgeList();
                        for (INodeCursor descendantCursor = descendants.Nodes(); descendantCursor.Ok; descendantCursor.Next()) {

                            Node node = descendantCursor.Node;
                            inEdges.AddAll(node.CreateInEdgeCursor());
                            outEdges.AddAll(node.CreateOutEdgeCursor());
                        }
                        // The in-edge pass runs first and stores each edge's original target in
                        // cachedSourceBends. An edge from the group node down to one of its
                        // descendants keeps its source and is skipped.
                        for (IEdgeCursor edges = inEdges.Edges(); edges.Ok; edges.Next())
                        {
                            Edge edge = edges.Edge;
                            if (edge.Source != groupNode)
                            {
                                this.cachedSourceBends.Put(edge, edge.Target);
                                graph.ChangeEdge(edge, edge.Source, groupNode);
                            }
                        }
                        
                        // An edge between two descendants already points at the group node after
                        // the in-edge pass, so this check skips it and it keeps its original
                        // source. Edges into the group node are skipped in the same way.
                        for (IEdgeCursor edges2 = outEdges.Edges(); edges2.Ok; edges2.Next())
                        {
                            Edge edge2 = edges2.Edge;
                            if (edge2.Target != groupNode)
                            {
                                // cachedTargetBends stores the original source of each edge whose
                                // source is moved to the group node.
                                cachedTargetBends.Put(edge2, edge2.Source);
                                graph.ChangeEdge(edge2, groupNode, edge2.Target);
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Appends the children of groupNode to result in depth-first order, each child
            /// followed by its own descendants.
            /// </summary>
            private void CollectDescendantNodes(zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping, zaldaNia.jalsaTro.Algorithms.Node groupNode, zaldaNia.jalsaTro.Algorithms.NodeList result) {
                for (INodeCursor nodes = grouping.GetChildren(groupNode).Nodes();
                    nodes.Ok; nodes.Next())
                {
                    Node node = nodes.Node;
                    result.Add(node);
                    if (grouping.IsGroupNode(node))
                    {
                        this.CollectDescendantNodes(grouping, node, result);
                    }
                }
            }
            /// <summary>
            /// Puts back the endpoints recorded by RerouteGroupEdges: sources from
            /// cachedTargetBends first, then targets from cachedSourceBends. Edges with no cached
            /// entry are left untouched.
            /// </summary>
            private void RestoreRerouteEdges(LayoutGraph graph) {
                // The edges are copied into a list before any endpoint is changed, and both passes
                // walk this same copy.
                EdgeList edgeList = new EdgeList(graph.CreateEdgeCursor());
                for (IEdgeCursor edges = edgeList.Edges(); edges.Ok; edges.Next()) {
                    Edge edge = edges.Edge;
                    Node node = (Node)cachedTargetBends.Get(edge);
                    if (node != null) {
                        graph.ChangeEdge(edge, node, edge.Target);
                    }
                }
                for (IEdgeCursor edges2 = edgeList.Edges(); edges2.Ok; edges2.Next()) {
                    Edge edge2 = edges2.Edge;
                    Node node2 = (Node)cachedSourceBends.Get(edge2);
                    if (node2 != null) {
                        graph.ChangeEdge(edge2, edge2.Source, node2);
                    }
                }
            }

            /// <summary>
            /// Data accessor that answers each node with its parent in the given group hierarchy.
            /// </summary>
            private sealed class ParentNodeProvider : zaldaNia.jalsaTro.Algorithms.Util.DataAccessor {
                private readonly zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping;

                public ParentNodeProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping) {
                    this.grouping = grouping;
                }

                public override object Get(object dataHolder) {
                    // A null holder yields null without asking the hierarchy.
                    if (dataHolder == null) {
                        return null;
                    }
                    return this.grouping.GetParent((Node)dataHolder);
                }
            }
        }

        private partial class LayerAssigner {
            /// <summary>
            /// Read from the graph by ApplyIncrementalLayering under a fixed string key on each
            /// full run.
            /// </summary>
            private zaldaNia.jalsaTro.Algorithms.IDataAccessor keepLayersProvider;

            /// <summary>
            /// Replaced by a new provider on each run that gets past the early returns. Every
            /// constraint maps its nodes through it, and it stands in as LouterKeys.NodeIdDpKey
            /// while ApplyGivenLayers runs.
            /// </summary>
            internal zaldaNia.jalsaTro.Algorithms.IDataAccessor NodeMapping;

            /// <summary>
            /// Relayers a grouped graph with constraints when a GroupLayeringManager is registered
            /// under ContextDpKey and is active. The manager's layering is released at the start
            /// and initialized again on each path that gets past the first check. Only the nodes
            /// already in the layers at entry are placed back into the rebuilt layers.
            /// </summary>
            public virtual void ApplyIncrementalLayering(LayoutGraph graph, ILayerList layers, IItemDataProvider itemData) {
                IDataAccessor contextProvider = graph.GetDataProvider(ContextDpKey);
                if (contextProvider == null) {
                    return;
                }
                this.NodeMapping = new NodeDataProvider();
                GroupLayeringManager manager = (GroupLayeringManager)contextProvider.Get(graph);
                manager.ReleaseGroupLayering();
                // An inactive manager or a flat graph (no grouping) only resets the manager; the
                // layers are left untouched.
                if (!manager.Active) {
                    manager.InitializeGroupLayering();
                    return;
                }
                if (zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy.IsFlat(graph)) {
                    manager.InitializeGroupLayering();
                    return;
                }
                this.keepLayersProvider = graph.GetDataProvider("y.layout.hierarchic.incremental.LayerCompactor.KEEP_LAYERS_DPKEY");
                INodeMap topNodes = graph.CreateNodeMap();
                INodeMap bottomNodes = graph.CreateNodeMap();
                INodeMap nodeOrder = graph.CreateNodeMap();
                IEdgeMap outEdgeOrder = graph.CreateEdgeMap();
                IEdgeMap inEdgeOrder = graph.CreateEdgeMap();
                // rows keeps the node lists of the incoming layers. Helper nodes created later
                // never enter it, so the final rebuild places only original nodes.
                NodeList[] rows = new NodeList[layers.Size()];
                for (int i = 0; i < layers.Size(); i++) {

                    NodeList row = layers.GetRow(i).List;
                    rows[i] = row;
                    for (INodeCursor nodes = row.Nodes(); nodes.Ok; nodes.Next())
                    {
                        Node node = nodes.Node;
                        // Node index and per-node edge positions are recorded so the node order
                        // and edge order seen at entry can be restored after helper nodes are
                        // added and removed.
                        nodeOrder.SetInt(node, node.Index);
                        int index = 0;
                        Edge edge;
                        for (edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                        {
                            outEdgeOrder.SetInt(edge, index);
                            index++;
                        }
                        index = 0;
                        for (edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
                        {
                            inEdgeOrder.SetInt(edge, index);
                            index++;
                        }
                    }
                }

                ConstraintLayerer layerer = new ConstraintLayerer();
                ConstraintLayerer.IConstraintFactory constraintFactory = ConstraintLayerer.CreateConstraintFactory(graph);
                NodeList helperNodes = new NodeList();
                INodeMap groupLayers = graph.CreateNodeMap();
                IDataAccessor nodeIdProvider = graph.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.NodeIdDpKey);
                IDataAccessor fallbackNodeIds = new FallbackDataProvider(nodeIdProvider);
                graph.AddDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.NodeIdDpKey, fallbackNodeIds);
                // A null groupNode starts the constraint recursion at the hierarchy root. Top and
                // bottom helpers are created there, so AddPlacementConstraints and the later steps
                // can read topNodes, bottomNodes and groupLayers.
                this.AddGroupConstraints(graph, constraintFactory, itemData, null, topNodes, bottomNodes, helperNodes, groupLayers);
                this.AddEdgeOrderConstraints(graph, constraintFactory, itemData);
                this.AddPlacementConstraints(graph, topNodes, bottomNodes, itemData, constraintFactory, groupLayers);
                Node[] rowNodes = this.BuildRowNodes(graph, topNodes, bottomNodes, constraintFactory);
                this.AddLayerConstraints(graph, topNodes, bottomNodes, constraintFactory, itemData, layers.Size());
                graph.AddDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.NodeIdDpKey, nodeIdProvider);
                manager.InitializeGroupLayering();

                INodeMap layerIds = graph.CreateNodeMap();
                EdgeList reversedEdges = new EdgeList();
                layerer.AllowSameLayerEdges = true;
                // NodeMapping replaces the layouter node-id provider during ApplyGivenLayers. The
                // finally block removes it again and reinstates the earlier provider when one
                // existed, even if layering throws.
                IDataAccessor previousNodeIds = graph.GetDataProvider(LayouterKeys.NodeIdDpKey);
                graph.AddDataProvider(LayouterKeys.NodeIdDpKey, NodeMapping);
                try {
                    layerer.ApplyGivenLayers(graph, layerIds, reversedEdges);
                }
                finally {
                    graph.RemoveDataProvider(LayouterKeys.NodeIdDpKey);
                    if (previousNodeIds != null) {
                        graph.AddDataProvider(LayouterKeys.NodeIdDpKey, previousNodeIds);
                    }
                }

                // Each edge that ApplyGivenLayers listed in reversedEdges is reversed in the
                // graph.
                for (IEdgeCursor edges = reversedEdges.Edges(); edges.Ok; edges.Next()) {
                    graph.ReverseEdge(edges.Edge);
                }
                // The temporary group helpers and any row nodes are removed before normalization,
                // so they take no layer.
                for (INodeCursor nodes = helperNodes.Nodes(); nodes.Ok; nodes.Next()) {
                    graph.RemoveNode(nodes.Node);
                }
                if (rowNodes != null) {
                    for (int i = 0; i < rowNodes.Length; i++) {
                        graph.RemoveNode(rowNodes[i]);
                    }
                }
                INodeMap normalizedLayers = graph.CreateNodeMap();
                // The raw layer ids are compacted into consecutive indices from 0 to layerCount -
                // 1, and layerCount is the number of layers the list is rebuilt with.
                int layerCount = new GivenLayersLayerer().AssignNormalizedLayers(graph, layerIds, normalizedLayers);
                int oldLayerCount = layers.Size();
                // The old layers are cleared by removing index 0 repeatedly. The new ones are all
                // of type Normal, so the layer types held at entry are not kept.
                for (int i = 0; i < oldLayerCount; i++) {
                    layers.Remove(0);
                }
                for (int i = 0; i < layerCount; i++) {
                    layers.Insert(LayerItemType.Normal, 0);
                }
                for (int i = 0; i < rows.Length; i++) {
                    for (INodeCursor nodes = rows[i].Nodes(); nodes.Ok; nodes.Next())
                    {
                        Node node = nodes.Node;
                        int layerIndex = normalizedLayers.GetInt(node);
                        ILayer layer = layers.GetRow(layerIndex);
                        layer.Add(node);
                    }
                }
                constraintFactory.Dispose();
                graph.DisposeNodeMap(layerIds);
                graph.DisposeNodeMap(normalizedLayers);
                graph.DisposeNodeMap(groupLayers);
                // Nodes are sorted back by the indices recorded at entry, and each node's in and
                // out edges by their recorded positions.
                graph.SortNodes(new IntDataComparer(nodeOrder));
                for (INodeCursor nodes = graph.CreateNodeCursor();
                     nodes.Ok; nodes.Next())
                {
                    Node node = nodes.Node;
                    node.SortOutEdges(new RowIndexComparer(outEdgeOrder));
                    node.SortInEdges(new SecondRowIndexComparer(inEdgeOrder));
                }
                graph.DisposeNodeMap(nodeOrder);
                graph.DisposeEdgeMap(outEdgeOrder);
                graph.DisposeEdgeMap(inEdgeOrder);
                graph.DisposeNodeMap(bottomNodes);
                graph.DisposeNodeMap(topNodes);
            }

            /// <summary>
            /// For each edge between a group and a node outside it, adds constraints that keep the
            /// group's span [topLayer, bottomLayer] and the other end's span in the order they have
            /// now. The handled map makes an edge between two groups count once, from whichever
            /// group is visited first.
            /// </summary>
            protected virtual void AddPlacementConstraints(LayoutGraph graph, INodeMap topNodes, INodeMap bottomNodes, IItemDataProvider itemData, ConstraintLayerer.IConstraintFactory constraintFactory, INodeMap groupLayers) {
                zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping = new zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy(graph);
                IEdgeMap handled = graph.CreateEdgeMap();
                for (INodeCursor nodes = graph.CreateNodeCursor(); nodes.Ok; nodes.Next()) {
                    Node node = nodes.Node;
                    if (!grouping.IsGroupNode(node)) {
                        continue;
                    }
                    Node top = (Node)topNodes.Get(node);
                    Node bottom = (Node)bottomNodes.Get(node);
                    // Groups with no helper pair are skipped.
                    if (top == null || bottom == null) {
                        continue;
                    }
                    int topLayer = groupLayers.GetInt(top);
                    int bottomLayer = groupLayers.GetInt(bottom);
                    EdgeList edgeList = new EdgeList(node.CreateEdgeCursor());
                    for (IEdgeCursor edges = edgeList.Edges(); edges.Ok; edges.Next()) {
                        Edge edge = edges.Edge;
                        if (handled.GetBool(edge)) {
                            continue;
                        }
                        Node opposite = edge.GetOpposite(node);
                        Node ancestor = grouping.GetLowestCommonAncestor(node, opposite);
                        // Because && binds tighter than ||, an edge is skipped when one end
                        // contains the other, or when both ends' parents are marked or have a
                        // marked ancestor.
                        if (ancestor == node || ancestor == opposite
                            || this.IsMarkedOrAncestorMarked(grouping.GetParent(node), graph, grouping)
                            && this.IsMarkedOrAncestorMarked(grouping.GetParent(opposite), graph, grouping)) {
                            handled.SetBool(edge, true);
                            continue;
                        }
                        Node oppositeTop = opposite;
                        Node oppositeBottom = opposite;
                        int oppositeTopLayer;
                        int oppositeBottomLayer;
                        // A plain node spans a single layer taken from its item data. A group uses
                        // its helper's layer, or its own item-data layer when that helper is
                        // missing.
                        if (!grouping.IsGroupNode(opposite))
                        {
                            oppositeTopLayer = itemData.GetNodeData(oppositeTop).Layer;
                            oppositeBottomLayer = itemData.GetNodeData(oppositeBottom).Layer;
                        }
                        else
                        {
                            Node helper = (Node)topNodes.Get(opposite);
                            if (helper == null)
                            {
                                oppositeTopLayer = itemData.GetNodeData(opposite).Layer;
                            }
                            else
                            {
                                oppositeTop = helper;
                                oppositeTopLayer = groupLayers.GetInt(oppositeTop);
                            }
                            helper = (Node)bottomNodes.Get(opposite);
                            if (helper == null)
                            {
                                oppositeBottomLayer = itemData.GetNodeData(opposite).Layer;
                            }
                            else
                            {
                                oppositeBottom = helper;
                                oppositeBottomLayer = groupLayers.GetInt(oppositeBottom);
                            }
                        }
                        // Disjoint spans are kept apart with distance 1. Example: a group spanning
                        // layers 2 to 4 and a plain node on layer 6 gives 4 < 6, so the node is
                        // constrained below the group's bottom.
                        if (bottomLayer < oppositeTopLayer)
                        {
                            constraintFactory.AddPlaceNodeBelowConstraint(NodeMapping.Get(bottom), NodeMapping.Get(oppositeTop), 1);
                        }
                        else if (oppositeBottomLayer < topLayer)
                        {
                            constraintFactory.AddPlaceNodeBelowConstraint(NodeMapping.Get(oppositeBottom), NodeMapping.Get(top), 1);
                        }
                        else
                        {
                            // Overlapping spans get distance-0 constraints that keep the relative
                            // order of the two tops and of the two bottoms; equal layers add
                            // nothing. Example: a group spanning 2 to 4 and a node on layer 3 puts
                            // the node below the top and above the bottom.
                            if (topLayer < oppositeTopLayer)
                            {
                                constraintFactory.AddPlaceNodeBelowConstraint(NodeMapping.Get(top), NodeMapping.Get(oppositeTop), 0);
                            }
                            else if (topLayer > oppositeTopLayer)
                            {
                                constraintFactory.AddPlaceNodeAboveConstraint(NodeMapping.Get(top), NodeMapping.Get(oppositeTop), 0);
                            }
                            if (bottomLayer < oppositeBottomLayer)
                            {
                                constraintFactory.AddPlaceNodeBelowConstraint(NodeMapping.Get(bottom), NodeMapping.Get(oppositeBottom), 0);
                            }
                            else if (bottomLayer > oppositeBottomLayer)
                            {
                                constraintFactory.AddPlaceNodeAboveConstraint(NodeMapping.Get(bottom), NodeMapping.Get(oppositeBottom), 0);
                            }
                        }
                        handled.SetBool(edge, true);
                    }
                }
                graph.DisposeEdgeMap(handled);
                grouping.Dispose();
            }
            /// <summary>
            /// Uses a fresh hierarchy for each call. A group that is neither marked nor has a
            /// marked ancestor gets helper-based containment constraints; otherwise
            /// PlaceGroupNodesByLayer handles it.
            /// </summary>
            protected virtual void AddGroupConstraints(LayoutGraph graph, ConstraintLayerer.IConstraintFactory constraintFactory, IItemDataProvider itemData, Node groupNode, INodeMap topNodes, INodeMap bottomNodes, NodeList helperNodes, INodeMap groupLayers) {
                zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping = new zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy(graph);
                if (!this.IsMarkedOrAncestorMarked(groupNode, graph, grouping)) {
                    this.AddChildGroupConstraints(grouping, groupNode, graph, constraintFactory, itemData, topNodes, bottomNodes, helperNodes, groupLayers);
                }
                else {
                    this.PlaceGroupNodesByLayer(graph, constraintFactory, grouping, itemData, groupNode, topNodes, bottomNodes, helperNodes, groupLayers);
                }
                grouping.Dispose();
            }

            /// <summary>
            /// Child groups are handled first, so their helpers and helper layers exist before this
            /// group's loop reads them. The root call (null) only recurses and creates no helpers
            /// of its own.
            /// </summary>
            private void AddChildGroupConstraints(zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping, Node groupNode, LayoutGraph graph, ConstraintLayerer.IConstraintFactory constraintFactory, IItemDataProvider itemData, INodeMap topNodes, INodeMap bottomNodes, NodeList helperNodes, INodeMap groupLayers) {
                for (INodeCursor nodes = grouping.GetChildren(groupNode).Nodes(); nodes.Ok; nodes.Next()) {
                    Node node = nodes.Node;
                    if (grouping.IsGroupNode(node)) {
                        this.AddGroupConstraints(graph, constraintFactory, itemData, node, topNodes, bottomNodes, helperNodes, groupLayers);
                    }
                }
                if (groupNode == null) {
                    return;
                }
                // The zero-sized top and bottom helpers stand for the group's upper and lower
                // bound. They are listed in helperNodes so ApplyIncrementalLayering can delete
                // them after layering.
                Node top = graph.CreateNode();
                graph.SetSize(top, 0, 0);
                Node bottom = graph.CreateNode();
                graph.SetSize(bottom, 0, 0);
                topNodes.Set(groupNode, top);
                bottomNodes.Set(groupNode, bottom);
                helperNodes.Add(top);
                helperNodes.Add(bottom);
                // minLayer and maxLayer collect the current layer range of the group's contents.
                // For a group with no children they stay at int.MaxValue and 0.
                int minLayer = int.MaxValue;
                int maxLayer = 0;
                for (INodeCursor children = grouping.GetChildren(groupNode).Nodes(); children.Ok; children.Next())
                {
                    Node child = children.Node;
                    if (grouping.IsGroupNode(child))
                    {
                        // A child group is bounded through its own helpers, so this group's top
                        // stays above the child's top and its bottom below the child's bottom.
                        Node childTop = (Node)topNodes.Get(child);
                        constraintFactory.AddPlaceNodeBelowConstraint(NodeMapping.Get(top), NodeMapping.Get(childTop), 0);
                        Node childBottom = (Node)bottomNodes.Get(child);
                        constraintFactory.AddPlaceNodeAboveConstraint(NodeMapping.Get(bottom), NodeMapping.Get(childBottom), 0);
                        minLayer = Math.Min(minLayer, groupLayers.GetInt(childTop));
                        maxLayer = Math.Max(maxLayer, groupLayers.GetInt(childBottom));
                        continue;
                    }
                    // A plain child is held between the top and bottom helpers, and its item-data
                    // layer widens the range.
                    constraintFactory.AddPlaceNodeBelowConstraint(NodeMapping.Get(top), NodeMapping.Get(child), 0);
                    constraintFactory.AddPlaceNodeAboveConstraint(NodeMapping.Get(bottom), NodeMapping.Get(child), 0);
                    minLayer = Math.Min(minLayer, itemData.GetNodeData(child).Layer);
                    maxLayer = Math.Max(maxLayer, itemData.GetNodeData(child).Layer);
                }
                // Ties the group's bottom below its top with distance 0, passing an extra argument
                // of the edge count times 1000.
                constraintFactory.AddPlaceNodeBelowConstraint(NodeMapping.Get(top), NodeMapping.Get(bottom), 0, graph.E * 1000);
                // The collected range is stored as the helpers' layers; AddPlacementConstraints
                // and parent groups read these values.
                groupLayers.SetInt(top, minLayer);
                groupLayers.SetInt(bottom, maxLayer);
            }
        }
    }
}
