/*
 * Orders swimlanes by building an auxiliary graph with one node per distinct swimlane object and
 * weighted edges between lanes that should lie close together. It then searches for positions that
 * minimize the sum of edge weight times squared position distance. Each round starts from a random
 * order in which non-movable lanes keep the order of their current positions, then improves that
 * order by swapping adjacent lanes while the swap lowers the cost. The best order over all rounds
 * is written back. The objects returned by the node-to-swimlane provider must be PositionInfo
 * instances, since the code casts them to that type.
 */
namespace zaldaNia.Layout
{
	using System;
	using System.Collections.Generic;
	using Graph = zaldaNia.Algorithms.Graph;
	using Edge = zaldaNia.Algorithms.Edge;


    /// <summary>
    /// A utility class for sorting swimlanes.
    /// </summary>
    public static class SwimlaneSort
    {

        /// <summary>
        /// Calls <see cref="Sort(Graph,IDataProvider,int,Priority)"/> with preset iteration count and priority.
        /// </summary>
        public static void Sort([Nonnull] Graph graph, [Nonnull] IDataProvider node2Swimlane)
        {
            Sort(graph, node2Swimlane, 5, Priority.Mixed);
        }

        /// <summary>
        /// Orders the swimlanes so that the weighted crossings between them become fewer and
        /// stores the resulting positions in their <see cref="PositionInfo"/> objects.
        /// </summary>
        /// <param name="graph">       the graph to be used. </param>
        /// <param name="node2Swimlane"> the node2Swimlane mapping for all nodes. </param>
        /// <param name="iterations">  the number of improvement rounds. </param>
        /// <param name="mode">        the preferred ordering among multiple swimlanes. </param>
        public static void Sort([Nonnull] Graph graph, [Nonnull] IDataProvider node2Swimlane, int iterations, Priority mode)
        {
            // Null arguments end the call quietly and leave every PositionInfo unchanged.
            if (node2Swimlane == null || graph == null)
            {
                return;
            }

            // In the auxiliary lane graph, edgeWeight holds the integer weight of each lane pair,
            // and node maps each lane node back to its swimlane object.
            Graph k33 = new Graph();
            IEdgeMap edgeWeight = k33.CreateEdgeMap();
            INodeMap node = k33.CreateNodeMap();

            transformToK33(k33, edgeWeight, graph, node2Swimlane, node, mode);

            // Both arrays are indexed by lane node index and hold positions from 0 to the lane
            // count minus 1.
            int[] position = new int[k33.GetNodeCount()];
            int[] bestPosition = new int[k33.GetNodeCount()];
            double minIntersections = double.MaxValue;

            // A fixed seed makes the shuffles, and therefore the result, repeat for the same
            // input.
            SeededRandom random = new SeededRandom(7L);
            INodeMap keepsOrder = Maps.CreateIndexNodeMap(new bool[k33.GetNodeCount()]);
            NodeList movableNodes = new NodeList();
            NodeList orderedNodes = new NodeList();
            for (INodeCursor nodes = k33.GetNodeCursor(); nodes.Ok(); nodes.Next())
            {
                Node n = nodes.Node;
                // Non-movable lanes are flagged in keepsOrder; the swap loop never exchanges two
                // flagged neighbours, which keeps their relative order.
                if (((PositionInfo)node.Get(n)).Movable)
                {
                    movableNodes.Add(n);
                    keepsOrder.SetBool(n, false);
                }
                else
                {
                    orderedNodes.Add(n);
                    keepsOrder.SetBool(n, true);
                }
            }

            Node[] freeNodes = movableNodes.ToNodeArray();
            Node[] nodesToSort = orderedNodes.ToNodeArray();
            IComparer<object> nodeComparator = new AnonymousComparator(node);
            // Fixed lanes are sorted by their incoming Position so that every shuffle lists them
            // in that order.
            ArrayUtil.Sort(nodesToSort, nodeComparator);

            Node[] current = shuffle(freeNodes, nodesToSort, random);

            for (int j = 0; j < iterations; j++)
            {
                for (int i = 0; i < current.Length; i++)
                {
                    // Positions are rebuilt from the array order because the swap step and
                    // getDeltaIntersections read them by node index.
                    position[current[i].GetIndex()] = i;
                }
                // This is the cost of the starting order. After this, it is kept current by adding
                // each accepted swap's delta instead of being recomputed.
                double prevIntersections = computeIntersections(k33, edgeWeight, position);

                bool swapped;
                do
                {
                    swapped = false;
                    // Passes over adjacent pairs repeat, as in a bubble sort, until a whole pass
                    // makes no swap. A swap is taken only when the integer delta is strictly
                    // negative, so each swap lowers the non-negative cost and the loop ends.
                    for (int i = 1; i < current.Length; i++)
                    {
                        if (keepsOrder.GetBool(current[i - 1]) && keepsOrder.GetBool(current[i]))
                        {
                            continue;
                        }
                        double delta = getDeltaIntersections(current[i - 1], current[i], position, edgeWeight);
                        if (delta < 0)
                        {
                            // The two positions change along with the array so they stay
                            // consistent for the next pair.
                            position[current[i - 1].GetIndex()]++;
                            position[current[i].GetIndex()]--;
                            Node tempIt = current[i - 1];
                            current[i - 1] = current[i];
                            current[i] = tempIt;
                            prevIntersections += delta;
                            swapped = true;
                        }
                    }
                } while (swapped);

                // Only a strictly lower cost replaces the best, so among equal costs the earliest
                // round wins.
                if (minIntersections > prevIntersections)
                {
                    for (int k = 0; k < position.Length; k++)
                    {
                        bestPosition[k] = position[k];
                    }
                    minIntersections = prevIntersections;
                }

                current = shuffle(freeNodes, nodesToSort, random);
            }

            // Only the best positions are stored; if iterations is zero or less, no round runs and
            // every lane gets position 0.
            for (INodeCursor nodes = k33.GetNodeCursor(); nodes.Ok(); nodes.Next())
            {
                Node n = nodes.Node;
                ((PositionInfo)node.Get(n)).Position = bestPosition[n.GetIndex()];
            }

            // The auxiliary graph and its maps are released here, while the swimlane objects keep
            // their new positions.
            k33.DisposeNodeMap(node);
            k33.DisposeEdgeMap(edgeWeight);
            k33.Dispose();
        }

