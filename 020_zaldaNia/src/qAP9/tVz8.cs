/*
 * Greedily assigns source and target group ids to edges and hands each edge's pair of ids to
 * groupConstraints. Each node first gets its layer index. Its eligible outgoing and incoming edges
 * are then counted separately as forward or backward, filling four WqaV queues keyed by negated
 * counts. The main loop takes a node from whichever queue shows the largest count at its front and
 * groups all its still-eligible edges on that side under one id. It then lowers the opposite-end
 * count of each edge it grouped. Results go to groupConstraints.djtp and, when the graph supplies
 * acceptors under the two test keys, to those as well.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
    internal class tVz8
    {
        /// <summary>
        /// Looked up at the end of a(); when the graph provides an IDataAcceptor under this key,
        /// every edge's source group id, null included, is written to it.
        /// </summary>
        [NotNull]
        private static readonly phhg<object> SourceGroupIdDpKey = new phhg<object>(typeof(tVz8), "AutoEdgeGroupConstraintHandler", "TestSourceGroupIdDpKey");

        /// <summary>
        /// Works like SourceGroupIdDpKey, for target group ids.
        /// </summary>
        [NotNull]
        private static readonly phhg<object> TargetGroupIdDpKey = new phhg<object>(typeof(tVz8), "AutoEdgeGroupConstraintHandler", "TestTargetGroupIdDpKey");

        /// <summary>
        /// A null provider marks nothing.
        /// </summary>
        private static bool IsMarked(Edge edge, IDataProvider marks)
        {
            return marks != null && marks.Get(edge) != null;
        }

        /// <summary>
        /// An end is rejected if its node is in fixedNodes, or if its port constraint exists with
        /// vjIS() false; otherwise it qualifies when the edge has no EqhX data, no candidates at
        /// that end, or candidates for which mqf8.b reports true.
        /// </summary>
        private static bool IsEndUnconstrained(Edge edge, pVhg layoutData, bool atSource, IDataProvider fixedNodes)
        {
            if (atSource)
            {
                if (fixedNodes != null && fixedNodes.Get(edge.Source) != null)
                {
                    return false;
                }
                EqhX sourceData = layoutData.Ajgf(edge);
                if (sourceData == null)
                {
                    return true;
                }
                if (sourceData.yjt7() != null && !sourceData.yjt7().vjIS())
                {
                    return false;
                }
                return sourceData.Oj7z() == null || mqf8.b<object>(sourceData.Oj7z());
            }
            if (fixedNodes != null && fixedNodes.Get(edge.Target) != null)
            {
                return false;
            }
            EqhX targetData = layoutData.Ajgf(edge);
            if (targetData == null)
            {
                return true;
            }
            if (targetData.yjtk() != null && !targetData.yjtk().vjIS())
            {
                return false;
            }
            return targetData.rjkA() == null || mqf8.b<object>(targetData.rjkA());
        }

        /// <summary>
        /// Order matters: layer indices must be filled before counting because IsBackward reads
        /// them, and all counts must be queued before the loop, which only takes and adjusts queued
        /// entries.
        /// </summary>
        internal static void a(LqyC graph, TVhJ layers, pVhg layoutData, Iqqv groupConstraints)
        {
            // Edges in this set are never counted, never grouped and get no djtp call.
            lqT7 ignoredEdges = lqT7.a((Graph)graph);
            IDataProvider fixedNodes = graph.ijb7(eqUe.wqU2);
            NqCc layerIndices = uhOT.chOk();
            // Records each layered node's layer index for IsBackward; an edge from layer 3 to
            // layer 1 counts as backward, and an edge within one layer as forward.
            for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++)
            {
                gqJh layerNodes = layers.Hjgy(layerIndex).fj5h.iqsw();
                while (layerNodes.vj5N())
                {
                    rAp6 layerNode = layerNodes.qjnJ;
                    layerIndices.SetInt(layerNode, layerIndex);
                    layerNodes.fj57();
                }
            }

            XqXT sourceGroupIds = uhOT.ahOd();
            XqXT targetGroupIds = uhOT.ahOd();
            WqaV outForwardQueue = new WqaV(graph);
            WqaV inForwardQueue = new WqaV(graph);
            WqaV outBackwardQueue = new WqaV(graph);
            WqaV inBackwardQueue = new WqaV(graph);
            IDataProvider sourceMarkedEdges = graph.ijb7(Ulh1.RlhF);
            IDataProvider targetMarkedEdges = graph.ijb7(Ulh1.vlhT);

            gqJh nodeCursor = graph.Vjbm();
            while (nodeCursor.vj5N())
            {
                rAp6 node = nodeCursor.qjnJ;
                // These eligibility tests must match the ones in the grouping loop below, or the
                // queued counts will disagree with the edges actually grouped.
                int outForward = 0;
                int outBackward = 0;
                fqJR outEdges = node.BApE(null);
                while (outEdges.vj5N())
                {
                    Edge edge = outEdges.SjnK;
                    if (!edge.gAy7()
                        && IsEndUnconstrained(edge, layoutData, true, fixedNodes)
                        && !IsMarked(edge, sourceMarkedEdges)
                        && !Contains(ignoredEdges, edge))
                    {
                        if (!IsBackward(edge, layerIndices))
                        {
                            outForward++;
                        }
                        else
                        {
                            outBackward++;
                        }
                    }
                    outEdges.fj57();
                }
                // Counts are stored negated and negated again when read, so a node with 4 eligible
                // edges is keyed -4 and read back as 4.
                outForwardQueue.BjnI(node, -outForward);
                outBackwardQueue.BjnI(node, -outBackward);

                int inForward = 0;
                int inBackward = 0;
                fqJR inEdges = node.mApB(null);
                while (inEdges.vj5N())
                {
                    Edge edge = inEdges.SjnK;
                    if (!edge.gAy7()
                        && IsEndUnconstrained(edge, layoutData, false, fixedNodes)
                        && !IsMarked(edge, targetMarkedEdges)
                        && !Contains(ignoredEdges, edge))
                    {
                        if (!IsBackward(edge, layerIndices))
                        {
                            inForward++;
                        }
                        else
                        {
                            inBackward++;
                        }
                    }
                    inEdges.fj57();
                }
                inForwardQueue.BjnI(node, -inForward);
                inBackwardQueue.BjnI(node, -inBackward);
                nodeCursor.fj57();
            }

            // Runs while at least one out queue and at least one in queue are non-empty.
            while (!(outForwardQueue.dr() && outBackwardQueue.dr()) && !(inForwardQueue.dr() && inBackwardQueue.dr()))
            {
                int bestIn = 0;
                bool inBackwardBest = false;
                int bestOut = 0;
                bool outBackwardBest = false;
                // Backward wins ties: with front counts 3 forward and 3 backward, bestOut is 3 and
                // outBackwardBest is set.
                if (!outForwardQueue.dr())
                {
                    bestOut = -outForwardQueue.a();
                }
                if (!outBackwardQueue.dr() && -outBackwardQueue.a() >= bestOut)
                {
                    bestOut = -outBackwardQueue.a();
                    outBackwardBest = true;
                }
                if (!inForwardQueue.dr())
                {
                    bestIn = -inForwardQueue.a();
                }
                if (!inBackwardQueue.dr() && -inBackwardQueue.a() >= bestIn)
                {
                    bestIn = -inBackwardQueue.a();
                    inBackwardBest = true;
                }
                // Stops once no front count exceeds 1, because a node with a single eligible edge
                // would only form a group of one.
                if (bestIn <= 1 && bestOut <= 1)
                {
                    break;
                }

                // The out side wins ties with the in side: bestOut 2 against bestIn 2 groups
                // outgoing edges.
                if (bestIn <= bestOut)
                {
                    if (!outBackwardBest)
                    {
                        // All eligible outgoing forward edges of this node get one id; edges that
                        // already hold a target group id are skipped, so each edge is grouped at
                        // one end at most.
                        rAp6 node = outForwardQueue.ojnw();
                        fqJR edges = node.BApE(null);
                        while (edges.vj5N())
                        {
                            Edge edge = edges.SjnK;
                            if (targetGroupIds.Get(edge) == null
                                && !edge.gAy7()
                                && IsEndUnconstrained(edge, layoutData, true, fixedNodes)
                                && !IsMarked(edge, sourceMarkedEdges)
                                && !IsBackward(edge, layerIndices)
                                && !Contains(ignoredEdges, edge))
                            {
                                // The id is the prefix followed by node.mApJ(): "outforward" and 7
                                // give "outforward7", so the four kinds of group from one node
                                // never share an id.
                                sourceGroupIds.Set(edge, "outforward" + node.mApJ().ToString());
                                if (inForwardQueue.vjn8(edge.Target))
                                {
                                    // The target's in-forward key rises by one, for example from
                                    // -3 to -2, because this edge now has a source id and the
                                    // in-side tests will skip it.
                                    inForwardQueue.b(edge.Target, inForwardQueue.BjnZ(edge.Target) + 1);
                                }
                            }
                            edges.fj57();
                        }
                    }
                    else
                    {
                        // Same as the forward branch, restricted to backward edges, with the
                        // "outbackward" prefix and updates to the in-backward queue.
                        rAp6 node = outBackwardQueue.ojnw();
                        fqJR edges = node.BApE(null);
                        while (edges.vj5N())
                        {
                            Edge edge = edges.SjnK;
                            if (targetGroupIds.Get(edge) == null
                                && !edge.gAy7()
                                && IsEndUnconstrained(edge, layoutData, true, fixedNodes)
                                && !IsMarked(edge, sourceMarkedEdges)
                                && IsBackward(edge, layerIndices)
                                && !Contains(ignoredEdges, edge))
                            {
                                sourceGroupIds.Set(edge, "outbackward" + node.mApJ().ToString());
                                if (inBackwardQueue.vjn8(edge.Target))
                                {
                                    inBackwardQueue.b(edge.Target, inBackwardQueue.BjnZ(edge.Target) + 1);
                                }
                            }
                            edges.fj57();
                        }
                    }
                }
                else
                {
                    if (!inBackwardBest)
                    {
                        // Mirror of the out side: edges that already hold a source group id are
                        // skipped, and each edge grouped here lowers its source's out-forward
                        // count.
                        rAp6 node = inForwardQueue.ojnw();
                        fqJR edges = node.mApB(null);
                        while (edges.vj5N())
                        {
                            Edge edge = edges.SjnK;
                            if (sourceGroupIds.Get(edge) == null
                                && !edge.gAy7()
                                && IsEndUnconstrained(edge, layoutData, false, fixedNodes)
                                && !IsMarked(edge, targetMarkedEdges)
                                && !IsBackward(edge, layerIndices)
                                && !Contains(ignoredEdges, edge))
                            {
                                targetGroupIds.Set(edge, "inforward" + node.mApJ().ToString());
                                if (outForwardQueue.vjn8(edge.Source))
                                {
                                    outForwardQueue.b(edge.Source, outForwardQueue.BjnZ(edge.Source) + 1);
                                }
                            }
                            edges.fj57();
                        }
                    }
                    else
                    {
                        // Mirror of the in-forward branch for backward edges, updating the
                        // out-backward queue.
                        rAp6 node = inBackwardQueue.ojnw();
                        fqJR edges = node.mApB(null);
                        while (edges.vj5N())
                        {
                            Edge edge = edges.SjnK;
                            if (sourceGroupIds.Get(edge) == null
                                && !edge.gAy7()
                                && IsEndUnconstrained(edge, layoutData, false, fixedNodes)
                                && !IsMarked(edge, targetMarkedEdges)
                                && IsBackward(edge, layerIndices)
                                && !Contains(ignoredEdges, edge))
                            {
                                targetGroupIds.Set(edge, "inbackward" + node.mApJ().ToString());
                                if (outBackwardQueue.vjn8(edge.Source))
                                {
                                    outBackwardQueue.b(edge.Source, outBackwardQueue.BjnZ(edge.Source) + 1);
                                }
                            }
                            edges.fj57();
                        }
                    }
                }
            }

            // Every edge outside ignoredEdges gets a djtp call, with null for any end that was
            // never grouped.
            fqJR edgeCursor = graph.Cjbp();
            while (edgeCursor.vj5N())
            {
                Edge edge = edgeCursor.SjnK;
                if (!Contains(ignoredEdges, edge))
                {
                    object sourceGroupId = sourceGroupIds.Get(edge);
                    object targetGroupId = targetGroupIds.Get(edge);
                    groupConstraints.djtp(edge, sourceGroupId, targetGroupId);
                }
                edgeCursor.fj57();
            }

            // Test output: these loops cover all edges, including ignored ones, whose ids stay
            // null because the grouping never touched them.
            if ((object)graph.ijb7(SourceGroupIdDpKey) is IDataAcceptor)
            {
                IDataAcceptor sourceIdMap = (IDataAcceptor)(object)graph.ijb7(SourceGroupIdDpKey);
                fqJR sourceCursor = graph.Cjbp();
                while (sourceCursor.vj5N())
                {
                    Edge edge = sourceCursor.SjnK;
                    sourceIdMap.Set(edge, sourceGroupIds.Get(edge));
                    sourceCursor.fj57();
                }
            }

            if ((object)graph.ijb7(TargetGroupIdDpKey) is IDataAcceptor)
            {
                IDataAcceptor targetIdMap = (IDataAcceptor)(object)graph.ijb7(TargetGroupIdDpKey);
                fqJR targetCursor = graph.Cjbp();
                while (targetCursor.vj5N())
                {
                    Edge edge = targetCursor.SjnK;
                    targetIdMap.Set(edge, targetGroupIds.Get(edge));
                    targetCursor.fj57();
                }
            }
        }

        /// <summary>
        /// A null set contains nothing.
        /// </summary>
        private static bool Contains(lqT7 edges, Edge edge)
        {
            return edges != null && edges.a(edge);
        }

        /// <summary>
        /// Edges within one layer do not count as backward.
        /// </summary>
        private static bool IsBackward(Edge edge, NqCc layerIndices)
        {
            return layerIndices.GetInt(edge.Source) > layerIndices.GetInt(edge.Target);
        }
    }
}
