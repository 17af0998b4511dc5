/*
 * Directs the edges of the graph taken from the XV3n passed to Dj53. For each node it records an
 * ordered edge list, plus one in-edge and one out-edge, in edgeAssignment. Dj53 drives the run: it
 * configures the JVUz orderer and ranks nodes through TV3B using EdgeWeight. It can then direct
 * edges still assigned 0 by rank and add connector edges between consecutive nodes of the order.
 * Finally vj5W builds the per-node edge orders. Node maps from MVup.IjbT are handed back to
 * MVup.Djb6, and KVu9, which the f0 to f2 getters require, is set only at the end of Dj53.
 */
namespace qAP9
{
	using FastList = Phhn;
	
	using System;

    using EdgeCursor = fqJR;
    using NodeCursor = gqJh;
    using Node = rAp6;
    using Edge = zaldaNia.Algorithms.Edge;

    internal class UVUX : BVuu, YVUO, VVjk 
    {
        /// <summary>
        /// Holds an integer per edge (0, 1 or 2 here) and each node's chosen in-edge and out-edge.
        /// The constructor leaves it null, and Dj53 reads and writes it on any non-empty graph, so
        /// f4 must supply it first.
        /// </summary>
        private kVFp edgeAssignment;
        /// <summary>
        /// Connector edges created by AddConnectorEdges, returned through f0.
        /// </summary>
        private FastList addedEdges;
        /// <summary>
        /// Edges that were still at 0 and were directed by rank; null until AssignUndirectedEdges
        /// runs.
        /// </summary>
        private FastList assignedEdges;
        private IDataProvider assignmentProvider;
        private bool addConnectors;
        private bool assignUndirected;
        protected IDataProvider wVUs;
        /// <summary>
        /// Never changed in this class, so AddConnectorEdges always derives source and sink flags
        /// from the ranks.
        /// </summary>
        private bool useEdgeRanks = true;

        public UVUX() 
        {
            edgeAssignment = null;
            wVUs = null;
            addedEdges = new FastList();
            // Connector creation and undirected assignment both start switched on.
            a(true);
            b(true);
            // The default oracle answers false for every edge, so EdgeWeight never raises a
            // weight. It also gives JVUz no oracle edges, so every node goes through its candidate
            // phase.
            wVUs = new EmptyEdgeOracle();
            yVuU = new JVUz();
            ((JVUz)yVuU).a(wVUs);
        }

        public virtual bool a() 
        {
            return addConnectors;
        }

        public virtual void a(bool value) 
        {
            addConnectors = value;
        }

        public virtual bool b() 
        {
            return assignUndirected;
        }

        public virtual void b(bool value) 
        {
            assignUndirected = value;
        }

        public virtual FastList f0() 
        {
            if (KVu9) 
            {
                return addedEdges;
            }
            throw new Exception("Invalid Execution Order: call 'assignUpward' first!");
        }

        public override Node f1() 
        {
            if (KVu9) 
            {
                return gVu6;
            }
            throw new Exception("Invalid Execution Order: call 'assignUpward' first!");
        }

        public override Node f2() 
        {
            if (KVu9) 
            {
                return XVuv;
            }
            throw new Exception("Invalid Execution Order: call 'assignUpward' first!");
        }

        /// <summary>
        /// Null until a Dj53 run with assignUndirected set has reached AssignUndirectedEdges.
        /// </summary>
        public virtual EdgeCursor f3() 
        {
            if (assignedEdges != null) 
            {
                return assignedEdges.thhs();
            }
            return null;
        }

        public virtual void f4(kVFp assignment) 
        {
            edgeAssignment = assignment;
        }

        /// <summary>
        /// JVUz receives the new provider at the next Dj53, which passes wVUs to it again;
        /// EdgeWeight reads wVUs on every call.
        /// </summary>
        public virtual void f5(XqXT provider) 
        {
            wVUs = provider;
        }

