namespace zaldaNia.jalsaTro.Layout.Hierarchic {
    using System;

    using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Algorithms.Util;

    /// <summary>
    /// Assigns the horizontal coordinates of the nodes of a layered drawing so
    /// that the weighted horizontal length of the edges becomes small and
    /// chains of nodes are aligned.
    /// </summary>
    public class NodeAligner
        : plophigdildcol
    {
        internal const bool IsEnabled = false;
        internal const double Epsilon = 1E-05;
        private double longEdgeWeight = 10;
        private double dummyEdgeWeight = 2;
        private int maxIterations = 1;
        private bool gridEnabled;
        private double edgeGrid;
        private double nodeGrid;
        // Left and right neighbour of each node within its layer
        protected zaldaNia.jalsaTro.Algorithms.INodeMap right;
        protected zaldaNia.jalsaTro.Algorithms.INodeMap left;
        internal TimingScope InitializationTimer;
        internal TimingScope LayoutTimer;
        internal TimingScope SegmentTimer;
        internal TimingScope ChainTimer;
        internal TimingScope AlignTimer;
        internal TimingScope CompactTimer;
        internal TimingScope DirectionTimer;
        internal TimingScope PartitionTimer;
        internal TimingScope CursorTimer;
        internal TimingScope DistanceTimer;
        internal TimingScope CostTimer;
        internal TimingScope PositionTimer;

        public NodeAligner() {
            InitializationTimer = new TimingScope(IsEnabled);
            LayoutTimer = new TimingScope(IsEnabled);
            SegmentTimer = new TimingScope(IsEnabled);
            ChainTimer = new TimingScope(IsEnabled);
            AlignTimer = new TimingScope(IsEnabled);
            CompactTimer = new TimingScope(IsEnabled);
            DirectionTimer = new TimingScope(IsEnabled);
            PartitionTimer = new TimingScope(IsEnabled);
            CursorTimer = new TimingScope(IsEnabled);
            DistanceTimer = new TimingScope(IsEnabled);
            CostTimer = new TimingScope(IsEnabled);
            PositionTimer = new TimingScope(IsEnabled);
        }

        protected virtual void Initialize()
        {
            this.InitializationTimer.g();
            // The edge grid is the larger of the two edge distances and never less than 1, so the
            // snapping in Move never divides by zero.
            edgeGrid = Math.Max(MinimalMultiEdgeDistance, MinimalEdgeDistance);
            if (edgeGrid < 1) edgeGrid = 1;
            // The node grid is a multiple of the edge grid, so every node grid point is also an
            // edge grid point.
            nodeGrid = NumericHelper.a(MinimalNodeDistance / edgeGrid) * edgeGrid;
            right = MapFactory.psrleddtfjntnehiad(new object[graph.NodeCount]);
            left = MapFactory.psrleddtfjntnehiad(new object[graph.NodeCount]);
            this.InitializationTimer.g();
        }

        /// <summary>
        /// Places the nodes of all layers by repeated barycenter sweeps and
        /// finally aligns chains of nodes.
        /// </summary>
        protected override void PositionLayers(zaldaNia.jalsaTro.Algorithms.NodeList[] layerLists,
            zaldaNia.jalsaTro.Algorithms.IDataAccessor layerID)
        {
            this.LayoutTimer.g();
            Initialize();
            AssignInitialCoordinates(layerLists);
            double curCost = ComputeTotalCost();
            double minCost = double.PositiveInfinity;
            int step = 0;

            // The sweeps run at most maxIterations times and stop as soon as a round fails to
            // lower the total cost strictly. minCost starts at infinity so that the first round
            // always runs.
            while (step < maxIterations && curCost < minCost)
            {
                step++;
                minCost = curCost;
                // Down sweep
                for (int i = 1; i < layerLists.Length; i++) {
                    zaldaNia.jalsaTro.Algorithms.DoublyLinkedList segs = SplitLayerIntoBlocks(layerLists[i], -1);
                    ShiftPartition(segs, -1);
                }
                // Up sweep
                for (int i = layerLists.Length - 2; i >= 0; i--) {
                    zaldaNia.jalsaTro.Algorithms.DoublyLinkedList segs = SplitLayerIntoBlocks(layerLists[i], 1);
                    ShiftPartition(segs, 1);
                }
                // Sweep regarding both neighbourhoods
                for (int i = 1; i < layerLists.Length - 1; i++) {
                    zaldaNia.jalsaTro.Algorithms.DoublyLinkedList segs = SplitLayerIntoBlocks(layerLists[i], 0);
                    ShiftPartition(segs, 0);
                }
                OptimizeNodePositions();

                curCost = ComputeTotalCost();
            }
            // Chains are aligned only once, after the cost loop. Aligning them changes coordinates
            // that the cost loop no longer checks.
            zaldaNia.jalsaTro.Algorithms.DoublyLinkedList chains = CollectChains();
            AlignChains(chains);
            this.LayoutTimer.g();
        }

        protected virtual void ReleaseNeighbors() {
            graph.olrqiaqbmqbflh(left);
            graph.olrqiaqbmqbflh(right);
        }

        ///<summary>
        /// Aligns the nodes of the given chains vertically wherever the free
        /// space left by their layer neighbours allows it. Repeats until no
        /// section of a chain is moved anymore.
        /// 
        /// @param segments The chains to align.
        /// @return         flag whether or not any node was moved.
        ///</summary>
        protected virtual bool AlignChains(DoublyLinkedList segments)
        {
            this.SegmentTimer.g();
            bool status = false;
            // Index 0 holds the left limit and index 1 the right limit of an x-range.
            double[] lower = new double[2];
            double[] upper = new double[2];
            double[] common = new double[2];

            zaldaNia.jalsaTro.Algorithms.LinkedNode firstCell, cell;
            bool segmentMoved;
            keinrga cursor;

            // Passes repeat until one whole pass moves no section noticeably. segmentMoved is
            // reset at the start of each pass.
            do {
                segmentMoved = false;
                for (cursor = segments.Cursor(); cursor.Ok; cursor.Next()) {
                    zaldaNia.jalsaTro.Algorithms.NodeList segment = (zaldaNia.jalsaTro.Algorithms.NodeList)cursor.Current;
                    zaldaNia.jalsaTro.Algorithms.Node node = segment.FirstNode();
                    // lower is the range of centre positions allowed for the section collected so
                    // far. It starts with the free space of the section's first node.
                    lower[0] = GetBorderLimit(node, true);
                    lower[1] = GetBorderLimit(node, false);
                    firstCell = segment.FirstCell;

                    for (cell = segment.FirstCell.Previous(); cell != null; cell = cell.Previous()) {
                        node = (zaldaNia.jalsaTro.Algorithms.Node)cell.Info;
                        upper[0] = GetBorderLimit(node, true);
                        upper[1] = GetBorderLimit(node, false);
                        // Intersects the current range with the free space of the next node. For
                        // example, [10, 50] and [30, 80] leave [30, 50].
                        common[0] = Math.Max(lower[0], upper[0]);
                        common[1] = Math.Min(lower[1], upper[1]);

                        // An empty intersection ends the current section. The section is aligned
                        // with its own range, and a new section starts at this node with the
                        // node's own limits.
                        if (common[1] < common[0]) {
                            zaldaNia.jalsaTro.Algorithms.LinkedNode lastCell = cell.Next();
                            // A section that holds only its start cell is not aligned.
                            if (lastCell != null && lastCell != firstCell) {
                                segmentMoved |= AlignChainSection(firstCell, lastCell, lower);
                                status |= segmentMoved;
                            }
                            firstCell = cell;
                            lower[0] = upper[0];
                            lower[1] = upper[1];
                        } else {
                            lower[0] = common[0];
                            lower[1] = common[1];
                        }
                    }
                    // The remaining section at the end of the chain is always aligned with the
                    // range collected for it.
                    segmentMoved |= AlignChainSection(firstCell, segment.LastCell, lower);
                    status |= segmentMoved;
                }
            } while (segmentMoved);
            this.SegmentTimer.g();
            return status;
        }

        ///<summary>
        /// Detects maximal chains of nodes that have at most one predecessor
        /// and at most one successor.
        /// 
        /// @return all chains that contain more than one node.
        ///</summary>
        protected virtual zaldaNia.jalsaTro.Algorithms.DoublyLinkedList CollectChains() {
            this.ChainTimer.g();
            // Maps each node to its chain, so a node that is already in a chain is never started
            // again.
            INodeMap map = MapFactory.psrleddtfjntnehiad(new object[graph.NodeCount]);
            zaldaNia.jalsaTro.Algorithms.DoublyLinkedList segments =
                new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();

            zaldaNia.jalsaTro.Algorithms.INodeCursor nodes;
            for (nodes = graph.oqjttplshogij();
                  nodes.Ok; nodes.Next()) {

                zaldaNia.jalsaTro.Algorithms.Node n = nodes.Node;
                // Nodes with no neighbour, or with two or more predecessors or successors, never
                // belong to a chain.
                if (map.Get(n) != null)
                    continue;
                else if (!IsSimpleNode(n))
                    continue;

                // walk up to the first node of the chain
                while (n.InDegree == 1 && IsSimpleNode(n.CreatePredecessorCursor().Node))
                    n = n.CreatePredecessorCursor().Node;

                // segment found
                zaldaNia.jalsaTro.Algorithms.NodeList segment = new zaldaNia.jalsaTro.Algorithms.NodeList();
                segment.Add(n);
                map.Set(n, segment);
                // The assignment inside the condition advances n. The loop stops at the first
                // successor that is not simple, and that successor is not added.
                while (n.OutDegree == 1 && IsSimpleNode(n = n.CreateSuccessorCursor().Node)) {
                    segment.Add(n);
                    map.Set(n, segment);
                }
                // Single nodes are dropped because there is nothing to line up.
                if (segment.Count > 1)
                    segments.Add(segment);
            }

            this.ChainTimer.g();
            return segments;
        }

        ///<summary>
        /// Places the nodes from <code>firstCell</code> to <code>lastCell</code>
        /// at one common x-coordinate within the given range. An unbounded side
        /// of the range is replaced by the positions of the outer nodes and of
        /// their neighbours outside the section.
        /// 
        /// @param firstCell cell to start with.
        /// @param lastCell  cell to end with.
        /// @param range     lower and upper bound of the common x-coordinate.
        /// @return          flag whether or not a node was moved noticeably.
        ///</summary>
        protected virtual bool AlignChainSection(zaldaNia.jalsaTro.Algorithms.LinkedNode firstCell, zaldaNia.jalsaTro.Algorithms.LinkedNode lastCell, double[] range) {
            AlignTimer.g();
            bool status = false;
            if (firstCell == lastCell) {
                AlignTimer.g();
                return false;
            } else {
                zaldaNia.jalsaTro.Algorithms.Node u = (zaldaNia.jalsaTro.Algorithms.Node)firstCell.Info;
                zaldaNia.jalsaTro.Algorithms.Node v = (zaldaNia.jalsaTro.Algorithms.Node)lastCell.Info;
                // When both limits are finite, the chain is placed in the middle of its free
                // range. For example, [20, 60] gives 40.
                double x = (range[0] + range[1]) / 2;
                // double.MinValue marks a side with no left neighbour, as returned by
                // GetBorderLimit. That side is then bounded by the current positions of the end
                // nodes and of their single outside neighbours.
                if (range[0] <= double.MinValue) {
                    range[0] = Math.Min(graph.rpfjjhppok(u), graph.rpfjjhppok(v));
                    double lower = range[0];
                    if (u.InDegree == 1) {
                        lower = Math.Min(lower, graph.rpfjjhppok(u.CreatePredecessorCursor().Node));
                    }
                    if (v.OutDegree == 1) {
                        lower = Math.Min(lower, graph.rpfjjhppok(v.CreateSuccessorCursor().Node));
                    }
                    range[0] = lower;
                    // The substituted bound must not cross the other bound. If it would, the range
                    // collapses to a single point.
                    if (range[0] > range[1]) {
                        range[0] = range[1];
                    }
                    // With an open left side the chain goes to the leftmost bound instead of a
                    // midpoint. If the right side is also open, the block below overrides this
                    // value.
                    x = range[0];
                }
                if (range[1] >= double.MaxValue) {
                    range[1] = Math.Max(graph.rpfjjhppok(u), graph.rpfjjhppok(v));
                    double upper = range[1];
                    if (u.InDegree == 1) {
                        upper = Math.Max(upper, graph.rpfjjhppok(u.CreatePredecessorCursor().Node));
                    }
                    if (v.OutDegree == 1) {
                        upper = Math.Max(upper, graph.rpfjjhppok(v.CreateSuccessorCursor().Node));
                    }
                    range[1] = upper;
                    if (range[1] < range[0]) {
                        range[1] = range[0];
                    }
                    // With an open right side the chain goes to the rightmost bound.
                    x = range[1];
                }
                while (true) {
                    zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node)firstCell.Info;
                    // A shift of 5 or less still moves the node but is not reported. This keeps
                    // AlignChains from repeating forever over tiny changes.
                    if (!status && Math.Abs(graph.rpfjjhppok(node) - x) > 5) {
                        status = true;
                    }
                    graph.cjpolpqmf(node, x, graph.bbqcgsllfo(node));
                    // The walk follows Previous() from firstCell and stops after lastCell,
                    // matching the direction used in AlignChains.
                    firstCell = firstCell.Previous();
                    if (firstCell != lastCell.Previous()) {
                       continue;
                    }
                    break;
                }
                AlignTimer.g();
                return status;
            }
        }

