/*
 * Computes node coordinates for a layered drawing in two passes. ApplyLayering stacks the layers,
 * sizes each from layer-cell minimums and its largest lksofokrf value, and aligns every node
 * inside it; when from-sketch assignment finds a node fixed in its layer it uses NodeLayout
 * instead. ApplyLayeringWithDistance turns in-layer order, lanes, groups, proxies, fixed nodes and
 * edge straightness into weighted, integer-length edges of an auxiliary graph, solves it with
 * brapdaitcnpmqnp.Simplex once or twice, and scales the result back. During that call the provider
 * and distance calculator sit in fields that GetMinDistance and the comparers read.
 */
using System;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    /// <summary>
    /// Settings are plain fields that the two entry points read on every call, so changing a
    /// property affects only later calls. layoutDataProvider and drawingDistanceCalculator are
    /// non-null only while ApplyLayeringWithDistance runs. The position comparer classes and
    /// GetMinDistance read them, so they must only be used inside that call.
    /// </summary>
    public class IncrementalNodePlacer : ILayeringStrategy {
        /// <summary>
        /// Minimum spacing unit used by distributeNodeSide. A handle can become an anchor only if
        /// the gap to the previous anchor exceeds 3.0 times (handles waiting in the current group +
        /// 1), and the room to the node's right end exceeds 3.0 times (handles still to come + 1).
        /// Example: with two handles still to come, the right-hand room must exceed 9.0.
        /// </summary>
        private const double MIN_MEMBER_GAP = 3.0;

        /// <summary>
        /// Threshold on the heaviest auxiliary edge weight. Above 20000, every weight of at least
        /// EDGE_WEIGHT_SCALE is divided down before the simplex runs.
        /// </summary>
        private const Int32 TOP_LAYER_SLACK_VALUE = 20000;
        /// <summary>
        /// The rescaling leaves weights below 1000 alone and adds 1000 to every divided weight. A
        /// rescaled edge therefore still weighs at least 1000 and keeps ranking above every
        /// untouched lighter edge.
        /// </summary>
        private const Int32 EDGE_WEIGHT_SCALE = 1000;

        /// <summary>
        /// Fixed-point factor. Every distance, port offset and fixed-node value is multiplied by
        /// 2520 and turned into an integer before it reaches the simplex. Solver coordinates are
        /// multiplied back by 1/2520, or by 1/5040 when two solutions are summed. Example: a
        /// minimum distance of 10 becomes an edge length of 25200.
        /// </summary>
        private const int SIMLEX_OFFSET = 2520;

        /// <summary>
        /// Set at the start of ApplyLayeringWithDistance and reset to null at its end.
        /// GetMinDistance returns 0 whenever it is null.
        /// </summary>
        private IDrawingDistanceCalculator drawingDistanceCalculator;

        /// <summary>
        /// Same lifetime as drawingDistanceCalculator. IsFixedNode receives its provider as a
        /// parameter, but GetMinDistance, findCrossingEdges and the position comparers read this
        /// field instead.
        /// </summary>
        private IIncrementalItemInfoProvider layoutDataProvider;

        // weights of the auxiliary constraint graph
        private int laneDummySegmentWeight = 800;
        /// <summary>
        /// Used for kept-straight edges between two bend nodes when no node has a lane;
        /// laneDummySegmentWeight replaces it when lanes exist. Both are far above baseEdgeWeight,
        /// so the pull between the ends of such segments outweighs an ordinary edge.
        /// </summary>
        private int dummySegmentWeight = 16000;
        /// <summary>
        /// Weight of both edges that tie a fixed node's helper node to the shared anchor. It holds
        /// each fixed node near its current esnghqqrop value against the pull of ordinary edges.
        /// </summary>
        private int fixedNodeWeight = 32000;
        /// <summary>
        /// Starting weight of every original edge. The middle edge of an odd fan gets an extra four
        /// times this value, i.e. 160 on top.
        /// </summary>
        private int baseEdgeWeight = 40;
        /// <summary>
        /// Multiplied by a lane's LaneTightness to weigh the edge that spans that lane between
        /// separators or borders. Example: tightness 0.5 gives 8000.
        /// </summary>
        private int laneTightnessWeight = 16000;

        // alignment used for nodes without layer cell information
        private double defaultLayerAlignment = 0.5;

        // height used for layers without layer cell information
        private double defaultLayerHeight;

        /// <summary>
        /// When set, ApplyLayeringWithDistance solves twice and averages the two results. Before
        /// the second solve, every auxiliary edge passes through ckhdfokdsso and the helper lengths
        /// are swapped. The flag also drops group-node edges from crossing penalties, and without
        /// lanes it leaves the border edge at the map's default weight.
        /// </summary>
        private bool baryCenterMode;

        /// <summary>
        /// Factor in [0, 1], enforced by the property. It scales the weight of each edge whose two
        /// ends lie in different lanes; 0 removes the pull of such edges entirely.
        /// </summary>
        private double swimLaneCrossingWeight;

        /// <summary>
        /// Together with nodes fixed in the sequence sense of IsFixedNode, enables the fixed anchor
        /// and its helper edges in ApplyLayeringWithDistance.
        /// </summary>
        private bool fromSketchSequenceAssignment = true;

        /// <summary>
        /// Read only by ApplyLayering. When set, any node fixed in its layer switches the layer
        /// placement to NodeLayout.
        /// </summary>
        private bool assignFromSketch = true;

        /// <summary>
        /// Acts in three places. GetMinDistance lets two fixed nodes touch. Bend nodes in layers
        /// that hold fixed nodes have their edges freed from straightening. adjustToFixedNodes
        /// returns at once when this is false.
        /// </summary>
        private bool enforceExactPlacement = true;

        /// <summary>
        /// Budget used in two ways. Each simplex call receives maximalDuration - TimeSource.d() +
        /// start. compactSegments also requires this value to exceed graph.EdgeCount.
        /// </summary>
        private long maximalDuration = long.MaxValue;

        /// <summary>
        /// Together with MaximalDuration, decides compactSegments. That choice selects
        /// crossing-based marking and crossing penalties instead of markNonStraightEdges.
        /// </summary>
        private bool bendReductionEnabled = true;

        /// <summary>
        /// Chooses the weight of the single leftBorder-to-rightBorder edge: 100000000 when set and
        /// 1 otherwise. When set, that edge is by far the heaviest before rescaling.
        /// </summary>
        private bool horizontalCompaction;

        /// <summary>
        /// When set, every original edge is marked not straightened. Its weight is further scaled
        /// by the share of all layers that its original edge spans.
        /// </summary>
        private bool breakLongSegments;

        public virtual bool BendReductionEnabled {
            get {
                return bendReductionEnabled;
            }

            set {
                this.bendReductionEnabled = value;
            }
        }

        public virtual bool HorizontalCompaction {
            get {
                return horizontalCompaction;
            }

            set {
                this.horizontalCompaction = value;
            }
        }

        private bool straightenEdges;

        public virtual bool StraightenEdges {
            get {
                return straightenEdges;
            }

            set {
                straightenEdges = value;
            }
        }

        private int groupCompactionStrategy;

        /// <summary>
        /// Stored as an int. ApplyLayeringWithDistance compares it only with 1; every other value
        /// gives group edges weight 1.
        /// </summary>
        public virtual flbldoborebsajfkeeoke GroupCompactionStrategy {
            get {
                return (flbldoborebsajfkeeoke) groupCompactionStrategy;
            }

            set {
                groupCompactionStrategy = (int) value;
            }
        }

        public virtual bool ExactPlacementEnforced {
            get {
                return enforceExactPlacement;
            }

            set {
                enforceExactPlacement = value;
            }
        }

        /// <summary>
        /// Non-public accessor pair for fromSketchSequenceAssignment, which gates the fixed anchor
        /// in ApplyLayeringWithDistance.
        /// </summary>
        internal virtual bool getFromSketchSequenceAssignment() {
            return fromSketchSequenceAssignment;
        }

        internal virtual void setFromSketchSequenceAssignment(bool fromSketchSequenceAssignment) {
            this.fromSketchSequenceAssignment = fromSketchSequenceAssignment;
        }

        public virtual bool FromSketchLayerAssignment {
            get {
                return assignFromSketch;
            }

            set {
                this.assignFromSketch = value;
            }
        }

        public virtual long MaximalDuration {
            get {
                return maximalDuration;
            }

            set {
                maximalDuration = value;
            }
        }

        public virtual double SwimLaneCrossingWeight {
            get {
                return swimLaneCrossingWeight;
            }

            set {
                // Only values in [0, 1] are accepted. Anything outside throws ArgumentException
                // and leaves the previous value in place.
                if (value < 0 || value > 1) {
                    throw new System.ArgumentException();
                }

                this.swimLaneCrossingWeight = value;
            }
        }

        public virtual bool BaryCenterMode {
            get {
                return baryCenterMode;
            }

            set {
                this.baryCenterMode = value;
            }
        }

        public virtual bool BreakLongSegments {
            get {
                return breakLongSegments;
            }

            set {
                breakLongSegments = value;
            }
        }

        /// <summary>
        /// A node counts only when graph.aqqlphgj returns exactly 0 for it and its info Type is
        /// Bend. A Bend node with any nonzero aqqlphgj value is treated like any other node.
        /// </summary>
        private static bool isBendOrDummyNode(
            IIncrementalItemInfoProvider ldp, Node node) {
            return ((LayoutGraph) (object) node.Graph).aqqlphgj(node) == 0d && ldp.gthatgmmfst(node).Type == NodeDummyType.Bend;
        }

        /// <summary>
        /// True exactly for GroupBegin and GroupEnd dummies.
        /// </summary>
        private static bool isGroupBorderNode(
            IIncrementalItemInfoProvider ldp, Node node) {
            NodeDummyType nodeType = ldp.gthatgmmfst(node).Type;
            return nodeType == NodeDummyType.GroupBegin || nodeType == NodeDummyType.GroupEnd;
        }

        /// <summary>
        /// Marks the in-edges of each layer whose sources lie outside the range
        /// that still allows a straight run of consecutive bend nodes.
        /// </summary>
        private void markNonStraightEdges(ILayerList layers, IIncrementalItemInfoProvider layoutDataProvider, IEdgeMap marked, int[] positions) {
            int layerCount = layers.Size();
            // The scan starts at layer 1 because upperBound for the final run reads the size of
            // layer i - 1.
            for (int i = 1; i < layerCount; i++) {
                // Each layer is cut into runs. A run ends at a straight-run node (in-degree 1,
                // with the node and its source both bend nodes) or at the layer's last node. Every
                // in-edge of a run must have its source position within [lowerBound, upperBound],
                // or it is marked. upperBound is the straight-run source's position, or for the
                // final run the previous layer's size.
                int lowerBound = -1;
                int startIndex = 0;
                int index = 0;
                CellCursor startCell = layers.qnbifmke(i).List.FirstCell;
                CellCursor cell = startCell;
                while (cell != null) {
                    Node node = (Node) cell.Info;
                    Node source = null;
                    bool straightRun = false;
                    if (node.InDegree == 1) {
                        source = node.FirstInEdge.Source;
                        if (isBendOrDummyNode(layoutDataProvider, source) && isBendOrDummyNode(layoutDataProvider, node)) {
                            straightRun = true;
                        }
                    }
                    if (index == layers.qnbifmke(i).List.Count - 1 || straightRun) {
                        // Example: the previous layer has positions 0..4 and this layer holds A,
                        // B, C, with B straight from position 2. At B, A and B accept sources in
                        // [-1, 2], so an A edge from position 3 is marked. lowerBound becomes 2,
                        // and at C, the last node, a C edge from position 1 is marked.
                        int upperBound = straightRun ? positions[source.Index] : layers.qnbifmke(i - 1).List.Count;
                        while (startIndex <= index) {
                            Node current = (Node) startCell.Info;
                            for (Edge edge = current.FirstInEdge; edge != null; edge = edge.NextInEdge) {
                                int sourcePosition = positions[edge.Source.Index];
                                if (sourcePosition < lowerBound || sourcePosition > upperBound) {
                                    marked.SetBool(edge, true);
                                }
                            }
                            // startCell trails cell and advances once per processed node. Each
                            // node's in-edges are therefore checked exactly once, in the run that
                            // contains it.
                            startCell = startCell.qnng();
                            startIndex++;
                        }
                        // Math.Max keeps the bound from moving left when a later straight run has
                        // a smaller source position.
                        lowerBound = Math.Max(lowerBound, upperBound);
                    }
                    index++;
                    cell = cell.qnng();
                }
            }
        }

        /// <summary>
        /// Marks all pairs of crossing edges between consecutive layers.
        /// </summary>
        private void markCrossingEdges(ILayerList layers, IIncrementalItemInfoProvider layoutDataProvider, IEdgeMap marked) {
            int layerCount = layers.Size();
            // All in-edges gathered for a layer are compared pairwise, which is quadratic in their
            // number. crosses throws unless both edges share their source layer and their target
            // layer, so the gathered edges must all connect the same two layers.
            for (int i = 1; i < layerCount; i++) {
                EdgeList edges = new EdgeList();
                ILayerItem layer = layers.qnbifmke(i);
                for (INodeCursor nc = layer.List.Nodes(); nc.IsValid; nc.Next()) {
                    Node node = nc.Node;
                    edges.drngaj((ICursor) node.fnftajagronrhmk());
                }
                Edge[] edgeArray = edges.sipgblcihhe();
                for (int j = 0; j < edgeArray.Length; j++) {
                    Edge first = edgeArray[j];
                    for (int k = j + 1; k < edgeArray.Length; k++) {
                        Edge second = edgeArray[k];
                        if (crosses(first, second, layoutDataProvider)) {
                            // Both edges of a crossing pair are marked, so an edge that crosses
                            // anything loses its straight status.
                            marked.SetBool(first, true);
                            marked.SetBool(second, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks the in-edges of each layer whose sources lie outside the range
        /// bounded by group border nodes.
        /// </summary>
        private void markGroupBorderEdges(ILayerList layers, IIncrementalItemInfoProvider layoutDataProvider, IEdgeMap marked, IEdgeMap excluded, int[] positions) {
            int layerCount = layers.Size();
            for (int i = 1; i < layerCount; i++) {
                int lowerBound = -1;
                int startIndex = 0;
                int index = 0;
                CellCursor startCell = layers.qnbifmke(i).List.FirstCell;
                CellCursor cell = startCell;
                while (cell != null) {
                    Node node = (Node) cell.Info;
                    layoutDataProvider.gthatgmmfst(node);
                    Node source = null;
                    // Same run splitting as markNonStraightEdges, except that a run ends at a
                    // GroupBegin or GroupEnd node with in-degree 1, whatever its source is. Each
                    // out-of-range edge is set in both marked and excluded, which also keeps it
                    // out of later crossing penalties.
                    bool groupBorder = false;
                    if (node.InDegree == 1) {
                        source = node.FirstInEdge.Source;
                        if (isGroupBorderNode(layoutDataProvider, node)) {
                            groupBorder = true;
                        }
                    }
                    if (index == layers.qnbifmke(i).List.Count - 1 || groupBorder) {
                        int upperBound = groupBorder ? positions[source.Index] : layers.qnbifmke(i - 1).List.Count;
                        while (startIndex <= index) {
                            Node current = (Node) startCell.Info;
                            for (Edge edge = current.FirstInEdge; edge != null; edge = edge.NextInEdge) {
                                int sourcePosition = positions[edge.Source.Index];
                                if (sourcePosition < lowerBound || sourcePosition > upperBound) {
                                    marked.SetBool(edge, true);
                                    excluded.SetBool(edge, true);
                                }
                            }
                            startCell = startCell.qnng();
                            startIndex++;
                        }
                        lowerBound = Math.Max(lowerBound, upperBound);
                    }
                    index++;
                    cell = cell.qnng();
                }
            }
        }

        /// <summary>
        /// NodeLayout is used only when from-sketch assignment is on and at least one node is fixed
        /// in the in-layer sense; the scan stops at the first such node. In every other case,
        /// including when the flag is off, the layers are simply stacked.
        /// </summary>
        public virtual void ApplyLayering(
            LayoutGraph graph, IIncrementalItemInfoProvider layoutDataProvider,
            ILayerList layers) {
            if (assignFromSketch) {
                bool hasFixedNodes = false;

                for (INodeCursor nc = graph.khrgpfroknjss(); nc.IsValid; nc.Next()) {
                    if (IsFixedNode(graph, layoutDataProvider, nc.Node, true)) {
                        hasFixedNodes = true;
                        break;
                    }
                }

                if (hasFixedNodes) {
                    NodeLayout(layers, graph, layoutDataProvider);
                } else {
                    NormalNodeLayout(layers, graph, layoutDataProvider);
                }
                return;
            }
            NormalNodeLayout(layers, graph, layoutDataProvider);
        }

        private void NormalNodeLayout(ILayerList layers, LayoutGraph graph, IIncrementalItemInfoProvider layoutDataProvider)
        {
            // Layers are stacked without gaps, each starting where the previous one ends. Example:
            // heights 30, 50 and 20 put the layers at 0, 30 and 80.
            double min = 0.0;

            for (int i = 0; i < layers.Size(); i++) {
                ILayerItem layer = layers.qnbifmke(i);
                double minHeight = getMinimalLayerHeight(graph, layoutDataProvider, layer);
                // A layer is at least as tall as its largest node, even when the layer cells ask
                // for less. Alignments between 0 and 1 therefore keep every node inside its layer.
                minHeight = Math.Max(minHeight, getMaximumInLayerNodeSize(graph, (PointPath) layer.List));

                placeLayer(graph, layoutDataProvider, i, (PointPath) layer.List, minHeight, min);
                min += minHeight;
            }
        }

        /// <summary>
        /// Returns the largest lksofokrf value among the layer's nodes, or 0 for an empty layer.
        /// </summary>
        private double getMaximumInLayerNodeSize(LayoutGraph graph, PointPath nodeList)
        {
            double maxSize = 0;
            CellCursor cursor = nodeList.FirstCell;
            while (cursor != null)
            {
                double height = graph.lksofokrf((Node) cursor.Info);
                maxSize = Math.Max(maxSize, height);

                cursor = cursor.qnng();
            }
            return maxSize;
        }

        /// <summary>
        /// Places the nodes of the given layer vertically inside the layer.
        /// </summary>
        /// <param name="graph">the graph whose nodes are placed</param>
        /// <param name="layoutDataProvider">provides the node information</param>
        /// <param name="layerindex">the index of the current layer</param>
        /// <param name="nodelist">the nodes of the current layer</param>
        /// <param name="layerheight">height of the current layer</param>
        /// <param name="min">the start y-Coordinate of the layer</param>
        private void placeLayer(
            LayoutGraph graph, IIncrementalItemInfoProvider layoutDataProvider, int layerindex,
            PointPath nodelist, double layerheight, double min) {

            CellCursor layerNodesCursor = nodelist.FirstCell;
            while (layerNodesCursor != null) {
                Node node = (Node) layerNodesCursor.Info;
                double height = graph.lksofokrf((Node) layerNodesCursor.Info);

                double alignment = getAlignment(graph, layoutDataProvider, node, layerindex, layerheight);

                // The alignment splits the free space layerheight - height: 0 puts the node at
                // min, and 1 pushes it to the far end. Example: min 100, layer height 50, node 20
                // and alignment 0.5 give currentY 115. qdmskahie then receives 125, which is
                // currentY plus half the node.
                double currentY = min + alignment * (layerheight - height);

                // The first coordinate is kept as graph.esnghqqrop returns it; only the second one
                // is replaced.
                graph.qdmskahie(node, graph.esnghqqrop(node), currentY + height * 0.5);

                layerNodesCursor = layerNodesCursor.qnng();
            }
        }

        /// <summary>
        /// Places the nodes of a layer that contains fixed nodes. Fixed nodes keep
        /// their position, small nodes are aligned with the neighbouring fixed nodes.
        /// </summary>
        private void placeLayerWithFixedNodes(
            LayoutGraph graph, IIncrementalItemInfoProvider layoutDataProvider, int layerindex, Node fixedNode,
            PointPath nodelist, double layerheight, double min) {
            // referenceY starts at the first fixed node's jjdradtjfl value, which serves every
            // node that precedes that node in the layer.
            double referenceY = graph.jjdradtjfl(fixedNode);

            // nextFixed first walks to fixedNode's cell. The main loop then uses it as the marker
            // where the next reference window begins.
            CellCursor nextFixed = nodelist.FirstCell;
            while (nextFixed != null) {
                if (nextFixed.Info.Equals((object) fixedNode)) {
                    break;
                }
                nextFixed = nextFixed.qnng();
            }

            CellCursor previousFixed = null;
            CellCursor cell = nodelist.FirstCell;
            while (cell != null) {
                // On reaching the marked fixed cell, the reference becomes the midpoint between it
                // and the next fixed cell, found by skipping non-fixed cells. When no fixed node
                // follows, the reference is the cell's own value. Example: fixed values 40 and 60
                // give 50 for the nodes between them.
                if ((object) cell == (object) nextFixed) {
                    previousFixed = cell;
                    nextFixed = nextFixed.qnng();
                    while (nextFixed != null && !IsFixedNode(graph, layoutDataProvider, (Node) nextFixed.Info, true)) {
                        nextFixed = nextFixed.qnng();
                    }
                    if (nextFixed != null) {
                        referenceY = 0.5 * (graph.jjdradtjfl((Node) nextFixed.Info) + graph.jjdradtjfl((Node) previousFixed.Info));
                    } else {
                        referenceY = graph.jjdradtjfl((Node) previousFixed.Info);
                    }
                }

                Node node = (Node) cell.Info;
                if (IsFixedNode(graph, layoutDataProvider, node, true)) {
                    // Fixed nodes are written back with their own current values, so they do not
                    // move.
                    graph.qdmskahie(node, graph.esnghqqrop(node), graph.jjdradtjfl(node));
                } else {
                    double height = graph.lksofokrf((Node) cell.Info);
                    double alignment = getAlignment(graph, layoutDataProvider, node, layerindex, layerheight);
                    double currentY;
                    // The threshold is an lksofokrf value below 1. Such nodes get referenceY +
                    // height / 2 as their value; larger nodes use the same alignment formula as
                    // placeLayer.
                    if (height < 1) {
                        currentY = referenceY;
                    } else {
                        currentY = min + alignment * (layerheight - height);
                    }
                    graph.qdmskahie(node, graph.esnghqqrop(node), currentY + height * 0.5);
                }
                cell = cell.qnng();
            }
        }

        /// <summary>
        /// Places the layers vertically so that fixed nodes keep their coordinates.
        /// The layers between two layers with fixed nodes share the remaining space.
        /// </summary>
        private void NodeLayout(ILayerList layers, LayoutGraph graph, IIncrementalItemInfoProvider layoutDataProvider)
        {
            // Arrays indexed by layer. fixedNodes holds the first in-layer-fixed node of each
            // layer (null if none), layerY the layer's start, and layerHeights its height.
            Node[] fixedNodes = new Node[layers.Size()];
            double[] layerY = new double[layers.Size()];
            double[] layerHeights = new double[layers.Size()];
            // Spacing used only before the first fixed layer and after the last one.
            double layerSpacing = 20;
            int lastFixedLayer = -1;

            for (int i = 0; i < layers.Size(); i++) {
                ILayerItem layer = layers.qnbifmke(i);
                // Heights are computed for every layer, non-Normal ones included, because the
                // distribution between fixed layers sums them.
                layerHeights[i] = Math.Max(getMinimalLayerHeight(graph, layoutDataProvider, layer), getMaximumInLayerNodeSize(graph, (PointPath) layer.List));
                // Only Normal layers can anchor the placement; fixed nodes in layers of other
                // types are ignored here.
                if (layer.Type != LayerType.Normal) {
                    continue;
                }

                double minY = double.MaxValue;
                double maxY = double.MinValue;
                for (INodeCursor nc = layer.List.Nodes(); nc.IsValid; nc.Next()) {
                    Node node = nc.Node;
                    if (!IsFixedNode(graph, layoutDataProvider, node, true)) {
                        continue;
                    }
                    if (fixedNodes[i] == null) {
                        fixedNodes[i] = node;
                    }
                    // The layer must cover every fixed node it holds, from the smallest hkab value
                    // to the largest hkab + lksofokrf.
                    minY = Math.Min(minY, graph.hkab(node));
                    maxY = Math.Max(maxY, graph.hkab(node) + graph.lksofokrf(node));
                }
                if (fixedNodes[i] == null) {
                    continue;
                }

                // A layer that must be taller than its fixed span grows equally on both sides, so
                // the fixed nodes stay centred. Example: a span of 100..140 with a required height
                // of 60 becomes 90..150.
                if (layerHeights[i] > maxY - minY) {
                    double extra = (layerHeights[i] - (maxY - minY)) * 0.5;
                    minY -= extra;
                    maxY += extra;
                    layerHeights[i] = maxY - minY;
                } else {
                    layerHeights[i] = maxY - minY;
                }
                layerY[i] = minY;

                // The layers between the previous fixed layer and this one are laid out upward
                // from this layer's start, each separated by gap.
                if (i > 0) {
                    double heightSum = 0;
                    for (int j = i - 1; j > lastFixedLayer; j--) {
                        heightSum += layerHeights[j];
                    }
                    double gap = layerSpacing;
                    if (lastFixedLayer > -1) {
                        // Between two fixed layers, the free space minus the heights in between is
                        // shared equally among the i - lastFixedLayer gaps. Example: previous
                        // fixed layer at 0 with height 40, this one at 200, and one layer of
                        // height 60 between: gap (160 - 60) / 2 = 50, so the middle layer starts
                        // at 90.
                        double space = layerY[i] - (layerY[lastFixedLayer] + layerHeights[lastFixedLayer]);
                        gap = (space - heightSum) / (i - lastFixedLayer);
                    }
                    for (int j = i - 1; j > lastFixedLayer; j--) {
                        layerY[j] = layerY[j + 1] - layerHeights[j] - gap;
                    }
                }
                lastFixedLayer = i;
            }

            // Layers after the last fixed one are stacked downward, separated by the 20 spacing.
            if (lastFixedLayer > -1) {
                for (int i = lastFixedLayer + 1; i < layers.Size(); i++) {
                    layerY[i] = layerY[i - 1] + layerHeights[i - 1] + layerSpacing;
                }
            }

            // Layers with a fixed node go through placeLayerWithFixedNodes so that node keeps its
            // value; all others use plain alignment placement.
            for (int i = 0; i < layers.Size(); i++) {
                ILayerItem layer = layers.qnbifmke(i);
                if (fixedNodes[i] == null) {
                    placeLayer(graph, layoutDataProvider, i, (PointPath) layer.List, layerHeights[i], layerY[i]);
                } else {
                    placeLayerWithFixedNodes(graph, layoutDataProvider, i, fixedNodes[i], (PointPath) layer.List, layerHeights[i], layerY[i]);
                }
            }
        }

        /// <summary>
        /// Determines whether the node has to keep its current coordinates.
        /// </summary>
        /// <param name="inLayer">whether the y-coordinate (true) or the x-coordinate (false) is queried</param>
        protected virtual bool IsFixedNode(LayoutGraph graph, IIncrementalItemInfoProvider provider, Node node, bool inLayer) {
            if (node == null) {
                return false;
            }
            IGroupInfo info = provider.gthatgmmfst(node);
            if (inLayer) {
                if (info == null || info.Type != NodeDummyType.Normal) {
                    return false;
                }
                if (info.PortSide.Type == IncrementalPlacementMode.PlaceUsingExactLayerCoordinates) {
                    return true;
                }
                return info.PortSide.Type == IncrementalPlacementMode.PlaceUsingExactCoordinates;
            }
            if (info == null || info.Type != NodeDummyType.Normal) {
                return false;
            }
            if (info.PortSide.Type == IncrementalPlacementMode.PlaceUsingExactSequenceCoordinates) {
                return true;
            }
            return info.PortSide.Type == IncrementalPlacementMode.PlaceUsingExactCoordinates;
        }

        /// <summary>
        /// Returns the minimum height of the given layer as requested by the layer cells
        /// of its nodes or the default height if no node provides one.
        /// </summary>
        protected virtual double getMinimalLayerHeight(LayoutGraph graph, IIncrementalItemInfoProvider ldp, ILayerItem layer) {
            // done records whether any node has a layer cell, so a cell that asks for 0 yields 0
            // rather than defaultLayerHeight. Example: cells asking for 20 and 35 give 35; a layer
            // with no cells gives defaultLayerHeight.
            double result = 0;
            bool done = false;

            for (CellCursor ncs = layer.List.FirstCell; ncs != null; ncs = ncs.qnng()) {
                Node node = (Node) ncs.Info;
                LabelCellInfo cellInfo = ldp.gthatgmmfst(node).LayerCell;
                if (cellInfo == null) {
                    continue;
                }

                done = true;
                result = Math.Max(result, cellInfo.MinimumLayerHeight);
            }

            return done ? result : defaultLayerHeight;
        }

        /// <summary>
        /// Returns the alignment of the node inside its layer.
        /// </summary>
        protected virtual double getAlignment(LayoutGraph graph, IIncrementalItemInfoProvider ldp, Node node, int layerIndex, double minLayerHeight) {
            // Only the node's layer cell is read; graph, layerIndex and minLayerHeight do not
            // affect the result. Nodes without a cell get defaultLayerAlignment.
            LabelCellInfo cellInfo = ldp.gthatgmmfst(node).LayerCell;
            if (cellInfo == null) {
                return defaultLayerAlignment;
            }
            return cellInfo.LayerAlignment;
        }

        /// <summary>
        /// Assigns the x-coordinates of all nodes by solving a network simplex problem
        /// on an auxiliary constraint graph.
        /// </summary>
        public virtual void ApplyLayeringWithDistance(
            LayoutGraph graph, IIncrementalItemInfoProvider layoutDataProvider,
            ILayerList layers, IDrawingDistanceCalculator drawingDistanceCalculator) {

            // start anchors the budget. Each simplex call is bounded by maximalDuration -
            // TimeSource.d() + start, so later calls receive only what remains.
            long start = TimeSource.d();

            // These fields must be set before anything below calls GetMinDistance or builds a
            // position comparer. They are cleared again at the end of the method.
            this.layoutDataProvider = layoutDataProvider;
            this.drawingDistanceCalculator = drawingDistanceCalculator;

            // Both arrays are indexed by Node.Index, which must lie in [0, graph.N).
            int[] positionInLayer = new int[graph.N];
            int[] laneOfNode = new int[graph.N];
            int maxLaneIndex = -1;

            bool containsFixedNodes = false;

            for (int i = 0; i < layers.Size(); i++) {
                int orderInLayer = 0;
                for (CellCursor cursor = layers.qnbifmke(i).List.FirstCell; cursor != null; cursor = cursor.qnng()) {
                    Node node = (Node) cursor.Info;

                    // containsFixedNodes uses the sequence sense (inLayer false). It later gates
                    // both the freeing of bend nodes and the fixed anchor.
                    if (IsFixedNode(graph, layoutDataProvider, node, false)) {
                        containsFixedNodes = true;
                    }

                    int nodeIndex = node.Index;
                    positionInLayer[nodeIndex] = orderInLayer++;

                    LaneDescriptor nodeLane = this.layoutDataProvider.gthatgmmfst(node).LaneDescriptor;
                    if (nodeLane != null) {
                        int laneIndex = nodeLane.ComputedLaneIndex;
                        laneOfNode[nodeIndex] = laneIndex;
                        maxLaneIndex = Math.Max(maxLaneIndex, laneIndex);
                    } else {
                        // -1 marks a node without a LaneDescriptor.
                        laneOfNode[nodeIndex] = -1;
                    }
                }
            }

            // Segment compaction needs bend reduction and a budget above the edge count. With the
            // default budget of long.MaxValue, only the flag matters.
            bool compactSegments = BendReductionEnabled && MaximalDuration > graph.EdgeCount;
            // Either data provider puts the whole method into alignment mode. Straight edges then
            // come from selectStraightEdges, nodes share aux nodes through alignTo, and crossing
            // penalties are skipped.
            IDataMapReader criticalEdges = graph.jhnrddgjtljrbas(CriticalEdgeKeys.CriticalEdgeDpKey);
            IDataMapReader alignmentNodes = graph.jhnrddgjtljrbas("y.layout.hierarchic.incremental.SimlexNodePlacer.NODE_TO_ALIGN_WITH");
            // notStraightened is true for edges whose ends may take different coordinates. The
            // steps that follow only ever add marks, never clear them.
            IEdgeMap notStraightened = nfts.rpjoijdgibrrtrrbta(new bool[graph.E]);
            if (criticalEdges != null || alignmentNodes != null) {
                // straightened holds the selected edges, and every edge not in it is marked by
                // inverting the map.
                IEdgeMap straightened = nfts.rpjoijdgibrrtrrbta(new bool[graph.E]);
                selectStraightEdges(graph, layers, layoutDataProvider, straightened, alignmentNodes);

                IEdgeCursor ec = graph.qetabofqmmnpr();
                while (ec.IsValid) {
                    Edge curEdge = ec.Edge;
                    notStraightened.SetBool(curEdge, !straightened.GetBool(curEdge));
                    ec.Next();
                }
            } else if (compactSegments) {
                // Crossing edges lose straightness here; the penalties for them are added per
                // layer further down.
                markCrossingEdges(layers, layoutDataProvider, notStraightened);
            } else {
                markNonStraightEdges(layers, layoutDataProvider, notStraightened, positionInLayer);
            }

            IEdgeMap excludedEdges = nfts.lsmkgcijetgqblhncfr();
            // Group border runs are marked in every mode, and excludedEdges keeps them out of
            // findCrossingEdges.
            markGroupBorderEdges(layers, layoutDataProvider, notStraightened, excludedEdges, positionInLayer);

            // The auxiliary graph gives one coordinate per aux node. edgeNodes[e] will hold the
            // helper node of original edge e, and auxNodes[v] the aux node of original node v.
            // Several original nodes may share one aux node and thus one coordinate.
            Graph auxiliaryGraph = new Graph();
            IEdgeMap edgeWeightsData = auxiliaryGraph.oimdrdfneblet();
            IEdgeMap edgeLengthsData = auxiliaryGraph.oimdrdfneblet();
            Node[] edgeNodes = new Node[graph.E];
            Node[] auxNodes = new Node[graph.N];
            // leftBorder and rightBorder bound every layer. The first and last nodes of each layer
            // get spacing edges to them.
            Node leftBorder = auxiliaryGraph.tpeofjrqdn();
            Node rightBorder = auxiliaryGraph.tpeofjrqdn();
            Node fixedAnchor = null;
            int laneCount = maxLaneIndex + 1;
            double[] laneLeft = null;
            double[] laneRight = null;
            Node[] laneSeparators = null;

            // Lane setup runs only when at least one node has a lane. laneSeparators holds one
            // node per boundary between neighbouring lanes, so k lanes need k - 1 separators.
            if (laneCount > 0) {
                laneSeparators = new Node[laneCount - 1];
                laneLeft = new double[laneCount];
                laneRight = new double[laneCount];
                double[] laneTightness = new double[laneCount];
                double[] laneMinWidth = new double[laneCount];
                for (int i = 0, n = layers.Size(); i < n; i++) {
                    int orderInLayer = 0;
                    for (CellCursor cursor = layers.qnbifmke(i).List.FirstCell; cursor != null; cursor = cursor.qnng()) {
                        Node node = (Node) cursor.Info;
                        int nodeIndex = node.Index;
                        // positionInLayer is recomputed here with the same values as in the first
                        // pass.
                        positionInLayer[nodeIndex] = orderInLayer++;

                        LaneDescriptor nodeLane = this.layoutDataProvider.gthatgmmfst(node).LaneDescriptor;
                        if (nodeLane != null) {
                            int laneIndex = nodeLane.ComputedLaneIndex;
                            // For each lane, the largest inset, minimum width and tightness over
                            // all its nodes are kept.
                            laneLeft[laneIndex] = Math.Max(laneLeft[laneIndex], nodeLane.LeftLaneInset);
                            laneRight[laneIndex] = Math.Max(laneRight[laneIndex], nodeLane.RightLaneInset);
                            laneMinWidth[laneIndex] = Math.Max(laneMinWidth[laneIndex], nodeLane.MinimumLaneWidth);
                            laneTightness[laneIndex] = Math.Max(laneTightness[laneIndex], nodeLane.LaneTightness);
                        }
                    }
                }

                // The edge from separator i - 1 to separator i spans lane i. Its length is lane
                // i's minimum width, and its weight pulls the lane narrow in proportion to the
                // lane's tightness.
                for (int i = 0; i < laneCount - 1; i++) {
                    laneSeparators[i] = auxiliaryGraph.tpeofjrqdn();
                    if (i > 0) {
                        addLayerEdge(laneSeparators[i - 1], laneSeparators[i], laneMinWidth[i], laneTightnessWeight * laneTightness[i], auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                    }
                }
                if (laneCount > 1) {
                    // The outer lanes border leftBorder or rightBorder, and those edges subtract
                    // the left or right inset; a single lane subtracts both. Example: minimum
                    // width 100 with insets 10 and 5 gives a length of 85, i.e. 214200 after
                    // scaling. A result at or below 0 becomes length 0.
                    addLayerEdge(leftBorder, laneSeparators[0], laneMinWidth[0] - laneLeft[0], laneTightnessWeight * laneTightness[0], auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                    addLayerEdge(laneSeparators[laneCount - 2], rightBorder, laneMinWidth[laneCount - 1] - laneRight[laneCount - 1], laneTightnessWeight * laneTightness[laneCount - 1], auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                } else {
                    addLayerEdge(leftBorder, rightBorder, laneMinWidth[0] - laneLeft[0] - laneRight[0], laneTightnessWeight * laneTightness[0], auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                }

                if (laneSeparators != null) {
                    // Edges between different lanes, or starting at a node without a lane, can
                    // neither stay straight nor take part in crossing penalties.
                    IEdgeCursor ec = graph.qetabofqmmnpr();
                    while (ec.IsValid) {
                        Edge edge = ec.Edge;
                        int src = edge.Source.Index;
                        int tgt = edge.Target.Index;
                        if (laneOfNode[src] != laneOfNode[tgt] || laneOfNode[src] == -1) {
                            notStraightened.SetBool(edge, true);
                            excludedEdges.SetBool(edge, true);
                        }
                        ec.Next();
                    }
                }
            }

            // In every layer that holds a node fixed in the sequence sense, each bend node's first
            // in-edge and its node.namgsalcjlat edge are marked. The bend node therefore gets its
            // own aux node instead of sharing one with its predecessor, and its edges are excluded
            // from crossing penalties.
            if (enforceExactPlacement) {
                if (containsFixedNodes) {
                    for (int currentLayerIndex = 0; currentLayerIndex < layers.Size(); currentLayerIndex++) {
                        ILayerItem layer = layers.qnbifmke(currentLayerIndex);

                        bool containsFixedNode = false;
                        for (CellCursor layerNodesCursor = layer.List.FirstCell; layerNodesCursor != null; layerNodesCursor = layerNodesCursor.qnng()) {
                            Node node = (Node) layerNodesCursor.Info;
                            if (IsFixedNode(graph, layoutDataProvider, node, false)) {
                                containsFixedNode = true;
                                break;
                            }
                        }

                        if (containsFixedNode) {
                            for (CellCursor layerNodesCursor = layer.List.FirstCell; layerNodesCursor != null; layerNodesCursor = layerNodesCursor.qnng()) {
                                Node node = (Node) layerNodesCursor.Info;
                                if (isBendOrDummyNode(layoutDataProvider, node)) {
                                    notStraightened.SetBool(node.FirstInEdge, true);
                                    notStraightened.SetBool(node.namgsalcjlat, true);
                                    excludedEdges.SetBool(node.FirstInEdge, true);
                                    excludedEdges.SetBool(node.namgsalcjlat, true);
                                }
                            }
                        }
                    }
                }
            }

            // Every edge loses straightness. The weight step below then scales each edge by its
            // original edge's layer span.
            if (BreakLongSegments) {
                IEdgeCursor ec = graph.qetabofqmmnpr();
                while (ec.IsValid) {
                    Edge curEdge = ec.Edge;
                    notStraightened.SetBool(curEdge, true);
                    ec.Next();
                }
            }

            // The single border edge carries the pressure towards a narrow drawing. Horizontal
            // compaction makes it the heaviest edge before rescaling.
            int borderWeight = HorizontalCompaction ? 100000000 : 1;
            if (!baryCenterMode) {
                Edge borderEdge = auxiliaryGraph.CreateEdge(leftBorder, rightBorder);
                edgeWeightsData.SetInt(borderEdge, borderWeight);
            } else {
                Edge borderEdge = auxiliaryGraph.CreateEdge(leftBorder, rightBorder);
                // In barycenter mode without lanes, the border edge exists but keeps the map's
                // default weight.
                if (laneCount != 0) {
                    edgeWeightsData.SetInt(borderEdge, borderWeight);
                }
            }

            // Weight for kept-straight bend-to-bend edges; lanes lower it from 16000 to 800.
            int segmentWeight = laneCount == 0 ? dummySegmentWeight : laneDummySegmentWeight;
            // Keyed by group node and shared across all layers. Every GroupBegin of one group uses
            // the same aux node, and every GroupEnd another one, so the group gets one left and
            // one right coordinate.
            zaldaNia.jalsaTro.Util.INodeMap groupLeftNodes = new EdgeDataMap();
            zaldaNia.jalsaTro.Util.INodeMap groupRightNodes = new EdgeDataMap();
            // groupEdges collects the group left-to-right edges; the compaction strategy sets
            // their weight later.
            EdgeList groupEdges = new EdgeList();
            zaldaNia.jalsaTro.Algorithms.INodeMap alignTo = null;

            // alignTo maps a node to the node whose aux node it reuses. A kept-straight edge
            // aligns its target with its source and has its end points centred by
            // distributeEdgeEndpoints, after which explicit alignment data overrides. The
            // aligned-to node must receive its aux node earlier in the sweep, i.e. in an earlier
            // layer or further left.
            if (criticalEdges != null || alignmentNodes != null) {
                alignTo = nfts.sbeagdkoejkioooifkn();
                IEdgeCursor ec = graph.qetabofqmmnpr();
                while (ec.IsValid) {
                    Edge edge = ec.Edge;
                    if (!notStraightened.GetBool(edge)) {
                        alignTo.Set(edge.Target, edge.Source);
                        distributeEdgeEndpoints(edge, graph, layoutDataProvider, 0.5, true);
                    }
                    ec.Next();
                }
                if (alignmentNodes != null) {
                    INodeCursor nc = graph.khrgpfroknjss();
                    while (nc.IsValid) {
                        Node node = nc.Node;
                        if (alignmentNodes.Get(node) != null) {
                            alignTo.Set(node, alignmentNodes.Get(node));
                        }
                        nc.Next();
                    }
                }
            }

            // Sweeps each layer from left to right and emits minimum-distance edges between
            // neighbours of several kinds. These are regular nodes (lastNode/lastAux), Normal
            // nodes, upper and lower side proxies with their owners, and group edge proxies with
            // the last nodes that have ports. Lane and border edges are added as well.
            for (int currentLayerIndex = 0; currentLayerIndex < layers.Size(); currentLayerIndex++) {
                ILayerItem layer = layers.qnbifmke(currentLayerIndex);
                // Running extremes of the jjdradtjfl values along the current upper and lower
                // proxy chains, used by the overlap test between the two chains.
                double maxUpperProxyX = double.MinValue;
                double minLowerProxyX = double.MaxValue;
                Node lastLowerProxy = null;
                Node lastLowerProxyAux = null;
                IGroupInfo lastLowerProxyInfo = null;
                Node lastLowerProxyOwner = null;
                Node lastUpperProxy = null;
                Node lastUpperProxyAux = null;
                IGroupInfo lastUpperProxyInfo = null;
                Node lastUpperProxyOwner = null;
                Node lastNormalNode = null;
                Node lastNormalAux = null;
                Node lastNode = null;
                Node lastAux = null;
                zaldaNia.jalsaTro.Util.INodeMap groupBeginNodes = new EdgeDataMap();
                Node lastUpperGroupProxy = null;
                Node lastUpperPortNode = null;
                Node lastLowerGroupProxy = null;
                Node lastLowerPortNode = null;
                // Groups begun in this layer and not yet closed by their GroupEnd or consumed by a
                // group edge proxy. One stack serves upper proxies, the other lower ones.
                zaldaNia.jalsaTro.Util.IList openUpperGroups = new ObjectList(16);
                zaldaNia.jalsaTro.Util.IList openLowerGroups = new ObjectList(16);
                // Same-layer side proxies are handled after the sweep, once every node of the
                // layer has an aux node.
                rejiofas sameLayerProxies = new rejiofas();

                for (CellCursor cell = layer.List.FirstCell; cell != null; cell = cell.qnng()) {
                    Node node = (Node) cell.Info;
                    int nodeIndex = node.Index;
                    IGroupInfo info = layoutDataProvider.gthatgmmfst(node);
                    Node owner = null;
                    Node aux;

                    // Group borders reuse the group's shared aux node, and a GroupBegin opens the
                    // group on both stacks.
                    if (isGroupBorderNode(layoutDataProvider, node)) {
                        IGroupInfo borderInfo = layoutDataProvider.gthatgmmfst(node);
                        if (borderInfo.Type == NodeDummyType.GroupBegin) {
                            Node groupLeft = (Node) groupLeftNodes.Get(borderInfo.AssociatedNode);
                            if (groupLeft == null) {
                                groupLeft = auxiliaryGraph.tpeofjrqdn();
                                groupLeftNodes.Put(borderInfo.AssociatedNode, groupLeft);
                            }
                            auxNodes[nodeIndex] = aux = groupLeft;
                            groupBeginNodes.Put(borderInfo.AssociatedNode, node);
                            openUpperGroups.Add((object) borderInfo.AssociatedNode);
                            openLowerGroups.Add((object) borderInfo.AssociatedNode);
                        } else {
                            Node groupRight = (Node) groupRightNodes.Get(borderInfo.AssociatedNode);
                            if (groupRight == null) {
                                groupRight = auxiliaryGraph.tpeofjrqdn();
                                groupRightNodes.Put(borderInfo.AssociatedNode, groupRight);
                            }
                            auxNodes[nodeIndex] = aux = groupRight;
                            // A GroupEnd receives edges from the last upper and lower group edge
                            // proxies of the same group, keeping those proxies left of the group's
                            // right side.
                            if (lastUpperGroupProxy != null && (object) layoutDataProvider.gthatgmmfst(lastUpperGroupProxy).AssociatedNode == (object) borderInfo.AssociatedNode) {
                                addLayerEdge(auxNodes[lastUpperGroupProxy.Index], aux, GetMinDistance(graph, layer, lastUpperGroupProxy, node), 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            }
                            if (lastLowerGroupProxy != null && (object) layoutDataProvider.gthatgmmfst(lastLowerGroupProxy).AssociatedNode == (object) borderInfo.AssociatedNode) {
                                addLayerEdge(auxNodes[lastLowerGroupProxy.Index], aux, GetMinDistance(graph, layer, lastLowerGroupProxy, node), 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            }
                            // A group is popped only when it is on top of its stack; otherwise the
                            // stack is left unchanged.
                            if (openUpperGroups.Count > 0 && openUpperGroups.Get(openUpperGroups.Count - 1) == (object) borderInfo.AssociatedNode) {
                                openUpperGroups.Remove(openUpperGroups.Count - 1);
                            }
                            if (openLowerGroups.Count > 0 && openLowerGroups.Get(openLowerGroups.Count - 1) == (object) borderInfo.AssociatedNode) {
                                openLowerGroups.Remove(openLowerGroups.Count - 1);
                            }
                        }
                    } else if (alignTo != null && alignTo.Get(node) != null) {
                        Node alignedAux = auxNodes[((Node) alignTo.Get(node)).Index];
                        auxNodes[nodeIndex] = aux = alignedAux;
                    } else if (alignTo == null && isBendOrDummyNode(layoutDataProvider, node) && isBendOrDummyNode(layoutDataProvider, node.FirstInEdge.Source) && !notStraightened.GetBool(node.FirstInEdge)) {
                        Node predecessorAux = auxNodes[node.FirstInEdge.Source.Index];
                        auxNodes[nodeIndex] = aux = predecessorAux;
                    } else {
                        // Every other node gets an aux node of its own.
                        auxNodes[nodeIndex] = aux = auxiliaryGraph.tpeofjrqdn();
                    }

                    if (info.Type == NodeDummyType.SameLayerSideProxy) {
                        sameLayerProxies.Add((object) node);
                    }

                    // For nodes other than group edge proxies, the smallest .a value among port
                    // points is found separately for the upper and lower side. Upper uses in-edge
                    // TargetPoints, lower uses out-edge SourcePoints, and same-layer edges are
                    // sorted by UpperSameLayerEdge. That value offsets the distance to a pending
                    // group proxy.
                    if (info.Type != NodeDummyType.ProxyForEdgeAtGroup) {
                        double minUpperPortX = double.MaxValue;
                        double minLowerPortX = double.MaxValue;
                        if (node.InDegree > 0) {
                            for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
                                minUpperPortX = Math.Min(minUpperPortX, graph.sahfrgpdbngso(inEdge).TargetPoint.a);
                            }
                        }
                        if (node.OutDegree > 0) {
                            for (Edge outEdge = node.namgsalcjlat; outEdge != null; outEdge = outEdge.NextOutEdge) {
                                minLowerPortX = Math.Min(minLowerPortX, graph.sahfrgpdbngso(outEdge).SourcePoint.a);
                            }
                        }
                        CellCursor firstSameLayerCell = info.FirstSameLayerEdgeCell;
                        if (firstSameLayerCell != null) {
                            for (CellCursor sameLayerCell = firstSameLayerCell; sameLayerCell != null; sameLayerCell = sameLayerCell.qnng()) {
                                Edge sameLayerEdge = (Edge) sameLayerCell.Info;
                                double portX;
                                if ((object) sameLayerEdge.Source == (object) node) {
                                    portX = graph.sahfrgpdbngso(sameLayerEdge).SourcePoint.a;
                                } else {
                                    portX = graph.sahfrgpdbngso(sameLayerEdge).TargetPoint.a;
                                }
                                ILayoutItemInfo edgeInfo = layoutDataProvider.tlrskfeedhr(sameLayerEdge);
                                if (edgeInfo != null) {
                                    if (edgeInfo.UpperSameLayerEdge) {
                                        minUpperPortX = Math.Min(minUpperPortX, portX);
                                    } else {
                                        minLowerPortX = Math.Min(minLowerPortX, portX);
                                    }
                                }
                            }
                        }
                        // A pending lower group proxy is closed against this node with length
                        // max(0, GetMinDistance - minLowerPortX). Example: distance 10 and
                        // smallest port value -4 give 14, while a port value of 12 gives 0.
                        if (minLowerPortX != double.MaxValue) {
                            if (lastLowerGroupProxy != null) {
                                addLayerEdge(auxNodes[lastLowerGroupProxy.Index], aux, Math.Max(0d, GetMinDistance(graph, layer, lastLowerGroupProxy, null) - minLowerPortX), 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                                lastLowerGroupProxy = null;
                            }
                            lastLowerPortNode = node;
                        }
                        if (minUpperPortX != double.MaxValue) {
                            if (lastUpperGroupProxy != null) {
                                addLayerEdge(auxNodes[lastUpperGroupProxy.Index], aux, Math.Max(0d, GetMinDistance(graph, layer, lastUpperGroupProxy, null) - minUpperPortX), 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                                lastUpperGroupProxy = null;
                            }
                            lastUpperPortNode = node;
                        }
                    }

                    // Group edge proxies chain separately in an upper and a lower row. A proxy
                    // without edges takes its side from its first same-layer edge and defaults to
                    // upper when it has none; otherwise any in-edge makes it upper.
                    if (info.Type == NodeDummyType.ProxyForEdgeAtGroup) {
                        bool upper;
                        if (node.Degree == 0) {
                            CellCursor sameLayerCell = info.FirstSameLayerEdgeCell;
                            if (sameLayerCell != null) {
                                Edge sameLayerEdge = (Edge) sameLayerCell.Info;
                                ILayoutItemInfo edgeInfo = this.layoutDataProvider.tlrskfeedhr(sameLayerEdge);
                                upper = edgeInfo.UpperSameLayerEdge;
                            } else {
                                upper = true;
                            }
                        } else {
                            upper = node.InDegree > 0;
                        }

                        if (upper) {
                            // The last node with upper ports must stay left of this proxy by its
                            // largest upper port value plus the distance, and never by less than
                            // 0.
                            if (lastUpperPortNode != null) {
                                double maxPortX = double.MinValue;
                                for (Edge inEdge = lastUpperPortNode.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
                                    maxPortX = Math.Max(maxPortX, graph.sahfrgpdbngso(inEdge).TargetPoint.a);
                                }
                                for (CellCursor sameLayerCell = layoutDataProvider.gthatgmmfst(lastUpperPortNode).FirstSameLayerEdgeCell; sameLayerCell != null; sameLayerCell = sameLayerCell.qnng()) {
                                    Edge sameLayerEdge = (Edge) sameLayerCell.Info;
                                    double portX;
                                    if ((object) sameLayerEdge.Source == (object) lastUpperPortNode) {
                                        portX = graph.sahfrgpdbngso(sameLayerEdge).SourcePoint.a;
                                    } else {
                                        portX = graph.sahfrgpdbngso(sameLayerEdge).TargetPoint.a;
                                    }
                                    ILayoutItemInfo edgeInfo = layoutDataProvider.tlrskfeedhr(sameLayerEdge);
                                    if (edgeInfo != null && edgeInfo.UpperSameLayerEdge) {
                                        maxPortX = Math.Max(maxPortX, portX);
                                    }
                                }
                                addLayerEdge(auxNodes[lastUpperPortNode.Index], aux, Math.Max(0d, maxPortX + GetMinDistance(graph, layer, null, node)), 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            }
                            // The innermost open group's left aux node gets an edge of half the
                            // distance to this proxy. All open groups are then cleared, so only
                            // the first proxy after a GroupBegin is tied to the group's left side.
                            if (openUpperGroups.Count > 0) {
                                Node group = (Node) openUpperGroups.Get(openUpperGroups.Count - 1);
                                openUpperGroups.Clear();
                                Node groupLeft = (Node) groupLeftNodes.Get(group);
                                addLayerEdge(groupLeft, aux, GetMinDistance(graph, layer, null, node) * 0.5, 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            }
                            // Consecutive upper proxies are kept apart by the full distance. This
                            // proxy becomes the pending one, and the port node counts as consumed.
                            if (lastUpperGroupProxy != null) {
                                addLayerEdge(auxNodes[lastUpperGroupProxy.Index], aux, GetMinDistance(graph, layer, lastUpperGroupProxy, node), 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            }
                            lastUpperGroupProxy = node;
                            lastUpperPortNode = null;
                        } else {
                            // Mirror of the upper case, using out-edges and lower same-layer
                            // edges.
                            if (lastLowerPortNode != null) {
                                double maxPortX = double.MinValue;
                                for (Edge outEdge = lastLowerPortNode.namgsalcjlat; outEdge != null; outEdge = outEdge.NextOutEdge) {
                                    maxPortX = Math.Max(maxPortX, graph.sahfrgpdbngso(outEdge).SourcePoint.a);
                                }
                                for (CellCursor sameLayerCell = layoutDataProvider.gthatgmmfst(lastLowerPortNode).FirstSameLayerEdgeCell; sameLayerCell != null; sameLayerCell = sameLayerCell.qnng()) {
                                    Edge sameLayerEdge = (Edge) sameLayerCell.Info;
                                    double portX;
                                    if ((object) sameLayerEdge.Source == (object) lastLowerPortNode) {
                                        portX = graph.sahfrgpdbngso(sameLayerEdge).SourcePoint.a;
                                    } else {
                                        portX = graph.sahfrgpdbngso(sameLayerEdge).TargetPoint.a;
                                    }
                                    ILayoutItemInfo edgeInfo = layoutDataProvider.tlrskfeedhr(sameLayerEdge);
                                    if (edgeInfo != null && !edgeInfo.UpperSameLayerEdge) {
                                        maxPortX = Math.Max(maxPortX, portX);
                                    }
                                }
                                addLayerEdge(auxNodes[lastLowerPortNode.Index], aux, Math.Max(0d, maxPortX + GetMinDistance(graph, layer, null, node)), 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            }
                            if (openLowerGroups.Count > 0) {
                                Node group = (Node) openLowerGroups.Get(openLowerGroups.Count - 1);
                                openLowerGroups.Clear();
                                Node groupLeft = (Node) groupLeftNodes.Get(group);
                                addLayerEdge(groupLeft, aux, GetMinDistance(graph, layer, null, node) * 0.5, 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            }
                            if (lastLowerGroupProxy != null) {
                                addLayerEdge(auxNodes[lastLowerGroupProxy.Index], aux, GetMinDistance(graph, layer, lastLowerGroupProxy, node), 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            }
                            lastLowerGroupProxy = node;
                            lastLowerPortNode = null;
                        }
                    } else if (lastNode == null) {
                        if (laneOfNode[nodeIndex] > 0) {
                            addLayerEdge(laneSeparators[laneOfNode[nodeIndex] - 1], aux, GetMinDistance(graph, layer, null, node) + graph.aqqlphgj(node) * 0.5 + laneLeft[laneOfNode[nodeIndex]], 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                        } else {
                            addLayerEdge(leftBorder, aux, GetMinDistance(graph, layer, null, node) + graph.aqqlphgj(node) * 0.5, 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                        }
                    } else {
                        // When this node and the last regular node lie in different lanes, this
                        // node must start right of its lane's left separator, and the previous
                        // node must end left of its own lane's right separator, each including
                        // that lane's inset. Lane indices outside the separator range skip the
                        // edge, which covers the outermost lanes and -1.
                        int lane = laneOfNode[node.Index];
                        int previousLane = laneOfNode[lastNode.Index];
                        if (previousLane != lane) {
                            if (lane > 0 && lane <= laneSeparators.Length) {
                                addLayerEdge(laneSeparators[lane - 1], aux, GetMinDistance(graph, layer, null, node) + laneLeft[lane] + graph.aqqlphgj(node) * 0.5, 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            }
                            if (previousLane >= 0 && previousLane < laneSeparators.Length) {
                                addLayerEdge(lastAux, laneSeparators[previousLane], GetMinDistance(graph, layer, lastNode, null) + laneRight[previousLane] + graph.aqqlphgj(lastNode) * 0.5, 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            }
                        }
                    }

                    // Side proxies form their own upper and lower chains, with owner being the
                    // proxy's associated node. Weight 1 between proxies of one owner pulls them
                    // together; weight 0 only separates.
                    if (info.Type == NodeDummyType.SideProxy || info.Type == NodeDummyType.SameLayerSideProxy) {
                        if (info.Type != NodeDummyType.ProxyForEdgeAtGroup) {
                            owner = info.AssociatedNode;
                        } else {
                            owner = lastNormalNode;
                        }
                        bool upper;
                        // A SideProxy is upper when it has in-edges. A SameLayerSideProxy takes
                        // the side of its associated edge.
                        if (info.Type == NodeDummyType.SideProxy || info.Type == NodeDummyType.ProxyForEdgeAtGroup) {
                            upper = node.InDegree > 0;
                        } else {
                            upper = layoutDataProvider.tlrskfeedhr(info.AssociatedEdge).UpperSameLayerEdge;
                        }
                        if (upper) {
                            // Without a previous proxy on this side, the chain starts right of the
                            // last regular node, half its aqqlphgj plus the distance away.
                            if (lastUpperProxyAux != null) {
                                addLayerEdge(lastUpperProxyAux, aux, GetMinDistance(graph, layer, lastUpperProxy, node), (object) lastUpperProxyOwner == (object) owner ? 1 : 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            } else if (lastAux != null) {
                                addLayerEdge(lastAux, aux, graph.aqqlphgj(lastNode) * 0.5 + GetMinDistance(graph, layer, lastNode, node), (object) lastNode == (object) owner ? 1 : 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            }
                            maxUpperProxyX = Math.Max(maxUpperProxyX, graph.jjdradtjfl(node));
                            // Upper and lower proxies of different owners also get an edge when
                            // their current y overlap, so the two rows cannot slide through each
                            // other.
                            if (lastLowerProxyAux != null && (object) lastLowerProxyOwner != (object) owner && minLowerProxyX <= graph.jjdradtjfl(node)) {
                                addLayerEdge(lastLowerProxyAux, aux, GetMinDistance(graph, layer, lastLowerProxy, node), 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                                minLowerProxyX = double.MaxValue;
                            }
                            if (info.Type != NodeDummyType.ProxyForEdgeAtGroup) {
                                lastUpperProxyOwner = owner;
                            }
                            lastUpperProxy = node;
                            lastUpperProxyInfo = info;
                            lastUpperProxyAux = aux;
                        } else {
                            // Mirror of the upper chain for lower proxies.
                            if (lastLowerProxyAux != null) {
                                addLayerEdge(lastLowerProxyAux, aux, GetMinDistance(graph, layer, lastLowerProxy, node), (object) lastLowerProxyOwner == (object) owner ? 1 : 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            } else if (lastAux != null) {
                                addLayerEdge(lastAux, aux, graph.aqqlphgj(lastNode) * 0.5 + GetMinDistance(graph, layer, lastNode, node), (object) lastNode == (object) owner ? 1 : 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            }
                            // The overlap edge from the upper chain mirrors the one above and
                            // resets maxUpperProxyX, so one overlap adds a single edge.
                            minLowerProxyX = Math.Min(minLowerProxyX, graph.jjdradtjfl(node));
                            if (lastUpperProxyAux != null && (object) lastUpperProxyOwner != (object) owner && maxUpperProxyX >= graph.jjdradtjfl(node)) {
                                addLayerEdge(lastUpperProxyAux, aux, GetMinDistance(graph, layer, lastUpperProxy, node), 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                                maxUpperProxyX = double.MinValue;
                            }
                            lastLowerProxy = node;
                            lastLowerProxyAux = aux;
                            lastLowerProxyInfo = info;
                            if (info.Type != NodeDummyType.ProxyForEdgeAtGroup) {
                                lastLowerProxyOwner = owner;
                            }
                        }
                    } else if (info.Type != NodeDummyType.ProxyForEdgeAtGroup) {
                        if (lastLowerProxyAux != null) {
                            int sameOwner;
                            if (lastLowerProxyInfo.Type == NodeDummyType.ProxyForEdgeAtGroup || (object) lastLowerProxyInfo.AssociatedNode != (object) node) {
                                sameOwner = 0;
                            } else {
                                sameOwner = 1;
                            }
                            addLayerEdge(lastLowerProxyAux, aux, graph.aqqlphgj(node) * 0.5 + GetMinDistance(graph, layer, lastLowerProxy, node), sameOwner, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            minLowerProxyX = double.MaxValue;
                            lastLowerProxyAux = null;
                            lastLowerProxyInfo = null;
                            lastLowerProxy = null;
                            lastLowerProxyOwner = null;
                        }
                        if (lastUpperProxyAux != null) {
                            int sameOwner;
                            if (lastUpperProxyInfo.Type == NodeDummyType.ProxyForEdgeAtGroup || (object) lastUpperProxyInfo.AssociatedNode != (object) node) {
                                sameOwner = 0;
                            } else {
                                sameOwner = 1;
                            }
                            addLayerEdge(lastUpperProxyAux, aux, graph.aqqlphgj(node) * 0.5 + GetMinDistance(graph, layer, lastUpperProxy, node), sameOwner, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            maxUpperProxyX = double.MinValue;
                            lastUpperProxyAux = null;
                            lastUpperProxyInfo = null;
                            lastUpperProxy = null;
                            lastUpperProxyOwner = null;
                        }
                        // Consecutive regular nodes stay half the sum of their aqqlphgj values
                        // plus the distance apart. Example: values 30 and 50 with distance 10 give
                        // 50, i.e. a length of 126000.
                        if (lastAux != null) {
                            addLayerEdge(lastAux, aux, 0.5 * (graph.aqqlphgj(lastNode) + graph.aqqlphgj(node)) + GetMinDistance(graph, layer, lastNode, node), 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                        }
                        // A Normal node also keeps the distance to the previous Normal node when
                        // some other regular node came between them. If the previous regular node
                        // was that Normal node, the edge above already covers the pair.
                        if (info.Type == NodeDummyType.Normal) {
                            if (lastNormalAux != null && (object) lastNormalAux != (object) lastAux) {
                                addLayerEdge(lastNormalAux, aux, 0.5 * (graph.aqqlphgj(lastNormalNode) + graph.aqqlphgj(node)) + GetMinDistance(graph, layer, lastNormalNode, node), 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            }
                            lastNormalAux = aux;
                            lastNormalNode = node;
                        }
                        // At a GroupEnd, the group's left and right aux nodes get one edge,
                        // created only if fqtkhnipnjam reports none yet. Its length is the
                        // distance between this layer's begin node and this end node; the
                        // compaction strategy sets its weight later.
                        if (info.Type == NodeDummyType.GroupEnd) {
                            Node group = info.AssociatedNode;
                            Node groupLeft = (Node) groupLeftNodes.Get(group);
                            Node groupRight = (Node) groupRightNodes.Get(group);
                            if (!auxiliaryGraph.fqtkhnipnjam(groupLeft, groupRight)) {
                                groupEdges.Add((object) addLayerEdge(groupLeft, groupRight, GetMinDistance(graph, layer, (Node) groupBeginNodes.Get(group), node), 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData));
                            }
                        }
                        // Only regular nodes update lastNode and lastAux. A proxy is never the
                        // left neighbour used by a later regular node's spacing edge.
                        lastAux = aux;
                        lastNode = node;
                    }

                    // Each same-layer edge yields one weight-1 edge from its left end to its right
                    // end. When the left end is visited its partner has no aux node yet, so only
                    // the visit of the right end adds it.
                    if (info.GetEdgeCount() > 0) {
                        for (CellCursor sameLayerCell = info.FirstSameLayerEdgeCell; sameLayerCell != null; sameLayerCell = sameLayerCell.qnng()) {
                            Edge sameLayerEdge = (Edge) sameLayerCell.Info;
                            Node opposite = sameLayerEdge.ronektcm(node);
                            Node nodeAux = auxNodes[node.Index];
                            Node oppositeAux = auxNodes[opposite.Index];
                            if (nodeAux != null && oppositeAux != null) {
                                addLayerEdge(oppositeAux, nodeAux, GetMinDistance(graph, layer, opposite, node), 1, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            }
                        }
                    }
                }

                // Same-layer side proxies whose edge ends at a group edge proxy are ordered by
                // that proxy's Position against the owner's Position. Weight 1 pulls the two
                // together.
                INodeCursor proxyCursor = sameLayerProxies.Nodes();
                while (proxyCursor.IsValid) {
                    Node proxy = proxyCursor.Node;
                    IGroupInfo proxyInfo = this.layoutDataProvider.gthatgmmfst(proxy);
                    Node proxyOwner = proxyInfo.AssociatedNode;
                    Edge proxyEdge = proxyInfo.AssociatedEdge;
                    if (proxyEdge != null) {
                        Node opposite = proxyEdge.ronektcm(proxyOwner);
                        IGroupInfo oppositeInfo = this.layoutDataProvider.gthatgmmfst(opposite);
                        IGroupInfo ownerInfo = this.layoutDataProvider.gthatgmmfst(proxyOwner);
                        if (oppositeInfo.Type == NodeDummyType.ProxyForEdgeAtGroup) {
                            Node oppositeAux = auxNodes[opposite.Index];
                            Node proxyAux = auxNodes[proxy.Index];
                            if (oppositeInfo.Position < ownerInfo.Position) {
                                addLayerEdge(oppositeAux, proxyAux, GetMinDistance(graph, layer, opposite, proxy), 1, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            } else {
                                addLayerEdge(proxyAux, oppositeAux, GetMinDistance(graph, layer, proxy, opposite), 1, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                            }
                        }
                    }
                    proxyCursor.Next();
                }

                // The last regular node closes the layer against the right border. Inside a lane
                // with a separator to its right, it also closes against that separator plus the
                // lane's right inset. Layers without regular nodes add nothing here.
                if (lastNode != null) {
                    addLayerEdge(lastAux, rightBorder, GetMinDistance(graph, layer, lastNode, null) + graph.aqqlphgj(lastNode) * 0.5, 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                    int lastIndex = lastNode.Index;
                    // Without lanes every laneOfNode entry is -1, so the first test fails before
                    // laneSeparators, which is null then, is read.
                    if (laneOfNode[lastIndex] >= 0 && laneOfNode[lastIndex] < laneSeparators.Length) {
                        addLayerEdge(lastAux, laneSeparators[laneOfNode[lastIndex]], GetMinDistance(graph, layer, lastNode, null) + laneRight[laneOfNode[lastIndex]] + graph.aqqlphgj(lastNode) * 0.5, 0, auxiliaryGraph, edgeWeightsData, edgeLengthsData);
                    }
                }
            }

            // Base weight per original edge. Edges whose ends share an aux node keep 0 and later
            // get no helper node.
            int[] edgeWeights = new int[graph.E];
            System.Collections.IComparer targetComparer = new TargetPositionComparer(this);
            for (INodeCursor nc = graph.khrgpfroknjss(); nc.IsValid; nc.Next()) {
                // For odd out-degree, the out-edges first go through hmeafhphlfrs with the
                // target-position comparer. offset starts at -degree / 2, so the edge reached at
                // offset 0 is the middle one. Example: degree 3 gives offsets -1, 0, 1, and the
                // second edge gets +160. Even degrees get no bonus.
                bool oddOutDegree = (nc.Node.OutDegree & 1) == 1;
                if (oddOutDegree) {
                    nc.Node.hmeafhphlfrs(targetComparer);
                }
                int offset = -nc.Node.OutDegree / 2;
                for (Edge edge = nc.Node.namgsalcjlat; edge != null; edge = edge.NextOutEdge, offset++) {
                    int edgeIndex = edge.Index;
                    Node sourceAux = auxNodes[edge.Source.Index];
                    Node targetAux = auxNodes[edge.Target.Index];
                    if ((object) sourceAux != (object) targetAux) {
                        int weight = baseEdgeWeight;
                        // An unmarked edge between two bend nodes takes segmentWeight; one leaving
                        // a bend node towards a non-bend node gets 41.
                        if (!notStraightened.GetBool(edge)) {
                            bool sourceIsBend = isBendOrDummyNode(layoutDataProvider, edge.Source);
                            bool targetIsBend = isBendOrDummyNode(layoutDataProvider, edge.Target);
                            if (sourceIsBend && targetIsBend) {
                                weight = segmentWeight;
                            } else if (sourceIsBend) {
                                weight++;
                            }
                        }
                        if (oddOutDegree && offset == 0) {
                            weight += baseEdgeWeight * 4;
                        }
                        edgeWeights[edgeIndex] = weight;
                    }
                }
            }

            System.Collections.IComparer sourceComparer = new SourcePositionComparer(this);
            // Same middle-edge bonus on the in side, added only to edges whose ends have different
            // aux nodes.
            for (INodeCursor nc = graph.khrgpfroknjss(); nc.IsValid; nc.Next()) {
                bool oddInDegree = (nc.Node.InDegree & 1) == 1;
                if (oddInDegree) {
                    nc.Node.nkhrotdpifc(sourceComparer);
                    int offset = -nc.Node.InDegree / 2;
                    for (Edge edge = nc.Node.FirstInEdge; edge != null; edge = edge.NextInEdge, offset++) {
                        Node sourceAux = auxNodes[edge.Source.Index];
                        Node targetAux = auxNodes[edge.Target.Index];
                        if ((object) sourceAux != (object) targetAux && offset == 0) {
                            edgeWeights[edge.Index] += baseEdgeWeight * 4;
                        }
                    }
                }
            }

            for (IEdgeCursor ec = graph.qetabofqmmnpr(); ec.IsValid; ec.Next()) {
                Edge curEdge = ec.Edge;
                int curEdgeIndex = curEdge.Index;
                double edgeWeight = edgeWeights[curEdgeIndex];
                double originalWeight = edgeWeight;
                // Busy ends weaken an edge by 10% per extra edge at its source's out side and its
                // target's in side, by at most 80%. Example: source out-degree 3 and target
                // in-degree 2 give 3 extra edges and a factor of 0.7, so 40 becomes 28.
                edgeWeight *= 1d - 0.1 * Math.Min(8, curEdge.Source.OutDegree + curEdge.Target.InDegree - 2);

                // A marked edge keeps half its weight. When BreakLongSegments is on, that half is
                // multiplied by the share of layers its original edge spans. Example: 5 layers and
                // an edge over 2 of them give 0.5 × 0.5 = 0.25.
                if (notStraightened.GetBool(curEdge)) {
                    double levelsSpanned = 1d;
                    if (BreakLongSegments) {
                        Edge associatedEdge = this.layoutDataProvider.tlrskfeedhr(curEdge).AssociatedEdge;
                        Node origSource;
                        Node origTarget;
                        if (associatedEdge != null) {
                            origSource = associatedEdge.Source;
                            origTarget = associatedEdge.Target;
                        } else {
                            origSource = curEdge.Source;
                            origTarget = curEdge.Target;
                        }

                        IGroupInfo sourceInfo = this.layoutDataProvider.gthatgmmfst(origSource);
                        IGroupInfo targetInfo = this.layoutDataProvider.gthatgmmfst(origTarget);
                        if (sourceInfo != null && targetInfo != null) {
                            levelsSpanned = (double) Math.Abs(targetInfo.Layer - sourceInfo.Layer) / (double) (layers.Size() - 1);
                        }
                    }
                    edgeWeight *= 0.5 * levelsSpanned;
                }
                // Edges leaving a bend node get +2 on top, as long as their weight is positive.
                if (isBendOrDummyNode(this.layoutDataProvider, curEdge.Source) && edgeWeight > 0) {
                    edgeWeight += 2;
                }
                // Edges that started at 0 stay 0; all others are raised to at least 1 before
                // TimeSource.a converts them.
                edgeWeights[curEdgeIndex] = TimeSource.a(originalWeight > 0 ? Math.Max(1d, edgeWeight) : 0d);
            }

            if (laneSeparators != null) {
                for (IEdgeCursor ec = graph.qetabofqmmnpr(); ec.IsValid; ec.Next()) {
                    Edge curEdge = ec.Edge;
                    int src = curEdge.Source.Index;
                    int tgt = curEdge.Target.Index;
                    // Only edges between two laned nodes in different lanes are scaled. The int
                    // cast truncates, so 22 × 0.5 gives 11 and small weights may reach 0, which
                    // skips their helper node below.
                    if (laneOfNode[src] != laneOfNode[tgt] && laneOfNode[src] >= 0 && laneOfNode[tgt] >= 0) {
                        edgeWeights[curEdge.Index] = (int) (edgeWeights[curEdge.Index] * swimLaneCrossingWeight);
                    }
                }
            }

            // extraWeightsData remembers the crossing penalty on each helper edge, so group
            // compaction can sum weights without it.
            IEdgeMap extraWeightsData = nfts.lsmkgcijetgqblhncfr();
            for (int currentLayerIndex = 0; currentLayerIndex < layers.Size(); currentLayerIndex++) {
                EdgeList layerEdges = new EdgeList();
                for (CellCursor layerNodesCursor = layers.qnbifmke(currentLayerIndex).List.FirstCell; layerNodesCursor != null; layerNodesCursor = layerNodesCursor.qnng()) {
                    Node node = (Node) layerNodesCursor.Info;
                    // Each weighted edge with distinct aux ends gets a helper node with two
                    // equally weighted edges, one to the source aux node and one to the target aux
                    // node.
                    for (Edge curEdge = node.namgsalcjlat; curEdge != null; curEdge = curEdge.NextOutEdge) {
                        int curEdgeIdx = curEdge.Index;
                        int curEdgeWeight = edgeWeights[curEdgeIdx];
                        if (curEdgeWeight > 0) {
                            layerEdges.Add((object) curEdge);
                            Node sourceAux = auxNodes[curEdge.Source.Index];
                            Node targetAux = auxNodes[curEdge.Target.Index];
                            if ((object) sourceAux != (object) targetAux) {
                                Node edgeNode = auxiliaryGraph.tpeofjrqdn();
                                edgeNodes[curEdgeIdx] = edgeNode;
                                Edge toSource = auxiliaryGraph.CreateEdge(edgeNode, sourceAux);
                                Edge toTarget = auxiliaryGraph.CreateEdge(edgeNode, targetAux);
                                edgeWeightsData.SetInt(toSource, curEdgeWeight);
                                edgeWeightsData.SetInt(toTarget, curEdgeWeight);
                                // Only the difference of the scaled port offsets is used. It
                                // becomes the length of the edge towards the end with the smaller
                                // offset, and the other edge gets 0. Example: offsets 0.5 and -0.5
                                // give 1260 and -1260, so toTarget gets 2520.
                                double sourceOffset = SIMLEX_OFFSET * graph.qppdscgepjppnihrn(curEdge).X;
                                double targetOffset = SIMLEX_OFFSET * graph.ooccpssjjeqsqpcih(curEdge).X;
                                if (sourceOffset > targetOffset) {
                                    int length = TimeSource.a(TimeSource.e(sourceOffset - targetOffset));
                                    edgeLengthsData.SetInt(toSource, 0);
                                    edgeLengthsData.SetInt(toTarget, length);
                                } else {
                                    int length = TimeSource.a(TimeSource.e(targetOffset - sourceOffset));
                                    edgeLengthsData.SetInt(toSource, length);
                                    edgeLengthsData.SetInt(toTarget, 0);
                                }
                            }
                        }
                    }
                }
                // Crossing penalties apply only outside alignment mode and only with segment
                // compaction on.
                if (criticalEdges == null && alignmentNodes == null) {
                    if (compactSegments) {
                        EdgeList crossingEdges = findCrossingEdges(layerEdges, (IDataMapReader) excludedEdges);
                        IEdgeCursor crossingCursor = crossingEdges.Edges();
                        while (crossingCursor.IsValid) {
                            Edge crossingEdge = crossingCursor.Edge;
                            IGroupInfo sourceInfo = this.layoutDataProvider.gthatgmmfst(crossingEdge.Source);
                            IGroupInfo targetInfo = this.layoutDataProvider.gthatgmmfst(crossingEdge.Target);
                            // Edges between two dummies get the higher penalty of 100000 unless
                            // they touch a group node; all other edges get 10000. The penalty is
                            // added to both helper edges and recorded in extraWeightsData.
                            bool bothDummies = sourceInfo.Type != NodeDummyType.Normal && !(targetInfo.Type == NodeDummyType.Normal);
                            bool touchesGroupNode = sourceInfo.Type == NodeDummyType.SourceGroupNode || targetInfo.Type == NodeDummyType.TargetGroupNode;
                            int extraWeight = bothDummies && !touchesGroupNode ? 100000 : 10000;
                            IEdgeCursor auxEdgeCursor = edgeNodes[crossingEdge.Index].qetabofqmmnpr();
                            while (auxEdgeCursor.IsValid) {
                                Edge auxEdge = auxEdgeCursor.Edge;
                                int newWeight = edgeWeightsData.GetInt(auxEdge) + extraWeight;
                                extraWeightsData.SetInt(auxEdge, extraWeight);
                                edgeWeightsData.SetInt(auxEdge, newWeight);
                                auxEdgeCursor.Next();
                            }
                            crossingCursor.Next();
                        }
                    }
                }
            }

            // Each fixed node gets a helper node with two fixedNodeWeight edges, one to the shared
            // anchor and one to its aux node, built like the edge helpers. The offset is the
            // node's scaled esnghqqrop value against 0 for the anchor. Example: a value of 10 puts
            // a length of 25200 on the edge to the node; -10 puts it on the edge to the anchor.
            if (fromSketchSequenceAssignment) {
                if (containsFixedNodes) {
                    fixedAnchor = auxiliaryGraph.tpeofjrqdn();
                    int anchorWeight = fixedNodeWeight;
                    for (INodeCursor nc = graph.khrgpfroknjss(); nc.IsValid; nc.Next()) {
                        Node node = nc.Node;
                        if (IsFixedNode(graph, layoutDataProvider, node, false)) {
                            Node nodeAux = auxNodes[node.Index];
                            Node helper = auxiliaryGraph.tpeofjrqdn();
                            Edge toAnchor = auxiliaryGraph.CreateEdge(helper, fixedAnchor);
                            Edge toNode = auxiliaryGraph.CreateEdge(helper, nodeAux);
                            edgeWeightsData.SetInt(toAnchor, anchorWeight);
                            edgeWeightsData.SetInt(toNode, anchorWeight);
                            double nodeOffset = SIMLEX_OFFSET * graph.esnghqqrop(node);
                            double anchorOffset = 0d;
                            if (nodeOffset > anchorOffset) {
                                int length = TimeSource.a(TimeSource.e(nodeOffset - anchorOffset));
                                edgeLengthsData.SetInt(toAnchor, 0);
                                edgeLengthsData.SetInt(toNode, length);
                            } else {
                                int length = TimeSource.a(TimeSource.e(anchorOffset - nodeOffset));
                                edgeLengthsData.SetInt(toAnchor, length);
                                edgeLengthsData.SetInt(toNode, 0);
                            }
                        }
                    }
                }
            }

            // Strategy 1 gives each group edge twice the summed weight of all aux edges without
            // crossing penalties, counting a weight of 0 as 1. Each group edge thus outweighs all
            // other edges together; other strategies give group edges weight 1.
            if (groupCompactionStrategy == 1) {
                int totalWeight = 0;
                for (IEdgeCursor ec = auxiliaryGraph.qetabofqmmnpr(); ec.IsValid; ec.Next()) {
                    Edge auxEdge = ec.Edge;
                    int weight = edgeWeightsData.GetInt(auxEdge) - extraWeightsData.GetInt(auxEdge);
                    totalWeight += weight == 0 ? 1 : weight;
                }
                for (IEdgeCursor ec = groupEdges.Edges(); ec.IsValid; ec.Next()) {
                    edgeWeightsData.SetInt(ec.Edge, 2 * totalWeight);
                }
            } else {
                for (IEdgeCursor ec = groupEdges.Edges(); ec.IsValid; ec.Next()) {
                    edgeWeightsData.SetInt(ec.Edge, 1);
                }
            }

            // When the heaviest aux edge exceeds 20000, weights from 1000 up are divided by
            // maxWeight / 19000 and raised by 1000. Example: a border weight of 100000000 gives
            // divisor 5263 and becomes 19000 + 1000 = 20000, while 32000 becomes 1006. With
            // maxWeight 32000 the divisor is 1, and every weight from 1000 up simply gains 1000.
            int maxWeight = 0;
            for (IEdgeCursor ec = auxiliaryGraph.qetabofqmmnpr(); ec.IsValid; ec.Next()) {
                maxWeight = Math.Max(maxWeight, edgeWeightsData.GetInt(ec.Edge));
            }
            if (maxWeight > TOP_LAYER_SLACK_VALUE) {
                int divisor = maxWeight / 19000;
                for (IEdgeCursor ec = auxiliaryGraph.qetabofqmmnpr(); ec.IsValid; ec.Next()) {
                    Edge auxEdge = ec.Edge;
                    int weight = edgeWeightsData.GetInt(auxEdge);
                    if (weight >= EDGE_WEIGHT_SCALE) {
                        edgeWeightsData.SetInt(auxEdge, weight / divisor + EDGE_WEIGHT_SCALE);
                    }
                }
            }

            double spacing;
            if (baryCenterMode) {
                // The first solve gives leftCoordinates. When an anchor exists, adjustToFixedNodes
                // then moves layer nodes using the anchor-based shift.
                int[] leftCoordinates = new int[auxiliaryGraph.N];
                long bound = maximalDuration - TimeSource.d() + start;
                brapdaitcnpmqnp.Simplex(auxiliaryGraph, nfts.stbnfdctoldnckhlqc(leftCoordinates), (IDataMapReader) edgeWeightsData, (IDataMapReader) edgeLengthsData, bound);
                if (fixedAnchor != null) {
                    int shift = -leftCoordinates[fixedAnchor.Index];
                    adjustToFixedNodes(graph, layers, layoutDataProvider, shift, leftCoordinates, auxNodes);
                }

                int[] rightCoordinates = new int[auxiliaryGraph.N];
                // Every aux edge passes through ckhdfokdsso. Each helper node's two edges, now
                // reached through FirstInEdge and NextInEdge, pass through it again and swap their
                // lengths before the second solve.
                for (IEdgeCursor ec = auxiliaryGraph.qetabofqmmnpr(); ec.IsValid; ec.Next()) {
                    auxiliaryGraph.ckhdfokdsso(ec.Edge);
                }
                for (int i = 0; i < edgeNodes.Length; i++) {
                    Node edgeNode = edgeNodes[i];
                    if (edgeNode != null) {
                        Edge firstInEdge = edgeNode.FirstInEdge;
                        Edge secondInEdge = firstInEdge.NextInEdge;
                        auxiliaryGraph.ckhdfokdsso(firstInEdge);
                        auxiliaryGraph.ckhdfokdsso(secondInEdge);
                        int firstLength = edgeLengthsData.GetInt(firstInEdge);
                        int secondLength = edgeLengthsData.GetInt(secondInEdge);
                        edgeLengthsData.SetInt(firstInEdge, secondLength);
                        edgeLengthsData.SetInt(secondInEdge, firstLength);
                    }
                }
                bound = maximalDuration - TimeSource.d() + start;
                brapdaitcnpmqnp.Simplex(auxiliaryGraph, nfts.stbnfdctoldnckhlqc(rightCoordinates), (IDataMapReader) edgeWeightsData, (IDataMapReader) edgeLengthsData, bound);
                // The second solution is negated before it is used.
                for (int i = 0; i < rightCoordinates.Length; i++) {
                    int tmp = rightCoordinates[i];
                    rightCoordinates[i] = -tmp;
                }
                if (fixedAnchor != null) {
                    int shift = -rightCoordinates[fixedAnchor.Index];
                    adjustToFixedNodes(graph, layers, layoutDataProvider, shift, rightCoordinates, auxNodes);
                }

                int offset;
                // With an anchor, the offset makes the summed coordinate of the anchor 0.
                if (fixedAnchor != null) {
                    offset = -(leftCoordinates[fixedAnchor.Index] + rightCoordinates[fixedAnchor.Index]);
                } else {
                    // Without an anchor, the offset is minus the sum of the smallest left and
                    // smallest right values of coordinate minus length over leftBorder's in-edges.
                    // With no such edges it stays 0.
                    int minLeft = int.MaxValue;
                    int minRight = int.MaxValue;
                    if (leftBorder.InDegree > 0) {
                        for (Edge borderEdge = leftBorder.FirstInEdge; borderEdge != null; borderEdge = borderEdge.NextInEdge) {
                            int sourceIndex = borderEdge.Source.Index;
                            int length = edgeLengthsData.GetInt(borderEdge);
                            minLeft = Math.Min(minLeft, leftCoordinates[sourceIndex] - length);
                            minRight = Math.Min(minRight, rightCoordinates[sourceIndex] - length);
                        }
                        offset = -(minLeft + minRight);
                    } else {
                        offset = 0;
                    }
                }

                // This equals 1/5040, half of 1/2520, so scaling the sum of both solutions yields
                // their average in drawing units.
                spacing = 0.0001984126984126984;
                for (INodeCursor nc = graph.khrgpfroknjss(); nc.IsValid; nc.Next()) {
                    Node node = nc.Node;
                    int auxIndex = auxNodes[node.Index].Index;
                    // With an anchor, fixed nodes are skipped and keep their coordinate. Every
                    // other node gets the scaled result, and its jjdradtjfl value is passed
                    // through unchanged.
                    if (fixedAnchor == null || !IsFixedNode(graph, layoutDataProvider, node, false)) {
                        graph.qdmskahie(node, (leftCoordinates[auxIndex] + rightCoordinates[auxIndex] + offset) * spacing, graph.jjdradtjfl(node));
                    }
                }

                // Lane bounds are derived in order. The left border minus lane 0's left inset
                // gives lane 0's left bound. Each separator is the right end of one lane and the
                // left end of the next. The right border is added to the last lane's stored right
                // inset, so a border at 300 with inset 5 gives 305.
                if (laneSeparators != null) {
                    laneLeft[0] = (leftCoordinates[leftBorder.Index] + rightCoordinates[leftBorder.Index] + offset) * spacing - laneLeft[0];
                    for (int i = 0; i < laneSeparators.Length; i++) {
                        int separatorIndex = laneSeparators[i].Index;
                        laneRight[i] = (leftCoordinates[separatorIndex] + rightCoordinates[separatorIndex] + offset) * spacing;
                        if (i > 0) {
                            laneLeft[i] = laneRight[i - 1];
                        }
                    }
                    if (laneSeparators.Length > 0) {
                        laneLeft[laneSeparators.Length] = laneRight[laneSeparators.Length - 1];
                    }
                    laneRight[laneSeparators.Length] += (leftCoordinates[rightBorder.Index] + rightCoordinates[rightBorder.Index] + offset) * spacing;
                }
            } else {
                int[] coordinates = new int[auxiliaryGraph.N];
                long bound = maximalDuration - TimeSource.d() + start;
                // Single solve; spacing 1/2520 undoes the fixed-point scaling.
                brapdaitcnpmqnp.Simplex(auxiliaryGraph, nfts.stbnfdctoldnckhlqc(coordinates), (IDataMapReader) edgeWeightsData, (IDataMapReader) edgeLengthsData, bound);
                spacing = 0.0003968253968253968;

                int offset;
                // With an anchor, the offset puts the anchor at 0, and adjustToFixedNodes moves
                // the layer neighbours so fixed nodes meet their esnghqqrop values.
                if (fixedAnchor != null) {
                    offset = -coordinates[fixedAnchor.Index];
                    adjustToFixedNodes(graph, layers, layoutDataProvider, offset, coordinates, auxNodes);
                } else {
                    // Otherwise, the offset makes the smallest value of target coordinate minus
                    // edge length over leftBorder's out-edges equal 0. Example: targets at 30000
                    // with length 25200 and at 40000 with 12600 give a minimum of 4800. The offset
                    // is -4800, and the first target lands at 25200 × 1/2520 = 10.
                    int minDistance = int.MaxValue;
                    if (leftBorder.OutDegree > 0) {
                        for (Edge borderEdge = leftBorder.namgsalcjlat; borderEdge != null; borderEdge = borderEdge.NextOutEdge) {
                            int targetIndex = borderEdge.Target.Index;
                            int length = edgeLengthsData.GetInt(borderEdge);
                            minDistance = Math.Min(minDistance, coordinates[targetIndex] - length);
                        }
                        offset = -minDistance;
                    } else {
                        offset = 0;
                    }
                }

                for (INodeCursor nc = graph.khrgpfroknjss(); nc.IsValid; nc.Next()) {
                    Node node = nc.Node;
                    if (fixedAnchor == null || !IsFixedNode(graph, layoutDataProvider, node, false)) {
                        Node nodeAux = auxNodes[node.Index];
                        int auxCoordinate = coordinates[nodeAux.Index];
                        graph.qdmskahie(node, (offset + auxCoordinate) * spacing, graph.jjdradtjfl(node));
                    }
                }

                // Node sides are processed in the order NodeSideEntryComparer gives by edge count,
                // and each side's handles are moved by distributeNodeSide.
                if (StraightenEdges) {
                    PointPath nodeSides = new PointPath();
                    for (INodeCursor nc = graph.khrgpfroknjss(); nc.IsValid; nc.Next()) {
                        Node node = nc.Node;
                        nodeSides.Add((object) new NodeSideEntry(node, false, node.InDegree));
                        nodeSides.Add((object) new NodeSideEntry(node, true, node.OutDegree));
                    }
                    nodeSides.Sort((System.Collections.IComparer) new NodeSideEntryComparer());
                    for (ICursor cursor = nodeSides.Cursor(); cursor.IsValid; cursor.Next()) {
                        NodeSideEntry entry = (NodeSideEntry) cursor.Current;
                        distributeNodeSide(entry.node, graph, this.layoutDataProvider, 0.5, entry.outgoing);
                    }
                }

                if (laneSeparators != null) {
                    laneLeft[0] = (coordinates[leftBorder.Index] + offset) * spacing - laneLeft[0];
                    for (int i = 0; i < laneSeparators.Length; i++) {
                        int separatorIndex = laneSeparators[i].Index;
                        laneRight[i] = (coordinates[separatorIndex] + offset) * spacing;
                        if (i > 0) {
                            laneLeft[i] = laneRight[i - 1];
                        }
                    }
                    if (laneSeparators.Length > 0) {
                        laneLeft[laneSeparators.Length] = laneRight[laneSeparators.Length - 1];
                    }
                    laneRight[laneSeparators.Length] += (coordinates[rightBorder.Index] + offset) * spacing;
                }
            }

            // Every node with a lane passes its lane's left bound to khlsbkqqinemccnahjgiqsb and
            // the lane's width, right minus left, to mhqkoghpmgdbtnlcpcri.
            if (laneSeparators != null) {
                for (int i = 0; i < layers.Size(); i++) {
                    int orderInLayer = 0;
                    for (CellCursor cursor = layers.qnbifmke(i).List.FirstCell; cursor != null; cursor = cursor.qnng()) {
                        Node node = (Node) cursor.Info;
                        int nodeIndex = node.Index;
                        positionInLayer[nodeIndex] = orderInLayer++;
                        LaneDescriptor nodeLane = this.layoutDataProvider.gthatgmmfst(node).LaneDescriptor;
                        if (nodeLane != null) {
                            int laneIndex = nodeLane.ComputedLaneIndex;
                            nodeLane.khlsbkqqinemccnahjgiqsb(laneLeft[laneIndex]);
                            nodeLane.mhqkoghpmgdbtnlcpcri(laneRight[laneIndex] - laneLeft[laneIndex]);
                        }
                    }
                }
            }

            // Resetting the fields keeps later comparer or GetMinDistance use from seeing a stale
            // provider.
            this.layoutDataProvider = null;
            this.drawingDistanceCalculator = null;
        }

        /// <summary>
        /// Returns a set of edges whose removal resolves all conflicts between the given edges.
        /// </summary>
        private EdgeList findCrossingEdges(EdgeList edges, IDataMapReader excluded) {
            // Builds a conflict graph with one node per non-excluded edge. Two edges conflict when
            // they share a non-Normal source or target, or when they cross. The node set returned
            // by qoepepabdmfjbhk.qttlaibcanmoncldc is then mapped back to edges.
            Graph conflictGraph = new Graph();
            NodeSet sourceSet = new NodeSet();
            rejiofas sources = new rejiofas();
            NodeSet targetSet = new NodeSet();
            rejiofas targets = new rejiofas();
            IEdgeMap edgeToNode = nfts.lsmkgcijetgqblhncfr();
            zaldaNia.jalsaTro.Algorithms.INodeMap nodeToEdge = nfts.sbeagdkoejkioooifkn();

            for (IEdgeCursor ec = edges.Edges(); ec.IsValid; ec.Next()) {
                Edge edge = ec.Edge;
                if (excluded.GetBool(edge)) {
                    continue;
                }
                // sourceSet and targetSet remove duplicates, while the rejiofas lists keep
                // first-seen order.
                if (sourceSet.Add(edge.Source)) {
                    sources.Add((object) edge.Source);
                }
                if (targetSet.Add(edge.Target)) {
                    targets.Add((object) edge.Target);
                }
                Node conflictNode = conflictGraph.tpeofjrqdn();
                edgeToNode.Set(edge, conflictNode);
                nodeToEdge.Set(conflictNode, edge);
            }

            for (INodeCursor nc = sources.Nodes(); nc.IsValid; nc.Next()) {
                Node source = nc.Node;
                IGroupInfo sourceInfo = this.layoutDataProvider.gthatgmmfst(source);
                // Only dummy ends create conflicts; edges that merely share a Normal node do not.
                if (sourceInfo.Type == NodeDummyType.Normal) {
                    continue;
                }
                Edge[] outEdges = new EdgeList(source.hqdjhijrnojqgnrq()).sipgblcihhe();
                for (int i = 0; i < outEdges.Length; i++) {
                    if (excluded.GetBool(outEdges[i])) {
                        continue;
                    }
                    Node first = (Node) edgeToNode.Get(outEdges[i]);
                    for (int j = i + 1; j < outEdges.Length; j++) {
                        if (excluded.GetBool(outEdges[j])) {
                            continue;
                        }
                        Node second = (Node) edgeToNode.Get(outEdges[j]);
                        // A conflict edge is added only when first.maqtplb(second) returns null.
                        if (first.maqtplb(second) == null) {
                            conflictGraph.CreateEdge(first, second);
                        }
                    }
                }
            }

            for (INodeCursor nc = targets.Nodes(); nc.IsValid; nc.Next()) {
                Node target = nc.Node;
                IGroupInfo targetInfo = this.layoutDataProvider.gthatgmmfst(target);
                if (targetInfo.Type == NodeDummyType.Normal) {
                    continue;
                }
                Edge[] inEdges = new EdgeList(target.fnftajagronrhmk()).sipgblcihhe();
                for (int i = 0; i < inEdges.Length; i++) {
                    if (excluded.GetBool(inEdges[i])) {
                        continue;
                    }
                    Node first = (Node) edgeToNode.Get(inEdges[i]);
                    for (int j = i + 1; j < inEdges.Length; j++) {
                        if (excluded.GetBool(inEdges[j])) {
                            continue;
                        }
                        Node second = (Node) edgeToNode.Get(inEdges[j]);
                        if (first.maqtplb(second) == null) {
                            conflictGraph.CreateEdge(first, second);
                        }
                    }
                }
            }

            // All remaining pairs are tested with crosses, so every edge in the list must connect
            // the same two layers.
            Edge[] edgeArray = edges.sipgblcihhe();
            for (int i = 0; i < edgeArray.Length; i++) {
                Edge first = edgeArray[i];
                if (excluded.GetBool(first)) {
                    continue;
                }
                Node firstNode = (Node) edgeToNode.Get(first);
                for (int j = i + 1; j < edgeArray.Length; j++) {
                    Edge second = edgeArray[j];
                    if (excluded.GetBool(second)) {
                        continue;
                    }
                    if (crosses(first, second, this.layoutDataProvider)) {
                        Node secondNode = (Node) edgeToNode.Get(second);
                        conflictGraph.CreateEdge(firstNode, secondNode);
                    }
                }
            }

            EdgeList result = new EdgeList();
            rejiofas cover = qoepepabdmfjbhk.qttlaibcanmoncldc(conflictGraph);
            for (INodeCursor nc = cover.Nodes(); nc.IsValid; nc.Next()) {
                Edge edge = (Edge) nodeToEdge.Get(nc.Node);
                IGroupInfo sourceInfo = this.layoutDataProvider.gthatgmmfst(edge.Source);
                IGroupInfo targetInfo = this.layoutDataProvider.gthatgmmfst(edge.Target);
                // In barycenter mode, edges at group nodes are never returned and so never receive
                // a crossing penalty.
                if (BaryCenterMode && (sourceInfo.Type == NodeDummyType.SourceGroupNode || targetInfo.Type == NodeDummyType.TargetGroupNode)) {
                    continue;
                }
                result.Add((object) edge);
            }
            return result;
        }

        /// <summary>
        /// Strict crossing by Position: one edge must start left of the other and end right of it.
        /// Shared ends give false. Example: sources at 1 and 2 with targets at 3 and 0 cross, while
        /// two edges from source 1 never do.
        /// </summary>
        private static bool crosses(Edge first, Edge second, IIncrementalItemInfoProvider ldp) {
            IGroupInfo firstSource = ldp.gthatgmmfst(first.Source);
            IGroupInfo secondSource = ldp.gthatgmmfst(second.Source);
            IGroupInfo firstTarget = ldp.gthatgmmfst(first.Target);
            IGroupInfo secondTarget = ldp.gthatgmmfst(second.Target);
            // Throws unless both sources share a layer and both targets share a layer.
            if (firstSource.Layer != secondSource.Layer || firstTarget.Layer != secondTarget.Layer) {
                throw new Exception("wrong input");
            }
            if (firstSource.Position < secondSource.Position && firstTarget.Position > secondTarget.Position) {
                return true;
            }
            if (firstSource.Position <= secondSource.Position) {
                return false;
            }
            return firstTarget.Position < secondTarget.Position;
        }

        /// <summary>
        /// Shifts the coordinates of the nodes in each layer so that fixed nodes keep
        /// their current x-coordinates. The nodes in between are moved along.
        /// </summary>
        private void adjustToFixedNodes(LayoutGraph graph, ILayerList layers, IIncrementalItemInfoProvider ldp, int offset, int[] coordinates, Node[] auxNodes) {
            // Does nothing unless enforceExactPlacement is set.
            if (!enforceExactPlacement) {
                return;
            }
            // Coordinates here are aux-node values in fixed-point units. Each layer is walked
            // once, and nodes between fixed nodes are carried along with them.
            for (int i = 0; i < layers.Size(); i++) {
                ILayerItem layer = layers.qnbifmke(i);
                CellCursor lastFixedCell = null;
                int lastShift = 0;
                for (CellCursor cell = layer.List.FirstCell; cell != null; cell = cell.qnng()) {
                    Node node = (Node) cell.Info;
                    if (!IsFixedNode(graph, ldp, node, false)) {
                        continue;
                    }
                    // shift is how far this fixed node's aux coordinate, after offset, lies from
                    // its converted esnghqqrop × 2520 value.
                    int shift = TimeSource.a(TimeSource.e(graph.esnghqqrop(node) * SIMLEX_OFFSET)) - (offset + coordinates[auxNodes[node.Index].Index]);
                    if (shift != 0 || lastShift != 0) {
                        // Between two fixed nodes whose shift grows or stays equal, the nodes in
                        // between move by the previous shift plus half the difference. This
                        // happens only when the previous shift is positive.
                        if (lastFixedCell != null) {
                            int difference = shift - lastShift;
                            if (difference >= 0) {
                                if (lastShift > 0) {
                                    int middleShift = lastShift + difference / 2;
                                    for (CellCursor between = lastFixedCell.qnng(); (object) between != (object) cell; between = between.qnng()) {
                                        Node betweenNode = (Node) between.Info;
                                        coordinates[auxNodes[betweenNode.Index].Index] += middleShift;
                                    }
                                }
                            } else {
                                // When the shift shrinks, the nodes in between are rescaled
                                // linearly between the previous fixed node's new place and this
                                // one's target. low is the previous fixed node's value before its
                                // shift. Example: low 1000, lastShift 0, high 3000 and shift
                                // -1000: a node at 2000 (ratio 0.5) maps to 1000 + 0.5 × 1000 =
                                // 1500 before the TimeSource conversions.
                                int low = coordinates[auxNodes[((Node) lastFixedCell.Info).Index].Index] - lastShift;
                                int high = coordinates[auxNodes[node.Index].Index];
                                for (CellCursor between = lastFixedCell.qnng(); (object) between != (object) cell; between = between.qnng()) {
                                    Node betweenNode = (Node) between.Info;
                                    double ratio = (double) (coordinates[auxNodes[betweenNode.Index].Index] - low) / (double) (high - low);
                                    coordinates[auxNodes[betweenNode.Index].Index] = low + lastShift + TimeSource.a(TimeSource.e(ratio * (high + shift - (low + lastShift))));
                                }
                            }
                        } else if (shift < 0) {
                            // Before the first fixed node, only a negative shift is propagated:
                            // every node left of it moves left with it.
                            for (CellCursor before = layer.List.FirstCell; (object) before != (object) cell; before = before.qnng()) {
                                Node beforeNode = (Node) before.Info;
                                coordinates[auxNodes[beforeNode.Index].Index] += shift;
                            }
                        }
                        coordinates[auxNodes[node.Index].Index] += shift;
                    }
                    lastShift = shift;
                    lastFixedCell = cell;
                }
                // Nodes after the last fixed node follow only a positive shift.
                if (lastShift > 0 && lastFixedCell != null) {
                    for (CellCursor after = lastFixedCell.qnng(); after != null; after = after.qnng()) {
                        Node afterNode = (Node) after.Info;
                        coordinates[auxNodes[afterNode.Index].Index] += lastShift;
                    }
                }
            }
        }

        /// <summary>
        /// Converts the weight with TimeSource.e and TimeSource.a, then calls the int overload.
        /// Calls with int literals resolve to the int overload directly.
        /// </summary>
        private void addLayerEdge(Node source, Node target, double distance, double weight, Graph auxiliaryGraph, IEdgeMap weights, IEdgeMap lengths) {
            addLayerEdge(source, target, distance, TimeSource.a(TimeSource.e(weight)), auxiliaryGraph, weights, lengths);
        }

        /// <summary>
        /// Positive distances become the ceiling of 2520 × distance; zero, negative and NaN
        /// distances give length 0. Example: distance 0.5 gives 1260. The returned edge is kept
        /// only for group edges.
        /// </summary>
        private Edge addLayerEdge(Node source, Node target, double distance, int weight, Graph auxiliaryGraph, IEdgeMap weights, IEdgeMap lengths) {
            Edge edge = auxiliaryGraph.CreateEdge(source, target);
            weights.SetInt(edge, weight);
            if (distance > 0d) {
                int length = TimeSource.a(Math.Ceiling(SIMLEX_OFFSET * distance));
                lengths.SetInt(edge, length);
            } else {
                lengths.SetInt(edge, 0);
            }
            return edge;
        }

        /// <summary>
        /// Returns the minimum distance between the two nodes of a layer.
        /// Two fixed nodes may come arbitrarily close.
        /// </summary>
        protected virtual double GetMinDistance(LayoutGraph graph, ILayerItem layer, Node predNode, Node succ) {
            // Two fixed nodes may touch only under exact placement. A null predNode or succ, as
            // passed for border, separator and port edges, skips the fixed-node test.
            if (enforceExactPlacement && predNode != null && succ != null
                    && IsFixedNode(graph, this.layoutDataProvider, predNode, false)
                    && IsFixedNode(graph, this.layoutDataProvider, succ, false)) {
                return 0d;
            }
            if (drawingDistanceCalculator == null) {
                return 0d;
            }
            double distance = drawingDistanceCalculator.CalculateDistance(graph, layer, this.layoutDataProvider, predNode, succ);
            // Negative results and NaN both fail the >= test and become 0.
            if (!(distance >= 0d)) {
                return 0d;
            }
            return distance;
        }

        /// <summary>
        /// Places the end points of a straightened edge in the middle of its end nodes and
        /// spreads the other end points of these nodes evenly to both sides.
        /// </summary>
        private void distributeEdgeEndpoints(Edge edge, LayoutGraph graph, IIncrementalItemInfoProvider ldp, double margin, bool symmetric) {
            // Leaves the edge alone unless canStraighten allows it with Strong constraints
            // forbidden.
            ILayoutItemInfo edgeInfo = ldp.tlrskfeedhr(edge);
            if (!canStraighten(edgeInfo, false)) {
                return;
            }

            // Source handles come ordered by the point at the source node. The straight edge's
            // relative point gets .a = 0 and keeps its .b; handles before it go to the left list,
            // handles after it to the right list.
            PointPath sourceHandles = getOutEdgeHandles(edge.Source, ldp, graph);
            PointPath leftSourceHandles = new PointPath();
            PointPath rightSourceHandles = new PointPath();
            bool sourceFound = false;
            for (ICursor cursor = sourceHandles.Cursor(); cursor.IsValid; cursor.Next()) {
                EdgeEndpointHandle handle = (EdgeEndpointHandle) cursor.Current;
                if (handle.Is(edge)) {
                    sourceFound = true;
                    handle.SetNearPointRel(new Point2D(0d, handle.GetNearPointRel().b));
                } else if (sourceFound) {
                    rightSourceHandles.Add((object) handle);
                } else {
                    leftSourceHandles.Add((object) handle);
                }
            }

            double halfSourceWidth = graph.aqqlphgj(edge.Source) / 2d;
            // With symmetric set, both sides use the larger count, so their steps match. Example:
            // half aqqlphgj 20, one handle left, three right, margin 0.5: step 20 / 3.5 ≈ 5.71.
            // The left handle goes to -5.71 and the right ones to 5.71, 11.43 and 17.14, all
            // within the half.
            int count = symmetric ? Math.Max(leftSourceHandles.Count, rightSourceHandles.Count) : leftSourceHandles.Count;
            double step = halfSourceWidth / (count + margin);
            double x = 0d;
            // Reversed so that the handle nearest the straight edge is placed first, one step
            // away.
            leftSourceHandles.Reverse();
            for (ICursor cursor = leftSourceHandles.Cursor(); cursor.IsValid; cursor.Next()) {
                EdgeEndpointHandle handle = (EdgeEndpointHandle) cursor.Current;
                x -= step;
                handle.SetNearPointRel(new Point2D(x, handle.GetNearPointRel().b));
            }
            count = symmetric ? Math.Max(leftSourceHandles.Count, rightSourceHandles.Count) : rightSourceHandles.Count;
            step = halfSourceWidth / (count + margin);
            x = 0d;
            for (ICursor cursor = rightSourceHandles.Cursor(); cursor.IsValid; cursor.Next()) {
                EdgeEndpointHandle handle = (EdgeEndpointHandle) cursor.Current;
                x += step;
                handle.SetNearPointRel(new Point2D(x, handle.GetNearPointRel().b));
            }

            // The target side repeats the split with far relative points and half of the target's
            // aqqlphgj.
            PointPath targetHandles = getInEdgeHandles(edge.Target, ldp, graph);
            PointPath leftTargetHandles = new EdgeList();
            PointPath rightTargetHandles = new EdgeList();
            bool targetFound = false;
            for (ICursor cursor = targetHandles.Cursor(); cursor.IsValid; cursor.Next()) {
                EdgeEndpointHandle handle = (EdgeEndpointHandle) cursor.Current;
                if (handle.Is(edge)) {
                    targetFound = true;
                    handle.SetFarPointRel(new Point2D(0d, handle.GetFarPointRel().b));
                } else if (targetFound) {
                    rightTargetHandles.Add((object) handle);
                } else {
                    leftTargetHandles.Add((object) handle);
                }
            }

            double halfTargetWidth = graph.aqqlphgj(edge.Target) / 2d;
            count = symmetric ? Math.Max(leftTargetHandles.Count, rightTargetHandles.Count) : leftTargetHandles.Count;
            step = halfTargetWidth / (count + margin);
            x = 0d;
            leftTargetHandles.Reverse();
            for (ICursor cursor = leftTargetHandles.Cursor(); cursor.IsValid; cursor.Next()) {
                EdgeEndpointHandle handle = (EdgeEndpointHandle) cursor.Current;
                x -= step;
                handle.SetFarPointRel(new Point2D(x, handle.GetFarPointRel().b));
            }
            count = symmetric ? Math.Max(leftTargetHandles.Count, rightTargetHandles.Count) : rightTargetHandles.Count;
            step = halfTargetWidth / (count + margin);
            x = 0d;
            for (ICursor cursor = rightTargetHandles.Cursor(); cursor.IsValid; cursor.Next()) {
                EdgeEndpointHandle handle = (EdgeEndpointHandle) cursor.Current;
                x += step;
                handle.SetFarPointRel(new Point2D(x, handle.GetFarPointRel().b));
            }
        }

        /// <summary>
        /// Moves the end points at one side of a node so that edges ending inside the
        /// opposite node become vertical, and spreads the remaining end points.
        /// </summary>
        private void distributeNodeSide(Node node, LayoutGraph graph, IIncrementalItemInfoProvider ldp, double margin, bool outgoing) {
            // left and right bound the node by ffaj and ffaj + aqqlphgj.
            double left = graph.ffaj(node);
            double right = left + graph.aqqlphgj(node);
            if (outgoing) {
                PointPath handles = getOutEdgeHandles(node, ldp, graph);
                PointPath anchors = new PointPath();
                double lastX = left;
                PointPath groups = new PointPath();
                PointPath group = new PointPath();
                int remaining = handles.Count;
                for (ICursor cursor = handles.Cursor(); cursor.IsValid; cursor.Next()) {
                    EdgeEndpointHandle handle = (EdgeEndpointHandle) cursor.Current;
                    remaining--;
                    double farX = handle.GetFarPoint().a;
                    // A handle becomes an anchor when its other end's .a passes
                    // isInsideOppositeNode, lies right of the previous anchor, and leaves room for
                    // the waiting group and remaining handles. Its point at this node then takes
                    // that .a, and the handles waiting before it form its group. Example: bounds
                    // 0..60 with other ends at 5, 30 and 31: 5 and 30 anchor, while 31 fails 1 > 3
                    // and joins the last group.
                    if (isInsideOppositeNode(handle, graph, true) && farX > lastX
                            && farX - lastX > MIN_MEMBER_GAP * (group.Count + 1)
                            && right - farX > MIN_MEMBER_GAP * (remaining + 1)) {
                        lastX = handle.GetFarPoint().a;
                        handle.SetNearPoint(new Point2D(lastX, handle.GetNearPoint().b));
                        anchors.Add((object) handle);
                        groups.Add((object) group);
                        group = new PointPath();
                    } else {
                        group.Add((object) handle);
                    }
                }
                // Without anchors nothing moves. Otherwise groups holds one more entry than
                // anchors, the last one for handles after the last anchor.
                if (anchors.Empty) {
                    return;
                }
                groups.Add((object) group);
                distributeGroups((EdgeEndpointHandle[]) anchors.ToArray((System.Array) new EdgeEndpointHandle[anchors.Count]), groups, graph, true, margin, false);
            } else {
                PointPath handles = getInEdgeHandles(node, ldp, graph);
                PointPath anchors = new PointPath();
                double lastX = left;
                PointPath groups = new PointPath();
                PointPath group = new EdgeList();
                int remaining = handles.Count;
                for (ICursor cursor = handles.Cursor(); cursor.IsValid; cursor.Next()) {
                    EdgeEndpointHandle handle = (EdgeEndpointHandle) cursor.Current;
                    remaining--;
                    double nearX = handle.GetNearPoint().a;
                    // The incoming side mirrors this: the point at this node is the far point, and
                    // the other end is the near point.
                    if (isInsideOppositeNode(handle, graph, false) && nearX > lastX
                            && nearX - lastX > MIN_MEMBER_GAP * (group.Count + 1)
                            && right - nearX > MIN_MEMBER_GAP * (remaining + 1)) {
                        lastX = handle.GetNearPoint().a;
                        handle.SetFarPoint(new Point2D(lastX, handle.GetFarPoint().b));
                        anchors.Add((object) handle);
                        groups.Add((object) group);
                        group = new PointPath();
                    } else {
                        group.Add((object) handle);
                    }
                }
                if (anchors.Empty) {
                    return;
                }
                groups.Add((object) group);
                distributeGroups((EdgeEndpointHandle[]) anchors.ToArray((System.Array) new EdgeEndpointHandle[anchors.Count]), groups, graph, false, margin, false);
            }
        }

        /// <summary>
        /// Outgoing: the far point's .a must lie strictly inside the near node's aiqrjaqhajtn
        /// bounds, and any near port constraint must be neither Strong nor off AtSouth. Incoming
        /// checks the near point against the far node's bounds and requires AtNorth instead.
        /// </summary>
        private static bool isInsideOppositeNode(EdgeEndpointHandle handle, LayoutGraph graph, bool outgoing) {
            if (outgoing) {
                RectD bounds = graph.aiqrjaqhajtn(handle.GetNearNode());
                double x = handle.GetFarPoint().a;
                PortConstraint constraint = handle.GetNearPortConstraint();
                if (constraint != null && (constraint.Strong || !constraint.AtSouth)) {
                    return false;
                }
                if (!(x > bounds.X)) {
                    return false;
                }
                return x < bounds.X + bounds.Width;
            } else {
                RectD bounds = graph.aiqrjaqhajtn(handle.GetFarNode());
                double x = handle.GetNearPoint().a;
                PortConstraint constraint = handle.GetFarPortConstraint();
                if (constraint != null && (constraint.Strong || !constraint.AtNorth)) {
                    return false;
                }
                if (!(x > bounds.X)) {
                    return false;
                }
                return x < bounds.X + bounds.Width;
            }
        }

        /// <summary>
        /// Spreads the end points of each group evenly between the neighbouring anchors.
        /// </summary>
        private void distributeGroups(EdgeEndpointHandle[] anchors, PointPath groups, LayoutGraph graph, bool nearSide, double margin, bool uniform) {
            // groups must hold anchors.Length + 1 entries in order. Both callers pass uniform
            // false, so each group is spaced by its own size.
            if (anchors == null || anchors.Length == 0) {
                return;
            }
            int maxGroupSize = 0;
            if (uniform) {
                for (ICursor cursor = groups.Cursor(); cursor.IsValid; cursor.Next()) {
                    PointPath group = (PointPath) cursor.Current;
                    maxGroupSize = Math.Max(maxGroupSize, group.Count);
                }
            }

            ICursor groupCursor = groups.Cursor();
            double lastX = nearSide ? graph.ffaj(anchors[0].GetNearNode()) : graph.ffaj(anchors[0].GetFarNode());
            for (int i = 0; i < anchors.Length; i++) {
                EdgeEndpointHandle anchor = anchors[i];
                double anchorX = nearSide ? anchor.GetNearPoint().a : anchor.GetFarPoint().a;
                PointPath group = (PointPath) groupCursor.Current;
                if (!group.Empty) {
                    int count = uniform ? maxGroupSize : group.Count;
                    // The first group divides by count + margin, keeping a margin from the node's
                    // left end; later groups divide by count + 1, leaving equal gaps to both
                    // anchors. Example: left end 0, first anchor 30, two handles, margin 0.5 give
                    // step 12 and places 18 and 6. Anchors 30 and 60 with two handles between give
                    // step 10 and places 50 and 40.
                    double divisor = i == 0 ? count + margin : count + 1;
                    double step = (anchorX - lastX) / divisor;
                    group.Reverse();
                    double x = anchorX;
                    for (ICursor cursor = group.Cursor(); cursor.IsValid; cursor.Next()) {
                        EdgeEndpointHandle handle = (EdgeEndpointHandle) cursor.Current;
                        x -= step;
                        if (nearSide) {
                            handle.SetNearPoint(new Point2D(x, handle.GetNearPoint().b));
                        } else {
                            handle.SetFarPoint(new Point2D(x, handle.GetFarPoint().b));
                        }
                    }
                }
                lastX = anchorX;
                groupCursor.Next();
            }

            // Handles after the last anchor run rightward towards the node's right end in steps of
            // (rightX - lastX) / (count + margin).
            PointPath lastGroup = (PointPath) groupCursor.Current;
            if (lastGroup.Empty) {
                return;
            }
            EdgeEndpointHandle lastAnchor = anchors[anchors.Length - 1];
            double rightX;
            if (nearSide) {
                rightX = graph.ffaj(lastAnchor.GetNearNode()) + graph.aqqlphgj(lastAnchor.GetNearNode());
            } else {
                rightX = graph.ffaj(lastAnchor.GetFarNode()) + graph.aqqlphgj(lastAnchor.GetFarNode());
            }
            int lastCount = uniform ? maxGroupSize : lastGroup.Count;
            double lastStep = (rightX - lastX) / (lastCount + margin);
            double position = lastX;
            for (ICursor cursor = lastGroup.Cursor(); cursor.IsValid; cursor.Next()) {
                EdgeEndpointHandle handle = (EdgeEndpointHandle) cursor.Current;
                position += lastStep;
                if (nearSide) {
                    handle.SetNearPoint(new Point2D(position, handle.GetNearPoint().b));
                } else {
                    handle.SetFarPoint(new Point2D(position, handle.GetFarPoint().b));
                }
            }
        }

        /// <summary>
        /// Determines whether the port constraints of the edge allow a straight edge.
        /// </summary>
        private static bool canStraighten(ILayoutItemInfo info, bool allowStrong) {
            // A source constraint must be AtSouth and a target constraint AtNorth, and Strong ones
            // are accepted only when allowStrong is set. Missing constraints impose nothing.
            if (info.Spc != null) {
                if (info.Spc.Strong && !allowStrong) {
                    return false;
                }
                if (!info.Spc.AtSouth) {
                    return false;
                }
            }
            if (info.Tpc == null) {
                return true;
            }
            if (info.Tpc.Strong && !allowStrong) {
                return false;
            }
            return info.Tpc.AtNorth;
        }

        /// <summary>
        /// Collects the handles whose point at this node may move: out-edges without a Strong
        /// source constraint, and same-layer edges attached at this node's South side with a
        /// non-Strong constraint. A same-layer edge ending here gets a reversed handle, so the near
        /// point is always the one at this node. The result is sorted on it.
        /// </summary>
        private PointPath getOutEdgeHandles(Node node, IIncrementalItemInfoProvider ldp, LayoutGraph graph) {
            PointPath result = new PointPath();
            for (IEdgeCursor ec = node.hqdjhijrnojqgnrq(); ec.IsValid; ec.Next()) {
                Edge edge = ec.Edge;
                ILayoutItemInfo info = ldp.tlrskfeedhr(edge);
                if (info.Spc == null || !info.Spc.Strong) {
                    result.Add((object) new EdgeEndpointHandle(edge, graph, ldp, false));
                }
            }
            IGroupInfo nodeInfo = ldp.gthatgmmfst(node);
            if (nodeInfo.GetEdgeCount() > 0) {
                for (CellCursor cell = nodeInfo.FirstSameLayerEdgeCell; cell != null; cell = cell.qnng()) {
                    Edge edge = (Edge) cell.Info;
                    ILayoutItemInfo info = ldp.tlrskfeedhr(edge);
                    if ((object) edge.Source == (object) node && info.Spc != null && !info.Spc.Strong && info.Spc.Side == PortSide.South) {
                        result.Add((object) new EdgeEndpointHandle(edge, graph, ldp, false));
                        continue;
                    }
                    if ((object) edge.Target == (object) node && info.Tpc != null && !info.Tpc.Strong && info.Tpc.Side == PortSide.South) {
                        result.Add((object) new EdgeEndpointHandle(edge, graph, ldp, true));
                    }
                }
            }
            result.Sort((System.Collections.IComparer) new EndpointXComparer());
            return result;
        }

        /// <summary>
        /// North-side counterpart. Here the far point is the one at this node (reversed when a
        /// same-layer edge starts here), and sorting uses the far point.
        /// </summary>
        private PointPath getInEdgeHandles(Node node, IIncrementalItemInfoProvider ldp, LayoutGraph graph) {
            PointPath result = new EdgeList();
            for (IEdgeCursor ec = node.fnftajagronrhmk(); ec.IsValid; ec.Next()) {
                Edge edge = ec.Edge;
                ILayoutItemInfo info = ldp.tlrskfeedhr(edge);
                if (info.Tpc == null || !info.Tpc.Strong) {
                    result.Add((object) new EdgeEndpointHandle(edge, graph, ldp, false));
                }
            }
            IGroupInfo nodeInfo = ldp.gthatgmmfst(node);
            if (nodeInfo.GetEdgeCount() > 0) {
                for (CellCursor cell = nodeInfo.FirstSameLayerEdgeCell; cell != null; cell = cell.qnng()) {
                    Edge edge = (Edge) cell.Info;
                    ILayoutItemInfo info = ldp.tlrskfeedhr(edge);
                    if ((object) edge.Target == (object) node && info.Tpc != null && !info.Tpc.Strong && info.Tpc.Side == PortSide.North) {
                        result.Add((object) new EdgeEndpointHandle(edge, graph, ldp, false));
                        continue;
                    }
                    if ((object) edge.Source == (object) node && info.Spc != null && !info.Spc.Strong && info.Spc.Side == PortSide.North) {
                        result.Add((object) new EdgeEndpointHandle(edge, graph, ldp, true));
                    }
                }
            }
            result.Sort((System.Collections.IComparer) new StartpointXComparer());
            return result;
        }

        /// <summary>
        /// Selects for each pair of consecutive layers a conflict-free set of edges
        /// that are kept straight.
        /// </summary>
        private void selectStraightEdges(LayoutGraph graph, ILayerList layers, IIncrementalItemInfoProvider ldp, IEdgeMap straightened, IDataMapReader alignmentNodes) {
            // Positions are recomputed layer by layer. Layer 0 only needs positions, because
            // candidates come from in-edges of layers 1 and up.
            int[] positions = new int[graph.NodeCount];
            int layerCount = layers.Size();
            int position = 0;
            for (INodeCursor nc = layers.qnbifmke(0).List.Nodes(); nc.IsValid; nc.Next()) {
                positions[nc.Node.Index] = position++;
            }
            for (int i = 1; i < layerCount; i++) {
                PointPath candidates = new PointPath();
                position = 0;
                for (INodeCursor nc = layers.qnbifmke(i).List.Nodes(); nc.IsValid; nc.Next()) {
                    Node node = nc.Node;
                    positions[node.Index] = position++;
                    for (IEdgeCursor ec = node.fnftajagronrhmk(); ec.IsValid; ec.Next()) {
                        Edge edge = ec.Edge;
                        ILayoutItemInfo info = ldp.tlrskfeedhr(edge);
                        // Every in-edge is reset to false first, so only edges picked by
                        // resolveConflicts end up true.
                        straightened.SetBool(edge, false);
                        double priority = getStraightenPriority(graph, edge, ldp, alignmentNodes);
                        // A candidate needs a positive priority and constraints that allow
                        // straightening, with Strong constraints accepted here.
                        if (priority > 0d && canStraighten(info, true)) {
                            candidates.Add((object) new LaneEdgeInfo(positions[edge.Source.Index], positions[edge.Target.Index], edge, priority));
                        }
                    }
                }
                resolveConflicts(candidates, straightened);
            }
        }

        /// <summary>
        /// The priority is the critical-edge value of the original edge (AssociatedEdge when
        /// present), plus 1 when alignment data pairs the target with this edge's source. Example:
        /// critical value 2 and aligned give 3. Without critical data, only aligned edges get 1.
        /// </summary>
        private int getStraightenPriority(LayoutGraph graph, Edge edge, IIncrementalItemInfoProvider ldp, IDataMapReader alignmentNodes) {
            ILayoutItemInfo info = ldp.tlrskfeedhr(edge);
            Edge originalEdge = info.AssociatedEdge != null ? info.AssociatedEdge : edge;
            IDataMapReader criticalEdges = graph.jhnrddgjtljrbas(CriticalEdgeKeys.CriticalEdgeDpKey);
            bool aligned = alignmentNodes != null && alignmentNodes.Get(edge.Target) == (object) edge.Source;
            if (criticalEdges != null) {
                return criticalEdges.GetInt(originalEdge) + (aligned ? 1 : 0);
            }
            if (aligned) {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Greedily marks the edges with the highest priority that do not conflict
        /// with previously marked edges.
        /// </summary>
        private void resolveConflicts(PointPath candidates, IEdgeMap straightened) {
            // Builds a conflict graph over one layer pair's candidates. It then repeatedly picks
            // the best remaining candidate, marks it straight, and removes it together with all
            // its conflict neighbours.
            Graph conflictGraph = new Graph();
            zaldaNia.jalsaTro.Algorithms.INodeMap nodeToInfo = nfts.sbeagdkoejkioooifkn();
            for (ICursor cursor = candidates.Cursor(); cursor.IsValid; cursor.Next()) {
                LaneEdgeInfo info = (LaneEdgeInfo) cursor.Current;
                info.conflictNode = conflictGraph.tpeofjrqdn();
                nodeToInfo.Set(info.conflictNode, info);
            }

            PointPath sorted = new PointPath((zaldaNia.jalsaTro.Util.ICollection) candidates);
            // The inner scan stops at the first candidate with a larger target position, so each
            // pair is examined from the candidate with the larger or equal target. The
            // fqtkhnipnjam check keeps equal-target pairs from getting two edges.
            sorted.Sort((System.Collections.IComparer) new TargetIndexComparer());
            for (ICursor cursor = candidates.Cursor(); cursor.IsValid; cursor.Next()) {
                LaneEdgeInfo info = (LaneEdgeInfo) cursor.Current;
                for (ICursor other = sorted.Cursor(); other.IsValid; other.Next()) {
                    LaneEdgeInfo otherInfo = (LaneEdgeInfo) other.Current;
                    if ((object) otherInfo == (object) info) {
                        continue;
                    }
                    if (otherInfo.targetPosition > info.targetPosition) {
                        break;
                    }
                    if (conflicts(info, otherInfo) && !conflictGraph.fqtkhnipnjam(otherInfo.conflictNode, info.conflictNode)) {
                        conflictGraph.CreateEdge(info.conflictNode, otherInfo.conflictNode);
                    }
                }
            }

            // Re-sorted with WeightDescendingComparer, whose order removeBest depends on.
            sorted.Sort((System.Collections.IComparer) new WeightDescendingComparer());
            LaneEdgeInfo best = removeBest(sorted);
            while (best != null) {
                straightened.SetBool(best.edge, true);
                for (INodeCursor nc = best.conflictNode.lldkdhmhmrkimcpbk(); nc.IsValid; nc.Next()) {
                    Node neighbor = nc.Node;
                    LaneEdgeInfo neighborInfo = (LaneEdgeInfo) nodeToInfo.Get(neighbor);
                    // Neighbours are dropped for good: their conflict node is removed and set to
                    // null, which removeBest skips.
                    conflictGraph.omatgrfkgg(neighborInfo.conflictNode);
                    neighborInfo.conflictNode = null;
                }
                conflictGraph.omatgrfkgg(best.conflictNode);
                best = removeBest(sorted);
            }
        }

        private LaneEdgeInfo removeBest(PointPath sorted) {
            // Scans in weight order and stops at the first live entry lighter than the best found.
            // Among equal weights the fewest conflicts win, with the first entry winning ties.
            // Example: live weights 5 (degree 3), 5 (degree 1) and 4 return the second entry.
            // Returns null once no live entry remains.
            double bestWeight = double.MinValue;
            int bestDegree = int.MaxValue;
            CellCursor bestCell = null;
            for (CellCursor cell = sorted.FirstCell; cell != null; cell = cell.qnng()) {
                LaneEdgeInfo info = (LaneEdgeInfo) cell.Info;
                if (info.conflictNode == null) {
                    continue;
                }
                if (!(info.weight >= bestWeight)) {
                    break;
                }
                if (info.conflictNode.Degree >= bestDegree) {
                    continue;
                }
                bestWeight = info.weight;
                bestDegree = info.conflictNode.Degree;
                bestCell = cell;
            }
            if (bestCell == null) {
                return null;
            }
            return (LaneEdgeInfo) sorted.RemoveCell(bestCell);
        }

        /// <summary>
        /// Two candidates conflict when they share a source or target position, or when they cross.
        /// Example: (1,3) and (2,0) conflict, while (1,2) and (3,4) do not.
        /// </summary>
        private static bool conflicts(LaneEdgeInfo first, LaneEdgeInfo second) {
            if (first.sourcePosition == second.sourcePosition || first.targetPosition == second.targetPosition) {
                return true;
            }
            if (first.sourcePosition > second.sourcePosition && first.targetPosition < second.targetPosition) {
                return true;
            }
            if (first.sourcePosition >= second.sourcePosition) {
                return false;
            }
            return first.targetPosition > second.targetPosition;
        }

        /// <summary>
        /// Compares edges by their target's Position from the placer's layoutDataProvider, which is
        /// set only during ApplyLayeringWithDistance.
        /// </summary>
        private sealed class TargetPositionComparer : System.Collections.IComparer {
            private readonly IncrementalNodePlacer placer;

            public TargetPositionComparer(IncrementalNodePlacer placer) {
                this.placer = placer;
            }

            public int Compare(object o1, object o2) {
                return jomflltdoib.Compare(placer.layoutDataProvider.gthatgmmfst(((Edge) o1).Target).Position, placer.layoutDataProvider.gthatgmmfst(((Edge) o2).Target).Position);
            }
        }

        /// <summary>
        /// Same as TargetPositionComparer, but on the edges' sources.
        /// </summary>
        private sealed class SourcePositionComparer : System.Collections.IComparer {
            private readonly IncrementalNodePlacer placer;

            public SourcePositionComparer(IncrementalNodePlacer placer) {
                this.placer = placer;
            }

            public int Compare(object o1, object o2) {
                return jomflltdoib.Compare(placer.layoutDataProvider.gthatgmmfst(((Edge) o1).Source).Position, placer.layoutDataProvider.gthatgmmfst(((Edge) o2).Source).Position);
            }
        }

        /// <summary>
        /// Compares node sides by count, the number of edges on that side.
        /// </summary>
        private sealed class NodeSideEntryComparer : System.Collections.IComparer {
            public int Compare(object o1, object o2) {
                return jomflltdoib.Compare(((NodeSideEntry) o1).count, ((NodeSideEntry) o2).count);
            }
        }

        /// <summary>
        /// One side of a node: outgoing is true for the out side, and count holds that side's edge
        /// count.
        /// </summary>
        private class NodeSideEntry {
            internal Node node;
            internal bool outgoing;
            internal int count;

            internal NodeSideEntry(Node node, bool outgoing, int count) {
                this.node = node;
                this.outgoing = outgoing;
                this.count = count;
            }
        }

        /// <summary>
        /// Wraps one edge; reversed swaps which end counts as near, letting callers treat the end
        /// at their current node the same way whatever the edge direction. The constructor swaps
        /// the port constraints to match.
        /// </summary>
        private class EdgeEndpointHandle {
            private Edge edge;
            private PortConstraint nearConstraint;
            private PortConstraint farConstraint;
            private LayoutGraph graph;
            private bool reversed;

            internal EdgeEndpointHandle(Edge edge, LayoutGraph graph, IIncrementalItemInfoProvider ldp, bool reversed) {
                this.edge = edge;
                this.graph = graph;
                ILayoutItemInfo info = ldp.tlrskfeedhr(edge);
                nearConstraint = reversed ? info.Tpc : info.Spc;
                farConstraint = reversed ? info.Spc : info.Tpc;
                this.reversed = reversed;
            }

            public virtual Node GetNearNode() {
                if (reversed) {
                    return edge.Target;
                }
                return edge.Source;
            }

            public virtual Node GetFarNode() {
                if (!reversed) {
                    return edge.Target;
                }
                return edge.Source;
            }

            public virtual PortConstraint GetNearPortConstraint() {
                return nearConstraint;
            }

            public virtual PortConstraint GetFarPortConstraint() {
                return farConstraint;
            }

            public virtual Edge GetEdge() {
                return edge;
            }

            public virtual bool Is(Edge other) {
                return edge.Equals((object) other);
            }

            /// <summary>
            /// Absolute points: unreversed, near reads heilddfhheishihtq and far reads
            /// jitkhgmpcaojqaeeq, and reversed swaps them. The setters mirror this with
            /// qmlqdlekbaqqjkdok and mmpdafdqidsfsllol.
            /// </summary>
            public virtual Point2D GetNearPoint() {
                if (reversed) {
                    return graph.jitkhgmpcaojqaeeq(edge);
                }
                return graph.heilddfhheishihtq(edge);
            }

            public virtual void SetNearPoint(Point2D point) {
                if (reversed) {
                    graph.mmpdafdqidsfsllol(edge, point);
                    return;
                }
                graph.qmlqdlekbaqqjkdok(edge, point);
            }

            public virtual Point2D GetFarPoint() {
                if (!reversed) {
                    return graph.jitkhgmpcaojqaeeq(edge);
                }
                return graph.heilddfhheishihtq(edge);
            }

            public virtual void SetFarPoint(Point2D point) {
                if (!reversed) {
                    graph.mmpdafdqidsfsllol(edge, point);
                    return;
                }
                graph.qmlqdlekbaqqjkdok(edge, point);
            }

            /// <summary>
            /// Relative points follow the same swap: qppdscgepjppnihrn and idjjllrpporsjqqta for
            /// near, ooccpssjjeqsqpcih and gojrirrojskngbaon for far.
            /// </summary>
            public virtual Point2D GetNearPointRel() {
                if (reversed) {
                    return graph.ooccpssjjeqsqpcih(edge);
                }
                return graph.qppdscgepjppnihrn(edge);
            }

            public virtual void SetNearPointRel(Point2D point) {
                if (reversed) {
                    graph.gojrirrojskngbaon(edge, point);
                    return;
                }
                graph.idjjllrpporsjqqta(edge, point);
            }

            public virtual Point2D GetFarPointRel() {
                if (!reversed) {
                    return graph.ooccpssjjeqsqpcih(edge);
                }
                return graph.qppdscgepjppnihrn(edge);
            }

            public virtual void SetFarPointRel(Point2D point) {
                if (!reversed) {
                    graph.gojrirrojskngbaon(edge, point);
                    return;
                }
                graph.idjjllrpporsjqqta(edge, point);
            }
        }

        /// <summary>
        /// Compares handles by the .a of their near point.
        /// </summary>
        private sealed class EndpointXComparer : System.Collections.IComparer {
            public int Compare(object o1, object o2) {
                EdgeEndpointHandle first = (EdgeEndpointHandle) o1;
                EdgeEndpointHandle second = (EdgeEndpointHandle) o2;
                return jomflltdoib.Compare(first.GetNearPoint().a, second.GetNearPoint().a);
            }
        }

        /// <summary>
        /// Compares handles by the .a of their far point, which getInEdgeHandles uses because there
        /// the far point is the end at the node.
        /// </summary>
        private sealed class StartpointXComparer : System.Collections.IComparer {
            public int Compare(object o1, object o2) {
                EdgeEndpointHandle first = (EdgeEndpointHandle) o1;
                EdgeEndpointHandle second = (EdgeEndpointHandle) o2;
                return jomflltdoib.Compare(first.GetFarPoint().a, second.GetFarPoint().a);
            }
        }

        /// <summary>
        /// A straightening candidate. conflictNode is its node in resolveConflicts' conflict graph
        /// and becomes null once the candidate is removed.
        /// </summary>
        internal class LaneEdgeInfo {
            internal int sourcePosition;
            internal int targetPosition;
            internal double weight;
            internal EdgeList edges;
            internal Edge edge;
            internal Node conflictNode;

            internal LaneEdgeInfo(int sourcePosition, int targetPosition, Edge edge, double weight) {
                this.sourcePosition = sourcePosition;
                this.targetPosition = targetPosition;
                edges = new EdgeList();
                this.edge = edge;
                this.weight = weight;
            }
        }

        /// <summary>
        /// Compares candidates by targetPosition.
        /// </summary>
        private class TargetIndexComparer : System.Collections.IComparer {
            public virtual int Compare(object o1, object o2) {
                LaneEdgeInfo first = (LaneEdgeInfo) o1;
                LaneEdgeInfo second = (LaneEdgeInfo) o2;
                return jomflltdoib.Compare(first.targetPosition, second.targetPosition);
            }
        }

        /// <summary>
        /// Passes the arguments to jomflltdoib.Compare in swapped order, reversing the order a
        /// plain weight comparison would give.
        /// </summary>
        private class WeightDescendingComparer : System.Collections.IComparer {
            public virtual int Compare(object o1, object o2) {
                LaneEdgeInfo first = (LaneEdgeInfo) o1;
                LaneEdgeInfo second = (LaneEdgeInfo) o2;
                return jomflltdoib.Compare(second.weight, first.weight);
            }
        }
    }

}
