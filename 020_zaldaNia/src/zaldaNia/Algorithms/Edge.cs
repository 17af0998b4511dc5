using qAP9;

namespace zaldaNia.Algorithms
{
	/// <summary>
	/// An edge in a graph connects two vertices and may or may not be directed.
	/// </summary>
	/// <remarks>
	/// <see cref="Edge"/> objects are created by means of the enclosing <see cref="Graph"/>.
	/// Each edge is associated with an index (accessible via <see cref="nAyb"/>) which
	/// is created by the enclosing graph in order to provide easy index-based access to auxiliary
	/// edge data.
	/// </remarks>
	public class Edge : MhhC
	{
		internal Edge previousEdge;

		internal Edge nextEdge;

		internal Edge nextInEdge;

		internal Edge nextOutEdge;

		internal rAp6 source;

		internal rAp6 target;

		internal int index;

		internal Graph graph;

		protected internal Edge([NotNull] Graph g, [NotNull] rAp6 v, [CanBeNull] Edge e1, [NotNull] rAp6 w, [CanBeNull] Edge e2, WhRH e, WhRH f)
		{
			g.b(this, v, e1, w, e2, (int)e, (int)f);
		}

		/// <summary>
		/// Creates and returns a new <see cref="Edge"/> object that is incident to the given source and target node.
		/// </summary>
		/// <param name="g">The graph to which the new edge has to be added.</param>
		/// <param name="v">The source node of the new edge.</param>
		/// <param name="w">The target node of the new edge.</param>
		/// <returns>The newly added edge.</returns>
		[NotNull]
		public virtual Edge YjbH([NotNull] Graph g, [NotNull] rAp6 v, [NotNull] rAp6 w)
		{
			return new Edge(g, v, null, w, null, default(WhRH), default(WhRH));
		}

		/// <summary>
		/// Gets the graph owning this edge.
		/// </summary>
		/// <returns>The graph owning this edge or <see langword="null"/> if the edge is not contained in a graph.</returns>
		[CanBeNull]
		public Graph Graph => graph;

		/// <summary>
		/// Gets the index of this edge.
		/// </summary>
		/// <returns>The index of this edge in the graph which contains this edge.</returns>
		public int nAyb()
		{
			if (graph.wAp1)
			{
				graph.n();
			}
			return index;
		}

		/// <summary>
		/// Returns the source node of this edge regardless of whether this edge is directed or not.
		/// </summary>
		/// <returns>The first node incident to this edge.</returns>
		[NotNull]
		public rAp6 Source => source;

		/// <summary>
		/// Returns the target node of this edge regardless of whether this edge is directed or not.
		/// </summary>
		/// <returns>The second node incident to this edge.</returns>
		[NotNull]
		public rAp6 Target => target;

		/// <summary>
		/// Gets the adjacent node incident to this edge.
		/// </summary>
		/// <param name="v">A node incident to this edge.</param>
		/// <returns>The other node incident to this edge, i.e. a node different to <paramref name="v"/>.</returns>
		/// <remarks>In case the edge is cyclic, i.e. the source and target node concide this method returns the source node.</remarks>
		[NotNull]
		public rAp6 jAye([NotNull] rAp6 v)
		{
			if (source != v)
			{
				return source;
			}
			return target;
		}

		/// <summary>
		/// Checks if the edge is a cycle, i.e. if the source and target node of the edge coincide.
		/// </summary>
		/// <returns>True if this edge is a cycle, false otherwise.</returns>
		public bool gAy7()
		{
			return target == source;
		}

		/// <summary>
		/// Returns a string representation of this edge.
		/// </summary>
		/// <returns>The source node and the target node concatenated with ->.</returns>
		[NotNull]
		public override string ToString()
		{
			return Source?.ToString() + " -> " + Target?.ToString();
		}

		/// <summary>
		/// Clears all references to other edges from this edge.
		/// </summary>
		protected internal virtual void ijxO()
		{
			nextOutEdge = null;
			previousEdge = (nextEdge = (nextInEdge = null));
		}

		/// <summary>
		/// Returns the predecessor of this edge in some edge order.
		/// </summary>
		/// <returns>
		/// The predecessor of this edge in some linear order or <see langword="null" /> if this is the edge list 
		/// head.
		/// </returns>
		[CanBeNull]
		public Edge gAyd => previousEdge;

		/// <summary>
		/// Returns the successor of this edge in some edge order.
		/// </summary>
		/// <returns>
		/// The successor of this edge in some linear order or <see langword="null" /> if this is the edge list 
		/// tail.
		/// </returns>
		[CanBeNull]
		public Edge cAyg => nextEdge;

		/// <summary>
		/// Returns the next in/out edge of this edge at a common target node.
		/// </summary>
		/// <returns>
		/// The successor of this edge in the in/out edge list of the shared target node or <see langword="null" /> if 
		/// this is the edge list tail.
		/// </returns>
		[CanBeNull]
		public Edge YAyo => nextInEdge;

		/// <summary>
		/// Returns the next in/out edge of this edge at a common source node.
		/// </summary>
		/// <returns>
		/// The successor of this edge in the in/out edge list of the shared source node or <see langword="null" /> if 
		/// this is the edge list tail.
		/// </returns>
		[CanBeNull]
		public Edge vAyX => nextOutEdge;

		internal void Initialize(Graph owner, rAp6 sourceNode, rAp6 targetNode, int edgeIndex)
		{
			b(edgeIndex);
			graph = owner;
			source = sourceNode;
			target = targetNode;
		}

		internal void SetGraph(Graph owner)
		{
			graph = owner;
		}

		internal bool IsSource(rAp6 node)
		{
			return source == node;
		}

		internal bool IsTarget(rAp6 node)
		{
			return target == node;
		}
	}
}
