/*
 * Finds cycle-shaped node sets in a graph and wraps each one in a substructure object whose
 * concrete type depends on a style setting. FindCycles first hides nodes and edges that fail the
 * component checks and the pairwise check. It then records each remaining node's degree, hides
 * more nodes, and searches every node group separately, temporarily reversing negatively directed
 * edges and adding dummy nodes. Star-like and path-like sets are then dropped from the results.
 * After that, the group filter, the degree map, the component helper and the hidden elements are
 * undone in turn. The minimum cycle size read at construction bounds every stage.
 */
namespace qAP9
{
    internal class CVnP : XVCj
    {
        internal CVnP(wl5v g, NqCc h)
            : base(g, h)
        {
            // Minimum number of nodes a reported cycle must have; FindCycles also uses it to
            // reject graphs too small to hold one.
            this.TVCp = g.nYjx();
        }

        /// <summary>
        /// Builds one substructure per cycle from FindCycles. The first value passed is computed
        /// from settings alone and the second from the graph and that cycle; both are recomputed
        /// for every cycle.
        /// </summary>
        internal override System.Collections.Generic.IList<object> QjWX(LqyC g)
        {
            Cqsf[] cycles = this.FindCycles(g);
            Lqf3 list = new Lqf3();
            for (int i = 0; i < cycles.Length; i++)
            {
                double globalValue = EVnq.a(this.gVC3);
                double cycleValue = EVnq.a(this.gVC3, g, cycles[i], true);
                RVCM substructure;
                // Circular and Separated select their own substructure types; any other style
                // value falls back to QVL9.
                switch (this.gVC3.HYjU())
                {
                    case Nl5H.Circular:
                        substructure = new OVCt(cycles[i], g, globalValue, cycleValue, true);
                        break;
                    case Nl5H.Separated:
                        substructure = new KVtf(cycles[i], g, globalValue, cycleValue, true);
                        break;
                    default:
                        substructure = new QVL9(cycles[i], g, globalValue, cycleValue, true);
                        break;
                }
                list.Add(substructure);
            }
            return list;
        }

