namespace qAP9
{
    using System;
    using zaldaNia.Algorithms;

    /// <summary>
    /// The general graph algorithm package contains a wide array of utility classes and static
    /// methods that all work on simple graphs.
    /// </summary>
    public static class thjb
    {
        ///<summary>
        /// Returns the path from startNode to endNode that is found by a search starting at startNode.
        /// If no such path is found, the returned path is empty.
        ///</summary>
        [NotNull]
        public static Phhn Khji(
              [NotNull] Graph graph,
              [NotNull] rAp6 startNode,
              [NotNull] rAp6 endNode,
              bool c)
        {
            Phhn path = new Phhn();

            NqCc originatingEdge = graph.IjbT();
            VAWB bfs = new PathVisitor(originatingEdge);

            bfs.CjNK(c);
            bfs.AjNr(false);
            bfs.Start(graph, startNode);

            Edge edge = (Edge)originatingEdge.Get(endNode);
            if (edge != null)
            {
                path.zqOU(edge);
                rAp6 cur = edge.jAye(endNode);
                while (originatingEdge.Get(cur) != null)
                {
                    edge = (Edge)originatingEdge.Get(cur);
                    cur = edge.jAye(cur);
                    path.zqOU(edge);
                }
                if (cur != startNode)
                {
                    path.Clear();
                }
            }

            graph.Djb6(originatingEdge);
            return path;
        }

        /// <summary>
        /// Returns the longest path of the given graph, joined from the longest and
        /// the second longest path that end at the same node.
        /// </summary>
        [NotNull]
        public static Phhn BhjM(
              [NotNull] Graph graph)
        {
            NodeData[] nodeData = new NodeData[graph.yAmf()];

            for (int i = 0; i < nodeData.Length; i++)
            {
                nodeData[i] = new NodeData();
            }

            LongestPathVisitor dfs = new LongestPathVisitor(nodeData);
            dfs.CjNK(false);
            dfs.Start(graph);

            // find node of longest path
            int value = -1;
            rAp6 endNode = null;
            for (gqJh nodeIt = graph.Vjbm(); nodeIt.vj5N(); nodeIt.fj57())
            {
                rAp6 node = nodeIt.qjnJ;
                NodeData data = nodeData[node.mApJ()];
                if (data.longestLength + data.secondLength > value)
                {
                    value = data.longestLength + data.secondLength;
                    endNode = node;
                }
            }

            // retrieve longest path
            Phhn path = new Phhn();
            rAp6 currentNode = endNode;
            Edge edge = nodeData[currentNode.mApJ()].longestEdge;
            while (edge != null)
            {
                path.bqOR(edge);
                currentNode = edge.jAye(currentNode);
                edge = nodeData[currentNode.mApJ()].longestEdge;
            }

            // retrieve second longest path
            currentNode = endNode;
            edge = nodeData[currentNode.mApJ()].secondEdge;
            while (edge != null)
            {
                path.XqOG(edge);
                currentNode = edge.jAye(currentNode);
                edge = nodeData[currentNode.mApJ()].longestEdge;
            }

            return path;
        }

        /// <summary>
        /// Calculates for each node the maximum distance from startNode,
        /// following only the edges accepted by predicate.
        /// </summary>
        public static void dhjN(
              [NotNull] Graph graph,
              [NotNull] rAp6 startNode,
              [NotNull] XqXT dist,
              [NotNull] NqCc maxDist,
              [NotNull] XqXT predicate)
        {

            Cqsf toCheck = khjP.HhjY(graph);
            for (gqJh nodesIt = toCheck.iqsw(); nodesIt.vj5N(); nodesIt.fj57())
            {
                maxDist.SetDouble(nodesIt.qjnJ, -100.0);
            }
            maxDist.SetDouble(startNode, 0.0);
            bool[] reached = new bool[graph.qAm8()];
            reached[startNode.mApJ()] = true;
            for (gqJh nodesIt = toCheck.iqsw(); nodesIt.vj5N(); nodesIt.fj57())
            {
                rAp6 current = nodesIt.qjnJ;
                if (!reached[current.mApJ()])
                {
                    continue;
                }
                double dValue = maxDist.GetDouble(current);
                for (fqJR edgesIt = current.BApE(null); edgesIt.vj5N();
                      edgesIt.fj57())
                {
                    Edge e = edgesIt.SjnK;
                    if (!predicate.GetBool(e))
                    {
                        continue;
                    }
                    if (!reached[e.Target.mApJ()] || dValue + dist.GetDouble(e) > maxDist.GetDouble(e.Target))
                    {
                        reached[e.Target.mApJ()] = true;
                        maxDist.SetDouble(e.Target,
                              dValue + dist.GetDouble(e));
                    }
                }
            }
        }

