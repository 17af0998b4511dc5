/*
 * Computes shortest-path betweenness scores for nodes, edges or both, counting either hops or edge
 * costs, and adds each result into maps the caller passes in. Each of the six internal methods
 * runs one pass per source node. A forward search records, for every node it reaches, its distance
 * from the source, how many shortest paths reach it (pathCounts) and the nodes or edges just
 * before it on those paths (predecessors), and appends nodes to order as it takes them up. A
 * backward pass then works from the last index of order and pushes dependency values from each
 * node to its predecessors, adding them into the centrality maps. When directed is false, in-edges
 * are followed as well as out-edges, so each edge can be crossed either way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
    /// <summary>
    /// Holds no fields: all per-source state lives in locals of each method, so separate calls
    /// share only the graph and the maps passed in. GetCost is shared by the three weighted
    /// methods; CheckValue and UpdatePriority are called only from WeightedNodeBetweenness.
    /// </summary>
    internal static class BetweennessCentrality
    {
        /// <summary>
        /// Hop-count node betweenness. For every source, each node other than the source has its
        /// dependency on that source added to centrality. The method adds to whatever centrality
        /// already holds and never resets it, so the caller must start it at the values it wants to
        /// add to. With directed false, a pair of nodes is reached once from each end, because
        /// every node serves as a source in turn.
        /// </summary>
        internal static void NodeBetweenness(Graph graph, NqCc centrality, bool directed)
        {
            // When vAmy reports zero the method returns before allocating anything, and centrality
            // keeps the caller's values.
            if (graph.vAmy() == 0)
            {
                return;
            }
            // The node count sizes each per-node array below, so every node the sources iterator
            // yields must fit into these maps.
            int nodeCount = graph.yAmf();
            double dependency, value;
            // These maps are built once and reused for every source; the reset loop below rewrites
            // every entry before each pass, so no value carries over from one source to the next.
            NqCc pathCounts = uhOT.JhOv(new double[nodeCount]);
            NqCc distances = uhOT.lhOB(new int[nodeCount]);
            NqCc predecessors;
            NqCc dependencies;
            // The array is created with element type Lqf3 but handed over as object[]; each node's
            // slot is filled with a fresh Lqf3 during every reset.
            object[] predecessorLists = new Lqf3[nodeCount];
            predecessors = uhOT.WhOe(predecessorLists);
            dependencies = uhOT.JhOv(new double[nodeCount]);
            // Outer loop: each node becomes the source once, and sources.fj57 at the end of the
            // body moves on to the next one.
            gqJh sources = graph.Vjbm();
            while (sources.vj5N())
            {
                rAp6 source = sources.qjnJ;
                Lqf3 order = new Lqf3();
                pqnz queue;
                gqJh nodes = graph.Vjbm();
                // Reset for this source. Without it, path counts and predecessor lists from the
                // previous source would be added onto, and the distance test below would treat
                // nodes as already found.
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    predecessors.Set(node, new Lqf3());
                    dependencies.SetDouble(node, 0d);
                    // A distance of -1 means not yet reached. Only the source starts with one
                    // shortest path (itself) at distance 0, which seeds every later path count.
                    if (node != source)
                    {
                        pathCounts.SetDouble(node, 0d);
                        distances.SetInt(node, -1);
                    }
                    else
                    {
                        pathCounts.SetDouble(node, 1d);
                        distances.SetInt(node, 0);
                    }
                    nodes.fj57();
                }
                // A new pqnz sized to the node count is built for each source, and the source is
                // the only node handed to it at the start.
                queue = new pqnz(nodeCount);
                queue.a(source);
                while (!queue.g())
                {
                    rAp6 current = (rAp6)queue.c();
                    order.Add(current);
                    // Follows the chain that starts at current.GApt and continues through gAyd
                    // until null; each link's Target is the node on the far side.
                    for (Edge edge = current.GApt; edge != null; edge = edge.gAyd)
                    {
                        rAp6 target = edge.Target;
                        // A negative distance means target is seen for the first time. It is
                        // handed to queue and given current's distance plus one, so distances
                        // count hops from the source.
                        if (distances.GetInt(target) < 0)
                        {
                            queue.a(target);
                            distances.SetInt(target, distances.GetInt(current) + 1);
                        }
                        // Runs also right after the first discovery, so the discovering node is
                        // counted too. Only targets exactly one hop further than current gain a
                        // path. Example: with current at distance 2, a target at 3 gains current's
                        // paths, while a target at 2 or 1 is left alone.
                        if (distances.GetInt(target) == distances.GetInt(current) + 1)
                        {
                            // If the sum exceeds double.MaxValue it becomes positive infinity,
                            // which compares greater, so the pass stops with an
                            // ArithmeticException instead of storing an infinite count.
                            if (pathCounts.GetDouble(target) + pathCounts.GetDouble(current) > double.MaxValue)
                            {
                                throw new ArithmeticException("Number of Paths between " + source + " and " + target + " overflows double");
                            }
                            // Every shortest path to current extends by this edge to target.
                            // Example: if target already has 2 paths through another node and
                            // current has 3, target ends with 5. Parallel edges from current to
                            // the same target each add current's count again.
                            pathCounts.SetDouble(target, pathCounts.GetDouble(target) + pathCounts.GetDouble(current));
                            // current is appended to target's predecessor list, and the list is
                            // stored back under target; the backward pass reads this list to share
                            // target's dependency out.
                            Lqf3 targetPredecessors = (Lqf3)predecessors.Get(target);
                            targetPredecessors.Add(current);
                            predecessors.Set(target, targetPredecessors);
                        }
                    }
                    // In undirected mode, in-edges are walked as well, through the CApn and cAyg
                    // chain, with each edge's Source as the neighbour; the distance and path-count
                    // rules are the same as for out-edges.
                    if (!directed)
                    {
                        for (Edge inEdge = current.CApn; inEdge != null; inEdge = inEdge.cAyg)
                        {
                            rAp6 neighbor = inEdge.Source;
                            // Same first-discovery rule as for out-edges: an unseen neighbour gets
                            // current's distance plus one.
                            if (distances.GetInt(neighbor) < 0)
                            {
                                queue.a(neighbor);
                                distances.SetInt(neighbor, distances.GetInt(current) + 1);
                            }
                            // Same one-level-further test, so an edge between two nodes at equal
                            // distance adds no path in either direction.
                            if (distances.GetInt(neighbor) == distances.GetInt(current) + 1)
                            {
                                // Same overflow guard as on the out-edge side.
                                if (pathCounts.GetDouble(neighbor) + pathCounts.GetDouble(current) > double.MaxValue)
                                {
                                    throw new ArithmeticException("Number of Paths between " + source + " and " + neighbor + " overflows double");
                                }
                                // neighbor collects current's shortest-path count, exactly as a
                                // forward target does.
                                pathCounts.SetDouble(neighbor, pathCounts.GetDouble(neighbor) + pathCounts.GetDouble(current));
                                Lqf3 neighborPredecessors = (Lqf3)predecessors.Get(neighbor);
                                neighborPredecessors.Add(current);
                                predecessors.Set(neighbor, neighborPredecessors);
                            }
                        }
                    }
                }
                // Backward pass. Nodes were added to order level by level, so working from the
                // last index handles every node before any of its predecessors, and its dependency
                // is final by the time it is pushed back.
                while (!order.rr())
                {
                    // The node at the last index of order, which is among the farthest from the
                    // source still waiting to be handled.
                    rAp6 last = (rAp6)order.rm(order.get_Count() - 1);
                    Lqf3 lastPredecessors = (Lqf3)predecessors.Get(last);
                    // Walks last's predecessor list from its highest index down to index 0; each
                    // entry gets its own share.
                    for (int index = lastPredecessors.get_Count(); index != 0; index--)
                    {
                        rAp6 predecessor = (rAp6)lastPredecessors.get_Item(index - 1);
                        // Dependency recurrence: the predecessor gets its fraction of last's
                        // shortest paths times one plus last's own dependency. Example: with s→a,
                        // s→b, a→t and b→t, t has 2 paths, so a and b each gain 1×(1+0)/2 = 0.5;
                        // then s gains 1×(1+0.5)/1 = 1.5 from a.
                        dependency = dependencies.GetDouble(predecessor) + pathCounts.GetDouble(predecessor) * (1d + dependencies.GetDouble(last)) / pathCounts.GetDouble(last);
                        // A dependency that reaches positive infinity is rejected with an
                        // ArithmeticException before it is stored.
                        if (dependency == double.PositiveInfinity)
                        {
                            throw new ArithmeticException("Centrality index of " + predecessor + " too high");
                        }
                        dependencies.SetDouble(predecessor, dependency);
                    }
                    // The source's own dependency is not added to its score; only nodes lying
                    // between the source and other nodes gain. In the example above, a and b each
                    // gain 0.5 for source s.
                    if (last != source)
                    {
                        // Adds this source's dependency onto the running total, so after all
                        // sources each score is the sum over every source.
                        value = centrality.GetDouble(last) + dependencies.GetDouble(last);
                        if (value == double.PositiveInfinity)
                        {
                            throw new ArithmeticException("Centrality index of " + last + " too high");
                        }
                        centrality.SetDouble(last, value);
                    }
                }
                sources.fj57();
            }
            // After the last source, the four per-node maps built at the start are each passed to
            // graph.Djb6.
            graph.Djb6(pathCounts);
            graph.Djb6(dependencies);
            graph.Djb6(predecessors);
            graph.Djb6(distances);
        }

        /// <summary>
        /// Cost-weighted node betweenness. It has the same backward accumulation as
        /// NodeBetweenness, but the forward search orders nodes by summed edge cost, read through
        /// GetCost, instead of by hop count. Results are added to centrality as they are in
        /// NodeBetweenness.
        /// </summary>
        internal static void WeightedNodeBetweenness(Graph graph, NqCc centrality, IDataProvider edgeCosts, bool directed)
        {
            if (graph.vAmy() == 0)
            {
                return;
            }
            // Sizes the per-node maps below; as in NodeBetweenness, they are allocated once and
            // fully reset for each source.
            int nodeCount = graph.yAmf();
            NqCc pathCounts = uhOT.JhOv(new double[nodeCount]);
            object[] predecessorLists = new Lqf3[nodeCount];
            NqCc predecessors = uhOT.WhOe(predecessorLists);
            NqCc dependencies = uhOT.JhOv(new double[nodeCount]);
            // Distances are doubles here. double.MaxValue stands for not yet reached, so any
            // finite candidate is smaller and replaces it.
            NqCc distances = uhOT.JhOv(new double[nodeCount]);
            // A node is marked settled once it is taken from queue. Its distance and path count
            // are then final, and relaxation skips it.
            NqCc settled = uhOT.EhOE(new bool[nodeCount]);
            // One Xqs9 is built from the graph and reused for every source; queue.f is called
            // before each pass starts.
            Xqs9 queue = new Xqs9(graph);
            gqJh sources = graph.Vjbm();
            while (sources.vj5N())
            {
                rAp6 source = sources.qjnJ;
                IList<object> order = new Lqf3();
                gqJh nodes = graph.Vjbm();
                // Per-source reset of every node's predecessor list, dependency, path count,
                // distance and settled flag.
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    predecessors.Set(node, new Lqf3());
                    dependencies.SetDouble(node, 0d);
                    pathCounts.SetDouble(node, 0d);
                    distances.SetDouble(node, double.MaxValue);
                    settled.SetBool(node, false);
                    nodes.fj57();
                }
                // The source is settled before any edge is relaxed, so an edge pointing back to it
                // never changes its distance, its path count or its predecessors.
                distances.SetDouble(source, 0d);
                pathCounts.SetDouble(source, 1d);
                settled.SetBool(source, true);
                queue.f();
                // Seeds the search: each out-neighbour of the source gets that edge's cost as its
                // distance and priority, with the source as its predecessor. CheckValue rejects an
                // infinite or NaN cost here.
                for (Edge edge = source.GApt; edge != null; edge = edge.gAyd)
                {
                    rAp6 target = edge.Target;
                    double cost = GetCost(edgeCosts, edge);
                    CheckValue(cost, target);
                    distances.SetDouble(target, cost);
                    UpdatePriority(queue, target, cost);
                    ((Lqf3)predecessors.Get(target)).Add(source);
                }
                // In undirected mode, the source's in-edge neighbours are seeded in the same way,
                // using each in-edge's cost.
                if (!directed)
                {
                    for (Edge inEdge = source.CApn; inEdge != null; inEdge = inEdge.cAyg)
                    {
                        rAp6 neighbor = inEdge.Source;
                        double inCost = GetCost(edgeCosts, inEdge);
                        CheckValue(inCost, neighbor);
                        distances.SetDouble(neighbor, inCost);
                        UpdatePriority(queue, neighbor, inCost);
                        ((Lqf3)predecessors.Get(neighbor)).Add(source);
                    }
                }
                // The source goes first in order because it is never taken from queue, and the
                // backward pass needs it last.
                order.Add(source);
                // Main loop: each node taken from queue is appended to order and settled, and its
                // path count is built from its predecessors.
                while (!queue.d())
                {
                    rAp6 current = queue.a();
                    double currentDistance = distances.GetDouble(current);
                    order.Add(current);
                    settled.SetBool(current, true);
                    // Every predecessor of current was settled earlier: it is either the source or
                    // a node that was being handled when it was added. So their path counts are
                    // already final.
                    IList<object> currentPredecessors = (IList<object>)predecessors.Get(current);
                    // current's count starts at 0 from the reset and becomes the sum of its
                    // predecessors' counts. Example: predecessors with 2 and 1 paths give current
                    // 3.
                    for (int index = currentPredecessors.Count; index != 0; index--)
                    {
                        pathCounts.SetDouble(current, pathCounts.GetDouble(current) + pathCounts.GetDouble(currentPredecessors[index - 1]));
                    }
                    // Stops with an ArithmeticException if the summed count became infinite or
                    // NaN.
                    CheckValue(pathCounts.GetDouble(current), current);
                    Edge outEdge = current.GApt;
                    while (outEdge != null)
                    {
                        rAp6 adjacent = outEdge.Target;
                        // A settled neighbour already has its final distance, so neither a shorter
                        // path nor a tie can change it.
                        if (settled.GetBool(adjacent))
                        {
                            outEdge = outEdge.gAyd;
                            continue;
                        }
                        double known = distances.GetDouble(adjacent);
                        // Distance to adjacent if it were reached through current; GetCost turns a
                        // cost below 0.0001 into 1.
                        double candidate = currentDistance + GetCost(edgeCosts, outEdge);
                        CheckValue(candidate, current);
                        // Candidates within 0.0001 of the known distance count as ties, so current
                        // becomes one more predecessor while the distance stays. Example: a known
                        // distance of 2.0 and a candidate of 2.00005 is a tie, not an improvement.
                        if (System.Math.Abs(candidate - known) < 0.0001)
                        {
                            ((Lqf3)predecessors.Get(adjacent)).Add(current);
                        }
                        else if (candidate < known)
                        {
                            // A strictly shorter path: the distance and the queue priority drop to
                            // the candidate, and the predecessor list is rebuilt with current
                            // alone, because the earlier entries lay on paths that are now longer.
                            distances.SetDouble(adjacent, candidate);
                            UpdatePriority(queue, adjacent, candidate);
                            Lqf3 adjacentPredecessors = (Lqf3)predecessors.Get(adjacent);
                            adjacentPredecessors.Clear();
                            adjacentPredecessors.Add(current);
                        }
                        outEdge = outEdge.gAyd;
                    }
                    // In undirected mode, in-edges are relaxed the same way, with each in-edge's
                    // Source as the node to update.
                    if (!directed)
                    {
                        for (Edge backEdge = current.CApn; backEdge != null; backEdge = backEdge.cAyg)
                        {
                            rAp6 origin = backEdge.Source;
                            if (settled.GetBool(origin))
                            {
                                continue;
                            }
                            // A known distance of double.MaxValue means origin has not been
                            // reached yet, so any finite candidate wins the comparison below.
                            double knownIn = distances.GetDouble(origin);
                            double candidateIn = currentDistance + GetCost(edgeCosts, backEdge);
                            CheckValue(candidateIn, current);
                            // Same 0.0001 tie tolerance as for out-edges.
                            if (System.Math.Abs(candidateIn - knownIn) < 0.0001)
                            {
                                ((Lqf3)predecessors.Get(origin)).Add(current);
                            }
                            else if (candidateIn < knownIn)
                            {
                                // A shorter path through this in-edge replaces origin's distance,
                                // priority and predecessor list, just as for out-edges.
                                distances.SetDouble(origin, candidateIn);
                                UpdatePriority(queue, origin, candidateIn);
                                Lqf3 originPredecessors = (Lqf3)predecessors.Get(origin);
                                originPredecessors.Clear();
                                originPredecessors.Add(current);
                            }
                        }
                    }
                }
                // Backward pass through the mqf8 calls on order. Every predecessor was appended
                // before the nodes it leads to, so working from the last index finishes each
                // node's dependency before it is pushed back.
                while (!mqf8.b(order))
                {
                    rAp6 last = (rAp6)mqf8.a(order, order.Count - 1);
                    IList<object> lastPredecessors = (IList<object>)predecessors.Get(last);
                    for (int index = lastPredecessors.Count; index != 0; index--)
                    {
                        rAp6 predecessor = (rAp6)lastPredecessors[index - 1];
                        // Same recurrence as in NodeBetweenness. pathCounts of last is at least 1,
                        // because every node in order has at least one predecessor whose count is
                        // at least 1.
                        double dependency = dependencies.GetDouble(predecessor) + pathCounts.GetDouble(predecessor) * (1d + dependencies.GetDouble(last)) / pathCounts.GetDouble(last);
                        // Guards each updated dependency against infinity and NaN before it is
                        // stored.
                        CheckValue(dependency, predecessor);
                        dependencies.SetDouble(predecessor, dependency);
                    }
                    // The source is excluded, so a node never gains from the paths that start at
                    // itself.
                    if (last != source)
                    {
                        double value = centrality.GetDouble(last) + dependencies.GetDouble(last);
                        CheckValue(value, last);
                        centrality.SetDouble(last, value);
                    }
                }
                sources.fj57();
            }
        }

        /// <summary>
        /// Hop-count edge betweenness. Predecessor lists hold the edges that lead into a node on a
        /// shortest path, not the nodes before it. Every edge on a shortest path from each source
        /// has its share added to centrality, which is keyed by edge and never reset.
        /// </summary>
        internal static void EdgeBetweenness(Graph graph, XqXT centrality, bool directed)
        {
            if (graph.vAmy() == 0)
            {
                return;
            }
            int nodeCount = graph.yAmf();
            NqCc pathCounts = uhOT.JhOv(new double[nodeCount]);
            // Integer hop distances, with -1 meaning unreached, as in NodeBetweenness.
            NqCc distances = uhOT.lhOB(new int[nodeCount]);
            NqCc predecessors;
            XqXT edgeDependencies;
            NqCc dependencies;
            object[] predecessorLists = new Lqf3[nodeCount];
            predecessors = uhOT.WhOe(predecessorLists);
            // Per-edge scratch values, sized by vAmy; they hold only the current source's edge
            // shares.
            edgeDependencies = uhOT.hhOb(new double[graph.vAmy()]);
            dependencies = uhOT.JhOv(new double[nodeCount]);
            gqJh sources = graph.Vjbm();
            while (sources.vj5N())
            {
                rAp6 source = sources.qjnJ;
                Lqf3 order = new Lqf3();
                pqnz queue;
                // All edge shares are reset for each source before the search starts.
                fqJR edges = graph.Cjbp();
                while (edges.vj5N())
                {
                    edgeDependencies.SetDouble(edges.SjnK, 0d);
                    edges.fj57();
                }
                gqJh nodes = graph.Vjbm();
                // Per-node reset, the same as in NodeBetweenness.
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    predecessors.Set(node, new Lqf3());
                    dependencies.SetDouble(node, 0d);
                    if (node != source)
                    {
                        pathCounts.SetDouble(node, 0d);
                        distances.SetInt(node, -1);
                    }
                    else
                    {
                        pathCounts.SetDouble(node, 1d);
                        distances.SetInt(node, 0);
                    }
                    nodes.fj57();
                }
                // A new pqnz for each source, starting with only the source.
                queue = new pqnz(nodeCount);
                queue.a(source);
                while (!queue.g())
                {
                    rAp6 current = (rAp6)queue.c();
                    order.Add(current);
                    for (Edge edge = current.GApt; edge != null; edge = edge.gAyd)
                    {
                        rAp6 target = edge.Target;
                        // First discovery gives target current's distance plus one and hands it to
                        // queue.
                        if (distances.GetInt(target) < 0)
                        {
                            queue.a(target);
                            distances.SetInt(target, distances.GetInt(current) + 1);
                        }
                        // One-level-further test, as in NodeBetweenness.
                        if (distances.GetInt(target) == distances.GetInt(current) + 1)
                        {
                            // Same overflow guard on the summed path count.
                            if (pathCounts.GetDouble(target) + pathCounts.GetDouble(current) > double.MaxValue)
                            {
                                throw new ArithmeticException("Number of Paths between " + source + " and " + target + " overflows double");
                            }
                            pathCounts.SetDouble(target, pathCounts.GetDouble(target) + pathCounts.GetDouble(current));
                            Lqf3 targetPredecessors = (Lqf3)predecessors.Get(target);
                            // The edge itself is stored, so the backward pass can credit this
                            // exact edge; parallel edges each become separate predecessors.
                            targetPredecessors.Add(edge);
                            predecessors.Set(target, targetPredecessors);
                        }
                    }
                    if (!directed)
                    {
                        // Undirected mode also crosses in-edges, storing the in-edge as the
                        // predecessor of its Source.
                        for (Edge inEdge = current.CApn; inEdge != null; inEdge = inEdge.cAyg)
                        {
                            rAp6 neighbor = inEdge.Source;
                            if (distances.GetInt(neighbor) < 0)
                            {
                                queue.a(neighbor);
                                distances.SetInt(neighbor, distances.GetInt(current) + 1);
                            }
                            if (distances.GetInt(neighbor) == distances.GetInt(current) + 1)
                            {
                                if (pathCounts.GetDouble(neighbor) + pathCounts.GetDouble(current) > double.MaxValue)
                                {
                                    throw new ArithmeticException("Number of Paths between " + source + " and " + neighbor + " overflows double");
                                }
                                pathCounts.SetDouble(neighbor, pathCounts.GetDouble(neighbor) + pathCounts.GetDouble(current));
                                Lqf3 neighborPredecessors = (Lqf3)predecessors.Get(neighbor);
                                // The in-edge is stored, so the same edge can be credited from
                                // either end depending on the source.
                                neighborPredecessors.Add(inEdge);
                                predecessors.Set(neighbor, neighborPredecessors);
                            }
                        }
                    }
                }
                // Backward pass over order from its last index, the same order rule as in
                // NodeBetweenness.
                while (!order.rr())
                {
                    rAp6 last = (rAp6)order.rm(order.get_Count() - 1);
                    Lqf3 lastPredecessors = (Lqf3)predecessors.Get(last);
                    // Each predecessor edge of last is handled in turn, from the highest index
                    // down.
                    for (int index = lastPredecessors.get_Count() - 1; index >= 0; index--)
                    {
                        Edge predecessorEdge = (Edge)lastPredecessors.get_Item(index);
                        // predecessor is the node that predecessorEdge.jAye gives for last; its
                        // path count and dependency are the ones used below.
                        rAp6 predecessor = predecessorEdge.jAye(last);
                        // Node dependency of predecessor, accumulated as in NodeBetweenness but
                        // with the division done first. Example: with s→a→t and s→b→t, a and b
                        // each gain 1/2×(0+1) = 0.5.
                        dependencies.SetDouble(predecessor, dependencies.GetDouble(predecessor) + pathCounts.GetDouble(predecessor) / pathCounts.GetDouble(last) * (dependencies.GetDouble(last) + 1d));
                        // The edge's share for this source: the fraction of last's shortest paths
                        // that use this edge, times one plus last's dependency. In the example,
                        // a→t gets 0.5 and s→a gets 1/1×(0.5+1) = 1.5.
                        edgeDependencies.SetDouble(predecessorEdge, pathCounts.GetDouble(predecessor) / pathCounts.GetDouble(last) * (dependencies.GetDouble(last) + 1d));
                        // Adds the edge's share onto its running score. Unlike node scores, no
                        // source is excluded, so edges that touch the source still gain.
                        centrality.SetDouble(predecessorEdge, centrality.GetDouble(predecessorEdge) + edgeDependencies.GetDouble(predecessorEdge));
                    }
                }
                sources.fj57();
            }
        }

        /// <summary>
        /// Cost-weighted edge betweenness: a cost-ordered search like WeightedNodeBetweenness, with
        /// edge predecessors and the same edge accumulation as EdgeBetweenness. The Xqs9 branching
        /// is written inline here, and ties use a tolerance of 0.01 rather than 0.0001.
        /// </summary>
        internal static void WeightedEdgeBetweenness(Graph graph, XqXT centrality, IDataProvider edgeCosts, bool directed)
        {
            if (graph.vAmy() == 0)
            {
                return;
            }
            int nodeCount = graph.yAmf();
            // Tolerance for equal distances: candidates closer than 0.01 to the known distance
            // count as another shortest path.
            double epsilon = 0.01;
            double candidate, known;
            NqCc pathCounts = uhOT.JhOv(new double[nodeCount]);
            // distances receives a node's final cost when it is taken from queue;
            // tentativeDistances holds the best cost found so far while the search runs.
            NqCc distances = uhOT.JhOv(new double[nodeCount]);
            NqCc predecessors;
            NqCc nodeScores;
            NqCc tentativeDistances;
            NqCc settled;
            NqCc dependencies;
            XqXT edgeDependencies;
            Xqs9 queue;
            object[] predecessorLists = new Lqf3[nodeCount];
            predecessors = uhOT.WhOe(predecessorLists);
            nodeScores = uhOT.JhOv(new double[nodeCount]);
            tentativeDistances = uhOT.JhOv(new double[nodeCount]);
            settled = uhOT.EhOE(new bool[nodeCount]);
            dependencies = uhOT.JhOv(new double[nodeCount]);
            edgeDependencies = uhOT.hhOb(new double[graph.vAmy()]);
            // One Xqs9 for the whole call, reused across sources; queue.f runs before each pass.
            queue = new Xqs9(graph);
            gqJh sources = graph.Vjbm();
            while (sources.vj5N())
            {
                rAp6 source = sources.qjnJ;
                Lqf3 order = new Lqf3();
                // Resets this source's edge shares before the search.
                fqJR edges = graph.Cjbp();
                while (edges.vj5N())
                {
                    edgeDependencies.SetDouble(edges.SjnK, 0d);
                    edges.fj57();
                }
                gqJh nodes = graph.Vjbm();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    predecessors.Set(node, new Lqf3());
                    nodeScores.SetDouble(node, 0d);
                    dependencies.SetDouble(node, 0d);
                    // The source starts settled with distance 0 and one path; every other node
                    // starts unsettled at double.MaxValue with no paths.
                    if (node != source)
                    {
                        settled.SetBool(node, false);
                        pathCounts.SetDouble(node, 0d);
                        distances.SetDouble(node, double.MaxValue);
                        tentativeDistances.SetDouble(node, double.MaxValue);
                    }
                    else
                    {
                        pathCounts.SetDouble(node, 1d);
                        distances.SetDouble(node, 0d);
                        settled.SetBool(node, true);
                    }
                    nodes.fj57();
                }
                queue.f();
                for (Edge edge = source.GApt; edge != null; edge = edge.gAyd)
                {
                    rAp6 target = edge.Target;
                    // The raw cost of each source edge is checked for positive infinity before
                    // GetCost is applied.
                    if (edgeCosts.GetDouble(edge) == double.PositiveInfinity)
                    {
                        throw new ArithmeticException("Edge weight between " + source + " and " + target + " overflows double");
                    }
                    // Seeds the out-neighbour's best cost with this edge's cost; a cost below
                    // 0.0001 becomes 1.
                    tentativeDistances.SetDouble(target, GetCost(edgeCosts, edge));
                    // The result of queue.a(target) decides between the two-argument a and d
                    // calls, the same branching that UpdatePriority wraps.
                    if (!queue.a(target))
                    {
                        queue.a(target, tentativeDistances.GetDouble(target));
                    }
                    else
                    {
                        queue.d(target, tentativeDistances.GetDouble(target));
                    }
                    // The seeding edge becomes the neighbour's first predecessor.
                    Lqf3 targetPredecessors = (Lqf3)predecessors.Get(target);
                    targetPredecessors.Add(edge);
                    predecessors.Set(target, targetPredecessors);
                }
                if (!directed)
                {
                    // In undirected mode, in-edge neighbours are seeded the same way from each
                    // in-edge's cost.
                    for (Edge inEdge = source.CApn; inEdge != null; inEdge = inEdge.cAyg)
                    {
                        rAp6 neighbor = inEdge.Source;
                        tentativeDistances.SetDouble(neighbor, GetCost(edgeCosts, inEdge));
                        if (!queue.a(neighbor))
                        {
                            queue.a(neighbor, tentativeDistances.GetDouble(neighbor));
                        }
                        else
                        {
                            queue.d(neighbor, tentativeDistances.GetDouble(neighbor));
                        }
                        Lqf3 neighborPredecessors = (Lqf3)predecessors.Get(neighbor);
                        neighborPredecessors.Add(inEdge);
                        predecessors.Set(neighbor, neighborPredecessors);
                    }
                }
                // The source heads order because it never passes through queue.
                order.Add(source);
                while (!queue.d())
                {
                    // Each node taken from queue is appended to order, its final distance is
                    // copied from tentativeDistances, and it is settled.
                    rAp6 current = queue.a();
                    order.Add(current);
                    distances.SetDouble(current, tentativeDistances.GetDouble(current));
                    settled.SetBool(current, true);
                    Lqf3 currentPredecessors = (Lqf3)predecessors.Get(current);
                    // Sums the path counts of the nodes that jAye gives for each predecessor edge.
                    // Those nodes were settled earlier, so their counts are final.
                    for (int index = currentPredecessors.get_Count() - 1; index >= 0; index--)
                    {
                        pathCounts.SetDouble(current, pathCounts.GetDouble(current) + pathCounts.GetDouble(((Edge)currentPredecessors.get_Item(index)).jAye(current)));
                    }
                    // An infinite summed path count stops the pass with an ArithmeticException.
                    if (pathCounts.GetDouble(current) == double.PositiveInfinity)
                    {
                        throw new ArithmeticException("Number of Paths between " + source + " and " + current + " overflows double");
                    }
                    for (Edge outEdge = current.GApt; outEdge != null; outEdge = outEdge.gAyd)
                    {
                        rAp6 adjacent = outEdge.Target;
                        // Settled neighbours are skipped, because their distances are final.
                        if (settled.GetBool(adjacent))
                        {
                            continue;
                        }
                        // Candidate cost through current, built from current's final distance plus
                        // the edge cost after GetCost.
                        candidate = distances.GetDouble(current) + GetCost(edgeCosts, outEdge);
                        known = tentativeDistances.GetDouble(adjacent);
                        if (candidate == double.PositiveInfinity)
                        {
                            throw new ArithmeticException("Distance between " + source + " and " + current + " overflows double");
                        }
                        // Tie within 0.01: this edge is added as another way in. Example: a known
                        // 3.0 and a candidate 3.005 differ by 0.005, which counts as equal.
                        if (System.Math.Abs(candidate - known) < epsilon)
                        {
                            Lqf3 adjacentPredecessors = (Lqf3)predecessors.Get(adjacent);
                            adjacentPredecessors.Add(outEdge);
                            predecessors.Set(adjacent, adjacentPredecessors);
                        }
                        else if (candidate < known)
                        {
                            // Strictly shorter: the best cost and priority drop, and the
                            // predecessor list is rebuilt with only this edge.
                            tentativeDistances.SetDouble(adjacent, candidate);
                            if (!queue.a(adjacent))
                            {
                                queue.a(adjacent, tentativeDistances.GetDouble(adjacent));
                            }
                            else
                            {
                                queue.d(adjacent, tentativeDistances.GetDouble(adjacent));
                            }
                            Lqf3 adjacentPredecessors = (Lqf3)predecessors.Get(adjacent);
                            adjacentPredecessors.Clear();
                            adjacentPredecessors.Add(outEdge);
                            predecessors.Set(adjacent, adjacentPredecessors);
                        }
                    }
                    if (!directed)
                    {
                        // Undirected mode relaxes each unsettled in-edge Source with the same tie
                        // and improvement rules.
                        for (Edge backEdge = current.CApn; backEdge != null; backEdge = backEdge.cAyg)
                        {
                            rAp6 origin = backEdge.Source;
                            if (settled.GetBool(origin))
                            {
                                continue;
                            }
                            // Candidate through the in-edge, from current's final distance plus
                            // this edge's cost.
                            candidate = distances.GetDouble(current) + GetCost(edgeCosts, backEdge);
                            known = tentativeDistances.GetDouble(origin);
                            if (candidate == double.PositiveInfinity)
                            {
                                throw new ArithmeticException("Distance between " + source + " and " + current + " overflows double");
                            }
                            // Same 0.01 tie rule; the in-edge becomes an extra predecessor of
                            // origin.
                            if (System.Math.Abs(candidate - known) < epsilon)
                            {
                                Lqf3 originPredecessors = (Lqf3)predecessors.Get(origin);
                                originPredecessors.Add(backEdge);
                                predecessors.Set(origin, originPredecessors);
                            }
                            else if (candidate < known)
                            {
                                // A shorter path through the in-edge replaces origin's best cost,
                                // priority and predecessor list.
                                tentativeDistances.SetDouble(origin, candidate);
                                if (!queue.a(origin))
                                {
                                    queue.a(origin, tentativeDistances.GetDouble(origin));
                                }
                                else
                                {
                                    queue.d(origin, tentativeDistances.GetDouble(origin));
                                }
                                Lqf3 originPredecessors = (Lqf3)predecessors.Get(origin);
                                originPredecessors.Clear();
                                originPredecessors.Add(backEdge);
                                predecessors.Set(origin, originPredecessors);
                            }
                        }
                    }
                }
                // Backward pass, the same as in EdgeBetweenness; predecessors precede their
                // successors in order, so going from the last index keeps each dependency final
                // before it is pushed back.
                while (!order.rr())
                {
                    rAp6 last = (rAp6)order.rm(order.get_Count() - 1);
                    Lqf3 lastPredecessors = (Lqf3)predecessors.Get(last);
                    for (int index = lastPredecessors.get_Count() - 1; index >= 0; index--)
                    {
                        Edge predecessorEdge = (Edge)lastPredecessors.get_Item(index);
                        rAp6 predecessor = predecessorEdge.jAye(last);
                        // Node dependency of the edge's far node, needed so that edges nearer the
                        // source receive the paths that continue past last.
                        dependencies.SetDouble(predecessor, dependencies.GetDouble(predecessor) + pathCounts.GetDouble(predecessor) / pathCounts.GetDouble(last) * (dependencies.GetDouble(last) + 1d));
                        // This edge's share for the current source. Example: if last has 4 paths,
                        // the edge's node has 1 and last's dependency is 3, the share is 1/4×(3+1)
                        // = 1.
                        edgeDependencies.SetDouble(predecessorEdge, pathCounts.GetDouble(predecessor) / pathCounts.GetDouble(last) * (dependencies.GetDouble(last) + 1d));
                        // Adds the share onto the edge's running score; no source is excluded for
                        // edges.
                        centrality.SetDouble(predecessorEdge, centrality.GetDouble(predecessorEdge) + edgeDependencies.GetDouble(predecessorEdge));
                    }
                }
                sources.fj57();
            }
        }

        /// <summary>
        /// Hop-count node and edge betweenness in one pass. The forward search is the one
        /// EdgeBetweenness uses, and the backward pass fills both nodeCentrality, leaving out the
        /// source, and edgeCentrality. Both maps are added to, never reset.
        /// </summary>
        internal static void NodeEdgeBetweenness(Graph graph, NqCc nodeCentrality, XqXT edgeCentrality, bool directed)
        {
            if (graph.vAmy() == 0)
            {
                return;
            }
            int nodeCount = graph.yAmf();
            double dependency, value;
            NqCc pathCounts = uhOT.JhOv(new double[nodeCount]);
            // Integer hop distances with -1 for unreached, as in NodeBetweenness.
            NqCc distances = uhOT.lhOB(new int[nodeCount]);
            NqCc predecessors;
            NqCc dependencies;
            XqXT edgeDependencies;
            NqCc pairDependencies;
            object[] predecessorLists = new Lqf3[nodeCount];
            predecessors = uhOT.WhOe(predecessorLists);
            dependencies = uhOT.JhOv(new double[nodeCount]);
            // Per-edge shares for the current source, reset at the start of every pass.
            edgeDependencies = uhOT.hhOb(new double[graph.vAmy()]);
            // A second per-node dependency, built by the same recurrence as dependencies, that
            // feeds only the edge shares.
            pairDependencies = uhOT.JhOv(new double[nodeCount]);
            gqJh sources = graph.Vjbm();
            while (sources.vj5N())
            {
                rAp6 source = sources.qjnJ;
                Lqf3 order = new Lqf3();
                pqnz queue;
                // Clears the edge shares before this source's search.
                fqJR edges = graph.Cjbp();
                while (edges.vj5N())
                {
                    edgeDependencies.SetDouble(edges.SjnK, 0d);
                    edges.fj57();
                }
                gqJh nodes = graph.Vjbm();
                // Per-node reset, also clearing pairDependencies.
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    predecessors.Set(node, new Lqf3());
                    dependencies.SetDouble(node, 0d);
                    pairDependencies.SetDouble(node, 0d);
                    if (node != source)
                    {
                        pathCounts.SetDouble(node, 0d);
                        distances.SetInt(node, -1);
                    }
                    else
                    {
                        pathCounts.SetDouble(node, 1d);
                        distances.SetInt(node, 0);
                    }
                    nodes.fj57();
                }
                // A fresh pqnz seeded with the source alone.
                queue = new pqnz(nodeCount);
                queue.a(source);
                while (!queue.g())
                {
                    rAp6 current = (rAp6)queue.c();
                    order.Add(current);
                    // Out-edges of current, with the same first-discovery and one-level-further
                    // rules as in NodeBetweenness.
                    for (Edge edge = current.GApt; edge != null; edge = edge.gAyd)
                    {
                        rAp6 target = edge.Target;
                        if (distances.GetInt(target) < 0)
                        {
                            queue.a(target);
                            distances.SetInt(target, distances.GetInt(current) + 1);
                        }
                        if (distances.GetInt(target) == distances.GetInt(current) + 1)
                        {
                            if (pathCounts.GetDouble(target) + pathCounts.GetDouble(current) > double.MaxValue)
                            {
                                throw new ArithmeticException("Number of Paths between " + source + " and " + target + " overflows double");
                            }
                            pathCounts.SetDouble(target, pathCounts.GetDouble(target) + pathCounts.GetDouble(current));
                            Lqf3 targetPredecessors = (Lqf3)predecessors.Get(target);
                            // The edge, not the node, is kept, so both the node and the edge can
                            // be credited later.
                            targetPredecessors.Add(edge);
                            predecessors.Set(target, targetPredecessors);
                        }
                    }
                    if (!directed)
                    {
                        // Undirected mode also walks in-edges, storing each in-edge as its
                        // Source's predecessor.
                        for (Edge inEdge = current.CApn; inEdge != null; inEdge = inEdge.cAyg)
                        {
                            rAp6 neighbor = inEdge.Source;
                            if (distances.GetInt(neighbor) < 0)
                            {
                                queue.a(neighbor);
                                distances.SetInt(neighbor, distances.GetInt(current) + 1);
                            }
                            if (distances.GetInt(neighbor) == distances.GetInt(current) + 1)
                            {
                                if (pathCounts.GetDouble(neighbor) + pathCounts.GetDouble(current) > double.MaxValue)
                                {
                                    throw new ArithmeticException("Number of Paths between " + source + " and " + neighbor + " overflows double");
                                }
                                pathCounts.SetDouble(neighbor, pathCounts.GetDouble(neighbor) + pathCounts.GetDouble(current));
                                Lqf3 neighborPredecessors = (Lqf3)predecessors.Get(neighbor);
                                neighborPredecessors.Add(inEdge);
                                predecessors.Set(neighbor, neighborPredecessors);
                            }
                        }
                    }
                }
                // Backward pass from the last index of order, as in the other hop-count methods.
                while (!order.rr())
                {
                    rAp6 last = (rAp6)order.rm(order.get_Count() - 1);
                    Lqf3 lastPredecessors = (Lqf3)predecessors.Get(last);
                    for (int index = lastPredecessors.get_Count() - 1; index >= 0; index--)
                    {
                        Edge predecessorEdge = (Edge)lastPredecessors.get_Item(index);
                        // predecessor is the node that jAye gives for last through this edge.
                        rAp6 predecessor = predecessorEdge.jAye(last);
                        // Node dependency, using the same recurrence and example as in
                        // NodeBetweenness.
                        dependency = dependencies.GetDouble(predecessor) + pathCounts.GetDouble(predecessor) * (1d + dependencies.GetDouble(last)) / pathCounts.GetDouble(last);
                        // Positive infinity is rejected before the dependency is stored.
                        if (dependency == double.PositiveInfinity)
                        {
                            throw new ArithmeticException("Centrality index of " + predecessor + " too high");
                        }
                        dependencies.SetDouble(predecessor, dependency);
                        // pairDependencies follows the same recurrence with the division done
                        // first. It is kept apart from dependencies and drives only the edge
                        // shares below.
                        pairDependencies.SetDouble(predecessor, pairDependencies.GetDouble(predecessor) + pathCounts.GetDouble(predecessor) / pathCounts.GetDouble(last) * (pairDependencies.GetDouble(last) + 1d));
                        // Edge share for this source. Example: in s→a→t plus s→b→t, a→t gets
                        // 1/2×(0+1) = 0.5 and s→a gets 1/1×(0.5+1) = 1.5.
                        edgeDependencies.SetDouble(predecessorEdge, pathCounts.GetDouble(predecessor) / pathCounts.GetDouble(last) * (pairDependencies.GetDouble(last) + 1d));
                        // Adds the edge share onto edgeCentrality's running value.
                        edgeCentrality.SetDouble(predecessorEdge, edgeCentrality.GetDouble(predecessorEdge) + edgeDependencies.GetDouble(predecessorEdge));
                    }
                    // Node scores leave out the source, as in NodeBetweenness; the edge scores
                    // above do not.
                    if (last != source)
                    {
                        // Adds this source's dependency onto last's node score, with an overflow
                        // check before it is stored.
                        value = nodeCentrality.GetDouble(last) + dependencies.GetDouble(last);
                        if (value == double.PositiveInfinity)
                        {
                            throw new ArithmeticException("Centrality index of " + last + " too high");
                        }
                        nodeCentrality.SetDouble(last, value);
                    }
                }
                sources.fj57();
            }
        }

        /// <summary>
        /// Cost-weighted node and edge betweenness: the same search as WeightedEdgeBetweenness,
        /// with its 0.01 tie tolerance, followed by the backward pass of NodeEdgeBetweenness, so
        /// one call fills both nodeCentrality and edgeCentrality.
        /// </summary>
        internal static void WeightedNodeEdgeBetweenness(Graph graph, NqCc nodeCentrality, XqXT edgeCentrality, IDataProvider edgeCosts, bool directed)
        {
            if (graph.vAmy() == 0)
            {
                return;
            }
            int nodeCount = graph.yAmf();
            // Distances that differ by less than 0.01 count as equal, which adds an extra
            // predecessor edge instead of replacing the list.
            double epsilon = 0.01;
            double candidate, dependency, value, known;
            NqCc pathCounts = uhOT.JhOv(new double[nodeCount]);
            NqCc distances = uhOT.JhOv(new double[nodeCount]);
            NqCc predecessors;
            NqCc dependencies;
            NqCc tentativeDistances;
            NqCc settled;
            NqCc pairDependencies;
            XqXT edgeDependencies;
            Xqs9 queue;
            object[] predecessorLists = new Lqf3[nodeCount];
            predecessors = uhOT.WhOe(predecessorLists);
            dependencies = uhOT.JhOv(new double[nodeCount]);
            // Best cost found so far; it is copied into distances when the node is taken from
            // queue.
            tentativeDistances = uhOT.JhOv(new double[nodeCount]);
            settled = uhOT.EhOE(new bool[nodeCount]);
            pairDependencies = uhOT.JhOv(new double[nodeCount]);
            edgeDependencies = uhOT.hhOb(new double[graph.vAmy()]);
            // A single Xqs9 reused for all sources, with queue.f before each pass.
            queue = new Xqs9(graph);
            gqJh sources = graph.Vjbm();
            while (sources.vj5N())
            {
                rAp6 source = sources.qjnJ;
                Lqf3 order = new Lqf3();
                // Edge shares are cleared for each source.
                fqJR edges = graph.Cjbp();
                while (edges.vj5N())
                {
                    edgeDependencies.SetDouble(edges.SjnK, 0d);
                    edges.fj57();
                }
                gqJh nodes = graph.Vjbm();
                // Per-node reset: the source gets distance 0, one path and settled true; every
                // other node starts at double.MaxValue, unsettled, with no paths.
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    predecessors.Set(node, new Lqf3());
                    dependencies.SetDouble(node, 0d);
                    pairDependencies.SetDouble(node, 0d);
                    if (node != source)
                    {
                        settled.SetBool(node, false);
                        pathCounts.SetDouble(node, 0d);
                        distances.SetDouble(node, double.MaxValue);
                        tentativeDistances.SetDouble(node, double.MaxValue);
                    }
                    else
                    {
                        pathCounts.SetDouble(node, 1d);
                        distances.SetDouble(node, 0d);
                        settled.SetBool(node, true);
                    }
                    nodes.fj57();
                }
                queue.f();
                // Seeds each out-neighbour with its edge cost, after a positive-infinity check on
                // the raw cost, and records the edge as its predecessor.
                for (Edge edge = source.GApt; edge != null; edge = edge.gAyd)
                {
                    rAp6 target = edge.Target;
                    if (edgeCosts.GetDouble(edge) == double.PositiveInfinity)
                    {
                        throw new ArithmeticException("Edge weight between " + source + " and " + target + " overflows double");
                    }
                    tentativeDistances.SetDouble(target, GetCost(edgeCosts, edge));
                    if (!queue.a(target))
                    {
                        queue.a(target, tentativeDistances.GetDouble(target));
                    }
                    else
                    {
                        queue.d(target, tentativeDistances.GetDouble(target));
                    }
                    Lqf3 targetPredecessors = (Lqf3)predecessors.Get(target);
                    targetPredecessors.Add(edge);
                    predecessors.Set(target, targetPredecessors);
                }
                if (!directed)
                {
                    // Undirected seeding through in-edges, with each in-edge's cost.
                    for (Edge inEdge = source.CApn; inEdge != null; inEdge = inEdge.cAyg)
                    {
                        rAp6 neighbor = inEdge.Source;
                        tentativeDistances.SetDouble(neighbor, GetCost(edgeCosts, inEdge));
                        if (!queue.a(neighbor))
                        {
                            queue.a(neighbor, tentativeDistances.GetDouble(neighbor));
                        }
                        else
                        {
                            queue.d(neighbor, tentativeDistances.GetDouble(neighbor));
                        }
                        Lqf3 neighborPredecessors = (Lqf3)predecessors.Get(neighbor);
                        neighborPredecessors.Add(inEdge);
                        predecessors.Set(neighbor, neighborPredecessors);
                    }
                }
                // The source is placed first so that the backward pass handles it last.
                order.Add(source);
                while (!queue.d())
                {
                    // Takes the next node from queue, fixes its distance and settles it; its path
                    // count is the sum over the nodes that jAye gives for its predecessor edges.
                    rAp6 current = queue.a();
                    order.Add(current);
                    distances.SetDouble(current, tentativeDistances.GetDouble(current));
                    settled.SetBool(current, true);
                    Lqf3 currentPredecessors = (Lqf3)predecessors.Get(current);
                    for (int index = currentPredecessors.get_Count() - 1; index >= 0; index--)
                    {
                        pathCounts.SetDouble(current, pathCounts.GetDouble(current) + pathCounts.GetDouble(((Edge)currentPredecessors.get_Item(index)).jAye(current)));
                    }
                    // Stops if the summed path count is infinite.
                    if (pathCounts.GetDouble(current) == double.PositiveInfinity)
                    {
                        throw new ArithmeticException("Number of Paths between " + source + " and " + current + " overflows double");
                    }
                    for (Edge outEdge = current.GApt; outEdge != null; outEdge = outEdge.gAyd)
                    {
                        rAp6 adjacent = outEdge.Target;
                        // Settled nodes are final and skipped.
                        if (settled.GetBool(adjacent))
                        {
                            continue;
                        }
                        // Candidate cost through current's final distance.
                        candidate = distances.GetDouble(current) + GetCost(edgeCosts, outEdge);
                        known = tentativeDistances.GetDouble(adjacent);
                        if (candidate == double.PositiveInfinity)
                        {
                            throw new ArithmeticException("Distance between " + source + " and " + current + " overflows double");
                        }
                        // A tie within 0.01 adds this edge as another shortest way in.
                        if (System.Math.Abs(candidate - known) < epsilon)
                        {
                            Lqf3 adjacentPredecessors = (Lqf3)predecessors.Get(adjacent);
                            adjacentPredecessors.Add(outEdge);
                            predecessors.Set(adjacent, adjacentPredecessors);
                        }
                        else if (candidate < known)
                        {
                            // A strictly shorter path replaces the best cost, the priority and the
                            // predecessor list.
                            tentativeDistances.SetDouble(adjacent, candidate);
                            if (!queue.a(adjacent))
                            {
                                queue.a(adjacent, tentativeDistances.GetDouble(adjacent));
                            }
                            else
                            {
                                queue.d(adjacent, tentativeDistances.GetDouble(adjacent));
                            }
                            Lqf3 adjacentPredecessors = (Lqf3)predecessors.Get(adjacent);
                            adjacentPredecessors.Clear();
                            adjacentPredecessors.Add(outEdge);
                            predecessors.Set(adjacent, adjacentPredecessors);
                        }
                    }
                    if (!directed)
                    {
                        // Undirected mode relaxes in-edges with the same rules.
                        for (Edge backEdge = current.CApn; backEdge != null; backEdge = backEdge.cAyg)
                        {
                            rAp6 origin = backEdge.Source;
                            if (settled.GetBool(origin))
                            {
                                continue;
                            }
                            candidate = distances.GetDouble(current) + GetCost(edgeCosts, backEdge);
                            known = tentativeDistances.GetDouble(origin);
                            if (candidate == double.PositiveInfinity)
                            {
                                throw new ArithmeticException("Distance between " + source + " and " + current + " overflows double");
                            }
                            // Same tie tolerance for in-edges.
                            if (System.Math.Abs(candidate - known) < epsilon)
                            {
                                Lqf3 originPredecessors = (Lqf3)predecessors.Get(origin);
                                originPredecessors.Add(backEdge);
                                predecessors.Set(origin, originPredecessors);
                            }
                            else if (candidate < known)
                            {
                                // A shorter path through the in-edge replaces origin's entries.
                                tentativeDistances.SetDouble(origin, candidate);
                                if (!queue.a(origin))
                                {
                                    queue.a(origin, tentativeDistances.GetDouble(origin));
                                }
                                else
                                {
                                    queue.d(origin, tentativeDistances.GetDouble(origin));
                                }
                                Lqf3 originPredecessors = (Lqf3)predecessors.Get(origin);
                                originPredecessors.Clear();
                                originPredecessors.Add(backEdge);
                                predecessors.Set(origin, originPredecessors);
                            }
                        }
                    }
                }
                // Backward pass from the last index of order, filling node and edge scores
                // together.
                while (!order.rr())
                {
                    rAp6 last = (rAp6)order.rm(order.get_Count() - 1);
                    Lqf3 lastPredecessors = (Lqf3)predecessors.Get(last);
                    for (int index = lastPredecessors.get_Count() - 1; index >= 0; index--)
                    {
                        Edge predecessorEdge = (Edge)lastPredecessors.get_Item(index);
                        rAp6 predecessor = predecessorEdge.jAye(last);
                        // Node dependency from the usual recurrence.
                        dependency = dependencies.GetDouble(predecessor) + pathCounts.GetDouble(predecessor) * (1d + dependencies.GetDouble(last)) / pathCounts.GetDouble(last);
                        if (dependency == double.PositiveInfinity)
                        {
                            throw new ArithmeticException("Centrality index of " + predecessor + " too high");
                        }
                        dependencies.SetDouble(predecessor, dependency);
                        // Separate dependency used only for the edge shares, following the same
                        // recurrence.
                        pairDependencies.SetDouble(predecessor, pairDependencies.GetDouble(predecessor) + pathCounts.GetDouble(predecessor) / pathCounts.GetDouble(last) * (pairDependencies.GetDouble(last) + 1d));
                        // This edge's share: the fraction of last's paths that use it, times one
                        // plus last's pairDependencies value.
                        edgeDependencies.SetDouble(predecessorEdge, pathCounts.GetDouble(predecessor) / pathCounts.GetDouble(last) * (pairDependencies.GetDouble(last) + 1d));
                        edgeCentrality.SetDouble(predecessorEdge, edgeCentrality.GetDouble(predecessorEdge) + edgeDependencies.GetDouble(predecessorEdge));
                    }
                    // The source is left out of node scores; the edges next to it still gain
                    // through the loop above.
                    if (last != source)
                    {
                        value = nodeCentrality.GetDouble(last) + dependencies.GetDouble(last);
                        if (value == double.PositiveInfinity)
                        {
                            throw new ArithmeticException("Centrality index of " + last + " too high");
                        }
                        nodeCentrality.SetDouble(last, value);
                    }
                }
                sources.fj57();
            }
        }

        /// <summary>
        /// Throws ArithmeticException when value is positive infinity or NaN; element appears only
        /// in the message. Negative infinity and all finite values pass.
        /// </summary>
        private static void CheckValue(double value, object element)
        {
            if (value == double.PositiveInfinity || double.IsNaN(value))
            {
                throw new ArithmeticException("Value of element '" + element + "' is too large.");
            }
        }

        /// <summary>
        /// Calls queue.a(node) and, by its result, passes the priority either to the two-argument a
        /// or to d, the same branching the weighted edge methods write inline.
        /// </summary>
        private static void UpdatePriority(Xqs9 queue, rAp6 node, double priority)
        {
            if (!queue.a(node))
            {
                queue.a(node, priority);
                return;
            }
            queue.d(node, priority);
        }

        /// <summary>
        /// Reads the edge's cost and turns any value below 0.0001, including zero and negative
        /// costs, into 1. Example: 0 and 0.00005 both become 1, while 0.5 stays 0.5. A NaN cost
        /// fails the comparison and is returned unchanged.
        /// </summary>
        private static double GetCost(IDataProvider edgeCosts, Edge edge)
        {
            double cost = edgeCosts.GetDouble(edge);
            if (cost < 0.0001d)
            {
                return 1d;
            }
            return cost;
        }
    }
}
