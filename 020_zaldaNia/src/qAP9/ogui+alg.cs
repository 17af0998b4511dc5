namespace qAP9 {
    //<summary>
    //Provides methods to sort the nodes of a graph by integer keys.
    //</summary>
    public static class hhYd {
        //<summary>
        //Returns a sorted array of the nodes of the given graph based on their ids.
        //</summary>
        //<returns>a sorted array of nodes.</returns>
        //<param name="graph">a graph.</param>
        [NotNull]
        public static rAp6[] xhYx([NotNull] zaldaNia.Algorithms.Graph graph) {
            IDataProvider keys = new hhYd.NodeIndexKeys();
            return OhYg(graph, keys);
        }

        //<summary>
        //Returns a sorted array of the nodes of the given graph based on their associated keys.
        //</summary>
        //<returns>a sorted array of nodes.</returns>
        //<param name="graph">a graph.</param>
        //<param name="keys">a mapping providing one int-key per node of graph.</param>
        [NotNull]
        public static rAp6[] OhYg([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] IDataProvider keys) {
            int maxkey = 0;
            rAp6[] sorted = new rAp6[graph.qAm8()];
            int[] count;
            {
                gqJh nIt = graph.Vjbm();
                while (nIt.vj5N()) {
                    rAp6 n = nIt.qjnJ;
                    int k = keys.GetInt(n);
                    if (k > maxkey) {
                        maxkey = k;
                    }
                    nIt.fj57();
                }
            }
            count = new int[maxkey + 1];
            {
                gqJh nIt_0 = graph.Vjbm();
                while (nIt_0.vj5N()) {
                    rAp6 n_0 = nIt_0.qjnJ;
                    count[keys.GetInt(n_0)]++;
                    nIt_0.fj57();
                }
            }
            for (int i = 1; i < count.Length; i++) {
                count[i] += count[i - 1];
            }
            //last entry of count is number of nodes, position of last node is "number of nodes minus 1".
            for (int i_0 = count.Length - 1; i_0 > 0; i_0--) {
                count[i_0] = count[i_0 - 1];
            }
            count[0] = 0;
            {
                gqJh nIt_1 = graph.Vjbm();
                while (nIt_1.vj5N()) {
                    rAp6 node = nIt_1.qjnJ;
                    sorted[count[keys.GetInt(node)]++] = node;
                    nIt_1.fj57();
                }
            }
            return sorted;
        }

        private sealed class NodeIndexKeys : DataProviderBase {
            public NodeIndexKeys() {
            }

            public override int GetInt(object node) {
                return ((rAp6)node).EApx();
            }
        }
    }

    //<summary>
    //Provides methods to compute minimum spanning trees of a graph.
    //</summary>
    public static class ohYo {
        [NotNull]
        public static Phhn Minimum([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] IDataProvider cost) {
            return ohYX(graph, cost);
        }

        //<summary>
        //Calculates a minimum spanning forest for the given graph and a given cost function based on Kruskal's algorithm.
        //</summary>
        //<returns>
        //a list of edges that form the minimum spanning tree of each connected component of the given graph
        //using the given cost function.
        //</returns>
        //<param name="graph">the graph whose minimum spanning tree is to be calculated.</param>
        //<param name="cost">a mapping of edges to doubles that specifies the edge cost for each edge of graph.</param>
        [NotNull]
        public static Phhn lhYW([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] IDataProvider cost) {
            Phhn result = new Phhn();
            //union-find data structure on the nodes of the graph
            dqCd uf = new dqCd(graph);
            IDataProvider costToUse = aA0I.nA04(cost);
            //create priority queue of edges sorted by their weights based on the cost function
            Phhn edgesByCost = new Phhn(graph.Cjbp());
            edgesByCost.iqOg(costToUse);
            //go through all edges in priority order
            fqJR edgeIter = edgesByCost.thhs();
            while (edgeIter.vj5N()) {
                zaldaNia.Algorithms.Edge edge = edgeIter.SjnK;
                rAp6 n1 = edge.Source;
                rAp6 n2 = edge.Target;
                //if the two nodes of the edge are not already connected in the union-find data structure,
                //add the edge to the result and union the two tree nodes so that they are connected now
                if (!uf.b(n1, n2)) {
                    result.Add(edge);
                    uf.a(n1, n2);
                }
                edgeIter.fj57();
            }
            return result;
        }

        [NotNull]
        public static Phhn ohYX([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] IDataProvider cost) {
            Phhn result = new Phhn();
            //preprocessing steps
            Xqs9 pq = new Xqs9(graph);
            double[] dist = new double[graph.qAm8()];
            Mqfm.b(dist, double.PositiveInfinity);
            zaldaNia.Algorithms.Edge[] pred = new zaldaNia.Algorithms.Edge[graph.qAm8()];
            //process all nodes from the queue
            gqJh nodeIt = graph.Vjbm();
            while (nodeIt.vj5N()) {
                pq.a(nodeIt.qjnJ, double.PositiveInfinity);
                nodeIt.fj57();
            }
            while (!pq.d()) {
                rAp6 v = pq.a();
                int p = v.mApJ();
                //a node at infinite distance starts a new connected component and has no tree edge
                if (dist[p] != double.PositiveInfinity) {
                    result.Add(pred[p]);
                }
                dist[p] = double.NegativeInfinity;
                zaldaNia.Algorithms.Edge outEdge = v.GApt;
                while (outEdge != null) {
                    rAp6 w = outEdge.Target;
                    int q = w.mApJ();
                    double cvwcost = cost.GetDouble(outEdge);
                    if (cvwcost < dist[q]) {
                        pq.b(w, cvwcost);
                        dist[q] = cvwcost;
                        pred[q] = outEdge;
                    }
                    outEdge = outEdge.gAyd;
                }
                zaldaNia.Algorithms.Edge inEdge = v.CApn;
                while (inEdge != null) {
                    rAp6 w = inEdge.Source;
                    int q = w.mApJ();
                    double cvwcost = cost.GetDouble(inEdge);
                    if (cvwcost < dist[q]) {
                        pq.b(w, cvwcost);
                        dist[q] = cvwcost;
                        pred[q] = inEdge;
                    }
                    inEdge = inEdge.cAyg;
                }
            }
            return result;
        }

        [NotNull]
        public static Phhn Uniform([NotNull] zaldaNia.Algorithms.Graph graph) {
            Phhn result = new Phhn();
            dqCd uf = new dqCd(graph);
            fqJR edgeIt = graph.Cjbp();
            while (edgeIt.vj5N()) {
                zaldaNia.Algorithms.Edge e = edgeIt.SjnK;
                rAp6 n1 = e.Source;
                rAp6 n2 = e.Target;
                if (!uf.b(n1, n2)) {
                    result.Add(e);
                    uf.a(n1, n2);
                }
                edgeIt.fj57();
            }
            return result;
        }

        public static double HhYJ([NotNull] Phhn treeEdges, [NotNull] IDataProvider edgeCost) {
            double result = 0;
            fqJR edgeIt = treeEdges.thhs();
            while (edgeIt.vj5N()) {
                result += edgeCost.GetDouble(edgeIt.SjnK);
                edgeIt.fj57();
            }
            return result;
        }
    }

    //<summary>
    //Holds the result of a substructure computation: its type, its nodes, the core edges that connect
    //two of its nodes and the edges that lead from its nodes to other nodes.
    //</summary>
    public sealed class thYK {
        //<summary>
        //The substructure type identifier.
        //</summary>
        private readonly sbyte type;

        //<summary>
        //The nodes of the substructure.
        //</summary>
        private readonly Cqsf nodes;

        //<summary>
        //The nodes of the substructure for fast lookup.
        //</summary>
        private readonly oqwb nodeSet;

        //<summary>
        //Storage for all edges contained in the core edges.
        //</summary>
        private readonly Phhn coreEdges;

        //<summary>
        //Storage for all edges contained in the non-crossing edges.
        //</summary>
        private readonly Phhn nonCrossingEdges;

        //<summary>
        //Creates a new instance containing the substructure identified by the given type.
        //</summary>
        internal thYK(sbyte substructureType, Cqsf componentNodes, Phhn core, Phhn nonCrossing) {
            type = substructureType;
            nodes = componentNodes;
            nodeSet = new oqwb(componentNodes);
            if (core == null) {
                coreEdges = new Phhn();
            } else {
                coreEdges = core;
            }
            nonCrossingEdges = new Phhn();
            {
                fqJR edgeIt = nonCrossing.thhs();
                while (edgeIt.vj5N()) {
                    a(edgeIt.SjnK);
                    edgeIt.fj57();
                }
            }
        }

        //<summary>
        //Creates a new instance containing the substructure identified by the given type
        //without non-crossing edges.
        //</summary>
        internal thYK(sbyte substructureType, Cqsf componentNodes, Phhn core) : this(substructureType, componentNodes, core, new Phhn()) { }

        internal thYK(zaldaNia.Algorithms.Graph graph) : this(3, new Cqsf(graph.Vjbm())) { }

        //<summary>
        //Creates a new instance containing the substructure identified by the given type.
        //Edges between two nodes of the substructure become core edges, edges to other nodes
        //become non-crossing edges. Self loops are ignored.
        //</summary>
        internal thYK(sbyte substructureType, Cqsf componentNodes) {
            type = substructureType;
            nodes = componentNodes;
            nodeSet = new oqwb(componentNodes);
            coreEdges = new Phhn();
            nonCrossingEdges = new Phhn();
            oqwb visited = new oqwb();
            gqJh nodeIt = componentNodes.iqsw();
            while (nodeIt.vj5N()) {
                rAp6 n1 = nodeIt.qjnJ;
                fqJR nIt = n1.QApv();
                while (nIt.vj5N()) {
                    zaldaNia.Algorithms.Edge e = nIt.SjnK;
                    if (e.gAy7()) {
                        nIt.fj57();
                        continue;
                    }
                    if (!visited.Add(e)) {
                        nIt.fj57();
                        continue;
                    }
                    rAp6 n2 = e.jAye(n1);
                    if (nodeSet.Contains(n2)) {
                        coreEdges.Add(e);
                    } else {
                        a(e);
                    }
                    nIt.fj57();
                }
                nodeIt.fj57();
            }
        }

        //<summary>
        //Adds the specified edge to the list of non-crossing edges.
        //</summary>
        internal void a(zaldaNia.Algorithms.Edge edge) {
            nonCrossingEdges.Add(edge);
        }

        //<summary>
        //Returns the nodes of the substructure.
        //</summary>
        [NotNull]
        public Cqsf LhYr {
            get {
                return nodes;
            }
        }

        //<summary>
        //Returns the core edges of the substructure.
        //</summary>
        [NotNull]
        public Phhn fhYL {
            get {
                return coreEdges;
            }
        }

        //<summary>
        //Returns the non-crossing edges of the substructure.
        //</summary>
        [NotNull]
        public Phhn FhYs {
            get {
                return nonCrossingEdges;
            }
        }
    }



    //Providing methods to determine certain substructures of graphs.
    public static class bhYQ {
        //<summary>
        //The data provider key for the directedness of each edge.
        //</summary>
        [NotNull]
        internal static readonly object yhul = "y.algo.Substructures.EDGE_DIRECTEDNESS_DPKEY";

        //<summary>
        //The data provider key for whether a node shall be ignored.
        //</summary>
        [NotNull]
        internal static readonly object Thuh = "y.algo.Substructures.IGNORE_NODE_DPKEY";

        //<summary>
        //The data provider key for the type of each node.
        //</summary>
        [NotNull]
        internal static readonly object RhuR = "y.algo.Substructures.NODE_TYPE_DPKEY";

        //<summary>
        //Returns the substructures of the given graph with the given minimum size (at least 3).
        //If a node type mapping is given, it is registered for the computation; afterwards the
        //graph's previous mapping is restored.
        //</summary>
        [NotNull]
        public static System.Collections.Generic.IList<object> BhYz([NotNull] zaldaNia.Algorithms.Graph graph, int a, [CanBeNull] IDataProvider nodeType = null) {
            IDataProvider oldNodeType = graph.ijb7(RhuR);
            if (nodeType != null) {
                graph.ujeh(RhuR, nodeType);
            } else {
                if (oldNodeType != null) {
                    graph.Ijbk(RhuR);
                }
            }
            cqoW algorithm = new cqoW();
            algorithm.a(System.Math.Max(3, a));
            System.Collections.Generic.IList<object> result = algorithm.Gjn0(graph);
            if (oldNodeType != null) {
                graph.ujeh(RhuR, oldNodeType);
                return result;
            }
            if (nodeType != null) {
                graph.Ijbk(RhuR);
            }
            return result;
        }

        //<summary>
        //Returns the substructures of the given graph with the given minimum size (at least 3).
        //Given node type and edge directedness mappings are registered for the computation; afterwards the
        //graph's previous mappings are restored.
        //</summary>
        [NotNull]
        public static System.Collections.Generic.IList<object> ChuH([NotNull] zaldaNia.Algorithms.Graph graph, int a, [CanBeNull] IDataProvider nodeType = null, [CanBeNull] IDataProvider edgeDirectedness = null) {
            IDataProvider oldNodeType = graph.ijb7(RhuR);
            if (nodeType != null) {
                graph.ujeh(RhuR, nodeType);
            } else {
                if (oldNodeType != null) {
                    graph.Ijbk(RhuR);
                }
            }
            IDataProvider oldEdgeDirectedness = graph.ijb7(yhul);
            if (edgeDirectedness != null) {
                graph.ujeh(yhul, edgeDirectedness);
            } else {
                if (oldEdgeDirectedness != null) {
                    graph.Ijbk(yhul);
                }
            }
            LqLz algorithm = new LqLz();
            algorithm.a(System.Math.Max(3, a));
            System.Collections.Generic.IList<object> result = algorithm.Gjn0(graph);
            if (oldNodeType != null) {
                graph.ujeh(RhuR, oldNodeType);
            } else {
                if (nodeType != null) {
                    graph.Ijbk(RhuR);
                }
            }
            if (oldEdgeDirectedness != null) {
                graph.ujeh(yhul, oldEdgeDirectedness);
                return result;
            }
            if (edgeDirectedness != null) {
                graph.Ijbk(yhul);
            }
            return result;
        }

        //<summary>
        //Returns the substructures of the given graph with the given minimum size (at least 2).
        //Given node type and edge directedness mappings are registered for the computation; afterwards the
        //graph's previous mappings are restored.
        //</summary>
        [NotNull]
        public static System.Collections.Generic.IList<object> phuA([NotNull] zaldaNia.Algorithms.Graph graph, int a, [CanBeNull] IDataProvider nodeType = null, [CanBeNull] IDataProvider edgeDirectedness = null) {
            IDataProvider oldNodeType = graph.ijb7(RhuR);
            if (nodeType != null) {
                graph.ujeh(RhuR, nodeType);
            } else {
                if (oldNodeType != null) {
                    graph.Ijbk(RhuR);
                }
            }
            IDataProvider oldEdgeDirectedness = graph.ijb7(yhul);
            if (edgeDirectedness != null) {
                graph.ujeh(yhul, edgeDirectedness);
            } else {
                if (oldEdgeDirectedness != null) {
                    graph.Ijbk(yhul);
                }
            }
            NqLG algorithm = new NqLG();
            algorithm.a(System.Math.Max(2, a));
            algorithm.a(true);
            System.Collections.Generic.IList<object> result = algorithm.Gjn0(graph);
            if (oldNodeType != null) {
                graph.ujeh(RhuR, oldNodeType);
            } else {
                if (nodeType != null) {
                    graph.Ijbk(RhuR);
                }
            }
            if (oldEdgeDirectedness != null) {
                graph.ujeh(yhul, oldEdgeDirectedness);
                return result;
            }
            if (edgeDirectedness != null) {
                graph.Ijbk(yhul);
            }
            return result;
        }

        //<summary>
        //Returns the substructures of the given graph with the given minimum size (at least 3).
        //Given node type and edge directedness mappings are registered for the computation; afterwards the
        //graph's previous mappings are restored.
        //</summary>
        [NotNull]
        public static System.Collections.Generic.IList<object> IhuV([NotNull] zaldaNia.Algorithms.Graph graph, int a, [CanBeNull] IDataProvider nodeType = null, [CanBeNull] IDataProvider edgeDirectedness = null) {
            IDataProvider oldNodeType = graph.ijb7(RhuR);
            if (nodeType != null) {
                graph.ujeh(RhuR, nodeType);
            } else {
                if (oldNodeType != null) {
                    graph.Ijbk(RhuR);
                }
            }
            IDataProvider oldEdgeDirectedness = graph.ijb7(yhul);
            if (edgeDirectedness != null) {
                graph.ujeh(yhul, edgeDirectedness);
            } else {
                if (oldEdgeDirectedness != null) {
                    graph.Ijbk(yhul);
                }
            }
            tqWR algorithm = new tqWR();
            algorithm.a(System.Math.Max(3, a));
            System.Collections.Generic.IList<object> result = algorithm.Gjn0(graph);
            if (oldNodeType != null) {
                graph.ujeh(RhuR, oldNodeType);
            } else {
                if (nodeType != null) {
                    graph.Ijbk(RhuR);
                }
            }
            if (oldEdgeDirectedness != null) {
                graph.ujeh(yhul, oldEdgeDirectedness);
                return result;
            }
            if (edgeDirectedness != null) {
                graph.Ijbk(yhul);
            }
            return result;
        }

        [NotNull]
        public static System.Collections.Generic.IList<object> Uhuq([NotNull] zaldaNia.Algorithms.Graph graph, int a, [CanBeNull] IDataProvider nodeType = null, [CanBeNull] IDataProvider edgeDirectedness = null) {
            IDataProvider oldNodeType = graph.ijb7(RhuR);
            if (nodeType != null) {
                graph.ujeh(RhuR, nodeType);
            } else {
                if (oldNodeType != null) {
                    graph.Ijbk(RhuR);
                }
            }
            IDataProvider oldEdgeDirectedness = graph.ijb7(yhul);
            if (edgeDirectedness != null) {
                graph.ujeh(yhul, edgeDirectedness);
            } else {
                if (oldEdgeDirectedness != null) {
                    graph.Ijbk(yhul);
                }
            }
            Iqog algorithm = new Iqog();
            algorithm.a(System.Math.Max(3, a));
            System.Collections.Generic.IList<object> result = algorithm.Gjn0(graph);
            if (oldNodeType != null) {
                graph.ujeh(RhuR, oldNodeType);
            } else {
                if (nodeType != null) {
                    graph.Ijbk(RhuR);
                }
            }
            if (oldEdgeDirectedness != null) {
                graph.ujeh(yhul, oldEdgeDirectedness);
                return result;
            }
            if (edgeDirectedness != null) {
                graph.Ijbk(yhul);
            }
            return result;
        }
    }
}