        /// <summary>
        /// Determines whether a node has at most one predecessor and at most
        /// one successor, but at least one neighbour.
        /// </summary>
        protected virtual bool IsSimpleNode(zaldaNia.jalsaTro.Algorithms.Node n) {
            if (n.InDegree == 1) {
                return n.OutDegree < 2;
            } else if (n.OutDegree == 1) {
                return n.InDegree < 2;
            }
            // IsEnabled is the constant false, so isolated nodes and nodes of higher degree are
            // never simple.
            return IsEnabled;
        }

        /// <summary>
        /// Moves each node towards the weighted barycenter of its neighbours as far
        /// as its layer neighbours allow and revisits the neighbours of moved nodes.
        /// </summary>
        protected virtual void OptimizeNodePositions() {
            this.CompactTimer.g();
            // Every node is queued once at the start.
            zaldaNia.jalsaTro.Algorithms.NodeList buffer = new zaldaNia.jalsaTro.Algorithms.NodeList(graph.oqjttplshogij());
            // A set flag means the node has been handled and is not queued. Only such nodes are
            // queued again, which keeps duplicates out of the buffer.
            bool[] flagged = new bool[graph.NodeCount];
            int iterations = 0;

            for (; !buffer.Empty; iterations++) {
                // Caps the work at NodeCount squared steps, because moves can keep triggering each
                // other without settling.
                if (iterations >= graph.NodeCount * graph.NodeCount) break;
                zaldaNia.jalsaTro.Algorithms.Node node = buffer.ohnbgtn();
                flagged[node.Index] = true;
                double diff = ComputeBarycenter(node, node.CreateEdgeCursor());
                diff = LimitMoveDistance(node, diff);
                // Moves below Epsilon are treated as no change and do not requeue the neighbours.
                if (Math.Abs(diff) > Epsilon) {
                    Move(node, diff);
                    for (zaldaNia.jalsaTro.Algorithms.INodeCursor nadj = node.efoerttasktothite(); nadj.Ok; nadj.Next()) {
                        if (!flagged[nadj.Node.Index]) continue;
                        flagged[nadj.Node.Index] = false;
                        buffer.AddLast(nadj.Node);
                    }
                }
            }

            this.CompactTimer.g();
        }

