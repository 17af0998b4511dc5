/*
 * Sets coordinates for a layered drawing. For each layer it measures the vertical span of the real
 * nodes and derives a center line. Bends, connectors, loop nodes, group borders and paired bends
 * then get an x read off the edge paths that cross that layer, and the layers go to a zlDS
 * instance with an x comparer. bjxW is the entry point: when the fixed nodes belong to exactly one
 * group, it runs AssignPositions separately on the fixed nodes and on the rest, with dummy nodes
 * standing in for the group. precomputedPaths is shared within one AssignPositions call:
 * PrepareFixedPaths fills it, the path and point getters read it, and the call clears it at the
 * end.
 */
using System.Collections.Generic;
using jqlf;
using qAP9.kqP5;
using zaldaNia.Algorithms;
using zaldaNia.Layout.Layered;

namespace qAP9
{
    /// <summary>
    /// Keeps groupingSupport, routingSupport and precomputedPaths in fields that bjxW and
    /// AssignPositions overwrite, so every private helper sees the values of the run in progress
    /// without taking them as parameters.
    /// </summary>
    public class cltE : XAQZ
    {
        /// <summary>
        /// Node kinds compared against oVhv.Wjg7. Each constant only gives a name to a
        /// HierarchicNodeType value, and the branch a node takes in AssignPositions depends on
        /// which of these it carries.
        /// </summary>
        private const HierarchicNodeType NodeKindNormal = (HierarchicNodeType)0;
        private const HierarchicNodeType NodeKindBend = (HierarchicNodeType)1;
        private const HierarchicNodeType NodeKindDownwardConnector = (HierarchicNodeType)6;
        private const HierarchicNodeType NodeKindUpwardConnector = (HierarchicNodeType)7;
        private const HierarchicNodeType NodeKindUpperLoop = (HierarchicNodeType)8;
        private const HierarchicNodeType NodeKindLowerLoop = (HierarchicNodeType)9;
        private const HierarchicNodeType NodeKindSameLayerLoop = (HierarchicNodeType)10;
        private const HierarchicNodeType NodeKindGroupLeft = (HierarchicNodeType)12;
        private const HierarchicNodeType NodeKindGroupRight = (HierarchicNodeType)13;
        private const HierarchicNodeType NodeKindProxy = (HierarchicNodeType)15;
        private const HierarchicNodeType NodeKindPairedBend = (HierarchicNodeType)17;
        /// <summary>
        /// Layer kinds for the extra layers that sit between two regular layers. AssignPositions
        /// looks one layer further when an Upper layer is directly followed by a Lower one.
        /// </summary>
        private const olD3 LayerKindUpper = (olD3)2;
        private const olD3 LayerKindLower = (olD3)3;
        /// <summary>
        /// Edge kind for which AssignPositions searches the edges around a bend's end nodes for a
        /// matching replacement edge before building the path it interpolates.
        /// </summary>
        private const EdgeDataType EdgeKindGrouped = (EdgeDataType)3;

        /// <summary>
        /// Read from the graph's Rl8D.IlIj data at the start of bjxW. It is used to step from node
        /// to node with Kj26, to look up descriptors with BjeZ and to list the fixed edges.
        /// </summary>
        private wqYi groupingSupport;
        /// <summary>
        /// Built from the graph by lqT7.a. Several call sites check it for null before use, and
        /// AssignPositions calls its b() once each placement pass is finished.
        /// </summary>
        private lqT7 routingSupport;
        /// <summary>
        /// Maps edges to point lists that take precedence over the graph's own edge paths in
        /// GetPath, GetSourcePoint and GetTargetPoint. It is null before PrepareFixedPaths runs and
        /// after every AssignPositions call.
        /// </summary>
        private XqXT precomputedPaths;

        public cltE()
        {
        }

        /// <summary>
        /// Entry point. The first loops record, for every fixed node in any layer, the descriptor
        /// of the first node on its Kj26 chain that has fixed bounds. Whether that yields exactly
        /// one entry decides between one plain AssignPositions pass and the three-stage group
        /// layout. In both cases groupingSupport.Vjew runs last on the original layers.
        /// </summary>
        public virtual void bjxW([NotNull] LqyC graph, [NotNull] TVhJ layers, [NotNull] pVhg ldp, [NotNull] Iqqv itemFactory)
        {
            groupingSupport = (wqYi)graph.ijb7(Rl8D.IlIj).Get(graph);
            routingSupport = lqT7.a((zaldaNia.Algorithms.Graph)graph);
            IDataProvider fixedNodeBounds = graph.ijb7(rlDQ.Wl8Y);
            // fixedNodes marks, through GetBool, the nodes laid out in the group pass. The same
            // call in PrepareFixedPaths passes a fresh map where this one passes null.
            NqCc fixedNodes = groupingSupport.a(graph, ldp, fixedNodeBounds, (NqCc)null);
            oqwb fixedGroups = new oqwb();
            // Without fixed bounds nothing is collected, the count stays 0 and the plain pass
            // runs.
            if (fixedNodeBounds != null) {
                for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++) {
                    for (HhGx cell = layers.Hjgy(layerIndex).fj5h.kqOD; cell != null; cell = cell.ShGg()) {
                        rAp6 node = (rAp6)cell.AhGX;
                        if (fixedNodes.GetBool(node)) {
                            rAp6 owner = groupingSupport.Kj26(node);
                            // Steps with Kj26, starting from the fixed node's own Kj26 result,
                            // until a node with fixed bounds is reached. That node's BjeZ
                            // descriptor is what gets recorded.
                            while (fixedNodeBounds.Get(owner) == null && owner != null) {
                                owner = groupingSupport.Kj26(owner);
                            }

                            fixedGroups.Add(groupingSupport.BjeZ(owner));
                        }
                    }
                }
            }

            // Zero descriptors, or several, lead to one plain pass over all layers with group
            // clipping off.
            if (fixedGroups.Count != 1) {
                AssignPositions(graph, layers, ldp, itemFactory, false);
            }
            else {
                // From here exactly one descriptor exists. Its bounds, its first and last layer
                // and its Qqjt node drive the dummy placement below.
                vqjC group = (vqjC)fixedGroups.ri().Next();
                // layerAssignment records, for each new group layer, the index of the original
                // layer it was copied from. groupLayers can be shorter than layers, because a
                // layer without fixed nodes gets no copy. Example: fixed nodes only in layers 1
                // and 3 give two group layers, mapped to 1 and 3.
                CAMh layerAssignment = uhOT.ehOg();
                Rl8D.zlIX groupLayers = new Rl8D.zlIX(ldp);
                // hider receives the non-fixed nodes through xjbP before the group pass and the
                // fixed nodes before the outer pass; xY6i is called after each of the two passes.
                chOO hider = new chOO(graph);
                for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++) {
                    UVhs layer = layers.Hjgy(layerIndex);
                    UVhs copy = null;
                    for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg()) {
                        rAp6 node = (rAp6)cell.AhGX;
                        if (!fixedNodes.GetBool(node)) {
                            hider.xjbP(node);
                        }
                        else {
                            if (copy == null) {
                                // The copy layer is created on the first fixed node of the layer,
                                // so its SetInt entry is written once per copied layer.
                                copy = groupLayers.HjgS(olD3.Normal, groupLayers.Size());
                                layerAssignment.SetInt(copy, layerIndex);
                            }

                            copy.Add(node);
                        }
                    }
                }

