/*
 * Reduces a graph to a spanning tree, runs the inherited Yji9 step on that reduced graph, and then
 * restores the edges it set aside and routes and labels them separately. ApplyLayout drives the
 * whole sequence. It first sets aside edges marked under NonTreeEdgesDpKey, adds edges linking
 * components inside groups, and takes group nodes out. FindNonTreeEdges then picks the edges
 * outside a spanning tree. After Yji9, the set-aside edges come back and go to RouteNonTreeEdges,
 * which may bundle them, and to LabelNonTreeEdges. The reducedGraphIsNoTree field carries a result
 * from ApplyLayout into RouteNonTreeEdges, so routing is only meaningful inside an ApplyLayout
 * call.
 */
namespace qAP9
{
    public class TreeReductionStage : nAvr
    {
        /// <summary>
        /// Optional router for non-tree edges; when it is null and bundling is not used,
        /// RouteNonTreeEdges does nothing.
        /// </summary>
        private jAYF nonTreeEdgeRouter;
        /// <summary>
        /// Key under which a map of the edges to route is registered on the graph while the router
        /// runs; the previous registration is put back afterwards.
        /// </summary>
        private object nonTreeEdgeSelectionKey;
        private jAYF nonTreeEdgeLabelingAlgorithm;
        private object nonTreeEdgeLabelSelectionKey;
        private iq4j edgeBundling;
        /// <summary>
        /// Set by ApplyLayout while the non-tree edges are still out of the graph, and read by
        /// RouteNonTreeEdges to switch bundling off when the reduced graph was not a tree.
        /// </summary>
        private bool reducedGraphIsNoTree;

        public TreeReductionStage([CanBeNull] jAYF coreLayout = null) : base(coreLayout)
        {
            // EdgeBundling has no setter, so this instance lives for the stage's lifetime and
            // callers configure it in place.
            edgeBundling = new iq4j();
        }

        /// <summary>
        /// Links the roots of all components that have non-group children under groupNode by
        /// creating an edge from the first root met to each other root. It returns those edges so
        /// ApplyLayout can pass them to graph.kjbl after layout. Example: children in components 0,
        /// 1 and 1 with roots r0 and r1 give one edge r0→r1. The second component-1 child then
        /// finds r0 and adds nothing.
        /// </summary>
        private static Phhn ConnectComponentRoots(rAp6 groupNode, klQi grouping, IDataProvider componentIds, rAp6[] componentRoots)
        {
            Phhn addedEdges = new Phhn();
            zaldaNia.Algorithms.Graph graph = grouping.XjKM;
            rAp6 firstRoot = null;
            gqJh children = grouping.wYUa(groupNode).iqsw();
            while (children.vj5N())
            {
                rAp6 child = children.qjnJ;
                // Children passing vYUD are skipped, the same test CollectGroupNodes uses for
                // group nodes.
                if (!grouping.vYUD(child))
                {
                    int component = componentIds.GetInt(child);
                    rAp6 root = componentRoots[component];
                    if (firstRoot == null)
                    {
                        firstRoot = root;
                    }
                    else if (root != firstRoot)
                    {
                        addedEdges.Add(graph.fjbV(firstRoot, root));
                        // Rewriting the shared array stops later children, and later group nodes,
                        // from linking this component a second time.
                        componentRoots[component] = firstRoot;
                    }
                }
                children.fj57();
            }
            return addedEdges;
        }