        public override void Dj53(XV3n f) 
        {
            kVum = f;
            MVup = f.j();
            // A graph with no nodes or no edges gets an empty zVu0 and is marked done without
            // ranking or touching edgeAssignment.
            if (MVup.yAmf() == 0 || MVup.vAmy() == 0) 
            {
                zVu0 = new FastList();
                KVu9 = true;
                return;
            }
            assignmentProvider = new AssignmentProvider(this);
            yVuU.gd(MVup);
            ((JVUz)yVuU).b(assignmentProvider);
            yVuU.a(c());
            ((JVUz)yVuU).a(wVUs);
            int[] ranks = new int[MVup.qAm8()];
            
            BVub weights = new EdgeWeight(this);
            TV3B ranking = new TV3B(MVup, weights);
            Cqsf order = a(ranks, ranking);
            ranking.a(order, ranks);
            zVu0 = ranking.c();
            NqCc incomingMap = MVup.IjbT();
            NqCc outgoingMap = MVup.IjbT();
            
            // Order matters here. Connectors are created after AssignUndirectedEdges, so their
            // value 1 never lands in assignedEdges. Any incomingMap entry already present for a
            // node keeps AddConnectorEdges from giving that node another connector.
            a(incomingMap, outgoingMap, order);
            if (assignUndirected)
                AssignUndirectedEdges(ranks);
            if (addConnectors)
                AddConnectorEdges(incomingMap, outgoingMap, order, ranks);

            FastList firstGroup = new FastList(ranking.a().ri());
            FastList secondGroup = new FastList(ranking.b().ri());

            vj5W(firstGroup, secondGroup, incomingMap, outgoingMap, ranks);

            MVup.Djb6(incomingMap);
            MVup.Djb6(outgoingMap);
            f.cjdR();
            // YVuF is the edge vj5W recorded for node CVuT.
            f.d(f.cjdR(YVuF));
            if (addConnectors)
                b(ranks);
            
            // Set only after every step above succeeds, so the getters keep throwing if any step
            // raised an exception.
            KVu9 = true;
            
            yj5J();
        }

        /// <summary>
        /// Copies each edge's value onto kVum.GjMK(edge), swapping 1 and 2 and keeping 0. Any other
        /// value leaves the reversed edge unchanged. Example: an edge at 2 gives its reverse 1.
        /// </summary>
        protected override void sj5X() 
        {
            FastList edges = new FastList(MVup.Cjbp());
            EdgeCursor ec = edges.thhs();

            while (ec.vj5N())
            {
                Edge edge = ec.SjnK;
                Edge reversed = kVum.GjMK(edge);

                switch (edgeAssignment.a(edge))
                {
                    case 0:
                        edgeAssignment.a(reversed, 0);
                        break;
                    case 2:
                        edgeAssignment.a(reversed, 1);
                        break;
                    case 1:
                        edgeAssignment.a(reversed, 2);
                        break;
                }

                ec.fj57();
            }
        }

