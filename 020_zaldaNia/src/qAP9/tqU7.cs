/*
 * Wraps another layout stage and, before delegating to it, reroutes groups of edges that meet at
 * one node through shared dummy nodes. In each layer, edges at a node that share a key from HqUs.a
 * form a group. For each group whose edge data marks it as constrained, a new layer is inserted
 * beside the node's layer, holding one dummy per group. Groups whose edges end at the node get a
 * layer before it, and the others a layer after. Every change is queued as an IUndoAction and
 * replayed in queue order after the wrapped stage's bjxW returns, so the graph gets its original
 * edges back.
 */
using System.Collections.Generic;
using zaldaNia.Algorithms;

#pragma warning disable 108, 1591

namespace qAP9 {
    internal class tqU7 : XAQZ
    {
        /// <summary>
        /// Stage that receives the modified graph and layers; it is called exactly once per bjxW,
        /// between the rerouting and the undo pass.
        /// </summary>
        private XAQZ coreStage;

        /// <summary>
        /// Its b method runs on the layers right before the core stage.
        /// </summary>
        private xqHP layersHandler;

        internal tqU7(XAQZ coreStage, xqHP layersHandler)
        {
            this.coreStage = coreStage;
            this.layersHandler = layersHandler;
        }

        public virtual void bjxW(LqyC graph, TVhJ layers, pVhg layoutData, Iqqv itemFactory)
        {
            // Undo queue shared by the whole call; groups, edge restorations and layer removals
            // are appended in the order they happen and replayed in that order.
            qqOh undoActions = new qqOh();
            wqYi portGroups = (wqYi)graph.ijb7(Rl8D.IlIj).Get(graph);
            bool changed;
            // GetNormalLayers takes a snapshot before any insertion, so layers created inside this
            // loop are never visited themselves.
            for (IIterator layerCursor = mqf8.c<object>(GetNormalLayers(layers)); layerCursor.HasNext(); )
            {
                UVhs layer = (UVhs)layerCursor.Next();
                // The index is read fresh for each layer, so it already accounts for layers
                // inserted while handling earlier ones.
                int layerIndex = layer.jjg4();
                // The key map is per layer, so edges of different layers never fall into one
                // group.
                Bqwq groupsByKey = new Bqwq();
                IList<object> groups = new Lqf3();
                gqJh nodeCursor = layer.fj5h.iqsw();
                while (nodeCursor.vj5N())
                {
                    rAp6 node = nodeCursor.qjnJ;
                    if (layoutData.rjgw(node).Wjg7 == 0)
                    {
                        for (fqJR edgeCursor = node.QApv(); edgeCursor.vj5N(); edgeCursor.fj57())
                        {
                            zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                            HqUs.MqFY key = HqUs.a(node, edge, layoutData);
                            if (key != null)
                            {
                                // A missing key reads as null here, which starts a new list below.
                                Phhn sameGroup = (Phhn)groupsByKey[key];
                                if (sameGroup != null)
                                {
                                    // A group is created only when a list receives its second
                                    // edge. For three edges with one key, e1 makes [e1], e2 finds
                                    // Count 1 and creates the group, and e3 finds Count 2 and just
                                    // joins. Since the group holds the same list, later edges
                                    // still become part of it, and single edges never form a
                                    // group.
                                    if (sameGroup.Count == 1)
                                    {
                                        EdgeGroup group = new EdgeGroup(node, sameGroup);
                                        groups.Add((object)group);
                                    }
                                }
                                else
                                {
                                    sameGroup = new Phhn();
                                    groupsByKey[key] = sameGroup;
                                }
                                sameGroup.Add(edge);
                            }
                        }
                    }
                    nodeCursor.fj57();
                }
                // Layers without any multi-edge group are left untouched.
                if (mqf8.b<object>(groups))
                {
                    continue;
                }
                IList<object> targetGroups = new Lqf3();
                IList<object> sourceGroups = new Lqf3();
                IIterator groupCursor = mqf8.c<object>(groups);
                while (groupCursor.HasNext())
                {
                    EdgeGroup group = (EdgeGroup)groupCursor.Next();
                    if (group.IsConstrained(layoutData))
                    {
                        // Constrained groups are queued before their dummies exist; their Undo
                        // relies on InsertDummy having set the dummy.
                        undoActions.Add(group);
                        if (group.IsTargetGroup())
                        {
                            targetGroups.Add((object)group);
                        }
                        else
                        {
                            sourceGroups.Add((object)group);
                        }
                    }
                }
                if (!mqf8.b<object>(targetGroups))
                {
                    // The new layer is positioned from the current index, so it precedes the
                    // node's layer.
                    UVhs layerBefore = layers.HjgS((olD3)3, layerIndex);
                    NqCc dummiesBefore = uhOT.chOk();
                    IIterator targetCursor = mqf8.c<object>(targetGroups);
                    while (targetCursor.HasNext())
                    {
                        rAp6 dummy = ((EdgeGroup)targetCursor.Next()).InsertDummy(graph, layerBefore, itemFactory);
                        // Marks the new dummies so that the filter passed to itemFactory.a selects
                        // only edges touching them.
                        dummiesBefore.SetBool(dummy, true);
                    }
                    // Restore and layer-removal actions for the preceding layer are only queued
                    // when the current layer is not at index 0.
                    if (layerIndex > 0)
                    {
                        WVYw edgeInfoCursor = ((NqVt)itemFactory).a(layer, false, layerBefore, new PrecedingNodeFilter(dummiesBefore)).Cursor();
                        while (edgeInfoCursor.vj5N())
                        {
                            // Each edge info returned by itemFactory.a is queued so that its edge,
                            // data and extra node are put back after the core stage.
                            undoActions.Add(new RestoreEdgeAction((NqVt.NqqB)edgeInfoCursor.sj55));
                            edgeInfoCursor.fj57();
                        }
                        undoActions.Add(new RemoveLayerAction(layerBefore));
                    }
                    AssignPortGroups(layerBefore, layoutData, false, portGroups);
                    // Inserting before the current layer shifts it by one; for example, a layer at
                    // 4 becomes 5, so the after-layer below goes to 6 and Hjgy(layerIndex) still
                    // returns the current layer.
                    layerIndex++;
                }
                if (!mqf8.b<object>(sourceGroups))
                {
                    // The new layer goes directly after the current layer's possibly shifted
                    // index.
                    UVhs layerAfter = layers.HjgS((olD3)2, layerIndex + 1);
                    NqCc dummiesAfter = uhOT.chOk();
                    IIterator sourceCursor = mqf8.c<object>(sourceGroups);
                    while (sourceCursor.HasNext())
                    {
                        rAp6 dummy = ((EdgeGroup)sourceCursor.Next()).InsertDummy(graph, layerAfter, itemFactory);
                        dummiesAfter.SetBool(dummy, true);
                    }
                    // The true flag and FollowingNodeFilter select edges between the current layer
                    // and the new following layer that touch a fresh dummy.
                    WVYw edgeInfoCursor = ((NqVt)itemFactory).a(layers.Hjgy(layerIndex), true, layerAfter, new FollowingNodeFilter(dummiesAfter)).Cursor();
                    while (edgeInfoCursor.vj5N())
                    {
                        undoActions.Add(new RestoreEdgeAction((NqVt.NqqB)edgeInfoCursor.sj55));
                        edgeInfoCursor.fj57();
                    }
                    undoActions.Add(new RemoveLayerAction(layerAfter));
                    AssignPortGroups(layerAfter, layoutData, true, portGroups);
                }
            }
            // Changed is the negation of kqOp on the undo queue; it gates both port-group
            // refreshes.
            changed = !undoActions.kqOp();
            if (changed)
            {
                // Port groups are refreshed against the layers that now contain the new dummy
                // layers, before the core stage uses them.
                portGroups.a(layers);
                portGroups.c(layers);
            }
            layersHandler.b(layers);
            coreStage.bjxW(graph, layers, layoutData, itemFactory);
            // Undo replays from the head TqOI through dhG5 in queue order, so each EdgeGroup
            // restores its edges before the edge restorations and layer removals queued after it.
            for (HhGx cell = undoActions.TqOI; cell != null; cell = cell.dhG5())
            {
                ((IUndoAction)cell.AhGX).Undo(graph);
            }
            if (changed)
            {
                // A second refresh follows the undo pass so that port groups match the restored
                // layers.
                portGroups.a(layers);
                portGroups.c(layers);
            }
        }