        private Cqsf[] FindCycles(LqyC graph)
        {
            qqOh cycles = new qqOh();
            // Graphs whose yAmf() is below TVCp or whose vAmy() is below TVCp − 1 return an empty
            // array before any hiding is done, so nothing needs undoing on these paths.
            if (graph.yAmf() < this.TVCp)
                return new Cqsf[0];
            if (graph.vAmy() < this.TVCp - 1)
                return new Cqsf[0];

            klQi components = new klQi(graph);
            chOO hider = new chOO(graph);
            Cqsf hiddenNodes = new Cqsf();
            // Nodes flagged by the component helper are hidden together in one call before any
            // edge is examined.
            for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
            {
                rAp6 node = nodeCursor.qjnJ;
                if (components.vYUD(node))
                    hiddenNodes.Add(node);
            }
            hider.xjbP(hiddenNodes);
            // An edge stays only if both ends map to the same component object (compared by
            // reference) and the pairwise check a passes; every other edge is hidden.
            for (fqJR edgeCursor = graph.Cjbp(); edgeCursor.vj5N(); edgeCursor.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                if ((object)components.MYUt(edge.Source) != (object)components.MYUt(edge.Target))
                    hider.xjbP(edge);
                else if (!a(edge.Source, edge.Target))
                    hider.xjbP(edge);
            }

            // Degrees are captured after the edge hiding but before the node filter below. Any
            // node that then loses a hidden neighbour shows a lower current degree than its stored
            // one, and that difference drives the dummy-node step.
            NqCc originalDegrees = graph.IjbT();
            this.StoreDegrees(graph, originalDegrees);
            for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
            {
                rAp6 node = nodeCursor.qjnJ;
                if (!c(node))
                    hider.xjbP(node);
            }

            // A value of 0 marks an undirected edge; a negative value makes AnalyzeDirections
            // reverse the edge for one group iteration.
            IDataProvider directions = graph.ijb7(wl5v.Bl5g);
            System.Collections.Generic.IList<object> groups = this.GetGroups(graph);
            GhOA groupFilter = null;
            // A filter is built only for more than one group; with a single group, including the
            // null group, the whole visible graph is searched at once.
            if (groups.Count > 1)
                groupFilter = new GhOA(graph, this.LVCm);

            IIterator groupIterator = mqf8.c<object>(groups);
            while (groupIterator.HasNext())
            {
                object group = groupIterator.Next();
                if (groupFilter != null)
                    groupFilter.OY6v(group);

                Phhn reversedEdges = new Phhn();
                // Called once per group and matched by RestoreEdges at the end of the same
                // iteration, so each group starts from the original edge orientation.
                bool[] directionInfo = this.AnalyzeDirections(graph, directions, reversedEdges);
                bool allUndirected = directionInfo[0];
                bool mixed = directionInfo[1];

                // The whole remaining graph counts as one cycle only if no node lost neighbours to
                // the node filter and the graph-wide test passes; mixed direction data always
                // fails IsSingleCycle and goes to the search below.
                bool singleCycle = AllDegreesUnchanged(graph.Vjbm(), (IDataProvider)originalDegrees) && IsSingleCycle(graph, directionInfo);
                if (singleCycle)
                {
                    if (graph.yAmf() >= this.TVCp)
                        cycles.Add(new Cqsf(graph.Vjbm()));
                }
                else
                {
                    // Each node whose degree dropped is joined to both nodes of a shared dummy
                    // pair, which are also joined to each other, raising its degree by two. For
                    // example, two such nodes u and v get edges u–d1, u–d2, v–d1 and v–d2, plus
                    // d1–d2. The pair is created only when the first such node is met.
                    Cqsf dummyNodes = new Cqsf();
                    rAp6 first = null;
                    rAp6 second = null;
                    for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
                    {
                        rAp6 node = nodeCursor.qjnJ;
                        if (node.EApx() != originalDegrees.GetInt(node))
                        {
                            if (first == null)
                            {
                                first = graph.tjbA();
                                dummyNodes.Add(first);
                                second = graph.tjbA();
                                dummyNodes.Add(second);
                                graph.fjbV(first, second);
                            }
                            graph.fjbV(node, first);
                            graph.fjbV(node, second);
                        }
                    }
                    cycles.WqOY(CollectCycles(graph, directions, allUndirected, mixed, this.TVCp));
                    // The dummies are removed right after the search, so they never outlive one
                    // group iteration.
                    for (gqJh nodeCursor = dummyNodes.iqsw(); nodeCursor.vj5N(); nodeCursor.fj57())
                        graph.ejbq(nodeCursor.qjnJ);
                }
                this.RestoreEdges(graph, reversedEdges);
            }

            // Sets in which one node is adjacent to all the others, and sets that form a simple
            // path, are removed in place through the cursor.
            for (WVYw cursor = cycles.Cursor(); cursor.vj5N(); cursor.fj57())
            {
                Cqsf cycle = (Cqsf)cursor.sj55;
                if (HasCentralNode(cycle) || IsPath(cycle))
                    cycles.GqON(cursor);
            }
            if (groupFilter != null)
                groupFilter.xY6i();
            // Hands the degree map obtained from IjbT back to the graph once no comparison needs
            // it any more.
            graph.Djb6(originalDegrees);
            components.TjeK();
            hider.xY6i();
            return (Cqsf[])cycles.fqOd(new Cqsf[0]);
        }

        /// <summary>
        /// Tests whether one node of the set is joined to every other member. Only the two ends of
        /// the first member's first edge are tried: the source if it has more than one neighbour in
        /// the set, otherwise the target. For a four-node set whose source has edges to the other
        /// three, 3 == 4 − 1 gives true. A first member with no edges gives false.
        /// </summary>
        private static bool HasCentralNode(Cqsf cycle)
        {
            zaldaNia.Algorithms.Edge edge = cycle.CqsZ().QApv().SjnK;
            if (edge == null)
                return false;
            oqwb members = new oqwb((System.Collections.Generic.ICollection<object>)cycle);
            rAp6 candidate = CountNeighborsIn(edge.Source, members) > 1 ? edge.Source : edge.Target;
            return CountNeighborsIn(candidate, members) == cycle.Count - 1;
        }

