namespace qAP9
{
	/// <summary> Traverses a graph in depth-first-search order.
	/// <p>
	/// Discovery and completion of nodes as well as the edges that are passed are reported
	/// to callback methods that subclasses may override.
	/// </p>
	/// </summary>
	public class VAWB
	{
		/// <summary> marks a node that has not been visited yet</summary>
		[NotNull]
		protected static readonly System.Object White = null;
		
		/// <summary> marks a node that has been discovered but not finished</summary>
		[NotNull]
		protected static readonly System.Object Gray = new System.Object();
		
		/// <summary> marks a node that has been finished</summary>
		[NotNull]
		protected static readonly System.Object Black = new System.Object();
		
		/// <summary> marks the edges already passed in an undirected traversal</summary>
		private XqXT edgeMarks;
		
		/// <summary> sequence counter for discovering nodes</summary>
		private int nodesVisited;
		
		/// <summary> sequence counter for finishing nodes</summary>
		private int nodesFinished;
		
		/// <summary> true to continue with the remaining nodes once the start node's traversal is done</summary>
		private bool visitAllNodes;
		
		/// <summary> true to traverse directed graphs only in edge direction</summary>
		private bool directed;
		
		/// <summary> true once the traversal has been stopped</summary>
		private bool cancelled;
		
		/// <summary> the state of each node during a traversal</summary>
		[CanBeNull]
		protected NqCc jAWN;
		
		private readonly sbyte[] orientation;
		
		public VAWB()
		{
			orientation = new sbyte[1];
			directed = false;
			visitAllNodes = true;
			cancelled = false;
		}
		
		/// <summary> Sets whether edges are only followed in their direction.</summary>
		public virtual void CjNK(bool b)
		{
			directed = b;
		}
		
		/// <summary> Sets whether the nodes not reachable from the start node are traversed as well.</summary>
		public virtual void AjNr(bool b)
		{
			visitAllNodes = b;
		}
		
		/// <summary> Traverses <CODE>graph</CODE> starting with its first node.
		/// Nothing happens for a graph without nodes.
		/// </summary>
		/// <param name="graph">the graph to traverse
		/// </param>
		public virtual void Start([NotNull] zaldaNia.Algorithms.Graph graph)
		{
			if (graph.yAmf() == 0)
			{
				return;
			}
			Start(graph, graph.aApH);
		}
		
		/// <summary> Traverses <CODE>graph</CODE> starting with node <CODE>start</CODE>.
		/// <p>
		/// If all nodes are to be visited, a new traversal is started at each node that has not
		/// been reached yet. The temporary data is disposed at the end.
		/// </p>
		/// </summary>
		/// <param name="graph">the graph to traverse
		/// </param>
		/// <param name="start">the node to start the traversal with. If <CODE>null</CODE> nothing is traversed.
		/// </param>
		public virtual void Start([NotNull] zaldaNia.Algorithms.Graph graph, [CanBeNull] rAp6 start)
		{
			if (start == null)
				return ;
			
			// create tmp data slots
			jAWN = graph.IjbT();
			if (!directed)
			{
				edgeMarks = graph.Cjb0();
			}
			
			// reset traversal state
			nodesVisited = 0;
			nodesFinished = 0;
			cancelled = false;
			
			var stack = new TraversalStack(System.Math.Min(60, graph.qAm8() + 3));
			try
			{
				Traverse(stack, start);
				if (visitAllNodes)
				{
					gqJh nodeCursor = graph.Vjbm();
					while (nodeCursor.vj5N())
					{
						if (cancelled)
						{
							return;
						}
						rAp6 n = nodeCursor.qjnJ;
						if (jAWN.Get(n) == null)
						{
							// begin a new traversal tree at node n
							vjNL(n);
							Traverse(stack, n);
						}
						nodeCursor.fj57();
					}
				}
			}
			finally
			{
				//dispose
				graph.Djb6(jAWN);
				jAWN = null;
				if (!directed)
				{
					graph.Fjbv(edgeMarks);
					edgeMarks = null;
				}
			}
		}
		