        private Phhn ConnectGroupedComponents(LqyC graph)
        {
            Phhn addedEdges = new Phhn();
            // Runs only when grouping data exists and AhRC.khRs is false; otherwise no edges are
            // added.
            if (klQi.LlQM(graph) && !AhRC.khRs(graph))
            {
                NqCc componentIds = uhOT.chOk();
                int componentCount = AhRC.qhRt(graph, componentIds);
                rAp6[] componentRoots = new rAp6[componentCount];
                GhOA componentHider = new GhOA(graph, componentIds);
                // Each component is isolated in turn via OY6v so that FindRoot picks a root within
                // that component alone; xY6i undoes this before grouping is read.
                for (int i = 0; i < componentCount; i++)
                {
                    componentHider.OY6v(i);
                    componentRoots[i] = FindRoot(graph);
                }
                componentHider.xY6i();
                klQi grouping = new klQi(graph);
                // Only the direct children of kYUL are examined, so nested group nodes are not
                // visited here.
                gqJh children = grouping.aYUs(grouping.kYUL).iqsw();
                while (children.vj5N())
                {
                    rAp6 child = children.qjnJ;
                    if (grouping.vYUD(child))
                    {
                        addedEdges.sqOo(ConnectComponentRoots(child, grouping, componentIds, componentRoots));
                    }
                    children.fj57();
                }
                grouping.TjeK();
            }
            return addedEdges;
        }

        /// <summary>
        /// Picks ahuU.vhui's node when ahuU.vhuB accepts the graph and falls back to graph.aApH
        /// otherwise. With MultiParentAllowed, AAU8.a first applies changes through the hider, and
        /// xY6i undoes them before the root is returned.
        /// </summary>
        private rAp6 FindRoot(LqyC graph)
        {
            chOO hider = new chOO(graph);
            if (MultiParentAllowed)
                AAU8.a(graph, hider, null);
            rAp6 root;
            if (ahuU.vhuB(graph))
                root = ahuU.vhui(graph);
            else
                root = graph.aApH;
            hider.xY6i();
            return root;
        }

        public override void ApplyLayout([NotNull] LqyC graph)
        {
            // Edges marked true under this key are passed to xjbP now and to Ajbj after layout,
            // and they also join the non-tree edges that are routed and labeled.
            IDataProvider nonTreeEdgeMarks = graph.ijb7(NonTreeEdgesDpKey);
            Phhn hiddenEdges = new Phhn();
            if (nonTreeEdgeMarks != null)
            {
                fqJR edges = graph.Cjbp();
                while (edges.vj5N())
                {
                    if (nonTreeEdgeMarks.GetBool(edges.SjnK))
                    {
                        graph.xjbP(edges.SjnK);
                        hiddenEdges.Add(edges.SjnK);
                    }
                    edges.fj57();
                }
            }
            // The order matters: connecting edges and group-node removal come before the spanning
            // tree is chosen, so the tree spans the reduced graph.
            Phhn addedEdges = ConnectGroupedComponents(graph);
            Cqsf groupNodes = CollectGroupNodes(graph);
            chOO groupNodeHider = null;
            if (!groupNodes.kqOp())
            {
                groupNodeHider = new chOO(graph);
                groupNodeHider.xjbP(groupNodes);
            }
            // The returned edges are handed to graph.kjbl after the tree test below, the same call
            // used for the edges ConnectGroupedComponents created.
            Phhn removedEdges = AhRC.UhRL(graph);
            bool multiParentAllowed = MultiParentAllowed;
            Phhn nonTreeEdges = FindNonTreeEdges(graph, multiParentAllowed);
            chOO nonTreeEdgeHider = new chOO(graph);
            nonTreeEdgeHider.xjbP(nonTreeEdges);
            // Must be computed while the non-tree edges are still out; RouteNonTreeEdges reads it.
            reducedGraphIsNoTree = !ahuU.vhuB(graph);
            fqJR removed = removedEdges.thhs();
            while (removed.vj5N())
            {
                graph.kjbl(removed.SjnK);
                removed.fj57();
            }
            // Group nodes return for Yji9, but every edge at them is treated as a non-tree edge
            // and kept out through the same hider.
            if (groupNodeHider != null)
            {
                groupNodeHider.xY6i();
                gqJh groups = groupNodes.iqsw();
                while (groups.vj5N())
                {
                    fqJR groupEdges = groups.qjnJ.QApv();
                    while (groupEdges.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = groupEdges.SjnK;
                        nonTreeEdges.Add(edge);
                        nonTreeEdgeHider.xjbP(edge);
                        groupEdges.fj57();
                    }
                    groups.fj57();
                }
            }
            // Everything collected in nonTreeEdges so far is restored right after Yji9, before the
            // routing step.
            Yji9(graph);
            nonTreeEdgeHider.XY6N(nonTreeEdges);
            fqJR hidden = hiddenEdges.thhs();
            while (hidden.vj5N())
            {
                graph.Ajbj(hidden.SjnK);
                hidden.fj57();
            }
            fqJR added = addedEdges.thhs();
            while (added.vj5N())
            {
                graph.kjbl(added.SjnK);
                added.fj57();
            }
            // From here on the NonTreeEdgesDpKey edges count as non-tree, so they are marked,
            // routed and labeled too; with nothing in the set the method ends.
            nonTreeEdges.sqOo(hiddenEdges);
            if (nonTreeEdges.kqOp())
                return;
            IDataAcceptor selection = null;
            // The selection provider is written only when the key's registered provider can accept
            // values, so the caller sees which edges were treated as non-tree.
            if (nonTreeEdgeSelectionKey != null && graph.ijb7(nonTreeEdgeSelectionKey) is IDataAcceptor)
            {
                selection = (IDataAcceptor)graph.ijb7(nonTreeEdgeSelectionKey);
            }
            XqXT nonTreeEdgeMap = graph.Cjb0();
            fqJR nonTree = nonTreeEdges.thhs();
            while (nonTree.vj5N())
            {
                nonTreeEdgeMap.SetBool(nonTree.SjnK, true);
                if (selection != null)
                    selection.SetBool(nonTree.SjnK, true);
                nonTree.fj57();
            }
            RouteNonTreeEdges(graph, nonTreeEdgeMap);
            LabelNonTreeEdges(graph, nonTreeEdges);
            // The temporary map is released only after routing and labeling have used it.
            graph.Fjbv(nonTreeEdgeMap);
        }