        /// <summary>
        /// Counts edges, not distinct nodes, from the node to members of the set, so parallel edges
        /// count more than once; edges for which gAy7() holds are ignored.
        /// </summary>
        private static int CountNeighborsIn(rAp6 node, System.Collections.Generic.ISet<object> nodes)
        {
            int count = 0;
            for (fqJR edgeCursor = node.QApv(); edgeCursor.vj5N(); edgeCursor.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                if (!edge.gAy7() && nodes.Contains(edge.jAye(node)))
                    ++count;
            }
            return count;
        }

        /// <summary>
        /// True when every member has one or two neighbours inside the set and exactly two members
        /// have one, so the set forms a simple chain. For A–B–C the counts are 1, 2 and 1, which
        /// gives two ends. Any member with zero, or with three or more, neighbours ends the test
        /// with false.
        /// </summary>
        private static bool IsPath(Cqsf cycle)
        {
            oqwb members = new oqwb((System.Collections.Generic.ICollection<object>)cycle);
            int endCount = 0;
            for (gqJh nodeCursor = cycle.iqsw(); nodeCursor.vj5N(); nodeCursor.fj57())
            {
                int neighbors = CountNeighborsIn(nodeCursor.qjnJ, members);
                if (neighbors == 1)
                    ++endCount;
                else if (neighbors != 2)
                    return false;
            }
            return endCount == 2;
        }

        /// <summary>
        /// Writes each visible node's current EApx() value into the map; later steps compare
        /// current values against these.
        /// </summary>
        private void StoreDegrees(zaldaNia.Algorithms.Graph graph, NqCc degrees)
        {
            for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
            {
                rAp6 node = nodeCursor.qjnJ;
                degrees.SetInt(node, node.EApx());
            }
        }

        /// <summary>
        /// Returns the distinct LVCm values in node order, each listed once. Without LVCm the list
        /// holds a single null, so the group loop still runs exactly once.
        /// </summary>
        private System.Collections.Generic.IList<object> GetGroups(zaldaNia.Algorithms.Graph graph)
        {
            Lqf3 list = new Lqf3();
            if (this.LVCm != null)
            {
                oqwb seen = new oqwb();
                for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
                {
                    rAp6 node = nodeCursor.qjnJ;
                    object group = this.LVCm.Get(node);
                    if (seen.Add(group))
                        list.Add(group);
                }
            }
            else
                list.Add(null);
            return list;
        }

        /// <summary>
        /// Returns [allUndirected, mixed]. Edges with negative values are reversed and recorded so
        /// that RestoreEdges can undo them. Without direction data the result is [true, false].
        /// Mixed is true only when both kinds occur: for example, values 0, 1 and −2 give [false,
        /// true] and reverse the third edge.
        /// </summary>
        private bool[] AnalyzeDirections(
          zaldaNia.Algorithms.Graph graph,
          IDataProvider directions,
          Phhn reversedEdges)
        {
            bool allUndirected = true;
            bool hasUndirected = false;
            if (directions != null)
            {
                hasUndirected = false;
                for (fqJR edgeCursor = graph.Cjbp(); edgeCursor.vj5N(); edgeCursor.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                    double direction = directions.GetDouble(edge);
                    if (direction == 0.0)
                    {
                        hasUndirected = true;
                    }
                    else
                    {
                        allUndirected = false;
                        if (direction < 0.0)
                        {
                            graph.ReverseEdge(edge);
                            reversedEdges.Add(edge);
                        }
                    }
                }
            }
            return new bool[2] { allUndirected, !allUndirected && hasUndirected };
        }

