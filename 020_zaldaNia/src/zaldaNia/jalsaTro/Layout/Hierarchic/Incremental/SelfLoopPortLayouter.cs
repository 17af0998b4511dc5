/*
 * Assigns port coordinates to edge ends on the four sides of each layered node. Run first replaces
 * each same-layer edge, at its source node, with a dummy node so both ends can be sorted like
 * ordinary in- and out-edges. Per node it sorts in-edges and out-edges with comparers from
 * OrderingState, fixes sides and ranks through OrderSideEdges and AssignSideConstraints, and
 * spreads the ports along each side using ComputePortOffset and ComputePortSpacing. Finally it
 * reinserts each same-layer edge, copies end points and port constraints from its dummy's edges,
 * and removes the dummies. Both support objects must be set before Run.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {

    /// <summary>
    /// Placement stage whose Run changes the given graph and layout data directly; the fields hold
    /// only the two support objects and the default gap ratio, not per-run state.
    /// </summary>
    public class SelfLoopPortLayouter : IPlacementStage {

        /// <summary>
        /// Only InitializeOptimization is called on it, at the start of Run, so
        /// SetSelfLoopPortSupport must be called first.
        /// </summary>
        private FlatEdgeHandler selfLoopPortSupport;
        /// <summary>
        /// Queried per node through HasSelfLoop and GetSelfLoopPorts; the returned lists take
        /// positions on each side ahead of the ordinary ports. It must be set before Run.
        /// </summary>
        private global::LayerAssigner selfLoopSupport;
        /// <summary>
        /// Border gap as a fraction of the port spacing, used when a node has no owning settings;
        /// 0.5 leaves half a spacing between the outermost port and each end of the side.
        /// </summary>
        private double defaultPortBorderGapRatio = 0.5;

        public SelfLoopPortLayouter() {
        }

        internal virtual void SetSelfLoopPortSupport(FlatEdgeHandler sleSupport) {
            selfLoopPortSupport = sleSupport;
        }

        internal virtual void SetSelfLoopSupport(global::LayerAssigner selfloopSupport) {
            this.selfLoopSupport = selfloopSupport;
        }

        /// <summary>
        /// The graph gets dummy nodes and rewired edges while this runs, and the dummies are
        /// removed before it returns; ldp is also asked for edge data of the edges that end at
        /// dummies.
        /// </summary>
        public virtual void Run(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory) {
            selfLoopPortSupport.InitializeOptimization();
            // Keeps the dummies in creation order for the two restore loops at the end.
            zaldaNia.jalsaTro.Util.IList dummyNodes = new ObjectList(64);
            int newEdgeCount = 0;
            for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
                INodeInfo nInfo = ldp.GetNodeData(nc.Node);
                // The sum is later halved, which gives one dummy slot per same-layer edge when
                // each such edge is counted at both of its nodes.
                newEdgeCount += nInfo.CellCount();
            }
            // Indexed by node index and sized for the original nodes plus the dummies; for example
            // 10 nodes and 4 counted cells give 12 slots.
            int[] layerIndices = new int[graph.N + newEdgeCount / 2];
            int[] nodeIndices = new int[graph.N + newEdgeCount / 2];
            int nodeCount = graph.N;
            // Maps dummy.Index minus the original node count to the edge the dummy replaces, so it
            // relies on dummies getting indices from graph.N upward in creation order.
            Edge[] newEdges = new Edge[newEdgeCount / 2];
            // Size of the shared edges buffer; it grows to the largest in- or out-degree seen and
            // never goes below 2.
            int maxDegree = 2;

            // Replace each same-layer edge by a dummy node so that its ends are ordered like ordinary edges.
            for (int layer = 0; layer < layers.Size(); layer++) {
                ILayer ll = layers.GetRow(layer);
                int pos = 0;
                for (LinkedNode nodeCell = ll.List.FirstCell; nodeCell != null; nodeCell = nodeCell.Previous()) {
                    Node vv = (Node)nodeCell.Info;
                    layerIndices[vv.Index] = layer;
                    // Position within the layer, counted from FirstCell while following
                    // Previous().
                    nodeIndices[vv.Index] = pos;
                    INodeInfo info = ldp.GetNodeData(vv);
                    if (info.CellCount() > 0) {
                        for (LinkedNode edgeCell = info.FirstSameLayerEdgeCell; edgeCell != null; edgeCell = edgeCell.Previous()) {
                            Edge e = (Edge)edgeCell.Info;
                            // Only the source end creates a dummy, so an edge listed at both of
                            // its nodes gets exactly one.
                            if (e.Source == vv) {
                                Node dummy = graph.CreateNode();
                                IEdgeData eData = ldp.GetEdgeData(e);
                                dummyNodes.Add(dummy);
                                // The two branches attach e to the dummy in opposite directions,
                                // depending on UpperSameLayerEdge. After the rewiring, maxDegree
                                // is taken from e.Target's out-degree in one case and its
                                // in-degree in the other.
                                if (!eData.UpperSameLayerEdge) {
                                    itemFactory.ReconnectEdge(vv, dummy, e, true, false);
                                    itemFactory.RedirectEdge(e.Target, dummy, e, true, false);
                                    maxDegree = Math.Max(maxDegree, e.Target.OutDegree);
                                } else {
                                    itemFactory.RedirectEdge(dummy, vv, e, false, true);
                                    itemFactory.ReconnectEdge(dummy, e.Target, e, false, true);
                                    maxDegree = Math.Max(maxDegree, e.Target.InDegree);
                                }
                                maxDegree = Math.Max(2, maxDegree);
                                // A position of -1 and a negative layer mark the node as a dummy
                                // while still encoding its layer: layer 0 becomes -1 and layer 3
                                // becomes -4.
                                nodeIndices[dummy.Index] = -1;
                                layerIndices[dummy.Index] = -(layer + 1);
                                newEdges[dummy.Index - nodeCount] = e;
                            }
                        }
                    }
                    // Taking every layered node's degrees lets the edges buffer hold any node's
                    // in- or out-edges.
                    maxDegree = Math.Max(maxDegree, Math.Max(vv.InDegree, vv.OutDegree));
                    pos++;
                }
            }

            // Created after the dummies exist, so the indices of the rewired edges fit. These
            // arrays go to both ordering states and are rewritten per node below.
            sbyte[] sourceSides = new sbyte[graph.E];
            sbyte[] targetSides = new sbyte[graph.E];
            int[] sourceRanks = new int[graph.E];
            int[] targetRanks = new int[graph.E];
            OrderingState ordering = OrderingState.Create(graph, layers, ldp, layerIndices, nodeIndices, sourceSides, sourceRanks, targetSides, targetRanks, 1, 0);
            IComparer outSecondaryComparer = ordering.GetSecondaryComparer(true);
            IComparer inSecondaryComparer = ordering.GetSecondaryComparer(false);
            IComparer outPrimaryComparer = ordering.GetPrimaryComparer(true);
            IComparer inPrimaryComparer = ordering.GetPrimaryComparer(false);
            // The second ordering state is built over the same arrays; its comparers place edges
            // against already ranked ones in OrderSideEdges and AssignSideConstraints.
            OrderingState sideOrdering = OrderingState.Create(layerIndices, nodeIndices, sourceSides, sourceRanks, targetSides, targetRanks, 3, 3);
            IComparer inSideComparer = sideOrdering.GetPrimaryComparer(false);
            IComparer outSideComparer = sideOrdering.GetPrimaryComparer(true);
            // Reused for each node's in-edges and then its out-edges.
            Edge[] edges = new Edge[maxDegree];
            // edgeList is resized to each node's edge count by recycling cells through spareCells,
            // so cells are reused from node to node instead of being allocated again.
            DoublyLinkedList edgeList = new DoublyLinkedList();
            DoublyLinkedList spareCells = new DoublyLinkedList();

            for (int layer = 0; layer < layers.Size(); layer++) {
                ILayer ll = layers.GetRow(layer);
                for (LinkedNode nodeCell = ll.List.FirstCell; nodeCell != null; nodeCell = nodeCell.Previous()) {
                    Node node = (Node)nodeCell.Info;
                    SelfLoopPorts selfLoopPorts = null;
                    // selfLoopPorts stays null for nodes without loops, which selects the simpler
                    // offset path below.
                    if (this.selfLoopSupport.HasSelfLoop(node)) {
                        selfLoopPorts = this.selfLoopSupport.GetSelfLoopPorts(graph, node);
                    }
                    NodeKind type = ldp.GetNodeData(node).Type;
                    // Only normal nodes and group-boundary nodes get ports placed here; the edge
                    // end points of other kinds are left unchanged.
                    if (type != NodeKind.Normal && type != NodeKind.GroupBegin && type != NodeKind.GroupEnd) {
                        continue;
                    }

                    // Each side index (0 north, 1 east, 2 south, 3 west, as used below) gets
                    // leading, center and trailing lists of edges whose ends will be positioned.
                    NodePortPartitions partitions = new NodePortPartitions(graph.GetNodeLayout(node));

                    // incoming edges
                    SidePortList northCenter = partitions.GetCenterPorts(0);
                    SidePortList eastLeading = partitions.GetLeadingPorts(1);
                    SidePortList westTrailing = partitions.GetTrailingPorts(3);
                    int inCount = 0;
                    for (Edge e = node.FirstInEdge; e != null; e = e.NextInEdge) {
                        edges[inCount++] = e;
                    }
                    if (inCount > 0) {
                        // The primary sort sets the final order; the secondary pass breaks ties
                        // only if the primary sort keeps equal items in place.
                        SortHelper.Sort(edges, 0, inCount, inSecondaryComparer);
                        SortHelper.Sort(edges, 0, inCount, inPrimaryComparer);
                        LinkedNode it = edgeList.FirstCell;
                        // Existing cells are overwritten in order, and a spare or new cell is
                        // taken only when edgeList runs out. For example, 5 cells left from the
                        // previous node and 3 edges now leave 2 surplus cells.
                        for (int i = 0; i < inCount; i++) {
                            if (it == null) {
                                if (!spareCells.Empty) {
                                    it = spareCells.FirstCell;
                                    spareCells.RemoveCell(it);
                                    edgeList.AddLastCell(it);
                                } else {
                                    it = edgeList.AddLast(null);
                                }
                            }
                            it.Info = edges[i];
                            it = it.Previous();
                        }
                        // Surplus cells move to spareCells, so edgeList holds exactly this node's
                        // edges.
                        while (it != null) {
                            LinkedNode nextCell = it.Previous();
                            edgeList.RemoveCell(it);
                            spareCells.AddLastCell(it);
                            it = nextCell;
                        }
                        // Side ordering runs before side constraints are assigned, and both read
                        // and write targetSides and targetRanks for these edges.
                        OrderSideEdges(edgeList, inSideComparer, targetSides, targetRanks);
                        AssignSideConstraints(itemFactory, edgeList, inSideComparer, targetSides, targetRanks, false);
                        int rank = 0;
                        for (it = edgeList.FirstCell; it != null; it = it.Previous()) {
                            Edge e = (Edge)it.Info;
                            PortConstraint pc = ldp.GetEdgeData(e).Tpc;
                            // No constraint, any-side and north all go to the top center. Strong
                            // constraints still get a side and a rank but are not added to any
                            // list, so PlacePorts does not position them here.
                            if (pc == null || pc.AtAnySide || pc.AtNorth) {
                                if (pc == null || !pc.Strong) {
                                    northCenter.AddLast(e);
                                }
                                targetSides[e.Index] = 0;
                            } else if (pc.AtEast) {
                                if (!pc.Strong) {
                                    eastLeading.AddLast(e);
                                }
                                targetSides[e.Index] = 1;
                            } else if (pc.AtWest) {
                                if (!pc.Strong) {
                                    // West edges are prepended, so they end up in reverse edgeList
                                    // order: a then b gives b, a.
                                    westTrailing.AddFirst(e);
                                }
                                targetSides[e.Index] = -1;
                            }
                            // Ranks count from 1 in the final order, and OrderSideEdges treats a
                            // rank of 0 as unranked.
                            targetRanks[e.Index] = ++rank;
                        }
                    }

                    // outgoing edges
                    SidePortList southCenter = partitions.GetCenterPorts(2);
                    SidePortList eastTrailing = partitions.GetTrailingPorts(1);
                    SidePortList westLeading = partitions.GetLeadingPorts(3);
                    int outCount = 0;
                    for (Edge e = node.FirstOutEdge; e != null; e = e.NextOutEdge) {
                        edges[outCount++] = e;
                    }
                    if (outCount > 0) {
                        SortHelper.Sort(edges, 0, outCount, outSecondaryComparer);
                        SortHelper.Sort(edges, 0, outCount, outPrimaryComparer);
                        LinkedNode it = edgeList.FirstCell;
                        for (int i = 0; i < outCount; i++) {
                            if (it == null) {
                                if (!spareCells.Empty) {
                                    it = spareCells.FirstCell;
                                    spareCells.RemoveCell(it);
                                    edgeList.AddLastCell(it);
                                } else {
                                    it = edgeList.AddLast(null);
                                }
                            }
                            it.Info = edges[i];
                            it = it.Previous();
                        }
                        while (it != null) {
                            LinkedNode nextCell = it.Previous();
                            edgeList.RemoveCell(it);
                            spareCells.AddLastCell(it);
                            it = nextCell;
                        }
                        OrderSideEdges(edgeList, outSideComparer, sourceSides, sourceRanks);
                        AssignSideConstraints(itemFactory, edgeList, outSideComparer, sourceSides, sourceRanks, true);
                        int rank = 0;
                        for (it = edgeList.FirstCell; it != null; it = it.Previous()) {
                            Edge e = (Edge)it.Info;
                            PortConstraint pc = ldp.GetEdgeData(e).Spc;
                            if (pc == null || pc.AtAnySide || pc.AtSouth) {
                                if (pc == null || !pc.Strong) {
                                    // South center edges are prepended, which reverses their
                                    // edgeList order, as on the west side.
                                    southCenter.AddFirst(e);
                                }
                                sourceSides[e.Index] = 0;
                            } else if (pc.AtEast) {
                                if (!pc.Strong) {
                                    eastTrailing.AddLast(e);
                                }
                                sourceSides[e.Index] = 1;
                            } else if (pc.AtWest) {
                                if (!pc.Strong) {
                                    westLeading.AddFirst(e);
                                }
                                sourceSides[e.Index] = -1;
                            }
                            sourceRanks[e.Index] = ++rank;
                            // Source ranks step by two (1, 3, 5, and so on), unlike the 1, 2, 3 of
                            // target ranks.
                            rank++;
                        }
                    }

                    // distribute the ports along each side
                    for (int side = 0; side < 4; side++) {
                        SidePortList leading = partitions.GetLeadingPorts(side);
                        SidePortList center = partitions.GetCenterPorts(side);
                        SidePortList trailing = partitions.GetTrailingPorts(side);
                        double sideLength = partitions.GetSideLength(side);
                        // Self-loop ports share the side with the ordinary ports, so they count
                        // toward the spacing.
                        int edgeCount = leading.Size() + center.Size() + trailing.Size();
                        SidePortList loopLeading = null;
                        SidePortList loopCenter = null;
                        SidePortList loopTrailing = null;
                        if (selfLoopPorts != null) {
                            loopLeading = selfLoopPorts.GetLeadingPorts(side);
                            loopCenter = selfLoopPorts.GetCenterPorts(side);
                            loopTrailing = selfLoopPorts.GetTrailingPorts(side);
                            edgeCount += loopLeading.Size() + loopCenter.Size() + loopTrailing.Size();
                        }
                        if (edgeCount > 0) {
                            // For example, a side of length 30 with 4 ports and a gap ratio of 0.5
                            // gives offset 3.75 and spacing 7.5, so the ports sit at 3.75, 11.25,
                            // 18.75 and 26.25.
                            double offset = ComputePortOffset(graph, ldp, node, side, sideLength, edgeCount);
                            double spacing = ComputePortSpacing(graph, ldp, node, side, sideLength, edgeCount, offset);
                            leading.SetSpacing(spacing);
                            center.SetSpacing(spacing);
                            trailing.SetSpacing(spacing);
                            // Without loops, the leading and trailing lists both start at the
                            // border offset.
                            if (selfLoopPorts == null) {
                                leading.SetOffset(offset);
                                trailing.SetOffset(offset);
                            } else {
                                loopLeading.SetSpacing(spacing);
                                loopLeading.SetOffset(offset);
                                loopCenter.SetSpacing(spacing);
                                loopCenter.SetOffset(loopLeading.GetEndOffset());
                                leading.SetOffset(loopCenter.GetEndOffset());
                                loopTrailing.SetSpacing(spacing);
                                loopTrailing.SetOffset(offset);
                                trailing.SetOffset(loopTrailing.GetEndOffset());
                            }
                            PlacePorts(graph, leading, node);
                            // Center ports continue from where the leading ports end.
                            center.SetOffset(leading.GetEndOffset());
                            PlacePorts(graph, center, node);
                            PlacePorts(graph, trailing, node);
                        }
                    }
                }
            }

            // restore the same-layer edges from their dummy nodes
            for (int i = 0; i < dummyNodes.Count; i++) {
                Node dummy = (Node)dummyNodes.Get(i);
                Edge edge = newEdges[dummy.Index - nodeCount];
                // The original edge is brought back into the graph so its geometry and constraints
                // can be set from the dummy's edges.
                graph.ReinsertEdge(edge);
                IEdgeData edgeData = ldp.GetEdgeData(edge);
                // When the first out-edge leads to edge.Source, its target end becomes the source
                // end and the last out-edge's target end becomes the target end; otherwise the two
                // roles swap.
                if (dummy.OutDegree > 0) {
                    Edge first = dummy.FirstOutEdge;
                    Edge last = dummy.LastOutEdge;
                    IEdgeData firstData = ldp.GetEdgeData(first);
                    IEdgeData lastData = ldp.GetEdgeData(last);
                    if (first.Target == edge.Source) {
                        // A constraint is set only when the reference differs. Each call returns
                        // new edge data, which the next comparison then uses.
                        if (!ReferenceEquals(firstData.Tpc, edgeData.Spc)) {
                            edgeData = itemFactory.SetPortConstraint(edge, true, firstData.Tpc);
                        }
                        if (!ReferenceEquals(lastData.Tpc, edgeData.Tpc)) {
                            edgeData = itemFactory.SetPortConstraint(edge, false, lastData.Tpc);
                        }
                        graph.SetSourcePoint(edge, graph.GetTargetPoint(first));
                        graph.SetTargetPoint(edge, graph.GetTargetPoint(last));
                    } else {
                        if (!ReferenceEquals(lastData.Tpc, edgeData.Spc)) {
                            edgeData = itemFactory.SetPortConstraint(edge, true, lastData.Tpc);
                        }
                        if (!ReferenceEquals(firstData.Tpc, edgeData.Tpc)) {
                            edgeData = itemFactory.SetPortConstraint(edge, false, firstData.Tpc);
                        }
                        graph.SetSourcePoint(edge, graph.GetTargetPoint(last));
                        graph.SetTargetPoint(edge, graph.GetTargetPoint(first));
                    }
                } else {
                    // Without out-edges, the dummy's edges point into it, so the original ends are
                    // their source ends, and first and last are matched to edge.Source the same
                    // way.
                    Edge first = dummy.FirstInEdge;
                    Edge last = dummy.LastInEdge;
                    IEdgeData firstData = ldp.GetEdgeData(first);
                    IEdgeData lastData = ldp.GetEdgeData(last);
                    if (first.Source == edge.Source) {
                        if (!ReferenceEquals(firstData.Spc, edgeData.Spc)) {
                            edgeData = itemFactory.SetPortConstraint(edge, true, firstData.Spc);
                        }
                        if (!ReferenceEquals(lastData.Spc, edgeData.Tpc)) {
                            edgeData = itemFactory.SetPortConstraint(edge, false, lastData.Spc);
                        }
                        graph.SetSourcePoint(edge, graph.GetSourcePoint(first));
                        graph.SetTargetPoint(edge, graph.GetSourcePoint(last));
                    } else {
                        if (!ReferenceEquals(lastData.Spc, edgeData.Spc)) {
                            edgeData = itemFactory.SetPortConstraint(edge, true, lastData.Spc);
                        }
                        if (!ReferenceEquals(firstData.Spc, edgeData.Tpc)) {
                            edgeData = itemFactory.SetPortConstraint(edge, false, firstData.Spc);
                        }
                        graph.SetSourcePoint(edge, graph.GetSourcePoint(last));
                        graph.SetTargetPoint(edge, graph.GetSourcePoint(first));
                    }
                }
                // The edge is hidden once its end points and constraints are set.
                graph.HideEdge(edge);
            }
            // Dummies are removed only after every edge has been restored, so each dummy still
            // exists while its index is used above.
            for (int i = 0; i < dummyNodes.Count; i++) {
                Node dummy = (Node)dummyNodes.Get(i);
                graph.RemoveNode(dummy);
            }
        }

        /// <summary>
        /// With gap ratio g and s = L / (n - 1 + 2g), the offset is g·s and ComputePortSpacing then
        /// returns exactly s. A single edge, or an infinite ratio, puts the offset at the middle of
        /// the side.
        /// </summary>
        protected virtual double ComputePortOffset(LayoutGraph graph, IItemDataProvider ldp, Node node, int sideIndex, double sideLength, int edgeCount) {
            if (edgeCount > 1) {
                double gap = GetPortBorderGap(graph, ldp, node, sideIndex, sideLength, edgeCount);
                if (gap != double.PositiveInfinity) {
                    return gap * (sideLength / (edgeCount - 1 + 2d * gap));
                }
                return sideLength * 0.5;
            }
            return sideLength * 0.5;
        }

        /// <summary>
        /// With the offset from ComputePortOffset this equals L / (n - 1 + 2g). With an infinite
        /// ratio, the offset is L/2 and this yields 0, which stacks all ports at the middle.
        /// </summary>
        protected virtual double ComputePortSpacing(LayoutGraph graph, IItemDataProvider ldp, Node node, int sideIndex, double sideLength, int edgeCount, double portBorderGap) {
            if (edgeCount <= 1) {
                return 0d;
            }
            return (sideLength - 2d * portBorderGap) / (edgeCount - 1);
        }

        /// <summary>
        /// Uses the per-side ratio from the node's owning settings, falling back to
        /// DefaultPortBorderGapRatio when the node has none.
        /// </summary>
        protected virtual double GetPortBorderGap(LayoutGraph graph, IItemDataProvider ldp, Node node, int sideIndex, double sideLength, int edgeCount) {
            HierarchicLayoutSettings settings = ldp.GetNodeData(node).Owner;
            if (settings == null) {
                return this.defaultPortBorderGapRatio;
            }
            return settings.GetPortBorderGapRatio(sideIndex);
        }

        /// <summary>
        /// Takes successive positions from the list in list order. An edge whose source is node
        /// gets its source point set, and any other edge gets its target point set; the
        /// perpendicular offset is always 0.
        /// </summary>
        private static void PlacePorts(LayoutGraph graph, SidePortList ports, Node node) {
            if (ports.Size() > 0) {
                for (LinkedNode cell = ports.GetEdges().FirstCell; cell != null; cell = cell.Previous()) {
                    Edge edge = (Edge)cell.Info;
                    double position = ports.NextPosition();
                    double offset = 0d;
                    if (edge.Source == node) {
                        graph.SetSourcePoint(edge, ports.GetPoint(position, offset));
                    } else {
                        graph.SetTargetPoint(edge, ports.GetPoint(position, offset));
                    }
                }
            }
        }

        /// <summary>
        /// Maps a side value to a side index: 1 to 0, 4 to 1, 2 to 2 and 8 to 3; any other value
        /// returns defaultIndex.
        /// </summary>
        internal static int GetSideIndex(sbyte side, int defaultIndex) {
            switch (side) {
            case 4:
                return 1;
            case 1:
                return 0;
            default:
                return defaultIndex;
            case 2:
                return 2;
            case 8:
                return 3;
            }
        }

        /// <summary>
        /// A null constraint yields defaultIndex; otherwise the constraint's Side is mapped through
        /// the sbyte overload.
        /// </summary>
        internal static int GetSideIndex(PortConstraint constraint, int defaultIndex) {
            if (constraint == null) {
                return defaultIndex;
            }
            return GetSideIndex((sbyte)constraint.Side, defaultIndex);
        }

        /// <summary>
        /// Walks side groups -1, 0 and 1 in list order. Each run of unranked edges followed by
        /// ranked edges of the same side is merged into that ranked run: every unranked edge moves
        /// to the spot that disagrees least with the comparer. Lists of zero or one edge are left
        /// as they are.
        /// </summary>
        private void OrderSideEdges(DoublyLinkedList list, IComparer comparer, sbyte[] sides, int[] ranks) {
            if (list.Count > 1) {
                LinkedNode current = list.FirstCell;
                for (sbyte side = -1; side <= 1; side++) {
                    LinkedNode cell = current;
                    while (cell != null && sides[((Edge)cell.Info).Index] < side) {
                        cell = cell.Previous();
                    }
                    if (cell == null) {
                        return;
                    }
                    // Jumps straight to the side actually found, so the loop's increment then
                    // continues with the next side.
                    side = sides[((Edge)cell.Info).Index];
                    // A ranked edge leads this group, so there is no unranked block to move and
                    // the walk goes on to the next side.
                    if (ranks[((Edge)cell.Info).Index] > 0) {
                        current = cell;
                        continue;
                    }
                    // Collects the consecutive unranked edges of this side; the walk returns if
                    // nothing follows them, or moves on if the next edge has a different side.
                    LinkedNode blockStart = cell;
                    int blockSize = 1;
                    LinkedNode afterBlock = blockStart.Previous();
                    while (afterBlock != null && sides[((Edge)afterBlock.Info).Index] == side && ranks[((Edge)afterBlock.Info).Index] == 0) {
                        blockSize++;
                        afterBlock = afterBlock.Previous();
                    }
                    if (afterBlock == null) {
                        return;
                    }
                    if (sides[((Edge)afterBlock.Info).Index] != side) {
                        current = afterBlock;
                        continue;
                    }
                    // current ends up just past the ranked edges of this side that follow the
                    // block; only that range is searched.
                    current = afterBlock.Previous();
                    while (current != null && sides[((Edge)current.Info).Index] == side && ranks[((Edge)current.Info).Index] > 0) {
                        current = current.Previous();
                    }
                    // Placing an edge after prefix P of the ranked run disagrees with the comparer
                    // G(P) + S_total − S(P) times, where G counts greater and S counts smaller.
                    // Minimising balance = G − S therefore minimises the disagreements. For
                    // example, the results <, >, <, < give balances -1, 0, -1, -2, so the edge
                    // goes after the fourth cell.
                    for (; blockSize > 0; blockSize--) {
                        int balance = 0;
                        LinkedNode insertBefore = afterBlock;
                        int minBalance = 0;
                        Edge edge = (Edge)blockStart.Info;
                        for (LinkedNode other = afterBlock; other != current; other = other.Previous()) {
                            int cmp = comparer.Compare(other.Info, edge);
                            if (cmp < 0) {
                                balance--;
                                if (balance < minBalance) {
                                    minBalance = balance;
                                    insertBefore = other.Previous();
                                }
                            } else if (cmp > 0) {
                                balance++;
                            }
                        }
                        LinkedNode moved = blockStart;
                        blockStart = blockStart.Previous();
                        // If the best spot is directly before the block's next cell, the edge is
                        // already there and stays.
                        if (insertBefore != blockStart) {
                            list.RemoveCell(moved);
                            if (insertBefore != null) {
                                list.InsertCellBefore(moved, insertBefore);
                            } else {
                                list.AddLastCell(moved);
                            }
                        }
                        // The next block edge is searched only from here on, so block edges keep
                        // their relative order.
                        afterBlock = insertBefore;
                    }
                }
            }
        }

        /// <summary>
        /// The leading edges with side -2 are free. Each one is inserted among the remaining edges
        /// at the spot with the least comparer disagreement, then gets a side from its neighbours
        /// and a matching port constraint through itemFactory.
        /// </summary>
        private void AssignSideConstraints(ILayeredItemFactory itemFactory, DoublyLinkedList list, IComparer comparer, sbyte[] sides, int[] ranks, bool outgoing) {
            if (list.Count > 1) {
                LinkedNode fixedStart = list.FirstCell;
                int freeCount = 0;
                for (; fixedStart != null && sides[((Edge)fixedStart.Info).Index] == -2; fixedStart = fixedStart.Previous()) {
                    freeCount++;
                }
                // Nothing is done when no edge is free or when every edge is free, because then
                // there is nothing to place against.
                if (freeCount == 0 || freeCount == list.Count) {
                    return;
                }
                LinkedNode candidate = list.FirstCell;
                for (; freeCount > 0; freeCount--) {
                    int balance = 0;
                    LinkedNode insertBefore = fixedStart;
                    int minBalance = 0;
                    Edge edge = (Edge)candidate.Info;
                    sbyte previousSide = -1;
                    for (LinkedNode cell = fixedStart; cell != null; cell = cell.Previous()) {
                        Edge other = (Edge)cell.Info;
                        sbyte otherSide = sides[other.Index];
                        int cmp = comparer.Compare(other, edge);
                        if (cmp < 0) {
                            balance--;
                            if (balance < minBalance) {
                                minBalance = balance;
                                insertBefore = cell.Previous();
                            }
                        } else if (cmp > 0) {
                            balance++;
                        } else if (minBalance == balance && previousSide <= 0 && otherSide >= 0) {
                            insertBefore = cell;
                        }
                        previousSide = otherSide;
                    }
                    LinkedNode moved = candidate;
                    candidate = candidate.Previous();
                    // newSide stays 0 (center) unless a neighbour decides otherwise: an east
                    // neighbour at the end or next to the insertion point gives east, and a west
                    // edge at the insertion point gives west, which takes priority.
                    sbyte newSide = 0;
                    if (insertBefore != candidate) {
                        list.RemoveCell(moved);
                        if (insertBefore == null) {
                            sbyte lastSide = sides[((Edge)list.LastCell.Info).Index];
                            if (lastSide > 0) {
                                newSide = lastSide;
                            }
                            list.AddLastCell(moved);
                        } else {
                            sbyte beforeSide;
                            if (insertBefore.Next() != null) {
                                beforeSide = sides[((Edge)insertBefore.Next().Info).Index];
                            } else {
                                beforeSide = -1;
                            }
                            sbyte insertSide = sides[((Edge)insertBefore.Info).Index];
                            list.InsertCellBefore(moved, insertBefore);
                            if (beforeSide > 0) {
                                newSide = beforeSide;
                            }
                            if (insertSide < 0) {
                                newSide = insertSide;
                            }
                        }
                    } else {
                        sbyte insertSide = sides[((Edge)insertBefore.Info).Index];
                        if (insertSide < 0) {
                            newSide = insertSide;
                        }
                    }
                    // Side 0 becomes South for outgoing edges or North for incoming ones, a
                    // negative side becomes West and a positive side becomes East.
                    itemFactory.SetPortConstraint(edge, outgoing, newSide == 0 ? PortConstraint.Create(outgoing ? SideDirection.South : SideDirection.North) : PortConstraint.Create(newSide < 0 ? SideDirection.West : SideDirection.East));
                    sides[edge.Index] = newSide;
                    // Later free edges are searched only from this point, so they land after this
                    // one.
                    fixedStart = insertBefore;
                }
            }
        }

        /// <summary>
        /// Ratio used by GetPortBorderGap when a node has no owning settings; see ComputePortOffset
        /// for how it sets the border gap.
        /// </summary>
        public virtual double DefaultPortBorderGapRatio {
            get {
                return this.defaultPortBorderGapRatio;
            }
            set {
                this.defaultPortBorderGapRatio = value;
            }
        }
    }
}