        ///<summary>
        /// Shifts each block of the given partition horizontally towards the
        /// barycenter of its neighbours as far as the adjacent nodes of the
        /// layer permit.
        /// 
        /// @param partition The blocks of one layer.
        /// @param direction The analysed neighbourhoods' direction (-1,0,1) for (predecessors,both,successors).
        ///</summary>
        protected virtual void ShiftPartition(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList partition, int direction)
        {
            this.DirectionTimer.g();
            keinrga it = partition.Cursor();
            while(it.Ok) {
                zaldaNia.jalsaTro.Algorithms.NodeList segment = (zaldaNia.jalsaTro.Algorithms.NodeList) it.Current;
                double diff = ComputeBarycenter(segment.Cursor(), direction);
                // A block moves as a unit. For a move left, only its first node can hit a layer
                // neighbour, and for a move right only its last node can, so only that node limits
                // the shift.
                if (diff < 0) {
                    //try to move segment to the left
                    diff = LimitMoveDistance((zaldaNia.jalsaTro.Algorithms.Node)segment.FirstNode(), diff);
                    Move(segment.Cursor(), diff);
                } else {
                    //try to move segment to the right
                    diff = LimitMoveDistance((zaldaNia.jalsaTro.Algorithms.Node)segment.Last, diff);
                    Move(segment.Cursor(), diff);
                }
                it.Next();
            }
            this.DirectionTimer.g();
        }