        /// <summary>
        /// Returns the nodes that pass vYUD and have at least one child; group nodes with no
        /// children stay in the graph.
        /// </summary>
        private static Cqsf CollectGroupNodes(LqyC graph)
        {
            Cqsf groupNodes = new Cqsf();
            if (klQi.LlQM(graph))
            {
                klQi grouping = new klQi(graph);
                gqJh nodes = graph.Vjbm();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    if (grouping.vYUD(node) && !grouping.aYUs(node).kqOp())
                    {
                        groupNodes.Add(node);
                    }
                    nodes.fj57();
                }
                grouping.TjeK();
            }
            return groupNodes;
        }

        protected virtual void RouteNonTreeEdges([NotNull] LqyC graph, [NotNull] XqXT nonTreeEdgeMap)
        {
            // Bundling needs at least two bundled non-tree edges and a reduced graph that was a
            // tree. Example: two bundled edges with reducedGraphIsNoTree true yields false.
            bool useBundling = CountBundledNonTreeEdges(graph, EdgeBundling, nonTreeEdgeMap) > 1 && !reducedGraphIsNoTree;
            if (nonTreeEdgeRouter == null && !useBundling)
                return;
            IDataProvider previousSelection = null;
            if (useBundling)
            {
                // The provider already registered under pA07 is saved so the temporary bundling
                // registration can be undone below.
                IDataProvider previousBundling = graph.ijb7(fA00.pA07);
                graph.ujeh(fA00.pA07, Jh3E.oh3x(EdgeBundling));
                fA00 bundler = new fA00();
                bundler.a(nonTreeEdgeMap);
                bundler.ApplyLayout(graph);
                XqXT unbundledEdges = uhOT.ahOd();
                fqJR edges = graph.Cjbp();
                while (edges.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    // Edges passing gAy7, and non-tree edges whose descriptor's xjDG is false, are
                    // left to the router; the other non-tree edges were handled by the bundler.
                    if (edge.gAy7() || (nonTreeEdgeMap.GetBool(edge) && !GetBundleDescriptor(graph, edge).xjDG()))
                        unbundledEdges.SetBool(edge, true);
                    edges.fj57();
                }
                if (nonTreeEdgeSelectionKey != null)
                {
                    previousSelection = graph.ijb7(nonTreeEdgeSelectionKey);
                    graph.ujeh(nonTreeEdgeSelectionKey, unbundledEdges);
                }
                if (nonTreeEdgeRouter != null)
                {
                    // The built-in router reads its edge set from this field rather than from the
                    // selection key, so it is set directly.
                    if (nonTreeEdgeRouter is StraightLineEdgeRouter)
                    {
                        ((StraightLineEdgeRouter)nonTreeEdgeRouter).selectedEdges = unbundledEdges;
                    }
                    nonTreeEdgeRouter.ApplyLayout(graph);
                }
                graph.Ijbk(fA00.pA07);
                if (previousBundling != null)
                {
                    graph.ujeh(fA00.pA07, previousBundling);
                }
            }
            else
            {
                if (nonTreeEdgeSelectionKey != null)
                {
                    previousSelection = graph.ijb7(nonTreeEdgeSelectionKey);
                    graph.ujeh(nonTreeEdgeSelectionKey, nonTreeEdgeMap);
                }
                if (nonTreeEdgeRouter is StraightLineEdgeRouter)
                {
                    ((StraightLineEdgeRouter)nonTreeEdgeRouter).selectedEdges = nonTreeEdgeMap;
                }
                // The early return guarantees a router here, since this branch runs only without
                // bundling.
                nonTreeEdgeRouter.ApplyLayout(graph);
            }
            // Runs in both branches to clear the temporary selection before the caller's provider
            // is put back.
            graph.Ijbk(nonTreeEdgeSelectionKey);
            if (previousSelection != null)
            {
                graph.ujeh(nonTreeEdgeSelectionKey, previousSelection);
            }
        }

