/*
 * Builds an order that places every node of graph XV16 into a result list, switching between two
 * phases. Nodes touching an edge the oracle marks true are released through a queue, and a node
 * enters the result only once its count of pending directed non-oracle edges is zero. When the
 * queue is empty, nodes with no oracle edge are placed one at a time by njoH and MjoA, preferring
 * the smallest CV1B value. aj5z must fill the counter arrays before either phase, and both phases
 * update the same pendingEdgeCount, visited and CV1B arrays.
 */
namespace qAP9
{
	using FastList = Phhn;
	
	using System;

	using EdgeCursor = fqJR;
	using NodeCursor = gqJh;
	using Node = rAp6;
	using Edge = zaldaNia.Algorithms.Edge;
	
    internal class JVUz : bVFj 
    {
        /// <summary>
        /// Set for both endpoints of every directed edge the oracle marks true; nodes left false
        /// wait for the candidate phase instead of the queue.
        /// </summary>
        internal bool[] hasOracleEdge;
        internal int[] oracleEdgeCount;
        /// <summary>
        /// Counts directed non-oracle edges found on the node's BApE side; it is lowered when the
        /// node is the source of such an edge whose other end has just been placed, and the node is
        /// placed only at zero.
        /// </summary>
        internal int[] pendingEdgeCount;
        internal bool[] visited;
        /// <summary>
        /// Marks nodes taken off the queue at least once, so IsReady can queue a skipped node again
        /// when its last pending edge clears.
        /// </summary>
        internal bool[] dequeued;
        internal Lqf3 candidates;
        /// <summary>
        /// Set by MjoA when placing a candidate makes a node ready, which ends the candidate loop
        /// so the queue is drained first.
        /// </summary>
        internal bool queueChanged;
        internal Cqsf queue;
        internal IDataProvider edgeOracle;

        public JVUz() 
        {
        }
		
        /// <summary>
        /// aj5z builds its counters from this oracle's answers, so it must be set before an order
        /// is computed.
        /// </summary>
        public virtual void a(IDataProvider oracle) 
        {
            edgeOracle = oracle;
        }

        private Cqsf ComputeOrder(Cqsf result) 
        {
            aj5z();
            queue = new Cqsf();
            candidates = new Lqf3();
            Cqsf startNodes = new Cqsf();
            NodeCursor nc = XV16.Vjbm();
            while (nc.vj5N())
            {
                Node node = nc.qjnJ;
                // A node with oracle edges but none counted on its BApE side starts the queue. A
                // node with no oracle edge becomes a candidate. A node with oracle edges and a
                // nonzero count can only be queued later.
                if (hasOracleEdge[node.mApJ()] && oracleEdgeCount[node.mApJ()] == 0)
                {
                    startNodes.Add(node);
                }
                if (!hasOracleEdge[node.mApJ()])
                {
                    candidates.Add(node);
                }
                nc.fj57();
            }
            NodeCursor startCursor;
            if (NV1v)
            {
                startCursor = Permute(startNodes.iqsw());
            }
            else
            {
                startCursor = startNodes.iqsw();
            }
            while (startCursor.vj5N())
            {
                queue.zqOU(startCursor.qjnJ);
                startCursor.fj57();
            }
            visited = new bool[XV16.yAmf()];
            dequeued = new bool[XV16.yAmf()];
            // Each pass drains the queue and then places candidates until a placement queues a
            // node again; the loop ends once result holds every node.
            while (result.Count < XV16.yAmf())
            {
                while (!queue.kqOp())
                {
                    Node node = queue.GqsS();
                    dequeued[node.mApJ()] = true;
                    // The node is skipped, not placed. Because dequeued is now true, IsReady will
                    // queue it again once its pending count reaches zero.
                    if (pendingEdgeCount[node.mApJ()] != 0)
                    {
                        continue;
                    }
                    result.Add(node);
                    if (visited[node.mApJ()])
                    {
                        throw new Exception("UpwardGT: already seen node " + node);
                    }
                    visited[node.mApJ()] = true;
                    EdgeCursor ec;
                    if (NV1v)
                    {
                        ec = Permute(node.mApB(null));
                    }
                    else
                    {
                        ec = node.mApB(null);
                    }
                    while (ec.vj5N())
                    {
                        Edge edge = ec.SjnK;
                        // The source of each oracle edge on the mApB side is queued whether or not
                        // it can be placed yet. The pending check decides that when the source is
                        // dequeued.
                        if (edgeOracle.GetBool(edge))
                        {
                            queue.zqOU(edge.Source);
                        }
                        ec.fj57();
                    }
                    ec = node.QApv();
                    while (ec.vj5N())
                    {
                        Edge edge = ec.SjnK;
                        Node neighbor = edge.jAye(node);
                        int index = neighbor.mApJ();
                        if (!visited[index] && IsDirectedFrom(neighbor, edge))
                        {
                            pendingEdgeCount[index]--;
                            if (IsReady(neighbor))
                            {
                                queue.zqOU(neighbor);
                            }
                        }
                        // The neighbor's CV1B drops once for every edge to this placed node,
                        // whether or not the neighbor is placed itself.
                        CV1B[index]--;
                        ec.fj57();
                    }
                }
                queueChanged = false;
                // The search first looks among the unplaced neighbors that MjoA collected into
                // zV12 at the last placement, and then among all candidates. If neither holds a
                // node with no pending edges, nothing can be placed and the graph is reported as
                // cyclic.
                while (!candidates.rr() && !queueChanged)
                {
                    njoH(zV12, WV1b);
                    if (WV1b.rr())
                    {
                        njoH(candidates, WV1b);
                    }
                    if (WV1b.rr())
                    {
                        throw new Exception("UpwardGT: Graph contains a directed circle");
                    }
                    MjoA(candidates, WV1b, zV12, result);
                }
            }
            result.LqOx();
            return result;
        }

