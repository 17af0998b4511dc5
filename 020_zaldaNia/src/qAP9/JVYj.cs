/*
 * Builds a planar embedding of the graph behind planarGraph from its current drawing, setting some
 * parts aside and putting them back afterwards. Mj5v first sets aside the nodes flagged in
 * nodeMarks, in priority-queue order, and the edges flagged in edgeMarks. EmbedFromLayout then
 * turns node centres and bends into an arrangement of segments and drops edges whose meeting
 * points are not clean. It turns the remaining bend and crossing points into dummy nodes and
 * orders each node's edges by the arrangement's cyclic order. Mj5v then puts each set-aside node
 * into the face the TVYZ instance scores lowest and hands it the set-aside edges, or runs WVjw on
 * everything when no node is left to embed from. eo must supply planarGraph before Mj5v; without
 * it, Mj5v returns at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Geometry;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
    internal class JVYj : xVYl, WVYh
    {
        /// <summary>
        /// The embedding being built. Its j() supplies the LqyC graph that every removal, restore
        /// and dummy insertion in this class acts on.
        /// </summary>
        private XV3n planarGraph;
        private bool adjustPorts;
        /// <summary>
        /// Optional edge flags. Flagged edges are set aside before embedding and re-inserted
        /// afterwards. Mj5v also sets the flag on each edge it detaches along with a removed node,
        /// and on each piece planarGraph.i lists for the set-aside edges.
        /// </summary>
        private XqXT edgeMarks;
        /// <summary>
        /// Optional node flags choosing the nodes taken out before embedding and re-inserted one at
        /// a time afterwards; when null that whole step is skipped.
        /// </summary>
        private NqCc nodeMarks;
        /// <summary>
        /// Time budget passed on to TVYZ, after subtracting the time already spent, or to WVjw. The
        /// default long.MaxValue cannot overflow when a positive elapsed time is subtracted from
        /// it.
        /// </summary>
        private long maximumDuration = long.MaxValue;

        public virtual long a()
        {
            return maximumDuration;
        }

        public virtual void ep(long c)
        {
            maximumDuration = c;
        }

        public virtual void eo(XV3n c)
        {
            planarGraph = c;
        }

        public virtual void a(XqXT A_0)
        {
            edgeMarks = A_0;
        }

        public virtual void a(NqCc A_0)
        {
            nodeMarks = A_0;
        }

        public virtual bool b()
        {
            return adjustPorts;
        }

        /// <summary>
        /// Only read near the end of EmbedFromLayout, where dummies lying inside a node's enlarged
        /// box are folded into new port positions.
        /// </summary>
        public virtual void a(bool A_0)
        {
            adjustPorts = A_0;
        }

        /// <summary>
        /// Runs the whole process: set aside flagged nodes and edges, embed the rest from the
        /// drawing, re-insert what was set aside, then spread edge flags onto the pieces the
        /// embedding split edges into.
        /// </summary>
        public virtual void Mj5v()
        {
            if (planarGraph == null)
            {
                return;
            }
            // Start time of the budget; the elapsed part is subtracted before TVYZ is configured.
            long startTime = gqw7.d();
            LqyC graph = (LqyC) planarGraph.j();
            Cqsf removedNodes = new Cqsf();
            // For each removed node, a copy of its incident edges taken before they are detached.
            // Both re-insertion and flag propagation read this copy.
            NqCc nodeEdges = uhOT.chOk();
            if (nodeMarks != null)
            {
                lqnD queue = new WqaV(graph);
                int nodeCount = graph.vAmy();
                for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    if (!nodeMarks.GetBool(node))
                    {
                        continue;
                    }
                    // Priority is nodeCount minus the node's unflagged neighbours. E.g. with 10
                    // nodes, a flagged node with 3 unflagged neighbours enters at 7. Flagged
                    // neighbours do not count.
                    int unmarkedNeighbors = 0;
                    for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
                    {
                        rAp6 neighbor = edges.SjnK.jAye(node);
                        if (!nodeMarks.GetBool(neighbor))
                        {
                            unmarkedNeighbors++;
                        }
                    }
                    queue.BjnI(node, nodeCount - unmarkedNeighbors);
                }
                // Each popped node lowers by one the priority of every neighbour still queued, so
                // the order adapts as nodes leave. removedNodes records that order, and
                // re-insertion follows it later.
                while (!queue.dr())
                {
                    rAp6 node = queue.ojnw();
                    removedNodes.Add(node);
                    for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
                    {
                        rAp6 neighbor = edges.SjnK.jAye(node);
                        if (queue.vjn8(neighbor))
                        {
                            int priority = queue.BjnZ(neighbor);
                            queue.Yjnf(neighbor, priority - 1);
                        }
                    }
                }
                // Detach the removed nodes in queue order. An edge between two removed nodes is
                // detached only with the first of them, hence the SjbO check. Each node still
                // keeps its full edge list in nodeEdges.
                for (HhGx cell = removedNodes.TqOI; cell != null; cell = cell.dhG5())
                {
                    rAp6 node = (rAp6) cell.AhGX;
                    nodeEdges.Set(node, new Phhn(node.QApv()));
                    for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
                    {
                        zaldaNia.Algorithms.Edge edge = edges.SjnK;
                        if (graph.SjbO(edge))
                        {
                            graph.xjbP(edge);
                            if (edgeMarks != null)
                                edgeMarks.SetBool(edge, true);
                        }
                    }
                    graph.xjbP(node);
                }
            }

            // Edges still present that carry a flag are set aside here. Edges detached above were
            // flagged but fail SjbO, so they stay out of hiddenEdges and come back only with their
            // node.
            Phhn hiddenEdges = new Phhn();
            if (edgeMarks != null)
            {
                for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    if (edgeMarks.GetBool(edge) && graph.SjbO(edge))
                    {
                        graph.xjbP(edge);
                        hiddenEdges.Add(edge);
                    }
                }
            }

            // EmbedFromLayout may append more edges to hiddenEdges and adds dummy nodes to the
            // graph.
            if (graph.vAmy() > 0)
            {
                this.EmbedFromLayout(graph, hiddenEdges);
            }

            // With nodes left, removed nodes are re-inserted one by one into the existing
            // embedding. Otherwise the else branch restores everything and lets WVjw embed it
            // afresh.
            if (graph.vAmy() > 0)
            {
                TVYZ crossingCounter = new TVYZ(planarGraph);
                long now = gqw7.d();
                // Budget left for TVYZ. E.g. maximumDuration 5000 with 1200 already used gives
                // 4700.
                long remaining = maximumDuration - (now - startTime);
                crossingCounter.a(remaining);
                for (gqJh nodes = removedNodes.iqsw(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    graph.Ajbj(node);
                    Phhn edges = (Phhn) nodeEdges.Get(node);
                    // A removed node with no edges is only restored; it is not placed in any face.
                    if (edges.kqOp())
                    {
                        continue;
                    }

                    zaldaNia.Algorithms.Edge bestEdge = null;
                    int bestCost = int.MaxValue;
                    // The faces are copied into a list first, because every trial below inserts an
                    // edge into planarGraph and removes it again.
                    qqOh faces = new qqOh((WVYw) planarGraph.Kj26());
                    for (WVYw faceCursor = faces.Cursor(); faceCursor.vj5N(); faceCursor.fj57())
                    {
                        VVY4 face = (VVY4) faceCursor.sj55;
                        zaldaNia.Algorithms.Edge anchor = null;
                        // The anchor is the first edge of the face whose target passes BjeZ. A
                        // face without such an edge cannot host the node and is skipped.
                        for (fqJR faceEdges = face.b(); faceEdges.vj5N(); faceEdges.fj57())
                        {
                            zaldaNia.Algorithms.Edge faceEdge = faceEdges.SjnK;
                            if (planarGraph.BjeZ(faceEdge.Target))
                            {
                                anchor = faceEdge;
                                break;
                            }
                        }

                        if (anchor == null)
                        {
                            continue;
                        }
                        // Trial: join the anchor's target to the node with a temporary edge placed
                        // after the anchor in planarGraph, which puts the node into this face.
                        // TVYZ.b then scores routing the node's stored edges from there.
                        zaldaNia.Algorithms.Edge testEdge = graph.fjbV(anchor.Target, node);
                        planarGraph.a(testEdge, anchor, (zaldaNia.Algorithms.Edge) null);
                        int cost = crossingCounter.b(edges);
                        // The lower score wins. On a tie, this face wins only if the trial edge
                        // lies in the face planarGraph.l() returns. Any score below int.MaxValue
                        // beats the starting value.
                        if (cost < bestCost || (cost == bestCost && planarGraph.cjdR(testEdge) == planarGraph.l()))
                        {
                            bestCost = cost;
                            bestEdge = anchor;
                        }
                        // Undo the trial: the temporary edge and its partner n(testEdge) leave
                        // planarGraph and the graph before the next face is tried.
                        planarGraph.Vjew(testEdge);
                        graph.Ajbj(testEdge);
                        graph.kjbl(testEdge);
                        graph.Ajbj(planarGraph.n(testEdge));
                        graph.kjbl(planarGraph.n(testEdge));
                    }

                    // Repeat the insertion in the winning face, let TVYZ.a route the node's edges,
                    // then remove the temporary edge exactly as in the trials.
                    zaldaNia.Algorithms.Edge newEdge = graph.fjbV(bestEdge.Target, node);
                    planarGraph.a(newEdge, bestEdge, (zaldaNia.Algorithms.Edge) null);
                    crossingCounter.a(edges);
                    planarGraph.Vjew(newEdge);
                    graph.Ajbj(newEdge);
                    graph.kjbl(newEdge);
                    graph.Ajbj(planarGraph.n(newEdge));
                    graph.kjbl(planarGraph.n(newEdge));
                }
                // Edges set aside on their own are routed last, after all removed nodes are back.
                crossingCounter.a(hiddenEdges);
            }
            else
            {
                // No node was left to embed from. All set-aside edges and nodes are restored, plus
                // each node's stored edges not already present, and WVjw embeds the whole graph
                // with the same budget.
                WVjw embedder = new WVjw();
                embedder.ep(maximumDuration);
                for (fqJR edges = hiddenEdges.thhs(); edges.vj5N(); edges.fj57())
                {
                    graph.Ajbj(edges.SjnK);
                }
                for (gqJh nodes = removedNodes.iqsw(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    graph.Ajbj(node);
                    for (fqJR edges = ((Phhn) nodeEdges.Get(node)).thhs(); edges.vj5N(); edges.fj57())
                    {
                        zaldaNia.Algorithms.Edge edge = edges.SjnK;
                        // An edge between two removed nodes appears in both of their lists; SjbO
                        // keeps it from being restored twice.
                        if (!graph.SjbO(edge))
                        {
                            graph.Ajbj(edge);
                        }
                    }
                }
                embedder.eo(planarGraph);
                embedder.Mj5v();
            }

            // When r() is false, the face of the graph's first edge is passed to d.
            if (!planarGraph.r())
            {
                planarGraph.d(planarGraph.cjdR(graph.Cjbp().SjnK));
            }
            planarGraph.n();
            // Flags are spread from each set-aside edge, and each edge of a removed node, to every
            // piece planarGraph.i lists for it and to that piece's partner.
            if (edgeMarks != null)
            {
                for (fqJR edges = hiddenEdges.thhs(); edges.vj5N(); edges.fj57())
                {
                    for (fqJR parts = planarGraph.i(edges.SjnK); parts.vj5N(); parts.fj57())
                    {
                        zaldaNia.Algorithms.Edge part = parts.SjnK;
                        edgeMarks.SetBool(part, true);
                        edgeMarks.SetBool(planarGraph.n(part), true);
                    }
                }
                for (gqJh nodes = removedNodes.iqsw(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    for (fqJR edges = ((Phhn) nodeEdges.Get(node)).thhs(); edges.vj5N(); edges.fj57())
                    {
                        for (fqJR parts = planarGraph.i(edges.SjnK); parts.vj5N(); parts.fj57())
                        {
                            zaldaNia.Algorithms.Edge part = parts.SjnK;
                            edgeMarks.SetBool(part, true);
                            edgeMarks.SetBool(planarGraph.n(part), true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tells whether the port at the chosen end lies exactly on a side of the end node's box: x
        /// at left or left plus Aj2A, or y at top or top plus Vj2V. Equality is exact. E.g. for a
        /// box at x 10 with Aj2A 30, a port x of 40 counts but 39.999 does not, unless its y hits
        /// the top or bottom.
        /// </summary>
        private static bool IsPortOnBorder(zaldaNia.Algorithms.Edge edge, bool atSource, LqyC graph)
        {
            eAYX box;
            if (atSource)
            {
                box = graph.yj2l(edge.Source);
            }
            else
            {
                box = graph.yj2l(edge.Target);
            }

            fhpl port;
            if (atSource)
            {
                port = graph.ajbS(edge);
            }
            else
            {
                port = graph.wjaN(edge);
            }

            if (port.X != box.X)
            {
                if (port.X != box.X + box.Aj2A)
                {
                    if (port.Y != box.Y)
                    {
                        return port.Y == box.Y + box.Vj2V;
                    }

                    return true;
                }

                return true;
            }

            return true;
        }

        /// <summary>
        /// Derives an embedding from the drawing. It converts node centres and bends to points and
        /// intersects all segments through MVOo. It keeps only edges whose meeting points have
        /// clean degrees and turns bend and crossing points into dummy nodes. Each node's edges are
        /// ordered by the arrangement's cyclic order, and each kept edge is tied to its chain of
        /// pieces. Edges it gives up on are appended to hiddenEdges and left detached on return.
        /// </summary>
        private void EmbedFromLayout(LqyC graph, Phhn hiddenEdges)
        {
            VlAI.YlVB(graph);
            // One geometry object does every point conversion below, so all point comparisons rely
            // on it.
            cVuL geometry = YVuW.a();
            NqCc nodeCorners = graph.IjbT();
            NqCc nodePoints = graph.IjbT();
            XqXT edgeRoutes = graph.Cjb0();
            Bqwq nodesAtPoint = new Bqwq();
            // Group nodes by converted centre point; several nodes can share one point.
            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                double centerX = graph.ajKU(node);
                double centerY = graph.EjKF(node);
                kVu8 point = ToPoint(centerX, centerY, geometry);
                nodePoints.Set(node, point);
                Lqf3 list = (Lqf3) nodesAtPoint[point];
                if (list == null)
                {
                    list = new Lqf3();
                    nodesAtPoint[point] = list;
                }
                list.Add(node);
            }

            // Enlarged box per node from floored values: 1 unit outside the left and top, 2 beyond
            // the right and bottom. E.g. x 10.7, y 5.2, width 20.9, height 8.4 floor to 10, 5, 20,
            // 8 and give corners (9,4), (32,4), (32,15), (9,15). Only the adjustPorts step reads
            // these boxes.
            double margin = 1.0;
            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                double x = System.Math.Floor(graph.nja3(node));
                double y = System.Math.Floor(graph.rjaO(node));
                double width = System.Math.Floor(graph.rjam(node));
                double height = System.Math.Floor(graph.Cjap(node));
                kVu8[] corners = new kVu8[4];
                corners[0] = ToPoint(x - margin, y - margin, geometry);
                corners[1] = ToPoint(x + width + 2.0 * margin, y - margin, geometry);
                corners[2] = ToPoint(x + width + 2.0 * margin, y + height + 2.0 * margin, geometry);
                corners[3] = ToPoint(x - margin, y + height + 2.0 * margin, geometry);
                nodeCorners.Set(node, corners);
            }

            // Only the first node at each point stays; later ones are flagged as duplicates.
            // nodesAtPoint becomes a point-to-first-node map, which later tells which arrangement
            // points are node centres.
            NqCc duplicateNodes = graph.IjbT();
            Bqwq firstNodeAtPoint = new Bqwq(nodesAtPoint.Count);
            IIterator keys = mqf8.c<object>(nodesAtPoint.Keys);
            while (keys.HasNext())
            {
                object point = keys.Next();
                Lqf3 list = (Lqf3) nodesAtPoint[point];
                for (int i = 1; i < list.Count; i++)
                {
                    duplicateNodes.SetBool((rAp6) list[i], true);
                }
                firstNodeAtPoint[point] = list[0];
            }
            nodesAtPoint = firstNodeAtPoint;

            // Edges at a duplicate node, or with a port off their node's border, are set aside and
            // passed back through hiddenEdges.
            for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                if (duplicateNodes.GetBool(edge.Source) || duplicateNodes.GetBool(edge.Target)
                    || !IsPortOnBorder(edge, true, graph) || !IsPortOnBorder(edge, false, graph))
                {
                    hiddenEdges.Add(edge);
                    graph.xjbP(edge);
                }
            }

            // Duplicate nodes stay detached for the rest of this method and are restored at the
            // end.
            Cqsf hiddenNodes = new Cqsf();
            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                if (duplicateNodes.GetBool(node))
                {
                    hiddenNodes.Add(node);
                    graph.xjbP(node);
                }
            }

            graph.Djb6(duplicateNodes);
            // DistributePorts also shifts the bend next to each moved port, and those bends feed
            // the segments built below.
            JVYj.PortAdjuster portAdjuster = new JVYj.PortAdjuster(graph, geometry, 1.0);
            portAdjuster.MovePortsOffCorners();
            portAdjuster.DistributePorts();

            qqOh segments = new qqOh();
            IDictionary<object, object> segmentEdges = new Bqwq();
            for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                // Route of an edge: source centre, each bend, target centre. A point equal to the
                // one before it is skipped, so no zero-length segment is made. E.g. a straight
                // edge gives two points and one segment.
                Lqf3 points = new Lqf3();
                kVu8 sourcePoint = (kVu8) nodePoints.Get(edge.Source);
                kVu8 targetPoint = (kVu8) nodePoints.Get(edge.Target);
                points.Add(sourcePoint);
                kVu8 lastPoint = sourcePoint;
                for (qhmN bends = graph.hja6(edge).Points(); bends.vj5N(); bends.fj57())
                {
                    fhpl bend = bends.CjDf;
                    kVu8 point = ToPoint(bend.X, bend.Y, geometry);
                    if (!point.Equals(lastPoint))
                    {
                        points.Add(point);
                    }
                    lastPoint = point;
                }
                if (!targetPoint.Equals(lastPoint))
                {
                    points.Add(targetPoint);
                }

                // Segments are keyed by identity, so segments of different edges map back to their
                // own edge even when their Equals treats them as equal.
                Lqf3 route = new Lqf3(points.Count - 1);
                for (int i = 1; i < points.Count; i++)
                {
                    mV3u segment = geometry.rj5D((kVu8) points[i - 1], (kVu8) points[i]);
                    segments.Add(segment);
                    route.Add(segment);
                    segmentEdges[JVYj.IdentityKey.Of(segment)] = edge;
                }
                edgeRoutes.Set(edge, route);
            }

            zaldaNia.Algorithms.Graph arrangement = new zaldaNia.Algorithms.Graph();
            eVYW arrangementGraph = new eVYW(arrangement);
            NqCc arrangementPoints = arrangement.IjbT();
            XqXT arrangementSegments = arrangement.Cjb0();
            // MVOo fills arrangementPoints with each arrangement node's point and
            // arrangementSegments with the input segment each arrangement edge lies on.
            new MVOo().a(geometry, (ICollection<object>) segments, arrangementGraph, arrangementPoints, arrangementSegments);
            XqXT originalEdges = arrangement.Cjb0();
            NqCc mappedNodes = arrangement.IjbT();
            // Each arrangement edge and its partner n(edge) map back to the layout edge their
            // segment came from. The lookup works only when arrangementSegments holds the same
            // segment objects that were passed in.
            for (fqJR edges = arrangement.Cjbp(); edges.vj5N(); edges.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                object segment = arrangementSegments.Get(edge);
                zaldaNia.Algorithms.Edge original = (zaldaNia.Algorithms.Edge) segmentEdges[JVYj.IdentityKey.Of(segment)];
                originalEdges.Set(edge, original);
                originalEdges.Set(arrangementGraph.n(edge), original);
            }

            XqXT removedEdges = graph.Cjb0();
            XqXT edgeOrder = arrangement.Cjb0();
            // edgeOrder records each arrangement edge's position in its source node's outgoing
            // order. These ranks later sort the layout adjacency.
            for (gqJh nodes = arrangement.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                int index = 0;
                for (fqJR edges = node.BApE(null); edges.vj5N(); edges.fj57())
                {
                    edgeOrder.SetInt(edges.SjnK, index++);
                }

                object point = arrangementPoints.Get(node);
                rAp6 layoutNode = (rAp6) nodesAtPoint[point];
                // At a node centre, an outgoing piece must be either the first segment of an edge
                // leaving this node or the last of one entering it. Anything else means the edge
                // runs through or touches a foreign centre, and that edge is dropped.
                if (layoutNode != null)
                {
                    for (fqJR edges = node.BApE(null); edges.vj5N(); edges.fj57())
                    {
                        mappedNodes.Set(node, layoutNode);
                        zaldaNia.Algorithms.Edge edge = edges.SjnK;
                        object segment = arrangementSegments.Get(edge);
                        zaldaNia.Algorithms.Edge original = (zaldaNia.Algorithms.Edge) originalEdges.Get(edge);
                        Lqf3 route = (Lqf3) edgeRoutes.Get(original);
                        object firstSegment = route[0];
                        object lastSegment = route[route.Count - 1];
                        bool startsHere = original.Source == layoutNode && segment == firstSegment;
                        bool endsHere = original.Target == layoutNode && segment == lastSegment;
                        if (!startsHere && !endsHere)
                        {
                            removedEdges.SetBool(original, true);
                        }
                    }
                }
                else
                {
                    // Any other point must be a clean meeting. With 2 outgoing and 2 incoming
                    // pieces, both of each must belong to one edge. With 4 and 4, the outgoing
                    // pieces must alternate between two different edges, as in A, B, A, B. A, A,
                    // B, B, or any other degree, drops every edge at the point.
                    bool consistent = true;
                    zaldaNia.Algorithms.Edge[] outEdges = new zaldaNia.Algorithms.Edge[node.XApW()];
                    zaldaNia.Algorithms.Edge[] inEdges = new zaldaNia.Algorithms.Edge[node.YAp5()];
                    int outCount = 0;
                    for (fqJR edges = node.BApE(null); edges.vj5N(); edges.fj57())
                    {
                        outEdges[outCount++] = edges.SjnK;
                    }
                    int inCount = 0;
                    for (fqJR edges = node.mApB(null); edges.vj5N(); edges.fj57())
                    {
                        inEdges[inCount++] = edges.SjnK;
                    }

                    if (node.XApW() == 2 && node.YAp5() == 2)
                    {
                        consistent = originalEdges.Get(outEdges[0]) == originalEdges.Get(outEdges[1])
                                     && originalEdges.Get(inEdges[0]) == originalEdges.Get(inEdges[1]);
                    }
                    else if (node.XApW() == 4 && node.YAp5() == 4)
                    {
                        consistent = originalEdges.Get(outEdges[0]) == originalEdges.Get(outEdges[2])
                                     && originalEdges.Get(outEdges[1]) == originalEdges.Get(outEdges[3])
                                     && originalEdges.Get(outEdges[0]) != originalEdges.Get(outEdges[1]);
                    }
                    else
                    {
                        for (fqJR edges = node.BApE(null); edges.vj5N(); edges.fj57())
                        {
                            zaldaNia.Algorithms.Edge original = (zaldaNia.Algorithms.Edge) originalEdges.Get(edges.SjnK);
                            removedEdges.SetBool(original, true);
                        }
                    }

                    if (!consistent)
                    {
                        for (fqJR edges = node.BApE(null); edges.vj5N(); edges.fj57())
                        {
                            zaldaNia.Algorithms.Edge original = (zaldaNia.Algorithms.Edge) originalEdges.Get(edges.SjnK);
                            removedEdges.SetBool(original, true);
                        }
                    }
                }
            }

            // Repeat until nothing changes. A non-centre point left with a count of kept pieces
            // other than 2 or 4 drops all its edges and is deleted, which can change other points'
            // counts. E.g. a crossing of A and B where A was dropped elsewhere falls to 2 and
            // stays.
            bool changed = true;
            while (changed)
            {
                changed = false;
                for (gqJh nodes = arrangement.Vjbm(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    if (mappedNodes.Get(node) != null)
                    {
                        continue;
                    }
                    int degree = 0;
                    for (fqJR edges = node.BApE(null); edges.vj5N(); edges.fj57())
                    {
                        zaldaNia.Algorithms.Edge original = (zaldaNia.Algorithms.Edge) originalEdges.Get(edges.SjnK);
                        if (!removedEdges.GetBool(original))
                        {
                            degree++;
                        }
                    }
                    if (degree != 4 && degree != 2)
                    {
                        for (fqJR edges = node.BApE(null); edges.vj5N(); edges.fj57())
                        {
                            zaldaNia.Algorithms.Edge original = (zaldaNia.Algorithms.Edge) originalEdges.Get(edges.SjnK);
                            removedEdges.SetBool(original, true);
                        }
                        arrangement.ejbq(node);
                        changed = true;
                    }
                }
            }

            // Pieces of dropped edges leave the arrangement.
            for (fqJR edges = arrangement.Cjbp(); edges.vj5N(); edges.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                if (removedEdges.GetBool(originalEdges.Get(edge)))
                {
                    arrangement.kjbl(edge);
                }
            }

            // Each surviving non-centre point becomes a zero-size dummy node at that point. One
            // with 4 remaining outgoing pieces is passed to planarGraph.e, one with 2 to
            // planarGraph.f.
            for (gqJh nodes = arrangement.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                if (mappedNodes.Get(node) != null)
                {
                    continue;
                }
                rAp6 dummy = graph.tjbA();
                graph.Mjem(dummy, 0.0, 0.0);
                nodePoints.Set(dummy, arrangementPoints.Get(node));
                graph.djKu(dummy, geometry.Jj5S((kVu8) arrangementPoints.Get(node)));
                mappedNodes.Set(node, dummy);
                if (node.XApW() == 4)
                {
                    planarGraph.e(dummy);
                }
                else if (node.XApW() == 2)
                {
                    planarGraph.f(dummy);
                }
            }

            // After cjdR, the first face whose hVu4 test on its corner points returns 0 is passed
            // to d. If none qualifies but faces exist, the first face is used.
            arrangementGraph.cjdR();
            FVuA faces = arrangementGraph.Kj26();
            while (faces.vj5N())
            {
                VVY4 face = faces.eu();
                qqOh facePoints = new qqOh();
                for (fqJR edges = face.b(); edges.vj5N(); edges.fj57())
                {
                    facePoints.Add(arrangementPoints.Get(edges.SjnK.Source));
                }
                if (new hVu4((kVu8[]) facePoints.fqOd(new kVu8[0]), true, geometry).a() == 0)
                {
                    arrangementGraph.d(face);
                    break;
                }
                faces.fj57();
            }
            if (arrangementGraph.l() == null && arrangementGraph.GjMK() > 0)
            {
                arrangementGraph.d(arrangementGraph.Kj26().eu());
            }

            // Dropped layout edges are detached and handed back through hiddenEdges.
            for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                if (removedEdges.GetBool(edge))
                {
                    hiddenEdges.Add(edge);
                    graph.xjbP(edge);
                }
            }

            graph.Fjbv(removedEdges);
            XqXT arrangementEdges = graph.Cjb0();
            XqXT edgeRanks = graph.Cjb0();
            XqXT layoutEdges = arrangement.Cjb0();
            // First pass, skipping pieces for which Sj52 holds. A piece between two nodes that
            // pass BjeZ reuses its layout edge; any other piece gets a new layout edge. Both
            // mappings and the rank are filled in.
            for (fqJR edges = arrangement.Cjbp(); edges.vj5N(); edges.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                rAp6 source = (rAp6) mappedNodes.Get(edge.Source);
                rAp6 target = (rAp6) mappedNodes.Get(edge.Target);
                if (arrangementGraph.Sj52(edge))
                {
                    continue;
                }
                zaldaNia.Algorithms.Edge layoutEdge;
                if (planarGraph.BjeZ(source) && planarGraph.BjeZ(target))
                {
                    layoutEdge = (zaldaNia.Algorithms.Edge) originalEdges.Get(edge);
                }
                else
                {
                    layoutEdge = graph.fjbV(source, target);
                }
                arrangementEdges.Set(layoutEdge, edge);
                layoutEdges.Set(edge, layoutEdge);
                edgeRanks.SetInt(layoutEdge, edgeOrder.GetInt(edge));
            }

            // Second pass for Sj52 pieces. Each gets a new layout edge, registered with rj5e and
            // paired through c with the layout edge of its partner piece. That partner edge exists
            // only because the first pass ran before.
            for (fqJR edges = arrangement.Cjbp(); edges.vj5N(); edges.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                rAp6 source = (rAp6) mappedNodes.Get(edge.Source);
                rAp6 target = (rAp6) mappedNodes.Get(edge.Target);
                if (!arrangementGraph.Sj52(edge))
                {
                    continue;
                }
                zaldaNia.Algorithms.Edge layoutEdge = graph.fjbV(source, target);
                planarGraph.rj5e(layoutEdge);
                planarGraph.c(layoutEdge, (zaldaNia.Algorithms.Edge) layoutEdges.Get(arrangementGraph.n(edge)));
                arrangementEdges.Set(layoutEdge, edge);
                layoutEdges.Set(edge, layoutEdge);
                edgeRanks.SetInt(layoutEdge, edgeOrder.GetInt(edge));
            }

            // Layout edges with no piece, such as originals now split into dummy chains, are
            // detached. They are not added to hiddenEdges, so the restore at the end leaves them
            // out.
            for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                if (arrangementEdges.Get(edge) == null)
                {
                    graph.xjbP(edge);
                }
            }

            // From each BjeZ node, each non-Sj52 edge leading to a node that fails BjeZ is
            // followed through such nodes. At every step the outgoing edge mapping to the same
            // original is taken, until a BjeZ node is reached. The chain is then tied to the
            // original in planarGraph.
            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                if (!planarGraph.BjeZ(node))
                {
                    continue;
                }
                for (fqJR edges = node.BApE(null); edges.vj5N(); edges.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    if (planarGraph.Sj52(edge) || planarGraph.BjeZ(edge.Target))
                    {
                        continue;
                    }
                    Phhn chain = new Phhn();
                    zaldaNia.Algorithms.Edge original = (zaldaNia.Algorithms.Edge) originalEdges.Get(arrangementEdges.Get(edge));
                    while (!planarGraph.BjeZ(edge.Target))
                    {
                        rAp6 target = edge.Target;
                        chain.Add(edge);
                        for (fqJR next = target.BApE(null); next.vj5N(); next.fj57())
                        {
                            edge = next.SjnK;
                            if (originalEdges.Get(arrangementEdges.Get(edge)) == original)
                            {
                                break;
                            }
                        }
                    }
                    chain.Add(edge);
                    planarGraph.a(original, chain.QhhI());
                    planarGraph.a(original, chain, default(EVuh));
                }
            }

            // Sorting each node's edges by rank copies the arrangement's cyclic order into the
            // graph.
            IComparer<object> rankComparer = new JVYj.RankComparer(edgeRanks);
            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                nodes.qjnJ.RApk(rankComparer);
            }

            // Carry the chosen face over: recompute faces, then pass d the face of the layout edge
            // that matches the chosen face's first edge.
            if (arrangementGraph.l() != null)
            {
                planarGraph.cjdR();
                zaldaNia.Algorithms.Edge outerEdge = arrangementGraph.l().b().SjnK;
                planarGraph.d(planarGraph.cjdR((zaldaNia.Algorithms.Edge) layoutEdges.Get(outerEdge)));
            }

            // Dummies along an edge that lie inside its start node's enlarged box are folded away
            // one after another. The edge returned by j continues the walk, turned by n when
            // needed so it still leaves the node. The dummy's point becomes the source port, and
            // the source port of the dummy's other edge becomes the target port.
            if (adjustPorts)
            {
                for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    if (!planarGraph.BjeZ(node))
                    {
                        continue;
                    }
                    // The list is copied because j changes the node's edges during the walk.
                    Phhn nodeEdgeList = new Phhn(node.BApE(null));
                    for (fqJR edges = nodeEdgeList.thhs(); edges.vj5N(); edges.fj57())
                    {
                        zaldaNia.Algorithms.Edge edge = edges.SjnK;
                        fhpl sourcePort = null;
                        fhpl targetPort = null;
                        kVu8[] corners = (kVu8[]) nodeCorners.Get(node);
                        while (planarGraph.Vjew(edge.Target))
                        {
                            rAp6 bend = edge.Target;
                            kVu8 bendPoint = (kVu8) nodePoints.Get(bend);
                            // The walk stops at the first dummy outside the node's enlarged box.
                            if (!geometry.Ej5L(corners, bendPoint))
                            {
                                break;
                            }
                            // other is whichever of the dummy's two edges is not the one just
                            // walked.
                            zaldaNia.Algorithms.Edge other = edge == bend.CApn ? bend.LAp8 : bend.CApn;
                            targetPort = graph.ajbS(other);
                            edge = planarGraph.j(bend);
                            if (edge.Source != node)
                            {
                                edge = planarGraph.n(edge);
                            }
                            sourcePort = geometry.Jj5S(bendPoint);
                        }

                        // Ports are written on the edge and mirrored on its partner: the source
                        // port of one is the target port of the other.
                        if (sourcePort != null)
                        {
                            graph.Ija7(edge, sourcePort);
                            graph.djak(planarGraph.n(edge), sourcePort);
                        }
                        if (targetPort != null)
                        {
                            graph.djak(edge, targetPort);
                            graph.Ija7(planarGraph.n(edge), targetPort);
                        }
                    }
                }
            }
            else
            {
                // Without port adjustment, j is applied to every node for which Vjew holds, with
                // no port changes.
                for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    if (planarGraph.Vjew(node))
                    {
                        planarGraph.j(node);
                    }
                }
            }

            // Release the temporary maps. Set-aside nodes and edges are restored before the
            // graph's edge maps are released. The edges are then detached again, so Mj5v receives
            // hiddenEdges still detached for re-insertion.
            arrangement.Djb6(arrangementPoints);
            arrangement.Djb6(mappedNodes);
            arrangement.Fjbv(arrangementSegments);
            arrangement.Fjbv(originalEdges);
            arrangement.Fjbv(edgeOrder);
            arrangement.Fjbv(layoutEdges);
            graph.Djb6(nodePoints);
            graph.Djb6(nodeCorners);
            for (gqJh nodes = hiddenNodes.iqsw(); nodes.vj5N(); nodes.fj57())
            {
                graph.Ajbj(nodes.qjnJ);
            }
            for (fqJR edges = hiddenEdges.thhs(); edges.vj5N(); edges.fj57())
            {
                graph.Ajbj(edges.SjnK);
            }
            graph.Fjbv(edgeRoutes);
            graph.Fjbv(edgeRanks);
            graph.Fjbv(arrangementEdges);
            for (fqJR edges = hiddenEdges.thhs(); edges.vj5N(); edges.fj57())
            {
                graph.xjbP(edges.SjnK);
            }
            arrangementGraph.Yj5E();
        }

        /// <summary>
        /// Calls f() and then Yj5E() on planarGraph; planarGraph must already be set.
        /// </summary>
        public virtual void qj5B()
        {
            planarGraph.f();
            planarGraph.Yj5E();
        }

        /// <summary>
        /// Every coordinate becomes a point through geometry.nj5I; nodesAtPoint and the route
        /// deduplication compare these converted points.
        /// </summary>
        private static kVu8 ToPoint(double x, double y, cVuL geometry)
        {
            return geometry.nj5I(x, y);
        }

        public JVYj()
        {
        }

        /// <summary>
        /// Dictionary key that matches only the very same wrapped object, whatever Equals that
        /// object defines. The hash comes from the object's own GetHashCode, and reference-equal
        /// objects always share it.
        /// </summary>
        private class IdentityKey
        {
            private readonly object value;
            private IdentityKey(object c)
            {
                value = c;
            }

            public static JVYj.IdentityKey Of(object A_0)
            {
                return new JVYj.IdentityKey(A_0);
            }

            public override bool Equals(object c)
            {
                if (this == c)
                {
                    return true;
                }

                if (c == null || GetType() != c.GetType())
                {
                    return false;
                }

                IdentityKey other = (IdentityKey) c;
                if (value == other.value)
                {
                    return true;
                }

                return false;
            }

            public override int GetHashCode()
            {
                return value.GetHashCode();
            }
        }

        /// <summary>
        /// Edits port and bend coordinates on the layout before EmbedFromLayout reads them:
        /// MovePortsOffCorners first, then DistributePorts. spacing caps how far the edges sharing
        /// one port are spread.
        /// </summary>
        private class PortAdjuster
        {
            private LqyC graph;
            private cVuL geometry;
            private double spacing;

            internal PortAdjuster(LqyC d, cVuL e, double f)
            {
                graph = d;
                geometry = e;
                spacing = f;
            }

            /// <summary>
            /// For each port point shared by two or more edges, the edges are sorted with
            /// EdgeComparer and spread along the port's side. The span is min(spacing, box width
            /// for top or bottom, box height for right or left).
            /// </summary>
            internal virtual void DistributePorts()
            {
                IIterator entries = mqf8.a<object, object>(this.GetEdgesByPort());
                while (entries.HasNext())
                {
                    YqwA entry = (YqwA) entries.Next();
                    fhpl port = (fhpl) entry.rz();
                    Phhn edges = (Phhn) entry.r0();
                    if (edges.Count < 2)
                        continue;
                    zaldaNia.Algorithms.Edge first = edges.thhs().SjnK;
                    // The node is the first edge's source if its source port is this point, else
                    // its target.
                    rAp6 node = graph.ajbS(first).Equals(port) ? first.Source : first.Target;
                    eAYX box = graph.yj2l(node);
                    int side = GetSide(box, port);
                    edges.iqOg(new EdgeComparer(this, port, side));
                    double span = System.Math.Min(spacing, side < 2 ? box.Aj2A : box.Vj2V);
                    // Even spacing; e.g. 3 edges with span 1 give step 0.5. The group has at least
                    // two edges, so the divisor is never zero.
                    double step = span / (edges.Count - 1);
                    int straightIndex = IndexOfEdgeWithoutBends(graph, edges);
                    // The start offset keeps the first bend-free edge in place. With none, 3 edges
                    // get -0.5, 0, 0.5; with the bend-free edge at index 2 they get -1, -0.5, 0.
                    double offset = straightIndex < 0 ? -span / 2.0 : -straightIndex * step;
                    for (fqJR cursor = edges.thhs(); cursor.vj5N(); cursor.fj57())
                    {
                        zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                        int bendIndex = -1;
                        bool atSource = edge.Source.Equals(node);
                        fhpl oldPort = atSource ? graph.ajbS(edge) : graph.wjaN(edge);
                        fhpl newPort = Shift(side, offset, oldPort);
                        int bendCount = graph.Pj2h(edge).Jjep();
                        if (atSource)
                        {
                            if (bendCount > 0)
                            {
                                bendIndex = 0;
                            }

                            graph.Ija7(edge, newPort);
                        }
                        else
                        {
                            if (bendCount > 0)
                            {
                                bendIndex = bendCount - 1;
                            }

                            graph.djak(edge, newPort);
                        }

                        // The bend next to the moved port is shifted by the same offset along the
                        // side, so the first segment keeps its direction.
                        if (bendIndex != -1)
                        {
                            fhpl bend = graph.Pj2h(edge).kje9(bendIndex);
                            bend = Shift(side, offset, bend);
                            graph.Pj2h(edge).YjeU(bendIndex, bend.X, bend.Y);
                        }

                        offset += step;
                    }
                }
            }

            /// <summary>
            /// Index of the first edge in the list without bends, or -1 if all have bends.
            /// </summary>
            private static int IndexOfEdgeWithoutBends(LqyC graph, Phhn edges)
            {
                int index = 0;
                fqJR cursor = edges.thhs();
                while (cursor.vj5N())
                {
                    if (graph.Pj2h(cursor.SjnK).Jjep() == 0)
                    {
                        return index;
                    }

                    cursor.fj57();
                    index++;
                }

                return -1;
            }

            /// <summary>
            /// Moves a point along a side: top (0) adds the offset to x, bottom (1) subtracts it,
            /// right (2) adds it to y, left (4) subtracts it. GetSide never returns 3; that value,
            /// like any other, throws.
            /// </summary>
            private static fhpl Shift(int side, double offset, fhpl point)
            {
                switch (side)
                {
                    case 0:
                        return new fhpl(point.rhp3 + offset, point.LhpO);
                    case 1:
                        return new fhpl(point.rhp3 - offset, point.LhpO);
                    case 2:
                        return new fhpl(point.rhp3, point.LhpO + offset);
                    case 4:
                        return new fhpl(point.rhp3, point.LhpO - offset);
                    default:
                        throw new ArgumentException("Illegal value for pos: " + side);
                }
            }

            /// <summary>
            /// Orders two edges at a shared port by the direction to their next point: slopes for
            /// top or bottom, CompareDirections for the other sides. On a tie CompareTurns decides.
            /// When it returns ±2, squared first-leg lengths decide, with the arguments to
            /// aA0I.uA6H swapped between -2 and 2.
            /// </summary>
            private int CompareEdges(zaldaNia.Algorithms.Edge first, zaldaNia.Algorithms.Edge second, fhpl port, int side)
            {
                bool firstAtSource = graph.ajbS(first).Equals(port);
                bool secondAtSource = graph.ajbS(second).Equals(port);
                // Fhp9 gives the full path including both ports, so index 1 or Length-2 is the
                // point right after the port.
                fhpl[] firstPoints = graph.hja6(first).Fhp9();
                fhpl[] secondPoints = graph.hja6(second).Fhp9();
                fhpl firstNext;
                if (firstAtSource)
                {
                    firstNext = firstPoints[1];
                }
                else
                {
                    firstNext = firstPoints[firstPoints.Length - 2];
                }

                fhpl secondNext;
                if (secondAtSource)
                {
                    secondNext = secondPoints[1];
                }
                else
                {
                    secondNext = secondPoints[secondPoints.Length - 2];
                }

                double dx1 = firstNext.X - port.X;
                double dy1 = firstNext.Y - port.Y;
                double dx2 = secondNext.X - port.X;
                double dy2 = secondNext.Y - port.Y;
                int result;
                if (side == 0 || side == 1)
                {
                    result = CompareSlopes(dx1, dy1, dx2, dy2);
                }
                else
                {
                    result = CompareDirections(side, dx1, dy1, dx2, dy2);
                }

                if (result != 0)
                {
                    return result;
                }

                kVu8[] firstSegment = this.GetEndSegment(firstAtSource, firstPoints);
                kVu8[] secondSegment = this.GetEndSegment(secondAtSource, secondPoints);
                int turn = this.CompareTurns(firstSegment, secondSegment);
                if (turn <= -2 || turn >= 2)
                {
                    return CompareLengths(dx1, dy1, dx2, dy2, turn == -2);
                }

                return turn;
            }

            /// <summary>
            /// Compares the squared lengths of the two first legs; A_4 chooses which one goes first
            /// into aA0I.uA6H, so the two settings give mirrored results.
            /// </summary>
            private static int CompareLengths(double A_0, double A_1, double A_2, double A_3, bool A_4)
            {
                if (A_4)
                {
                    return aA0I.uA6H(A_0 * A_0 + A_1 * A_1, A_2 * A_2 + A_3 * A_3);
                }

                return aA0I.uA6H(A_2 * A_2 + A_3 * A_3, A_0 * A_0 + A_1 * A_1);
            }

            /// <summary>
            /// Compares dy/dx slopes. Two vertical directions tie. A vertical first direction gives
            /// 1 against a positive second slope and -1 otherwise; a vertical second gives -1
            /// against a positive first slope and 1 otherwise. Slopes with the same sign, or a
            /// zero, go to aA0I.uA6H. With opposite signs the negative slope sorts after; e.g.
            /// slopes -1 and 3 return 1.
            /// </summary>
            private static int CompareSlopes(double A_0, double A_1, double A_2, double A_3)
            {
                if (A_0 == 0.0 && A_2 == 0.0)
                {
                    return 0;
                }

                if (A_0 == 0.0)
                {
                    if (A_3 / A_2 > 0.0)
                    {
                        return 1;
                    }

                    return -1;
                }

                if (A_2 == 0.0)
                {
                    if (A_1 / A_0 > 0.0)
                    {
                        return -1;
                    }

                    return 1;
                }

                double slope = A_1 / A_0;
                double slope2 = A_3 / A_2;
                if (slope * slope2 >= 0.0)
                {
                    return aA0I.uA6H(slope, slope2);
                }

                if (slope < 0.0)
                {
                    return 1;
                }

                return -1;
            }

            /// <summary>
            /// sign is 1 for the left side (4), else -1. Two vertical directions tie when their dy
            /// share a sign or one is zero; otherwise dy1's sign times sign decides. A single
            /// vertical direction returns ±sign by the sign of its own dy. Otherwise the dy/dx
            /// ratios go to aA0I.uA6H.
            /// </summary>
            private static int CompareDirections(int A_0, double A_1, double A_2, double A_3, double A_4)
            {
                int sign = ((A_0 != 4) ? (-1) : 1);
                if (A_1 == 0.0 && A_3 == 0.0)
                {
                    if (A_2 * A_4 >= 0.0)
                    {
                        return 0;
                    }

                    return (A_2 < 0.0 ? -1 : 1) * sign;
                }

                if (A_1 == 0.0)
                {
                    if (A_2 < 0.0)
                    {
                        return -sign;
                    }

                    return sign;
                }

                if (A_3 == 0.0)
                {
                    if (A_4 < 0.0)
                    {
                        return -sign;
                    }

                    return sign;
                }

                return aA0I.uA6H(A_2 / A_1, A_4 / A_3);
            }

            /// <summary>
            /// Works on the 2- or 3-point end pieces from GetEndSegment; a 2-point piece has no
            /// turn. ±1 orders by the vj5w or nj5Z test on the 3-point pieces. -2 means both pass
            /// vj5w; 2 means the first fails vj5w while the second passes nj5Z. CompareEdges
            /// settles both of these by length.
            /// </summary>
            private int CompareTurns(kVu8[] A_0, kVu8[] A_1)
            {
                if (A_0.Length < 3 && A_1.Length < 3)
                {
                    return 0;
                }

                if (A_0.Length < 3)
                {
                    if (geometry.nj5Z(A_1[0], A_1[1], A_1[2]))
                    {
                        return -1;
                    }

                    return 1;
                }

                if (A_1.Length < 3)
                {
                    if (geometry.vj5w(A_0[0], A_0[1], A_0[2]))
                    {
                        return -1;
                    }

                    return 1;
                }

                if (geometry.vj5w(A_0[0], A_0[1], A_0[2]))
                {
                    if (geometry.vj5w(A_1[0], A_1[1], A_1[2]))
                    {
                        return -2;
                    }

                    return -1;
                }

                if (geometry.nj5Z(A_1[0], A_1[1], A_1[2]))
                {
                    return 2;
                }

                return 1;
            }

            /// <summary>
            /// Returns up to three path points from the port end, port first, each converted
            /// through geometry.fj58; only two when the path has just two points.
            /// </summary>
            private kVu8[] GetEndSegment(bool A_0, fhpl[] A_1)
            {
                if (A_0)
                {
                    if (A_1.Length > 2)
                    {
                        return new kVu8[3]
                        {
                            geometry.fj58(A_1[0]),
                            geometry.fj58(A_1[1]),
                            geometry.fj58(A_1[2])
                        };
                    }

                    return new kVu8[2]
                    {
                        geometry.fj58(A_1[0]),
                        geometry.fj58(A_1[1])
                    };
                }

                if (A_1.Length > 2)
                {
                    return new kVu8[3]
                    {
                        geometry.fj58(A_1[A_1.Length - 1]),
                        geometry.fj58(A_1[A_1.Length - 2]),
                        geometry.fj58(A_1[A_1.Length - 3])
                    };
                }

                return new kVu8[2]
                {
                    geometry.fj58(A_1[A_1.Length - 1]),
                    geometry.fj58(A_1[A_1.Length - 2])
                };
            }

            /// <summary>
            /// Side codes: 0 top, 2 right, 1 bottom, 4 left. Exact hits are tested in that order,
            /// so a corner on the top counts as top. Otherwise the nearest side wins, with ties
            /// going to the earlier one. E.g. box (0,0,10,10) and point (3,9) lie 9 from the top, 7
            /// from the right, 1 from the bottom and 3 from the left, giving 1.
            /// </summary>
            private static int GetSide(eAYX A_0, fhpl A_1)
            {
                double left = A_0.X;
                double right = A_0.X + A_0.Aj2A;
                double top = A_0.Y;
                double bottom = A_0.Y + A_0.Vj2V;
                int side;
                if (A_1.Y == top)
                {
                    return 0;
                }

                if (A_1.X == right)
                {
                    return 2;
                }

                if (A_1.Y == bottom)
                {
                    return 1;
                }

                if (A_1.X == left)
                {
                    return 4;
                }

                side = 0;
                double distance = System.Math.Abs(top - A_1.Y);
                double rightDistance = System.Math.Abs(right - A_1.X);
                if (rightDistance < distance)
                {
                    side = 2;
                    distance = rightDistance;
                }

                double bottomDistance = System.Math.Abs(bottom - A_1.Y);
                if (bottomDistance < distance)
                {
                    side = 1;
                    distance = bottomDistance;
                }

                double leftDistance = System.Math.Abs(left - A_1.X);
                if (leftDistance < distance)
                {
                    side = 4;
                }

                return side;
            }

            /// <summary>
            /// Maps each port point to the edges that start or end there, so every edge is listed
            /// under both of its ports. DistributePorts only acts on lists with two or more edges.
            /// </summary>
            private IDictionary<object, object> GetEdgesByPort()
            {
                IDictionary<object, object> dictionary = new Bqwq();
                fqJR cursor = graph.Cjbp();
                while (cursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                    fhpl key = graph.ajbS(edge);
                    fhpl key2 = graph.wjaN(edge);
                    Phhn sourceEdges = (Phhn) dictionary[key];
                    if (sourceEdges == null)
                    {
                        sourceEdges = new Phhn();
                        dictionary[key] = sourceEdges;
                    }

                    Phhn targetEdges = (Phhn) dictionary[key2];
                    if (targetEdges == null)
                    {
                        targetEdges = new Phhn();
                        dictionary[key2] = targetEdges;
                    }

                    sourceEdges.Add(edge);
                    targetEdges.Add(edge);
                    cursor.fj57();
                }

                return dictionary;
            }

            /// <summary>
            /// Applies the per-node corner move to every node of the graph.
            /// </summary>
            internal virtual void MovePortsOffCorners()
            {
                gqJh nodes = graph.Vjbm();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    this.MovePortsOffCorners(node);
                    nodes.fj57();
                }
            }

            /// <summary>
            /// Moves each port lying exactly on a corner of the node's box by 0.1 along one of the
            /// two sides meeting there, chosen by the direction to the path's next point. y grows
            /// towards the bottom. E.g. a port on the top-left corner at (10,5) with next point
            /// (10,20) has direction (0,15), so it moves down to (10,5.1).
            /// </summary>
            private void MovePortsOffCorners(rAp6 A_0)
            {
                double offset = 0.1;
                fhpl[] corners = GetCorners(graph.yj2l(A_0));
                fqJR cursor = A_0.QApv();
                while (cursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                    bool atSource = edge.Source.Equals(A_0);
                    fhpl[] points = graph.hja6(edge).Fhp9();
                    fhpl port;
                    if (atSource)
                    {
                        port = points[0];
                    }
                    else
                    {
                        port = points[points.Length - 1];
                    }

                    fhpl next;
                    if (atSource)
                    {
                        next = points[1];
                    }
                    else
                    {
                        next = points[points.Length - 2];
                    }

                    fhpl direction = new fhpl(next.X - port.X, next.Y - port.Y);
                    // Corner indices follow GetCorners; a port not on a corner gets -1 and is left
                    // unchanged.
                    switch (IndexOf(corners, port))
                    {
                        case 0:
                            if (direction.Y >= 0.0 || (direction.X < 0.0 && direction.X < direction.Y))
                            {
                                SetPort(graph, edge, atSource, new fhpl(port.X, port.Y + offset));
                            }
                            else
                            {
                                SetPort(graph, edge, atSource, new fhpl(port.X + offset, port.Y));
                            }

                            break;
                        case 1:
                            if (direction.Y >= 0.0 || (direction.X > 0.0 && direction.X > -direction.Y))
                            {
                                SetPort(graph, edge, atSource, new fhpl(port.X, port.Y + offset));
                            }
                            else
                            {
                                SetPort(graph, edge, atSource, new fhpl(port.X - offset, port.Y));
                            }

                            break;
                        case 2:
                            if (direction.Y <= 0.0 || (direction.X > 0.0 && direction.X > direction.Y))
                            {
                                SetPort(graph, edge, atSource, new fhpl(port.X, port.Y - offset));
                            }
                            else
                            {
                                SetPort(graph, edge, atSource, new fhpl(port.X - offset, port.Y));
                            }

                            break;
                        case 3:
                            if (direction.Y <= 0.0 || (direction.X < 0.0 && direction.X < -direction.Y))
                            {
                                SetPort(graph, edge, atSource, new fhpl(port.X, port.Y - offset));
                            }
                            else
                            {
                                SetPort(graph, edge, atSource, new fhpl(port.X + offset, port.Y));
                            }

                            break;
                    }

                    cursor.fj57();
                }
            }

            /// <summary>
            /// Ija7 writes the source port and djak the target port, matching the ajbS and wjaN
            /// reads elsewhere.
            /// </summary>
            private static void SetPort(LqyC A_0, zaldaNia.Algorithms.Edge A_1, bool A_2, fhpl A_3)
            {
                if (A_2)
                {
                    A_0.Ija7(A_1, A_3);
                }
                else
                {
                    A_0.djak(A_1, A_3);
                }
            }

            /// <summary>
            /// Index of the first corner equal to the point, or -1.
            /// </summary>
            private static int IndexOf(fhpl[] A_0, fhpl A_1)
            {
                for (int i = 0; i < A_0.Length; i++)
                {
                    if (A_0[i].Equals(A_1))
                    {
                        return i;
                    }
                }

                return -1;
            }

            /// <summary>
            /// Corners in order top-left, top-right, bottom-right, bottom-left, with bottom at Y
            /// plus Vj2V and right at X plus Aj2A.
            /// </summary>
            private static fhpl[] GetCorners(eAYX A_0)
            {
                double bottom = A_0.Y + A_0.Vj2V;
                double right = A_0.X + A_0.Aj2A;
                return new fhpl[4]
                {
                    new fhpl(A_0.X, A_0.Y),
                    new fhpl(right, A_0.Y),
                    new fhpl(right, bottom),
                    new fhpl(A_0.X, bottom)
                };
            }

            /// <summary>
            /// Binds one port and its side, so CompareEdges can serve as the IComparer that sorts
            /// that port's edge group.
            /// </summary>
            private sealed class EdgeComparer : IComparer<object>
            {
                private readonly fhpl port;
                private readonly int side;
                private readonly PortAdjuster owner;
                public EdgeComparer(PortAdjuster d, fhpl e, int f)
                {
                    owner = d;
                    port = e;
                    side = f;
                }

                public int Compare(object d, object e)
                {
                    return owner.CompareEdges((zaldaNia.Algorithms.Edge) d, (zaldaNia.Algorithms.Edge) e, port, side);
                }
            }
        }

        /// <summary>
        /// Orders edges by the integer rank stored in the given map, through aA0I.a.
        /// EmbedFromLayout fills that map with each arrangement edge's position in its node's
        /// outgoing order.
        /// </summary>
        internal class RankComparer : IComparer<object>
        {
            private XqXT ranks;
            internal RankComparer(XqXT c)
            {
                ranks = c;
            }

            public virtual int Compare(object c, object d)
            {
                return aA0I.a(ranks.GetInt(c), ranks.GetInt(d));
            }
        }
    }
}
