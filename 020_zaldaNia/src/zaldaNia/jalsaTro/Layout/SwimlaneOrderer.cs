using System;
using System.Collections;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// An algorithm for optimizing the order of swimlanes in a
	/// swimlane layout.
	/// <p>
	/// Every swimlane is represented by a node of an auxiliary graph. Its weighted edges
	/// reflect the edges between swimlanes and, optionally, the swimlanes that share a group node.
	/// Starting from several orders, neighbouring swimlanes are swapped as long as the sum of the
	/// weighted squared distances between connected swimlanes decreases. The best order found is kept.
	/// Swimlanes that do not allow rearrangement keep their relative order.
	/// </p>
	/// <p>
	/// <code>node2Swimlane</code> must provide a <see cref="SwimlaneNodeData"/> for every node
	/// that belongs to a swimlane. The computed positions are stored in
	/// <see cref="SwimlaneNodeData.SwimlanePos"/>.
	/// </p>
	/// </summary>
	public class SwimlaneOrderer
	{
		/// <summary>
		/// Finds a good swimlane order.
		/// <p>
		/// This algorithm uses five iterations and considers both the edges between swimlanes
		/// and the swimlanes shared by group nodes.
		/// </p>
		/// </summary>
		/// <param name="graph">
		/// the input graph
		/// </param>
		/// <chkType>zaldaNia.jalsaTro.Algorithms.Graph</chkType>
		/// <param name="node2Swimlane">
		/// the mapping of nodes to swimlanes
		/// </param>
		/// <chkType>zaldaNia.jalsaTro.Algorithms.IDataAccessor</chkType>
		public static void OrderSwimlanes(Graph graph, IDataAccessor node2Swimlane)
		{
			OrderSwimlanes(graph, node2Swimlane, 5, GroupInclusion.Mixed);
		}

		/// <summary>
		/// Finds a good swimlane order.
		/// <p>
		/// This algorithm uses the given parameters to stop optimization and to decide
		/// which relations between swimlanes are considered.
		/// </p>
		/// </summary>
		/// <param name="graph">
		/// the input graph
		/// </param>
		/// <chkType>zaldaNia.jalsaTro.Algorithms.Graph</chkType>
		/// <param name="node2Swimlane">
		/// the mapping of nodes to swimlanes
		/// </param>
		/// <chkType>zaldaNia.jalsaTro.Algorithms.IDataAccessor</chkType>
		/// <param name="iterations">
		/// the number of start orders that are optimized
		/// </param>
		/// <param name="mode">
		/// whether edges, groups or both are considered
		/// </param>
		public static void OrderSwimlanes(Graph graph, IDataAccessor node2Swimlane, int iterations, GroupInclusion mode)
		{
		    // A null graph or accessor leaves every swimlane position untouched; no error is
		    // raised.
		    if (graph == null || node2Swimlane == null)
		    {
		        return;
		    }

			// Initialize swimlane graph and maps.
			Graph predGraph = new Graph();
			IEdgeMap edgeWeights = predGraph.CreateEdgeMap();
			INodeMap node2SwimlaneData = predGraph.CreateNodeMap();
			// Auxiliary node indices run from zero to the swimlane count minus one, so node
			// indices can index the position arrays directly.
			GeneratePredecessorGraph(predGraph, edgeWeights, graph, node2Swimlane, node2SwimlaneData, mode);

			// Positions of all swimlanes.
			int[] nodePos = new int[predGraph.NodeCount];
			int[] bestNodePos = new int[predGraph.NodeCount];

			double bestCrossingNumber = Double.MaxValue;
		    // A fixed seed makes the start orders, and so the result, repeat for the same input.
		    ExtendedRandom rng = new ExtendedRandom(7L);
			INodeMap fixedNodes = MapFactory.CreateIndexNodeMap(new bool[predGraph.NodeCount]);
			NodeList movableList = new NodeList();
			NodeList fixedList = new NodeList();
			for (INodeCursor nc = predGraph.GetNodeCursor(); nc.Ok; nc.Next())
			{
				Node node = nc.Node;
				SwimlaneNodeData data = (SwimlaneNodeData) node2SwimlaneData.Get(node);
				if (data.AllowRearrangement)
				{
					movableList.Add(node);
					fixedNodes.SetBool(node, false);
				}
				else
				{
					fixedList.Add(node);
					fixedNodes.SetBool(node, true);
				}
			}
			Node[] movableNodes = movableList.ToNodeArray();
			Node[] fixedNodeArray = fixedList.ToNodeArray();

			// Fixed swimlanes keep their given order.
		    IComparer comparator = new SwimlanePosComparer(node2SwimlaneData);
		    // Fixed swimlanes are sorted by their incoming SwimlanePos so that the merge below
		    // keeps that order in every start order.
		    SortHelper.Sort(fixedNodeArray, comparator);

			// Determine initial order.
			Node[] nodes = GetNodes(movableNodes, fixedNodeArray, rng);

			int iterationCounter = 0;
			// With zero or negative iterations the loop never runs and every swimlane receives
			// position zero from the untouched best array.
			while (iterationCounter < iterations)
			{
				for (int i = 0; i < nodes.Length; i++)
				{
					// Positions must be rebuilt from the new start order before its cost is
					// computed.
					nodePos[nodes[i].Index] = i;
				}
				double currentCrossingNumber = CalcCrossings(predGraph, edgeWeights, nodePos);

				bool improved;
				do
				{
					improved = false;
					for (int i = 1; i < nodes.Length; i++)
					{
						// Two adjacent fixed swimlanes are never swapped, which keeps the fixed
						// order intact while movable lanes pass between them.
						if (fixedNodes.GetBool(nodes[i - 1]) && fixedNodes.GetBool(nodes[i]))
						{
							continue;
						}
						// Only the change caused by the swap is computed, which is cheaper than
						// recomputing the whole cost.
						double delta = CalcCrossings(nodes[i - 1], nodes[i], nodePos, edgeWeights);
						// Only strict improvements are applied, so equal-cost swaps cannot make
						// the pass loop forever.
						if (delta < 0)
						{
							// swap nodes
							nodePos[nodes[i - 1].Index]++;
							nodePos[nodes[i].Index]--;
							Node tmp = nodes[i - 1];
							nodes[i - 1] = nodes[i];
							nodes[i] = tmp;
							// The running cost is kept by adding deltas, so it is never recomputed
							// from scratch after the start.
							currentCrossingNumber += delta;
							improved = true;
						}
					}
				} while (improved);

				// Strict comparison keeps the earliest start order among those of equal cost.
				if (currentCrossingNumber < bestCrossingNumber)
				{
					for (int i = 0; i < nodePos.Length; i++)
					{
						bestNodePos[i] = nodePos[i];
					}
					bestCrossingNumber = currentCrossingNumber;
				}

				// Determine next start order.
				nodes = GetNodes(movableNodes, fixedNodeArray, rng);
			    iterationCounter++;
			}

            // - update swimlane positions
		    for (INodeCursor nc = predGraph.GetNodeCursor(); nc.Ok; nc.Next())
		    {
		        Node node = nc.Node;
		        SwimlaneNodeData o = (SwimlaneNodeData) node2SwimlaneData.Get(node);
		        o.SwimlanePos = bestNodePos[node.Index];
		    }

		    // Maps are disposed before the graph is cleared so they are not left attached to it.
		    predGraph.DisposeNodeMap(node2SwimlaneData);
		    predGraph.DisposeEdgeMap(edgeWeights);
			predGraph.Clear();
		}

        /// <summary>
        /// Shuffles the movable nodes and merges them randomly with the fixed nodes,
        /// keeping the order of the fixed nodes.
        /// </summary>
        private static Node[] GetNodes(Node[] layer1, Node[] layer2, ExtendedRandom rng) 
        {
          rng.Shuffle(layer1);
          Node[] permutation = new Node[layer1.Length + layer2.Length];
          int i = 0;
          int j = 0;
          for (int k = 0; k < permutation.Length; ++k) {
            int rest = (layer1.Length - i) + (layer2.Length - j);
            // A movable node is taken with probability equal to its share of the nodes still left,
            // which gives a uniform random interleaving. For example, with two movable and three
            // fixed nodes left, the fixed list is chosen when the draw is 2, 3 or 4.
            if (rng.NextInt(rest) >= (layer1.Length - i)) {
              permutation[k] = layer2[j++];
            } else {
              permutation[k] = layer1[i++];
            }
          }
          return permutation;
        }

        /// <summary>
        /// Generates the swimlane graph.
        /// It holds one node for every swimlane and weighted edges between swimlanes.
        /// </summary>
        /// <param name="predGraph">resulting graph</param>
        /// <param name="edgeWeights">the weights of the edges of the resulting graph</param>
        /// <param name="graph">input graph</param>
        /// <param name="node2Swimlane">
        /// mapping connects graph nodes to swimlanes
        /// </param>
        /// <param name="node2SwimlaneData">
        /// connects the nodes of the resulting graph to their swimlanes
        /// </param>
        /// <param name="mode">whether edges, groups or both are considered</param>
        static void GeneratePredecessorGraph(Graph predGraph, IEdgeMap edgeWeights, Graph graph, IDataAccessor node2Swimlane, INodeMap node2SwimlaneData, GroupInclusion mode)
        {
            DataMap swimlane2Node = new HashMapping();
            for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
            {
                Node node = nc.Node;
                object swimLane = node2Swimlane.Get(node);
                // Nodes without a swimlane are skipped, and each swimlane object gets exactly one
                // auxiliary node, in order of first appearance.
                if (swimLane == null || swimlane2Node.ContainsKey(swimLane))
                {
                    continue;
                }
                Node predNode = predGraph.CreateNode();
                swimlane2Node.Put(swimLane, predNode);
                node2SwimlaneData.Set(predNode, swimLane);
            }

            // The matrix records the single auxiliary edge per lane pair, always stored with the
            // lower index first, so both passes add weight to the same edge.
            Edge[][] swimlaneEdges = (Edge[][]) ArrayFactory.CreateJaggedArray(typeof(Edge), predGraph.NodeCount, predGraph.NodeCount);
            if (mode == GroupInclusion.OnlyGroups || mode == GroupInclusion.Mixed)
            {
                AddGroupEdges(graph, predGraph, node2Swimlane, swimlane2Node, edgeWeights, swimlaneEdges);
            }
            if (mode == GroupInclusion.IgnoreGroups || mode == GroupInclusion.Mixed)
            {
                AddEdges(graph, predGraph, node2Swimlane, swimlane2Node, edgeWeights, swimlaneEdges);
            }
        }

        /// <summary>
        /// Adds an edge of weight one to the swimlane graph for every edge between two different swimlanes.
        /// </summary>
        static void AddEdges(Graph graph, Graph predGraph, IDataAccessor node2Swimlane, DataMap swimlane2Node,
            IEdgeMap edgeWeights, Edge[][] swimlaneEdges)
        {
            Node[] predNodes = predGraph.GetNodeArray();
            for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
            {
                Edge edge = ec.Edge;
                object swimLane1 = node2Swimlane.Get(edge.Source);
                object swimLane2 = node2Swimlane.Get(edge.Target);
                if (swimLane1 == null || swimLane2 == null)
                {
                    continue;
                }
                Node s = (Node) swimlane2Node.Get(swimLane1);
                Node t = (Node) swimlane2Node.Get(swimLane2);
                // Edges inside one swimlane have no effect on the order and are not represented.
                if (s == t)
                {
                    continue;
                }
                int low = Math.Min(s.Index, t.Index);
                int high = Math.Max(s.Index, t.Index);
                if (swimlaneEdges[low][high] != null)
                {
                    Edge predEdge = swimlaneEdges[low][high];
                    edgeWeights.SetInt(predEdge, edgeWeights.GetInt(predEdge) + 1);
                }
                else
                {
                    Edge predEdge = predGraph.CreateEdge(predNodes[low], predNodes[high]);
                    swimlaneEdges[low][high] = predEdge;
                    edgeWeights.SetInt(predEdge, 1);
                }
            }
        }

        /// <summary>
        /// Adds an edge of weight ten to the swimlane graph for every pair of swimlanes
        /// that hold descendants of the same group node.
        /// </summary>
        static void AddGroupEdges(Graph graph, Graph predGraph, IDataAccessor node2Swimlane, DataMap swimlane2Node,
            IEdgeMap edgeWeights, Edge[][] swimlaneEdges)
        {
            if (!GroupHierarchy.HasGroupingData(graph))
            {
                return;
            }

            GroupHierarchy structure = new GroupHierarchy(graph);
            // This map marks lanes already gathered for the current group, so a lane is listed
            // once even when several descendants lie in it.
            INodeMap collected = predGraph.CreateNodeMap();
            for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next())
            {
                Node node = nodes.Node;
                if (!structure.IsGroupNode(node))
                {
                    continue;
                }

                // collect the swimlanes of all descendants
                NodeList swimlanes = new NodeList();
                for (INodeCursor descendants = structure.GetDescendants(node).Nodes(); descendants.Ok; descendants.Next())
                {
                    Node descendant = descendants.Node;
                    // Group nodes are skipped because only their non-group descendants carry the
                    // lanes that are compared.
                    if (structure.IsGroupNode(descendant))
                    {
                        continue;
                    }
                    object swimLane = node2Swimlane.Get(descendant);
                    if (swimLane == null)
                    {
                        continue;
                    }
                    Node predNode = (Node) swimlane2Node.Get(swimLane);
                    if (!collected.GetBool(predNode))
                    {
                        swimlanes.Add(predNode);
                        collected.SetBool(predNode, true);
                    }
                }

                Node[] swimlaneNodes = swimlanes.ToNodeArray();
                for (int i = 0; i < swimlaneNodes.Length - 1; i++)
                {
                    Node n1 = swimlaneNodes[i];
                    for (int j = i + 1; j < swimlaneNodes.Length; j++)
                    {
                        Node n2 = swimlaneNodes[j];
                        Node source = n1.Index < n2.Index ? n1 : n2;
                        Node target = n1.Index < n2.Index ? n2 : n1;
                        if (swimlaneEdges[source.Index][target.Index] != null)
                        {
                            Edge predEdge = swimlaneEdges[source.Index][target.Index];
                            // A shared group adds weight ten per group, so group membership
                            // outweighs a single edge between lanes.
                            edgeWeights.SetInt(predEdge, edgeWeights.GetInt(predEdge) + 10);
                        }
                        else
                        {
                            Edge predEdge = predGraph.CreateEdge(source, target);
                            swimlaneEdges[source.Index][target.Index] = predEdge;
                            edgeWeights.SetInt(predEdge, 10);
                        }
                    }
                }

                // Marks are reset after each group so the next group starts from empty.
                for (INodeCursor nc = swimlanes.Nodes(); nc.Ok; nc.Next())
                {
                    collected.SetBool(nc.Node, false);
                }
            }
            predGraph.DisposeNodeMap(collected);
        }

        /// <summary>
		/// Returns the change of the weighted cost when two neighbouring nodes are swapped.
		/// </summary>
		/// <param name="n1">first node, moved one position down.</param>
		/// <param name="n2">second node, moved one position up.</param>
		/// <param name="nodePos">node positions</param>
		/// <param name="edgeWeights">edge weights</param>
		/// <returns>difference of the cost after and before the swap.</returns>
		static double CalcCrossings(Node n1, Node n2, int[] nodePos, IDataAccessor edgeWeights) {
		    int crossNumber = 0;
			int n1Pos = nodePos[n1.Index];
			int n2Pos = nodePos[n2.Index];
			for (IEdgeCursor ec = n1.CreateEdgeCursor(); ec.Ok; ec.Next()) {
				Edge e = ec.Edge;
				int pos = nodePos[e.GetOpposite(n1).Index];
				// The edge between the two swapped nodes keeps its length after the swap and is
				// skipped.
				if (pos == n2Pos) {
			      continue;
			    }
				// Moving n1 one position down changes each edge's squared distance. For example,
				// with n1 at 2 and its neighbour at 5, the distance term goes from 9 to 4, a delta
				// of -5 times the weight.
				crossNumber = (int) (crossNumber + edgeWeights.GetInt(e) * (Calc(n1Pos + 1, pos) - Calc(n1Pos, pos)));
			}
			for (IEdgeCursor ec1 = n2.CreateEdgeCursor(); ec1.Ok; ec1.Next()) {
				Edge e = ec1.Edge;
				int pos = nodePos[e.GetOpposite(n2).Index];
				if (pos == n1Pos) {
			      continue;
			    }
				crossNumber = (int) (crossNumber + edgeWeights.GetInt(e) * (Calc(n2Pos - 1, pos) - Calc(n2Pos, pos)));
			}
            return crossNumber;
		}
		
		/// <summary>
		/// Computes the weighted cost of a given ordering of predGraph.
		/// </summary>
		/// <param name="predGraph">Graph to be optimized.</param>
		/// <param name="edgeWeights">Weights of the edges.</param>
		/// <param name="nodePos">Positions of the nodes.</param>
		/// <returns>Cost of the given ordering.</returns>
		static double CalcCrossings(Graph predGraph, IDataAccessor edgeWeights, int[] nodePos) 
		{
		    double crossNumber = 0.0;
			for (INodeCursor nc = predGraph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node v = nc.Node;
				int posv = nodePos[v.Index];
				// Each auxiliary edge is counted once by visiting only out-edges.
				for (IEdgeCursor ec = v.CreateOutEdgeCursor(); ec.Ok; ec.Next()) {
					Edge e = ec.Edge;
					int posw = nodePos[e.Target.Index];
					crossNumber += edgeWeights.GetInt(e) * Calc(posv, posw);
				}
			}
			return crossNumber;
		}

		/// <summary>
		/// Auxiliary function for the cost.
		/// </summary>
		/// <param name="p1">First position</param>
		/// <param name="p2">Second position</param>
		/// <returns>Squared distance of both positions.</returns>
		static double Calc(int p1, int p2) {
		    return Math.Pow((double)Math.Abs(p1 - p2), 2);
		}

		private sealed class SwimlanePosComparer : IComparer {
			private readonly INodeMap node2SwimlaneInformationDP;
		
			public SwimlanePosComparer(INodeMap node2SwimlaneInformationDP) {
				this.node2SwimlaneInformationDP = node2SwimlaneInformationDP;
			}
		
			public int Compare(Object o1, Object o2) {
				SwimlaneNodeData swimlane1 = (SwimlaneNodeData) node2SwimlaneInformationDP.Get(o1);
				SwimlaneNodeData swimlane2 = (SwimlaneNodeData) node2SwimlaneInformationDP.Get(o2);
				// Returns the lane order by stored position; equal positions compare as equal.
				if (swimlane1.SwimlanePos > swimlane2.SwimlanePos) {
					return 1;
				}
				if (swimlane1.SwimlanePos < swimlane2.SwimlanePos) {
					return -1;
				} else {
					return 0;
				}
			}
		}

	    public class SwimlaneNodeData {
	        
	        public SwimlaneNodeData(int swimlanePos, bool allowRearrangement) {
	            this.swimlanePos = swimlanePos;
	            this.allowRearrangement = allowRearrangement;
	        }

	        public virtual int SwimlanePos {
	            get { return swimlanePos;}
	            set { this.swimlanePos = value; }
	        }

	        public virtual bool AllowRearrangement {
	            get { return allowRearrangement; }
	            set { this.allowRearrangement = value; }
	        }

	        private int swimlanePos;
	        private bool allowRearrangement;
	    }
    }
}
