using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	///  Base class for depth-first search traversals of a graph.
	///  <para>
	///  There are 5 <code>protected</code> methods each corresponding respectively
	///  with certain actions during traversal, i.e when discovering undiscovered nodes or backtracking tree <see cref="Edge"/>s.
	///  </para>
	///  <para>
	///  If the graph is not connected, the search continues at the next unvisited node unless
	///  <see cref="LookFurtherMode"/> is turned off. The running time is <code>O(nodeCount+edgeCount)</code>.
	///  </para>
 	/// </summary>
	public class Dfs
	{
		private const sbyte FIRST_OUT = 0;
		private const sbyte NEXT_OUT_DIRECTED = 1;
		private const sbyte NEXT_OUT = 2;
		private const sbyte NEXT_IN = 3;

		private IEdgeMap treeEdgeMap;
		private int dfsNum;
		private int compNum;
		private bool looksFurther;
		private bool directedMode;

		/// <summary>
		/// The constant used to mark not visited nodes and edges.
		/// </summary>
		protected readonly static object White = null;
		/// <summary>
		/// The constant used to mark nodes and edges which are visited,
		/// but not finished.
		/// </summary>
		protected readonly static object Gray = new object();
		/// <summary>
		/// The constant used to mark fully visited nodes and edges.
		/// </summary>
		protected readonly static object Black = new object();
		/// <summary>
		/// Map that holds the state of each node during the search,
		/// i.e. <see cref="White"/>, <see cref="Gray"/> or <see cref="Black"/>.
		/// </summary>
		protected INodeMap stateMap;
		/// <summary>
		/// This is a one-element array so that NextEdge can update the edge kind in place and the
		/// caller can read it back.
		/// </summary>
		private readonly sbyte[] nextEdgeFlag = { 0 };

		/// <summary>
		/// Default constructor. The search will work in undirected mode and will search further even
		/// if the graph is not fully connected.
		/// </summary>
		public Dfs()
		{
			directedMode = false;
			looksFurther = true;
		}

		/// <summary>
		/// Sets whether the search should work in directed mode.
		/// </summary>
		public virtual bool DirectedMode
		{
			set
			{
				directedMode = value;
			}
		}

		/// <summary>
		/// Sets whether the search should search further even if the graph
		/// is not fully connected.
		/// </summary>
		public virtual bool LookFurtherMode
		{
			set
			{
				this.looksFurther = value;
			}
		}

		/// <summary>
		/// Starts the search.
		/// Calling this method invokes the callback methods.
		/// </summary>
		/// <param name="graph">the graph to use</param>
		public virtual void Start(Graph graph)
		{
			if (graph.NodeCount == 0)
			{
				return;
			}
			Start(graph, graph.FirstNode);
		}


		/// <summary>
		/// Starts the search from the given start node.
		/// Calling this method invokes the callback methods.
		/// </summary>
		/// <param name="graph">the graph to use</param>
		/// <param name="start">the node from which the search should be started</param>
		public virtual void Start(Graph graph, Node start)
		{
			if (start == null)
			{
				return;
			}
			// The edge map is created only in undirected mode. Because the finally block tests
			// directedMode again, changing DirectedMode during callbacks would break the pairing
			// of create and dispose.
			if(directedMode == false)
			{
				treeEdgeMap = graph.CreateEdgeMap();
			}
			stateMap = graph.CreateNodeMap();
			dfsNum = 0;
			compNum = 0;
			// The capacity is capped at 60 because the stack grows on demand in Push; graph.N + 3
			// keeps small graphs from resizing.
			int initialCapacity = System.Math.Min(60, graph.N + 3);
			var iterator = new ExplorationStack(initialCapacity);
			try
			{
				this.searchNodeIteratively(iterator, start);
				if(looksFurther)
				{
					for (INodeCursor nodes = graph.CreateNodeCursor(); nodes.Ok; nodes.Next())
					{
						Node n = nodes.Node;
						// White is null, so a null state means the node has not been visited; only
						// such nodes start a new component.
						if(stateMap.Get(n) == null)
						{
							OnRestart(n);
							searchNodeIteratively(iterator, n);
						}
					}
				}
			}
			finally
			{
				iterator = null;
				// The maps are disposed even if a callback throws, and they are reset to null so a
				// later Start creates fresh ones.
				graph.DisposeNodeMap(stateMap);
				stateMap = null;
				if(!directedMode)
				{
					graph.DisposeEdgeMap(treeEdgeMap);
					treeEdgeMap = null;
				}
			}
		}

		
		/// <summary>
		/// Finds the next outgoing or incoming <see cref="Edge"/> of a given node. The type of the
		/// edge that will be returned is determined by the value of the passed parameters.
		/// </summary>
		/// <param name="node">the node whose adjacent edges should be searched</param>
		/// <param name="edge">the old edge to start with (<code>null</code> if the search should start newly)</param>
		/// <param name="flag">the type of the edge to look for (either <c>FIRST_OUT</c>, <c>NEXT_OUT_DIRECTED</c>, <c>NEXT_OUT</c>, or <c>NEXT_IN</c>)</param>
		/// <returns>the next edge or <code>null</code> if there is no such edge</returns>
		private Edge NextEdge(Node node, Edge edge, sbyte[] flag)
		{
			Edge next;
			switch(flag[0])
			{
				// In undirected mode the out-edges are walked first and then the in-edges. The
				// flag records which list the current edge belongs to.
				case NEXT_OUT:
					next = edge.NextOutEdge;
					if (next != null)
					{
						return next;
					}
					next = node.FirstInEdge;
					flag[0] = NEXT_IN;
					return next;
				case FIRST_OUT:
					if (directedMode)
					{
						flag[0] = NEXT_OUT_DIRECTED;
						return node.FirstOutEdge;
					}
					next = node.FirstOutEdge;
					if (next != null)
					{
						flag[0] = NEXT_OUT;
						return next;
					}
					next = node.FirstInEdge;
					flag[0] = NEXT_IN;
					return next;
				case NEXT_IN:
					return edge.NextInEdge;
				case NEXT_OUT_DIRECTED:
					return edge.NextOutEdge;
				default:
					// This is unreachable as long as the flag only holds the four constants above.
					throw new System.Exception();
			}
		}


		/// <summary>
		/// Searches iteratively Nodes.
		/// </summary>
		/// <param name="stack">the exploration stack</param><param name="start">the start Node</param>
		private void searchNodeIteratively(ExplorationStack stack, Node start)
		{
			// The flag must be reset here, because after a previous component it can still hold
			// NEXT_IN or NEXT_OUT_DIRECTED.
			nextEdgeFlag[0] = FIRST_OUT;
			Node currentNode = start; // current Node
			stateMap.Set(currentNode, Gray);
			OnNodeDiscovered(currentNode,++dfsNum); // pre
			Edge adjacentEdge = this.NextEdge(currentNode,null,nextEdgeFlag);
			// next edge refering to the current Node
			stack.Push(currentNode,adjacentEdge,nextEdgeFlag[0],dfsNum);
			while(!stack.IsEmpty())
			{
				adjacentEdge = stack.TopEdge();
				nextEdgeFlag[0] = stack.TopState();
				while(adjacentEdge != null)
				{
					// Marking the edge stops an undirected edge from being processed a second time
					// from its other endpoint. Self-loops appear in both lists of a node and would
					// otherwise be visited twice.
					if (!directedMode && treeEdgeMap.GetBool(adjacentEdge))
					{
						// Edge has been treated from a Node before (encountered twice)
						adjacentEdge = this.NextEdge(currentNode,adjacentEdge,nextEdgeFlag);
						stack.SetTopEdge(adjacentEdge,nextEdgeFlag[0]);
						continue;
					}
					Node opposite;
					if (directedMode)
					{
						opposite = adjacentEdge.Target;
					}
					else
					{
						treeEdgeMap.SetBool(adjacentEdge,true);
						opposite = adjacentEdge.GetOpposite(currentNode);
					}
					// Gray and Black targets are both reported as non-tree edges. This covers back
					// edges and, in directed mode, forward edges and cross edges.
					if (stateMap.Get(opposite) != null)
					{
						OnEdgeVisited(adjacentEdge,opposite,false); // handleEdge
						adjacentEdge = NextEdge(currentNode,adjacentEdge,nextEdgeFlag);
						// next Edge refering to the current Node
						stack.SetTopEdge(adjacentEdge,nextEdgeFlag[0]);
						continue;
					}
					OnEdgeVisited(adjacentEdge,opposite,true); // handleEdge
					stateMap.Set(opposite,Gray);
					currentNode = opposite;
					OnNodeDiscovered(currentNode,++dfsNum);
					nextEdgeFlag[0] = FIRST_OUT;
					adjacentEdge = this.NextEdge(currentNode,null,nextEdgeFlag);
					// next Edge refering to the current Node
					stack.Push(currentNode,adjacentEdge,nextEdgeFlag[0],dfsNum);
				}
				// TopNumber gives the discovery number saved at push time, because dfsNum has
				// advanced since then.
				OnNodeFinished(currentNode,stack.TopNumber(),++compNum); // post
				stateMap.Set(currentNode,Black);
				stack.Pop();
				if(!stack.IsEmpty())
				{
					// restore outer scope
					Edge treeEdge = stack.TopEdge();
					OnTreeEdgeFinished(treeEdge,currentNode);
					currentNode = stack.TopNode();
					nextEdgeFlag[0] = stack.TopState();
					Edge nextEdge = NextEdge(currentNode,treeEdge,nextEdgeFlag);
					stack.SetTopEdge(nextEdge,nextEdgeFlag[0]);
				}
			}
		}

		/// <summary>
		/// Callback method which is invoked during a DFS traversal when node <c>node</c> 
		/// is discovered and pushed on the stack.
		/// Discovery time dfsNumber.
		/// </summary>
		protected virtual void OnNodeDiscovered(Node node, int dfsNumber)
		{
		}

		/// <summary>
		/// Callback method invoked when node <c>node</c> has been treated,
		/// during a DFS traversal, i.e. all adjacent edges have been processed,
		/// and popped off the stack. Discovery time dfsNumber and finish order compNumber.
		/// </summary>
		protected virtual void OnNodeFinished(Node node, int dfsNumber, int compNumber)
		{
		}

		/// <summary>
		/// Callback method invoked when an edge is traversed towards the node <c>node</c>.
		/// <c>treeEdge</c> is <code>true</code> if <c>node</c> has not been visited before.
		/// </summary>
		protected virtual void OnEdgeVisited(Edge edge, Node node, bool treeEdge)
		{
		}
		/// <summary>
		/// Callback method invoked when the search returns over the tree edge <c>edge</c>
		/// after node <c>node</c> has been finished.
		/// </summary>
		protected virtual void OnTreeEdgeFinished(Edge edge, Node node)
		{
		}

		/// <summary>
		/// Callback method invoked when a new start node for DFS traversal has been discovered
		/// in case of diversity of connected components.
		/// </summary>
		/// <param name="v">the new root node of a newly discovered connected component</param>
		protected virtual void OnRestart(Node v)
		{
		}

		internal sealed class ExplorationStack
		{
			internal sbyte[] stateStack;
			internal Edge[] edgeStack;
			internal int[] numberStack;
			internal Node[] nodeStack;
			internal int topIndex = -1;

			internal ExplorationStack (int capacity) 
			{
				numberStack = new int[capacity];
				edgeStack = new Edge[capacity];
				stateStack = new sbyte[capacity];
				nodeStack = new Node[capacity];
			}

			internal bool IsEmpty()
			{
				return topIndex < 0;
			}

			internal void Pop()
			{
				topIndex--;
			}

			internal Node TopNode()
			{
				return nodeStack[topIndex];
			}

			internal Edge TopEdge()
			{
				return edgeStack[topIndex];
			}

			internal sbyte TopState()
			{
				return stateStack[topIndex];
			}

			internal int TopNumber()
			{
				return numberStack[topIndex];
			}

			internal int Push(Node node, Edge edge, sbyte state, int number)
			{
				topIndex++;
				if (topIndex == nodeStack.Length)
				{
					// The new capacity is (topIndex+1)*2. For example, a full stack of 60 grows to
					// 122. All four arrays are resized together so their indices stay aligned.
					int l = (topIndex+1)*2;

					var tnode = new Node[l];
					System.Array.Copy(nodeStack, 0, tnode, 0, nodeStack.Length);
					nodeStack = tnode;
					var te = new Edge[l];
					System.Array.Copy(edgeStack, 0, te, 0, edgeStack.Length);
					edgeStack = te;
					var ti = new int[l];
					System.Array.Copy(numberStack, 0, ti, 0, numberStack.Length);
					numberStack = ti;
					var tb = new sbyte[l];
					System.Array.Copy(stateStack, 0, tb, 0, stateStack.Length);
					stateStack = tb;
				}
				nodeStack[topIndex] = node;
				edgeStack[topIndex] = edge;
				stateStack[topIndex] = state;
				// The return value equals the number that was passed in; callers ignore it.
				return numberStack[topIndex] = number;
			}

			internal void SetTopEdge(Edge edge, sbyte state)
			{
				edgeStack[topIndex] = edge;
				stateStack[topIndex] = state;
			}
		}
	}
}
