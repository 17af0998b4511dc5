/*
 * Computes layers for a graph whose nodes are nested in groups, one group level at a time. qjrj
 * builds the grouping and, if connectAncestors is set, adds helper edges between ancestors of
 * nodes in different groups. It then copies layer constraints onto the ancestors where the two
 * nodes' ancestries split, and starts LayerGroupContent at the top level. LayerGroupContent
 * redirects edges of nested content onto child group nodes, takes out excluded nodes and edges,
 * and runs the core layerer. It then puts back what belongs to the group, restores edge ends, and
 * recurses into each group node, splicing that group's layers into the parent's layer list.
 */
namespace qAP9
{
    using System;
    using System.Collections.Generic;

    internal class fq03 : UqAo
    {
        private readonly Rl8D owner;
        private readonly UqAo coreLayerer;
        private readonly UqAo fixedNodeLayerer;
        private readonly IDataProvider modeMap;
        private readonly NqCc reinsertedNodes;
        private readonly bool connectAncestors;
        private readonly bool useNodeIds;
        private readonly sbyte alignment;
        /// <summary>
        /// Rebuilt on every qjrj call; merges a child group's layers into the merged layer list of
        /// the current level.
        /// </summary>
        private qlng subgraphMerger;
        /// <summary>
        /// Maps from edge to its replaced end, filled by RedirectGroupEdges and read by
        /// RestoreRedirectedEdges; each redirect call replaces both maps, so one level must restore
        /// before a nested level redirects.
        /// </summary>
        private Vqa3 originalTargets;
        private Vqa3 originalSources;

        internal fq03(Rl8D owner, UqAo fixedNodeLayerer, IDataProvider modeMap, NqCc reinsertedNodes, bool connectAncestors, bool useNodeIds, sbyte alignment)
        {
            this.owner = owner;
            // The main layerer comes from the owner, while fixedNodeLayerer is supplied by the
            // caller and only runs after excluded nodes were collected.
            this.coreLayerer = owner.cY1K;
            this.fixedNodeLayerer = fixedNodeLayerer;
            this.modeMap = modeMap;
            this.reinsertedNodes = reinsertedNodes;
            this.connectAncestors = connectAncestors;
            this.useNodeIds = useNodeIds;
            this.alignment = alignment;
        }

        public virtual void qjrj(LqyC graph, TVhJ layers, pVhg layerData)
        {
            klQi grouping = new klQi(graph);
            // The same alignment code also picks where plain nodes go among merged layers in
            // LayerGroupContent.
            this.subgraphMerger = new nlnd((qlag) this.alignment);
            IDataProvider parentMap = new ParentProvider(grouping);
            GhOA groupView = new GhOA(graph, parentMap);
            Phhn helperEdges = new Phhn();
            if (this.connectAncestors)
            {
                IList<object> sourcePath = new Lqf3();
                IList<object> targetPath = new Lqf3();
                // The edge list is copied before the walk, so edges made by fjbV inside the loop
                // are not visited.
                fqJR edges = new Phhn(graph.Cjbp()).thhs();
                while (edges.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    if (!grouping.EYUI(edge))
                    {
                        sourcePath.Clear();
                        targetPath.Clear();
                        rAp6 source = edge.Source;
                        rAp6 target = edge.Target;
                        // Ancestor chains are built outermost first by inserting at index 0,
                        // stopping at the root kYUL, which is not itself included.
                        for (rAp6 group = grouping.MYUt(source); group != grouping.kYUL; group = grouping.MYUt(group))
                        {
                            sourcePath.Insert(0, group);
                        }
                        for (rAp6 group = grouping.MYUt(target); group != grouping.kYUL; group = grouping.MYUt(group))
                        {
                            targetPath.Insert(0, group);
                        }
                        // Length of the shared prefix of both chains. E.g. a source chain [G1, G2]
                        // and a target chain [G1, G3] give depth 1 and common group G1; chains
                        // with no shared first entry give depth 0, so the root kYUL is used.
                        int depth = 0;
                        while (depth < sourcePath.Count && depth < targetPath.Count && sourcePath[depth] == targetPath[depth])
                        {
                            depth++;
                        }
                        rAp6 commonGroup = depth > 0 ? (rAp6) sourcePath[depth - 1] : grouping.kYUL;
                        // gYUZ gives, for each end, the node it maps to within the common group;
                        // the helper edge joins those two results.
                        rAp6 sourceRepresentative = grouping.gYUZ(source, commonGroup);
                        rAp6 targetRepresentative = grouping.gYUZ(target, commonGroup);
                        helperEdges.Add(graph.fjbV(sourceRepresentative, targetRepresentative));
                    }
                    edges.fj57();
                }
            }
            // With useNodeIds off no constraint data is read, and TransferConstraints does
            // nothing.
            IDataProvider constraintData = this.useNodeIds ? graph.ijb7(wqu7.Uquk) : null;
            this.TransferConstraints(graph, grouping, constraintData);
            this.LayerGroupContent(graph, null, layers, grouping, groupView, layerData);
            // The provider read before TransferConstraints is put back under the same key once
            // layering has finished.
            if (constraintData != null)
            {
                graph.ujeh(wqu7.Uquk, constraintData);
            }
            // Each helper edge is passed to kjbl only after all group levels have been layered.
            fqJR helpers = helperEdges.thhs();
            while (helpers.vj5N())
            {
                graph.kjbl(helpers.SjnK);
                helpers.fj57();
            }
            grouping.TjeK();
        }

