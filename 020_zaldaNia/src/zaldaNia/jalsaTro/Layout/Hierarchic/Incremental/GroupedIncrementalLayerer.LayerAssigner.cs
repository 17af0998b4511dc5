/*
 * Builds layering constraints for a grouped hierarchic layout through a constraint factory. Group
 * ranges come first: each group is stood for by a top leaf and a bottom leaf, recorded in topNodes
 * and bottomNodes, and their layers are stored in layerMap. Group contents are then held in their
 * current relative layers, partition grid rows are enforced through chained separator nodes,
 * remembered layer constraints are replayed from a memento, and edges are turned into above or
 * same-layer constraints. The group branches of the row and memento steps read topNodes and
 * bottomNodes, so they rely on the ranges being stored first. ComponentAssigner keeps per-node
 * lane keys, node layers, pending nodes and node lists, and the comparers sort nodes or edges by
 * ascending integers.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Hierarchic;
using zaldaNia.jalsaTro.Layout.Grouping;


namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  public partial class GroupedIncrementalLayerer : MultiStageLayouter
  {

    partial class LayerAssigner
    {
      /// <summary>
      /// Identity accessor restricted to nodes: Get hands back the holder itself when it is a Node
      /// and null for any other object, including edges and the graph.
      /// </summary>
      sealed class NodeDataProvider : DataAccessor
      {
        public NodeDataProvider()
        {
        }
        public override object Get(object dataHolder)
        {
          if (dataHolder is Node)
          {
            return dataHolder;
          }
          else
          {
            return null;
          }
        }
      }


      /// <summary>
      /// Keeps a group's leaves in their current relative layers. The first leaf seen for each
      /// layer becomes that layer's representative, and later leaves in the same layer are tied to
      /// it. The representatives are then sorted by layer and chained so that each lies at least
      /// one layer below the one before.
      /// </summary>
      void PlaceGroupNodesByLayer(LayoutGraph graph, ConstraintLayerer.IConstraintFactory factory, GroupHierarchy hierarchy, IItemDataProvider itemData, Node groupNode, 
        INodeMap topNodes, INodeMap bottomNodes, NodeList nodes, INodeMap layerMap)
      {
        // Fills topNodes, bottomNodes and layerMap for groupNode and for every nested group that
        // has leaf descendants.
        this.ComputeGroupLayerRange(graph, groupNode, hierarchy, itemData, topNodes, bottomNodes, layerMap);
        NodeList descendants = hierarchy.GetDescendants(groupNode);
        HashMapping layerToNode = new HashMapping();
        INodeCursor cursor = descendants.Nodes();
        while (cursor.Ok)
        {
          Node node = cursor.Node;
          // Group nodes have no layer of their own here, so only leaves can become
          // representatives.
          if (hierarchy.IsGroupNode(node))
          {
            cursor.Next();
          }
          else
          {
            // The layer is the map key, so each distinct layer gets one entry. Example: leaves a
            // and b in layer 2 and c in layer 5 make a the representative of layer 2, tie b to a,
            // and make c the representative of layer 5.
            int? layer = itemData.GetNodeData(node).Layer;
            Node representative = (Node)layerToNode.Get(layer);
            if (representative != null)
            {
              factory.AddPlaceNodeInSameLayerConstraint(NodeMapping.Get(representative), NodeMapping.Get(node));
            }
            else
            {
              layerToNode.Put(layer, node);
            }
            cursor.Next();
          }
        }
        if (layerToNode.Size() > 0)
        {
          zaldaNia.jalsaTro.Util.ICollection representatives = layerToNode.Values();
          Node[] sorted = (Node[])representatives.ToArray(new Node[representatives.Count]);
          // After the ascending sort, representatives in layers 2, 5 and 7 produce two
          // constraints: the layer-5 node below the layer-2 node, and the layer-7 node below the
          // layer-5 node, each with a minimum distance of 1.
          SortHelper.Sort(sorted, new LayerComparer(itemData));
          if (sorted.Length > 1)
          {
            for (int i = 1; i < sorted.Length; i++)
            {
              Node current = sorted[i];
              // The weight is 1000 times the edge count, capped at 2147483646, one below
              // int.MaxValue. With 50 edges the weight is 50000.
              factory.AddPlaceNodeBelowConstraint(NodeMapping.Get(sorted[i - 1]), NodeMapping.Get(current), 1, System.Math.Min(1000 * graph.E, 2147483646));
            }
          }
        }
      }
      /// <summary>
      /// Post-order recursion over the children of group. A leaf contributes its own layer. A
      /// nested group is computed first and contributes the layers stored for its top and bottom
      /// leaves. Because the comparisons are strict, a tie keeps the first child found. Example: a
      /// leaf in layer 3 plus a nested group spanning layers 1 to 4 give a range of 1 to 4, with
      /// the nested group's top and bottom leaves as endpoints.
      /// </summary>
      void ComputeGroupLayerRange(LayoutGraph graph, Node group, GroupHierarchy hierarchy, IItemDataProvider itemData, INodeMap topNodes, INodeMap bottomNodes, INodeMap layerMap)
      {
        Node topNode = null;
        Node bottomNode = null;
        // Any real layer is below int.MaxValue and above -1, so the first counted child sets both
        // bounds.
        int minLayer = int.MaxValue;
        int maxLayer = -1;
        INodeCursor cursor = hierarchy.GetChildren(group).Nodes();
        while (cursor.Ok)
        {
          Node child = cursor.Node;
          Node childTop;
          Node childBottom;
          int childMin;
          int childMax;
          if (hierarchy.IsGroupNode(child))
          {
            this.ComputeGroupLayerRange(graph, child, hierarchy, itemData, topNodes, bottomNodes, layerMap);
            childTop = (Node)topNodes.Get(child);
            childBottom = (Node)bottomNodes.Get(child);
            // A null top means the nested group had no leaf descendants. It has no range and is
            // left out of this one.
            if (childTop == null)
            {
              cursor.Next();
              continue;
            }
            // These entries were written by the recursive call just above, on the nested group's
            // own top and bottom leaves.
            childMin = layerMap.GetInt(childTop);
            childMax = layerMap.GetInt(childBottom);
          }
          else
          {
            childTop = childBottom = child;
            // For a leaf the range is a single layer, so it serves as both top and bottom.
            childMin = childMax = itemData.GetNodeData(child).Layer;
          }
          if (childMin < minLayer)
          {
            topNode = childTop;
            minLayer = childMin;
          }
          if (childMax > maxLayer)
          {
            bottomNode = childBottom;
            maxLayer = childMax;
          }
          cursor.Next();
        }
        // A null group stands for the hierarchy root, whose range is computed but not stored. A
        // group without leaf descendants stores nothing and is skipped by its parent.
        if (group != null && topNode != null)
        {
          topNodes.Set(group, topNode);
          bottomNodes.Set(group, bottomNode);
          // The endpoints' layers are stored on the leaves themselves. When a leaf is also an
          // endpoint of the parent group, the same value is simply written again.
          layerMap.SetInt(topNode, minLayer);
          layerMap.SetInt(bottomNode, maxLayer);
        }
      }

      /// <summary>
      /// Finds a representative layer for a node. A group uses the first leaf in descendant order,
      /// which need not be its top leaf. A group with no leaves falls back to its own node data.
      /// The result is -1 when no node info exists.
      /// </summary>
      int GetFirstLayer(Node node, GroupHierarchy hierarchy, IItemDataProvider itemData)
      {
        Node layerNode = node;
        if (hierarchy != null && hierarchy.IsGroupNode(node))
        {
          NodeList descendants = hierarchy.GetDescendants(node);
          INodeCursor cursor = descendants.Nodes();
          while (cursor.Ok)
          {
            Node descendant = cursor.Node;
            if (!hierarchy.IsGroupNode(descendant))
            {
              layerNode = descendant;
              break;
            }
            else
            {
              cursor.Next();
            }
          }
        }
        INodeInfo info = itemData.GetNodeData(layerNode);
        if (info != null)
        {
          return info.Layer;
        }
        return -1;
      }
      
      /// <summary>
      /// Works only when the graph has a partition grid, and returns null otherwise. It creates one
      /// separator node per boundary between neighbouring rows and chains them downward. Every leaf
      /// with a row is then held between the separator before its row and the one after it. A group
      /// is held the same way through its top and bottom leaves.
      /// </summary>
      Node[] BuildRowNodes
        (LayoutGraph graph, INodeMap topNodes, INodeMap bottomNodes, ConstraintLayerer.IConstraintFactory factory)
      {
        PartitionGrid grid = PartitionGrid.GetPartitionGrid(graph);
        if (grid != null)
        {
          GroupHierarchy hierarchy = new GroupHierarchy(graph);
          Node[] nodes = graph.GetNodeArray();
          int rowCount = grid.Rows.Count;
          // With three rows there are two separators: separator 0 lies between rows 0 and 1, and
          // separator 1 lies between rows 1 and 2.
          Node[] rowNodes = new Node[rowCount - 1];
          for (int i = 0; i < rowNodes.Length; i++)
          {
            rowNodes[i] = graph.CreateNode();
            if (i > 0)
            {
              // Chaining each separator below the previous one keeps the rows in index order.
              factory.AddPlaceNodeBelowConstraint(rowNodes[i - 1], rowNodes[i]);
            }
          }
          IDataAccessor cellProvider = graph.GetDataProvider(PartitionGrid.PartitionCellDpKey);
          if (cellProvider != null)
          {
            for (int i = 0; i < nodes.Length; i++)
            {
              Node node = nodes[i];
              SpanningCell cell = (SpanningCell)cellProvider.Get(node);
              if (cell != null)
              {
                LayerRow row = cell.Row;
                if (row != null)
                {
                  if (!hierarchy.IsGroupNode(node))
                  {
                    if (row.Index > 0)
                    {
                      // A node in row 1 of three gets separator 0 above it and separator 1 below
                      // it. Row 0 has no separator above, and the last row has none below.
                      factory.AddPlaceNodeAboveConstraint(node, rowNodes[row.Index - 1], 1);
                    }
                    if (row.Index < rowCount - 1)
                    {
                      factory.AddPlaceNodeBelowConstraint(node, rowNodes[row.Index], 1);
                    }
                  }
                  else
                  {
                    if (row.Index > 0)
                    {
                      // A group's top leaf must lie below the upper separator and its bottom leaf
                      // above the lower one, which holds the group's whole layer range inside its
                      // row.
                      factory.AddPlaceNodeAboveConstraint(topNodes.Get(node), rowNodes[row.Index - 1], 1);
                    }
                    if (row.Index < rowCount - 1)
                    {
                      factory.AddPlaceNodeBelowConstraint(bottomNodes.Get(node), rowNodes[row.Index], 1);
                    }
                  }
                }
              }
            }
          }
          // The hierarchy is created here only to answer IsGroupNode, so it is disposed before the
          // separators are returned.
          hierarchy.Dispose();
          return rowNodes;
        }
        return null;
      }

      /// <summary>
      /// Replays constraints stored in a memento, keyed by node id when an id provider exists and
      /// by the node otherwise. A constraint is re-added only when the current layers, found
      /// through GetFirstLayer, already satisfy its direction. Group ends map to the group's top or
      /// bottom leaf, so whole ranges are ordered.
      /// </summary>
      void AddLayerConstraints
        (LayoutGraph graph, INodeMap topNodes, INodeMap bottomNodes, ConstraintLayerer.IConstraintFactory factory, IItemDataProvider itemData, int layerCount)
      {
        IDataAccessor mementoProvider = graph.GetDataProvider(LayerConstraintKeys.LayerConstraintsMementoDpKey);
        if (mementoProvider != null)
        {
          IDataAccessor memento = (IDataAccessor)mementoProvider.Get(graph);
          if (memento != null)
          {
            IDataAccessor nodeIds = graph.GetDataProvider(LayouterKeys.NodeIdDpKey);
            HashMapping idToNode = new HashMapping();
            if (nodeIds != null)
            {
              INodeCursor idCursor = graph.CreateNodeCursor();
              while (idCursor.Ok)
              {
                Node idNode = idCursor.Node;
                // A node with a null id is keyed by itself. This matches the key chosen for the
                // lookup below, so both sides of a constraint resolve the same way.
                object id = nodeIds.Get(idNode) != null ? nodeIds.Get(idNode) : idNode;
                idToNode.Put(id, idNode);
                idCursor.Next();
              }
            }
            else
            {
              INodeCursor nodeCursor = graph.CreateNodeCursor();
              while (nodeCursor.Ok)
              {
                Node plainNode = nodeCursor.Node;
                idToNode.Put(plainNode, plainNode);
                nodeCursor.Next();
              }
            }
            GroupHierarchy hierarchy = new GroupHierarchy(graph);
            INodeCursor cursor = graph.CreateNodeCursor();
            while (cursor.Ok)
            {
              Node node = cursor.Node;
              object nodeKey;
              if (nodeIds == null || nodeIds.Get(node) == null)
              {
                nodeKey = node;
              }
              else
              {
                nodeKey = nodeIds.Get(node);
              }
              // The memento holds a list of entries per node key. Entries that are not
              // PlacementConstraint objects are skipped.
              DoublyLinkedList constraints = (DoublyLinkedList)memento.Get(nodeKey);
              if (constraints != null)
              {
                int nodeLayer = this.GetFirstLayer(node, hierarchy, itemData);
                ICursor constraintCursor = constraints.Cursor();
                while (constraintCursor.Ok)
                {
                  object item = constraintCursor.Current;
                  if (item is ConstraintLayerer.PlacementConstraint)
                  {
                    ConstraintLayerer.PlacementConstraint constraint = (ConstraintLayerer.PlacementConstraint)item;
                    object referenceKey = constraint.ReferenceId;
                    Node referenceNode = (Node)idToNode.Get(referenceKey);
                    // Going by the calls below, kind 0 means same layer, -1 means the node lies
                    // above the reference, 1 means below it, 2 means top and -2 means bottom.
                    sbyte relation = constraint.Kind;
                    switch (relation)
                    {
                      case 0:
                        // A same-layer constraint is kept only if both nodes currently share a
                        // first layer. For groups it ties their top leaves.
                        int sameLayer = this.GetFirstLayer(referenceNode, hierarchy, itemData);
                        if (nodeLayer == sameLayer)
                        {
                          if (hierarchy.IsGroupNode(node) && hierarchy.IsGroupNode(referenceNode))
                          {
                            Node nodeTop = (Node)topNodes.Get(node);
                            Node referenceTop = (Node)topNodes.Get(referenceNode);
                            if (nodeTop != null && referenceTop != null)
                            {
                              factory.AddPlaceNodeInSameLayerConstraint(referenceTop, nodeTop);
                            }
                          }
                          else if (hierarchy.IsGroupNode(node))
                          {
                            Node nodeTop = (Node)topNodes.Get(node);
                            if (nodeTop != null)
                            {
                              factory.AddPlaceNodeInSameLayerConstraint(referenceNode, nodeTop);
                            }
                          }
                          else if (hierarchy.IsGroupNode(referenceNode))
                          {
                            Node referenceTop = (Node)topNodes.Get(referenceNode);
                            if (referenceTop != null)
                            {
                              factory.AddPlaceNodeInSameLayerConstraint(referenceTop, node);
                            }
                          }
                          else
                          {
                            factory.AddPlaceNodeInSameLayerConstraint(referenceNode, node);
                          }
                        }
                        break;
                      case -1:
                        int aboveLayer = this.GetFirstLayer(referenceNode, hierarchy, itemData);
                        if (aboveLayer >= nodeLayer)
                        {
                          // The distance is clamped to the current gap so the constraint still
                          // holds. Example: MinDistance 3, node in layer 2, reference in layer 4
                          // gives a distance of 2. Equal layers give 0.
                          int aboveDistance = System.Math.Min(constraint.MinDistance, aboveLayer - nodeLayer);
                          // When both are groups, the node's bottom leaf must stay above the
                          // reference's top leaf, so one group's range ends before the other's
                          // begins.
                          if (hierarchy.IsGroupNode(node) && hierarchy.IsGroupNode(referenceNode))
                          {
                            Node nodeBottom = (Node)bottomNodes.Get(node);
                            Node referenceTop = (Node)topNodes.Get(referenceNode);
                            if (nodeBottom != null && referenceTop != null)
                            {
                              factory.AddPlaceNodeAboveConstraint(referenceTop, nodeBottom, aboveDistance, constraint.Weight);
                            }
                          }
                          else if (!hierarchy.IsGroupNode(node))
                          {
                            if (hierarchy.IsGroupNode(referenceNode))
                            {
                              Node referenceTop = (Node)topNodes.Get(referenceNode);
                              if (referenceTop != null)
                              {
                                factory.AddPlaceNodeAboveConstraint(referenceTop, node, aboveDistance, constraint.Weight);
                              }
                            }
                            else
                            {
                              factory.AddPlaceNodeAboveConstraint(referenceNode, node, aboveDistance, constraint.Weight);
                            }
                          }
                          else
                          {
                            Node nodeBottom = (Node)bottomNodes.Get(node);
                            if (nodeBottom != null)
                            {
                              factory.AddPlaceNodeAboveConstraint(referenceNode, nodeBottom, aboveDistance, constraint.Weight);
                            }
                          }
                        }
                        break;
                      case 1:
                        int belowLayer = this.GetFirstLayer(referenceNode, hierarchy, itemData);
                        if (belowLayer <= nodeLayer)
                        {
                          // Mirror of the above case. Example: reference in layer 1, node in layer
                          // 4, MinDistance 5 gives a distance of 3.
                          int belowDistance = System.Math.Min(constraint.MinDistance, nodeLayer - belowLayer);
                          // The node's top leaf is placed below the reference's bottom leaf, so
                          // the reference range stays entirely above.
                          if (hierarchy.IsGroupNode(node) && hierarchy.IsGroupNode(referenceNode))
                          {
                            Node nodeTop = (Node)topNodes.Get(node);
                            Node referenceBottom = (Node)bottomNodes.Get(referenceNode);
                            if (nodeTop != null && referenceBottom != null)
                            {
                              factory.AddPlaceNodeBelowConstraint(referenceBottom, nodeTop, belowDistance, constraint.Weight);
                            }
                          }
                          else if (!hierarchy.IsGroupNode(node))
                          {
                            if (hierarchy.IsGroupNode(referenceNode))
                            {
                              Node referenceBottom = (Node)bottomNodes.Get(referenceNode);
                              if (referenceBottom != null)
                              {
                                factory.AddPlaceNodeBelowConstraint(referenceBottom, node, belowDistance, constraint.Weight);
                              }
                            }
                            else
                            {
                              factory.AddPlaceNodeBelowConstraint(referenceNode, node, belowDistance, constraint.Weight);
                            }
                          }
                          else
                          {
                            Node nodeTop = (Node)topNodes.Get(node);
                            if (nodeTop != null)
                            {
                              factory.AddPlaceNodeBelowConstraint(referenceNode, nodeTop, belowDistance, constraint.Weight);
                            }
                          }
                        }
                        break;
                      case 2:
                        // A top constraint is re-added only for a node that is currently in layer
                        // 0 and has no parent group. A group is pinned through its top leaf.
                        if (nodeLayer == 0 && hierarchy.GetParent(node) == null)
                        {
                          if (!hierarchy.IsGroupNode(node))
                          {
                            factory.AddPlaceNodeAtTopConstraint(node);
                          }
                          else
                          {
                            Node groupTop = (Node)topNodes.Get(node);
                            factory.AddPlaceNodeAtTopConstraint(groupTop);
                          }
                        }
                        break;
                      case -2:
                        // The bottom case is symmetric: the node must be in the last of layerCount
                        // layers, and a group is pinned through its bottom leaf.
                        if (nodeLayer == layerCount - 1 && hierarchy.GetParent(node) == null)
                        {
                          if (!hierarchy.IsGroupNode(node))
                          {
                            factory.AddPlaceNodeAtBottomConstraint(node);
                          }
                          else
                          {
                            Node groupBottom = (Node)bottomNodes.Get(node);
                            factory.AddPlaceNodeAtBottomConstraint(groupBottom);
                          }
                        }
                        break;
                    }
                  }
                  constraintCursor.Next();
                }
              }
              cursor.Next();
            }
            hierarchy.Dispose();
          }
        }
      }


      /// <summary>
      /// For every edge between two leaves that both have node info, the current layer order of its
      /// ends is kept. The end in the lower layer is placed above the other end, and ends in equal
      /// layers are tied to the same layer. Example: an edge from layer 4 to layer 2 places its
      /// source below its target.
      /// </summary>
      protected virtual void AddEdgeOrderConstraints(LayoutGraph graph, ConstraintLayerer.IConstraintFactory factory, IItemDataProvider itemData)
      {
        GroupHierarchy hierarchy = new GroupHierarchy(graph);
        IEdgeCursor cursor = graph.CreateEdgeCursor();
        while (cursor.Ok)
        {
          Edge edge = cursor.Edge;
          Node source = edge.Source;
          Node target = edge.Target;
          INodeInfo sourceInfo = itemData.GetNodeData(source);
          INodeInfo targetInfo = itemData.GetNodeData(target);
          if (sourceInfo != null && targetInfo != null && !hierarchy.IsGroupNode(source) && !hierarchy.IsGroupNode(target))
          {
            int sourceLayer = sourceInfo.Layer;
            int targetLayer = targetInfo.Layer;
            Node sourceParent = hierarchy.GetParent(source);
            Node targetParent = hierarchy.GetParent(target);
            object sourceId = NodeMapping.Get(source);
            object targetId = NodeMapping.Get(target);
            // Inside one parent the constraint gets weight 100 times the edge count, and it is
            // skipped when that parent or any ancestor is marked. A null parent means the top
            // level.
            if (sourceParent == targetParent)
            {
              if (!this.IsMarkedOrAncestorMarked(sourceParent, graph, hierarchy))
              {
                if (sourceLayer < targetLayer)
                {
                  factory.AddPlaceNodeBelowConstraint(sourceId, targetId, 1, 100 * graph.E);
                }
                else if (sourceLayer == targetLayer)
                {
                  factory.AddPlaceNodeInSameLayerConstraint(sourceId, targetId);
                }
                else
                {
                  factory.AddPlaceNodeBelowConstraint(targetId, sourceId, 1, 100 * graph.E);
                }
              }
            }
            else if (!this.IsMarkedOrAncestorMarked(sourceParent, graph, hierarchy) || !this.IsMarkedOrAncestorMarked(targetParent, graph, hierarchy))
            {
              if (sourceLayer < targetLayer)
              {
                factory.AddPlaceNodeBelowConstraint(sourceId, targetId, 1);
              }
              else if (sourceLayer == targetLayer)
              {
                factory.AddPlaceNodeInSameLayerConstraint(sourceId, targetId);
              }
              else
              {
                factory.AddPlaceNodeBelowConstraint(targetId, sourceId, 1);
              }
            }
          }
          cursor.Next();
        }
        hierarchy.Dispose();
      }

      /// <summary>
      /// Walks up the parent chain until it finds a mark or reaches the top level. The top level is
      /// answered by the value stored for the graph itself. With no keepLayersProvider, nothing
      /// counts as marked.
      /// </summary>
      bool IsMarkedOrAncestorMarked(Node node, Graph graph, GroupHierarchy groupingSupport)
      {
        if (keepLayersProvider == null)
        {
          return false;
        }
        else if (node == null)
        {
          return keepLayersProvider.GetBool(graph);
        }
        else if (keepLayersProvider.GetBool(node))
        {
          return true;
        }
        else
        {
          return this.IsMarkedOrAncestorMarked(groupingSupport.GetParent(node), graph, groupingSupport);
        }
      }


      /// <summary>
      /// Returns the wrapped provider's value when the provider exists and that value is non-null,
      /// and the holder itself otherwise. This is the same id fallback that AddLayerConstraints
      /// uses.
      /// </summary>
      class FallbackDataProvider : DataAccessor
      {
        private readonly IDataAccessor provider;

        public FallbackDataProvider(IDataAccessor provider)
        {
          this.provider = provider;
        }

        public override object Get(object dataHolder)
        {
          if (this.provider != null && this.provider.Get(dataHolder) != null)
          {
            return this.provider.Get(dataHolder);
          }
          else
          {
            return dataHolder;
          }
        }
      }


      /// <summary>
      /// Orders nodes by ascending integer values read from a node map.
      /// </summary>
      class IntDataComparer : IComparer
      {

        private readonly INodeMap map;

        public IntDataComparer(INodeMap map)
        {
          this.map = map;
        }

        public int Compare(object o1, object o2)
        {
          int value1 = map.GetInt(o1);
          int value2 = map.GetInt(o2);
          return SortHelper.Compare(value1, value2);
        }
      }


      /// <summary>
      /// Orders nodes by ascending layer from the item data, as used when PlaceGroupNodesByLayer
      /// sorts its layer representatives.
      /// </summary>
      class LayerComparer : IComparer
      {

        private readonly IItemDataProvider itemData;

        public LayerComparer(IItemDataProvider itemData)
        {
          this.itemData = itemData;
        }

        public int Compare(object o1, object o2)
        {
          int l1 = itemData.GetNodeData((Node)o1).Layer;
          int l2 = itemData.GetNodeData((Node)o2).Layer;
          return SortHelper.Compare(l1, l2);
        }
      }


      /// <summary>
      /// Orders edges by ascending integer values read from an edge map.
      /// </summary>
      class RowIndexComparer : IComparer
      {

        private readonly IEdgeMap map;

        public RowIndexComparer(IEdgeMap map)
        {
          this.map = map;
        }

        public int Compare(object o1, object o2)
        {
          int value1 = map.GetInt(o1);
          int value2 = map.GetInt(o2);
          return SortHelper.Compare(value1, value2);
        }
      }


      /// <summary>
      /// Uses the same ascending integer comparison as RowIndexComparer, over whichever edge map it
      /// is given.
      /// </summary>
      class SecondRowIndexComparer : IComparer
      {

        private readonly IEdgeMap map;

        public SecondRowIndexComparer(IEdgeMap map)
        {
          this.map = map;
        }

        public int Compare(object o1, object o2)
        {
          int value1 = map.GetInt(o1);
          int value2 = map.GetInt(o2);
          return SortHelper.Compare(value1, value2);
        }
      }
    }


    sealed partial class ComponentAssigner
    {
      /// <summary>
      /// Per-node lane keys are read from this accessor. GetLaneKey casts each value to LaneKey.
      /// </summary>
      private readonly IDataAccessor componentIndices;
      /// <summary>
      /// Hashed map holding the LaneKey recorded for each node through SetNodeLayer.
      /// </summary>
      internal readonly INodeMap nodeLayers;
      private readonly IDataAccessor markedNodes;
      private readonly NodeList pendingNodes;
      /// <summary>
      /// Node map from a node to a NodeList. GetNodes expects a list to be stored for the node it
      /// is asked about.
      /// </summary>
      private readonly INodeMap nodeLists;

      internal ComponentAssigner
        (LayoutGraph graph, IDataAccessor componentIndices, IDataAccessor markedNodes)
      {
        this.componentIndices = componentIndices;
        nodeLayers = MapFactory.CreateHashedNodeMap();
        this.markedNodes = markedNodes;
        pendingNodes = new NodeList();
        this.nodeLists = graph.CreateNodeMap();
      }

      /// <summary>
      /// Casts whatever the accessor holds for the node to LaneKey.
      /// </summary>
      internal LaneKey GetLaneKey(Node node)
      {
        return (LaneKey)componentIndices.Get(node);
      }

      internal void SetNodeLayer(Node node, LaneKey key)
      {
        nodeLayers.Set(node, key);
      }

      internal INodeCursor GetPendingNodes()
      {
        return pendingNodes.Nodes();
      }

      /// <summary>
      /// Returns a cursor over the list stored for the node, read straight from nodeLists.
      /// </summary>
      internal INodeCursor GetNodes(Node node)
      {
        NodeList list = (NodeList)this.nodeLists.Get(node);
        return list.Nodes();
      }

      /// <summary>
      /// Reads the node's mark from the marked-nodes accessor given to the constructor.
      /// </summary>
      internal bool IsMarked(Node node)
      {
        return markedNodes.GetBool(node);
      }
    }
  }
}
