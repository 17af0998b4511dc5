/*
 * Places edge labels for a layered layout. It inserts label layers after layers whose edges carry
 * labels, assigns each label to a dummy node in those layers, and sizes each such node by stacking
 * its labels with skyline profiles. After layout it converts the labels to absolute positions and
 * removes the layers again. It can also hand labels to adjacent nodes, place labels on the
 * segments of self-loops and same-layer edges, and measure the space the labels of an edge need.
 * Per-run state lives in hash sets and node maps shared between these phases. CreateLabelLayers
 * must run before RemoveLabelLayers, which reads and disposes its label-node map. Labels queued by
 * UpdateLabel take effect only through ApplyDeferredLabels.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Utils;
using zaldaNia.Algorithms;

namespace zaldaNia.Layout.Labeling
{
  /// <summary>
  /// Supports the placement of edge labels during a layered layout.
  /// </summary>
  internal class EdgeLabelingSupport
  {
    /// <summary>
    /// When enabled, it reserves extra marker space at label nodes and segments, and it makes
    /// UpdateLabel queue labels instead of updating them at once.
    /// </summary>
    private readonly EdgeMarkerSupport markerSupport;
    private readonly ILabelPlacementPolicy placementPolicy;
    /// <summary>
    /// Read only in CreateLabelLayers. When false, edges that start at a bend but end at a real
    /// node may also claim a label layer.
    /// </summary>
    bool considerRightToLeft;
    private ILabelModelHandler modelHandler;
    private readonly SpacingSnapper snapper;
    /// <summary>
    /// Maps each node to the list of AdjacentNodeLabel candidates it takes over. It is created in
    /// MoveLabelsToAdjacentNodes, and AddCandidate does nothing while it is null.
    /// </summary>
    private INodeMap adjacentLabelMap;
    /// <summary>
    /// Labels handed to an adjacent node. ArrangeRemainingLabels and RemoveLabelLayers skip them.
    /// The set is cleared at the start of MoveLabelsToAdjacentNodes.
    /// </summary>
    private HashSet<object> movedLabels;
    /// <summary>
    /// Labels whose preferred placement already had half the edge thickness added to its distance.
    /// Every caller of AddEdgeThickness in this class checks this set first, so the addition
    /// happens at most once per label.
    /// </summary>
    private HashSet<object> adjustedLabels;
    /// <summary>
    /// Labels whose model-parameter update is postponed. Created lazily by UpdateLabel and replayed
    /// by ApplyDeferredLabels.
    /// </summary>
    private ObjectList deferredLabels;
    private double labelSpacing;
    private double labelDistance;
    /// <summary>
    /// Flags each label that belongs to a LabelGroup. Created lazily by AddLabelGroup, so a null
    /// map means no label is grouped.
    /// </summary>
    private IDataMap groupedLabels;
    /// <summary>
    /// Maps a node to the list of LabelGroup objects added for it.
    /// </summary>
    private INodeMap labelGroupMap;
    /// <summary>
    /// Maps each label dummy node to the list of labels it carries. Filled by CreateLabelLayers and
    /// disposed by RemoveLabelLayers.
    /// </summary>
    private INodeMap node2LabelMap;
    /// <summary>
    /// Maps every label to the edge that owns it. It exists only when the graph had a label
    /// provider at construction time, and IsFlipped uses it.
    /// </summary>
    private Dictionary<object, object> label2EdgeMap;

    /// <summary>
    /// Zero value of the placement enum, used as the ordering key for labels whose along-edge
    /// placement is Anywhere (see GetAlongEdgeKey). It sits between AtCenter and AtTarget in the
    /// stacking order.
    /// </summary>
    private const LabelPlacementAlongEdge NoSpecificPlacement = 0;

    /// <summary>
    /// Initializes an instance of <see cref="EdgeLabelingSupport"/>.
    /// </summary>
    internal EdgeLabelingSupport(LayoutGraph graph,
                                 ILabelModelHandler modelHandler,
                                 SpacingSnapper snapper,
                                 EdgeMarkerSupport markerSupport,
                                 ILabelPlacementPolicy placementPolicy,
                                 double labelSpacing,
                                 double labelDistance,
                                 bool considerRightToLeft)
    {
      this.movedLabels = new HashSet<object>();
      this.adjustedLabels = new HashSet<object>();
      this.modelHandler = modelHandler;
      this.snapper = snapper;
      this.markerSupport = markerSupport;
      this.considerRightToLeft = considerRightToLeft;
      this.labelSpacing = labelSpacing;
      this.labelDistance = labelDistance;
      this.placementPolicy = placementPolicy;
      // The label-to-edge map is built only when one of these two provider keys is present.
      // InitEdgeLabelInfo then reads the labels through GetEdgeLabelProvider, which uses a
      // different key.
      if (graph.GetDataProvider(SimpleEdgeLabeling.NodeLabelDpKey) != null || graph.GetDataProvider(SimpleEdgeLabeling.EdgeLabelDpKey) != null)
      {
        InitEdgeLabelInfo(graph);
      }
    }

    /// <summary>
    /// Records the owning edge for each label of each edge. If there is no label provider,
    /// label2EdgeMap stays null and IsFlipped falls back to the reversal flag it is given.
    /// </summary>
    private void InitEdgeLabelInfo(LayoutGraph graph)
    {
      IDataProvider edgeLabels = GetEdgeLabelProvider(graph);
      if (edgeLabels != null)
      {
        // The edge count is only a capacity hint. The map grows with the number of labels.
        label2EdgeMap = new Dictionary<object, object>(graph.EdgeCount());
        for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok(); ec.Next())
        {
          Edge edge = ec.Edge;
          LabelLayoutData[] labels = (LabelLayoutData[])edgeLabels.Get(edge);
          // Edges with a null or empty label array add nothing.
          if (labels != null && labels.Length != 0)
          {
            for (int i = 0; i < labels.Length; i++)
            {
              label2EdgeMap[labels[i]] = edge;
            }
          }
        }
      }
    }

    internal virtual EdgeMarkerSupport GetMarkerSupport()
    {
      return markerSupport;
    }

    /// <summary>
    /// Stores the instance as a constant provider under InstanceDpKey. The static helpers
    /// GetInstance, GetModelHandler and GetCandidates can then find it from the graph alone.
    /// </summary>
    internal static void Register(EdgeLabelingSupport support, zaldaNia.Algorithms.Graph graph)
    {
      graph.AddDataProvider(InstanceDpKey, DataProviders.CreateConstantDataProvider(support));
    }

    /// <summary>
    /// Does nothing for a null graph or when no instance is registered, so it can be called more
    /// than once.
    /// </summary>
    internal static void Unregister(zaldaNia.Algorithms.Graph graph)
    {
      if (graph != null && graph.GetDataProvider(InstanceDpKey) != null)
      {
        graph.RemoveDataProvider(InstanceDpKey);
      }
    }

    /// <summary>
    /// Collapses a label dummy node that no longer carries labels. The node becomes zero-sized at
    /// its old center, the ports of its first in-edge and out-edge return to the center, and its
    /// map entry is cleared so RemoveLabelLayers skips it. Nothing happens when support is null,
    /// when the map does not exist yet, or when the node has no entry.
    /// </summary>
    internal static void ResetLabelNode(Node node, LayoutGraph graph, EdgeLabelingSupport support)
    {
      if (support == null)
      {
        return;
      }
      INodeMap labelMap = support.GetNode2LabelMap();
      if (labelMap != null && labelMap.Get(node) != null)
      {
        // The center is read before resizing and set again afterwards, so the node stays at the
        // same center however SetSize anchors the new size.
        YPoint center = graph.GetCenter(node);
        graph.SetSize(node, 0d, 0d);
        graph.SetCenter(node, center);
        if (node.FirstInEdge != null)
        {
          graph.SetTargetPointRel(node.FirstInEdge, YPoint.Origin);
        }
        if (node.FirstOutEdge != null)
        {
          graph.SetSourcePointRel(node.FirstOutEdge, YPoint.Origin);
        }
        labelMap.Set(node, null);
      }
    }

    /// <summary>
    /// Returns null when no instance is registered on the graph.
    /// </summary>
    internal static ILabelModelHandler GetModelHandler(LayoutGraph graph)
    {
      EdgeLabelingSupport support = GetInstance(graph);
      if (support != null)
      {
        return support.modelHandler;
      }
      return null;
    }

    /// <summary>
    /// Returns the provider registered in CreateLabelLayers. It is null before that call and after
    /// RemoveLabelLayers.
    /// </summary>
    internal static IDataProvider GetNode2LabelMap(LayoutGraph graph)
    {
      return graph.GetDataProvider(Node2LabelMapDpKey);
    }

    internal virtual INodeMap GetNode2LabelMap()
    {
      return node2LabelMap;
    }

    /// <summary>
    /// A constant provider returns the same object for any key, so the graph itself serves as the
    /// lookup key.
    /// </summary>
    internal static EdgeLabelingSupport GetInstance(zaldaNia.Algorithms.Graph graph)
    {
      IDataProvider provider = graph.GetDataProvider(InstanceDpKey);
      if (provider == null)
      {
        return null;
      }
      return (EdgeLabelingSupport)provider.Get(graph);
    }

    /// <summary>
    /// Keeps the labels whose along-edge placement shares a bit with the mask, in their original
    /// order. For example, with the AtSource mask, a label that includes AtSource is kept and a
    /// purely AtTarget label is dropped. Null input gives an empty list.
    /// </summary>
    private static ObjectList FilterLabels(ObjectList labels, LabelPlacementAlongEdge placement)
    {
      ObjectList result = new ObjectList();
      if (labels == null)
      {
        return result;
      }
      for (IObjectIterator it = labels.Iterator(); it.HasNext(); )
      {
        LabelLayoutData label = (LabelLayoutData)it.Next();
        if ((label.PreferredPlacement.PlaceAlongEdge() & placement) != 0)
        {
          result.Add(label);
        }
      }
      return result;
    }

    /// <summary>
    /// A neighbour can receive labels only if it is a Normal node, has no label groups, is not
    /// excluded by the policy, and none of its incident edges carries a label of its own.
    /// </summary>
    private bool CanTakeLabels(Node node, ILayoutDataProvider layoutData, ILabelPlacementPolicy policy)
    {
      INodeData nodeData = layoutData.GetNodeData(node);
      if (nodeData.Type != NodeType.Normal || this.GetLabelGroups(node) != null || this.IsExcludedByPolicy(node, nodeData, policy))
      {
        return false;
      }
      for (IEdgeCursor ec = node.Edges(); ec.Ok(); ec.Next())
      {
        if (layoutData.GetEdgeData(ec.Edge).GetLabelCount() > 0)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// A null policy excludes no node.
    /// </summary>
    private bool IsExcludedByPolicy(Node node, INodeData nodeData, ILabelPlacementPolicy policy)
    {
      return policy != null && policy.ExcludesNode(node, nodeData);
    }

    internal virtual double GetLabelSpacing()
    {
      return labelSpacing;
    }

    internal virtual double GetLabelDistance()
    {
      return labelDistance;
    }

    /// <summary>
    /// Tries to empty label dummy nodes by handing their labels to the real neighbours. For each
    /// non-collapsed node that has labels in labelNodeLabels, the node's predecessor takes the
    /// labels at one end and its successor takes those at the other, provided CanTakeLabels accepts
    /// the neighbour and the neighbour's side is not blocked. Afterwards the node is collapsed if
    /// it lost all its labels, or re-arranged if it lost some.
    /// </summary>
    public virtual void MoveLabelsToAdjacentNodes(LayoutGraph graph, ILayoutDataProvider layoutData, IDataProvider labelNodeLabels,
                                                  LabelFlipProvider flipProvider, ILabelPlacementPolicy policy)
    {
      movedLabels.Clear();
      // Without an edge-label provider, adjacentLabelMap keeps its previous value.
      if (GetEdgeLabelProvider(graph) == null)
      {
        return;
      }
      // A fresh candidate map for every call. sidesMap caches one NodeSides per neighbour, so
      // every label node next to the same neighbour is checked against the same object.
      adjacentLabelMap = Maps.CreateHashedNodeMap();
      INodeMap sidesMap = Maps.CreateHashedNodeMap();
      for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok(); nc.Next())
      {
        Node node = nc.Node;
        ObjectList labels = labelNodeLabels == null ? null : (ObjectList)labelNodeLabels.Get(node);
        // Zero width or height marks a node that is already collapsed, so it is skipped.
        if (labels != null && labels.Count != 0 && graph.GetWidth(node) != 0d && graph.GetHeight(node) != 0d)
        {
          // Only the first predecessor and the first successor are considered.
          bool toPredecessor = node.InDegree() > 0 && this.CanTakeLabels(node.Predecessors().Node, layoutData, policy);
          bool toSuccessor = node.OutDegree() > 0 && this.CanTakeLabels(node.Successors().Node, layoutData, policy);
          if (toPredecessor || toSuccessor)
          {
            // This edge is used only to reach the original edge, whose reversal flag and
            // descriptor drive the rest.
            Edge edge = toPredecessor ? node.FirstInEdge : node.FirstOutEdge;
            IEdgeData edgeData = layoutData.GetEdgeData(edge);
            // Dummy edges report their original edge through AssociatedEdge. Other edges stand for
            // themselves.
            Edge originalEdge = edgeData.AssociatedEdge() == null ? edge : edgeData.AssociatedEdge();
            int movedCount = 0;
            IEdgeData originalData = layoutData.GetEdgeData(originalEdge);
            bool reversed = originalData.IsReversed();
            EdgeLayoutDescriptor descriptor = originalData.EdgeLayoutDescriptor();
            // -1 stands for no minimum length when the edge has no layout descriptor.
            double minimumLength = descriptor == null ? -1d : descriptor.GetMinimumLength();
            if (toPredecessor)
            {
              Node predecessor = node.Predecessors().Node;
              AdjacentNodeLabel.NodeSides sides = this.GetNodeSides(predecessor, sidesMap, layoutData, graph);
              // A null side means the predecessor offers no place for this edge's labels.
              AdjacentNodeLabel.Side side = sides.GetSide(node.FirstInEdge);
              if (side != null)
              {
                // For a reversed edge the predecessor lies at the original target, so it takes the
                // AtTarget labels instead of the AtSource ones.
                IObjectIterator it = FilterLabels(labels, reversed ? LabelPlacementAlongEdge.AtTarget : LabelPlacementAlongEdge.AtSource).Iterator();
                while (it.HasNext())
                {
                  AdjacentNodeLabel candidate = new AdjacentNodeLabel((LabelLayoutData)it.Next(), reversed, side, minimumLength, originalEdge, graph);
                  // Blocked candidates are dropped, and their labels stay on the label node.
                  if (!sides.IsBlocked(candidate))
                  {
                    this.AddCandidate(candidate, predecessor);
                    movedCount++;
                  }
                }
              }
            }
            if (toSuccessor)
            {
              Node successor = node.Successors().Node;
              AdjacentNodeLabel.NodeSides sides = this.GetNodeSides(successor, sidesMap, layoutData, graph);
              AdjacentNodeLabel.Side side = sides.GetSide(node.FirstOutEdge);
              if (side != null)
              {
                // Mirror of the predecessor case: a reversed edge gives the successor the AtSource
                // labels.
                IObjectIterator it = FilterLabels(labels, reversed ? LabelPlacementAlongEdge.AtSource : LabelPlacementAlongEdge.AtTarget).Iterator();
                while (it.HasNext())
                {
                  AdjacentNodeLabel candidate = new AdjacentNodeLabel((LabelLayoutData)it.Next(), reversed, side, minimumLength, originalEdge, graph);
                  if (!sides.IsBlocked(candidate))
                  {
                    this.AddCandidate(candidate, successor);
                    movedCount++;
                  }
                }
              }
            }
            // movedCount reaches labels.Count only when every label moved. For example, with 3
            // labels, 3 moved collapses the node, 1 moved re-arranges the other 2, and 0 moved
            // leaves the node untouched.
            if (movedCount == labels.Count)
            {
              ResetLabelNode(node, graph, this);
            }
            else if (movedCount > 0)
            {
              this.ArrangeRemainingLabels(node, originalEdge, graph, labels, reversed, layoutData, flipProvider);
            }
          }
        }
      }
    }

    /// <summary>
    /// Creates the NodeSides for a node on first request and caches it in sidesMap.
    /// </summary>
    private AdjacentNodeLabel.NodeSides GetNodeSides(Node node, INodeMap sidesMap, ILayoutDataProvider layoutData, LayoutGraph graph)
    {
      AdjacentNodeLabel.NodeSides sides = (AdjacentNodeLabel.NodeSides)sidesMap.Get(node);
      if (sides == null)
      {
        sides = AdjacentNodeLabel.CreateSides(node, layoutData, graph, labelDistance);
        sidesMap.Set(node, sides);
      }
      return sides;
    }

    /// <summary>
    /// Appends the candidate to the node's list and marks its label as moved. Before
    /// MoveLabelsToAdjacentNodes has created the map, nothing is recorded.
    /// </summary>
    internal virtual void AddCandidate(AdjacentNodeLabel candidate, Node node)
    {
      if (adjacentLabelMap != null)
      {
        ObjectList candidates = (ObjectList)adjacentLabelMap.Get(node);
        if (candidates == null)
        {
          candidates = new ObjectList();
          adjacentLabelMap.Set(node, candidates);
        }
        candidates.Add(candidate);
        movedLabels.Add(candidate.GetLabel());
      }
    }

    /// <summary>
    /// Returns null before MoveLabelsToAdjacentNodes has run, or when the node received no
    /// candidates.
    /// </summary>
    internal virtual ObjectList GetCandidates(Node node)
    {
      if (adjacentLabelMap == null)
      {
        return null;
      }
      return (ObjectList)adjacentLabelMap.Get(node);
    }

    /// <summary>
    /// Requires an instance registered on the graph through Register.
    /// </summary>
    internal static ObjectList GetCandidates(Node node, LayoutGraph graph)
    {
      return GetInstance(graph).GetCandidates(node);
    }

    /// <summary>
    /// Marks every label of the group as grouped and appends the group to the node's list. Both
    /// maps are created on first use. Grouped labels are then left out of GetLabels(…, false) and
    /// HasUngroupedLabel, and the node can no longer take adjacent labels.
    /// </summary>
    internal virtual void AddLabelGroup(Node node, LabelGroup group)
    {
      if (groupedLabels == null)
      {
        groupedLabels = Maps.CreateHashedDataMap();
      }
      if (labelGroupMap == null)
      {
        labelGroupMap = Maps.CreateHashedNodeMap();
      }
      for (IObjectIterator it = group.Labels(); it.HasNext(); )
      {
        LabelLayoutData label = (LabelLayoutData)it.Next();
        groupedLabels.SetBool(label, true);
      }
      ObjectList groups = (ObjectList)labelGroupMap.Get(node);
      if (groups == null)
      {
        groups = new ObjectList();
        labelGroupMap.Set(node, groups);
      }
      groups.Add(group);
    }

    internal virtual bool IsGrouped(LabelLayoutData label)
    {
      return groupedLabels != null && groupedLabels.GetBool(label);
    }

    /// <summary>
    /// Flattens the labels of all the node's groups, in group order. Returns null when the node has
    /// no groups.
    /// </summary>
    internal virtual ObjectList GetGroupedLabels(Node node)
    {
      ObjectList groups = this.GetLabelGroups(node);
      if (groups != null)
      {
        ObjectList labels = new ObjectList();
        for (IObjectIterator it = groups.Iterator(); it.HasNext(); )
        {
          for (IObjectIterator labelIt = ((LabelGroup)it.Next()).Labels(); labelIt.HasNext(); )
          {
            labels.Add(labelIt.Next());
          }
        }
        return labels;
      }
      return null;
    }

    public virtual ObjectList GetLabelGroups(Node node)
    {
      if (labelGroupMap == null)
      {
        return null;
      }
      return (ObjectList)labelGroupMap.Get(node);
    }

    /// <summary>
    /// A null or empty array counts as having no ungrouped label.
    /// </summary>
    private bool HasUngroupedLabel(LabelLayoutData[] labels)
    {
      if (labels == null)
      {
        return false;
      }
      for (int i = 0; i < labels.Length; i++)
      {
        if (!this.IsGrouped(labels[i]))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Tests the end in layout direction. For a reversed edge the labels placed at the source end
    /// up at the layout target, so with atTarget set, a reversed edge with an IsAtSource label
    /// returns true.
    /// </summary>
    private static bool HasLabelAtEnd(IEdgeData edgeData, LabelLayoutData[] labels, bool atTarget)
    {
      bool reversed = edgeData.IsReversed();
      for (int i = 0; i < labels.Length; i++)
      {
        PreferredPlacement placement = labels[i].PreferredPlacement;
        if (atTarget)
        {
          if (!reversed && placement.IsAtTarget() || reversed && placement.IsAtSource())
          {
            return true;
          }
        }
        else
        {
          if (reversed && placement.IsAtTarget() || !reversed && placement.IsAtSource())
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Works in three steps. It marks each layer that needs a label layer right after it, inserts
    /// those label layers, and then distributes each edge's ungrouped labels to dummy nodes along
    /// the edge's bend chain. Finally ArrangeLabelNodes sizes those nodes. It returns the inserted
    /// layers for RemoveLabelLayers, or null when the graph has no edge-label provider.
    /// </summary>
    public virtual IList<object> CreateLabelLayers(LayoutGraph graph, ILayers layers, ILayoutDataProvider layoutData,
                                                   LayerFactory layerFactory, GroupingSupport grouping, LabelFlipProvider flipProvider)
    {
      if (!this.HasEdgeLabels(graph))
      {
        return null;
      }
      // The 60 is only an initial capacity.
      IList<object> labelLayers = new ObjectList(60);
      IDataProvider edgeLabels = GetEdgeLabelProvider(graph);
      HashSet<object> layersWithLabels = new HashSet<object>();
      for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok(); ec.Next())
      {
        Edge edge = ec.Edge;
        INodeData sourceData = layoutData.GetNodeData(edge.Source);
        ILayer sourceLayer = layers.GetLayer(sourceData.LayerIndex());
        // A layer already marked needs no further checks.
        if (layersWithLabels.Contains(sourceLayer))
        {
          continue;
        }
        INodeData targetData = layoutData.GetNodeData(edge.Target);
        bool sourceIsBend = sourceData.Type == NodeType.Bend;
        bool targetIsBend = targetData.Type == NodeType.Bend;
        bool inGroupLayer = sourceIsBend && IsInGroupFirstLayer(sourceData, layoutData, grouping);
        // An edge qualifies when its source is not a bend, when its source bend lies in the first
        // layer of its group, or, with right-to-left off, when it goes from a bend to a real node.
        if (!sourceIsBend || inGroupLayer || !considerRightToLeft && sourceIsBend && !targetIsBend)
        {
          // The labels belong to the original edge, which is found through whichever end is a
          // bend.
          Edge labeledEdge;
          if (sourceIsBend)
          {
            labeledEdge = sourceData.AssociatedEdge();
          }
          else if (targetIsBend)
          {
            labeledEdge = targetData.AssociatedEdge();
          }
          else
          {
            labeledEdge = edge;
          }
          LabelLayoutData[] labels = (LabelLayoutData[])edgeLabels.Get(labeledEdge);
          if (this.HasUngroupedLabel(labels))
          {
            IEdgeData edgeData = layoutData.GetEdgeData(labeledEdge);
            if (sourceIsBend)
            {
              // A bend in the group's first layer always marks its layer. Otherwise the layer is
              // marked only with right-to-left off, a target that is not a bend, a source layer
              // that is not a label layer, and a label at the source end.
              if (inGroupLayer)
              {
                layersWithLabels.Add(sourceLayer);
              }
              else if (!considerRightToLeft && !targetIsBend && layers.GetLayer(sourceData.LayerIndex()).Type != LayerType.Label
                       && HasLabelAtEnd(edgeData, labels, false))
              {
                layersWithLabels.Add(sourceLayer);
              }
            }
            else if (!targetIsBend)
            {
              layersWithLabels.Add(sourceLayer);
            }
            else if (!considerRightToLeft && layers.GetLayer(targetData.LayerIndex()).Type != LayerType.Label
                     && HasLabelAtEnd(edgeData, labels, true))
            {
              layersWithLabels.Add(sourceLayer);
            }
            else
            {
              bool found = false;
              Edge current = edge;
              INodeData currentData = layoutData.GetNodeData(edge.Target);
              while (currentData.Type == NodeType.Bend)
              {
                ILayer layer = layers.GetLayer(currentData.LayerIndex());
                // A bend in a Normal or Intermediate layer, or in a layer already marked, counts
                // as found. In that case the source layer is not marked.
                if (layer.Type == LayerType.Normal || layer.Type == LayerType.Intermediate || layersWithLabels.Contains(layer))
                {
                  found = true;
                  break;
                }
                Node target = current.Target;
                current = target.FirstOutEdge;
                currentData = layoutData.GetNodeData(target);
              }
              if (!found)
              {
                layersWithLabels.Add(sourceLayer);
              }
            }
          }
        }
      }

      // Inserts a label layer directly after each marked layer. Incrementing i first gives the
      // insertion index and also skips the new layer. For example, with layers 0 to 3 and layer 1
      // marked, i becomes 2, the label layer goes in at 2, and the old layers 2 and 3 shift to 3
      // and 4.
      for (int i = 0; i < layers.Size(); i++)
      {
        ILayer layer = layers.GetLayer(i);
        if (layersWithLabels.Contains(layer))
        {
          i++;
          labelLayers.Add(layerFactory.InsertLayer(true, i));
        }
      }

      // A buffer reused for every edge; count restarts at 0 for each chain.
      Node[] labelNodes = new Node[layers.Size()];
      node2LabelMap = graph.CreateNodeMap();
      // Registering the map lets code holding only the graph reach it through
      // GetNode2LabelMap(graph).
      graph.AddDataProvider(Node2LabelMapDpKey, node2LabelMap);
      // Group layer assignment is refreshed after the label layers are inserted.
      grouping.AssignLayers(layers, layerFactory);
      for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok(); ec.Next())
      {
        Edge edge = ec.Edge;
        INodeData sourceData = layoutData.GetNodeData(edge.Source);
        INodeData targetData = layoutData.GetNodeData(edge.Target);
        // Only the first segment of a dummy chain, from a non-bend to a bend, starts a chain, so
        // each original edge is handled once here.
        if (sourceData.Type != NodeType.Bend && targetData.Type == NodeType.Bend)
        {
          Edge originalEdge = targetData.AssociatedEdge();
          IEdgeData edgeData = layoutData.GetEdgeData(originalEdge);
          LabelLayoutData[] labels = this.GetLabels(graph, originalEdge, false);
          if (labels != null && labels.Length != 0)
          {
            int count = 0;
            Edge current = edge;
            INodeData currentData = layoutData.GetNodeData(current.Target);
            // Follows the chain over bends and same-layer dummies. Nodes in Normal or Intermediate
            // layers are collected as possible label carriers.
            while (currentData.Type == NodeType.Bend || currentData.Type == NodeType.SameLayerDummy)
            {
              Node node = current.Target;
              LayerType layerType = layers.GetLayer(currentData.LayerIndex()).Type;
              if (layerType == LayerType.Normal || layerType == LayerType.Intermediate)
              {
                labelNodes[count++] = node;
              }
              // A same-layer dummy without an outgoing edge ends the chain.
              if (currentData.Type == NodeType.SameLayerDummy && node.FirstOutEdge == null)
              {
                break;
              }
              current = node.FirstOutEdge;
              currentData = layoutData.GetNodeData(current.Target);
            }
            // Every labeled chain must offer at least one carrier.
            if (count < 1)
            {
              throw new InvalidOperationException("Did not find edge label position");
            }
            bool reversed = edgeData.IsReversed();
            // The checks run in order target, center, source, Anywhere. With count = 5 and no
            // reversal, a target label goes to index 4, a center or Anywhere label to index 2, and
            // a source label to index 0. A reversed edge swaps the source and target choices. Any
            // other placement goes to index 0.
            for (int i = 0; i < labels.Length; i++)
            {
              PreferredPlacement placement = labels[i].PreferredPlacement;
              Node labelNode;
              if (placement.IsAtTarget())
              {
                labelNode = labelNodes[reversed ? 0 : count - 1];
              }
              else if (placement.IsAtCenter())
              {
                labelNode = labelNodes[count / 2];
              }
              else if (placement.IsAtSource())
              {
                labelNode = labelNodes[reversed ? count - 1 : 0];
              }
              else if (GetAlongEdgeKey(placement) == NoSpecificPlacement)
              {
                labelNode = labelNodes[count / 2];
              }
              else
              {
                labelNode = labelNodes[0];
              }
              AddToLabelMap(labelNode, labels[i], node2LabelMap);
            }
          }
        }
      }
      this.ArrangeLabelNodes(graph, layoutData, flipProvider);
      return labelLayers;
    }

    /// <summary>
    /// True when the bend's original edge starts at a group border node of the same group as the
    /// bend, and the bend's layer is that group's first layer.
    /// </summary>
    private static bool IsInGroupFirstLayer(INodeData nodeData, ILayoutDataProvider layoutData, GroupingSupport grouping)
    {
      INodeData sourceData = layoutData.GetNodeData(nodeData.AssociatedEdge().Source);
      if (sourceData.Type == NodeType.GroupBorder)
      {
        Node groupNode = sourceData.GroupNode();
        if (groupNode != null && groupNode == nodeData.GroupNode())
        {
          return grouping.GetGroupInfo(groupNode).FirstLayer.GetIndex() == nodeData.LayerIndex();
        }
      }
      return false;
    }

    /// <summary>
    /// Every lookup of edge labels in this class goes through here, so an override changes where
    /// all of them come from.
    /// </summary>
    protected virtual IDataProvider GetEdgeLabelProvider(LayoutGraph graph)
    {
      return graph.GetDataProvider(LayoutKeys.EdgeLabelDpKey);
    }

    /// <summary>
    /// Without a model handler nothing happens. While markers are enabled or the policy defers, the
    /// label is queued for ApplyDeferredLabels instead of being updated now.
    /// </summary>
    internal virtual void UpdateLabel(LayoutGraph graph, LabelLayoutData label)
    {
      if (modelHandler == null)
      {
        return;
      }
      if (markerSupport.IsEnabled() || placementPolicy.IsDeferred())
      {
        if (deferredLabels == null)
        {
          deferredLabels = new ObjectList();
        }
        deferredLabels.Add(label);
        return;
      }
      modelHandler.UpdateModelParameter(graph, label);
    }

    /// <summary>
    /// Replays the queued updates in insertion order. The queue itself is left as it is.
    /// </summary>
    internal virtual void ApplyDeferredLabels(LayoutGraph graph)
    {
      if (deferredLabels != null)
      {
        for (IObjectIterator it = deferredLabels.Iterator(); it.HasNext(); )
        {
          LabelLayoutData label = (LabelLayoutData)it.Next();
          modelHandler.UpdateModelParameter(graph, label);
        }
      }
    }

    /// <summary>
    /// Appends the label to the node's list, creating the list on first use.
    /// </summary>
    private static void AddToLabelMap(Node node, LabelLayoutData label, INodeMap labelMap)
    {
      IList<object> labels = (IList<object>)labelMap.Get(node);
      if (labels == null)
      {
        labels = new ObjectList(6);
        labelMap.Set(node, labels);
      }
      labels.Add(label);
    }

    /// <summary>
    /// Returns 0 for an empty list.
    /// </summary>
    internal virtual double GetMaxWidth(IList<object> labels)
    {
      double max = 0d;
      for (int i = 0; i < labels.Count; i++)
      {
        max = Math.Max(((LabelLayoutData)labels[i]).Width, max);
      }
      return max;
    }

    /// <summary>
    /// Moves the box vertically by its profile distance to the accumulated skyline minus
    /// labelSpacing, so that it ends up labelSpacing from the labels already stacked. Its upper
    /// profile is then added so that later labels stack against it.
    /// </summary>
    private void StackLabel(LabelLayoutData label, SkylineProfile profile)
    {
      OrientedBox box = label.Box;
      SkylineProfile lower = ProfileUtil.GetLowerProfile(box);
      double distance = profile.GetDistance(lower) - labelSpacing;
      box.MoveBy(0d, -distance);
      SkylineProfile upper = ProfileUtil.GetUpperProfile(box);
      profile.Add(upper);
    }

    /// <summary>
    /// Re-sizes a label dummy node that kept only part of its labels. The logic matches
    /// ArrangeLabelNodes, but labels in movedLabels are skipped. Label coordinates are relative to
    /// the node's upper-left corner until RemoveLabelLayers converts them.
    /// </summary>
    private void ArrangeRemainingLabels(Node node, Edge edge, LayoutGraph graph, ObjectList labels, bool reversed,
                                        ILayoutDataProvider layoutData, LabelFlipProvider flipProvider)
    {
      if (labels == null)
      {
        return;
      }
      IList<object> rightLabels = new ObjectList(10);
      IList<object> leftLabels = new ObjectList(10);
      IList<object> centerLabels = new ObjectList(10);
      double rightWidth = 0d;
      double leftWidth = 0d;
      double centerWidth = 0d;
      bool hasMarker = markerSupport.IsEnabled() && markerSupport.HasMarker(EdgeUtil.GetOriginalEdge(edge, layoutData));
      for (IObjectIterator it = labels.Iterator(); it.HasNext(); )
      {
        LabelLayoutData label = (LabelLayoutData)it.Next();
        // Moved labels are placed at their new node and do not take space here.
        if (movedLabels.Contains(label))
        {
          continue;
        }
        bool flipped = this.IsFlipped(label, edge, reversed, flipProvider, layoutData);
        Direction side = flipped ? Direction.Up : Direction.Down;
        // The preferred side follows the flip state: flipped labels prefer Up and all others
        // prefer Down.
        modelHandler.SetPreferredSide(graph, label, side);
        PreferredPlacement placement = label.PreferredPlacement;
        if (!adjustedLabels.Contains(label))
        {
          adjustedLabels.Add(label);
          AddEdgeThickness(placement, edge, layoutData);
        }
        // The first pass only measures. Centered labels record their width, and side labels record
        // width plus edge distance on the side given by left-of-edge XOR flipped.
        if (placement.IsOnEdge())
        {
          centerWidth = Math.Max(centerWidth, label.Width);
        }
        else if (placement.IsLeftOfEdge() ^ flipped)
        {
          rightWidth = Math.Max(rightWidth, label.Width + GetDistanceToEdge(label));
        }
        else
        {
          leftWidth = Math.Max(leftWidth, label.Width + GetDistanceToEdge(label));
        }
      }
      // A centered label needs half its width on each side of the edge. For example, centerWidth
      // 40 and rightWidth 10 raise rightWidth to 20.
      if (centerWidth > rightWidth * 2d)
      {
        rightWidth = centerWidth / 2d;
      }
      if (centerWidth > leftWidth * 2d)
      {
        leftWidth = centerWidth / 2d;
      }
      LabelPlacementAlongEdge[] order =
      {
        LabelPlacementAlongEdge.AtSource, LabelPlacementAlongEdge.AtCenter, NoSpecificPlacement, LabelPlacementAlongEdge.AtTarget
      };
      // With a marker, the profile starts at 15 minus labelSpacing, so once StackLabel adds the
      // spacing back, the first label keeps 15 units clear.
      SkylineProfile profile = hasMarker
          ? new SkylineProfile(double.MinValue, double.MaxValue, 15d - labelSpacing)
          : new SkylineProfile(double.MinValue, double.MaxValue, 0d);
      for (int i = 0; i < order.Length; i++)
      {
        // Groups stack in source, center, Anywhere, target order, and in the opposite order for a
        // reversed edge.
        LabelPlacementAlongEdge current = reversed ? order[order.Length - 1 - i] : order[i];
        rightLabels.Clear();
        leftLabels.Clear();
        centerLabels.Clear();
        for (IObjectIterator it = labels.Iterator(); it.HasNext(); )
        {
          LabelLayoutData label = (LabelLayoutData)it.Next();
          bool flipped = this.IsFlipped(label, edge, reversed, flipProvider, layoutData);
          if (movedLabels.Contains(label))
          {
            continue;
          }
          PreferredPlacement placement = label.PreferredPlacement;
          if (GetAlongEdgeKey(placement) != current)
          {
            continue;
          }
          if (placement.IsOnEdge())
          {
            centerLabels.Add(label);
          }
          else if (placement.IsLeftOfEdge() ^ flipped)
          {
            rightLabels.Add(label);
          }
          else
          {
            leftLabels.Add(label);
          }
        }
        for (int j = 0; j < rightLabels.Count; j++)
        {
          LabelLayoutData label = (LabelLayoutData)rightLabels[j];
          // leftWidth is the edge's x inside the node. Right labels start at that x plus their
          // distance, left labels end at that x minus their distance, and centered labels straddle
          // it.
          label.SetLocation(leftWidth + GetDistanceToEdge(label), 0d);
          this.StackLabel(label, profile);
        }
        for (int j = 0; j < leftLabels.Count; j++)
        {
          LabelLayoutData label = (LabelLayoutData)leftLabels[j];
          label.SetLocation(leftWidth - label.Width - GetDistanceToEdge(label), 0d);
          this.StackLabel(label, profile);
        }
        for (int j = 0; j < centerLabels.Count; j++)
        {
          LabelLayoutData label = (LabelLayoutData)centerLabels[j];
          label.SetLocation(leftWidth - label.Width * 0.5, 0d);
          this.StackLabel(label, profile);
        }
        // Restarting a flat profile at the reached height keeps the next group from sliding
        // between labels of earlier groups.
        profile.Reset(double.MinValue, double.MaxValue, profile.GetHeight());
      }
      double markerSpace = hasMarker ? 15d : 0d;
      double height = profile.GetHeight() + markerSpace;
      // Node width is the sum of both sides. The ports sit at the edge's x relative to the node
      // center: for example, leftWidth 30 and rightWidth 20 give 30 − 25 = 5.
      graph.SetSize(node, rightWidth + leftWidth, height);
      YPoint inPoint = new YPoint(leftWidth - (rightWidth + leftWidth) * 0.5, -height * 0.5);
      graph.SetTargetPointRel(node.FirstInEdge, inPoint);
      YPoint outPoint = new YPoint(leftWidth - (rightWidth + leftWidth) * 0.5, height * 0.5);
      graph.SetSourcePointRel(node.FirstOutEdge, outPoint);
    }

    /// <summary>
    /// Sizes every label dummy node in node2LabelMap. For each node it measures the sides, stacks
    /// its labels group by group with a skyline profile, sets the node size, and moves the ports so
    /// the edge passes at x = leftWidth. The ports go on its first in-edge and out-edge and, for
    /// same-layer dummies, on the same-layer edge.
    /// </summary>
    private void ArrangeLabelNodes(LayoutGraph graph, ILayoutDataProvider layoutData, LabelFlipProvider flipProvider)
    {
      IList<object> rightLabels = new ObjectList(10);
      IList<object> leftLabels = new ObjectList(10);
      IList<object> centerLabels = new ObjectList(10);
      for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok(); nc.Next())
      {
        Node node = nc.Node;
        IList<object> labelList = (IList<object>)node2LabelMap.Get(node);
        if (labelList == null)
        {
          continue;
        }
        INodeData nodeData = layoutData.GetNodeData(node);
        LabelLayoutData[] labels = (LabelLayoutData[])CollectionUtil.ToArray<object>(labelList, new LabelLayoutData[labelList.Count]);
        Edge edge = nodeData.AssociatedEdge();
        if (edge == null)
        {
          // Every label dummy node must know the edge it stands for.
          throw new InvalidOperationException("labelDummyAssociatedEdge == null: Cannot be!!!");
        }
        bool reversed = layoutData.GetEdgeData(edge).IsReversed();
        // For a same-layer dummy, the reversal flag comes from the original edge of the
        // neighbouring bend on its first edge, when that neighbour is a bend.
        if (nodeData.Type == NodeType.SameLayerDummy)
        {
          Edge firstEdge = node.Edges().Edge;
          INodeData oppositeData = layoutData.GetNodeData(firstEdge.Opposite(node));
          if (oppositeData.Type == NodeType.Bend)
          {
            reversed = layoutData.GetEdgeData(oppositeData.AssociatedEdge()).IsReversed();
          }
        }
        bool hasMarker = markerSupport.IsEnabled() && markerSupport.HasMarker(EdgeUtil.GetOriginalEdge(edge, layoutData));
        double rightWidth = 0d;
        double leftWidth = 0d;
        double centerWidth = 0d;
        for (int i = 0; i < labels.Length; i++)
        {
          LabelLayoutData label = labels[i];
          bool flipped = this.IsFlipped(label, edge, reversed, flipProvider, layoutData);
          Direction side = flipped ? Direction.Up : Direction.Down;
          modelHandler.SetPreferredSide(graph, label, side);
          PreferredPlacement placement = label.PreferredPlacement;
          if (!adjustedLabels.Contains(label))
          {
            adjustedLabels.Add(label);
            AddEdgeThickness(placement, edge, layoutData);
          }
          if (placement.IsOnEdge())
          {
            centerWidth = Math.Max(centerWidth, label.Width);
          }
          else if (placement.IsLeftOfEdge() ^ flipped)
          {
            rightWidth = Math.Max(rightWidth, label.Width + GetDistanceToEdge(label));
          }
          else
          {
            leftWidth = Math.Max(leftWidth, label.Width + GetDistanceToEdge(label));
          }
        }
        if (centerWidth > rightWidth * 2d)
        {
          rightWidth = centerWidth / 2d;
        }
        if (centerWidth > leftWidth * 2d)
        {
          leftWidth = centerWidth / 2d;
        }
        LabelPlacementAlongEdge[] order =
        {
          LabelPlacementAlongEdge.AtSource, LabelPlacementAlongEdge.AtCenter, NoSpecificPlacement, LabelPlacementAlongEdge.AtTarget
        };
        SkylineProfile profile = hasMarker
            ? new SkylineProfile(double.MinValue, double.MaxValue, 15d - labelSpacing)
            : new SkylineProfile(double.MinValue, double.MaxValue, 0d);
        for (int i = 0; i < order.Length; i++)
        {
          LabelPlacementAlongEdge current = reversed ? order[order.Length - 1 - i] : order[i];
          rightLabels.Clear();
          leftLabels.Clear();
          centerLabels.Clear();
          for (int j = 0; j < labels.Length; j++)
          {
            LabelLayoutData label = labels[j];
            bool flipped = this.IsFlipped(label, edge, reversed, flipProvider, layoutData);
            PreferredPlacement placement = label.PreferredPlacement;
            if (GetAlongEdgeKey(placement) != current)
            {
              continue;
            }
            if (placement.IsOnEdge())
            {
              centerLabels.Add(label);
            }
            else if (placement.IsLeftOfEdge() ^ flipped)
            {
              rightLabels.Add(label);
            }
            else
            {
              leftLabels.Add(label);
            }
          }
          for (int j = 0; j < rightLabels.Count; j++)
          {
            LabelLayoutData label = (LabelLayoutData)rightLabels[j];
            label.SetLocation(leftWidth + GetDistanceToEdge(label), 0d);
            this.StackLabel(label, profile);
          }
          for (int j = 0; j < leftLabels.Count; j++)
          {
            LabelLayoutData label = (LabelLayoutData)leftLabels[j];
            label.SetLocation(leftWidth - label.Width - GetDistanceToEdge(label), 0d);
            this.StackLabel(label, profile);
          }
          for (int j = 0; j < centerLabels.Count; j++)
          {
            LabelLayoutData label = (LabelLayoutData)centerLabels[j];
            label.SetLocation(leftWidth - label.Width * 0.5, 0d);
            this.StackLabel(label, profile);
          }
          profile.Reset(double.MinValue, double.MaxValue, profile.GetHeight());
        }
        double markerSpace = hasMarker ? 15d : 0d;
        double height = profile.GetHeight() + markerSpace;
        graph.SetSize(node, rightWidth + leftWidth, height);
        YPoint inPoint = new YPoint(leftWidth - (rightWidth + leftWidth) * 0.5, -height * 0.5);
        // Label nodes at the ends of a chain may lack an in-edge or an out-edge, so each port is
        // set only if that edge exists.
        if (node.FirstInEdge != null)
        {
          graph.SetTargetPointRel(node.FirstInEdge, inPoint);
        }
        YPoint outPoint = new YPoint(leftWidth - (rightWidth + leftWidth) * 0.5, height * 0.5);
        if (node.FirstOutEdge != null)
        {
          graph.SetSourcePointRel(node.FirstOutEdge, outPoint);
        }
        // The same-layer edge gets the top port when this node is its target and the bottom port
        // when this node is its source.
        if (nodeData.Type == NodeType.SameLayerDummy)
        {
          ListCell cell = nodeData.FirstSameLayerEdgeCell();
          if (cell != null)
          {
            Edge sameLayerEdge = (Edge)cell.Info;
            if (sameLayerEdge.Source != node)
            {
              graph.SetTargetPointRel(sameLayerEdge, inPoint);
            }
            else
            {
              graph.SetSourcePointRel(sameLayerEdge, outPoint);
            }
          }
        }
      }
    }

    /// <summary>
    /// An explicit entry in flipProvider wins. Otherwise, when the edge starts at a source group
    /// node or ends at a target group node and the label belongs to another original edge, that
    /// edge's reversal flag decides. In all other cases the given reversed flag is used.
    /// </summary>
    private bool IsFlipped(LabelLayoutData label, Edge edge, bool reversed, LabelFlipProvider flipProvider, ILayoutDataProvider layoutData)
    {
      if (flipProvider.Contains(label))
      {
        return flipProvider.IsFlipped(label);
      }
      if (label2EdgeMap != null && label2EdgeMap.ContainsKey(label)
          && (layoutData.GetNodeData(edge.Source).Type == NodeType.SourceGroupNode
              || layoutData.GetNodeData(edge.Target).Type == NodeType.TargetGroupNode))
      {
        Edge originalEdge = (Edge)label2EdgeMap[label];
        if (originalEdge != edge)
        {
          return layoutData.GetEdgeData(originalEdge).IsReversed();
        }
      }
      return reversed;
    }

    /// <summary>
    /// Changes the placement itself, adding half the edge thickness to its distance. For example,
    /// thickness 4 and distance 5 give 7. Callers guard with adjustedLabels so it is applied once
    /// per label.
    /// </summary>
    internal static void AddEdgeThickness(PreferredPlacement placement, Edge edge, ILayoutDataProvider layoutData)
    {
      placement.SetDistanceToEdge(placement.GetDistanceToEdge() + layoutData.GetEdgeData(edge).Thickness * 0.5);
    }

    public virtual LabelLayoutData[] GetLabels(LayoutGraph graph, Edge edge)
    {
      return this.GetLabels(graph, edge, true);
    }

    /// <summary>
    /// With includeGrouped, the provider's array is returned as it is. Otherwise a new array of the
    /// ungrouped labels is built in the original order. null is returned when there is no provider,
    /// no labels, or only grouped labels.
    /// </summary>
    public virtual LabelLayoutData[] GetLabels(LayoutGraph graph, Edge edge, bool includeGrouped)
    {
      IDataProvider edgeLabels = GetEdgeLabelProvider(graph);
      if (edgeLabels == null)
      {
        return null;
      }
      LabelLayoutData[] labels = (LabelLayoutData[])edgeLabels.Get(edge);
      if (labels == null)
      {
        return null;
      }
      if (includeGrouped)
      {
        return labels;
      }
      ObjectQueue ungrouped = new ObjectQueue();
      for (int i = 0; i < labels.Length; i++)
      {
        LabelLayoutData label = labels[i];
        if (!this.IsGrouped(label))
        {
          ungrouped.Add(label);
        }
      }
      if (ungrouped.IsEmpty())
      {
        return null;
      }
      LabelLayoutData[] result = new LabelLayoutData[ungrouped.Count];
      for (int i = 0; i < result.Length; i++)
      {
        // Dequeuing in FIFO order keeps the labels' original order.
        result[i] = (LabelLayoutData)ungrouped.Dequeue();
      }
      return result;
    }

    /// <summary>
    /// Returns null when the node has no label list.
    /// </summary>
    private static LabelLayoutData[] GetLabelsOfNode(Node node, INodeMap labelMap)
    {
      IList<object> labels = (IList<object>)labelMap.Get(node);
      if (labels != null)
      {
        return (LabelLayoutData[])CollectionUtil.ToArray<object>(labels, new LabelLayoutData[labels.Count]);
      }
      return null;
    }

    private bool HasEdgeLabels(LayoutGraph graph)
    {
      if (GetEdgeLabelProvider(graph) == null)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Applies each node's candidates and updates their labels, which UpdateLabel may defer. It
    /// uses the instance registered on the graph, so Register must have been called.
    /// </summary>
    internal virtual void ApplyAdjacentLabels(LayoutGraph graph)
    {
      for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok(); nc.Next())
      {
        ObjectList candidates = GetCandidates(nc.Node, graph);
        if (candidates != null && !candidates.IsEmpty())
        {
          for (IObjectIterator it = candidates.Iterator(); it.HasNext(); )
          {
            AdjacentNodeLabel candidate = (AdjacentNodeLabel)it.Next();
            candidate.Apply();
            this.UpdateLabel(graph, candidate.GetLabel());
          }
        }
      }
    }

    /// <summary>
    /// The labels' current coordinates are treated as offsets from the node center and replaced by
    /// absolute ones, so each run shifts them again.
    /// </summary>
    public virtual void MoveGroupedLabels(LayoutGraph graph)
    {
      for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok(); nc.Next())
      {
        Node node = nc.Node;
        ObjectList labels = this.GetGroupedLabels(node);
        if (labels != null)
        {
          YPoint center = graph.GetCenter(node);
          for (IObjectIterator it = labels.Iterator(); it.HasNext(); )
          {
            LabelLayoutData label = (LabelLayoutData)it.Next();
            double x = label.X;
            double y = label.Y;
            label.SetLocation(center.X + x, center.Y + y);
          }
        }
      }
    }

    /// <summary>
    /// Updates, or queues, every grouped label. Does nothing when the graph has no edge-label
    /// provider.
    /// </summary>
    public virtual void UpdateGroupedLabels(LayoutGraph graph)
    {
      if (!this.HasEdgeLabels(graph))
      {
        return;
      }
      for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok(); nc.Next())
      {
        ObjectList labels = this.GetGroupedLabels(nc.Node);
        if (labels != null)
        {
          for (IObjectIterator it = labels.Iterator(); it.HasNext(); )
          {
            this.UpdateLabel(graph, (LabelLayoutData)it.Next());
          }
        }
      }
    }

    /// <summary>
    /// Undoes CreateLabelLayers after layout. Each label dummy node's remaining labels are shifted
    /// from node-relative to absolute coordinates and updated. The node is then collapsed to a
    /// zero-sized point where its edge passes, all its ports are reset, the label layers are
    /// removed, and the map is disposed.
    /// </summary>
    public virtual void RemoveLabelLayers(LayoutGraph graph, ILayers layers, ILayoutDataProvider layoutData, LayerFactory layerFactory,
                                          IList<object> labelLayers)
    {
      if (!this.HasEdgeLabels(graph))
      {
        return;
      }
      // Only the graph registration is dropped here. The node2LabelMap field is still read below
      // and disposed at the end.
      graph.RemoveDataProvider(Node2LabelMapDpKey);
      INodeMap markerHeights = markerSupport.GetNodeSizeMap();
      for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok(); nc.Next())
      {
        Node node = nc.Node;
        LabelLayoutData[] labels = GetLabelsOfNode(node, node2LabelMap);
        if (labels == null || labels.Length == 0)
        {
          continue;
        }
        Edge edge = layoutData.GetNodeData(node).AssociatedEdge();
        if (edge == null)
        {
          throw new InvalidOperationException("realEdge == null: Cannot be!!!");
        }
        INodeLayout layout = graph.GetLayout(node);
        double x = layout.X;
        double y = layout.Y;
        for (int i = 0; i < labels.Length; i++)
        {
          LabelLayoutData label = labels[i];
          // Labels moved to adjacent nodes already got their positions elsewhere.
          if (!movedLabels.Contains(label))
          {
            label.SetLocation(label.X + x, label.Y + y);
            this.UpdateLabel(graph, label);
          }
        }
        // The absolute port points are read before the ports are reset, so the collapsed node ends
        // up on the edge's x. A node without an in-edge uses its out-edge.
        double centerX = node.FirstInEdge != null
            ? graph.GetTargetPointAbs(node.FirstInEdge).X
            : graph.GetSourcePointAbs(node.FirstOutEdge).X;
        double centerY = graph.GetY(node);
        if (markerHeights != null && markerSupport.IsEnabled() && markerSupport.HasMarker(EdgeUtil.GetOriginalEdge(edge, layoutData)))
        {
          // Records the node's full height before it is collapsed, in the map supplied by
          // markerSupport.
          markerHeights.SetDouble(node, layout.Height);
        }
        layout.SetSize(0d, 0d);
        for (IEdgeCursor ec = node.OutEdges(null); ec.Ok(); ec.Next())
        {
          graph.SetSourcePointRel(ec.Edge, YPoint.Origin);
        }
        for (IEdgeCursor ec = node.InEdges(null); ec.Ok(); ec.Next())
        {
          graph.SetTargetPointRel(ec.Edge, YPoint.Origin);
        }
        layout.SetLocation(centerX, centerY);
      }
      for (int i = 0; i < labelLayers.Count; i++)
      {
        ((ILayer)labelLayers[i]).Remove();
      }
      graph.DisposeNodeMap(node2LabelMap);
    }

    /// <summary>
    /// Returns true for edges that are not self-loops and for loops whose first segment is not
    /// horizontal. A self-loop starting horizontally returns false only for the plain shape: 3
    /// segments in orthogonal routing, or 5 for octilinear or polyline routing.
    /// </summary>
    internal virtual bool UsesInnerSegments(Edge edge, YPointPath path, ILayoutDataProvider layoutData)
    {
      LineSegment first = path.GetLineSegment(0);
      int segmentCount = path.LineSegmentCount();
      bool nonOrthogonal = IsNonOrthogonalSelfLoop(edge, layoutData);
      if (!edge.IsSelfLoop() || !first.IsHorizontal())
      {
        return true;
      }
      if (nonOrthogonal)
      {
        return segmentCount != 5;
      }
      return segmentCount != 3;
    }

    /// <summary>
    /// Checks the self-loop routing mode. Without a descriptor, the loop counts as orthogonal.
    /// </summary>
    private static bool IsNonOrthogonalSelfLoop(Edge edge, ILayoutDataProvider layoutData)
    {
      EdgeLayoutDescriptor descriptor = layoutData.GetEdgeData(edge).EdgeLayoutDescriptor();
      if (descriptor != null)
      {
        RoutingMode mode = descriptor.RoutingStyle.SelfLoopRouting();
        if (mode == RoutingMode.Octilinear)
        {
          return true;
        }
        return mode == RoutingMode.Polyline;
      }
      return false;
    }

    /// <summary>
    /// For every self-loop with ungrouped labels and at least 3 segments, the forward scan from
    /// segment 1 places the labels not at the source on the first suitable inner segment. The
    /// backward scan from the second-to-last segment does the same for the source labels. A segment
    /// is suitable when it is horizontal and inner segments are used, or vertical and they are not.
    /// Every label is updated afterwards.
    /// </summary>
    public virtual void PlaceSelfLoopLabels(LayoutGraph graph, ILayers layers, ILayoutDataProvider layoutData)
    {
      for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok(); ec.Next())
      {
        Edge edge = ec.Edge;
        if (!edge.IsSelfLoop())
        {
          continue;
        }
        LabelLayoutData[] labels = this.GetLabels(graph, edge, false);
        if (labels == null || labels.Length == 0)
        {
          continue;
        }
        YPointPath path = graph.GetPath(edge);
        int segmentCount = path.LineSegmentCount();
        bool innerSegments = this.UsesInnerSegments(edge, path, layoutData);
        if (segmentCount >= 3)
        {
          for (int i = 1; i < segmentCount - 1; i++)
          {
            LineSegment segment = path.GetLineSegment(i);
            if (segment.IsHorizontal() && innerSegments)
            {
              this.PlaceLabelsAtHorizontalSegment(graph, edge, layoutData, segment, labels, true, true, false);
              break;
            }
            if (segment.IsVertical() && !innerSegments)
            {
              this.PlaceLabelsAtVerticalSegment(segment, labels, true, graph);
              break;
            }
          }
          for (int i = segmentCount - 2; i > 0; i--)
          {
            LineSegment segment = path.GetLineSegment(i);
            if (segment.IsHorizontal() && innerSegments)
            {
              this.PlaceLabelsAtHorizontalSegment(graph, edge, layoutData, segment, labels, false, false, false);
              break;
            }
            if (segment.IsVertical() && !innerSegments)
            {
              this.PlaceLabelsAtVerticalSegment(segment, labels, false, graph);
              break;
            }
          }
        }
        for (int i = 0; i < labels.Length; i++)
        {
          this.UpdateLabel(graph, labels[i]);
        }
      }
    }

    /// <summary>
    /// Segment count is taken as point count minus one. The path qualifies with 3 segments, or, for
    /// non-orthogonal routing, with 5 segments whose third is vertical; in both cases the first and
    /// last segments must be horizontal.
    /// </summary>
    private bool IsUShapedPath(YPointPath path, bool nonOrthogonal)
    {
      int segmentCount = path.PointCount() - 1;
      if (segmentCount != 3 && !(nonOrthogonal && segmentCount == 5 && path.GetLineSegment(2).IsVertical()))
      {
        return false;
      }
      LineSegment first = path.GetLineSegment(0);
      LineSegment last = path.GetLineSegment(segmentCount - 1);
      if (!first.IsHorizontal())
      {
        return false;
      }
      return last.IsHorizontal();
    }

    /// <summary>
    /// For each same-layer edge with ungrouped labels, the labels not at the source and the labels
    /// at the source are placed separately. On a U-shaped path they go on the first and last
    /// segments. Otherwise they go on the first horizontal segment from index 1 on and on the last
    /// horizontal segment found scanning back from the second-to-last. All labels are updated
    /// afterwards.
    /// </summary>
    public virtual void PlaceSameLayerEdgeLabels(LayoutGraph graph, ILayers layers, ILayoutDataProvider layoutData)
    {
      for (int i = 0; i < layers.Size(); i++)
      {
        for (ListCell cell = layers.GetLayer(i).SameLayerEdges().FirstCell; cell != null; cell = cell.Succ())
        {
          Edge edge = (Edge)cell.Info;
          IEdgeData edgeData = layoutData.GetEdgeData(edge);
          LabelLayoutData[] labels = this.GetLabels(graph, edge, false);
          if (labels == null || labels.Length == 0)
          {
            continue;
          }
          YPointPath path = graph.GetPath(edge);
          bool nonOrthogonal = edgeData.EdgeLayoutDescriptor().RoutingStyle.DefaultRouting() != RoutingMode.Orthogonal;
          bool uShaped = this.IsUShapedPath(path, nonOrthogonal);
          if (uShaped)
          {
            this.PlaceLabelsAtHorizontalSegment(graph, edge, layoutData, path.GetLineSegment(0), labels, true, false, edgeData.IsReversed());
          }
          else
          {
            for (int j = 1; j < path.LineSegmentCount(); j++)
            {
              LineSegment segment = path.GetLineSegment(j);
              if (segment.IsHorizontal())
              {
                this.PlaceLabelsAtHorizontalSegment(graph, edge, layoutData, segment, labels, true, true, edgeData.IsReversed());
                break;
              }
            }
          }
          if (uShaped)
          {
            this.PlaceLabelsAtHorizontalSegment(graph, edge, layoutData, path.GetLineSegment(path.LineSegmentCount() - 1), labels,
                                                false, true, edgeData.IsReversed());
          }
          else
          {
            for (int j = path.LineSegmentCount() - 2; j >= 0; j--)
            {
              LineSegment segment = path.GetLineSegment(j);
              if (segment.IsHorizontal())
              {
                this.PlaceLabelsAtHorizontalSegment(graph, edge, layoutData, segment, labels, false, false, edgeData.IsReversed());
                break;
              }
            }
          }
          for (int j = 0; j < labels.Length; j++)
          {
            this.UpdateLabel(graph, labels[j]);
          }
        }
      }
    }

    /// <summary>
    /// Places the labels that match excludeSource along a vertical segment, starting labelDistance
    /// from one end. firstY and secondY track the left and right sides separately, and when the
    /// along-edge group changes both jump to the further one so groups never overlap.
    /// </summary>
    private void PlaceLabelsAtVerticalSegment(LineSegment segment, LabelLayoutData[] labels, bool excludeSource, LayoutGraph graph)
    {
      YPoint first = segment.FirstEndPoint;
      YPoint second = segment.SecondEndPoint;
      LabelLayoutData[] sorted = new LabelLayoutData[labels.Length];
      for (int i = 0; i < labels.Length; i++)
      {
        sorted[i] = labels[i];
      }
      this.SortLabels(sorted, false);
      Direction direction = segment.DeltaY() > 0d ? Direction.Down : Direction.Up;
      // Labels run downwards when the segment points down and excludeSource is set, or when it
      // points up and excludeSource is not set. Otherwise they run upwards.
      bool downwards = direction == Direction.Down && excludeSource || direction == Direction.Up && !excludeSource;
      double x = first.X;
      double start = downwards ? Math.Min(first.Y, second.Y) + labelDistance : Math.Max(first.Y, second.Y) - labelDistance;
      double firstY = start;
      double secondY = start;
      LabelPlacementAlongEdge? lastPlacement = null;
      int index = excludeSource ? 0 : sorted.Length - 1;
      while (excludeSource ? index < sorted.Length : index >= 0)
      {
        LabelLayoutData label = sorted[index];
        PreferredPlacement placement = label.PreferredPlacement;
        if (placement.PlaceAlongEdge() != lastPlacement)
        {
          double y = downwards ? Math.Max(firstY, secondY) : Math.Min(firstY, secondY);
          secondY = y;
          firstY = y;
          lastPlacement = placement.PlaceAlongEdge();
        }
        // A label is placed only when its at-source flag differs from excludeSource, so one call
        // places either the source labels or the rest.
        if (placement.IsAtSource() != excludeSource)
        {
          double width = label.Width;
          double height = label.Height;
          if (placement.IsLeftOfEdge() || placement.IsRightOfEdge())
          {
            if (this.IsOnFirstSide(placement, direction))
            {
              double y = downwards ? firstY : firstY - height;
              label.SetLocation(x - width - GetDistanceToEdge(label), y);
              // For example, going downwards from 10 with labelSpacing 5, a 20-high label takes y
              // = 10 and moves that side's cursor to 35.
              firstY += (height + labelSpacing) * (downwards ? 1 : -1);
            }
            else
            {
              double y = downwards ? secondY : secondY - height;
              label.SetLocation(x + GetDistanceToEdge(label), y);
              secondY += (height + labelSpacing) * (downwards ? 1 : -1);
            }
          }
          else
          {
            // A centered label spans both sides. Going upwards with cursors at 100 and height 20,
            // it is placed at 80, and both cursors move to 75 because the height is already
            // included in y.
            double y = downwards ? Math.Max(firstY, secondY) : Math.Min(firstY, secondY) - height;
            label.SetLocation(x - width * 0.5, y);
            y += downwards ? height + labelSpacing : -labelSpacing;
            firstY = secondY = y;
          }
        }
        index += excludeSource ? 1 : -1;
      }
    }

    private void SortLabels(LabelLayoutData[] labels, bool reverse)
    {
      if (reverse)
      {
        ArraySorter.Sort(labels, ReverseComparer);
        return;
      }
      ArraySorter.Sort(labels, DefaultComparer);
    }

    private void SortLabelList(IList<object> labels, bool reverse)
    {
      if (reverse)
      {
        ListSorter.Sort(labels, ReverseComparer);
        return;
      }
      ListSorter.Sort(labels, DefaultComparer);
    }

    /// <summary>
    /// Places the labels that match excludeSource along a horizontal segment, above the line on the
    /// first side and below it on the second. It starts labelDistance plus any marker space from
    /// one end and keeps one cursor per side, with the same group synchronisation as the vertical
    /// case. When markers are on, each placed label adds marker points from the start to the
    /// furthest cursor.
    /// </summary>
    private void PlaceLabelsAtHorizontalSegment(LayoutGraph graph, Edge edge, ILayoutDataProvider layoutData, LineSegment segment,
                                                LabelLayoutData[] labels, bool excludeSource, bool towardsEnd, bool reversed)
    {
      YPoint first = segment.FirstEndPoint;
      YPoint second = segment.SecondEndPoint;
      LabelLayoutData[] sorted = new LabelLayoutData[labels.Length];
      for (int i = 0; i < labels.Length; i++)
      {
        sorted[i] = labels[i];
      }
      // The reversed comparer keeps the source-first order tied to the edge's original direction.
      this.SortLabels(sorted, reversed);
      Direction direction;
      // A reversed edge runs against its segment, so its layout direction is flipped.
      if (reversed)
      {
        direction = segment.DeltaX() > 0d ? Direction.Left : Direction.Right;
      }
      else
      {
        direction = segment.DeltaX() > 0d ? Direction.Right : Direction.Left;
      }
      bool rightwards;
      if (reversed)
      {
        rightwards = direction == Direction.Left && towardsEnd || direction == Direction.Right && !towardsEnd;
      }
      else
      {
        rightwards = direction == Direction.Right && towardsEnd || direction == Direction.Left && !towardsEnd;
      }
      Edge originalEdge = null;
      bool hasMarker = false;
      if (markerSupport.IsEnabled())
      {
        originalEdge = EdgeUtil.GetOriginalEdge(edge, layoutData);
        hasMarker = markerSupport.HasMarker(originalEdge);
      }
      double markerSpace = hasMarker ? 15d : 0d;
      double lineY = first.Y;
      double[] sideSizes = new double[2];
      // Besides giving the total width, this call sets each label's preferred side and adds the
      // edge thickness once per label. The side sizes it fills are not used here.
      YDimension size = this.GetLabelSize(graph, edge, 0, sideSizes, true, rightwards, layoutData);
      double start = rightwards
          ? Math.Min(first.X, second.X) + labelDistance + markerSpace
          : Math.Max(first.X, second.X) - labelDistance - markerSpace;
      // When the policy asks for centering and the labels are wider than the segment, the start
      // moves back by half the overflow. For example, labels 100 wide on a 60-long segment start
      // 20 earlier.
      if (placementPolicy != null && placementPolicy.CenterLabelsOnSegment(edge, layoutData) && segment.Length() < size.Width)
      {
        double excess = (size.Width - segment.Length()) * 0.5;
        if (rightwards)
        {
          start -= excess;
        }
        else
        {
          start += excess;
        }
      }
      double firstX = start;
      double secondX = start;
      // Labels are visited forwards when excludeSource equals towardsEnd, and backwards otherwise.
      bool forward = excludeSource && towardsEnd || !excludeSource && !towardsEnd;
      LabelPlacementAlongEdge? lastPlacement = null;
      int index = forward ? 0 : sorted.Length - 1;
      while (forward ? index < sorted.Length : index >= 0)
      {
        LabelLayoutData label = sorted[index];
        PreferredPlacement placement = label.PreferredPlacement;
        if (placement.PlaceAlongEdge() != lastPlacement)
        {
          double x = rightwards ? Math.Max(firstX, secondX) : Math.Min(firstX, secondX);
          secondX = x;
          firstX = x;
          lastPlacement = placement.PlaceAlongEdge();
        }
        if (placement.IsAtSource() != excludeSource)
        {
          double width = label.Width;
          double height = label.Height;
          if (placement.IsLeftOfEdge() || placement.IsRightOfEdge())
          {
            if (this.IsOnFirstSide(placement, direction))
            {
              double x = rightwards ? firstX : firstX - width;
              // First-side labels sit above the line at their edge distance, and second-side
              // labels below it.
              label.SetLocation(x, lineY - height - GetDistanceToEdge(label));
              firstX += (width + labelSpacing) * (rightwards ? 1 : -1);
            }
            else
            {
              double x = rightwards ? secondX : secondX - width;
              label.SetLocation(x, lineY + GetDistanceToEdge(label));
              secondX += (width + labelSpacing) * (rightwards ? 1 : -1);
            }
          }
          else
          {
            double x = rightwards ? Math.Max(firstX, secondX) : Math.Min(firstX, secondX) - width;
            label.SetLocation(x, lineY - height * 0.5);
            x += rightwards ? width + labelSpacing : -labelSpacing;
            firstX = secondX = x;
          }
          if (hasMarker)
          {
            YPoint markerStart = new YPoint(start, lineY);
            markerSupport.AddMarkerPoint(originalEdge, markerStart);
            YPoint markerEnd = new YPoint(rightwards ? Math.Max(firstX, secondX) : Math.Min(firstX, secondX), lineY);
            markerSupport.AddMarkerPoint(originalEdge, markerEnd);
          }
        }
        index += forward ? 1 : -1;
      }
    }

    /// <summary>
    /// The first side holds left-of-edge labels going up or right and right-of-edge labels going
    /// down or left. Centered labels are never on the first side. The placement methods put the
    /// first side at smaller x for vertical segments and above the line for horizontal ones.
    /// </summary>
    private bool IsOnFirstSide(PreferredPlacement placement, Direction direction)
    {
      if (placement.IsLeftOfEdge() && (direction == Direction.Up || direction == Direction.Right))
      {
        return true;
      }
      if (placement.IsRightOfEdge())
      {
        return direction == Direction.Down || direction == Direction.Left;
      }
      return false;
    }

    public virtual bool IsConsiderRightToLeft
    {
      get
      {
        return considerRightToLeft;
      }
      set
      {
        this.considerRightToLeft = value;
      }
    }

    private bool IsPositiveDirection(LineSegment segment)
    {
      if (segment.IsHorizontal())
      {
        return segment.DeltaX() > 0d;
      }
      return segment.DeltaY() > 0d;
    }

    /// <summary>
    /// Derives the orientation flags from the segment's direction.
    /// </summary>
    public virtual YDimension GetLabelSize(LayoutGraph graph, Edge edge, sbyte orientation, double[] sideSizes, LineSegment segment,
                                           ILayoutDataProvider layoutData)
    {
      bool horizontal = segment.IsHorizontal();
      bool positive = this.IsPositiveDirection(segment);
      return this.GetLabelSize(graph, edge, orientation, sideSizes, horizontal, positive, layoutData);
    }

    public virtual YDimension GetLabelSize(LayoutGraph graph, Edge edge, sbyte orientation, double[] sideSizes, bool horizontal,
                                           bool positive, ILayoutDataProvider layoutData)
    {
      return this.GetLabelSize(graph, edge, orientation, sideSizes, horizontal, positive, 0, layoutData);
    }

    /// <summary>
    /// Measures the space the edge's ungrouped labels need on both sides of a segment. filter 0
    /// takes all labels, 2 only target or center labels, and 1 all others. orientation 0 lines
    /// labels up along the segment, and any other value stacks them across it. sideSizes receives
    /// the extent perpendicular to the segment per side. Selected labels also get their preferred
    /// side set and the edge thickness added once.
    /// </summary>
    public virtual YDimension GetLabelSize(LayoutGraph graph, Edge edge, sbyte orientation, double[] sideSizes, bool horizontal,
                                           bool positive, sbyte filter, ILayoutDataProvider layoutData)
    {
      int first = 0;
      int second = 1;
      bool reversed = layoutData.GetEdgeData(edge).IsReversed();
      Direction direction;
      if (horizontal)
      {
        if (reversed)
        {
          direction = positive ? Direction.Left : Direction.Right;
        }
        else
        {
          direction = positive ? Direction.Right : Direction.Left;
        }
      }
      else
      {
        // Vertical segments ignore the reversal flag.
        direction = positive ? Direction.Down : Direction.Up;
      }
      double[] widths = new double[2];
      double[] heights = new double[2];
      LabelLayoutData[] labels = this.GetLabels(graph, edge, false);
      if (labels != null && labels.Length != 0)
      {
        IList<object> selected = new ObjectList();
        for (int i = 0; i < labels.Length; i++)
        {
          LabelLayoutData label = labels[i];
          PreferredPlacement placement = label.PreferredPlacement;
          if (filter == 0
              || (filter == 2 && (placement.IsAtTarget() || placement.IsAtCenter())
                  || filter == 1 && !placement.IsAtTarget() && !placement.IsAtCenter()))
          {
            selected.Add(label);
            if (!adjustedLabels.Contains(label))
            {
              adjustedLabels.Add(label);
              AddEdgeThickness(placement, edge, layoutData);
            }
            modelHandler.SetPreferredSide(graph, label, direction);
          }
        }
        // Reversed order is used only for horizontal segments of reversed edges, matching
        // PlaceLabelsAtHorizontalSegment.
        this.SortLabelList(selected, horizontal && reversed);
        LabelPlacementAlongEdge? lastPlacement = null;
        IObjectIterator it = CollectionUtil.Iterator<object>(selected);
        while (it.HasNext())
        {
          LabelLayoutData label = (LabelLayoutData)it.Next();
          PreferredPlacement placement = label.PreferredPlacement;
          if (placement.PlaceAlongEdge() != lastPlacement)
          {
            if (horizontal)
            {
              // When the along-edge group changes, both sides continue from the longer one, as the
              // placement cursors do.
              widths[first] = widths[second] = Math.Max(widths[first], widths[second]);
            }
            else
            {
              heights[first] = heights[second] = Math.Max(heights[first], heights[second]);
            }
            lastPlacement = placement.PlaceAlongEdge();
          }
          if (placement.IsLeftOfEdge() || placement.IsRightOfEdge())
          {
            int index = this.IsOnFirstSide(placement, direction) ? first : second;
            // With orientation 0, widths grow along the segment, separated by labelSpacing. Edge
            // distance is added to the height for horizontal segments and once to the width for
            // vertical ones.
            if (orientation == 0)
            {
              if (widths[index] > 0d)
              {
                widths[index] += labelSpacing;
              }
              else if (!horizontal)
              {
                widths[index] += GetDistanceToEdge(label);
              }
              widths[index] += label.Width;
              double height = label.Height;
              if (horizontal)
              {
                height += GetDistanceToEdge(label);
              }
              heights[index] = Math.Max(heights[index], height);
            }
            else
            {
              if (heights[index] > 0d)
              {
                heights[index] += labelSpacing;
              }
              else if (horizontal)
              {
                heights[index] += GetDistanceToEdge(label);
              }
              heights[index] += label.Height;
              double width = label.Width;
              if (!horizontal)
              {
                width += GetDistanceToEdge(label);
              }
              widths[index] = Math.Max(widths[index], width);
            }
          }
          else if (orientation == 0)
          {
            // A centered label on a horizontal segment extends both sides along the segment and
            // adds half its height to each side.
            if (horizontal)
            {
              if (widths[first] > 0d)
              {
                widths[first] += labelSpacing;
              }
              if (widths[second] > 0d)
              {
                widths[second] += labelSpacing;
              }
              widths[first] += label.Width;
              widths[second] += label.Width;
              heights[first] = Math.Max(heights[first], label.Height * 0.5);
              heights[second] = Math.Max(heights[second], label.Height * 0.5);
            }
            else
            {
              // On a vertical segment, a centered label adds half its width to each side, plus
              // half a spacing once either side is non-empty.
              double halfWidth = label.Width * 0.5;
              if (widths[first] > 0d || widths[second] > 0d)
              {
                halfWidth += labelSpacing * 0.5;
              }
              widths[first] += halfWidth;
              widths[second] += halfWidth;
              heights[first] = Math.Max(heights[first], label.Height);
              heights[second] = Math.Max(heights[second], label.Height);
            }
          }
          else if (horizontal)
          {
            widths[first] = Math.Max(widths[first], label.Width);
            widths[second] = Math.Max(widths[second], label.Width);
            double halfHeight = label.Height * 0.5;
            if (heights[first] > 0d || heights[second] > 0d)
            {
              halfHeight += labelSpacing / 2d;
            }
            heights[first] += halfHeight;
            heights[second] += halfHeight;
          }
          else
          {
            widths[first] = Math.Max(widths[first], label.Width * 0.5);
            widths[second] = Math.Max(widths[second], label.Width * 0.5);
            if (heights[first] > 0d)
            {
              heights[first] += labelSpacing;
            }
            if (heights[second] > 0d)
            {
              heights[second] += labelSpacing;
            }
            heights[first] += label.Height;
            heights[second] += label.Height;
          }
        }
        // labelDistance pads only extents that are not empty.
        widths[first] += widths[first] != 0d ? labelDistance : 0d;
        widths[second] += widths[second] != 0d ? labelDistance : 0d;
        heights[first] += heights[first] != 0d ? labelDistance : 0d;
        heights[second] += heights[second] != 0d ? labelDistance : 0d;
      }
      bool hasMarker = markerSupport.IsEnabled() && markerSupport.HasMarker(EdgeUtil.GetOriginalEdge(edge, layoutData));
      double totalWidth;
      double totalHeight;
      if (horizontal)
      {
        // Worked case: horizontal, orientation 0, two first-side labels 40 and 30 wide and 10
        // high, spacing 5, distance 2, no edge distance. The first side is 77 wide and 12 high, so
        // the result is 79 by 12 with sideSizes 12 and 0.
        sideSizes[0] = heights[first];
        sideSizes[1] = heights[second];
        totalWidth = Math.Max(widths[first], widths[second]);
        totalWidth += totalWidth != 0d ? labelDistance : 0d;
        if (totalWidth != 0d && hasMarker)
        {
          // A marker adds 30 to the extent along the segment, but only when there are labels.
          totalWidth += 30d;
        }
        totalHeight = heights[first] + heights[second];
      }
      else
      {
        sideSizes[0] = widths[first];
        sideSizes[1] = widths[second];
        totalWidth = widths[first] + widths[second];
        totalHeight = Math.Max(heights[first], heights[second]);
        totalHeight += totalHeight != 0d ? labelDistance : 0d;
        if (totalHeight != 0d && hasMarker)
        {
          totalHeight += 30d;
        }
      }
      return new YDimension(totalWidth, totalHeight);
    }

    /// <summary>
    /// Measures against a unit horizontal segment pointing right and discards the side sizes.
    /// </summary>
    public virtual YDimension GetLabelSize(LayoutGraph graph, Edge edge, sbyte orientation, ILayoutDataProvider layoutData)
    {
      LineSegment segment = new LineSegment(new YPoint(0d, 0d), new YPoint(1d, 0d));
      return this.GetLabelSize(graph, edge, orientation, new double[2], segment, layoutData);
    }

    /// <summary>
    /// Returns the largest width needed by any edge connecting the two nodes within a layer: label
    /// size plus twice the snapped octilinear offset. Returns 0 when either node is null or no edge
    /// connects them.
    /// </summary>
    public virtual double GetRequiredWidth(LayoutGraph graph, ILayoutDataProvider layoutData, Node node1, Node node2)
    {
      double maxWidth = 0d;
      if (node1 != null && node2 != null)
      {
        INodeData nodeData = layoutData.GetNodeData(node1);
        for (IEdgeCursor ec = GetConnectingEdges(node1, node2, layoutData).Edges(); ec.Ok(); ec.Next())
        {
          Edge edge = ec.Edge;
          bool fromFirst;
          // For a side proxy, the direction is judged from the node the proxy stands for.
          if (nodeData.Type == NodeType.SideProxy)
          {
            fromFirst = edge.Source == nodeData.AssociatedNode();
          }
          else
          {
            fromFirst = edge.Source == node1;
          }
          double offset = snapper.Snap(this.GetOctilinearOffset(layoutData, edge));
          double width = this.GetLabelSize(graph, edge, 0, new double[2], true, fromFirst, layoutData).Width + 2d * offset;
          maxWidth = Math.Max(maxWidth, width);
        }
      }
      return maxWidth;
    }

    /// <summary>
    /// Collects the edges joining two nodes in the same layer. There are none when one node is the
    /// other's side proxy. Two proxies share their common edge. A proxy and a node share the
    /// proxy's edge when its end is not on an East or West port. Otherwise the first node's
    /// same-layer edges count: those to the second node's proxy edge, and those to the second node
    /// itself when neither end is on an East or West port.
    /// </summary>
    private static EdgeList GetConnectingEdges(Node node1, Node node2, ILayoutDataProvider layoutData)
    {
      INodeData data1 = layoutData.GetNodeData(node1);
      INodeData data2 = layoutData.GetNodeData(node2);
      EdgeList edges = new EdgeList();
      if (data1.Type == NodeType.SideProxy && data1.AssociatedNode() == node2
          || data2.Type == NodeType.SideProxy && data2.AssociatedNode() == node1)
      {
        return edges;
      }
      if (data1.Type == NodeType.SideProxy)
      {
        if (data2.Type == NodeType.SideProxy)
        {
          if (data1.AssociatedEdge() == data2.AssociatedEdge())
          {
            edges.Add(data1.AssociatedEdge());
          }
          return edges;
        }
        Edge edge = data1.AssociatedEdge();
        bool atSource = data1.AssociatedNode() == edge.Source;
        if (atSource ? edge.Target == node2 : edge.Source == node2)
        {
          IEdgeData edgeData = layoutData.GetEdgeData(edge);
          PortConstraint constraint = atSource ? edgeData.SourcePortConstraint() : edgeData.TargetPortConstraint();
          if (constraint == null || constraint.GetSide() != PortSide.East && constraint.GetSide() != PortSide.West)
          {
            edges.Add(edge);
          }
        }
        return edges;
      }
      for (ListCell cell = data1.FirstSameLayerEdgeCell(); cell != null; cell = cell.Succ())
      {
        Edge edge = (Edge)cell.Info;
        if (data2.Type == NodeType.SideProxy && data2.AssociatedEdge() == edge)
        {
          edges.Add(edge);
          continue;
        }
        IEdgeData edgeData = layoutData.GetEdgeData(edge);
        bool atSource = node1 == edge.Source;
        if (atSource ? edge.Target == node2 : edge.Source == node2)
        {
          PortConstraint farConstraint = atSource ? edgeData.TargetPortConstraint() : edgeData.SourcePortConstraint();
          PortConstraint nearConstraint = atSource ? edgeData.SourcePortConstraint() : edgeData.TargetPortConstraint();
          bool nearFree = nearConstraint == null
                          || nearConstraint.GetSide() != PortSide.East && nearConstraint.GetSide() != PortSide.West;
          bool farFree = farConstraint == null
                         || farConstraint.GetSide() != PortSide.East && farConstraint.GetSide() != PortSide.West;
          if (nearFree && farFree)
          {
            edges.Add(edge);
          }
        }
      }
      return edges;
    }

    /// <summary>
    /// For octilinear routing, the minimum segment length divided by √2, which is the run of a 45°
    /// segment. For example, 20 gives about 14.14. For other routing modes it is 0.
    /// </summary>
    private double GetOctilinearOffset(ILayoutDataProvider layoutData, Edge edge)
    {
      IEdgeData edgeData = layoutData.GetEdgeData(edge);
      if (edgeData.EdgeLayoutDescriptor().RoutingStyle.DefaultRouting() != RoutingMode.Octilinear)
      {
        return 0d;
      }
      return OctilinearUtil.GetMinimumSegmentLength(edgeData) / Sqrt2;
    }

    /// <summary>
    /// Centered labels have no distance. Negative distances count as 0.
    /// </summary>
    internal static double GetDistanceToEdge(LabelLayoutData label)
    {
      PreferredPlacement placement = label.PreferredPlacement;
      if (!placement.IsLeftOfEdge() && !placement.IsRightOfEdge())
      {
        return 0d;
      }
      return Math.Max(0d, placement.GetDistanceToEdge());
    }

    /// <summary>
    /// Maps Anywhere to NoSpecificPlacement so it matches that entry of the stacking order.
    /// </summary>
    private static LabelPlacementAlongEdge GetAlongEdgeKey(PreferredPlacement placement)
    {
      LabelPlacementAlongEdge along = placement.PlaceAlongEdge();
      if (along == LabelPlacementAlongEdge.Anywhere)
      {
        return NoSpecificPlacement;
      }
      return along;
    }

    /// <summary>
    /// The key under which Register stores the instance.
    /// </summary>
    [StaticDpKey]
    private static readonly GraphDpKey<EdgeLabelingSupport> InstanceDpKey =
        new GraphDpKey<EdgeLabelingSupport>(typeof(EdgeLabelingSupport), "EdgeLabelingSupport", "InstanceDpKey");

    /// <summary>
    /// The key under which CreateLabelLayers registers node2LabelMap.
    /// </summary>
    [StaticDpKey]
    internal static readonly NodeDpKey<IList<object>> Node2LabelMapDpKey =
        new NodeDpKey<IList<object>>(typeof(EdgeLabelingSupport), "EdgeLabelingSupport", "Node2LabelMapDpKey");

    private static readonly IComparer<object> DefaultComparer = new LabelComparer(false);
    private static readonly IComparer<object> ReverseComparer = new LabelComparer(true);
    private static readonly double Sqrt2 = Math.Sqrt(2d);

    /// <summary>
    /// Orders labels AtSource first and AtTarget last, with other placements between and comparing
    /// equal to each other. Within the same placement, Primary order hints come before Secondary,
    /// and those before the rest. With reverse set, the operands are swapped, which reverses the
    /// whole order. For example, AtCenter against AtSource gives 1, so the source label sorts
    /// first.
    /// </summary>
    internal sealed class LabelComparer : IComparer<object>
    {
      internal bool reverse;

      internal LabelComparer(bool reverse)
      {
        this.reverse = reverse;
      }

      public int Compare(object o1, object o2)
      {
        PreferredPlacement placement1;
        PreferredPlacement placement2;
        if (reverse)
        {
          placement2 = ((LabelLayoutData)o1).PreferredPlacement;
          placement1 = ((LabelLayoutData)o2).PreferredPlacement;
        }
        else
        {
          placement1 = ((LabelLayoutData)o1).PreferredPlacement;
          placement2 = ((LabelLayoutData)o2).PreferredPlacement;
        }
        LabelOrderHint hint1 = placement1.GetOrderHint();
        LabelOrderHint hint2 = placement2.GetOrderHint();
        LabelPlacementAlongEdge along1 = placement1.PlaceAlongEdge();
        LabelPlacementAlongEdge along2 = placement2.PlaceAlongEdge();
        if (along1 == along2)
        {
          if (hint1 == hint2)
          {
            return 0;
          }
          if (hint1 == LabelOrderHint.Primary)
          {
            return -1;
          }
          if (hint2 == LabelOrderHint.Primary)
          {
            return 1;
          }
          if (hint1 == LabelOrderHint.Secondary)
          {
            return -1;
          }
          if (hint2 == LabelOrderHint.Secondary)
          {
            return 1;
          }
          return 0;
        }
        if (along1 == LabelPlacementAlongEdge.AtSource)
        {
          return -1;
        }
        if (along1 == LabelPlacementAlongEdge.AtTarget)
        {
          return 1;
        }
        if (along2 == LabelPlacementAlongEdge.AtSource)
        {
          return 1;
        }
        if (along2 == LabelPlacementAlongEdge.AtTarget)
        {
          return -1;
        }
        return 0;
      }
    }
  }
}