        /// <summary>
        /// For each node, builds edgeOrder in four parts: the incoming connector, the node's
        /// first-group edges, the outgoing connector, then its second-group edges. Each edge is
        /// replaced by kVum.n(edge) when the node is not its source. It also picks one in-edge and
        /// one out-edge from edges assigned 1 or 2.
        /// </summary>
        protected override void vj5W(FastList firstGroup, FastList secondGroup, NqCc incomingMap, NqCc outgoingMap, int[] ranks) 
        {
            NqCc nodeMap = MVup.IjbT();
            NqCc nodeMap2 = MVup.IjbT();
            a(firstGroup, nodeMap);
            a(secondGroup, nodeMap2);
            sj5X();
            // The comparers get the ranks once here and the current node inside the loop, just
            // before each group list is passed to iqOg.
            hVuO.a(ranks);
            VVu1.a(ranks);
            NodeCursor nc = MVup.Vjbm();
            
            while (nc.vj5N())
            {
                Node node = nc.qjnJ;
                FastList edgeOrder = new FastList();
                Edge inEdge = null;
                Edge outEdge = null;
                bool inEdgeFixed = false;

                FastList firstEdges = (FastList)nodeMap.Get(node);
                if (firstEdges != null)
                {
                    hVuO.a(node);
                    firstEdges.iqOg(hVuO);
                }
                FastList secondEdges = (FastList)nodeMap2.Get(node);
                if (secondEdges != null)
                {
                    VVu1.a(node);
                    secondEdges.iqOg(VVu1);
                }

                Edge connector = (Edge)incomingMap.Get(node);
                if (connector != null)
                {
                    if ((object)connector.Source == (object)node)
                        edgeOrder.Add(connector);
                    else
                        edgeOrder.Add(kVum.n(connector));
                    // The connector becomes the in-edge as stored when assigned 1, and as
                    // kVum.n(connector) when assigned 2; 0 leaves inEdge null.
                    int direction = assignmentProvider.GetInt(connector);
                    if (direction == 1)
                        inEdge = connector;
                    else if (direction == 2)
                        inEdge = kVum.n(connector);
                }

                if (firstEdges != null)
                {
                    EdgeCursor ec = firstEdges.thhs();
                    while (ec.vj5N())
                    {
                        Edge current = ec.SjnK;
                        if ((object)current.Source == (object)node)
                            edgeOrder.Add(current);
                        else
                            edgeOrder.Add(kVum.n(current));
                        // YVuF is recorded at most once, for node CVuT, from edgeOrder.AqOs. This
                        // happens at the first group edge or outgoing connector that node reaches;
                        // the incoming connector never sets it.
                        if ((object)node == (object)CVuT && YVuF == null)
                            YVuF = (Edge)edgeOrder.AqOs;
                        int direction = assignmentProvider.GetInt(current);
                        // Only the first qualifying first-group edge sets each side. An edge
                        // assigned 1 counts on the side the node holds as stored; one assigned 2
                        // counts on the opposite side, through kVum.n.
                        if (direction == 1)
                        {
                            if ((object)current.Target == (object)node && inEdge == null)
                                inEdge = current;
                            if ((object)current.Source == (object)node && outEdge == null)
                                outEdge = current;
                        }
                        else if (direction == 2)
                        {
                            if ((object)current.Source == (object)node && inEdge == null)
                                inEdge = kVum.n(current);
                            if ((object)current.Target == (object)node && outEdge == null)
                                outEdge = kVum.n(current);
                        }
                        ec.fj57();
                    }
                }

                connector = (Edge)outgoingMap.Get(node);
                if (connector != null)
                {
                    if ((object)connector.Source == (object)node)
                    {
                        edgeOrder.Add(connector);
                        if (assignmentProvider.GetInt(connector) == 1 && outEdge == null)
                            outEdge = connector;
                    }
                    else
                    {
                        edgeOrder.Add(kVum.n(connector));
                        if (assignmentProvider.GetInt(connector) == 2 && outEdge == null)
                            outEdge = kVum.n(connector);
                    }
                    if ((object)node == (object)CVuT && YVuF == null)
                        YVuF = (Edge)edgeOrder.AqOs;
                }

                if (secondEdges != null)
                {
                    EdgeCursor ec = secondEdges.thhs();
                    while (ec.vj5N())
                    {
                        Edge current = ec.SjnK;
                        if ((object)current.Source == (object)node)
                            edgeOrder.Add(current);
                        else
                            edgeOrder.Add(kVum.n(current));
                        if ((object)node == (object)CVuT && YVuF == null)
                            YVuF = (Edge)edgeOrder.AqOs;
                        int direction = assignmentProvider.GetInt(current);
                        // The first qualifying second-group edge overwrites any in-edge taken from
                        // the connector or the first group, and inEdgeFixed blocks later ones. The
                        // out-edge keeps the first found across all four parts.
                        if (direction == 1)
                        {
                            if (outEdge == null && (object)current.Source == (object)node)
                                outEdge = current;
                            if ((object)current.Target == (object)node && !inEdgeFixed)
                            {
                                inEdge = current;
                                inEdgeFixed = true;
                            }
                        }
                        else if (direction == 2)
                        {
                            if (outEdge == null && (object)current.Target == (object)node)
                                outEdge = kVum.n(current);
                            if ((object)current.Source == (object)node && !inEdgeFixed)
                            {
                                inEdge = kVum.n(current);
                                inEdgeFixed = true;
                            }
                        }
                        ec.fj57();
                    }
                }

                kVFp assignment = edgeAssignment;
                Edge reversedInEdge = null;
                if (inEdge != null)
                    reversedInEdge = kVum.n(inEdge);
                // The node stores kVum.n(inEdge) rather than inEdge; a node with no qualifying
                // edge gets null on that side.
                assignment.a(node, reversedInEdge);
                edgeAssignment.b(node, outEdge);
                oVu3.a(edgeOrder);
                node.RApk(oVu3);
                nc.fj57();
            }
            MVup.Djb6(nodeMap);
            MVup.Djb6(nodeMap2);
        }

