/*
 * Assigns layers to the nodes of a hierarchic layout that may contain groups and incremental
 * nodes, and provides the overridable hooks that create its helpers and look up its data
 * providers. When group-node edges are handled as edges inside groups, ApplyLayout first hides the
 * edges at group nodes and rewires them to the group content. It then runs the layerer, assigns
 * row indices, places the incremental nodes, and afterwards deletes the helper edges and restores
 * the hidden ones. ApplyPortConstraints sets default south or north port constraints on edges that
 * span layers.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  public partial class GroupedIncrementalLayerer : MultiStageLayouter
  {
    /// <summary>
    /// The two group-edge blocks must stay paired around the layering. The first one creates edges
    /// and hides others, and the second one undoes exactly those edits, using the same lists.
    /// </summary>
    internal void ApplyLayout(LayoutGraph graph, IDataAccessor incrementalHints, IIncrementalLayerer layerer, ILayerList layers, IItemDataProvider itemData, IIncrementalLayerer incrementalLayerer, INodeMap layerIndices, GroupLayeringManager groupLayering)
    {
      // createdEdges and hiddenEdges record every edit made to the graph, so it can be restored.
      // connectingEdges marks each helper edge, so that CollectGroupChanges can tell these edges
      // apart from real ones.
      EdgeList createdEdges = new EdgeList();
      EdgeList hiddenEdges = new EdgeList();
      IEdgeMap connectingEdges = MapFactory.CreateHashedEdgeMap();

      if (isHandleGroupNodeEdgesAsEdgesInsideGroups() && groupLayering != null && groupLayering.Active)
      {
        // Group layering is released while edges are hidden and created, and initialized again
        // afterwards, so that it is set up for the rewired graph.
        groupLayering.ReleaseGroupLayering();
        // Edges between a group and its own content are hidden first. ProcessGroupEdges then only
        // expands the remaining edges at group nodes.
        CollectNodeEdges(graph, hiddenEdges, groupLayering, null);
        ProcessGroupEdges(graph, createdEdges, hiddenEdges, groupLayering, null, connectingEdges);
        groupLayering.InitializeGroupLayering();
      }

      ChangeSet changes = CollectGroupChanges(graph, incrementalHints, groupLayering, connectingEdges);
      INodeMap virtualNodes = MapFactory.CreateHashedNodeMap();

      // The constraint layerer sees the nodes of the change set as visible virtual nodes during
      // AssignLayers. Other layerers instead get the grouping manager through a temporary data
      // provider.
      if (layerer is ConstraintIncrementalLayerer)
      {
        IIterator unhideIterator = changes.NodeBuffer.GetIterator();
        while (unhideIterator.HasNext)
        {
          Node node = (Node) unhideIterator.Next();
          // Each node in the buffer is unhidden and flagged true, so the layerer can take it into
          // account while knowing it is virtual.
          graph.Unhide(node);
          virtualNodes.SetBool(node, true);
        }

        ((ConstraintIncrementalLayerer) layerer).SetVirtualNodeMap(virtualNodes);
        layerer.AssignLayers(graph, layers, itemData);

        IIterator hideIterator = changes.NodeBuffer.GetIterator();
        while (hideIterator.HasNext)
        {
          Node node = (Node) hideIterator.Next();
          // The flag is reset before the node is hidden again, so virtualNodes reads false for
          // every buffered node when it goes on to ProcessIncrementalNodes.
          virtualNodes.SetBool(node, false);
          graph.Hide(node);
        }
      }
      else
      {
        // The constant provider returns groupLayering for every key. It is removed right after
        // AssignLayers, so it does not stay on the graph.
        graph.AddDataProvider("AspectRatioComponentLayerer.GROUPING_SUPPORT", DataProviderFactory.CreateConstantDataProvider(groupLayering));
        layerer.AssignLayers(graph, layers, itemData);
        graph.RemoveDataProvider("AspectRatioComponentLayerer.GROUPING_SUPPORT");
      }

      // Row indices are computed from the layers that were just assigned, before the incremental
      // nodes are inserted into them.
      AssignRowIndices(graph, layers);
      ProcessIncrementalNodes(incrementalLayerer, graph, layers, itemData, changes, layerIndices, virtualNodes);

      if (isHandleGroupNodeEdgesAsEdgesInsideGroups() && groupLayering != null && groupLayering.Active)
      {
        groupLayering.ReleaseGroupLayering();
        // This must come before InitializeGroupLayering, so that the group layering is rebuilt on
        // the graph with its original edges.
        ReplaceEdges(graph, createdEdges, hiddenEdges);
        groupLayering.InitializeGroupLayering();
      }
    }

    /// <summary>
    /// Helper edges are deleted before the hidden originals come back, so the graph never holds
    /// both at once.
    /// </summary>
    private void ReplaceEdges(LayoutGraph graph, EdgeList createdEdges, EdgeList hiddenEdges)
    {
      IEdgeCursor createdCursor = createdEdges.Edges();
      while (createdCursor.Ok)
      {
        Edge createdEdge = createdCursor.Edge;
        graph.RemoveEdge(createdEdge);
        createdCursor.Next();
      }

      IEdgeCursor hiddenCursor = hiddenEdges.Edges();
      while (hiddenCursor.Ok)
      {
        Edge hiddenEdge = hiddenCursor.Edge;
        graph.Unhide(hiddenEdge);
        hiddenCursor.Next();
      }
    }

    /// <summary>
    /// This recurses from the root (a null group) down the group tree, parents before children.
    /// Each edge at a group node, other than a self-loop, is replaced by edges to every descendant
    /// of that group and is then hidden. For example, a group G with descendants a and b and an
    /// in-edge x→G gets x→a and x→b. If the source is a group H with descendants c and d, four
    /// edges are created: c→a, c→b, d→a and d→b.
    /// </summary>
    private void ProcessGroupEdges(LayoutGraph graph, EdgeList createdEdges, EdgeList hiddenEdges, GroupLayeringManager groupLayering, Node group, IEdgeMap connectingEdges)
    {
      // The root has no edges of its own, so only its children are visited.
      if (group != null)
      {
        NodeList descendants = groupLayering.GetDescendants(group);

        // The in-edges are copied into a list first, because the loop hides the edges of this
        // group while it walks over them.
        EdgeList incoming = new EdgeList(group.CreateInEdgeCursor());
        IEdgeCursor inCursor = incoming.Edges();
        while (inCursor.Ok)
        {
          Edge inEdge = inCursor.Edge;
          Node source = inEdge.Source;
          // Self-loops are skipped. They are neither expanded nor hidden.
          if (source != group)
          {
            if (groupLayering.IsGroupNode(source))
            {
              NodeList sourceDescendants = groupLayering.GetDescendants(source);
              INodeCursor sourceCursor = sourceDescendants.Nodes();
              while (sourceCursor.Ok)
              {
                Node sourceDescendant = sourceCursor.Node;
                CreateConnectingEdges(descendants, graph, sourceDescendant, createdEdges, connectingEdges, true);
                sourceCursor.Next();
              }
            }
            else
            {
              CreateConnectingEdges(descendants, graph, source, createdEdges, connectingEdges, true);
            }

            hiddenEdges.Add(inEdge);
            graph.Hide(inEdge);
          }

          inCursor.Next();
        }

        // This mirrors the in-edge pass, with the descendants as sources and the target, or each
        // of its descendants, as the target.
        EdgeList outgoing = new EdgeList(group.CreateOutEdgeCursor());
        IEdgeCursor outCursor = outgoing.Edges();
        while (outCursor.Ok)
        {
          Edge outEdge = outCursor.Edge;
          Node target = outEdge.Target;
          if (target != group)
          {
            if (groupLayering.IsGroupNode(target))
            {
              NodeList targetDescendants = groupLayering.GetDescendants(target);
              INodeCursor targetCursor = targetDescendants.Nodes();
              while (targetCursor.Ok)
              {
                Node targetDescendant = targetCursor.Node;
                CreateConnectingEdges(descendants, graph, targetDescendant, createdEdges, connectingEdges, false);
                targetCursor.Next();
              }
            }
            else
            {
              CreateConnectingEdges(descendants, graph, target, createdEdges, connectingEdges, false);
            }

            hiddenEdges.Add(outEdge);
            graph.Hide(outEdge);
          }

          outCursor.Next();
        }
      }

      // Only child nodes that are groups are visited. Edges of plain nodes are left unchanged.
      INodeCursor childIter = groupLayering.GetChildren(group).Nodes();
      while (childIter.Ok)
      {
        Node child = childIter.Node;
        if (groupLayering.IsGroupNode(child))
        {
          ProcessGroupEdges(graph, createdEdges, hiddenEdges, groupLayering, child, connectingEdges);
        }

        childIter.Next();
      }
    }

    /// <summary>
    /// This recurses over the group tree like ProcessGroupEdges. For every group, it hides each
    /// edge that runs between the group and one of its descendants, or that is a self-loop of the
    /// group, and adds that edge to hiddenEdges.
    /// </summary>
    private void CollectNodeEdges(LayoutGraph graph, EdgeList hiddenEdges, GroupLayeringManager groupLayering, Node group)
    {
      if (group != null)
      {
        ISet successors = CollectDescendantNodes(groupLayering, group);
        // Adding the group itself to the set makes the checks below also catch self-loops.
        successors.Add(group);

        // Matching edges are collected first and hidden in a second loop, so the linked edge list
        // being walked is not changed during the walk.
        EdgeList incomingGroup = new EdgeList();
        Edge groupEdge = group.FirstInEdge;
        while (groupEdge != null)
        {
          if (successors.Contains(groupEdge.Source))
          {
            incomingGroup.Add(groupEdge);
          }

          groupEdge = groupEdge.NextInEdge;
        }

        IEdgeCursor @in = incomingGroup.Edges();
        while (@in.Ok)
        {
          Edge incEdge = @in.Edge;
          hiddenEdges.Add(incEdge);
          graph.Hide(incEdge);
          @in.Next();
        }

        EdgeList outgoingFromGroup = new EdgeList();
        Edge groupEdge1 = group.FirstOutEdge;
        while (groupEdge1 != null)
        {
          if (successors.Contains(groupEdge1.Target))
          {
            outgoingFromGroup.Add(groupEdge1);
          }

          groupEdge1 = groupEdge1.NextOutEdge;
        }

        IEdgeCursor @out = outgoingFromGroup.Edges();
        while (@out.Ok)
        {
          Edge outEdge = @out.Edge;
          hiddenEdges.Add(outEdge);
          graph.Hide(outEdge);
          @out.Next();
        }
      }

      INodeCursor childIter = groupLayering.GetChildren(group).Nodes();
      while (childIter.Ok)
      {
        Node child = childIter.Node;
        if (groupLayering.IsGroupNode(child))
        {
          CollectNodeEdges(graph, hiddenEdges, groupLayering, child);
        }

        childIter.Next();
      }
    }

    private ISet CollectDescendantNodes(GroupLayeringManager groupLayering, Node startNode)
    {
      // It returns null when group layering is inactive. Otherwise, the set is filled by
      // TraverseGroup through a GroupNodeCollector started at startNode.
      if (!groupLayering.Active)
      {
        return null;
      }

      ISet successors = new NodeSet();
      groupLayering.TraverseGroup(startNode, new GroupNodeCollector(startNode, successors));
      return successors;
    }

    /// <summary>
    /// For every node in the list except node itself, one edge is created between node and that
    /// list node. Its direction follows nodeIsSource. The edge is recorded in createdEdges and
    /// flagged true in connectingEdges.
    /// </summary>
    private void CreateConnectingEdges(NodeList nodes, LayoutGraph graph, Node node, EdgeList createdEdges, IEdgeMap connectingEdges, bool nodeIsSource)
    {
      INodeCursor targets = nodes.Nodes();
      while (targets.Ok)
      {
        Node targetNode = targets.Node;
        // This skips creating a self-loop when node is also one of the listed descendants.
        if (targetNode != node)
        {
          Edge copiedEdge;
          if (nodeIsSource)
          {
            copiedEdge = graph.CreateEdge(node, targetNode);
          }
          else
          {
            copiedEdge = graph.CreateEdge(targetNode, node);
          }

          createdEdges.Add(copiedEdge);
          connectingEdges.SetBool(copiedEdge, true);
        }

        targets.Next();
      }
    }

    ///<summary>
    /// Hook for subclassers that creates a <see cref="GroupHierarchy"/> for the given graph, or returns <c>null</c> if the graph is flat.
    ///</summary>
    protected virtual GroupHierarchy CreateGroupingHelper(LayoutGraph graph)
    {
      // GroupHierarchy.IsFlat decides this. No hierarchy is built for a graph without groups.
      if (!GroupHierarchy.IsFlat(graph))
      {
        return new GroupHierarchy(graph);
      }
      return null;
    }

    private IDataAccessor GetIncrementalHints(LayoutGraph graph)
    {
      IDataAccessor incrementalHints = LookupIncrementalHints(graph);
      if (incrementalHints != null)
      {
        // Hints that are found are wrapped in a DataMapWrapper. A graph without the hints provider
        // yields null.
        return new DataMapWrapper(incrementalHints);
      }
      return null;
    }

    /// <summary>
    /// This and the three lookups below read the provider registered under their key. They can be
    /// overridden to take descriptors from elsewhere, and they yield null when none is registered.
    /// </summary>
    protected virtual IDataAccessor LookupIncrementalHints(LayoutGraph graph)
    {
      return graph.GetDataProvider(IncrementalHintsDpKey);
    }

    protected virtual IDataAccessor LookupEdgeLayoutDescriptor(LayoutGraph graph)
    {
      return graph.GetDataProvider(EdgeLayoutDescriptorDpKey);
    }

    protected virtual IDataAccessor LookupNodeLayoutDescriptor(LayoutGraph graph)
    {
      return graph.GetDataProvider(NodeLayoutDescriptorDpKey);
    }

    protected virtual IDataAccessor LookupSwimlaneDescriptor(LayoutGraph graph)
    {
      return graph.GetDataProvider(SwimlaneDescriptorDpKey);
    }

    private IDataAccessor ResolveNodeDescriptors(LayoutGraph graph, IDataAccessor descriptors)
    {
      // A null input stays null.
      if (descriptors == null)
      {
        return null;
      }

      IDataAccessor nodeIdMap = graph.GetDataProvider(GroupingKeys.NodeIdDpKey);
      IDataAccessor parentIdMap = graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
      IDataAccessor groupMap = graph.GetDataProvider(GroupingKeys.GroupDpKey);
      // If any of the node id, parent id or group providers is missing, the descriptors are
      // returned unchanged.
      if (nodeIdMap == null || parentIdMap == null || groupMap == null)
      {
        return descriptors;
      }

      // Components are assigned first. Each node still pending then gets a layer for its lane key,
      // and the node lists are released before the resulting nodeLayers are returned.
      ComponentAssigner assigner = new ComponentAssigner(graph, descriptors, groupMap);
      assigner.AssignComponents(graph, nodeIdMap, parentIdMap);
      INodeCursor nodes = assigner.GetPendingNodes();
      while (nodes.Ok)
      {
        assigner.AssignNodeLayer(nodes.Node, assigner.GetLaneKey(nodes.Node));
        nodes.Next();
      }

      assigner.ReleaseNodeLists(graph);
      return assigner.nodeLayers;
    }

    /// <summary>
    /// This makes the factory create the layout info of every node, and of every edge through the
    /// out-edges of its source, so each edge is visited once. While it does this, the group
    /// provider is temporarily replaced by group ids taken from a fresh GroupHierarchy.
    /// </summary>
    protected virtual void ProcessGroupItems(LayoutGraph graph, ILayeredItemFactory itemFactory)
    {
      GroupHierarchy hierarchy = new GroupHierarchy(graph);
      // The previous provider is kept, so the finally block can restore it even when the factory
      // throws.
      IDataAccessor oldGroupMap = graph.GetDataProvider(GroupingKeys.GroupDpKey);
      DataAccessor groupIds = new GroupIdProvider(hierarchy);
      graph.AddDataProvider(GroupingKeys.GroupDpKey, groupIds);
      try
      {
        INodeCursor nodes = graph.CreateNodeCursor();
        while (nodes.Ok)
        {
          Node node = nodes.Node;
          itemFactory.GetNodeInfo(node);
          for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
          {
            itemFactory.GetEdgeLayoutInfo(edge);
          }
          nodes.Next();
        }
      }
      finally
      {
        // If no provider was registered before, the temporary one is removed instead of being
        // replaced. The hierarchy is disposed in both cases.
        if (oldGroupMap == null)
        {
          graph.RemoveDataProvider(GroupingKeys.GroupDpKey);
        }
        else
        {
          graph.AddDataProvider(GroupingKeys.GroupDpKey, oldGroupMap);
        }
        hierarchy.Dispose();
      }
    }

    protected virtual ILayerItemPlacer CreateDefaultSequencer()
    {
      DefaultSequencerBuilder sequencer = new DefaultSequencerBuilder();
      // The sequencer gets the shared properties of this layouter. The same applies to the
      // flat-edge and grouped same-layer handlers below.
      sequencer.SetProperties(properties);
      return sequencer;
    }

    protected virtual ILayerList CreateDataProvider(IItemDataProvider ldp)
    {
      return new LayerSequence(ldp);
    }

    internal virtual global::LayerAssigner CreateLayerAssigner()
    {
      return new global::LayerAssigner();
    }

    internal virtual FlatEdgeHandler CreateSameLayerEdgeSupport(IItemDataProvider layoutDataProvider, ILayeredItemFactory itemFactory)
    {
      FlatEdgeHandler instance = new FlatEdgeHandler(layoutDataProvider, itemFactory);
      instance.SetProperties(properties);
      return instance;
    }

    /// <summary>
    /// Hook that allows for customized creation of the grouping support during incremental layout.
    /// </summary>
    /// <param name="graph">
    /// The graph that is laid out which carries grouping information.
    /// </param>
    /// <param name="layoutDataProvider">
    /// The provider used by the algorithm.
    /// </param>
    /// <param name="swimlaneDescriptors">
    /// The descriptor for the swimlanes.
    /// </param>
    /// <returns>A configured instance of <see cref="GroupLayeringManager"/>.</returns>
    internal virtual GroupLayeringManager CreateGroupingSupport(LayoutGraph graph, IItemDataProvider layoutDataProvider, IDataAccessor swimlaneDescriptors)
    {
      GroupLayeringManager groupingSupport = new GroupLayeringManager(graph, layoutDataProvider, swimlaneDescriptors);

      object value = GetProperty("GroupingSupport.minimumGroupDistance");

      // Only IConvertible values are converted to the minimum group distance. A missing value, or
      // one of any other type, leaves the manager's default in place.
      if (value is IConvertible)
      {
        groupingSupport.MinimumGroupDistance = MathUtils.ToDouble((IConvertible) value);
      }

      return groupingSupport;
    }

    internal virtual EdgeCollector CreateEdgeCollector()
    {
      return new EdgeCollector();
    }

    internal virtual SwimLaneDistanceHelper CreateOrientationLayouter(EdgeLabelOrientationPlacer orietationSupport)
    {
      return new SwimLaneDistanceHelper(orietationSupport);
    }

    internal virtual LayerSequenceCalculator CreateLayerSequenceCalculator()
    {
      return new LayerSequenceCalculator();
    }

    internal virtual SequenceConstraints CreateConstraintProvider(LayoutGraph graph)
    {
      // Without a factory registered under the sequence-constraint key, no constraint provider is
      // created.
      if (graph.GetDataProvider(SequenceConstraintKeys.FactoryDpKey) == null)
      {
        return null;
      }

      // true.Equals is true only for a boxed boolean true. A string such as "true", or a missing
      // property, gives false.
      bool keepInterGroupConstraints = true.Equals(GetProperty("HierarchicLayouter.keepInterGroupConstraints"));
      return new InterGroupConstraintProvider(keepInterGroupConstraints);
    }

    internal virtual GroupedSameLayerSupport CreateGroupedSameLayerSupport(FlatEdgeHandler sameLayerEdgeSupport, GroupLayeringManager groupingSupport)
    {
      GroupedSameLayerHandler handler = new GroupedSameLayerHandler(sameLayerEdgeSupport, groupingSupport);
      handler.SetProperties(properties);
      return handler;
    }

    /// <summary>
    /// Hook that creates the layerer used by default: a <see cref="ConstraintIncrementalLayerer"/>
    /// that wraps a <see cref="TopologicalLayerer"/>, i.e. a topology-based ranking is computed.
    /// </summary>
    protected virtual IIncrementalLayerer CreateDefaultItemFactory()
    {
      return new ConstraintIncrementalLayerer(new TopologicalLayerer());
    }

    internal virtual EdgeDuplicator CreateEdgeRouteCalculator()
    {
      return new EdgeDuplicator();
    }

    internal virtual GroupEdgeRouter CreateNodeSequencer()
    {
      return new GroupEdgeRouter();
    }

    protected virtual IReversalStrategy CreatePortConstraintHandler()
    {
      return new EdgeReverser();
    }

    /// <summary>
    /// When a planner is given, it places its items first. After that, every edge that spans layers
    /// gets a default south or north constraint at each end that has none of its own.
    /// </summary>
    private static void ApplyPortConstraints(IItemPlanner planner, LayoutGraph graph, ILayerList layers, IItemDataProvider itemData, ILayeredItemFactory itemFactory)
    {
      if (planner != null)
      {
        planner.PlaceItems(graph, layers, itemData, itemFactory);
      }
      PortConstraint availableAtSource = PortConstraint.Create(SideDirection.South, true);
      PortConstraint availableAtTarget = PortConstraint.Create(SideDirection.North, true);
      PortConstraint preferredAtSource = PortConstraint.Create(SideDirection.South, false);
      PortConstraint preferredAtTarget = PortConstraint.Create(SideDirection.North, false);
      IEdgeCursor edges = graph.CreateEdgeCursor();
      while (edges.Ok)
      {
        Edge edge = edges.Edge;
        IEdgeData edgeData = itemData.GetEdgeData(edge);
        INodeInfo sourceData = itemData.GetNodeData(edge.Source);
        INodeInfo targetData = itemData.GetNodeData(edge.Target);
        // For example, an edge from layer 2 to layer 5 has a delta of 3. Its source gets South and
        // its target gets North. An edge from layer 5 to layer 2 gets the reverse.
        int layerDelta = targetData.Layer - sourceData.Layer;
        // Edges within one layer get no default constraint.
        if (layerDelta != 0)
        {
          HierarchicIncrementalSettings descriptor = edgeData.Layers;
          // The source end is set only for a normal node that has no node port candidate set, no
          // candidates in effect, and port optimization off. Its existing constraint must also be
          // absent or allow any side.
          if (sourceData.Type == NodeKind.Normal && !HasNodeDescriptor(edge.Source))
          {
            if (edgeData.SourceCandidates == null || planner == null)
            {
              if (descriptor == null || !descriptor.SourcePortOptimizationEnabled)
              {
                if (edgeData.Spc == null || edgeData.Spc.AtAnySide)
                {
                  // A strong existing constraint gets the constraint created with true, and
                  // otherwise the one created with false, on the side facing the other layer.
                  if (edgeData.Spc != null && edgeData.Spc.Strong)
                  {
                    itemFactory.SetPortConstraint(edge, true, layerDelta > 0 ? availableAtSource : availableAtTarget);
                  }
                  else
                  {
                    itemFactory.SetPortConstraint(edge, true, layerDelta > 0 ? preferredAtSource : preferredAtTarget);
                  }
                }
              }
            }
          }
          // The target end follows the same rules with the target data. Its sides are swapped
          // relative to the source end.
          if (targetData.Type == NodeKind.Normal && (edgeData.TargetCandidates == null || planner == null) && !HasNodeDescriptor(edge.Target) && (descriptor == null || !descriptor.TargetPortOptimizationEnabled))
          {
            if (edgeData.Tpc == null || edgeData.Tpc.AtAnySide)
            {
              if (edgeData.Tpc != null && edgeData.Tpc.Strong)
              {
                itemFactory.SetPortConstraint(edge, false, layerDelta > 0 ? availableAtTarget : availableAtSource);
              }
              else
              {
                itemFactory.SetPortConstraint(edge, false, layerDelta > 0 ? preferredAtTarget : preferredAtSource);
              }
            }
          }
        }
        edges.Next();
      }
    }

    /// <summary>
    /// This is true when the graph of the node has a port candidate set provider that returns a
    /// non-null value for this node.
    /// </summary>
    private static bool HasNodeDescriptor(Node node)
    {
      IDataAccessor descriptors = node.Graph.GetDataProvider(PortCandidateSet.NodeDpKey);
      return descriptors != null && descriptors.Get(node) != null;
    }

    /// <summary>
    /// The planner's items are removed only when a planner exists. Otherwise, nothing is done.
    /// </summary>
    private void RunPortConstraintStage(IItemPlanner planner, LayoutGraph graph, ILayerList layers, IItemDataProvider itemData, ILayeredItemFactory itemFactory)
    {
      if (planner != null)
      {
        planner.RemoveItems(graph, layers, itemData, itemFactory);
      }
    }
  }
}
