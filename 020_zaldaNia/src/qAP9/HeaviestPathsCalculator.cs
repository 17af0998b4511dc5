/*
 * Runs a rank-driven weighted-path pass over a Graph twice and keeps, from each pass, the path
 * recorded for the edge joining the CqsZ and mqsy nodes of the given Cqsf. Calculate lays the
 * nodes out by position, SortIncidentEdges splits each node's edges into lowerEdges and
 * higherEdges by the rank of jAye's node, and ProcessNode, visited from high positions to low,
 * extends per-edge paths by choosing the greatest candidate weight. The first result's edges are
 * passed to xjbP before the second pass, so that pass sees the graph after those calls. Afterwards
 * every edge left in Cjbp goes to hiddenEdges and xjbP, and the recorded path edges go to Ajbj.
 */
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
    internal class HeaviestPathsCalculator
    {
        /// <summary>
        /// Compare returns -1 when the first edge's jAye node (taken against referenceNode) has the
        /// higher rank, 1 when lower and 0 on a tie, so ranks 7 and 4 give -1 and higher ranks come
        /// first. SetReferenceNode and SetRanks must both be called before Compare.
        /// </summary>
        internal class DescendingOppositeRankComparer : IComparer<object>
        {
            private rAp6 referenceNode;
            private int[] ranks;

            public virtual void SetReferenceNode(rAp6 node)
            {
                this.referenceNode = node;
            }

            public virtual void SetRanks(int[] ranks)
            {
                this.ranks = ranks;
            }

            #region Comparer Method
            public virtual int Compare(object first, object second)
            {
                Edge firstEdge = (Edge)first;
                Edge secondEdge = (Edge)second;
                int firstRank = this.ranks[firstEdge.jAye(this.referenceNode).mApJ()];
                int secondRank = this.ranks[secondEdge.jAye(this.referenceNode).mApJ()];
                if (firstRank >= secondRank)
                {
                    bool equal = firstRank == secondRank;
                    if (equal)
                    {
                        return 0;
                    }
                    return -1;
                }
                return 1;
            }
            #endregion
        }

        /// <summary>
        /// Mirror of DescendingOppositeRankComparer: ranks 7 and 4 give 1, so ordering by it puts
        /// lower ranks of jAye's node first.
        /// </summary>
        internal class AscendingOppositeRankComparer : IComparer<object>
        {
            private rAp6 referenceNode;
            private int[] ranks;

            public virtual void SetReferenceNode(rAp6 node)
            {
                this.referenceNode = node;
            }

            public virtual void SetRanks(int[] ranks)
            {
                this.ranks = ranks;
            }

            #region Comparer Method
            public virtual int Compare(object first, object second)
            {
                Edge firstEdge = (Edge)first;
                Edge secondEdge = (Edge)second;
                int firstRank = this.ranks[firstEdge.jAye(this.referenceNode).mApJ()];
                int secondRank = this.ranks[secondEdge.jAye(this.referenceNode).mApJ()];
                if (firstRank >= secondRank)
                {
                    bool equal = firstRank == secondRank;
                    if (equal)
                    {
                        return 0;
                    }
                    return 1;
                }
                return -1;
            }
            #endregion
        }

        /// <summary>
        /// Compares nodes by their entries in ranks through aA0I.a; SetRanks must be called first.
        /// </summary>
        internal class NodeRankComparer : IComparer<object>
        {
            private int[] ranks;

            public virtual void SetRanks(int[] ranks)
            {
                this.ranks = ranks;
            }

            #region Comparer Method
            public virtual int Compare(object first, object second)
            {
                int firstRank = this.ranks[((rAp6)first).mApJ()];
                int secondRank = this.ranks[((rAp6)second).mApJ()];
                return aA0I.a(firstRank, secondRank);
            }
            #endregion
        }

        private Graph graph;
        /// <summary>
        /// Indexed by nAyb(): edgePaths holds the path recorded for each edge during a pass and
        /// edgePathWeights its summed weight; entries persist across ProcessNode calls within a
        /// pass and are reset between passes.
        /// </summary>
        private Lqf3[] edgePaths;
        private double[] edgePathWeights;
        /// <summary>
        /// Scratch per-edge candidates that one ProcessNode call builds through higher edges and
        /// reads back through lower edges.
        /// </summary>
        private Lqf3[] candidatePaths;
        private double[] candidateWeights;
        private rAp6[] orderedNodes;
        /// <summary>
        /// Per node, indexed by mApJ(): edges whose jAye node ranks at or below the node, or above
        /// it, rebuilt by SortIncidentEdges.
        /// </summary>
        private Lqf3[] lowerEdges;
        private Lqf3[] higherEdges;
        private Lqf3 firstPath;
        private Lqf3 secondPath;
        private Phhn hiddenEdges;
        /// <summary>
        /// Each comparer is a single instance shared by every node, which is why SortIncidentEdges
        /// resets its reference node before each use.
        /// </summary>
        private DescendingOppositeRankComparer lowerEdgeComparer = new DescendingOppositeRankComparer();
        private AscendingOppositeRankComparer higherEdgeComparer = new AscendingOppositeRankComparer();
        private NodeRankComparer nodeRankComparer = new NodeRankComparer();
        private XqXT edgeWeights;

        public HeaviestPathsCalculator(Graph graph, XqXT edgeWeights)
        {
            this.graph = graph;
            this.edgeWeights = edgeWeights;
            int nodeCount = graph.qAm8();
            // One slot beyond E so any nAyb() index up to E fits; each slot gets its own Lqf3.
            int edgeSlots = graph.E + 1;
            this.edgePaths = new Lqf3[edgeSlots];
            this.edgePathWeights = new double[edgeSlots];
            this.candidatePaths = new Lqf3[edgeSlots];
            this.candidateWeights = new double[edgeSlots];
            for (int i = 0; i < edgeSlots; i++)
            {
                edgePaths[i] = new Lqf3(nodeCount);
                candidatePaths[i] = new Lqf3(nodeCount);
            }
            this.higherEdges = new Lqf3[nodeCount];
            this.lowerEdges = new Lqf3[nodeCount];
            for (int j = 0; j < graph.qAm8(); j++)
            {
                this.higherEdges[j] = new Lqf3(nodeCount);
                lowerEdges[j] = new Lqf3(nodeCount);
            }
            this.hiddenEdges = new Phhn();
            // Calculate fills orderedNodes starting at index 1, so the array takes yAmf() + 1
            // entries and index 0 is never written.
            this.orderedNodes = new rAp6[graph.yAmf() + 1];
        }

        public virtual Lqf3 GetFirstPath()
        {
            return this.firstPath;
        }

        public virtual Lqf3 GetSecondPath()
        {
            return this.secondPath;
        }

        public virtual Phhn GetHiddenEdges()
        {
            return this.hiddenEdges;
        }

        /// <summary>
        /// Relies on ranks being indexed by mApJ() and on each node's rank equalling its 1-based
        /// position in nodes, because ProcessNode looks nodes up as nodesByRank[rank]. Results are
        /// read afterwards through GetFirstPath, GetSecondPath and GetHiddenEdges.
        /// </summary>
        public virtual void Calculate(Cqsf nodes, int[] ranks)
        {
            int nodeCount = nodes.Count;
            Phhn pathEdges = new Phhn();
            int position = 0;
            gqJh nodeCursor = nodes.iqsw();
            while (nodeCursor.vj5N())
            {
                // The pre-increment stores the first node at index 1; three nodes fill indexes 1,
                // 2 and 3.
                orderedNodes[position = position + 1] = nodeCursor.qjnJ;
                nodeCursor.fj57();
            }
            // hiddenEdges is the same object across calls, so a caller holding it from an earlier
            // call sees its contents change here.
            hiddenEdges.Clear();
            rAp6 source = nodes.CqsZ();
            rAp6 target = nodes.mqsy();
            bool edgeCreated = false;
            // Looks for an existing edge in either direction; only when both lookups give null is
            // one made with fjbV, and edgeCreated marks it for removal from secondPath and for
            // kjbl.
            Edge connectingEdge = source.EApM(target);
            if (connectingEdge == null)
            {
                connectingEdge = target.EApM(source);
            }
            if (connectingEdge == null)
            {
                edgeCreated = true;
                connectingEdge = graph.fjbV(source, target);
            }
            for (int i = 0; i < graph.E; i++)
            {
                edgePaths[i].Clear();
                edgePathWeights[i] = 0.0;
            }
            khli abortHandler = khli.shl7(graph);
            this.SortIncidentEdges(ranks);
            // Positions run from nodeCount-1 down to 1, so entries written while handling a
            // higher-ranked node exist when a lower-ranked node reads paths through higher edges.
            // ProcessNode reads the last entry of the node's higherEdges list, so it needs that
            // list non-empty.
            for (int i = nodeCount - 1; i > 0; i--)
            {
                abortHandler.nYq9();
                rAp6 node = orderedNodes[i];
                if (!higherEdges[node.mApJ()].rr())
                {
                    ProcessNode(node, orderedNodes, edgePaths, edgePathWeights, ranks);
                }
            }
            // The first result copies the path recorded for connectingEdge; the connecting edge is
            // removed from it whether or not it was created here.
            firstPath = new Lqf3((ICollection<object>)edgePaths[connectingEdge.nAyb()]);
            int index = firstPath.IndexOf(connectingEdge);
            if (index >= 0)
            {
                firstPath.rm(index);
            }
            // Each first-path edge is kept in pathEdges and passed to xjbP before the second pass,
            // so that pass runs on the graph as these calls leave it.
            for (int i = 0; i < firstPath.get_Count(); i++)
            {
                Edge edge = (Edge)firstPath.get_Item(i);
                pathEdges.Add(edge);
                graph.xjbP(edge);
            }
            for (int i = 0; i < graph.E; i++)
            {
                edgePaths[i].Clear();
                edgePathWeights[i] = 0.0;
            }
            // Rerun so lowerEdges and higherEdges are rebuilt from node.QApv() as it stands after
            // the xjbP calls.
            this.SortIncidentEdges(ranks);
            for (int i = nodeCount - 1; i > 0; i--)
            {
                abortHandler.nYq9();
                rAp6 node = orderedNodes[i];
                if (!higherEdges[node.mApJ()].rr())
                {
                    ProcessNode(node, orderedNodes, edgePaths, edgePathWeights, ranks);
                }
            }
            secondPath = new Lqf3((ICollection<object>)edgePaths[connectingEdge.nAyb()]);
            // Unlike the first path, the connecting edge is dropped here only when this call
            // created it, so an edge already in the graph can stay in secondPath.
            if (edgeCreated)
            {
                index = secondPath.IndexOf(connectingEdge);
                if (index >= 0)
                {
                    secondPath.rm(index);
                }
            }
            for (int i = 0; i < secondPath.get_Count(); i++)
            {
                Edge edge = (Edge)secondPath.get_Item(i);
                pathEdges.Add(edge);
                graph.xjbP(edge);
            }
            if (edgeCreated)
            {
                graph.kjbl(connectingEdge);
            }
            // Every edge still produced by Cjbp is recorded in hiddenEdges and passed to xjbP;
            // only then are the edges of both paths handed to Ajbj.
            for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
            {
                Edge edge = edges.SjnK;
                this.hiddenEdges.Add(edge);
                graph.xjbP(edge);
            }
            for (fqJR edges = pathEdges.thhs(); edges.vj5N(); edges.fj57())
            {
                graph.Ajbj(edges.SjnK);
            }
        }

        /// <summary>
        /// Takes the ranks from the node's own up to maxRank, gathers nodes one edge away within
        /// that range into region, then walks region in the order iqOg leaves it, carrying the
        /// heaviest path so far in currentPath and currentWeight. Results land in paths and
        /// pathWeights for edges reaching back down to the node.
        /// </summary>
        private void ProcessNode(rAp6 node, rAp6[] nodesByRank, Lqf3[] paths, double[] pathWeights, int[] ranks)
        {
            int nodeIndex = node.mApJ();
            Lqf3 higher = higherEdges[nodeIndex];
            // Assumes higherEdges ascends by jAye-node rank, so the last entry gives the highest;
            // entries ranking 5, 8 and 9 give maxRank 9.
            Edge highestEdge = (Edge)higher.get_Item(higher.get_Count() - 1);
            int maxRank = ranks[highestEdge.jAye(node).mApJ()];
            int nodeRank = ranks[nodeIndex];
            Lqf3 currentPath = new Lqf3();
            double currentWeight = 0.0;
            Cqsf region = new Cqsf();
            // Clears candidates of every Cjbp edge so weights from the previous node's call cannot
            // be chosen.
            for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
            {
                int edgeIndex = edges.SjnK.nAyb();
                candidatePaths[edgeIndex].Clear();
                candidateWeights[edgeIndex] = 0.0;
            }
            oqwb visited = new oqwb();
            // For nodeRank 3 and maxRank 6 this scans positions 3 to 6 and keeps neighbours ranked
            // 3 to 6.
            for (int rank = nodeRank; rank <= maxRank; rank++)
            {
                rAp6 current = nodesByRank[rank];
                for (fqJR edges = current.QApv(); edges.vj5N(); edges.fj57())
                {
                    rAp6 neighbor = edges.SjnK.jAye(current);
                    int neighborRank = ranks[neighbor.mApJ()];
                    if (neighborRank > maxRank)
                    {
                        continue;
                    }
                    if (neighborRank < nodeRank)
                    {
                        continue;
                    }
                    if (visited.Add(neighbor))
                    {
                        region.Add(neighbor);
                    }
                }
            }
            nodeRankComparer.SetRanks(ranks);
            region.iqOg(nodeRankComparer);
            for (gqJh cursor = region.iqsw(); cursor.vj5N(); cursor.fj57())
            {
                rAp6 current = cursor.qjnJ;
                Lqf3 bestPath = null;
                double bestWeight = 0.0;
                Lqf3 lower = lowerEdges[current.mApJ()];
                int position = 0;
                // The scan runs while jAye's node ranks above nodeRank, which assumes descending
                // order; the strict comparison keeps the first of equal weights and never picks a
                // weight of 0.
                for (; position < lower.get_Count(); position++)
                {
                    Edge edge = (Edge)lower.get_Item(position);
                    if (ranks[edge.jAye(current).mApJ()] <= nodeRank)
                    {
                        break;
                    }
                    int edgeIndex = edge.nAyb();
                    if (bestWeight < candidateWeights[edgeIndex])
                    {
                        bestPath = candidatePaths[edgeIndex];
                        bestWeight = candidateWeights[edgeIndex];
                    }
                }
                // A running weight of 4 and best 6 switches to the 6-weight path; best 4 keeps the
                // current one. currentPath may then be the same object as a candidatePaths entry,
                // so the Add below also changes that entry.
                if (bestWeight > currentWeight)
                {
                    currentPath = bestPath;
                    currentWeight = bestWeight;
                }
                // Position now points at the first edge whose jAye node ranks at or below
                // nodeRank; only an edge reaching exactly nodeRank extends currentPath, refills
                // paths[edgeIndex] with ro and stores the running weight plus GetInt, e.g. 6 + 2 =
                // 8.
                if (position < lower.get_Count())
                {
                    Edge edge = (Edge)lower.get_Item(position);
                    if (ranks[edge.jAye(current).mApJ()] == nodeRank)
                    {
                        int edgeIndex = edge.nAyb();
                        currentPath.Add(edge);
                        Lqf3 path = paths[edgeIndex];
                        path.Clear();
                        path.ro(currentPath);
                        currentWeight += edgeWeights.GetInt(edge);
                        pathWeights[edgeIndex] = currentWeight;
                    }
                }
                Lqf3 higherOfCurrent = higherEdges[current.mApJ()];
                // The break assumes higherEdges ascends by jAye-node rank. Each remaining edge
                // gets currentPath followed by ro of that edge's stored path, weighted
                // currentWeight plus pathWeights, e.g. 8 + 5 = 13; the node from region.CqsZ()
                // builds none.
                for (int i = 0; i < higherOfCurrent.get_Count(); i++)
                {
                    Edge edge = (Edge)higherOfCurrent.get_Item(i);
                    if (ranks[edge.jAye(current).mApJ()] > maxRank)
                    {
                        break;
                    }
                    if ((object)current == (object)region.CqsZ())
                    {
                        continue;
                    }
                    int edgeIndex = edge.nAyb();
                    Lqf3 candidate = new Lqf3((ICollection<object>)currentPath);
                    candidate.ro(paths[edgeIndex]);
                    candidatePaths[edgeIndex] = candidate;
                    candidateWeights[edgeIndex] = currentWeight + pathWeights[edgeIndex];
                }
            }
        }

        /// <summary>
        /// Splits each node's QApv() edges by comparing its rank with jAye's node: equal or lower
        /// goes to lowerEdges, higher to higherEdges. Each list goes to Eqfc.a with its comparer
        /// after the reference node is set, since Compare reads it; ProcessNode's breaks need lower
        /// descending and higher ascending.
        /// </summary>
        private void SortIncidentEdges(int[] ranks)
        {
            lowerEdgeComparer.SetRanks(ranks);
            higherEdgeComparer.SetRanks(ranks);
            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                int nodeIndex = node.mApJ();
                Lqf3 lower = lowerEdges[nodeIndex];
                lower.Clear();
                Lqf3 higher = higherEdges[nodeIndex];
                higher.Clear();
                for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
                {
                    Edge edge = edges.SjnK;
                    int nodeRank = ranks[node.mApJ()];
                    int oppositeRank = ranks[edge.jAye(node).mApJ()];
                    if (nodeRank >= oppositeRank)
                    {
                        lower.Add(edge);
                        continue;
                    }
                    higher.Add(edge);
                }
                lowerEdgeComparer.SetReferenceNode(node);
                Eqfc.a((IList<object>)lower, (IComparer<object>)lowerEdgeComparer);
                higherEdgeComparer.SetReferenceNode(node);
                Eqfc.a((IList<object>)higher, (IComparer<object>)higherEdgeComparer);
            }
        }

        public virtual void Release()
        {
        }
    }
}
