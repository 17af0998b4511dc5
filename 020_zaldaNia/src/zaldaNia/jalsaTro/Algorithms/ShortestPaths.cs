/*
 * Computes shortest paths in a graph: unit-cost breadth-first search, relaxation in topological
 * order for acyclic graphs, Dijkstra, a queue-based label-correcting method that can report
 * non-convergence, an automatic choice among these, all-pairs distances by reweighting, a
 * bidirectional single-pair search, breadth-first path marking and two paths from one source to
 * one target. The array overloads do the work on arrays indexed by Edge.Index and Node.Index. Each
 * map overload copies edge costs from an IDataAccessor into an array, runs the array overload,
 * then copies the per-node results into the given INodeMaps. Per node, pred holds the edge by
 * which the node was reached, which GetPathEdges and GetPathNodes follow back from a target until
 * they meet a null entry.
 */
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Algorithms {
	/// <summary>
	/// Provides static methods to calculate shortest paths in a graph.
	/// <para>
	/// All shortest path algorithms can handle mixed, undirected or directed graphs. Loops and
	/// multi-edges can appear in the graphs. Note that multi-edges have different edge costs in
	/// general.
	/// </para>
	/// <para>
	/// Even for undirected shortest path computation, it is taken into account for each edge
	/// whether it is an outEdge or an inEdge of the respective node. This is important to
	/// ensure the correct behaviour for the case of loops.
	/// </para>
	/// <para>
	/// Each computation routine is available in two flavors. One provides input encapsulation
	/// for all parameters, the other one computes a result based on pre-assigned input parameters.
	/// Input parameters are represented using a wrapper class that encapsulates the desired
	/// parameter type. The so-called <i>mapper</i> classes used as input and return parameter
	/// carriers encapsulate their concrete implementation type. This ensures flexible top-down
	/// evolution that is transparent to the user.
	/// </para>
	/// </summary>
	public class ShortestPaths
	{
		/// <summary>
		/// Private so the class can't be instantiated; every member is static.
		/// </summary>
		private ShortestPaths ()
		{
		}
		
		/// <summary>
		/// Same as the overload below, with a throwaway predecessor array.
		/// </summary>
		public static void Uniform(Graph graph,Node s,bool directed,double[] dist)
		{Uniform(graph,s,directed,dist,new Edge[graph.N]);}
		
		
		/// <summary>
		/// Breadth-first search in which every edge counts 1, so dist[v] is the number of edges on
		/// a fewest-edge path from s, and stays positive infinity for nodes s can't reach. A node
		/// is discovered once, when its pred is first set, and is pushed only then, so the queue
		/// never holds more than N nodes. Example: edges s-&gt;a, a-&gt;b, s-&gt;b give dist 1 for
		/// both a and b, since b is found from s before a is popped.
		/// </summary>
		public static void Uniform(Graph graph,Node s,bool directed,double[] dist,Edge[] pred)
		{
	int numNodes = graph.N;
	LayoutQueue Q = new LayoutQueue(numNodes+1);
	int i = 0;

	for (; i < numNodes; i++) {
		pred[i] = null;
		dist[i] = double.PositiveInfinity;
	}

	dist[s.Index] = 0;
	// Any non-null edge marks s as discovered, so a loop or an edge leading back into s can't
	// relabel it; the marker is cleared once the search ends.
	pred[s.Index] = graph.FirstEdge;
	Q.Push(s);

	while (!Q.IsEmpty()) {
		Node v = (Node)Q.Pop();
		double newDist = dist[v.Index] + 1;
		Edge e = v.FirstOutEdge;
		for(; e != null; e = e.NextOutEdge) {
			int l = e.Target.Index;
			if (pred[l] == null) {
				pred[l] = e;
				dist[l] = newDist;
				Q.Push(e.Target);
			}
		}

		// Undirected mode also walks in-edges from target to source, so each edge can be used in
		// both directions.
		if (!directed) {
			e = v.FirstInEdge;
			for (; e != null; e = e.NextInEdge) {
				int l2 = e.Source.Index;
				if (pred[l2] == null) {
					pred[l2] = e;
					dist[l2] = newDist;
					Q.Push(e.Source);
				}
			}
		}
	}
	pred[s.Index] = null;
}

		
		
		/// <summary>
		/// Map overload: runs the array version and writes dist and pred for every node into the
		/// given maps.
		/// </summary>
		public static void Uniform(Graph graph,Node s,bool directed,INodeMap dist,INodeMap pred)
		{
	double[] rdist = NodeAsDoubleArray(graph);
	Edge[] rpred = NodeAsEdgeArray(graph);

	Uniform(graph, s, directed, rdist, rpred);

	Write2MapDouble(graph, rdist, dist);
    Write2Map(graph, rpred, pred); 
}

		
		
		
		/// <summary>
		/// Same as the overload below, with a throwaway predecessor array.
		/// </summary>
		public static bool BellmanFord(Graph graph,Node s,double[] cost,double[] dist)
		{return BellmanFord(graph,s,cost,dist,new Edge[graph.N]);}
		
		
		/// <summary>
		/// Relaxes the out-edges of each node once, in the order of a topological sort, which gives
		/// shortest distances from s in an acyclic graph with any edge costs, negative ones
		/// included. Returns false at once, leaving dist and pred untouched, when
		/// TopologicalSort.IsAcyclic reports a cycle. Example: edges s-&gt;a (2), s-&gt;b (5),
		/// a-&gt;b (1) force the order s, a, b; s sets a = 2 and b = 5, then a lowers b to 3 with
		/// pred a-&gt;b.
		/// </summary>
		public static bool BellmanFord(Graph graph,Node s,double[] cost,double[] dist,Edge[] pred)
		{
			int numNodes = graph.N;
  			int[] indexMap = new int[numNodes];
  			if (!TopologicalSort.IsAcyclic(graph, indexMap)) {
    			return false;
  			}
  			Node[] nodeMap = new Node[numNodes];

  			INodeCursor nc = graph.CreateNodeCursor();
			while (nc.Ok) {
				// indexMap gives each node its position in the topological order; nodeMap inverts
				// it so the loop below visits the nodes in that order.
				nodeMap[indexMap[nc.Node.Index]] = nc.Node;
				nc.Next();
			}			

  			
  			for(int i = 0; i < numNodes; ++i) {
    			dist[i] = double.PositiveInfinity;
    			pred[i] = null;
  			}
  			dist[s.Index] = 0;
  			// A non-null entry marks s as reached so its out-edges get relaxed; with no edges
  			// there is nothing to relax and null is kept.
  			pred[s.Index] = graph.E == 0 ? null : graph.FirstEdge;
  
    			for(int i = 0 ; i < numNodes; ++i) {
      				Node v = nodeMap[i];
      				int nodeIndex = v.Index;
      				// Only nodes already reached from s are expanded, so unreachable nodes keep
      				// positive infinity and a null pred.
      				if (pred[nodeIndex] != null) {
        				double distInMapValue = dist[nodeIndex];
        				Edge e = v.FirstOutEdge;
        				for(; e != null; e = e.NextOutEdge) {
          					int n = e.Index;
          					int curId = e.Target.Index;
          					// The null test lets the first edge into a node always set it, even
          					// when the sum is not below positive infinity.
          					if (distInMapValue + cost[n] < dist[curId] || pred[curId] == null) {
            					pred[curId] = e;
            					dist[curId] = distInMapValue+cost[n];
          					}
        				}
      				}
  				}
  
  			pred[s.Index] = null;
  			return true;
		}

		
		
		
		/// <summary>
		/// Map overload; the maps are written even when the graph has a cycle, and then receive the
		/// fresh arrays' 0 and null values.
		/// </summary>
		public static bool BellmanFord(Graph graph,Node s,IDataAccessor cost,INodeMap dist,INodeMap pred)
		{
	double[] rcost = EdgeAsDoubleArray(graph, cost);
	double[] rdist = NodeAsDoubleArray(graph);
	Edge[] rpred = NodeAsEdgeArray(graph);

	bool result = BellmanFord(graph, s, rcost, rdist, rpred);

	Write2MapDouble(graph, rdist, dist);
	Write2Map(graph, rpred, pred);

	return result;
}

		
		
		/// <summary>
		/// Same as the overload below, with a throwaway predecessor array.
		/// </summary>
		public static void Dijkstra(Graph graph,Node s,bool directed,double[] cost,double[] dist)
		{Dijkstra(graph,s,directed,cost,dist,new Edge[graph.N]);}
		
		
		/// <summary>
		/// Dijkstra's algorithm with a priority queue keyed by tentative distance; ShortestPathAuto
		/// calls it only when no edge cost is negative. A node with a non-null pred, or s itself,
		/// is already in the heap or has been dequeued, so an improvement uses DecreasePriority;
		/// any other node is labelled for the first time and added. Undirected mode also relaxes
		/// in-edges from target to source. Nodes that s can't reach keep positive infinity and a
		/// null pred.
		/// </summary>
		public static void Dijkstra(Graph graph,Node s,bool directed,double[] cost,double[] dist,Edge[] pred)
		{
			IDoublePriorityQueue heap = new DoubleNodePriorityQueue(graph);
  			int numNodes = graph.N;
  			int i = 0;
  			for (; i < numNodes; ++i)
  			{
    			dist[i] = double.PositiveInfinity;
    			pred[i] = null;
  			}

  			dist[s.Index] = 0.0;
  			heap.Add(s, 0.0);

  			while (!heap.Empty)
  			{
    			Node v = heap.Dequeue();
    			int nodeIndex = v.Index;
    			double distMapValue = dist[nodeIndex];

    			Edge e = v.FirstOutEdge;
    			for (; e != null; e = e.NextOutEdge)
    			{
      				Node o = e.Target;
      				int curId = o.Index;
      				double newDist = distMapValue + cost[e.Index];

      				// With non-negative costs an edge back into s can't lower dist[s] below 0, so
      				// pred of s stays null.
      				if (pred[curId] != null || o == s)
      				{
        				if (newDist < dist[curId])
        				{
          					dist[curId] = newDist;
          					heap.DecreasePriority(o, newDist);
          					pred[curId] = e;
        				}
      				} else {
        				dist[curId] = newDist;
        				heap.Add(o, newDist);
        				pred[curId] = e;
      				}
    			}

    			if (!directed)
    			{
      				e = v.FirstInEdge;
      				for (; e != null; e = e.NextInEdge)
      				{
        				Node o = e.Source;
        				int curId = o.Index;
        				double newDist = distMapValue + cost[e.Index];

        				if (pred[curId] != null || o == s)
        				{
          					if (newDist < dist[curId])
          					{
            					dist[curId] = newDist;
            					heap.DecreasePriority(o, newDist);
            					pred[curId] = e;
          					}
        				} else {
          					dist[curId] = newDist;
          					heap.Add(o, newDist);
          					pred[curId] = e;
        				}
      				}
    			}
  			}
		}

		
		
		
		/// <summary>
		/// Map overload of the array version above.
		/// </summary>
		public static void Dijkstra(Graph graph,Node s,bool directed,IDataAccessor cost,INodeMap dist,INodeMap pred)
		{
	double[] rCost = EdgeAsDoubleArray(graph, cost);
	double[] rDist = NodeAsDoubleArray(graph);
	Edge[] rPred = NodeAsEdgeArray(graph);

	Dijkstra(
		graph,
		s,
		directed,
		rCost,
		rDist,
		rPred);

	Write2MapDouble(graph, rDist, dist);
	Write2Map(graph, rPred, pred);

}

		
		
		/// <summary>
		/// Returns the length of a shortest s-t path from the bidirectional search below, or
		/// positive infinity when t can't be reached; pred then describes the path.
		/// </summary>
		public static double ShortestPath(Graph graph,Node s,Node t,bool directed,double[] cost,Edge[] pred)
		{return shortestPath(graph, s, t,directed,cost,pred);}

		
		/// <summary>
		/// Returns the edges of a shortest s-t path, or an empty list when t is unreachable; the
		/// fresh pred array holds only the entries the search wrote.
		/// </summary>
		public static EdgeList ShortestPath(Graph graph,Node s,Node t,bool directed,double[] cost)
		{
	Edge [] pred = new Edge[graph.N];
	if (ShortestPath(graph, s, t, directed, cost, pred)
		    != double.PositiveInfinity) {
		return GetPathEdges(s, t, pred);
	}
	return new EdgeList();
}


		
		
		/// <summary>
		/// Converts the accessor costs to an array and uses the overload above.
		/// </summary>
		public static EdgeList ShortestPath(Graph graph,Node s,Node t,bool directed,IDataAccessor cost)
		{
			double[] rCost = EdgeAsDoubleArray(graph, cost);
			return ShortestPath(graph,s,t,directed,rCost);
		}

		/// <summary>
		/// Map overload that also returns the length; pred is written for every node, null where
		/// the search wrote nothing.
		/// </summary>
		public static double ShortestPath(Graph graph,Node s,Node t,bool directed,IDataAccessor cost,INodeMap pred)
		{
	double[] rCost = EdgeAsDoubleArray(graph, cost);
	Edge[] rPred = NodeAsEdgeArray(graph);

	double result = shortestPath(graph, s, t, directed, rCost, rPred);

	Write2Map(graph, rPred, pred);

	return result;
}

		/// <summary>
		/// Bidirectional Dijkstra: search 0 grows from s and search 1 from t, each with its own
		/// distances, parent edges and priority queue, and the outer loop alternates one dequeue
		/// per search. Whenever an improved label reaches a node the other search has already
		/// labelled, the sum of both distances is a candidate length, and connectDist keeps the
		/// smallest. Returns connectDist once a meeting node is settled, after writing the path
		/// into pred, or positive infinity when both queues run empty. Entries of pred off the
		/// found path are left as they were.
		/// </summary>
		private static double shortestPath(Graph graph,Node s,Node t,bool directed,double[] cost,Edge[] pred)
		{
	Node[] nodes = new Node[2];
			nodes[0] = s;
			nodes[1] = t;

			// Row 0 belongs to the search from s, row 1 to the search from t; a non-null parent
			// entry, or the search's own start node, means the node is labelled in that search.
			double[][] dist = (double[][])ArrayFactory.CreateArray(typeof(double),2,graph.N); 
			Edge[][] parent = (Edge[][])ArrayFactory.CreateArray(typeof(Edge),2,graph.N); 

			IDoublePriorityQueue[] Q = new IDoublePriorityQueue[2];
			Q[0] = new DoubleNodePriorityQueue(graph);
			Q[1] = new DoubleNodePriorityQueue(graph);

			Q[0].Add(nodes[0], 0.0);
			Q[1].Add(nodes[1], 0.0);

			// as long as no connection is known, connectDist carries no meaning
			bool unconnected = s != t;
			// connectDist is only compared once unconnected is false; with s == t the connection
			// of length 0 is known from the start.
			double connectDist = 0;

			while (!Q[0].Empty || !Q[1].Empty) 
			{
				for (int k = 0; k < 2; ++k) {
					if (Q[k].Empty) {
						continue;
					}
					Node v = Q[k].Dequeue();
					int vIndex = v.Index;

					// Stops when v is labelled by the other search, is no longer in that search's
					// queue, so it has been dequeued there, and lies on the best connection found
					// so far.
					if ((v == nodes[1 - k] || parent[1 - k][vIndex] != null)
						&& !Q[1 - k].Contains(v)
						&& dist[0][vIndex] + dist[1][vIndex] == connectDist) {
						// both searches met: assemble the path from s over v to t
						Node n = v;
						// Walks search 0's parent edges from v back to s and copies them into
						// pred.
						while (n != s) {
							pred[n.Index] = parent[0][n.Index];
							n = pred[n.Index].GetOpposite(n);
						}
						n = v;
						Edge e;
						// Walks search 1's parent edges from v towards t, storing each edge for
						// the node it leads to, so pred points backwards along the whole path.
						while ((e = parent[1][n.Index]) != null) {
							n = e.GetOpposite(n);
							pred[n.Index] = e;
						}
						return connectDist;
					}

					// Directed: search 0 follows out-edges and search 1 follows in-edges against
					// their direction, so both move along s-to-t paths. Undirected: both searches
					// take out-edges first and then switch once to in-edges.
					bool nextIsIn = directed && k == 1;
					Edge edge = nextIsIn ? v.FirstInEdge : v.FirstOutEdge;
					while (true) {
						if (edge == null) {
							if (directed || nextIsIn) {
								break;
							}
							nextIsIn = true;
							edge = v.FirstInEdge;
							continue;
						}
						// GetOpposite lets the same code handle out- and in-edges.
						Node n = edge.GetOpposite(v);
						int nIndex = n.Index;
						double target = dist[k][vIndex] + cost[edge.Index];
						bool improved = false;
						if (parent[k][nIndex] != null || n == nodes[k]) {
							if (target < dist[k][nIndex]) {
								Q[k].DecreasePriority(n, target);
								dist[k][nIndex] = target;
								improved = true;
							}
						} else {
							dist[k][nIndex] = target;
							Q[k].Add(n, target);
							improved = true;
						}

						if (improved) {
							parent[k][nIndex] = edge;
							// The node now carries labels from both searches, so dist[0] + dist[1]
							// is the length of an s-t path through it.
							if (n == nodes[1 - k] || parent[1 - k][nIndex] != null) {
								double otherDist = dist[0][nIndex] + dist[1][nIndex];
								if (unconnected || otherDist < connectDist) {
									unconnected = false;
									connectDist = otherDist;
								}
							}
						}
						edge = nextIsIn ? edge.NextInEdge : edge.NextOutEdge;
					}
				}
			}

			// No meeting node was found: t is unreachable from s.
			pred[t.Index] = null;
	return double.PositiveInfinity;
}

		
		
		/// <summary>
		/// Same as the overload below, with a throwaway predecessor array.
		/// </summary>
		public static bool SubtreeDisassembly(Graph graph,Node s,bool directed,double[] cost,double[] dist)
		{return SubtreeDisassembly(graph,s,directed,cost,dist,new Edge[graph.N]);}
		
		
		/// <summary>
		/// Label-correcting search with a FIFO queue in which null markers split the work into
		/// passes; inQueue keeps each node in the queue at most once, so N nodes plus one marker
		/// fit. Returns true when a pass ends with the queue empty, meaning no distance changed.
		/// Example: on the path s-&gt;a-&gt;b with N = 3, passes 1, 2 and 3 handle s, a and b, and
		/// the third marker finds the queue empty, so true is returned before the count limit ends
		/// the loop.
		/// </summary>
		public static bool SubtreeDisassembly(Graph graph,Node s,bool directed,double[] cost,double[] dist,Edge[] pred)
		{
	// FIFO list containing every vertex whose distance estimation has changed
	int numNodes = graph.N;
	// count is the number of finished passes.
	int count = 0;
	LayoutQueue Q = new LayoutQueue(numNodes+1);
	bool[] inQueue = new bool[numNodes];

	for (int i = 0; i < numNodes; i++) {
		pred[i] = null;
		dist[i] = double.PositiveInfinity;
	}
	dist[s.Index] = 0;
	Q.Push(s);
	inQueue[s.Index] = true;
	// a null entry separates two passes
	Q.Push(null);

	while (count < numNodes) {
		Node u = (Node)Q.Pop();
		// A marker ends a pass; it is pushed again only if the pass queued some node.
		if (u == null) {
			count++;
			if (Q.IsEmpty()) {
				return true;
			}
			Q.Push(null);
			continue;
		}
		int uInd = u.Index;
		inQueue[uInd] = false;
		double distU = dist[uInd];
		Edge e = u.FirstOutEdge;
		for (; e != null; e = e.NextOutEdge) {
			Node v = e.Target;
			int vInd = v.Index;
			double newDist = distU + cost[e.Index];
			// first discovery of a vertex other than the start node, or a shorter distance
			if ((pred[vInd] == null && v != s) || newDist < dist[vInd]) {
				dist[vInd] = newDist;
				pred[vInd] = e;
				if (!inQueue[vInd]) {
					Q.Push(v);
					inQueue[vInd] = true;
				}
			}
		}

		// Undirected mode relaxes in-edges too; a reachable edge with negative cost can then be
		// crossed back and forth, so distances keep falling until the passes run out.
		if (!directed) {
			e = u.FirstInEdge;
			for (; e != null; e = e.NextInEdge) {
				Node v = e.Source;
				int vInd = v.Index;
				double newDist = distU + cost[e.Index];
				if ((pred[vInd] == null && v != s) || newDist < dist[vInd]) {
					dist[vInd] = newDist;
					pred[vInd] = e;
					if (!inQueue[vInd]) {
						Q.Push(v);
						inQueue[vInd] = true;
					}
				}
			}
		}
	}

	// no convergence after numNodes passes: there is a negative cycle
	if (pred[s.Index] != null) {
		// pred of s is set only when a walk from s back to s has negative total cost; pred is then
		// returned without further changes.
		return false;
	}

	// Marks every edge that isn't the pred of its target, and in undirected mode unmarks edges
	// that are the pred of their source, so only pred-tree edges stay unmarked.
	bool[] reached = new bool[graph.N];
	bool[] nonTreeEdges = new bool[graph.E];
	IEdgeCursor neIt = graph.CreateEdgeCursor();
	for (; neIt.Ok; neIt.Next()) {
		Edge e = neIt.Edge;
		if (e != pred[e.Target.Index]) {
			nonTreeEdges[e.Index] = true;
		}
	}
	if (!directed) {
		neIt = graph.CreateEdgeCursor();
		for (; neIt.Ok; neIt.Next()) {
			Edge e = neIt.Edge;
			if (e == pred[e.Source.Index]) {
				nonTreeEdges[e.Index] = false;
			}
		}
	}
	// nonTreeEdges is passed as the edges to leave out; reached then flags the nodes found from s.
	ConnectivityAlgorithms.DepthFirstReachAvoiding(graph, s, directed, nonTreeEdges, reached);

	bool[] covered = new bool[graph.N];
	INodeCursor nodeIt = graph.CreateNodeCursor();
	while ( nodeIt.Ok ){
		Node node = nodeIt.Node;
		// Each node still queued when the passes ran out starts a subtree walk, unless an earlier
		// walk already covered it.
		if (inQueue[node.Index] && !covered[node.Index]){
			DisassembleSubtree(graph,node,directed,reached,covered,pred);
		}
		nodeIt.Next();
	}

	// Also false: the passes did not converge.
	return false;
}

		
		
		
		/// <summary>
		/// Map overload of the array version above.
		/// </summary>
		public static bool SubtreeDisassembly(Graph graph,Node s,bool directed,IDataAccessor cost,INodeMap dist,INodeMap pred)
		{
	double[] rCost = EdgeAsDoubleArray(graph, cost);
	double[] rDist = NodeAsDoubleArray(graph);
	Edge[] rPred = NodeAsEdgeArray(graph);

	bool result = SubtreeDisassembly(graph, s, directed, rCost, rDist, rPred);

	Write2MapDouble(graph, rDist, dist);
	Write2Map(graph, rPred, pred);

	return result;
}

		
		
		/// <summary>
		/// Recursively visits all not yet covered neighbours of a node and assigns the connecting
		/// edge as predecessor of every visited neighbour that is marked as reached.
		/// </summary>
		private static void DisassembleSubtree(Graph graph, Node other, bool directed, bool[] reached, bool[] covered, Edge[] pred)
		{
			// covered is set before any neighbour is visited, so every node is entered at most
			// once across all calls sharing the array, and cycles can't recurse forever; the
			// recursion depth can grow to the number of nodes.
			covered[other.Index] = true;

			Edge oe_il = other.FirstOutEdge;
			for (; oe_il != null; oe_il = oe_il.NextOutEdge) {
				Node cand1 = oe_il.Target;
				int cand1N = cand1.Index;
				if (!covered[cand1N]) {
					if (reached[cand1N]) {
						pred[cand1N] = oe_il;
					}
					// Nodes not flagged in reached are still visited and covered, but their pred
					// is left alone.
					DisassembleSubtree(graph, cand1, directed, reached, covered, pred);
				}
			}

			if (!directed) {
				Edge iel_o = other.FirstInEdge;
				for (; iel_o != null; iel_o = iel_o.NextInEdge) {
					Node cand2 = iel_o.Source;
					int cand2N = cand2.Index;
					if (!covered[cand2N]) {
						if (reached[cand2N]) {
							pred[cand2N] = iel_o;
						}
						DisassembleSubtree(graph, cand2, directed, reached, covered, pred);
					}
				}
			}
		}

		
		
		
		/// <summary>
		/// Same as the overload below, with a throwaway predecessor array.
		/// </summary>
		public static bool ShortestPathAuto(Graph graph,Node s,bool directed,double[] cost,double[] dist)
		{return ShortestPathAuto(graph,s,directed,cost,dist,new Edge[graph.N]);}
		
		
		/// <summary>
		/// Directed mode first tries the topological-order relaxation and returns true when the
		/// graph is acyclic; otherwise any negative edge cost selects SubtreeDisassembly, whose
		/// result is returned, and non-negative costs select Dijkstra, which always reports true.
		/// When BellmanFord finds a cycle it leaves dist and pred untouched, so the later method
		/// fills them.
		/// </summary>
		public static bool ShortestPathAuto(Graph graph,Node s,bool directed,double[] cost,double[] dist,Edge[] pred)
		{
			if (directed && BellmanFord(graph, s, cost, dist, pred)) {
				return true;
			}
			bool hasNegCost = false;
			IEdgeCursor neIt = graph.CreateEdgeCursor();
			while (neIt.Ok) {
				if (cost[neIt.Edge.Index] < 0) {
					hasNegCost = true;
					break;
				}
				neIt.Next();
			}
			if (hasNegCost) {
  				return SubtreeDisassembly(graph, s, directed, cost, dist, pred);
			}
    		Dijkstra(graph, s, directed, cost, dist, pred);
    		return true;
		}

		
		
		
		/// <summary>
		/// Map overload of the array version above.
		/// </summary>
		public static bool ShortestPathAuto(Graph graph,Node s,bool directed,IDataAccessor cost,INodeMap dist,INodeMap pred)
		{
			double[] rCost = EdgeAsDoubleArray(graph, cost);
			double[] rDist = NodeAsDoubleArray(graph);
			Edge[] rPred = NodeAsEdgeArray(graph);
			
			bool result = ShortestPathAuto(graph, s, directed, rCost, rDist, rPred);
			
			Write2MapDouble(graph, rDist, dist);
			Write2Map(graph, rPred, pred);
			
			return result;
		}

		
		
		
		/// <summary>
		/// All-pairs distances by reweighting: a temporary node with zero-cost edges to every node
		/// yields potentials result[] from SubtreeDisassembly, each edge gets cost c +
		/// result[source] - result[target], Dijkstra runs once per node on these costs, and the
		/// potentials are then removed again. dist needs one row per node, each with room for N
		/// entries. Returns false, with dist untouched, when the potentials can't be computed.
		/// </summary>
		public static bool AllPairsShortestPaths(Graph graph,bool directed,double[] cost,double[][] dist)
		{
  			int numEdges = graph.E;
  			Node newNode = graph.CreateNode();
  			EdgeList deletedEdges = new EdgeList();

  			INodeCursor nc = graph.CreateNodeCursor();
  			while (nc.Ok) {
  				Node v = nc.Node;
    			if (v != newNode) {
      				// connect the new node to every node
      				deletedEdges.Push(graph.CreateEdge(newNode, v));
    			}
    			nc.Next();
  			}

  			// Sized after the new edges exist; Array.Copy below fills only the first numEdges
  			// entries and leaves the rest at 0.
  			double[] newCost = new double[graph.E];
  			double[] result = new double[graph.N];
  			Edge[] pred = new Edge[graph.N];

  			// the costs for edges incident to the new node are 0,
  			// all other edges retain their old cost.
  			System.Array.Copy(cost, 0, newCost, 0, numEdges);

  			// The temporary node reaches every node by a zero-cost edge, so every potential is at
  			// most 0.
  			bool badCost = !SubtreeDisassembly(graph, newNode,directed,newCost,result,pred);

  			// delete fabricated edges
  			while (!deletedEdges.Empty) {
    			// The temporary edges and node are removed whatever the outcome, before any
    			// reweighting.
    			graph.RemoveEdge(deletedEdges.PopEdge());
  			}

  			// delete fabricated Node
  			graph.RemoveNode(newNode);

  			// return information about neg cycle
  			if (badCost) {
    			return false;
  			}

			// set new non-negative costs
			IEdgeCursor tf = graph.CreateEdgeCursor();
			while (tf.Ok) {
				Edge e = tf.Edge;
				int index = e.Index;
				// A converged potential satisfies result[target] <= result[source] + c, so the new
				// cost is not negative. Example: c = -3, result[source] = 0, result[target] = -3
				// gives 0 + (-3) - (-3) = 0.
				newCost[index] = result[e.Source.Index] + cost[index] - result[e.Target.Index];
				tf.Next();
			}			

			nc = graph.CreateNodeCursor();
			while (nc.Ok) {
				// Each run fills the dist row of its start node; pred is shared scratch space.
				Dijkstra(graph, nc.Node,directed,newCost,dist[nc.Node.Index],pred);
				nc.Next();
			}

			// convert the distances back to the original costs
			int rows = System.Math.Min(graph.N, dist.Length);
			for (int i = 0; i < rows; i++) {
				double offset = result[i];
				int columns = System.Math.Min(graph.N, result.Length);
				for (int j = 0; j < columns; j++) {
					// A reweighted distance d'(i,j) equals d(i,j) + result[i] - result[j], so
					// d(i,j) = d'(i,j) + result[j] - result[i]; with the numbers above, 0 + (-3) -
					// 0 = -3.
					dist[i][j] += result[j] - offset;
				}
			}
  			return true;
		}

		
		
		
		/// <summary>
		/// Sets pathMap true on every edge lying on some fewest-edge path from start to end, using
		/// breadth-first layers. Working back from end, an edge is taken when it leads from layer d
		/// - 1 into a flagged node of layer d, and its other end is then flagged in turn. Entries
		/// of pathMap off such paths are not written.
		/// </summary>
		public static void MarkBfsPath(Graph graph,Node start,Node end,bool directed,IEdgeMap pathMap)
		{
  			INodeMap dist = MapFactory.CreateIndexNodeMap(new int[graph.N]);

  			INodeMap reached = MapFactory.CreateIndexNodeMap(new bool[graph.N]);

  			NodeList[] levels = Bfs.ComputeLayers(graph, new NodeList(start), directed, dist);

  			// The layer of end, i.e. its edge distance from start.
  			int targetLevelNumber = dist.GetInt(end);
  			Edge ie = end.FirstInEdge;
  			for (; ie != null; ie = ie.NextInEdge)
  			{
    			if (dist.GetInt(ie.Source) + 1 != dist.GetInt(ie.Target))
      				continue;
    			pathMap.SetBool(ie, true);
    			reached.SetBool(ie.Source, true);
  			}

  			// Undirected mode also follows out-edges of end back to nodes one layer closer.
  			if (!directed)
  			{
  				Edge oe = end.FirstOutEdge;
				for (; oe != null; oe = oe.NextOutEdge)
				{
					if (dist.GetInt(oe.Target) + 1
						!= dist.GetInt(oe.Source))
						continue;
					pathMap.SetBool(oe, true);
					reached.SetBool(oe.Target, true);
				}
  			}

  			// Layers are handled from just below end downwards, so each node flagged from layer d
  			// is handled when layer d - 1 comes up; the loop stops before layer 0.
  			for (int levels_index = targetLevelNumber - 1; levels_index > 0; --levels_index)
  			{
    			INodeCursor itor = levels[levels_index].Nodes();
    			while (itor.Ok)
    			{
      				Node node1 = itor.Node;
      				if (!reached.GetBool(node1))
      				{
        				itor.Next();
        				continue;
      				}

      				ie = node1.FirstInEdge;
      				for (; ie != null; ie = ie.NextInEdge)
      				{
        				Node node3 = ie.Source;
        				if (dist.GetInt(node3) + 1 != dist.GetInt(node1))
          					continue;
        				pathMap.SetBool(ie, true);
        				reached.SetBool(node3, true);
      				}
      				if (!directed)
      				{
      					Edge oe = node1.FirstOutEdge;
      					for (; oe != null; oe = oe.NextOutEdge)
      					{
        					Node other = oe.Target;
        					if (dist.GetInt(other) + 1 != dist.GetInt(node1)) {
          						continue;
        					}
        					pathMap.SetBool(oe, true);
        					reached.SetBool(other, true);
      					}
      				}
      				itor.Next();
    			}
  			}
		}

		
		/// <summary>
		/// Each call uses a new KShortestPathFinder.
		/// </summary>
		public static DoublyLinkedList FindKShortestPaths(Graph graph,IDataAccessor costDP,Node start,Node end,int k)
		{		
			return new KShortestPathFinder().FindPaths( graph, costDP, start, end, k);
		}


		public static ICursor FindKShortestPathsTree(Graph graph,IDataAccessor costDP,Node start,Node end,int k)
		{
			return new KShortestPathFinder().FindPathsCursor( graph, costDP, start, end, k);
		}
		

		
		/// <summary>
		/// Every edge costs 1; with these costs Dijkstra gives the same distances as Uniform.
		/// </summary>
		public static double[] UnitCosts(Graph graph)
		{
			double[] result = new double[graph.E];
			
			for (int i = 0; i < graph.E; i++) {
				result[i] = 1;
			}

			return result;
		}


		/// <summary>
		/// Wraps the array in a node data provider and uses the overload below.
		/// </summary>
		public static NodeList GetPathNodes(Node s,Node t,Edge[] pred)
		{return GetPathNodes(s,t,DataProviderFactory.CreateNodeDataProvider(pred));}
		
		
		/// <summary>
		/// Walks pred back from t, pushing each node met, until a node with a null entry; the list
		/// is empty when t itself has none.
		/// </summary>
		public static NodeList GetPathNodes(Node s,Node t,IDataAccessor pred)
		{
			NodeList result = new NodeList();
			Edge e = (Edge)pred.Get(t);
			if (e != null) {
				result.Push(t);
				while (e != null) {
					t = e.GetOpposite(t);
					result.Push(t);
					e = (Edge)pred.Get(t);
				}
			}
			
			return result;
		}

		
		
		public static EdgeList GetPathEdges(Node s,Node t,Edge[] pred)
		{return GetPathEdges(s,t,DataProviderFactory.CreateNodeDataProvider(pred));}
		
		
		/// <summary>
		/// Same walk as GetPathNodes but collects the edges; it ends at the first node whose pred
		/// is null, which is s for a pred tree rooted at s.
		/// </summary>
		public static EdgeList GetPathEdges(Node s,Node t,IDataAccessor pred)
		{
			EdgeList result = new EdgeList();
			Edge e = (Edge)pred.Get(t);
			while (e != null) {
				result.Push(e);
				t = e.GetOpposite(t);
				e = (Edge)pred.Get(t);
			}
			return result;
		}

		
		/// <summary>
		/// One cost per edge in an array indexed by Edge.Index, the layout every array overload
		/// expects.
		/// </summary>
		private static double[] EdgeAsDoubleArray(Graph graph,IDataAccessor values)
		{
			double[] d = new double[graph.E];
			IEdgeCursor g = graph.CreateEdgeCursor();
			while (g.Ok) {
				Edge h = g.Edge;
				d[h.Index] = values.GetDouble(h);
				g.Next();
			}
			return d;
		}
		
		
		private static double[] NodeValuesAsDoubleArray(Graph graph,IDataAccessor values)
		{
			double[] d = new double[graph.N];
			INodeCursor g = graph.CreateNodeCursor();
			while (g.Ok) {
				Node h = g.Node;
				d[h.Index] = values.GetDouble(h);
				g.Next();
			}
			return d;
		}

		
		
		/// <summary>
		/// Fresh per-node arrays start as 0 and null for every node until an algorithm fills them.
		/// </summary>
		private static double[] NodeAsDoubleArray(Graph graph)
		{
			return new double[graph.N];
		}
		
		
		private static Edge[] NodeAsEdgeArray(Graph graph)
		{
			return new Edge[graph.N];
		}
		
		
		/// <summary>
		/// Copies the value of every node of the graph into map.
		/// </summary>
		private static void Write2MapDouble(Graph graph,double[] values,INodeMap map)
		{
			INodeCursor d = graph.CreateNodeCursor();
			while (d.Ok) {
				Node g = d.Node;
				map.SetDouble(g,values[g.Index]);
				d.Next();
			}
		}
		
		
		/// <summary>
		/// Copies the pred edge of every node of the graph into map.
		/// </summary>
		private static void Write2Map(Graph graph,Edge[] values,INodeMap map)
		{
			INodeCursor d = graph.CreateNodeCursor();
			while (d.Ok) {
				Node g = d.Node;
				map.Set(g,values[g.Index]);
				d.Next();
			}
		}

		/// <summary>
		/// Breadth-first search from start limited to maxLength edges, optionally narrowed to the
		/// nodes and edges on fewest-edge paths towards the nodes flagged in targetMap. map stores
		/// 1 plus the edge distance of each visited node, and 0 for unvisited ones. Without
		/// targetMap, pathNodes gets every node within maxLength edges and pathEdges every edge
		/// leading from one layer into a node of the next. Nothing happens when start is null,
		/// maxLength is below 1, or both lists are null.
		/// </summary>
		public static void BfsPathWithinLength(Graph graph,Node start,IDataAccessor targetMap,bool directed,int maxLength,EdgeList pathEdges,NodeList pathNodes)
		{
	if (start == null || maxLength < 1) {
		return;
	}
	if (pathEdges == null && pathNodes == null) {
		return;
	}
	if (pathNodes != null) {
		pathNodes.Clear();
	}
	if (pathEdges != null) {
		pathEdges.Clear();
	}
	bool pathTarget =  pathEdges != null;
	// When pathNodes is null a scratch list still records the visited nodes for the target pass.
	NodeList nextLayer = pathNodes != null ? pathNodes : new NodeList();
	INodeMap map = MapFactory.CreateIndexNodeMap(new int[graph.N]);
	LayoutQueue layer = new LayoutQueue(graph.N + 1);
	// marker separates the layers in the queue; k is the label given to nodes found now.
	object marker = new object();
	layer.Enqueue(start);
	layer.Enqueue(marker);
	map.SetInt(start, 1);
	nextLayer.Add(start);
	int k = 2;
	// More than one entry means at least one node besides the marker is waiting.
	while (layer.Size() > 1) {
		if (layer.Peek() == marker) {
			// all nodes of the current layer are done
			layer.Enqueue(layer.Dequeue());
			// Example: maxLength = 2 labels start 1, its neighbours 2 and theirs 3, then stops at
			// the next marker because k = 3 exceeds 2, so only nodes within 2 edges are found.
			if (k > maxLength) {
				break;
			}
			k++;
		}
		Node activeHead= (Node)layer.Dequeue();
		Edge outEdge = activeHead.FirstOutEdge;
		for (; outEdge != null; outEdge = outEdge.NextOutEdge) {
			Node n = outEdge.Target;
			int mapvalue = map.GetInt(n);
			if (mapvalue == 0) {
				layer.Enqueue(n);
				map.SetInt(n , k);
				if (pathTarget) {
					pathEdges.Add(outEdge);
				}
				nextLayer.Add(n);
			} else if (mapvalue == k && pathTarget) {
				// A node already labelled k was found earlier in this step, so this edge is
				// another shortest edge into it.
				pathEdges.Add(outEdge);
			}
		}

		if (directed) {
			continue;
		}
		Edge inEdge = activeHead.FirstInEdge;
		for (; inEdge != null; inEdge = inEdge.NextInEdge) {
			Node n = inEdge.Source;
			int mapvalue = map.GetInt(n);
			if (mapvalue == 0) {
				layer.Enqueue(n);
				map.SetInt(n , k);
				if (pathTarget) {
					pathEdges.Add(inEdge);
				}
				nextLayer.Add(n);
			} else if (mapvalue == k && pathTarget) {
				pathEdges.Add(inEdge);
			}
		}
	}

	// Without target flags the forward result is final.
	if (targetMap == null) {
		return;
	}

	// walk back from the target nodes; visited nodes get a negative layer number
	layer.Clear();
	INodeCursor itor = nextLayer.Nodes();
	while (itor.Ok) {
		Node node = itor.Node;
		if (targetMap.GetBool(node)) {
			// A negative label marks a node as taken in the backward pass while keeping its layer.
			map.SetInt(node, - map.GetInt(node));
			layer.Enqueue(node);
		}
		itor.Next();
	}

	// pathNodes may be the list just iterated; it is emptied only after the cursor is done.
	if (pathNodes != null) {
		pathNodes.Clear();
	}
	if (pathEdges != null) {
		pathEdges.Clear();
	}

	// Backward walk: every edge from a node of layer depth - 1 is recorded, and a node still
	// labelled positive is also negated and enqueued, so each node enters the queue once.
	while (!layer.IsEmpty()) {
		Node activeHead = (Node)layer.Dequeue();
		int depth = - map.GetInt(activeHead);
		if (pathNodes != null) {
			pathNodes.Add(activeHead);
		}
		Edge inEdge = activeHead.FirstInEdge;
		for (; inEdge != null; inEdge = inEdge.NextInEdge) {
			Node n = inEdge.Source;
			int mapvalue = map.GetInt(n);
			if (mapvalue < 0 && -mapvalue + 1 == depth) {
				if (pathEdges != null) {
					pathEdges.Add(inEdge);
				}
			} else if (mapvalue > 0 && mapvalue + 1 == depth) {
				if (pathEdges != null) {
					pathEdges.Add(inEdge);
				}
				layer.Enqueue(n);
				map.SetInt(n, -mapvalue);
			}
		}

		// Directed mode follows only in-edges backwards.
		if (directed) {
			continue;
		}
		Edge outEdge = activeHead.FirstOutEdge;
		for (; outEdge != null; outEdge = outEdge.NextOutEdge) {
			Node n = outEdge.Target;
			int mapvalue = map.GetInt(n);
			if (mapvalue < 0 && -mapvalue + 1 == depth) {
				if (pathEdges != null) {
					pathEdges.Add(outEdge);
				}
			} else if (mapvalue > 0 && mapvalue + 1 == depth) {
				if (pathEdges != null) {
					pathEdges.Add(outEdge);
				}
				layer.Enqueue(n);
				map.SetInt(n, -mapvalue);
			}
		}
	}
}


		/// <summary>
		/// Runs ComputeDisjointPaths on a ClusterNetwork built from graph, with costs copied from
		/// costDP, and translates the edges of both found paths back to edges of graph with
		/// GetOriginalEdges. Returns null when no pair of paths is found.
		/// </summary>
		public static EdgeList[] TwoDisjointPaths(Graph graph,Node source,Node target,bool directed,IDataAccessor costDP)
		{
			ClusterNetwork doubledGraph = new ClusterNetwork( graph);
    			IEdgeMap inMap = MapFactory.CreateEdgeMap();
    			doubledGraph.TransferEdgeValues((ICursor)doubledGraph.CreateEdgeCursor(), costDP, (DoubleDataProvider)inMap);

			EdgeList[] result =  ComputeDisjointPaths ( (Graph)doubledGraph, doubledGraph.GetMappedNode(source), doubledGraph.GetMappedNode(target), directed, (IDataAccessor)inMap );
			if ( result != null )
    			{
      				EdgeList[] resultOriginal = new EdgeList[2];
      				resultOriginal[0] = doubledGraph.GetOriginalEdges( result[0] );
      				resultOriginal[1] = doubledGraph.GetOriginalEdges( result[1] );
				result = resultOriginal;
    			}
			return result;	
		}

		
		/// <summary>
		/// Two paths by reduced costs: a shortest path P1, costs c + dist(source) - dist(target)
		/// that are 0 along P1, P1's edges reversed, a second shortest path P2 on the changed
		/// graph, and both paths rebuilt so edges P2 crossed against P1 drop out. The graph is
		/// changed in place and restored before returning: added reverse copies removed, hidden
		/// edges shown, reversed edges turned back. Returns null when target can't be reached or no
		/// second path exists.
		/// </summary>
		private static EdgeList[] ComputeDisjointPaths(Graph graph,Node source,Node target,bool directed,IDataAccessor cost)
		{
			EdgeList createdEdges = new EdgeList();
			IEdgeMap reducedCost = MapFactory.CreateEdgeMap();
			IEdgeMap originalEdges = null;

			if (!directed) {
				// undirected graph: add a reversed copy of each edge
				originalEdges = MapFactory.CreateEdgeMap();
				// The count is taken before any copy is added, so the loop handles only the
				// original edges.
				int num = graph.EdgeCount;
				IEdgeCursor etwuhogcfg = graph.CreateEdgeCursor();
				while ( num > 0 )
				{
					Edge e = etwuhogcfg.Edge;
					reducedCost.SetDouble( e, cost.GetDouble( e ) );
					// The reverse copy gets the same cost and remembers its original edge, so
					// results can be reported in terms of it.
					Edge re = graph.CreateEdge( e.Target, e.Source );
					originalEdges.Set( re, e );
					createdEdges.Add( re );
					reducedCost.SetDouble( re, cost.GetDouble( e ) );
					etwuhogcfg.Next();
					num--;
				}
				// From here on cost covers both directions; reducedCost is replaced by a fresh map
				// for step 2.
				cost = reducedCost;
				reducedCost = MapFactory.CreateEdgeMap();
			}

			// Step 1: compute a shortest path from source to target
			INodeMap dist = MapFactory.CreateNodeMap();
			INodeMap pred = MapFactory.CreateNodeMap();
			// Runs in directed mode; in undirected mode both directions now exist as separate
			// edges.
			ShortestPathAuto( graph, source, true, cost, dist, pred );
			// Target unreachable: only the added copies need removing, as nothing else was changed
			// yet.
			if (pred.Get( target ) == null ) {
				IEdgeCursor tfs = createdEdges.Edges();
				while ( tfs.Ok )
				{
					graph.RemoveEdge( tfs.Edge );
					tfs.Next();
				}
				return null;
			}

			// Step 2: reduced costs; edges pointing to the source are hidden
			GraphHider hider = new GraphHider( graph );
			IEdgeCursor caupnm = graph.CreateEdgeCursor();
			while ( caupnm.Ok ) {
				Edge e = caupnm.Edge;
				double sourceDist = dist.GetDouble( e.Source );
				double targetDist = dist.GetDouble( e.Target );
				// Example: an edge with dist 2 at its source, cost 3 and dist 5 at its target gets
				// 3 - 5 + 2 = 0, as every edge on the first shortest path does.
				reducedCost.SetDouble( e, cost.GetDouble( e ) - targetDist + sourceDist );
				if ( e.Target == source ) 
				{
					// Hidden edges take no part in the second search.
					hider.HideEdge( e );
				}
				caupnm.Next();
			}

			// Step 3: reverse the edges of the first path
			IEdgeMap pathMark = MapFactory.CreateEdgeMap();
			EdgeList firstPath = GetPathEdges( source, target, (IDataAccessor)pred );
			IEdgeCursor nkimsasfgqbr = firstPath.Edges();
			while ( nkimsasfgqbr.Ok )
			{
				Edge e = nkimsasfgqbr.Edge;
				// Reversal keeps the edge object, so its reduced cost of 0 stays with it; mark 1
				// records the reversal for the restore step.
				graph.ReverseEdge( e );
				pathMark.SetInt( e, 1 );
				nkimsasfgqbr.Next();
			}

			// Step 4: compute a second shortest path on the reduced costs
			INodeMap secondPred = MapFactory.CreateNodeMap();
			INodeMap secondDist = MapFactory.CreateNodeMap();
			ShortestPathAuto( graph, source, true, (IDataAccessor)reducedCost, secondDist, secondPred );
			EdgeList[] result = null;
			if ( secondPred.Get( target ) != null ) {
				EdgeList secondPath = GetPathEdges( source, target, (IDataAccessor)secondPred );
				IEdgeCursor sp = secondPath.Edges();
				while ( sp.Ok ) {
					Edge e = sp.Edge;
					// Every edge marked 1 is reversed, so the second path crossed it against the
					// first; mark 2 makes ExtractPath switch paths there.
					if ( pathMark.GetInt( e ) == 1 ) {
						// edge is used by both paths
						pathMark.SetInt( e, 2 );
					}
					sp.Next();
				}
				// Each walk starts with one pred map and switches at every edge marked 2; swapping
				// the maps yields the other path.
				result = new EdgeList[]{
					ExtractPath( graph, source, target, secondPred, pred, (IDataAccessor)pathMark, (IDataAccessor)originalEdges ),
					ExtractPath( graph, source, target, pred, secondPred, (IDataAccessor)pathMark, (IDataAccessor)originalEdges )
				};
			}

			// restore the graph
			hider.UnhideAll();
			IEdgeCursor rc = graph.CreateEdgeCursor();
			while ( rc.Ok ) {
				Edge e = rc.Edge;
				// Marks 1 and 2 both denote reversed edges, so both are turned back.
				if ( pathMark.GetInt( e ) != 0 ) {
					graph.ReverseEdge( e );
				}
				rc.Next();
			}
			IEdgeCursor dc = createdEdges.Edges();
			while ( dc.Ok ) {
				graph.RemoveEdge( dc.Edge );
				dc.Next();
			}

			return result;
		}

		
		/// <summary>
		/// Follows pred back from target; when the next edge is marked 2 the two maps are swapped
		/// and the walk continues with the other one from the same node. pred must hold an entry
		/// for target, and each edge is reported through MapToOriginal.
		/// </summary>
		private static EdgeList ExtractPath(Graph graph,Node source,Node target,INodeMap pred,INodeMap otherPred,IDataAccessor pathMark,IDataAccessor originalEdges)
		{
			EdgeList path = new EdgeList();
			Edge edge = (Edge)pred.Get( target );
			path.Push( MapToOriginal( edge, originalEdges ) );
			Node node = edge.GetOpposite( target );
			while (node != source) {
				edge=(Edge)pred.Get(node);
				if (pathMark.GetInt(edge) == 2) {
					INodeMap swap = pred;
					pred=otherPred;
					otherPred=swap;
					edge=(Edge)pred.Get(node);
				}
				path.Push(MapToOriginal(edge,originalEdges));
				node = edge.GetOpposite( node );
			}

			return path;
		}
		
		
		/// <summary>
		/// Returns the original edge for an added reverse copy, and the edge itself otherwise or
		/// when no originalEdges map exists, as in directed mode.
		/// </summary>
		private static Edge MapToOriginal(Edge edge,IDataAccessor originalEdges)
		{
			if (originalEdges != null) {
				Edge original = (Edge) originalEdges.Get(edge);
				if (original != null) {
					return original;
				}
			}
			return edge;
		}
	}
}
