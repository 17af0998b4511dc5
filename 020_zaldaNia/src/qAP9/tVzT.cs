/*
 * Sets aside degree-one nodes whose only edge has a length value of 0, then puts them back next to
 * their single neighbor (the owner) once layers exist. The layerHints overload of a finds the
 * candidates and filters them through IsMovableLeaf, using the constraint data that
 * InitConstraintInfos builds. It passes the accepted leaves to the hider, grouped per owner in
 * leavesByOwner. The two-argument layer overload builds one LeafGroup per owner, sorts its leaves
 * into the owner's layer or a neighboring layer, inserts end layers when needed and places most
 * leaves. The three-argument overload then balances and places the groups kept beside their owner,
 * and a(graph) passes every edge reversed during placement to the reverser again. Each step reads
 * fields written by the one before, so the overloads depend on running in that order.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
    internal class tVzT
    {
        /// <summary>
        /// Created in the scan overload on the graph. It receives every accepted leaf there, and
        /// each later read of a leaf's edge is bracketed by gY6x before and xjbP after on this
        /// object.
        /// </summary>
        private chOO hider;
        private readonly XqAZ edgeReverser;
        private readonly pVhg layoutData;
        private readonly wqYi layerHandler;
        /// <summary>
        /// Created on the first reversal in MoveToAdjacentLayer. It stays null when no placed leaf
        /// ended with its source's layer index above its target's, and a(graph) then does nothing.
        /// </summary>
        private Phhn reversedEdges;
        /// <summary>
        /// Ids of nodes whose sequence-graph fixed flag holds a boxed bool of either value. It is
        /// built lazily in InitConstraintInfos, read only by HasSequenceConstraint, and set back to
        /// null at the end of the scan.
        /// </summary>
        private CAMh markedIds;
        /// <summary>
        /// Maps candidate id to ConstraintInfo. It is null when the graph has neither a
        /// layer-constraint nor a sequence-graph provider, and every reader treats null as "no
        /// constraint".
        /// </summary>
        private CAMh constraintInfos;
        /// <summary>
        /// Set once any leaf passes IsMovableLeaf; both layer overloads return at once while it is
        /// false.
        /// </summary>
        private bool hasLeaves;
        /// <summary>
        /// Groups whose same-layer leaves all passed HasNoConflict. It is created only by the
        /// two-argument layer overload, so the three-argument overload relies on that call having
        /// run whenever hasLeaves is true.
        /// </summary>
        private qqOh sequencedGroups;
        private NqCc leavesByOwner;
        /// <summary>
        /// Owners in the order their first leaf was accepted. The layer overload walks this list
        /// rather than the map, so groups are built in scan order and each owner once.
        /// </summary>
        private Cqsf owners;
        /// <summary>
        /// Set when any layer constraint anywhere has value 2. CreateGroup treats the owner's layer
        /// as the first layer only while this is set.
        /// </summary>
        private bool hasTopLayerConstraint;
        /// <summary>
        /// Set when any layer constraint has value -2. It gates the last-layer check in CreateGroup
        /// the same way.
        /// </summary>
        private bool hasBottomLayerConstraint;
        /// <summary>
        /// A null provider means IsEdgeIncluded accepts every edge.
        /// </summary>
        private IDataProvider includedEdges;

        internal tVzT(XqAZ reverser, wqYi handler, pVhg data, LqyC graph)
        {
            includedEdges = graph.ijb7(mq2m.vq2b);
            this.edgeReverser = reverser;
            this.layerHandler = handler;
            this.layoutData = data;
        }

        /// <summary>
        /// Without an edge-length provider nothing is collected, hasLeaves stays false and every
        /// later overload returns at once. layerHints may be null, in which case IsMovableLeaf
        /// skips the hint test.
        /// </summary>
        internal virtual void a(LqyC graph, IDataProvider layerHints)
        {
            IDataProvider edgeLengths = graph.ijb7(rlDQ.sl8H);
            if (edgeLengths == null)
            {
                return;
            }
            klQi groupInfo = new klQi(graph);
            Cqsf candidates = new Cqsf();
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                int degree = node.EApx();
                // The edge is read only when the node has an edge. The test below checks degree ==
                // 1 before HasZeroValue, so a null edge never reaches it.
                zaldaNia.Algorithms.Edge edge = null;
                if (degree > 0)
                {
                    edge = node.QApv().SjnK;
                }
                // A node becomes a candidate when groupInfo.vYUD is false for it, it has exactly
                // one edge, and that edge's length is exactly 0. A length of 0.5 or a second edge
                // keeps it out.
                if (!groupInfo.vYUD(node) && degree == 1 && tVzT.HasZeroValue(edge, edgeLengths))
                {
                    candidates.Add(node);
                }
                nodes.fj57();
            }
            // With no candidates, none of the providers, the hider or the owner collections are
            // created.
            if (!candidates.kqOp())
            {
                IDataProvider groupIds = graph.ijb7(TlzK.slza);
                IDataProvider partitionKeys = graph.ijb7(rlDQ.Jl8j);
                IDataProvider nodeIds = graph.ijb7(ElHJ.FlHK);
                IDataProvider nodeCounts = graph.ijb7(eqUe.wqU2);
                IDataProvider sourceValues = graph.ijb7(LllN.dllK);
                IDataProvider targetValues = graph.ijb7(LllN.sllC);
                // The constraint infos must exist before the filter loop, because
                // HasLayerConstraint and HasSequenceConstraint read them.
                this.InitConstraintInfos(graph, candidates, nodeIds);
                this.hider = new chOO(graph);
                this.leavesByOwner = uhOT.chOk();
                this.owners = new Cqsf();
                Cqsf movedLeaves = new Cqsf();
                gqJh cursor = candidates.iqsw();
                while (cursor.vj5N())
                {
                    rAp6 leaf = cursor.qjnJ;
                    if (this.IsMovableLeaf(leaf, groupInfo, nodeIds, groupIds, partitionKeys, layerHints, nodeCounts, sourceValues, targetValues))
                    {
                        movedLeaves.Add(leaf);
                        // For a degree-one node the first neighbor is its only neighbor. The owner
                        // is appended to owners only when its leaf list is first created, so
                        // repeated owners share one list.
                        rAp6 owner = leaf.HApe().qjnJ;
                        Cqsf leaves = (Cqsf)this.leavesByOwner.Get(owner);
                        if (leaves == null)
                        {
                            leaves = new Cqsf();
                            this.leavesByOwner.Set(owner, leaves);
                            this.owners.Add(owner);
                        }
                        leaves.Add(leaf);
                        this.hasLeaves = true;
                    }
                    cursor.fj57();
                }
                // All accepted leaves go to the hider in one call after the loop; rejected
                // candidates remain in the graph untouched.
                this.hider.xjbP(movedLeaves);
            }
            // groupInfo.TjeK runs whether or not candidates were found. markedIds is dropped
            // because only the filter reads it, while constraintInfos is kept for CreateGroup.
            groupInfo.TjeK();
            markedIds = null;
        }

        /// <summary>
        /// Used by CreateGroup to decide keepNextToOwner. It runs the cycle finder on the leaf's
        /// edge and returns false as soon as any result's info reports AjfM or sjf7. A null or
        /// clean result array gives true. The gY6x/xjbP pair around the edge read leaves the hider
        /// with the leaf as it found it.
        /// </summary>
        private bool HasNoConflict(LqyC graph, KqGK cycleFinder, rAp6 leaf)
        {
            hider.gY6x(leaf, true);
            zaldaNia.Algorithms.Edge edge = leaf.QApv().SjnK;
            YlAN[] results = cycleFinder.a(graph, edge, true);
            hider.xjbP(leaf);
            if (results != null)
            {
                for (int i = 0; i < results.Length; i++)
                {
                    YlRY info = results[i].mj2H;
                    if (info.AjfM() || info.sjf7())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Only candidates get a ConstraintInfo. Constraints between two non-candidates therefore
        /// matter only through the top and bottom flags. Ids come from GetId, so nodes without an
        /// id are keyed by themselves.
        /// </summary>
        private void InitConstraintInfos(LqyC graph, Cqsf candidates, IDataProvider nodeIds)
        {
            IDataProvider layerConstraintProvider = graph.ijb7(wqu7.Uquk);
            IDataProvider sequenceGraphProvider = graph.ijb7(Lq3O.Hq31);
            if (layerConstraintProvider == null && sequenceGraphProvider == null)
            {
                return;
            }
            this.constraintInfos = uhOT.ehOg();
            gqJh candidateCursor = candidates.iqsw();
            while (candidateCursor.vj5N())
            {
                object candidateId = tVzT.GetId(candidateCursor.qjnJ, nodeIds);
                this.constraintInfos.Set(candidateId, new ConstraintInfo());
                candidateCursor.fj57();
            }
            if (layerConstraintProvider != null)
            {
                // The provider yields, for the graph, a map from node id to a list of constraints;
                // a null map skips the whole layer part.
                IDataProvider constraintsById = (IDataProvider)layerConstraintProvider.Get(graph);
                if (constraintsById != null)
                {
                    gqJh nodes = graph.Vjbm();
                    while (nodes.vj5N())
                    {
                        rAp6 node = nodes.qjnJ;
                        object nodeId = tVzT.GetId(node, nodeIds);
                        qqOh constraints = (qqOh)constraintsById.Get(nodeId);
                        if (constraints != null)
                        {
                            WVYw constraintCursor = constraints.Cursor();
                            while (constraintCursor.vj5N())
                            {
                                kq0X constraint = (kq0X)constraintCursor.sj55;
                                // Only kq0M entries are read; c() names the other node and b()
                                // carries the value. Either end may be a candidate, so both infos
                                // are looked up.
                                if (constraint is kq0M layerConstraint)
                                {
                                    object otherId = layerConstraint.c();
                                    ConstraintInfo nodeInfo = (ConstraintInfo)this.constraintInfos.Get(nodeId);
                                    ConstraintInfo otherInfo = (ConstraintInfo)this.constraintInfos.Get(otherId);
                                    // The values 2 and -2 set the global flags whether or not a
                                    // candidate is involved. Being nonzero, they also mark any
                                    // candidate end as having an other-layer constraint below.
                                    if (layerConstraint.b() == 2)
                                    {
                                        this.hasTopLayerConstraint = true;
                                    }
                                    if (layerConstraint.b() == -2)
                                    {
                                        this.hasBottomLayerConstraint = true;
                                    }
                                    if (nodeInfo != null || otherInfo != null)
                                    {
                                        // Value 0 records a same-layer pairing on each candidate
                                        // end. HasLayerConstraint later accepts it only when the
                                        // partner is the leaf's owner.
                                        if (layerConstraint.b() == 0)
                                        {
                                            if (nodeInfo != null)
                                            {
                                                nodeInfo.AddSameLayerId(otherId);
                                            }
                                            if (otherInfo != null)
                                            {
                                                otherInfo.AddSameLayerId(nodeId);
                                            }
                                        }
                                        else
                                        {
                                            // Any nonzero value rejects the candidate outright
                                            // through hasOtherLayerConstraint, whatever the other
                                            // node is.
                                            if (nodeInfo != null)
                                            {
                                                nodeInfo.hasOtherLayerConstraint = true;
                                            }
                                            if (otherInfo != null)
                                            {
                                                otherInfo.hasOtherLayerConstraint = true;
                                            }
                                        }
                                    }
                                }
                                constraintCursor.fj57();
                            }
                        }
                        nodes.fj57();
                    }
                }
            }
            if (sequenceGraphProvider == null)
            {
                return;
            }
            zaldaNia.Algorithms.Graph sequenceGraph = (zaldaNia.Algorithms.Graph)sequenceGraphProvider.Get(graph);
            if (sequenceGraph == null)
            {
                return;
            }
            // The sequence graph maps each id of this graph to one of its own nodes. The loop
            // below inverts that map so sequence edges can be turned back into ids.
            IDictionary<object, object> sequenceNodesById = (IDictionary<object, object>)sequenceGraph.ijb7(vqP2.NqPb).Get(sequenceGraph);
            IDataProvider fixedFlags = sequenceGraph.ijb7(vqP2.BqPi);
            Bqwq idsBySequenceNode = new Bqwq();
            gqJh allNodes = graph.Vjbm();
            while (allNodes.vj5N())
            {
                object id = tVzT.GetId(allNodes.qjnJ, nodeIds);
                object sequenceNode = sequenceNodesById[id];
                idsBySequenceNode[sequenceNode] = id;
                allNodes.fj57();
            }
            // Each sequence edge from source to target records target as a successor of source and
            // source as a predecessor of target, on whichever ends are candidates.
            fqJR edges = sequenceGraph.Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                object sourceId = idsBySequenceNode[edge.Source];
                object targetId = idsBySequenceNode[edge.Target];
                ConstraintInfo sourceInfo = (ConstraintInfo)this.constraintInfos.Get(sourceId);
                if (sourceInfo != null)
                {
                    sourceInfo.AddNeighborId(targetId, false);
                }
                ConstraintInfo targetInfo = (ConstraintInfo)this.constraintInfos.Get(targetId);
                if (targetInfo != null)
                {
                    targetInfo.AddNeighborId(sourceId, true);
                }
                edges.fj57();
            }
            if (fixedFlags != null)
            {
                gqJh sequenceNodes = sequenceGraph.Vjbm();
                while (sequenceNodes.vj5N())
                {
                    rAp6 sequenceNode = sequenceNodes.qjnJ;
                    object flag = fixedFlags.Get(sequenceNode);
                    // Only a boxed bool counts, true and false alike. Null or any other value
                    // leaves the node unmarked.
                    if (true.Equals(flag) || false.Equals(flag))
                    {
                        if (this.markedIds == null)
                        {
                            this.markedIds = uhOT.ehOg();
                        }
                        this.markedIds.SetBool(idsBySequenceNode[sequenceNode], true);
                    }
                    sequenceNodes.fj57();
                }
            }
        }

        /// <summary>
        /// owner is the node at the far end of the leaf's single edge. The checks run in order and
        /// the first one that fails rejects the leaf; true means every check passed.
        /// </summary>
        private bool IsMovableLeaf(rAp6 leaf, klQi groupInfo, IDataProvider nodeIds, IDataProvider groupIds, IDataProvider partitionKeys, IDataProvider layerHints, IDataProvider nodeCounts, IDataProvider sourceValues, IDataProvider targetValues)
        {
            zaldaNia.Algorithms.Edge edge = leaf.QApv().SjnK;
            rAp6 owner = edge.jAye(leaf);
            // An owner that itself has degree one means the two nodes form an isolated pair, so
            // the leaf stays.
            if (owner.EApx() == 1)
            {
                return false;
            }
            if (groupInfo.vYUD(owner))
            {
                return false;
            }
            // The values from MYUt are compared by reference; a leaf whose value differs from its
            // owner's stays.
            if (groupInfo.MYUt(leaf) != (object)groupInfo.MYUt(owner))
            {
                return false;
            }
            if (this.PortsOnSameVerticalSide(edge))
            {
                return false;
            }
            if (this.HasGroupingInfo(edge))
            {
                return false;
            }
            if (layerHints != null)
            {
                // With hints given, a leaf without a hint or with llId other than 0 stays.
                Rl8D.hlI2 hint = (Rl8D.hlI2)layerHints.Get(leaf);
                if (hint == null || hint.llId != 0)
                {
                    return false;
                }
            }
            if (tVzT.HasNonDefaultValue(edge, sourceValues) || tVzT.HasNonDefaultValue(edge, targetValues))
            {
                return false;
            }
            if (tVzT.HasPositiveCount(leaf, nodeCounts))
            {
                return false;
            }
            if (tVzT.HasDifferentValue(leaf, owner, groupIds))
            {
                return false;
            }
            if (tVzT.HasDifferentKey(leaf, owner, partitionKeys))
            {
                return false;
            }
            // Layer and sequence constraints are tolerated only when they tie the leaf to its own
            // owner; any other partner keeps it in place.
            if (this.HasLayerConstraint(leaf, owner, nodeIds))
            {
                return false;
            }
            if (this.HasSequenceConstraint(leaf, owner, nodeIds))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when both port sides report JjIa or both report XjI8. yjtk is read as the source
        /// side and yjt7 as the target side. A missing side at either end gives false.
        /// </summary>
        private bool PortsOnSameVerticalSide(zaldaNia.Algorithms.Edge edge)
        {
            EqhX edgeData = this.layoutData.Ajgf(edge);
            Jlly sourceSide = edgeData.yjtk();
            Jlly targetSide = edgeData.yjt7();
            if (sourceSide == null || targetSide == null)
            {
                return false;
            }
            return (sourceSide.JjIa() && targetSide.JjIa()) || (sourceSide.XjI8() && targetSide.XjI8());
        }

        /// <summary>
        /// True when either end is in markedIds, or when the leaf has any sequence predecessor or
        /// successor other than its owner. Ids are compared by reference here. Example: a leaf
        /// whose only successor is the owner gives false, and one extra successor gives true.
        /// </summary>
        private bool HasSequenceConstraint(rAp6 leaf, rAp6 owner, IDataProvider nodeIds)
        {
            if (this.constraintInfos == null)
            {
                return false;
            }
            object leafId = tVzT.GetId(leaf, nodeIds);
            ConstraintInfo info = (ConstraintInfo)this.constraintInfos.Get(leafId);
            if (info == null)
            {
                return false;
            }
            object ownerId = tVzT.GetId(owner, nodeIds);
            if (this.markedIds != null && (this.markedIds.GetBool(ownerId) || this.markedIds.GetBool(leafId)))
            {
                return true;
            }
            qqOh predecessors = info.GetPredecessorIds();
            if (predecessors != null)
            {
                WVYw cursor = predecessors.Cursor();
                while (cursor.vj5N())
                {
                    if (cursor.sj55 != ownerId)
                    {
                        return true;
                    }
                    cursor.fj57();
                }
            }
            qqOh successors = info.GetSuccessorIds();
            if (successors != null)
            {
                WVYw cursor = successors.Cursor();
                while (cursor.vj5N())
                {
                    if (cursor.sj55 != ownerId)
                    {
                        return true;
                    }
                    cursor.fj57();
                }
            }
            return false;
        }

        /// <summary>
        /// True when the leaf has any nonzero layer constraint, or a same-layer partner other than
        /// its owner. Ids are compared by reference. A leaf with no ConstraintInfo, or no
        /// constraint infos at all, gives false.
        /// </summary>
        private bool HasLayerConstraint(rAp6 leaf, rAp6 owner, IDataProvider nodeIds)
        {
            if (this.constraintInfos == null)
            {
                return false;
            }
            object leafId = tVzT.GetId(leaf, nodeIds);
            ConstraintInfo info = (ConstraintInfo)this.constraintInfos.Get(leafId);
            if (info == null)
            {
                return false;
            }
            if (info.hasOtherLayerConstraint)
            {
                return true;
            }
            object ownerId = tVzT.GetId(owner, nodeIds);
            qqOh sameLayerIds = info.GetSameLayerIds();
            if (sameLayerIds == null)
            {
                return false;
            }
            WVYw cursor = sameLayerIds.Cursor();
            while (cursor.vj5N())
            {
                if (ownerId != cursor.sj55)
                {
                    return true;
                }
                cursor.fj57();
            }
            return false;
        }

        /// <summary>
        /// Any one of the four edge-data values being non-null rejects the leaf.
        /// </summary>
        private bool HasGroupingInfo(zaldaNia.Algorithms.Edge edge)
        {
            EqhX edgeData = this.layoutData.Ajgf(edge);
            return edgeData.Gjtb() != null || edgeData.Pjti() != null || edgeData.vjte() != null || edgeData.Fjt2() != null;
        }

        /// <summary>
        /// A null provider or a leaf without a key means no difference. A keyed leaf whose owner
        /// has no key differs; otherwise CompareTo decides, and only a result of 0 counts as equal.
        /// </summary>
        private static bool HasDifferentKey(rAp6 leaf, rAp6 owner, IDataProvider keys)
        {
            if (keys != null)
            {
                NlyK leafKey = (NlyK)keys.Get(leaf);
                NlyK ownerKey = (NlyK)keys.Get(owner);
                if (leafKey == null)
                {
                    return false;
                }
                if (ownerKey == null)
                {
                    return true;
                }
                return leafKey.CompareTo(ownerKey) != 0;
            }
            return false;
        }

        /// <summary>
        /// A leaf without a value never differs. Otherwise the two values are compared by
        /// reference, so an owner with no value differs from a leaf that has one.
        /// </summary>
        private static bool HasDifferentValue(rAp6 leaf, rAp6 owner, IDataProvider values)
        {
            if (values != null)
            {
                object leafValue = values.Get(leaf);
                object ownerValue = values.Get(owner);
                if (leafValue == null)
                {
                    return false;
                }
                return leafValue != ownerValue;
            }
            return false;
        }

        private static bool HasZeroValue(zaldaNia.Algorithms.Edge edge, IDataProvider values)
        {
            // Exact comparison with 0. The scan only calls this after checking the provider and
            // the node's degree, so both arguments are present.
            return values.GetDouble(edge) == 0d;
        }

        /// <summary>
        /// A missing provider or value counts as default. Otherwise the value passed through mqfE.a
        /// must satisfy mqf8.a, or the leaf is rejected.
        /// </summary>
        private static bool HasNonDefaultValue(zaldaNia.Algorithms.Edge edge, IDataProvider values)
        {
            if (values != null && values.Get(edge) != null)
            {
                return !mqf8.a(mqfE.a(values.Get(edge)));
            }
            return false;
        }

        /// <summary>
        /// A missing provider or value counts as no count; otherwise the stored value is cast to
        /// eqUe and tested for NjLj() &gt; 0.
        /// </summary>
        private static bool HasPositiveCount(rAp6 node, IDataProvider counts)
        {
            if (counts != null && counts.Get(node) != null)
            {
                return ((eqUe)counts.Get(node)).NjLj() > 0;
            }
            return false;
        }

        /// <summary>
        /// Runs once layers exist. For each owner it builds a LeafGroup and finds the normal layers
        /// around the owner, then inserts at most one new Normal layer at each end, shared by every
        /// group that lacks a neighbor there.
        /// </summary>
        internal virtual void a(LqyC graph, TVhJ layers)
        {
            if (!this.hasLeaves)
            {
                return;
            }
            qqOh groups = new qqOh();
            this.sequencedGroups = new qqOh();
            IDataProvider nodeIds = graph.ijb7(ElHJ.FlHK);
            // Built once over the whole graph and shared by every CreateGroup call.
            KqGK cycleFinder = KqGK.a((zaldaNia.Algorithms.Graph)graph);
            bool needsLayerAfter = false;
            bool needsLayerBefore = false;
            gqJh ownerCursor = this.owners.iqsw();
            while (ownerCursor.vj5N())
            {
                rAp6 owner = ownerCursor.qjnJ;
                Cqsf leaves = (Cqsf)this.leavesByOwner.Get(owner);
                if (leaves != null)
                {
                    LeafGroup group = this.CreateGroup(graph, layers, cycleFinder, nodeIds, owner, leaves);
                    // DetermineAdjacentLayers needs the finished lists, since it returns early
                    // when a group has no adjacent-layer leaves.
                    group.DetermineAdjacentLayers(layers, layers.Hjgy(group.ownerData.JjgX()));
                    // A group with leaves for the previous layer but no normal layer before its
                    // owner forces a new layer at index 0; the next side works the same way at the
                    // end.
                    if (!group.previousLayerLeaves.kqOp() && group.previousLayer == null)
                    {
                        needsLayerBefore = true;
                    }
                    if (!group.nextLayerLeaves.kqOp() && group.nextLayer == null)
                    {
                        needsLayerAfter = true;
                    }
                    groups.Add(group);
                    if (group.keepNextToOwner)
                    {
                        this.sequencedGroups.Add(group);
                    }
                }
                ownerCursor.fj57();
            }
            UVhs firstLayer = null;
            if (needsLayerBefore)
            {
                firstLayer = layers.HjgS(olD3.Normal, 0);
            }
            UVhs lastLayer = null;
            if (needsLayerAfter)
            {
                // Inserting at Size() after any insertion at 0 still appends at the true end.
                lastLayer = layers.HjgS(olD3.Normal, layers.Size());
            }
            // After this fill, every group whose previous or next list has leaves has a target
            // layer. Groups with an empty list may keep null, which MoveToAdjacentLayer never
            // reads.
            if (needsLayerBefore || needsLayerAfter)
            {
                WVYw cursor = groups.Cursor();
                while (cursor.vj5N())
                {
                    LeafGroup group = (LeafGroup)cursor.sj55;
                    if (group != null)
                    {
                        if (group.previousLayer == null)
                        {
                            group.previousLayer = firstLayer;
                        }
                        if (group.nextLayer == null)
                        {
                            group.nextLayer = lastLayer;
                        }
                    }
                    cursor.fj57();
                }
            }
            // Every adjacent-layer move finishes before any leaf enters its owner's layer.
            WVYw assignCursor = groups.Cursor();
            while (assignCursor.vj5N())
            {
                ((LeafGroup)assignCursor.sj55).AssignAdjacentLayers(graph);
                assignCursor.fj57();
            }
            WVYw ownerLayerCursor = groups.Cursor();
            while (ownerLayerCursor.vj5N())
            {
                LeafGroup group = (LeafGroup)ownerLayerCursor.sj55;
                // Groups not kept beside their owner are placed now with a null edge handler,
                // which MoveIntoOwnerLayer reads only for kept groups. Kept groups wait for the
                // three-argument overload.
                if (!group.keepNextToOwner)
                {
                    group.AssignOwnerLayer(graph, layers, null);
                }
                ownerLayerCursor.fj57();
            }
            this.layerHandler.a(layers);
            this.layerHandler.c(layers);
            this.layerHandler.Vjew(layers);
        }

        /// <summary>
        /// Places only the groups collected in sequencedGroups, so it returns when there are none.
        /// </summary>
        internal virtual void a(LqyC graph, TVhJ layers, wq0J edgeHandler)
        {
            if (!this.hasLeaves || this.sequencedGroups.kqOp())
            {
                return;
            }
            WVYw cursor = this.sequencedGroups.Cursor();
            while (cursor.vj5N())
            {
                LeafGroup group = (LeafGroup)cursor.sj55;
                // BalanceSides may move leaves between the leading and trailing lists, so it must
                // run before AssignOwnerLayer reads them.
                group.BalanceSides();
                group.AssignOwnerLayer(graph, layers, edgeHandler);
                cursor.fj57();
            }
            this.layerHandler.c(layers);
            this.layerHandler.Vjew(layers);
        }

        /// <summary>
        /// Included means the provider is absent or marks the edge true.
        /// </summary>
        private bool IsEdgeIncluded(zaldaNia.Algorithms.Edge edge)
        {
            return this.includedEdges == null || this.includedEdges.GetBool(edge);
        }

        /// <summary>
        /// Builds the group in two passes. The first pass places leaves whose constraints or ports
        /// decide the spot and records them in assigned. The second spreads the rest.
        /// keepNextToOwner then stays true only if every leading and trailing leaf passes
        /// HasNoConflict.
        /// </summary>
        private LeafGroup CreateGroup(LqyC graph, TVhJ layers, KqGK cycleFinder, IDataProvider nodeIds, rAp6 owner, Cqsf leaves)
        {
            LeafGroup group = new LeafGroup(this, owner, layers);
            int layerIndex = group.ownerData.JjgX();
            // The owner counts as pinned to the last or first layer only when a bottom or top
            // constraint exists somewhere. Otherwise an end layer is treated like any other, and
            // phase two may insert a layer beyond it.
            bool inLastLayer = this.hasBottomLayerConstraint && layerIndex == layers.Size() - 1;
            bool inFirstLayer = this.hasTopLayerConstraint && layerIndex == 0;
            Iqap assigned = new Iqap();
            gqJh cursor = leaves.iqsw();
            while (cursor.vj5N())
            {
                rAp6 leaf = cursor.qjnJ;
                this.hider.gY6x(leaf, true);
                zaldaNia.Algorithms.Edge edge = leaf.QApv().SjnK;
                ConstraintInfo info = this.constraintInfos != null ? (ConstraintInfo)this.constraintInfos.Get(tVzT.GetId(leaf, nodeIds)) : null;
                bool edgeIncluded = this.IsEdgeIncluded(edge);
                if (this.HasSameLayerPartner(owner, nodeIds, info))
                {
                    // Same-layer leaves alternate, going trailing when the lists are equal. So the
                    // first goes trailing, the second leading and the third trailing. They are not
                    // fixed, so BalanceSides may still move them.
                    if (group.leadingLeaves.Count >= group.trailingLeaves.Count)
                    {
                        group.trailingLeaves.Add(leaf);
                    }
                    else
                    {
                        group.leadingLeaves.Add(leaf);
                    }
                    assigned.b(leaf);
                }
                else if (edgeIncluded && this.HasSuccessor(owner, nodeIds, info))
                {
                    // A leaf whose sequence successor is the owner goes before it. The side is
                    // fixed and the rule needs an included edge.
                    group.leadingLeaves.Add(leaf);
                    assigned.b(leaf);
                    group.FixSide(leaf);
                }
                else if (edgeIncluded && this.HasPredecessor(owner, nodeIds, info))
                {
                    // A leaf whose sequence predecessor is the owner goes after it, fixed, under
                    // the same included-edge rule.
                    group.trailingLeaves.Add(leaf);
                    assigned.b(leaf);
                    group.FixSide(leaf);
                }
                else if (this.AssignByPortConstraints(leaf, group, inFirstLayer, inLastLayer, edgeIncluded))
                {
                    // AssignByPortConstraints adds the leaf to a list itself. False means the
                    // ports left the choice open, so the leaf waits for the second pass.
                    assigned.b(leaf);
                }
                this.hider.xjbP(leaf);
                cursor.fj57();
            }
            gqJh remaining = leaves.iqsw();
            while (remaining.vj5N())
            {
                rAp6 leaf = remaining.qjnJ;
                if (!assigned.c(leaf))
                {
                    this.hider.gY6x(leaf, true);
                    zaldaNia.Algorithms.Edge edge = leaf.QApv().SjnK;
                    this.hider.xjbP(leaf);
                    bool edgeIncluded = this.IsEdgeIncluded(edge);
                    // Leftover leaves with an included edge first fill an empty trailing list,
                    // then an empty leading list. The rest go trailing when both pins hold,
                    // previous when pinned last, next when pinned first. Otherwise they alternate
                    // with ties to next: three leftovers go next, previous, next.
                    if (edgeIncluded && group.trailingLeaves.kqOp())
                    {
                        group.trailingLeaves.Add(leaf);
                    }
                    else if (edgeIncluded && group.leadingLeaves.kqOp())
                    {
                        group.leadingLeaves.Add(leaf);
                    }
                    else if (inLastLayer && inFirstLayer)
                    {
                        group.trailingLeaves.Add(leaf);
                    }
                    else if (inLastLayer)
                    {
                        group.previousLayerLeaves.Add(leaf);
                    }
                    else if (inFirstLayer)
                    {
                        group.nextLayerLeaves.Add(leaf);
                    }
                    else if (group.nextLayerLeaves.Count <= group.previousLayerLeaves.Count)
                    {
                        group.nextLayerLeaves.Add(leaf);
                    }
                    else
                    {
                        group.previousLayerLeaves.Add(leaf);
                    }
                }
                remaining.fj57();
            }
            // Starts true and turns false at the first leading, then trailing, leaf that fails
            // HasNoConflict. A group with no same-layer leaves keeps true.
            group.keepNextToOwner = true;
            gqJh leadingCursor = group.leadingLeaves.iqsw();
            while (leadingCursor.vj5N())
            {
                rAp6 leaf = leadingCursor.qjnJ;
                if (!this.HasNoConflict(graph, cycleFinder, leaf))
                {
                    group.keepNextToOwner = false;
                    break;
                }
                leadingCursor.fj57();
            }
            if (group.keepNextToOwner)
            {
                gqJh trailingCursor = group.trailingLeaves.iqsw();
                while (trailingCursor.vj5N())
                {
                    rAp6 leaf = trailingCursor.qjnJ;
                    if (!this.HasNoConflict(graph, cycleFinder, leaf))
                    {
                        group.keepNextToOwner = false;
                        break;
                    }
                    trailingCursor.fj57();
                }
            }
            return group;
        }

        /// <summary>
        /// A side is constrained when present and vjIS() is false. The method returns false when
        /// neither side is constrained or no rule matches, leaving the leaf for CreateGroup's
        /// second pass. Every true result has already added the leaf to exactly one list.
        /// </summary>
        private bool AssignByPortConstraints(rAp6 leaf, LeafGroup group, bool inFirstLayer, bool inLastLayer, bool edgeIncluded)
        {
            zaldaNia.Algorithms.Edge edge = leaf.QApv().SjnK;
            EqhX edgeData = this.layoutData.Ajgf(edge);
            bool leafIsSource = (object)edge.Source == leaf;
            // yjtk is the source side and yjt7 the target side, so which end is the owner's
            // depends on whether the leaf is the edge source.
            Jlly ownerSide = leafIsSource ? edgeData.yjt7() : edgeData.yjtk();
            Jlly leafSide = leafIsSource ? edgeData.yjtk() : edgeData.yjt7();
            bool ownerConstrained = ownerSide != null && !ownerSide.vjIS();
            bool leafConstrained = leafSide != null && !leafSide.vjIS();
            if (!ownerConstrained && !leafConstrained)
            {
                return false;
            }
            // Only the leaf side is constrained. JjIa sends the leaf to the previous layer unless
            // the owner is pinned first, and XjI8 to the next unless pinned last. WjIf puts it
            // trailing; anything else, including a blocked JjIa or XjI8, puts it leading. Both
            // same-layer cases are fixed.
            if (!ownerConstrained)
            {
                // With an excluded edge, a TjIZ or WjIf leaf side cannot be placed in the owner's
                // layer by this rule.
                if (!edgeIncluded && (leafSide.TjIZ() || leafSide.WjIf()))
                {
                    return false;
                }
                if (leafSide.JjIa() && !inFirstLayer)
                {
                    group.previousLayerLeaves.Add(leaf);
                    return true;
                }
                if (leafSide.XjI8() && !inLastLayer)
                {
                    group.nextLayerLeaves.Add(leaf);
                    return true;
                }
                if (leafSide.WjIf())
                {
                    group.trailingLeaves.Add(leaf);
                    group.FixSide(leaf);
                    return true;
                }
                group.leadingLeaves.Add(leaf);
                group.FixSide(leaf);
                return true;
            }
            // Only the owner side is constrained, and the mapping mirrors the case above. Owner
            // JjIa sends the leaf to the next layer, XjI8 to the previous, WjIf leading and
            // anything else trailing.
            if (!leafConstrained)
            {
                if (!edgeIncluded && (ownerSide.TjIZ() || ownerSide.WjIf()))
                {
                    return false;
                }
                if (ownerSide.JjIa() && !inLastLayer)
                {
                    group.nextLayerLeaves.Add(leaf);
                    return true;
                }
                if (ownerSide.XjI8() && !inFirstLayer)
                {
                    group.previousLayerLeaves.Add(leaf);
                    return true;
                }
                if (ownerSide.WjIf())
                {
                    group.leadingLeaves.Add(leaf);
                    group.FixSide(leaf);
                    return true;
                }
                group.trailingLeaves.Add(leaf);
                group.FixSide(leaf);
                return true;
            }
            // Both ends TjIZ or both WjIf always ends in an adjacent layer. Next is chosen when
            // pinned first and previous when pinned last. Otherwise the lists are balanced with
            // ties to next: with 2 previous and 2 next, the leaf goes next.
            if ((ownerSide.TjIZ() && leafSide.TjIZ()) || (ownerSide.WjIf() && leafSide.WjIf()))
            {
                if (inFirstLayer)
                {
                    group.nextLayerLeaves.Add(leaf);
                    return true;
                }
                if (inLastLayer)
                {
                    group.previousLayerLeaves.Add(leaf);
                    return true;
                }
                if (group.previousLayerLeaves.Count >= group.nextLayerLeaves.Count)
                {
                    group.nextLayerLeaves.Add(leaf);
                }
                else
                {
                    group.previousLayerLeaves.Add(leaf);
                }
                return true;
            }
            // Owner JjIa with a leaf side other than JjIa, or owner TjIZ or WjIf with leaf XjI8,
            // sends the leaf to the next layer unless the owner is pinned last.
            if (!inLastLayer && ((ownerSide.JjIa() && !leafSide.JjIa()) || (ownerSide.TjIZ() && leafSide.XjI8()) || (ownerSide.WjIf() && leafSide.XjI8())))
            {
                group.nextLayerLeaves.Add(leaf);
                return true;
            }
            // Mirror of the rule above for the previous layer, blocked when the owner is pinned
            // first.
            if (!inFirstLayer && ((ownerSide.XjI8() && !leafSide.XjI8()) || (ownerSide.TjIZ() && leafSide.JjIa()) || (ownerSide.WjIf() && leafSide.JjIa())))
            {
                group.previousLayerLeaves.Add(leaf);
                return true;
            }
            // Only an included edge allows the opposite-side pairs to stay in the owner's layer:
            // owner TjIZ with leaf WjIf goes trailing, and the reverse pair goes leading, both
            // fixed.
            if (edgeIncluded && ownerSide.TjIZ() && leafSide.WjIf())
            {
                group.trailingLeaves.Add(leaf);
                group.FixSide(leaf);
                return true;
            }
            if (edgeIncluded && ownerSide.WjIf() && leafSide.TjIZ())
            {
                group.leadingLeaves.Add(leaf);
                group.FixSide(leaf);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches by Equals against the node's id. A null info or a missing same-layer list gives
        /// false.
        /// </summary>
        private bool HasSameLayerPartner(rAp6 node, IDataProvider nodeIds, ConstraintInfo info)
        {
            if (info != null && info.sameLayerIds != null)
            {
                object id = tVzT.GetId(node, nodeIds);
                WVYw cursor = info.sameLayerIds.Cursor();
                while (cursor.vj5N())
                {
                    if (cursor.sj55.Equals(id))
                    {
                        return true;
                    }
                    cursor.fj57();
                }
            }
            return false;
        }

        /// <summary>
        /// True when the info lists the node's id among its successors; a null info gives false.
        /// </summary>
        private bool HasSuccessor(rAp6 node, IDataProvider nodeIds, ConstraintInfo info)
        {
            if (info != null && info.HasSuccessorId(tVzT.GetId(node, nodeIds)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the info lists the node's id among its predecessors; a null info gives false.
        /// </summary>
        private bool HasPredecessor(rAp6 node, IDataProvider nodeIds, ConstraintInfo info)
        {
            if (info != null && info.HasPredecessorId(tVzT.GetId(node, nodeIds)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes each edge recorded by MoveToAdjacentLayer to the reverser again, in recorded
        /// order.
        /// </summary>
        internal virtual void a(LqyC graph)
        {
            if (this.reversedEdges != null)
            {
                fqJR cursor = this.reversedEdges.thhs();
                while (cursor.vj5N())
                {
                    this.edgeReverser.yjr6(graph, this.layoutData, cursor.SjnK);
                    cursor.fj57();
                }
            }
        }

        /// <summary>
        /// Copies qjgI only when the source has a value, the target has none and the target is an
        /// xq33; otherwise the target is left unchanged. Placement uses it to give each leaf its
        /// owner's value.
        /// </summary>
        internal static void a(oVhv target, oVhv source)
        {
            if (source.qjgI() != null && target.qjgI() == null && target is xq33 targetData)
            {
                targetData.GjMK(source.qjgI());
            }
        }

        /// <summary>
        /// Falls back to the node itself when there is no provider or no id, so id lookups and
        /// comparisons must use this same fallback throughout.
        /// </summary>
        private static object GetId(rAp6 node, IDataProvider ids)
        {
            if (ids == null)
            {
                return node;
            }
            object id = ids.Get(node);
            return id ?? node;
        }

        /// <summary>
        /// One owner's leaves, sorted into four lists. Trailing and leading leaves go into the
        /// owner's layer, after and before it when kept beside it. nextLayerLeaves and
        /// previousLayerLeaves go to the neighboring normal layers.
        /// </summary>
        private class LeafGroup
        {
            private readonly rAp6 owner;

            internal readonly oVhv ownerData;

            internal readonly Cqsf trailingLeaves;

            internal readonly Cqsf leadingLeaves;

            internal readonly Cqsf nextLayerLeaves;

            internal readonly Cqsf previousLayerLeaves;

            /// <summary>
            /// Null until DetermineAdjacentLayers or the end-layer fill in the layer overload sets
            /// it.
            /// </summary>
            internal UVhs previousLayer;

            internal UVhs nextLayer;

            /// <summary>
            /// Set by CreateGroup. When true, leaves are inserted right beside the owner and their
            /// edges go to the edge handler.
            /// </summary>
            internal bool keepNextToOwner;

            /// <summary>
            /// Leaves placed by a sequence or port rule; BalanceSides skips them. Created on the
            /// first FixSide call.
            /// </summary>
            private NqCc fixedSideLeaves;

            private readonly tVzT outer;

            internal LeafGroup(tVzT outer, rAp6 owner, TVhJ layers)
            {
                this.outer = outer;
                this.trailingLeaves = new Cqsf();
                this.leadingLeaves = new Cqsf();
                this.nextLayerLeaves = new Cqsf();
                this.previousLayerLeaves = new Cqsf();
                this.owner = owner;
                // The owner's layout data supplies its layer index (JjgX) and its position within
                // that layer (GjgK).
                this.ownerData = this.outer.layoutData.rjgw(owner);
            }

            /// <summary>
            /// With no adjacent-layer leaves both layers stay null. With one layer both are null.
            /// At the last index only a previous layer is searched, at index 0 only a next one. A
            /// null result is later replaced by an inserted layer.
            /// </summary>
            internal void DetermineAdjacentLayers(TVhJ layers, UVhs ownerLayer)
            {
                if (this.previousLayerLeaves.kqOp() && this.nextLayerLeaves.kqOp())
                {
                    return;
                }
                if (layers.Size() == 1)
                {
                    this.previousLayer = null;
                    this.nextLayer = null;
                    return;
                }
                int index = ownerLayer.jjg4();
                if (index == layers.Size() - 1)
                {
                    this.previousLayer = this.FindPreviousNormalLayer(layers, index);
                    this.nextLayer = null;
                    return;
                }
                if (index == 0)
                {
                    this.previousLayer = null;
                    this.nextLayer = this.FindNextNormalLayer(layers, index);
                    return;
                }
                this.previousLayer = this.FindPreviousNormalLayer(layers, index);
                this.nextLayer = this.FindNextNormalLayer(layers, index);
            }

            private UVhs FindPreviousNormalLayer(TVhJ layers, int index)
            {
                // Walks down from the layer just before index and returns the first Normal layer,
                // or null if none.
                for (int i = index - 1; i >= 0; i--)
                {
                    UVhs layer = layers.Hjgy(i);
                    if (layer.Wjg7 != olD3.Normal)
                    {
                        continue;
                    }
                    return layer;
                }
                return null;
            }

            private UVhs FindNextNormalLayer(TVhJ layers, int index)
            {
                // Walks up from the layer just after index and returns the first Normal layer, or
                // null if none.
                for (int i = index + 1; i < layers.Size(); i++)
                {
                    UVhs layer = layers.Hjgy(i);
                    if (layer.Wjg7 != olD3.Normal)
                    {
                        continue;
                    }
                    return layer;
                }
                return null;
            }

            /// <summary>
            /// Hands the whole list to the hider's vY6M, adds each leaf to the target layer and
            /// copies the owner's qjgI value.
            /// </summary>
            private void MoveToAdjacentLayer(LqyC graph, bool toNextLayer)
            {
                Cqsf leaves = toNextLayer ? this.nextLayerLeaves : this.previousLayerLeaves;
                if (leaves.kqOp())
                {
                    return;
                }
                this.outer.hider.vY6M(leaves, true);
                UVhs layer = toNextLayer ? this.nextLayer : this.previousLayer;
                gqJh cursor = leaves.iqsw();
                while (cursor.vj5N())
                {
                    rAp6 leaf = cursor.qjnJ;
                    layer.Add(leaf);
                    tVzT.a(this.outer.layoutData.rjgw(leaf), this.ownerData);
                    zaldaNia.Algorithms.Edge edge = leaf.QApv().SjnK;
                    int sourceLayer = this.outer.layoutData.rjgw(edge.Source).JjgX();
                    int targetLayer = this.outer.layoutData.rjgw(edge.Target).JjgX();
                    // When the source's recorded layer index exceeds the target's, for example
                    // source 4 and target 3, the edge is reversed and recorded for a(graph).
                    if (sourceLayer > targetLayer)
                    {
                        this.outer.edgeReverser.yjr6(graph, this.outer.layoutData, edge);
                        if (this.outer.reversedEdges == null)
                        {
                            this.outer.reversedEdges = new Phhn();
                        }
                        this.outer.reversedEdges.Add(edge);
                    }
                    cursor.fj57();
                }
            }

            /// <summary>
            /// Adds the chosen list to the owner's layer. For a group not kept beside its owner the
            /// leaves stay where the layer's Add put them; the order is changed only for kept
            /// groups.
            /// </summary>
            private void MoveIntoOwnerLayer(LqyC graph, TVhJ layers, wq0J edgeHandler, bool trailing)
            {
                Cqsf leaves = trailing ? this.trailingLeaves : this.leadingLeaves;
                if (leaves.kqOp())
                {
                    return;
                }
                this.outer.hider.vY6M(leaves, true);
                UVhs layer = layers.Hjgy(this.ownerData.JjgX());
                gqJh cursor = leaves.iqsw();
                while (cursor.vj5N())
                {
                    rAp6 leaf = cursor.qjnJ;
                    layer.Add(leaf);
                    tVzT.a(this.outer.layoutData.rjgw(leaf), this.ownerData);
                    if (this.keepNextToOwner)
                    {
                        // Each leaf is removed and reinserted next to the owner, then the list is
                        // written back with Nj5A. Example: [A, O, B] with trailing L1 then L2
                        // becomes [A, O, L1, B], then [A, O, L2, L1, B], so later trailing leaves
                        // end up closer to O. Leading leaves go at O's index.
                        Cqsf layerNodes = layer.fj5h;
                        layerNodes.Remove(leaf);
                        int ownerIndex = layerNodes.IndexOf(this.owner);
                        if (trailing)
                        {
                            layerNodes.Insert(ownerIndex + 1, leaf);
                        }
                        else
                        {
                            layerNodes.Insert(ownerIndex, leaf);
                        }
                        layer.Nj5A(layerNodes);
                        // The handler is read only here, so a null handler is used only for groups
                        // with keepNextToOwner false.
                        edgeHandler.a(graph, leaf.QApv().SjnK);
                    }
                    cursor.fj57();
                }
            }

            internal virtual void AssignAdjacentLayers(LqyC graph)
            {
                // Next-layer leaves are moved before previous-layer leaves; each call returns at
                // once on an empty list.
                this.MoveToAdjacentLayer(graph, true);
                this.MoveToAdjacentLayer(graph, false);
            }

            internal virtual void AssignOwnerLayer(LqyC graph, TVhJ layers, wq0J edgeHandler)
            {
                // Trailing leaves are inserted before leading ones.
                this.MoveIntoOwnerLayer(graph, layers, edgeHandler, true);
                this.MoveIntoOwnerLayer(graph, layers, edgeHandler, false);
            }

            /// <summary>
            /// Acts only when exactly one of leading and trailing has leaves, and the owner's
            /// DjgN() is nonzero. It counts the owner's neighbors in its layer per side, then moves
            /// unfixed leaves to the empty side until the counts differ by at most one.
            /// </summary>
            internal virtual void BalanceSides()
            {
                if (this.leadingLeaves.kqOp() && this.trailingLeaves.kqOp())
                {
                    return;
                }
                if (!this.leadingLeaves.kqOp() && !this.trailingLeaves.kqOp())
                {
                    return;
                }
                if (this.ownerData.DjgN() == 0)
                {
                    return;
                }
                int leadingCount = this.leadingLeaves.Count;
                int trailingCount = this.trailingLeaves.Count;
                bool leadingNeighbor = false;
                bool trailingNeighbor = false;
                int position = this.ownerData.GjgK();
                HhGx edgeCell = this.ownerData.ljgM();
                // A neighbor at or before the owner's position counts as leading, a later one as
                // trailing. A neighbor at exactly one step away on either side sets that side's
                // neighbor flag.
                while (edgeCell != null)
                {
                    rAp6 neighbor = ((zaldaNia.Algorithms.Edge)edgeCell.AhGX).jAye(this.owner);
                    int neighborPosition = this.outer.layoutData.rjgw(neighbor).GjgK();
                    if (neighborPosition <= position)
                    {
                        leadingCount++;
                    }
                    else
                    {
                        trailingCount++;
                    }
                    if (neighborPosition - position == 1)
                    {
                        trailingNeighbor = true;
                    }
                    else if (position - neighborPosition == 1)
                    {
                        leadingNeighbor = true;
                    }
                    edgeCell = edgeCell.ShGg();
                }
                if (!this.leadingLeaves.kqOp())
                {
                    if (!this.trailingLeaves.kqOp())
                    {
                        return;
                    }
                    qqOh movable = null;
                    for (HhGx cell = this.leadingLeaves.kqOD; cell != null; cell = cell.ShGg())
                    {
                        if (!this.IsSideFixed((rAp6)cell.AhGX))
                        {
                            if (movable == null)
                            {
                                movable = new qqOh();
                            }
                            movable.Add(cell);
                        }
                    }
                    if (movable == null)
                    {
                        return;
                    }
                    // With a leading neighbor directly before the owner and none directly after,
                    // one movable leaf is sent to the trailing side first.
                    if (!trailingNeighbor && leadingNeighbor)
                    {
                        HhGx moved = (HhGx)movable.WqO9();
                        this.trailingLeaves.Add(moved.AhGX);
                        trailingCount++;
                        this.leadingLeaves.WqOM(moved);
                        leadingCount--;
                    }
                    if (trailingCount + 1 >= leadingCount)
                    {
                        return;
                    }
                    // Example: 4 leading leaves and one neighbor directly before give leadingCount
                    // 5. One move gives 4 to 1; then 1 + 1 < 4, so (4 + 1 - 1) / 2 = 2 more moves
                    // give 2 leading and 3 trailing. Moves stop early if movable runs out.
                    int moves = (leadingCount + 1 - trailingCount) / 2;
                    for (int i = 0; i < moves && movable.Count > 0; i++)
                    {
                        HhGx moved = (HhGx)movable.WqO9();
                        this.trailingLeaves.Add(moved.AhGX);
                        trailingCount++;
                        this.leadingLeaves.WqOM(moved);
                        leadingCount--;
                    }
                }
                else
                {
                    qqOh movable = null;
                    for (HhGx cell = this.trailingLeaves.kqOD; cell != null; cell = cell.ShGg())
                    {
                        if (!this.IsSideFixed((rAp6)cell.AhGX))
                        {
                            if (movable == null)
                            {
                                movable = new qqOh();
                            }
                            movable.Add(cell);
                        }
                    }
                    if (movable == null)
                    {
                        return;
                    }
                    // Mirror of the leading case: a trailing neighbor directly after and none
                    // directly before sends one movable leaf to the leading side first.
                    if (!leadingNeighbor && trailingNeighbor)
                    {
                        HhGx moved = (HhGx)movable.WqO9();
                        this.leadingLeaves.Add(moved.AhGX);
                        leadingCount++;
                        this.trailingLeaves.WqOM(moved);
                        trailingCount--;
                    }
                    if (leadingCount + 1 >= trailingCount)
                    {
                        return;
                    }
                    // Example: 5 trailing leaves, no neighbors: 0 + 1 < 5, so (5 + 1 - 0) / 2 = 3
                    // moves leave 3 leading and 2 trailing.
                    int moves = (trailingCount + 1 - leadingCount) / 2;
                    for (int i = 0; i < moves && movable.Count > 0; i++)
                    {
                        HhGx moved = (HhGx)movable.WqO9();
                        this.leadingLeaves.Add(moved.AhGX);
                        leadingCount++;
                        this.trailingLeaves.WqOM(moved);
                        trailingCount--;
                    }
                }
            }

            internal virtual bool IsSideFixed(rAp6 leaf)
            {
                // A group that never called FixSide has no fixed leaves.
                if (this.fixedSideLeaves == null)
                {
                    return false;
                }
                return this.fixedSideLeaves.GetBool(leaf);
            }

            internal virtual void FixSide(rAp6 leaf)
            {
                if (this.fixedSideLeaves == null)
                {
                    this.fixedSideLeaves = uhOT.chOk();
                }
                this.fixedSideLeaves.SetBool(leaf, true);
            }
        }

        /// <summary>
        /// The constraint record for one candidate. Each list stays null until its first entry, and
        /// the getters return that null as is.
        /// </summary>
        private class ConstraintInfo
        {
            internal bool hasOtherLayerConstraint;

            internal qqOh sameLayerIds;

            private qqOh predecessorIds;

            private qqOh successorIds;

            public ConstraintInfo()
            {
            }

            internal virtual void AddSameLayerId(object id)
            {
                if (this.sameLayerIds == null)
                {
                    this.sameLayerIds = new qqOh();
                }
                this.sameLayerIds.Add(id);
            }

            internal virtual qqOh GetSameLayerIds()
            {
                return this.sameLayerIds;
            }

            /// <summary>
            /// false stores the id as a successor and true as a predecessor; each list is created
            /// on its first id.
            /// </summary>
            internal virtual void AddNeighborId(object id, bool isPredecessor)
            {
                if (!isPredecessor)
                {
                    if (this.successorIds == null)
                    {
                        this.successorIds = new qqOh();
                    }
                    this.successorIds.Add(id);
                    return;
                }
                else if (this.predecessorIds != null)
                {
                    this.predecessorIds.Add(id);
                    return;
                }
                else
                {
                    this.predecessorIds = new qqOh();
                    this.predecessorIds.Add(id);
                    return;
                }
            }

            internal virtual qqOh GetPredecessorIds()
            {
                return this.predecessorIds;
            }

            internal virtual qqOh GetSuccessorIds()
            {
                return this.successorIds;
            }

            /// <summary>
            /// False while no predecessor was ever added; otherwise a Contains lookup.
            /// </summary>
            internal virtual bool HasPredecessorId(object id)
            {
                if (this.predecessorIds == null)
                {
                    return false;
                }
                return this.predecessorIds.Contains(id);
            }

            /// <summary>
            /// False while no successor was ever added; otherwise a Contains lookup.
            /// </summary>
            internal virtual bool HasSuccessorId(object id)
            {
                if (this.successorIds == null)
                {
                    return false;
                }
                return this.successorIds.Contains(id);
            }
        }
    }
}