        /// <summary>
        /// Permutes the free lanes in place and interleaves them at random with the fixed lanes,
        /// keeping the fixed lanes' order. At each slot a fixed lane is taken when the draw over
        /// the remaining total is at least the number of free lanes left. For example, with two
        /// free lanes and one fixed lane left, a draw out of 3 picks the fixed lane only on 2. Once
        /// one list is used up, every draw takes from the other.
        /// </summary>
        private static Node[] shuffle(Node[] c, Node[] c1, SeededRandom random)
        {
            random.Permute(c);
            Node[] rv = new Node[c.Length + c1.Length];
            int i1 = 0;
            int i2 = 0;
            for (int j = 0; j < rv.Length; j++)
            {
                if (random.NextInt(c.Length - i1 + c1.Length - i2) >= c.Length - i1)
                {
                    rv[j] = c1[i2++];
                }
                else
                {
                    rv[j] = c[i1++];
                }
            }
            return rv;
        }

        /// <summary>
        /// Creates one lane node per distinct non-null swimlane object, so nodes without a swimlane
        /// are ignored, then adds weighted lane edges according to mode. newEdges is indexed by
        /// [lower index][higher index] and shared by both passes. Each unordered lane pair
        /// therefore gets at most one edge, and Mixed adds both kinds of weight onto it.
        /// </summary>
        private static void transformToK33(Graph k33, IEdgeMap edgeWeight, Graph graph, IDataProvider node2Swimlane, INodeMap reverseMap, Priority mode)
        {
            IDictionary<object, object> map = new HashMap();

            for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok(); nodes.Next())
            {
                Node node = nodes.Node;
                object swl = node2Swimlane.Get(node);
                if (swl != null && !map.ContainsKey(swl))
                {
                    Node newNode = k33.CreateNode();
                    map[swl] = newNode;
                    reverseMap.Set(newNode, swl);
                }
            }

            Edge[][] newEdges = (Edge[][])ArrayFactory.Create(typeof(Edge), k33.GetNodeCount(), k33.GetNodeCount());
            if (mode == Priority.HorizontalEdgesFirst || mode == Priority.Mixed)
            {
                transformToK33Horizontal(graph, k33, node2Swimlane, map, edgeWeight, newEdges);
            }
            if (mode == Priority.SkyscraperEdgesFirst || mode == Priority.Mixed)
            {
                transformToK33Skyscraper(graph, k33, node2Swimlane, map, edgeWeight, newEdges);
            }
        }

