/*
 * Computes connectivity structure of a Graph: plain components, biconnected blocks, strongly
 * connected components, and reachable node sets. Plain components are labelled by a stack walk
 * that ignores edge direction. The labels go into an int node map, and GroupNodesByComponent
 * buckets the nodes from it. Biconnected blocks come from the nested Dfs subclass, which labels
 * edges and marks split nodes in a bool node map. Strong components come from an iterative search
 * with a root stack and a path stack. The Label* and Group* calls share one map, and the label
 * count they return sizes the bucket array.
 */
namespace zaldaNia.jalsaTro.Algorithms {
	public class ConnectivityAlgorithms {
		public static NodeList[] ConnectedComponents(Graph graph) {
			INodeMap compNumMap = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateIndexNodeMap(new int[graph.N]);
			// C# evaluates arguments left to right, so LabelComponents fills compNumMap before
			// GroupNodesByComponent reads it.
			return GroupNodesByComponent(graph, compNumMap, LabelComponents(graph, compNumMap));
		}
		/// <summary>
		/// Every node is first reset to -1, which marks it unvisited. Each node still at -1 then
		/// starts a new walk numbered count++, so the labels run from 0 to count-1. An empty graph
		/// returns 0.
		/// </summary>
		public static int LabelComponents(Graph graph, INodeMap compNum) {
			INodeCursor nodes = graph.CreateNodeCursor();
			while (nodes.Ok) {
				compNum.SetInt(nodes.Node, -1);
				nodes.Next();
			}
			int count = 0;
			// One buffer serves every walk, because each LabelComponent call drains it to empty.
			ObjectList buffer = new ObjectList(graph.N);
			INodeCursor cursor = graph.CreateNodeCursor();
			while (cursor.Ok) {
				Node node = cursor.Node;
				if (compNum.GetInt(node) == -1) {
					LabelComponent(node, buffer, compNum, count++);
				}
				cursor.Next();
			}
			return count;
		}
		/// <summary>
		/// Components are computed before any edge is added. k components yield k-1 new edges, from
		/// component i's first node to component i+1's last node. For example, 3 components get 2
		/// edges. With 0 or 1 components the loop bound is -1 or 0, so no edge is made.
		/// </summary>
		public static EdgeList ConnectComponents(Graph graph) {
			EdgeList result = new EdgeList();
			NodeList[] components = ConnectedComponents(graph);
			for (int i = 0; i < components.Length - 1; i++) {
				Edge edge = graph.CreateEdge(components[i].FirstNode(), components[i + 1].LastNode());
				result.Add(edge);
			}
			return result;
		}
		/// <summary>
		/// Precondition: every node's label must lie in 0..maxCompNum-1, or the array index fails;
		/// a leftover -1 label would throw. Within a bucket, nodes follow the graph's node cursor
		/// order.
		/// </summary>
		public static NodeList[] GroupNodesByComponent(Graph graph, INodeMap compNum, int maxCompNum) {
			NodeList[] result = new NodeList[maxCompNum];
			int i = 0;
			while (i < maxCompNum) {
				result[i] = new NodeList();
				i++;
			}
			INodeCursor nodes = graph.CreateNodeCursor();
			while (nodes.Ok) {
				result[compNum.GetInt(nodes.Node)].AddLast(nodes.Node);
				nodes.Next();
			}
			return result;
		}
		public static bool IsTree(Graph graph) {
			if (graph.Empty) {
				return true;
			}
			// A tree on N nodes has exactly N-1 edges, so any other count fails before the labelling pass.
			if (graph.E != graph.N - 1) {
				return false;
			}
			// With exactly N-1 edges, a single component means the graph is connected, which makes
			// it a tree. For example, 4 nodes holding a triangle plus an isolated node give 2
			// components, so the result is false.
			return LabelComponents(graph, zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateIndexNodeMap(new int[graph.N])) <= 1;
		}
		/// <summary>
		/// A node is labelled when pushed, not when popped, so it is pushed at most once. Both
		/// out-edges and in-edges are followed, so edge direction is ignored. A self-loop finds its
		/// target already labelled and adds nothing.
		/// </summary>
		private static void LabelComponent(Node start, ObjectList buffer, INodeMap compNum, int component) {
			buffer.Push(start);
			compNum.SetInt(start, component);
			while (!buffer.Empty) {
				Node node = (Node)buffer.Pop();
				Edge outEdge = node.FirstOutEdge;
				while (outEdge != null) {
					Node target = outEdge.Target;
					if (compNum.GetInt(target) == -1) {
						compNum.SetInt(target, component);
						buffer.Push(target);
					}
					outEdge = outEdge.NextOutEdge;
				}
				Edge inEdge = node.FirstInEdge;
				while (inEdge != null) {
					Node source = inEdge.Source;
					if (compNum.GetInt(source) == -1) {
						compNum.SetInt(source, component);
						buffer.Push(source);
					}
					inEdge = inEdge.NextInEdge;
				}
			}
		}
		/// <summary>
		/// Self-loops are labelled -1, so they land in no returned list.
		/// </summary>
		public static EdgeList[] BiconnectedComponents(Graph graph) {
			IEdgeMap compNum = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateIndexEdgeMap(new int[graph.E]);
			int count = CountBiconnectedComponents(graph, compNum);
			return GroupEdgesByComponent(graph, compNum, count);
		}
		/// <summary>
		/// The articulation marks go into a throwaway map; only the edge labels and the count reach
		/// the caller.
		/// </summary>
		public static int CountBiconnectedComponents(Graph graph, IEdgeMap compNum) {
			return RunBiconnectedDfs(graph, compNum, zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateIndexNodeMap(new bool[graph.N]));
		}
		/// <summary>
		/// aPoint receives true for each node the DFS marks where a block closes off. compNum
		/// receives block numbers 0..count-1, with -1 for self-loops.
		/// </summary>
		public static int RunBiconnectedDfs(Graph graph, IEdgeMap compNum, INodeMap aPoint) {
			ConnectivityDfs dfs = new ConnectivityDfs(compNum, aPoint);
			dfs.Start(graph);
			return dfs.componentCount;
		}
		/// <summary>
		/// Negative labels, which are the self-loops, are skipped. Every other label must be below
		/// maxCompNum.
		/// </summary>
		public static EdgeList[] GroupEdgesByComponent(Graph graph, IEdgeMap compNum, int maxCompNum) {
			EdgeList[] result = new EdgeList[maxCompNum];
			int i = 0;
			while (i < maxCompNum) {
				result[i] = new EdgeList();
				i++;
			}
			IEdgeCursor edges = graph.CreateEdgeCursor();
			while (edges.Ok) {
				int component = compNum.GetInt(edges.Edge);
				if (component > -1) {
					result[component].Add(edges.Edge);
				}
				edges.Next();
			}
			return result;
		}
		/// <summary>
		/// Adds edges that link one chosen node from each qualifying block. A one-edge block
		/// qualifies through an endpoint that IsChainEnd accepts. A larger block qualifies only if
		/// exactly one distinct marked node appears among its edge endpoints. Blocks touching zero
		/// or two or more marked nodes contribute nothing.
		/// </summary>
		public static EdgeList DecomposeIntoChains(Graph graph) {
			EdgeList result = new EdgeList();
			INodeMap articulationPoints = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateIndexNodeMap(new bool[graph.N]);
			IEdgeMap compNum = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateIndexEdgeMap(new int[graph.E]);
			int count = RunBiconnectedDfs(graph, compNum, articulationPoints);
			EdgeList[] components = GroupEdgesByComponent(graph, compNum, count);
			if (components.Length > 1) {
				NodeList chainNodes = new NodeList();
				for (int i = 0; i < components.Length; i++) {
					EdgeList component = components[i];
					Node candidate = null;
					if (component.Count == 1) {
						Edge single = component.FirstEdge();
						// The source is tried first, so if both endpoints pass, the source is
						// chosen.
						if (IsChainEnd(single.Source, true)) {
							candidate = single.Source;
						} else if (IsChainEnd(single.Target, false)) {
							candidate = single.Target;
						}
					} else {
						IEdgeCursor edges = component.Edges();
						while (edges.Ok) {
							Edge edge = edges.Edge;
							// A second distinct marked node disqualifies the block: candidate goes
							// back to null and the scan stops.
							if (articulationPoints.GetBool(edge.Source)) {
								if (candidate == null) {
									candidate = edge.Source;
								} else if (candidate != edge.Source) {
									candidate = null;
									break;
								}
							}
							if (articulationPoints.GetBool(edge.Target)) {
								if (candidate == null) {
									candidate = edge.Target;
								} else if (candidate != edge.Target) {
									candidate = null;
									break;
								}
							}
							edges.Next();
						}
						if (candidate != null) {
							// The chosen node is the first edge's end that is not the marked node.
							// For example, in block (a,b),(b,c),(c,a) with only a marked,
							// candidate a becomes b.
							Edge first = component.FirstEdge();
							candidate = (first.Source == candidate) ? first.Target : first.Source;
						}
					}
					if (candidate != null) {
						chainNodes.Add(candidate);
					}
				}
				// k collected nodes give k-1 new edges, each from the previously taken node to the
				// next one.
				Node previous = chainNodes.PopNode();
				while (!chainNodes.Empty) {
					Node next = chainNodes.PopNode();
					result.Push(graph.CreateEdge(previous, next));
					previous = next;
				}
			}
			return result;
		}
		/// <summary>
		/// A node of degree 1 always passes. Otherwise, as a source its out-degree must exceed its
		/// in-degree by exactly 1, and every in-edge must be a self-loop; as a target the same rule
		/// holds mirrored. For example, out-degree 2 and in-degree 1, where that in-edge is a
		/// self-loop, passes as a source.
		/// </summary>
		private static bool IsChainEnd(Node node, bool asSource) {
			if (node.Degree == 1) {
				return true;
			}
			if (asSource) {
				if (node.OutDegree - node.InDegree != 1) {
					return false;
				}
				Edge inEdge = node.FirstInEdge;
				while (inEdge != null) {
					if (inEdge.SelfLoop) {
						inEdge = inEdge.NextInEdge;
					} else {
						return false;
					}
				}
			} else {
				if (node.InDegree - node.OutDegree != 1) {
					return false;
				}
				Edge outEdge = node.FirstOutEdge;
				while (outEdge != null) {
					if (outEdge.SelfLoop) {
						outEdge = outEdge.NextOutEdge;
					} else {
						return false;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Self-loops open no block, so a graph whose only edges are self-loops counts 0 blocks and
		/// passes.
		/// </summary>
		public static bool IsBiconnected(Graph graph) {
			return CountBiconnectedComponents(graph, zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateIndexEdgeMap(new int[graph.E])) <= 1;
		}
		/// <summary>
		/// reached is indexed by node.Index and cleared over its whole length first. Directed mode
		/// follows successors only; otherwise all neighbours are followed.
		/// </summary>
		public static void DepthFirstReach(Graph graph, Node start, bool directed, bool[] reached) {
			for (int i = 0; i < reached.Length; i++) {
				reached[i] = false;
			}
			Reach(start, directed, reached);
		}
		/// <summary>
		/// forbidden is indexed by edge.Index, and a flagged edge is never crossed. The start node
		/// is marked even if all of its edges are forbidden.
		/// </summary>
		public static void DepthFirstReachAvoiding(Graph graph, Node start, bool directed, bool[] forbidden, bool[] reached) {
			for (int i = 0; i < reached.Length; i++) {
				reached[i] = false;
			}
			ReachAvoiding(start, directed, forbidden, reached);
		}
		/// <summary>
		/// direction 1 follows out-edges, -1 follows in-edges, and 0 follows both.
		/// </summary>
		public static NodeList NodesReachableForward(Graph graph, NodeList startNodes, int maxDistance) {
			return CollectReachableNodes(graph, startNodes, maxDistance, 1);
		}
		public static NodeList NodesReachableBackward(Graph graph, NodeList startNodes, int maxDistance) {
			return CollectReachableNodes(graph, startNodes, maxDistance, -1);
		}
		public static NodeList NodesReachableUndirected(Graph graph, NodeList startNodes, int maxDistance) {
			return CollectReachableNodes(graph, startNodes, maxDistance, 0);
		}
		/// <summary>
		/// Runs a layered breadth-first search from all start nodes at once. Start nodes are marked
		/// visited but never returned. Each pass builds the next layer, then appends the current
		/// one, except on the first pass. With maxDistance 2, the passes add layers 1 and 2, and
		/// layer 3 is built but dropped. So the result holds the nodes at distance 1..maxDistance,
		/// and 0 or a negative value returns an empty list.
		/// </summary>
		private static NodeList CollectReachableNodes(Graph graph, NodeList startNodes, int maxDistance, int direction) {
			NodeList result = new NodeList();
			INodeMap visited = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateIndexNodeMap(new bool[graph.N]);
			if (!graph.Empty && !startNodes.Empty) {
				NodeList layer = new NodeList();
				INodeCursor starts = startNodes.Nodes();
				while (starts.Ok) {
					Node start = starts.Node;
					visited.SetBool(start, true);
					layer.AddLast(start);
					starts.Next();
				}
				bool firstLayer = true;
				while (!layer.Empty && maxDistance-- >= 0) {
					NodeList current = layer;
					layer = new NodeList();
					INodeCursor nodes = current.Nodes();
					while (nodes.Ok) {
						Node node = nodes.Node;
						if (direction >= 0) {
							Edge outEdge = node.FirstOutEdge;
							while (outEdge != null) {
								Node target = outEdge.Target;
								if (!visited.GetBool(target)) {
									visited.SetBool(target, true);
									layer.AddLast(target);
								}
								outEdge = outEdge.NextOutEdge;
							}
						}
						if (direction <= 0) {
							Edge inEdge = node.FirstInEdge;
							while (inEdge != null) {
								Node source = inEdge.Source;
								if (!visited.GetBool(source)) {
									visited.SetBool(source, true);
									layer.AddLast(source);
								}
								inEdge = inEdge.NextInEdge;
							}
						}
						nodes.Next();
					}
					if (firstLayer) {
						firstLayer = false;
					} else {
						result.AddAll(current);
					}
				}
			}
			return result;
		}
		private static void ReachAvoiding(Node node, bool directed, bool[] forbidden, bool[] reached) {
			reached[node.Index] = true;
			// Undirected mode walks every incident edge, and GetOpposite picks the far end
			// whichever direction the edge points.
			IEdgeCursor edges = directed ? node.CreateOutEdgeCursor() : node.CreateEdgeCursor();
			while (edges.Ok) {
				Edge edge = edges.Edge;
				if (!forbidden[edge.Index]) {
					Node opposite = edge.GetOpposite(node);
					int index = opposite.Index;
					if (!reached[index]) {
						ReachAvoiding(opposite, directed, forbidden, reached);
					}
				}
				edges.Next();
			}
		}
		private static void Reach(Node node, bool directed, bool[] reached) {
			reached[node.Index] = true;
			INodeCursor neighbors = directed ? node.CreateSuccessorCursor() : node.CreateNeighborCursor();
			while (neighbors.Ok) {
				Node neighbor = neighbors.Node;
				int index = neighbor.Index;
				if (!reached[index]) {
					Reach(neighbor, directed, reached);
				}
				neighbors.Next();
			}
		}
		public static NodeList[] StronglyConnectedComponents(Graph graph) {
			INodeMap compNumMap = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateIndexNodeMap(new int[graph.N]);
			return GroupNodesByComponent(graph, compNumMap, LabelStronglyConnectedComponents(graph, compNumMap));
		}
		/// <summary>
		/// Resets every label to -1, then FindStrongComponents assigns labels 0..count-1.
		/// </summary>
		public static int LabelStronglyConnectedComponents(Graph graph, INodeMap compNum) {
			INodeCursor nodes = graph.CreateNodeCursor();
			while (nodes.Ok) {
				compNum.SetInt(nodes.Node, -1);
				nodes.Next();
			}
			return FindStrongComponents(graph, compNum);
		}
		public static bool IsStronglyConnected(Graph graph) {
			return LabelStronglyConnectedComponents(graph, zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateIndexNodeMap(new int[graph.N])) <= 1;
		}
		/// <summary>
		/// Replaces recursion with dfsStack; currentEdge remembers each node's position in its
		/// out-edge list. A preorder of 0 means unvisited, so numbering starts at 1. rootStack
		/// holds candidate component roots. pathStack holds nodes not yet assigned to a component;
		/// onPathStack mirrors it per node.
		/// </summary>
		private static int FindStrongComponents(Graph graph, INodeMap compNum) {
			bool[] onDfsStack = new bool[graph.N];
			bool[] onPathStack = new bool[graph.N];
			int[] preorder = new int[graph.N];
			Edge[] currentEdge = new Edge[graph.N];
			ObjectList dfsStack = new ObjectList(graph.N);
			ObjectList rootStack = new ObjectList(graph.N);
			ObjectList pathStack = new ObjectList(graph.N);
			int nextPreorder = 1;
			int componentCount = 0;
			for (INodeCursor nodes = graph.CreateNodeCursor(); nodes.Ok; nodes.Next()) {
				Node root = nodes.Node;
				int rootIndex = root.Index;
				if (preorder[rootIndex] != 0) {
					continue;
				}
				preorder[rootIndex] = nextPreorder;
				nextPreorder++;
				dfsStack.Push(root);
				onDfsStack[rootIndex] = true;
				rootStack.Push(root);
				pathStack.Push(root);
				onPathStack[rootIndex] = true;
				while (!dfsStack.Empty) {
					Node current = (Node)dfsStack.Peek();
					int currentIndex = current.Index;
					Edge edge;
					// The first visit reads FirstOutEdge; each later visit advances one edge with
					// NextOutEdge.
					if (currentEdge[currentIndex] != null) {
						edge = currentEdge[currentIndex].NextOutEdge;
						currentEdge[currentIndex] = edge;
					} else {
						edge = currentEdge[currentIndex] = current.FirstOutEdge;
					}
					if (edge == null) {
						Node finished = (Node)dfsStack.Pop();
						int finishedIndex = finished.Index;
						onDfsStack[finishedIndex] = false;
						// A finished node still on top of rootStack roots a component. Every path
						// node numbered at or after it is popped and given this label.
						if (finished == rootStack.Peek()) {
							rootStack.Pop();
							while (!pathStack.Empty && preorder[finishedIndex] <= preorder[((Node)pathStack.Peek()).Index]) {
								Node member = (Node)pathStack.Pop();
								onPathStack[member.Index] = false;
								compNum.SetInt(member, componentCount);
							}
							componentCount++;
						}
						continue;
					}
					Node next = edge.Target;
					int nextIndex = next.Index;
					if (preorder[nextIndex] == 0) {
						preorder[nextIndex] = nextPreorder;
						nextPreorder++;
						dfsStack.Push(next);
						onDfsStack[nextIndex] = true;
						pathStack.Push(next);
						onPathStack[nextIndex] = true;
						rootStack.Push(next);
						continue;
					}
					bool collapse;
					// An edge to a node still on the DFS stack closes a cycle; <= admits a
					// self-loop. Otherwise only an earlier node that is still unassigned counts.
					// Edges into already finished components are ignored.
					if (onDfsStack[nextIndex]) {
						collapse = preorder[nextIndex] <= preorder[currentIndex];
					} else {
						collapse = preorder[nextIndex] < preorder[currentIndex] && onPathStack[nextIndex];
					}
					if (collapse) {
						// Collapsing pops every root numbered after the edge's target, which
						// merges their nodes into the target's component.
						while (preorder[nextIndex] < preorder[((Node)rootStack.Peek()).Index]) {
							rootStack.Pop();
						}
					}
				}
			}
			return componentCount;
		}
		/// <summary>
		/// lowLink and dfsNumber are indexed by node.Index. edgeStack holds the edges of blocks not
		/// yet closed. rootSeen records whether the current tree's root has already closed one
		/// block. componentCount is the next edge label.
		/// </summary>
		internal class ConnectivityDfs : Dfs {
			internal int[] lowLink;
			internal int[] dfsNumber;
			internal ObjectList edgeStack;
			internal IEdgeMap edgeComponents;
			internal INodeMap nodeMarks;
			internal bool rootSeen;
			internal int componentCount;
			internal ConnectivityDfs(IEdgeMap edgeComponents, INodeMap nodeMarks) {
				this.nodeMarks = nodeMarks;
				this.edgeComponents = edgeComponents;
				this.rootSeen = false;
			}
			public override void Start(Graph graph) {
				this.lowLink = new int[graph.NodeCount];
				this.dfsNumber = new int[graph.NodeCount];
				this.edgeStack = new ObjectList(graph.E);
				// The arrays must exist before base.Start, because the callbacks it triggers index
				// into them.
				base.Start(graph);
			}
			protected override void OnNodeDiscovered(Node v, int dfsNum) {
				this.dfsNumber[v.Index] = this.lowLink[v.Index] = dfsNum;
			}
			/// <summary>
			/// Every visited edge is pushed. A self-loop is labelled -1 and popped again at once,
			/// so it never joins a block. Any other non-tree edge lowers the opposite end's low
			/// link to v's DFS number.
			/// </summary>
			protected override void OnEdgeVisited(Edge e, Node v, bool treeEdge) {
				this.edgeStack.Push(e);
				if (treeEdge) {
					return;
				}
				if (e.SelfLoop) {
					edgeComponents.SetInt(e, -1);
					this.edgeStack.Pop();
					return;
				}
				Node opposite = e.GetOpposite(v);
				this.lowLink[opposite.Index] = System.Math.Min(this.lowLink[opposite.Index], this.dfsNumber[v.Index]);
			}
			/// <summary>
			/// Each new DFS tree resets rootSeen, so the root rule starts over.
			/// </summary>
			protected override void OnRestart(Node v) {
				this.rootSeen = false;
			}
			protected override void OnTreeEdgeFinished(Edge e, Node v) {
				Node opposite = e.GetOpposite(v);
				// When v's low link does not fall below the opposite end's number, the stack edges
				// down to and including e form one block. Edges left on the stack mean opposite is
				// marked at once. An empty stack means the block hangs off the tree root, which is
				// marked only from its second block on. For example, a root with two separate
				// subtrees gets marked when the second one closes.
				if (this.lowLink[v.Index] >= this.dfsNumber[opposite.Index]) {
					while (this.edgeStack.Peek() != e) {
						edgeComponents.SetInt(this.edgeStack.Pop(), componentCount);
					}
					edgeComponents.SetInt(this.edgeStack.Pop(), componentCount);
					componentCount++;
					if (!this.edgeStack.Empty) {
						this.nodeMarks.SetBool(opposite, true);
					} else if (this.rootSeen) {
						this.nodeMarks.SetBool(opposite, true);
					} else {
						this.rootSeen = true;
					}
				}
				// Passes v's low link up to the opposite end after the test, so the finished
				// subtree's reach counts for its parent.
				this.lowLink[opposite.Index] = System.Math.Min(this.lowLink[opposite.Index], this.lowLink[v.Index]);
			}
		}
	}
}