        /// <summary>
        /// Copies port-group membership and grouping data from each dummy's neighbor in the
        /// original layer to the dummy. The neighbor is the first node from cAp2 when the new layer
        /// follows, and from LApb when it precedes.
        /// </summary>
        private void AssignPortGroups(UVhs layer, pVhg layoutData, bool isFollowingLayer, wqYi portGroups)
        {
            gqJh nodeCursor = layer.fj5h.iqsw();
            while (nodeCursor.vj5N())
            {
                rAp6 dummy = nodeCursor.qjnJ;
                oVhv dummyData = layoutData.rjgw(dummy);
                rAp6 neighbor;
                if (isFollowingLayer)
                {
                    neighbor = dummy.cAp2().qjnJ;
                }
                else
                {
                    neighbor = dummy.LApb().qjnJ;
                }
                oVhv neighborData = layoutData.rjgw(neighbor);
                rAp6 groupKey = neighborData.kjge();
                // A dummy only joins a port group when its neighbor's kjge key has one; otherwise
                // it keeps its own data.
                vqjC group = portGroups.BjeZ(groupKey);
                if (group != null)
                {
                    ((xq33)dummyData).fjbI(group.Qqjt);
                    group.c((object)dummy);
                }
                NlyK grouping = neighborData.qjgI();
                if (grouping != null)
                {
                    ((xq33)dummyData).GjMK(grouping);
                }
                nodeCursor.fj57();
            }
        }

