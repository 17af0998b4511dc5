/*
 * Computes a full layered layout of a LayoutGraph: it optionally reverses critical edges, assigns
 * nodes to layers (recursively per group, or through ApplyLayout), re-sorts layers by
 * partition-grid rows, then orders nodes within layers, places them and finishes edge routes.
 * LayoutCore builds one shared EdgeAndNodeLookup (itemData), one layer list and one
 * EdgeDummyNodeFactory, and it wires the handler objects into the factory before any stage uses
 * them. The group layering manager is released and re-initialized around steps that resize nodes,
 * hide nodes or swap data providers. maximalDuration is split into time budgets for the layerer,
 * both sequencers, the node placer and the same-layer optimizer. The node maps, edge maps and data
 * providers that the method registers on the graph are disposed or removed in a finally block.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;


namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  public partial class GroupedIncrementalLayerer : MultiStageLayouter {

    /// <summary>
    /// Stages run in a fixed order: layer assignment, layer fix-ups, sequencing, port and label
    /// handling, node placement, then edge restoration and cleanup. Many later stages read state
    /// that earlier stages left in itemData, layers and itemFactory, so calls should not be moved
    /// across those boundaries.
    /// </summary>
    public override void LayoutCore(LayoutGraph graph) {
      if (graph == null) {
        return;
      }
      if (graph.Empty) {
        return;
      }
      // The start time is used later to work out how much of maximalDuration is left for
      // sequencing, node placement and same-layer optimization.
      long startTime = MathUtils.CurrentTimeMillis();
      // Critical edges are only handled when the graph provides this key. They are found on an
      // adapter view, reversed in the real graph for layering, and remembered in reversedEdges so
      // they can be flipped back once layers are assigned.
      IDataAccessor criticalEdges = graph.GetDataProvider(zaldaNia.jalsaTro.Layout.Hierarchic.IncrementalHierarchicLayouter.CriticalEdgeDpKey);
      EdgeList reversedEdges = new EdgeList();
      if (criticalEdges != null) {
        LayoutGraphAdapter algorithmGraph = new LayoutGraphAdapter(graph);
        EdgeList criticalEdgeList = RemoveCriticalEdges(algorithmGraph);
        IEdgeCursor criticalCursor = criticalEdgeList.Edges();
        while (criticalCursor.Ok) {
          // The cursor yields adapter edges, so GetOriginalEdge maps each one back to the
          // LayoutGraph edge that is actually reversed.
          Edge edge = (Edge)algorithmGraph.GetOriginalEdge(criticalCursor.Edge);
          graph.ReverseEdge(edge);
          reversedEdges.Add(edge);
          criticalCursor.Next();
        }
      }
      // These two maps back itemData, the per-node and per-edge lookup that every later stage
      // shares. They are disposed in the finally block.
      IEdgeMap edgeMap = graph.CreateEdgeMap();
      INodeMap nodeMap = graph.CreateNodeMap();
      EdgeAndNodeLookup itemData = new EdgeAndNodeLookup(nodeMap, edgeMap);
      ILayerList layers = CreateDataProvider(itemData);
      IReversalStrategy reversalStrategy = CreatePortConstraintHandler();
      IDataAccessor incrementalHints = GetIncrementalHints(graph);
      IDataAccessor nodeDescriptors = ResolveNodeDescriptors(graph, LookupSwimlaneDescriptor(graph));
      IDataAccessor edgeLabelLayouts = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey);
      // The wrapper and its edge map exist only when edge label layouts are provided. Otherwise
      // both stay null and are passed on as null to the factory, the duplicator and the cleanup
      // code.
      DataProviderWrapper labelLayoutWrapper = null;
      IEdgeMap labelLayoutMap = null;
      if (edgeLabelLayouts != null) {
        labelLayoutMap = graph.CreateEdgeMap();
        labelLayoutWrapper = new DataProviderWrapper(labelLayoutMap, graph, LabelLayoutKeys.EdgeLabelLayoutDpKey);
      }
      // The factory receives its label, port, route, edge, order and group handlers through
      // setters further down, and those setters run before any stage that gets the factory.
      EdgeDummyNodeFactory itemFactory = new EdgeDummyNodeFactory(graph, layers, itemData, reversalStrategy, nodeMap, edgeMap, LookupNodeLayoutDescriptor(graph), LookupEdgeLayoutDescriptor(graph), nodeDescriptors, incrementalHints, labelLayoutMap, labelLayoutWrapper);
      IIncrementalLayerer defaultLayerer = CreateDefaultItemFactory();
      ProcessGroupItems(graph, itemFactory);
      // The two node maps registered under the sequence-constraint keys live for the whole run and
      // are removed and disposed in the finally block.
      INodeMap firstConstraintMap = graph.CreateNodeMap();
      graph.AddDataProvider(SequenceConstraintCalculator.FirstDpKey, firstConstraintMap);
      INodeMap secondConstraintMap = graph.CreateNodeMap();
      graph.AddDataProvider(SequenceConstraintCalculator.SecondDpKey, secondConstraintMap);
      GroupLayeringManager groupManager = CreateGroupingSupport(graph, itemData, nodeDescriptors);
      global::LayerAssigner layerAssigner = CreateLayerAssigner();
      FlatEdgeHandler sameLayerEdgeHandler = CreateSameLayerEdgeSupport(itemData, itemFactory);
      EdgeDuplicator edgeDuplicator = CreateEdgeRouteCalculator();
      GroupEdgeRouter groupEdgeRouter = CreateNodeSequencer();
      EdgeCollector edgeCollector = CreateEdgeCollector();
      GroupedSameLayerSupport groupedSameLayerSupport = CreateGroupedSameLayerSupport(sameLayerEdgeHandler, groupManager);
      ILayerItemPlacer defaultSequencer = CreateDefaultSequencer();
      IIncrementalLayerer layerer = Layerer;
      ILayerItemPlacer sequencer = Sequencer;
      ILayerPlacer nodePlacer = NodePlacer;
      ISequenceCostProvider distanceCalculator = DrawingDistanceCalculator;
      IPlacementStage portAllocator = PortAllocator;
      // Self-loop support is wired into the port allocator only when it is a SelfLoopPortLayouter.
      // Other allocators receive nothing.
      if (portAllocator is SelfLoopPortLayouter) {
        ((SelfLoopPortLayouter)portAllocator).SetSelfLoopPortSupport(sameLayerEdgeHandler);
        ((SelfLoopPortLayouter)portAllocator).SetSelfLoopSupport(layerAssigner);
      }
      IItemPlanner portConstraintOptimizer = PortConstraintOptimizer;
      EdgeLabelOrientationPlacer labelOrientationPlacer = new EdgeLabelOrientationPlacer();
      // Edge descriptors saved here are restored in the finally block around node placement, so
      // that restore only runs when node placement runs.
      labelOrientationPlacer.SaveEdgeDescriptors(graph);
      SwimLaneDistanceHelper orientationHelper = CreateOrientationLayouter(labelOrientationPlacer);
      SwimLaneDistanceHelper.Register(orientationHelper, graph);
      LayerSequenceCalculator sequenceCalculator = CreateLayerSequenceCalculator();
      edgeDuplicator.SetSequenceCalculator(sequenceCalculator);
      itemFactory.SetLabelHandler(groupedSameLayerSupport);
      itemFactory.SetPortHandler(groupEdgeRouter);
      itemFactory.SetRouteHandler(layerAssigner);
      itemFactory.SetEdgeHandler(sameLayerEdgeHandler);
      itemFactory.SetOrderHandler(edgeDuplicator);
      itemFactory.SetGroupHandler(groupManager);
      // Each flag is true only when the property value equals boolean true. A missing property or
      // a value of another type yields false.
      bool considerNodeLabelsForSelfloops = true.Equals(GetProperty("HierarchicLayouter.considerNodeLabelsForSelfloops"));
      bool considerNodeLabelsForDrawing = true.Equals(GetProperty("HierarchicLayouter.considerNodeLabelsForDrawing"));
      bool considerNodeLabelsForRouting = true.Equals(GetProperty("HierarchicLayouter.considerNodeLabelsForRouting"));
      bool automaticEdgeGroupingEnabled = true.Equals(GetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.automaticEdgeGroupingEnabled"));
      bool backloopRoutingEnabled = true.Equals(GetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.backloopRoutingEnabled"));
      bool keepLayeringForGroupsWithSwimlanes = true.Equals(GetProperty("HierarchicLayouter.keepLayeringForGroupsWithSwimlanes"));
      bool stopAfterLayering = true.Equals(GetProperty("HierarchicLayouter.stopAfterLayering"));
      bool stopAfterSequencing = true.Equals(GetProperty("HierarchicLayouter.stopAfterSequencing"));
      object orientationValue = GetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.layoutOrientation");
      // Orientation defaults to 0 and the mirror mask to 4. Each is replaced only when its
      // property value is IConvertible, and both are later handed to backloop routing.
      sbyte layoutOrientation = 0;
      if (orientationValue is IConvertible) {
        layoutOrientation = MathUtils.ToSByte((IConvertible)orientationValue);
      }
      object mirrorMaskValue = GetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.mirrorMask");
      int mirrorMask = 4;
      if (mirrorMaskValue is IConvertible) {
        mirrorMask = MathUtils.ToInt32((IConvertible)mirrorMaskValue);
      }
      // This node map is registered for the duration of the run and is passed to the layerers and
      // to the incremental-change step.
      INodeMap incrementalNodes = graph.CreateNodeMap();
      graph.AddDataProvider(IncrementalNodesDpKey, incrementalNodes);
      // Constant providers return the same groupManager and constraints object for every node
      // lookup.
      graph.AddDataProvider(ContextDpKey, DataProviderFactory.CreateConstantDataProvider(groupManager));
      SequenceConstraints constraints = CreateConstraintProvider(graph);
      graph.AddDataProvider(ConstraintSupportDpKey, DataProviderFactory.CreateConstantDataProvider(constraints));
      // Everything from here runs inside try so that the finally block can tear down providers and
      // maps even if a stage throws.
      try {
        INodeMap groupSizes = MapFactory.CreateHashedNodeMap();
        // When the aspect-ratio layerer and recursive group layering are both enabled, each group
        // node's size is saved in groupSizes and set to 1x1 for layering. The saved sizes are
        // written back right after layer assignment.
        if (isUseAspectRatioLayerer() && isRecursiveGroupLayererEnabled()) {
          GroupHierarchy hierarchy = new GroupHierarchy(graph);
          INodeCursor groupCursor = graph.GetNodeCursor();
          while (groupCursor.Ok) {
            Node node = groupCursor.Node;
            if (hierarchy.IsGroupNode(node)) {
              groupSizes.Set(node, graph.GetSize(node));
              graph.SetSize(node, 1d, 1d);
            }
            groupCursor.Next();
          }
          hierarchy.Dispose();
        }
        groupManager.InitializeGroupLayering();
        layerAssigner.Prepare(graph);
        PartitionGrid grid = PartitionGrid.GetPartitionGrid(graph);
        long layererDuration;
        // The layerer gets 20% of the total budget, and an unlimited budget stays unlimited. For
        // example, a maximalDuration of 10000 gives 2000.
        if (maximalDuration == long.MaxValue) {
          layererDuration = long.MaxValue;
        } else {
          layererDuration = MathUtils.ToLong(maximalDuration * 0.2);
        }
        SetLayererDuration(layerer, layererDuration);
        if (isRecursiveGroupLayererEnabled()) {
          // Multi-row group handling needs both a partition grid and active group layering.
          bool groupLayeringActive = grid != null && groupManager.Active;
          GraphHider hider = null;
          IDataAccessor originalPartitionCells = graph.GetDataProvider(PartitionGrid.PartitionCellDpKey);
          IDataAccessor originalParentNodeIds = graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
          if (groupLayeringActive) {
            // Group layering is released before multi-row groups are hidden and the partition-cell
            // and parent-id providers are replaced. It is then re-initialized so that it works on
            // the altered graph.
            groupManager.ReleaseGroupLayering();
            INodeMap groupParents = MapFactory.CreateHashedNodeMap();
            INodeMap groupCells = MapFactory.CreateHashedNodeMap();
            hider = HideMultiRowGroups(graph, grid, groupParents, groupCells);
            // The replacement partition-cell provider combines the original provider with the
            // cells collected for the hidden groups.
            IDataAccessor partitionCellProvider = new FallbackDataProvider(originalPartitionCells, groupCells);
            graph.AddDataProvider(PartitionGrid.PartitionCellDpKey, partitionCellProvider);
            object marker = new object();
            IDataAccessor parentNodeIdProvider = new ConditionalDataProvider(groupParents, marker, originalParentNodeIds);
            graph.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, parentNodeIdProvider);
            groupManager.InitializeGroupLayering();
          }
          ComponentLayouter componentLayouter = new ComponentLayouter(this, layerer, defaultLayerer, incrementalHints, incrementalNodes, false);
          componentLayouter.AssignLayers(graph, layers, itemData);
          // With the aspect-ratio layerer, group nodes get back their saved sizes between a
          // release and a re-initialization of group layering. Only nodes present in groupSizes
          // are touched. Compaction runs only when the aspect-ratio layerer is off.
          if (isUseAspectRatioLayerer()) {
            groupManager.ReleaseGroupLayering();
            INodeCursor sizeCursor = graph.GetNodeCursor();
            while (sizeCursor.Ok) {
              Node node = sizeCursor.Node;
              if (groupSizes.Get(node) != null) {
                graph.SetSize(node, (Dimension2D)groupSizes.Get(node));
              }
              sizeCursor.Next();
            }
            groupManager.InitializeGroupLayering();
          } else if (isRecursiveGroupLayererCompactionEnabled()) {
            LayerAssigner compactingAssigner = new LayerAssigner();
            compactingAssigner.ApplyIncrementalLayering(graph, layers, itemData);
          }
          // The multi-row group setup is undone: nodes are unhidden and the original providers are
          // put back, again bracketed by release and re-initialization of group layering.
          if (groupLayeringActive) {
            groupManager.ReleaseGroupLayering();
            hider.UnhideAll();
            graph.AddDataProvider(PartitionGrid.PartitionCellDpKey, originalPartitionCells);
            graph.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, originalParentNodeIds);
            groupManager.InitializeGroupLayering();
          }
        } else {
          ApplyLayout(graph, incrementalHints, layerer, layers, itemData, defaultLayerer, incrementalNodes, groupManager);
        }
        // Critical edges get back their original direction only after layering, so the layers
        // already reflect the reversed direction.
        if (criticalEdges != null) {
          IEdgeCursor reversedCursor = reversedEdges.Edges();
          while (reversedCursor.Ok) {
            graph.ReverseEdge(reversedCursor.Edge);
            reversedCursor.Next();
          }
        }
        // AssignRowIndices rebuilds the layer list when grouped partitions exist, so the layers
        // are reset and the sequence calculator is initialized afterward.
        AssignRowIndices(graph, layers);
        groupManager.ResetLayers(layers);
        sequenceCalculator.Initialize(graph, layers, itemData);
        // Empty layers are removed only when neither grouped partitions nor a layer-constraint
        // memento constrain the layering and keepLayeringForGroupsWithSwimlanes is false.
        bool layeringConstrained = PartitionGrid.HasGroupedPartitions(graph) || graph.GetDataProvider(LayerConstraintKeys.LayerConstraintsMementoDpKey) != null;
        if (!layeringConstrained && !keepLayeringForGroupsWithSwimlanes) {
          groupManager.RemoveEmptyLayers(layers);
          groupManager.ResetLayers(layers);
        }
        // Each layer takes the row of the first node that has a partition cell. A layer with no
        // such node inherits the previous layer's row, starting from grid row 0. For example,
        // layers whose rows are found as [none, 2, none] get rows 0, 2 and 2.
        if (grid != null) {
          IDataAccessor partitionCells = graph.GetDataProvider(PartitionGrid.PartitionCellDpKey);
          if (partitionCells != null) {
            LayerRow previousRow = grid.GetRow(0);
            for (int i = 0; i < layers.Size(); i++) {
              ILayer layer = layers.GetRow(i);
              LayerRow row = null;
              INodeCursor layerCursor = layer.List.Nodes();
              while (layerCursor.Ok) {
                SpanningCell cell = (SpanningCell)partitionCells.Get(layerCursor.Node);
                if (cell != null) {
                  row = cell.Row;
                  break;
                }
                layerCursor.Next();
              }
              if (row == null) {
                row = previousRow;
              }
              layer.Row = row;
              previousRow = row;
            }
          }
        }
        groupManager.ApplyPortConstraints(layers, itemFactory);
        groupManager.CollectProxyEdges(graph, itemData);
        // Backloop routing and automatic edge grouping run only when their properties are true.
        // Both work on the layered graph before edges are duplicated.
        if (backloopRoutingEnabled) {
          global::BackloopRoutingSupport.Apply(graph, layers, itemData, itemFactory, layoutOrientation, mirrorMask);
        }
        if (automaticEdgeGroupingEnabled) {
          edgeGroupingSupport.Apply(graph, layers, itemData, itemFactory);
        }
        // The reversal strategy is prepared before edges are duplicated, and group layer changes
        // and port constraints are applied afterward. Group layers are reset after each step that
        // can change them.
        reversalStrategy.Prepare(graph, itemData);
        edgeDuplicator.DuplicateEdges(graph, layers, itemData, itemFactory, labelLayoutMap, labelLayoutWrapper);
        groupManager.ApplyLayerChanges(layers);
        ApplyPortConstraints(portConstraintOptimizer, graph, layers, itemData, itemFactory);
        groupManager.ResetLayers(layers);
        groupedSameLayerSupport.AfterLayering(graph, layers, itemData, itemFactory);
        groupManager.PurgeGroupLayers(layers);
        groupManager.RefreshGroupLayers(layers);
        groupManager.ResetLayers(layers);
        sameLayerEdgeHandler.Prepare(graph);
        groupEdgeRouter.Prepare(graph, layers, itemData, itemFactory);
        groupManager.ApplyNodeData(layers);
        groupManager.ApplyLayerEdges(layers);
        groupManager.ApplyItemFactory(layers, itemFactory);
        groupManager.MapItemsToLayers(layers, itemFactory);
        groupManager.RouteEdgesAroundGroups(layers, layerAssigner);
        int insertedSameLayerEdges;
        // With stopAfterLayering, sequencing is skipped entirely and the count of inserted
        // same-layer edges is 0, so none are reinserted later.
        if (stopAfterLayering) {
          insertedSameLayerEdges = 0;
        } else {
          long sequencingStart = MathUtils.CurrentTimeMillis();
          long sequencingRemaining = maximalDuration - (sequencingStart - startTime);
          long sequencerDuration;
          if (maximalDuration == long.MaxValue) {
            sequencerDuration = long.MaxValue;
          } else {
            // The sequencer gets the larger of 40% of the remaining time and 30% of the total. For
            // example, with 10000 total and 3000 elapsed, 40% of 7000 is 2800 and 30% of 10000 is
            // 3000, so it gets 3000.
            sequencerDuration = MathUtils.ToLong(Math.Max(Math.Floor(sequencingRemaining * 0.4), Math.Floor(maximalDuration * 0.3)));
          }
          SetSequencerDuration(sequencer, sequencerDuration);
          ChangeSet changes = null;
          // Incremental changes are collected only when hint data exists. They are applied after
          // the first sequencing pass, followed by a rebuild of the group layers.
          if (incrementalHints != null) {
            changes = CollectIncrementalChanges(graph, layers, itemData, incrementalHints, groupManager);
          }
          sequencer.AssignLayerCoordinates(graph, layers, itemData, itemFactory);
          groupManager.ComputeLayerPositions(layers);
          sequenceCalculator.Update(graph, layers, itemData);
          if (constraints != null) {
            constraints.Apply(graph, layers, itemData);
          }
          if (changes != null) {
            groupManager.SetVarNodesData(incrementalNodes);
            groupManager.FinalizeLayers();
            ApplyCollectedChanges(changes, incrementalNodes, graph, layers, itemData);
            groupManager.ResetLayers(layers);
            groupManager.ApplyLayerEdges(layers);
            groupManager.ComputeLayerPositions(layers);
          }
          long defaultSequencerDuration;
          if (sequencerDuration == long.MaxValue) {
            defaultSequencerDuration = long.MaxValue;
          } else {
            // The default sequencer gets whatever is left of the sequencer budget, clamped at 0.
            // For example, a budget of 3000 with 1200 already spent leaves 1800.
            defaultSequencerDuration = Math.Max(0L, sequencerDuration - MathUtils.CurrentTimeMillis() + sequencingStart);
          }
          SetSequencerDuration(defaultSequencer, defaultSequencerDuration);
          defaultSequencer.AssignLayerCoordinates(graph, layers, itemData, itemFactory);
          groupManager.RemoveBendNodes(layers);
          // The number of same-layer edges inserted here decides whether they are inserted again
          // after the label and orientation preparation.
          insertedSameLayerEdges = sameLayerEdgeHandler.InsertSameLayerEdges(graph, layers, itemData, itemFactory);
          RunPortConstraintStage(portConstraintOptimizer, graph, layers, itemData, itemFactory);
        }
        // The state returned by Prepare is handed back to Apply after edge routing.
        zaldaNia.jalsaTro.Util.IList routingState = orientationHelper.Prepare(graph, layers, itemData, itemFactory);
        groupManager.InsertLabelsIntoLayers(layers, itemFactory);
        groupManager.SyncLayerCells(layers);
        sequenceCalculator.Update(graph, layers, itemData);
        if (constraints != null) {
          constraints.Apply(graph, layers, itemData);
        }
        // Same-layer edges are taken out so that labels and constraints can be updated without
        // them, and they are put back only if sequencing had inserted any.
        sameLayerEdgeHandler.RemoveSameLayerEdges(graph, layers, itemData, itemFactory);
        if (insertedSameLayerEdges > 0) {
          sameLayerEdgeHandler.InsertSameLayerEdges(graph, layers, itemData, itemFactory);
        }
        groupManager.CleanUpSameLayerEdges(layers);
        sequenceCalculator.Update(graph, layers, itemData);
        if (constraints != null) {
          constraints.Apply(graph, layers, itemData);
        }
        groupManager.ApplyLayerSpacing(layers);
        layerAssigner.Prepare(graph, itemData);
        portAllocator.Run(graph, layers, itemData, itemFactory);
        // Collect runs three times, with codes 1, 2 and 3, each paired with its own node-label
        // property: before layer arrangement, after it, and before same-layer optimization.
        edgeCollector.Collect(graph, itemData, (sbyte)1, considerNodeLabelsForSelfloops);
        layerAssigner.Prepare(graph, layers, itemData);
        nodePlacer.ArrangeLayers(graph, itemData, layers);
        groupedSameLayerSupport.AfterLayerArrangement(graph, layers, itemData, itemFactory);
        edgeCollector.Collect(graph, itemData, (sbyte)2, considerNodeLabelsForDrawing);
        if (!stopAfterLayering && !stopAfterSequencing) {
          distanceCalculator.Initialize(graph, layers, itemData);
          long placementRemaining = maximalDuration - (MathUtils.CurrentTimeMillis() - startTime);
          long placerDuration;
          if (maximalDuration == long.MaxValue) {
            placerDuration = long.MaxValue;
          } else {
            // The placer gets the larger of 70% of the remaining time and 30% of the total, so it
            // can exceed what is left. For example, with 10000 total and 6000 elapsed, 70% of 4000
            // is 2800 and 30% is 3000, so it gets 3000.
            placerDuration = MathUtils.ToLong(Math.Max(Math.Floor(placementRemaining * 0.7), Math.Floor(maximalDuration * 0.3)));
          }
          SetNodePlacerDuration(nodePlacer, placerDuration);
          // The finally block restores the saved edge descriptors and disposes the distance
          // calculator even if placement throws.
          try {
            nodePlacer.ArrangeNodesWithDistances(graph, itemData, layers, distanceCalculator);
          } finally {
            labelOrientationPlacer.RestoreEdgeDescriptors(graph);
            distanceCalculator.Dispose(graph, layers, itemData);
          }
        }
        groupedSameLayerSupport.AfterNodePlacement(graph, layers, itemData, itemFactory);
        if (!stopAfterLayering && !stopAfterSequencing) {
          edgeCollector.Collect(graph, itemData, (sbyte)3, considerNodeLabelsForRouting);
          long sameLayerRemaining = maximalDuration - (MathUtils.CurrentTimeMillis() - startTime);
          long sameLayerDuration;
          if (maximalDuration == long.MaxValue) {
            sameLayerDuration = long.MaxValue;
          } else {
            // The same-layer optimizer gets the larger of the remaining time and 20% of the total.
            // For example, 9500 elapsed of 10000 leaves 500, so it gets 2000. A negative remainder
            // also falls back to 20%.
            sameLayerDuration = MathUtils.ToLong(Math.Max((double)sameLayerRemaining, Math.Floor(maximalDuration * 0.2)));
          }
          SetDuration(groupedSameLayerSupport, sameLayerDuration);
          groupedSameLayerSupport.OptimizeNodePositions(graph, layers, itemData);
        }
        groupedSameLayerSupport.BeforeEdgeRouting(graph, layers, itemData, itemFactory);
        sameLayerEdgeHandler.Restore(graph);
        groupedSameLayerSupport.AfterEdgeRouting(graph, layers, itemData, itemFactory);
        orientationHelper.Apply(graph, layers, itemData, itemFactory, routingState);
        groupManager.ApplyEdgeBindings();
        groupEdgeRouter.Finish(graph, itemData);
        groupManager.RerouteProxyEdges(graph);
        groupedSameLayerSupport.Cleanup(graph, layers, itemData, itemFactory);
        // Duplicates are collected before orientation is restored and post-processing runs, and
        // they are removed only after PostProcess.
        NodeSet duplicates = new NodeSet();
        edgeDuplicator.CollectDuplicates(graph, layers, itemData, duplicates);
        orientationHelper.Restore(graph, layers, itemData);
        PostProcess(graph);
        edgeDuplicator.RemoveDuplicates(graph, itemData, duplicates);
        reversalStrategy.Cleanup(graph, itemData);
        // Group layering is released before groups are aligned and helper nodes and proxies are
        // removed. Layer and sequence indices are written last, on the final layers.
        groupManager.ReleaseGroupLayering();
        groupManager.AlignGroupNodes(layers);
        layerAssigner.Cleanup(graph);
        layerAssigner.Cleanup(graph, layers, itemData);
        groupManager.ReattachEdgeEnds();
        groupManager.RemoveProxyNodes(layers);
        orientationHelper.Finish(graph, layers, itemData);
        AssignLayerIndices(graph, layers);
        AssignSequenceNumbers(graph, layers, itemData);
      } finally {
        if (constraints != null) {
          constraints.Dispose();
        }
        if (groupManager != null) {
          groupManager.Dispose();
        }
        if (edgeDuplicator != null) {
          edgeDuplicator.Release(graph);
        }
        SwimLaneDistanceHelper.Unregister(graph);
        if (labelLayoutWrapper != null) {
          labelLayoutWrapper.Refresh();
          graph.DisposeEdgeMap(labelLayoutMap);
          labelLayoutMap = null;
          labelLayoutWrapper = null;
        }
        graph.DisposeEdgeMap(edgeMap);
        graph.DisposeNodeMap(nodeMap);
        graph.DisposeNodeMap(incrementalNodes);
        graph.RemoveDataProvider(IncrementalNodesDpKey);
        graph.RemoveDataProvider(ConstraintSupportDpKey);
        graph.RemoveDataProvider(ContextDpKey);
        graph.RemoveDataProvider(SequenceConstraintCalculator.FirstDpKey);
        graph.DisposeNodeMap(firstConstraintMap);
        graph.RemoveDataProvider(SequenceConstraintCalculator.SecondDpKey);
        graph.DisposeNodeMap(secondConstraintMap);
      }
    }

    /// <summary>
    /// Acts only when grouped partitions exist. It averages the partition row index of each layer's
    /// nodes, empties the layer list, sorts all nodes with LayerOrderComparer, and then refills the
    /// list with Normal layers, opening a new layer wherever two consecutive sorted nodes compare
    /// unequal.
    /// </summary>
    internal void AssignRowIndices(LayoutGraph graph, ILayerList layers) {
      if (PartitionGrid.HasGroupedPartitions(graph)) {
        IDataAccessor partitionCells = graph.GetDataProvider(PartitionGrid.PartitionCellDpKey);
        INodeMap layerIndices = MapFactory.CreateHashedNodeMap();
        int[] averageRows = new int[layers.Size()];
        int averageRow = 0;
        for (int i = 0; i < layers.Size(); i++) {
          ILayer layer = layers.GetRow(i);
          int count = 0;
          int rowSum = 0;
          INodeCursor nodeCursor = layer.List.Nodes();
          while (nodeCursor.Ok) {
            Node node = nodeCursor.Node;
            // Each node's current layer index is recorded before the layers are cleared, because
            // the comparer needs it.
            layerIndices.SetInt(node, i);
            SpanningCell cell = (SpanningCell)partitionCells.Get(node);
            if (cell != null) {
              rowSum += cell.Row.Index;
              count++;
            }
            nodeCursor.Next();
          }
          if (count > 0) {
            // Integer division truncates the average: rows 1, 2 and 2 give 5 / 3 = 1. A layer with
            // no cell nodes keeps the previous layer's average, starting from 0.
            averageRow = rowSum / count;
          }
          averageRows[i] = averageRow;
        }
        while (layers.Size() > 0) {
          layers.Remove(0);
        }
        Node[] nodes = graph.GetNodeArray();
        LayerOrderComparer comparer = new LayerOrderComparer(partitionCells, layerIndices, averageRows);
        SortHelper.Sort(nodes, comparer);
        int layerIndex = 0;
        // One layer is inserted before the loop, so an empty node array leaves a single empty
        // layer.
        ILayer currentLayer = layers.Insert(LayerItemType.Normal, layerIndex);
        for (int i = 0; i < nodes.Length; i++) {
          Node node = nodes[i];
          // Nodes that compare equal to their predecessor share its layer, so each run of equal
          // nodes becomes one layer.
          if (i > 0 && comparer.Compare(nodes[i - 1], node) != 0) {
            layerIndex++;
            currentLayer = layers.Insert(LayerItemType.Normal, layerIndex);
          }
          currentLayer.Add(node);
        }
      }
    }

    /// <summary>
    /// Only a GroupedSameLayerHandler receives the duration. Any other support ignores it.
    /// </summary>
    private void SetDuration(GroupedSameLayerSupport support, long duration) {
      if (support is GroupedSameLayerHandler) {
        GroupedSameLayerHandler handler = (GroupedSameLayerHandler)support;
        handler.SetMaximalDuration(duration);
      }
    }

    /// <summary>
    /// Unwraps a ComponentwiseLayerer and then a LayererAdapter to reach an AcyclicLayerer. Any
    /// other layerer is left unchanged.
    /// </summary>
    private void SetLayererDuration(IIncrementalLayerer layerer, long duration) {
      object current = layerer;
      if (current is ComponentwiseLayerer) {
        current = ((ComponentwiseLayerer)current).SingleComponentLayerer;
      }
      if (current is LayererAdapter) {
        current = ((LayererAdapter)current).OldLayerer;
      }
      if (current is AcyclicLayerer) {
        ((AcyclicLayerer)current).MaximalDuration = duration;
      }
    }

    /// <summary>
    /// Sets the limit on a CrossingReducer or a DefaultSequencerBuilder. Other sequencers get no
    /// limit.
    /// </summary>
    private void SetSequencerDuration(ILayerItemPlacer sequencer, long duration) {
      if (sequencer is CrossingReducer) {
        ((CrossingReducer)sequencer).MaximalDuration = duration;
        return;
      }
      if (sequencer is DefaultSequencerBuilder) {
        ((DefaultSequencerBuilder)sequencer).SetMaximalDuration(duration);
      }
    }

    /// <summary>
    /// Only a SimplexNodePlacer receives the time limit.
    /// </summary>
    private void SetNodePlacerDuration(ILayerPlacer nodePlacer, long duration) {
      if (nodePlacer is SimplexNodePlacer) {
        ((SimplexNodePlacer)nodePlacer).MaximalDuration = duration;
      }
    }
  }
}