                // Group pass with insideFixedGroup true, which makes PrepareFixedPaths clip fixed
                // edge paths to the group rectangle.
                AssignPositions(graph, groupLayers, ldp, itemFactory, true);
                hider.xY6i();
                // Outer pass setup. Each original layer is copied again holding its non-fixed
                // nodes, and every layer from the group's first (Hqjn) to last (Jqjs) layer index
                // gets one dummy node carrying the group's X and width.
                Cqsf dummies = new Cqsf();
                vAxE groupBounds = group.vqY3;
                // previousY starts at the group's cAx7. It is the fallback y for a dummy when
                // neither this layer nor the one before it has a Normal node.
                double previousY = groupBounds.cAx7;
                Rl8D.zlIX outerLayers = new Rl8D.zlIX(ldp);
                bool previousEmpty = true;
                double previousBottom = 0d;
                // minY and maxY cover only the non-fixed Normal nodes of the layer, using rjaO as
                // the start and rjaO plus Cjap as the end; empty stays true when there are none.
                for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++) {
                    UVhs layer = layers.Hjgy(layerIndex);
                    UVhs copy = outerLayers.HjgS(olD3.Normal, outerLayers.Size());
                    bool empty = true;
                    double minY = double.MaxValue;
                    double maxY = double.MinValue;
                    for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg()) {
                        rAp6 node = (rAp6)cell.AhGX;
                        if (fixedNodes.GetBool(node)) {
                            hider.xjbP(node);
                        }
                        else {
                            if (ldp.rjgw(node).Wjg7 == NodeKindNormal) {
                                empty = false;
                                minY = System.Math.Min(minY, graph.rjaO(node));
                                maxY = System.Math.Max(maxY, graph.rjaO(node) + graph.Cjap(node));
                            }

                            copy.Add(node);
                        }
                    }

                    if (layerIndex >= group.Hqjn.jjg4() && layerIndex <= group.Jqjs.jjg4()) {
                        rAp6 dummy = graph.tjbA();
                        dummies.Add(dummy);
                        oVhv dummyData = itemFactory.FjrD(dummy);
                        // When the item factory returns xq33 data, the dummy is linked through
                        // fjbI to the Kj26 result of the group's Qqjt node.
                        if (dummyData is xq33) {
                            ((xq33)(object)dummyData).fjbI(groupingSupport.Kj26(group.Qqjt));
                        }

                        // First group layer: y is the smaller of the group's Y and the layer's
                        // minY. With no Normal node, minY is still double.MaxValue, so the group's
                        // Y wins.
                        if (layerIndex == group.Hqjn.jjg4()) {
                            graph.Hje1(dummy, groupBounds.X, System.Math.Min(groupBounds.Y, minY));
                        }
                        else {
                            // Later group layers take y from their own topmost node, else 0.1 past
                            // the previous layer's lowest node end, else they repeat the last y
                            // used. Example: previous layer nodes reaching 70 and this layer empty
                            // give y = 70.1; a second empty layer right after also gets 70.1.
                            double y;
                            if (!empty) {
                                y = minY;
                                previousY = y;
                            }
                            else if (!previousEmpty) {
                                y = previousBottom + 0.1;
                                previousY = y;
                            }
                            else {
                                y = previousY;
                            }

                            graph.Hje1(dummy, groupBounds.X, y);
                        }

                        // Mjem receives the group width and 4 for every dummy, whatever the layer.
                        graph.Mjem(dummy, groupBounds.Width, 4d);
                        copy.Add(dummy);
                    }

                    previousEmpty = empty;
                    previousBottom = maxY;
                }

                // Outer pass. Afterwards xY6i runs, and each dummy collected above is passed to
                // graph.ejbq.
                AssignPositions(graph, outerLayers, ldp, itemFactory, false);
                hider.xY6i();
                gqJh dummyCursor = dummies.iqsw();
                while (dummyCursor.vj5N()) {
                    rAp6 dummy = dummyCursor.qjnJ;
                    graph.ejbq(dummy);
                    dummyCursor.fj57();
                }

                // Both passes ran on copied layers, so before the final sequencing every node's
                // layout data is pointed back, through sj2T, at the original layer the node sits
                // in.
                for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++) {
                    UVhs layer = layers.Hjgy(layerIndex);
                    for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg()) {
                        rAp6 node = (rAp6)cell.AhGX;
                        ((xq33)(object)ldp.rjgw(node)).sj2T(layer);
                    }
                }

                // FixedGroupComparer treats each fixed node as if it stood at the group's
                // horizontal center. Within a layer, non-fixed nodes are therefore ordered against
                // the group as a whole, while fixed nodes compare with each other by their own x.
                double groupCenterX = groupBounds.X + groupBounds.Width * 0.5;
                zlDS sequencer = new zlDS(null);
                IComparer<object> comparer = new cltE.FixedGroupComparer(fixedNodes, graph, groupCenterX);
                sequencer.sYO7 = comparer;
                sequencer.bjxW(graph, layers, ldp, itemFactory);
            }

            groupingSupport.Vjew(layers);
        }

        /// <summary>
        /// Places one set of layers. It measures each layer's top and bottom from Normal and Proxy
        /// nodes, fills in layers without such nodes and derives each layer's center line. It then
        /// prepares the precomputed paths, positions the helper nodes layer by layer, separates
        /// pending bends that share an x, and sequences each layer by x. insideFixedGroup is passed
        /// on to PrepareFixedPaths as its clipping switch.
        /// </summary>
        private void AssignPositions(LqyC graph, TVhJ layers, pVhg ldp, Iqqv itemFactory, bool insideFixedGroup)
        {
            IDataProvider fixedNodeBounds = graph.ijb7(rlDQ.Wl8Y);
            IDataProvider fixedEdgePaths = graph.ijb7(rlDQ.Xl8u);
            int layerCount = layers.Size();
            double[] layerTops = new double[layerCount];
            double[] layerBottoms = new double[layerCount];
            Cqsf[] stackedBends = new Cqsf[layerCount];
            // The sentinels double.MaxValue for tops and double.MinValue for bottoms mark layers
            // without a measured node; the two loops below replace them.
            Mqfm.b(layerTops, double.MaxValue);
            Mqfm.b(layerBottoms, double.MinValue);
            for (int layerIndex = 0; layerIndex < layerCount; layerIndex++) {
                for (HhGx cell = layers.Hjgy(layerIndex).fj5h.kqOD; cell != null; cell = cell.ShGg()) {
                    rAp6 node = (rAp6)cell.AhGX;
                    oVhv data = ldp.rjgw(node);
                    // Only Normal and Proxy nodes define a layer's span; the other kinds are
                    // positioned inside it afterwards. GetBounds prefers fixed bounds over the
                    // graph's own box.
                    if (data.Wjg7 == NodeKindNormal || data.Wjg7 == NodeKindProxy) {
                        vAxE bounds = GetBounds(node, graph, fixedNodeBounds);
                        double height = bounds.Height;
                        double top = bounds.Y;
                        double bottom = top + height;
                        if (layerBottoms[layerIndex] < bottom) {
                            layerBottoms[layerIndex] = bottom;
                        }

                        if (layerTops[layerIndex] > top) {
                            layerTops[layerIndex] = top;
                        }
                    }
                }
            }

            // Forward fill of missing tops: one unit past the previous layer's bottom, or one past
            // its top if that layer had no bottom either; layer 0 gets one unit before its own
            // bottom. Example: a previous bottom of 80 gives a top of 81.
            for (int layerIndex = 0; layerIndex < layerCount; layerIndex++) {
                if (layerTops[layerIndex] == double.MaxValue) {
                    if (layerIndex < 1) {
                        layerTops[layerIndex] = layerBottoms[layerIndex] - 1d;
                    }
                    else if (layerBottoms[layerIndex - 1] != double.MinValue) {
                        layerTops[layerIndex] = layerBottoms[layerIndex - 1] + 1d;
                    }
                    else {
                        layerTops[layerIndex] = layerTops[layerIndex - 1] + 1d;
                    }
                }
            }

            // Backward fill of missing bottoms, run after all tops are set: a layer ends where the
            // next one starts, and the last layer gets its top plus 1. Example: an empty layer
            // with top 81 and a next top of 120 spans 81 to 120.
            for (int layerIndex = layerCount - 1; layerIndex >= 0; layerIndex--) {
                if (layerBottoms[layerIndex] == double.MinValue) {
                    if (layerIndex < layerCount - 1) {
                        layerBottoms[layerIndex] = layerTops[layerIndex + 1];
                    }
                    else {
                        layerBottoms[layerIndex] = layerTops[layerIndex] + 1d;
                    }
                }
            }

            // A Normal layer's center is the middle of its own span. Upper and Lower layers use
            // the gap between their neighbours, and an Upper directly followed by a Lower splits
            // that gap at one quarter and three quarters. Example: bottom above 100 and top below
            // 140 give the Upper 110 and the Lower 130.
            double[] layerCenters = new double[layerCount];
            for (int layerIndex = 0; layerIndex < layerCount; layerIndex++) {
                UVhs layer = layers.Hjgy(layerIndex);
                if (layer.Wjg7 == LayerKindUpper) {
                    // Precondition: an Upper layer has a layer before it and at least one after
                    // it, and a Lower layer has one after it and one or two before it, since these
                    // indexes are read directly.
                    if (layers.Hjgy(layerIndex + 1).Wjg7 == LayerKindLower) {
                        layerCenters[layerIndex] = (layerBottoms[layerIndex - 1] * 3d + layerTops[layerIndex + 2]) * 0.25;
                    }
                    else {
                        layerCenters[layerIndex] = (layerBottoms[layerIndex - 1] + layerTops[layerIndex + 1]) * 0.5;
                    }
                }
                else if (layer.Wjg7 == LayerKindLower) {
                    if (layers.Hjgy(layerIndex - 1).Wjg7 == LayerKindUpper) {
                        layerCenters[layerIndex] = (layerBottoms[layerIndex - 2] + layerTops[layerIndex + 1] * 3d) * 0.25;
                    }
                    else {
                        layerCenters[layerIndex] = (layerBottoms[layerIndex - 1] + layerTops[layerIndex + 1]) * 0.5;
                    }
                }
                else {
                    layerCenters[layerIndex] = (layerTops[layerIndex] + layerBottoms[layerIndex]) * 0.5;
                }
            }

            // Must precede placement, because the point and path getters used below read the
            // precomputedPaths it builds.
            PrepareFixedPaths(graph, ldp, layerTops, layerBottoms, layers, insideFixedGroup);
            Iqap processed = new Iqap();
            Iqap deferred = new Iqap();
            for (int layerIndex = 0; layerIndex < layerCount; layerIndex++) {
                UVhs layer = layers.Hjgy(layerIndex);
                int below, above;
                // above and below are the nearest layers whose spans bound this one, skipping an
                // Upper/Lower partner. Only the connector branches read them.
                if (layer.Wjg7 == LayerKindUpper) {
                    above = layerIndex - 1;
                    if (layers.Hjgy(layerIndex + 1).Wjg7 == LayerKindLower) {
                        below = layerIndex + 2;
                    }
                    else {
                        below = layerIndex + 1;
                    }
                }
                else if (layer.Wjg7 == LayerKindLower) {
                    below = layerIndex + 1;
                    if (layers.Hjgy(layerIndex - 1).Wjg7 == LayerKindUpper) {
                        above = layerIndex - 2;
                    }
                    else {
                        above = layerIndex - 1;
                    }
                }
                else {
                    above = layerIndex - 1;
                    below = layerIndex + 1;
                }

                double centerY = layerCenters[layerIndex];
                // Collects this layer's bend nodes that were neither routed nor routed around. If
                // more than one ends up here, the list is kept in stackedBends for
                // SpreadStackedBends.
                Cqsf pendingBends = new Cqsf();
                for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg()) {
                    rAp6 node = (rAp6)cell.AhGX;
                    // Nodes for which processed.c is true are skipped. The bend and paired-bend
                    // branches pass partner bends to processed.b while handling the first one.
                    if (!processed.c(node)) {
                        oVhv data = ldp.rjgw(node);
                        double x = graph.ajKU(node);
                        HierarchicNodeType kind = data.Wjg7;
                        // The branches below that set a position use the layer's center line as y
                        // and differ only in how x is found. Normal nodes fall to the final else
                        // part.
                        if (kind != NodeKindNormal) {
                            // A downward connector averages the x of its edges at centerY. It
                            // looks toward the next layer's top when YAp5 is positive, otherwise
                            // toward the previous layer's bottom when XApW is positive; with
                            // neither, x stays 0.
                            if (kind == NodeKindDownwardConnector) {
                                x = 0d;
                                if (node.YAp5() > 0) {
                                    x = AverageConnectionX(graph, ldp, node, layerTops[below], centerY, true);
                                }
                                else if (node.XApW() > 0) {
                                    x = AverageConnectionX(graph, ldp, node, layerBottoms[above], centerY, false);
                                }

                                graph.djKu(node, x, centerY);
                            }
                            else if (kind == NodeKindUpwardConnector) {
                                // Same as the downward connector with the two checks swapped, so
                                // the XApW side is tried first.
                                x = 0d;
                                if (node.XApW() > 0) {
                                    x = AverageConnectionX(graph, ldp, node, layerBottoms[above], centerY, false);
                                }
                                else if (node.YAp5() > 0) {
                                    x = AverageConnectionX(graph, ldp, node, layerTops[below], centerY, true);
                                }

                                graph.djKu(node, x, centerY);
                            }
                            else if (kind == NodeKindUpperLoop) {
                                // A node on the upper part of a loop. The loop's edge, or the edge
                                // its Yjgo points to, gives a path of inner points. The first ljgM
                                // edge's source point goes in front, or the edge's own source
                                // point when the edge has a fixed path, and the target point goes
                                // at the end.
                                zaldaNia.Algorithms.Edge edge = data.Yjgo();
                                EqhX edgeData = ldp.Ajgf(edge);
                                if (edgeData.Yjgo() != null) {
                                    edge = edgeData.Yjgo();
                                }

                                qqOh path = GetInnerPath(graph, edge);
                                zaldaNia.Algorithms.Edge firstEdge = (zaldaNia.Algorithms.Edge)data.ljgM().AhGX;
                                bool isFixed = fixedEdgePaths != null && fixedEdgePaths.Get(edge) != null;
                                path.bqOR(GetSourcePoint(graph, isFixed ? edge : firstEdge));
                                path.XqOG(GetTargetPoint(graph, edge));
                                // Starting with the path's first and last points, the scan walks
                                // backward from the second-to-last point. It stops at the first
                                // point whose y is below both the current upper end's y and
                                // centerY, and pairs it with its successor.
                                fhpl lower = (fhpl)path.AqOs;
                                fhpl upper = (fhpl)path.HqOL;
                                for (HhGx pointCell = path.TqOI.dhG5(); pointCell != null; pointCell = pointCell.dhG5()) {
                                    fhpl point = (fhpl)pointCell.AhGX;
                                    if (point.LhpO < upper.LhpO && point.LhpO < centerY) {
                                        upper = point;
                                        lower = (fhpl)pointCell.ShGg().AhGX;
                                        break;
                                    }
                                }

                                // Linear interpolation at centerY between the chosen pair.
                                // Example: upper (10, 50), lower (30, 150) and centerY 100 give x
                                // = 10 + 20 * 0.5 = 20. Equal y falls back to the mean of the two
                                // x values.
                                if (lower.LhpO != upper.LhpO) {
                                    x = upper.rhp3 + (lower.rhp3 - upper.rhp3) * ((centerY - upper.LhpO) / (lower.LhpO - upper.LhpO));
                                }
                                else {
                                    x = (upper.rhp3 + lower.rhp3) * 0.5;
                                }

                                graph.djKu(node, x, centerY);
                            }
                            else if (kind == NodeKindLowerLoop) {
                                // Mirror of the upper loop. The chosen target point is appended
                                // and the edge's source point placed in front. The scan walks
                                // forward for the first point whose y exceeds both the current
                                // lower end's y and centerY, and pairs it with its predecessor.
                                zaldaNia.Algorithms.Edge edge = data.Yjgo();
                                EqhX edgeData = ldp.Ajgf(edge);
                                if (edgeData.Yjgo() != null) {
                                    edge = edgeData.Yjgo();
                                }

                                qqOh path = GetInnerPath(graph, edge);
                                zaldaNia.Algorithms.Edge firstEdge = (zaldaNia.Algorithms.Edge)data.ljgM().AhGX;
                                bool isFixed = fixedEdgePaths != null && fixedEdgePaths.Get(edge) != null;
                                path.XqOG(GetTargetPoint(graph, isFixed ? edge : firstEdge));
                                path.bqOR(GetSourcePoint(graph, edge));
                                fhpl lower = (fhpl)path.AqOs;
                                fhpl upper = (fhpl)path.HqOL;
                                for (HhGx pointCell = path.kqOD.ShGg(); pointCell != null; pointCell = pointCell.ShGg()) {
                                    fhpl point = (fhpl)pointCell.AhGX;
                                    if (point.LhpO > lower.LhpO && point.LhpO > centerY) {
                                        upper = (fhpl)pointCell.dhG5().AhGX;
                                        lower = point;
                                        break;
                                    }
                                }

                                if (lower.LhpO != upper.LhpO) {
                                    x = upper.rhp3 + (lower.rhp3 - upper.rhp3) * ((centerY - upper.LhpO) / (lower.LhpO - upper.LhpO));
                                }
                                else {
                                    x = (upper.rhp3 + lower.rhp3) * 0.5;
                                }

                                graph.djKu(node, x, centerY);
                            }
                            else if (kind == NodeKindSameLayerLoop) {
                                // A loop inside one layer. reversedDirection holds when the source
                                // ports' JjIa or the target ports' XjI8 is true. The path gets its
                                // ends from the two edges in the node's ljgM, ordered by which of
                                // them leads to the edge's source.
                                zaldaNia.Algorithms.Edge edge = data.Yjgo();
                                Jlly sourcePorts = ldp.Ajgf(edge).yjt7();
                                Jlly targetPorts = ldp.Ajgf(edge).yjtk();
                                bool reversedDirection = sourcePorts != null && sourcePorts.JjIa() || targetPorts != null && targetPorts.XjI8();
                                qqOh path = graph.tja0(edge);
                                zaldaNia.Algorithms.Edge firstEdge = (zaldaNia.Algorithms.Edge)data.ljgM().AhGX;
                                zaldaNia.Algorithms.Edge secondEdge = (zaldaNia.Algorithms.Edge)data.ljgM().ShGg().AhGX;
                                if (firstEdge.jAye(node) == edge.Source) {
                                    path.bqOR(graph.ajbS(firstEdge));
                                    path.XqOG(graph.wjaN(secondEdge));
                                }
                                else {
                                    path.bqOR(graph.ajbS(secondEdge));
                                    path.XqOG(graph.wjaN(firstEdge));
                                }

                                // middleY is halfway between the y of the path's first and last
                                // point, and the scan looks for the pair that straddles it.
                                fhpl upper = (fhpl)path.HqOL;
                                fhpl lower = (fhpl)path.AqOs;
                                double middleY = (upper.LhpO + lower.LhpO) * 0.5;
                                for (HhGx pointCell = path.kqOD.ShGg(); pointCell != null; pointCell = pointCell.ShGg()) {
                                    fhpl previous = (fhpl)pointCell.dhG5().AhGX;
                                    fhpl current = (fhpl)pointCell.AhGX;
                                    // A pair qualifies when its direction matches
                                    // reversedDirection: with false only steps where y does not
                                    // increase count, with true only steps where y increases. The
                                    // pair is stored with the smaller y as upper, and the first
                                    // qualifying pair straddling middleY ends the scan.
                                    if (reversedDirection == current.LhpO > previous.LhpO) {
                                        upper = current.LhpO < previous.LhpO ? current : previous;
                                        lower = current.LhpO > previous.LhpO ? current : previous;
                                        if (upper.LhpO < middleY && lower.LhpO >= middleY) {
                                            break;
                                        }
                                    }
                                }

                                // A flat pair falls back to the mean x of the path's two ends
                                // rather than of the pair.
                                if (lower.LhpO - upper.LhpO != 0d) {
                                    x = upper.rhp3 + (lower.rhp3 - upper.rhp3) * ((centerY - upper.LhpO) / (lower.LhpO - upper.LhpO));
                                }
                                else {
                                    x = (((fhpl)path.HqOL).rhp3 + ((fhpl)path.AqOs).rhp3) * 0.5;
                                }

                                graph.djKu(node, x, centerY);
                            }
                            else if (kind == NodeKindBend) {
                                // A bend node. When its edge has a Yjgo link, the chain is
                                // followed to the original edge and the result of routingSupport.a
                                // on it sets routed; routed edges use their own end points.
                                zaldaNia.Algorithms.Edge edge = data.Yjgo();
                                EqhX edgeData = ldp.Ajgf(edge);
                                oVhv sourceData = ldp.rjgw(edge.Source);
                                oVhv targetData = ldp.rjgw(edge.Target);
                                fhpl sourcePoint = null;
                                fhpl targetPoint = null;
                                bool routed = false;
                                bool routedAround = false;
                                rAp6 firstBend = null;
                                rAp6 middleBend = null;
                                rAp6 lastBend = null;
                                if (edgeData != null && edgeData.Yjgo() != null) {
                                    zaldaNia.Algorithms.Edge original = GetOriginalEdge(ldp, data);
                                    routed = routingSupport != null && routingSupport.a(original);
                                    if (routed) {
                                        edge = original;
                                        sourcePoint = GetSourcePoint(graph, edge);
                                        targetPoint = GetTargetPoint(graph, edge);
                                        int routeKind = routingSupport.b(original);
                                        // Route kinds 4 and 5 set routedAround and pass the node
                                        // to processed.b. Such a bend is then placed in the same
                                        // branch as unrouted bends, without collecting sibling
                                        // bends. Other kinds collect every bend of the same
                                        // original edge in this layer.
                                        if (routeKind == 4 || routeKind == 5) {
                                            routedAround = true;
                                            processed.b(node);
                                        }
                                        else {
                                            Cqsf bends = CollectBendNodes(layer, original, ldp);
                                            // One to three bends per edge and layer are supported;
                                            // none, or more than three, throws.
                                            if (bends.kqOp() || bends.Count > 3) {
                                                throw new System.InvalidOperationException("Zero or > 3 bend nodes of the edge in the same layer!");
                                            }

                                            gqJh bendCursor = bends.iqsw();
                                            while (bendCursor.vj5N()) {
                                                rAp6 bend = bendCursor.qjnJ;
                                                zaldaNia.Algorithms.Edge bendEdge = ldp.rjgw(bend).Yjgo();
                                                oVhv bendSourceData = ldp.rjgw(bendEdge.Source);
                                                oVhv bendTargetData = ldp.rjgw(bendEdge.Target);
                                                // A bend's role comes from a paired-bend node at
                                                // either end of its edge: a() value 0 makes it the
                                                // first bend, 1 the last, anything else the middle.
                                                // A lone bend without such a neighbour becomes the
                                                // middle, and among several the role stays -1, which
                                                // also lands on middle.
                                                int bendRole = -1;
                                                if (bendSourceData.Wjg7 == NodeKindPairedBend) {
                                                    bendRole = ((lqpO.Wqpk)(object)bendSourceData).a();
                                                }
                                                else if (bendTargetData.Wjg7 == NodeKindPairedBend) {
                                                    bendRole = ((lqpO.Wqpk)(object)bendTargetData).a();
                                                }
                                                else if (bends.Count == 1) {
                                                    bendRole = 2;
                                                }

                                                if (bendRole == 0) {
                                                    firstBend = bend;
                                                }
                                                else if (bendRole == 1) {
                                                    lastBend = bend;
                                                }
                                                else {
                                                    middleBend = bend;
                                                }

                                                processed.b(bend);
                                                bendCursor.fj57();
                                            }
                                        }
                                    }
                                }

                                // Only bends that went through neither routed case end up in
                                // pendingBends.
                                if (!routed && !routedAround) {
                                    pendingBends.Add(node);
                                }

                                // Three placement cases. Unrouted, routed-around, or routed with
                                // exactly one role filled leads to a single placement. All three
                                // roles filled leads to PlaceTripleBends, and two roles to
                                // PlacePartialBends.
                                if (!routed | routedAround || (middleBend != null && firstBend == null && lastBend == null || (firstBend != null && middleBend == null && lastBend == null || lastBend != null && middleBend == null && firstBend == null))) {
                                    // Chooses the edge whose path is interpolated. Grouped edges
                                    // are swapped for a matching edge found from the end nodes.
                                    // Edges ending at a connector are swapped for their Yjgo edge,
                                    // and the point on that side is re-read.
                                    if (!routed | routedAround) {
                                        rAp6 sourceNode = edge.Source;
                                        rAp6 targetNode = edge.Target;
                                        if (edgeData.Wjg7 == EdgeKindGrouped) {
                                            zaldaNia.Algorithms.Edge groupEdge = edgeData.Yjgo();
                                            if (groupEdge == null) {
                                                zaldaNia.Algorithms.Edge candidate = edge.Source.CApn;
                                                groupEdge = ldp.Ajgf(candidate).Yjgo();
                                                EqhX groupEdgeData = ldp.Ajgf(groupEdge);
                                                // Walks the chain from edge.Source.CApn through
                                                // cAyg, then from edge.Target.GApt through gAyd. It
                                                // looks for an edge whose Yjgo data has Gjtb and
                                                // Pjti equal to the Jjgd values of this edge's two
                                                // end nodes.
                                                while (candidate != null && (!sourceData.Jjgd().Equals(groupEdgeData.Gjtb()) || !targetData.Jjgd().Equals(groupEdgeData.Pjti()))) {
                                                    candidate = candidate.cAyg;
                                                    groupEdge = ldp.Ajgf(candidate).Yjgo();
                                                    groupEdgeData = ldp.Ajgf(groupEdge);
                                                }

                                                if (candidate == null) {
                                                    candidate = edge.Target.GApt;
                                                    groupEdge = ldp.Ajgf(candidate).Yjgo();
                                                    groupEdgeData = ldp.Ajgf(groupEdge);
                                                    while (candidate != null && (!sourceData.Jjgd().Equals(groupEdgeData.Gjtb()) || !targetData.Jjgd().Equals(groupEdgeData.Pjti()))) {
                                                        candidate = candidate.gAyd;
                                                        groupEdge = ldp.Ajgf(candidate).Yjgo();
                                                        groupEdgeData = ldp.Ajgf(groupEdge);
                                                    }
                                                }
                                            }

                                            sourceNode = edge.Source;
                                            targetNode = edge.Target;
                                            edge = groupEdge;
                                            sourcePoint = GetSourcePoint(graph, edge);
                                            targetPoint = GetTargetPoint(graph, edge);
                                        }
                                        else {
                                            // Source end at a connector: a routed bend keeps the
                                            // original edge and only takes sourceNode from
                                            // data.Yjgo(). Otherwise the edge is replaced by its
                                            // Yjgo edge. In both cases the source point is re-read
                                            // from the resulting edge.
                                            if (sourceData.Wjg7 == NodeKindDownwardConnector || sourceData.Wjg7 == NodeKindUpwardConnector) {
                                                if (routed) {
                                                    sourceNode = data.Yjgo().Source;
                                                }
                                                else {
                                                    sourceNode = edge.Source;
                                                    edge = ldp.Ajgf(edge).Yjgo();
                                                }

                                                targetNode = edge.Target;
                                                sourcePoint = GetSourcePoint(graph, edge);
                                            }

                                            // Same handling for a connector at the target end,
                                            // re-reading the target point instead.
                                            if (targetData.Wjg7 == NodeKindDownwardConnector || targetData.Wjg7 == NodeKindUpwardConnector) {
                                                if (routed) {
                                                    targetNode = data.Yjgo().Target;
                                                }
                                                else {
                                                    targetNode = edge.Target;
                                                    edge = ldp.Ajgf(edge).Yjgo();
                                                }

                                                sourceNode = edge.Source;
                                                targetPoint = GetTargetPoint(graph, edge);
                                            }
                                        }

                                        qqOh path = GetInnerPath(graph, edge);
                                        // Source point order: the point found above, then a fixed
                                        // path's first point, then the ajbS point of the first
                                        // edge met while stepping back along CApn from this node
                                        // to sourceNode. For a Proxy source, its JjK9 value is
                                        // used. If none applies, the path gets no front point.
                                        if (sourcePoint != null) {
                                            path.bqOR(sourcePoint);
                                        }
                                        else if (fixedEdgePaths != null && fixedEdgePaths.Get(edge) != null) {
                                            path.bqOR(GetSourcePoint(graph, edge));
                                        }
                                        else {
                                            zaldaNia.Algorithms.Edge inEdge = node.CApn;
                                            while (inEdge != null && inEdge.Source != sourceNode) {
                                                inEdge = inEdge.Source.CApn;
                                            }

                                            if (inEdge != null) {
                                                path.bqOR(graph.ajbS(inEdge));
                                            }
                                            else if (sourceData.Wjg7 == NodeKindProxy) {
                                                path.bqOR(graph.JjK9(edge.Source));
                                            }
                                        }

                                        // Target point chosen in the mirrored order, stepping
                                        // forward along GApt toward targetNode and using wjaN.
                                        if (targetPoint != null) {
                                            path.XqOG(targetPoint);
                                        }
                                        else if (fixedEdgePaths != null && fixedEdgePaths.Get(edge) != null) {
                                            path.XqOG(GetTargetPoint(graph, edge));
                                        }
                                        else {
                                            zaldaNia.Algorithms.Edge outEdge = node.GApt;
                                            while (outEdge != null && outEdge.Target != targetNode) {
                                                outEdge = outEdge.Target.GApt;
                                            }

                                            if (outEdge != null) {
                                                path.XqOG(graph.wjaN(outEdge));
                                            }
                                            else if (targetData.Wjg7 == NodeKindProxy) {
                                                path.XqOG(graph.JjK9(edge.Target));
                                            }
                                        }

                                        // Interpolated along the path within this layer's span at
                                        // the center line.
                                        graph.djKu(node, InterpolateX(path, layerTops[layerIndex], layerBottoms[layerIndex], centerY), centerY);
                                    }
                                    else {
                                        // A routed bend alone in its role is placed by itself,
                                        // with role 0, 1 or 2 for first, last or middle.
                                        sbyte position = firstBend != null ? (sbyte)0 : lastBend != null ? (sbyte)1 : (sbyte)2;
                                        PlaceSameLayerBend(graph, ldp, node, position, edge, layerTops[layerIndex], layerBottoms[layerIndex], centerY, deferred);
                                    }
                                }
                                else if (firstBend != null && lastBend != null && middleBend != null) {
                                    PlaceTripleBends(graph, ldp, layerTops[layerIndex], layerBottoms[layerIndex], centerY, GetPath(graph, edge), firstBend, middleBend, lastBend, deferred, edge);
                                }
                                else {
                                    PlacePartialBends(graph, ldp, layerIndex, layerTops[layerIndex], layerBottoms[layerIndex], centerY, deferred, edge, firstBend, middleBend, lastBend);
                                }
                            }
                            else if (kind == NodeKindGroupLeft) {
                                // Group border nodes take x from the descriptor's vqY3: the left
                                // one uses BAxN, the right one BAxN plus EhmX.
                                vqjC descriptor = groupingSupport.BjeZ(data.kjge());
                                graph.djKu(node, descriptor.vqY3.BAxN, centerY);
                            }
                            else if (kind == NodeKindGroupRight) {
                                vqjC descriptor = groupingSupport.BjeZ(data.kjge());
                                graph.djKu(node, descriptor.vqY3.BAxN + descriptor.vqY3.EhmX, centerY);
                            }
                            else if (kind == NodeKindPairedBend) {
                                // A paired bend. Its partner is the other end of the first edge in
                                // ljgM. When that partner passes SjbO and is also a paired bend,
                                // both are placed together by PlacePartialBends with roles from
                                // a(), and the partner goes to processed.b. Otherwise the node is
                                // placed alone with its own role.
                                rAp6 partner = null;
                                HhGx edgeCell = data.ljgM();
                                if (edgeCell != null) {
                                    partner = ((zaldaNia.Algorithms.Edge)edgeCell.AhGX).jAye(node);
                                }

                                zaldaNia.Algorithms.Edge edge = ldp.rjgw(node).Yjgo();
                                if (partner != null && graph.SjbO(partner) && ldp.rjgw(partner).Wjg7 == NodeKindPairedBend) {
                                    rAp6 first = null;
                                    rAp6 last = null;
                                    rAp6 middle = null;
                                    switch (((lqpO.Wqpk)(object)ldp.rjgw(node)).a()) {
                                    case 0:
                                        first = node;
                                        break;
                                    case 1:
                                        last = node;
                                        break;
                                    default:
                                        middle = node;
                                        break;
                                    }

                                    switch (((lqpO.Wqpk)(object)ldp.rjgw(partner)).a()) {
                                    case 0:
                                        first = partner;
                                        break;
                                    case 1:
                                        last = partner;
                                        break;
                                    default:
                                        middle = partner;
                                        break;
                                    }

                                    processed.b(partner);
                                    PlacePartialBends(graph, ldp, layerIndex, layerTops[layerIndex], layerBottoms[layerIndex], centerY, deferred, edge, first, middle, last);
                                }
                                else {
                                    sbyte position = ((lqpO.Wqpk)(object)ldp.rjgw(node)).a();
                                    PlaceSameLayerBend(graph, ldp, node, position, edge, layerTops[layerIndex], layerBottoms[layerIndex], centerY, deferred);
                                }
                            }
                            else if (kind == NodeKindProxy && node.CApn != null && deferred.a() > 0) {
                                // A Proxy with a CApn edge, reached while deferred.a() is
                                // positive. If routingSupport.a accepts its edge and the CApn
                                // source satisfies deferred.c, the chain behind the proxy gets the
                                // x of the edge's point at the proxy's end.
                                zaldaNia.Algorithms.Edge edge = data.Yjgo();
                                if (routingSupport != null && routingSupport.a(edge)) {
                                    rAp6 predecessor = node.CApn.Source;
                                    if (deferred.c(predecessor)) {
                                        fhpl point = node == edge.Source ? GetSourcePoint(graph, edge) : GetTargetPoint(graph, edge);
                                        AlignChain(graph, deferred, node, node.CApn, point.rhp3);
                                    }
                                }
                            }
                        }
                        else {
                            // A Normal node is moved here only when fixed bounds exist for it: x
                            // becomes the horizontal middle of those bounds. Example: bounds at X
                            // 100 with Width 40 give x 120.
                            if (fixedNodeBounds != null) {
                                vAxE bounds = (vAxE)fixedNodeBounds.Get(node);
                                if (bounds != null) {
                                    graph.djKu(node, bounds.X + bounds.Width * 0.5, centerY);
                                }
                            }

                            // With deferred.a() positive, each edge from mApB is followed through
                            // its Yjgo links to its original edge. Originals accepted by
                            // routingSupport.a align the chain behind that edge to the x of the
                            // edge's point at this node.
                            if (deferred.a() > 0) {
                                fqJR edgeCursor = node.mApB(null);
                                while (edgeCursor.vj5N()) {
                                    zaldaNia.Algorithms.Edge outEdge = edgeCursor.SjnK;
                                    zaldaNia.Algorithms.Edge original = outEdge;
                                    zaldaNia.Algorithms.Edge next = ldp.Ajgf(original).Yjgo();
                                    while (next != null && next != original) {
                                        original = next;
                                        next = ldp.Ajgf(original).Yjgo();
                                    }

                                    if (routingSupport != null && routingSupport.a(original)) {
                                        fhpl point = node == original.Source ? GetSourcePoint(graph, original) : GetTargetPoint(graph, original);
                                        AlignChain(graph, deferred, node, outEdge, point.rhp3);
                                    }

                                    edgeCursor.fj57();
                                }
                            }
                        }

                        // Runs once per node, but it stores the same list object each time, so the
                        // layer ends up with its complete list.
                        if (pendingBends.Count > 1) {
                            stackedBends[layerIndex] = pendingBends;
                        }
                    }
                }
            }

            // Separation must run before sequencing, because XOrderComparer compares only x
            // values, and bends left at one x would compare equal.
            SpreadStackedBends(graph, layers, stackedBends);
            zlDS sequencer = new zlDS(null);
            IComparer<object> comparer = new cltE.XOrderComparer(graph);
            sequencer.sYO7 = comparer;
            sequencer.bjxW(graph, layers, ldp, itemFactory);
            // Reset so the getters fall back to graph paths after this pass; routingSupport.b()
            // then runs once per pass.
            precomputedPaths = null;
            if (routingSupport != null) {
                routingSupport.b();
            }
        }

        /// <summary>
        /// Layers whose entry is null, which includes layers with at most one pending bend, are
        /// skipped.
        /// </summary>
        private static void SpreadStackedBends(LqyC graph, TVhJ layers, Cqsf[] stackedBends)
        {
            for (int layerIndex = 0; layerIndex < stackedBends.Length; layerIndex++) {
                Cqsf nodes = stackedBends[layerIndex];
                if (nodes != null) {
                    SpreadStackedBendsInLayer(graph, layers, layerIndex, nodes);
                }
            }
        }

        /// <summary>
        /// Sorts by x with StackXComparer, then repeatedly takes off the run of nodes that share
        /// the first node's x. Runs of two or more are separated; single nodes are just dropped.
        /// Example: x values 5, 5, 5, 8 separate the three at 5, then stop because one node is
        /// left.
        /// </summary>
        private static void SpreadStackedBendsInLayer(LqyC graph, TVhJ layers, int layerIndex, Cqsf nodes)
        {
            nodes.iqOg(new cltE.StackXComparer(graph));
            while (nodes.Count > 1) {
                Cqsf sameX = new Cqsf();
                sameX.Add(nodes.GqsS());
                double x = graph.ajKU(sameX.CqsZ());
                while (!nodes.kqOp() && x == graph.ajKU(nodes.CqsZ())) {
                    sameX.Add(nodes.GqsS());
                }

                if (sameX.Count >= 2) {
                    SeparateSameX(graph, layers, layerIndex, sameX);
                }
            }
        }

        /// <summary>
        /// Tries the downward direction first and the upward one only if the downward attempt
        /// returns false.
        /// </summary>
        private static void SeparateSameX(LqyC graph, TVhJ layers, int layerIndex, Cqsf nodes)
        {
            if (!TrySeparateSameX(graph, layers, layerIndex, nodes, true)) {
                TrySeparateSameX(graph, layers, layerIndex, nodes, false);
            }
        }

        /// <summary>
        /// Each node gets a reference one step along its chain: the first GApt target going down,
        /// the first CApn source going up, or the node itself if there is none. Then, layer by
        /// layer, either all reference x values differ and the nodes are ordered by them, or every
        /// reference that can move one step further does so.
        /// </summary>
        private static bool TrySeparateSameX(LqyC graph, TVhJ layers, int layerIndex, Cqsf nodes, bool downward)
        {
            cltE.SeparationEntry[] entries = new cltE.SeparationEntry[nodes.Count];
            int count = 0;
            gqJh nodeCursor = nodes.iqsw();
            while (nodeCursor.vj5N()) {
                rAp6 node = nodeCursor.qjnJ;
                rAp6 reference;
                if (downward) {
                    if (node.XApW() > 0) {
                        reference = node.GApt.Target;
                    }
                    else {
                        reference = node;
                    }
                }
                else {
                    if (node.YAp5() > 0) {
                        reference = node.CApn.Source;
                    }
                    else {
                        reference = node;
                    }
                }

                entries[count] = new cltE.SeparationEntry(node, reference, graph.ajKU(reference));
                nodeCursor.fj57();
                count++;
            }

            int current = downward ? layerIndex + 1 : layerIndex - 1;
            while (downward ? current < layers.Size() : current >= 0) {
                if (HasDistinctReferences(entries)) {
                    Mqfm.a((System.Array)entries, (IComparer<object>)new cltE.ReferenceXComparer());
                    // The node with the smallest reference x keeps its x, and the others get that
                    // x plus 1e-6, 2e-6 and so on, keeping their EjKF value. Example: three nodes
                    // at 50 with references at 40, 60 and 45 end at 50, 50.000002 and 50.000001.
                    double x = graph.ajKU(entries[0].Node) + 1e-06;
                    for (int index = 1; index < entries.Length; index++) {
                        graph.djKu(entries[index].Node, x, graph.EjKF(entries[index].Node));
                        x += 1e-06;
                    }

                    return true;
                }

                // When no reference could move, the tie cannot be broken in this direction, and
                // false lets SeparateSameX try the other one.
                bool advanced = false;
                for (int index = 0; index < entries.Length; index++) {
                    cltE.SeparationEntry entry = entries[index];
                    if (downward) {
                        if (entry.Reference.XApW() > 0) {
                            entry.Reference = entry.Reference.GApt.Target;
                            entry.ReferenceX = graph.ajKU(entry.Reference);
                            advanced = true;
                        }
                    }
                    else {
                        if (entry.Reference.YAp5() > 0) {
                            entry.Reference = entry.Reference.CApn.Source;
                            entry.ReferenceX = graph.ajKU(entry.Reference);
                            advanced = true;
                        }
                    }
                }

                if (!advanced) {
                    return false;
                }

                current += downward ? 1 : -1;
            }

            return false;
        }

        /// <summary>
        /// True only if all ReferenceX values differ. It first checks neighbours in the given
        /// order, then sorts a copy with Mqfm.a and compares neighbours again. Example: 3, 5, 3
        /// passes the first check but fails once sorted to 3, 3, 5.
        /// </summary>
        private static bool HasDistinctReferences(cltE.SeparationEntry[] entries)
        {
            double[] values = new double[entries.Length];
            for (int index = 0; index < entries.Length; index++) {
                double value = entries[index].ReferenceX;
                if (index > 0 && value == entries[index - 1].ReferenceX) {
                    return false;
                }

                values[index] = value;
            }

            Mqfm.a(values);
            for (int index = 1; index < values.Length; index++) {
                if (values[index - 1] == values[index]) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Mean x at centerY over one side of a connector. Each edge is mapped through Yjgo once,
        /// and a second time when that link exists. Its path is interpolated between the path's
        /// start y and layerY going down, or between layerY and the path's end y going up. The
        /// divisor is YAp5 or XApW, and the shown callers only call this when that count is
        /// positive. Example: edges giving 30 and 50 yield 40.
        /// </summary>
        private double AverageConnectionX(LqyC graph, pVhg ldp, rAp6 node, double layerY, double centerY, bool downward)
        {
            double sum = 0d;
            fqJR edgeCursor;
            if (downward) {
                edgeCursor = node.mApB(null);
            }
            else {
                edgeCursor = node.BApE(null);
            }

            while (edgeCursor.vj5N()) {
                zaldaNia.Algorithms.Edge edge = ldp.Ajgf(edgeCursor.SjnK).Yjgo();
                EqhX edgeData = ldp.Ajgf(edge);
                if (edgeData != null && edgeData.Yjgo() != null) {
                    edge = edgeData.Yjgo();
                }

                qqOh path = GetPath(graph, edge);
                if (downward) {
                    sum += InterpolateX(path, ((fhpl)path.HqOL).LhpO, layerY, centerY);
                }
                else {
                    sum += InterpolateX(path, layerY, ((fhpl)path.AqOs).LhpO, centerY);
                }

                edgeCursor.fj57();
            }

            int degree;
            if (downward) {
                degree = node.YAp5();
            }
            else {
                degree = node.XApW();
            }

            return sum / degree;
        }

        /// <summary>
        /// Builds precomputedPaths. Each fixed edge gets its fixed path, reversed with LqOx when
        /// its edge data's njtM holds. With clipToGroups, edges passing groupingSupport.b get the
        /// graph path cut at the rectangle of the group found from their inside end. Finally
        /// routingSupport.a may add paths using the layer spans.
        /// </summary>
        private void PrepareFixedPaths(LqyC graph, pVhg ldp, double[] layerTops, double[] layerBottoms, TVhJ layers, bool clipToGroups)
        {
            IDataProvider fixedEdgePaths = graph.ijb7(rlDQ.Xl8u);
            IDataProvider fixedNodeBounds = graph.ijb7(rlDQ.Wl8Y);
            Phhn fixedEdges = groupingSupport.rj5e();
            if (fixedEdges != null && !fixedEdges.kqOp()) {
                precomputedPaths = uhOT.ahOd();
                for (fqJR edgeCursor = fixedEdges.thhs(); edgeCursor.vj5N(); edgeCursor.fj57()) {
                    zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                    qqOh path = new qqOh(((mhpm)fixedEdgePaths.Get(edge)).Cursor());
                    if (ldp.Ajgf(edge).njtM()) {
                        path.LqOx();
                    }

                    precomputedPaths.Set(edge, path);
                }

                if (clipToGroups) {
                    NqCc insideCandidates = uhOT.chOk();
                    NqCc insideNodes = groupingSupport.a(graph, ldp, fixedNodeBounds, insideCandidates);
                    for (fqJR edgeCursor = fixedEdges.thhs(); edgeCursor.vj5N(); edgeCursor.fj57()) {
                        zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                        if (!groupingSupport.b(edge)) {
                            continue;
                        }

                        // The end inside the fixed set decides both which group to clip against
                        // and the clipping direction; an inside source keeps the start of the
                        // path.
                        bool sourceInside = insideNodes.GetBool(edge.Source);
                        rAp6 endNode = sourceInside ? edge.Source : edge.Target;
                        rAp6 group = endNode;
                        // Steps along Kj26 until a node with fixed bounds is found. If
                        // groupingSupport.f returns false an exception is thrown, and a null
                        // result, or a Proxy end whose kjge is that same node, skips the edge.
                        while (group != null && fixedNodeBounds.Get(group) == null) {
                            group = groupingSupport.Kj26(group);
                        }

                        if (!groupingSupport.f(group)) {
                            throw new System.InvalidOperationException("Did not find group node!");
                        }

                        if (group == null) {
                            continue;
                        }

                        if (ldp.rjgw(endNode).Wjg7 == NodeKindProxy && ldp.rjgw(endNode).kjge() == group) {
                            continue;
                        }

                        vqjC descriptor = groupingSupport.BjeZ(group);
                        qqOh clipped = graph.njav(edge);
                        // The graph path from njav, not the fixed path, is clipped to the
                        // descriptor's oqYv rectangle. It replaces the stored path only when at
                        // least two points remain.
                        ClipPath(clipped, descriptor.oqYv, sourceInside);
                        if (clipped.Count >= 2) {
                            precomputedPaths.Set(edge, clipped);
                        }
                    }
                }
            }

            // Routing support gets the same map and the measured spans; the map is created first
            // if no fixed edge produced one.
            if (routingSupport != null && routingSupport.a()) {
                if (precomputedPaths == null) {
                    precomputedPaths = uhOT.ahOd();
                }

                routingSupport.a(graph, ldp, precomputedPaths, layerTops, layerBottoms, layers, clipToGroups);
            }
        }

        /// <summary>
        /// Cuts a path down to the run of points inside bounds at one end. With fromSource it keeps
        /// the first inside run from the start, drops everything after it, and appends a border
        /// point toward the first outside point. Otherwise it does the same from the end, placing
        /// the border point in front. A path without any inside point ends up empty.
        /// </summary>
        private static void ClipPath(qqOh path, vAxE bounds, bool fromSource)
        {
            if (fromSource) {
                HhGx first = path.kqOD;
                while (first != null && !IsInside((fhpl)first.AhGX, bounds)) {
                    first = first.ShGg();
                    path.WqO9();
                }

                if (first == null) {
                    return;
                }

                HhGx next = first.ShGg();
                fhpl lastInside = (fhpl)first.AhGX;
                fhpl firstOutside = null;
                while (next != null && IsInside((fhpl)next.AhGX, bounds)) {
                    lastInside = (fhpl)next.AhGX;
                    next = next.ShGg();
                }

                // Every point from the first outside one onward is removed, even if later points
                // come back inside.
                if (next != null) {
                    firstOutside = (fhpl)next.AhGX;
                    HhGx remove = next;
                    while (remove != null) {
                        HhGx following = remove.ShGg();
                        path.WqOM(remove);
                        remove = following;
                    }
                }

                if (lastInside == null || firstOutside == null) {
                    return;
                }

                // The added point is the last inside point moved to the rectangle's edge on each
                // axis where the first outside point lies beyond the rectangle.
                fhpl border = ProjectToBorder(lastInside, firstOutside, bounds);
                if (border == null) {
                    return;
                }

                path.XqOG(border);
                return;
            }

            // Mirror for the target side: trailing outside points are removed with NqOT, the last
            // inside run is kept, every point before it goes, and a border point is put in front.
            HhGx last = path.TqOI;
            while (last != null && !IsInside((fhpl)last.AhGX, bounds)) {
                last = last.dhG5();
                path.NqOT();
            }

            if (last == null) {
                return;
            }

            HhGx previous = last.dhG5();
            fhpl firstInside = (fhpl)last.AhGX;
            fhpl lastOutside = null;
            while (previous != null && IsInside((fhpl)previous.AhGX, bounds)) {
                firstInside = (fhpl)previous.AhGX;
                previous = previous.dhG5();
            }

            if (previous != null) {
                lastOutside = (fhpl)previous.AhGX;
                HhGx remove = previous;
                while (remove != null) {
                    HhGx preceding = remove.dhG5();
                    path.WqOM(remove);
                    remove = preceding;
                }
            }

            if (firstInside == null || lastOutside == null) {
                return;
            }

            fhpl startBorder = ProjectToBorder(firstInside, lastOutside, bounds);
            if (startBorder == null) {
                return;
            }

            path.bqOR(startBorder);
        }

        /// <summary>
        /// Inclusive on all four sides, comparing x (rhp3) with BAxN and BAxN plus EhmX, and y
        /// (LhpO) with cAx7 and cAx7 plus rhmJ; a point on the border counts as inside.
        /// </summary>
        private static bool IsInside(fhpl point, vAxE bounds)
        {
            if (point.rhp3 <= bounds.BAxN + bounds.EhmX && point.rhp3 >= bounds.BAxN && point.LhpO <= bounds.cAx7 + bounds.rhmJ) {
                return point.LhpO >= bounds.cAx7;
            }

            return false;
        }

        /// <summary>
        /// Starts from the inside point and replaces only the coordinates on which the outside
        /// point leaves the box, using the nearer box edge. Example: inside (10, 50), outside (10,
        /// 200), box X 0, Width 20, Y 5, Height 95 give (10, 100).
        /// </summary>
        private static fhpl ProjectToBorder(fhpl inside, fhpl outside, vAxE bounds)
        {
            double x = inside.X;
            double y = inside.Y;
            if (outside.rhp3 < bounds.X) {
                x = bounds.X;
            }
            else if (outside.rhp3 > bounds.X + bounds.Width) {
                x = bounds.X + bounds.Width;
            }

            if (outside.LhpO < bounds.Y) {
                y = bounds.Y;
            }
            else if (outside.LhpO > bounds.Y + bounds.Height) {
                y = bounds.Y + bounds.Height;
            }

            return new fhpl(x, y);
        }

        /// <summary>
        /// Last point of the precomputed path when the edge has one, else the graph's wjaN point.
        /// </summary>
        private fhpl GetTargetPoint(LqyC graph, zaldaNia.Algorithms.Edge edge)
        {
            if (precomputedPaths != null && precomputedPaths.Get(edge) != null) {
                return (fhpl)((qqOh)precomputedPaths.Get(edge)).AqOs;
            }

            return graph.wjaN(edge);
        }

        /// <summary>
        /// First point of the precomputed path when the edge has one, else the graph's ajbS point.
        /// </summary>
        private fhpl GetSourcePoint(LqyC graph, zaldaNia.Algorithms.Edge edge)
        {
            if (precomputedPaths != null && precomputedPaths.Get(edge) != null) {
                return (fhpl)((qqOh)precomputedPaths.Get(edge)).HqOL;
            }

            return graph.ajbS(edge);
        }

        /// <summary>
        /// The path without its two end points, built as a new qqOh; callers then add back
        /// whichever end points they choose, which may differ from the removed ones.
        /// </summary>
        private qqOh GetInnerPath(LqyC graph, zaldaNia.Algorithms.Edge edge)
        {
            qqOh path = new qqOh((IEnumerable<object>)GetPath(graph, edge));
            path.WqOM(path.kqOD);
            path.WqOM(path.TqOI);
            return path;
        }

        /// <summary>
        /// Precomputed path first, otherwise the graph's njav path for the edge.
        /// </summary>
        private qqOh GetPath(LqyC graph, zaldaNia.Algorithms.Edge edge)
        {
            if (precomputedPaths != null && precomputedPaths.Get(edge) != null) {
                return (qqOh)precomputedPaths.Get(edge);
            }

            return graph.njav(edge);
        }

        /// <summary>
        /// Places one bend on the layer's center line. Its path comes from routingSupport when
        /// c(edge) holds, otherwise from the inner points plus each end point whose node lies in
        /// another layer. Fallbacks, in order: segments crossing the band, the predecessor's x,
        /// handing the node to deferred.b, or an x from the edge ends chosen by role.
        /// </summary>
        private void PlaceSameLayerBend(LqyC graph, pVhg ldp, rAp6 node, sbyte role, zaldaNia.Algorithms.Edge edge, double top, double bottom, double centerY, Iqap deferred)
        {
            oVhv data = ldp.rjgw(node);
            int layerIndex = data.JjgX();
            qqOh path;
            if (routingSupport.c(edge)) {
                path = routingSupport.a(edge, role, GetPath(graph, edge));
            }
            else {
                path = GetInnerPath(graph, edge);
                // End nodes whose JjgX equals this node's layer contribute no end point.
                if (layerIndex != ldp.rjgw(edge.Source).JjgX()) {
                    path.bqOR(GetSourcePoint(graph, edge));
                }

                if (layerIndex != ldp.rjgw(edge.Target).JjgX()) {
                    path.XqOG(GetTargetPoint(graph, edge));
                }
            }

            cltE.SegmentSet segments = new cltE.SegmentSet(graph, path, top, bottom, centerY);
            // With at least one segment, Assign picks one for the role: role 0 fills the first
            // slot, 1 the last, anything else the middle. A predecessor that was already placed
            // may steer the choice.
            if (segments.Count() >= 1) {
                if (role == 0) {
                    segments.Assign(node, null, null, deferred, edge, 1, true);
                }
                else if (role == 1) {
                    segments.Assign(null, null, node, deferred, edge, 1, true);
                }
                else {
                    segments.Assign(null, node, null, deferred, edge, 1, true);
                }

                return;
            }

            // No segment: a predecessor rejected by deferred.c gives its x directly.
            if (node.CApn != null && !deferred.c(node.CApn.Source)) {
                double predecessorX = graph.ajKU(node.CApn.Source);
                graph.djKu(node, predecessorX, centerY);
                return;
            }

            zaldaNia.Algorithms.Edge pairedEdge = null;
            if (data.Wjg7 == NodeKindPairedBend && data.ljgM() != null) {
                pairedEdge = (zaldaNia.Algorithms.Edge)data.ljgM().AhGX;
            }

            // Nodes without a paired edge, or whose paired edge data has pjtc set, go to
            // deferred.b without a new position here.
            if (pairedEdge == null || ldp.Ajgf(pairedEdge).pjtc()) {
                deferred.b(node);
                return;
            }

            // Role 1 takes the target's x, role 0 the source's, others the mean of the two.
            // Example: source x 20 and target x 60 put a middle bend at 40, and the chain behind
            // it is aligned to that x.
            double x;
            if (role == 1) {
                x = GetTargetPoint(graph, edge).rhp3;
            }
            else if (role == 0) {
                x = GetSourcePoint(graph, edge).rhp3;
            }
            else {
                x = (GetSourcePoint(graph, edge).rhp3 + GetTargetPoint(graph, edge).rhp3) * 0.5;
            }

            graph.djKu(node, x, centerY);
            AlignChain(graph, deferred, node, node.CApn, x);
        }

        /// <summary>
        /// Places three bends of one edge in one layer. With routingSupport.c(edge), each goes
        /// through PlaceSameLayerBend with roles 0, 2 and 1. Otherwise three or more segments are
        /// shared out by Assign; failing that, each bend copies its predecessor's x or interpolates
        /// the path at the band's top, bottom or center line.
        /// </summary>
        private void PlaceTripleBends(LqyC graph, pVhg ldp, double top, double bottom, double centerY, qqOh path, rAp6 first, rAp6 middle, rAp6 last, Iqap deferred, zaldaNia.Algorithms.Edge edge)
        {
            if (routingSupport.c(edge)) {
                if (first != null) {
                    PlaceSameLayerBend(graph, ldp, first, 0, edge, top, bottom, centerY, deferred);
                }

                if (middle != null) {
                    PlaceSameLayerBend(graph, ldp, middle, 2, edge, top, bottom, centerY, deferred);
                }

                if (last != null) {
                    PlaceSameLayerBend(graph, ldp, last, 1, edge, top, bottom, centerY, deferred);
                }

                return;
            }

            cltE.SegmentSet segments = new cltE.SegmentSet(graph, path, top, bottom, centerY);
            if (segments.Count() >= 3) {
                segments.Assign(first, middle, last, deferred, edge, 3, false);
                return;
            }

            // The fallbacks read CApn of all three bends, so each bend here is expected to have
            // one. The first bend takes its predecessor's x when deferred.c rejects that
            // predecessor, else the path x at the band's top, with its chain aligned.
            rAp6 firstPredecessor = first.CApn.Source;
            if (!deferred.c(firstPredecessor)) {
                double x = graph.ajKU(firstPredecessor);
                graph.djKu(first, x, centerY);
            }
            else {
                double x = InterpolateX(path, top, bottom, top);
                graph.djKu(first, x, centerY);
                AlignChain(graph, deferred, first, first.CApn, x);
            }

            // The last bend uses the band's bottom and the middle bend the center line, with the
            // same predecessor rule.
            rAp6 lastPredecessor = last.CApn.Source;
            if (deferred.c(lastPredecessor)) {
                double x = InterpolateX(path, top, bottom, bottom);
                graph.djKu(last, x, centerY);
                AlignChain(graph, deferred, last, last.CApn, x);
            }
            else {
                double x = graph.ajKU(lastPredecessor);
                graph.djKu(last, x, centerY);
            }

            rAp6 middlePredecessor = middle.CApn.Source;
            if (deferred.c(middlePredecessor)) {
                double x = InterpolateX(path, top, bottom, centerY);
                graph.djKu(middle, x, centerY);
                AlignChain(graph, deferred, middle, middle.CApn, x);
            }
            else {
                double x = graph.ajKU(middlePredecessor);
                graph.djKu(middle, x, centerY);
            }
        }

        /// <summary>
        /// Places two bends of one edge in one layer, given as any two of first, middle and last.
        /// Routed edges go one by one. Otherwise two or more segments are shared out; failing that,
        /// both predecessors' JjK9 values are used, then the paired-bend spread, and finally both
        /// nodes go to deferred.b.
        /// </summary>
        private void PlacePartialBends(LqyC graph, pVhg ldp, int layerIndex, double top, double bottom, double centerY, Iqap deferred, zaldaNia.Algorithms.Edge edge, rAp6 first, rAp6 middle, rAp6 last)
        {
            if (routingSupport.c(edge)) {
                if (first != null) {
                    PlaceSameLayerBend(graph, ldp, first, 0, edge, top, bottom, centerY, deferred);
                }

                if (middle != null) {
                    PlaceSameLayerBend(graph, ldp, middle, 2, edge, top, bottom, centerY, deferred);
                }

                if (last != null) {
                    PlaceSameLayerBend(graph, ldp, last, 1, edge, top, bottom, centerY, deferred);
                }

                return;
            }

            qqOh path = GetInnerPath(graph, edge);
            bool sourceInLayer = layerIndex == ldp.rjgw(edge.Source).JjgX();
            bool targetInLayer = layerIndex == ldp.rjgw(edge.Target).JjgX();
            // A source in another layer adds its point unless the inner path is empty and the
            // target lies in this layer. The target point is added only to a non-empty path, so
            // with an empty inner path it follows an added source point.
            if (!sourceInLayer) {
                if (!path.kqOp() || !targetInLayer) {
                    path.bqOR(GetSourcePoint(graph, edge));
                }
            }

            if (!targetInLayer && !path.kqOp()) {
                path.XqOG(GetTargetPoint(graph, edge));
            }

            cltE.SegmentSet segments = new cltE.SegmentSet(graph, path, top, bottom, centerY);
            if (segments.Count() >= 2) {
                segments.Assign(first, middle, last, deferred, edge, 2, false);
                return;
            }

            // upperNode is the last bend if present, else the first; lowerNode is the middle if
            // present, else the first. Example: first and last give upper = last, lower = first;
            // first and middle give upper = first, lower = middle.
            rAp6 upperNode = last != null ? last : first;
            rAp6 lowerNode = middle != null ? middle : first;
            zaldaNia.Algorithms.Edge upperEdge = upperNode.CApn;
            zaldaNia.Algorithms.Edge lowerEdge = lowerNode.CApn;
            // Both predecessors must exist and be rejected by deferred.c; then each node gets its
            // predecessor's JjK9 value through the two-argument djKu.
            if (upperEdge != null && lowerEdge != null && !deferred.c(upperEdge.Source) && !deferred.c(lowerEdge.Source)) {
                graph.djKu(upperNode, graph.JjK9(upperEdge.Source));
                graph.djKu(lowerNode, graph.JjK9(lowerEdge.Source));
                return;
            }

            // Spreading applies only to paired bends whose paired edge data has pjtc false; the
            // data is read from first, or from middle when first is null.
            bool spread = false;
            oVhv data = first != null ? ldp.rjgw(first) : ldp.rjgw(middle);
            if (data.Wjg7 == NodeKindPairedBend) {
                zaldaNia.Algorithms.Edge pairedEdge = (zaldaNia.Algorithms.Edge)data.ljgM().AhGX;
                spread = !ldp.Ajgf(pairedEdge).pjtc();
            }

            if (!spread) {
                deferred.b(upperNode);
                deferred.b(lowerNode);
                return;
            }

            // The middle bend goes to the mean of the end x values, the first to the source x and
            // the last to the target x, each followed by AlignChain. Example: source 20 and target
            // 60 put them at 40, 20 and 60.
            double sourceX = GetSourcePoint(graph, edge).rhp3;
            double targetX = GetTargetPoint(graph, edge).rhp3;
            double middleX = (sourceX + targetX) * 0.5;
            if (middle != null) {
                graph.djKu(middle, middleX, centerY);
                AlignChain(graph, deferred, middle, middle.CApn, middleX);
            }

            if (first != null) {
                graph.djKu(first, sourceX, centerY);
                AlignChain(graph, deferred, first, first.CApn, sourceX);
            }

            if (last != null) {
                graph.djKu(last, targetX, centerY);
                AlignChain(graph, deferred, last, last.CApn, targetX);
            }
        }

        /// <summary>
        /// Gives the chain behind a node the x just chosen. Starting at inEdge's source, each node
        /// accepted by deferred.c takes x and keeps its EjKF value, stepping back along CApn until
        /// a node is rejected or has no CApn. A node without its own CApn changes nothing, whatever
        /// inEdge is.
        /// </summary>
        internal static void AlignChain(LqyC graph, Iqap deferred, rAp6 node, zaldaNia.Algorithms.Edge inEdge, double x)
        {
            if (node.CApn == null) {
                return;
            }

            rAp6 current = inEdge.Source;
            while (deferred.c(current)) {
                graph.djKu(current, x, graph.EjKF(current));
                if (current.CApn == null) {
                    return;
                }

                current = current.CApn.Source;
            }
        }

        /// <summary>
        /// Fixed bounds, when present for the node, win over the graph's QjaU box.
        /// </summary>
        private static vAxE GetBounds(rAp6 node, LqyC graph, IDataProvider fixedNodeBounds)
        {
            if (fixedNodeBounds != null) {
                vAxE bounds = (vAxE)fixedNodeBounds.Get(node);
                if (bounds != null) {
                    return bounds;
                }
            }

            return graph.QjaU(node);
        }

        /// <summary>
        /// Linear x at y on the line through two points, extended beyond them when y lies outside
        /// their range; equal y returns the mean x. Example: (0, 0) to (10, 100) at y 25 gives 2.5.
        /// </summary>
        internal static double InterpolateX(fhpl from, fhpl to, double y)
        {
            if (to.LhpO != from.LhpO) {
                return from.rhp3 + (to.rhp3 - from.rhp3) * ((y - from.LhpO) / (to.LhpO - from.LhpO));
            }

            return (from.rhp3 + to.rhp3) * 0.5;
        }

        /// <summary>
        /// x at y along a path limited to the band from top to bottom. Paths with fewer than three
        /// points use their two ends. Otherwise upper is the first inner point whose y is not below
        /// top, and lower the last inner point whose y is not above bottom; if both are the same
        /// point, its x is returned.
        /// </summary>
        internal static double InterpolateX(qqOh path, double top, double bottom, double y)
        {
            if (path.Count < 3) {
                return InterpolateX((fhpl)path.HqOL, (fhpl)path.AqOs, y);
            }

            HhGx upper = path.kqOD.ShGg();
            while (upper.ShGg() != null && ((fhpl)upper.AhGX).LhpO < top) {
                upper = upper.ShGg();
            }

            HhGx lower = path.TqOI.dhG5();
            while (lower.dhG5() != null && ((fhpl)lower.AhGX).LhpO > bottom) {
                lower = lower.dhG5();
            }

            if (lower == upper) {
                return ((fhpl)upper.AhGX).rhp3;
            }

            // Scans from the point before upper to the first point whose y is not below y, then
            // interpolates against its predecessor. Example: points (0, 0), (10, 50), (30, 150),
            // (30, 300) with top 40, bottom 160 and y 100 stop at (30, 150) and give 10 + 20 * 0.5
            // = 20.
            HhGx cell = upper.dhG5();
            while (cell.ShGg() != null && ((fhpl)cell.AhGX).LhpO < y) {
                cell = cell.ShGg();
            }

            // If the scan never moved past the first point, that point's x is returned without
            // interpolation.
            if (cell.dhG5() == null) {
                return ((fhpl)cell.AhGX).rhp3;
            }

            fhpl previous = (fhpl)cell.dhG5().AhGX;
            fhpl current = (fhpl)cell.AhGX;
            if (previous.LhpO == current.LhpO) {
                return (previous.rhp3 + current.rhp3) * 0.5;
            }

            return previous.rhp3 + (current.rhp3 - previous.rhp3) * ((y - previous.LhpO) / (current.LhpO - previous.LhpO));
        }

        /// <summary>
        /// Bend nodes of this layer whose original edge, found by GetOriginalEdge, equals the given
        /// edge.
        /// </summary>
        private static Cqsf CollectBendNodes(UVhs layer, zaldaNia.Algorithms.Edge edge, pVhg ldp)
        {
            Cqsf bends = new Cqsf();
            for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg()) {
                rAp6 node = (rAp6)cell.AhGX;
                oVhv data = ldp.rjgw(node);
                if (data.Wjg7 == NodeKindBend && edge.Equals(GetOriginalEdge(ldp, data))) {
                    bends.Add(node);
                }
            }

            return bends;
        }

        /// <summary>
        /// Follows Yjgo links from the data's own edge until a link is null or points back at the
        /// current edge, and returns the last edge reached. Example: e1 linking to e2, with e2
        /// linking to itself, yields e2; e1 without a link yields e1.
        /// </summary>
        private static zaldaNia.Algorithms.Edge GetOriginalEdge(pVhg ldp, oVhv data)
        {
            zaldaNia.Algorithms.Edge edge = data.Yjgo();
            zaldaNia.Algorithms.Edge next = ldp.Ajgf(edge).Yjgo();
            while (next != null && next != edge) {
                edge = next;
                next = ldp.Ajgf(edge).Yjgo();
            }

            return edge;
        }

        /// <summary>
        /// Orders nodes by x, except that a fixed node compared with a non-fixed one stands at
        /// groupCenterX. Two fixed or two non-fixed nodes compare their own x, and every result
        /// comes from aA0I.uA6H on the chosen values.
        /// </summary>
        private sealed class FixedGroupComparer : IComparer<object>
        {
            private readonly NqCc fixedNodes;
            private readonly LqyC graph;
            private readonly double groupCenterX;

            public FixedGroupComparer(NqCc fixedNodes, LqyC graph, double groupCenterX)
            {
                this.fixedNodes = fixedNodes;
                this.graph = graph;
                this.groupCenterX = groupCenterX;
            }

            public int Compare(object first, object second)
            {
                bool firstFixed = fixedNodes.GetBool(first);
                bool secondFixed = fixedNodes.GetBool(second);
                if (firstFixed != secondFixed) {
                    if (firstFixed) {
                        return aA0I.uA6H(groupCenterX, graph.ajKU((rAp6)second));
                    }

                    return aA0I.uA6H(graph.ajKU((rAp6)first), groupCenterX);
                }

                return aA0I.uA6H(graph.ajKU((rAp6)first), graph.ajKU((rAp6)second));
            }
        }

        /// <summary>
        /// Orders by ajKU through aA0I.uA6H; used for the final per-layer sequencing, so the 1e-6
        /// offsets from TrySeparateSameX decide between bends that shared an x.
        /// </summary>
        private sealed class XOrderComparer : IComparer<object>
        {
            private readonly LqyC graph;

            public XOrderComparer(LqyC graph)
            {
                this.graph = graph;
            }

            public int Compare(object first, object second)
            {
                return aA0I.uA6H(graph.ajKU((rAp6)first), graph.ajKU((rAp6)second));
            }
        }

        /// <summary>
        /// Same comparison as XOrderComparer, used to sort pending bends so that equal-x runs sit
        /// next to each other.
        /// </summary>
        private sealed class StackXComparer : IComparer<object>
        {
            private readonly LqyC graph;

            public StackXComparer(LqyC graph)
            {
                this.graph = graph;
            }

            public int Compare(object first, object second)
            {
                return aA0I.uA6H(graph.ajKU((rAp6)first), graph.ajKU((rAp6)second));
            }
        }

        /// <summary>
        /// Compares SeparationEntry objects by their cached ReferenceX through aA0I.uA6H.
        /// </summary>
        private sealed class ReferenceXComparer : IComparer<object>
        {
            public ReferenceXComparer()
            {
            }

            public int Compare(object first, object second)
            {
                return aA0I.uA6H(((cltE.SeparationEntry)first).ReferenceX, ((cltE.SeparationEntry)second).ReferenceX);
            }
        }

        /// <summary>
        /// Mutable: TrySeparateSameX moves Reference one step per layer and refreshes ReferenceX
        /// with it, while Node stays the bend being ordered.
        /// </summary>
        private sealed class SeparationEntry
        {
            internal rAp6 Node;
            internal rAp6 Reference;
            internal double ReferenceX;

            internal SeparationEntry(rAp6 node, rAp6 reference, double referenceX)
            {
                Node = node;
                Reference = reference;
                ReferenceX = referenceX;
            }
        }

        /// <summary>
        /// Splits a path into pieces relative to the band between top and bottom and hands them out
        /// to bends. A piece crossing both band lines is complete, one crossing a single line is
        /// partial, and runs of points strictly inside the band form point groups. The complete and
        /// partial counts steer SelectSegments.
        /// </summary>
        private class SegmentSet
        {
            private readonly LqyC graph;
            private readonly double top;
            private readonly double bottom;
            private readonly double centerY;
            /// <summary>
            /// Segment objects in path order; the last entry may be an open partial piece that
            /// CloseSegment replaces.
            /// </summary>
            private qqOh segments;
            /// <summary>
            /// Only crossing pieces change these counts; point groups raise neither.
            /// </summary>
            private int partialCount;
            private int completeCount;

            internal SegmentSet(LqyC graph, qqOh path, double top, double bottom, double centerY)
            {
                this.graph = graph;
                this.top = top;
                this.bottom = bottom;
                this.centerY = centerY;
                partialCount = 0;
                completeCount = 0;
                Build(path);
            }

            internal int Count()
            {
                return segments.Count;
            }

            /// <summary>
            /// Walks consecutive point pairs and classifies each pair by where the previous and
            /// current y lie against top and bottom. open keeps the latest partial piece, so a
            /// crossing back over the other line can join with it into one complete piece.
            /// </summary>
            private void Build(qqOh path)
            {
                segments = new qqOh();
                if (!path.kqOp()) {
                    cltE.Segment open = null;
                    fhpl previous = (fhpl)path.kqOD.AhGX;
                    qqOh inside = new qqOh();
                    // A first point strictly inside the band starts the run of inside points.
                    if (previous.LhpO > top && previous.LhpO < bottom) {
                        inside.Add(previous);
                    }

                    // used collects the points already taken by a piece, so AddPoints leaves them
                    // out of any point group.
                    oqwb used = new oqwb();
                    for (HhGx cell = path.kqOD.ShGg(); cell != null; cell = cell.ShGg()) {
                        fhpl current = (fhpl)cell.AhGX;
                        // Crossing the top line into the band. If the open piece crossed only the
                        // bottom line, the two crossings join into one complete piece with the
                        // inside points reversed; otherwise a new top-only piece opens.
                        if (previous.LhpO < top && current.LhpO > top && current.LhpO <= bottom) {
                            inside.Add(current);
                            if (open != null && !open.HasTopEnd() && open.HasBottomEnd()) {
                                CloseSegment(open.End, previous, inside, used, true, true, true);
                                open = null;
                            }
                            else {
                                open = AddSegment(previous, current, null, true, false, used);
                            }
                        }
                        else if (current.LhpO < top && previous.LhpO > top && previous.LhpO <= bottom) {
                            // Leaving across the top line. This closes an open bottom-only piece;
                            // otherwise the inside points without the last one are flushed as a
                            // point group, and a top-only piece opens from current to previous.
                            if (open != null && !open.HasTopEnd() && open.HasBottomEnd()) {
                                CloseSegment(open.End, current, inside, used, true, true, true);
                                open = null;
                            }
                            else {
                                if (!inside.kqOp()) {
                                    inside.WqOM(inside.TqOI);
                                    AddPoints(inside, used);
                                    inside.Clear();
                                }

                                open = AddSegment(current, previous, null, true, false, used);
                            }
                        }
                        else if (previous.LhpO > bottom && current.LhpO >= top && current.LhpO < bottom) {
                            // Entering across the bottom line: joins an open top-only piece into a
                            // complete one, else opens a bottom-only piece.
                            inside.Add(current);
                            if (open != null && open.HasTopEnd() && !open.HasBottomEnd()) {
                                CloseSegment(previous, open.Start, inside, used, true, true, false);
                                open = null;
                            }
                            else {
                                open = AddSegment(current, previous, null, false, true, used);
                            }
                        }
                        else if (current.LhpO > bottom && previous.LhpO >= top && previous.LhpO < bottom) {
                            // Leaving across the bottom line, mirroring the top-line case.
                            if (open != null && open.HasTopEnd() && !open.HasBottomEnd()) {
                                CloseSegment(current, open.Start, inside, used, true, true, false);
                                open = null;
                            }
                            else {
                                if (!inside.kqOp()) {
                                    inside.WqOM(inside.TqOI);
                                    AddPoints(inside, used);
                                    inside.Clear();
                                }

                                open = AddSegment(previous, current, null, false, true, used);
                            }
                        }
                        else if (previous.LhpO < top && current.LhpO > bottom) {
                            // A pair that jumps over the whole band is a complete piece without
                            // inner points and clears open.
                            AddSegment(previous, current, null, true, true, used);
                            open = null;
                        }
                        else if (previous.LhpO > bottom && current.LhpO < top) {
                            // The same jump in the other direction, stored with the point of
                            // smaller y first.
                            AddSegment(current, previous, null, true, true, used);
                            open = null;
                        }
                        else if (current.LhpO > top && current.LhpO < bottom) {
                            // Points strictly inside the band extend the current inside run.
                            inside.Add(current);
                        }

                        previous = current;
                    }

                    // Inside points left at the end become a final point group.
                    if (!inside.kqOp()) {
                        AddPoints(inside, used);
                    }
                }
            }

            /// <summary>
            /// Forms a point group from the points not yet used; if all were used, nothing is
            /// added.
            /// </summary>
            private void AddPoints(qqOh points, oqwb used)
            {
                qqOh unused = new qqOh();
                for (int index = 0; index < points.Count; index++) {
                    fhpl point = (fhpl)points[index];
                    if (!used.Contains(point)) {
                        unused.Add(point);
                    }
                }

                if (!unused.kqOp()) {
                    AddSegment((fhpl)null, (fhpl)null, unused, false, false, used);
                }
            }

            /// <summary>
            /// Replaces the last piece, the open partial one, with a joined piece from upper to
            /// lower that holds the inside points. partialCount is lowered to undo the removed
            /// piece before the new one counts as complete.
            /// </summary>
            private void CloseSegment(fhpl lower, fhpl upper, qqOh inside, oqwb used, bool topEnd, bool bottomEnd, bool reverse)
            {
                segments.WqOM(segments.TqOI);
                partialCount--;
                if (reverse) {
                    inside.LqOx();
                }

                AddSegment(upper, lower, inside, topEnd, bottomEnd, used);
                inside.Clear();
            }

            /// <summary>
            /// Marks the piece's end points and inner points as used, and counts the piece as
            /// complete when both ends are set and as partial when one is.
            /// </summary>
            private cltE.Segment AddSegment(fhpl start, fhpl end, qqOh innerPoints, bool topEnd, bool bottomEnd, oqwb used)
            {
                cltE.Segment segment = new cltE.Segment(start, end, innerPoints, topEnd, bottomEnd);
                segments.Add(segment);
                if (start != null) {
                    used.Add(start);
                }

                if (end != null) {
                    used.Add(end);
                }

                if (innerPoints != null && !innerPoints.kqOp()) {
                    for (int index = 0; index < innerPoints.Count; index++) {
                        fhpl point = (fhpl)innerPoints[index];
                        used.Add(point);
                    }
                }

                if (bottomEnd & topEnd) {
                    completeCount++;
                }
                else if (bottomEnd | topEnd) {
                    partialCount++;
                }

                return segment;
            }

            /// <summary>
            /// Chooses the candidates for the required number of bends. With preferComplete and
            /// enough complete pieces, only complete ones are returned. With fewer crossing pieces
            /// than required, every piece is returned, point groups included; otherwise only the
            /// crossing pieces. Example: required 2 with one complete piece and one point group
            /// returns both.
            /// </summary>
            private qqOh SelectSegments(int required, bool preferComplete)
            {
                if (preferComplete && completeCount >= required) {
                    qqOh complete = new qqOh();
                    for (HhGx cell = segments.kqOD; cell != null; cell = cell.ShGg()) {
                        cltE.Segment segment = (cltE.Segment)cell.AhGX;
                        if (segment.IsComplete()) {
                            complete.Add(segment);
                        }
                    }

                    return complete;
                }

                if (completeCount + partialCount < required) {
                    return segments;
                }

                qqOh crossing = new qqOh();
                for (HhGx cell = segments.kqOD; cell != null; cell = cell.ShGg()) {
                    cltE.Segment segment = (cltE.Segment)cell.AhGX;
                    if (segment.HasTopEnd() || segment.HasBottomEnd()) {
                        crossing.Add(segment);
                    }
                }

                return crossing;
            }

            /// <summary>
            /// Hands pieces to the given bends, treating null bends as already placed. With
            /// usePredecessors and more pieces than required, a bend whose predecessor is neither
            /// edge end and is rejected by deferred.c takes the piece closest to that predecessor's
            /// x. Then first takes the first remaining piece and last the last one.
            /// </summary>
            internal void Assign(rAp6 first, rAp6 middle, rAp6 last, Iqap deferred, zaldaNia.Algorithms.Edge edge, int required, bool usePredecessors)
            {
                bool middleOnly = middle != null && first == null && last == null;
                qqOh selected = SelectSegments(required, middleOnly);
                bool firstPlaced = first == null;
                bool lastPlaced = last == null;
                bool middlePlaced = middle == null;
                if (usePredecessors && selected.Count > required) {
                    rAp6 source = edge.Source;
                    rAp6 target = edge.Target;
                    if (first != null && first.CApn != null) {
                        rAp6 predecessor = first.CApn.Source;
                        if (predecessor != source && predecessor != target && !deferred.c(predecessor)) {
                            firstPlaced = true;
                            PlaceClosest(first, deferred, selected, graph.ajKU(predecessor));
                        }
                    }

                    if (last != null && last.CApn != null) {
                        rAp6 predecessor = last.CApn.Source;
                        if (predecessor != source && predecessor != target && !deferred.c(predecessor)) {
                            lastPlaced = true;
                            PlaceClosest(last, deferred, selected, graph.ajKU(predecessor));
                        }
                    }

                    if (middle != null && middle.CApn != null) {
                        rAp6 predecessor = middle.CApn.Source;
                        if (predecessor != source && predecessor != target && !deferred.c(predecessor)) {
                            middlePlaced = true;
                            PlaceClosest(middle, deferred, selected, graph.ajKU(predecessor));
                        }
                    }
                }

                if (!firstPlaced) {
                    PlaceAt(first, deferred, (cltE.Segment)selected.HqOL);
                    selected.WqOM(selected.kqOD);
                }

                if (!lastPlaced) {
                    PlaceAt(last, deferred, (cltE.Segment)selected.AqOs);
                    selected.WqOM(selected.TqOI);
                }

                // The middle bend takes the current first piece when only first was given, the
                // current last when only last was given, else the piece at Count / 2. Example:
                // five pieces with only a middle bend give selected[2]; with a first bend, the
                // middle takes the piece that became first after the first bend's piece was
                // removed.
                if (!middlePlaced) {
                    if (first != null && last == null) {
                        PlaceAt(middle, deferred, (cltE.Segment)selected.HqOL);
                    }
                    else if (first == null && last != null) {
                        PlaceAt(middle, deferred, (cltE.Segment)selected.AqOs);
                    }
                    else {
                        PlaceAt(middle, deferred, (cltE.Segment)selected[selected.Count / 2]);
                    }
                }
            }

            /// <summary>
            /// Picks the candidate whose x at the center line is nearest targetX, stopping early on
            /// an exact hit; ties keep the earlier piece. The chosen piece is removed from
            /// candidates so the later slots in Assign cannot reuse it, and the chain behind the
            /// node is aligned.
            /// </summary>
            private void PlaceClosest(rAp6 node, Iqap deferred, qqOh candidates, double targetX)
            {
                double bestDistance = double.MaxValue;
                double bestX = double.MaxValue;
                HhGx bestCell = null;
                for (HhGx cell = candidates.kqOD; cell != null; cell = cell.ShGg()) {
                    double x = ((cltE.Segment)cell.AhGX).XAt(top, bottom, centerY);
                    double distance = System.Math.Abs(targetX - x);
                    if (distance < bestDistance) {
                        bestDistance = distance;
                        bestCell = cell;
                        bestX = x;
                        if (bestDistance == 0d) {
                            break;
                        }
                    }
                }

                candidates.WqOM(bestCell);
                graph.djKu(node, bestX, centerY);
                cltE.AlignChain(graph, deferred, node, node.CApn, bestX);
            }

            private void PlaceAt(rAp6 node, Iqap deferred, cltE.Segment segment)
            {
                double x = segment.XAt(top, bottom, centerY);
                graph.djKu(node, x, centerY);
                cltE.AlignChain(graph, deferred, node, node.CApn, x);
            }
        }

        /// <summary>
        /// One piece of a path in a band. Start and End are the crossing points, both null for a
        /// point group, with optional inner points between them.
        /// </summary>
        private class Segment
        {
            private qqOh innerPoints;
            internal fhpl Start;
            internal fhpl End;
            private bool hasTopEnd;
            private bool hasBottomEnd;

            internal Segment(fhpl start, fhpl end, qqOh innerPoints, bool hasTopEnd, bool hasBottomEnd)
            {
                Start = start;
                End = end;

                if (innerPoints != null) {
                    this.innerPoints = new qqOh((IEnumerable<object>)innerPoints);
                }

                this.hasTopEnd = hasTopEnd;

                this.hasBottomEnd = hasBottomEnd;
            }

            /// <summary>
            /// A point group gives the mean x of its points, and a piece without inner points gives
            /// the line through Start and End. Otherwise Start and End are put around the inner
            /// points for the path form of InterpolateX. Example: a group with x 10, 20 and 30
            /// gives 20.
            /// </summary>
            internal double XAt(double top, double bottom, double y)
            {
                if (innerPoints != null && !hasTopEnd && !hasBottomEnd) {
                    double sum = 0d;
                    for (int index = 0; index < innerPoints.Count; index++) {
                        fhpl point = (fhpl)innerPoints[index];
                        sum += point.rhp3;
                    }

                    return sum / innerPoints.Count;
                }

                if (innerPoints == null) {
                    return cltE.InterpolateX(Start, End, y);
                }

                // The ends are added only for this call and removed afterwards, so repeated XAt
                // calls see the same inner points.
                innerPoints.bqOR(Start);
                innerPoints.XqOG(End);
                double x = cltE.InterpolateX(innerPoints, top, bottom, y);
                innerPoints.WqOM(innerPoints.kqOD);
                innerPoints.WqOM(innerPoints.TqOI);
                return x;
            }

            internal bool IsComplete()
            {
                return hasBottomEnd && hasTopEnd;
            }

            internal bool HasTopEnd()
            {
                return hasTopEnd;
            }

            internal bool HasBottomEnd()
            {
                return hasBottomEnd;
            }
        }
    }
}