        /// <summary>
        /// Returns the layers whose Wjg7 is 0, in index order, as a separate list that later
        /// insertions do not change.
        /// </summary>
        private static System.Collections.Generic.IList<object> GetNormalLayers(TVhJ layers)
        {
            Lqf3 result = new Lqf3();
            for (int i = 0; i < layers.Size(); i++)
            {
                UVhs layer = layers.Hjgy(i);
                if (layer.Wjg7 == 0)
                {
                    result.Add(layer);
                }
            }
            return result;
        }

        /// <summary>
        /// Accepts an edge when either endpoint is among the marked dummies of a preceding layer.
        /// </summary>
        private sealed class PrecedingNodeFilter : DataProviderBase
        {
            private readonly NqCc nodes;

            public PrecedingNodeFilter(NqCc nodes)
            {
                this.nodes = nodes;
            }

            public override bool GetBool(object item)
            {
                zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)item;
                return nodes.GetBool(edge.Source) || nodes.GetBool(edge.Target);
            }
        }

        /// <summary>
        /// Same test as PrecedingNodeFilter, applied to dummies of a following layer.
        /// </summary>
        private sealed class FollowingNodeFilter : DataProviderBase
        {
            private readonly NqCc nodes;

            public FollowingNodeFilter(NqCc nodes)
            {
                this.nodes = nodes;
            }

