using System;
using zaldaNia.jalsaTro.Algorithms.Util;
namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// Some helper routines to be used in various tree layouters.
	/// Note that the routines in this class are used
	/// in both layouters provided in this package and in additional packages.
	/// Thus updating this class might break other modules!
	/// </summary>
	public class TreeAlgorithms
	{
		private TreeAlgorithms()
		{
		}

		/// <summary>
		/// Returns tree edges lists for the subtrees of the specified graph.
		/// The subtrees are the ones returned by <see cref="GetPathDecomposition"/>.
		/// </summary>
		public static EdgeList[] PartitionEdges(Graph graph)
		{
			return PartitionEdges(graph, GetPathDecomposition(graph));
		}

		/// <summary>
		/// Returns tree edges lists for the subtrees of the specified graph.
		/// The elements of the top-level node lists represent the roots of the subtrees.
		/// An edge belongs to a subtree if both of its end nodes belong to it.
		/// </summary>
		public static EdgeList[] PartitionEdges(Graph graph, NodeList[] treeNodes)
		{
			EdgeList[] ret = new EdgeList[treeNodes.Length];
			
			// marks the nodes that belong to the current subtree
			int[] hints = new int[graph.NodeCount];
			// Each subtree gets a fresh stamp, so hints never needs clearing between rounds; a
			// node counts as inside only while its stamp equals the current one.
			int stamp = 1;
			
			int i = 0;
			while (i < treeNodes.Length) {

				NodeList currentNodes = treeNodes[i];
				EdgeList currentEdges = new EdgeList();
				
				INodeCursor citer;
				
				for (citer = currentNodes.Nodes(); citer.Ok; citer.Next()) {
					hints[citer.Node.Index] = stamp;
				}
				
				INodeCursor niter;
				IEdgeCursor eiter;
				
				// Only out-edges are scanned, so each edge is seen once, from its source;
				// self-loops are skipped, and an edge is kept only if its target carries the
				// current stamp.
				for (niter = currentNodes.Nodes(); niter.Ok; niter.Next()) {
					Node nextNode = niter.Node;
					for (eiter = nextNode.CreateOutEdgeCursor(); eiter.Ok; eiter.Next()) {
						Edge e = eiter.Edge;
						if (!e.SelfLoop&&hints[e.GetOpposite(nextNode).Index]==stamp)
							currentEdges.Push(e);
					}
				}
				ret[i] = currentEdges;
				i++;
				stamp++;
			}
			return ret;
		}
		
		
		/// <summary>
		/// Decomposes a <see cref="Graph"/> into subtrees.
		/// 
		/// <p>
		/// Assumption: the graph is a collection of directed trees.
		/// </p>
		/// 
		/// <p>
		/// For source nodes of a tree whose successors have all been completely visited,
		/// the complete tree rooted at this node is found; for partially visited nodes only
		/// the completely visited direct successors with a single incoming edge are added
		/// to the tree, together with their descendants.
		/// </p>
		/// 
		/// <p>
		/// The first node of each node list is the root of the tree.
		/// </p>
		/// </summary>
		public static NodeList[] GetPathDecomposition(Graph graph)
		{
			// contains for each node the number of its successors whose subtrees
			// have not yet been completely visited
			int[] visited = new int[graph.NodeCount];
			
			// contains for each subtree a list member with a list of its nodes
			DoublyLinkedList subtrees = new DoublyLinkedList();
			
			// contains nodes whose subtrees have been completely visited
			NodeList nodesToVisit = new NodeList(); 
			
			INodeCursor nci;
			// start with the sink nodes that have exactly one incoming edge
			for (nci = graph.CreateNodeCursor(); nci.Ok; nci.Next())
			{
				Node n  = nci.Node;
				// visited starts as the out-degree and drops by one for each successor whose
				// subtree has been completely visited; zero means the whole subtree below the node
				// is done.
				visited[n.Index]  = n.OutDegree;
				if (n.OutDegree == 0 && n.InDegree == 1)
				{
					nodesToVisit.AddLast(n);
				}
			}
			
			// propagate completely visited subtrees towards their roots
			while (!nodesToVisit.Empty)
			{
				Node s = nodesToVisit.PopNode();
				// A node with no incoming edge is a root, so propagation stops there.
				if (s.InDegree > 0)
				{
					Node r = s.FirstInEdge.Source;
					visited[r.Index]--;
					// A parent with two or more incoming edges is never queued, so completion does
					// not climb through nodes that are not tree-shaped.
					if (r.InDegree <= 1 && visited[r.Index] == 0)
					{
						nodesToVisit.AddLast(r);
					}
				}
			}
			
			// collect the subtrees
			for (nci = graph.CreateNodeCursor(); nci.Ok; nci.Next())
			{
				Node n = nci.Node;
				int outDeg  = visited[n.Index];
				NodeList subtree;
				if (outDeg == 0)
				{
					// Completed nodes with exactly one incoming edge belong to their parent's
					// subtree, and completed isolated or sink nodes form no subtree of their own;
					// only completed sources start a list here.
					if (n.InDegree == 1 || n.OutDegree <= 0)
					{
						continue; // node is no source node
					}
					// found a completely visited root node
					subtree = new NodeList();
					subtree.AddLast(n);
					CollectDescendants(n, subtree);
				}
				else
				{
					// A partially visited node starts a list only if at least one successor has
					// completed; it then takes just those completed successors that have a single
					// incoming edge.
					if (outDeg < 0 || outDeg >= n.OutDegree) continue; // no successor has been completely visited
					subtree = new NodeList();
					subtree.AddLast(n);
					INodeCursor niter;
					for (niter = n.CreateSuccessorCursor(); niter.Ok; niter.Next())
					{
						Node m = niter.Node;
						if (visited[m.Index] == 0 && m.InDegree == 1)
						{
							subtree.AddLast(m);
							CollectDescendants(m, subtree);
						}
					}
				}

				subtrees.AddLast(subtree);						
			}			
			return (NodeList[]) subtrees.ToArray(new NodeList[subtrees.Count]);
		}
		
		/// <summary>
		/// Builds the sets of nodes for the subtrees of the given tree.
		/// </summary>
		/// <param name="graph">The graph</param>
		/// <returns>an array with node lists that contain the nodes
		/// of the subtrees</returns>
		public static NodeList[] GetTreeDecomposition(Graph graph)
		{
			int i;
			
			NodeList[] tnodes = new NodeList[graph.NodeCount];
			EdgeList[] temdges = new EdgeList[graph.NodeCount];
			DoublyLinkedList rbuffer = new DoublyLinkedList();
			NodeList nbuffer = new NodeList();
			
			for (i = 0; i < graph.NodeCount; ++i)
				tnodes[i] = new NodeList();
			
			// Build one EdgeList and one List with nodes for each subtree.
			// Insert nodes with degree 1 into the working buffer.
			INodeCursor niter;
			// Each node starts with all its incident edges; nodes with exactly one edge left are
			// the current leaves and go into the work buffer.
			for (niter = graph.CreateNodeCursor(); niter.Ok; niter.Next()) {
				int index = niter.Node.Index;
				tnodes[index] = new NodeList();
				temdges[index] = new EdgeList();
				IEdgeCursor eiter;
				for (eiter = niter.Node.CreateEdgeCursor(); eiter.Ok; eiter.Next())
					temdges[index].Add(eiter.Edge);
				if (temdges[index].Count == 1)
					nbuffer.AddLast(niter.Node);
			}
			
			while (nbuffer.Empty == false) {
				Node cNode = nbuffer.PopNode();
				// A node whose last edge was already removed (for example the final pair meeting
				// in the middle) has nothing left to attach to.
				if (temdges[cNode.Index].Count == 0)
					continue;
				Edge cEdge = temdges[cNode.Index].Edges().Edge;
				Node oNode = cEdge.GetOpposite(cNode);
				// Peeling a leaf moves its collected nodes, followed by the leaf itself, into the
				// list of its remaining neighbour and removes the connecting edge; when that
				// neighbour is down to one edge it becomes a leaf in turn.
				tnodes[oNode.Index].AppendAll(tnodes[cNode.Index]);
				tnodes[oNode.Index].AddLast(cNode);
				temdges[oNode.Index].Remove(cEdge);
				if (temdges[oNode.Index].Count == 1)
					nbuffer.AddLast(oNode);
			}
			
			for (INodeCursor nc_iter = graph.CreateNodeCursor(); nc_iter.Ok; nc_iter.Next()) {
				Node n = nc_iter.Node;
				// Only nodes that absorbed at least one neighbour own a subtree; the owner is put
				// first so the first element of each list is its root.
				if (tnodes[n.Index].Count > 0) {
					tnodes[n.Index].AddFirst(n);
					rbuffer.Add(tnodes[n.Index]);
				}
			}
			
			return (NodeList[])rbuffer.ToArray(new NodeList[rbuffer.Count]);
		}
		
		/// <summary>
		/// Determines whether the given graph is a rooted tree.
		/// This means that the graph is directed, connected, acyclic
		/// and each node has at most one incoming edge.
		/// </summary>
		/// <param name="g">the graph to check</param>
		/// <param name="n">the maximum number of out-going edges of a node.
		/// Note that in a binary tree this is at most 2.</param>
		/// <returns>true if g is a rooted tree; otherwise false</returns>
		public static bool IsTreeWithMaxOutDegree(Graph g, int n)
		{
			if (IsTree(g))
			{
				INodeCursor cIter;
				for (cIter = g.CreateNodeCursor(); cIter.Ok; cIter.Next())
				{
					if (cIter.Node.OutDegree > n)
						return false;
				}
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Determines wether the graph is a rooted tree.
		/// This means the graph is directed, connected, acyclic and has
		/// exactly one root (i.e. one node with indegree zero).
		/// The empty graph is considered a rooted tree.
		/// </summary>
		/// <param name="g">the graph to check</param>
		/// <returns>true if g is a rooted tree</returns>
		public static bool IsTree(Graph g)
		{
			if (g.Empty)
				return true;
			// A rooted tree with n nodes has exactly n-1 edges, so any other count rules it out
			// before the per-node scan.
			if (g.N != g.E+1)
				return false;

			bool rootFound = false;
			
			// exactly one node may have no incoming edge, all others exactly one
			INodeCursor cIter = g.CreateNodeCursor();
			while(cIter.Ok)
			{
				Node n = cIter.Node;
				if (n.InDegree == 0)
				{
					if (rootFound)
						return false;
					rootFound = true;
				}
				else if (n.InDegree != 1)
					return false;
				cIter.Next();
			}
			// The in-degree scan alone does not rule out a cycle plus a separate root, so
			// connectivity and acyclicity are still checked on the underlying undirected graph.
			if (ConnectivityAlgorithms.IsTree(g))return rootFound;
			else
				return false;
		}

		/// <summary>
		/// Determines wether the given graph is an undirected tree. The number of
		/// nodes (n) in the graph is compared with the number of edges (e) and an
		/// undirected depth first search checks that the graph is connected and acyclic.
		/// </summary>
		/// <param name="g">the graph to check.</param>
		/// <returns>
		/// <c>true</c> if the graph is empty or if it is connected, acyclic and contains
		/// exactly one edge less then nodes, <c>false</c> otherwise.
		/// </returns>
		public static bool IsUndirectedTree(Graph g)
		{
			if (g.Empty)
				return true;
			if (g.N != g.E+1)
				return false;
			
			try {
				// TreeOnlyDfs throws on the first non-tree edge or on a restart in a second
				// component, so finishing without an exception means connected and acyclic.
				new TreeAlgorithms.TreeOnlyDfs().Start(g);
				return true;
			} catch (ClusteringArgumentException) {
				
			}

			return false;
		}

		/// <summary>
		/// Determines whether the given graph is a collection of directed rooted trees.
		/// This means that no node has more than one incoming edge and that the
		/// graph is a forest.
		/// </summary>
		/// <param name="g">the graph to check.</param>
		/// <returns>
		/// <c>true</c> if the graph is empty or a collection of directed rooted trees,
		/// <c>false</c> otherwise.
		/// </returns>
		public static bool IsDirectedRootedTree(Graph g)
		{
			if (g.Empty)
				return true;

			for (INodeCursor i = g.CreateNodeCursor(); i.Ok; i.Next())
				// no node in a tree can have indegree bigger than 1
				if (i.Node.InDegree > 1)
					return false;

			return GraphPredicates.IsForest(g);
		}

		/// <summary>
		/// Determines whether the specified graph is a tree or a rooted tree.
		/// </summary>
		/// <param name="g">the graph to check.</param>
		/// <param name="directedRootedTree">if set to <c>true</c> the graph is checked against being a
		/// directed rooted tree, otherwise it is checked against being acyclic.</param>
		/// <returns>
		/// 	<c>true</c> if the specified graph is a tree or a rooted tree.
		/// </returns>
		public static bool IsDirectedRootedTree(Graph g, bool directedRootedTree)
		{
			if (g.Empty)
				return true;

			if (!directedRootedTree)
				return CycleEdgeFinder.CollectDfsEdges(g, false).Empty;

			return IsDirectedRootedTree(g);
		}

		/// <summary>
		/// Returns the leaf nodes of the specified tree. Which nodes are returned depends on the
		/// tree characteristics:
		/// <ul>
		/// <li>Normal: all nodes with degree one are returned</li>
		/// <li>Directed rooted: all nodes without out-going edges are returned</li>
		/// </ul>
		/// </summary>
		/// <param name="directedRootedTree">
		/// if <c>true</c>, consider the tree an oriented
		/// rooted tree.
		/// </param>
		/// <param name="tree">the graph to check for leaves.</param>
		/// <returns>a list of the leaf nodes of the specified tree.</returns>
		public static NodeList GetLeaves(Graph tree, bool directedRootedTree)
		{
			NodeList nodes = new NodeList();

			INodeCursor ni = tree.CreateNodeCursor();
			while (ni.Ok)
			{
				Node n = ni.Node;
				
				if (directedRootedTree)
				{
					if (n.OutDegree == 0)
					{
						nodes.Add(n);
					}
				}
				else if (n.Degree == 1)
				{
					nodes.Add(n);
				}
				ni.Next();
			}

			return nodes;
		}


		/// <summary>
		/// Method that tries to find a unique root node for the specified tree.
		/// This methods follows this procedure:
		/// <ol>
		/// <li>If the tree has only one node, return that node</li>
		/// <li>Do a <see cref="Bfs"/> starting from all leaf nodes and return a node
		/// of the last layer</li>
		/// </ol>
		/// </summary>
		/// <param name="tree">The graph for which to find a root</param>
		/// <returns>a root node of the specified tree.</returns>
		public static Node GetFarthestLeaf(Graph tree)
		{
			// With a single node there are no degree-one leaves to start the layered search from.
			if (tree.N == 1)
				return tree.FirstNode;
			
			NodeList[] ls = Bfs.ComputeLayers(tree, GetLeaves(tree, false));
			// The last BFS layer holds the nodes farthest from all leaves; its first node is
			// returned.
			return ls[ls.Length-1].FirstNode();
		}

		/// <summary>
		/// Returns the only node that has no incoming edges, if such a unique node does not exist,
		/// the only node that has no outgoing edges or if no such unique node exists a center
		/// node of the tree.
		/// </summary>
		/// <param name="tree">a tree</param>
		public static Node GetRoot(Graph tree)
		{
			INodeCursor iter = tree.CreateNodeCursor();
			Node retNode = null;
			int count = 0;
			iter.Reset2();
			// look for a unique node without incoming edges
			while (iter.Ok) {
				if (iter.Node.InDegree == 0) {
					retNode = iter.Node;
					count++;
				}
				iter.Next();
			}
			
			if (count == 1) {
				return retNode;
			}

			// look for a unique node without outgoing edges
			count = 0;
			iter.Reset2();
			while (iter.Ok) {
				if (iter.Node.OutDegree == 0) {
					retNode = iter.Node;
					count++;
				}
				iter.Next();
			}

			if (count == 1) {
				return retNode;
			}

			// Reached when neither sources nor sinks are unique, so a centre node is used as the
			// root instead.
			return GetCentroid(tree);
		}


		/// <summary>
		/// Returns the tree edges as post-order, i.e. src of first edge will be the root of the
		/// tree
		/// </summary>
		/// <param name="tree">The tree</param>
		/// <returns>post-order list of edges.</returns>
		public static EdgeList GetDfsTreeEdges(Graph tree)
		{
			return GetDfsTreeEdges(tree, GetRoot(tree));
		}

		/// <summary>
		/// Tries to find a center node of the specified tree.
		/// </summary>
		/// <param name="tree">the tree.</param>
		/// <returns>a center node.</returns>
		public static Node GetCentroid(Graph tree)
		{
			int[] counter = new int[tree.NodeCount];

			INodeMap intWeight = MapFactory.CreateIndexNodeMap(counter);
						
			return GetCentroid(tree, intWeight);
		}

		/// <summary>
		/// Tries to find a center node of the specified tree.
		/// </summary>
		/// <param name="tree">The tree.</param>
		/// <param name="intWeight">The weights.</param>
		/// <returns>a center node.</returns>
		public static Node GetCentroid(Graph tree, INodeMap intWeight)
		{
			Node root = tree.FirstNode;
			Node[] center = new Node[1];

			int[] weights = new int[tree.NodeCount];
			zaldaNia.jalsaTro.Algorithms.Util.VectorNormalizer.Fill(weights, -1);

			// GetDfsTreeEdges turns all tree edges to point away from root, which
			// ComputeCentroidWeights needs because it follows out-edges only.
			EdgeList edges = GetDfsTreeEdges(tree, root);			
						
			ComputeCentroidWeights(root, intWeight, center, weights, - 1);
						
			// The returned list holds exactly the edges that were reversed, so reversing them
			// again restores the caller's original edge directions.
			IEdgeCursor iter = edges.Edges();
			while(iter.Ok)
			{
				tree.ReverseEdge(iter.Edge);
				iter.Next();
			}
			
			return center[0];
		}

		/// <summary>
		/// Calculates the weights.
		/// </summary>
		/// <param name="v">The node.</param>
		/// <param name="intWeight">The weights.</param>
		/// <param name="center">The center.</param>
		/// <param name="descendantCount">The descendants.</param>
		/// <param name="maxWeight">The previous maximum weight.</param>
		private static int ComputeCentroidWeights(Node v, INodeMap intWeight, 
		                     Node[] center, int[] descendantCount, int maxWeight)
		{
			int subtreeWeight = 0;			
			Edge out_edge = v.FirstOutEdge;
			while (out_edge != null)
			{
				Node w = out_edge.Target;
				int opposedTreeWeight = ComputeCentroidWeights(w, intWeight, center, descendantCount, maxWeight);
				if (opposedTreeWeight > maxWeight)
				{
					maxWeight = opposedTreeWeight;
				}
				subtreeWeight += descendantCount[w.Index];
				out_edge = out_edge.NextOutEdge;
			}
			
			// descendantCount holds the size of the subtree rooted at a node, v included; children
			// are filled before v because they are visited first.
			int currentDescendantCount = subtreeWeight +1;

			// The weight counts node pairs whose tree path passes through v: pairs with one end
			// below v and one end outside, plus pairs split between two child subtrees. For a star
			// with a centre and three leaves, the centre gets 3*0 + (1*1+1*1+1*1) = 3 and each
			// leaf gets 0.
			int nodeWeight = subtreeWeight*(v.Graph.N-1-subtreeWeight);

			// add the products of the sizes of each pair of child subtrees
			Edge first = v.FirstOutEdge;
			while (first != null)
			{
				Node w = first.Target;
				Edge second = first.NextOutEdge;
				while (second != null)
				{
					nodeWeight += descendantCount[w.Index] * descendantCount[second.Target.Index];
					second = second.NextOutEdge;
				}
				first = first.NextOutEdge;
			}

			intWeight.SetInt(v, nodeWeight);
			descendantCount[v.Index] = currentDescendantCount;
			
			// maxWeight is threaded through the recursion, so center[0] ends up as the first node
			// in post-order with the largest weight.
			if (nodeWeight > maxWeight)
			{
				maxWeight = nodeWeight;				
				center[0] = v;
			}

			return maxWeight;
		}
		
		/// <summary>
		/// Returns the tree edges as post-order, i.e. src of first edge will be the root of the
		/// tree
		/// </summary>
		/// <param name="tree">The graph.</param>
		/// <param name="root">The Root.</param>
		/// <returns>A list that contains all tree edges of the specified tree in a special order.</returns>
		public static EdgeList GetDfsTreeEdges(Graph tree, Node root)
		{
			EdgeList edges = new EdgeList();

			Dfs dfs = new EdgeCollectorDfs(edges);
			dfs.DirectedMode = false;
			dfs.Start(tree, root);
			
			// Only tree edges reached against their direction were collected; reversing them makes
			// every tree edge point away from root. This changes the caller's graph.
			IEdgeCursor iter = edges.Edges();
			while (iter.Ok)
			{
				tree.ReverseEdge(iter.Edge);
				iter.Next();
			}

			return edges;
		}

		/// <summary>
		/// Appends all descendants of the given node to the list of nodes.
		/// </summary>
		private static void CollectDescendants(Node v, NodeList nodes)
		{
			INodeCursor niter = v.CreateSuccessorCursor();
			while (niter.Ok)
			{
				Node w = niter.Node;
				nodes.AddLast(w);
				CollectDescendants(w, nodes);
				niter.Next();
			}
		}

		/// <summary>
		/// Returns the lowest common ancestor of the given nodes in the specified tree.
		/// </summary>
		/// <returns>the lowest common ancestor or <c>null</c> if no nodes are given</returns>
		public static Node GetLowestCommonAncestor(Graph tree, Node root, bool rootedDownward, NodeList nodes)
		{
			if (nodes.Count == 0)
				return null;
			int[] stamps = new int[tree.N];

			INodeCursor iter = nodes.Nodes();
			Node node = iter.Node;
			if (node == root)
				return root;

			// iterate over all nodes on the path from the first node to the root.
			// set stamps so that the stamp of each node is larger than those of
			// its descendants on the path.
			int stamp = 1;
			while (node != root) {
				stamps[node.Index] = stamp++;
				node = GetParent(node, rootedDownward);
			}
			stamps[node.Index] = stamp;

			Node ancestor = GetParent(iter.Node, rootedDownward);
			iter.Next();

			// Once the candidate reaches the root, no further node can raise it, so the loop stops
			// early.
			while (ancestor != root && iter.Ok) {
				node = iter.Node;
				if (node == root)
					return root;
				// A node whose stamp is lower than the current ancestor's lies below it on the
				// stamped path, or is unstamped. The walk upward marks new nodes with 1 until it
				// meets an already stamped node; if that node is above the current ancestor, it
				// becomes the new ancestor.
				if (stamps[node.Index] < stamps[ancestor.Index]) {
					// walk up until an already stamped node is reached
					while (stamps[node.Index] == 0) {
						stamps[node.Index] = 1;
						node = GetParent(node, rootedDownward);
					}
					if (stamps[node.Index] != 1 && stamps[node.Index] > stamps[ancestor.Index])
						ancestor = node;
				} else {
					ancestor = GetParent(node, rootedDownward);
				}
				iter.Next();
			}

			return ancestor;
		}

		/// <summary>
		/// Returns the parent of the given node.
		/// </summary>
		/// <param name="n">The node to examine.</param>
		/// <param name="rootedDownward">if set to <c>true</c> the edges point away from the root and
		/// the parent is reached by the incoming edge.</param>
		/// <returns>The parent of the node.</returns>
		private static Node GetParent(Node n, bool rootedDownward) {
			
			// The parent is taken from the first incoming or outgoing edge, so each non-root node
			// is expected to have exactly one edge towards the root.
			return rootedDownward ? 
				     n.FirstInEdge.Source: 
				     n.FirstOutEdge.Target;
		            
		}

		/// <summary>
		/// Calculates the depth of the subtrees.
		/// </summary>
		/// <param name="tree">The tree.</param>
		/// <param name="subtreeDepthMap">Maps for each node the depth of the subtree
		/// rooted at said node to the node itself.</param>
		public static void ComputeSubtreeDepths(Graph tree, INodeMap subtreeDepthMap)
		{
			// Depths are computed from GetRoot along out-edges, so only nodes reachable from that
			// root get a value.
			Node root = GetRoot(tree);
			ComputeSubtreeDepth(root, subtreeDepthMap);			
		}

		/// <summary>
		/// Calculates the size of the subtrees.
		/// </summary>
		/// <param name="tree">The tree.</param>
		/// <param name="subtreeSizeMap">Maps for each node the size of the subtree
		/// rooted at said node to the node itself.</param>
		public static void ComputeSubtreeSizes(Graph tree, INodeMap subtreeSizeMap)
		{
			Node root = GetRoot(tree);
			ComputeSubtreeSize(root, subtreeSizeMap);
		}

		/// <summary>
		/// Calculates the subtree sizes.
		/// </summary>
		/// <param name="v">The node.</param>
		/// <param name="subtreeSizeMap">The size map.</param>
		/// <returns>The size of the subtree rooted at the node.</returns>
		private static int ComputeSubtreeSize(Node v, INodeMap subtreeSizeMap)
		{
			// node itself
			int subtree_size = 1;
			
			Edge succ = v.FirstOutEdge;
			while (succ != null)
			{
				// traverse all subtrees
				Node w = succ.Target;
				subtree_size += ComputeSubtreeSize(w, subtreeSizeMap);
				succ = succ.NextOutEdge;
			}

			// The size includes v itself, so a leaf maps to 1.
			subtreeSizeMap.SetInt(v, subtree_size);
			return subtree_size;
		}

		/// <summary>
		/// Calculates the subtree depth.
		/// </summary>
		/// <param name="v">The node.</param>
		/// <param name="subtreeDepthMap">The map.</param>
		/// <returns>The depth of the subtree rooted at the node.</returns>
		private static int ComputeSubtreeDepth(Node v, INodeMap subtreeDepthMap)
		{
			int max = 0;
			Edge succ = v.FirstOutEdge;	
			while (succ != null)
			{
				Node w = succ.Target;
				max = System.Math.Max(max, ComputeSubtreeDepth(w,subtreeDepthMap));
				succ = succ.NextOutEdge;
			}
			// Depth counts nodes, so a leaf has depth 1 and a node with only leaf children has
			// depth 2.
			subtreeDepthMap.SetInt(v, max + 1);
			return max + 1;
		}

		internal class TreeOnlyDfs : Dfs
		{
			public TreeOnlyDfs()
			{
				// Undirected mode makes a back edge show up as a non-tree edge whatever the edge
				// directions are.
				DirectedMode = false;
			}
			
			protected override void OnEdgeVisited(Edge edge, Node node, bool treeEdge)
			{
				if (!treeEdge)
				{
					throw new ClusteringArgumentException(null);
				}
			}
			
			/// <summary>
			/// A restart means the DFS found a second component, so the graph is not connected.
			/// </summary>
			protected override void OnRestart(Node node)
			{
				throw new ClusteringArgumentException(null);
			}
		}
		
		private sealed class EdgeCollectorDfs : Dfs
		{
			private readonly EdgeList edges;

			public EdgeCollectorDfs(EdgeList edges)
			{
				this.edges = edges;
			}
			
			
			protected override void OnEdgeVisited(Edge edge, Node node, bool treeEdge)
			{
				// An edge whose source is the node being reached points towards the DFS root. Push
				// puts it at the front, so the list order is the reverse of discovery.
				if (treeEdge && edge.Source == node)
				{
					edges.Push(edge);
				}
			}
		}
	}
	
}
