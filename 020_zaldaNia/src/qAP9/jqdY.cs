/*
 * Routes chosen edges along parent links read from the graph's edges, using temporary helper
 * nodes. ApplyLayout picks edges by style and exclusion from originalGraph, then works on the
 * graph passed in. BuildTree records each node's parent, CreateHelperNodes gives nodes with a
 * parent three helpers and the others one, and ConnectHelperNodes links the helpers of each child
 * and parent. ajLc turns a helper path between an edge's endpoints into bend points around the
 * node outlines, and the helpers are removed after routing. Edges flagged through the fqdu
 * provider count as reversed and switch their path orientation.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
    /// <summary>
    /// Routes edges along the tree hierarchy of the graph using helper nodes.
    /// </summary>
    class jqdY : EqcK
    {
        /// <summary>
        /// Helper of a node without a parent. Each such node in CreateHelperNodes overwrites it,
        /// and ajLc tests against it before trimming the target path.
        /// </summary>
        rAp6 rootNode;
        /// <summary>
        /// Filled in ApplyLayout before routing, because ajLc calls Contains on it.
        /// </summary>
        oqwb reversedEdges = null;
        /// <summary>
        /// Every helper created by CreateHelperNodes. This is the list RemoveHelperNodes deletes.
        /// </summary>
        Cqsf helperNodes;
        /// <summary>
        /// Graph whose settings, edge choice and endpoint positions are read, as opposed to Sqcn,
        /// the working graph that holds the helpers.
        /// </summary>
        LqyC originalGraph;

        /// <summary>
        /// May be null, in which case no edge is excluded.
        /// </summary>
        XqXT excludedEdges = null;

        internal jqdY(LqyC graph, XqXT excluded) {
            originalGraph = graph;
            excludedEdges = excluded;
        }

        /// Collects the edges that are marked as reversed.
        static oqwb CollectReversedEdges(Graph graph)
        {
            // Without a provider under fqdu, the set stays empty and no edge counts as reversed.
            var set = new oqwb();

            IDataProvider dp = graph.ijb7(fqdu);
            if (dp != null) {
                fqJR it = graph.Cjbp();
                while (it.vj5N()) {
                    Edge edge = it.SjnK;
                    if (dp.GetBool(edge)) {
                        set.Add(edge);
                    }

                    it.fj57();
                }
            }
            return set;
        }

        /// Collects the edges whose style requests routing and that are not excluded.
        Phhn CollectRoutedEdges(Graph graph)
        {
            // Default style, used for an edge that has no style of its own.
            Lq4h style = dqcs.XjDU;
            IDataProvider dp = graph.ijb7(iq4j.Yq4Y);
            Phhn edges = new Phhn();

            fqJR it = graph.Cjbp();
            while (it.vj5N()) {
                var edge = it.SjnK;
                if (GetStyle(edge, dp, style).xjDG() && (excludedEdges == null || !excludedEdges.GetBool(edge))) {
                    edges.Add(edge);
                }
                it.fj57();
            }
            return edges;
        }

        /// Query style for edge, falling back to the given default style.
        Lq4h GetStyle(Edge edge, IDataProvider dp, Lq4h current)
        {
            // Returns the default both when the provider is missing and when it holds null for the
            // edge.
            if (dp != null) {
                var style = (Lq4h) dp.Get(edge);
                return style ?? current;
            } else {
                return current;
            }
        }

        /// Checks whether the node position is closer to the bend than a point rotated around the circle center.
        static bool IsNearBend(fhpl nodePosition, fhpl center, fhpl bend, double radius)
        {
            // The limit is Ohph from bend to center plus the offset that lYTS, tYvc and
            // EjfS(radius) derive from the bend-to-center vector. ajLc skips the circle-center
            // bend when the endpoint lies closer than that limit.
            nhpx offset = new nhpx(bend, center).lYTS(0.7853981633974483);
            offset.tYvc();
            offset.EjfS(radius);
            double limit = bend.Ohph(center.rhp3 + offset.X, center.LhpO + offset.Y);
            return nodePosition.XhpR(bend) < limit;
        }

        /// <summary>
        /// Routes all edges whose style requests it along the tree hierarchy of the graph.
        /// </summary>
        public override void ApplyLayout([NotNull] LqyC graph) {
            // Settings are read from originalGraph, not from the graph passed in. A missing or
            // wrong provider throws before anything changes.
            IDataProvider dp = originalGraph.ijb7(Pqca);
            // Test whether we are supposed to layout the specified graph.
            if (dp == null) {
                throw new InvalidOperationException("No DataProvider holding EdgeBundling instance registered");
            } else {
                if (! (dp.Get(originalGraph) is iq4j)) {
                    throw new InvalidOperationException("No DataProvider holding EdgeBundling instance registered");
                }
            }

            dqcs = (iq4j) dp.Get(originalGraph);
            Phhn restoredEdges = CollectRoutedEdges(originalGraph);
            // All work, including setting Sqcn and mqcL, happens only when kqOp is false for the
            // chosen edges.
            if (!restoredEdges.kqOp()) {
                Sqcn = graph;
                mqcL = graph.IjbT();
                // Reversed edges are read from the working graph.
                reversedEdges = CollectReversedEdges(graph);

                // The order is fixed. CreateHelperNodes tests the f values BuildTree sets,
                // ConnectHelperNodes reads the helper infos CreateHelperNodes fills, and routing
                // precedes RemoveHelperNodes because ajLc reads helper positions.
                e();
                BuildTree();
                CreateHelperNodes();
                ConnectHelperNodes();
                this.a(originalGraph, restoredEdges);
                // remove the helper nodes again
                RemoveHelperNodes();
                this.a(originalGraph, restoredEdges.thhs(), 4d);
                graph.Djb6(mqcL);
            }
        }

        void RemoveHelperNodes()
        {
            // Deletes each helper recorded in helperNodes from the working graph.
            for (int i = 0; i < helperNodes.Count; i++)
            {
                Sqcn.ejbq((rAp6)helperNodes[i]);
            }
        }

        protected override fhpl[] ajLc(Edge edge, double factor, bool directed)
        {
            rAp6 sourceNode = edge.Source;
            rAp6 targetNode = edge.Target;
            // The cast requires Sqcn to be a SqgH, whose f is applied to both endpoints before
            // their helper is read.
            SqgH curveGraph = (SqgH) (object) Sqcn;
            rAp6 sourceCircleNode = this.b(curveGraph.f(sourceNode)).Vjew();
            rAp6 targetCircleNode = this.b(curveGraph.f(targetNode)).Vjew();

            // Directed edges start in mode 0 and become mode 1 when reversed. Undirected edges
            // stay in mode 2 either way.
            sbyte direction = (directed) ? (sbyte) 0 : (sbyte) 2;
            /* Swap edge orientation for adjacent edges that were previously reversed. */
            if (reversedEdges.Contains(edge)) {
                if (direction == 0) {
                    direction = 1;
                }
                else {
                    direction = 2;
                }
            }

            /* Create differently distorted structures for different situations. */
            if (direction == 0) {
                // Mode 0 replaces the target's helper with its a value, and mode 1 does the same
                // for the source. Mode 2 replaces both with their b values.
                targetCircleNode = this.b(targetCircleNode).a();
            }
            else {
                if (direction == 1) {
                    sourceCircleNode = this.b(sourceCircleNode).a();
                }
                else {
                    targetCircleNode = this.b(targetCircleNode).b();
                    sourceCircleNode = this.b(sourceCircleNode).b();
                }
            }

            /* Determine circle path. */
            rAp6 ancestor = this.b(sourceCircleNode, targetCircleNode,
                direction);
            // The source path is searched in mode 0 for mode 0 and in mode 2 otherwise. The target
            // path uses mode 1 for mode 0 and mode 2 otherwise.
            Cqsf circlePath = c(sourceCircleNode, ancestor,
                (direction == 0) ? (sbyte)0 : (sbyte)2);
            Cqsf pathFromAncestor = c(targetCircleNode,
                (direction == 0 && !ReferenceEquals(ancestor, rootNode)) ? this.b(ancestor).a() : ancestor,
                (direction == 0) ? (sbyte)1 : (sbyte)2);

            var adjacentClusters = new oqwb(circlePath);
            rAp6[] reversePath = pathFromAncestor.Mqs4();

            // Target-side nodes join in reverse array order unless their a value is on the source
            // path.
            int j = reversePath.Length - 1;
            while (j >= 0) {
                rAp6 cluster = reversePath[j];
                QqcD helper = this.b(cluster);
                if (! adjacentClusters.Contains(helper.a())) {
                    circlePath.Add(cluster);
                }
                j--;
            }


            // Reconstruct the structure.
            var iteration = new Lqf3();

            // The bend list starts at the source's position and ends at the target's position,
            // both taken from originalGraph.
            fhpl sourceCenter = originalGraph.JjK9(sourceNode);
            iteration.Add(sourceCenter);

            for (int i = 0; i < circlePath.Count; i++) {
                rAp6 bendCircleNode = (rAp6) circlePath[i];
                // CreateHelperNodes set Vjew on each helper to the node it belongs to, so halfSize
                // is half that node's larger side. For example, a 40 by 30 node gives 20.
                rAp6 bendNode = this.b(bendCircleNode).Vjew();  // actual circle that bend emanates from

                double width = Sqcn.Hja9(bendNode).Width;
                double height = Sqcn.Hja9(bendNode).Height;
                double halfSize = Math.Max(width, height)/2;

                // last bend before target node or first bend after source node
                fhpl edge2d;

                fhpl bendCenter = curveGraph.JjK9(bendCircleNode);
                // The first and last entries read a neighbour in the path, so the path must hold
                // at least two nodes.
                if (i == 0 || i == circlePath.Count - 1) {
                    rAp6 nextBendCircleNode;
                    rAp6 connectedNode;

                    if (i == 0) {
                        nextBendCircleNode = (rAp6) circlePath[i + 1];
                        connectedNode = sourceNode;
                    } else {
                        nextBendCircleNode = (rAp6) circlePath[i - 1];
                        connectedNode = targetNode;
                    }

                    rAp6 nextBendNode = this.b(nextBendCircleNode).Vjew();
                    double nextWidth = Sqcn.Hja9(nextBendNode).Width;
                    double nextHeight = Sqcn.Hja9(nextBendNode).Height;
                    double nextSize = Math.Max(nextWidth, nextHeight)/2;

                    // distance is the gap between the two outlines. Centers 200 apart with halves
                    // 20 and 30 give 150, so dist is 37.5. Centers 100 apart give 50, and 12.5 is
                    // below 20, so dist becomes 20.2, just outside the node.
                    double distance = Sqcn.JjK9(bendCircleNode).XhpR(Sqcn.JjK9(nextBendCircleNode)) - halfSize - nextSize;
                    double dist = distance / 4 > halfSize ? distance / 4 : 1.01*halfSize;

                    /* Line to circle center. */
                    edge2d = a(Sqcn, bendCircleNode,
                                             nextBendCircleNode, width,
                                             height, dist);
                    // The circle center is added as a bend only when the endpoint is not near
                    // edge2d. At the start it comes before edge2d and at the end after it, so the
                    // polyline keeps its order. edge2d itself is added only for gaps over 50.
                    if (! IsNearBend(originalGraph.JjK9(connectedNode), Sqcn.JjK9(bendCircleNode),
                        edge2d, halfSize))
                    {
                        if (i == 0) {
                            /* Standard case. One bend should concatenate the two lines. */
                            iteration.Add(bendCenter);
                            if (distance > 50) {
                                iteration.Add(edge2d);
                            }
                        } else {
                            if (distance > 50) {
                                iteration.Add(edge2d);
                            }
                            iteration.Add(bendCenter);
                        }
                    } else {
                        if (distance > 50) {
                            iteration.Add(edge2d);
                        }
                    }
                } else {
                    // An inner node gets one bend on the bisector of the turn between its
                    // neighbours. The vector order whose angle is at most π is chosen, and EjfS
                    // receives 1.3 times halfSize, which is 26 for halfSize 20.
                    rAp6 hPrev = (rAp6) circlePath[i - 1];
                    rAp6 hAfter = (rAp6) circlePath[i + 1];
                    fhpl prevCenter = curveGraph.JjK9(hPrev);
                    fhpl center = curveGraph.JjK9(bendCircleNode);
                    fhpl nextCenter = curveGraph.JjK9(hAfter);

                    nhpx prevVector = new nhpx(prevCenter, center);
                    nhpx nextVector = new nhpx(nextCenter, center);

                    nhpx vector;
                    double angle;
                    if (nhpx.Angle(prevVector, nextVector) <= Math.PI) {
                        angle = nhpx.Angle(prevVector, nextVector);
                        vector = prevVector;
                    } else {
                        angle = nhpx.Angle(nextVector, prevVector);
                        vector = nextVector;
                    }

                    var bisector = vector.lYTS(angle/2);
                    bisector.tYvc();
                    bisector.EjfS(1.3*halfSize);

                    iteration.Add(new fhpl(center.rhp3+bisector.X, center.LhpO+bisector.Y));
                }

                // Between consecutive nodes, the bend is the midpoint of their centers unless that
                // midpoint lies within either node's half size.
                if (i != circlePath.Count-1) {
                    /* Add circle intersection bend. */
                    rAp6 bendCircleNode2 = (rAp6) (circlePath[i + 1]);

                    fhpl edgeB = Sqcn.JjK9(bendCircleNode2);

                    fhpl as2d = new fhpl((bendCenter.rhp3+edgeB.rhp3)/2, (bendCenter.LhpO+edgeB.LhpO)/2);

                    rAp6 nextBendNode = this.b(bendCircleNode2).Vjew();  // actual circle that bend emanates from
                    double xWidth = Sqcn.Hja9(nextBendNode).Width;
                    double yWidth = Sqcn.Hja9(nextBendNode).Height;
                    double r = Math.Max(xWidth, yWidth)/2;

                    // For example, halves 20 and 25 with centers 40 apart put the midpoint 20
                    // away, so distance is -5 and a receives 17.5. With centers 60 apart, the
                    // midpoint is used.
                    if (as2d.XhpR(bendCenter) <= halfSize || as2d.XhpR(bendCenter) <= r) {
                        // move the bend apart if the circles are too close
                        double distance = bendCenter.XhpR(edgeB) - halfSize - r;

                        edge2d = a(Sqcn, bendCircleNode,
                                                 bendCircleNode2, width,
                                                 height, halfSize + distance*0.5);
                        iteration.Add(edge2d);
                    } else {
                        iteration.Add(as2d);
                    }
                }
            }

            iteration.Add(originalGraph.JjK9(edge.Target));

            return a(iteration, factor);
        }

        void CreateHelperNodes()
        {
            helperNodes = new Cqsf();
            // The node array is taken before any helper is added, so the new helpers are not
            // visited.
            rAp6[] array = Sqcn.DAmL();
            int j = 0;
            while (j < array.Length) {
                rAp6 child = array[j];
                double x = Sqcn.ajKU(child);
                double y = Sqcn.EjKF(child);
                QqcD dq = this.b(child);
                // A node with f set gets three helpers: the first at -10 and the second at +10 on
                // both axes, and the third at the node's position. The node refers to the first
                // through Vjew. The first and second name each other through a and the third
                // through b, and the third names itself in both.
                if (dq.f() != null) {
                    rAp6 anchor = Sqcn.tjbA();
                    rAp6 anchor2 = Sqcn.tjbA();
                    rAp6 anchor3 = Sqcn.tjbA();
                    helperNodes.Add(anchor);
                    helperNodes.Add(anchor2);
                    helperNodes.Add(anchor3);

                    var cond = new QqcD(0);
                    cond.a(anchor2);
                    cond.b(anchor3);
                    cond.Vjew(child);

                    dq.Vjew(anchor);

                    var edge = new QqcD(0);
                    edge.a(anchor);
                    edge.b(anchor3);
                    edge.Vjew(child);

                    var cond2 = new QqcD(0);
                    cond2.a(anchor3);
                    cond2.b(anchor3);
                    cond2.Vjew(child);
                    this.a(anchor, cond);
                    this.a(anchor2, edge);
                    this.a(anchor3, cond2);
                    double size = 10;
                    Sqcn.djKu(anchor3, new fhpl(x, y));
                    Sqcn.djKu(anchor, new fhpl(x-size, y-size));
                    Sqcn.djKu(anchor2, new fhpl(x+size, y+size));
                } else {
                    // Otherwise a single helper at the node's position names itself in both a and
                    // b. rootNode is set to it, so the field keeps the helper of the last such
                    // node.
                    rootNode = Sqcn.tjbA();
                    helperNodes.Add(rootNode);

                    var rootInfo = new QqcD(0);
                    rootInfo.a(rootNode);
                    rootInfo.b(rootNode);
                    rootInfo.Vjew(child);

                    dq.Vjew(rootNode);
                    this.a(rootNode, rootInfo);
                    Sqcn.djKu(rootNode, new fhpl(x, y));
                }
                j++;
            }
        }

        void BuildTree()
        {
            // Each edge's source is stored through f on its target's info, so a later edge
            // overwrites an earlier one. The node from ahuU.vhui is then reset to null and gets a
            // single helper.
            rootNode = ahuU.vhui(Sqcn);
            fqJR graphElementEnumerator = Sqcn.Cjbp();
            while (graphElementEnumerator.vj5N()) {
                // remember the parent of each node
                var edge = graphElementEnumerator.SjnK;
                rAp6 source = edge.Source;
                rAp6 target = edge.Target;
                QqcD edge2 = this.b(target);
                edge2.f(source);
                graphElementEnumerator.fj57();
            }

            var edge3 = this.b(rootNode);
            edge3.f(null);
        }

        void ConnectHelperNodes()
        {
            // Helper nodes are skipped. For each node with a stored parent, three edges are added:
            // from the node's first helper to the parent's first helper, from the parent's a
            // helper to the node's a helper, and from the node's b helper to the parent's b
            // helper. The same links are also recorded through e, d and c.
            gqJh nodeEnumerator = Sqcn.Vjbm();
            while (nodeEnumerator.vj5N())
            {
                rAp6 node = nodeEnumerator.qjnJ;
                if (!this.a(node))
                {
                    QqcD edge = this.b(node);
                    rAp6 anchor = edge.f();
                    if (anchor != null)
                    {
                        rAp6 center2 = this.b(anchor).Vjew();
                        QqcD dq = this.b(center2);
                        rAp6 anchor2 = dq.a();
                        rAp6 anchor3 = dq.b();
                        rAp6 center = edge.Vjew();

                        QqcD edge2 = this.b(center);
                        rAp6 anchor4 = edge2.a();
                        rAp6 anchor5 = edge2.b();
                        edge2.e(center2);
                        this.b(anchor4).d(anchor2);
                        this.b(anchor5).c(anchor3);

                        Sqcn.fjbV(center, center2);
                        Sqcn.fjbV(anchor2, anchor4);
                        Sqcn.fjbV(anchor5, anchor3);
                    }
                }
                nodeEnumerator.fj57();
            }
        }

        /// <summary>
        /// Key of the provider that flags reversed edges, read by CollectReversedEdges.
        /// </summary>
        internal static readonly phhg<bool> fqdu = oqgx.BqgD;
    }
}
