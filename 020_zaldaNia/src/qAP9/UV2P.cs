/*
 * Detects subtrees in a graph, lays each one out on its own with a tree layouter, and represents
 * each by a dummy node joined to its root, so the rest of the graph is handled around it. RjoK
 * collects the subtrees, builds one dummy node and connecting edge per root, swaps in an
 * affected-items provider and stores a SubtreeInfo per subtree in the entries of c(); when l()
 * holds it instead lays out the whole graph as one tree. mjor then lays out each subtree for one
 * placement, or for all four when h() is 4, and keeps every result as a SubtreeLayout. ojot
 * settles the direction at each root, applies the chosen stored layout when h() is 4, and sizes
 * the dummy node's margins to the subtree's extent. jjoL moves each subtree onto its connecting
 * edge, and wjon marks the edges, flips reversed edges again and restores the providers it
 * replaced.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
    /// <summary>
    ///   Layout style that supports general trees.
    /// </summary>
    internal class UV2P : CVEw
    {
        /// <summary>
        /// The two label flags decide whether the label providers are fetched in RjoK, whether
        /// StoreLabelLocations runs, and whether the tree layouter is told to account for node and
        /// edge labels.
        /// </summary>
        private readonly bool considerNodeLabels;
        private readonly bool considerEdgeLabels;
        /// <summary>
        /// Passed as both spacing values to every inner tree layout this class configures: default,
        /// aspect ratio and grouped.
        /// </summary>
        private readonly int spacing;
        /// <summary>
        /// Selects which of the four tables in GetOrientation turns a placement into an
        /// orientation; values other than 0, 1 and 2 fall to the last table.
        /// </summary>
        private sbyte layoutOrientation;
        /// <summary>
        /// Compared with the layout's own per-placement flag in CreatePlacementDescriptor; an
        /// explicit child order is set only when the two differ.
        /// </summary>
        private readonly bool reverseChildOrder;
        /// <summary>
        /// In every GetOrientation table this swaps the results for placements 0 and 2, while
        /// placements 1 and 3 are unaffected.
        /// </summary>
        private readonly bool flipPlacement;
        /// <summary>
        /// When set, LayoutWholeTree assigns the tree layouter to its fjMc and runs this layout
        /// instead of running the tree layouter directly.
        /// </summary>
        private readonly zAM9 outerLayout;
        /// <summary>
        /// When present, it receives the set of all dummy nodes created in RjoK; when null, that
        /// set is never built.
        /// </summary>
        private readonly IVeO dummyNodeHandler;
        /// <summary>
        /// Margin provider found on the graph before ojot replaced it; NodeMarginProvider consults
        /// it first, and wjon puts it back or removes the key.
        /// </summary>
        private IDataProvider oldNodeMarginProvider;
        /// <summary>
        /// Map created in ojot from graph.IjbT(), filled per dummy node by ComputeDummyMargins, and
        /// passed to graph.Djb6 in wjon.
        /// </summary>
        private NqCc nodeMargins;
        /// <summary>
        /// The saved provider and the flag are set together in ConfigureGroupedLayouter; the flag
        /// tells RestoreProviders to restore the key, because a null old provider alone can't tell
        /// a replaced key from an untouched one.
        /// </summary>
        private IDataProvider oldPortGroupProvider;
        private bool portGroupProviderReplaced;
        /// <summary>
        /// Root selection provider saved just before a SubtreeRootSelector or TreeRootSelector is
        /// registered; RestoreProviders reinstates it, or removes the key when it was null.
        /// </summary>
        private IDataProvider oldRootSelectionProvider;
        /// <summary>
        /// Fetched in RjoK only when the matching consider flag is set, so a null here means labels
        /// of that kind are never stored, reset, copied or moved.
        /// </summary>
        private IDataProvider nodeLabelProvider;
        private IDataProvider edgeLabelProvider;
        /// <summary>
        /// affectedItems holds every connecting edge created in RjoK; AffectedItemsProvider answers
        /// true for those and defers to the saved old provider for other items.
        /// </summary>
        private IDataProvider oldAffectedItemsProvider;
        private ISet<object> affectedItems;
        /// <summary>
        /// Key under which a layout run sees its placement descriptor; it is registered just before
        /// each ApplyLayout and removed right after.
        /// </summary>
        private static readonly mhh5<zAM9> PreferredPlacementDpKey = new mhh5<zAM9>(typeof (UV2P),
            "GenericTreeTool", "PreferredPlacementOrientationDpKey");

        /// <summary>
        ///   Creates a new instance.
        /// </summary>
        public UV2P(bool considerNodeLabels, bool considerEdgeLabels, int spacing, sbyte layoutOrientation,
            bool reverseChildOrder, zAM9 outerLayout, IVeO dummyNodeHandler, bool flipPlacement)
        {
            // Only stores the settings; no graph state is touched until RjoK runs.
            this.considerNodeLabels = considerNodeLabels;
            this.considerEdgeLabels = considerEdgeLabels;
            this.spacing = spacing;
            this.layoutOrientation = layoutOrientation;
            this.reverseChildOrder = reverseChildOrder;
            this.outerLayout = outerLayout;
            this.dummyNodeHandler = dummyNodeHandler;
            this.flipPlacement = flipPlacement;
        }

        /// <summary>
        /// Calls xY6i once on the object from d(), then passes every node of every stored subtree
        /// except its root to xjbP; LayoutSubtrees ends with the same sequence, and RjoK calls this
        /// after building the dummy nodes. With no entries it does nothing.
        /// </summary>
        public override void wjoC(LqyC graph)
        {
            IList<object> infos = this.c();
            if (infos != null && !mqf8.b<object>((ICollection<object>) infos))
            {
                this.d().xY6i();
                IIterator cursorEnum = mqf8.c<object>(infos);
                while (cursorEnum.HasNext())
                {
                    SubtreeInfo info = (SubtreeInfo) cursorEnum.Next();
                    gqJh nodeCursor = info.Nodes.iqsw();
                    while (nodeCursor.vj5N())
                    {
                        rAp6 node = nodeCursor.qjnJ;
                        if (node != info.Root)
                        {
                            this.d().xjbP(node);
                        }
                        nodeCursor.fj57();
                    }
                }
            }
        }

        /// <summary>
        /// A second call throws. The result is true only when l() holds after candidate collection,
        /// in which case the whole graph has already been laid out as one tree here; every other
        /// path returns false, either early with nothing built or after the dummy structure is in
        /// place.
        /// </summary>
        public override bool RjoK(LqyC graph)
        {
            if (o())
            {
                throw new InvalidOperationException("Must not run tree detection multiple times.");
            }
            this.d(true);
            // Returns false before any graph change when yAmf() is below i().
            if (graph.yAmf() < i())
            {
                return false;
            }
            Lqf3 subtrees = null;
            IDataProvider markProvider = graph.ijb7(YldG.Cld3);
            IDataProvider filterProvider = graph.ijb7(ElHJ.QlHL);
            // When CVEw.a accepts the graph's nodes with the mark and filter providers, subtrees
            // stays null and the check below returns false with no dummy structure built.
            if (((CVEw) this).a(graph.Vjbm(), markProvider, filterProvider))
            {
                ((CVEw) this).a(false);
            }
            else
            {
                subtrees = new Lqf3();
                // Candidates come from bhYQ.ChuH; a candidate's LhYr node set is kept only when
                // this.a returns false for it with the same mark and filter providers.
                IList<object> candidates = bhYQ.ChuH(graph, i(), filterProvider, markProvider);
                ((CVEw) this).a(this.a((zaldaNia.Algorithms.Graph) graph, candidates));
                IIterator candidateEnum = mqf8.c<object>(candidates);
                while (candidateEnum.HasNext())
                {
                    thYK candidate = (thYK) candidateEnum.Next();
                    if (!this.a(candidate.LhYr, markProvider, filterProvider))
                    {
                        subtrees.Add(candidate.LhYr);
                    }
                }
                // With l() set, the kept subtrees are dropped and the whole graph is laid out from
                // the node ahuU.vhui picks.
                if (l())
                {
                    LayoutWholeTree(graph, ahuU.vhui(graph));
                    return true;
                }
            }
            // With no list, or when rr() holds, nothing is built and false is returned, so dummy
            // nodes only exist for kept subtrees.
            if (subtrees == null || subtrees.rr())
            {
                return false;
            }
            if (considerNodeLabels)
            {
                nodeLabelProvider = graph.ijb7(DlAc.dlAx);
            }
            if (considerEdgeLabels)
            {
                edgeLabelProvider = graph.ijb7(DlAc.flAd);
            }
            // The old affected-items provider is saved before the replacement goes in, because
            // both AffectedItemsProvider and wjon read it.
            oldAffectedItemsProvider = graph.ijb7(TVRI.NVGu);
            affectedItems = new oqwb();
            graph.ujeh(TVRI.NVGu, new AffectedItemsProvider(this));
            oqwb dummyNodes = null;
            if (dummyNodeHandler != null)
            {
                dummyNodes = new oqwb();
            }
            IDataProvider edgeDescriptorProvider = graph.ijb7(YldG.VldY);
            XqXT edgeDescriptors = e();
            // edgeLists runs parallel to subtrees: index k of both lists describes the same
            // subtree, which the casts in the loop below rely on.
            Lqf3 edgeLists = CVEw.a((zaldaNia.Algorithms.Graph) graph, subtrees);
            chOO hider = new chOO(graph);
            this.a(hider);
            Lqf3 infos = new Lqf3();
            ((CVEw) this).a((IList<object>) infos);
            hider.bY6B();
            for (int index = 0; index < subtrees.Count; index++)
            {
                Cqsf nodes = (Cqsf) subtrees[index];
                Phhn edges = (Phhn) edgeLists[index];
                SubtreeInfo info = new SubtreeInfo();
                chOO.HhO1(graph, edges.thhs());
                info.Root = nodes.GqsS();
                info.Nodes = nodes;
                info.Edges = edges;
                infos.Add(info);
                // Each subtree gets its own dummy node and one edge created between the root and
                // it; that edge is added to affectedItems so the replaced provider reports it.
                rAp6 dummyNode = graph.tjbA();
                graph.yj2l(dummyNode).Mjem(1.0, 1.0);
                info.DummyNode = dummyNode;
                if (dummyNodes != null)
                {
                    dummyNodes.Add(dummyNode);
                }
                info.ConnectingEdge = graph.fjbV(info.Root, dummyNode);
                affectedItems.Add(info.ConnectingEdge);
                // The three lengths are maxima over all edges at the root, oriented as if the root
                // were the source: for an edge entering the root, ljNy and ajN4 swap roles.
                // Example: root→a with ljNy 5, ajN4 8 and b→root with ljNy 3, ajN4 12 give
                // sourceLength 12 and targetLength 8.
                double sourceLength = 0.0;
                double targetLength = 0.0;
                double minimumLength = 0.0;
                fqJR edgeCursor = info.Root.QApv();
                while (edgeCursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                    Tlcn edgeDescriptor = ((CVEw) this).a(edgeDescriptorProvider, edge);
                    if (edge.Source == info.Root)
                    {
                        sourceLength = Math.Max(sourceLength, edgeDescriptor.ljNy());
                        targetLength = Math.Max(targetLength, edgeDescriptor.ajN4());
                    }
                    else
                    {
                        sourceLength = Math.Max(sourceLength, edgeDescriptor.ajN4());
                        targetLength = Math.Max(targetLength, edgeDescriptor.ljNy());
                    }
                    minimumLength = Math.Max(minimumLength, edgeDescriptor.xYRt());
                    edgeCursor.fj57();
                }
                // A new descriptor from f().YjbH() carries those maxima; it is stored on the info
                // and, when e() is not null, also set for the connecting edge.
                Tlcn descriptor = f().YjbH();
                descriptor.OjNS(sourceLength);
                descriptor.IjNQ(targetLength);
                descriptor.vYRL(minimumLength);
                info.EdgeDescriptor = descriptor;
                if (edgeDescriptors != null)
                {
                    edgeDescriptors.Set(info.ConnectingEdge, descriptor);
                }
                hider.bY6B();
            }
            // wjoC runs now, so non-root subtree nodes go through xjbP before this method returns;
            // the dummy node set reaches the handler after that.
            wjoC(graph);
            if (dummyNodeHandler != null)
            {
                dummyNodeHandler.a((ISet<object>) dummyNodes);
            }
            // False even when subtrees were built, so mjor goes on to call LayoutSubtrees.
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override ICollection<object> g9()
        {
            if (this.c() == null || mqf8.b<object>((ICollection<object>) this.c()))
            {
                return Eqfc.sqfd;
            }
            Lqf3 nodes = new Lqf3();
            IIterator cursorEnum = mqf8.c<object>(this.c());
            while (cursorEnum.HasNext())
            {
                SubtreeInfo info = (SubtreeInfo) cursorEnum.Next();
                if (info.DummyNode != null)
                {
                    nodes.Add(info.DummyNode);
                }
                nodes.Add(info.Root);
            }
            return nodes;
        }

        /// <summary>
        /// When o() is false, RjoK runs first, and a true result means the whole tree is already
        /// laid out, so true is returned at once. Otherwise, if subtrees were stored, each is laid
        /// out by LayoutSubtrees and the result is false.
        /// </summary>
        public override bool mjor(LqyC graph)
        {
            if (!o() && RjoK(graph))
            {
                return true;
            }
            if (this.c() == null || mqf8.b<object>((ICollection<object>) this.c()))
            {
                return false;
            }
            LayoutSubtrees(graph);
            return false;
        }

        /// <summary>
        /// Lays out each subtree alone: HhO1 is applied to its edges, the edges to reverse are
        /// taken from its root, a fresh tree layouter is built, a root selector is registered, and
        /// one or four placements are run. Providers are restored after each subtree, so the next
        /// one starts from the graph's own settings. The final loop repeats wjoC's steps.
        /// </summary>
        private void LayoutSubtrees(LqyC graph)
        {
            chOO hider = this.d();
            hider.bY6B();
            IIterator cursorEnum = mqf8.c<object>(this.c());
            while (cursorEnum.HasNext())
            {
                SubtreeInfo info = (SubtreeInfo) cursorEnum.Next();
                rAp6 root = info.Root;
                chOO.HhO1(graph, info.Edges.thhs());
                // info.ReversedEdges is kept for the whole run: LayoutSubtree flips these edges
                // after each layout, and wjon flips them once more at the end.
                info.ReversedEdges = CVEw.a((zaldaNia.Algorithms.Graph) graph, root);
                IlmA layout = CreateTreeLayouter(graph, root,
                    new oqwb((ICollection<object>) info.ReversedEdges));
                Bqwq labelLocations = null;
                // Label positions are captured before any placement run, so every run can start
                // from the same label state. Without label flags the map stays null, and
                // LayoutSubtree never reads it in that case because both label providers are null.
                if (considerNodeLabels || considerEdgeLabels)
                {
                    labelLocations = StoreLabelLocations(graph);
                }
                oldRootSelectionProvider = graph.ijb7(IlmA.slmG);
                graph.ujeh(IlmA.slmG, new SubtreeRootSelector(root));
                // With h() equal to 4 the subtree is laid out for placements 0, 2, 1 and 3 in that
                // order. Every run but the last passes restoreAllLabels true, so labels and edge
                // directions are reset for the next run. The last run's result stays on the graph
                // and in info.Placement until ojot applies the final one.
                if (h() == 4)
                {
                    sbyte currentPlacement = 0;
                    sbyte currentOrientation = GetOrientation(currentPlacement);
                    LayoutSubtree(graph, info, layout, currentPlacement, currentOrientation, labelLocations, true);
                    currentPlacement = 2;
                    currentOrientation = GetOrientation(currentPlacement);
                    LayoutSubtree(graph, info, layout, currentPlacement, currentOrientation, labelLocations, true);
                    currentPlacement = 1;
                    currentOrientation = GetOrientation(currentPlacement);
                    LayoutSubtree(graph, info, layout, currentPlacement, currentOrientation, labelLocations, true);
                    currentPlacement = 3;
                    currentOrientation = GetOrientation(currentPlacement);
                    LayoutSubtree(graph, info, layout, currentPlacement, currentOrientation, labelLocations, false);
                }
                else
                {
                    // Otherwise only the placement h() is run, and its layout stays on the graph.
                    sbyte placement = h();
                    sbyte orientation = GetOrientation(placement);
                    LayoutSubtree(graph, info, layout, placement, orientation, labelLocations, false);
                }
                RestoreProviders(graph);
                hider.bY6B();
            }
            hider.xY6i();
            IIterator hideEnum = mqf8.c<object>(this.c());
            while (hideEnum.HasNext())
            {
                SubtreeInfo info = (SubtreeInfo) hideEnum.Next();
                gqJh nodeCursor = info.Nodes.iqsw();
                while (nodeCursor.vj5N())
                {
                    rAp6 node = nodeCursor.qjnJ;
                    if (node != info.Root)
                    {
                        hider.xjbP(node);
                    }
                    nodeCursor.fj57();
                }
            }
        }

        /// <summary>
        /// Maps every node and edge label in the whole graph, not only the current subtree, to its
        /// current X and Y. Only providers fetched in RjoK are read, and null label arrays are
        /// skipped.
        /// </summary>
        private Bqwq StoreLabelLocations(LqyC graph)
        {
            Bqwq locations = new Bqwq();
            if (nodeLabelProvider != null)
            {
                for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    YlAN[] labels = (YlAN[]) nodeLabelProvider.Get(node);
                    if (labels != null)
                    {
                        for (int i = 0; i < labels.Length; i++)
                        {
                            YlAN label = labels[i];
                            locations[label] = new fhpl(label.X, label.Y);
                        }
                    }
                }
            }
            if (edgeLabelProvider != null)
            {
                for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    YlAN[] labels = (YlAN[]) edgeLabelProvider.Get(edge);
                    if (labels != null)
                    {
                        foreach (YlAN label in labels)
                        {
                            locations[label] = new fhpl(label.X, label.Y);
                        }
                    }
                }
            }
            return locations;
        }

        /// <summary>
        /// Runs one layout for a placement and records the result in a SubtreeLayout stored at
        /// info.Layouts[placement]. The order matters: the descriptor is registered before
        /// ApplyLayout and removed after it, reversed edges are flipped before the recording so
        /// stored paths follow that direction, and each label is recorded before it is reset.
        /// </summary>
        private void LayoutSubtree(LqyC graph, SubtreeInfo info, IlmA layout, sbyte placement, sbyte orientation,
            Bqwq labelLocations, bool restoreAllLabels)
        {
            zAM9 descriptor = CreatePlacementDescriptor((bAT6) layout, placement, orientation);
            graph.ujeh(PreferredPlacementDpKey, Jh3E.oh3x(descriptor));
            layout.wjin((YqQ4) placement);
            layout.ApplyLayout(graph);
            graph.Ijbk(PreferredPlacementDpKey);
            // Flips every edge in ReversedEdges and passes its path to VlAI.klAQ, so the recording
            // below sees the edges in that flipped state.
            if (info.ReversedEdges != null)
            {
                fqJR reversedCursor = info.ReversedEdges.thhs();
                while (reversedCursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge reversedEdge = reversedCursor.SjnK;
                    graph.ReverseEdge(reversedEdge);
                    VlAI.klAQ(graph.Pj2h(reversedEdge));
                    reversedCursor.fj57();
                }
            }
            SubtreeLayout subtreeLayout = new SubtreeLayout();
            rAp6 root = info.Root;
            gqJh nodeCursor = graph.Vjbm();
            while (nodeCursor.vj5N())
            {
                // Every node of the graph, not only the subtree's nodes, is recorded with a RAYx
                // built from its current bounds.
                rAp6 node = nodeCursor.qjnJ;
                ((OAOJ) subtreeLayout).a((object) node, (eAYX) new RAYx(graph.yj2l(node)));
                if (nodeLabelProvider != null)
                {
                    YlAN[] labels = (YlAN[]) nodeLabelProvider.Get(node);
                    if (labels != null && labels.Length != 0)
                    {
                        nhmK[] labelLayouts = new nhmK[labels.Length];
                        for (int i = 0; i < labels.Length; i++)
                        {
                            YlAN label = labels[i];
                            labelLayouts[i] = new nhmK(label.zj8T);
                            // Node labels are reset to their stored location on every run but the
                            // last; on the last run only the root's labels are reset, so all other
                            // node labels keep the final layout positions.
                            if (restoreAllLabels || node == root)
                            {
                                fhpl location = (fhpl) labelLocations[label];
                                label.Hje1(location.X, location.Y);
                            }
                        }
                        subtreeLayout.SetNodeLabels(node, labelLayouts);
                    }
                }
                nodeCursor.fj57();
            }
            fqJR edgeCursor = graph.Cjbp();
            while (edgeCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                ((OAOJ) subtreeLayout).a((object) edge, (RAY7) new NAYb(graph.Pj2h(edge)));
                if (edgeLabelProvider != null)
                {
                    YlAN[] labels = (YlAN[]) edgeLabelProvider.Get(edge);
                    if (labels != null && labels.Length != 0)
                    {
                        nhmK[] labelLayouts = new nhmK[labels.Length];
                        for (int i = 0; i < labels.Length; i++)
                        {
                            YlAN label = labels[i];
                            labelLayouts[i] = new nhmK(label.zj8T);
                            // Edge labels are reset only when restoreAllLabels is true; on the
                            // final run they keep their laid-out positions.
                            if (restoreAllLabels)
                            {
                                fhpl location = (fhpl) labelLocations[label];
                                label.Hje1(location.X, location.Y);
                            }
                        }
                        subtreeLayout.SetEdgeLabels(edge, labelLayouts);
                    }
                }
                edgeCursor.fj57();
            }
            // The connector point reads label boxes and target bounds from the recording just
            // built, so it reflects this placement.
            subtreeLayout.ConnectorPoint = GetConnectorPoint(graph, subtreeLayout, root, placement);
            // Flipping the same edges a second time restores the direction the next layout run
            // expects. On the final run this step is skipped, which leaves one net flip that
            // wjon's ReverseEdges flips again.
            if (restoreAllLabels && info.ReversedEdges != null)
            {
                fqJR cursor = info.ReversedEdges.thhs();
                while (cursor.vj5N())
                {
                    graph.ReverseEdge(cursor.SjnK);
                    cursor.fj57();
                }
            }
            // Layouts has one slot for each placement from 0 to 3; Placement records this run's
            // placement, which ApplySubtreeLayout may change later.
            if (info.Layouts == null)
            {
                info.Layouts = new SubtreeLayout[4];
            }
            info.Layouts[(int) placement] = subtreeLayout;
            info.Placement = placement;
        }

        /// <summary>
        /// Builds a descriptor for the given orientation and sets an explicit child order only when
        /// reverseChildOrder differs from the layout's MjNR flag for this placement. Example:
        /// reverseChildOrder true, MjNR false and orientation 1 give LeftToRight, while equal flags
        /// give None. Orientations outside 0 to 3 leave the order as the constructor set it.
        /// </summary>
        private zAM9 CreatePlacementDescriptor(bAT6 layout, sbyte placement, sbyte orientation)
        {
            zAM9 descriptor = new zAM9((YqQ4) orientation);
            bool flag = ((zAM9) (object) layout.DjiW).MjNR((YqQ4) placement);
            if (reverseChildOrder != flag)
            {
                switch (orientation)
                {
                    case 1:
                        descriptor.HjNq(Wqzp.LeftToRight);
                        break;
                    case 3:
                        descriptor.HjNq(Wqzp.RightToLeft);
                        break;
                    case 0:
                        descriptor.HjNq(Wqzp.TopToBottom);
                        break;
                    case 2:
                        descriptor.HjNq(Wqzp.BottomToTop);
                        break;
                }
            }
            else
            {
                descriptor.HjNq(Wqzp.None);
            }
            return descriptor;
        }

        /// <summary>
        /// Lays out the graph as one tree from root: it registers a TreeRootSelector, computes the
        /// edge set handed to the layouter, and runs either the outer layout wrapped around the
        /// tree layouter or the tree layouter alone. Only one run is made, so h() equal to 4 falls
        /// back to placement 0. Unlike LayoutSubtree, this calls wjin before the descriptor is
        /// built.
        /// </summary>
        private void LayoutWholeTree(LqyC graph, rAp6 root)
        {
            oldRootSelectionProvider = graph.ijb7(IlmA.slmG);
            graph.ujeh(IlmA.slmG,
                new TreeRootSelector(root));
            oqwb set = new oqwb((ICollection<object>) CVEw.a((zaldaNia.Algorithms.Graph) graph, root));

            IlmA layout = CreateTreeLayouter(graph, root, set);
            sbyte placement = (sbyte) (h() == 4 ? 0 : h());

            layout.wjin((YqQ4) placement);
            zAM9 placementDescriptor = CreatePlacementDescriptor(layout, placement, GetOrientation(placement));
            graph.ujeh(PreferredPlacementDpKey, Jh3E.oh3x(placementDescriptor));
            if (outerLayout != null)
            {
                outerLayout.fjMc = layout;
                outerLayout.ApplyLayout(graph);
            }
            else
            {
                layout.ApplyLayout(graph);
            }
            graph.Ijbk(PreferredPlacementDpKey);
            RestoreProviders(graph);
        }

        /// <summary>
        /// Maps a placement to an orientation using one table per layoutOrientation; placement
        /// values other than 0, 1 and 2 take each table's default branch. Example:
        /// layoutOrientation 1, placement 0 and flipPlacement false give 3, while flipPlacement
        /// true gives 1.
        /// </summary>
        private sbyte GetOrientation(sbyte placement)
        {
            switch (layoutOrientation)
            {
                case 0:
                    switch (placement)
                    {
                        case 0:
                            if (flipPlacement)
                            {
                                return 0;
                            }
                            return 2;
                        case 1:
                            return 1;
                        case 2:
                            if (flipPlacement)
                            {
                                return 2;
                            }
                            return 0;
                        default:
                            return 3;
                    }
                case 2:
                    switch (placement)
                    {
                        case 0:
                            if (flipPlacement)
                            {
                                return 2;
                            }
                            return 0;
                        case 1:
                            return 1;
                        case 2:
                            if (flipPlacement)
                            {
                                return 0;
                            }
                            return 2;
                        default:
                            return 3;
                    }
                case 1:
                    switch (placement)
                    {
                        case 0:
                            if (flipPlacement)
                            {
                                return 1;
                            }
                            return 3;
                        case 1:
                            return 2;
                        case 2:
                            if (flipPlacement)
                            {
                                return 3;
                            }
                            return 1;
                        default:
                            return 0;
                    }
                default:
                    switch (placement)
                    {
                        case 0:
                            if (flipPlacement)
                            {
                                return 3;
                            }
                            return 1;
                        case 1:
                            return 0;
                        case 2:
                            if (flipPlacement)
                            {
                                return 1;
                            }
                            return 3;
                        default:
                            return 2;
                    }
            }
        }

        /// <summary>
        /// Creates a layouter with four fixed switches and the two label flags, then picks the
        /// inner tree layout by g(): 1 gives the default, 3 the aspect ratio and 4 the grouped
        /// variant. Any other g() value leaves zj4d as the new IlmA had it.
        /// </summary>
        private IlmA CreateTreeLayouter(LqyC graph, rAp6 root, ISet<object> reversedEdges)
        {
            IlmA layout = new IlmA();

            layout.hjir(true);
            layout.RjiQ(false);
            layout.QjiD(false);
            layout.VjMA(false);

            layout.HjMY(considerNodeLabels);

            layout.wjkB(considerEdgeLabels);
            // When edge labels count, n() is also passed through VjaZ on the layouter's mji6.
            if (considerEdgeLabels)
            {
                ((FlA5) (object) layout.mji6).VjaZ(n());
            }

            switch ((sbyte) g())
            {
                case 1:
                    ConfigureDefaultLayouter(graph, layout, reversedEdges);
                    break;
                case 4:
                    ConfigureGroupedLayouter(graph, root, layout);
                    break;
                case 3:
                    ConfigureAspectRatioLayouter(graph, layout, reversedEdges);
                    break;
            }
            return layout;
        }

        /// <summary>
        /// Both spacing setters get spacing. The two edge lengths come from GetMaximumEdgeLengths
        /// over the whole graph, where reversedEdges decides which side each edge's lengths count
        /// for.
        /// </summary>
        private void ConfigureAspectRatioLayouter(LqyC graph, IlmA layout, ISet<object> reversedEdges)
        {
            bljL treeLayout = new bljL();
            treeLayout.RjZa(1.0);
            treeLayout.ijwS(spacing);
            treeLayout.Ojww(spacing);
            double[] proportion = GetMaximumEdgeLengths(graph, reversedEdges);
            treeLayout.OjNS(proportion[0]);
            treeLayout.IjNQ(proportion[1]);
            layout.zj4d = treeLayout;
        }

        /// <summary>
        /// Replaces the port group provider for this subtree and sets the flag, so RestoreProviders
        /// puts the old provider back afterwards. Every node whose EApx() is 2, except the root,
        /// gets a port group spec using KAFY.kl3C.Bl3s, and all other nodes get no entry.
        /// </summary>
        private void ConfigureGroupedLayouter(LqyC graph, rAp6 root, IlmA layout)
        {
            zlGI treeLayout = new zlGI(true, 1.0, GlY4.Centered, spacing, spacing);
            layout.zj4d = treeLayout;
            oldPortGroupProvider = graph.ijb7(IlmA.BlmV);
            portGroupProviderReplaced = true;
            NqCc ccM = uhOT.chOk();
            graph.ujeh(IlmA.BlmV, ccM);
            gqJh cursor = graph.Vjbm();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                if (node.EApx() == 2 && node != root)
                {
                    kl1C portGroupSpec = new kl1C();
                    portGroupSpec.cjZz = KAFY.kl3C.Bl3s;
                    ccM.Set(node, portGroupSpec);
                }
                cursor.fj57();
            }
        }

        /// <summary>
        /// Same spacing and edge length setup as the aspect ratio variant, but it passes
        /// clui.Center to ujyA instead of calling RjZa(1.0).
        /// </summary>
        private void ConfigureDefaultLayouter(LqyC graph, IlmA layout, ISet<object> reversedEdges)
        {
            WlYV treeLayout = new WlYV();
            treeLayout.ijwS(spacing);
            treeLayout.Ojww(spacing);
            treeLayout.ujyA(clui.Center);
            double[] proportion = GetMaximumEdgeLengths(graph, reversedEdges);
            treeLayout.OjNS(proportion[0]);
            treeLayout.IjNQ(proportion[1]);
            layout.zj4d = treeLayout;
        }

        /// <summary>
        /// Returns two maxima over every graph edge, each at least the edge's xYRt value: the first
        /// takes ljNy, or ajN4 for edges in reversedEdges, and the second takes the other value.
        /// Example: one reversed edge with ljNy 10, ajN4 20 and xYRt 15 yields 20 and 15. With no
        /// edges both are 0.
        /// </summary>
        private double[] GetMaximumEdgeLengths(LqyC graph, ISet<object> reversedEdges)
        {
            double num = 0;
            double num2 = 0;
            IDataProvider dpKey = graph.ijb7(YldG.VldY);
            fqJR cursor = graph.Cjbp();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                Tlcn edgeDescriptor = this.a(dpKey, edge);
                double num4 = edgeDescriptor.xYRt();
                double num3 = reversedEdges.Contains(edge) ? edgeDescriptor.ajN4() : edgeDescriptor.ljNy();
                num = Math.Max(num, Math.Max(num3, num4));
                num3 = reversedEdges.Contains(edge) ? edgeDescriptor.ljNy() : edgeDescriptor.ajN4();
                num2 = Math.Max(num2, Math.Max(num3, num4));
                cursor.fj57();
            }
            return new double[] {num, num2};
        }

        /// <summary>
        /// Smallest X covered by the edge's target: its left bound minus its plqu margin, taken
        /// from Wlql.Alqj when there is no provider or no value, lowered by any node label or edge
        /// label box further left. Example: node X 50, plqu 5 and a label at X 40 give 40.
        /// </summary>
        private static double GetMinX(SubtreeLayout layout, zaldaNia.Algorithms.Edge edge, IDataProvider marginProvider)
        {
            double num = double.MaxValue;
            rAp6 target = edge.Target;
            Wlql value = (marginProvider != null)
                ? ((marginProvider.Get(target) != null) ? (Wlql) marginProvider.Get(target) : Wlql.Alqj)
                : Wlql.Alqj;
            Wlql modelParameter = value;
            num = layout.yj2l(target).X - modelParameter.plqu;
            nhmK[] vrtLocations = (layout.GetNodeLabels(target));
            if (vrtLocations != null)
            {
                for (int i = 0; i < vrtLocations.Length; i++)
                {
                    num = Math.Min(num, vrtLocations[i].Oje4.X);
                }
            }
            nhmK[] edgeLocations = layout.GetEdgeLabels(edge);
            if (edgeLocations != null)
            {
                for (int i = 0; i < edgeLocations.Length; i++)
                {
                    num = Math.Min(num, edgeLocations[i].Oje4.X);
                }
            }
            return num;
        }

        /// <summary>
        /// Largest X covered by the target: its right bound plus the ilqO margin, raised by the
        /// right edge of any node label or edge label box. Example: X 50, Aj2A 30 and ilqO 5 give
        /// 85 unless a label reaches further.
        /// </summary>
        private static double GetMaxX(SubtreeLayout layout, zaldaNia.Algorithms.Edge edge, IDataProvider marginProvider)
        {
            double num = double.MinValue;
            rAp6 target = edge.Target;
            Wlql value = (marginProvider != null)
                ? ((marginProvider.Get(target) != null) ? (Wlql) marginProvider.Get(target) : Wlql.Alqj)
                : Wlql.Alqj;
            Wlql modelParameter = value;
            eAYX bounds = layout.yj2l(target);
            num = bounds.X + bounds.Aj2A + modelParameter.ilqO;
            nhmK[] nhmKs2 = (layout.GetNodeLabels(target));
            if (nhmKs2 != null)
            {
                for (int i = 0; i < nhmKs2.Length; i++)
                {
                    vAxE exE = nhmKs2[i].Oje4;
                    num = Math.Max(num, exE.X + exE.Width);
                }
            }
            nhmK[] nhmKs = layout.GetEdgeLabels(edge);
            if (nhmKs != null)
            {
                for (int i = 0; i < nhmKs.Length; i++)
                {
                    vAxE exE2 = nhmKs[i].Oje4;
                    num = Math.Max(num, exE2.X + exE2.Width);
                }
            }
            return num;
        }

        /// <summary>
        /// Works like GetMinX on the Y axis, using ilqY as the margin and taking the top of the
        /// label boxes.
        /// </summary>
        private static double GetMinY(SubtreeLayout layout, zaldaNia.Algorithms.Edge edge, IDataProvider marginProvider)
        {
            double num = double.MaxValue;
            rAp6 target = edge.Target;
            Wlql value = (marginProvider != null)
                ? ((marginProvider.Get(target) != null) ? (Wlql) marginProvider.Get(target) : Wlql.Alqj)
                : Wlql.Alqj;
            Wlql modelParameter = value;
            num = layout.yj2l(target).Y - modelParameter.ilqY;
            nhmK[] edgeLocations = layout.GetEdgeLabels(edge);
            if (edgeLocations != null)
            {
                for (int i = 0; i < edgeLocations.Length; i++)
                {
                    num = Math.Min(num, edgeLocations[i].Oje4.Y);
                }
            }
            nhmK[] nhmKs2 = (layout.GetNodeLabels(target));
            if (nhmKs2 != null)
            {
                for (int i = 0; i < nhmKs2.Length; i++)
                {
                    num = Math.Min(num, nhmKs2[i].Oje4.Y);
                }
            }
            return num;
        }

        /// <summary>
        /// Bottom bound Y plus Vj2V, plus the Mlq3 margin, raised by the bottom of any edge label
        /// or node label box.
        /// </summary>
        private static double GetMaxY(SubtreeLayout layout, zaldaNia.Algorithms.Edge edge, IDataProvider marginProvider)
        {
            double num = double.MinValue;
            rAp6 target = edge.Target;
            Wlql value = (marginProvider != null)
                ? ((marginProvider.Get(target) != null) ? (Wlql) marginProvider.Get(target) : Wlql.Alqj)
                : Wlql.Alqj;
            Wlql modelParameter = value;
            eAYX bounds = layout.yj2l(target);
            num = bounds.Y + bounds.Vj2V + modelParameter.Mlq3;
            nhmK[] nhmKs2 = (layout.GetEdgeLabels(edge));
            if (nhmKs2 != null)
            {
                for (int i = 0; i < nhmKs2.Length; i++)
                {
                    vAxE exE = nhmKs2[i].Oje4;
                    num = Math.Max(num, exE.Y + exE.Height);
                }
            }
            nhmK[] nhmKs = (layout.GetNodeLabels(target));
            if (nhmKs != null)
            {
                for (int i = 0; i < nhmKs.Length; i++)
                {
                    vAxE exE2 = nhmKs[i].Oje4;
                    num = Math.Max(num, exE2.Y + exE2.Height);
                }
            }
            return num;
        }

        /// <summary>
        /// Finds the outermost coordinate, on the side given by placement, over the edges from
        /// root.BApE(null), and places the connector there, taking the other coordinate from
        /// graph.ajbS(root.GApt). Placement 0 takes the minimum Y, 1 the minimum X, 2 the maximum Y
        /// and 3 the maximum X. Example: placement 1 with targets reaching X 40 and 60 and a first
        /// bend at X 35 gives connector X 35.
        /// </summary>
        private fhpl GetConnectorPoint(LqyC graph, SubtreeLayout layout, rAp6 root, sbyte placement)
        {
            bool isLeftOrTop = placement == 0 || placement == 1;
            bool isVertical = placement == 1 || placement == 3;
            double num = isLeftOrTop ? double.MaxValue : double.MinValue;
            IDataProvider iamr = graph.ijb7(Wlql.LlqP);
            fqJR cursor = root.BApE(null);
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                qqOh pointList = graph.tja0(edge);
                if (isLeftOrTop)
                {
                    num = Math.Min(num, isVertical ? GetMinX(layout, edge, iamr) : GetMinY(layout, edge, iamr));
                }
                else
                {
                    num = Math.Max(num, isVertical ? GetMaxX(layout, edge, iamr) : GetMaxY(layout, edge, iamr));
                }
                // When kqOp() is false, the edge's first bend HqOL also counts toward the extreme
                // coordinate.
                if (!pointList.kqOp())
                {
                    fhpl point3 = (fhpl) pointList.HqOL;
                    if (isLeftOrTop)
                    {
                        num = Math.Min(num, isVertical ? point3.X : point3.Y);
                    }
                    else
                    {
                        num = Math.Max(num, isVertical ? point3.X : point3.Y);
                    }
                }
                cursor.fj57();
            }
            // If BApE yields no edges, the coordinate stays at double.MaxValue or double.MinValue.
            return (!isVertical)
                ? new fhpl(graph.ajbS(root.GApt).X, num)
                : new fhpl(num, graph.ajbS(root.GApt).Y);
        }

        /// <summary>
        /// Moves each subtree so the connector point of its current layout lands on point2 of its
        /// connecting edge, then gives every subtree edge whose source is the root the point from
        /// the other end and the connecting edge's bends. It does nothing when no subtrees are
        /// stored.
        /// </summary>
        public override void jjoL(LqyC graph, mV0i pathDescriptors)
        {
            if ((this.c() == null) || mqf8.b<object>((ICollection<object>) this.c()))
            {
                return;
            }
            this.d().xY6i();
            IIterator cursorEnum = mqf8.c<object>(this.c());
            while (cursorEnum.HasNext())
            {
                SubtreeInfo info = (SubtreeInfo) cursorEnum.Next();
                zaldaNia.Algorithms.Edge edgeToRemove = info.ConnectingEdge;

                qqOh bends = graph.tja0(edgeToRemove);
                // flag tells whether the root is the connecting edge's target; when it is not, the
                // bend list goes through LqOx first, and the two end point getters are swapped so
                // point and point2 refer to the same end either way.
                bool flag = edgeToRemove.Target == info.Root;
                if (!flag)
                {
                    bends.LqOx();
                }
                fhpl point = flag ? graph.wjaN(edgeToRemove) : graph.ajbS(edgeToRemove);
                fhpl point2 = flag ? graph.ajbS(edgeToRemove) : graph.wjaN(edgeToRemove);
                int num = info.Placement;
                fhpl point3 = info.Layouts[num].ConnectorPoint;
                // The shift maps the layout's connector point onto point2. Example: point2 (100,
                // 50) and connector (20, 10) give dx 80 and dy 40.
                double num2 = point2.X - point3.X;
                double num3 = point2.Y - point3.Y;
                MoveSubtree(graph, info, num2, num3);
                fqJR enum3 = info.Edges.thhs();
                while (enum3.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge5 = enum3.SjnK;
                    // Only edges leaving the root are changed: point is set through Ija7, and if
                    // there are bends, each one is passed to bqOR on the edge's point list, which
                    // is then set back with hjaE.
                    if (edge5.Source == info.Root)
                    {
                        graph.Ija7(edge5, point);
                        if (!bends.kqOp())
                        {
                            qqOh points2 = graph.tja0(edge5);
                            IIterator iter = bends.b();
                            while (iter.HasNext())
                            {
                                points2.bqOR(iter.Next());
                            }
                            graph.hjaE(edge5, points2);
                        }
                    }
                    enum3.fj57();
                }
            }
        }

        /// <summary>
        /// Translates a subtree by dx and dy: its nodes through MjaF, its node labels, every bend
        /// of each subtree edge and its edge labels. Each bend list is rebuilt as a new list of
        /// shifted points and set with hjaE.
        /// </summary>
        private void MoveSubtree(LqyC graph, SubtreeInfo info, double dx, double dy)
        {
            gqJh cursor = info.Nodes.iqsw();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                graph.MjaF(node, dx, dy);
                if (nodeLabelProvider != null)
                {
                    YlAN[] locations = (YlAN[]) nodeLabelProvider.Get(node);
                    if (locations != null)
                    {
                        for (int i = 0; i < locations.Length; i++)
                        {
                            YlAN num = locations[i];
                            num.Hje1(num.X + dx, num.Y + dy);
                        }
                    }
                }
                cursor.fj57();
            }
            fqJR iter2 = info.Edges.thhs();
            while (iter2.vj5N())
            {
                zaldaNia.Algorithms.Edge edge5 = iter2.SjnK;
                qqOh points = graph.tja0(edge5);
                qqOh points2 = new qqOh();
                for (HhGx cell = points.kqOD; cell != null; cell = cell.ShGg())
                {
                    fhpl point = (fhpl) cell.AhGX;
                    fhpl point2 = new fhpl(point.X + dx, point.Y + dy);
                    points2.Add(point2);
                }
                graph.hjaE(edge5, points2);
                if (edgeLabelProvider != null)
                {
                    YlAN[] locations = (YlAN[]) edgeLabelProvider.Get(edge5);
                    if (locations != null)
                    {
                        for (int i = 0; i < locations.Length; i++)
                        {
                            YlAN num = locations[i];
                            num.Hje1(num.X + dx, num.Y + dy);
                        }
                    }
                }
                iter2.fj57();
            }
        }

        /// <summary>
        /// Computes the bounding box of the subtree in its current stored layout, including node
        /// margins, label boxes and edge paths, and turns it into dummy node margins measured from
        /// the connector point. The side facing the placement gets 0, and every margin is clamped
        /// at 0.
        /// </summary>
        private void ComputeDummyMargins(LqyC graph, SubtreeInfo info)
        {
            SubtreeLayout toolLayoutInfo = info.Layouts[info.Placement];

            // ojot registers NodeMarginProvider before calling this, so dpKey is that provider
            // here.
            IDataProvider dpKey = graph.ijb7(Wlql.LlqP);
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            gqJh cursor = info.Nodes.iqsw();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                eAYX exE = toolLayoutInfo.yj2l(node);
                Wlql modelParameter = (dpKey.Get(node) != null) ? (Wlql) dpKey.Get(node) : Wlql.Alqj;
                minX = Math.Min(minX, exE.X - modelParameter.plqu);
                minY = Math.Min(minY, exE.Y - modelParameter.ilqY);
                maxX = Math.Max(maxX, exE.X + exE.Aj2A + modelParameter.ilqO);
                maxY = Math.Max(maxY, exE.Y + exE.Vj2V + modelParameter.Mlq3);
                nhmK[] nhmKs = (toolLayoutInfo.GetNodeLabels(node));
                if (nhmKs != null)
                {
                    for (int i = 0; i < nhmKs.Length; i++)
                    {
                        vAxE exE2 = nhmKs[i].Oje4;
                        minX = Math.Min(minX, exE2.X);
                        minY = Math.Min(minY, exE2.Y);
                        maxX = Math.Max(maxX, exE2.X + exE2.Width);
                        maxY = Math.Max(maxY, exE2.Y + exE2.Height);
                    }
                }
                cursor.fj57();
            }
            rAp6 root = info.Root;
            bool isVertical = info.Placement == 1 || info.Placement == 3;
            fqJR cursor2 = info.Edges.thhs();
            while (cursor2.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor2.SjnK;
                fhpl[] points3 = VlAI.VlVT(toolLayoutInfo.Pj2h(edge), toolLayoutInfo.yj2l(edge.Source),
                    toolLayoutInfo.yj2l(edge.Target), 0.0).Fhp9();
                // For edges leaving the root, the first path point is ignored on one axis: X for
                // placements 1 and 3, Y otherwise, so only its other coordinate widens the box.
                bool skipFirstX = false;
                bool skipFirstY = false;
                if (edge.Source == root)
                {
                    if (isVertical)
                    {
                        skipFirstX = true;
                    }
                    else
                    {
                        skipFirstY = true;
                    }
                }
                for (int i = 0; i < points3.Length; i++)
                {
                    fhpl fhpl3 = points3[i];
                    if (i > 0 || !skipFirstX)
                    {
                        minX = Math.Min(minX, fhpl3.X);
                        maxX = Math.Max(maxX, fhpl3.X);
                    }
                    if (i > 0 || !skipFirstY)
                    {
                        minY = Math.Min(minY, fhpl3.Y);
                        maxY = Math.Max(maxY, fhpl3.Y);
                    }
                }
                nhmK[] edgeLabels = (toolLayoutInfo.GetEdgeLabels(edge));
                if (edgeLabels != null)
                {
                    for (int i = 0; i < edgeLabels.Length; i++)
                    {
                        vAxE exE3 = edgeLabels[i].Oje4;
                        minX = Math.Min(minX, exE3.X);
                        minY = Math.Min(minY, exE3.Y);
                        maxX = Math.Max(maxX, exE3.X + exE3.Width);
                        maxY = Math.Max(maxY, exE3.Y + exE3.Height);
                    }
                }
                cursor2.fj57();
            }
            fhpl connectorPoint = toolLayoutInfo.ConnectorPoint;
            double top;
            double left;
            double bottom;
            double right;
            // Example: placement 0 with minX 0, maxX 80, minY 10, maxY 110 and connector X 50
            // gives top 0, bottom 100, left 50 and right 30.
            if (info.Placement == 1)
            {
                left = 0.0;
                right = maxX - minX;
                top = connectorPoint.Y - minY;
                bottom = maxY - connectorPoint.Y;
            }
            else if (info.Placement == 0)
            {
                top = 0.0;
                bottom = maxY - minY;
                left = connectorPoint.X - minX;
                right = maxX - connectorPoint.X;
            }
            else if (info.Placement == 3)
            {
                right = 0.0;
                left = maxX - minX;
                top = connectorPoint.Y - minY;
                bottom = maxY - connectorPoint.Y;
            }
            else
            {
                bottom = 0.0;
                top = maxY - minY;
                left = connectorPoint.X - minX;
                right = maxX - connectorPoint.X;
            }
            // A negative result, from a connector point outside the box, becomes 0.
            nodeMargins.Set(info.DummyNode,
                Wlql.Create(Math.Max(0.0, top), Math.Max(0.0, left), Math.Max(0.0, bottom),
                    Math.Max(0.0, right)));
        }

        /// <summary>
        /// Registers NodeMarginProvider, then for each subtree reads the direction at the end of
        /// its reference edge's path. When h() is not 4 and that direction differs from
        /// CVEw.a(h()), the path is rewritten; when h() is 4, the stored layout matching the
        /// direction is applied instead. In both cases the dummy node's margins are computed last,
        /// because they depend on info.Placement.
        /// </summary>
        public override void ojot(LqyC graph, mV0i pathDescriptors, XV3n edgeOrder)
        {
            if ((this.c() != null) && !mqf8.b<object>((ICollection<object>) this.c()))
            {
                oldNodeMarginProvider = graph.ijb7(Wlql.LlqP);
                nodeMargins = graph.IjbT();
                graph.ujeh(Wlql.LlqP,
                    new NodeMarginProvider(this));

                IIterator cursorEnum = mqf8.c<object>(this.c());
                while (cursorEnum.HasNext())
                {
                    SubtreeInfo info = (SubtreeInfo) cursorEnum.Next();
                    // refEdge is the dummy node's CApn; when its source is the root, it is passed
                    // to edgeOrder.Kj26 before the path is read.
                    zaldaNia.Algorithms.Edge refEdge = info.DummyNode.CApn;
                    if (refEdge.Source == info.Root)
                    {
                        edgeOrder.Kj26(refEdge);
                    }
                    string path = pathDescriptors.BjeZ(refEdge);
                    // Only the last character of the path is decoded into the direction at the
                    // root.
                    VVeD rootDirection = VVeD.a(path[path.Length - 1]);
                    if (h() != 4)
                    {
                        // rootEdge is read before any change, so the final edgeOrder.d call can
                        // still use it after the reorder.
                        zaldaNia.Algorithms.Edge rootEdge = edgeOrder.l().b().SjnK;

                        VVeD dir = CVEw.a(h());
                        if (dir != rootDirection)
                        {
                            rAp6 target = refEdge.jAye(info.DummyNode);
                            // When Kj26 accepts the far end, dir is appended to the path directly
                            // if dir.a() or dir.b() equals refDirection, and after
                            // refDirection.a() otherwise.
                            if (pathDescriptors.Kj26(target))
                            {
                                string reference = pathDescriptors.BjeZ(refEdge);
                                VVeD refDirection = VVeD.a(reference[reference.Length - 1]);
                                if (dir.a() == refDirection || dir.b() == refDirection)
                                {
                                    pathDescriptors.a(refEdge, reference + dir);
                                }
                                else
                                {
                                    pathDescriptors.a(refEdge, reference + refDirection.a() + dir);
                                }
                                pathDescriptors.i(refEdge);
                                pathDescriptors.c(target);
                            }
                            else
                            {
                                zaldaNia.Algorithms.Edge firstAddedEdge = null;
                                bool isReversed = false;
                                // A far end whose XApW() is 1 keeps the edge: the direction
                                // becomes dir and the path value 4 is set. Otherwise the edge goes
                                // through RemoveReferenceEdge, this.a fills the one-element arrays
                                // with the direction and reversed flag read afterwards, and both
                                // the edge and its partner from edgeOrder.n are passed to
                                // graph.Ajbj.
                                if (target.XApW() == 1)
                                {
                                    rootDirection = dir;
                                    pathDescriptors.a(refEdge, 4);
                                    isReversed = true;
                                }
                                else
                                {
                                    RemoveReferenceEdge(graph, refEdge, pathDescriptors);
                                    VVeD[] vveDArray2 = new VVeD[1];
                                    bool[] flagArray = new bool[1];
                                    firstAddedEdge = this.a(target, pathDescriptors, edgeOrder, vveDArray2, flagArray);
                                    graph.Ajbj(refEdge);
                                    graph.Ajbj(edgeOrder.n(refEdge));
                                    if (firstAddedEdge != null)
                                    {
                                        CVEw.a(target, refEdge, firstAddedEdge, false);
                                    }
                                    rootDirection = vveDArray2[0];
                                    isReversed = flagArray[0];
                                }
                                // The fixed path string is chosen by direction: a reversed edge
                                // gets one character and any other edge gets three. A direction
                                // other than these four throws.
                                if (rootDirection.b(VVeD.SVew))
                                {
                                    pathDescriptors.a(refEdge, isReversed ? "<" : "<^<");
                                }
                                else if (rootDirection.b(VVeD.pVeI))
                                {
                                    pathDescriptors.a(refEdge, isReversed ? ">" : ">_>");
                                }
                                else if (rootDirection.b(VVeD.rVe8))
                                {
                                    pathDescriptors.a(refEdge, isReversed ? "^" : "^>^");
                                }
                                else if (rootDirection.b(VVeD.QVef))
                                {
                                    pathDescriptors.a(refEdge, isReversed ? "_" : "_<_");
                                }
                                else
                                {
                                    throw new InvalidOperationException("Unknown direction of reference edge");
                                }
                                pathDescriptors.i(refEdge);
                                // When a first added edge exists, isReversed is false and that
                                // edge's Vjew is 4, the reference edge gets value 0 instead of c
                                // being called on target.
                                if (firstAddedEdge != null && !isReversed && pathDescriptors.Vjew(firstAddedEdge) == 4)
                                {
                                    pathDescriptors.a(refEdge, 0);
                                }
                                else
                                {
                                    pathDescriptors.c(target);
                                }
                            }
                            // After the rewrite, edgeOrder is rebuilt through cjdR, and the stored
                            // rootEdge is passed back through d.
                            pathDescriptors.a(pathDescriptors.c(refEdge), 4);
                            edgeOrder.cjdR();
                            edgeOrder.d(edgeOrder.cjdR(rootEdge));
                        }
                    }
                    if (h() == 4)
                    {
                        // ApplySubtreeLayout updates info.Placement, which ComputeDummyMargins
                        // reads next, so these two calls must stay in this order.
                        ApplySubtreeLayout(graph, info, CVEw.a(rootDirection));
                    }
                    ComputeDummyMargins(graph, info);
                }
            }
        }

        /// <summary>
        /// Adds the edge's Vjew value to that of the edge found by p(edge), so the combined value
        /// is kept on the remaining edge, then passes both c(edge) and the edge itself to
        /// graph.xjbP.
        /// </summary>
        private void RemoveReferenceEdge(LqyC graph, zaldaNia.Algorithms.Edge edge, mV0i pathDescriptors)
        {
            zaldaNia.Algorithms.Edge sourceRefEdge = pathDescriptors.b().p(edge);
            pathDescriptors.a(sourceRefEdge, pathDescriptors.Vjew(edge) + pathDescriptors.Vjew(sourceRefEdge));
            graph.xjbP(pathDescriptors.c(edge));
            graph.xjbP(edge);
        }

        /// <summary>
        /// Copies the stored layout for a placement onto the graph: node sizes and positions, node
        /// label zj8T values, edge end points and bends, and edge label zj8T values. Nodes and
        /// edges the recording lacks are left unchanged.
        /// </summary>
        private void ApplySubtreeLayout(LqyC graph, SubtreeInfo info, sbyte placement)
        {
            SubtreeLayout toolLayoutInfo = info.Layouts[placement];
            gqJh cursor = info.Nodes.iqsw();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                eAYX origBounds = graph.yj2l(node);
                eAYX newBounds = toolLayoutInfo.yj2l(node);
                if (newBounds != null)
                {
                    origBounds.Mjem(newBounds.Aj2A, newBounds.Vj2V);
                    origBounds.Hje1(newBounds.X, newBounds.Y);
                }
                if (nodeLabelProvider != null)
                {
                    YlAN[] orgLocations = (YlAN[]) nodeLabelProvider.Get(node);
                    nhmK[] newLocations = (toolLayoutInfo.GetNodeLabels(node));
                    if (orgLocations != null && newLocations != null)
                    {
                        // Labels are matched by index; this works because LayoutSubtree built each
                        // recorded array from the same provider array, with one entry per label.
                        for (int i = 0; i < orgLocations.Length; i++)
                        {
                            orgLocations[i].zj8T = newLocations[i];
                        }
                    }
                }
                cursor.fj57();
            }
            fqJR edges = info.Edges.thhs();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                RAY7 pathOrig = graph.Pj2h(edge);
                RAY7 pathNew = toolLayoutInfo.Pj2h(edge);
                if (pathNew != null)
                {
                    pathOrig.SourcePoint = pathNew.SourcePoint;
                    pathOrig.TargetPoint = pathNew.TargetPoint;
                    // The path is cleared with tjeT after its end points are set, then each
                    // recorded bend is added again with ojeF.
                    pathOrig.tjeT();

                    for (int i = 0; i < pathNew.Jjep(); i++)
                    {
                        fhpl fhpl = pathNew.kje9(i);
                        pathOrig.ojeF(fhpl.X, fhpl.Y);
                    }
                }
                if (edgeLabelProvider != null)
                {
                    YlAN[] orgLocations = (YlAN[]) edgeLabelProvider.Get(edge);
                    nhmK[] newLocations = (toolLayoutInfo.GetEdgeLabels(edge));
                    if (orgLocations != null && newLocations != null)
                    {
                        for (int i = 0; i < orgLocations.Length; i++)
                        {
                            orgLocations[i].zj8T = newLocations[i];
                        }
                    }
                }
                edges.fj57();
            }
            // Recording the placement makes ComputeDummyMargins and jjoL use this layout.
            info.Placement = placement;
        }

        /// <summary>
        /// Runs the final steps: marks subtree edges true on the marker provider when it accepts
        /// values, passes each dummy node to graph.ejbq, flips reversed edges again, restores the
        /// affected-items and node-margin providers, and clears the list with a(null). With l()
        /// set, every graph edge is marked as well.
        /// </summary>
        public override void wjon(LqyC graph)
        {
            IList<object> infos = this.c();
            if (infos != null && !mqf8.b<object>((ICollection<object>) infos))
            {
                IDataProvider markerProvider = graph.ijb7(CVEw.mVEZ);
                // Marking is skipped when the provider is not an IDataAcceptor.
                if (markerProvider is IDataAcceptor)
                {
                    IDataAcceptor famg = (IDataAcceptor) (object) markerProvider;
                    IIterator infoEnum = mqf8.c<object>(infos);
                    while (infoEnum.HasNext())
                    {
                        fqJR enum2 = ((SubtreeInfo) infoEnum.Next()).Edges.thhs();
                        while (enum2.vj5N())
                        {
                            famg.SetBool(enum2.SjnK, true);
                            enum2.fj57();
                        }
                    }
                }
                IIterator iter = mqf8.c<object>(infos);
                while (iter.HasNext())
                {
                    SubtreeInfo info = (SubtreeInfo) iter.Next();
                    graph.ejbq(info.DummyNode);
                    Phhn reversedEdges = info.ReversedEdges;
                    // This flip is the counterpart of the single net flip left by LayoutSubtree's
                    // final run for the same edges.
                    if (reversedEdges != null && !reversedEdges.kqOp())
                    {
                        ReverseEdges(graph, reversedEdges);
                    }
                }
                if (oldAffectedItemsProvider != null)
                {
                    graph.ujeh(TVRI.NVGu, oldAffectedItemsProvider);
                }
                else
                {
                    graph.Ijbk(TVRI.NVGu);
                }
            }
            if (l())
            {
                IDataProvider markerProvider = graph.ijb7(CVEw.mVEZ);
                if (markerProvider is IDataAcceptor)
                {
                    IDataAcceptor famg = (IDataAcceptor) (object) markerProvider;
                    fqJR enum2 = graph.Cjbp();
                    while (enum2.vj5N())
                    {
                        famg.SetBool(enum2.SjnK, true);
                        enum2.fj57();
                    }
                }
            }
            // nodeMargins is null when ojot found no subtrees, and restoring the margin key is
            // skipped then.
            if (nodeMargins != null)
            {
                graph.Djb6(nodeMargins);
                if (oldNodeMarginProvider != null)
                {
                    graph.ujeh(Wlql.LlqP, oldNodeMarginProvider);
                }
                else
                {
                    graph.Ijbk(Wlql.LlqP);
                }
            }
            ((CVEw) this).a((IList<object>) null);
        }

        /// <summary>
        /// Flips each edge and passes its path to VlAI.klAQ, the same per-edge step that
        /// LayoutSubtree uses.
        /// </summary>
        private static void ReverseEdges(LqyC graph, Phhn edges)
        {
            fqJR cursor = edges.thhs();
            while (true)
            {
                if (!cursor.vj5N())
                {
                    break;
                }
                zaldaNia.Algorithms.Edge e = cursor.SjnK;
                graph.ReverseEdge(e);
                VlAI.klAQ(graph.Pj2h(e));
                cursor.fj57();
            }
        }

        /// <summary>
        /// The port group key is only touched when ConfigureGroupedLayouter replaced it. The root
        /// selection key is always restored or removed, because both layout paths register a
        /// selector before calling this.
        /// </summary>
        private void RestoreProviders(LqyC graph)
        {
            if (portGroupProviderReplaced)
            {
                if (oldPortGroupProvider != null)
                {
                    graph.ujeh(IlmA.BlmV, oldPortGroupProvider);
                }
                else
                {
                    graph.Ijbk(IlmA.BlmV);
                }
                portGroupProviderReplaced = false;
                oldPortGroupProvider = null;
            }
            if (oldRootSelectionProvider != null)
            {
                graph.ujeh(IlmA.slmG, oldRootSelectionProvider);
            }
            else
            {
                graph.Ijbk(IlmA.slmG);
            }
        }

        /// <summary>
        /// Returns true for connecting edges in affectedItems; for any other item it asks the old
        /// provider, or returns false when there was none. Example: with no old provider, an
        /// ordinary edge gives false.
        /// </summary>
        private sealed class AffectedItemsProvider : DataProviderBase
        {
            private readonly UV2P owner;

            public AffectedItemsProvider(UV2P owner)
            {
                this.owner = owner;
            }

            public override bool GetBool(object item)
            {
                return ((owner.affectedItems.Contains(item) || (owner.oldAffectedItemsProvider == null))
                        ? (owner.affectedItems.Contains(item)
                            ? true
                            : false)
                        : owner.oldAffectedItemsProvider.GetBool(item));
            }
        }

        /// <summary>
        /// Answers true only for the root given at construction, so the layouter starts from that
        /// node.
        /// </summary>
        private sealed class SubtreeRootSelector : DataProviderBase
        {
            private readonly rAp6 root;

            public SubtreeRootSelector(rAp6 root)
            {
                this.root = root;
            }

            public override bool GetBool(object item)
            {
                return (item == (object) root);
            }
        }

        /// <summary>
        /// Same rule as SubtreeRootSelector; LayoutWholeTree registers this one for the whole
        /// graph.
        /// </summary>
        private sealed class TreeRootSelector : DataProviderBase
        {
            private readonly rAp6 root;

            public TreeRootSelector(rAp6 root)
            {
                this.root = root;
            }

            public override bool GetBool(object item)
            {
                return (item == (object) root);
            }
        }

        /// <summary>
        /// A non-null value from the old provider wins; otherwise the margin that
        /// ComputeDummyMargins stored in nodeMargins is returned.
        /// </summary>
        private sealed class NodeMarginProvider : DataProviderBase
        {
            private readonly UV2P owner;

            public NodeMarginProvider(UV2P owner)
            {
                this.owner = owner;
            }

            public override object Get(object item)
            {
                if (owner.oldNodeMarginProvider != null && owner.oldNodeMarginProvider.Get(item) != null)
                {
                    return owner.oldNodeMarginProvider.Get(item);
                }
                return owner.nodeMargins.Get(item);
            }
        }

        /// <summary>
        /// Holds one layout result: inherited node bounds and edge paths, a connector point, and
        /// label arrays for each node and edge. The label maps are created on the first set, so the
        /// getters return null until then.
        /// </summary>
        private sealed class SubtreeLayout : OAOJ
        {
            private fhpl connectorPoint;
            private NqCc nodeLabelLayouts;
            private XqXT edgeLabelLayouts;

            public fhpl ConnectorPoint
            {
                get { return connectorPoint; }
                set { connectorPoint = value; }
            }

            public void SetEdgeLabels(zaldaNia.Algorithms.Edge edge, nhmK[] labels)
            {
                if (edgeLabelLayouts == null)
                {
                    edgeLabelLayouts = uhOT.ahOd();
                }
                edgeLabelLayouts.Set(edge, labels);
            }

            public nhmK[] GetEdgeLabels(zaldaNia.Algorithms.Edge edge)
            {
                if (edgeLabelLayouts == null)
                {
                    return null;
                }
                return (nhmK[]) edgeLabelLayouts.Get(edge);
            }

            public void SetNodeLabels(rAp6 node, nhmK[] labels)
            {
                if (nodeLabelLayouts == null)
                {
                    nodeLabelLayouts = uhOT.chOk();
                }
                nodeLabelLayouts.Set(node, labels);
            }

            public nhmK[] GetNodeLabels(rAp6 node)
            {
                if (nodeLabelLayouts == null)
                {
                    return null;
                }
                return (nhmK[]) nodeLabelLayouts.Get(node);
            }
        }

        /// <summary>
        /// Per-subtree state shared by every stage: Layouts has four slots indexed by placement,
        /// Placement names the layout currently on the graph, and ConnectingEdge joins Root to
        /// DummyNode.
        /// </summary>
        private sealed class SubtreeInfo
        {
            internal rAp6 DummyNode;
            internal zaldaNia.Algorithms.Edge ConnectingEdge;
            internal Tlcn EdgeDescriptor;
            internal rAp6 Root;
            internal Cqsf Nodes;
            internal Phhn Edges;
            internal Phhn ReversedEdges;
            internal SubtreeLayout[] Layouts;
            internal int Placement;
        }
    }
}