        private void AddConnectorEdges(NqCc incomingMap, NqCc outgoingMap, Cqsf order, int[] ranks)
        {
            // Every node starts as both source and sink, and each original edge then clears the
            // flags that its endpoint ranks contradict.
            bool[] isSource = new bool[MVup.yAmf()];
            bool[] isSink = new bool[MVup.yAmf()];
            int i = 0;
            while (i < MVup.yAmf())
            {
                isSource[i] = true;
                isSink[i] = true;
                i++;
            }
            if (useEdgeRanks)
            {
                EdgeCursor ec = MVup.Cjbp();
                while (ec.vj5N())
                {
                    Edge edge = ec.SjnK;
                    // Equal ranks fall to the else branch, which treats the edge as running from
                    // target to source.
                    if (ranks[edge.Source.mApJ()] < ranks[edge.Target.mApJ()])
                    {
                        isSource[edge.Target.mApJ()] = false;
                        isSink[edge.Source.mApJ()] = false;
                    }
                    else
                    {
                        isSource[edge.Source.mApJ()] = false;
                        isSink[edge.Target.mApJ()] = false;
                    }
                    ec.fj57();
                }
            }
            NodeCursor nc = order.iqsw();
            Node current = nc.qjnJ;
            nc.fj57();
            // Walks consecutive pairs of the order. Example: order A, B, C with ranks 1, 2, 3 and
            // a single edge A to C. A is no sink and C no source, while B keeps both flags. So a
            // connector A to B is created (B is a source), then B to C (B is a sink).
            while (nc.vj5N())
            {
                Node previous = current;
                current = nc.qjnJ;
                if (incomingMap.Get(current) == null && (isSink[previous.mApJ()] || isSource[current.mApJ()]))
                {
                    Edge edge = MVup.fjbV(previous, current);
                    kVum.Kj26(edge);
                    incomingMap.Set(current, edge);
                    outgoingMap.Set(previous, edge);
                    // Each connector is assigned 1 and entered in both maps, so vj5W treats it as
                    // running from previous to current.
                    edgeAssignment.a(edge, 1);
                    addedEdges.Add(edge);
                }
                nc.fj57();
            }
        }

        /// <summary>
        /// Compares each node against ranks 1 and the node count. A node above rank 1 with YAp5
        /// zero, or below the top rank with XApW zero, raises an exception. It returns at once when
        /// the cursor's lj5o is 1.
        /// </summary>
        public virtual void b(int[] ranks)
        {
            int maxRank = MVup.yAmf();
            NodeCursor nc = MVup.Vjbm();
            if (nc.lj5o == 1)
            {
                return;
            }
            while (nc.vj5N())
            {
                Node node = nc.qjnJ;
                if (ranks[node.mApJ()] != 1 && node.YAp5() == 0)
                {
                    throw new Exception("Node " + node + " is an invalid source!");
                }
                if (ranks[node.mApJ()] != maxRank && node.XApW() == 0)
                {
                    throw new Exception("Node " + node + " is an invalid sink!");
                }
                nc.fj57();
            }
        }

        private void AssignUndirectedEdges(int[] ranks)
        {
            assignedEdges = new FastList();
            EdgeCursor ec = MVup.Cjbp();
            while (ec.vj5N())
            {
                Edge edge = ec.SjnK;
                // Only edges still at 0 change. A source ranked below its target gives 1; equal
                // ranks give 2, the same tie rule AddConnectorEdges uses.
                if (edgeAssignment.a(edge) == 0)
                {
                    assignedEdges.Add(edge);
                    if (ranks[edge.Source.mApJ()] < ranks[edge.Target.mApJ()])
                    {
                        edgeAssignment.a(edge, 1);
                    }
                    else
                    {
                        edgeAssignment.a(edge, 2);
                    }
                }
                ec.fj57();
            }
        }

        public override void yj5J()
        {
        }

        private sealed class EmptyEdgeOracle : DataProviderBase
        {
            public EmptyEdgeOracle()
            {
            }

            public override bool GetBool(object key)
            {
                return false;
            }
        }

        private sealed class AssignmentProvider : DataProviderBase
        {
            private readonly UVUX owner;

            public AssignmentProvider(UVUX owner) 
            {
                this.owner = owner;
            }

            /// <summary>
            /// Reads edgeAssignment on every call, so it reflects later changes made by sj5X and
            /// AddConnectorEdges.
            /// </summary>
            public override int GetInt(object key)
            {
                return owner.edgeAssignment.a((Edge)key);
            }
        }

        private sealed class EdgeWeight : BVub
        {
            private readonly UVUX owner;

            public EdgeWeight(UVUX owner) 
            {
                this.owner = owner;
            }

            /// <summary>
            /// A weight of exactly 1 becomes 1000 when wVUs answers true for the edge; any other
            /// weight passes through. Example: weight 1 with the oracle true gives 1000, and weight
            /// 3 gives 3 either way.
            /// </summary>
            public override int GetInt(object key)
            {
                int weight = owner.kVum.d((Edge)key);
                if (weight == 1)
                {
                    if (owner.wVUs.GetBool(key))
                    {
                        return 1000;
                    }
                    return 1;
                }
                return weight;
            }
        }
    }
}