        /// <summary>
        /// Adds weight 1 for each original edge whose ends lie in two different lanes; edges inside
        /// one lane, or touching a node without a lane, add nothing. For example, three edges
        /// between lanes A and B give one lane edge of weight 3.
        /// </summary>
        private static void transformToK33Skyscraper(Graph graph, Graph k33, IDataProvider node2Swimlane, IDictionary<object, object> map, IEdgeMap edgeWeight, Edge[][] newEdges)
        {
            Node[] k33Nodes = k33.GetNodeArray();
            IEdgeCursor edges = graph.GetEdgeCursor();
            while (edges.Ok())
            {
                Edge e = edges.Edge;
                object sourceSwimlane = node2Swimlane.Get(e.Source);
                object targetSwimlane = node2Swimlane.Get(e.Target);
                if (sourceSwimlane != null && targetSwimlane != null)
                {
                    Node source = (Node)map[sourceSwimlane];
                    Node target = (Node)map[targetSwimlane];
                    if (!ReferenceEquals(source, target))
                    {
                        int min = Math.Min(source.GetIndex(), target.GetIndex());
                        int max = Math.Max(source.GetIndex(), target.GetIndex());
                        if (newEdges[min][max] != null)
                        {
                            int weight = edgeWeight.GetInt(newEdges[min][max]);
                            edgeWeight.SetInt(newEdges[min][max], weight + 1);
                        }
                        else
                        {
                            newEdges[min][max] = k33.CreateEdge(k33Nodes[min], k33Nodes[max]);
                            edgeWeight.SetInt(newEdges[min][max], 1);
                        }
                    }
                }
                edges.Next();
            }
        }

        /// <summary>
        /// For each group node, collects the distinct lanes of its direct non-group children and
        /// adds weight 10 for every pair of them, so one shared group counts as much as ten
        /// connecting edges. For example, children in lanes A, B and C add 10 to A-B, A-C and B-C.
        /// Graphs without grouping add nothing.
        /// </summary>
        private static void transformToK33Horizontal(Graph graph, Graph k33, IDataProvider node2Swimlane, IDictionary<object, object> map, IEdgeMap edgeWeight, Edge[][] newEdges)
        {
            if (!Grouping.IsGrouped(graph))
            {
                return;
            }

            Grouping grouping = new Grouping(graph);
            INodeMap collected = k33.CreateNodeMap();
            for (INodeCursor groups = graph.GetNodeCursor(); groups.Ok(); groups.Next())
            {
                Node group = groups.Node;
                if (!grouping.IsGroupNode(group))
                {
                    continue;
                }

                NodeList lanes = new NodeList();
                for (INodeCursor children = grouping.GetChildren(group).Nodes(); children.Ok(); children.Next())
                {
                    Node child = children.Node;
                    if (grouping.IsGroupNode(child))
                    {
                        continue;
                    }
                    object swl = node2Swimlane.Get(child);
                    if (swl == null)
                    {
                        continue;
                    }
                    Node lane = (Node)map[swl];
                    // collected removes duplicate lanes within one group so each pair is weighted
                    // once per group.
                    if (!collected.GetBool(lane))
                    {
                        lanes.Add(lane);
                        collected.SetBool(lane, true);
                    }
                }

                Node[] nodes = lanes.ToNodeArray();
                int ix = 0;
                while (ix < nodes.Length - 1)
                {
                    Node n = nodes[ix];
                    int j = ix + 1;
                    while (j < nodes.Length)
                    {
                        Node n2 = nodes[j];
                        Node low = n.GetIndex() < n2.GetIndex() ? n : n2;
                        Node high = n.GetIndex() < n2.GetIndex() ? n2 : n;
                        if (newEdges[low.GetIndex()][high.GetIndex()] != null)
                        {
                            Edge edge = newEdges[low.GetIndex()][high.GetIndex()];
                            int weight = edgeWeight.GetInt(edge);
                            edgeWeight.SetInt(edge, weight + 10);
                        }
                        else
                        {
                            Edge newEdge = k33.CreateEdge(low, high);
                            newEdges[low.GetIndex()][high.GetIndex()] = newEdge;
                            edgeWeight.SetInt(newEdge, 10);
                        }
                        j++;
                    }
                    ix++;
                }

                // The flags are cleared so that the next group can collect these lanes again.
                for (INodeCursor it = lanes.Nodes(); it.Ok(); it.Next())
                {
                    collected.SetBool(it.Node, false);
                }
            }
            grouping.Dispose();
            k33.DisposeNodeMap(collected);
        }

