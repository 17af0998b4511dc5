namespace zaldaNia.jalsaTro.Algorithms.Util
{
	using System; 
	
	/// <summary>
	/// A class for restricting a graph to a subgraph.
	/// </summary>
	public class GraphHider
	{
		/// <summary>
		/// Returns the associated graph.
		/// </summary>
		virtual public Graph Graph
		{
			get
			{
				return this.graph;
			}
			
		}
		
		/// <summary>
		/// If true, hidden nodes and edges are removed from the graph and reinserted in the regular way.
		/// If false, they are hidden and unhidden silently.
		/// </summary>
		public virtual bool FireGraphEvents
		{
			get
			{
				return !stealth;
			}	
			
			set
			{
				stealth = !value;
			}	
		}
		
		private Graph graph;
		/// <summary>
		/// Defaults to silent hiding. In this mode hidden elements are detached without removal
		/// events and restored with UnhideNode/UnhideEdge instead of Reinsert.
		/// </summary>
		private bool stealth = true;
		
		/// <summary> Contains the hidden edges. 
		/// </summary>
		protected EdgeList hiddenEdges;
		
		
		/// <summary>
		/// Contains the hidden nodes. 
		/// </summary>
		protected NodeList hiddenNodes;
		
		
		/// <summary>
		/// Creates a GraphHider to hide components of the graph g. 
		/// </summary>
		/// <param name="g">the graph.</param>
		public GraphHider(Graph g)
		{

			this.graph = g;
			hiddenEdges = new EdgeList();
			hiddenNodes = new NodeList();
		}
		
		/// <summary> Marks all nodes of the graph as hidden. The graph is empty of nodes.
		/// </summary>
		public virtual void HideNodes()
		{
			INodeCursor nc = this.graph.CreateNodeCursor();
			while (nc.Ok)
			{
				HideNode(nc.Node);
				nc.Next();
			}
		}
		
		
		/// <summary> Marks all edges of the graph as hidden. The graph is empty of edges.
		/// </summary>
		public virtual void HideEdges()
		{
			IEdgeCursor ec = this.graph.CreateEdgeCursor();
			while (ec.Ok)
			{
				HideEdge(ec.Edge);
				ec.Next();
			}
		}

		/// <summary> Marks all self-loops of the graph as hidden.
		/// </summary>
		public virtual void HideSelfLoops()
		{
			IEdgeCursor ec = this.graph.CreateEdgeCursor();
			while (ec.Ok)
			{
				if (ec.Edge.SelfLoop)
				{
					HideEdge(ec.Edge);
				}
				ec.Next();
			}
		}

		public virtual void HideSelfLoopsAndParallelEdges()
		{
			HideSelfLoops();
			HideParallelEdges();
		}

		/// <summary>Marks all but one of the edges connecting the same pair of nodes as hidden.</summary>
		public virtual void HideParallelEdges()
		{
			INodeMap lastEdge = graph.CreateNodeMap();
			INodeCursor nc = graph.CreateNodeCursor();
			while (nc.Ok)
			{
				Node node = nc.Node;
				IEdgeCursor ec = node.CreateEdgeCursor();
				while (ec.Ok)
				{
					Edge edge = ec.Edge;
					Node opposite = edge.GetOpposite(node);
					// lastEdge holds, for each neighbour of the current node, the first edge
					// already seen to it. Any later edge to the same neighbour is a parallel edge
					// and gets hidden.
					Edge testEdge = (Edge) lastEdge.Get(opposite);
					// A self-loop can appear twice in the node's own edge cursor. Comparing with
					// the stored edge keeps the loop from being hidden as its own duplicate.
					if (testEdge != edge)
					{
						if (testEdge != null)
						{
							HideEdge(edge);
						}
						else
						{
							lastEdge.Set(opposite, edge);
						}
					}
					ec.Next();
				}

				// Resets the marks for this node's neighbours so the map is all-null again before
				// the next node. This keeps each pass to the degree of its node instead of
				// clearing the whole map.
				ec = node.CreateEdgeCursor();
				while (ec.Ok)
				{
					lastEdge.Set(ec.Edge.GetOpposite(node), null);
					ec.Next();
				}
				nc.Next();
			}
			graph.DisposeNodeMap(lastEdge);
		}

		public virtual void UnhideAll()
		{
			// Nodes are restored before edges because an edge can only be reinserted once both of
			// its endpoints are in the graph again.
			UnhideNodes();
			UnhideEdges();		
		}


		public virtual void UnhideNodes()
		{
			Node node;
			while (!hiddenNodes.Empty)
			{
				node = hiddenNodes.PopNode();
				// Skips nodes that are already back in the graph, for example ones restored by a
				// static helper, so nothing is reinserted twice.
				if (!graph.Contains(node))
					UnhideNode(node);
			}
		}

		public virtual void UnhideEdges()
		{
			Edge edge;
			while (!hiddenEdges.Empty)
			{
				edge = hiddenEdges.PopEdge();
				if (!graph.Contains(edge))
					UnhideEdge(edge);
			}
		}

		/// <summary> Marks a node as hidden. A hidden node is still associated
		/// with the graph, but it is not connected to its incident edges any more.
		/// The edges are marked hidden as well.
		/// </summary>
		/// <param name="v">node to hide.</param>
		public virtual void HideNode(Node v)
		{
			// Reads the next in-edge before hiding the current one, because hiding detaches the
			// edge and breaks its NextInEdge link.
			Edge it = v.FirstInEdge;
			while (it != null)
			{
				Edge help1 = it;
				it = it.NextInEdge;
				hiddenEdges.Push(help1);
				if (stealth)
					this.graph.HideEdge(help1);
				else
					graph.RemoveEdge(help1);
			}

			Edge help = null;
			it = v.FirstOutEdge;
			while (it != null)
			{
				help = it;
				it = it.NextOutEdge;
				hiddenEdges.Push(help);
				if (stealth)
					this.graph.HideEdge(help);
				else
					graph.RemoveEdge(help);
			}

			// The node is hidden only after all of its edges, so it is detached with no incident
			// edges left. Its edges are pushed before it, so they sit above it on the stack.
			hiddenNodes.Push(v);
			if (stealth)
				this.graph.HideNode(v);
			else
				graph.RemoveNode(v);
		}
		
		/// <summary>
		/// Marks an edge as hidden. A hidden edge is still associated
		/// with its graph, but it is not connected to its incident nodes any more.
		/// </summary>
		/// <param name="e">edge to hide.</param>
		public virtual void HideEdge(Edge e)
		{
			hiddenEdges.Push(e);
			if (stealth)
				this.graph.HideEdge(e);
			else
				graph.RemoveEdge(e);
		}
		
		/// <summary> Mark the elements in the list as hidden.
		/// </summary>
		/// <param name="el">list of edges to hide.</param>
		public virtual void HideEdges(EdgeList el)
		{
			LinkedNode it = el.FirstCell;
			while (it != null)
			{
				HideEdge((Edge) it.Info);
				// Moves with Previous() starting from FirstCell. This follows how LinkedNode links
				// the cells of these lists.
				it = it.Previous();
			}
		}
		
		/// <summary>Mark the nodes in the list as hidden.</summary>
		/// <param name="nl">list of nodes to hide.</param>
		public virtual void HideNodes(NodeList nl)
		{
			LinkedNode it = nl.FirstCell;
			while (it != null)
			{
				HideNode((Node) it.Info);
				it = it.Previous();
			}
		}
		
		/// <summary>Mark the elements of a cursor as hidden.</summary>
		/// <param name="ec">cursor of edges to hide.</param>
		public virtual void HideEdges(IEdgeCursor ec)
		{
			while (ec.Ok)
			{
				HideEdge(ec.Edge);
				ec.Next();
			}
		}
		
		
		/// <summary>Mark the elements of a cursor as hidden.</summary>
		/// <param name="nc">cursor of nodes to hide.</param>
		public virtual void HideNodes(INodeCursor nc)
		{
			while (nc.Ok)
			{
				HideNode(nc.Node);
				nc.Next();
			}
		}

		/// <summary> Marks nodes and edges in the cursor as hidden. 
		/// The cursor must enumerate <code>Node</code>s or <code>Edge</code>s.
		/// </summary>
		/// <param name="cursor">cursor of the graph components to hide</param>	
		/// <exception cref="InvalidCastException">cursor contains an object that is neither a node nor an edge.</exception>
		public virtual void HideItems(ICursor cursor)
		{
			while (cursor.Ok)
			{
				Object o = cursor.Current;
				if (o is Node)
				{
					HideNode((Node)o);
				}
				else if (o is Edge)
				{
					HideEdge((Edge)o);
				}
				else
				{
					throw new System.
						InvalidCastException("Node or Edge expected");
				}
				cursor.Next();
			}
		}
			
		/// <summary>
		/// Static method that unhides the edges of the cursor together with their hidden end points.
		/// </summary>
		public static void UnhideEdgesAndEndpoints(Graph graph, IEdgeCursor ec)
		{
			// Starts from Reset2 so the whole cursor is walked no matter where it was left. Both
			// endpoints are restored before the edge, which cannot be reinserted while an endpoint
			// is missing.
			ec.Reset2();
			while (ec.Ok)
			{
				Edge edge = ec.Edge;

				if (!graph.Contains(edge.Source))
				{
					graph.UnhideNode(edge.Source);
				}
				if (!graph.Contains(edge.Target))
				{
					graph.UnhideNode(edge.Target);
				}
				if (!graph.Contains(edge))
				{
					graph.UnhideEdge(edge);
				}
				ec.Next();
			}
		}
		
		/// <summary>
		/// Static method that hides the edges of the cursor and those of their end points
		/// that have no incident edges left.
		/// </summary>
		public static void HideEdgesAndIsolatedEndpoints(Graph graph, IEdgeCursor ec)
		{
			// Calls the graph directly, so these elements are not recorded in any GraphHider list
			// and will not be restored by UnhideAll.
			ec.Reset2();
			while (ec.Ok)
			{
				Edge e = ec.Edge;
				if (graph.Contains(e))
				{
					graph.HideEdge(e);
				}
				// Checked after hiding the edge, so an endpoint whose last edge was this one now
				// has degree 0 and is hidden too.
				if (graph.Contains(e.Source) && e.Source.Degree == 0)
				{
					graph.HideNode(e.Source);
				}
				if (graph.Contains(e.Target) && e.Target.Degree == 0)
				{
					graph.HideNode(e.Target);
				}
				ec.Next();
			}
		}

		
		/// <summary> Reinserts a hidden node into the graph.
		/// </summary>
		/// <param name="v">node to unhide.</param>
		protected virtual void UnhideNode(Node v)
		{
			if (stealth)
			{
				graph.UnhideNode(v);
			}
			else
			{
				graph.ReinsertNode(v);
			}
		}
		
		/// <summary> Reinserts a hidden edge into the graph.
		/// </summary>
		/// <param name="e">edge to unhide.</param>
		protected virtual void UnhideEdge(Edge e)
		{
			if (stealth)
			{
				graph.UnhideEdge(e);
			}
			else
			{
				graph.ReinsertEdge(e);
			}
		}
		
		/// <summary> Marks a hidden edge as visible. 
		/// A visible edge is connected to its incident nodes.
		/// </summary>
		/// <param name="e">edge to unhide.</param>
		public virtual void RestoreEdge(Edge e)
		{
			// A null Graph marks the edge as currently hidden. It is always removed from the
			// hidden list, even if it was already visible.
			if (e.Graph == null)
			{
				UnhideEdge(e);
			}
			hiddenEdges.Remove(e);
		}
		
		
		/// <summary> Marks hidden edges as visible edges.
		/// </summary>
		/// <param name="edges">edges to unhide.</param>
		public virtual void UnhideEdges(EdgeList edges)
		{
			LinkedNode c;
			EdgeList helpEdges = new EdgeList();
			
			c = edges.FirstCell;
			while (c != null)
			{
				Edge e = (Edge) c.Info;
				if (e.Graph == null)
				{
					UnhideEdge(e);
					helpEdges.Add(e);
				}
				c = c.Previous();
			}
			// The array is sized by the current edge count E after unhiding. This assumes every
			// restored edge's index is below E.
			IEdgeMap edgeMark = BoolMapFactory.CreateEdgeMap(new bool[this.graph.E]);
			c = helpEdges.FirstCell;
			while (c != null)
			{
				edgeMark.SetBool(c.Info, true);
				c = c.Previous();
			}
			c = hiddenEdges.FirstCell;
			while (c != null)
			{
				Edge e = (Edge) c.Info;
				// Only entries that were just restored and are back in this graph are dropped.
				// Other hidden edges keep their entries.
				if (e.Graph == this.graph && edgeMark.GetBool(e))
				{
					hiddenEdges.RemoveCell(c);
				}
				c = c.Previous();
			}
		}

		/// <summary> Marks hidden nodes as visible.
		/// </summary>
		/// <param name="unhideAdjacentEdges">also unhides hidden edges adjacent to the unhidden nodes
		/// whose end points are both visible</param>
		public virtual void UnhideNodes(NodeList nodes, bool unhideAdjacentEdges)
		{
			LinkedNode c;
			NodeList helpNodes = new NodeList();
			
			c = nodes.FirstCell;
			while (c != null)
			{
				Node v = (Node) c.Info;
				if (v.Graph == null)
				{
					UnhideNode(v);
					helpNodes.Add(v);
				}
				c = c.Previous();
			}
			
			INodeMap nodeMark = BoolMapFactory.CreateNodeMap(new bool[this.graph.N]);
			
			c = helpNodes.FirstCell;
			while (c != null)
			{
				nodeMark.SetBool(c.Info, true);
				c = c.Previous();
			}
			
			c = hiddenNodes.FirstCell;
			// remove all nodes that belong to the graph again
			while (c != null)
			{
				// Drops every hidden-list entry whose node is back in this graph, including nodes
				// restored elsewhere, not just the ones restored here.
				if (((Node) c.Info).Graph == this.graph)
				{
					hiddenNodes.RemoveCell(c);
				}
				c = c.Previous();
			}

			if (unhideAdjacentEdges)
			{
				c = hiddenEdges.FirstCell;
				while (c != null)
				{
					Edge e = (Edge) c.Info;
					// restore edges with both end points visible and at least one of them unhidden here
					if (e.Source.Graph == this.graph && e.Target.Graph == this.graph
					    && (nodeMark.GetBool(e.Target) || nodeMark.GetBool(e.Source)))
					{
						hiddenEdges.RemoveCell(c);
						UnhideEdge(e);
					}
					c = c.Previous();
				}
			}
		}
		
		/// <summary> Marks a hidden node as visible.
		/// </summary>
		/// <param name="v">node to unhide.</param>
		/// <param name="unhideAdjacentEdges">also unhides hidden edges adjacent to the node
		/// whose other end point is visible</param>
		public virtual void UnhideNodeWithEdges(Node v, bool unhideAdjacentEdges)
		{
			if (v.Graph == null)
			{
				UnhideNode(v);
			}
			hiddenNodes.Remove(v);
			if (unhideAdjacentEdges)
			{
				LinkedNode c0 = hiddenEdges.FirstCell;
				while (c0 != null)
				{
					Edge e = (Edge) c0.Info;
					// An edge needs its other endpoint in this graph before it can be reinserted.
					// Edges whose other end is still hidden stay in the list.
					if ((e.Source == v && e.Target.Graph == this.graph)
					    || (e.Target == v && e.Source.Graph == this.graph))
					{
						hiddenEdges.RemoveCell(c0);
						UnhideEdge(e);
					}
					c0 = c0.Previous();
				}
			}
		}
		
		/// <summary> Returns a node cursor including all hidden nodes.
		/// </summary>
		/// <returns>A node cursor having all hidden nodes.</returns>
		public virtual INodeCursor GetHiddenNodes()
		{
				return hiddenNodes.Nodes();
		}

		/// <summary> Returns an edge cursor of all hidden edges.
		/// </summary>
		/// <returns>An edge cursor having all hidden edges.</returns>
		public virtual IEdgeCursor GetHiddenEdges()
		{
				return hiddenEdges.Edges();
		}
	}
}
