/*
 * Replaces each node with more than maxDegree edges by a ring of copy nodes, one per edge walked
 * from it. The ring lives in a separate copy graph handled by a second XV3n, and the copy's
 * positions are later carried back to the original graph. d4 must run before vj5j, which reads the
 * graph and its XV3n and builds the copy, its maps and its groups. Hj5Y then reads copy-node
 * centers, places the original nodes among them for split styles 2 and 3, and rewrites edge paths.
 * nodeMap, edgeMap, sourceReps and targetReps are the state the two passes share.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
    internal class SVGr : qVPl
    {
        /// <summary>Data provider key for node sizes. </summary>
        public static readonly ThhK<object> gVGt = new ThhK<object>(typeof (SVGr), "FixedSizeNodeSplitter", "NodeSizeDpKey");

        /// <summary>
        /// Original graph, taken from the XV3n passed to d4; vj5j reads it, and Hj5Y writes node
        /// positions and edge paths back into it.
        /// </summary>
        private LqyC graph;

        /// <summary>
        /// Supplies each edge's reverse through n and a per-edge test Sj52 whose result is copied
        /// onto the copy edges.
        /// </summary>
        private eVYW splitter;

        /// <summary>Maintains a copy of the graph that an be handled by the algorithm. </summary>
        private LqyC copyGraph;

        /// <summary>Object that performs the actual graph splitting. </summary>
        private XV3n copySplitter;

        /// <summary>The style to use for splitting</summary>
        private short splitStyle;

        private int nodeDistance;

        /// <summary>Maps original nodes to their counterparts in the copy graph. </summary>
        private NqCc nodeMap;

        /// <summary>Maps original graph edges to copy graph edges. </summary>
        private XqXT edgeMap;

        /// <summary>Maps edges to the representative of their source. </summary>
        private XqXT sourceReps;

        /// <summary>Maps edges to the representative of their target. </summary>
        private XqXT targetReps;

        /// <summary>Maps copy nodes to the sizes of their original nodes. </summary>
        private NqCc nodeSizes;

        private jVb7 context;

        /// <summary>Nodes with more edges than this are split.</summary>
        private int maxDegree = 4;

        public SVGr ()
        {
        }

        /// <summary>
        /// Must be called before vj5j, which reads both fields set here.
        /// </summary>
        public virtual void d4 (XV3n splitter)
        {
            // Throws InvalidCastException if the splitter's graph is not an LqyC.
            graph = (LqyC) splitter.j();
            this.splitter = splitter;
        }

        public virtual void d5 (jVb7 context)
        {
            this.context = context;
        }

        /// <summary>
        /// Only 2 and 3 change anything in Hj5Y: both reposition split nodes; 2 then adjusts path
        /// ends at ring nodes, and 3 moves ports onto node sides.
        /// </summary>
        public virtual void a (short style)
        {
            splitStyle = style;
        }

        public virtual void d6 (int distance)
        {
            nodeDistance = distance;
        }

        /// <summary>Returns the used graph splitter instance. </summary>
        public virtual XV3n d7 ()
        {
            // Null until vj5j creates the copy XV3n.
            return copySplitter;
        }

        public virtual void vj5j ()
        {
            // Read before anything is built; the group holding this edge's copy is later passed to
            // the copy splitter's d.
            Edge startEdge = splitter.l().b().SjnK;
            copyGraph = new vqgT();
            copySplitter = new XV3n(copyGraph);
            // Both maps are sized by the original node and edge counts.
            nodeMap = uhOT.WhOe(new object[graph.qAm8()]);
            edgeMap = uhOT.MhON(new object[graph.E]);
            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                // Degree 4 or less: the node keeps a single copy node that all its edges share.
                if (node.XApW() <= maxDegree)
                {
                    rAp6 copyNode = copyGraph.tjbA();
                    nodeMap.Set(node, copyNode);
                }
            }

            sourceReps = uhOT.MhON(new object[graph.E]);
            targetReps = uhOT.MhON(new object[graph.E]);
            AssignRepresentatives(sourceReps, targetReps);
            // Each node's edges are walked once, starting after firstEdge and ending with it, so a
            // node with k edges yields k copy edges; for a split node this also chains its ring
            // nodes into a closed ring.
            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                // Isolated nodes have no edges to copy; they still received a copy node in the
                // first loop.
                if (node.XApW() == 0)
                {
                    continue;
                }

                fqJR edges = node.BApE(null);
                Edge firstEdge = edges.SjnK;
                rAp6 previous = (rAp6) sourceReps.Get(firstEdge);
                // Steps past firstEdge, so firstEdge is handled last, when the cursor comes back
                // to it and the loop breaks.
                edges.qjnW();
                while (edges.vj5N())
                {
                    Edge edge = edges.SjnK;
                    rAp6 source = (rAp6) sourceReps.Get(edge);
                    rAp6 target = (rAp6) targetReps.Get(edge);
                    // For a low-degree node, previous and source are the same copy node, so link
                    // is null; for a split node with edges e1..e5 this links r1-r2, r2-r3, r3-r4,
                    // r4-r5 and finally r5-r1.
                    Edge link = ConnectRepresentatives(previous, source);
                    if (node.XApW() > maxDegree)
                    {
                        // Overwritten on each step, so it ends as the last link, the one closing
                        // the ring; vj5j later replaces it with that link's group.
                        nodeMap.Set(node, link);
                    }

                    previous = (rAp6) sourceReps.Get(edge);
                    // The copy runs between the two endpoint representatives; an edge and its
                    // reverse each get a copy, since each is walked from its own source.
                    Edge copyEdge = copyGraph.fjbV(source, target);
                    edgeMap.Set(edge, copyEdge);
                    if (ReferenceEquals(edge, firstEdge))
                    {
                        break;
                    }

                    edges.qjnW();
                }
            }

            // Carries each edge's Sj52 result to its copy (rj5e when true, Kj26 otherwise) and
            // pairs the copies as reverses, mirroring the original pairs.
            for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
            {
                Edge edge = edges.SjnK;
                if (splitter.Sj52(edge))
                {
                    copySplitter.rj5e((Edge) edgeMap.Get(edge));
                }
                else
                {
                    copySplitter.Kj26((Edge) edgeMap.Get(edge));
                }

                Edge reverse = splitter.n(edge);
                copySplitter.c((Edge) edgeMap.Get(edge), (Edge) edgeMap.Get(reverse));
            }

            // groupFlags marks which groups are split-node rings; groupSizes holds {width, height}
            // for those rings.
            BVuo groupFlags = copySplitter.p();
            copyGraph.ujeh(YV2s.rV2a, groupFlags);
            BVuo groupSizes = copySplitter.p();
            copyGraph.ujeh(gVGt, groupSizes);
            // Node map of the copy graph holding copy-node sizes; Hj5Y hands it back with Djb6 at
            // its end.
            nodeSizes = copySplitter.j().IjbT();
            // Registered under the same key as groupSizes; it answers group keys from groupSizes
            // and copy-node keys from nodeSizes.
            copyGraph.ujeh(gVGt, new NodeSizeProvider(groupSizes, nodeSizes));
            // Groups are computed here, before cjdR(edge) looks one up for startEdge's copy and
            // later for the ring links.
            copySplitter.cjdR();
            Edge copyStart = (Edge) edgeMap.Get(startEdge);
            copySplitter.d(copySplitter.cjdR(copyStart));
            // Clears every group's flag, so only the rings flagged below end up true.
            for (FVuA cursor = copySplitter.Kj26(); cursor.vj5N(); cursor.fj57())
            {
                groupFlags.Bj5C(cursor.eu(), false);
            }

            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                if (node.XApW() <= maxDegree)
                {
                    Bhm5 size = graph.Hja9(node);
                    if (size.EhmX > 0d || size.rhmJ > 0d)
                    {
                        rAp6 copyNode = (rAp6) nodeMap.Get(node);
                        nodeSizes.Set(copyNode, graph.Hja9(node));
                    }
                }
                else
                {
                    // nodeMap still holds the ring-closing link here; from now on it holds the
                    // ring's group, and Hj5Y casts to VVY4 on that basis.
                    Edge link = (Edge) nodeMap.Get(node);
                    VVY4 group = copySplitter.cjdR(link);
                    nodeMap.Set(node, group);
                    groupFlags.Bj5C(group, true);
                    double width = graph.rjam(node);
                    double height = graph.Cjap(node);
                    // Sizes are converted to int with gqw7.a before being stored as {width,
                    // height}.
                    int[] size = new int[] { gqw7.a(width), gqw7.a(height) };
                    groupSizes.nj5K(group, size);
                }
            }

            // For every ring group, each ring edge's reverse gets rj5e and the ring edge itself
            // gets Kj26, the same two marks used above for Sj52 true and false.
            for (WVYw groups = copySplitter.Kj26(); groups.vj5N(); groups.fj57())
            {
                VVY4 group = (VVY4) groups.sj55;
                if (groupFlags.GetBool(group))
                {
                    for (fqJR groupEdges = group.b(); groupEdges.vj5N(); groupEdges.fj57())
                    {
                        Edge groupEdge = groupEdges.SjnK;
                        copySplitter.rj5e(copySplitter.n(groupEdge));
                        copySplitter.Kj26(groupEdge);
                    }
                }
            }
        }

        /// <summary>In the copy graph, connect two representatives by a pair of opposite edges.
        /// Returns null if both are the same node.
        /// </summary>
        private Edge ConnectRepresentatives (rAp6 from, rAp6 to)
        {
            // Low-degree endpoints share one copy node, so this case keeps unsplit nodes free of
            // self-loops.
            if (from.Equals(to))
            {
                return null;
            }

            Edge forward = copyGraph.fjbV(from, to);
            Edge backward;
            // When to already has edges, backward is inserted beside the edge reached after one
            // cursor step, with WhRH.After and WhRH.Before placing it in the edge orders;
            // otherwise it is simply added.
            fqJR edges = to.BApE(null);
            if (edges.vj5N())
            {
                edges.fj57();
                Edge neighbour = edges.SjnK;
                backward = copyGraph.fjbV(to, neighbour, from, null, WhRH.After, WhRH.Before);
            }
            else
            {
                backward = copyGraph.fjbV(to, from);
            }

            // Registers forward and backward as each other's reverse, the same pairing used for
            // the copies of original edges.
            copySplitter.c(forward, backward);
            // vj5j keeps this backward edge (to → from) to look up the ring's group.
            return backward;
        }

        /// <summary>Assigns the representatives of the source and target of every edge. </summary>
        private void AssignRepresentatives (XqXT fromReps, XqXT toReps)
        {
            // The first pass fills fromReps for every edge walked from a node; a split node gets a
            // fresh copy node per such edge, so a degree-6 node gains six ring nodes.
            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                for (fqJR edges = nodes.qjnJ.BApE(null); edges.vj5N(); edges.fj57())
                {
                    Edge edge = edges.SjnK;
                    rAp6 representative = GetSourceRepresentative(edge);
                    fromReps.Set(edge, representative);
                }
            }

            // An edge's target representative is its reverse's source representative, so both
            // directions of a pair share the same two copy nodes.
            for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
            {
                Edge edge = edges.SjnK;
                Edge reverse = splitter.n(edge);
                toReps.Set(edge, fromReps.Get(reverse));
                toReps.Set(reverse, fromReps.Get(edge));
            }
        }

        /// <summary>Return the representative node of the edge's source in the copy graph. </summary>
        private rAp6 GetSourceRepresentative (Edge edge)
        {
            // Each call creates a new copy node, so calling this twice for one edge would create a
            // second node that is linked to nothing.
            if (edge.Source.XApW() > maxDegree)
            {
                return copyGraph.tjbA();
            }

            // Low-degree nodes reuse the copy node created at the start of vj5j.
            return (rAp6) nodeMap.Get(edge.Source);
        }

        /// <summary>
        /// Must follow vj5j, since it relies on nodeMap holding copy nodes for low-degree nodes and
        /// groups for split nodes.
        /// </summary>
        public virtual void Hj5Y ()
        {
            // Shrinks every copy node to 10 × 10 without moving it: the center is saved before
            // Mjem and restored with djKu.
            for (gqJh copyNodes = copyGraph.Vjbm(); copyNodes.vj5N(); copyNodes.fj57())
            {
                fhpl center = copyGraph.JjK9(copyNodes.qjnJ);
                copyGraph.Mjem(copyNodes.qjnJ, 10d, 10d);
                copyGraph.djKu(copyNodes.qjnJ, center);
            }

            // Collects the centers of each original node's copies: one point for a low-degree
            // node, one per ring node for a split node.
            NqCc nodePoints = graph.IjbT();
            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                qqOh points = new qqOh();
                if (node.XApW() <= maxDegree)
                {
                    rAp6 copyNode = (rAp6) nodeMap.Get(node);
                    points.Add(copyGraph.JjK9(copyNode));
                }
                else
                {
                    for (fqJR groupEdges = ((VVY4) nodeMap.Get(node)).b(); groupEdges.vj5N(); groupEdges.fj57())
                    {
                        Edge groupEdge = groupEdges.SjnK;
                        points.Add(copyGraph.JjK9(groupEdge.Source));
                    }
                }

                nodePoints.Set(node, points);
            }

            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                //Get bounds of all copies of the node
                rAp6 node = nodes.qjnJ;
                // The bounds start inverted, so the first point sets all four; every node has at
                // least one point.
                int minX = int.MaxValue;
                int maxX = int.MinValue;
                int minY = int.MaxValue;
                int maxY = int.MinValue;
                for (WVYw points = ((qqOh) nodePoints.Get(node)).Cursor(); points.vj5N(); points.fj57())
                {
                    fhpl point = (fhpl) points.sj55;
                    // The comparison uses the raw double, while the stored bound is converted with
                    // gqw7.a.
                    if (point.X < minX)
                    {
                        minX = gqw7.a(point.X);
                    }

                    if (point.Y < minY)
                    {
                        minY = gqw7.a(point.Y);
                    }

                    if (point.X > maxX)
                    {
                        maxX = gqw7.a(point.X);
                    }

                    if (point.Y > maxY)
                    {
                        maxY = gqw7.a(point.Y);
                    }
                }

                // Other styles leave node positions as they are; nodePoints is still written back
                // at the end.
                if (splitStyle != 2 && splitStyle != 3)
                {
                    continue;
                }

                Bhm5 size = graph.Hja9(node);
                qqOh topXs = new qqOh();
                qqOh bottomXs = new qqOh();
                qqOh leftYs = new qqOh();
                qqOh rightYs = new qqOh();
                if (node.XApW() <= maxDegree)
                {
                    // A low-degree node has a single point, so this puts its center on that point,
                    // halving the sums with integer division.
                    graph.djKu(node, (double) ((minX + maxX) / 2), (double) ((minY + maxY) / 2));
                    continue;
                }

                // Gathers the ring nodes lying on the box's border: the X of those on the top or
                // bottom, and the Y of those on the left or right; these feed the median that
                // centers the node.
                for (fqJR groupEdges = ((VVY4) nodeMap.Get(node)).b(); groupEdges.vj5N(); groupEdges.fj57())
                {
                    Edge groupEdge = groupEdges.SjnK;
                    fhpl position = copyGraph.JjK9(groupEdge.Source);
                    if (position.X >= minX && position.X <= maxX)
                    {
                        if (position.Y == minY)
                        {
                            topXs.Add(gqw7.a(position.X));
                        }

                        if (position.Y == maxY)
                        {
                            bottomXs.Add(gqw7.a(position.X));
                        }
                    }

                    if (position.Y >= minY && position.Y <= maxY)
                    {
                        if (position.X == minX)
                        {
                            leftYs.Add(gqw7.a(position.Y));
                        }

                        if (position.X == maxX)
                        {
                            rightYs.Add(gqw7.a(position.Y));
                        }
                    }
                }

                // Example: minX 0, maxX 100, width 40 and top/bottom Xs {90} give median 90; 90 +
                // 20 exceeds 100, so x becomes 80.
                int x = GetCenteredPosition(topXs, bottomXs, minX, maxX, gqw7.a(size.EhmX));
                int y = GetCenteredPosition(leftYs, rightYs, minY, maxY, gqw7.a(size.rhmJ));
                graph.djKu(node, (double) x, (double) y);
            }

            copySplitter.f();
            if (splitStyle == 2)
            {
                DqDb box = new DqDb();
                for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
                {
                    Edge edge = edges.SjnK;
                    rAp6 end = edge.Source;
                    // The copy edge's points are taken, patched at ends that touch split nodes,
                    // then set on the original edge.
                    qqOh path = copyGraph.tja0((Edge) edgeMap.Get(edge));
                    if (end.XApW() > maxDegree)
                    {
                        fhpl representative = copyGraph.JjK9((rAp6) sourceReps.Get(edge));
                        // Node bounds grown by one unit on each side, so a ring node lying on the
                        // outline still counts as inside.
                        box.Mjsp(graph.nja3(end) - 1d, graph.rjaO(end) - 1d, graph.rjam(end) + 2d, graph.Cjap(end) + 2d);
                        if (box.SjbO(representative.rhp3, representative.LhpO))
                        {
                            // Inside: the source port is moved onto the ring node itself.
                            graph.Ija7(edge, representative);
                        }
                        else
                        {
                            fhpl port = graph.ajbS(edge);
                            // Outside: a bend at the ring node is added only when port and ring
                            // node differ in both X and Y; port (100, 50) and ring node (120, 70)
                            // get a bend, while (100, 70) already forms a vertical segment.
                            if (port.X != representative.X && port.Y != representative.Y)
                            {
                                path.bqOR(representative);
                            }
                        }
                    }

                    // The target end is handled the same way, using targetReps, djak and wjaN.
                    end = edge.Target;
                    if (end.XApW() > maxDegree)
                    {
                        fhpl representative = copyGraph.JjK9((rAp6) targetReps.Get(edge));
                        box.Mjsp(graph.nja3(end) - 1d, graph.rjaO(end) - 1d, graph.rjam(end) + 2d, graph.Cjap(end) + 2d);
                        if (box.SjbO(representative.rhp3, representative.LhpO))
                        {
                            graph.djak(edge, representative);
                        }
                        else
                        {
                            fhpl port = graph.wjaN(edge);
                            if (port.X != representative.X && port.Y != representative.Y)
                            {
                                path.XqOG(representative);
                            }
                        }
                    }

                    graph.hjaE(edge, path);
                }
            }
            else if (splitStyle == 3)
            {
                // Only edges whose Sj52 is false take their copy's path; SetPath gives the reverse
                // the same route backwards, so each pair is set once.
                for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
                {
                    Edge edge = edges.SjnK;
                    qqOh path = copyGraph.njav((Edge) edgeMap.Get(edge));
                    if (!splitter.Sj52(edge))
                    {
                        SetPath(edge, path);
                    }
                }

                PortComparer comparer = new PortComparer(this);
                comparer.graph = graph;
                for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    double left = graph.nja3(node);
                    double top = graph.rjaO(node);
                    double right = left + graph.rjam(node);
                    double bottom = top + graph.Cjap(node);
                    if (node.XApW() <= maxDegree)
                    {
                        continue;
                    }

                    //Sort the edges into buckets by the side they leave the node and by their position along that side
                    Phhn[][] buckets = new Phhn[][] { new Phhn[3], new Phhn[3], new Phhn[3], new Phhn[3] };
                    // buckets[side][part]: side 0 top, 1 left, 2 bottom, 3 right, as the side
                    // snapping below shows; parts 0, 1 and 2 mean before, within and after the
                    // node along that side.
                    for (int side = 0; side < buckets.Length; side++)
                    {
                        for (int part = 0; part < buckets[side].Length; part++)
                        {
                            buckets[side][part] = new Phhn();
                        }
                    }

                    for (fqJR edges = node.BApE(null); edges.vj5N(); edges.fj57())
                    {
                        Edge edge = edges.SjnK;
                        qqOh path = graph.njav(edge);
                        // WqO9 takes the first two points off the path (the same call empties the
                        // corner lists below); their direction decides the side the edge leaves
                        // by.
                        fhpl first = (fhpl) path.WqO9();
                        fhpl second = (fhpl) path.WqO9();
                        // X within 0.1 means a vertical first segment: top when it rises and
                        // bottom when it falls, with the column set by where it starts relative to
                        // left and right.
                        if (System.Math.Abs(first.rhp3 - second.rhp3) < 0.1)
                        {
                            int column;
                            if (first.rhp3 < left)
                            {
                                column = 0;
                            }
                            else if (first.rhp3 > right)
                            {
                                column = 2;
                            }
                            else
                            {
                                column = 1;
                            }

                            if (first.LhpO > second.LhpO)
                            {
                                buckets[0][column].Add(edge);
                            }
                            else
                            {
                                buckets[2][column].Add(edge);
                            }
                        }
                        else
                        {
                            // Otherwise the segment is horizontal: left when X decreases and right
                            // otherwise, with the row set by its start relative to top and bottom.
                            int row;
                            if (first.LhpO < top)
                            {
                                row = 0;
                            }
                            else if (first.LhpO > bottom)
                            {
                                row = 2;
                            }
                            else
                            {
                                row = 1;
                            }

                            if (first.rhp3 > second.rhp3)
                            {
                                buckets[1][row].Add(edge);
                            }
                            else
                            {
                                buckets[3][row].Add(edge);
                            }
                        }
                    }

                    // Sorts each bucket by source-port position along its side, in the direction
                    // set by comparer.side.
                    for (int side = 0; side < buckets.Length; side++)
                    {
                        for (int part = 0; part < buckets[side].Length; part++)
                        {
                            comparer.side = side;
                            buckets[side][part].iqOg(comparer);
                        }
                    }

                    // Edges leaving straight through a side get their first point replaced by one
                    // on that side at the same X or Y; then the path and its reverse are set.
                    for (int side = 0; side < buckets.Length; side++)
                    {
                        for (fqJR middle = buckets[side][1].thhs(); middle.vj5N(); middle.fj57())
                        {
                            Edge edge = middle.SjnK;
                            qqOh path = graph.njav(edge);
                            fhpl first = (fhpl) path.WqO9();
                            switch (side)
                            {
                            case 0:
                                path.zqOU(new fhpl(first.rhp3, top));
                                break;
                            case 1:
                                path.zqOU(new fhpl(left, first.LhpO));
                                break;
                            case 2:
                                path.zqOU(new fhpl(first.rhp3, bottom));
                                break;
                            case 3:
                                path.zqOU(new fhpl(right, first.LhpO));
                                break;
                            }

                            SetPath(edge, path);
                        }
                    }

                    //Move the edges of the corner buckets to the neighbouring sides
                    Phhn corner = buckets[0][0];
                    // Upward edges starting left of the node move to the left side; span covers
                    // the whole side, or runs only to the port of the edge RhhD picks when the
                    // left bucket has edges. Example: top 0, bottom 100, empty bucket, four edges:
                    // step 25, y = 87.5, 62.5, 37.5, 12.5.
                    if (!corner.kqOp())
                    {
                        Phhn target = buckets[1][1];
                        double span = bottom - top;
                        if (!target.kqOp())
                        {
                            span = graph.ajbS(target.RhhD()).LhpO - top;
                        }

                        double step = span / corner.Count;
                        double y = top + span - 0.5 * step;
                        while (!corner.kqOp())
                        {
                            Edge edge = corner.Ohh8();
                            qqOh path = graph.njav(edge);
                            fhpl first = (fhpl) path.WqO9();
                            // The removed first point is replaced by a turn at (first X, y) and a
                            // port on the left side at (left, y).
                            path.zqOU(new fhpl(first.rhp3, y));
                            path.zqOU(new fhpl(left, y));
                            SetPath(edge, path);
                            // Added to the left bucket, so later corner moves onto that side take
                            // their span from it.
                            target.XqOG(edge);
                            y -= step;
                        }
                    }

                    corner = buckets[0][2];
                    // Upward edges starting right of the node move to the right side, spaced the
                    // same way from top + span downward.
                    if (!corner.kqOp())
                    {
                        Phhn target = buckets[3][1];
                        double span = bottom - top;
                        if (!target.kqOp())
                        {
                            span = graph.ajbS(target.Vhha()).LhpO - top;
                        }

                        double step = span / corner.Count;
                        double y = top + span - 0.5 * step;
                        while (!corner.kqOp())
                        {
                            Edge edge = (Edge) corner.NqOT();
                            qqOh path = graph.njav(edge);
                            fhpl first = (fhpl) path.WqO9();
                            path.zqOU(new fhpl(first.rhp3, y));
                            path.zqOU(new fhpl(right, y));
                            SetPath(edge, path);
                            target.bqOR(edge);
                            y -= step;
                        }
                    }

                    corner = buckets[1][0];
                    // Leftward edges starting above the node move to the top side; span runs from
                    // left to the port of the edge Vhha picks, and x moves from its far end toward
                    // left.
                    if (!corner.kqOp())
                    {
                        Phhn target = buckets[0][1];
                        double span = right - left;
                        if (!target.kqOp())
                        {
                            span = graph.ajbS(target.Vhha()).rhp3 - left;
                        }

                        double step = span / corner.Count;
                        double x = left + span - 0.5 * step;
                        while (!corner.kqOp())
                        {
                            Edge edge = (Edge) corner.NqOT();
                            qqOh path = graph.njav(edge);
                            fhpl first = (fhpl) path.WqO9();
                            path.zqOU(new fhpl(x, first.LhpO));
                            path.zqOU(new fhpl(x, top));
                            SetPath(edge, path);
                            target.bqOR(edge);
                            x -= step;
                        }
                    }

                    corner = buckets[1][2];
                    // Leftward edges starting below the node move to the bottom side, spaced the
                    // same way along X.
                    if (!corner.kqOp())
                    {
                        Phhn target = buckets[2][1];
                        double span = right - left;
                        if (!target.kqOp())
                        {
                            span = graph.ajbS(target.RhhD()).rhp3 - left;
                        }

                        double step = span / corner.Count;
                        double x = left + span - 0.5 * step;
                        while (!corner.kqOp())
                        {
                            Edge edge = (Edge) corner.WqO9();
                            qqOh path = graph.njav(edge);
                            fhpl first = (fhpl) path.WqO9();
                            path.zqOU(new fhpl(x, first.LhpO));
                            path.zqOU(new fhpl(x, bottom));
                            SetPath(edge, path);
                            target.XqOG(edge);
                            x -= step;
                        }
                    }

                    corner = buckets[3][0];
                    // Rightward edges starting above move to the top side, measured from right;
                    // left 0, right 100, empty bucket and two edges give step 50 and x = 25, then
                    // 75.
                    if (!corner.kqOp())
                    {
                        Phhn target = buckets[0][1];
                        double span = right - left;
                        if (!target.kqOp())
                        {
                            span = right - graph.ajbS(target.RhhD()).rhp3;
                        }

                        double step = span / corner.Count;
                        double x = right - span + 0.5 * step;
                        while (!corner.kqOp())
                        {
                            Edge edge = (Edge) corner.WqO9();
                            qqOh path = graph.njav(edge);
                            fhpl first = (fhpl) path.WqO9();
                            path.zqOU(new fhpl(x, first.LhpO));
                            path.zqOU(new fhpl(x, top));
                            SetPath(edge, path);
                            target.XqOG(edge);
                            x += step;
                        }
                    }

                    corner = buckets[3][2];
                    // Rightward edges starting below move to the bottom side, spaced from right -
                    // span toward right.
                    if (!corner.kqOp())
                    {
                        Phhn target = buckets[2][1];
                        double span = right - left;
                        if (!target.kqOp())
                        {
                            span = right - graph.ajbS(target.Vhha()).rhp3;
                        }

                        double step = span / corner.Count;
                        double x = right - span + 0.5 * step;
                        while (!corner.kqOp())
                        {
                            Edge edge = (Edge) corner.NqOT();
                            qqOh path = graph.njav(edge);
                            fhpl first = (fhpl) path.WqO9();
                            path.zqOU(new fhpl(x, first.LhpO));
                            path.zqOU(new fhpl(x, bottom));
                            SetPath(edge, path);
                            target.XqOG(edge);
                            x += step;
                        }
                    }

                    corner = buckets[2][0];
                    // Downward edges starting left of the node move to the left side, measured up
                    // from bottom with y increasing.
                    if (!corner.kqOp())
                    {
                        Phhn target = buckets[1][1];
                        double span = bottom - top;
                        if (!target.kqOp())
                        {
                            span = bottom - graph.ajbS(target.Vhha()).LhpO;
                        }

                        double step = span / corner.Count;
                        double y = bottom - span + 0.5 * step;
                        while (!corner.kqOp())
                        {
                            Edge edge = (Edge) corner.NqOT();
                            qqOh path = graph.njav(edge);
                            fhpl first = (fhpl) path.WqO9();
                            path.zqOU(new fhpl(first.rhp3, y));
                            path.zqOU(new fhpl(left, y));
                            SetPath(edge, path);
                            target.XqOG(edge);
                            y += step;
                        }
                    }

                    corner = buckets[2][2];
                    // Downward edges starting right of the node move to the right side, spaced the
                    // same way.
                    if (!corner.kqOp())
                    {
                        Phhn target = buckets[3][1];
                        double span = bottom - top;
                        if (!target.kqOp())
                        {
                            span = bottom - graph.ajbS(target.RhhD()).LhpO;
                        }

                        // The corner list is non-empty here, so Count is at least 1 and the
                        // division is defined.
                        double step = span / corner.Count;
                        double y = bottom - span + 0.5 * step;
                        while (!corner.kqOp())
                        {
                            Edge edge = (Edge) corner.WqO9();
                            qqOh path = graph.njav(edge);
                            fhpl first = (fhpl) path.WqO9();
                            path.zqOU(new fhpl(first.rhp3, y));
                            path.zqOU(new fhpl(right, y));
                            SetPath(edge, path);
                            target.XqOG(edge);
                            y += step;
                        }
                    }
                }
            }

            // Hands back the node map created with IjbT earlier in Hj5Y.
            graph.Djb6(nodePoints);
            // nodeSizes is cleared after being handed back, so a second call does not hand it back
            // again.
            if (nodeSizes != null)
            {
                copySplitter.j().Djb6(nodeSizes);
                nodeSizes = null;
            }
        }

        /// <summary>Applies the path to the edge and the reversed path to its opposite edge. </summary>
        internal virtual void SetPath (Edge edge, qqOh path)
        {
            graph.HjaB(edge, path);
            Edge reverse = splitter.n(edge);
            // The same list is reversed in place after the first call and then applied to the
            // reverse edge, so the caller's list ends up backwards.
            path.LqOx();
            graph.HjaB(reverse, path);
        }

        /// <summary>Returns the median of the given positions, or the middle of the range if there are none. </summary>
        private int GetMedianPosition (qqOh first, qqOh second, int min, int max)
        {
            qqOh positions = new qqOh();
            positions.WqOY(first);
            positions.WqOY(second);
            // With no values in either list, the midpoint is used: min 10 and max 40 give 25.
            if (positions.Count == 0)
            {
                return (max + min) / 2;
            }

            positions.SqO5();
            return GetMedian(positions);
        }

        /// <summary>Returns a position inside the range that leaves room for half of <code>size</code> on each side. </summary>
        private int GetCenteredPosition (qqOh first, qqOh second, int min, int max, int size)
        {
            // When the range is no wider than size, the node starts at min: min 0, max 100 and
            // size 120 give 60.
            if (size >= max - min)
            {
                return min + size / 2;
            }

            int position = GetMedianPosition(first, second, min, max);
            // Clamps so half the size fits on each side: with min 0, max 100 and size 40, median
            // 10 moves to 20 and median 90 moves to 80.
            if (position - size / 2 >= min)
            {
                if (position + size / 2 > max)
                {
                    position = max - size / 2;
                }
            }
            else
            {
                position = min + size / 2;
            }

            return position;
        }

        private int GetMedian (qqOh values)
        {
            // After sorting, stepping Count / 2 times lands on the middle, or the upper middle for
            // even counts: {30, 10, 20, 40} gives 30.
            values.iqOg(new IntegerComparer(this));
            WVYw cursor = values.Cursor();
            for (int i = 0; i < values.Count / 2; i++)
            {
                cursor.fj57();
            }

            return gqw7.b((System.IConvertible) cursor.sj55);
        }

        /// <summary>Compares boxed integers. </summary>
        internal class IntegerComparer : System.Collections.Generic.IComparer<object>
        {
            private readonly SVGr owner;

            public virtual int Compare (object first, object second)
            {
                int? firstValue = (int?) first;
                int? secondValue = (int?) second;
                // Both values are unboxed as int?, converted with gqw7.b, then compared with
                // aA0I.a.
                return aA0I.a(gqw7.b((System.IConvertible) firstValue), gqw7.b((System.IConvertible) secondValue));
            }

            internal IntegerComparer (SVGr owner)
            {
                this.owner = owner;
            }
        }

        /// <summary>Orders edges by the position of their source port along one side of a node. </summary>
        internal class PortComparer : System.Collections.Generic.IComparer<object>
        {
            internal Graph graph;

            internal int side;

            private readonly SVGr owner;

            /// <summary>
            /// Side 0 orders by X ascending, 1 by Y descending, 2 by X descending and 3 by Y
            /// ascending, each using the edge's ajbS point from the owner's graph.
            /// </summary>
            public virtual int Compare (object b, object c)
            {
                fhpl first = owner.graph.ajbS((Edge) b);
                fhpl second = owner.graph.ajbS((Edge) c);
                int result = 0;
                switch (side)
                {
                case 2:
                    result = aA0I.uA6H(second.rhp3, first.rhp3);
                    break;

                case 3:
                    result = aA0I.uA6H(first.LhpO, second.LhpO);
                    break;

                case 1:
                    result = aA0I.uA6H(second.LhpO, first.LhpO);
                    break;

                case 0:
                    result = aA0I.uA6H(first.rhp3, second.rhp3);
                    break;
                }

                return result;
            }

            internal PortComparer (SVGr owner)
            {
                this.owner = owner;
            }
        }

        /// <summary>Small data provider that communicates node sizes. </summary>
        internal class NodeSizeProvider : DataProviderBase
        {
            internal BVuo groupSizes;

            internal NqCc nodeSizes;

            public override object Get (object key)
            {
                // Group keys get the int[] {width, height} stored for rings, copy-node keys get
                // the size stored in vj5j, and any other key throws.
                if (key is VVY4)
                {
                    return this.groupSizes.Get(key);
                }

                if (key is rAp6)
                {
                    return this.nodeSizes.Get(key);
                }

                throw new System.InvalidOperationException("Illegal Type " + key);
            }

            internal NodeSizeProvider (BVuo groupSizes, NqCc nodeSizes)
            {
                this.groupSizes = groupSizes;
                this.nodeSizes = nodeSizes;
            }
        }
    }
}