        protected override void aj5z()
        {
            hasOracleEdge = new bool[XV16.yAmf()];
            CV1B = new int[XV16.yAmf()];
            oracleEdgeCount = new int[XV16.yAmf()];
            pendingEdgeCount = new int[XV16.yAmf()];
            NodeCursor nc = XV16.Vjbm();
            while (nc.vj5N())
            {
                Node node = nc.qjnJ;
                EdgeCursor ec = node.BApE(null);
                int oracleEdges = 0;
                int pendingEdges = 0;
                while (ec.vj5N())
                {
                    Edge edge = ec.SjnK;
                    if (IsDirected(edge))
                    {
                        if (edgeOracle.GetBool(edge))
                        {
                            oracleEdges++;
                            hasOracleEdge[edge.Source.mApJ()] = true;
                            hasOracleEdge[edge.Target.mApJ()] = true;
                        }
                        else
                        {
                            pendingEdges++;
                        }
                    }
                    ec.fj57();
                }
                // CV1B starts at node.EApx() and is counted down as neighbors are placed; njoH
                // selects by it.
                CV1B[node.mApJ()] = node.EApx();
                oracleEdgeCount[node.mApJ()] = oracleEdges;
                pendingEdgeCount[node.mApJ()] = pendingEdges;
                nc.fj57();
            }
        }

        /// <summary>
        /// Keeps the nodes of source that have no pending edges and, among them, only those with
        /// the smallest CV1B. Example: A (CV1B 3), B (CV1B 1) and C (CV1B 1, 2 pending) give target
        /// [B]. A is cleared when B lowers the minimum, and C is skipped. An empty target means no
        /// node qualifies.
        /// </summary>
        protected override void njoH(Lqf3 source, Lqf3 target)
        {
            target.Clear();

            int minCount = int.MaxValue;

            int i = 0;
            while (i < source.get_Count())
            {
                Node node = (Node)source.get_Item(i);
                int count = CV1B[node.mApJ()];

                if (pendingEdgeCount[node.mApJ()] <= 0)
                {
                    if (count < minCount)
                    {
                        minCount = count;
                        target.Clear();
                    }
                    if (count == minCount)
                    {
                        target.Add(node);
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Places one node from choices: the pick of a(choices) when NV1v is set, otherwise the
        /// first. It refills neighbors with unvisited neighbors that have no oracle edge, and
        /// ComputeOrder searches those first on its next try.
        /// </summary>
        public override void MjoA(Lqf3 remaining, Lqf3 choices, Lqf3 neighbors, Cqsf result)
        {
            Node node;
            if (NV1v)
            {
                node = a(choices);
            }
            else
            {
                node = (Node)choices.get_Item(0);
            }

            int index = remaining.IndexOf(node);
            if (index >= 0)
            {
                remaining.rm(index);
            }
            result.Add(node);
            visited[node.mApJ()] = true;
            neighbors.Clear();
            EdgeCursor ec = node.QApv();
            while (ec.vj5N())
            {
                Edge edge = ec.SjnK;
                Node neighbor = edge.jAye(node);
                int neighborIndex = neighbor.mApJ();
                if (!visited[neighborIndex])
                {
                    if (IsDirectedFrom(neighbor, edge))
                    {
                        pendingEdgeCount[neighborIndex]--;
                        if (IsReady(neighbor))
                        {
                            queue.zqOU(neighbor);
                            queueChanged = true;
                        }
                    }
                    if (!hasOracleEdge[neighborIndex])
                    {
                        neighbors.Add(neighbor);
                    }
                }
                CV1B[neighborIndex]--;
                ec.fj57();
            }
        }

        /// <summary>
        /// Copies the cursor into an array, hands the array to HV1i.a and returns a cursor over it.
        /// The visiting order is whatever order HV1i leaves the array in.
        /// </summary>
        private EdgeCursor Permute(EdgeCursor edges)
        {
            Edge[] array = new FastList(edges).QhhI();
            hqDO permutation = HV1i;
            object[] items = array;
            permutation.a(items);
            return new FastList(array).thhs();
        }

        private NodeCursor Permute(NodeCursor nodes)
        {
            Node[] array = new Cqsf(nodes).Mqs4();
            hqDO permutation = HV1i;
            object[] items = array;
            permutation.a(items);
            return new Cqsf(array).iqsw();
        }

        /// <summary>
        /// True only for a node with oracle edges that was already dequeued once and now has no
        /// pending edges.
        /// </summary>
        private bool IsReady(Node node)
        {
            if (hasOracleEdge[node.mApJ()] && dequeued[node.mApJ()])
            {
                return pendingEdgeCount[node.mApJ()] == 0;
            }
            return false;
        }

        private bool IsDirectedFrom(Node node, Edge edge) 
        {
            // Oracle edges return false here, so only directed edges the oracle leaves false ever
            // change a pending count.
            if (!edgeOracle.GetBool(edge) && IsDirected(edge))
            {
                return (object)edge.Source == (object)node;
            }
            return false;
        }

        private bool IsDirected(Edge edge) 
        {
            // An edge counts as directed only when AVFY gives exactly 1 for it.
            return AVFY.GetInt(edge) == 1;
        }

        /// <summary>
        /// Clears c first, so any nodes it already held are dropped before the new order is
        /// written.
        /// </summary>
        public override void Yj5Q(Cqsf c)
        {
            c.Clear();
            ComputeOrder(c);
        }
    }
}