        /// <summary>
        /// Reads per-id constraint lists and feeds them to an SqOS builder for this graph. Kinds 2
        /// and -2 go to IjeL and gjen with the node's own id. Kinds -1, 1 and 0 are relative to a
        /// reference node and may be restated between ancestors. Any other kind, and a reference id
        /// that matches no node, is skipped.
        /// </summary>
        private void TransferConstraints(LqyC graph, klQi grouping, IDataProvider constraintData)
        {
            if (constraintData != null)
            {
                IDataProvider constraints = (IDataProvider) constraintData.Get(graph);
                if (constraints != null)
                {
                    IDataProvider ids = graph.ijb7(ElHJ.FlHK);
                    // Id-to-node lookup, so the reference id a constraint returns from c() can be
                    // resolved back to a node.
                    NqCc nodesById = uhOT.chOk();
                    for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
                    {
                        rAp6 node = nodes.qjnJ;
                        nodesById.Set(GetId(node, ids), node);
                    }
                    SqOS builder = new SqOS(graph);
                    for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
                    {
                        rAp6 node = nodes.qjnJ;
                        object id = GetId(node, ids);
                        qqOh nodeConstraints = (qqOh) constraints.Get(id);
                        if (nodeConstraints != null)
                        {
                            for (WVYw cursor = nodeConstraints.Cursor(); cursor.vj5N(); cursor.fj57())
                            {
                                kq0X constraint = (kq0X) cursor.sj55;
                                if (constraint is kq0M)
                                {
                                    kq0M layerConstraint = (kq0M) constraint;
                                    if (layerConstraint.b() == 2)
                                    {
                                        builder.IjeL(id);
                                    }
                                    else if (layerConstraint.b() == -2)
                                    {
                                        builder.gjen(id);
                                    }
                                    else
                                    {
                                        rAp6 constrained = node;
                                        rAp6 reference = (rAp6) nodesById.Get(layerConstraint.c());
                                        if (reference == null)
                                        {
                                            continue;
                                        }
                                        // The constraint moves onto the two branches SplitAncestry
                                        // returns, but only when both exist and neither equals the
                                        // other original node; otherwise the original pair is
                                        // kept.
                                        AncestorSplit split = SplitAncestry(constrained, reference, grouping);
                                        if (split.GetFirstBranch() != null && split.GetFirstBranch() != reference
                                            && split.GetSecondBranch() != null && split.GetSecondBranch() != constrained)
                                        {
                                            constrained = split.GetFirstBranch();
                                            reference = split.GetSecondBranch();
                                        }
                                        // The reference id comes first, then the constrained id,
                                        // with distance d() and weight a() for kinds -1 and 1;
                                        // kind 0 passes just the two ids.
                                        if (layerConstraint.b() == -1)
                                        {
                                            builder.Jjer(GetId(reference, ids), GetId(constrained, ids), layerConstraint.d(), layerConstraint.a());
                                        }
                                        else if (layerConstraint.b() == 1)
                                        {
                                            builder.cjeC(GetId(reference, ids), GetId(constrained, ids), layerConstraint.d(), layerConstraint.a());
                                        }
                                        else if (layerConstraint.b() == 0)
                                        {
                                            builder.ijet(GetId(reference, ids), GetId(constrained, ids));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the node's id from the id provider, or the node itself when there is no provider
        /// or the node has no id.
        /// </summary>
        private static object GetId(rAp6 node, IDataProvider ids)
        {
            if (ids == null)
                return node;
            if (ids.Get(node) != null)
                return ids.Get(node);
            return node;
        }

        /// <summary>
        /// Builds each node's chain through MYUt, the node itself included, and walks both chains
        /// in step. The last equal pair gives the common ancestor, and the first entries that
        /// differ are the branches, left null where a chain ran out. When both nodes have the same
        /// parent, only CommonAncestor is set, to that parent, and both branches stay null.
        /// </summary>
        private static AncestorSplit SplitAncestry(rAp6 first, rAp6 second, klQi grouping)
        {
            AncestorSplit split = new AncestorSplit();
            rAp6 parent = grouping.MYUt(first);
            if (parent != grouping.MYUt(second))
            {
                Cqsf firstPath = new Cqsf();
                for (rAp6 node = first; node != null; node = grouping.MYUt(node))
                {
                    firstPath.bqOR(node);
                }
                Cqsf secondPath = new Cqsf();
                for (rAp6 node = second; node != null; node = grouping.MYUt(node))
                {
                    secondPath.bqOR(node);
                }
                split.CommonAncestor = null;
                split.FirstBranch = null;
                split.SecondBranch = null;
                gqJh firstCursor = firstPath.iqsw();
                gqJh secondCursor = secondPath.iqsw();
                while (firstCursor.vj5N() && secondCursor.vj5N() && firstCursor.qjnJ == secondCursor.qjnJ)
                {
                    split.CommonAncestor = firstCursor.qjnJ;
                    firstCursor.fj57();
                    secondCursor.fj57();
                }
                if (firstCursor.vj5N())
                {
                    split.FirstBranch = firstCursor.qjnJ;
                }
                if (secondCursor.vj5N())
                {
                    split.SecondBranch = secondCursor.qjnJ;
                }
            }
            else
            {
                split.CommonAncestor = parent;
            }
            return split;
        }

        /// <summary>
        /// Layers the content of one group (null for the top level), then replaces each group node
        /// whose content produced layers with those layers. Setup runs as redirect, OY6v, stage a
        /// and exclusion. Teardown runs as stage b, xY6i and edge restore, all before the recursion
        /// below, so this level's redirect maps are used up before a nested call replaces them.
        /// </summary>
        private void LayerGroupContent(LqyC graph, rAp6 group, TVhJ layers, klQi grouping, GhOA groupView, pVhg layerData)
        {
            this.RedirectGroupEdges(graph, grouping, grouping.aYUs(group));
            groupView.OY6v(group);
            Nq0S stage = this.owner.EYmR(Hqjg.a(graph), KqGK.a(graph));
            stage.a(graph);
            Rl8D.ilI8 excluded = this.CollectExcludedElements(graph);
            this.coreLayerer.qjrj(graph, layers, layerData);
            MqEo.b(graph, layers);
            // Only excluded nodes whose parent is this group come back in this call.
            this.ReinsertExcludedElements(graph, layers, layerData, excluded, grouping, group);
            stage.b(graph);
            groupView.xY6i();
            this.RestoreRedirectedEdges(graph);
            // layerIndex only moves forward; spliced layers are stepped over because their groups
            // were already handled by the recursion.
            int layerIndex = 0;
            while (layerIndex < layers.Size())
            {
                Cqsf layerNodes = layers.Hjgy(layerIndex).fj5h;
                TVhJ mergedLayers = layers.DjgZ();
                Cqsf plainNodes = new Cqsf();
                bool merged = false;
                for (gqJh nodes = layerNodes.iqsw(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    if (!grouping.vYUD(node))
                    {
                        plainNodes.Add(node);
                    }
                    else
                    {
                        // Each group gets its own empty layer list from DjgZ, which the recursive
                        // call fills with the group's layered content.
                        TVhJ groupLayers = layers.DjgZ();
                        this.LayerGroupContent(graph, node, groupLayers, grouping, groupView, layerData);
                        // A group whose content yields no layers stays in this layer as an
                        // ordinary node.
                        if (groupLayers.Size() <= 0)
                        {
                            plainNodes.Add(node);
                        }
                        else
                        {
                            this.subgraphMerger.wY3D(graph, layerData, groupLayers, mergedLayers);
                            merged = true;
                        }
                    }
                }
                // A layer with no expanded group is kept as it is.
                if (!merged)
                {
                    layerIndex++;
                    continue;
                }
                // Plain nodes of this layer go into one merged layer picked by alignment: 18 gives
                // the first, 34 the last, 66 the middle, and any other code the first. E.g. with 5
                // merged layers 34 gives index 4 and 66 gives 2.
                int count = mergedLayers.Size();
                int targetIndex = 0;
                switch (this.alignment)
                {
                    case 18:
                        targetIndex = 0;
                        break;

                    case 34:
                        targetIndex = count - 1;
                        break;

                    case 66:
                        targetIndex = count / 2;
                        break;
                }
                for (gqJh nodes = plainNodes.iqsw(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    mergedLayers.Hjgy(targetIndex).Add(node);
                }
                // One new layer of type Wjg7 is inserted in front of the current layer for each
                // merged layer, in order, and its nodes are copied over; expanded group nodes are
                // placed in none of them.
                for (int offset = 0; offset < count; offset++)
                {
                    UVhs mergedLayer = mergedLayers.Hjgy(offset);
                    UVhs insertedLayer = layers.HjgS(mergedLayer.Wjg7, layerIndex + offset);
                    for (gqJh nodes = mergedLayer.fj5h.iqsw(); nodes.vj5N(); nodes.fj57())
                    {
                        rAp6 node = nodes.qjnJ;
                        insertedLayer.Add(node);
                    }
                }
                // After count layers are inserted, the original layer sits at layerIndex + count,
                // so that index is removed and the loop resumes with the following layer. E.g. at
                // index 2 with 3 merged layers, the new layers sit at 2 to 4, the old layer at 5
                // is removed, and the old next layer moves to 5.
                layerIndex += count;
                layers.Remove(layerIndex);
            }
        }

        /// <summary>
        /// Takes out of the graph, with xjbP, the nodes whose mode llId is 0 or 2 and that carry no
        /// marker, together with their edges. It also takes out each remaining edge whose mode is
        /// present and not 1. Removed items are recorded in the returned holder for
        /// ReinsertExcludedElements. Nodes are excluded only when modeMap is set; markers alone
        /// only exempt nodes.
        /// </summary>
        private Rl8D.ilI8 CollectExcludedElements(LqyC graph)
        {
            Rl8D.ilI8 excluded = new Rl8D.ilI8();
            IDataProvider markers = graph.ijb7(rlDQ.Wl8Y);
            if (this.modeMap != null || markers != null)
            {
                for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    object value = this.modeMap != null ? this.modeMap.Get(node) : null;
                    Rl8D.hlI2 mode = (Rl8D.hlI2) value;
                    if (mode != null && (mode.llId == 0 || mode.llId == 2))
                    {
                        if (markers == null || markers.Get(node) == null)
                        {
                            excluded.tlII.Add(node);
                        }
                    }
                }
                // Nodes are removed in a second loop, after all of them have been chosen, rather
                // than while the graph's node cursor is open.
                for (int index = 0; index < excluded.tlII.Count; index++)
                {
                    rAp6 node = (rAp6) excluded.tlII[index];
                    for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
                    {
                        zaldaNia.Algorithms.Edge edge = edges.SjnK;
                        excluded.MlIw.Add(edge);
                        graph.xjbP(edge);
                    }
                    graph.xjbP(node);
                }
            }
            if (this.modeMap != null)
            {
                fqJR edges = graph.Cjbp();
                while (edges.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    Rl8D.hlI2 mode = (Rl8D.hlI2) this.modeMap.Get(edge);
                    if (mode != null && mode.llId != 1)
                    {
                        excluded.MlIw.Add(edge);
                        graph.xjbP(edge);
                    }
                    edges.fj57();
                }
            }
            return excluded;
        }

        /// <summary>
        /// Adds back the excluded nodes whose parent is the given group and flags them in
        /// reinsertedNodes. Then it adds back each recorded edge whose two ends are both in the
        /// graph again; the rest stay in the lists. Removing a list entry leaves the index
        /// unchanged, so the entry that shifted down is checked next.
        /// </summary>
        private void ReinsertExcludedElements(LqyC graph, TVhJ layers, pVhg layerData, Rl8D.ilI8 excluded, klQi grouping, rAp6 group)
        {
            IIterator nodes = mqf8.c<object>(excluded.tlII);
            while (nodes.HasNext())
            {
                rAp6 node = (rAp6) nodes.Next();
                if (grouping.MYUt(node) == group)
                {
                    graph.Ajbj(node);
                    this.reinsertedNodes.SetBool(node, true);
                }
            }
            int edgeIndex = 0;
            while (edgeIndex < excluded.MlIw.Count)
            {
                zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) excluded.MlIw[edgeIndex];
                if (edge != null && graph.SjbO(edge.Source) && graph.SjbO(edge.Target))
                {
                    graph.Ajbj(edge);
                    mqf8.a<object>(excluded.MlIw, edgeIndex);
                }
                else
                {
                    edgeIndex++;
                }
            }
            // The check counts every excluded node, whether or not it was added back above.
            if (excluded.tlII.Count > 0)
            {
                this.fixedNodeLayerer.qjrj(graph, layers, layerData);
            }
            // Entries of elIZ are added back under the same both-ends-present rule.
            int otherIndex = 0;
            while (otherIndex < excluded.elIZ.Count)
            {
                zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) excluded.elIZ[otherIndex];
                if (graph.SjbO(edge.Source) && graph.SjbO(edge.Target))
                {
                    graph.Ajbj(edge);
                    mqf8.a<object>(excluded.elIZ, otherIndex);
                }
                else
                {
                    otherIndex++;
                }
            }
        }

        /// <summary>
        /// For each child that is itself a group, moves edges touching any of its descendants, at
        /// any depth, onto the group node. Edges gathered by mApB get the group as target, and
        /// edges gathered by BApE get it as source; edges already ending at the group are skipped.
        /// An edge between descendants of two different child groups is moved at both ends, and
        /// both old ends are recorded.
        /// </summary>
        private void RedirectGroupEdges(LqyC graph, klQi grouping, Cqsf children)
        {
            this.originalTargets = new Vqa3();
            this.originalSources = new Vqa3();
            for (gqJh cursor = children.iqsw(); cursor.vj5N(); cursor.fj57())
            {
                rAp6 group = cursor.qjnJ;
                if (grouping.vYUD(group))
                {
                    Cqsf descendants = new Cqsf();
                    this.CollectDescendants(grouping, group, descendants);
                    Phhn outEdges = new Phhn();
                    Phhn inEdges = new Phhn();
                    for (gqJh nodes = descendants.iqsw(); nodes.vj5N(); nodes.fj57())
                    {
                        rAp6 node = nodes.qjnJ;
                        inEdges.LqOu(node.mApB(null));
                        outEdges.LqOu(node.BApE(null));
                    }
                    fqJR incoming = inEdges.thhs();
                    while (incoming.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = incoming.SjnK;
                        if (edge.Source != group)
                        {
                            this.originalTargets.a(edge, edge.Target);
                            graph.xjbG(edge, edge.Source, group);
                        }
                        incoming.fj57();
                    }
                    fqJR outgoing = outEdges.thhs();
                    while (outgoing.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = outgoing.SjnK;
                        if (edge.Target != group)
                        {
                            this.originalSources.a(edge, edge.Source);
                            graph.xjbG(edge, group, edge.Target);
                        }
                        outgoing.fj57();
                    }
                }
            }
        }

        /// <summary>
        /// Works depth first, adding each child before that child's own content and recursing only
        /// into children that vYUD reports as groups.
        /// </summary>
        private void CollectDescendants(klQi grouping, rAp6 group, Cqsf descendants)
        {
            for (gqJh cursor = grouping.aYUs(group).iqsw(); cursor.vj5N(); cursor.fj57())
            {
                rAp6 child = cursor.qjnJ;
                descendants.Add(child);
                if (grouping.vYUD(child))
                {
                    this.CollectDescendants(grouping, child, descendants);
                }
            }
        }

        /// <summary>
        /// Walks a snapshot of the edge list taken before any end changes. Sources are put back in
        /// one pass and targets in a second, and edges with no recorded end are left as they are.
        /// </summary>
        private void RestoreRedirectedEdges(LqyC graph)
        {
            Phhn edges = new Phhn(graph.Cjbp());
            fqJR sourceCursor = edges.thhs();
            while (sourceCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = sourceCursor.SjnK;
                rAp6 source = (rAp6) this.originalSources.b(edge);
                if (source != null)
                {
                    graph.xjbG(edge, source, edge.Target);
                }
                sourceCursor.fj57();
            }
            fqJR targetCursor = edges.thhs();
            while (targetCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = targetCursor.SjnK;
                rAp6 target = (rAp6) this.originalTargets.b(edge);
                if (target != null)
                {
                    graph.xjbG(edge, edge.Source, target);
                }
                targetCursor.fj57();
            }
        }

        /// <summary>
        /// Answers each node with its parent from the grouping, and a null key with null; it is the
        /// parent data handed to GhOA.
        /// </summary>
        private sealed class ParentProvider : DataProviderBase
        {
            private readonly klQi grouping;

            public ParentProvider(klQi grouping)
            {
                this.grouping = grouping;
            }

            public override object Get(object c)
            {
                if (c == null)
                    return null;
                return this.grouping.MYUt((rAp6) c);
            }
        }

        /// <summary>
        /// Result of SplitAncestry; a field stays null when there is no common ancestor or a chain
        /// has no entry past it.
        /// </summary>
        private class AncestorSplit
        {
            internal rAp6 CommonAncestor;
            internal rAp6 FirstBranch;
            internal rAp6 SecondBranch;

            public virtual rAp6 GetCommonAncestor()
            {
                return this.CommonAncestor;
            }

            public virtual rAp6 GetFirstBranch()
            {
                return this.FirstBranch;
            }

            public virtual rAp6 GetSecondBranch()
            {
                return this.SecondBranch;
            }
        }
    }
}