            public override bool GetBool(object item)
            {
                zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)item;
                return nodes.GetBool(edge.Source) || nodes.GetBool(edge.Target);
            }
        }

        /// <summary>
        /// Removes an inserted layer during the undo pass.
        /// </summary>
        private class RemoveLayerAction : tqU7.IUndoAction
        {
            private UVhs layer;

            internal RemoveLayerAction(UVhs layer)
            {
                this.layer = layer;
            }

            public virtual void Undo(LqyC graph)
            {
                layer.Remove();
            }
        }

        private class RestoreEdgeAction : tqU7.IUndoAction
        {
            private readonly NqVt.NqqB edgeInfo;
            internal RestoreEdgeAction(NqVt.NqqB edgeInfo)
            {
                this.edgeInfo = edgeInfo;
            }

            /// <summary>
            /// Puts the edge back with hjbR when SjbO reports it missing, otherwise reattaches it
            /// with xjbG to the stored endpoints d and e. It then restores the value c in the data
            /// map a and removes node f, the same way EdgeGroup.Undo removes its dummy.
            /// </summary>
            public virtual void Undo(LqyC graph)
            {
                zaldaNia.Algorithms.Edge edge = edgeInfo.b();
                if (!graph.SjbO(edge))
                {
                    graph.hjbR(edge);
                }
                else
                {
                    graph.xjbG(edge, edgeInfo.d(), edgeInfo.e());
                }
                edgeInfo.a().Set(edge, edgeInfo.c());
                graph.ejbq(edgeInfo.f());
            }
        }

        /// <summary>
        /// A set of edges at one node sharing a key, rerouted through a single dummy and restored
        /// by its Undo.
        /// </summary>
        private class EdgeGroup : tqU7.IUndoAction
        {
            private readonly rAp6 node;

            private readonly Phhn edges;

            private rAp6 dummy;

            private zaldaNia.Algorithms.Edge firstEdge;

            internal EdgeGroup(rAp6 node, Phhn edges)
            {
                this.node = node;
                this.edges = edges;
                // The representative edge decides direction, constraint checks and the dummy's
                // creation.
                firstEdge = edges.Vhha();
            }

            internal virtual bool IsTargetGroup()
            {
                // The group counts as a target group when its representative edge ends at the
                // node, which places its dummy in the preceding layer.
                return firstEdge.Target == node;
            }

            internal virtual rAp6 InsertDummy(LqyC graph, UVhs layer, Iqqv itemFactory)
            {
                // For a target group, the new edge runs from the dummy to the node; otherwise it
                // runs from the node to the dummy.
                bool atTarget = IsTargetGroup();
                dummy = itemFactory.yjrw(layer, firstEdge);
                rAp6 source;
                if (atTarget)
                {
                    source = dummy;
                }
                else
                {
                    source = node;
                }
                rAp6 target;
                if (atTarget)
                {
                    target = node;
                }
                else
                {
                    target = dummy;
                }
                // For a target group the source is the dummy, which can never be firstEdge.Source,
                // so the flags passed are false, true; for a source group whose first edge starts
                // at the node, they are true, false.
                bool sameDirection = firstEdge.Source == source;
                itemFactory.njtV(source, target, firstEdge, sameDirection, !sameDirection);
                // Each group edge is redirected to the dummy: an edge leaving the node now leaves
                // the dummy, and an edge entering the node now enters it. The original edge is
                // then removed with xjbP.
                for (fqJR edgeCursor = edges.thhs(); edgeCursor.vj5N(); edgeCursor.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                    if (edge.Source == node)
                    {
                        itemFactory.njtV(dummy, edge.Target, edge, false, true);
                    }
                    else
                    {
                        itemFactory.njtV(edge.Source, dummy, edge, true, false);
                    }
                    graph.xjbP(edge);
                }
                return dummy;
            }

            /// <summary>
            /// Removes the dummy and re-adds, via Ajbj, each group edge that SjbO reports missing.
            /// </summary>
            public virtual void Undo(LqyC graph)
            {
                graph.ejbq(dummy);
                fqJR edgeCursor = edges.thhs();
                while (edgeCursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                    if (!graph.SjbO(edge))
                    {
                        graph.Ajbj(edge);
                    }
                    edgeCursor.fj57();
                }
            }

            /// <summary>
            /// A group is constrained only if its representative edge's data holds the end-side
            /// value, yjtk for target groups or yjt7 for source groups, and that value reports
            /// true; a null value yields false.
            /// </summary>
            public virtual bool IsConstrained(pVhg layoutData)
            {
                EqhX edgeData = layoutData.Ajgf(firstEdge);
                if (IsTargetGroup())
                {
                    if (edgeData.yjtk() == null)
                    {
                        return false;
                    }
                    return edgeData.yjtk().JjIa();
                }
                if (edgeData.yjt7() == null)
                {
                    return false;
                }
                return edgeData.yjt7().XjI8();
            }
        }

        private interface IUndoAction
        {
            void Undo(LqyC graph);
        }
    }
}