		/// <summary> Returns the edge of <CODE>node</CODE> that follows <CODE>previous</CODE>.
		/// The first entry of <CODE>state</CODE> holds how the edges are iterated:
		/// 0 before the first edge, 1 outgoing edges only, 2 outgoing edges followed by incoming edges,
		/// 3 incoming edges.
		/// </summary>
		private zaldaNia.Algorithms.Edge NextEdge(rAp6 node, zaldaNia.Algorithms.Edge previous, sbyte[] state)
		{
			switch (state[0])
			{
				case 0:
				{
					if (directed)
					{
						state[0] = 1;
						return node.GApt;
					}
					zaldaNia.Algorithms.Edge firstOut = node.GApt;
					if (firstOut != null)
					{
						state[0] = 2;
						return firstOut;
					}
					state[0] = 3;
					return node.CApn;
				}
				case 1:
					return previous.gAyd;
				case 2:
				{
					zaldaNia.Algorithms.Edge nextOut = previous.gAyd;
					if (nextOut != null)
					{
						return nextOut;
					}
					state[0] = 3;
					return node.CApn;
				}
				case 3:
					return previous.cAyg;
				default:
					throw new System.Exception();
			}
		}
		
		/// <summary> Iterative depth-first-search starting at node <CODE>start</CODE>.</summary>
		private void Traverse(TraversalStack stack, rAp6 start)
		{
			orientation[0] = 0;
			rAp6 node = start;
			jAWN.Set(node, Gray);
			djNo(node, ++nodesVisited);
			zaldaNia.Algorithms.Edge firstEdge = NextEdge(node, null, orientation);
			stack.Push(node, firstEdge, orientation[0], nodesVisited);
			
			// stop when stack is empty
			while (!stack.IsEmpty())
			{
				if (cancelled)
				{
					return;
				}
				zaldaNia.Algorithms.Edge edge = stack.TopEdge();
				orientation[0] = stack.TopOrientation();
				
				// traverse all edges of the current node
				while (edge != null)
				{
					if (!directed && edgeMarks.GetBool(edge))
					{
						// edge already passed
						edge = NextEdge(node, edge, orientation);
						stack.SetTopEdge(edge, orientation[0]);
						continue;
					}
					
					rAp6 other;
					if (directed)
					{
						other = edge.Target;
					}
					else
					{
						edgeMarks.SetBool(edge, true);
						other = edge.jAye(node);
					}
					
					if (jAWN.Get(other) != null)
					{
						// node already seen
						ajNt(edge, other, false);
						edge = NextEdge(node, edge, orientation);
						stack.SetTopEdge(edge, orientation[0]);
						continue;
					}
					
					// continue with the new node
					ajNt(edge, other, true);
					jAWN.Set(other, Gray);
					node = other;
					djNo(node, ++nodesVisited);
					orientation[0] = 0;
					edge = NextEdge(node, null, orientation);
					stack.Push(node, edge, orientation[0], nodesVisited);
				}
				
				// all edges considered: finish the node
				JjNW(node, stack.TopIndex(), ++nodesFinished);
				jAWN.Set(node, Black);
				stack.Pop();
				
				if (!stack.IsEmpty())
				{
					// go back one level
					zaldaNia.Algorithms.Edge treeEdge = stack.TopEdge();
					yjNX(treeEdge, node);
					node = stack.TopNode();
					orientation[0] = stack.TopOrientation();
					zaldaNia.Algorithms.Edge nextEdge = NextEdge(node, treeEdge, orientation);
					stack.SetTopEdge(nextEdge, orientation[0]);
				}
			}
		}
		
		/// <summary> Podium for overriding members.
		/// Callback method to signal discovery of a node during a traversal,
		/// together with its discovery number.
		/// </summary>
		protected virtual void djNo([NotNull] rAp6 node, int b)
		{
			// empty body
		}
		
