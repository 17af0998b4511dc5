/*
 * Runs a hierarchic layout over a LayoutGraph as one fixed chain of stages: layer assignment,
 * sorting within layers, node placement and edge routing, with lane, label, port and component
 * helpers called between them. The helpers share state through itemInfo, layers, dataProvider and
 * laneManager, and are attached to dataProvider before any stage runs. Later calls read what
 * earlier ones wrote, so the order of calls is significant. The time budget maximalDuration is
 * split between layering, sorting, placement and routing. The Set...MaximalDuration helpers pass
 * each share only to the stage types that accept a limit. AssignRowsToNodes rebuilds the layer
 * list so that layers follow the rows of partition cells.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  using System;
  using zaldaNia.jalsaTro.Algorithms.Util;
  using zaldaNia.jalsaTro.Algorithms;
  using zaldaNia.jalsaTro.Algorithms.Geometry;
  using zaldaNia.jalsaTro.Layout;
  using zaldaNia.jalsaTro.Layout.Grouping;

  public partial class GraphElementDataFactory : IncrementalLayouterBase
  {
    /// <summary>
    /// Data maps and providers are registered on the graph before the try block. The finally block
    /// unregisters and releases those keys and maps, even when a stage throws.
    /// </summary>
    public override void DoLayout(LayoutGraph graph)
    {
      // A null or empty graph returns before anything is registered, so no cleanup is needed on
      // these paths.
      if(graph == null)
      {
        return;
      }
      if(graph.Empty)
      {
        return;
      }

      // Taken before any work, so each later budget subtracts all time spent since this point.
      long startTime = TimeSource.d();
      IDataMapReader criticalEdges = graph.jhnrddgjtljrbas(CriticalEdgeKeys.CriticalEdgeDpKey);
      EdgeList removedEdges = new EdgeList();
      // Only runs when a provider is registered under CriticalEdgeDpKey. Edges chosen on the
      // mirror graph are mapped back to their original edges and passed to graph.ckhdfokdsso. They
      // are kept in removedEdges so the same edges can be passed to that call again once layering
      // is done.
      if(criticalEdges != null)
      {
        MirrorGraph mirrorGraph = new MirrorGraph(graph);
        EdgeList mirroredEdges = a(mirrorGraph);
        IEdgeCursor edgeCursor = mirroredEdges.Edges();
        while(edgeCursor.IsValid)
        {
          Edge originalEdge = (Edge)mirrorGraph.GetOriginalEdge(edgeCursor.Edge);
          graph.ckhdfokdsso(originalEdge);
          removedEdges.Add((object)originalEdge);
          edgeCursor.Next();
        }
      }

      // Both maps feed itemInfo and dataProvider, and are handed back to the graph in the finally
      // block.
      IEdgeMap edgeMap = graph.oimdrdfneblet();
      INodeMap nodeMap = graph.offdnherdbpbh();
      IIncrementalItemInfoProvider itemInfo = new LayoutContextFactory(nodeMap, edgeMap);
      ILayerList layers = secdmdnebstj(itemInfo);
      IEdgeReverser edgeReverser = ncfrqetfirdplgklad();
      IDataMapReader hintProvider = eogktagmqirdrnelfto(graph);
      IDataMapReader laneData = this.a(graph, oetadidksokeliperigabl(graph));
      // Collects the graph, layer list, maps, lane data and hints. The helper objects are attached
      // below before any stage reads them.
      ElementDataProvider dataProvider = new ElementDataProvider(graph, layers, itemInfo, edgeReverser, nodeMap, edgeMap, mpikqknkqejtjtosbdtjfgnh(graph), afpptmseodlceddjfsjslkob(graph), laneData, hintProvider);
      ISequenceOptimizer sequenceOptimizer = ooebajoekpbrqnjgcpgbieor();
      hnesrpsfqgcidm(graph, dataProvider);
      // Two node maps are registered under the ComponentDistanceCalculator keys. The finally block
      // removes both keys and releases both maps.
      INodeMap firstDistanceMap = graph.offdnherdbpbh();
      graph.dfkdnmlkqegqlma(ComponentDistanceCalculator.a, firstDistanceMap);
      INodeMap secondDistanceMap = graph.offdnherdbpbh();
      graph.dfkdnmlkqegqlma(ComponentDistanceCalculator.b, secondDistanceMap);
      LaneManager laneManager = tipatbnjccmnndcbfdlpm(graph, itemInfo, laneData);
      ChildGraphState childGraphState = kmebelhdntnqcacfejena();
      ComponentSequencer componentSequencer = irmilimcpdcbramjcihpqhgsnb(itemInfo, dataProvider);
      LayerInfo layerInfo = kpeetrjgtgeforhqfnnihg();
      LabelPlacer labelPlacer = ciafrlhferhosmfkfa();
      SpacingCalculator spacingCalculator = arqjbefeisbcrjeopliipfk();
      LayererAdapter layererAdapter = smrdqidloclmgngm(componentSequencer, laneManager);
      ILayerAssignmentStage secondarySequencer = laopitbpjkonipmeangkrnqflptn();
      ISequenceOptimizer layerer = Layerer;
      ILayerAssignmentStage sequencer = Sequencer;
      ILayeringStrategy nodePlacer = NodePlacer;
      IDrawingDistanceCalculator distanceCalculator = DrawingDistanceCalculator;
      ILayerOrderingStage portAllocator = PortAllocator;
      // Only a DefaultPortAllocator receives the component sequencer and child graph state. Any
      // other allocator runs without them.
      if(portAllocator is DefaultPortAllocator)
      {
        ((DefaultPortAllocator)portAllocator).rctspmbhaflfomnlhmhhenb(componentSequencer);
        ((DefaultPortAllocator)portAllocator).gllffrhjkilbnrjker(childGraphState);
      }

      IIncrementalLayerStage portConstraintOptimizer = PortConstraintOptimizer;
      RoutingAssigner routingAssigner = rjpenpckosqgstssrpfolssdb();
      RoutingAssigner.a(routingAssigner, (Graph)graph);
      SequenceRouter sequenceRouter = sokmdorphtaghmqnphebk();
      layerInfo.a(sequenceRouter);
      dataProvider.a(layererAdapter);
      dataProvider.a(labelPlacer);
      dataProvider.a(childGraphState);
      dataProvider.a(componentSequencer);
      dataProvider.a(layerInfo);
      dataProvider.a(laneManager);
      // Each flag is true only when the lookup returns a boxed true. Null, a string, or any other
      // value yields false.
      bool considerNodeLabelsForSelfloops = true.Equals(pdgrthmplfirmqirqsqe("HierarchicLayouter.considerNodeLabelsForSelfloops"));
      bool considerNodeLabelsForDrawing = true.Equals(pdgrthmplfirmqirqsqe("HierarchicLayouter.considerNodeLabelsForDrawing"));
      bool considerNodeLabelsForRouting = true.Equals(pdgrthmplfirmqirqsqe("HierarchicLayouter.considerNodeLabelsForRouting"));
      bool automaticEdgeGrouping = true.Equals(pdgrthmplfirmqirqsqe("y.layout.hierarchic.incremental.HierarchicLayouter.automaticEdgeGroupingEnabled"));
      bool backloopRouting = true.Equals(pdgrthmplfirmqirqsqe("y.layout.hierarchic.incremental.HierarchicLayouter.backloopRoutingEnabled"));
      bool keepLayeringForGroupsWithSwimlanes = true.Equals(pdgrthmplfirmqirqsqe("HierarchicLayouter.keepLayeringForGroupsWithSwimlanes"));
      bool stopAfterLayering = true.Equals(pdgrthmplfirmqirqsqe("HierarchicLayouter.stopAfterLayering"));
      bool stopAfterSequencing = true.Equals(pdgrthmplfirmqirqsqe("HierarchicLayouter.stopAfterSequencing"));
      // These three keys are removed in the finally block. constraintChecker may be null, so each
      // use below checks for it.
      INodeMap incrementalNodes = graph.offdnherdbpbh();
      graph.dfkdnmlkqegqlma(IncrementalNodesDpKey, incrementalNodes);
      graph.dfkdnmlkqegqlma(LayouterDataDpKey, aeisclmcjdpng.shhrhmgqnnnbcgcnpdtfrrefjl(laneManager));
      ConstraintChecker constraintChecker = npensaksggstkcimslltlsh(graph);
      graph.dfkdnmlkqegqlma(PreparedDataDpKey, aeisclmcjdpng.shhrhmgqnnnbcgcnpdtfrrefjl(constraintChecker));

      try
      {
        INodeMap groupSizes = nfts.sbeagdkoejkioooifkn();
        // Applies only when both a() and e() hold. Each group node's size is saved in groupSizes
        // before it is set to 1 by 1. The sizes are written back after the grouping stage, which
        // also runs only when e() holds.
        if(this.a() && this.e())
        {
          // shrink group nodes while layering, their sizes are restored afterwards
          GroupHierarchy hierarchy = new GroupHierarchy(graph);
          INodeCursor groupCursor = graph.khrgpfroknjss();
          while(groupCursor.IsValid)
          {
            Node node = groupCursor.Node;
            if(hierarchy.IsGroupNode(node))
            {
              groupSizes.Set(node, graph.dnkrasl(node));
              graph.ngffehq(node, 1d, 1d);
            }
            groupCursor.Next();
          }
          hierarchy.Dispose();
        }

        laneManager.loqrqqahfkitdn();
        childGraphState.a(graph);
        GroupPartitioner partitioner = GroupPartitioner.gsjckjnnjlmblflr(graph);
        long layererDuration;
        // An unbounded budget stays unbounded. Otherwise layering gets 20 percent, so a budget of
        // 10000 yields 2000 before TimeSource.c is applied.
        if(maximalDuration == long.MaxValue)
        {
          layererDuration = long.MaxValue;
        }
        else
        {
          layererDuration = TimeSource.c(maximalDuration * 0.2);
        }
        SetLayererChainMaximalDuration(layerer, layererDuration);
        // Without e(), layering goes through this.a directly. With e(), it goes through
        // GroupingStage, optionally with remapped partition data.
        if(!this.e())
        {
          this.a(graph, hintProvider, layerer, layers, itemInfo, sequenceOptimizer, incrementalNodes, laneManager);
        }
        else
        {
          // Lanes need both a partitioner and an active laneManager. Only in that case are the
          // cell and parent-id providers swapped for mappers, and restorer is assigned.
          bool hasActiveLanes = partitioner != null && laneManager.Active;
          rraifosapk restorer = null;
          IDataMapReader originalCellProvider = graph.jhnrddgjtljrbas(GroupPartitioner.PartitionCellDpKey);
          IDataMapReader originalParentProvider = graph.jhnrddgjtljrbas(GroupingKeys.ParentNodeIdDpKey);
          if(hasActiveLanes)
          {
            // Each change to graph data here is bracketed by laneManager.hclobgqqceptditt before
            // and laneManager.loqrqqahfkitdn after. The same pattern repeats further down.
            laneManager.hclobgqqceptditt();
            INodeMap parentIds = nfts.sbeagdkoejkioooifkn();
            INodeMap cellIds = nfts.sbeagdkoejkioooifkn();
            restorer = this.a(graph, partitioner, parentIds, cellIds);
            IDataMapReader cellMapper = new PartitionCellDataMapper(originalCellProvider, cellIds);
            graph.dfkdnmlkqegqlma(GroupPartitioner.PartitionCellDpKey, cellMapper);
            // A fresh object, so it cannot equal any existing parent id.
            object rootId = new object();
            IDataMapReader parentMapper = new ParentNodeIdMapper(parentIds, rootId, originalParentProvider);
            graph.dfkdnmlkqegqlma(GroupingKeys.ParentNodeIdDpKey, parentMapper);
            laneManager.loqrqqahfkitdn();
          }
          GroupingStage groupingStage = new GroupingStage(this, layerer, sequenceOptimizer, hintProvider, incrementalNodes, false);
          groupingStage.ApplyLayering(graph, layers, itemInfo);
          // Group sizes saved before layering are written back only for nodes that have an entry
          // in groupSizes.
          if(this.a())
          {
            laneManager.hclobgqqceptditt();
            INodeCursor nodeCursor = graph.khrgpfroknjss();
            while(nodeCursor.IsValid)
            {
              Node node = nodeCursor.Node;
              if(groupSizes.Get(node) != null)
              {
                graph.ngffehq(node, (Size2D)groupSizes.Get(node));
              }
              nodeCursor.Next();
            }
            laneManager.loqrqqahfkitdn();
          }
          else if(this.b())
          {
            EdgeGrouper edgeGrouper = new EdgeGrouper();
            edgeGrouper.a(graph, layers, itemInfo);
          }
          // Same condition as the swap above, so restorer is non-null here. Both original
          // providers are registered again, even if they were null.
          if(hasActiveLanes)
          {
            laneManager.hclobgqqceptditt();
            restorer.dhddtjghd();
            graph.dfkdnmlkqegqlma(GroupPartitioner.PartitionCellDpKey, originalCellProvider);
            graph.dfkdnmlkqegqlma(GroupingKeys.ParentNodeIdDpKey, originalParentProvider);
            laneManager.loqrqqahfkitdn();
          }
        }

        // The same edges are passed to graph.ckhdfokdsso a second time, after layering and before
        // rows and sorting.
        if(criticalEdges != null)
        {
          IEdgeCursor removedCursor = removedEdges.Edges();
          while(removedCursor.IsValid)
          {
            graph.ckhdfokdsso(removedCursor.Edge);
            removedCursor.Next();
          }
        }

        // When partition data is present, this may replace the whole layer list, so it runs before
        // anything reads the layers.
        AssignRowsToNodes(graph, layers);
        laneManager.koqaaekdlhjnmkrbtrbofthd(layers);
        sequenceRouter.b(graph, layers, itemInfo);
        // Layer constraints count as present when the partitioner check succeeds or a memento
        // provider is registered. Only when they are absent and keepLayeringForGroupsWithSwimlanes
        // is off does laneManager.hrnhmmgjohdcgadggmr reshape the layers.
        bool hasLayerConstraints;
        if(GroupPartitioner.mcegietodgjrecfekmctttdmb(graph))
        {
          hasLayerConstraints = true;
        }
        else
        {
          hasLayerConstraints = graph.jhnrddgjtljrbas(LayerConstraintKeys.LayerConstraintsMementoDpKey) != null;
        }
        if(!hasLayerConstraints && !keepLayeringForGroupsWithSwimlanes)
        {
          laneManager.hrnhmmgjohdcgadggmr(layers);
          laneManager.koqaaekdlhjnmkrbtrbofthd(layers);
        }
        if(partitioner != null)
        {
          IDataMapReader cellProvider = graph.jhnrddgjtljrbas(GroupPartitioner.PartitionCellDpKey);
          if(cellProvider != null)
          {
            // every layer takes the row of its first node with a cell, or the row of the previous layer
            LayerRow previousRow = partitioner.klqanm(0);
            for(int i = 0; i < layers.Size(); i++)
            {
              ILayerItem layer = layers.qnbifmke(i);
              LayerRow row = null;
              INodeCursor layerNodes = layer.List.Nodes();
              while(layerNodes.IsValid)
              {
                PartitionCell cell = (PartitionCell)cellProvider.Get(layerNodes.Node);
                if(cell != null)
                {
                  row = cell.Row;
                  break;
                }
                layerNodes.Next();
              }
              if(row == null)
              {
                row = previousRow;
              }
              layer.Row = row;
              previousRow = row;
            }
          }
        }

        laneManager.fqjjicftrpetnbrofojocfiemq(layers, dataProvider);
        laneManager.nkikmjscapkrrkbfnpmqbqekqkbl(graph, itemInfo);
        // Optional stages gated by the property flags read above.
        if(backloopRouting)
        {
          global::ae.a(graph, layers, itemInfo, dataProvider);
        }
        if(automaticEdgeGrouping)
        {
          ck.a(graph, layers, itemInfo, dataProvider);
        }
        // edgeReverser.misoenacefbgpo runs here, and edgeReverser.erkggotbqcikmpkbbefrd runs near
        // the end. The stages in between see the graph as it stands after the first call.
        edgeReverser.misoenacefbgpo(graph, itemInfo);
        layerInfo.a(graph, layers, itemInfo, dataProvider);
        b(portConstraintOptimizer, graph, layers, itemInfo, dataProvider);
        laneManager.koqaaekdlhjnmkrbtrbofthd(layers);
        layererAdapter.d6(graph, layers, itemInfo, dataProvider);
        laneManager.ngrbjapthggeeqkijdmnkmotbaaib(layers);
        laneManager.jltigtirihbohgneeepnadlhfmimsaqhofs(layers);
        laneManager.leiglsjppqtcceddnptetjpaengt(layers);
        laneManager.koqaaekdlhjnmkrbtrbofthd(layers);
        componentSequencer.a(graph);
        labelPlacer.a(graph, layers, itemInfo, dataProvider);
        laneManager.fakhfhasaollhoektpk(layers);
        laneManager.oeketooagomoshachodseo(layers);
        laneManager.aeeclattjaiabsgagpdbd(layers, dataProvider);
        laneManager.jihtrranejtrdgfbajlrc(layers, dataProvider);
        laneManager.krjcipciaqlrqdrppgligacrgbmrnfojpomkgpqjpnfelpasgjprtafrpt(layers, childGraphState);

        int componentCount;
        // With stopAfterLayering, all sorting is skipped. componentCount is then 0, so the second
        // componentSequencer.a call below is also skipped.
        if(stopAfterLayering)
        {
          componentCount = 0;
        }
        else
        {
          long sequencingStart = TimeSource.d();
          // The sorter gets the larger of 40 percent of what remains and 30 percent of the whole.
          // With a budget of 10000: 2500 elapsed gives max(3000, 3000); 6000 elapsed gives
          // max(1600, 3000) = 3000. Even an overrun budget still gives 3000.
          long sequencingRemaining = maximalDuration - (sequencingStart - startTime);
          long sequencerDuration;
          if(maximalDuration == long.MaxValue)
          {
            sequencerDuration = long.MaxValue;
          }
          else
          {
            sequencerDuration = TimeSource.c(Math.Max(Math.Floor(sequencingRemaining * 0.4), Math.Floor(maximalDuration * 0.3)));
          }
          SetSequencerMaximalDuration(sequencer, sequencerDuration);
          LayerSetup layerSetup = null;
          // layerSetup exists only with a hint provider, and is applied only after the first sort.
          if(hintProvider != null)
          {
            layerSetup = this.a(graph, layers, itemInfo, hintProvider, laneManager);
          }
          sequencer.SortLayers(graph, layers, itemInfo, dataProvider);
          laneManager.itppejnkomnodrhtfsoom(layers);
          sequenceRouter.a(graph, layers, itemInfo);
          // constraintChecker.fl follows each of the three sequenceRouter.a calls, so constraints
          // are checked against the newest order.
          if(constraintChecker != null)
          {
            constraintChecker.fl(graph, layers, itemInfo);
          }
          if(layerSetup != null)
          {
            laneManager.mclrsiqifjbls(incrementalNodes);
            laneManager.actlrcqgmbloellcmknmfajpc();
            this.a(layerSetup, (IDataSetter)incrementalNodes, graph, layers, itemInfo);
            laneManager.koqaaekdlhjnmkrbtrbofthd(layers);
            laneManager.oeketooagomoshachodseo(layers);
            laneManager.itppejnkomnodrhtfsoom(layers);
          }
          long secondaryDuration;
          if(sequencerDuration == long.MaxValue)
          {
            secondaryDuration = long.MaxValue;
          }
          else
          {
            // The secondary sorter gets what is left of the first sorter's share, never below 0.
            // With a share of 3000 and 1000 spent it gets 2000; with 3500 spent it gets 0.
            secondaryDuration = Math.Max(0L, sequencerDuration - TimeSource.d() + sequencingStart);
          }
          SetSequencerMaximalDuration(secondarySequencer, secondaryDuration);
          secondarySequencer.SortLayers(graph, layers, itemInfo, dataProvider);
          laneManager.bocridieplgoddolmfpt(layers);
          // The returned count decides below whether componentSequencer.a runs a second time after
          // componentSequencer.b.
          componentCount = componentSequencer.a(graph, layers, itemInfo, dataProvider);
          this.a(portConstraintOptimizer, graph, layers, itemInfo, dataProvider);
        }

        // The list is produced here and handed back to routingAssigner.a after routing, so both
        // calls must stay paired.
        zaldaNia.jalsaTro.Util.IList routingData = routingAssigner.a(graph, layers, itemInfo, dataProvider);
        laneManager.bjkpgcmihmdtagltqihbllpg(layers, dataProvider);
        laneManager.crhfihrekhsrqmfsafaairekhcaq(layers);
        sequenceRouter.a(graph, layers, itemInfo);
        if(constraintChecker != null)
        {
          constraintChecker.fl(graph, layers, itemInfo);
        }
        componentSequencer.b(graph, layers, itemInfo, dataProvider);
        if(componentCount > 0)
        {
          componentSequencer.a(graph, layers, itemInfo, dataProvider);
        }
        laneManager.hthpoeatprnmgjhstfgonqtcpoqkpmklmkogeprn(layers);
        sequenceRouter.a(graph, layers, itemInfo);
        if(constraintChecker != null)
        {
          constraintChecker.fl(graph, layers, itemInfo);
        }
        laneManager.tefqjeqqohasgccjlpbdtdppkrschetoq(layers);
        childGraphState.a(graph, itemInfo);
        portAllocator.oploeprhnjb(graph, layers, itemInfo, dataProvider);
        // spacingCalculator runs with codes 1, 2 and 3, each paired with one of the node-label
        // flags. Code 3 runs only when neither stop flag is set.
        spacingCalculator.a(graph, itemInfo, (sbyte)1, considerNodeLabelsForSelfloops);
        childGraphState.a(graph, layers, itemInfo);
        nodePlacer.ApplyLayering(graph, itemInfo, layers);
        layererAdapter.d2(graph, layers, itemInfo, dataProvider);
        spacingCalculator.a(graph, itemInfo, (sbyte)2, considerNodeLabelsForDrawing);

        // Placement runs only when neither stop flag is set. Routing below uses the same
        // condition.
        if(!stopAfterLayering && !stopAfterSequencing)
        {
          distanceCalculator.Initialize(graph, layers, itemInfo);
          long placementRemaining = maximalDuration - (TimeSource.d() - startTime);
          long placerDuration;
          if(maximalDuration == long.MaxValue)
          {
            placerDuration = long.MaxValue;
          }
          else
          {
            // Placement gets the larger of 70 percent of what remains and 30 percent of the whole.
            // With a budget of 10000 and 8000 elapsed: max(1400, 3000) = 3000.
            placerDuration = TimeSource.c(Math.Max(Math.Floor(placementRemaining * 0.7), Math.Floor(maximalDuration * 0.3)));
          }
          SetNodePlacerMaximalDuration(nodePlacer, placerDuration);
          // The finally pairs distanceCalculator.Dispose with Initialize above, even when
          // placement throws.
          try
          {
            nodePlacer.ApplyLayeringWithDistance(graph, itemInfo, layers, distanceCalculator);
          }
          finally
          {
            distanceCalculator.Dispose(graph, layers, itemInfo);
          }
        }
        layererAdapter.d4(graph, layers, itemInfo, dataProvider);
        if(!stopAfterLayering && !stopAfterSequencing)
        {
          spacingCalculator.a(graph, itemInfo, (sbyte)3, considerNodeLabelsForRouting);
          long routingRemaining = maximalDuration - (TimeSource.d() - startTime);
          long routingDuration;
          if(maximalDuration == long.MaxValue)
          {
            routingDuration = long.MaxValue;
          }
          else
          {
            // Routing gets all the remaining time, but never less than 20 percent of the whole.
            // With a budget of 10000 and 9000 elapsed: max(1000, 2000) = 2000.
            routingDuration = TimeSource.c(Math.Max((double)routingRemaining, Math.Floor(maximalDuration * 0.2)));
          }
          // Takes effect only when layererAdapter is a cg.
          SetLayererMaximalDuration(layererAdapter, routingDuration);
          layererAdapter.d1(graph, layers, itemInfo);
        }

        layererAdapter.d3(graph, layers, itemInfo, dataProvider);
        componentSequencer.b(graph);
        layererAdapter.d5(graph, layers, itemInfo, dataProvider);
        routingAssigner.a(graph, layers, itemInfo, dataProvider, routingData);
        laneManager.frhdcnsmkqpjicdmjdilsfgmssdmgapmeteimbnlbilbtdgoskdfqbsaspmlkn();
        labelPlacer.a(graph, itemInfo);
        laneManager.dhdfpccjjcshjhkcancfnsiosekekpqcpomqgrfkccgs(graph);
        layererAdapter.d9(graph, layers, itemInfo, dataProvider);
        layerInfo.a(graph, layers, itemInfo);
        routingAssigner.b(graph, layers, itemInfo);
        behtjglapklictt(graph);
        // Counterpart to edgeReverser.misoenacefbgpo, called after routing and label placement
        // have finished.
        edgeReverser.erkggotbqcikmpkbbefrd(graph, itemInfo);
        laneManager.hclobgqqceptditt();
        laneManager.ghnktaiaindkejbbhsdd(layers);
        childGraphState.b(graph);
        childGraphState.b(graph, layers, itemInfo);
        laneManager.cibeiatqqbbpetaibnphfqntceffaesghbcjnbjdnjc();
        laneManager.cjlejptbbbpdgcskbnojdqhc(layers);
        routingAssigner.a(graph, layers, itemInfo);
        lohstojofagpl(graph, layers);
        ppacfbftqnmdrcqg(graph, layers, itemInfo);
      }
      finally
      {
        // Runs on success and on exception alike. It removes the keys registered before the try
        // block and releases the node and edge maps created there.
        if(constraintChecker != null)
        {
          constraintChecker.fi();
        }
        if(laneManager != null)
        {
          laneManager.Dispose();
        }
        if(layerInfo != null)
        {
          layerInfo.a(graph);
        }
        RoutingAssigner.b((Graph)graph);
        graph.melbhjfaikshsg(edgeMap);
        graph.ffdasmrfprlscf(nodeMap);
        graph.ffdasmrfprlscf(incrementalNodes);
        graph.jnmkinoqrjhkagoqtf(IncrementalNodesDpKey);
        graph.jnmkinoqrjhkagoqtf(PreparedDataDpKey);
        graph.jnmkinoqrjhkagoqtf(LayouterDataDpKey);
        graph.jnmkinoqrjhkagoqtf(ComponentDistanceCalculator.a);
        graph.ffdasmrfprlscf(firstDistanceMap);
        graph.jnmkinoqrjhkagoqtf(ComponentDistanceCalculator.b);
        graph.ffdasmrfprlscf(secondDistanceMap);
      }
    }
    
    /// <summary>
    /// Does nothing unless GroupPartitioner.mcegietodgjrecfekmctttdmb holds. Otherwise it replaces
    /// every layer: all nodes are sorted with LayerOrderComparer and regrouped into new layers.
    /// </summary>
    internal void AssignRowsToNodes(LayoutGraph graph, ILayerList layers)
    {
      if(GroupPartitioner.mcegietodgjrecfekmctttdmb(graph))
      {
        IDataMapReader cellProvider = graph.jhnrddgjtljrbas(GroupPartitioner.PartitionCellDpKey);
        // Records each node's old layer index, which LayerOrderComparer uses together with the
        // cells and layerRowIndices.
        INodeMap layerIndices = nfts.sbeagdkoejkioooifkn();
        // every layer gets the mean row index of its nodes, or the one of the previous layer
        int[] layerRowIndices = new int[layers.Size()];
        int rowIndex = 0;
        for(int i = 0; i < layers.Size(); i++)
        {
          ILayerItem layer = layers.qnbifmke(i);
          int cellCount = 0;
          int rowSum = 0;
          INodeCursor cursor = layer.List.Nodes();
          while(cursor.IsValid)
          {
            Node node = cursor.Node;
            layerIndices.SetInt(node, i);
            PartitionCell cell = (PartitionCell)cellProvider.Get(node);
            if(cell != null)
            {
              // The mean is integer division over the cells found. Rows 1 and 2 give 3 / 2 = 1. A
              // layer with no cells keeps rowIndex from the previous layer, which starts at 0.
              rowSum = rowSum + cell.Row.Index;
              cellCount++;
            }
            cursor.Next();
          }
          if(cellCount > 0)
          {
            rowIndex = rowSum / cellCount;
          }
          layerRowIndices[i] = rowIndex;
        }
        // All old layers are removed before rebuilding. The old indices survive only in
        // layerIndices.
        while(layers.Size() > 0)
        {
          layers.Remove(0);
        }
        Node[] nodes = graph.elcdqkjaafif();
        LayerOrderComparer comparer = new LayerOrderComparer(cellProvider, layerIndices, layerRowIndices);
        jomflltdoib.Sort((System.Array)nodes, (System.Collections.IComparer)comparer);
        int layerIndex = 0;
        // The first layer is inserted before the loop, so every node, including the first, has a
        // layer to join.
        ILayerItem currentLayer = layers.Insert(LayerItemType.Normal, layerIndex);
        for(int i = 0; i < nodes.Length; ++i)
        {
          Node node = nodes[i];
          // Sorting puts equal nodes next to each other. A new layer starts only where the
          // comparer reports that neighbours differ, so there is one layer per distinct comparer
          // value.
          if (i > 0 && comparer.Compare(nodes[i - 1], node) != 0)
          {
            // new value
            ++layerIndex;
            currentLayer = layers.Insert(LayerItemType.Normal, layerIndex);
          }
          currentLayer.Add(node);
        }
      }
    }
    
    /// <summary>
    /// The limit is applied only to a cg. Any other adapter runs without a limit.
    /// </summary>
    private void SetLayererMaximalDuration(LayererAdapter layererAdapter, long duration)
    {
      if (layererAdapter is cg)
      {
        cg limited = (cg) layererAdapter;
        limited.a(duration);
      }
    }
    
    /// <summary>
    /// Unwraps at most one CoreLayerer, then at most one nsmknkqojdlggdfet, in that order. The
    /// limit is set only if the result is a DefaultLayerer; any other chain ignores it.
    /// </summary>
    private void SetLayererChainMaximalDuration(ISequenceOptimizer layerer, long duration)
    {
      object current = layerer;
      if (current is CoreLayerer)
      {
        current = ((CoreLayerer) current).SingleComponentLayerer;
      }
      if (current is nsmknkqojdlggdfet)
      {
        current = ((nsmknkqojdlggdfet) current).OldLayerer;
      }
      if (current is DefaultLayerer)
      {
        ((DefaultLayerer) current).MaximalDuration = duration;
      }
    }
    
    /// <summary>
    /// Only TranspositionSequencer and mi accept a limit. Other sorters ignore it.
    /// </summary>
    private void SetSequencerMaximalDuration(ILayerAssignmentStage sequencer, long duration)
    {
      if (sequencer is TranspositionSequencer)
      {
        ((TranspositionSequencer)sequencer).MaximalDuration = duration;
      }
      else if (sequencer is mi)
      {
        ((mi)sequencer).a(duration);
      }
    }
    
    /// <summary>
    /// Only an IncrementalNodePlacer accepts a limit. Other placers run unbounded.
    /// </summary>
    private void SetNodePlacerMaximalDuration(ILayeringStrategy nodePlacer, long duration)
    {
      if (nodePlacer is IncrementalNodePlacer)
      {
        ((IncrementalNodePlacer)nodePlacer).MaximalDuration = duration;
      }
    }
  }
}