        /// <summary>
        /// Returns the cost change if n1 and n2 swap places; n2 must sit directly after n1, so n1
        /// moves to pos1+1 and n2 to pos2-1. The edge between the two is skipped because their
        /// distance stays one. For example, n1 at 0 with a weight-2 edge to a lane at 3 contributes
        /// 2*((3-1)^2-(3-0)^2) = -10.
        /// </summary>
        private static double getDeltaIntersections(Node n1, Node n2, int[] position, IDataProvider edgeWeight)
        {
            int delta = 0;
            int pos1 = position[n1.GetIndex()];
            int pos2 = position[n2.GetIndex()];

            for (IEdgeCursor edges = n1.GetEdgeCursor(); edges.Ok(); edges.Next())
            {
                Edge edge = edges.Edge;
                int oppPos = position[edge.Opposite(n1).GetIndex()];
                if (oppPos == pos2)
                {
                    continue;
                }
                delta += (int) (edgeWeight.GetInt(edge) * (choose(pos1 + 1, oppPos) - choose(pos1, oppPos)));
            }

            for (IEdgeCursor edges = n2.GetEdgeCursor(); edges.Ok(); edges.Next())
            {
                Edge edge = edges.Edge;
                int oppPos = position[edge.Opposite(n2).GetIndex()];
                if (oppPos == pos1)
                {
                    continue;
                }
                delta += (int) (edgeWeight.GetInt(edge) * (choose(pos2 - 1, oppPos) - choose(pos2, oppPos)));
            }
            return delta;
        }

        /// <summary>
        /// Gives the total cost of a placement: the sum of weight times squared position distance
        /// over all lane edges. For example, a weight-10 edge between positions 0 and 2 adds 40.
        /// </summary>
        private static double computeIntersections(Graph graph, IDataProvider edgeWeight, int[] position)
        {
            double intersections = 0;
            IEdgeCursor ec = graph.GetEdgeCursor();
            while (ec.Ok())
            {
                Edge edge = ec.Edge;
                int sourcePos = position[edge.Source.GetIndex()];
                int targetPos = position[edge.Target.GetIndex()];
                intersections += edgeWeight.GetInt(edge)*choose(sourcePos, targetPos);
                ec.Next();
            }
            return intersections;
        }

        /// <summary>
        /// Returns the squared distance between two positions as a double; for example, 1 and 4
        /// give 9.
        /// </summary>
        private static double choose(int i1, int i2)
        {
            return Math.Pow(Math.Abs(i1 - i2), 2);
        }

        /// <summary>
        /// Info object of a swimlane holding its position and whether the sorting may move it freely. </summary>
        public class PositionInfo
        {

            private int pos;
            private bool movable;

            /// <summary>
            /// The constructor accepts any position, but the Position setter rejects negative
            /// values with an ArgumentException.
            /// </summary>
            public PositionInfo(int pos, bool movable)
            {
                this.pos = pos;
                this.movable = movable;
            }

            /// <summary>
            /// Returns the position of the swimlane. </summary>
            public virtual int Position
            {
                get
                {
                    return this.pos;
                }
                set
                {
                    if (value < 0)
                    {
                        throw new System.ArgumentException("Negative position: " + value);
                    }
                    this.pos = value;
                }
            }


            /// <summary>
            /// Indicates whether the swimlane may be placed freely. </summary>
            /// <value> <c>false</c> indicates that the swimlane keeps its order
            /// relative to the other such swimlanes, given by their positions. </value>
            public virtual bool Movable
            {
                get
                {
                    return this.movable;
                }
                set
                {
                    this.movable = value;
                }
            }
        }

        /// <summary>
        /// Orders lane nodes by the ascending Position of the swimlane each one maps to through the
        /// node map; equal positions compare as 0.
        /// </summary>
        private sealed class AnonymousComparator : IComparer<object>
        {
            public AnonymousComparator(INodeMap node)
            {
                this.node = node;
            }

            private readonly INodeMap node;

            public int Compare(object x, object y)
            {
                PositionInfo infoX = (PositionInfo)node.Get(x);
                PositionInfo infoY = (PositionInfo)node.Get(y);
                if (infoX.Position > infoY.Position)
                {
                    return 1;
                }
                if (infoX.Position < infoY.Position)
                {
                    return -1;
                }
                return 0;
            }
        }
    }
}