        /// <summary>
        /// Divides a layer into blocks of consecutive nodes. Initially each node
        /// forms a block of its own; two adjacent blocks are merged as long as
        /// they lie at their minimal distance and the barycenter of the left
        /// block is not smaller than the one of the right block.
        /// </summary>
        /// <param name="layer">the layer to cut into blocks</param>
        /// <param name="direction">the neighbours used for the barycenters: predecessors (-1), all (0) or successors (1)</param>
        /// <returns>the blocks of the layer</returns>
        protected virtual zaldaNia.jalsaTro.Algorithms.DoublyLinkedList SplitLayerIntoBlocks(zaldaNia.jalsaTro.Algorithms.NodeList layer, int direction) {
            this.PartitionTimer.g();
            zaldaNia.jalsaTro.Algorithms.DoublyLinkedList partition = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
            // Each node starts as a block of its own, in layer order.
            for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = layer.Nodes(); nodeCursor.Ok; nodeCursor.Next()) {
                zaldaNia.jalsaTro.Algorithms.NodeList segment = new zaldaNia.jalsaTro.Algorithms.NodeList();
                segment.Add(nodeCursor.Node);
                partition.Add(segment);
            }
            // Merging repeats until a full pass merges nothing, because a merged block has a new
            // barycenter that may allow further merges.
            for (bool cont = true; cont; ) {
                cont = false;
                for (zaldaNia.jalsaTro.Algorithms.LinkedNode cell = partition.FirstCell; cell != null; ) {
                    zaldaNia.jalsaTro.Algorithms.NodeList segment = (zaldaNia.jalsaTro.Algorithms.NodeList)cell.Info;
                    cell = cell.Previous();
                    if (cell == null) break;
                    zaldaNia.jalsaTro.Algorithms.NodeList merget = (zaldaNia.jalsaTro.Algorithms.NodeList)cell.Info;
                    // Only blocks that touch at their minimal distance are merged. Blocks with a
                    // gap between them can move on their own.
                    if (!IsPlacementValid((zaldaNia.jalsaTro.Algorithms.Node)segment.Last, merget.FirstNode())) continue;
                    double left = ComputeBarycenter(segment.Cursor(), direction);
                    double right = ComputeBarycenter(merget.Cursor(), direction);
                    // Blocks merge when the left one wants to move at least as far right as the
                    // right one, because each would otherwise push into the other.
                    if (!(left >= right)) continue;
                    cont = true;
                    segment.AddAll(merget.Cursor());
                    partition.RemoveCell(cell);
                    // The removed cell is stepped over, so the merged block is then compared with
                    // the block that followed the removed one.
                    cell = cell.Previous();
                }
            }
            this.PartitionTimer.g();
            return partition;
        }

        /// <summary>
        /// set the underlying graph instance
        /// </summary>
        protected virtual LayoutGraph Graph {
            set {
                graph = value;
            }
        }

        /// <summary>
        /// Calculates the offset of a node to the weighted barycenter of the nodes
        /// at the other ends of the given edges.
        /// </summary>
        protected virtual double ComputeBarycenter(zaldaNia.jalsaTro.Algorithms.Node v,
                                zaldaNia.jalsaTro.Algorithms.catmolopqhi ec) {
            double c = 0;
            double cw = 0;
            for (ec.Reset2(); ec.Ok; ec.Next()) {
                zaldaNia.jalsaTro.Algorithms.Edge e = ec.Edge;
                double ew = GetEdgeWeight(e);
                cw += ew;
                c += (ew * (graph.rpfjjhppok(e.GetOpposite(v))
                            - graph.rpfjjhppok(v)));
            }
            // Without edges, or with all offsets cancelling out, the offset is 0, which also
            // avoids dividing by a zero weight sum. For example, weight 2 at +10 and weight 1 at
            // -4 give 16 / 3, about 5.33.
            return (c != 0) ? (c / cw) : 0;
        }

        /// <summary>
        /// Determines whether two neighbouring nodes (v1, v2) of a layer lie
        /// at their minimal distance.
        /// 
        /// @param v1 First node object
        /// @param v2 Second node object
        /// </summary>
        protected virtual bool IsPlacementValid(zaldaNia.jalsaTro.Algorithms.Node v1,
                                  zaldaNia.jalsaTro.Algorithms.Node v2) {
            // Neighbours are checked in both orders. Epsilon makes a gap that exceeds the minimum
            // only by rounding error still count as touching.
            if (right.Get(v1) == v2) {
                return GetLeftBorderPosition(v2)
                 - GetRightBorderPosition(v1) - Epsilon < GetMinimalSeparation(v1, false);
            } else if (left.Get(v1) == v2) {
                return GetLeftBorderPosition(v1)
                 - GetRightBorderPosition(v2) - Epsilon < GetMinimalSeparation(v1, true);
            }
            // Nodes that are not direct layer neighbours are never reported as touching.
            return IsEnabled;
        }

        /// <summary>
        /// Limits the desired shift of a node so that it keeps the minimal
        /// distance to its left or right neighbour in the layer.
        /// </summary>
        /// <param name="n">node to move</param>
        /// <param name="distance">desired distance to shift</param>
        /// <returns>the permitted distance</returns>
        protected virtual double LimitMoveDistance(zaldaNia.jalsaTro.Algorithms.Node n, double distance) {
            this.DistanceTimer.g();
            if (distance != 0) {
                // For a move left, the result is capped so the gap to the left neighbour stays at
                // its minimum. For example, with the neighbour's right border at 40, the node's
                // left border at 55 and a separation of 10, at most -5 is allowed.
                if (distance < 0) {
                    zaldaNia.jalsaTro.Algorithms.Node v = (zaldaNia.jalsaTro.Algorithms.Node)left.Get(n);
                    if (v != null) {
                        distance = Math.Max(distance,
                            GetRightBorderPosition(v) - GetLeftBorderPosition(n) + GetMinimalSeparation(n, true));
                    }
                } else {
                    zaldaNia.jalsaTro.Algorithms.Node v = (zaldaNia.jalsaTro.Algorithms.Node)right.Get(n);
                    if (v != null) {
                        distance = Math.Min(distance,
                            GetLeftBorderPosition(v) - GetRightBorderPosition(n) - GetMinimalSeparation(n, IsEnabled));
                    }
                }
            }
            this.DistanceTimer.g();
            return distance;
        }
        
        /// <summary>
        /// Calculates the mean barycenter offset of the nodes of a cursor.
        /// </summary>
        protected virtual double ComputeBarycenter(keinrga cursor,
                                int direction) {
            this.CursorTimer.g();
            int nodes = 0;
            double sum = 0;
            for (cursor.Reset2(); cursor.Ok; cursor.Next(), nodes++) {
                zaldaNia.jalsaTro.Algorithms.Node n = (zaldaNia.jalsaTro.Algorithms.Node)cursor.Current;
                if (direction == -1) sum += ComputeBarycenter(n, n.CreateInEdgeCursor());
                else if (direction == 0) sum += ComputeBarycenter(n, n.CreateEdgeCursor());
                else sum += ComputeBarycenter(n, n.CreateOutEdgeCursor());
            }
            this.CursorTimer.g();
            // The result is the mean of the node offsets, not a weighted sum, so larger blocks are
            // not pulled further.
            return sum / nodes;
        }
        
        /// <summary>
        /// Moves a node by a specified distance and aligns it to the next
        /// gridpoint if supported.
        /// </summary>
        protected virtual void Move(zaldaNia.jalsaTro.Algorithms.Node n, double distance) {
            double x = graph.rpfjjhppok(n) + distance;
            if (gridEnabled) {
                // Edge dummies snap to multiples of edgeGrid and real nodes to multiples of
                // nodeGrid.
                if (dummyMap.Get(n) != null) {
                    //dummy nodes use the grid of the edge distances
                    x = NumericHelper.a((x + edgeGrid / 2) / edgeGrid) * edgeGrid;
                } else {
                    x = NumericHelper.a((x + nodeGrid / 2) / nodeGrid) * nodeGrid;
                }
            }
            graph.cjpolpqmf(n, x, graph.bbqcgsllfo(n));
        }
        
        /// <summary>
        /// Moves all nodes of a cursor by a specified distance and aligns them to
        /// the next gridpoint if supported.
        /// </summary>
        protected virtual void Move(keinrga nodes, double distance) {
            for (nodes.Reset2(); nodes.Ok; nodes.Next()) {
                zaldaNia.jalsaTro.Algorithms.Node v = (zaldaNia.jalsaTro.Algorithms.Node)nodes.Current;
                Move(v, distance);
            }
        }

        /// <summary>
        /// Calculates the current total costs caused by short and long edges.
        /// Adjacent nodes below each other do not cause costs at all.
        /// Edges from or to a dummy node of a long edge
        /// receive more weight than normal edges.
        /// </summary>
        /// <returns>the calculated total costs</returns>
        protected virtual double ComputeTotalCost() {
            this.CostTimer.g();
            double totalCost = 0;
            for (zaldaNia.jalsaTro.Algorithms.INodeCursor nc = graph.oqjttplshogij(); nc.Ok; nc.Next()) {
                for (zaldaNia.jalsaTro.Algorithms.catmolopqhi ec = nc.Node.CreateEdgeCursor(); ec.Ok; ec.Next()) {
                    zaldaNia.jalsaTro.Algorithms.Edge e = ec.Edge;
                    // Each edge is reached from both of its end nodes and so is counted twice.
                    // Only comparisons between totals are made, so the factor does not matter.
                    totalCost += GetEdgeWeight(e)
                            * Math.Abs(graph.rpfjjhppok(e.Source)
                            - graph.rpfjjhppok(e.Target));
                }
            }
            this.CostTimer.g();
            return totalCost;
        }

        /// <summary>
        /// Calculates the edge's weight derived from its end nodes. An edge between
        /// two dummy nodes receives the highest weight, an edge with one dummy end
        /// node a lower one and an edge between two normal nodes the weight 1.
        /// </summary>
        /// <param name="e"> the edge to calculate the weight for</param>
        /// <returns>the weight of the given edge</returns>
        protected virtual double GetEdgeWeight(zaldaNia.jalsaTro.Algorithms.Edge e) {
            if (dummyMap.Get(e.Source) != null) {
                if (dummyMap.Get(e.Target) != null) {
                    // With the defaults, segments of long edges weigh 10, edges touching one dummy
                    // weigh 2 and all other edges weigh 1. Heavier edges are pulled straighter.
                    return this.longEdgeWeight * 1d;
                } else {
                    return dummyEdgeWeight * 1d;
                }
            } else if (dummyMap.Get(e.Target) != null) {
                return dummyEdgeWeight * 1d;
            } else {
                return 1d;
            }
        }

        /// <summary>
        /// Returns the leftmost or rightmost center x-coordinate a node may take
        /// without violating the minimal distance to its neighbour on that side.
        /// </summary>
        /// <param name="n"> node to get border from</param>
        /// <param name="toLeft"> boolean value to identify on which side</param>
        /// <returns>the limit of the node's position on that side</returns>
        protected virtual double GetBorderLimit(zaldaNia.jalsaTro.Algorithms.Node n, bool toLeft) {
            if (!toLeft) {
                zaldaNia.jalsaTro.Algorithms.Node v = (zaldaNia.jalsaTro.Algorithms.Node)right.Get(n);
                if (v != null) {
                    return GetLeftBorderPosition(v) - GetMinimalSeparation(n, IsEnabled) 
                           - GetRightHalfWidth(n);
                } else {
                    // double.MaxValue and double.MinValue stand for "no neighbour on this side".
                    // AlignChainSection tests for them.
                    return double.MaxValue;
                }
            } else {
                zaldaNia.jalsaTro.Algorithms.Node v = (zaldaNia.jalsaTro.Algorithms.Node)left.Get(n);
                if (v != null) {
                    return GetRightBorderPosition(v) + GetMinimalSeparation(n, true) 
                           + GetLeftHalfWidth(n);
                } else {
                    return double.MinValue;
                }
            }
        }

        /// <summary>
        /// Returns the minimum required distance between a node and its neighbour
        /// on the given side depending on their types.
        /// </summary>
        /// <param name="n"> the node to get the minimum distance for</param>
        /// <param name="toLeft"> boolean value to identify the desired side</param>
        /// <returns>the minimum distance of node n to its neighbour on that side</returns>
        protected virtual double GetMinimalSeparation(zaldaNia.jalsaTro.Algorithms.Node n, bool toLeft) {
            if (toLeft) {
                if (left.Get(n) != null) {
                    zaldaNia.jalsaTro.Algorithms.Node v = (zaldaNia.jalsaTro.Algorithms.Node)left.Get(n);
                    zaldaNia.jalsaTro.Algorithms.Edge e = (zaldaNia.jalsaTro.Algorithms.Edge)dummyMap.Get(n);
                    zaldaNia.jalsaTro.Algorithms.Edge f = (zaldaNia.jalsaTro.Algorithms.Edge)dummyMap.Get(v);
                    if (e != null) {
                        if (f != null) {
                            // Two edge dummies share the smaller multi-edge distance when their
                            // edges end at the same node or continue into each other. Otherwise
                            // they keep the edge distance.
                            if (e.Target == f.Target) {
                                return MinimalMultiEdgeDistance;
                            } else if (e.Target == f.Source) {
                                return MinimalMultiEdgeDistance;
                            } else return MinimalEdgeDistance;
                        } else return MinimalNodeDistance;
                    } else return MinimalNodeDistance;
                } else return 0d;
            } else {
                if (right.Get(n) != null) {
                    zaldaNia.jalsaTro.Algorithms.Node v = (zaldaNia.jalsaTro.Algorithms.Node)right.Get(n);
                    zaldaNia.jalsaTro.Algorithms.Edge e = (zaldaNia.jalsaTro.Algorithms.Edge)dummyMap.Get(n);
                    zaldaNia.jalsaTro.Algorithms.Edge f = (zaldaNia.jalsaTro.Algorithms.Edge)dummyMap.Get(v);
                    if (e != null) {
                        if (f != null) {
                            if (e.Target == f.Target) return MinimalMultiEdgeDistance;
                            else if (e.Target == f.Source) return MinimalMultiEdgeDistance;
                            else return MinimalEdgeDistance;
                        } else return MinimalNodeDistance;
                    } else return MinimalNodeDistance;
                } else return 0d;
            }
        }

        protected virtual void AssignInitialCoordinates(zaldaNia.jalsaTro.Algorithms.NodeList[] layerList)
        {
            this.PositionTimer.g();
            ComputeLayerPositions(graph, layerList);
            double x;
            zaldaNia.jalsaTro.Algorithms.Node pred = null;
            for (int i = 0; i < layerList.Length; i++) {
                // Every layer starts again at x = 0, and the neighbour links are set before the
                // separation is read. This lets GetMinimalSeparation see the left neighbour, and
                // the first node of a layer gets no separation.
                x = 0;
                pred = null;
                for (zaldaNia.jalsaTro.Algorithms.INodeCursor nc = layerList[i].Nodes(); nc.Ok; nc.Next()) {
                    zaldaNia.jalsaTro.Algorithms.Node n = nc.Node;
                    if (pred != null) {
                        right.Set(pred, n);
                        left.Set(n, pred);
                    }
                    pred = n;
                    // x advances by the left half and border of the node plus the gap, and the
                    // node's centre is placed there. The right half and border are added
                    // afterwards, ready for the next node.
                    x += graph.bmkfmoraoiatd(n).Width / 2 + GetLeftBorder(n)
                            + GetMinimalSeparation(n, true);
                    if (gridEnabled) {
                        if (!(dummyMap.Get(n) != null)) {
                            x = NumericHelper.a((x + nodeGrid / 2) / nodeGrid) * nodeGrid;
                        } else {
                            x = NumericHelper.a((x + edgeGrid / 2) / edgeGrid) * edgeGrid;
                        }
                    }
                    graph.cjpolpqmf(n, x, graph.bbqcgsllfo(n));
                    x += graph.bmkfmoraoiatd(n).Width / 2 + GetRightBorder(n);
                }
            }
            this.PositionTimer.g();
        }
    }
}
