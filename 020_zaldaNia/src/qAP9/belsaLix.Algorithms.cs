/*
 * Computes shortest paths on a Graph whose nodes and edges carry integer indices (mApJ for nodes,
 * nAyb for edges) that address plain arrays. The array-based cores cover unit-step breadth-first
 * distances, relaxation in a topological order, Dijkstra with an optional heuristic, bidirectional
 * Dijkstra, round-based Bellman-Ford, all-pairs by reweighting, marking of shortest unweighted
 * paths, and a pair of disjoint paths. Each core fills node-indexed dist and pred arrays that the
 * caller passes in. The IDataProvider/NqCc overloads copy costs into arrays with GetEdgeCosts or
 * GetNodeCosts, call the core, and copy the results back per node through CopyToMap. Paths are
 * read out by walking pred edges back from the target with jhYM or FhY7. shYB and
 * FindDisjointPathPair change the graph temporarily and undo their changes before they return.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9 {
    public static class JhYG {
        /// <summary>
        /// Breadth-first distances from s where every edge counts as 1. A non-null pred entry marks
        /// a node as already discovered, so the first discovery fixes both its distance and its
        /// pred edge. On the path s-&gt;a-&gt;b the distances are 0, 1 and 2. Nodes that are never
        /// reached keep +infinity and a null pred.
        /// </summary>
        public static void Uniform([NotNull] Graph graph, [NotNull] rAp6 s, bool directed, [NotNull] double[] dist,
                                   [CanBeNull] zaldaNia.Algorithms.Edge[] pred = null)
        {
            // With no pred array given, a local one is used only for bookkeeping, and the caller
            // gets only dist back.
            if (pred == null) {
                pred = new zaldaNia.Algorithms.Edge[graph.qAm8()];
            }

            // Initialize
            var    vCount = graph.qAm8();
            // Capacity is one above the node count. Each node goes to list.b at most once, because
            // its pred entry is set in the same step and is checked before any insertion.
            pqnz list  = new pqnz(vCount + 1);
            for (int i = 0; i < vCount; i++)
            {
                dist[i]  = double.PositiveInfinity;
                pred[i] = null;
            }

            // Prime for BFS
            dist[s.mApJ()]  = 0;
            // s gets the placeholder graph.uApV so that the pred check skips it when a later edge
            // leads back to it, for example over an undirected edge.
            pred[s.mApJ()] = graph.uApV;
            list.b(s);
            rAp6 visNode;
            int visId;

            double nextDist;
            while (!list.g())
            {
                visNode  = (rAp6)list.c();
                // Every node first found from visNode gets visNode's distance plus one. Later
                // edges into an already discovered node are ignored and do not lower its value.
                nextDist = dist[visNode.mApJ()] + 1;
                for (zaldaNia.Algorithms.Edge out_edge = visNode.GApt; out_edge != null; out_edge = out_edge.gAyd)
                {
                    visId = out_edge.Target.mApJ();
                    // A non-null entry means the node is already discovered; this includes s
                    // through its placeholder.
                    if (pred[visId] != null) {
                        continue;
                    }

                    pred[visId]  = out_edge;
                    dist[visId] = nextDist;
                    list.b(out_edge.Target);
                }

                // In undirected mode, incoming edges are followed backwards, so the edge stored in
                // pred can have the discovered node as its Source rather than its Target.
                if (!directed) {
                    for (zaldaNia.Algorithms.Edge in_edge = visNode.CApn; in_edge != null; in_edge = in_edge.cAyg)
                    {
                        visId = in_edge.Source.mApJ();
                        if (pred[visId] != null) {
                            continue;
                        }

                        pred[visId]  = in_edge;
                        dist[visId] = nextDist;
                        list.b(in_edge.Source);
                    }
                }
            }

            // The placeholder is removed, so pred[s] ends up null just like an unreached node; s
            // is told apart only by its zero distance.
            pred[s.mApJ()] = null;  // Delete self-link
        }


        public static void Uniform([NotNull] Graph graph, [NotNull] rAp6 s, bool directed, [NotNull] NqCc dist,
                                   [NotNull] NqCc pred)
        {
            // Temporary arrays are indexed by mApJ; CopyToMap then writes one entry per graph node
            // into the maps.
            double[] distTemp = CreateDistArray(graph);
            zaldaNia.Algorithms.Edge[] predTemp = CreatePredArray(graph);
            Uniform(graph, s, directed, distTemp, predTemp);
            CopyToMap(graph, distTemp, dist);
            CopyToMap(graph, predTemp, pred);
        }


        // single source shortest paths on an acyclic graph, nodes are processed in topological order
        public static bool FhYP([NotNull] Graph graph, [NotNull] rAp6 s, [NotNull] double[] cost,
                                [NotNull] double[]                             dist,
                                [CanBeNull] zaldaNia.Algorithms.Edge[]             pred = null)
        {
            // Shortest paths by relaxing the nodes in topological order, which also works with
            // negative edge costs. pred doubles as the reachability flag, so nodes that cannot be
            // reached from s are skipped and keep +infinity.
            if (pred == null) {
                pred = new zaldaNia.Algorithms.Edge[graph.qAm8()];
            }

            var       vCount   = graph.qAm8();

            int[] orderCounter = new int[vCount];
            // When khjP.Bhjj returns false, the method returns false before writing to dist or
            // pred; ShY6 relies on this and falls back to the other algorithms.
            if (!khjP.Bhjj(graph, orderCounter)) {
                return false;
            }

            rAp6[] orderMap = new rAp6[vCount];
            gqJh    itrNode  = graph.Vjbm();
            while (itrNode.vj5N())
            {
                rAp6 node = itrNode.qjnJ;
                // Each node's number in orderCounter is used as its slot in orderMap, turning
                // node→position into position→node so the loop below walks the positions 0..n-1.
                orderMap[orderCounter[node.mApJ()]] = node;
                itrNode.fj57();
            }

            // ini output containers
            for (int i = 0; i < vCount; i++)
            {
                dist[i]  = double.PositiveInfinity;
                pred[i] = null;
            }

            dist[s.mApJ()]  = 0.0;
            pred[s.mApJ()] = graph.E == 0 ? null : graph.uApV;  // non NULL Pred[s] is positive indicator for reachability
            for (int counter = 0; counter < vCount; counter++)
            {
                rAp6 currentNode = orderMap[counter];
                int     nodeId      = currentNode.mApJ();

                // if the node is not reachable from s
                if (pred[nodeId] == null) {
                    // A node still unflagged when its turn comes cannot be reached from s, because
                    // every node that leads into it was handled earlier in the order.
                    continue;
                }

                var current_dist = dist[nodeId];
                for (zaldaNia.Algorithms.Edge e = currentNode.GApt; e != null; e = e.gAyd)
                {
                    int edge_id   = e.nAyb();
                    int target_id = e.Target.mApJ();
                    // An edge is taken when its target is seen for the first time or gets strictly
                    // cheaper. Example: s->a costs 2, s->b costs 5 and a->b costs 1, with order s,
                    // a, b. From s, a gets 2 and b gets 5; from a, b is lowered to 3 with pred
                    // a->b.
                    if (pred[target_id] == null || current_dist + cost[edge_id] < dist[target_id])
                    {
                        pred[target_id] = e;
                        dist[target_id] = current_dist + cost[edge_id];
                    }
                }
            }

            // The marker on s is cleared, so a read-out walk back along pred stops at s.
            pred[s.mApJ()] = null;
            return true;
        }


        public static bool EhYj([NotNull] Graph graph, [NotNull] rAp6 s, [NotNull] IDataProvider cost,
                                [NotNull] NqCc                                   dist,
                                [NotNull] NqCc                                   pred)
        {
            // Wrapper: edge costs are copied into an array indexed by edge id, the core runs on
            // arrays, and dist and pred are written back per node even when the core returned
            // false.
            double[] lengthTemp    = GetEdgeCosts(graph, cost);     // edge order length array
            double[] distTemp      = CreateDistArray(graph);        // node order dist array
            zaldaNia.Algorithms.Edge[] predTemp = CreatePredArray(graph);           // node order pred array

            bool r = FhYP(graph, s, lengthTemp, distTemp, predTemp);

            CopyToMap(graph, distTemp, dist);
            CopyToMap(graph, predTemp, pred);
            return r;
        }


        [NotNull]
        public static Phhn rhYY([NotNull] Graph graph, [NotNull] rAp6 s, [CanBeNull] rAp6 t, bool directed,
                                [NotNull] double[]                           cost, 
                                [CanBeNull] double[]                           heuristicCost)
        {
            // DijkstraCore fills both arrays; only the edge path survives this call.
            zaldaNia.Algorithms.Edge[]
                predList = new zaldaNia.Algorithms.Edge[graph.yAmf()];  // link list from destination to start
            var distance = new double[graph.yAmf()];  // distances between st and any other node
            var totalLength = DijkstraCore(graph, s, t, directed, cost, heuristicCost, distance,
                                        predList);

            // if distance is INF, there does not exist a shortest path between source and target
            if (totalLength != double.PositiveInfinity) {
                // A finite length comes only from DijkstraCore's early return at t, so a null t
                // always leads to the empty Phhn below. When t equals s the length is 0 and MhYN
                // yields an empty path, because pred[s] is null.
                return MhYN(s, t, predList);
            }

            return new Phhn();
        }


        [NotNull]
        public static Phhn IhYu([NotNull] Graph graph, [NotNull] rAp6 s, [CanBeNull] rAp6 t, bool directed,
                                [NotNull] IDataProvider cost, 
                                [NotNull] IDataProvider heuristicCost)
        {
            // Edge costs go into an array by edge id and heuristic values into an array by node
            // id, as rhYY expects.
            var DPLength  = GetEdgeCosts(graph,   cost);  // edge order length array
            var DPHuritic = GetNodeCosts(graph, heuristicCost);  // node order HeuristicCost array
            return rhYY(graph, s, t, directed, DPLength, DPHuritic);
        }


        public static double RhY3([NotNull] Graph graph, [NotNull] rAp6 s, [CanBeNull] rAp6 t, bool directed, [NotNull] double[] cost,
                                  [CanBeNull] double[]                             heuristicCost, 
                                  [NotNull] zaldaNia.Algorithms.Edge[]             pred)
        {
            // Distances to the nodes other than t are thrown away; the caller gets the length to t
            // and the filled pred array.
            var dist = new double[graph.yAmf()];
            return DijkstraCore(graph, s, t, directed, cost, heuristicCost, dist, pred);
        }


        public static double mhYO([NotNull] Graph graph, [NotNull] rAp6 s, [CanBeNull] rAp6 t, bool directed, [NotNull] IDataProvider cost,
                                  [NotNull] IDataProvider                                        heuristicCost, 
                                  [NotNull] NqCc                                        pred)
        {
            // The pred map is filled from the array even when t was not reached, so each node's
            // entry holds whatever the search left there.
            double[] lengthTemp    = GetEdgeCosts(graph,   cost);  // edge order length array
            double[] heuriCostTemp = GetNodeCosts(graph, heuristicCost);  // node order HeuristicCost array
            var       predTemp      = CreatePredArray(graph);            // node order pred array

            var shortestPath = RhY3(graph, s, t, directed, lengthTemp, heuriCostTemp,
                                            predTemp);

            CopyToMap(graph, predTemp, pred);
            return shortestPath;
        }


        // Dijkstra search with an optional heuristic (A*); stops when the target is settled
        private static double DijkstraCore(Graph graph, rAp6 s, rAp6 t, bool directed, double[] cost, double[] heuristicCost, 
                                           double[]                             dist, zaldaNia.Algorithms.Edge[]                             pred)
        {
            // The priority given with each node is its tentative distance plus heuristicCost for
            // that node, or plus 0 when there is no heuristic. dist always stores the pure
            // distance without the heuristic. s never gets a pred edge, so pred == null together
            // with the nextNode != s test means "not yet seen".
            var queue = new Xqs9(graph);

            var vCount = graph.qAm8();
            // With no nodes the method returns +infinity before the output arrays are touched.
            if (vCount == 0) {
                return double.PositiveInfinity;
            }

            for (var i = 0; i < vCount; i++)
            {
                pred[i] = null;
                dist[i] = double.PositiveInfinity;
            }

            dist[s.mApJ()] = 0.0;
            queue.a(s, 0.0);
            while (!queue.d())
            {
                var curNode = queue.a();
                // The method stops the first time t comes up as curNode and returns its distance;
                // other nodes may still hold values that are only tentative.
                if (t != null && t == curNode) {
                    return dist[curNode.mApJ()];
                }

                var curDist = dist[curNode.mApJ()];

                for (zaldaNia.Algorithms.Edge nextEdge = curNode.GApt; nextEdge != null; nextEdge = nextEdge.gAyd)
                {
                    var nextNode   = nextEdge.Target;
                    var nextNodeId = nextNode.mApJ();

                    // Example: curDist 3 and edge cost 2 give 5. With heuristic 4 at the neighbor,
                    // its priority is 9, while dist keeps 5.
                    var newReachableCost = curDist + cost[nextEdge.nAyb()];
                    // On first sight, dist, priority and pred are set together.
                    if (pred[nextNodeId] == null && nextNode != s) {  // never visited before
                        dist[nextNodeId] = newReachableCost;
                        var neighborRelax = heuristicCost != null ? heuristicCost[nextNodeId] : 0.0;
                        queue.a(nextNode, newReachableCost + neighborRelax);
                        pred[nextNodeId] = nextEdge;
                    }
                    else if (newReachableCost < dist[nextNodeId]) {
                        // A strictly cheaper route was found. Which of queue.b or queue.a gets the
                        // new priority depends on what queue.a(nextNode) reports; both calls get
                        // newReachableCost plus the heuristic.
                        dist[nextNodeId] = newReachableCost;
                        var neighborRelax = heuristicCost != null ? heuristicCost[nextNodeId] : 0.0;
                        if (queue.a(nextNode)) {
                            queue.b(nextNode, newReachableCost + neighborRelax);
                        }
                        else {
                            queue.a(nextNode, newReachableCost + neighborRelax);
                        }

                        pred[nextNodeId] = nextEdge;
                    }
                }

                // In directed mode only outgoing edges count.
                if (directed) {
                    continue;
                }

                // In undirected mode, incoming edges are walked from Target to Source at the same
                // cost, with the same first-sight and improvement rules as above.
                for (zaldaNia.Algorithms.Edge nextEdge = curNode.CApn; nextEdge != null; nextEdge = nextEdge.cAyg)
                {
                    var nextNode   = nextEdge.Source;
                    var nextNodeId = nextNode.mApJ();

                    var newReachableCost = curDist + cost[nextEdge.nAyb()];
                    if (pred[nextNodeId] == null && nextNode != s) {  // never visited before
                        dist[nextNodeId] = newReachableCost;
                        var neighborRelax = heuristicCost != null ? heuristicCost[nextNodeId] : 0.0;
                        queue.a(nextNode, newReachableCost + neighborRelax);
                        pred[nextNodeId] = nextEdge;
                    }
                    else if (newReachableCost < dist[nextNodeId]) {
                        dist[nextNodeId] = newReachableCost;
                        var neighborRelax = heuristicCost != null ? heuristicCost[nextNodeId] : 0.0;
                        if (queue.a(nextNode)) {
                            queue.b(nextNode, newReachableCost + neighborRelax);
                        }
                        else {
                            queue.a(nextNode, newReachableCost + neighborRelax);
                        }

                        pred[nextNodeId] = nextEdge;
                    }
                }
            }

            // Reached when t is null or is never taken out. dist and pred still hold the results
            // for every node that was reached.
            return double.PositiveInfinity;
        }


        public static void XhY1([NotNull] Graph graph, [NotNull] rAp6 s, bool directed, [NotNull] double[] cost,
                                [NotNull] double[]                             dist,
                                [CanBeNull] zaldaNia.Algorithms.Edge[]             pred = null)
        {
            // Passing a null target makes DijkstraCore search until nothing is left, so dist holds
            // distances to all reachable nodes; the returned value is ignored.
            if (pred == null) {
                pred = new zaldaNia.Algorithms.Edge[graph.qAm8()];
            }

            DijkstraCore(graph, s, null, directed, cost, null, dist, pred);
        }


        public static void xhYm([NotNull] Graph graph, [NotNull] rAp6 s, bool directed, [NotNull] IDataProvider cost,
                                [NotNull] NqCc                                  dist,
                                [NotNull] NqCc                                  pred)
        {
            // Edge costs are read once into an array by edge id, so the provider is not queried
            // during the search.
            var linkLength  = GetEdgeCosts(graph,   cost);  // load cost wrapper into plain array
            var distTemp   = CreateDistArray(graph);
            zaldaNia.Algorithms.Edge[] predTemp = CreatePredArray(graph);

            XhY1(graph, s, directed, linkLength, distTemp, predTemp);

            CopyToMap(graph, distTemp, dist);
            CopyToMap(graph, predTemp, pred);
        }


        public static double ShYp([NotNull] Graph graph, [NotNull] rAp6 s, [NotNull] rAp6 t, bool directed,
                                  [NotNull] double[]                            cost,
                                  [NotNull] zaldaNia.Algorithms.Edge[]            pred)
        {
            // Returns the s–t distance, or +infinity when the two searches never meet.
            return BidirectionalDijkstra(graph, s, t, directed, cost, pred);
        }


        [NotNull]
        public static Phhn uhY9([NotNull] Graph graph, [NotNull] rAp6 s, [NotNull] rAp6 t, bool directed,
                                [NotNull] double[]                           cost)
        {
            // The path is read from pred only when the searches met; otherwise an empty Phhn is
            // returned.
            zaldaNia.Algorithms.Edge[] predLink = new zaldaNia.Algorithms.Edge[graph.qAm8()];
            if (!double.IsPositiveInfinity(ShYp(graph, s, t, directed, cost, predLink))) {
                return MhYN(s, t, predLink);
            }

            return new Phhn();
        }


        [NotNull]
        public static Phhn FhYU([NotNull] Graph graph, [NotNull] rAp6 s, [NotNull] rAp6 t, bool directed,
                                [NotNull] IDataProvider                              cost)
        {
            // Costs are turned into an array by edge id before the array version runs.
            var lengthTemp = GetEdgeCosts(graph,   cost);
            return uhY9(graph, s, t, directed, lengthTemp);
        }


        public static double yhYF([NotNull] Graph graph, [NotNull] rAp6 s, [NotNull] rAp6 t, bool directed, [NotNull] IDataProvider cost,
                                  [NotNull] NqCc                                        pred)
        {
            // The pred map gets the stitched chain from the bidirectional search, or a null entry
            // at t when no path exists.
            var linkLength = GetEdgeCosts(graph, cost);
            var predTemp  = CreatePredArray(graph);

            var shortestPath = BidirectionalDijkstra(graph, s, t, directed, linkLength, predTemp);
            CopyToMap(graph, predTemp, pred);
            return shortestPath;
        }


        // searches from both ends alternately until the fronts meet at a cheapest common node
        private static double BidirectionalDijkstra(Graph graph, rAp6 s, rAp6 t, bool directed,
                                                    double[] cost,
                                                    zaldaNia.Algorithms.Edge[] pred)
        {
            // Row 0 of distance and link belongs to the search from s, row 1 to the search from t.
            // Each row is indexed by node id, and link[i][v] holds the edge through which side i
            // last improved v.
            var directions = new rAp6[2];
            directions[0] = s;
            directions[1] = t;
            double[][]     distance      = (double[][]) gqw7.a(typeof(double), 2, graph.qAm8());
            zaldaNia.Algorithms.Edge[][] link          = (zaldaNia.Algorithms.Edge[][]) gqw7.a(typeof(zaldaNia.Algorithms.Edge), 2, graph.qAm8());
            Xqs9[]  priorityPairs = new Xqs9[2] { new Xqs9(graph), new Xqs9(graph) };  // PQ for either direction

            priorityPairs[0].a(directions[0], 0);
            priorityPairs[1].a(directions[1], 0);

            // When s equals t, no meeting has to be recorded: firstMeeting starts false and
            // minAllDistance stays 0, which is the distance sum of s itself.
            var firstMeeting   = s != t;
            var minAllDistance = 0.0;

            // Each pass of the outer loop handles one node from each side whose queue is still in
            // use; side i is skipped once priorityPairs[i].d() is true.
            while (!priorityPairs[0].d() || !priorityPairs[1].d())
            {
                for (var i = 0; i < 2; ++i)
                {
                    if (priorityPairs[i].d()) {
                        continue;
                    }

                    var    curNode        = priorityPairs[i].a();
                    int curNodeId     = curNode.mApJ();
                    var other         = 1 - i;

                    // the node is settled from both sides and lies on a cheapest meeting point
                    if ((curNode == directions[other] || link[other][curNodeId] != null)
                        && !priorityPairs[other].a(curNode)
                        && distance[0][curNodeId] + distance[1][curNodeId] == minAllDistance) {
                        // Stopping needs three things: curNode is the other side's root or has a
                        // link from that side, the other side's queue check on curNode is false,
                        // and curNode's two distances add up to the best meeting sum. The first
                        // loop copies the row-0 links from this node back to s into pred, stepping
                        // to the far end of each edge with jAye.
                        var node   = curNode;
                        var nodeId = node.mApJ();
                        while (node != s)
                        {
                            pred[nodeId] = link[0][nodeId];
                            node         = pred[nodeId].jAye(node);
                            nodeId       = node.mApJ();
                        }

                        // The second loop follows row-1 links from the meeting node toward t. It
                        // stores each edge at the node farther from s, so pred becomes one chain
                        // that can be walked back from t to s.
                        node   = curNode;
                        nodeId = node.mApJ();
                        zaldaNia.Algorithms.Edge backLink;
                        while ((backLink = link[1][nodeId]) != null)
                        {
                            node         = backLink.jAye(node);
                            nodeId       = node.mApJ();
                            pred[nodeId] = backLink;
                        }

                        return minAllDistance;
                    }

                    // In directed mode the forward side uses outgoing edges and the backward side
                    // uses incoming edges (see the matching test below); in undirected mode both
                    // sides use both lists.
                    if (!directed || i == 0) {
                        for (zaldaNia.Algorithms.Edge nextLink = curNode.GApt; nextLink != null; nextLink = nextLink.gAyd)
                        {
                            var    nextNode   = nextLink.jAye(curNode);
                            int nextNodeId = nextNode.mApJ();
                            var    newLength  = distance[i][curNodeId] + cost[nextLink.nAyb()];

                            // On first reach, the distance and queue entry are created; on a
                            // strictly shorter route, the priority is lowered. In any other case
                            // the continue skips the link update and the meeting check.
                            if (link[i][nextNodeId] == null && nextNode != directions[i]) {  // reachable the first time
                                distance[i][nextNodeId] = newLength;
                                priorityPairs[i].a(nextNode, newLength);
                            }
                            else if (newLength < distance[i][nextNodeId]) {
                                priorityPairs[i].b(nextNode, newLength);
                                distance[i][nextNodeId] = newLength;
                            }
                            else {
                                continue;
                            }

                            link[i][nextNodeId] = nextLink;
                            // Keeps the cheapest known meeting sum. Example: s–a costs 1 and a–t
                            // costs 2. Once both sides have reached a, with 1 and 2,
                            // minAllDistance becomes 3; a later common node is taken only if its
                            // sum is lower.
                            if ((nextNode == directions[other] || link[other][nextNodeId] != null)
                                && (firstMeeting || distance[0][nextNodeId] + distance[1][nextNodeId] < minAllDistance)) {
                                // either this is the first meeting or there's a cheaper common point
                                firstMeeting   = false;
                                minAllDistance = distance[0][nextNodeId] + distance[1][nextNodeId];
                            }
                        }
                    }

                    if (!directed || i != 0) {
                        for (zaldaNia.Algorithms.Edge preLink = curNode.CApn; preLink != null; preLink = preLink.cAyg)
                        {
                            var    nextNode   = preLink.jAye(curNode);
                            int nextNodeId = nextNode.mApJ();
                            var    newLength  = distance[i][curNodeId] + cost[preLink.nAyb()];

                            if (link[i][nextNodeId] == null && nextNode != directions[i]) {  // reachable the first time
                                distance[i][nextNodeId] = newLength;
                                priorityPairs[i].a(nextNode, newLength);
                            }
                            else if (newLength < distance[i][nextNodeId]) {
                                priorityPairs[i].b(nextNode, newLength);
                                distance[i][nextNodeId] = newLength;
                            }
                            else {
                                continue;
                            }

                            link[i][nextNodeId] = preLink;
                            if ((nextNode == directions[other] || link[other][nextNodeId] != null)
                                && (firstMeeting || distance[0][nextNodeId] + distance[1][nextNodeId] < minAllDistance)) {
                                // either this is the first meeting or there's a cheaper common point
                                firstMeeting   = false;
                                minAllDistance = distance[0][nextNodeId] + distance[1][nextNodeId];
                            }
                        }
                    }
                }
            }

            // Both queues ran out without the stop condition holding, so no path is reported.
            pred[t.mApJ()] = null;
            return double.PositiveInfinity;
        }


        // Bellman-Ford in rounds separated by a null marker; negative cycles reachable from s give false
        public static bool thYT([NotNull] Graph graph, [NotNull] rAp6 s, bool directed, [NotNull] double[] cost,
                                [NotNull] double[]                             dist,
                                [CanBeNull] zaldaNia.Algorithms.Edge[]             pred = null)
        {
            if (pred == null) {
                pred = new zaldaNia.Algorithms.Edge[graph.qAm8()];
            }

            // Relaxations run in rounds of queue entries, with a null entry closing each round.
            // isInQueue keeps a node from being queued twice at once. If the queue empties at a
            // round end, the distances are final and the method returns true. If vCount rounds
            // pass, a negative cycle is assumed and the pred structure is repaired before
            // returning false.
            var vCount   = graph.qAm8();
            if (vCount == 0) {
                return true;
            }

            var round     = 0;
            var queue     = new pqnz(vCount + 1);
            var isInQueue = new bool[vCount];

            for (var i = 0; i < vCount; i++)
            {
                dist[i]  = double.PositiveInfinity;
                pred[i] = null;
            }

            dist[s.mApJ()] = 0.0;
            queue.b(s);
            isInQueue[s.mApJ()] = true;
            // The null entry closes round 0, which holds only s.
            queue.b(null);  // round terminator
            rAp6 curNode;
            while (round < vCount)
            {
                curNode = (rAp6) queue.c();
                // A null entry ends one round. If nothing follows it, relaxation has settled and
                // true is returned; otherwise a new marker is appended for the next round.
                if (curNode == null) {
                    round++;
                    if (queue.g()) {
                        return true;
                    }

                    queue.b(null);
                    continue;
                }

                int curNodeId = curNode.mApJ();
                isInQueue[curNodeId] = false;
                var    curDist   = dist[curNodeId];

                for (zaldaNia.Algorithms.Edge linkOut = curNode.GApt; linkOut != null; linkOut = linkOut.gAyd)
                {
                    var     nextNode   = linkOut.Target;
                    int nextNodeId = nextNode.mApJ();
                    var    nextDist   = curDist + cost[linkOut.nAyb()];

                    // && binds tighter than ||, so an edge is taken on the first reach of a node
                    // other than s, or on any strictly lower distance. Example: dist[v] is 5,
                    // curDist is 2 and the edge costs 1, so v drops to 3 and is queued again if it
                    // is not waiting already.
                    if (pred[nextNodeId] == null && nextNode != s || nextDist < dist[nextNodeId]) {
                        dist[nextNodeId] = nextDist;
                        pred[nextNodeId] = linkOut;
                        if (!isInQueue[nextNodeId]) {
                            queue.b(nextNode);
                            isInQueue[nextNodeId] = true;
                        }
                    }
                }

                if (!directed) {
                    for (zaldaNia.Algorithms.Edge linkIn = curNode.CApn; linkIn != null; linkIn = linkIn.cAyg)
                    {
                        var     nextNode   = linkIn.Source;
                        int nextNodeId = nextNode.mApJ();
                        var    nextDist   = curDist + cost[linkIn.nAyb()];

                        if (pred[nextNodeId] == null && nextNode != s || nextDist < dist[nextNodeId]) {
                            dist[nextNodeId] = nextDist;
                            pred[nextNodeId] = linkIn;
                            if (!isInQueue[nextNodeId]) {
                                queue.b(nextNode);
                                isInQueue[nextNodeId] = true;
                            }
                        }
                    }
                }
            }

            // A pred edge on s means some relaxation lowered s below 0, so s lies on a negative
            // cycle; false is returned with pred left as the rounds produced it.
            if (pred[s.mApJ()] != null) {
                return false;
            }

            // Every edge is hidden except those stored as pred of their target. In undirected
            // mode, edges stored as pred of their source are shown again.
            var reachable   = new bool[graph.qAm8()];
            var hiddenEdges = new bool[graph.E];
            var edgeItr     = graph.Cjbp();
            while (edgeItr.vj5N())
            {
                var edge = edgeItr.SjnK;
                if (edge != pred[edge.Target.mApJ()]) {
                    hiddenEdges[edge.nAyb()] = true;
                }

                edgeItr.fj57();
            }

            if (!directed) {
                edgeItr = graph.Cjbp();
                while (edgeItr.vj5N())
                {
                    var edge = edgeItr.SjnK;
                    if (edge == pred[edge.Source.mApJ()]) {
                        hiddenEdges[edge.nAyb()] = false;
                    }

                    edgeItr.fj57();
                }
            }

            // AhRC.a gets s, the hidden-edge flags and the reachable array; the nodes it flags are
            // then re-linked through AssignPredecessors.
            AhRC.a(graph, s, directed, hiddenEdges, reachable);

            bool[] visitedNodes    = new bool[graph.qAm8()];
            var  nodeItr         = graph.Vjbm();
            while (nodeItr.vj5N())
            {
                var node   = nodeItr.qjnJ;
                var nodeId = node.mApJ();
                // A depth-first walk starts at each flagged node not yet visited, and that
                // starting node keeps its current pred entry.
                if (reachable[nodeId] && !visitedNodes[nodeId]) {
                    AssignPredecessors(graph, node, directed, reachable, visitedNodes, pred);
                }

                nodeItr.fj57();
            }

            // false here means relaxation was still changing values after vCount rounds.
            return false;
        }


        public static bool IhY0([NotNull] Graph graph, [NotNull] rAp6 s, bool directed, [NotNull] IDataProvider cost,
                                [NotNull] NqCc                                  dist,
                                [NotNull] NqCc                                  pred)
        {
            // The maps get the values the core produced, including the repaired pred entries when
            // it returns false.
            double[] lengthTemp    = GetEdgeCosts(graph,   cost);
            var    distTemp      = CreateDistArray(graph);
            zaldaNia.Algorithms.Edge[]        predTemp      = CreatePredArray(graph);

            var r = thYT(graph, s, directed, lengthTemp, distTemp, predTemp);

            CopyToMap(graph, distTemp, dist);
            CopyToMap(graph, predTemp, pred);
            return r;
        }


        // depth-first walk that links every unvisited reachable neighbor to the edge it was entered by
        private static void AssignPredecessors(Graph graph,
                                               rAp6  node, 
                                               bool   directed, 
                                               bool[]  reachable,
                                               bool[]                                  visList,
                                               zaldaNia.Algorithms.Edge[]                                  pred)
        {
            // Recursive depth-first walk whose depth can reach the node count. visList blocks
            // revisits. Every unvisited neighbor is entered, but only flagged neighbors get the
            // entering edge as their new pred.
            visList[node.mApJ()] = true;

            for (zaldaNia.Algorithms.Edge linkItr = node.GApt; linkItr != null; linkItr = linkItr.gAyd)
            {
                var    succNode  = linkItr.Target;
                int succNodeId = succNode.mApJ();
                if (visList[succNodeId]) {
                    continue;
                }

                if (reachable[succNodeId]) {
                    pred[succNodeId] = linkItr;
                }

                AssignPredecessors(graph, succNode, directed, reachable, visList, pred);
            }

            // In directed mode only outgoing edges are followed; in undirected mode incoming edges
            // are also walked back to their Source.
            if (directed) {
                return;
            }

            for (zaldaNia.Algorithms.Edge linkItr = node.CApn; linkItr != null; linkItr = linkItr.cAyg)
            {
                var    preNode  = linkItr.Source;
                int preNodeId = preNode.mApJ();
                if (visList[preNodeId]) {
                    continue;
                }

                if (reachable[preNodeId]) {
                    pred[preNodeId] = linkItr;
                }

                AssignPredecessors(graph, preNode, directed, reachable, visList, pred);
            }
        }


        // picks the acyclic, the Dijkstra or the Bellman-Ford computation
        public static bool ShY6([NotNull] Graph graph, [NotNull] rAp6 s, bool directed, [NotNull] double[] cost,
                                [NotNull] double[]                             dist,
                                [CanBeNull] zaldaNia.Algorithms.Edge[]             pred = null)
        {
            // Directed graphs first try the topological method, which returns false without
            // writing when it cannot order the nodes. Otherwise one pass over the edge costs
            // decides: with no negative cost, Dijkstra runs and true is returned; with any
            // negative cost, Bellman-Ford runs and its negative-cycle result is returned.
            // Undirected graphs never use the topological method.
            if (pred == null) {
                pred = new zaldaNia.Algorithms.Edge[graph.qAm8()];
            }

            if (directed && FhYP(graph, s, cost, dist, pred)) {
                return true;
            }

            var dCost = true;  // no negative cost - zero cost is positive

            var itrHyEdge = graph.Cjbp();
            while (itrHyEdge.vj5N())
            {
                // A single negative cost is enough to rule out Dijkstra, so the scan stops at the
                // first one.
                if (cost[itrHyEdge.SjnK.nAyb()] < 0.0) {
                    dCost = false;  // input graph contains negative edge weights
                    break;
                }

                itrHyEdge.fj57();
            }

            if (dCost) {
                XhY1(graph, s, directed, cost, dist, pred);
                return true;
            }

            return thYT(graph, s, directed, cost, dist, pred);
        }


        public static bool FhYv([NotNull] Graph graph, [NotNull] rAp6 s, bool directed, [NotNull] IDataProvider cost,
                                [NotNull] NqCc                                  dist,
                                [NotNull] NqCc                                  pred)
        {
            var lengthTemp    = GetEdgeCosts(graph,   cost);
            var distTemp      = CreateDistArray(graph);
            zaldaNia.Algorithms.Edge[] predTemp = CreatePredArray(graph);

            var r = ShY6(graph, s, directed, lengthTemp, distTemp, predTemp);

            CopyToMap(graph, distTemp, dist);
            CopyToMap(graph, predTemp, pred);
            return r;
        }


        // all pairs shortest paths: potentials from an extra node, then reweighted Dijkstra per node
        public static bool shYB([NotNull] Graph graph, bool directed, [NotNull] double[] cost, [NotNull] double[][] dist)
        {
            // The edge count is read before helper edges exist. An edge from
            // graph.fjbV(helperNode, node) is collected in helperEdges for each node other than
            // helperNode itself.
            var edgeCount   = graph.E;
            var helperNode  = graph.tjbA();
            var helperEdges = new Phhn();

            var nodeItr = graph.Vjbm();
            while (nodeItr.vj5N())
            {
                var node = nodeItr.qjnJ;
                if (node != helperNode) {
                    helperEdges.zqOU(graph.fjbV(helperNode, node));
                }

                nodeItr.fj57();
            }

            // reducedCost is allocated after the helper edges are added, and only the first
            // edgeCount entries are copied from cost. Any edge with a higher id keeps 0, which is
            // the cost Bellman-Ford sees for it.
            var reducedCost = new double[graph.E];
            var potential   = new double[graph.qAm8()];
            var pred        = new zaldaNia.Algorithms.Edge[graph.qAm8()];
            Array.Copy(cost, 0, reducedCost, 0, edgeCount);
            // Bellman-Ford from helperNode fills potential for every node; a false result means a
            // negative cycle.
            var hasNegativeCycle = !thYT(graph, helperNode, directed, reducedCost, potential, pred);

            // helperEdges are drained through graph.kjbl and helperNode goes to graph.ejbq before
            // the result is checked, so this clean-up also runs when false is returned.
            while (!helperEdges.kqOp())
            {
                graph.kjbl(helperEdges.Ohh8());
            }

            graph.ejbq(helperNode);
            if (hasNegativeCycle) {
                return false;
            }

            var edgeItr = graph.Cjbp();
            while (edgeItr.vj5N())
            {
                var edge   = edgeItr.SjnK;
                var edgeId = edge.nAyb();
                // The reduced cost is p(u) + c - p(v), which is at least 0 when the potentials are
                // shortest distances. Example: p(u) = 0, p(v) = -3 and c = -3 give 0 - 3 + 3 = 0,
                // so Dijkstra can be used.
                reducedCost[edgeId] = potential[edge.Source.mApJ()] + cost[edgeId] - potential[edge.Target.mApJ()];
                edgeItr.fj57();
            }

            nodeItr = graph.Vjbm();
            while (nodeItr.vj5N())
            {
                // One Dijkstra per node fills the row of that node's id in dist; pred is shared
                // and overwritten on each run.
                XhY1(graph, nodeItr.qjnJ, directed, reducedCost, dist[nodeItr.qjnJ.mApJ()], pred);
                nodeItr.fj57();
            }

            var rowCount = Math.Min(graph.qAm8(), dist.Length);
            for (var v = 0; v < rowCount; v++)
            {
                var offset      = potential[v];
                var columnCount = Math.Min(graph.qAm8(), potential.Length);
                for (var w = 0; w < columnCount; w++)
                {
                    // This turns reduced distances back into real ones: d(v,w) = d'(v,w) - p(v) +
                    // p(w). Example: p(v) = 0, p(w) = -3 and d' = 0 give -3. Unreachable pairs
                    // stay at +infinity.
                    dist[v][w] += potential[w] - offset;
                }
            }

            return true;
        }


        // marks all edges lying on shortest (unweighted) paths from start to end
        public static void GhYE([NotNull] Graph graph, [NotNull] rAp6 start,
                                [NotNull] rAp6 end,
                                bool                              directed,
                                [NotNull] XqXT                              pathMap)
        {
            // When graph.fAm4() is true, the method returns without marking anything.
            if (graph.fAm4()) {
                return;
            }

            var distance = uhOT.lhOB(new int[graph.qAm8()]);
            var visited  = uhOT.EhOE(new bool[graph.qAm8()]);

            // hhlL.Fhl8 fills distance from start and returns bi, which is indexed by distance
            // below. An edge u→v lies on a shortest unweighted path exactly when distance(u) + 1
            // equals distance(v).
            var bi = hhlL.Fhl8(graph, new Cqsf(start), directed, distance, 0);
            var stoppingDistance = distance.GetInt(end);

            // First, each edge into end that advances one layer is marked, and its source is
            // flagged visited so the layer walk below expands it.
            var itr = end.CApn;
            while (itr != null)
            {
                if (distance.GetInt(itr.Source) + 1 != distance.GetInt(itr.Target)) {
                    itr = itr.cAyg;
                    continue;
                }

                pathMap.SetBool(itr, true);
                visited.SetBool(itr.Source, true);

                itr = itr.cAyg;
            }

            // Undirected graphs also walk outgoing edges of end backwards, with the layer test
            // reversed.
            if (!directed) {
                itr = end.GApt;
                while (itr != null)
                {
                    if (distance.GetInt(itr.Target) + 1 != distance.GetInt(itr.Source)) {
                        itr = itr.gAyd;
                        continue;
                    }

                    pathMap.SetBool(itr, true);
                    visited.SetBool(itr.Target, true);

                    itr = itr.gAyd;
                }
            }

            // Layers are walked from just below end down to index 1, expanding only flagged nodes,
            // so only edges on some chain from start to end are marked. Example: start–a, start–b,
            // a–end and b–end, with end at distance 2. The first step marks a–end and b–end; layer
            // 1 then marks start–a and start–b.
            for (var i = stoppingDistance - 1; i > 0; --i)
            {
                var itrPath = bi[i].iqsw();
                while (itrPath.vj5N())
                {
                    var node = itrPath.qjnJ;
                    if (!visited.GetBool(node)) {
                        itrPath.fj57();
                        continue;
                    }

                    var itrEdge = node.CApn;
                    while (itrEdge != null)
                    {
                        if (distance.GetInt(itrEdge.Source) + 1 != distance.GetInt(itrEdge.Target)) {
                            itrEdge = itrEdge.cAyg;
                            continue;
                        }

                        pathMap.SetBool(itrEdge, true);
                        visited.SetBool(itrEdge.Source, true);

                        itrEdge = itrEdge.cAyg;
                    }

                    if (!directed) {
                        itrEdge = node.GApt;
                        while (itrEdge != null)
                        {
                            if (distance.GetInt(itrEdge.Target) + 1 != distance.GetInt(itrEdge.Source)) {
                                itrEdge = itrEdge.gAyd;
                                continue;
                            }

                            pathMap.SetBool(itrEdge, true);
                            visited.SetBool(itrEdge.Target, true);

                            itrEdge = itrEdge.gAyd;
                        }
                    }

                    itrPath.fj57();
                }
            }
        }


        [NotNull]
        public static qqOh HhYe([NotNull] Graph graph, [NotNull] IDataProvider costDP, [NotNull] rAp6 start, [NotNull] rAp6 end, int count)
        {
            return new oqJp().a(graph, costDP, start, end, count);
        }


        [NotNull]
        public static WVYw ahY2([NotNull] Graph graph, [NotNull] IDataProvider costDP, [NotNull] rAp6 start, [NotNull] rAp6 end, int count)
        {
            return new oqJp().b(graph, costDP, start, end, count);
        }


        [NotNull]
        public static double[] JhYb([NotNull] Graph graph)
        {  // for unweighted
            // One unit cost per edge id; with these costs the weighted methods return hop counts.
            var cost = new double[graph.E];
            for (var i = 0; i < graph.E; i++)
            {
                cost[i] = 1;
            }

            return cost;
        }


        [NotNull]
        public static Cqsf ThYi([NotNull] rAp6       s, [NotNull] rAp6                    t, 
                                [NotNull] zaldaNia.Algorithms.Edge[] pred)
        {
            // The pred array is wrapped by Jh3E.Th3c so the provider-based walk can read it.
            return jhYM(s, t, Jh3E.Th3c(pred));
        }


        [NotNull]
        public static Cqsf jhYM([NotNull] rAp6    s, [NotNull] rAp6                 t, 
                                [NotNull] IDataProvider pred)
        {
            // Nodes are handed to path.zqOU starting with t and moving toward the source. The walk
            // stops at the first node whose pred is null, which after the cores clear pred[s] is
            // the source.
            var path = new Cqsf();
            var link = (zaldaNia.Algorithms.Edge) pred.Get(t);
            // A null pred at t gives an empty list; this covers both an unreached t and t equal to
            // s.
            if (link != null) {
                path.zqOU(t);
                for (;;)
                {
                    if (link == null) {
                        break;
                    }

                    // jAye gives the other end of the pred edge, which is the step toward the
                    // source.
                    t = link.jAye(t);
                    path.zqOU(t);
                    link = (zaldaNia.Algorithms.Edge) pred.Get(t);
                }
            }

            return path;
        }


        [NotNull]
        public static Phhn MhYN([NotNull] rAp6       s, [NotNull] rAp6                    t, 
                                [NotNull] zaldaNia.Algorithms.Edge[] pred)
        {
            return FhY7(s, t, Jh3E.Th3c(pred));
        }


        [NotNull]
        public static Phhn FhY7([NotNull] rAp6    s, [NotNull] rAp6                 t, 
                                [NotNull] IDataProvider pred)
        {
            // The same walk as jhYM, but it collects edges, starting with the edge into t and
            // ending with the edge that leaves the source. A null pred at t gives an empty Phhn.
            var path = new Phhn();
            var link = (zaldaNia.Algorithms.Edge) pred.Get(t);
            for (;;)
            {
                if (link == null) {
                    break;
                }

                path.zqOU(link);
                t    = link.jAye(t);
                link = (zaldaNia.Algorithms.Edge) pred.Get(t);
            }

            return path;
        }


        private static double[] GetEdgeCosts(Graph  graph, IDataProvider SDPMethod)
        {
            // The array is indexed by edge id and has one provider value per edge the iterator
            // yields.
            var linkLength = new double[graph.E];
            var itr             = graph.Cjbp();
            while (itr.vj5N())
            {
                var edge = itr.SjnK;
                linkLength[edge.nAyb()] = SDPMethod.GetDouble(edge);
                itr.fj57();
            }

            return linkLength;
        }


        private static double[] GetNodeCosts(Graph graph, IDataProvider SDPMethod)
        {
            // The array is indexed by node id and holds one provider value per node.
            var dist = new double[graph.qAm8()];
            var itr  = graph.Vjbm();
            while (itr.vj5N())
            {
                var node = itr.qjnJ;
                dist[node.mApJ()] = SDPMethod.GetDouble(node);
                itr.fj57();
            }

            return dist;
        }


        private static double[] CreateDistArray(Graph graph)
        {
            // The entries start at 0; every core overwrites them with +infinity or real distances
            // before reading.
            return new double[graph.qAm8()];
        }


        private static zaldaNia.Algorithms.Edge[] CreatePredArray(Graph graph)
        {
            // The entries start as null; every core resets them anyway before use.
            return new zaldaNia.Algorithms.Edge[graph.qAm8()];
        }


        private static void CopyToMap(Graph graph, double[] src, NqCc dst)
        {
            // Writes one entry per node that the graph iterator yields, reading the array slot
            // given by mApJ.
            var itr = graph.Vjbm();
            while (itr.vj5N())
            {
                var node = itr.qjnJ;
                dst.SetDouble(node, src[node.mApJ()]);
                itr.fj57();
            }
        }


        private static void CopyToMap(Graph graph, zaldaNia.Algorithms.Edge[] src, NqCc dst)
        {
            // The edge version of the copy; null entries are written as well.
            var itr = graph.Vjbm();
            while (itr.vj5N())
            {
                var node = itr.qjnJ;
                dst.Set(node, src[node.mApJ()]);
                itr.fj57();
            }
        }


        // collects nodes and edges of all shortest (unweighted) paths from start up to the given length;
        // with a target map only the paths that end in target nodes are kept
        public static void xhYk([NotNull] Graph graph, [NotNull] rAp6 start,
                                [NotNull] IDataProvider targetMap, bool directed, int length,
                                [CanBeNull] Phhn pathEdges, [CanBeNull] Cqsf pathNodes)
        {
            // A null start, a length below 1 or two null outputs make the method return before any
            // output list is cleared.
            if (start == null) {
                return;
            }

            if (length < 1) {
                return;
            }

            if (pathEdges == null && pathNodes == null) {
                return;
            }

            // The outputs are cleared before the search, so old content never mixes with new
            // results.
            if (pathNodes != null) {
                pathNodes.Clear();
            }

            if (pathEdges != null) {
                pathEdges.Clear();
            }

            // The caller's node list is used when there is one; otherwise a private list is used,
            // so the backtracking phase always has the reached nodes.
            var pathNodesLocal = new Cqsf();

            if (pathNodes != null) {
                pathNodesLocal = pathNodes;
            }

            // 'dist' is the layer of a node, starting at 1 for the start node
            var dist = uhOT.lhOB(new int[graph.qAm8()]);

            // +1-size due to saving space for the layer marker
            var Q = new pqnz(graph.qAm8() + 1);

            // The marker also lets Q hold one more entry than the node count, which is why
            // capacity is qAm8() + 1.
            var indeterminateMark = new object();  // separates the layers in the queue

            Q.a(start);
            Q.a(indeterminateMark);

            // A layer of 0 therefore means "not yet reached".
            dist.SetInt(start, 1);

            pathNodesLocal.Add(start);

            rAp6 visNode;

            // layer is the value given to nodes found while the current layer is expanded;
            // neighbors of start get 2.
            var layer = 2;
            while (Q.e() > 1)  // BFS framework -- nodes are labeled with distance
            {
                // When the marker comes up, the layer counter moves on, unless it already exceeds
                // length. Example: for length 2, the first marker raises layer from 2 to 3 and the
                // second marker stops the search, so nodes up to two steps from start are
                // collected.
                if (Q.a() == indeterminateMark) {
                    Q.a(Q.b());
                    if (layer > length) {
                        break;
                    }

                    layer++;
                }

                visNode = (rAp6) Q.b();

                zaldaNia.Algorithms.Edge outLink = visNode.GApt;
                while (outLink != null)
                {
                    var    succVertex = outLink.Target;
                    var    succLayer  = dist.GetInt(succVertex);

                    // An unreached node gets the current layer, is queued, and is recorded
                    // together with the edge that found it.
                    if (succLayer == 0) {
                        Q.a(succVertex);
                        dist.SetInt(succVertex, layer);

                        if (pathEdges != null) {
                            pathEdges.Add(outLink);
                        }

                        pathNodesLocal.Add(succVertex);
                    }
                    else if (succLayer == layer && pathEdges != null)
                    {
                        // The neighbor was already found in the same layer, so this edge is
                        // another shortest way into it and is recorded too.
                        pathEdges.Add(outLink);  // collect additional new predecessor links
                    }

                    outLink = outLink.gAyd;
                }

                // Directed graphs ignore incoming edges; undirected ones follow them back to their
                // Source.
                if (directed) {
                    continue;
                }

                zaldaNia.Algorithms.Edge inLink = visNode.CApn;
                while (inLink != null)
                {
                    var    predVertex = inLink.Source;
                    var    predLayer  = dist.GetInt(predVertex);

                    if (predLayer == 0) {
                        Q.a(predVertex);
                        dist.SetInt(predVertex, layer);

                        if (pathEdges != null) {
                            pathEdges.Add(inLink);
                        }

                        pathNodesLocal.Add(predVertex);
                    }
                    else if (predLayer == layer && pathEdges != null)
                    {
                        // As above, another same-layer edge is kept as an extra shortest
                        // connection.
                        pathEdges.Add(inLink);
                    }

                    inLink = inLink.cAyg;
                }
            }

            // Without targetMap, the outputs hold every collected node and edge within the length
            // limit.
            if (targetMap == null) {
                return;
            }

            // Backtracking
            Q.d();
            // Every collected node flagged in targetMap starts the backward walk, with its layer
            // negated.
            var iterVtx = pathNodesLocal.iqsw();
            while (iterVtx.vj5N())
            {
                visNode = iterVtx.qjnJ;
                if (targetMap.GetBool(visNode)) {
                    dist.SetInt(visNode,  -dist.GetInt(visNode));  // negative sign marks nodes on a kept path
                    Q.a(visNode);
                }

                iterVtx.fj57();
            }

            // The outputs are cleared again and rebuilt from the backward walk only.
            if (pathNodes != null) {
                pathNodes.Clear();
            }

            if (pathEdges != null) {
                pathEdges.Clear();
            }

            while (!Q.g())
            {
                visNode = (rAp6) Q.b();
                // The layer is negated back, so visLayer is the node's original positive layer.
                var visLayer = -dist.GetInt(visNode);
                if (pathNodes != null) {
                    pathNodes.Add(visNode);
                }

                zaldaNia.Algorithms.Edge inLink = visNode.CApn;
                while (inLink != null)
                {
                    var    pred      = inLink.Source;
                    var    predLayer = dist.GetInt(pred);

                    // A neighbor exactly one layer lower is kept. If it is already marked
                    // (negative), only the edge is added; otherwise it is also marked and queued.
                    // Example: a target in layer 3 keeps edges from layer-2 nodes but not from
                    // other layer-3 nodes.
                    if (predLayer < 0) {
                        if (-predLayer + 1 == visLayer && pathEdges != null) {
                            pathEdges.Add(inLink);
                        }
                    }
                    else if (predLayer > 0 && predLayer + 1 == visLayer) {
                        if (pathEdges != null) {
                            pathEdges.Add(inLink);
                        }

                        Q.a(pred);
                        dist.SetInt(pred, -predLayer);
                    }

                    inLink = inLink.cAyg;
                }

                // Directed graphs walk only incoming edges backwards; undirected ones also take
                // outgoing edges to lower-layer Targets.
                if (directed) {
                    continue;
                }

                zaldaNia.Algorithms.Edge outLink = visNode.GApt;
                while (outLink != null)
                {
                    var    succ      = outLink.Target;
                    var    succLayer = dist.GetInt(succ);

                    if (succLayer < 0) {
                        if (-succLayer + 1 == visLayer && pathEdges != null) {
                            pathEdges.Add(outLink);
                        }
                    }
                    else if (succLayer > 0 && succLayer + 1 == visLayer) {
                        if (pathEdges != null) {
                            pathEdges.Add(outLink);
                        }

                        Q.a(succ);
                        dist.SetInt(succ, -succLayer);
                    }

                    outLink = outLink.gAyd;
                }
            }
        }


        // two disjoint paths between source and target, computed on a copy of the graph
        [CanBeNull]
        public static Phhn[] rhYc([NotNull] Graph graph,
                                  [NotNull] rAp6 source,
                                  [NotNull] rAp6 target,
                                  bool                                directed,
                                  [NotNull] IDataProvider                                costDP)
        {
            // The computation runs on gph, which is built from graph by pqWq. Costs, the two end
            // nodes and the result paths pass through gph's conversion members, so edges are
            // reversed and added only on gph.
            var gph = new pqWq(graph);
            var costMap = uhOT.ahOd();
            gph.b((WVYw) gph.Cjbp(), costDP, (CAMh) costMap);

            var paths = FindDisjointPathPair(gph, gph.b(source), gph.b(target), directed, costMap);

            // map paths to original graph
            if (paths != null) {
                // Both paths are converted back with gph.a; a null result stays null.
                paths = new[] { gph.a(paths[0]), gph.a(paths[1]) };
            }

            return paths;
        }


        // returns NULL if no second path was found
        private static Phhn[] FindDisjointPathPair(Graph graph, rAp6 s, rAp6 t, bool directed, IDataProvider cost)
        {
            // The twins created for undirected graphs are collected here so every exit can remove
            // them again.
            var addedEdges    = new Phhn();
            var resCost       = uhOT.ahOd();
            XqXT originalEdges = null;

            if (!directed) {
                // every edge gets a reverse twin with the same cost
                originalEdges = uhOT.ahOd();
                // In undirected mode the loop count is taken before any twin is created and stops
                // after that many edges. Each twin runs Target to Source with the original's cost
                // and is mapped back to the original edge.
                var edgeCount = graph.vAmy();
                var itrEdge   = graph.Cjbp();
                while (edgeCount > 0)
                {
                    var edge = itrEdge.SjnK;
                    resCost.SetDouble(edge, cost.GetDouble(edge));
                    var reverse = graph.fjbV(edge.Target, edge.Source);
                    originalEdges.Set(reverse, edge);
                    addedEdges.Add(reverse);
                    resCost.SetDouble(reverse, cost.GetDouble(edge));
                    itrEdge.fj57();
                    edgeCount--;
                }

                // From here on, cost covers both originals and twins, and a fresh resCost will
                // hold the reduced costs.
                cost    = resCost;
                resCost = uhOT.ahOd();
            }

            var realCost = uhOT.chOk();
            var predRBX  = uhOT.chOk();
            // The first shortest path is always searched as directed, because twins already stand
            // for the reverse direction; realCost receives the node distances from s.
            FhYv(graph, s, true, cost, realCost, predRBX);
            // When t is unreachable, only the twins need removing, since nothing has been reversed
            // or hidden yet.
            if (predRBX.Get(t) == null) {
                var itrAdded = addedEdges.thhs();
                while (itrAdded.vj5N())
                {
                    graph.kjbl(itrAdded.SjnK);
                    itrAdded.fj57();
                }

                return null;
            }

            var hider = new chOO(graph);
            var itr   = graph.Cjbp();
            while (itr.vj5N())
            {
                var edge         = itr.SjnK;
                var dist         = realCost.GetDouble(edge.Source);
                var distBackInfo = realCost.GetDouble(edge.Target);
                // Reduced cost c(u,v) - d(v) + d(u). Example: d(u) = 2, d(v) = 5 and c = 3 give 0,
                // so edges on the first path cost nothing. Edges into s are passed to hider.xjbP.
                resCost.SetDouble(edge, cost.GetDouble(edge) - distBackInfo + dist);
                if (edge.Target == s) {
                    hider.xjbP(edge);
                }

                itr.fj57();
            }

            // reverse the first path
            var pathMarks = uhOT.ahOd();
            // Each first-path edge is turned around with graph.ReverseEdge and marked 1. The edge
            // stays the same object, so its reduced cost of 0 carries over to the reversed
            // direction.
            var itrPath   = FhY7(s, t, predRBX).thhs();
            while (itrPath.vj5N())
            {
                var edge = itrPath.SjnK;
                graph.ReverseEdge(edge);
                pathMarks.SetInt(edge, 1);
                itrPath.fj57();
            }

            var predFinal = uhOT.chOk();
            var distFinal = uhOT.chOk();
            // The second search runs on the changed graph with reduced costs. Without a path to t,
            // paths stays null.
            FhYv(graph, s, true, resCost, distFinal, predFinal);

            Phhn[] paths = null;
            if (predFinal.Get(t) != null) {
                itrPath = FhY7(s, t, predFinal).thhs();
                while (itrPath.vj5N())
                {
                    var edge = itrPath.SjnK;
                    // A second path that runs over a reversed first-path edge uses it against the
                    // first path; mark 2 tells BuildAlternatingPath to leave out that edge.
                    if (pathMarks.GetInt(edge) == 1) {
                        pathMarks.SetInt(edge, 2);  // used by both paths
                    }

                    itrPath.fj57();
                }

                // Both paths come from the same two pred maps: one walk starts in the second
                // search's map and the other in the first.
                paths = new[] {
                    BuildAlternatingPath(graph, s, t, predFinal, predRBX, pathMarks, originalEdges),
                    BuildAlternatingPath(graph, s, t, predRBX, predFinal, pathMarks, originalEdges)
                };
            }

            // restore the graph
            hider.xY6i();
            // The graph is restored in either case. The hider is undone, every marked edge (mark 1
            // or 2) is reversed back, and all twins are removed.
            itr = graph.Cjbp();
            while (itr.vj5N())
            {
                var edge = itr.SjnK;
                if (pathMarks.GetInt(edge) != 0) {
                    graph.ReverseEdge(edge);
                }

                itr.fj57();
            }

            var itrRemove = addedEdges.thhs();
            while (itrRemove.vj5N())
            {
                graph.kjbl(itrRemove.SjnK);
                itrRemove.fj57();
            }

            return paths;
        }


        // follows one pred map back from t and switches to the other map at edges used by both paths
        private static Phhn BuildAlternatingPath(Graph graph, rAp6 s, rAp6 t, NqCc pred, NqCc otherPred,
                                                 IDataProvider pathMarks, IDataProvider originalEdges)
        {
            // The walk starts at t in pred, which the caller has checked to be non-null there. At
            // each node whose pred edge is marked 2, it switches to the other map and takes that
            // map's edge for the node instead, so shared edges are left out. Every edge is
            // reported as its original when it is a twin.
            var path = new Phhn();
            var link = (zaldaNia.Algorithms.Edge) pred.Get(t);
            path.zqOU(GetOriginalEdge(link, originalEdges));
            var node = link.jAye(t);
            while (node != s)
            {
                link = (zaldaNia.Algorithms.Edge) pred.Get(node);
                // The two maps trade places, so later nodes are read from the map just switched to
                // until the next mark 2.
                if (pathMarks.GetInt(link) == 2) {
                    var swap = pred;
                    pred      = otherPred;
                    otherPred = swap;
                    link      = (zaldaNia.Algorithms.Edge) pred.Get(node);
                }

                path.zqOU(GetOriginalEdge(link, originalEdges));
                node = link.jAye(node);
            }

            return path;
        }


        private static zaldaNia.Algorithms.Edge GetOriginalEdge(zaldaNia.Algorithms.Edge edge, IDataProvider originalEdges)
        {
            // A twin maps back to the edge it was created from; any other edge, or a call with no
            // twin map, returns the edge itself.
            if (originalEdges != null) {
                var original = (zaldaNia.Algorithms.Edge) originalEdges.Get(edge);
                if (original != null) {
                    return original;
                }
            }

            return edge;
        }
    }
}
