/*
 * Turns the graph held in planarInformation into a planar layout. Run hides edges and peels off
 * chains of degree-one nodes whose edge has type 1. It builds a planar subgraph, then puts the
 * removed edges back: edges with a nonzero provider value go first through the reinserter, and the
 * rest go through a timed, cost-driven inserter. After each stage the per-node first and last edge
 * markers in edgeTypes are recomputed so they stay consistent with the current edge types. The
 * setters must be called before Run, and Cleanup undoes the layout afterwards.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace Planarization
{
    internal class Planarizer : MaximumPlanarSubgraphSimplifier, IProcessDirected, IProcessConnected
    {
        private PlanarInformation planarInformation;

        private EdgeTypeData edgeTypes;
        private IEdgeMap selectedEdgePairs;
        private IEdgeMap edgeConstraint;
        private IEdgeMap backEdgeSubset;
        private IEdgeDataMap edgeData;
        private IEdgeMap edgeSubset;

        /// <summary>
        /// Edges returned by the group handler during Run, kept so that Cleanup can remove them
        /// from the graph later.
        /// </summary>
        private EdgeList createdEdges;

        private bool automaticBreadthFirstDepthRefinement;
        private bool planarizeOnly;

        private ElapsedTimer timer;
        /// <summary>
        /// Elapsed milliseconds of the planar subgraph computation alone, measured from the timer
        /// restart just before the builder is created.
        /// </summary>
        private int totalMs;

        /// <summary>
        /// Covers priority reinsertion, group handling and the timed insertion, because the timer
        /// is restarted just before the reinserter is built and read only after Insert.
        /// </summary>
        private int sccMs;
        /// <summary>
        /// Covers only the optional Reinsert pass, so it stays near zero when that pass is skipped.
        /// </summary>
        private int pccMs;

        /// <summary>
        /// Number of priority edges waiting for reinsertion, counted before the loop that pops
        /// them.
        /// </summary>
        private int totalBacktrackSize;
        private int finalBacktrackSize;

        /// <summary>
        /// Start of the Run call in milliseconds, used both by HasTimeLeft and by the
        /// remaining-time budget given to the timed inserter.
        /// </summary>
        private long startTime;

        private AbortHandler abortHandler;

        /// <summary>
        /// Passed unchanged to the final Reinsert call.
        /// </summary>
        private int maximalPathSearchDepth = -1;

        /// <summary>
        /// Handed to the subgraph builder only when time is still left; otherwise the builder keeps
        /// its own setting.
        /// </summary>
        private int breadthFirstDepth = 50;

        /// <summary>
        /// long.MaxValue means no limit: HasTimeLeft then always answers true unless an abort was
        /// raised.
        /// </summary>
        private long maximumRuntime = long.MaxValue;

        public Int64 MaximumRuntime
        {
            get { return maximumRuntime; }
            set { maximumRuntime = value; }
        }

        public PlanarInformation PlanarInformation
        {
            set { planarInformation = value; }
        }

        public bool PlanarizeOnly
        {
            set { planarizeOnly = value; }
        }

        public int MaximalPathSearchDepth
        {
            get { return maximalPathSearchDepth; }
            set { maximalPathSearchDepth = value; }
        }

        public bool AutomaticBreadthFirstDepthRefinement
        {
            get { return automaticBreadthFirstDepthRefinement; }
            set { automaticBreadthFirstDepthRefinement = value; }
        }

        public int BreadthFirstDepth
        {
            get { return breadthFirstDepth; }
            set { breadthFirstDepth = value; }
        }

        public EdgeTypeData EdgeTypes
        {
            set { edgeTypes = value; }
        }

        public IEdgeMap EdgeConstraint
        {
            set { edgeConstraint = value; }
        }

        public IEdgeDataMap EdgeData
        {
            set { edgeData = value; }
        }

        public IEdgeMap SelectedEdgePairs
        {
            set { selectedEdgePairs = value; }
        }

        public IEdgeMap BackEdgeSubset
        {
            set { backEdgeSubset = value; }
        }

        public IEdgeMap EdgeSubset
        {
            set { edgeSubset = value; }
        }

        public int TotalMS
        {
            get { return totalMs; }
        }

        public int SCC_MS
        {
            get { return sccMs; }
        }

        public int PCC_MS
        {
            get { return pccMs; }
        }

        public int TotalBacktrackSize
        {
            get { return totalBacktrackSize; }
        }

        public int FinalBacktrackSize
        {
            get { return finalBacktrackSize; }
        }

        public Planarizer()
        {
            edgeTypes = null;
            selectedEdgePairs = null;
            edgeConstraint = null;
            backEdgeSubset = null;
            edgeData = null;
            edgeSubset = null;

            timer = new ElapsedTimer();
        }

        /// <summary>
        /// Requires PlanarInformation and EdgeTypes to be set, since edgeTypes is used right after
        /// the null check. The other maps may stay null and are passed on as they are.
        /// </summary>
        public virtual void Run()
        {
            if (planarInformation == null)
                throw new Exception("Forgot to set PlanarInformation!");

            edgeTypes.Initialize(planarInformation);

            Graph graph = planarInformation.GetGraph();

            startTime = Timing.CurrentMillis();

            abortHandler = AbortHandler.GetHandler(graph);

            IEdgeMap markedEdges = graph.CreateEdgeMap();

            IDataProvider typeProvider = edgeTypes.GetTypeProvider();

            EdgeHider edgeHider = new EdgeHider(planarInformation);
            // The edges hidden here stay hidden through every later stage and are brought back by
            // each Unhide call before returning.
            edgeHider.Hide();

            EdgeList unassignedEdges = new EdgeList();

            // Type-0 edges are collected before anything changes the types, so the final Reinsert
            // pass sees the original unassigned set.
            for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.Ok(); cursor.Next())
            {
                Edge edge = cursor.Edge;
                if (edgeTypes.GetEdgeType(edge) == 0)
                    unassignedEdges.Add(edge);
            }

            // An empty graph needs no planarization; the first face becomes the outer face and the
            // marking map is released.
            if (graph.GetNodeCount() == 0)
            {
                edgeHider.Unhide();
                planarInformation.SetOuterFace(planarInformation.GetFaces().First());
                graph.DisposeEdgeMap(markedEdges);
                return;
            }

            // A forest is already planar, so only each node's edge order and markers are set by
            // type and the subgraph stages are skipped.
            if (GraphStructure.IsForest(graph))
            {
                OrderEdgesByType(graph, edgeTypes);
                edgeHider.Unhide();
                graph.DisposeEdgeMap(markedEdges);
                return;
            }

            NodeHider nodeHider = new NodeHider(graph);
            NodeList leaves = CollectLeaves(graph);
            NodeList hiddenLeaves = new NodeList();

            // Only leaves whose single edge has type 1 are hidden. When hiding one drops its
            // neighbour to degree 1, the neighbour is queued, so whole type-1 chains are peeled.
            // For a chain a-b-core, a is hidden first, then b.
            while (!leaves.IsEmpty())
            {
                Node leaf = leaves.PopNode();
                // A leaf has degree 1, so the first edge of its cursor is its only edge.
                Edge edge = leaf.GetEdgeCursor().Edge;
                if (edgeTypes.GetEdgeType(edge) == 1)
                {
                    hiddenLeaves.Add(leaf);
                    Node neighbor = edge.Opposite(leaf);
                    nodeHider.Hide(leaf);
                    if (neighbor.GetDegree() == 1)
                        leaves.Add(neighbor);
                }
            }

            EdgePreparer preparer = new EdgePreparer(graph, typeProvider, edgeConstraint);
            preparer.Prepare();

            timer.Restart();

            PlanarSubgraphBuilder subgraphBuilder = new PlanarSubgraphBuilder();
            // When time has already run out, depth refinement is turned off and the breadth-first
            // depth is left at the builder's default.
            if (!HasTimeLeft(graph))
            {
                subgraphBuilder.SetAutomaticDepthRefinement(false);
            }
            else
            {
                subgraphBuilder.SetAutomaticDepthRefinement(automaticBreadthFirstDepthRefinement);
                subgraphBuilder.SetBreadthFirstDepth(breadthFirstDepth);
            }

            subgraphBuilder.SetEdgeTypes(edgeTypes);
            subgraphBuilder.SetEdgeConstraint(edgeConstraint);
            subgraphBuilder.Compute(planarInformation);

            totalMs = (int)timer.GetElapsedMillis();

            EdgeList remainingEdges = new EdgeList();
            EdgeList priorityEdges = new EdgeList();

            // Removed edges split on the provider value: nonzero ones are reinserted one by one
            // with backtracking, and zero ones are left for the cost-based inserter.
            for (IEdgeCursor cursor = subgraphBuilder.GetRemovedEdges().GetEdgeCursor(); cursor.Ok(); cursor.Next())
            {
                Edge edge = cursor.Edge;
                if (typeProvider.GetInt(edge) != 0)
                    priorityEdges.Add(edge);
                else
                    remainingEdges.Add(edge);
            }

            preparer.Assign(planarInformation, remainingEdges, priorityEdges);
            preparer.Restore();

            EdgeList auxiliaryEdges = subgraphBuilder.GetAuxiliaryEdges();

            // Auxiliary edges and their reverses are marked so the listener, the reinserter and
            // the cost map can tell them apart. The marks are turned into type 0 later and cleared
            // at the end.
            for (IEdgeCursor cursor = auxiliaryEdges.GetEdgeCursor(); cursor.Ok(); cursor.Next())
            {
                markedEdges.SetBool(cursor.Edge, true);
                markedEdges.SetBool(planarInformation.GetReverse(cursor.Edge), true);
            }

            EdgeInsertionListener listener = new EdgeInsertionListener(planarInformation, edgeConstraint, backEdgeSubset,
                                                                       markedEdges, selectedEdgePairs, edgeSubset);
            planarInformation.AddListener(listener);

            Node secondTerminal = subgraphBuilder.GetSecondTerminal();
            Node firstTerminal = subgraphBuilder.GetFirstTerminal();

            timer.Restart();

            EdgeReinserter reinserter = new EdgeReinserter(planarInformation, edgeTypes, firstTerminal, secondTerminal);
            reinserter.SetEdgeConstraint(edgeConstraint);
            reinserter.SetMarkedEdges(markedEdges);

            totalBacktrackSize = priorityEdges.Count;

            // The abort check runs before each pop, so a long reinsertion can be stopped between
            // edges. Insert receives the pending list itself together with the auxiliary edges.
            while (!priorityEdges.IsEmpty())
            {
                abortHandler.Check();
                Edge edge = priorityEdges.PopEdge();
                reinserter.Insert(edge, priorityEdges, auxiliaryEdges);
            }

            // Markers are fixed before the hidden leaves return, because ReinsertLeaves positions
            // each leaf's reverse edge relative to its neighbour's first or last marker.
            UpdateFirstAndLastEdges(edgeTypes, markedEdges, firstTerminal, secondTerminal);
            ReinsertLeaves(hiddenLeaves, nodeHider);

            EdgeGroupHandler groupHandler = new EdgeGroupHandler(edgeData, edgeTypes, selectedEdgePairs);
            groupHandler.Apply(planarInformation);

            edgeHider.Unhide();

            // Runs after Unhide so that the discarded edges and their related edges are all
            // visible when their types are reset.
            DiscardEdges(subgraphBuilder.GetDiscardedEdges());

            createdEdges = groupHandler.CreateEdges(planarInformation);

            long now = Timing.CurrentMillis();
            // This is the budget left for the inserter. For example, with maximumRuntime 5000 and
            // 1200 ms already spent, the inserter gets 3800. With the default MaxValue,
            // subtracting a positive elapsed time cannot overflow.
            long remainingTime = maximumRuntime - (now - startTime);

            TimedEdgeInserter inserter = new TimedEdgeInserter(planarInformation, remainingTime);
            // Marked edges cost 1; every other edge costs 10 plus its weight, so an edge of weight
            // 3 costs 13.
            IEdgeMap costs = new InsertionCostMap(markedEdges, planarInformation);
            inserter.SetCosts(costs);
            inserter.Insert(remainingEdges);

            finalBacktrackSize = remainingEdges.Count;
            sccMs = (int)timer.GetElapsedMillis();
            timer.Restart();

            // The extra pass over the originally unassigned edges is skipped in planarize-only
            // mode or when the time budget is used up.
            if (HasTimeLeft(graph) && !planarizeOnly)
                inserter.Reinsert(maximalPathSearchDepth, unassignedEdges);

            pccMs = (int)timer.GetElapsedMillis();
            planarInformation.Refresh();

            // Auxiliary edges are removed before the marking map is disposed, because ClearMarks
            // still writes to that map.
            ClearMarks(auxiliaryEdges, markedEdges);

            graph.DisposeEdgeMap(markedEdges);

            planarInformation.RemoveListener(listener);
        }

        /// <summary>
        /// The list is reversed so the last-hidden leaf, the one nearest the remaining graph, comes
        /// back first. Each leaf's neighbour is then already present, so a chain a-b-core is
        /// restored as b, then a.
        /// </summary>
        private void ReinsertLeaves(NodeList leaves, NodeHider nodeHider)
        {
            leaves.Reverse();

            for (INodeCursor cursor = leaves.GetNodeCursor(); cursor.Ok(); cursor.Next())
            {
                Node leaf = cursor.Node;
                nodeHider.Unhide(leaf, true);

                Edge edge = leaf.GetEdgeCursor().Edge;
                bool outgoing = edge.Source == leaf;
                Node neighbor = outgoing ? edge.Target : edge.Source;

                // For an edge leaving the leaf, that edge becomes the leaf's last edge. Its
                // reverse at the neighbour is placed using the neighbour's first marker, or else
                // the predecessor of its last marker, or else with no reference. It becomes the
                // neighbour's first edge whenever no first marker existed.
                if (outgoing)
                {
                    edgeTypes.SetLastEdge(leaf, edge);
                    Edge first = edgeTypes.GetFirstEdge(neighbor);
                    Edge last = edgeTypes.GetLastEdge(neighbor);

                    if (first != null)
                    {
                        planarInformation.CreateReverse(edge, null, planarInformation.GetReverse(first));
                    }
                    else if (last != null)
                    {
                        Edge previous = planarInformation.GetPrevious(last);
                        planarInformation.CreateReverse(edge, null, planarInformation.GetReverse(previous));
                        edgeTypes.SetFirstEdge(neighbor, planarInformation.GetReverse(edge));
                    }
                    else
                    {
                        planarInformation.CreateReverse(edge);
                        edgeTypes.SetFirstEdge(neighbor, planarInformation.GetReverse(edge));
                    }
                }
                else
                {
                    Edge last = edgeTypes.GetLastEdge(neighbor);
                    Edge first = edgeTypes.GetFirstEdge(neighbor);

                    if (last != null)
                    {
                        planarInformation.CreateReverse(edge, planarInformation.GetReverse(last), null);
                    }
                    else if (first != null)
                    {
                        Edge previous = planarInformation.GetPrevious(first);
                        planarInformation.CreateReverse(edge, planarInformation.GetReverse(previous), null);
                        edgeTypes.SetLastEdge(neighbor, edge);
                    }
                    else
                    {
                        planarInformation.CreateReverse(edge);
                        edgeTypes.SetLastEdge(neighbor, edge);
                    }

                    edgeTypes.SetFirstEdge(leaf, planarInformation.GetReverse(edge));
                }

                // The new reverse edge always gets type 2, matching the first-edge role it plays
                // at one of its endpoints.
                edgeTypes.SetEdgeType(planarInformation.GetReverse(edge), 2);
            }
        }

        private static NodeList CollectLeaves(Graph graph)
        {
            NodeList leaves = new NodeList();

            for (INodeCursor cursor = graph.GetNodeCursor(); cursor.Ok(); cursor.Next())
            {
                Node node = cursor.Node;
                if (node.GetDegree() == 1)
                    leaves.Add(node);
            }

            return leaves;
        }

        /// <summary>
        /// The abort check comes first so an abort always counts as no time left. Graphs under 20
        /// nodes, or runs without a limit, then always count as having time.
        /// </summary>
        private bool HasTimeLeft(Graph graph)
        {
            if (abortHandler.Check())
                return false;

            if (graph.GetNodeCount() < 20)
                return true;

            if (maximumRuntime == long.MaxValue)
                return true;

            long now = Timing.CurrentMillis();
            return maximumRuntime > now - startTime;
        }

        /// <summary>
        /// Maps type 1 to 0, type 0 to 1 and any other type to 2. Sorting therefore places type-1
        /// edges first, unassigned edges next and the rest last.
        /// </summary>
        private static int GetSortKey(Edge edge, EdgeTypeData types)
        {
            int type = types.GetEdgeType(edge);
            if (type == 0)
                return 1;
            if (type == 1)
                return 0;
            return 2;
        }

        private void OrderEdgesByType(Graph graph, EdgeTypeData types)
        {
            PlanarInformation information = types.GetPlanarInformation();
            Edge[] edges = graph.GetEdgeArray();

            // Every forest edge gets a reverse carrying the reversed type before sorting, so the
            // reverses take part in each node's order.
            for (int i = 0; i < edges.Length; i++)
            {
                Edge edge = edges[i];
                Edge reverse = information.AddReverseEdge(edge);
                int type = types.GetEdgeType(edge);
                types.SetEdgeType(reverse, EdgeTypeData.GetReverseType(type));
            }

            // A hashed map is used here, so nothing has to be disposed through the graph
            // afterwards.
            IEdgeMap sortKeys = Maps.CreateHashedEdgeMap();

            for (INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.Ok(); nodeCursor.Next())
            {
                Node node = nodeCursor.Node;

                for (IEdgeCursor cursor = node.GetCyclicEdgeCursor(null); cursor.Ok(); cursor.Next())
                {
                    Edge edge = cursor.Edge;
                    sortKeys.SetInt(edge, GetSortKey(edge, types));
                }

                node.SortEdges(new SortKeyComparer(sortKeys));

                // In the sorted order the first key-0 edge becomes the last marker. The scan stops
                // at the first key-2 edge, which becomes the first marker. For keys [0,0,1,2,2],
                // the first 0 is taken as last and the first 2 as first.
                bool lastSet = false;
                for (IEdgeCursor cursor = node.GetCyclicEdgeCursor(null); cursor.Ok(); cursor.Next())
                {
                    Edge edge = cursor.Edge;
                    if (sortKeys.GetInt(edge) == 0 && !lastSet)
                    {
                        types.SetLastEdge(node, edge);
                        lastSet = true;
                    }
                    else if (sortKeys.GetInt(edge) == 2)
                    {
                        types.SetFirstEdge(node, edge);
                        break;
                    }
                }
            }

            information.CalcFaces();
            information.SetOuterFace(information.GetFaces().First());
        }

        /// <summary>
        /// For non-terminal nodes it finds where the type runs switch in the cyclic order, then
        /// moves each marker to the first unmarked edge of its run. Afterwards every marked edge is
        /// set to type 0.
        /// </summary>
        public virtual void UpdateFirstAndLastEdges(EdgeTypeData types, IEdgeMap markedEdges, Node firstTerminal, Node secondTerminal)
        {
            Graph graph = planarInformation.GetGraph();

            for (INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.Ok(); nodeCursor.Next())
            {
                Node node = nodeCursor.Node;

                if (!firstTerminal.Equals(node) && !secondTerminal.Equals(node))
                {
                    IEdgeCursor cursor = node.GetCyclicEdgeCursor(null);

                    // Leading type-0 edges are skipped so that startType is a real type when the
                    // node has one.
                    while (cursor.Ok() && types.GetEdgeType(cursor.Edge) == 0)
                        cursor.CyclicNext();

                    int startType = types.GetEdgeType(cursor.Edge);
                    int otherType = startType == 2 ? 1 : 2;

                    // With a cyclic order of types [2,2,1,1], the scan starts on the first 2 and
                    // stops on the first 1, which becomes the last marker. The next scan wraps
                    // around to the first 2, which becomes the first marker.
                    while (cursor.Ok() && types.GetEdgeType(cursor.Edge) != otherType)
                        cursor.CyclicNext();

                    if (types.GetEdgeType(cursor.Edge) == 2)
                        types.SetFirstEdge(node, cursor.Edge);
                    else
                        types.SetLastEdge(node, cursor.Edge);

                    while (cursor.Ok() && types.GetEdgeType(cursor.Edge) != startType)
                        cursor.CyclicNext();

                    if (types.GetEdgeType(cursor.Edge) == 2)
                        types.SetFirstEdge(node, cursor.Edge);
                    else
                        types.SetLastEdge(node, cursor.Edge);
                }

                // The marker is cleared and then set again only on an unmarked type-1 edge in the
                // consecutive run starting at it. If the run ends or every edge in it is marked,
                // the node is left without a last marker.
                Edge last = edgeTypes.GetLastEdge(node);
                if (last != null)
                {
                    edgeTypes.SetLastEdge(node, null);
                    IEdgeCursor cursor = node.GetCyclicEdgeCursor(last);
                    do
                    {
                        Edge edge = cursor.Edge;
                        if (edgeTypes.GetEdgeType(edge) != 1)
                            break;
                        if (!markedEdges.GetBool(edge))
                        {
                            edgeTypes.SetLastEdge(node, edge);
                            break;
                        }
                        cursor.CyclicNext();
                    } while (cursor.Edge != last);
                }

                // Same refinement for the first marker over the run of type-2 edges starting at
                // it.
                Edge first = edgeTypes.GetFirstEdge(node);
                if (first != null)
                {
                    edgeTypes.SetFirstEdge(node, null);
                    IEdgeCursor cursor = node.GetCyclicEdgeCursor(first);
                    do
                    {
                        Edge edge = cursor.Edge;
                        if (edgeTypes.GetEdgeType(edge) != 2)
                            break;
                        if (!markedEdges.GetBool(edge))
                        {
                            edgeTypes.SetFirstEdge(node, edge);
                            break;
                        }
                        cursor.CyclicNext();
                    } while (cursor.Edge != first);
                }
            }

            // Marked edges lose their type here, after the markers no longer point at them.
            for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.Ok(); cursor.Next())
            {
                Edge edge = cursor.Edge;
                if (markedEdges.GetBool(edge))
                    edgeTypes.SetEdgeType(edge, 0);
            }
        }

        /// <summary>
        /// Does nothing when the builder added no auxiliary edges. Otherwise the edges are removed,
        /// all marks are reset and the layout is refreshed.
        /// </summary>
        private void ClearMarks(EdgeList auxiliaryEdges, IEdgeMap markedEdges)
        {
            if (!auxiliaryEdges.IsEmpty())
            {
                planarInformation.RemoveEdges(auxiliaryEdges);

                for (IEdgeCursor cursor = planarInformation.GetGraph().GetEdgeCursor(); cursor.Ok(); cursor.Next())
                    markedEdges.SetBool(cursor.Edge, false);

                planarInformation.Refresh();
            }
        }

        /// <summary>
        /// Discarded edges, their related edges and the reverses of those related edges all get
        /// type 0. The markers are then recomputed because they may point at edges that were just
        /// reset.
        /// </summary>
        private void DiscardEdges(IEdgeCursor discardedEdges)
        {
            for (; discardedEdges.Ok(); discardedEdges.Next())
            {
                Edge edge = discardedEdges.Edge;
                edgeTypes.SetEdgeType(edge, 0);

                for (IEdgeCursor cursor = planarInformation.GetRelatedEdges(edge); cursor.Ok(); cursor.Next())
                {
                    edgeTypes.SetEdgeType(cursor.Edge, 0);
                    edgeTypes.SetEdgeType(planarInformation.GetReverse(cursor.Edge), 0);
                }
            }

            for (INodeCursor nodeCursor = planarInformation.GetGraph().GetNodeCursor(); nodeCursor.Ok(); nodeCursor.Next())
            {
                Node node = nodeCursor.Node;

                Edge start = edgeTypes.GetFirstEdge(node);
                Edge first = null;
                if (start != null)
                {
                    // Walks cyclically from the old first marker to the first type-2 edge. If a
                    // full turn finds none, the marker becomes null. A marker on a reset edge thus
                    // moves to the next surviving type-2 edge.
                    IEdgeCursor cursor = node.GetCyclicEdgeCursor(start);
                    do
                    {
                        Edge edge = cursor.Edge;
                        if (edgeTypes.GetEdgeType(edge) == 2)
                            first = edge;
                        cursor.CyclicNext();
                    } while (cursor.Edge != start && first == null);
                }
                edgeTypes.SetFirstEdge(node, first);

                start = edgeTypes.GetLastEdge(node);
                Edge last = null;
                if (start != null)
                {
                    // Same walk for the last marker, looking for a type-1 edge.
                    IEdgeCursor cursor = node.GetCyclicEdgeCursor(start);
                    do
                    {
                        Edge edge = cursor.Edge;
                        if (edgeTypes.GetEdgeType(edge) == 1)
                            last = edge;
                        cursor.CyclicNext();
                    } while (cursor.Edge != start && last == null);
                }
                edgeTypes.SetLastEdge(node, last);
            }
        }

        /// <summary>
        /// Restores and clears the layout, then removes the group-handler edges. The Contains check
        /// skips edges that are no longer in the graph.
        /// </summary>
        public virtual void Cleanup()
        {
            planarInformation.Restore();
            planarInformation.Clear();

            Graph graph = planarInformation.GetGraph();
            if (graph != null && createdEdges != null)
            {
                for (IEdgeCursor cursor = createdEdges.GetEdgeCursor(); cursor.Ok(); cursor.Next())
                {
                    Edge edge = cursor.Edge;
                    if (graph.Contains(edge))
                        graph.RemoveEdge(edge);
                }
            }
        }

        /// <summary>
        /// Orders edges by ascending key from the map filled in OrderEdgesByType.
        /// </summary>
        private sealed class SortKeyComparer : IComparer<object>
        {
            private readonly IEdgeMap sortKeys;

            public SortKeyComparer(IEdgeMap sortKeys)
            {
                this.sortKeys = sortKeys;
            }

            public int Compare(object first, object second)
            {
                int firstKey = sortKeys.GetInt(first);
                int secondKey = sortKeys.GetInt(second);
                return Comparers.Compare(firstKey, secondKey);
            }
        }

        /// <summary>
        /// Cost map for the timed inserter: marked edges cost 1, and any other edge costs 10 plus
        /// its layout weight.
        /// </summary>
        internal class InsertionCostMap : EdgeMapAdapter
        {
            private readonly IEdgeMap markedEdges;

            private readonly PlanarInformation planarInformation;

            public InsertionCostMap(IEdgeMap markedEdges, PlanarInformation planarInformation)
            {
                this.markedEdges = markedEdges;
                this.planarInformation = planarInformation;
            }

            public override int GetInt(object key)
            {
                if (markedEdges.GetBool(key))
                    return 1;

                int weight = planarInformation.GetEdgeWeight((Edge)key);
                return 10 + weight;
            }
        }
    }
}