        /// <summary>
        /// Computes the longest path in the given graph.
        /// </summary>
        /// <remarks>
        /// If no edge length is given, every edge has the length <c>1</c>.
        /// </remarks>
        [NotNull]
        public static Phhn Phj7(
              [NotNull] Graph graph,
              [NotNull] IDataProvider edgeLength = null)
        {
            //handle special cases
            if (graph.vAmy() == 0)
                return new Phhn();
            if (edgeLength == null)
                edgeLength = new UnitLengthMap();

            //create source and target nodes
            rAp6 virtSource = graph.tjbA(), virtTarget = graph.tjbA();
            //create mappings for node distances and node predecessors
            NqCc pred = graph.IjbT();
            NqCc nd = graph.IjbT();
            XqXT lengths = graph.Cjb0();
            for (fqJR edgesIt = graph.Cjbp(); edgesIt.vj5N(); edgesIt.fj57())
            {
                lengths.SetInt(edgesIt.SjnK, edgeLength.GetInt(edgesIt.SjnK));
            }

            //set node distances to "invalid" values (-1)
            nd.SetInt(virtTarget, -1);
            for (gqJh nodeIt = graph.Vjbm(); nodeIt.vj5N(); nodeIt.fj57())
            {
                rAp6 current = nodeIt.qjnJ;
                if (current == virtSource)
                    continue;
                if (current == virtTarget)
                    continue;
                nd.SetInt(current, -1);
                //edges of the virtual nodes have length 0
                if (current.YAp5() == 0)
                {
                    Edge toNew = graph.fjbV(virtSource, current);
                    lengths.SetInt(toNew, 0);
                }
                if (current.XApW() == 0)
                {
                    Edge e = graph.fjbV(current, virtTarget);
                    lengths.SetInt(e, 0);
                }
            }

            Phhn path = new Phhn();
            try
            {
            // calculate longest path to every other node
            Cqsf toCheck = khjP.HhjY(graph);
            while (!toCheck.kqOp())
            {
                rAp6 start = toCheck.GqsS();
                int dS = nd.GetInt(start);
                for (fqJR outEdgesIt = start.BApE(null); outEdgesIt.vj5N();
                      outEdgesIt.fj57())
                {
                    Edge e = outEdgesIt.SjnK;
                    rAp6 tgt = e.Target;
                    int u = nd.GetInt(tgt);
                    if (dS + lengths.GetInt(e) <= u)
                    {
                        continue;
                    }
                    nd.SetInt(tgt, dS + lengths.GetInt(e));
                    pred.Set(tgt, e);
                }
            }

            rAp6 node = ((Edge)pred.Get(virtTarget)).Source;
            while (node != virtSource)
            {
                Edge prd = (Edge)pred.Get(node);
                node = prd.Source;
                if (node != virtSource)
                {
                    path.bqOR(prd);
                }
            }

            }
            finally
            {
            graph.ejbq(virtSource);
            graph.ejbq(virtTarget);
            graph.Djb6(nd);
            graph.Djb6(pred);
            graph.Fjbv(lengths);
            }
            return path;
        }

