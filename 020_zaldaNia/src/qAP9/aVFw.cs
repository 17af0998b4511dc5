/*
 * Computes a min-cost flow of a fixed supply from source to sink by successive shortest paths over
 * reduced costs, then repeatedly cuts conflicting routes and solves again. Capacities come from
 * edge groups, and the predecessor and successor maps link edges into chains. In each pass, a()
 * solves from scratch on the current capacities. For any pair whose two edges both carry flow 1,
 * the longer chain loses capacity through b or c, and passes repeat until no pair conflicts. If a
 * search leaves the sink without an edge predecessor, the whole job goes to DVE5. Final flows are
 * written to flowDataMap.
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
    internal class aVFw : cVTp
    {
        /// <summary>
        /// Thrown by a() when the predecessor walk from the sink meets something that is not an
        /// edge; NjoT catches it to switch solvers.
        /// </summary>
        [Serializable]
        internal class UnknownPredecessorException : Exception
        {
            internal UnknownPredecessorException() : base("Unknown predecessor type !") { }
        }

        /// <summary>
        /// On UnknownPredecessorException the same arguments go to a new DVE5, and its result is
        /// returned instead. This class writes flowDataMap only after its own passes finish.
        /// </summary>
        public virtual int NjoT(Graph graph, rAp6 source, rAp6 sink, XqXT costDataMap, XqXT flowDataMap, int supply, Lqf3 edgeGroups, Lqf3 pairGroups, XqXT successorDataMap, XqXT predecessorDataMap)
        {
            try
            {
                return this.a(graph, source, sink, costDataMap, flowDataMap, supply, edgeGroups, pairGroups, successorDataMap, predecessorDataMap);
            }
            catch (aVFw.UnknownPredecessorException)
            {
                return new DVE5().NjoT(graph, source, sink, costDataMap, flowDataMap, supply, edgeGroups, pairGroups, successorDataMap, predecessorDataMap);
            }
        }

        /// <summary>
        /// Working arrays are sized by edge and node counts and indexed by nAyb() for edges and
        /// mApJ() for nodes. Edges in no group keep capacity 0 and a null YVFZ slot, because new
        /// arrays start zeroed.
        /// </summary>
        protected virtual int a(Graph graph, rAp6 source, rAp6 sink, XqXT costDataMap, XqXT flowDataMap, int supply, Lqf3 edgeGroups, Lqf3 pairGroups, XqXT successorDataMap, XqXT predecessorDataMap)
        {
            this.TVTj = supply;
            this.yVTY = source;
            this.dVTu = sink;
            this.edgeCount = graph.vAmy();
            this.nodeCount = graph.yAmf();
            this.flowGraph = graph;
            this.capacities = new int[this.edgeCount];
            this.costs = new int[this.edgeCount];
            this.distances = new int[this.nodeCount];
            this.potentials = new int[this.nodeCount];
            this.flows = new int[this.edgeCount];
            this.hVTP = new object[this.nodeCount];
            this.residualCapacities = new int[this.edgeCount];
            this.predecessorEdges = new zaldaNia.Algorithms.Edge[this.edgeCount];
            this.successorEdges = new zaldaNia.Algorithms.Edge[this.edgeCount];
            this.KVT3 = costDataMap;
            this.YVFZ = new zV6L[this.edgeCount];
            this.settledNodes = new Lqf3(graph.yAmf());
            this.queue = new KV6Y(this.nodeCount);
            this.abortHandler = khli.shl7(this.flowGraph);
            int totalCost;
            int conflictCount;
            int groupIndex = 0;
            while (groupIndex < edgeGroups.get_Count())
            {
                zV6L group = (zV6L)edgeGroups.get_Item(groupIndex);
                fqJR edgeCursor = group.b();
                while (edgeCursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge groupEdge = edgeCursor.SjnK;
                    int edgeIndex = groupEdge.nAyb();
                    this.YVFZ[groupEdge.nAyb()] = group;
                    // An edge listed in several groups takes the capacity and YVFZ entry of the
                    // last such group.
                    this.capacities[edgeIndex] = group.a();
                    if (this.capacities[edgeIndex] < 0)
                    {
                        throw new InvalidInputException("found negative capacity");
                    }
                    edgeCursor.fj57();
                }
                groupIndex++;
            }
            fqJR cursor = this.flowGraph.Cjbp();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                this.predecessorEdges[edge.nAyb()] = (zaldaNia.Algorithms.Edge)predecessorDataMap.Get(edge);
                this.successorEdges[edge.nAyb()] = (zaldaNia.Algorithms.Edge)successorDataMap.Get(edge);
                cursor.fj57();
            }
            // One BVTv per node is built here and reused as that node's queue entry in every
            // search.
            this.DVTO = new BVTv[this.nodeCount];
            gqJh nodeCursor = graph.Vjbm();
            while (nodeCursor.vj5N())
            {
                rAp6 node = nodeCursor.qjnJ;
                this.DVTO[node.mApJ()] = new BVTv(node, node.mApJ());
                nodeCursor.fj57();
            }
            // Capacities zeroed by b or c persist between passes, because a() copies capacities
            // without resetting them. The returned totalCost comes from the last a() run, the pass
            // that found no conflicting pair.
            do
            {
                totalCost = this.a();
                // Counts conflicts found before any cutting, so a single conflict forces another
                // full a() run.
                conflictCount = 0;
                int pairGroupIndex = 0;
                while (pairGroupIndex < pairGroups.get_Count())
                {
                    Lqf3 pairs = (Lqf3)pairGroups.get_Item(pairGroupIndex);
                    bool resolved = false;
                    int firstLengthSum = 0;
                    int secondLengthSum = 0;
                    int pairIndex = 0;
                    while (pairIndex < pairs.get_Count())
                    {
                        zV6L pair = (zV6L)pairs.get_Item(pairIndex);
                        // A conflict is a pair whose two edges both carry flow of exactly 1.
                        if (this.flows[pair.OV6s[0].nAyb()] == 1 && this.flows[pair.OV6s[1].nAyb()] == 1)
                        {
                            conflictCount++;
                            // Each chain length starts at the successor of the pair edge and
                            // follows successorEdges while flow is 1, then also counts the first
                            // edge whose flow is not 1. Each step adds the cost of the edge that
                            // the YVFZ group's b maps it to.
                            zaldaNia.Algorithms.Edge current = this.successorEdges[pair.OV6s[0].nAyb()];
                            int firstLength = 0;
                            while (this.flows[current.nAyb()] == 1)
                            {
                                firstLength += costDataMap.GetInt(this.YVFZ[current.nAyb()].b(current));
                                current = this.successorEdges[current.nAyb()];
                            }
                            firstLength += costDataMap.GetInt(this.YVFZ[current.nAyb()].b(current));
                            int secondLength = 0;
                            current = this.successorEdges[pair.OV6s[1].nAyb()];
                            while (this.flows[current.nAyb()] == 1)
                            {
                                secondLength += costDataMap.GetInt(this.YVFZ[current.nAyb()].b(current));
                                current = this.successorEdges[current.nAyb()];
                            }
                            secondLength += costDataMap.GetInt(this.YVFZ[current.nAyb()].b(current));
                            // If either chain exceeds 400, the longer one is cut at once, and a
                            // tie cuts the second. Example: first 450 against second 300 calls b,
                            // which cuts the first chain.
                            if (secondLength > 400 || firstLength > 400)
                            {
                                if (secondLength >= firstLength)
                                {
                                    this.c(pair);
                                }
                                else
                                {
                                    this.b(pair);
                                }
                                resolved = true;
                            }
                            secondLengthSum += secondLength;
                            firstLengthSum += firstLength;
                        }
                        pairIndex++;
                    }
                    // If no pair in the group went over 400, every conflicting pair in it is cut
                    // by the group's summed lengths, again cutting the second side on a tie. Sums
                    // of 500 for the first and 600 for the second call c for each pair. Once any
                    // pair passed 400, the group's other conflicting pairs below that limit wait
                    // for the next pass.
                    if (!resolved)
                    {
                        int index = 0;
                        while (index < pairs.get_Count())
                        {
                            zV6L conflictingPair = (zV6L)pairs.get_Item(index);
                            if (this.flows[conflictingPair.OV6s[0].nAyb()] == 1 && this.flows[conflictingPair.OV6s[1].nAyb()] == 1)
                            {
                                if (secondLengthSum >= firstLengthSum)
                                {
                                    this.c(conflictingPair);
                                }
                                else
                                {
                                    this.b(conflictingPair);
                                }
                            }
                            index++;
                        }
                    }
                    pairGroupIndex++;
                }
            }
            while (conflictCount > 0);
            // Every edge gets a value, 0 for those left without flow.
            cursor = this.flowGraph.Cjbp();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge resultEdge = cursor.SjnK;
                int resultIndex = resultEdge.nAyb();
                flowDataMap.SetInt(resultEdge, this.flows[resultIndex]);
                cursor.fj57();
            }
            return totalCost;
        }

        protected virtual void a(zV6L pair)
        {
            zaldaNia.Algorithms.Edge edge = pair.OV6s[0];
            while (this.flows[edge.nAyb()] == 1)
            {
                this.capacities[this.YVFZ[edge.nAyb()].b(edge).nAyb()] = 0;
                edge = this.successorEdges[edge.nAyb()];
            }
            edge = this.successorEdges[pair.OV6s[1].nAyb()];
            while (this.flows[edge.nAyb()] == 1)
            {
                this.capacities[this.YVFZ[edge.nAyb()].b(edge).nAyb()] = 0;
                edge = this.successorEdges[edge.nAyb()];
            }
        }

        /// <summary>
        /// Zeroes the capacity of the group-mapped counterpart of each edge on the first pair
        /// edge's chain. It goes forward from OV6s[0] itself along successors while the edge's flow
        /// is 1, then backward along predecessors while the mapped edge's flow is 1. The next a()
        /// run copies these zeros into the residual capacities.
        /// </summary>
        protected virtual void b(zV6L pair)
        {
            zaldaNia.Algorithms.Edge edge = pair.OV6s[0];
            while (this.flows[edge.nAyb()] == 1)
            {
                this.capacities[this.YVFZ[edge.nAyb()].b(edge).nAyb()] = 0;
                edge = this.successorEdges[edge.nAyb()];
            }
            edge = this.predecessorEdges[pair.OV6s[0].nAyb()];
            while (this.flows[this.YVFZ[edge.nAyb()].b(edge).nAyb()] == 1)
            {
                this.capacities[this.YVFZ[edge.nAyb()].b(edge).nAyb()] = 0;
                edge = this.predecessorEdges[edge.nAyb()];
            }
        }

        /// <summary>
        /// Same as b but along the chain through OV6s[1], the side cut when the second length is at
        /// least the first.
        /// </summary>
        protected virtual void c(zV6L pair)
        {
            zaldaNia.Algorithms.Edge edge = pair.OV6s[1];
            while (this.flows[edge.nAyb()] == 1)
            {
                this.capacities[this.YVFZ[edge.nAyb()].b(edge).nAyb()] = 0;
                edge = this.successorEdges[edge.nAyb()];
            }
            edge = this.predecessorEdges[pair.OV6s[1].nAyb()];
            while (this.flows[this.YVFZ[edge.nAyb()].b(edge).nAyb()] == 1)
            {
                this.capacities[this.YVFZ[edge.nAyb()].b(edge).nAyb()] = 0;
                edge = this.predecessorEdges[edge.nAyb()];
            }
        }

        /// <summary>
        /// Resets costs from KVT3, residual capacities from capacities, and flows and potentials to
        /// 0. It then pushes flow along one reduced-cost shortest path per round until TVTj units
        /// are routed, and returns the sum of flow times cost.
        /// </summary>
        protected virtual int a()
        {
            int remaining = this.TVTj;
            int totalCost;
            fqJR cursor = this.flowGraph.Cjbp();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                int edgeIndex = edge.nAyb();
                this.costs[edgeIndex] = this.KVT3.GetInt(edge);
                this.residualCapacities[edgeIndex] = this.capacities[edgeIndex];
                this.flows[edgeIndex] = 0;
                cursor.fj57();
            }
            for (int i = 0; i < this.nodeCount; i++)
            {
                this.potentials[i] = 0;
            }
            while (remaining >= 1)
            {
                // The search fills hVTP with each reached node's entering edge; an unreached sink
                // keeps null there, which throws below.
                this.a(this.yVTY, this.dVTu, this.costs, this.residualCapacities, this.flows, this.hVTP);
                int augmentation = remaining;
                rAp6 node = this.dVTu;
                while (node != this.yVTY)
                {
                    object predecessor = this.hVTP[node.mApJ()];
                    if (!(predecessor is zaldaNia.Algorithms.Edge))
                    {
                        throw new aVFw.UnknownPredecessorException();
                    }
                    zaldaNia.Algorithms.Edge pathEdge = (zaldaNia.Algorithms.Edge)predecessor;
                    int pathIndex = pathEdge.nAyb();
                    int available;
                    // Reaching a node at an edge's target means the edge is used forward and is
                    // limited by its residual capacity. Reaching it at the source means flow is
                    // pushed back, limited by the edge's current flow. Example: remaining 5 with
                    // forward residuals 3 and 4 gives augmentation 3.
                    if (node == pathEdge.Target)
                    {
                        available = this.residualCapacities[pathIndex];
                        node = pathEdge.Source;
                    }
                    else
                    {
                        available = this.flows[pathIndex];
                        node = pathEdge.Target;
                    }
                    if (available < augmentation)
                    {
                        augmentation = available;
                    }
                }
                // The second walk applies the bottleneck: forward edges gain flow and lose
                // residual, and backward edges do the reverse.
                node = this.dVTu;
                while (node != this.yVTY)
                {
                    zaldaNia.Algorithms.Edge augmentedEdge = (zaldaNia.Algorithms.Edge)this.hVTP[node.mApJ()];
                    int augmentedIndex = augmentedEdge.nAyb();
                    if (node == augmentedEdge.Target)
                    {
                        this.flows[augmentedIndex] += augmentation;
                        this.residualCapacities[augmentedIndex] -= augmentation;
                        node = augmentedEdge.Source;
                    }
                    else
                    {
                        this.flows[augmentedIndex] -= augmentation;
                        this.residualCapacities[augmentedIndex] += augmentation;
                        node = augmentedEdge.Target;
                    }
                }
                remaining -= augmentation;
            }
            // Only the flow on each edge counts, so flow 2 on an edge of cost 7 adds 14.
            totalCost = 0;
            cursor = this.flowGraph.Cjbp();
            while (cursor.vj5N())
            {
                int costIndex = cursor.SjnK.nAyb();
                totalCost += this.flows[costIndex] * this.costs[costIndex];
                cursor.fj57();
            }
            return totalCost;
        }

        /// <summary>
        /// Dijkstra over the residual graph with reduced costs cost + potential(from) -
        /// potential(to), stopping once the sink is popped. The distances hold these reduced
        /// values.
        /// </summary>
        private void a(rAp6 source, rAp6 sink, int[] edgeCosts, int[] residual, int[] edgeFlows, object[] predecessors)
        {
            this.queue.a();
            for (int i = 0; i < this.nodeCount; i++)
            {
                this.distances[i] = int.MaxValue;
                predecessors[i] = null;
            }
            this.settledNodes.Clear();
            this.distances[source.mApJ()] = 0;
            this.queue.a(0, this.DVTO[source.mApJ()]);
            // Counting down from 50, every 51st pop calls abortHandler.nYq9() and restarts the
            // count.
            int countdown = 50;
            while (!this.queue.c())
            {
                if (countdown-- == 0)
                {
                    this.abortHandler.nYq9();
                    countdown = 50;
                }
                BVTv entry = this.queue.b();
                this.queue.a(entry);
                rAp6 node = entry.HVTE;
                int nodeIndex = entry.sVTe;
                // Popped nodes are recorded as settled; only these get new potentials afterwards.
                this.settledNodes.Add(node);
                if (sink == node)
                {
                    break;
                }
                int reducedDistance = this.distances[nodeIndex] + this.potentials[nodeIndex];
                // Outgoing edges, linked through GApt and gAyd, are forward arcs usable while
                // residual capacity is at least 1.
                zaldaNia.Algorithms.Edge edge = node.GApt;
                while (edge != null)
                {
                    int edgeIndex = edge.nAyb();
                    if (residual[edgeIndex] >= 1)
                    {
                        int targetIndex = edge.Target.mApJ();
                        int distance = reducedDistance - this.potentials[targetIndex] + edgeCosts[edgeIndex];
                        if (distance < this.distances[targetIndex])
                        {
                            // A node reached before is already in the queue, so its key changes
                            // through a(entry, distance); a first reach inserts it with
                            // a(distance, entry).
                            if (this.distances[targetIndex] != int.MaxValue)
                            {
                                this.queue.a(this.DVTO[targetIndex], distance);
                            }
                            else
                            {
                                this.queue.a(distance, this.DVTO[targetIndex]);
                            }
                            this.distances[targetIndex] = distance;
                            predecessors[targetIndex] = edge;
                        }
                    }
                    edge = edge.gAyd;
                }
                // Incoming edges, linked through CApn and cAyg, are backward arcs usable while
                // they carry flow, and crossing one subtracts its cost.
                edge = node.CApn;
                while (edge != null)
                {
                    int edgeIndex = edge.nAyb();
                    if (edgeFlows[edgeIndex] >= 1)
                    {
                        int sourceIndex = edge.Source.mApJ();
                        int distance = reducedDistance - this.potentials[sourceIndex] - edgeCosts[edgeIndex];
                        if (distance < this.distances[sourceIndex])
                        {
                            if (this.distances[sourceIndex] != int.MaxValue)
                            {
                                this.queue.a(this.DVTO[sourceIndex], distance);
                            }
                            else
                            {
                                this.queue.a(distance, this.DVTO[sourceIndex]);
                            }
                            this.distances[sourceIndex] = distance;
                            predecessors[sourceIndex] = edge;
                        }
                    }
                    edge = edge.cAyg;
                }
            }
            int sinkDistance = this.distances[sink.mApJ()];
            // A zero reduced sink distance leaves all potentials unchanged.
            if (sinkDistance == 0)
            {
                return;
            }
            // Each settled node's potential changes by its distance minus the sink distance, so
            // unsettled nodes need no update. Example: distance 3 with sink distance 7 lowers the
            // potential by 4.
            for (int i = 0; i < this.settledNodes.get_Count(); i++)
            {
                int settledIndex = ((rAp6)this.settledNodes.get_Item(i)).mApJ();
                this.potentials[settledIndex] += this.distances[settledIndex] - sinkDistance;
            }
        }

        /// <summary>
        /// For each edge index, the group that set its capacity; that group's b gives the edge
        /// whose cost and capacity the chain code uses.
        /// </summary>
        protected zV6L[] YVFZ;

        private Graph flowGraph;

        private int[] capacities;

        private int[] costs;

        private int[] distances;

        /// <summary>
        /// Node potentials carried across the searches of one a() run and reset at its start.
        /// </summary>
        private int[] potentials;

        private int[] flows;

        private int edgeCount;

        private int nodeCount;

        private KV6Y queue;

        private Lqf3 settledNodes;

        /// <summary>
        /// Chain links read from the predecessor and successor maps, indexed by edge.
        /// </summary>
        private zaldaNia.Algorithms.Edge[] predecessorEdges;

        private zaldaNia.Algorithms.Edge[] successorEdges;

        /// <summary>
        /// Per edge, what remains of its capacity within the current a() run.
        /// </summary>
        private int[] residualCapacities;

        /// <summary>
        /// For each node index, the edge through which the last search reached it, or null.
        /// </summary>
        internal object[] hVTP;

        /// <summary>
        /// Supply routed in every a() pass.
        /// </summary>
        internal int TVTj;

        internal rAp6 yVTY;

        internal rAp6 dVTu;

        /// <summary>
        /// Cost map read into costs at the start of each a() run.
        /// </summary>
        internal XqXT KVT3;

        /// <summary>
        /// Per node index, the queue entry reused by every search.
        /// </summary>
        internal BVTv[] DVTO;

        private khli abortHandler;
    }
}
