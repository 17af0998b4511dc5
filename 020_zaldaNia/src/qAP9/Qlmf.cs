using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
    public class Qlmf : nAvr
    {
        /// <summary>
        /// Key for a per-group partition grid. When a provider is present, the grid for the group
        /// being laid out is published under TlzK.Mlzs during that group's run, and MoveContent
        /// shifts its rows and columns along with the group's content.
        /// </summary>
        [NotNull]
        public static readonly ThhK<TlzK> nlmS = new ThhK<TlzK>(typeof(Qlmf), "RecursiveGroupLayout", "GroupNodePartitionGridDpKey");

        /// <summary>
        /// Key mapping a group node to the layout for its content. With a provider registered, only
        /// groups it maps to a non-null layout are laid out on their own; other groups are placed
        /// together with their parent level. ApplyLayout removes this key while it runs and
        /// registers the same provider again at the end.
        /// </summary>
        [NotNull]
        public static readonly ThhK<jAYF> rlm4 = new ThhK<jAYF>(typeof(Qlmf), "RecursiveGroupLayout", "GroupNodeLayoutDpKey");

        /// <summary>
        /// Layout whose ApplyLayout does nothing. Mapping a group to it under rlm4 makes the group
        /// count as laid out separately, so it gets isolated and sized, while its content is not
        /// moved by any layout of its own.
        /// </summary>
        [NotNull]
        public static readonly jAYF WlpH = new EmptyLayout();

        [NotNull]
        public static readonly phhg<object> BlmQ = new phhg<object>(typeof(Qlmf), "RecursiveGroupLayout", "SourceSplitIdDpKey");

        [NotNull]
        public static readonly phhg<object> Clmz = new phhg<object>(typeof(Qlmf), "RecursiveGroupLayout", "TargetSplitIdDpKey");

        /// <summary>
        /// Graph of the current ApplyLayout call; every private helper reads and writes through it,
        /// so the helpers only make sense during that call.
        /// </summary>
        private LqyC layoutGraph;

        /// <summary>
        /// Per group, the box position taken right after the group's own content layout. GetOffset
        /// subtracts it from the current position to tell how far outer levels have moved the group
        /// since, and MoveContent clears each entry once it has used it.
        /// </summary>
        private NqCc groupOffsets;

        /// <summary>
        /// Edges whose bends MoveContent has already shifted, so an edge reached from both of its
        /// ends, or from a group and one of its members, is shifted only once.
        /// </summary>
        private XqXT movedEdges;

        /// <summary>
        /// Per node, a BorderCrossings listing where routed edge paths crossed each side of the
        /// node, as points relative to the node center; RestoreInterEdges fills it and the
        /// Create*Candidates methods read it.
        /// </summary>
        private NqCc crossingsBySide;

        /// <summary>
        /// When true, GetCandidates generates side candidates for a redirected edge end that has no
        /// initial candidates; when false such an end returns null and is counted as missing.
        /// </summary>
        private bool createPortCandidates;

        /// <summary>
        /// Provider found under rlm4 when ApplyLayout starts, or null. Null makes every group a
        /// separately laid out one using fjMc.
        /// </summary>
        private IDataProvider groupLayouts;

        private bool useSketch;

        private jAYF interEdgeRouter;

        /// <summary>
        /// Key under which the set of inter edges is marked while the inter-edge router runs;
        /// starts as ElHJ.FlHt and the setter rejects null.
        /// </summary>
        private object interEdgesKey;

        /// <summary>
        /// Computes a group's bounds from its children after the group's content layout. When null,
        /// the group node is only unhidden and keeps its old box.
        /// </summary>
        private Hlxf groupBoundsCalculator;

        /// <summary>
        /// Built in ApplyLayout from the graph and the hierarchy and consulted by redirection,
        /// hiding, moving and inter-edge collection; it is given the rebuilt hierarchy when the
        /// first one is replaced, and BjeZ is called on it at the end.
        /// </summary>
        private pqbc groupEdgeHelper;

        /// <summary>
        /// The three grouping providers (node ids, parent ids, group flags) found on the graph
        /// before layout. They are taken off for the whole run, each level gets restricted versions
        /// from PublishGroupingData, and RestoreGroupingData registers these originals again.
        /// </summary>
        private IDataProvider savedNodeIds;

        private IDataProvider savedParentIds;

        private IDataProvider savedGroupFlags;

        /// <summary>
        /// Provider originally under TlzK.Mlzs; CleanUpGroupingData puts it back after each level
        /// that may have published a per-group grid.
        /// </summary>
        private IDataProvider savedPartitionGrid;

        private IDataProvider groupPartitionGrids;

        /// <summary>
        /// Node centers taken before any layout when useSketch is on. Before each level's layout
        /// the nodes of that level are put back at these centers, so moves done by earlier levels
        /// do not alter the drawing a later level starts from.
        /// </summary>
        private NqCc sketchCenters;

        /// <summary>
        /// Original end node of each edge that RedirectInterEdges reattached to a group node;
        /// RestoreInterEdges reattaches the edge to it. No entry means that end was not redirected.
        /// </summary>
        private IDictionary<object, object> originalSources;

        private IDictionary<object, object> originalTargets;

        /// <summary>
        /// Port points of edges whose constraints pass IsStrong, taken before any layout;
        /// RestoreFixedPorts forces them back at the end where they differ.
        /// </summary>
        private IDictionary<object, object> fixedSourcePoints;

        private IDictionary<object, object> fixedTargetPoints;

        /// <summary>
        /// Providers the caller had under the port constraint and candidate keys, read by
        /// InitializeEdgeData; ConvertPortConstraints replaces them for the run and RestorePortData
        /// puts them back.
        /// </summary>
        private IDataProvider sourcePortConstraints;

        private IDataProvider targetPortConstraints;

        private IDataProvider sourcePortCandidates;

        private IDataProvider targetPortCandidates;

        /// <summary>
        /// Per edge, the candidates computed before layout, each wrapped in its own qqOh.
        /// GetCandidates translates these into group frames, whereas entries in the *CandidateLists
        /// maps get overwritten during redirection.
        /// </summary>
        private XqXT initialSourceCandidates;

        private XqXT initialTargetCandidates;

        /// <summary>
        /// Per edge, the candidate collections registered under the candidate keys for the run;
        /// RedirectInterEdges replaces entries with translated lists for redirected ends.
        /// </summary>
        private XqXT sourceCandidateLists;

        private XqXT targetCandidateLists;

        /// <summary>
        /// Degree of every node from EApx, taken before any hiding; it sets how many side
        /// candidates are generated, so hidden edges do not lower the count.
        /// </summary>
        private NqCc nodeDegrees;

        /// <summary>
        /// One CandidateCache per node; once a side list is built for a node, every later request
        /// for that side at that node gets the same list.
        /// </summary>
        private NqCc candidateCaches;

        /// <summary>
        /// Candidate set per group built in RedirectInterEdges; registered under eqUe.wqU2 unless
        /// the caller already had a provider there.
        /// </summary>
        private NqCc nodeCandidateSets;

        /// <summary>
        /// Uses a new dVl0 as the group bounds calculator.
        /// </summary>
        public Qlmf([CanBeNull] jAYF core = null) : this(core, (Hlxf)new dVl0())
        {
        }

        /// <summary>
        /// Passes null to the base and stores core in the inherited fjMc, which lays out the top
        /// level and, when no rlm4 provider is present, every group.
        /// </summary>
        public Qlmf([CanBeNull] jAYF core, [CanBeNull] Hlxf gbc) : base(null)
        {
            interEdgesKey = zaldaNia.Algorithms.ElHJ.FlHt;
            fjMc = core;
            groupBoundsCalculator = gbc;
        }

        /// <summary>
        /// Whether node centers from the incoming drawing are put back before each level's layout.
        /// </summary>
        [SpecialName]
        public virtual bool VjKC()
        {
            return useSketch;
        }

        [SpecialName]
        public virtual void ojKr(bool g)
        {
            useSketch = g;
        }

        /// <summary>
        /// Whether port candidates are generated for redirected edge ends that have none of their
        /// own.
        /// </summary>
        [SpecialName]
        public virtual bool Sj4D()
        {
            return createPortCandidates;
        }

        [SpecialName]
        public virtual void sj48(bool g)
        {
            createPortCandidates = g;
        }

        /// <summary>
        /// When true, the default, edge port constraints are turned into candidates through nqbk.a
        /// and the constraint keys are taken off the graph for the run.
        /// </summary>
        private bool replacePortConstraints = true;

        [SpecialName]
        public virtual bool Vj4f()
        {
            return replacePortConstraints;
        }

        [SpecialName]
        public virtual void Kj4w(bool g)
        {
            replacePortConstraints = g;
        }

        /// <summary>
        /// When true, the default, every node vYUD reports on counts as a group; when false it must
        /// also pass gYU8.
        /// </summary>
        private bool includeEmptyGroups = true;

        [SpecialName]
        public virtual bool wj4y()
        {
            return includeEmptyGroups;
        }

        [SpecialName]
        public virtual void ej4S(bool g)
        {
            includeEmptyGroups = g;
        }

        /// <summary>
        /// Optional layout for edges between different layout roots. When null, Cjdq passes an
        /// inter edge to VlAI.KlVH only if one of its ports lies outside its end node's box.
        /// </summary>
        [CanBeNull]
        public virtual jAYF ijI1
        {
            get
            {
                return interEdgeRouter;
            }
            set
            {
                interEdgeRouter = value;
            }
        }

        /// <summary>
        /// Key for the inter-edge selection; the setter throws ArgumentException on null.
        /// </summary>
        [NotNull]
        public virtual object tj44
        {
            get
            {
                return interEdgesKey;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("Inter edges DpKey must not be null!");
                }
                interEdgesKey = value;
            }
        }

        /// <summary>
        /// True for every node when no rlm4 provider is present; otherwise only for nodes the
        /// provider maps to a non-null layout. Callers test IsGroup first, so only groups matter
        /// here.
        /// </summary>
        internal bool IsLaidOutSeparately(rAp6 node)
        {
            return groupLayouts == null || groupLayouts.Get(node) != null;
        }

        /// <summary>
        /// Breadth-first walk over the group's content that also descends into nested groups
        /// sharing this level's layout, while separately laid out groups stay closed since their
        /// content has its own run; each node with a stored center is moved back to it through
        /// djKu.
        /// </summary>
        private void RestoreSketchCenters(rAp6 group, klQi hierarchy)
        {
            Cqsf pending = new Cqsf(hierarchy.aYUs(group));
            while (!pending.kqOp())
            {
                rAp6 node = pending.GqsS();
                if (IsGroup(node, hierarchy) && !IsLaidOutSeparately(node))
                {
                    pending.WqOY(hierarchy.aYUs(node));
                }
                fhpl center = (fhpl)sketchCenters.Get(node);
                if (center != null)
                {
                    layoutGraph.djKu(node, center);
                }
            }
        }

        /// <summary>
        /// A node counts as a group when vYUD holds, and, if empty groups are excluded, gYU8 holds
        /// too.
        /// </summary>
        internal bool IsGroup(rAp6 node, klQi hierarchy)
        {
            if (hierarchy.vYUD(node))
            {
                if (!wj4y())
                {
                    return hierarchy.gYU8(node);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recursively labels every descendant of parent with the root of the layout run that
        /// places it: a separately laid out group starts a new root for its content, any other
        /// group passes root on. Example: top-level group A (separate) holding group B (not
        /// separate) holding node n gives A → topLevel, B → A, n → A.
        /// </summary>
        private void AssignLayoutRoots(rAp6 parent, object root, NqCc roots, klQi hierarchy)
        {
            gqJh children = hierarchy.aYUs(parent).iqsw();
            while (true)
            {
                if (!children.vj5N())
                {
                    break;
                }
                rAp6 child = children.qjnJ;
                roots.Set(child, root);
                if (IsGroup(child, hierarchy))
                {
                    if (IsLaidOutSeparately(child))
                    {
                        AssignLayoutRoots(child, child, roots, hierarchy);
                    }
                    else
                    {
                        AssignLayoutRoots(child, root, roots, hierarchy);
                    }
                }
                children.fj57();
            }
        }

        /// <summary>
        /// A null group means the top level, which gets fjMc in both branches; a group gets its
        /// mapped layout, which may be null.
        /// </summary>
        private jAYF GetGroupLayout(rAp6 group)
        {
            if (groupLayouts == null)
            {
                return fjMc;
            }
            if (group == null)
            {
                return fjMc;
            }
            return (jAYF)groupLayouts.Get(group);
        }

        /// <summary>
        /// Turns port constraints into candidates and registers per-edge candidate lists for the
        /// run. It must follow InitializeEdgeData, which saved the caller's providers that this
        /// method replaces.
        /// </summary>
        private void ConvertPortConstraints()
        {
            initialSourceCandidates = layoutGraph.Cjb0();
            initialTargetCandidates = layoutGraph.Cjb0();
            sourceCandidateLists = layoutGraph.Cjb0();
            targetCandidateLists = layoutGraph.Cjb0();
            IDataProvider sourceCandidateProvider = layoutGraph.ijb7(LllN.dllK);
            IDataProvider targetCandidateProvider = layoutGraph.ijb7(LllN.sllC);
            IDataProvider sourceConstraintProvider = layoutGraph.ijb7(Ulh1.Wlhm);
            IDataProvider targetConstraintProvider = layoutGraph.ijb7(Ulh1.Rlhp);
            fqJR edges = layoutGraph.Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                // The edge's current candidate collection from the caller's provider, possibly
                // null; the constraint conversion below receives it and returns the collection to
                // use.
                ICollection<object> sourceCandidates = nqbk.a(edge, sourceCandidateProvider);
                if (replacePortConstraints && sourceConstraintProvider != null)
                {
                    Jlly sourceConstraint = (Jlly)sourceConstraintProvider.Get(edge);
                    if (sourceConstraint != null)
                    {
                        // The final true marks the source end; the target call below passes false.
                        sourceCandidates = nqbk.a(layoutGraph, edge, sourceConstraint, sourceCandidates, true);
                    }
                }
                ICollection<object> targetCandidates = nqbk.a(edge, targetCandidateProvider);
                if (replacePortConstraints && targetConstraintProvider != null)
                {
                    Jlly targetConstraint = (Jlly)targetConstraintProvider.Get(edge);
                    if (targetConstraint != null)
                    {
                        targetCandidates = nqbk.a(layoutGraph, edge, targetConstraint, targetCandidates, false);
                    }
                }
                sourceCandidateLists.Set(edge, sourceCandidates);
                targetCandidateLists.Set(edge, targetCandidates);
                // Initial candidates are stored separately because redirection later replaces the
                // entries in the lists maps with translated lists.
                if (sourceCandidates != null)
                {
                    initialSourceCandidates.Set(edge, new qqOh((IEnumerable<object>)sourceCandidates));
                }
                if (targetCandidates != null)
                {
                    initialTargetCandidates.Set(edge, new qqOh((IEnumerable<object>)targetCandidates));
                }
                edges.fj57();
            }
            // From here to RestorePortData, the candidate keys point at this method's maps instead
            // of the caller's providers.
            layoutGraph.ujeh(LllN.dllK, sourceCandidateLists);
            layoutGraph.ujeh(LllN.sllC, targetCandidateLists);
            // Constraint keys are cleared only when the caller had set them and replacement is on,
            // the same condition under which RestorePortData registers them again.
            if (sourcePortConstraints != null && replacePortConstraints)
            {
                layoutGraph.Ijbk(Ulh1.Wlhm);
            }
            if (targetPortConstraints != null && replacePortConstraints)
            {
                layoutGraph.Ijbk(Ulh1.Rlhp);
            }
        }

        /// <summary>
        /// Undoes ConvertPortConstraints: each candidate key gets the caller's provider back or is
        /// cleared when there was none, the four edge maps are passed to Fjbv, and constraint
        /// providers are registered again under the condition they were removed.
        /// </summary>
        private void RestorePortData()
        {
            if (sourcePortCandidates == null)
            {
                layoutGraph.Ijbk(LllN.dllK);
            }
            else
            {
                layoutGraph.ujeh(LllN.dllK, sourcePortCandidates);
            }
            layoutGraph.Fjbv(sourceCandidateLists);
            if (targetPortCandidates == null)
            {
                layoutGraph.Ijbk(LllN.sllC);
            }
            else
            {
                layoutGraph.ujeh(LllN.sllC, targetPortCandidates);
            }
            layoutGraph.Fjbv(targetCandidateLists);
            if (sourcePortConstraints != null && replacePortConstraints)
            {
                layoutGraph.ujeh(Ulh1.Wlhm, sourcePortConstraints);
            }
            if (targetPortConstraints != null && replacePortConstraints)
            {
                layoutGraph.ujeh(Ulh1.Rlhp, targetPortConstraints);
            }
            layoutGraph.Fjbv(initialSourceCandidates);
            layoutGraph.Fjbv(initialTargetCandidates);
        }

        /// <summary>
        /// True when klQi.LlQM accepts the graph and at least one node is flagged under LlQv.KlQe;
        /// the scan stops at the first flagged node and returns false after the last one.
        /// </summary>
        private static bool ContainsGroups(zaldaNia.Algorithms.Graph graph)
        {
            if (klQi.LlQM(graph))
            {
                IDataProvider groupFlags = graph.ijb7(LlQv.KlQe);
                gqJh nodes = graph.Vjbm();
                while (true)
                {
                    if (nodes.vj5N())
                    {
                        if (!groupFlags.GetBool(nodes.qjnJ))
                        {
                            nodes.fj57();
                            continue;
                        }
                        break;
                    }
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs each separately laid out group, then the top level, then moves nested content by
        /// its groups' offsets, restores all stashed data and handles inter edges. Setup order
        /// matters: edge data before fixed ports and constraint conversion, crossings and caches
        /// before any redirection.
        /// </summary>
        public override void ApplyLayout([NotNull] LqyC graph)
        {
            layoutGraph = graph;
            // A graph without groups skips everything below and fjMc, if set, lays it out
            // directly.
            if (!ContainsGroups((zaldaNia.Algorithms.Graph)graph))
            {
                jAYF coreLayout = fjMc;
                if (coreLayout == null)
                {
                    return;
                }
                coreLayout.ApplyLayout(graph);
                return;
            }
            // The rlm4 provider is taken off for the run and registered again near the end.
            groupLayouts = graph.ijb7(rlm4);
            if (groupLayouts != null)
            {
                graph.Ijbk(rlm4);
            }
            // Every node gets an empty BorderCrossings before any edge is rerouted, since
            // RestoreInterEdges casts and fills these entries.
            crossingsBySide = graph.IjbT();
            gqJh allNodes = graph.Vjbm();
            while (allNodes.vj5N())
            {
                crossingsBySide.Set(allNodes.qjnJ, new BorderCrossings());
                allNodes.fj57();
            }
            klQi hierarchy = new klQi(graph);
            groupEdgeHelper = new pqbc(graph, hierarchy);
            // When groupEdgeHelper.f() returns true, the first hierarchy is passed to TjeK and a
            // new one is built from the graph and handed to the helper; every later step uses the
            // new one.
            if (groupEdgeHelper.f())
            {
                hierarchy.TjeK();
                hierarchy = new klQi(graph);
                groupEdgeHelper.a(hierarchy);
            }
            groupEdgeHelper.d();
            // Reads the caller's constraint and candidate providers; StoreFixedPorts and
            // ConvertPortConstraints below depend on them.
            InitializeEdgeData();
            groupOffsets = graph.IjbT();
            bool groupsMoved = false;
            NqCc layoutRoots = graph.IjbT();
            // A fresh object stands for the top level, so top-level nodes share a root no node can
            // equal and CollectInterEdges still tells them apart from group content.
            object topLevel = new object();
            AssignLayoutRoots(hierarchy.kYUL, topLevel, layoutRoots, hierarchy);
            GroupHider hider = new GroupHider(this, graph, hierarchy);
            sketchCenters = graph.IjbT();
            // Centers are taken before any layout has moved a node.
            if (useSketch)
            {
                StoreSketchCenters();
            }
            // Grouping keys come off here; each level later gets its own restricted grouping data
            // from PublishGroupingData.
            StashGroupingData();
            savedPartitionGrid = graph.ijb7(TlzK.Mlzs);
            groupPartitionGrids = graph.ijb7(nlmS);
            // Reads the original constraint providers, so it has to run before
            // ConvertPortConstraints takes those keys off the graph.
            StoreFixedPorts();
            ConvertPortConstraints();
            nodeDegrees = graph.IjbT();
            candidateCaches = graph.IjbT();
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                nodeDegrees.SetInt(node, node.EApx());
                candidateCaches.Set(node, new CandidateCache());
                nodes.fj57();
            }
            nodeCandidateSets = graph.IjbT();
            IDataProvider userCandidateSets = graph.ijb7(eqUe.wqU2);
            // Our candidate sets are registered only if the caller has none under this key; the
            // key is cleared again at the end in that case.
            if (userCandidateSets == null)
            {
                graph.ujeh(eqUe.wqU2, nodeCandidateSets);
            }
            movedEdges = graph.Cjb0();
            Cqsf groups = hierarchy.wYUa(hierarchy.kYUL);
            khli abortHandler = khli.shl7(graph);
            // Groups come in the order given by hierarchy.wYUa. Each separately laid out group has
            // its content isolated, laid out and the group node sized, before the enclosing level
            // later places it as a single node.
            for (HhGx cell = groups.TqOI; cell != null; cell = cell.dhG5())
            {
                rAp6 group = (rAp6)cell.AhGX;
                if (!IsGroup(group, hierarchy) || !IsLaidOutSeparately(group))
                {
                    continue;
                }
                abortHandler.nYq9();
                jAYF groupLayout = GetGroupLayout(group);
                // The group is isolated even when its layout is null, because the bounds step
                // below still needs its children visible.
                hider.Isolate(group);
                if (groupLayout != null)
                {
                    // Reattaches edges of already laid out nested groups to those group nodes so
                    // this level's layout treats them as ordinary node edges; RestoreInterEdges
                    // undoes it after the group is sized.
                    RedirectInterEdges(hierarchy);
                    if (useSketch)
                    {
                        RestoreSketchCenters(group, hierarchy);
                    }
                    // Grouping data exists only for the duration of this one layout call, so no
                    // level sees another level's group flags or grid.
                    PublishGroupingData(group, hierarchy);
                    groupLayout.ApplyLayout(graph);
                    CleanUpGroupingData();
                }
                // Unless groupEdgeHelper.b(group) holds, the group node is unhidden with Ajbj,
                // then Mjem sets its size and Hje1 its location from the calculator's bounds.
                if (!groupEdgeHelper.b(group))
                {
                    if (groupBoundsCalculator != null)
                    {
                        DqDb bounds = groupBoundsCalculator.mjMG(graph, group, hierarchy.aYUs(group));
                        graph.Ajbj(group);
                        graph.Mjem(group, bounds.Aj2A, bounds.Vj2V);
                        graph.Hje1(group, bounds.X, bounds.Y);
                    }
                    else
                    {
                        graph.Ajbj(group);
                    }
                }
                if (groupLayout != null)
                {
                    // This box position is the reference for GetOffset: how far outer levels later
                    // move the group is measured against it.
                    eAYX groupBox = graph.yj2l(group);
                    groupOffsets.Set(group, new fl0g(groupBox.X, groupBox.Y));
                    groupsMoved = true;
                    RestoreInterEdges(hierarchy);
                }
            }
            // The top level has no group node; Isolate with kYUL shows the top-level content.
            jAYF topLayout = GetGroupLayout((rAp6)null);
            hider.Isolate(hierarchy.kYUL);
            if (topLayout != null)
            {
                abortHandler.nYq9();
                RedirectInterEdges(hierarchy);
                if (useSketch)
                {
                    RestoreSketchCenters(hierarchy.kYUL, hierarchy);
                }
                PublishGroupingData(hierarchy.kYUL, hierarchy);
                topLayout.ApplyLayout(graph);
                CleanUpGroupingData();
                RestoreInterEdges(hierarchy);
            }
            // All hidden elements come back before MoveContent, which walks every level of the
            // hierarchy.
            hider.Restore();
            if (groupsMoved)
            {
                // Only needed when some group had a layout. The top call passes zero so top-level
                // nodes stay where the top layout put them, while nested content is shifted by its
                // groups' measured offsets.
                MoveContent(hierarchy, hierarchy.kYUL, 0.0, 0.0);
            }
            // Cleanup runs roughly in reverse of setup: port data, fixed port points, then
            // grouping data.
            graph.Fjbv(movedEdges);
            movedEdges = null;
            RestorePortData();
            RestoreFixedPorts();
            RestoreGroupingData();
            if (userCandidateSets == null)
            {
                graph.Ijbk(eqUe.wqU2);
            }
            // Inter edges are collected only after every edge is back on its original ends.
            Phhn interEdges = CollectInterEdges((IDataProvider)layoutRoots);
            Cjdq(graph, interEdges);
            groupEdgeHelper.Vjew();
            if (groupLayouts != null)
            {
                graph.ujeh(rlm4, groupLayouts);
            }
            // Per-run node maps are passed to Djb6 and groupOffsets is reset, so offsets from this
            // run cannot leak into GetOffset on a later call.
            graph.Djb6(sketchCenters);
            graph.Djb6(nodeDegrees);
            graph.Djb6(candidateCaches);
            graph.Djb6(nodeCandidateSets);
            graph.Djb6(layoutRoots);
            graph.Djb6(crossingsBySide);
            graph.Djb6(groupOffsets);
            groupOffsets = null;
            groupEdgeHelper.BjeZ();
            hierarchy.TjeK();
        }

        /// <summary>
        /// An edge is an inter edge when its two ends carry different layout roots, that is they
        /// were placed by different layout runs, unless groupEdgeHelper.a(edge) holds.
        /// </summary>
        private Phhn CollectInterEdges(IDataProvider roots)
        {
            Phhn interEdges = new Phhn();
            fqJR edges = layoutGraph.Cjbp();
            while (true)
            {
                if (edges.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    if (roots.Get(edge.Source) != roots.Get(edge.Target) && !groupEdgeHelper.a(edge))
                    {
                        interEdges.Add(edge);
                    }
                    edges.fj57();
                    continue;
                }
                return interEdges;
            }
        }

        /// <summary>
        /// Without a router, each inter edge whose source or target port lies outside its end
        /// node's box goes to VlAI.KlVH. With a router, the inter edges are marked under
        /// interEdgesKey, the router runs through InterEdgeRouting, and whatever provider was under
        /// the key before is put back.
        /// </summary>
        protected virtual void Cjdq([NotNull] LqyC graph, [NotNull] Phhn interEdges)
        {
            jAYF router = ijI1;
            if (router == null)
            {
                fqJR edges = interEdges.thhs();
                while (true)
                {
                    if (!edges.vj5N())
                    {
                        break;
                    }
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    eAYX sourceBox = graph.yj2l(edge.Source);
                    eAYX targetBox = graph.yj2l(edge.Target);
                    // Example: a source box at X=0, width 10 accepts a port x only when -0.1 < x <
                    // 10.1; any failing coordinate at either end sends the edge on.
                    if (!Contains(sourceBox, graph.ajbS(edge)) || !Contains(targetBox, graph.wjaN(edge)))
                    {
                        VlAI.KlVH(graph, edge, true);
                    }
                    edges.fj57();
                }
                return;
            }
            // Saved so a selection the caller had under the same key survives this routing run.
            IDataProvider previousSelection = graph.ijb7(interEdgesKey);
            XqXT selection = uhOT.ahOd();
            fqJR selected = interEdges.thhs();
            while (true)
            {
                if (selected.vj5N())
                {
                    selection.SetBool(selected.SjnK, true);
                    selected.fj57();
                    continue;
                }
                break;
            }
            graph.ujeh(interEdgesKey, selection);
            new InterEdgeRouting(router).ApplyLayout(graph);
            graph.Ijbk(interEdgesKey);
            if (previousSelection != null)
            {
                graph.ujeh(interEdgesKey, previousSelection);
            }
        }

        /// <summary>
        /// True when the point lies strictly inside the box widened by 0.1 on every side; a point
        /// exactly 0.1 outside counts as outside.
        /// </summary>
        private static bool Contains(eAYX box, fhpl point)
        {
            if (box.X - 0.1 >= point.rhp3 || box.X + box.Aj2A + 0.1 <= point.rhp3 || box.Y - 0.1 >= point.LhpO || box.Y + box.Vj2V + 0.1 <= point.LhpO)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shifts every child of group by (dx, dy) together with the bends of edges that move with
        /// it, then recurses into child groups. A child group with a recorded offset passes its own
        /// measured displacement to its content; one without passes the parent's shift on.
        /// </summary>
        private void MoveContent(klQi hierarchy, rAp6 group, double dx, double dy)
        {
            HhGx cell = hierarchy.aYUs(group).kqOD;
            while (cell != null)
            {
                rAp6 node = (rAp6)cell.AhGX;
                eAYX box = layoutGraph.yj2l(node);
                box.Hje1(box.X + dx, box.Y + dy);
                fqJR outEdges = node.QApv();
                while (outEdges.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = outEdges.SjnK;
                    if (!movedEdges.GetBool(edge))
                    {
                        rAp6 opposite = edge.jAye(node);
                        bool move;
                        // An edge moves with the node when its other end has the same parent;
                        // otherwise the gYUZ lookup of the other end under the node's parent
                        // decides, with group edges flagged by groupEdgeHelper.a compared against
                        // the node itself.
                        if (hierarchy.MYUt(opposite) == group)
                        {
                            move = true;
                        }
                        else if (groupEdgeHelper.a(edge))
                        {
                            move = hierarchy.gYUZ(opposite, hierarchy.MYUt(node)) != node;
                        }
                        else
                        {
                            move = hierarchy.gYUZ(opposite, hierarchy.MYUt(node)) != null;
                        }
                        if (move)
                        {
                            MoveBends(edge, dx, dy);
                            movedEdges.SetBool(edge, true);
                        }
                    }
                    outEdges.fj57();
                }
                // A group's entering and leaving edges move only when neither end resolves under
                // the other end's parent through gYUZ.
                if (IsGroup(node, hierarchy))
                {
                    fqJR enteringEdges = hierarchy.DYUf(node).thhs();
                    while (enteringEdges.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = enteringEdges.SjnK;
                        if (!movedEdges.GetBool(edge))
                        {
                            rAp6 source = edge.Source;
                            rAp6 target = edge.Target;
                            if (hierarchy.gYUZ(source, hierarchy.MYUt(target)) == null && hierarchy.gYUZ(target, hierarchy.MYUt(source)) == null)
                            {
                                MoveBends(edge, dx, dy);
                                movedEdges.SetBool(edge, true);
                            }
                        }
                        enteringEdges.fj57();
                    }
                    fqJR leavingEdges = hierarchy.XYUw(node).thhs();
                    while (leavingEdges.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = leavingEdges.SjnK;
                        if (!movedEdges.GetBool(edge))
                        {
                            rAp6 source = edge.Source;
                            rAp6 target = edge.Target;
                            if (hierarchy.gYUZ(source, hierarchy.MYUt(target)) == null && hierarchy.gYUZ(target, hierarchy.MYUt(source)) == null)
                            {
                                MoveBends(edge, dx, dy);
                                movedEdges.SetBool(edge, true);
                            }
                        }
                        leavingEdges.fj57();
                    }
                    fl0g offset = (fl0g)groupOffsets.Get(node);
                    if (offset != null)
                    {
                        // Example: the group's box was at (100, 50) after its own layout, the top
                        // layout later put it at (300, 80) and nothing shifted it here, so its
                        // content moves by (200, 30).
                        MoveContent(hierarchy, node, box.X - offset.jl0o, box.Y - offset.tl0W);
                    }
                    else
                    {
                        MoveContent(hierarchy, node, dx, dy);
                    }
                    // Cleared once used so a later GetOffset or walk does not apply this group's
                    // move again.
                    groupOffsets.Set(node, null);
                }
                cell = cell.ShGg();
            }
            // With a per-group grid, each column's IYFi value moves by dx and each row's by dy,
            // keeping the grid aligned with the shifted content.
            if (groupPartitionGrids != null && group != null)
            {
                TlzK grid = (TlzK)groupPartitionGrids.Get(group);
                if (grid != null)
                {
                    IIterator columns = grid.DYFa().b();
                    while (columns.HasNext())
                    {
                        alzP column = (alzP)columns.Next();
                        column.LYFM(column.IYFi() + dx);
                    }
                    IIterator rows = grid.eYFs().b();
                    while (rows.HasNext())
                    {
                        zhHu row = (zhHu)rows.Next();
                        row.LYFM(row.IYFi() + dy);
                    }
                }
            }
        }

        /// <summary>
        /// Shifts every bend of the edge by (dx, dy); the port points are left alone.
        /// </summary>
        private void MoveBends(zaldaNia.Algorithms.Edge edge, double dx, double dy)
        {
            RAY7 bends = layoutGraph.Pj2h(edge);
            for (int index = 0; index < bends.Jjep(); index++)
            {
                fhpl bend = bends.kje9(index);
                bends.YjeU(index, bend.rhp3 + dx, bend.LhpO + dy);
            }
        }

        [CanBeNull]
        public virtual Hlxf IjQH
        {
            get
            {
                return groupBoundsCalculator;
            }
            set
            {
                groupBoundsCalculator = value;
            }
        }

        /// <summary>
        /// Records the current center of every node in sketchCenters.
        /// </summary>
        private void StoreSketchCenters()
        {
            gqJh nodes = layoutGraph.Vjbm();
            while (true)
            {
                if (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    sketchCenters.Set(node, layoutGraph.JjK9(node));
                    nodes.fj57();
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Saves, then clears, the three grouping keys for the whole run.
        /// </summary>
        private void StashGroupingData()
        {
            savedGroupFlags = layoutGraph.ijb7(LlQv.KlQe);
            savedNodeIds = layoutGraph.ijb7(LlQv.QlQB);
            savedParentIds = layoutGraph.ijb7(LlQv.ilQE);
            layoutGraph.Ijbk(LlQv.KlQe);
            layoutGraph.Ijbk(LlQv.QlQB);
            layoutGraph.Ijbk(LlQv.ilQE);
        }

        /// <summary>
        /// Grouping keys are cleared only when PublishGroupingData registered them, which it skips
        /// for a level without groups.
        /// </summary>
        private void CleanUpGroupingData()
        {
            if (layoutGraph.ijb7(LlQv.KlQe) != null)
            {
                layoutGraph.Ijbk(LlQv.KlQe);
                layoutGraph.Ijbk(LlQv.QlQB);
                layoutGraph.Ijbk(LlQv.ilQE);
            }
            // Whenever per-group grids exist, TlzK.Mlzs goes back to the caller's provider, or is
            // cleared if there was none.
            if (groupPartitionGrids != null)
            {
                if (savedPartitionGrid != null)
                {
                    layoutGraph.ujeh(TlzK.Mlzs, savedPartitionGrid);
                }
                else
                {
                    layoutGraph.Ijbk(TlzK.Mlzs);
                }
            }
        }

        /// <summary>
        /// Builds grouping data for one level: nodes flagged as groups are the groups that share
        /// the level's layout plus the group being laid out, and each of their children gets that
        /// group's saved id as parent id.
        /// </summary>
        private void PublishGroupingData(rAp6 group, klQi hierarchy)
        {
            NqCc groupFlags = uhOT.chOk();
            NqCc parentIds = uhOT.chOk();
            bool hasGroups = false;
            gqJh nodes = layoutGraph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (IsGroup(node, hierarchy) && (!IsLaidOutSeparately(node) || node == group))
                {
                    hasGroups = true;
                    groupFlags.SetBool(node, true);
                    gqJh children = hierarchy.aYUs(node).iqsw();
                    while (children.vj5N())
                    {
                        // Parent ids are taken from savedNodeIds, so they match the ids
                        // NodeIdProvider serves below.
                        parentIds.Set(children.qjnJ, savedNodeIds.Get(node));
                        children.fj57();
                    }
                }
                nodes.fj57();
            }
            if (hasGroups)
            {
                layoutGraph.ujeh(LlQv.KlQe, groupFlags);
                layoutGraph.ujeh(LlQv.ilQE, parentIds);
                // Node ids are served through NodeIdProvider, which reads savedNodeIds at lookup
                // time.
                layoutGraph.ujeh(LlQv.QlQB, new NodeIdProvider(this));
            }
            // The grid is published only for a real group that has one; its value comes from
            // Jh3E.oh3x applied to the stored grid.
            if (group == null || groupPartitionGrids == null)
            {
                return;
            }
            TlzK grid = (TlzK)groupPartitionGrids.Get(group);
            if (grid != null)
            {
                layoutGraph.ujeh(TlzK.Mlzs, Jh3E.oh3x(grid));
            }
        }

        /// <summary>
        /// Registers the three grouping providers saved by StashGroupingData again.
        /// </summary>
        private void RestoreGroupingData()
        {
            layoutGraph.ujeh(LlQv.KlQe, savedGroupFlags);
            layoutGraph.ujeh(LlQv.QlQB, savedNodeIds);
            layoutGraph.ujeh(LlQv.ilQE, savedParentIds);
        }

        /// <summary>
        /// Stores the source and target port points of every edge whose constraint at that end
        /// passes IsStrong.
        /// </summary>
        private void StoreFixedPorts()
        {
            fqJR edges = layoutGraph.Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                if (sourcePortConstraints != null && IsStrong(edge, sourcePortConstraints))
                {
                    fixedSourcePoints[edge] = layoutGraph.Fja2(edge);
                }
                if (targetPortConstraints != null && IsStrong(edge, targetPortConstraints))
                {
                    fixedTargetPoints[edge] = layoutGraph.Wjab(edge);
                }
                edges.fj57();
            }
        }

        /// <summary>
        /// Puts a stored port point back only when CompareTo reports the current point differs from
        /// it.
        /// </summary>
        private void RestoreFixedPorts()
        {
            fqJR edges = layoutGraph.Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                fhpl point = (fhpl)fixedSourcePoints[edge];
                if (point != null && layoutGraph.Fja2(edge).CompareTo(point) != 0)
                {
                    layoutGraph.sjai(edge, point);
                }
                point = (fhpl)fixedTargetPoints[edge];
                if (point != null && layoutGraph.Wjab(edge).CompareTo(point) != 0)
                {
                    layoutGraph.PjaM(edge, point);
                }
                edges.fj57();
            }
        }

        /// <summary>
        /// Fresh endpoint and fixed-point maps for the run, plus the caller's constraint and
        /// candidate providers read before ConvertPortConstraints replaces them.
        /// </summary>
        private void InitializeEdgeData()
        {
            originalSources = new Bqwq();
            originalTargets = new Bqwq();
            fixedSourcePoints = new Bqwq();
            fixedTargetPoints = new Bqwq();
            sourcePortConstraints = layoutGraph.ijb7(Ulh1.Wlhm);
            targetPortConstraints = layoutGraph.ijb7(Ulh1.Rlhp);
            sourcePortCandidates = layoutGraph.ijb7(LllN.dllK);
            targetPortCandidates = layoutGraph.ijb7(LllN.sllC);
        }

        /// <summary>
        /// A candidate with XjIk set is moved by offset as is, keeping its WjI7 and EjIW. Any other
        /// candidate is expanded into generated side candidates for each side WjIM reports, each
        /// side using the crossings recorded at this end's node and the candidate's EjIW as base
        /// cost.
        /// </summary>
        private qqOh TranslateCandidate(LllN candidate, fhpl offset, zaldaNia.Algorithms.Edge edge, bool atSource)
        {
            qqOh translated = new qqOh();
            if (candidate.XjIk)
            {
                translated.Add(LllN.nllc(candidate.Qjx2() + offset.rhp3, candidate.VjIx() + offset.LhpO, candidate.WjI7(), candidate.EjIW()));
                return translated;
            }
            rAp6 node = atSource ? edge.Source : edge.Target;
            BorderCrossings crossings = (BorderCrossings)crossingsBySide.Get(node);
            if (candidate.WjIM(lqzF.qlmy))
            {
                translated.WqOY(CreateNorthCandidates(edge, atSource, offset, candidate.EjIW(), crossings.North));
            }
            if (candidate.WjIM(lqzF.yqlq))
            {
                translated.WqOY(CreateSouthCandidates(edge, atSource, offset, candidate.EjIW(), crossings.South));
            }
            if (candidate.WjIM(lqzF.Oqlp))
            {
                translated.WqOY(CreateWestCandidates(edge, atSource, offset, candidate.EjIW(), crossings.West));
            }
            if (candidate.WjIM(lqzF.Fqlb))
            {
                translated.WqOY(CreateEastCandidates(edge, atSource, offset, candidate.EjIW(), crossings.East));
            }
            return translated;
        }

        /// <summary>
        /// The target end is tested first, so a self-loop is treated as a target end. Non-empty
        /// initial candidates are translated and concatenated; without them, candidates are
        /// generated at base cost 1 if createPortCandidates is set, else null. A node that is
        /// neither end also yields null.
        /// </summary>
        private qqOh GetCandidates(rAp6 node, zaldaNia.Algorithms.Edge edge, fhpl offset)
        {
            if (edge.Target == node)
            {
                qqOh initial = (qqOh)initialTargetCandidates.Get(edge);
                if (initial != null && !initial.kqOp())
                {
                    qqOh translated = new qqOh();
                    WVYw cursor = initial.Cursor();
                    while (cursor.vj5N())
                    {
                        LllN candidate = (LllN)cursor.sj55;
                        translated.sqOo(TranslateCandidate(candidate, offset, edge, false));
                        cursor.fj57();
                    }
                    return translated;
                }
                if (!createPortCandidates)
                {
                    return null;
                }
                return CreateCandidates(edge, false, offset, 1.0);
            }
            if (edge.Source == node)
            {
                qqOh initial = (qqOh)initialSourceCandidates.Get(edge);
                if (initial != null && !initial.kqOp())
                {
                    qqOh translated = new qqOh();
                    WVYw cursor = initial.Cursor();
                    while (cursor.vj5N())
                    {
                        LllN candidate = (LllN)cursor.sj55;
                        translated.sqOo(TranslateCandidate(candidate, offset, edge, true));
                        cursor.fj57();
                    }
                    return translated;
                }
                if (!createPortCandidates)
                {
                    return null;
                }
                return CreateCandidates(edge, true, offset, 1.0);
            }
            return null;
        }

        /// <summary>
        /// Returns point minus origin.
        /// </summary>
        private static fhpl Difference(fhpl point, fhpl origin)
        {
            return new fhpl(point.X - origin.X, point.Y - origin.Y);
        }

        /// <summary>
        /// Finds the first path segment that leaves bounds and files where it crosses the border,
        /// relative to the node center, under the matching side. If its start is inside, the four
        /// borders are tried in the order top, bottom, left, right and the first hit is recorded.
        /// Otherwise the start point itself is classified.
        /// </summary>
        private void RecordCrossing(vAxE bounds, mhpm path, BorderCrossings crossings)
        {
            int index = 0;
            AA4F segment = path.chp0(index);
            // Skips segments lying fully inside the node; the scan stops at the last segment even
            // if that one is inside too.
            while (index < path.EhpF() - 1 && bounds.SjbO(segment.mjxT) && bounds.SjbO(segment.djx6))
            {
                index++;
                segment = path.chp0(index);
            }
            if (segment == null)
            {
                return;
            }
            fhpl start = segment.mjxT;
            fhpl location = bounds.Location;
            fhpl center = new fhpl(location.X + bounds.Width * 0.5, location.Y + bounds.Height * 0.5);
            if (bounds.SjbO(start))
            {
                AA4F top = new AA4F(location, new fhpl(location.rhp3 + bounds.Width, location.LhpO));
                fhpl crossing = AA4F.NA4E(segment, top);
                if (crossing != null)
                {
                    crossings.North.Add(Difference(crossing, center));
                    return;
                }
                AA4F bottom = new AA4F(new fhpl(location.rhp3, location.LhpO + bounds.Height), new fhpl(location.rhp3 + bounds.Width, location.LhpO + bounds.Height));
                crossing = AA4F.NA4E(segment, bottom);
                if (crossing != null)
                {
                    crossings.South.Add(Difference(crossing, center));
                    return;
                }
                AA4F left = new AA4F(new fhpl(location.rhp3, location.LhpO), new fhpl(location.rhp3, location.LhpO + bounds.Height));
                crossing = AA4F.NA4E(segment, left);
                if (crossing != null)
                {
                    crossings.West.Add(Difference(crossing, center));
                    return;
                }
                AA4F right = new AA4F(new fhpl(location.rhp3 + bounds.Width, location.LhpO), new fhpl(location.rhp3 + bounds.Width, location.LhpO + bounds.Height));
                crossing = AA4F.NA4E(segment, right);
                if (crossing != null)
                {
                    crossings.East.Add(Difference(crossing, center));
                    return;
                }
            }
            // Tested in the order north, south, west, east, so a start point above and left of the
            // box counts as north. A start point inside the box with no border hit records
            // nothing.
            if (start.Y <= location.Y)
            {
                crossings.North.Add(Difference(start, center));
                return;
            }
            if (start.Y >= location.Y + bounds.Height)
            {
                crossings.South.Add(Difference(start, center));
                return;
            }
            if (start.X <= location.X)
            {
                crossings.West.Add(Difference(start, center));
                return;
            }
            if (start.X >= location.X + bounds.Width)
            {
                crossings.East.Add(Difference(start, center));
            }
        }

        /// <summary>
        /// Looks up the end node's crossing lists and current bounds; for the target end the path
        /// is first passed through AhpU before RecordCrossing scans it from its first segment.
        /// </summary>
        private void RecordEdgeCrossing(zaldaNia.Algorithms.Edge edge, bool atSource, mhpm path)
        {
            rAp6 node = atSource ? edge.Source : edge.Target;
            BorderCrossings crossings = (BorderCrossings)crossingsBySide.Get(node);
            vAxE bounds = layoutGraph.QjaU(node);
            if (!atSource)
            {
                path = path.AhpU();
            }
            RecordCrossing(bounds, path, crossings);
        }

        /// <summary>
        /// True when the values differ by less than 2.0: 5 and 6.9 are near, 5 and 7 are not.
        /// </summary>
        private bool IsNear(double value, double other)
        {
            return value + 2.0 > other && value - 2.0 < other;
        }

        /// <summary>
        /// Evenly spaced candidates along the top side, coordinates relative to the node center
        /// plus offset. Example: degree 4 gives 5 slots; width 60 gives spacing 10 and x = -20,
        /// -10, 0, 10, 20. With base cost 1, the middle slot costs 1 and the others 2; a slot
        /// within 2 of a recorded crossing adds 10, so a crossing at x=9 makes the slot at 10 cost
        /// 12.
        /// </summary>
        private qqOh CreateNorthCandidates(zaldaNia.Algorithms.Edge edge, bool atSource, fhpl offset, double cost, qqOh crossings)
        {
            CandidateCache cache = (CandidateCache)(atSource ? candidateCaches.Get(edge.Source) : candidateCaches.Get(edge.Target));
            // A cached list is returned as is, built with the offset and cost of the first edge
            // that asked at this node.
            if (cache != null && cache.North != null)
            {
                return cache.North;
            }
            qqOh candidates = new qqOh();
            int degree = nodeDegrees.GetInt(atSource ? edge.Source : edge.Target);
            // The slot count is forced odd so one slot sits exactly at the middle: degree 4 gives
            // 5, degree 3 gives 3, degree 0 gives 1.
            int count = degree % 2 == 0 ? degree + 1 : degree;
            Bhm5 size = layoutGraph.Hja9(atSource ? edge.Source : edge.Target);
            WVYw cursor = crossings.Cursor();
            double nextCrossing = cursor.vj5N() ? ((fhpl)cursor.sj55).X : double.MaxValue;
            double halfHeight = size.Height / 2.0;
            double halfWidth = size.Width / 2.0;
            double spacing = size.Width / (count + 1);
            int middle = (count - 1) / 2;
            for (int index = 0; index < count; index++)
            {
                double position = -halfWidth + spacing * (index + 1);
                // The crossing cursor only moves forward, skipping crossings more than 2 behind
                // the current slot, so crossings are compared in list order; a run past the last
                // crossing leaves double.MaxValue, which nothing is near.
                while (position > nextCrossing + 2.0)
                {
                    cursor.fj57();
                    nextCrossing = cursor.vj5N() ? ((fhpl)cursor.sj55).X : double.MaxValue;
                }
                double candidateCost = cost;
                if (index != middle)
                {
                    candidateCost++;
                }
                if (IsNear(position, nextCrossing))
                {
                    candidateCost += 10.0;
                }
                candidates.Add(LllN.nllc(position + offset.rhp3, -halfHeight + offset.LhpO, lqzF.qlmy, candidateCost));
            }
            if (cache != null)
            {
                cache.North = candidates;
            }
            return candidates;
        }

        /// <summary>
        /// Same slotting as the north side, but along the bottom side at y = +halfHeight.
        /// </summary>
        private qqOh CreateSouthCandidates(zaldaNia.Algorithms.Edge edge, bool atSource, fhpl offset, double cost, qqOh crossings)
        {
            CandidateCache cache = (CandidateCache)(atSource ? candidateCaches.Get(edge.Source) : candidateCaches.Get(edge.Target));
            if (cache != null && cache.South != null)
            {
                return cache.South;
            }
            qqOh candidates = new qqOh();
            int degree = nodeDegrees.GetInt(atSource ? edge.Source : edge.Target);
            int count = degree % 2 == 0 ? degree + 1 : degree;
            Bhm5 size = layoutGraph.Hja9(atSource ? edge.Source : edge.Target);
            WVYw cursor = crossings.Cursor();
            double nextCrossing = cursor.vj5N() ? ((fhpl)cursor.sj55).X : double.MaxValue;
            double halfHeight = size.Height / 2.0;
            double halfWidth = size.Width / 2.0;
            double spacing = size.Width / (count + 1);
            int middle = (count - 1) / 2;
            for (int index = 0; index < count; index++)
            {
                double position = -halfWidth + spacing * (index + 1);
                while (position > nextCrossing + 2.0)
                {
                    cursor.fj57();
                    nextCrossing = cursor.vj5N() ? ((fhpl)cursor.sj55).X : double.MaxValue;
                }
                double candidateCost = cost;
                if (index != middle)
                {
                    candidateCost++;
                }
                if (IsNear(position, nextCrossing))
                {
                    candidateCost += 10.0;
                }
                candidates.Add(LllN.nllc(position + offset.rhp3, halfHeight + offset.LhpO, lqzF.yqlq, candidateCost));
            }
            if (cache != null)
            {
                cache.South = candidates;
            }
            return candidates;
        }

        /// <summary>
        /// Slots run down the left side at x = -halfWidth, spaced by height, and are compared with
        /// the Y of recorded crossings.
        /// </summary>
        private qqOh CreateWestCandidates(zaldaNia.Algorithms.Edge edge, bool atSource, fhpl offset, double cost, qqOh crossings)
        {
            CandidateCache cache = (CandidateCache)(atSource ? candidateCaches.Get(edge.Source) : candidateCaches.Get(edge.Target));
            if (cache != null && cache.West != null)
            {
                return cache.West;
            }
            qqOh candidates = new qqOh();
            int degree = nodeDegrees.GetInt(atSource ? edge.Source : edge.Target);
            int count = degree % 2 == 0 ? degree + 1 : degree;
            Bhm5 size = layoutGraph.Hja9(atSource ? edge.Source : edge.Target);
            WVYw cursor = crossings.Cursor();
            double nextCrossing = cursor.vj5N() ? ((fhpl)cursor.sj55).Y : double.MaxValue;
            double halfHeight = size.Height / 2.0;
            double halfWidth = size.Width / 2.0;
            double spacing = size.Height / (count + 1);
            int middle = (count - 1) / 2;
            for (int index = 0; index < count; index++)
            {
                double position = -halfHeight + spacing * (index + 1);
                while (position > nextCrossing + 2.0)
                {
                    cursor.fj57();
                    nextCrossing = cursor.vj5N() ? ((fhpl)cursor.sj55).Y : double.MaxValue;
                }
                double candidateCost = cost;
                if (index != middle)
                {
                    candidateCost++;
                }
                if (IsNear(position, nextCrossing))
                {
                    candidateCost += 10.0;
                }
                candidates.Add(LllN.nllc(-halfWidth + offset.rhp3, position + offset.LhpO, lqzF.Oqlp, candidateCost));
            }
            if (cache != null)
            {
                cache.West = candidates;
            }
            return candidates;
        }

        /// <summary>
        /// Slots run down the right side at x = +halfWidth, spaced by height, and are compared with
        /// the Y of recorded crossings.
        /// </summary>
        private qqOh CreateEastCandidates(zaldaNia.Algorithms.Edge edge, bool atSource, fhpl offset, double cost, qqOh crossings)
        {
            CandidateCache cache = (CandidateCache)(atSource ? candidateCaches.Get(edge.Source) : candidateCaches.Get(edge.Target));
            if (cache != null && cache.East != null)
            {
                return cache.East;
            }
            qqOh candidates = new qqOh();
            int degree = nodeDegrees.GetInt(atSource ? edge.Source : edge.Target);
            int count = degree % 2 == 0 ? degree + 1 : degree;
            Bhm5 size = layoutGraph.Hja9(atSource ? edge.Source : edge.Target);
            WVYw cursor = crossings.Cursor();
            double nextCrossing = cursor.vj5N() ? ((fhpl)cursor.sj55).Y : double.MaxValue;
            double halfHeight = size.Height / 2.0;
            double halfWidth = size.Width / 2.0;
            double spacing = size.Height / (count + 1);
            int middle = (count - 1) / 2;
            for (int index = 0; index < count; index++)
            {
                double position = -halfHeight + spacing * (index + 1);
                while (position > nextCrossing + 2.0)
                {
                    cursor.fj57();
                    nextCrossing = cursor.vj5N() ? ((fhpl)cursor.sj55).Y : double.MaxValue;
                }
                double candidateCost = cost;
                if (index != middle)
                {
                    candidateCost++;
                }
                if (IsNear(position, nextCrossing))
                {
                    candidateCost += 10.0;
                }
                candidates.Add(LllN.nllc(halfWidth + offset.rhp3, position + offset.LhpO, lqzF.Fqlb, candidateCost));
            }
            if (cache != null)
            {
                cache.East = candidates;
            }
            return candidates;
        }

        /// <summary>
        /// Builds or reuses all four side lists for the end node, then returns their concatenation
        /// (north, south, west, east) from the node's cache, or null when the node has none.
        /// </summary>
        private qqOh CreateCandidates(zaldaNia.Algorithms.Edge edge, bool atSource, fhpl offset, double cost)
        {
            rAp6 node = atSource ? edge.Source : edge.Target;
            BorderCrossings crossings = (BorderCrossings)crossingsBySide.Get(node);
            CreateNorthCandidates(edge, atSource, offset, cost, crossings.North);
            CreateSouthCandidates(edge, atSource, offset, cost, crossings.South);
            CreateWestCandidates(edge, atSource, offset, cost, crossings.West);
            CreateEastCandidates(edge, atSource, offset, cost, crossings.East);
            object cache = atSource ? candidateCaches.Get(edge.Source) : candidateCaches.Get(edge.Target);
            return ((CandidateCache)cache)?.All;
        }

        /// <summary>
        /// Candidates relative to the node center at cost 0, each added with 1 as the second
        /// argument. Degree 0 gives an empty set. Example: degree 2 gives 3 slots per side, 12 in
        /// all; a 40 by 20 node has top and bottom slots at x = -10, 0, 10 and side slots at y =
        /// -5, 0, 5.
        /// </summary>
        private eqUe CreateCandidateSet(rAp6 node, int degree)
        {
            eqUe candidateSet = new eqUe();
            if (degree != 0)
            {
                Bhm5 size = layoutGraph.Hja9(node);
                int count = degree % 2 == 0 ? degree + 1 : degree;
                double halfHeight = size.Height / 2.0;
                double halfWidth = size.Width / 2.0;
                double spacing = size.Width / (count + 1);
                for (int index = 0; index < count; index++)
                {
                    double x = -halfWidth + spacing * (index + 1);
                    candidateSet.Add(LllN.nllc(x, -halfHeight, lqzF.qlmy, 0.0), 1);
                    candidateSet.Add(LllN.nllc(x, halfHeight, lqzF.yqlq, 0.0), 1);
                }
                spacing = size.Height / (count + 1);
                for (int index = 0; index < count; index++)
                {
                    double y = -halfHeight + spacing * (index + 1);
                    candidateSet.Add(LllN.nllc(-halfWidth, y, lqzF.Oqlp, 0.0), 1);
                    candidateSet.Add(LllN.nllc(halfWidth, y, lqzF.Fqlb, 0.0), 1);
                }
            }
            return candidateSet;
        }

        /// <summary>
        /// For each separately laid out group visible at this level, reattaches entering and
        /// leaving edges to the group node when the other end is visible or represented,
        /// translating their candidates into the group's frame, and builds the group's candidate
        /// set. A second pass adds initial candidates of edges that already end at the group
        /// itself.
        /// </summary>
        private void RedirectInterEdges(klQi hierarchy)
        {
            Cqsf groups = new Cqsf();
            oqwb leavingEdges = new oqwb();
            oqwb enteringEdges = new oqwb();
            gqJh nodes = layoutGraph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 group = nodes.qjnJ;
                qqOh candidates = new qqOh();
                if (IsGroup(group, hierarchy) && IsLaidOutSeparately(group))
                {
                    fhpl center = layoutGraph.JjK9(group);
                    // The missing count starts at what groupEdgeHelper.a returns and rises for
                    // every redirected end without candidates; it later sets how many generated
                    // slots the candidate set gets.
                    int missing = groupEdgeHelper.a(group, candidates, sourceCandidateLists, targetCandidateLists);
                    groups.Add(group);
                    fqJR entering = hierarchy.DYUf(group).thhs();
                    while (entering.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = entering.SjnK;
                        enteringEdges.Add(edge);
                        // The group's own edges are skipped, and when groupEdgeHelper.b(group)
                        // holds, edges filtered out by groupEdgeHelper.c are skipped too.
                        if (edge.Target != group && (!groupEdgeHelper.b(group) || (edge.Source != group && !groupEdgeHelper.c(edge))))
                        {
                            fhpl innerCenter = layoutGraph.JjK9(edge.Target);
                            fhpl relative = new fhpl(innerCenter.rhp3 - center.rhp3, innerCenter.LhpO - center.LhpO);
                            bool sourceShown = edge.Source.Graph != null;
                            // When the source is hidden, the edge still counts if the node gYUZ
                            // returns for it, relative to the group's nearest separately laid out
                            // ancestor, is in the graph.
                            rAp6 representative = sourceShown ? null : hierarchy.gYUZ(edge.Source, FindLaidOutAncestor(hierarchy, group));
                            if (sourceShown || (representative != null && representative.Graph != null))
                            {
                                originalTargets[edge] = edge.Target;
                                fhpl targetPoint = layoutGraph.wjaN(edge);
                                // Sums how far the groups between the inner target and this group
                                // have moved since their own layouts, so coordinates from the
                                // inner frame line up with the current one.
                                fhpl offset = SumOffsets(hierarchy, edge.Target, group);
                                // Adding the vector from the group center to the inner node's
                                // center moves candidates from the inner node's frame to the
                                // group's. Example: group center (100, 100), inner center (130,
                                // 90) gives (30, -10), so a candidate at (0, -5) lands at (30,
                                // -15).
                                qqOh edgeCandidates = GetCandidates(edge.Target, edge, fhpl.Add(offset, relative));
                                if (edgeCandidates == null)
                                {
                                    missing++;
                                }
                                else
                                {
                                    targetCandidateLists.Set(edge, edgeCandidates);
                                    candidates.WqOY(edgeCandidates);
                                }
                                // Retargets the edge to the group and sets its target point to the
                                // old point plus offset.
                                ChangeEdge(edge, edge.Source, group);
                                layoutGraph.djak(edge, new fhpl(targetPoint.rhp3 + offset.rhp3, targetPoint.LhpO + offset.LhpO));
                                // An edge whose source is shown but which is itself hidden is
                                // unhidden, so this level's layout can route it.
                                if (sourceShown && edge.Graph == null)
                                {
                                    layoutGraph.Ajbj(edge);
                                }
                            }
                        }
                        entering.fj57();
                    }
                    fqJR leaving = hierarchy.XYUw(group).thhs();
                    while (leaving.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = leaving.SjnK;
                        leavingEdges.Add(edge);
                        // Mirrors the entering case, except that here the edge filter is
                        // groupEdgeHelper.b applied to the edge.
                        if (edge.Source != group && (!groupEdgeHelper.b(group) || (edge.Target != group && !groupEdgeHelper.b(edge))))
                        {
                            fhpl innerCenter = layoutGraph.JjK9(edge.Source);
                            fhpl relative = new fhpl(innerCenter.rhp3 - center.rhp3, innerCenter.LhpO - center.LhpO);
                            bool targetShown = edge.Target.Graph != null;
                            rAp6 representative = targetShown ? null : hierarchy.gYUZ(edge.Target, FindLaidOutAncestor(hierarchy, group));
                            if (targetShown || (representative != null && representative.Graph != null))
                            {
                                originalSources[edge] = edge.Source;
                                fhpl sourcePoint = layoutGraph.ajbS(edge);
                                fhpl offset = SumOffsets(hierarchy, edge.Source, group);
                                qqOh edgeCandidates = GetCandidates(edge.Source, edge, fhpl.Add(offset, relative));
                                if (edgeCandidates == null)
                                {
                                    missing++;
                                }
                                else
                                {
                                    sourceCandidateLists.Set(edge, edgeCandidates);
                                    candidates.WqOY(edgeCandidates);
                                }
                                ChangeEdge(edge, group, edge.Target);
                                layoutGraph.Ija7(edge, new fhpl(sourcePoint.rhp3 + offset.rhp3, sourcePoint.LhpO + offset.LhpO));
                                if (targetShown && edge.Graph == null)
                                {
                                    layoutGraph.Ajbj(edge);
                                }
                            }
                        }
                        leaving.fj57();
                    }
                    // The set holds generated slots for the missing ends plus every collected
                    // candidate once; CandidateKey compares by reference, so equal but separate
                    // candidate objects are all kept.
                    if (!candidates.kqOp())
                    {
                        eqUe candidateSet = CreateCandidateSet(group, missing);
                        oqwb added = new oqwb();
                        WVYw cursor = candidates.Cursor();
                        while (cursor.vj5N())
                        {
                            LllN candidate = (LllN)cursor.sj55;
                            if (added.Add(new CandidateKey(candidate)))
                            {
                                candidateSet.Add(candidate, 1);
                            }
                            cursor.fj57();
                        }
                        nodeCandidateSets.Set(group, candidateSet);
                        // Group edges whose other end lies outside the group (gYUZ null) get
                        // default candidates from the set when their list allows it.
                        fqJR groupEdges = group.QApv();
                        while (groupEdges.vj5N())
                        {
                            zaldaNia.Algorithms.Edge edge = groupEdges.SjnK;
                            if (edge.Source == group && hierarchy.gYUZ(edge.Target, group) == null)
                            {
                                AssignDefaultCandidates(edge, group, candidateSet, sourceCandidateLists);
                            }
                            else if (edge.Target == group && hierarchy.gYUZ(edge.Source, group) == null)
                            {
                                AssignDefaultCandidates(edge, group, candidateSet, targetCandidateLists);
                            }
                            groupEdges.fj57();
                        }
                    }
                }
                nodes.fj57();
            }
            // Edges in BApE(null) and mApB(null) that were not among the group's leaving or
            // entering edges contribute their initial candidates to the set as well.
            gqJh visited = groups.iqsw();
            while (visited.vj5N())
            {
                rAp6 group = visited.qjnJ;
                eqUe candidateSet = (eqUe)nodeCandidateSets.Get(group);
                if (candidateSet != null)
                {
                    fqJR outEdges = group.BApE(null);
                    while (outEdges.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = outEdges.SjnK;
                        if (!leavingEdges.Contains(edge))
                        {
                            qqOh initial = (qqOh)initialSourceCandidates.Get(edge);
                            if (initial != null && !initial.kqOp())
                            {
                                for (HhGx cell = initial.kqOD; cell != null; cell = cell.ShGg())
                                {
                                    candidateSet.Add((LllN)cell.AhGX, 1);
                                }
                            }
                        }
                        outEdges.fj57();
                    }
                    fqJR inEdges = group.mApB(null);
                    while (inEdges.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = inEdges.SjnK;
                        if (!enteringEdges.Contains(edge))
                        {
                            qqOh initial = (qqOh)initialTargetCandidates.Get(edge);
                            if (initial != null && !initial.kqOp())
                            {
                                for (HhGx cell = initial.kqOD; cell != null; cell = cell.ShGg())
                                {
                                    candidateSet.Add((LllN)cell.AhGX, 1);
                                }
                            }
                        }
                        inEdges.fj57();
                    }
                }
                visited.fj57();
            }
        }

        /// <summary>
        /// Climbs from the node's parent, not from the node itself, to the first ancestor laid out
        /// separately; null when no such ancestor exists.
        /// </summary>
        private rAp6 FindLaidOutAncestor(klQi hierarchy, rAp6 node)
        {
            rAp6 ancestor = hierarchy.MYUt(node);
            while (true)
            {
                if (ancestor != null && !IsLaidOutSeparately(ancestor))
                {
                    ancestor = hierarchy.MYUt(ancestor);
                    continue;
                }
                return ancestor;
            }
        }

        /// <summary>
        /// Uses the edge's existing list or a new Lqf3. When mqf8.b accepts that list, adds every
        /// set entry lying exactly on x = halfWidth or y = halfHeight, which among
        /// CreateCandidateSet's entries are the east and south ones, and stores the list for the
        /// edge.
        /// </summary>
        private void AssignDefaultCandidates(zaldaNia.Algorithms.Edge edge, rAp6 node, eqUe candidateSet, XqXT candidateLists)
        {
            IList<object> existing = (IList<object>)candidateLists.Get(edge);
            IList<object> candidates = existing != null ? existing : new Lqf3();
            if (mqf8.b<object>((ICollection<object>)candidates))
            {
                double halfWidth = layoutGraph.rjam(node) * 0.5;
                double halfHeight = layoutGraph.Cjap(node) * 0.5;
                IIterator cursor = candidateSet.PjL3;
                while (cursor.HasNext())
                {
                    LllN candidate = ((eqUe.zqUN)cursor.Next()).OjL9;
                    // Exact double comparison: a slot computed as 20.0000001 does not match a half
                    // width of 20.
                    if (candidate.Qjx2() == halfWidth || candidate.VjIx() == halfHeight)
                    {
                        candidates.Add(candidate);
                    }
                }
                candidateLists.Set(edge, candidates);
            }
        }

        /// <summary>
        /// Rewires an edge to new ends even when it or its ends are hidden: hidden elements are
        /// unhidden with Ajbj, xjbG sets the new ends, then the edge is hidden again before its old
        /// source and target.
        /// </summary>
        private void ChangeEdge(zaldaNia.Algorithms.Edge edge, rAp6 newSource, rAp6 newTarget)
        {
            bool sourceHidden = false;
            rAp6 source = edge.Source;
            if (source.Graph == null)
            {
                layoutGraph.Ajbj(source);
                sourceHidden = true;
            }
            bool targetHidden = false;
            rAp6 target = edge.Target;
            if (target.Graph == null)
            {
                layoutGraph.Ajbj(target);
                targetHidden = true;
            }
            bool edgeHidden = false;
            if (edge.Graph == null)
            {
                layoutGraph.Ajbj(edge);
                edgeHidden = true;
            }
            layoutGraph.xjbG(edge, newSource, newTarget);
            if (edgeHidden)
            {
                layoutGraph.xjbP(edge);
            }
            if (sourceHidden)
            {
                layoutGraph.xjbP(source);
            }
            if (targetHidden)
            {
                layoutGraph.xjbP(target);
            }
        }

        /// <summary>
        /// Returns a new path with offset subtracted from every point; a null offset leaves the
        /// points at their values.
        /// </summary>
        private static mhpm Translate(mhpm path, fhpl offset)
        {
            if (offset == null)
            {
                offset = new fhpl(0.0, 0.0);
            }
            fhpl[] points = new fhpl[path.EhpF()];
            int index = 0;
            qhmN cursor = path.Points();
            while (cursor.vj5N())
            {
                fhpl point = cursor.CjDf;
                points[index++] = new fhpl(point.rhp3 - offset.rhp3, point.LhpO - offset.LhpO);
                cursor.fj57();
            }
            return new mhpm(points);
        }

        /// <summary>
        /// Reattaches every redirected edge end to its original node, moving its port and path back
        /// into that node's frame by the summed group offsets, and records border crossings at both
        /// ends of every edge, redirected or not.
        /// </summary>
        private void RestoreInterEdges(klQi hierarchy)
        {
            groupEdgeHelper.e();
            // The edge list is taken up front because the loops below hide edges while walking.
            Phhn edges = new Phhn(layoutGraph.Cjbp());
            fqJR sourceCursor = edges.thhs();
            while (sourceCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = sourceCursor.SjnK;
                rAp6 originalSource = (rAp6)originalSources[edge];
                if (originalSource == null)
                {
                    RecordEdgeCrossing(edge, true, Translate(layoutGraph.hja6(edge), null));
                }
                else
                {
                    fhpl sourcePoint = layoutGraph.ajbS(edge);
                    // Sums moves of the groups from the original source up to, but not including,
                    // the parent of the group the edge currently starts at.
                    fhpl offset = SumOffsets(hierarchy, originalSource, hierarchy.MYUt(edge.Source));
                    mhpm path = Translate(layoutGraph.hja6(edge), offset);
                    ChangeEdge(edge, originalSource, edge.Target);
                    // The source point is moved back into the original node's frame; the path is
                    // recorded in that same frame so crossings line up with the node's current
                    // bounds.
                    layoutGraph.Ija7(edge, new fhpl(sourcePoint.rhp3 - offset.rhp3, sourcePoint.LhpO - offset.LhpO));
                    RecordEdgeCrossing(edge, true, path);
                    if (edge.Graph != null)
                    {
                        layoutGraph.xjbP(edge);
                    }
                }
                sourceCursor.fj57();
            }
            fqJR targetCursor = edges.thhs();
            while (targetCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = targetCursor.SjnK;
                rAp6 originalTarget = (rAp6)originalTargets[edge];
                if (originalTarget == null)
                {
                    RecordEdgeCrossing(edge, false, Translate(layoutGraph.hja6(edge), null));
                }
                else
                {
                    fhpl targetPoint = layoutGraph.wjaN(edge);
                    fhpl offset = SumOffsets(hierarchy, originalTarget, hierarchy.MYUt(edge.Target));
                    mhpm path = Translate(layoutGraph.hja6(edge), offset);
                    ChangeEdge(edge, edge.Source, originalTarget);
                    layoutGraph.djak(edge, new fhpl(targetPoint.rhp3 - offset.rhp3, targetPoint.LhpO - offset.LhpO));
                    RecordEdgeCrossing(edge, false, path);
                    if (edge.Graph != null)
                    {
                        layoutGraph.xjbP(edge);
                    }
                }
                targetCursor.fj57();
            }
        }

        /// <summary>
        /// True when the edge has a constraint and VjIt holds for it; no constraint gives false.
        /// </summary>
        private bool IsStrong(zaldaNia.Algorithms.Edge edge, IDataProvider constraints)
        {
            Jlly constraint = (Jlly)constraints.Get(edge);
            return constraint?.VjIt() ?? false;
        }

        /// <summary>
        /// Current box position minus the one recorded after the group's own layout, or (0, 0) when
        /// nothing is recorded or the map is gone. Example: recorded (100, 50), now (300, 80) gives
        /// (200, 30).
        /// </summary>
        private fhpl GetOffset(rAp6 node)
        {
            fhpl offset = null;
            eAYX box = layoutGraph.yj2l(node);
            if (groupOffsets != null)
            {
                fl0g origin = (fl0g)groupOffsets.Get(node);
                if (origin != null)
                {
                    offset = new fhpl(box.X - origin.jl0o, box.Y - origin.tl0W);
                }
            }
            if (offset != null)
            {
                return offset;
            }
            return new fhpl();
        }

        /// <summary>
        /// Adds up GetOffset for every ancestor of node from its parent up to, but not including,
        /// stopAt; when stopAt is not an ancestor the walk runs to the root. Gives (0, 0) when
        /// groupOffsets is null.
        /// </summary>
        private fhpl SumOffsets(klQi hierarchy, rAp6 node, rAp6 stopAt)
        {
            fhpl sum = new fhpl();
            if (groupOffsets != null)
            {
                rAp6 ancestor = hierarchy.MYUt(node);
                while (ancestor != null && ancestor != stopAt)
                {
                    sum = fhpl.Add(sum, GetOffset(ancestor));
                    ancestor = hierarchy.MYUt(ancestor);
                }
            }
            return sum;
        }

        /// <summary>
        /// Layout whose ApplyLayout leaves the graph unchanged; WlpH holds the shared instance.
        /// </summary>
        private class EmptyLayout : jAYF
        {
            public virtual void ApplyLayout(LqyC graph)
            {
            }
        }

        /// <summary>
        /// Controls which elements are visible for one level, through a chOO built on the graph.
        /// </summary>
        internal class GroupHider
        {
            private klQi hierarchy;

            private chOO graphHider;

            private readonly Qlmf owner;

            internal GroupHider(Qlmf layout, zaldaNia.Algorithms.Graph graph, klQi groupHierarchy)
            {
                owner = layout;
                hierarchy = groupHierarchy;
                graphHider = new chOO(graph);
            }

            /// <summary>
            /// Starts with bY6B on the hider, so the previous level's isolation does not carry
            /// over. A group sharing its parent's layout is passed to gY6x with false and nothing
            /// more happens. Otherwise the group's content, including nested groups sharing this
            /// layout, goes to vY6M; when groupEdgeHelper.b(group) holds, the group itself goes to
            /// gY6x with true and its edges to inner nodes not flagged by groupEdgeHelper.a are
            /// hidden.
            /// </summary>
            public virtual void Isolate(rAp6 group)
            {
                graphHider.bY6B();
                if (group != null && !owner.IsLaidOutSeparately(group))
                {
                    graphHider.gY6x(group, false);
                    return;
                }
                Cqsf content = new Cqsf();
                Cqsf pending = new Cqsf(hierarchy.aYUs(group));
                while (!pending.kqOp())
                {
                    rAp6 node = pending.GqsS();
                    content.Add(node);
                    if (owner.IsGroup(node, hierarchy) && !owner.IsLaidOutSeparately(node))
                    {
                        pending.WqOY(hierarchy.aYUs(node));
                    }
                }
                graphHider.vY6M(content, true);
                if (!owner.groupEdgeHelper.b(group))
                {
                    return;
                }
                graphHider.gY6x(group, true);
                fqJR edges = group.QApv();
                while (edges.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    if (!owner.groupEdgeHelper.a(edge) && hierarchy.gYUZ(edge.jAye(group), group) != null)
                    {
                        graphHider.xjbP(edge);
                    }
                    edges.fj57();
                }
            }

            /// <summary>
            /// Calls xY6i on the hider; ApplyLayout calls this once, after the top level.
            /// </summary>
            public virtual void Restore()
            {
                graphHider.xY6i();
            }
        }

        /// <summary>
        /// Runs the router as core, temporarily overriding partition grid rows and columns: each
        /// row's XYFe and HYT3 are saved, CYF2 takes IYFi and uYTO takes aYTj; columns do the same
        /// with MYFv, WYFB and wYFT.
        /// </summary>
        private class InterEdgeRouting : nAvr
        {
            public InterEdgeRouting(jAYF router) : base(router)
            {
            }

            public override void ApplyLayout(LqyC graph)
            {
                TlzK grid = TlzK.qlzC(graph);
                CAMh positions = null;
                CAMh sizes = null;
                if (grid != null)
                {
                    positions = uhOT.ehOg();
                    sizes = uhOT.ehOg();
                    IIterator rows = grid.eYFs().b();
                    while (rows.HasNext())
                    {
                        zhHu row = (zhHu)rows.Next();
                        positions.SetDouble(row, row.XYFe());
                        sizes.SetDouble(row, row.HYT3());
                        row.CYF2(row.IYFi());
                        row.uYTO(row.aYTj());
                    }
                    IIterator columns = grid.DYFa().b();
                    while (columns.HasNext())
                    {
                        alzP column = (alzP)columns.Next();
                        positions.SetDouble(column, column.XYFe());
                        sizes.SetDouble(column, column.MYFv());
                        column.CYF2(column.IYFi());
                        column.WYFB(column.wYFT());
                    }
                }
                // The router runs through Yji9 while the overrides are in place; the saved values
                // are written back afterwards.
                Yji9(graph);
                if (grid == null)
                {
                    return;
                }
                IIterator restoredRows = grid.eYFs().b();
                while (restoredRows.HasNext())
                {
                    zhHu row = (zhHu)restoredRows.Next();
                    row.CYF2(positions.GetDouble(row));
                    row.uYTO(sizes.GetDouble(row));
                }
                IIterator restoredColumns = grid.DYFa().b();
                while (restoredColumns.HasNext())
                {
                    alzP column = (alzP)restoredColumns.Next();
                    column.CYF2(positions.GetDouble(column));
                    column.WYFB(sizes.GetDouble(column));
                }
            }
        }

        /// <summary>
        /// Serves node ids from the owner's savedNodeIds at lookup time, so it reflects the field's
        /// current value.
        /// </summary>
        private sealed class NodeIdProvider : DataProviderBase
        {
            private readonly Qlmf owner;

            public NodeIdProvider(Qlmf layout)
            {
                owner = layout;
            }

            public override object Get(object key)
            {
                return owner.savedNodeIds.Get(key);
            }
        }

        /// <summary>
        /// Wraps a candidate so sets compare by object identity; the hash comes from the candidate,
        /// so Candidate must not be null when the key is hashed.
        /// </summary>
        internal class CandidateKey
        {
            internal readonly LllN Candidate;

            internal CandidateKey(LllN candidate)
            {
                Candidate = candidate;
            }

            public override bool Equals(object other)
            {
                if ((object)this == other)
                {
                    return true;
                }
                if (other == null || GetType() != other.GetType())
                {
                    return false;
                }
                return (object)Candidate == (object)((CandidateKey)other).Candidate;
            }

            public override int GetHashCode()
            {
                return Candidate.GetHashCode();
            }
        }

        /// <summary>
        /// Border crossing points at one node, one list per side, each point relative to the node
        /// center.
        /// </summary>
        internal class BorderCrossings
        {
            internal qqOh North;

            internal qqOh South;

            internal qqOh West;

            internal qqOh East;

            internal BorderCrossings()
            {
                North = new qqOh();
                South = new qqOh();
                West = new qqOh();
                East = new qqOh();
            }
        }

        /// <summary>
        /// Side candidate lists of one node, each null until first built.
        /// </summary>
        internal class CandidateCache
        {
            internal qqOh North;

            internal qqOh South;

            internal qqOh West;

            internal qqOh East;

            /// <summary>
            /// A new list holding the non-null side lists in the order north, south, west, east.
            /// </summary>
            public virtual qqOh All
            {
                get
                {
                    qqOh all = new qqOh();
                    if (North != null)
                    {
                        all.WqOY(North);
                    }
                    if (South != null)
                    {
                        all.WqOY(South);
                    }
                    if (West != null)
                    {
                        all.WqOY(West);
                    }
                    if (East != null)
                    {
                        all.WqOY(East);
                    }
                    return all;
                }
            }

            public CandidateCache()
            {
                North = null;
                South = null;
                West = null;
                East = null;
            }
        }
    }
}