        /// <summary>
        /// Converts a list of edges describing a path into a list of nodes.
        /// </summary>
        [NotNull]
        public static Cqsf Ghjk(
              [NotNull] Phhn path)
        {
            Cqsf result = new Cqsf();
            if (!path.kqOp())
            {
                HhGx current = path.kqOD;
                Edge first = (Edge)current.AhGX;
                if (path.Count <= 1)
                {
                    result.Add(first.Source);
                    result.Add(first.Target);
                }
                else
                {
                    current = current.ShGg();
                    Edge second = (Edge)current.AhGX;
                    rAp6 start;
                    if (first.Source == second.Source || first.Source == second.Target)
                    {
                        result.Add(first.Target);
                        result.Add(first.Source);
                        start = first.Source;
                    }
                    else
                    {
                        result.Add(first.Source);
                        result.Add(first.Target);
                        start = first.Target;
                    }
                    for (; current != null; current = current.ShGg())
                    {
                        Edge e = (Edge)current.AhGX;
                        start = e.jAye(start);
                        result.Add(start);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Determines whether endNode can be reached from startNode along the edges
        /// accepted by the predicate, processing the nodes in the given order.
        /// </summary>
        /// <param name="graph"> The given graph.</param>
        /// <param name="topSort"> The sorted nodes of the graph.</param>
        /// <param name="startNode"> The start node.</param>
        /// <param name="endNode"> The end node.</param>
        /// <param name="predicate"> The predicate</param>
        public static bool ihjc(
              [NotNull] Graph graph,
              [NotNull] Cqsf topSort,
              [NotNull] rAp6 startNode,
              [NotNull] rAp6 endNode,
              [NotNull] XqXT predicate)
        {
            NqCc reachable = graph.IjbT();
            for (gqJh nodesIt = graph.Vjbm(); nodesIt.vj5N(); nodesIt.fj57())
            {
                reachable.SetBool(nodesIt.qjnJ, false);
            }
            reachable.SetBool(startNode, true);
            for (gqJh sortedNodes = topSort.iqsw(); sortedNodes.vj5N();
                  sortedNodes.fj57())
            {
                rAp6 current = sortedNodes.qjnJ;
                if (current.Equals(endNode))
                {
                    break;
                }
                if (!reachable.GetBool(current))
                {
                    continue;
                }
                for (fqJR outIt = current.BApE(null); outIt.vj5N(); outIt.fj57())
                {
                    if (!predicate.GetBool(outIt.SjnK))
                    {
                        continue;
                    }
                    reachable.SetBool(outIt.SjnK.Target, true);
                }
            }
            bool res = reachable.GetBool(endNode);
            graph.Djb6(reachable);

            return res;
        }

        /// <summary>
        /// Marks each edge whose source is reachable from startNode and
        /// whose target has a path to endNode.
        /// </summary>
        public static void Ahjd(
              [NotNull] Graph graph,
              [NotNull] rAp6 startNode,
              [NotNull] rAp6 endNode,
              [NotNull] XqXT pathEdges)
        {
            // find nodes reachable from start
            bool[] isAfterStart = new bool[graph.qAm8()];
            MarkReachableFrom(startNode, isAfterStart);
            // find nodes that have a path to the end
            bool[] isBeforeEnd = new bool[graph.qAm8()];
            MarkReaching(endNode, isBeforeEnd);
            // mark edges
            for (fqJR edgesIt = graph.Cjbp(); edgesIt.vj5N(); edgesIt.fj57())
            {
                Edge e = edgesIt.SjnK;
                pathEdges.SetBool(e, isAfterStart[e.Source.mApJ()] && isBeforeEnd[e.Target.mApJ()]);
            }
        }

        /// <summary>
        /// Determines the chains of the graph.
        /// </summary>
        /// <remarks>
        /// A chain is a path that is extended in both directions from a start node
        /// as long as the nodes continue the path, i.e. have degree two or, if the
        /// edge directions are respected, exactly one incoming and one outgoing edge.
        /// </remarks>
        /// <param name="graph"> The given graph.</param>
        /// <param name="c"> If true the edge directions are respected.</param>
        [NotNull]
        public static Phhn[] Phjx(
              [NotNull] Graph graph,
              bool c)
        {
            // the result collection
            qqOh chains = new qqOh();
            // The nodes, which we have already been visited.
            NqCc visited = uhOT.EhOE(new bool[graph.qAm8()]);
            //search the graph
            for (gqJh nodesIt = graph.Vjbm(); nodesIt.vj5N(); nodesIt.fj57())
            {
                // get the start node
                rAp6 start = nodesIt.qjnJ;
                if (visited.GetBool(start))
                {
                    continue;
                }

                //the path to the node
                Phhn path = new Phhn();

                //search from this node if it continues a chain
                if (a(start, c))
                {
                    //mark the starting node explored
                    visited.SetBool(start, true);
                    Edge forward = a(start, (Edge)null);
                    if (forward.gAy7())
                    {
                        continue;
                    }
                    Edge backward = a(start, forward);

                    //extend the path in the first direction
                    rAp6 current = forward.jAye(start);
                    path.bqOR(forward);
                    while (a(current, c) && !visited.GetBool(current))
                    {
                        visited.SetBool(current, true);
                        forward = a(current, forward);
                        path.bqOR(forward);
                        current = forward.jAye(current);
                    }

                    //extend the path in the other direction
                    current = backward.jAye(start);
                    if (!visited.GetBool(current))
                    {
                        path.XqOG(backward);
                        while (a(current, c) && !visited.GetBool(current))
                        {
                            visited.SetBool(current, true);
                            backward = a(current, backward);
                            path.XqOG(backward);
                            current = backward.jAye(current);
                        }
                    }
                }

                //add it to the result collection
                if (path.Count > 0)
                {
                    chains.Add(path);
                }
            }
            // convert to Phhn[]
            return (Phhn[])chains.fqOd(new Phhn[chains.Count]);
        }

        /// <summary>
        /// Checks whether the node continues a path, i.e. it has degree two or,
        /// if the edge directions are respected, exactly one incoming and one outgoing edge.
        /// </summary>
        /// <param name="currentNode">the current node</param>
        /// <param name="directed">true if the edge directions are respected</param>
        internal static bool a(rAp6 currentNode, bool directed)
        {
            if (!directed)
            {
                return currentNode.EApx() == 2;
            }
            return (currentNode.YAp5() == 1) && (currentNode.XApW() == 1);
        }

        /// <summary>
        /// Returns an edge at the node that is not the last used one.
        /// </summary>
        /// <param name="currentNode">the current node</param>
        /// <param name="extender">the last used edge</param>
        internal static Edge a(rAp6 currentNode, Edge extender)
        {
            Edge candidate = currentNode.CApn;
            if (candidate != null && candidate != extender)
            {
                return candidate;
            }
            candidate = currentNode.GApt;
            if (candidate != null && candidate != extender)
            {
                return candidate;
            }
            candidate = currentNode.LApa;
            if (candidate != null && candidate != extender)
            {
                return candidate;
            }
            candidate = currentNode.LAp8;
            if (candidate != null && candidate != extender)
            {
                return candidate;
            }
            throw new InvalidOperationException("otherEdge failed");
        }

        /// <summary>
        /// Marks all nodes reachable from <paramref name="start"/> as reachable.
        /// </summary>
        private static void MarkReachableFrom(rAp6 start, bool[] reached)
        {
            reached[start.mApJ()] = true;
            Cqsf open = new Cqsf();
            open.zqOU(start);
            while (!open.kqOp())
            {
                rAp6 n = open.GqsS();
                for (Edge e = n.LApa; e != null; e = e.YAyo)
                {
                    rAp6 m = e.Target;
                    int id = m.mApJ();
                    if (!reached[id])
                    {
                        reached[id] = true;
                        open.zqOU(m);
                    }
                }
            }
        }

        /// <summary>
        /// Marks all nodes that have a path to <paramref name="end"/> as reachable.
        /// </summary>
        private static void MarkReaching(rAp6 end, bool[] reached)
        {
            reached[end.mApJ()] = true;
            Cqsf open = new Cqsf();
            open.zqOU(end);
            while (!open.kqOp())
            {
                rAp6 n = open.GqsS();
                for (Edge e = n.LAp8; e != null; e = e.vAyX)
                {
                    rAp6 m = e.Source;
                    int id = m.mApJ();
                    if (!reached[id])
                    {
                        reached[id] = true;
                        open.zqOU(m);
                    }
                }
            }
        }

        [NotNull]
        public static Phhn[] Yhjg(
              [NotNull] Graph graph,
              [NotNull] rAp6 startNode,
              [NotNull] rAp6 endNode,
              bool c)
        {
            return uqXE.a(graph, startNode, endNode, c, (Predicate<Phhn>)null);
        }

        [NotNull]
        public static WVYw xhj5(
              [NotNull] Graph graph,
              [NotNull] rAp6 startNode,
              [NotNull] rAp6 endNode,
              bool c)
        {
            return uqXE.b(graph, startNode, endNode, c);
        }

        [NotNull]
        public static Phhn[] ahjo(
              [NotNull] Graph graph,
              [NotNull] rAp6 startNode,
              [NotNull] rAp6 endNode,
              bool c,
              [CanBeNull] Predicate<Phhn> filter)
        {
            return uqXE.a(graph, startNode, endNode, c, filter);
        }

        /// <summary>
        /// A visitor that stores the edge through which each node was reached.
        /// </summary>
        private sealed class PathVisitor : VAWB
        {
            private readonly NqCc originatingEdges;

            public PathVisitor(NqCc originatingEdges)
            {
                this.originatingEdges = originatingEdges;
            }

            protected override void yjNX(Edge edge, rAp6 node)
            {
                originatingEdges.Set(node, edge);
            }
        }

        /// <summary>
        /// A visitor to find the longest paths.
        /// </summary>
        private sealed class LongestPathVisitor : VAWB
        {
            private readonly NodeData[] nodeData;

            public LongestPathVisitor(NodeData[] nodeData)
            {
                this.nodeData = nodeData;
            }

            protected override void yjNX(Edge edge, rAp6 node)
            {
                rAp6 tgt = edge.jAye(node);
                NodeData otherNodeData = nodeData[tgt.mApJ()];
                NodeData currentData = nodeData[node.mApJ()];
                if (currentData.longestLength + 1 > otherNodeData.longestLength)
                {
                    // New longest path found: move old max to sec
                    otherNodeData.secondLength = otherNodeData.longestLength;
                    otherNodeData.secondEdge = otherNodeData.longestEdge;
                    otherNodeData.longestLength = currentData.longestLength + 1;
                    otherNodeData.longestEdge = edge;
                }
                else if (currentData.longestLength + 1 > otherNodeData.secondLength)
                {
                    // New second longest path found
                    otherNodeData.secondLength = currentData.longestLength + 1;
                    otherNodeData.secondEdge = edge;
                }
            }
        }

        /// <summary>
        /// Path information stored for a single node.
        /// </summary>
        private class NodeData
        {
            /// <summary>
            /// the first edge of the longest path ending at this node
            /// </summary>
            internal Edge longestEdge;

            /// <summary>
            /// the first edge of the second longest path ending at this node
            /// </summary>
            internal Edge secondEdge;

            /// <summary>
            /// the length of the longest path ending at this node
            /// </summary>
            internal int longestLength;

            /// <summary>
            /// the length of the second longest path ending at this node
            /// </summary>
            internal int secondLength;
        }

        private sealed class UnitLengthMap : BVub
        {
            public override int GetInt(object item)
            {
                return 1;
            }
        }
    }
}