		/// <summary> Podium for overriding members.
		/// Callback method to signal that all edges of a node have been considered,
		/// together with its discovery number and its finishing number.
		/// </summary>
		protected virtual void JjNW([NotNull] rAp6 node, int b, int c)
		{
			// empty body
		}
		
		/// <summary> Podium for overriding members.
		/// Callback method to signal that an edge is passed during a traversal.
		/// <p><CODE>b</CODE> is true if the edge leads to the newly discovered node <CODE>node</CODE>
		/// and false if <CODE>node</CODE> has been seen before.</p>
		/// </summary>
		protected virtual void ajNt([NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] rAp6 node, bool b)
		{
			// empty body
		}
		
		/// <summary> Podium for overriding members.
		/// Callback method to signal that the traversal goes back over the edge by which
		/// the finished node <CODE>node</CODE> was discovered.
		/// </summary>
		protected virtual void yjNX([NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] rAp6 node)
		{
			// empty body
		}
		
		/// <summary> Podium for overriding members.
		/// Callback method to signal that a new traversal begins at a node that has not
		/// been reached from the previous start nodes.
		/// </summary>
		protected virtual void vjNL([NotNull] rAp6 v)
		{
			// empty body
		}
		
		/// <summary> Stops the traversal.</summary>
		protected internal virtual void CjNn()
		{
			cancelled = true;
		}
		
		/// <summary> Stack of the nodes on the current path, each with its current edge,
		/// edge iteration state and discovery number.
		/// </summary>
		internal sealed class TraversalStack
		{
			internal sbyte[] orientations;
			
			internal zaldaNia.Algorithms.Edge[] edges;
			
			internal int[] indices;
			
			internal rAp6[] nodes;
			
			internal int top = - 1;
			
			internal TraversalStack(int capacity)
			{
				indices = new int[capacity];
				edges = new zaldaNia.Algorithms.Edge[capacity];
				orientations = new sbyte[capacity];
				nodes = new rAp6[capacity];
			}
			
			/// <returns>whether this stack is empty
			/// </returns>
			internal bool IsEmpty()
			{
				return (top < 0);
			}
			
			/// <summary>Releases the entry at the top of the stack.
			/// </summary>
			internal void Pop()
			{
				top--;
			}
			
			internal rAp6 TopNode()
			{
				return nodes[top];
			}
			
			internal zaldaNia.Algorithms.Edge TopEdge()
			{
				return edges[top];
			}
			
			internal sbyte TopOrientation()
			{
				return orientations[top];
			}
			
			internal int TopIndex()
			{
				return indices[top];
			}
			
			/// <summary>push node with its current edge unconditionally onto stack
			/// </summary>
			internal int Push(rAp6 node, zaldaNia.Algorithms.Edge edge, sbyte orientation, int index)
			{
				top++;
				// reallocate array if necessary
				if (top == nodes.Length)
				{
					int length = (top + 1) * 2;
					var nodes1 = new rAp6[length];
					System.Array.Copy(nodes, 0, nodes1, 0, nodes.Length);
					nodes = nodes1;
					zaldaNia.Algorithms.Edge[] edges1 = new zaldaNia.Algorithms.Edge[length];
					System.Array.Copy(edges, 0, edges1, 0, edges.Length);
					edges = edges1;
					var ints = new int[length];
					System.Array.Copy(indices, 0, ints, 0, indices.Length);
					indices = ints;
					var sbytes = new sbyte[length];
					System.Array.Copy(orientations, 0, sbytes, 0, orientations.Length);
					orientations = sbytes;
				}
				
				nodes[top] = node;
				edges[top] = edge;
				orientations[top] = orientation;
				return indices[top] = index;
			}
			
			internal void SetTopEdge(zaldaNia.Algorithms.Edge edge, sbyte orientation)
			{
				edges[top] = edge;
				orientations[top] = orientation;
			}
		}
	}
}