        private void LabelNonTreeEdges(LqyC graph, Phhn nonTreeEdges)
        {
            if (nonTreeEdgeLabelingAlgorithm == null)
                return;
            // Collects every label of every non-tree edge; the labeling algorithm runs only if at
            // least one label exists.
            CAMh selectedLabels = uhOT.ehOg();
            bool hasLabels = false;
            fqJR edges = nonTreeEdges.thhs();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                PAYe[] labels = graph.tj2G(edge);
                for (int i = 0; i < labels.Length; ++i)
                {
                    selectedLabels.SetBool(labels[i], true);
                    hasLabels = true;
                }
                edges.fj57();
            }
            if (!hasLabels)
                return;
            IDataProvider previousSelection = null;
            if (nonTreeEdgeLabelSelectionKey != null)
            {
                previousSelection = graph.ijb7(nonTreeEdgeLabelSelectionKey);
                graph.ujeh(nonTreeEdgeLabelSelectionKey, selectedLabels);
            }
            nonTreeEdgeLabelingAlgorithm.ApplyLayout(graph);
            IDataProvider labelParameters = graph.ijb7(DlAc.flAd);
            // Label parameters are refreshed only when the graph carries a provider under
            // DlAc.flAd.
            if (labelParameters != null)
                UpdateLabelParameters(graph, nonTreeEdges, labelParameters);
            graph.Ijbk(nonTreeEdgeLabelSelectionKey);
            if (previousSelection != null)
            {
                graph.ujeh(nonTreeEdgeLabelSelectionKey, previousSelection);
            }
        }

        /// <summary>
        /// For each non-tree edge whose parameter array has one entry per label, recomputes every
        /// entry through the label's hjez.HjEM, using the edge layout and both end-node layouts.
        /// Edges with a different array length are left unchanged.
        /// </summary>
        private static void UpdateLabelParameters(LqyC graph, Phhn nonTreeEdges, IDataProvider labelParameters)
        {
            fqJR edges = nonTreeEdges.thhs();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                PAYe[] labels = graph.tj2G(edge);
                if (labels != null && labels.Length != 0)
                {
                    YlAN[] parameters = (YlAN[])labelParameters.Get(edge);
                    if (parameters.Length == labels.Length)
                    {
                        RAY7 edgeLayout = graph.Pj2h(edge);
                        eAYX sourceLayout = graph.yj2l(edge.Source), targetLayout = graph.yj2l(edge.Target);
                        for (int k = 0; k < labels.Length; ++k)
                        {
                            nhmK parameter = labels[k].hjez.HjEM(labels[k].CjeS.lj5o, edgeLayout, sourceLayout, targetLayout, labels[k].djeQ);
                            parameters[k].zj8T = parameter;
                        }
                    }
                }
                edges.fj57();
            }
        }

        /// <summary>
        /// Read by FindRoot and FindNonTreeEdges to decide whether AAU8.a is applied first.
        /// </summary>
        public virtual bool MultiParentAllowed { get; set; }

        [CanBeNull]
        public virtual jAYF NonTreeEdgeRouter
        {
            get { return nonTreeEdgeRouter; }
            set { nonTreeEdgeRouter = value; }
        }

        [CanBeNull]
        public virtual object NonTreeEdgeSelectionKey
        {
            get { return nonTreeEdgeSelectionKey; }
            set { nonTreeEdgeSelectionKey = value; }
        }

        [CanBeNull]
        public virtual jAYF NonTreeEdgeLabelingAlgorithm
        {
            get { return nonTreeEdgeLabelingAlgorithm; }
            set { nonTreeEdgeLabelingAlgorithm = value; }
        }

        [CanBeNull]
        public virtual object NonTreeEdgeLabelSelectionKey
        {
            get { return nonTreeEdgeLabelSelectionKey; }
            set { nonTreeEdgeLabelSelectionKey = value; }
        }

        [NotNull]
        public virtual jAYF CreateStraightLineEdgeRouter()
        {
            return new StraightLineEdgeRouter();
        }

        /// <summary>
        /// True when either end node has a non-null value in marks.
        /// </summary>
        private static bool IsAdjacentToMarkedNode(zaldaNia.Algorithms.Edge edge, IDataProvider marks)
        {
            return marks.Get(edge.Source) != null || marks.Get(edge.Target) != null;
        }

        /// <summary>
        /// Returns all edges minus a spanning tree. With multiple parents allowed, a minimum tree
        /// is taken under costs that favour edges at marked nodes. If any leftover edge still
        /// touches a marked node, the method falls back to a uniform spanning tree. The fallback
        /// call passes false, so recursion stops after one level.
        /// </summary>
        private static Phhn FindNonTreeEdges(LqyC graph, bool multiParentAllowed)
        {
            if (multiParentAllowed)
            {
                chOO hider = new chOO(graph);
                NqCc markedNodes = uhOT.chOk();
                AAU8.a(graph, hider, markedNodes);
                Phhn treeEdges = ohYo.Minimum(graph, new MarkedNodeEdgeCosts(markedNodes));
                // The edge list is read while the hider's changes are applied, before xY6i undoes
                // them.
                Phhn nonTreeEdges = new Phhn(graph.Cjbp());
                nonTreeEdges.pqOb(treeEdges);
                bool valid = true;
                fqJR edges = nonTreeEdges.thhs();
                while (edges.vj5N())
                {
                    if (IsAdjacentToMarkedNode(edges.SjnK, markedNodes))
                    {
                        valid = false;
                        break;
                    }
                    edges.fj57();
                }
                hider.xY6i();
                if (!valid)
                    return FindNonTreeEdges(graph, false);
                return nonTreeEdges;
            }
            Phhn spanningTree = ohYo.Uniform(graph);
            Phhn result = new Phhn(graph.Cjbp());
            result.pqOb(spanningTree);
            return result;
        }

        /// <summary>
        /// Returns 0 unless at least two non-tree edges exist. Each non-tree edge then counts by
        /// its own descriptor, or by the default XjDU when it has none. Example: three non-tree
        /// edges, one descriptor false and two without one under a default xjDG of true, give 2.
        /// Without any descriptor provider, the result is graph.vAmy() or 0, decided by the default
        /// alone.
        /// </summary>
        private static int CountBundledNonTreeEdges(LqyC graph, iq4j bundling, XqXT nonTreeEdgeMap)
        {
            IDataProvider descriptors = graph.ijb7(iq4j.Yq4Y);
            int nonTreeEdgeCount = 0;
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                if (nonTreeEdgeMap.GetBool(edges.SjnK))
                    nonTreeEdgeCount++;
                edges.fj57();
            }
            if (nonTreeEdgeCount <= 1)
                return 0;
            if (descriptors == null)
                return bundling.XjDU.xjDG() ? graph.vAmy() : 0;
            int bundledCount = 0;
            edges = graph.Cjbp();
            while (edges.vj5N())
            {
                object descriptor = descriptors.Get(edges.SjnK);
                if (nonTreeEdgeMap.GetBool(edges.SjnK))
                {
                    bool bundled = descriptor != null ? ((Lq4h)descriptor).xjDG() : bundling.XjDU.xjDG();
                    if (bundled)
                        bundledCount++;
                }
                edges.fj57();
            }
            return bundledCount;
        }

        /// <summary>
        /// Falls back to a new Lq4h built from the stage's default XjDU when the edge has no
        /// descriptor.
        /// </summary>
        private Lq4h GetBundleDescriptor(LqyC graph, zaldaNia.Algorithms.Edge edge)
        {
            IDataProvider descriptors = graph.ijb7(iq4j.Yq4Y);
            if (descriptors != null)
            {
                object descriptor = descriptors.Get(edge);
                if (descriptor != null)
                    return (Lq4h)descriptor;
            }
            return new Lq4h(edgeBundling.XjDU);
        }

        [NotNull]
        public virtual iq4j EdgeBundling
        {
            get { return edgeBundling; }
        }

        [NotNull]
        public static readonly phhg<bool> NonTreeEdgesDpKey = new phhg<bool>(typeof(TreeReductionStage), "TreeReductionStage", "NonTreeEdgesDpKey");

        /// <summary>
        /// Applies VlAI.KlVH to each edge selected in selectedEdges, and does nothing while no
        /// selection is set.
        /// </summary>
        internal class StraightLineEdgeRouter : jAYF
        {
            internal IDataProvider selectedEdges;

            public virtual void ApplyLayout(LqyC graph)
            {
                if (selectedEdges != null)
                {
                    fqJR edges = graph.Cjbp();
                    while (edges.vj5N())
                    {
                        if (selectedEdges.GetBool(edges.SjnK))
                            VlAI.KlVH(graph, edges.SjnK, true);
                        edges.fj57();
                    }
                }
            }
        }

        /// <summary>
        /// Gives cost 1 to edges touching a marked node and 10 to all others, so a minimum spanning
        /// tree takes edges at marked nodes first.
        /// </summary>
        private sealed class MarkedNodeEdgeCosts : DataProviderBase
        {
            private readonly NqCc markedNodes;

            public MarkedNodeEdgeCosts(NqCc markedNodes)
            {
                this.markedNodes = markedNodes;
            }

            public override double GetDouble(object edge)
            {
                return IsAdjacentToMarkedNode((zaldaNia.Algorithms.Edge)edge, markedNodes) ? 1 : 10;
            }
        }
    }
}