        private static bool AllDegreesUnchanged(gqJh nodeCursor, IDataProvider degrees)
        {
            for (; nodeCursor.vj5N(); nodeCursor.fj57())
            {
                rAp6 node = nodeCursor.qjnJ;
                if (degrees.GetInt(node) != node.EApx())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Mixed input always yields false, so a graph with both edge kinds never counts as a
        /// single cycle.
        /// </summary>
        private static bool IsSingleCycle(zaldaNia.Algorithms.Graph graph, bool[] directionInfo)
        {
            bool allUndirected = directionInfo[0];
            bool mixed = directionInfo[1];
            bool result = false;
            if (allUndirected)
                result = ahuU.vhuB(graph);
            else if (!mixed)
                result = ahuU.Rhuv(graph);
            return result;
        }

        private static System.Collections.Generic.IList<object> CollectCycles(
          zaldaNia.Algorithms.Graph graph,
          IDataProvider directions,
          bool allUndirected,
          bool mixed,
          int minSize)
        {
            qqOh cycles = new qqOh();
            // allDirected is true whenever the input is not mixed, so the branch search runs only
            // when both edge kinds occur. Only then is directions sure to be non-null, which
            // IsUndirected relies on.
            bool allDirected = allUndirected || !mixed;
            if (allUndirected | allDirected)
            {
                // Cycles below minSize are discarded, whichever search found them.
                Cqsf[] found = !allUndirected ? ahuU.hhuT(graph) : ahuU.Mhu0(graph);
                for (int index = 0; index < found.Length; ++index)
                {
                    Cqsf cycle = found[index];
                    if (cycle.Count >= minSize)
                        cycles.Add(cycle);
                }
            }
            else
                cycles.WqOY(CollectBranches(graph, directions, minSize));
            return cycles;
        }

        /// <summary>
        /// Grows branches inward from leaves in two passes. Degree-1 nodes whose only edge is
        /// directed into them seed the first queue. Each dequeued node is merged, together with its
        /// own branch, into the branch of its CApn source. A parent whose count reaches all but one
        /// of its edges is queued as well, if YAp5() is 1 and its CApn edge is directed. A second
        /// pass repeats this over undirected edges for nodes the first pass left untouched.
        /// </summary>
        private static System.Collections.Generic.IList<object> CollectBranches(
          zaldaNia.Algorithms.Graph graph,
          IDataProvider directions,
          int minSize)
        {
            Lqf3 result = new Lqf3();
            // These arrays are indexed by mApJ(), so every node index must lie below yAmf().
            Cqsf[] directedBranches = new Cqsf[graph.yAmf()];
            Cqsf[] undirectedBranches = new Cqsf[graph.yAmf()];
            int[] directedCounts = new int[graph.yAmf()];
            int[] undirectedCounts = new int[graph.yAmf()];
            Cqsf directedQueue = new Cqsf();
            Cqsf undirectedQueue = new Cqsf();
            oqwb visited = new oqwb();
            NqCc parentEdges = graph.IjbT();

            for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
            {
                rAp6 node = nodeCursor.qjnJ;
                if (node.EApx() == 1)
                {
                    zaldaNia.Algorithms.Edge edge = node.QApv().SjnK;
                    if (!IsUndirected(edge, directions) && (object)edge.Target == (object)node)
                    {
                        directedQueue.Add(node);
                        directedBranches[node.mApJ()] = new Cqsf();
                    }
                }
            }

            while (!directedQueue.kqOp())
            {
                rAp6 leaf = directedQueue.GqsS();
                rAp6 parent = leaf.CApn.Source;
                int parentIndex = parent.mApJ();
                if (directedBranches[parentIndex] == null)
                    directedBranches[parentIndex] = new Cqsf();
                Cqsf branch = directedBranches[parentIndex];
                branch.Add(leaf);
                branch.sqOo(directedBranches[leaf.mApJ()]);
                directedCounts[parentIndex]++;
                // Example: a parent of degree 3 becomes ready after two children (3 − 1) have been
                // merged into it.
                if (directedCounts[parentIndex] == parent.EApx() - 1)
                {
                    if (parent.YAp5() == 1 && !IsUndirected(parent.CApn, directions))
                        directedQueue.XqOG(parent);
                }
            }

            // Each root is emitted at most once across both passes. The +1 counts the root that
            // bqOR adds, so with minSize 4 a branch needs three members.
            oqwb collected = new oqwb();
            for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
            {
                rAp6 node = nodeCursor.qjnJ;
                Cqsf branch = directedBranches[node.mApJ()];
                if (branch == null)
                {
                    if (node.EApx() == 1)
                    {
                        // An undirected leaf seeds the second pass only if its neighbour has no
                        // directed branch; the edge to that neighbour is stored as the leaf's
                        // parent edge.
                        zaldaNia.Algorithms.Edge edge = node.QApv().SjnK;
                        if (IsUndirected(edge, directions))
                        {
                            rAp6 neighbor = edge.jAye(node);
                            if (directedBranches[neighbor.mApJ()] == null)
                            {
                                undirectedQueue.Add(node);
                                undirectedBranches[node.mApJ()] = new Cqsf();
                                visited.Add(node);
                                parentEdges.Set(node, edge);
                            }
                        }
                    }
                }
                else if (branch.Count + 1 >= minSize && !collected.Contains(node))
                {
                    collected.Add(node);
                    branch.bqOR(node);
                    result.Add(branch);
                }
            }

            // Uses the same merging as the directed pass, but the parent is the far end of the
            // stored parent edge rather than an edge source.
            while (!undirectedQueue.kqOp())
            {
                rAp6 leaf = undirectedQueue.GqsS();
                rAp6 parent = ((zaldaNia.Algorithms.Edge)parentEdges.Get(leaf)).jAye(leaf);
                int parentIndex = parent.mApJ();
                if (undirectedBranches[parentIndex] == null)
                    undirectedBranches[parentIndex] = new Cqsf();
                Cqsf branch = undirectedBranches[parentIndex];
                branch.Add(leaf);
                branch.sqOo(undirectedBranches[leaf.mApJ()]);
                undirectedCounts[parentIndex]++;
                // Once all but one edge are absorbed, the parent is queued through an undirected
                // edge to a neighbour that is unvisited and outside all directed branches. If
                // several qualify, the last one found becomes its parent edge.
                if (undirectedCounts[parentIndex] == parent.EApx() - 1)
                {
                    bool hasParentEdge = false;
                    for (fqJR edgeCursor = parent.QApv(); edgeCursor.vj5N(); edgeCursor.fj57())
                    {
                        zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                        rAp6 neighbor = edge.jAye(parent);
                        if (!visited.Contains(neighbor) && directedBranches[neighbor.mApJ()] == null && IsUndirected(edge, directions))
                        {
                            hasParentEdge = true;
                            parentEdges.Set(parent, edge);
                        }
                    }
                    if (hasParentEdge)
                    {
                        undirectedQueue.XqOG(parent);
                        visited.Add(parent);
                    }
                }
            }

            // Applies the same emission rule as the directed pass; nodes already collected there
            // are skipped.
            for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
            {
                rAp6 node = nodeCursor.qjnJ;
                Cqsf branch = undirectedBranches[node.mApJ()];
                if (branch != null && branch.Count + 1 >= minSize && !collected.Contains(node))
                {
                    collected.Add(node);
                    branch.bqOR(node);
                    result.Add(branch);
                }
            }

            // Hands the parent-edge map obtained from IjbT back to the graph.
            graph.Djb6(parentEdges);
            return result;
        }

        /// <summary>
        /// Reverses every recorded edge a second time, restoring the orientation the edges had
        /// before AnalyzeDirections.
        /// </summary>
        private void RestoreEdges(zaldaNia.Algorithms.Graph graph, Phhn reversedEdges)
        {
            for (fqJR edgeCursor = reversedEdges.thhs(); edgeCursor.vj5N(); edgeCursor.fj57())
                graph.ReverseEdge(edgeCursor.SjnK);
        }

        /// <summary>
        /// A direction of zero means undirected; directions must be non-null when this is called.
        /// </summary>
        private static bool IsUndirected(zaldaNia.Algorithms.Edge edge, IDataProvider directions)
        {
            return directions.GetDouble(edge) == 0.0;
        }
    }
}
