/*
 * Places a marked subset of a graph's nodes and edges into an existing drawing while all other
 * nodes keep their positions. ApplyLayout runs only when the xAnp or HAnU provider is registered.
 * It records an anchor node's center, resolves the orientation and lets OrientationStage call
 * fjdH, which prepares components, routes marked edges between fixed nodes, lays out each
 * component alone, places components in the order SortComponents computes and routes the edges
 * joining them. Most fields are per-run state that Prepare and PlaceAll fill and later steps read,
 * so these steps must keep this order. At the end every node is shifted so the anchor node's
 * center is back where it was.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
    /// <summary>
    /// Fields with a getter and setter pair are settings. The remaining fields are filled during
    /// ApplyLayout and describe only the current run, so they must not be read before Prepare has
    /// run.
    /// </summary>
    public class wAnP : nAvr
    {
        /// <summary>
        /// Used twice: by yjdA for each component in LayoutComponents, and for the whole graph when
        /// neither marker provider is registered.
        /// </summary>
        private jAYF subgraphLayouter;
        /// <summary>
        /// Nodes marked true in the xAnp provider. They are rebuilt by CollectNodes on every run
        /// and are the only nodes that end up in components.
        /// </summary>
        private Cqsf partialNodes;
        /// <summary>
        /// Every node not marked in xAnp; PlaceAll seeds its placed set with these.
        /// </summary>
        private Cqsf fixedNodes;
        /// <summary>
        /// Same nodes as fixedNodes, kept as a set for the Contains checks in ReserveGroupSpace,
        /// AreChildrenPlaced and the fixed-component search.
        /// </summary>
        private oqwb fixedNodeSet;
        /// <summary>
        /// Edges at a partial node whose endpoints fall in different components, or whose other end
        /// is a fixed node, since fixed nodes have no component and look up as null.
        /// </summary>
        private Phhn interEdges;
        /// <summary>
        /// Edges marked in HAnU whose two endpoints are both unmarked in xAnp; fjdH routes them
        /// before any component moves.
        /// </summary>
        private Phhn partialEdges;
        /// <summary>
        /// Built by BuildComponents and then replaced by the order SortComponents computes;
        /// PlaceComponentsInOrder places components in exactly this order.
        /// </summary>
        private kVHG[] components;
        /// <summary>
        /// Maps each partial group to the bounding box of its fixed content, or null.
        /// ReserveGroupSpaces refills it before each placement pass and PlaceGroupComponent reads
        /// it.
        /// </summary>
        private NqCc groupContentBounds;
        private bool resizeFixedGroups;
        /// <summary>
        /// Groups that are not partial, collected while the constraint graph is built;
        /// CreatePlacementArea turns them into obstacles.
        /// </summary>
        private Cqsf constrainedGroups;
        private zVhO groupHelper;
        /// <summary>
        /// The constructor immediately overwrites this with 15 through bjcK, which also sets
        /// routingDistance.
        /// </summary>
        private int minimumNodeDistance = 10;
        private long startTime;
        /// <summary>
        /// int.MaxValue as a long is the "no limit" value: GetRemainingTime returns it unchanged
        /// instead of subtracting elapsed time.
        /// </summary>
        private long maximumDuration = 2147483647L;
        /// <summary>
        /// Numeric code of the routing strategy; CreateEdgeRouter maps codes 0 to 4 to router
        /// types.
        /// </summary>
        private sbyte edgeRoutingStrategy;
        private bool placementOption = true;
        /// <summary>
        /// Code checked in BuildComponents: 0 gives one component per partial node, 1 and 2 hide
        /// edges before grouping nodes, and any other value groups by parent and component id.
        /// </summary>
        private sbyte componentAssignment;
        /// <summary>
        /// Code 2 places components, fits groups and may mirror; code 3 places only and keeps
        /// sketch positions. No other code places anything in PlaceComponents.
        /// </summary>
        private sbyte subgraphPlacement;
        /// <summary>
        /// Maps a group to the qqOh list of components whose representative has that group as
        /// parent.
        /// </summary>
        private NqCc groupComponents;
        /// <summary>
        /// Maps every node in a component to its kVHG; fixed nodes map to null, which several loops
        /// use to tell fixed neighbours apart.
        /// </summary>
        private NqCc nodeComponents;
        /// <summary>
        /// Requested orientation; -1 and any code ResolveOrientation does not match leave
        /// orientation disabled.
        /// </summary>
        private sbyte layoutOrientation;
        /// <summary>
        /// Orientation actually used in this run, 0 to 3; table bounds swap or shift axes depending
        /// on it.
        /// </summary>
        private sbyte effectiveOrientation;
        private bool orientationEnabled;
        /// <summary>
        /// Marks partial nodes that are groups. Such groups are resized around their content, while
        /// other groups are treated as fixed obstacles.
        /// </summary>
        private NqCc partialGroupNodes;
        private klQi grouping;
        /// <summary>
        /// First node not marked in xAnp; RestoreAnchor translates the graph so that this node's
        /// center does not move.
        /// </summary>
        private rAp6 anchorNode;
        private XVH0 placer;
        private bool alignNodes;
        /// <summary>
        /// Kept at max(1.5 × minimumNodeDistance, 20) by bjcK; used as routing spacing and as the
        /// lower bound of the edge-aware candidate search distance.
        /// </summary>
        private double routingDistance;
        private LAzs edgeRouter;
        private QVAM routingData;
        /// <summary>
        /// Fallback preferred center for a component with no neighbours at all. It starts as the
        /// first fixed node's Oja1 value and is then updated after each placed component.
        /// </summary>
        private fhpl lastCenter;
        private bool orientComponents;
        private bool mirrorComponents;
        private bool optimizeCandidates;
        private bool routeInterEdgesImmediately;
        /// <summary>
        /// Node-to-id map created in PlaceAll and released with Djb6 at its end; AssignNodeIds
        /// fills it and PlaceWithClearArea hands it to dl7s.
        /// </summary>
        private NqCc nodeIds;

        /// <summary>
        /// Passes null to the base and stores the given layouter last, after bjcK and fjcS, so the
        /// setter calls run against a fully initialised object.
        /// </summary>
        public wAnP([CanBeNull] jAYF subgraphLayouter = null)
            : base(null)
        {
            partialGroupNodes = uhOT.chOk();
            this.subgraphLayouter = null;
            subgraphPlacement = 2;
            componentAssignment = 0;
            layoutOrientation = -1;
            // Sets minimumNodeDistance to 15 and routingDistance to max(22.5, 20) = 22.5.
            bjcK(15);
            placer = new XVH0();
            orientationEnabled = false;
            mirrorComponents = false;
            orientComponents = false;
            // Validates the strategy and creates the matching edge router, so edgeRouter is never
            // null after construction.
            fjcS(EdgeRoutingStrategy.Orthogonal);
            this.subgraphLayouter = subgraphLayouter;
        }

        /// <summary>
        /// When true, PlaceAll assigns node ids, candidate lists include alternative centers, and a
        /// failed placement falls back to PlaceWithClearArea.
        /// </summary>
        public virtual bool Tjc2() { return optimizeCandidates; }
        public virtual void sjcb(bool value) { optimizeCandidates = value; }

        [CanBeNull]
        public override jAYF fjMc
        {
            get { return subgraphLayouter; }
            set { subgraphLayouter = value; }
        }

        public virtual long WjkU()
        {
            return maximumDuration;
        }

        /// <summary>
        /// Zero is accepted; GetRemainingTime then reports 0 as soon as any time has elapsed.
        /// </summary>
        public virtual void wjkF(long value)
        {
            if (value < 0L) { throw new System.ArgumentException("Negative Maximum Duration"); } maximumDuration = value;
        }

        /// <summary>
        /// When true, each component's inter edges are routed right after it is placed instead of
        /// all together at the end of PlaceComponents.
        /// </summary>
        public virtual bool qjcM() { return routeInterEdgesImmediately; }
        public virtual void XjcN(bool value) { routeInterEdgesImmediately = value; }
        public virtual bool sjck() { return placementOption; }
        public virtual void vjcc(bool value) { placementOption = value; }
        /// <summary>
        /// Controls whether groups that are not partial may grow, through EnlargeGroup in
        /// UpdateAncestorGroups and the extra constraint edges in BuildConstraintGraph.
        /// </summary>
        public virtual bool fjcx() { return resizeFixedGroups; }
        public virtual void Sjcg(bool value) { resizeFixedGroups = value; }

        public virtual wlc1 bjco()
        {
            return (wlc1)subgraphPlacement;
        }

        /// <summary>
        /// Only the two named values pass validation, so subgraphPlacement can hold nothing else
        /// except its constructor default.
        /// </summary>
        public virtual void RjcW(wlc1 value)
        {
            if ( value != wlc1.Barycenter && value != wlc1.FromSketch ) { throw new System.ArgumentException("Unknown positioning strategy: " + ((sbyte) value)); }
            subgraphPlacement = (sbyte) value;
        }

        public virtual int ojcJ() { return minimumNodeDistance; }
        /// <summary>
        /// Example: 10 gives routingDistance max(15, 20) = 20, and 40 gives 60.
        /// </summary>
        public virtual void bjcK(int value)
        {
            if (value < 0) { throw new System.ArgumentException("Negative minimum node distance: " + value); } minimumNodeDistance = value; routingDistance = System.Math.Max(value * 1.5, 20.0d);
        }

        public virtual bool Mjcr() { return alignNodes; }
        public virtual void Qjct(bool value) { alignNodes = value; }

        public virtual klcH Njcn()
        {
            return (klcH)componentAssignment;
        }

        public virtual void bjcs(klcH value)
        {
            // Any value outside the four named strategies throws, so BuildComponents' final else
            // branch is reached only by the remaining named value.
            if (value != klcH.Single && value != klcH.Connected && value != klcH.Clustering && value != klcH.Customized) { throw new System.ArgumentException("Invalid component assignment strategy: " + ((sbyte) value)); } componentAssignment = (sbyte) value;
        }

        public virtual bool PjcD() { return orientComponents; }
        public virtual void cjc8(bool value) { orientComponents = value; }

        /// <summary>
        /// Reading returns the router's bjxC result; writing wraps the value in a new XVAb and
        /// replaces the router that fjcS created, until fjcS is called again.
        /// </summary>
        [CanBeNull]
        public virtual jAYF AjcI
        {
            get { return edgeRouter != null ? edgeRouter.bjxC() : null; }
            set { edgeRouter = new XVAb(value); }
        }

        public virtual EdgeRoutingStrategy Rjcy()
        {
            return (EdgeRoutingStrategy)edgeRoutingStrategy;
        }

        public virtual void fjcS(EdgeRoutingStrategy value)
        {
            // The router is recreated on every call so that edgeRouter always matches the stored
            // strategy code.
            if (value != EdgeRoutingStrategy.Straight && value != EdgeRoutingStrategy.Orthogonal && value != EdgeRoutingStrategy.Organic && value != EdgeRoutingStrategy.Octilinear && value != EdgeRoutingStrategy.Automatic ) { throw new System.ArgumentException("Invalid edge routing strategy: " + ((sbyte) value)); } edgeRoutingStrategy = (sbyte)value; edgeRouter = CreateEdgeRouter(edgeRoutingStrategy);
        }

        public virtual Mlch ojiL()
        {
            return (Mlch)layoutOrientation;
        }

        public virtual void wjin(Mlch value)
        {
            // Only validates and stores the value; it is turned into effectiveOrientation at the
            // start of each run.
            if (value != Mlch.Automatic && value != Mlch.None && value != Mlch.TopToBottom && value != Mlch.BottomToTop && value != Mlch.LeftToRight && value != Mlch.RightToLeft ) { throw new System.ArgumentException("Invalid layout orientation: " + ((sbyte) value)); } layoutOrientation = (sbyte) value;
        }

        public virtual bool sjcQ() { return mirrorComponents; }
        public virtual void Tjcz(bool value) { mirrorComponents = value; }

        /// <summary>
        /// Translates layoutOrientation into orientationEnabled and effectiveOrientation. Codes 0
        /// to 3 are taken as they are, code 5 is detected from the drawing, and every other code
        /// disables orientation with effectiveOrientation 0.
        /// </summary>
        private void ResolveOrientation(LqyC graph)
        {
            if (layoutOrientation == 0) { orientationEnabled = true; effectiveOrientation = 0; }
            else
            {
                if (layoutOrientation == 1) { orientationEnabled = true; effectiveOrientation = 1; }
                else
                {
                    if (layoutOrientation == 2) { orientationEnabled = true; effectiveOrientation = 2; }
                    else
                    {
                        if (layoutOrientation == 3) { orientationEnabled = true; effectiveOrientation = 3; }
                        else
                        {
                            // Detection only looks at edges that keep their drawing, through
                            // FixedEdgeFilter. A result outside 0 to 3 from VlAI.dlAw disables
                            // orientation; for example, 2 enables it with effectiveOrientation 2.
                            if (layoutOrientation == 5)
                            {
                                IDataProvider affectedNodes = graph.ijb7(xAnp);
                                IDataProvider affectedEdges = graph.ijb7(HAnU);
                                IDataProvider fixedEdges = new FixedEdgeFilter(affectedNodes, affectedEdges);
                                sbyte detected = (sbyte)VlAI.dlAw(graph, fixedEdges);
                                if (detected >= 0 && detected <= 3) { orientationEnabled = true; effectiveOrientation = detected; }
                                else { orientationEnabled = false; effectiveOrientation = 0; }
                            }
                            else
                            {
                                orientationEnabled = false; effectiveOrientation = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null graph or one with yAmf() equal to 0 is left untouched. Without xAnp and HAnU the
        /// whole graph is handed to subgraphLayouter, if one is set.
        /// </summary>
        public override void ApplyLayout([NotNull]LqyC graph)
        {
            if (graph != null)
            {
                if (graph.yAmf() > 0)
                {
                    // Both are per-run values; clearing them stops a previous run's anchor or last
                    // center from leaking into this one.
                    lastCenter = null;
                    anchorNode = null;
                    if (graph.ijb7(xAnp) != null || graph.ijb7(HAnU) != null)
                    {
                        fhpl anchorCenter;

                        // The start time is kept in a field because GetRemainingTime measures the
                        // duration limit against it throughout the run.
                        startTime = gqw7.d();
                        OnLayoutStarted(startTime);
                        // If the graph carries table data, each column and row has values it
                        // already holds written back through its setters before any node moves.
                        TlzK table = TlzK.qlzC(graph);
                        if (table != null)
                        {
                            WVYw columns = table.DYFa().Cursor();
                            while (columns.vj5N())
                            {
                                alzP column = (alzP)columns.sj55;
                                column.LYFM(column.XYFe());
                                column.aYF0(column.MYFv());
                                columns.fj57();
                            }
                            WVYw rows = table.eYFs().Cursor();
                            while (rows.vj5N())
                            {
                                zhHu row = (zhHu)rows.sj55;
                                row.LYFM(row.XYFe());
                                row.SYTY(row.HYT3());
                                rows.fj57();
                            }
                        }
                        // Taken before the layout so that RestoreAnchor can compare this center
                        // with the anchor's center afterwards.
                        anchorCenter = GetAnchorCenter(graph);

                        ResolveOrientation(graph);
                        // The stage wraps this layouter with the resolved orientation; its Yji9
                        // override calls fjdH, so all partial-layout work happens inside
                        // stage.ApplyLayout.
                        wAnP.OrientationStage stage = new wAnP.OrientationStage(this, this) { JjMQ = (YqQ4)effectiveOrientation };
                        stage.HjNq(Wqzp.None);
                        stage.ApplyLayout(graph);

                        // The return skips the subgraph fallback below, which is only meant for
                        // graphs without either marker provider.
                        RestoreAnchor(graph, anchorCenter);
                        return;
                    }
                    if (subgraphLayouter != null)
                    {
                        subgraphLayouter.ApplyLayout(graph);
                    }
                }
            }
        }

        /// <summary>
        /// Called at the start of PlaceComponents, so the placer always reflects the current
        /// distance, alignment and placement settings; the only value that depends on the mode is
        /// 200 with sketch placement and 500 otherwise.
        /// </summary>
        private void ConfigurePlacer()
        {
            placer.b(minimumNodeDistance);
            placer.c(alignNodes);
            placer.b(true);
            placer.a(placementOption);
            placer.d(true);
            placer.d(int.MaxValue);
            if (UsesSketchPlacement())
            {
                placer.a(200);
            }
            else
            {
                placer.a(500);
            }
        }

        /// <summary>
        /// Sets anchorNode as a side effect: the first node not marked in xAnp, or graph.aApH when
        /// every node is marked. The result is null only if neither exists.
        /// </summary>
        private fhpl GetAnchorCenter(LqyC graph)
        {
            IDataProvider affectedNodes = graph.ijb7(xAnp);
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (affectedNodes == null || !affectedNodes.GetBool(node))
                {
                    anchorNode = node;
                    break;
                }
                nodes.fj57();
            }
            if (anchorNode == null && graph.aApH != null) anchorNode = graph.aApH;
            if (anchorNode == null) return null;
            return graph.JjK9(anchorNode);
        }

        /// <summary>
        /// Runs the partial layout proper; it is called through OrientationStage, so the graph
        /// passed here may already be transformed for the orientation.
        /// </summary>
        internal virtual void fjdH([NotNull]LqyC graph)
        {
            IDataProvider previousGroupIds = null;
            // When klQi.LlQM reports grouping, the LlQv.KlQe provider is replaced for this run
            // with a map filled from gYU8 of each node; the previous provider is put back at the
            // end if there was one.
            if (klQi.LlQM(graph))
            {
                previousGroupIds = graph.ijb7(LlQv.KlQe);
                NqCc groupIds = uhOT.chOk();
                graph.ujeh(LlQv.KlQe, groupIds);
                klQi groupingInfo = new klQi(graph);
                gqJh nodes = graph.Vjbm();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    groupIds.SetBool(node, groupingInfo.gYU8(node));
                    nodes.fj57();
                }
                groupingInfo.TjeK();
            }
            // Prepare must come first: it builds the grouping, node lists, components and edge
            // sets that every later step reads.
            Prepare(graph);
            // Marked edges between fixed nodes are routed while the partial nodes are hidden, so
            // that those routes ignore nodes that have not been placed yet.
            if (partialEdges.kqOp() == false)
            {
                chOO hider = new chOO(graph);
                hider.xjbP(partialNodes);
                Yjdl(graph, partialEdges);
                hider.xY6i();
            }
            // Each component is first laid out on its own, and only then placed as a rigid block
            // among the fixed nodes.
            LayoutComponents(graph);
            Cqsf[] subgraphComponents = GetNodeLists(components);
            mjdV(graph, subgraphComponents);

            // The grouping built in Prepare is finished here with TjeK, just as the temporary
            // groupingInfo above was.
            grouping.TjeK();
            if (previousGroupIds != null) graph.ujeh(LlQv.KlQe, previousGroupIds);
        }

        /// <summary>
        /// Returns each component's d() list at the same index, so index i of the result belongs to
        /// componentArray[i].
        /// </summary>
        private static Cqsf[] GetNodeLists(kVHG[] componentArray)
        {
            Cqsf[] result = new Cqsf[componentArray.Length];
            for (int index = 0; index < result.Length; index++)
            {
                result[index] = componentArray[index].d();
            }
            return result;
        }

        /// <summary>
        /// A zVhO helper exists only while orientation is enabled and componentAssignment is 0;
        /// GetPriority and CreatePlacementArea both check it for null.
        /// </summary>
        private void InitGroupHelper(LqyC graph)
        {
            if (orientationEnabled && componentAssignment == 0) { groupHelper = new zVhO(minimumNodeDistance);  groupHelper.a(graph, grouping); }
            else { groupHelper = null; }
        }

        /// <summary>
        /// The order matters: CollectNodes needs the grouping, BuildComponents needs groupHelper
        /// for priorities, and CollectInterEdges needs nodeComponents from BuildComponents.
        /// </summary>
        private void Prepare(LqyC graph)
        {
            grouping = new klQi(graph);
            routingData = new QVAM(graph, edgeRoutingStrategy, orientationEnabled);
            CollectNodes(graph);
            InitGroupHelper(graph);
            BuildComponents(graph);

            CollectInterEdges(graph);
            CollectPartialEdges(graph);
            // For each inter edge, VlAI.KlVH is applied, and each port without a Jlly constraint
            // at that end is set to fhpl.qhp1 before routing.
            fqJR edges = interEdges.thhs();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                VlAI.KlVH(graph, edge, false);
                if (Jlly.ell4(graph, edge) == false) { graph.sjai(edge, fhpl.qhp1); }
                if (Jlly.pllQ(graph, edge) == false) { graph.PjaM(edge, fhpl.qhp1); }
                edges.fj57();
            }
        }

        /// <summary>
        /// Splits all nodes by their xAnp mark; without the provider every node is fixed and no
        /// component is created.
        /// </summary>
        private void CollectNodes(LqyC graph)
        {
            partialGroupNodes = uhOT.chOk();
            partialNodes = new Cqsf();
            fixedNodes = new Cqsf();
            fixedNodeSet = new oqwb();
            IDataProvider affectedNodes = graph.ijb7(xAnp);
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (affectedNodes != null && affectedNodes.GetBool(node))
                {
                    partialNodes.Add(node);
                    if (grouping.vYUD(node)) { partialGroupNodes.SetBool(node, true); }
                }
                else
                {
                    fixedNodes.Add(node);
                    fixedNodeSet.Add(node);
                    // Only the first fixed node sets lastCenter, because ApplyLayout resets it to
                    // null at the start of each run.
                    if (lastCenter == null) { lastCenter = graph.Oja1(node); }
                }
                nodes.fj57();
            }
        }

        /// <summary>
        /// An edge between two partial nodes of different components is found from both endpoints,
        /// while an edge to a fixed node is found once and always qualifies, since fixed nodes look
        /// up as null.
        /// </summary>
        private void CollectInterEdges(zaldaNia.Algorithms.Graph graph)
        {
            interEdges = new Phhn();
            if (partialNodes != null && partialNodes.kqOp() == false)
            {
                gqJh nodes = partialNodes.iqsw();
                while (nodes.vj5N())
                {
                    fqJR edges = nodes.qjnJ.QApv();
                    while (edges.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = edges.SjnK;
                        if (nodeComponents.Get(edge.Source) != nodeComponents.Get(edge.Target)) { interEdges.Add(edge); }
                        edges.fj57();
                    }
                    nodes.fj57();
                }
            }
        }

        /// <summary>
        /// Without HAnU the list stays empty. Without xAnp every marked edge qualifies, otherwise
        /// only those with both endpoints unmarked.
        /// </summary>
        private void CollectPartialEdges(zaldaNia.Algorithms.Graph graph)
        {
            partialEdges = new Phhn();
            IDataProvider affectedEdges = graph.ijb7(HAnU);
            if (affectedEdges != null)
            {
                IDataProvider affectedNodes = graph.ijb7(xAnp);
                fqJR edges = graph.Cjbp();
                while (edges.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    if (affectedEdges.GetBool(edge) && (affectedNodes == null || (affectedNodes.GetBool(edge.Source) == false && affectedNodes.GetBool(edge.Target) == false))) { partialEdges.Add(edge); }
                    edges.fj57();
                }
            }
        }

        /// <summary>
        /// Builds one kVHG per node list at the same index, sharing the same groupMarks.
        /// </summary>
        private kVHG[] CreateComponents(Cqsf[] nodeLists, LqyC graph, IDataProvider groupMarks)
        {
            kVHG[] result = new kVHG[nodeLists.Length];
            for (int index = 0; index < result.Length; index++)
            {
                result[index] = CreateComponent(nodeLists[index], graph, groupMarks);
            }
            return result;
        }

        /// <summary>
        /// The list must not be empty, since its first node is the representative. A component
        /// counts as a group only if it is a single group node, and as marked only if it is also
        /// marked in groupMarks.
        /// </summary>
        private kVHG CreateComponent(Cqsf nodes, LqyC graph, IDataProvider groupMarks)
        {
            rAp6 first = nodes.CqsZ();
            bool isGroup = nodes.Count == 1 && grouping.vYUD(first);
            bool isMarked = isGroup && groupMarks.GetBool(first);
            return new kVHG(nodes, isGroup, isMarked, graph);
        }

        /// <summary>
        /// Builds components from partial nodes according to componentAssignment, fills
        /// nodeComponents and groupComponents, records each component's edges and neighbours, and
        /// ends by sorting.
        /// </summary>
        private void BuildComponents(LqyC graph)
        {
            NqCc groupMarks = uhOT.chOk();
            MarkGroups(groupMarks);
            // Code 0: one component per partial node, in partialNodes order.
            if (componentAssignment == 0)
            {
                components = new kVHG[partialNodes.Count];
                int index = 0;
                gqJh nodes = partialNodes.iqsw();
                while (nodes.vj5N())
                {
                    components[index++] = CreateComponent(new Cqsf(nodes.qjnJ), graph, groupMarks);
                    nodes.fj57();
                }
            }
            else if (componentAssignment == 1)
            {
                // Code 1: group edges, edges crossing table cells and all fixed nodes are hidden,
                // so AhRC.XhRr sees only partial nodes joined by ordinary edges.
                chOO hider = new chOO(graph);
                a(graph, hider, grouping);
                a(graph, hider);
                hider.xjbP(fixedNodes);
                components = CreateComponents(AhRC.XhRr(graph), graph, groupMarks);
                hider.xY6i();
            }
            else if (componentAssignment == 2)
            {
                // Code 2: the same edges are hidden, but components come from clustering only the
                // partial nodes.
                chOO hider = new chOO(graph);
                a(graph, hider, grouping);
                a(graph, hider);
                components = CreateComponents(ClusterNodes(graph, partialNodes), graph, groupMarks);
                hider.xY6i();
            }
            else
            {
                // Other codes: with fixed nodes hidden, each non-group node is joined by a
                // temporary edge to the first node that has the same parent and the same LAnT id.
                // Nodes sharing a key therefore end up in one component, and visible edges can
                // still merge keys.
                chOO hider = new chOO(graph);
                hider.xjbP(fixedNodes);
                hider.uY6E();
                IDataProvider componentIds = graph.ijb7(LAnT);
                Phhn helperEdges = new Phhn();
                Bqwq representatives = new Bqwq();
                gqJh nodes = graph.Vjbm();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    if (grouping.vYUD(node) == false)
                    {
                        object componentId = componentIds != null ? componentIds.Get(node) : null;
                        object parent = grouping.MYUt(node);
                        wAnP.ComponentKey key = new wAnP.ComponentKey(this, parent, componentId);
                        // Example: nodes p, q and r all with parent G and id 7 give one
                        // representative p and helper edges p–q and p–r.
                        if (!representatives.ContainsKey(key))
                        {
                            representatives[key] = node;
                        }
                        else
                        {
                            zaldaNia.Algorithms.Edge helperEdge = graph.fjbV((rAp6)representatives[key], node);
                            helperEdges.Add(helperEdge);
                        }
                    }
                    nodes.fj57();
                }
                // The helper edges exist only while AhRC.XhRr runs; they are removed with kjbl
                // before the hidden fixed nodes are restored.
                components = CreateComponents(AhRC.XhRr(graph), graph, groupMarks);
                fqJR edges = helperEdges.thhs();
                while (edges.vj5N())
                {
                    graph.kjbl(edges.SjnK);
                    edges.fj57();
                }
                hider.xY6i();
            }

            nodeComponents = uhOT.chOk();
            groupComponents = uhOT.chOk();
            for (int index = 0; index < components.Length; index++)
            {
                kVHG component = components[index];
                gqJh nodes = component.c();
                while (nodes.vj5N())
                {
                    nodeComponents.Set(nodes.qjnJ, component);
                    nodes.fj57();
                }
                // Components are filed under the parent of their representative f(); top-level
                // components, whose parent is null, get no entry.
                rAp6 parent = grouping.MYUt(component.f());
                if (parent != null)
                {
                    qqOh list = (qqOh) groupComponents.Get(parent);
                    if (list == null)
                    {
                        list = new qqOh();
                        list.Add(component);
                        groupComponents.Set(parent, list);
                    }
                    else
                    {
                        list.Add(component);
                    }
                }
            }

            // For each component, edges to fixed nodes record the node through b(node) and the
            // edge through a(edge). Internal edges are recorded once through c(edge), from their
            // source side. Every edge leaving the component, fixed neighbours included, is
            // recorded through b(edge).
            IDataProvider directedEdges = graph.ijb7(nAn9);
            for (int index = 0; index < components.Length; index++)
            {
                kVHG component = components[index];
                // Without the nAn9 provider every component counts as directed; with it, at least
                // one outgoing edge must be marked.
                bool directed = directedEdges == null;
                for (gqJh nodes = component.c(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
                    {
                        zaldaNia.Algorithms.Edge edge = edges.SjnK;
                        rAp6 opposite = edge.jAye(node);
                        kVHG other = (kVHG) nodeComponents.Get(opposite);
                        if (other == null)
                        {
                            component.b(opposite);
                            component.a(edge);
                        }
                        if (other == component)
                        {
                            if (edge.Source == node) { component.c(edge); }
                        }
                        else
                        {
                            component.b(edge);
                            if (!directed && directedEdges.GetBool(edge)) { directed = true; }
                        }
                    }
                }
                // The flag is orientationEnabled AND directed, so nothing is treated as directed
                // while orientation is off.
                component.a(orientationEnabled & directed);
            }
            SortComponents(graph);
        }

        /// <summary>
        /// Codes 4 and 0 share PVha, codes 1 to 3 have their own router types, and any other code
        /// falls back to XVhP.
        /// </summary>
        private static LAzs CreateEdgeRouter(sbyte strategy)
        {
            if (strategy == 4 || strategy == 0) { return new PVha(); }
            else
            {
                if (strategy == 1) { return new dVRt(); }
                else
                {
                    if (strategy == 2) { return new JAzt(); }
                    else
                    {
                        if (strategy == 3) { return new fVhu(); }
                    }
                }
            }
            return new XVhP();
        }

        /// <summary>
        /// Chooses the adapter by the layouter's runtime type; a layouter of any other type, or
        /// null, gets jVhG.
        /// </summary>
        private static hVqg CreateLayoutAdapter(jAYF layouter)
        {
            if (layouter is rlDQ) { return new lVq5((rlDQ) layouter); }
            else
            {
                if (layouter is wl5v) { return new SVRC((wl5v) layouter); }
                else
                {
                    if (layouter is YldG) { return new SVhj((YldG) layouter); }
                }
            }

            return new jVhG();
        }

        /// <summary>
        /// Does nothing without a subgraph layouter or components. Otherwise all nodes are hidden
        /// and each component is shown alone, laid out by yjdA and hidden again, so no layout sees
        /// another component or the fixed nodes.
        /// </summary>
        private void LayoutComponents(LqyC graph)
        {
            if (fjMc == null || components == null) { return; }
            // The adapter is only used for this xjxt call with the node and routing distances.
            CreateLayoutAdapter(fjMc).xjxt(new JVAE(minimumNodeDistance, routingDistance));
            chOO hider = new chOO(graph);
            hider.bY6B();
            khli timer = khli.shl7(graph);
            // With sketch placement the component is moved back to the center it had before its
            // own layout, so the sketch position survives.
            bool keepCenter = UsesSketchPlacement();
            for (int index = 0; index < components.Length; index++)
            {
                timer.nYq9();
                kVHG component = components[index];
                fhpl center;
                if (keepCenter == false) { center = null; }
                else { center = component.e(); }
                hider.vY6M(component.d(), true);
                yjdA(graph);
                component.cjdR();
                if (center != null) { component.a(center); }
                hider.xjbP(component.d());
            }
            hider.xY6i();
        }

        /// <summary>
        /// Hook for laying out one component; the default wraps subgraphLayouter in UqZZ and runs
        /// it on the visible subgraph.
        /// </summary>
        protected virtual void yjdA([NotNull]LqyC subGraph)
        {
            new UqZZ(subgraphLayouter).ApplyLayout(subGraph);
        }

        /// <summary>
        /// Average of the node centers divided by fjbI(); for example nodes at (0,0) and (10,4)
        /// with fjbI() equal to 2 give (5,2).
        /// </summary>
        private fhpl GetComponentCenter(LqyC graph, kVHG component)
        {
            double sumX = 0.0d;
            double sumY = 0.0d;
            gqJh nodes = component.c();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                sumX += graph.ajKU(node);
                sumY += graph.EjKF(node);
                nodes.fj57();
            }

            return new fhpl(sumX / component.fjbI(), sumY / component.fjbI());
        }

        /// <summary>
        /// Hook for the placement step; the default calls PlaceComponents, which reads the
        /// components field rather than the passed node lists.
        /// </summary>
        protected virtual void mjdV([NotNull]LqyC graph, [NotNull]Cqsf[] subgraphComponents)
        {
            PlaceComponents(graph);
        }

        private bool UsesSketchPlacement()
        {
            return subgraphPlacement == 3;
        }

        /// <summary>
        /// After placement the edges of partial groups are always routed. The inter edges are added
        /// to them only when they were not already routed component by component.
        /// </summary>
        private void PlaceComponents(LqyC graph)
        {
            ConfigurePlacer();
            if (subgraphPlacement == 2)
            {
                PlaceAll(graph);
                UpdateGroupBounds(graph);
                // Mirroring runs only if the khli timer still has time, and it is followed by a
                // full second placement pass and group fit.
                if (khli.thld(graph) == false && mirrorComponents)
                {
                    MirrorComponents(graph);
                    PlaceAll(graph);
                    UpdateGroupBounds(graph);
                }
            }
            else if (UsesSketchPlacement())
            {
                PlaceAll(graph);
            }

            Phhn groupEdges = new Phhn();
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (partialGroupNodes.GetBool(node)) { groupEdges.LqOu(node.QApv()); }
                nodes.fj57();
            }
            if (routeInterEdgesImmediately)
            {
                Cjdq(graph, groupEdges);
            }
            else
            {
                groupEdges.WqOY(interEdges);
                Cjdq(graph, groupEdges);
            }
        }

        /// <summary>
        /// Example: width 100 and height 40 scale to 150 × 60; content 120 × 50 keeps them; insets
        /// of 5 on each side make 160 × 70; a minimum size of 200 × 0 gives 200 × 70.
        /// </summary>
        private Bhm5 ComputeGroupSize(rAp6 group, vAxE contentBounds, double width, double height, LqyC graph)
        {
            double resultWidth = width * 1.5d;
            double resultHeight = height * 1.5d;
            if (contentBounds != null)
            {
                resultWidth = System.Math.Max(resultWidth, contentBounds.EhmX);
                resultHeight = System.Math.Max(resultHeight, contentBounds.rhmJ);
            }
            Insets insets = GetGroupInsets(group, graph);
            resultWidth += insets.Left + insets.Right;
            resultHeight += insets.Top + insets.Bottom;
            IDataProvider minimumSizes = graph.ijb7(LlQv.YlQb);
            if (minimumSizes != null)
            {
                Bhm5 minimumSize = (Bhm5) minimumSizes.Get(group);
                if (minimumSize != null)
                {
                    resultWidth = System.Math.Max(resultWidth, minimumSize.EhmX);
                    resultHeight = System.Math.Max(resultHeight, minimumSize.rhmJ);
                }
            }
            return new Bhm5(resultWidth, resultHeight);
        }

        /// <summary>
        /// Union box of all rectangles; null for a null or empty list.
        /// </summary>
        private vAxE GetBounds(qqOh rectangles)
        {
            if (rectangles == null || rectangles.kqOp()) { return null; }
            double minX = double.MaxValue, maxX = double.MinValue, minY = double.MaxValue, maxY = double.MinValue;
            WVYw cursor = rectangles.Cursor();
            while (cursor.vj5N())
            {
                vAxE rectangle = (vAxE)cursor.sj55;
                minX = System.Math.Min(minX, rectangle.X);
                maxX = System.Math.Max(maxX, rectangle.X + rectangle.Width);
                minY = System.Math.Min(minY, rectangle.Y);
                maxY = System.Math.Max(maxY, rectangle.Y + rectangle.Height);
                cursor.fj57();
            }
            return new vAxE(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// A null side returns the other one. Disjoint boxes produce a negative width or height,
        /// which CreatePlacementArea checks before it uses the helper intersection.
        /// </summary>
        private static vAxE Intersect(vAxE first, vAxE second)
        {
            if (first == null) { return second; }
            if (second == null) { return first; }
            double left = System.Math.Max(first.X, second.X);
            double top = System.Math.Max(first.Y, second.Y);
            double right = System.Math.Min(first.X + first.Width, second.X + second.Width);
            double bottom = System.Math.Min(first.Y + first.Height, second.Y + second.Height);
            return new vAxE(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Refits every group through FitGroupToContent, which itself skips fixed groups unless
        /// resizeFixedGroups is set.
        /// </summary>
        private void UpdateGroupBounds(LqyC graph)
        {
            Cqsf groups = grouping.wYUa(grouping.kYUL);
            groups.LqOx();
            gqJh cursor = groups.iqsw();

            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                if (grouping.vYUD(node)) { FitGroupToContent(node, graph); }

                cursor.fj57();
            }
        }

        /// <summary>
        /// Sets the group to its children's union box plus insets, then grows it evenly to the
        /// minimum size. Example: children spanning x 0 to 80 with minimum width 100 give x −10 to
        /// 90. A group without children is left as it is.
        /// </summary>
        private void FitGroupToContent(rAp6 group, LqyC graph)
        {
            if (!partialGroupNodes.GetBool(group) && !fjcx()) return;

            double minX = System.Double.MaxValue, maxX = System.Double.MinValue, minY = System.Double.MaxValue, maxY = System.Double.MinValue;

            Cqsf children = grouping.aYUs(group);
            if (children.Count <= 0) return;

            gqJh cursor = children.iqsw();
            while (cursor.vj5N())
            {
                vAxE bounds = graph.QjaU(cursor.qjnJ);
                minX = System.Math.Min(minX, bounds.X);
                maxX = System.Math.Max(maxX, bounds.X + bounds.Width);
                minY = System.Math.Min(minY, bounds.Y);
                maxY = System.Math.Max(maxY, bounds.Y + bounds.Height);
                cursor.fj57();
            }

            IDataProvider insetsProvider = graph.ijb7(LlQv.TlQ2);
            if (insetsProvider != null)
            {
                Insets insets = gqw7.a(insetsProvider.Get(group));
                if (insets != null)
                {
                    minX -= insets.Left;
                    maxX += insets.Right;
                    minY -= insets.Top;
                    maxY += insets.Bottom;
                }
            }

            IDataProvider minimumSizes = graph.ijb7(LlQv.YlQb);
            if (minimumSizes != null)
            {
                Bhm5 minimumSize = (Bhm5) minimumSizes.Get(group);
                if (minimumSize != null)
                {
                    double missingWidth = minimumSize.EhmX - maxX + minX;
                    double missingHeight = minimumSize.rhmJ - maxY + minY;
                    if (missingWidth > 0.0d)
                    {
                        minX -= missingWidth * 0.5d;
                        maxX += missingWidth * 0.5d;
                    }
                    if (missingHeight > 0.0d)
                    {
                        minY -= missingHeight * 0.5d;
                        maxY += missingHeight * 0.5d;
                    }
                }
            }
            // The size is set before the location, so the group ends at minX, minY with the
            // computed extent.
            graph.Mjem(group, maxX - minX, maxY - minY);
            graph.Hje1(group, minX, minY);
        }

        /// <summary>
        /// Like FitGroupToContent, but it only counts placed children and fixed child groups and
        /// never shrinks, because the result is united with the old bounds. It returns whether the
        /// bounds changed; if no child counts, the old bounds come back unchanged.
        /// </summary>
        private bool EnlargeGroup(rAp6 group, LqyC graph, ISet<object> placed)
        {
            double minX = double.MaxValue, maxX = double.MinValue, minY = double.MaxValue, maxY = double.MinValue;
            gqJh cursor = grouping.aYUs(group).iqsw();
            while (cursor.vj5N())
            {
                rAp6 child = cursor.qjnJ;
                bool include = placed.Contains(child) || (grouping.vYUD(child) && !partialGroupNodes.GetBool(child));
                if (include)
                {
                    vAxE bounds = graph.QjaU(child);
                    minX = System.Math.Min(minX, bounds.X);
                    maxX = System.Math.Max(maxX, bounds.X + bounds.Width);
                    minY = System.Math.Min(minY, bounds.Y);
                    maxY = System.Math.Max(maxY, bounds.Y + bounds.Height);
                }
                cursor.fj57();
            }

            IDataProvider insetsProvider = graph.ijb7(LlQv.TlQ2);
            if (insetsProvider != null)
            {
                Insets insets = gqw7.a(insetsProvider.Get(group));
                if (insets != null)
                {
                    minX -= insets.Left;
                    maxX += insets.Right;
                    minY -= insets.Top;
                    maxY += insets.Bottom;
                }
            }

            vAxE oldBounds = graph.QjaU(group);
            minX = System.Math.Min(minX, oldBounds.BAxN);
            minY = System.Math.Min(minY, oldBounds.cAx7);
            maxX = System.Math.Max(maxX, oldBounds.BAxN + oldBounds.EhmX);
            maxY = System.Math.Max(maxY, oldBounds.cAx7 + oldBounds.rhmJ);

            graph.Mjem(group, maxX - minX, maxY - minY);
            graph.Hje1(group, minX, minY);
            return !graph.QjaU(group).Equals(oldBounds);
        }

        /// <summary>
        /// Falls back to EmptyInsets, so callers can add the sides without a null check.
        /// </summary>
        private Insets GetGroupInsets(rAp6 group, zaldaNia.Algorithms.Graph graph)
        {
            IDataProvider insetsProvider = graph.ijb7(LlQv.TlQ2);
            if (insetsProvider != null) { Insets insets = gqw7.a(insetsProvider.Get(group)); if (insets != null) { return insets; } }
            return EmptyInsets;
        }

        /// <summary>
        /// Hook returning fixed placement bounds for a component's nodes; a non-null result makes
        /// CreatePlacementArea skip all group, table and obstacle handling.
        /// </summary>
        internal virtual vAxE cjc6(Cqsf g)
        {
            return null;
        }

        /// <summary>
        /// Hook giving extra obstacles, read only when cjc6 returns bounds.
        /// </summary>
        internal virtual IList<object> Ojcv(Cqsf g)
        {
            return null;
        }

        /// <summary>
        /// Hook giving a grid spacing; AdjustPosition builds grid lines only when this is positive
        /// and cjc6 returns bounds.
        /// </summary>
        internal virtual double wjcB(Cqsf g)
        {
            return 0.0d;
        }

        /// <summary>
        /// Hook choosing horizontal grid lines when true and vertical ones when false.
        /// </summary>
        internal virtual bool CjcE(Cqsf g)
        {
            return true;
        }

        /// <summary>
        /// Builds the region a component may use and the obstacles it must avoid. The region starts
        /// as the parent group's inner box and is narrowed by limit, table cells and the group
        /// helper; fVhz decides whether other fixed groups count as obstacles.
        /// </summary>
        private lVhS CreatePlacementArea(kVHG component, LqyC graph, ISet<object> placed, vAxE limit)
        {
            lVhS area = new lVhS();
            vAxE customBounds = cjc6(component.d());
            if (customBounds != null)
            {
                area.GVRh = true;
                area.WVh4 = customBounds;
                IList<object> obstacles = Ojcv(component.d());
                if (obstacles != null)
                {
                    for (int index = 0; index < obstacles.Count; index++)
                    {
                        area.pVhQ.Add(obstacles[index]);
                    }
                }
                return area;
            }

            rAp6 representative = component.f();
            rAp6 parent = grouping.MYUt(representative);
            if (parent != null)
            {
                vAxE parentBounds = graph.QjaU(parent);
                Insets insets = GetGroupInsets(parent, graph);
                // Inner box of the parent: its bounds minus insets, for example a parent at (0,0)
                // 200 × 100 with insets 10 on each side gives (10,10) 180 × 80.
                area.WVh4 = new vAxE(parentBounds.BAxN + insets.Left, parentBounds.cAx7 + insets.Top, parentBounds.EhmX - insets.Left - insets.Right, parentBounds.rhmJ - insets.Top - insets.Bottom);
                if (resizeFixedGroups == false)
                {
                    area.fVhz = false;
                }
                else
                {
                    area.fVhz = !partialGroupNodes.GetBool(parent);
                }
            }

            // An explicit limit or table bounds both clear fVhz, so other fixed groups are then
            // not added as obstacles.
            if (limit != null)
            {
                area.WVh4 = Intersect(area.WVh4, limit);
                area.fVhz = false;
            }

            vAxE tableBounds = GetTableBounds(graph, representative);
            if (tableBounds != null)
            {
                area.WVh4 = Intersect(area.WVh4, tableBounds);
                area.fVhz = false;
            }

            if (component.h() && groupHelper != null)
            {
                vAxE helperBounds = groupHelper.a(representative, graph, placed);
                if (helperBounds != null)
                {
                    vAxE intersection = Intersect(area.WVh4, helperBounds);
                    // The helper box is used only if it overlaps the current area with positive
                    // width and height; otherwise the area is kept.
                    if (intersection.EhmX > 0.0d && intersection.rhmJ > 0.0d)
                    {
                        area.WVh4 = intersection;
                    }
                }
            }

            // Other fixed groups become obstacles inflated by minimumNodeDistance, unless one
            // contains the other or it is the parent; for example a group at (100,100) 50 × 30
            // with distance 15 becomes (85,85) 80 × 60.
            if (area.fVhz)
            {
                vAxE ownBounds = graph.QjaU(representative);
                gqJh groups = constrainedGroups.iqsw();
                while (groups.vj5N())
                {
                    rAp6 group = groups.qjnJ;
                    vAxE groupBounds = graph.QjaU(group);
                    if (group != parent && !groupBounds.SjbO(ownBounds) && !ownBounds.SjbO(groupBounds))
                    {
                        vAxE obstacle = new vAxE(groupBounds.BAxN - minimumNodeDistance, groupBounds.cAx7 - minimumNodeDistance, groupBounds.Width + 2 * minimumNodeDistance, groupBounds.Height + 2 * minimumNodeDistance);
                        area.pVhQ.Add(obstacle);
                    }
                    groups.fj57();
                }
            }

            // Sibling groups that are already placed or are fixed are always obstacles, inflated
            // the same way as above.
            gqJh siblings = grouping.aYUs(parent).iqsw();
            while (siblings.vj5N())
            {
                rAp6 sibling = siblings.qjnJ;
                if (grouping.vYUD(sibling) && (placed.Contains(sibling) || !partialGroupNodes.GetBool(sibling)))
                {
                    vAxE siblingBounds = graph.QjaU(sibling);
                    vAxE obstacle = new vAxE(siblingBounds.BAxN - minimumNodeDistance, siblingBounds.cAx7 - minimumNodeDistance, siblingBounds.Width + 2 * minimumNodeDistance, siblingBounds.Height + 2 * minimumNodeDistance);
                    area.pVhQ.Add(obstacle);
                }
                siblings.fj57();
            }
            return area;
        }

        /// <summary>
        /// Bounds of the nearest ancestor that is not a partial group; partial ancestors are
        /// skipped because their size is still being computed. Null if there is none.
        /// </summary>
        private Bhm5 GetOuterGroupSize(LqyC graph, rAp6 node)
        {
            for (rAp6 parent = grouping.MYUt(node); parent != null; parent = grouping.MYUt(parent)) { if (partialGroupNodes.GetBool(parent)) { continue; } return graph.QjaU(parent); }

            return null;
        }

        /// <summary>
        /// For effectiveOrientation 2 or 3 the column's position is moved back by its wYFT value.
        /// </summary>
        private double GetColumnPosition(alzP column)
        {
            if (effectiveOrientation == 2 || effectiveOrientation == 3)
            {
                return column.IYFi() - column.wYFT();
            }
            return column.IYFi();
        }

        /// <summary>
        /// For effectiveOrientation 1 or 2 the row's position is moved back by its aYTj value.
        /// </summary>
        private double GetRowPosition(zhHu row)
        {
            if (effectiveOrientation == 2 || effectiveOrientation == 1)
            {
                return row.IYFi() - row.aYTj();
            }
            return row.IYFi();
        }

        /// <summary>
        /// Box spanned by all table cells of a node, with each cell trimmed by its column and row
        /// values; for orientations 1 and 3 rows give x and columns give y. Null without cell data.
        /// </summary>
        private vAxE GetTableBounds(LqyC graph, rAp6 node)
        {
            IDataProvider cellProvider = graph.ijb7(TlzK.slza);
            if (cellProvider != null)
            {
                if (cellProvider.Get(node) != null)
                {
                    double minColumn = double.MaxValue, minRow = double.MaxValue, maxColumn = double.MinValue, maxRow = double.MinValue;
                    IIterator cells = mqf8.b((System.Collections.IEnumerable)((ihHA) cellProvider.Get(node)).MYFw);
                    while (cells.HasNext())
                    {
                        ihHA.Cell cell = (ihHA.Cell)cells.Next();
                        alzP column = cell.EhHR;
                        minColumn = System.Math.Min(minColumn, GetColumnPosition(column) + column.sYF1());
                        maxColumn = System.Math.Max(maxColumn, GetColumnPosition(column) + column.wYFT() - column.IYF9());
                        zhHu row = cell.Row;
                        minRow = System.Math.Min(minRow, GetRowPosition(row) + row.HYTq());
                        maxRow = System.Math.Max(maxRow, GetRowPosition(row) + row.aYTj() - row.jYTR());
                    }
                    if (effectiveOrientation == 1 || effectiveOrientation == 3)
                    {
                        return new vAxE(minRow, minColumn, maxRow - minRow, maxColumn - minColumn);
                    }
                    return new vAxE(minColumn, minRow, maxColumn - minColumn, maxRow - minRow);
                }
            }
            return null;
        }

        /// <summary>
        /// Estimates the space a partial group needs by packing its fixed children and child
        /// components in a row or column, then resizes the group through ComputeGroupSize. It
        /// returns whether the size changed.
        /// </summary>
        private bool ReserveGroupSpace(LqyC graph, rAp6 group)
        {
            // Gap between packed items; with the default distance of 15 it is 20.
            double gap = 5.0d + minimumNodeDistance;
            Bhm5 outerSize = GetOuterGroupSize(graph, group);
            double availableWidth = outerSize != null ? outerSize.EhmX : 0.0d;
            double availableHeight = outerSize != null ? outerSize.rhmJ : 0.0d;
            vAxE tableBounds = GetTableBounds(graph, group);
            if (tableBounds != null)
            {
                availableWidth = System.Math.Min(availableWidth, tableBounds.EhmX);
                availableHeight = System.Math.Min(availableHeight, tableBounds.rhmJ);
            }
            double width = 0.0d;
            double height = 0.0d;
            qqOh contents = new qqOh();
            gqJh children = grouping.aYUs(group).iqsw();
            while (children.vj5N())
            {
                rAp6 child = children.qjnJ;
                if (fixedNodeSet.Contains(child))
                {
                    contents.Add(graph.QjaU(child));
                    // An item goes below when the height left after stacking it exceeds the width
                    // left after putting it beside. Example: with 300 × 200 available, a 50 × 40
                    // child gives 160 against 250, so it goes beside: width 70 and height 40.
                    if (availableHeight - (height + graph.Cjap(child)) > availableWidth - (width + graph.rjam(child)))
                    {
                        height += graph.Cjap(child) + gap;
                        width = System.Math.Max(width, graph.rjam(child));
                    }
                    else
                    {
                        height = System.Math.Max(height, graph.Cjap(child));
                        width += graph.rjam(child) + gap;
                    }
                }
                children.fj57();
            }

            qqOh childComponents = (qqOh) groupComponents.Get(group);
            if (childComponents != null)
            {
                WVYw cursor = childComponents.Cursor();
                while (cursor.vj5N())
                {
                    kVHG component = (kVHG)cursor.sj55;
                    if (!component.b())
                    {
                        DqDb size = component.n();
                        if (availableHeight - (height + size.Vj2V) > availableWidth - (width + size.Aj2A))
                        {
                            height += size.Vj2V + gap;
                            width = System.Math.Max(width, size.Aj2A);
                        }
                        else
                        {
                            height = System.Math.Max(height, size.Vj2V);
                            width += size.Aj2A + gap;
                        }
                    }
                    else
                    {
                        rAp6 childGroup = component.f();
                        Bhm5 childSize = graph.Hja9(childGroup);
                        if (availableHeight - (height + childSize.Height) > availableWidth - (width + childSize.Width))
                        {
                            height += childSize.Height + gap;
                            width = System.Math.Max(width, childSize.Width);
                        }
                        else
                        {
                            height = System.Math.Max(height, childSize.Height);
                            width += childSize.Width + gap;
                        }
                        // For a child group, its own stored content box, widened by its insets,
                        // also counts toward this group's content.
                        vAxE childContent = (vAxE) groupContentBounds.Get(childGroup);
                        if (childContent != null)
                        {
                            Insets insets = GetGroupInsets(childGroup, graph);
                            contents.Add(new vAxE(childContent.BAxN - insets.Left, childContent.cAx7 - insets.Top, childContent.EhmX + insets.Left + insets.Right, childContent.rhmJ + insets.Top + insets.Bottom));
                        }
                    }
                    cursor.fj57();
                }
            }

            vAxE contentBounds = GetBounds(contents);
            // Content bounds are stored before the early returns below, because
            // PlaceGroupComponent reads them even in sketch mode.
            groupContentBounds.Set(group, contentBounds);
            if (UsesSketchPlacement())
            {
                return false;
            }
            if (grouping.aYUs(group).Count <= 0)
            {
                return false;
            }
            Bhm5 oldSize = graph.QjaU(group);
            Bhm5 newSize = ComputeGroupSize(group, contentBounds, width, height, graph);
            graph.Mjem(group, newSize);
            if (oldSize == null) { return false; }

            return !oldSize.Equals(newSize);
        }

        /// <summary>
        /// Starts a fresh groupContentBounds map on each call and computes space only for partial
        /// groups.
        /// </summary>
        private void ReserveGroupSpaces(LqyC graph)
        {
            groupContentBounds = uhOT.chOk();
            Cqsf groups = grouping.wYUa(grouping.kYUL);
            groups.LqOx();
            gqJh cursor = groups.iqsw();
            while (cursor.vj5N())
            {
                if (partialGroupNodes.GetBool(cursor.qjnJ))
                {
                    ReserveGroupSpace(graph, cursor.qjnJ);
                }
                cursor.fj57();
            }
        }

        /// <summary>
        /// One placement pass: the placed set holds fixed nodes plus every edge whose endpoints
        /// share a component. Fixed-to-fixed edges qualify because both endpoints look up as null.
        /// </summary>
        private void PlaceAll(LqyC graph)
        {
            khli timer = khli.shl7(graph);
            timer.nYq9();
            ISet<object> placed = new oqwb(fixedNodes);
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                if (nodeComponents.Get(edge.Source) == nodeComponents.Get(edge.Target)) placed.Add(edge);
                edges.fj57();
            }
            ReserveGroupSpaces(graph);
            // nodeIds exists only during this pass and is released with Djb6 at the end, after
            // PlaceWithClearArea may have used it.
            nodeIds = graph.IjbT();
            if (optimizeCandidates)
            {
                AssignNodeIds(graph);
            }
            PlaceComponentsInOrder(graph, components, placed);
            // Oriented re-placement runs only if the timer has not expired and both orientation
            // and orientComponents are on.
            if (timer.nYq9() == false && orientationEnabled && orientComponents)
            {
                PlaceOrientedComponents(graph, placed);
            }

            graph.Djb6(nodeIds);
        }

        /// <summary>
        /// True if every directed edge at the component's nodes, or every edge when nAn9 is
        /// missing, has its target strictly lower (larger y) than its source; this includes edges
        /// leaving the component.
        /// </summary>
        private static bool IsDirectedDownward(kVHG component, LqyC graph)
        {
            IDataProvider directedEdges = graph.ijb7(nAn9);
            for (gqJh nodes = component.c(); nodes.vj5N(); nodes.fj57())
            {
                for (fqJR edges = nodes.qjnJ.QApv(); edges.vj5N(); edges.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    bool directed;
                    if (directedEdges != null) { directed = directedEdges.GetBool(edge); }
                    else { directed = true; }
                    if (directed && graph.EjKF(edge.Target) <= graph.EjKF(edge.Source)) { return false; }
                }
            }

            return true;
        }

        /// <summary>
        /// Re-places each top-level component that is not already drawn downward, with all other
        /// nodes in placed as obstacles. A group's already placed children are hidden while it is
        /// placed and then shifted by the group's move.
        /// </summary>
        private void PlaceOrientedComponents(LqyC graph, ISet<object> placed)
        {
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                placed.Add(nodes.qjnJ);
                nodes.fj57();
            }
            for (int index = 0; index < components.Length; index++)
            {
                kVHG component = components[index];
                // Skips components that are not top level, those whose a() is true, and those
                // already drawn downward.
                if (!IsTopLevel(component)) continue;
                if (component.a()) continue;
                if (IsDirectedDownward(component, graph)) continue;

                mqf8.a<object>(placed, component.d());
                mqf8.a<object>(placed, component.j());
                chOO hider = new chOO(graph);
                Cqsf children;
                if (component.b()) { children = ExtractPlaced(grouping.wYUa(component.f()), placed); }
                else { children = null; }
                if (children != null && children.kqOp() == false)
                {
                    hider.xjbP(children);
                }
                fhpl oldCenter = component.e();
                PlaceSingleComponent(graph, component, placed);
                if (children != null && children.kqOp() == false)
                {
                    hider.xY6i();
                    fhpl newCenter = component.e();
                    // Example: the group center moving from (10,10) to (40,5) shifts its children
                    // by (30,−5), and then the group's edges are routed or handed back to placed.
                    double dx = newCenter.X - oldCenter.X;
                    double dy = newCenter.Y - oldCenter.Y;
                    if (dx != 0 || dy != 0)
                    {
                        rAp6 group = component.f();
                        VlAI.clVP(graph, children.iqsw(), dx, dy);
                        Phhn incoming = grouping.DYUf(group);
                        Phhn outgoing = grouping.XYUw(group);
                        if (routeInterEdgesImmediately)
                        {
                            Phhn edgesToRoute = new Phhn();
                            edgesToRoute.WqOY(incoming);
                            edgesToRoute.WqOY(outgoing);
                            Cjdq(graph, edgesToRoute);
                            mqf8.b<object>(placed, edgesToRoute);
                        }
                        else
                        {
                            mqf8.a<object>(placed, incoming);
                            mqf8.a<object>(placed, outgoing);
                        }
                    }
                }
                mqf8.b<object>(placed, component.d());
            }
        }

        /// <summary>
        /// Top level means the representative's parent is the grouping's kYUL object by reference.
        /// </summary>
        private bool IsTopLevel(kVHG component)
        {
            return ReferenceEquals(grouping.MYUt(component.f()), grouping.kYUL);
        }

        /// <summary>
        /// True if every descendant of the group is either in placed or fixed; one unplaced partial
        /// descendant makes it false.
        /// </summary>
        private bool AreChildrenPlaced(rAp6 group, klQi groupingInfo, ISet<object> placed)
        {
            gqJh cursor = groupingInfo.wYUa(group).iqsw();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                if (!placed.Contains(node)) { if (fixedNodeSet.Contains(node)) { cursor.fj57(); continue; } return false; }
                cursor.fj57();
            }

            return true;
        }

        /// <summary>
        /// Adds placed endpoints of the group's incoming and outgoing group edges to the neighbour
        /// list, so the preferred center also considers them.
        /// </summary>
        private void PlaceGroupComponent(LqyC graph, kVHG component, ISet<object> placed)
        {
            rAp6 group = component.f();
            Cqsf neighbors = component.g();
            fqJR incoming = grouping.DYUf(group).thhs();
            while (incoming.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = incoming.SjnK;
                if (placed.Contains(edge.Source)) neighbors.Add(edge.Source);

                incoming.fj57();
            }

            {
                fqJR outgoing = grouping.XYUw(group).thhs();
                while (outgoing.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = outgoing.SjnK;
                    if (placed.Contains(edge.Target)) neighbors.Add(edge.Target);

                    outgoing.fj57();
                }
            }

            vAxE limit = null;
            vAxE content = (vAxE)groupContentBounds.Get(group);
            // The limit is the content box extended by the group's surplus size on each side.
            // Example: group 200 × 100 and content (10,10) 120 × 60 give surplus 80 and 40 and
            // limit (−70,−30) 280 × 140.
            if (content != null)
            {
                Bhm5 groupSize = graph.Hja9(group);
                double extraWidth = groupSize.EhmX - content.EhmX;
                double extraHeight = groupSize.rhmJ - content.rhmJ;
                limit = new vAxE(content.BAxN - extraWidth, content.cAx7 - extraHeight, content.EhmX + 2.0d * extraWidth, content.rhmJ + 2.0d * extraHeight);
            }
            lVhS area = CreatePlacementArea(component, graph, placed, limit);
            PlaceComponent(graph, placed, component, area);
        }

        /// <summary>
        /// Length of the diagonal; for example 30 and 40 give 50.
        /// </summary>
        private static double GetDiagonal(DqDb size)
        {
            return System.Math.Sqrt(size.Vj2V * size.Vj2V + size.Aj2A * size.Aj2A);
        }

        /// <summary>
        /// Tries the candidate centers in order until the placer accepts one. If none fits and
        /// optimizeCandidates is on, the first candidate is forced through PlaceWithClearArea.
        /// Finally the component and its extracted children are added to placed.
        /// </summary>
        private void PlaceComponent(LqyC graph, ISet<object> placed, kVHG component, lVhS area)
        {
            IList<object> candidates = GetCandidatePositions(graph, placed, component, area);

            if (optimizeCandidates)
            {
                DqDb size = component.n();
                // With optimization, area.TVRH is set to 50 plus the component's diagonal.
                area.TVRH = 50.0d + GetDiagonal(size);
            }
            Cqsf placedChildren;
            if (component.b()) { placedChildren = ExtractPlaced(grouping.wYUa(component.f()), placed); }
            else { placedChildren = null; }
            bool success = false;
            IIterator cursor = mqf8.c<object>(candidates);
            while (!success && cursor.HasNext())
            {
                fhpl candidate = (fhpl)cursor.Next();
                component.a(candidate);
                success = TryPlace(graph, placed, component, area);
            }
            // Without optimization a failed component simply stays at the last candidate it was
            // moved to.
            if (!success && optimizeCandidates)
            {
                component.a((fhpl) candidates[0]);
                PlaceWithClearArea(graph, component, placed);
            }

            mqf8.b<object>(placed, component.d());
            if (placedChildren != null) { mqf8.b<object>(placed, placedChildren); }

            lastCenter = component.e();
        }

        /// <summary>
        /// The first entry is always present: the sketch center in sketch mode, otherwise the
        /// adjusted preferred center. Alternatives are added only when optimizing and time remains.
        /// </summary>
        private IList<object> GetCandidatePositions(LqyC graph, ISet<object> placed, kVHG component, lVhS area)
        {
            IList<object> result = new Lqf3();

            if (UsesSketchPlacement())
            {
                fhpl position = AdjustPosition(component.e(), graph, placed, component, area);
                result.Add(position);
            }
            else
            {
                fhpl preferred = GetPreferredCenter(graph, component);
                result.Add(AdjustPosition(preferred, graph, placed, component, area));

                khli timer = khli.shl7(graph);
                if (optimizeCandidates)
                {
                    if (GetRemainingTime(timer) > 0)
                    {
                        IIterator alternatives = mqf8.c<object>(GetAlternativeCenters(graph, component, preferred));
                        while (alternatives.HasNext())
                        {
                            fhpl alternative = (fhpl)alternatives.Next();
                            result.Add(AdjustPosition(alternative, graph, placed, component, area));
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Moves matching nodes out of placed into the result, so that the placer does not treat
        /// them as obstacles while their group is placed.
        /// </summary>
        private static Cqsf ExtractPlaced(Cqsf nodes, ISet<object> placed)
        {
            Cqsf result = new Cqsf();
            gqJh cursor = nodes.iqsw();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                if (placed.Contains(node)) { result.Add(node); placed.Remove(node); }
                cursor.fj57();
            }
            return result;
        }

        /// <summary>
        /// Alignment is turned off for group components. The placer gets the remaining time, and
        /// its final argument is true exactly when optimizeCandidates is off.
        /// </summary>
        private bool TryPlace(LqyC graph, ISet<object> placed, kVHG component, lVhS area)
        {
            khli timer = khli.shl7(graph);
            XVH0 componentPlacer = placer;
            bool align;
            if (component.b()) { align = false; }
            else
            {
                align = Mjcr();
            }

            componentPlacer.c(align);
            placer.a(GetRemainingTime(timer));
            return placer.a(graph, placed, component, area, !optimizeCandidates);
        }

        /// <summary>
        /// Fallback placement with dl7s in Local mode. The ul74 and nl7S keys temporarily hold this
        /// component's node filter and nodeIds and are then restored or removed.
        /// </summary>
        private void PlaceWithClearArea(LqyC graph, kVHG component, ISet<object> placed)
        {
            dl7s clearAreaLayout = new dl7s();
            clearAreaLayout.rYR0(mlcj.Local);
            clearAreaLayout.Gjij(ojcJ());
            clearAreaLayout.fjcS((EdgeRoutingStrategy)routingData.c());
            IDataProvider previousComponentNodes = graph.ijb7(dl7s.ul74);
            graph.ujeh(dl7s.ul74, new wAnP.ComponentNodeFilter(component));
            IDataProvider previousIds = graph.ijb7(dl7s.nl7S);
            graph.ujeh(dl7s.nl7S, nodeIds);
            chOO hider = new chOO(graph);
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                // Edges not yet placed, and edges at partial groups, are hidden so dl7s only sees
                // settled edges.
                if (!placed.Contains(edge) || partialGroupNodes.GetBool(edge.Source) || partialGroupNodes.GetBool(edge.Target))
                {
                    hider.xjbP(edge);
                }
                edges.fj57();
            }
            clearAreaLayout.ApplyLayout(graph);
            component.cjdR();
            hider.xY6i();
            if (previousComponentNodes != null) { graph.ujeh(dl7s.ul74, previousComponentNodes); }
            else { graph.Ijbk(dl7s.ul74); }
            if (previousIds != null) { graph.ujeh(dl7s.nl7S, previousIds); }
            else { graph.Ijbk(dl7s.nl7S); }
        }

        /// <summary>
        /// Gives every component node its representative as id. Fixed nodes are split into
        /// connected parts: parts of at most 4 nodes share one id, parts over 50 keep no id, and
        /// the rest are clustered by distance.
        /// </summary>
        private void AssignNodeIds(LqyC graph)
        {
            for (int index = 0; index < components.Length; index++)
            {
                kVHG component = components[index];
                object id = component.f();
                gqJh nodes = component.c();
                while (nodes.vj5N())
                {
                    nodeIds.Set(nodes.qjnJ, id);
                    nodes.fj57();
                }
            }
            if (fixedNodeSet.rr())
            {
                return;
            }
            chOO hider = new chOO(graph);
            Cqsf[] fixedComponents = GetFixedComponents();
            for (int index = 0; index < fixedComponents.Length; index++)
            {
                Cqsf fixedComponent = fixedComponents[index];
                if (fixedComponent.Count > 4)
                {
                    if (fixedComponent.Count > 50)
                    {
                        continue;
                    }
                    hider.bY6B();
                    hider.vY6M(fixedComponent, true);
                    // Average-link clustering on bounding-box distances of only the visible part's
                    // nodes, walked from the root cluster.
                    zaldaNia.Algorithms.Groups.ehGv clustering = zaldaNia.Algorithms.Groups.fqtc(graph, new wAnP.NodeDistance(graph), LhRP.Average);
                    Cqsf pending = new Cqsf(clustering.kYUL);
                    while (pending.kqOp() == false)
                    {
                        rAp6 cluster = pending.GqsS();
                        if (clustering.gY0f(cluster)) continue;
                        Cqsf[] parts = clustering.dY0I(cluster);
                        // A cluster holding more than 4 nodes is split into its child clusters; a
                        // smaller one gives all of its nodes the id of its first node.
                        if (CountNodes(parts) > 4)
                        {
                            pending.WqOY(clustering.aYUs(cluster));
                            continue;
                        }
                        object id = parts[0].CqsZ();
                        for (int part = 0; part < parts.Length; part++)
                        {
                            gqJh nodes = parts[part].iqsw();
                            while (nodes.vj5N())
                            {
                                nodeIds.Set(nodes.qjnJ, id);
                                nodes.fj57();
                            }
                        }
                    }
                    hider.xY6i();
                }
                else
                {
                    object id = fixedComponent.CqsZ();
                    gqJh nodes = fixedComponent.iqsw();
                    while (nodes.vj5N())
                    {
                        nodeIds.Set(nodes.qjnJ, id);
                        nodes.fj57();
                    }
                }
            }
        }

        /// <summary>
        /// Total node count across the lists.
        /// </summary>
        private static int CountNodes(Cqsf[] parts)
        {
            int count = 0;
            for (int index = 0; index < parts.Length; index++)
            {
                count += parts[index].Count;
            }
            return count;
        }

        /// <summary>
        /// Collects each fixed node's connected part once, starting only from nodes not yet in
        /// visited.
        /// </summary>
        private Cqsf[] GetFixedComponents()
        {
            qqOh result = new qqOh();
            oqwb visited = new oqwb();
            gqJh cursor = fixedNodes.iqsw();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                if (visited.Add(node))
                {
                    Cqsf fixedComponent = CollectFixedComponent(node, visited);
                    result.Add(fixedComponent);
                }
                cursor.fj57();
            }
            return (Cqsf[])result.fqOd(new Cqsf[0]);
        }

        /// <summary>
        /// Breadth-first walk over both outgoing and incoming edges, restricted to fixed nodes; the
        /// start node must already be in visited.
        /// </summary>
        private Cqsf CollectFixedComponent(rAp6 start, ISet<object> visited)
        {
            Cqsf result = new Cqsf();
            Cqsf queue = new Cqsf();
            queue.zqOU(start);
            while (queue.kqOp() == false)
            {
                rAp6 node = (rAp6)queue.WqO9();
                result.Add(node);
                for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd)
                {
                    rAp6 target = edge.Target;
                    if (fixedNodeSet.Contains(target) && mqf8.a<object>(visited, target)) { queue.zqOU(target); }
                }
                for (zaldaNia.Algorithms.Edge edge = node.CApn; edge != null; edge = edge.cAyg)
                {
                    rAp6 source = edge.Source;
                    if (fixedNodeSet.Contains(source) && mqf8.a<object>(visited, source)) { queue.zqOU(source); }
                }
            }
            return result;
        }

        /// <summary>
        /// After placing, walks up the ancestors and fits each group whose descendants are all
        /// placed or fixed, stopping at the first that is not.
        /// </summary>
        private void PlaceSimpleComponent(LqyC graph, kVHG component, ISet<object> placed)
        {
            lVhS area = CreatePlacementArea(component, graph, placed, null);
            PlaceComponent(graph, placed, component, area);
            for (rAp6 group = grouping.MYUt(component.f()); group != null && AreChildrenPlaced(group, grouping, placed); group = grouping.MYUt(group)) { FitGroupToContent(group, graph); }
        }

        /// <summary>
        /// All components are hidden first and then shown one at a time, so each is placed against
        /// fixed nodes and earlier components only.
        /// </summary>
        private void PlaceComponentsInOrder(LqyC graph, kVHG[] componentArray, ISet<object> placed)
        {
            khli timer = khli.shl7(graph);
            chOO hider = new chOO(graph);
            for (int index = 0; index < componentArray.Length; index++)
            {
                kVHG component = componentArray[index];
                hider.xjbP(component.d());
            }
            for (int index = 0; index < componentArray.Length; index++)
            {
                kVHG component = componentArray[index];
                hider.vY6M(component.d(), true);
                PlaceSingleComponent(graph, component, placed);
                timer.nYq9();
            }
            hider.xY6i();
        }

        private void PlaceSingleComponent(LqyC graph, kVHG component, ISet<object> placed)
        {
            if (component.b()) { PlaceGroupComponent(graph, component, placed); }
            else
            {
                PlaceSimpleComponent(graph, component, placed);
            }
            // With resizeFixedGroups on, the ancestors grow to hold the newly placed component.
            if (resizeFixedGroups) UpdateAncestorGroups(graph, component, placed);

            // With immediate routing, the component's j() edges are routed now and added to placed
            // so later components avoid them.
            if (routeInterEdgesImmediately) { Cjdq(graph, component.j()); mqf8.b<object>(placed, component.j()); }
        }

        /// <summary>
        /// Partial ancestors are resized by ReserveGroupSpace and fixed ones enlarged by
        /// EnlargeGroup. The walk stops at the first ancestor whose size did not change.
        /// </summary>
        private void UpdateAncestorGroups(LqyC graph, kVHG component, ISet<object> placed)
        {
            rAp6 group = grouping.MYUt(component.f());
            while (group != null)
            {
                bool changed;
                if (partialGroupNodes.GetBool(group)) { changed = ReserveGroupSpace(graph, group); }
                else { changed = EnlargeGroup(group, graph, placed); }
                if (changed == false) break;
                group = grouping.MYUt(group);
            }
        }

        /// <summary>
        /// An expired timer gives 0 and the unlimited value passes through; otherwise the limit
        /// minus elapsed time, never below 0. Example: limit 1000 with 300 elapsed gives 700, with
        /// 1200 elapsed gives 0.
        /// </summary>
        private long GetRemainingTime(khli timer)
        {
            if (timer != null) { if (timer.nYq9()) { return 0; } }
            if (maximumDuration == 2147483647L) { return 2147483647L; }
            return System.Math.Max(0L, maximumDuration - (gqw7.d() - startTime));
        }

        /// <summary>
        /// True if any k() edge has a port constraint accepted by a(edge, provider) or a port
        /// candidate accepted by b; components with such edges are never mirrored.
        /// </summary>
        private bool HasPortConstraints(kVHG component, LqyC graph)
        {
            Phhn edges = component.k();
            if (edges == null || edges.kqOp()) return false;

            IDataProvider sourceConstraints = graph.ijb7(Ulh1.Wlhm);
            IDataProvider targetConstraints = graph.ijb7(Ulh1.Rlhp);
            IDataProvider sourceCandidates = graph.ijb7(LllN.dllK);
            IDataProvider targetCandidates = graph.ijb7(LllN.sllC);
            if (sourceConstraints == null && targetConstraints == null && sourceCandidates == null && targetCandidates == null) return false;

            fqJR cursor = edges.thhs();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                if (a(edge, sourceConstraints) || a(edge, targetConstraints) || b(edge, sourceCandidates) || b(edge, targetCandidates)) return true;
                cursor.fj57();
            }

            return false;
        }

        /// <summary>
        /// True if any candidate for the edge has XjIk set or a WjI7() other than lqzF.Any.
        /// </summary>
        internal static bool b(zaldaNia.Algorithms.Edge A_0, IDataProvider A_1)
        {
            if (A_1 == null) return false;

            ICollection<object> candidates = mqfE.b(A_1.Get(A_0));
            if (candidates == null) return false;
            IIterator cursor = mqf8.c<object>(candidates);
            while (cursor.HasNext())
            {
                LllN candidate = (LllN)cursor.Next();
                if (candidate.XjIk) { return true; }
                if (candidate.WjI7() != lqzF.Any) { return true; }
            }
            return false;
        }

        /// <summary>
        /// True for a constraint whose BjIn() is not 0, or one whose BjIn() is 0 and VjIt() is
        /// true; false without a constraint.
        /// </summary>
        internal static bool a(zaldaNia.Algorithms.Edge A_0, IDataProvider A_1)
        {
            Jlly constraint = A_1 == null ? null : (Jlly) A_1.Get(A_0);
            if (constraint != null)
            {
                if (constraint.BjIn() == 0)
                {
                    if (constraint.VjIt() == false)
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// For each component without port constraints, compares total j() edge length in up to
        /// four mirror states and keeps the shortest. With orientation on, only the horizontal flip
        /// is tried.
        /// </summary>
        private void MirrorComponents(LqyC graph)
        {
            for (int index = 0; index < components.Length; index++)
            {
                kVHG component = components[index];
                if (HasPortConstraints(component, graph)) continue;
                sbyte best = 0;
                double bestLength = GetEdgeLength(graph, component);
                MirrorComponent(graph, component, true);
                double length = GetEdgeLength(graph, component);
                if (length < bestLength) { bestLength = length; best = 1; }
                // The trial sequence is flip x (state 1), flip y (state 2, both flipped), flip x
                // (state 3, only y flipped), flip y (back to the original).
                if (orientationEnabled)
                {
                    MirrorComponent(graph, component, true);
                }
                else
                {
                    MirrorComponent(graph, component, false);
                    length = GetEdgeLength(graph, component);
                    if (length < bestLength) { bestLength = length; best = 2; }
                    MirrorComponent(graph, component, true);
                    length = GetEdgeLength(graph, component);
                    if (length < bestLength) { bestLength = length; best = 3; }
                    MirrorComponent(graph, component, false);
                }
                // Reapplies the winning state from the original: state 3 is x, y, x, which equals
                // a single y flip.
                switch (best)
                {
                    case 1:
                        MirrorComponent(graph, component, true);
                        break;
                    case 2:
                        MirrorComponent(graph, component, true);
                        MirrorComponent(graph, component, false);
                        break;
                    case 3:
                        MirrorComponent(graph, component, true);
                        MirrorComponent(graph, component, false);
                        MirrorComponent(graph, component, true);
                        break;
                }
            }
        }

        /// <summary>
        /// Sum of VlAI.llAS over the component's j() edges.
        /// </summary>
        private double GetEdgeLength(LqyC graph, kVHG component)
        {
            double length = 0.0d;
            fqJR edges = component.j().thhs();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                length += VlAI.llAS(graph, edge.Source, edge.Target);
                edges.fj57();
            }
            return length;
        }

        /// <summary>
        /// Moves the component to the origin through a(0,0), negates one coordinate of node
        /// centers, edge bends and both ports, then moves it back to the coordinates read from n().
        /// </summary>
        private void MirrorComponent(LqyC graph, kVHG component, bool horizontal)
        {
            Phhn edges = component.k();
            DqDb oldPosition = component.n();
            component.a(new fhpl(0.0d, 0.0d));
            if (horizontal)
            {
                gqJh nodes = component.c();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    graph.djKu(node, - graph.ajKU(node), graph.EjKF(node));
                    nodes.fj57();
                }
                fqJR cursor = edges.thhs();
                while (cursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                    mhpm path = graph.VjaT(edge);
                    Lqf3 points = new Lqf3();
                    qhmN pointCursor = path.Points();
                    while (pointCursor.vj5N())
                    {
                        fhpl point = pointCursor.CjDf;
                        points.Add(new fhpl(-point.X, point.Y));
                        pointCursor.fj57();
                    }
                    graph.hjaE(edge, new mhpm(points));
                    fhpl sourcePort = graph.Fja2(edge);
                    graph.sjai(edge, new fhpl(- sourcePort.X, sourcePort.Y));
                    fhpl targetPort = graph.Wjab(edge);
                    graph.PjaM(edge, new fhpl(- targetPort.X, targetPort.Y));
                    cursor.fj57();
                }
            }
            else
            {
                gqJh nodes = component.c();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    graph.djKu(node, graph.ajKU(node), - graph.EjKF(node));
                    nodes.fj57();
                }
                fqJR cursor = edges.thhs();
                while (cursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                    mhpm path = graph.VjaT(edge);
                    Lqf3 points = new Lqf3();
                    qhmN pointCursor = path.Points();
                    while (pointCursor.vj5N())
                    {
                        fhpl point = pointCursor.CjDf;
                        points.Add(new fhpl(point.X, - point.Y));
                        pointCursor.fj57();
                    }
                    graph.hjaE(edge, new mhpm(points));
                    fhpl sourcePort = graph.Fja2(edge);
                    graph.sjai(edge, new fhpl(sourcePort.X, - sourcePort.Y));
                    fhpl targetPort = graph.Wjab(edge);
                    graph.PjaM(edge, new fhpl(targetPort.X, - targetPort.Y));
                    cursor.fj57();
                }
            }
            component.a(new fhpl(oldPosition.djsi, oldPosition.pjsN));
            component.cjdR();
        }

        /// <summary>
        /// Marks a group when any child is fixed or already marked, so the result depends on child
        /// groups being visited before their parents in the order from LqOx.
        /// </summary>
        private void MarkGroups(NqCc marks)
        {
            NqCc fixedMarks = uhOT.chOk();
            gqJh nodes = fixedNodes.iqsw();
            while (nodes.vj5N())
            {
                fixedMarks.SetBool(nodes.qjnJ, true);
                nodes.fj57();
            }
            Cqsf groups = grouping.wYUa(grouping.kYUL);
            groups.LqOx();
            gqJh cursor = groups.iqsw();
            while (cursor.vj5N())
            {
                rAp6 group = cursor.qjnJ;
                if (grouping.vYUD(group))
                {
                    gqJh children = grouping.aYUs(group).iqsw();
                    while (children.vj5N())
                    {
                        rAp6 child = children.qjnJ;
                        if (fixedMarks.GetBool(child) || marks.GetBool(child))
                        {
                            marks.SetBool(group, true);
                            break;
                        }
                        children.fj57();
                    }
                }
                cursor.fj57();
            }
        }

        /// <summary>
        /// Children of the group sorted with PriorityComparer, which reverses the aA0I.a order of
        /// their int priorities.
        /// </summary>
        private static Cqsf GetSortedChildren(rAp6 group, klQi groupingInfo, IDataProvider priorities)
        {
            Cqsf children;
            if (ReferenceEquals(group, groupingInfo.kYUL))
            {
                children = groupingInfo.aYUs(groupingInfo.kYUL);
            }
            else
            {
                children = groupingInfo.aYUs(group);
            }

            children.iqOg(new wAnP.PriorityComparer(priorities));
            return children;
        }

        /// <summary>
        /// Numbers nodes in a depth-first walk. A group met for the first time is pushed back with
        /// its children and numbered only when met again, and other nodes are numbered when popped.
        /// It returns the last number given, −1 if none.
        /// </summary>
        private static int AssignGroupOrder(klQi groupingInfo, NqCc order, IDataProvider priorities)
        {
            int counter = 0;
            oqwb expanded = new oqwb();
            Cqsf stack = new Cqsf(GetSortedChildren(groupingInfo.kYUL, groupingInfo, priorities));
            while (!stack.kqOp())
            {
                rAp6 node = stack.GqsS();
                if (groupingInfo.vYUD(node) && expanded.Add(node))
                {
                    stack.zqOU(node);
                    gqJh children = GetSortedChildren(node, groupingInfo, priorities).iqsw();
                    while (children.vj5N())
                    {
                        stack.zqOU(children.qjnJ);
                        children.fj57();
                    }
                    continue;
                }

                order.SetInt(node, counter++);
            }

            return counter - 1;
        }

        /// <summary>
        /// Builds a graph whose edges encode placement order. Each group gets a start and an end
        /// node, and each component a node that hangs from its parent's start and is ordered
        /// against the parent's end. With resizeFixedGroups, fixed groups and their contents also
        /// point to their nearest fixed ancestor's start.
        /// </summary>
        private zaldaNia.Algorithms.Graph BuildConstraintGraph(LqyC graph, NqCc startNodes, Cqsf constraintNodes)
        {
            zaldaNia.Algorithms.Graph constraintGraph = new zaldaNia.Algorithms.Graph();
            NqCc endNodes = uhOT.chOk();
            constrainedGroups = new Cqsf();
            gqJh cursor = graph.Vjbm();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                if ( grouping.vYUD(node) ) {
                    rAp6 start = constraintGraph.tjbA();
                    startNodes.Set(node, start);
                    // Only fixed groups are listed in constrainedGroups; partial groups still get
                    // start and end nodes.
                    if ( !partialGroupNodes.GetBool(node) )
                    {
                        constraintNodes.Add(start);
                        constrainedGroups.Add(node);
                    }
                    rAp6 end = constraintGraph.tjbA();
                    constraintNodes.Add(end);
                    endNodes.Set(node, end);
                }
                cursor.fj57();
            }
            rAp6 rootStart = constraintGraph.tjbA();
            constraintNodes.Add(rootStart);
            rAp6 rootEnd = constraintGraph.tjbA();
            constraintNodes.Add(rootEnd);
            for (int index = 0; index < components.Length; index++)
            {
                rAp6 representative = components[index].f();
                rAp6 parent = grouping.MYUt(representative);
                rAp6 parentStart = parent == null ? rootStart : (rAp6) startNodes.Get(parent);
                rAp6 componentNode;
                // A group component reuses its group's start node; any other component gets a new
                // node stored under its representative.
                if (grouping.vYUD(representative))
                {
                    componentNode = (rAp6) startNodes.Get(representative);
                }
                else
                {
                    componentNode = constraintGraph.tjbA();
                    startNodes.Set(representative, componentNode);
                }
                constraintGraph.fjbV(parentStart, componentNode);
            }
            if (resizeFixedGroups)
            {
                gqJh groups = constrainedGroups.iqsw();
                while (groups.vj5N())
                {
                    rAp6 group = groups.qjnJ;
                    rAp6 groupStart = (rAp6) startNodes.Get(group);
                    rAp6 ancestor = grouping.MYUt(group);
                    while (ancestor != null && partialGroupNodes.GetBool(ancestor)) { ancestor = grouping.MYUt(ancestor); }
                    rAp6 ancestorStart = ancestor == null ? rootStart : (rAp6) startNodes.Get(ancestor);
                    constraintGraph.fjbV(groupStart, ancestorStart);
                    qqOh pending = (qqOh) groupComponents.Get(group);
                    if (pending != null)
                    {
                        while (pending.kqOp() == false)
                        {
                            rAp6 representative = ((kVHG) pending.WqO9()).f();
                            rAp6 componentNode = (rAp6) startNodes.Get(representative);
                            constraintGraph.fjbV(componentNode, ancestorStart);
                            // Components of nested partial groups are added to the list too, so
                            // they are also tied to the fixed ancestor.
                            if (partialGroupNodes.GetBool(representative) && groupComponents.Get(representative) != null) { pending.WqOY((qqOh) groupComponents.Get(representative)); }
                        }
                    }
                    groups.fj57();
                }
            }
            for (int index = 0; index < components.Length; index++)
            {
                kVHG component = components[index];
                rAp6 representative = component.f();
                rAp6 componentNode = (rAp6) startNodes.Get(representative);
                rAp6 parent = grouping.MYUt(representative);
                rAp6 parentEnd = parent == null ? rootEnd : (rAp6) endNodes.Get(parent);
                // Components whose a() is true point into the parent's end, and all others come
                // after it.
                if (component.a()) { constraintGraph.fjbV(componentNode, parentEnd); }
                else { constraintGraph.fjbV(parentEnd, componentNode); }
            }
            // A cycle would leave the queue without an eligible node, so it throws here instead.
            if (ihRE.UhR2(constraintGraph)) { throw new System.Exception("constraint graph is cyclic!"); }
            return constraintGraph;
        }

        /// <summary>
        /// Orders components for placement: a base priority from GetPriority is offset by the
        /// parent group's order, and the queue repeatedly takes the lowest eligible value. A taken
        /// component lowers its neighbours' values for each edge between them.
        /// </summary>
        private void SortComponents(LqyC graph)
        {
            NqCc priorities = uhOT.chOk();
            int count = components.Length;
            int maxPriority = 0;
            for (int index = 0; index < count; index++)
            {
                rAp6 representative = components[index].f();
                Cqsf neighbors = components[index].g();
                int priority = GetPriority(representative, graph, neighbors);
                maxPriority = System.Math.Max(maxPriority, priority);
                priorities.SetInt(representative, priority);
            }
            NqCc groupOrder = uhOT.chOk();
            int lastGroupOrder = AssignGroupOrder(grouping, groupOrder, priorities);
            for (int index = 0; index < count; index++)
            {
                rAp6 representative = components[index].f();
                rAp6 parent = grouping.MYUt(representative);
                int parentOrder = (parent == null ? lastGroupOrder + 1 : groupOrder.GetInt(parent));
                // Example: maxPriority 10, parent order 3 and base priority 7 give 3 × 2 × 10 + 7
                // = 67; top-level components use the last group order plus one.
                int priority = parentOrder * 2 * maxPriority + priorities.GetInt(representative);
                priorities.SetInt(representative, priority);
            }
            NqCc startNodes = uhOT.chOk();
            Cqsf constraintNodes = new Cqsf();
            zaldaNia.Algorithms.Graph constraintGraph = BuildConstraintGraph(graph, startNodes, constraintNodes);
            wAnP.ilc7 queue = new wAnP.ilc7(graph, constraintGraph, startNodes, constraintNodes);
            for (int index = 0; index < count; index++)
            {
                rAp6 representative = components[index].f();
                queue.BjnI(representative, priorities.GetInt(representative));
            }

            oqwb done = new oqwb();
            // null is in done so edges to fixed nodes, whose component lookup is null, are skipped
            // below.
            done.Add(null);
            kVHG[] sorted = new kVHG[count];
            int position = 0;
            while (!queue.dr())
            {
                rAp6 next = queue.ojnw();
                kVHG component = (kVHG) nodeComponents.Get(next);
                sorted[position] = component;
                position++;
                done.Add(component);
                gqJh nodes = component.c();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    fqJR edges = node.QApv();
                    while (edges.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = edges.SjnK;
                        rAp6 opposite = edge.jAye(node);
                        kVHG other = (kVHG) nodeComponents.Get(opposite);
                        // Each new placed neighbour is added to the other component's g() list and
                        // the edge to its i() list, which lowers its priority by one.
                        if (!done.Contains(other) && queue.vjn8(other.f()))
                        {
                            Cqsf otherNeighbors = other.g();
                            otherNeighbors.Add(node);
                            other.i().Add(edge);
                            rAp6 otherRepresentative = other.f();
                            int otherPriority = GetPriority(otherRepresentative, graph, otherNeighbors);
                            rAp6 otherParent = grouping.MYUt(otherRepresentative);
                            int otherParentOrder = otherParent == null ? lastGroupOrder + 1 : groupOrder.GetInt(otherParent);
                            int newPriority = otherParentOrder * 2 * maxPriority + otherPriority;
                            queue.Yjnf(otherRepresentative, newPriority);
                        }
                        edges.fj57();
                    }
                    nodes.fj57();
                }
            }
            components = sorted;
        }

        /// <summary>
        /// factor × graph.vAmy() minus the neighbour count, with factor 1 without the group helper
        /// and helper.a(representative) + 2 with it.
        /// </summary>
        private int GetPriority(rAp6 representative, LqyC graph, Cqsf neighbors)
        {
            int factor;
            if (groupHelper == null)
            {
                factor = 1;
            }
            else
            {
                factor = groupHelper.a(representative) + 2;
            }

            return factor * graph.vAmy() - neighbors.Count;
        }

        /// <summary>
        /// Moves a center into the box where the whole component fits. Example: bounds (0,0) 100 ×
        /// 100 and size 20 × 10 give inner (10,5) 80 × 90, so (−5,50) becomes (10,50) and (120,120)
        /// becomes (90,95).
        /// </summary>
        private fhpl ClampToArea(double x, double y, DqDb size, vAxE bounds)
        {
            vAxE inner = new vAxE(bounds.X + size.Aj2A / 2.0d, bounds.Y + size.Vj2V / 2.0d, bounds.Width - size.Aj2A, bounds.Height - size.Vj2V);
            double left = inner.X;
            double top = inner.Y;
            double width = inner.Width;
            double height = inner.Height;
            if (!inner.SjbO(x, y))
            {
                if (x <= left)
                {
                    if (y <= top) { x = left; y = top; }
                    else if (y <= top + height) { x = left; }
                    else { x = left; y = top + height; }
                }
                else if (x <= left + width)
                {
                    if (y <= top) { y = top; }
                    else if (y > top + height) { y = top + height; }
                }
                else
                {
                    if (y <= top) { x = left + width; y = top; }
                    else if (y <= top + height) { x = left + width; }
                    else { x = left + width; y = top + height; }
                }
            }

            return new fhpl(x, y);
        }

        /// <summary>
        /// Nodes outside the component in the nearest non-empty layer from hhlL.lhln, starting at
        /// layer 1; the loop stops at the first layer that yields any.
        /// </summary>
        private static Cqsf GetNearestNodes(LqyC graph, kVHG component)
        {
            Cqsf result = new Cqsf();
            Cqsf[] layers = hhlL.lhln(graph, component.d());
            for (int index = 1; index < layers.Length && result.kqOp(); index++)
            {
                gqJh nodes = layers[index].iqsw();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    if (!component.a(node))
                    {
                        result.Add(node);
                    }
                    nodes.fj57();
                }
            }

            return result;
        }

        /// <summary>
        /// Nodes marked true here are the ones placed; all others stay fixed.
        /// </summary>
        [NotNull]
        public static readonly ThhK<bool> xAnp = new ThhK<bool>(typeof(wAnP), "PartialLayout", "AffectedNodesDpKey");

        /// <summary>
        /// Edges marked true here make their components directed; without it all edges count as
        /// directed.
        /// </summary>
        [NotNull]
        public static readonly phhg<bool> nAn9 = new phhg<bool>(typeof(wAnP), "PartialLayout", "DirectedEdgesDpKey");

        /// <summary>
        /// Edges marked true here are rerouted when both endpoints are fixed.
        /// </summary>
        [NotNull]
        public static readonly phhg<bool> HAnU = new phhg<bool>(typeof(wAnP), "PartialLayout", "AffectedEdgesDpKey");

        /// <summary>
        /// Holds the current edge selection only while RouteEdges runs; any previous value is put
        /// back afterwards.
        /// </summary>
        [NotNull]
        public static readonly phhg<bool> OAnF = new phhg<bool>(typeof(wAnP), "PartialLayout", "RouteEdgeDpKey");

        /// <summary>
        /// Per-node ids that, together with the parent group, form components in the customized
        /// assignment.
        /// </summary>
        [NotNull]
        public static readonly ThhK<object> LAnT = new ThhK<object>(typeof(wAnP), "PartialLayout", "ComponentIdDpKey");

        private static readonly Insets EmptyInsets = new Insets(0.0d, 0.0d, 0.0d, 0.0d);

        /// <summary>
        /// Picks the cheapest EjIW candidate. On a tie, one without XjIk beats one with it, and
        /// then one matching lqzF.Any beats one that does not. The winner is returned only if it is
        /// not Any or has XjIk set.
        /// </summary>
        private static LllN GetBestCandidate(zaldaNia.Algorithms.Edge edge, bool atSource, LqyC graph)
        {
            IDataProvider candidateProvider;
            if (atSource) { candidateProvider = graph.ijb7(LllN.dllK); }
            else { candidateProvider = graph.ijb7(LllN.sllC); }

            if (candidateProvider == null) return null;
            System.Collections.IEnumerable candidates = mqfE.a(candidateProvider.Get(edge));
            if (candidates == null) return null;
            if (mqf8.a(candidates)) return null;

            IIterator cursor = mqf8.b(candidates);
            LllN best = (LllN)cursor.Next();
            double bestCost = best.EjIW();
            while (cursor.HasNext())
            {
                LllN candidate = (LllN)cursor.Next();
                double cost = candidate.EjIW();
                if (cost < bestCost)
                {
                    best = candidate;
                    bestCost = cost;
                }
                else if (cost == bestCost)
                {
                    if (best.XjIk && !candidate.XjIk)
                    {
                        best = candidate;
                        bestCost = cost;
                    }
                    else if (!best.WjIM(lqzF.Any) && candidate.WjIM(lqzF.Any))
                    {
                        best = candidate;
                        bestCost = cost;
                    }
                }
            }

            if (!best.WjIM(lqzF.Any) || best.XjIk) return best;
            return null;
        }

        /// <summary>
        /// A VjIt constraint keeps the edge's current port point; another non-vjIS constraint gives
        /// the midpoint of the matching side. Without either, the best candidate decides between an
        /// offset from the center, a side midpoint, or the center itself.
        /// </summary>
        private static fhpl GetPortLocation(zaldaNia.Algorithms.Edge edge, bool atSource, LqyC graph)
        {
            rAp6 node;
            if (atSource)
            {
                node = edge.Source;
            }
            else
            {
                node = edge.Target;
            }

            Jlly constraint = atSource ? Jlly.zllz(graph, edge) : Jlly.QlhH(graph, edge);
            if (constraint != null)
            {
                if (constraint.VjIt())
                {
                    return atSource ? graph.ajbS(edge) : graph.wjaN(edge);
                }
                if (!constraint.vjIS())
                {
                    vAxE box = graph.QjaU(node);
                    if (constraint.JjIa()) return new fhpl(box.X + box.Width * 0.5, box.Y);
                    if (constraint.XjI8()) return new fhpl(box.X + box.Width * 0.5, box.Y + box.Height);
                    if (constraint.TjIZ()) return new fhpl(box.X, box.Y + box.Height * 0.5);
                    if (constraint.WjIf()) return new fhpl(box.X + box.Width, box.Y + box.Height * 0.5);
                }
            }

            LllN candidate = GetBestCandidate(edge, atSource, graph);
            if (candidate == null) return graph.JjK9(node);
            if (candidate.XjIk)
            {
                fhpl center = graph.JjK9(node);
                return new fhpl(center.X + candidate.Qjx2(), center.Y + candidate.VjIx());
            }
            if (candidate.WjIM(lqzF.Any)) return graph.JjK9(node);

            vAxE bounds = graph.QjaU(node);
            switch (candidate.WjI7())
            {
                case lqzF.North:
                    return new fhpl(bounds.X + bounds.Width * 0.5, bounds.Y);
                case lqzF.South:
                    return new fhpl(bounds.X + bounds.Width * 0.5, bounds.Y + bounds.Height);
                case lqzF.West:
                    return new fhpl(bounds.X, bounds.Y + bounds.Height * 0.5);
                case lqzF.East:
                    return new fhpl(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.5);
                default:
                    return graph.JjK9(node);
            }
        }

        /// <summary>
        /// For each edge, the vector from this component's port to the other end's port is added to
        /// the component's center, and the results are averaged. Example: center (0,0) and ports
        /// (5,0) → (105,40) give (100,40).
        /// </summary>
        private fhpl GetCenterFromEdges(kVHG component, Phhn edges, LqyC graph)
        {
            double sumX = 0.0d;
            double sumY = 0.0d;
            fhpl center = component.e();
            int count = 0;
            for (fqJR cursor = edges.thhs(); cursor.vj5N(); cursor.fj57())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                fhpl sourcePort = GetPortLocation(edge, true, graph);
                fhpl targetPort = GetPortLocation(edge, false, graph);
                double dx;
                double dy;
                if (ReferenceEquals(component, nodeComponents.Get(edge.Source)))
                {
                    dx = targetPort.rhp3 - sourcePort.rhp3;
                    dy = targetPort.LhpO - sourcePort.LhpO;
                }
                else
                {
                    dx = sourcePort.rhp3 - targetPort.rhp3;
                    dy = sourcePort.LhpO - targetPort.LhpO;
                }

                sumX += (center.X + dx);
                sumY += (center.Y + dy);
            }

            count = edges.Count;
            return new fhpl(sumX / count, sumY / count);
        }

        /// <summary>
        /// Needs at least two neighbours. They are ordered with ValueComparer on their summed GjNp
        /// distances to the other neighbours, and for up to the first two a point is derived from
        /// the neighbour center and a direction from the preferred center.
        /// </summary>
        private IList<object> GetAlternativeCenters(LqyC graph, kVHG component, fhpl preferred)
        {
            Lqf3 result = new Lqf3();
            if (component.g() == null) { return result; }

            if (component.g().Count >= 2)
            {
                rAp6[] neighbors = component.g().Mqs4();
                vAxE[] bounds = new vAxE[neighbors.Length];
                for (int index = 0; index < neighbors.Length; index++)
                {
                    bounds[index] = graph.QjaU(neighbors[index]);
                }

                NqCc distances = uhOT.chOk();
                for (int index = 0; index < neighbors.Length; index++)
                {
                    double distance = 0.0d;
                    for (int other = 0; other < neighbors.Length; other++)
                    {
                        if (other == index) continue;
                        distance += bounds[index].GjNp(bounds[other]);
                    }
                    distances.SetDouble(neighbors[index], distance);
                }
                Mqfm.a(neighbors, new wAnP.ValueComparer(distances));
                DqDb size = component.n();
                int position = 0;
                while (position < System.Math.Min(2, neighbors.Length))
                {
                    rAp6 neighbor = neighbors[position];
                    fhpl neighborCenter = graph.JjK9(neighbor);
                    // A neighbour sitting exactly at the preferred center gives no direction, so
                    // it is skipped.
                    if (preferred.Equals(neighborCenter))
                    {
                        position++;
                        continue;
                    }
                    nhpx direction = new nhpx(preferred, neighborCenter);
                    direction.tYvc();
                    // The direction is scaled with EjfS by the smaller of the component's two
                    // extents before being applied to the neighbour center through ghpj.
                    direction.EjfS(System.Math.Min(size.Aj2A, size.Vj2V));
                    result.Add(neighborCenter.ghpj(direction.X, direction.Y));
                    position++;
                }
            }

            return result;
        }

        /// <summary>
        /// Group components use the average of their neighbour centers, and others the edge-based
        /// center. With no neighbours it falls back to the nearest nodes, then lastCenter, then
        /// (0,0).
        /// </summary>
        private fhpl GetPreferredCenter(LqyC graph, kVHG component)
        {
            double x = 0.0d, y = 0.0d;

            Cqsf neighbors = component.g();
            if (neighbors.Count > 0)
            {
                if (component.b())
                {
                    gqJh cursor = neighbors.iqsw();
                    while (cursor.vj5N())
                    {
                        rAp6 node = cursor.qjnJ;
                        x += graph.ajKU(node);
                        y += graph.EjKF(node);
                        cursor.fj57();
                    }

                    x /= neighbors.Count;
                    y /= neighbors.Count;
                }
                else
                {
                    fhpl center = GetCenterFromEdges(component, component.i(), graph);
                    x = center.X;
                    y = center.Y;
                }
            }
            else
            {
                Cqsf nearest = GetNearestNodes(graph, component);
                if (nearest.kqOp() == false)
                {
                    gqJh cursor = nearest.iqsw();
                    while (cursor.vj5N())
                    {
                        rAp6 node = cursor.qjnJ;
                        x += graph.ajKU(node);
                        y += graph.EjKF(node);
                        cursor.fj57();
                    }

                    x /= nearest.Count;
                    y /= nearest.Count;
                }
                else
                {
                    if (lastCenter != null)
                    {
                        x = lastCenter.rhp3;
                        y = lastCenter.LhpO;
                    }
                    else
                    {
                        x = 0.0d;
                        y = 0.0d;
                    }
                }
            }

            return new fhpl(x, y);
        }

        /// <summary>
        /// Clamps the center into the area, then records routing candidates on the component by one
        /// of three modes. Only the edge-aware mode changes the result further, by taking y from
        /// the first candidate and keeping it inside the area vertically.
        /// </summary>
        private fhpl AdjustPosition(fhpl center, LqyC graph, ISet<object> placed, kVHG component, lVhS area)
        {
            double x = center.X;
            double y = center.Y;
            DqDb size = component.n();
            vAxE bounds = (area != null) ? area.WVh4 : null;
            if (bounds != null)
            {
                fhpl clamped = ClampToArea(x, y, size, bounds);
                x = clamped.X;
                y = clamped.Y;
            }

            if (NeedsEdgeAwarePlacement(component))
            {
                WVqK finder = new WVqK();
                finder.a(System.Math.Max((double)minimumNodeDistance, routingDistance));
                ISortedSet candidates = finder.a(graph, component, placed, new fhpl(x, y), Mjcr());
                component.a(candidates);
                if (candidates.Count > 0)
                {
                    AA4F first = (AA4F)mqf8.c<object>(candidates).Next();
                    if (first != null)
                    {
                        y = first.mjxT.Y;
                        if (area != null && bounds != null)
                        {
                            double top = bounds.cAx7 + size.Vj2V / 2.0d;
                            double bottom = bounds.cAx7 + bounds.rhmJ - size.Vj2V / 2.0d;
                            if (top > y) { y = top; }
                            else if (bottom < y) { y = bottom; }
                        }
                    }
                }

                return new fhpl(x, y);
            }

            if (Mjcr())
            {
                fhpl position = new fhpl(x, y);
                WVqK.UVqD region;
                if (area != null && bounds != null)
                {
                    region = new WVqK.UVqD(bounds.X, bounds.Y, bounds.Width, bounds.Height, position);
                }
                else
                {
                    // Without an area, alignment searches a 30000-wide square from
                    // (−10000,−10000).
                    region = new WVqK.UVqD(-10000.0d, -10000.0d, 30000.0d, 30000.0d, position);
                }
                ISortedSet routes = BVRK.a(graph, component, region, position, false, System.Math.Max((double)minimumNodeDistance, routingDistance));
                component.a(routes);
                return new fhpl(x, y);
            }

            double gridSpacing = wjcB(component.d());
            vAxE gridBounds = cjc6(component.d());
            if (gridSpacing > 0 && gridBounds != null)
            {
                int scale = 100;
                ISortedSet lines = new vqZ3(XVH0.qVHw.hVHZ);
                double left = gridBounds.X;
                double right = gridBounds.X + gridBounds.Width;
                double top = gridBounds.Y;
                double bottom = gridBounds.Y + gridBounds.Height;
                if (CjcE(component.d()))
                {
                    // Example: spacing 10 and height 5000 give 1000 < 5000, so step ceil(5) × 10 =
                    // 50; lines go down from y in steps of 50 and up from y + 10.
                    double step = scale * gridSpacing < gridBounds.Height ? System.Math.Ceiling(gridBounds.Height / (scale * gridSpacing)) * gridSpacing : gridSpacing;
                    double lineY = y;
                    while (lineY > top)
                    {
                        // Each line's cost comes from gqw7.a of its distance to the current
                        // position.
                        int cost = gqw7.a(System.Math.Abs(y - lineY));
                        lines.Add(new XVH0.qVHw(new fhpl(left, lineY), new fhpl(right, lineY), cost));
                        lineY -= step;
                    }
                    lineY = y + gridSpacing;
                    while (lineY < bottom)
                    {
                        int cost = gqw7.a(System.Math.Abs(y - lineY));
                        lines.Add(new XVH0.qVHw(new fhpl(left, lineY), new fhpl(right, lineY), cost));
                        lineY += step;
                    }
                }
                else
                {
                    double step = scale * gridSpacing < gridBounds.Width ? System.Math.Ceiling(gridBounds.Width / (scale * gridSpacing)) * gridSpacing : gridSpacing;
                    double lineX = x;
                    while (lineX > left)
                    {
                        int cost = gqw7.a(System.Math.Abs(x - lineX));
                        lines.Add(new XVH0.qVHw(new fhpl(lineX, top), new fhpl(lineX, bottom), cost));
                        lineX -= step;
                    }
                    lineX = x + gridSpacing;
                    while (lineX < right)
                    {
                        int cost = gqw7.a(System.Math.Abs(x - lineX));
                        lines.Add(new XVH0.qVHw(new fhpl(lineX, top), new fhpl(lineX, bottom), cost));
                        lineX += step;
                    }
                }

                component.a(lines);
            }
            return new fhpl(x, y);
        }

        /// <summary>
        /// True for components with h() set that are groups or have a non-empty j() list.
        /// </summary>
        private static bool NeedsEdgeAwarePlacement(kVHG component)
        {
            if (component.h())
            {
                if (component.b())
                {
                    return true;
                }

                return !component.j().kqOp();
            }

            return false;
        }

        /// <summary>
        /// Hook for routing inter edges; the default routes only a non-empty list.
        /// </summary>
        protected virtual void Cjdq([NotNull]LqyC graph, [NotNull]Phhn interEdges)
        {
            if (!interEdges.kqOp())
                RouteEdges(graph, interEdges.thhs());
        }

        /// <summary>
        /// Hook for routing the marked edges between fixed nodes.
        /// </summary>
        protected virtual void Yjdl([NotNull]LqyC graph, [NotNull]Phhn partialEdges)
        {
            RouteEdges(graph, partialEdges.thhs());
        }

        /// <summary>
        /// Marks the edges in a fresh selection, registers it under OAnF, runs the router with the
        /// remaining time and then restores or removes the key. The selection is released
        /// afterwards; an empty cursor returns before anything is registered.
        /// </summary>
        private void RouteEdges(LqyC graph, fqJR edges)
        {
            if (!edges.vj5N())
            {
                return;
            }
            XqXT selection = graph.Cjb0();
            while (edges.vj5N())
            {
                selection.SetBool(edges.SjnK, true);
                edges.fj57();
            }

            object key = OAnF;
            IDataProvider previousSelection = graph.ijb7(key);
            graph.ujeh(key, selection);
            routingData.a(GetRemainingTime(khli.shl7(graph)));
            gjdh(edgeRouter.bjxC());
            edgeRouter.njxJ(routingData, selection);
            graph.Ijbk(key);

            if (previousSelection != null)
            {
                graph.ujeh(key, previousSelection);
            }

            graph.Fjbv(selection);
        }

        /// <summary>
        /// The default ignores its argument and calls tjxX with routingData on the edgeRouter
        /// field.
        /// </summary>
        protected virtual void gjdh([CanBeNull]jAYF edgeRouter)
        {
            this.edgeRouter.tjxX(routingData);
        }

        /// <summary>
        /// Hides every edge whose two endpoints lie in different table cells; edges with an
        /// endpoint outside the table stay visible.
        /// </summary>
        internal static void a(LqyC A_0, chOO A_1)
        {
            IDataProvider cellProvider = A_0.ijb7(TlzK.slza);

            if (cellProvider != null)
            {
                for (fqJR edges = A_0.Cjbp(); edges.vj5N(); edges.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    ihHA sourceCell = (ihHA) cellProvider.Get(edge.Source);
                    ihHA targetCell = (ihHA) cellProvider.Get(edge.Target);
                    if (sourceCell != null && targetCell != null && sourceCell.Equals(targetCell) == false)
                    {
                        A_1.xjbP(edge);
                    }
                }
            }
        }

        /// <summary>
        /// For each group node, hides its incoming and outgoing group edges and its own edges,
        /// skipping any edge whose Graph is null.
        /// </summary>
        internal static void a(LqyC A_0, chOO A_1, klQi A_2)
        {
            gqJh nodes = A_0.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (A_2.vYUD(node))
                {
                    fqJR incoming = A_2.DYUf(node).thhs();
                    while (incoming.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = incoming.SjnK;
                        if (edge.Graph != null)
                        {
                            A_1.xjbP(edge);
                        }
                        incoming.fj57();
                    }
                    fqJR outgoing = A_2.XYUw(node).thhs();
                    while (outgoing.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = outgoing.SjnK;
                        if (edge.Graph != null)
                        {
                            A_1.xjbP(edge);
                        }
                        outgoing.fj57();
                    }
                    for (fqJR own = node.QApv(); own.vj5N(); own.fj57())
                    {
                        zaldaNia.Algorithms.Edge edge = own.SjnK;
                        if (edge.Graph != null)
                        {
                            A_1.xjbP(edge);
                        }
                    }
                }

                nodes.fj57();
            }
        }

        /// <summary>
        /// Shifts all nodes by the anchor's movement reversed. Example: anchor moved from (10,10)
        /// to (25,0) gives a shift of (−15,10).
        /// </summary>
        private void RestoreAnchor(LqyC graph, fhpl oldCenter)
        {
            if (anchorNode != null && oldCenter != null)
            {
                fhpl newCenter = graph.JjK9(anchorNode);
                if (newCenter.Y != oldCenter.Y || newCenter.X != oldCenter.X)
                {
                    double dx = - (newCenter.X - oldCenter.X);
                    double dy = - (newCenter.Y - oldCenter.Y);
                    VlAI.clVP(graph, graph.Vjbm(), dx, dy);
                }
            }
        }

        /// <summary>
        /// Clusters the whole graph with oqtb but buckets only the given nodes, renumbering cluster
        /// ids from 0 in sorted order. Example: ids 7, 3, 7 become 0 for the 3 and 1 for both 7s,
        /// giving two lists.
        /// </summary>
        private static Cqsf[] ClusterNodes(zaldaNia.Algorithms.Graph graph, Cqsf nodes)
        {
            if (nodes == null || nodes.kqOp())
            {
                return new Cqsf[0];
            }
            NqCc clusterIds = graph.IjbT();
            zaldaNia.Algorithms.Groups.oqtb(graph, clusterIds, false, 1, graph.yAmf(), null);
            rAp6[] sorted = nodes.Mqs4();
            Mqfm.a(sorted, aA0I.IA0S(clusterIds));
            int currentId = clusterIds.GetInt(sorted[0]);
            int clusterIndex = 0;
            for (int index = 0; index < sorted.Length; index++)
            {
                rAp6 node = sorted[index];
                int id = clusterIds.GetInt(node);
                if (id != currentId)
                {
                    currentId = id;
                    clusterIndex++;
                }
                clusterIds.SetInt(node, clusterIndex);
            }

            Cqsf[] result = new Cqsf[clusterIndex + 1];
            for (int index = 0; index < result.Length; index++)
            {
                result[index] = new Cqsf();
            }

            for (int index = 0; index < sorted.Length; index++)
            {
                rAp6 node = sorted[index];
                result[clusterIds.GetInt(node)].Add(node);
            }

            graph.Djb6(clusterIds);
            return result;
        }

        private static void OnLayoutStarted(long time)
        {
        }

        /// <summary>
        /// True only for edges with neither endpoint marked in xAnp and not marked in HAnU; these
        /// keep their drawing and inform orientation detection.
        /// </summary>
        private sealed class FixedEdgeFilter : DataProviderBase
        {
            private readonly IDataProvider affectedNodes;
            private readonly IDataProvider affectedEdges;

            public FixedEdgeFilter(IDataProvider affectedNodes, IDataProvider affectedEdges)
            {
                this.affectedNodes = affectedNodes;
                this.affectedEdges = affectedEdges;
            }

            public override bool GetBool(object item)
            {
                zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) item;
                if (affectedNodes != null)
                {
                    if (affectedNodes.GetBool(edge.Source)) return false;
                    if (affectedNodes.GetBool(edge.Target)) return false;
                }
                if (affectedEdges != null && affectedEdges.GetBool(edge)) return false;

                return true;
            }
        }

        /// <summary>
        /// Runs the partial layout through fjdH inside the zAM9 stage, which was given this
        /// layouter as its core.
        /// </summary>
        private sealed class OrientationStage : zAM9
        {
            private readonly wAnP owner;

            public OrientationStage(wAnP owner, wAnP coreLayout)
                : base(coreLayout)
            {
                this.owner = owner;
            }

            protected override void Yji9(LqyC graph)
            {
                owner.fjdH(graph);
            }
        }

        /// <summary>
        /// Key for the customized assignment: two keys are equal when both the parent and the
        /// component id are equal, with null equal only to null.
        /// </summary>
        private class ComponentKey
        {
            private readonly object parent;
            private readonly object componentId;
            private readonly wAnP owner;

            internal ComponentKey(wAnP owner, object parent, object componentId)
            {
                this.owner = owner;
                this.parent = parent;
                this.componentId = componentId;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(this, obj)) return true;
                if (obj == null)
                {
                    return false;
                }

                if (GetType() != obj.GetType())
                {
                    return false;
                }

                wAnP.ComponentKey other = (wAnP.ComponentKey) obj;
                if (componentId == null)
                {
                    if (other.componentId != null)
                    {
                        return false;
                    }
                }
                else if (!componentId.Equals(other.componentId))
                {
                    return false;
                }

                if (parent == null)
                {
                    if (other.parent != null)
                    {
                        return false;
                    }
                }
                else if (!parent.Equals(other.parent))
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Example: parent hash 2 and id hash 5 give 31 × 2 + 5 = 67; nulls count as 0.
            /// </summary>
            public override int GetHashCode()
            {
                int hash = parent != null ? parent.GetHashCode() : 0;
                hash = 31 * hash + (componentId != null ? componentId.GetHashCode() : 0);
                return hash;
            }
        }

        /// <summary>
        /// Marks exactly the nodes that component.a accepts, for dl7s to treat as the component.
        /// </summary>
        private sealed class ComponentNodeFilter : DataProviderBase
        {
            private readonly kVHG component;

            public ComponentNodeFilter(kVHG component)
            {
                this.component = component;
            }

            public override bool GetBool(object item)
            {
                return component.a((rAp6) item);
            }
        }

        /// <summary>
        /// Distance for clustering fixed nodes: GjNp between the two nodes' bounds.
        /// </summary>
        private sealed class NodeDistance : zaldaNia.Algorithms.Groups.Nqto
        {
            private readonly LqyC graph;

            public NodeDistance(LqyC graph)
            {
                this.graph = graph;
            }

            public double kjef(rAp6 first, rAp6 second)
            {
                return graph.QjaU(first).GjNp(graph.QjaU(second));
            }
        }

        /// <summary>
        /// Orders constraint-graph nodes by the numbers khjP.Bhjj assigns, indexed by mApJ();
        /// construction throws on a cyclic graph.
        /// </summary>
        internal class RlcM : System.Collections.Generic.IComparer<object>
        {
            internal int[] zlcN;

            internal RlcM(zaldaNia.Algorithms.Graph graph)
            {
                if (ihRE.UhR2(graph)) { throw new System.Exception("Found cycle in constraint graph!"); }
                zlcN = new int[graph.qAm8()];
                khjP.Bhjj(graph, zlcN);
            }

            public virtual int Compare(object first, object second)
            {
                rAp6 firstNode = (rAp6) first;
                rAp6 secondNode = (rAp6) second;
                return aA0I.a(zlcN[firstNode.mApJ()], zlcN[secondNode.mApJ()]);
            }
        }

        /// <summary>
        /// Queue over component representatives that honours the constraint graph: a representative
        /// can be taken only once its start node has YAp5() equal to 0. Taking it deletes that
        /// start node.
        /// </summary>
        internal class ilc7 : lqnD
        {
            private LqyC graph;
            private zaldaNia.Algorithms.Graph constraintGraph;
            private Cqsf candidates;
            private NqCc priorities;
            private NqCc startNodes;
            private Cqsf constraintNodes;

            internal ilc7(LqyC graph, zaldaNia.Algorithms.Graph constraintGraph, NqCc startNodes, Cqsf constraintNodes)
            {
                this.graph = graph;
                this.constraintGraph = constraintGraph;
                this.startNodes = startNodes;
                candidates = new Cqsf();
                priorities = uhOT.chOk();
                this.constraintNodes = constraintNodes;
                // The constraint nodes are sorted once here with RlcM; du walks them in this
                // order.
                constraintNodes.iqOg(new wAnP.RlcM(constraintGraph));
            }

            public virtual bool dr()
            {
                return candidates.kqOp();
            }

            public virtual bool vjn8(rAp6 node)
            {
                return candidates.Contains(node);
            }

            public virtual void BjnI(rAp6 node, int priority)
            {
                candidates.Add(node);
                priorities.SetInt(node, priority);
            }

            /// <summary>
            /// First deletes every listed constraint node with YAp5() equal to 0, then returns the
            /// eligible candidate with the lowest priority, preferring a larger rjam × Cjap on
            /// ties. It throws if no candidate is eligible.
            /// </summary>
            public virtual rAp6 du()
            {
                if (dr())
                {
                    return null;
                }

                gqJh constraints = constraintNodes.iqsw();
                while (constraints.vj5N())
                {
                    rAp6 constraintNode = constraints.qjnJ;
                    if (constraintNode.YAp5() == 0)
                    {
                        constraintNodes.GqON(constraints);
                        constraintGraph.ejbq(constraintNode);
                    }
                    constraints.fj57();
                }

                int bestPriority = Int32.MaxValue;
                rAp6 best = null;
                double bestArea = 0.0d;
                gqJh cursor = candidates.iqsw();
                while (cursor.vj5N())
                {
                    rAp6 node = cursor.qjnJ;
                    double area = graph.rjam(node) * graph.Cjap(node);
                    int priority = BjnZ(node);
                    rAp6 startNode = (rAp6)startNodes.Get(node);
                    if (startNode == null || startNode.YAp5() == 0)
                    {
                        if (bestPriority > priority || (bestPriority == priority && area > bestArea))
                        {
                            bestPriority = priority;
                            best = node;
                            bestArea = area;
                        }
                    }
                    cursor.fj57();
                }

                if (best == null) throw new System.Exception("Found no valid element!");

                return best;
            }

            /// <summary>
            /// Removes the chosen node from the candidates and deletes its start node from the
            /// constraint graph, which can make other candidates eligible.
            /// </summary>
            public virtual rAp6 ojnw()
            {
                rAp6 node = du();
                candidates.Remove(node);
                rAp6 startNode = (rAp6)startNodes.Get(node);
                constraintGraph.ejbq(startNode);
                return node;
            }

            /// <summary>
            /// Changes only the stored value; the node's membership is unchanged.
            /// </summary>
            public virtual void Yjnf(rAp6 node, int priority)
            {
                priorities.SetInt(node, priority);
            }

            /// <summary>
            /// Empties the candidates and starts a new priority map; fjny does the same.
            /// </summary>
            public virtual void ljnD()
            {
                candidates.Clear();
                priorities = uhOT.chOk();
            }

            public virtual int BjnZ(rAp6 node)
            {
                return priorities.GetInt(node);
            }

            public virtual void fjny()
            {
                ljnD();
            }
        }

        /// <summary>
        /// Reverses the aA0I.a order of the two ints, so a larger priority sorts first whenever
        /// aA0I.a ranks smaller values first.
        /// </summary>
        private sealed class PriorityComparer : System.Collections.Generic.IComparer<object>
        {
            private readonly IDataProvider priorities;

            public PriorityComparer(IDataProvider priorities)
            {
                this.priorities = priorities;
            }

            public int Compare(object first, object second)
            {
                return -aA0I.a(priorities.GetInt(first), priorities.GetInt(second));
            }
        }

        /// <summary>
        /// Compares the two stored doubles with aA0I.uA6H; missing entries are read through
        /// GetDouble like any other.
        /// </summary>
        private sealed class ValueComparer : System.Collections.Generic.IComparer<object>
        {
            private readonly NqCc values;

            public ValueComparer(NqCc values)
            {
                this.values = values;
            }

            public int Compare(object first, object second)
            {
                double firstValue = values.GetDouble(first);
                double secondValue = values.GetDouble(second);
                return aA0I.uA6H(firstValue, secondValue);
            }
        }
    }
}
