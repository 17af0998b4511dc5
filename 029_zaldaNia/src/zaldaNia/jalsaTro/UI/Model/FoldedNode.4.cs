namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// <context package="demo='Model'">
	/// <description>
	/// Represents a reference to a (master) node in a <see cref="IModelItem"/> implementation.
	/// </description>
	/// </context>
	/// </summary>
	public struct FoldedNode {
		internal readonly INode Node;
		internal readonly bool IsCollapsed;

		internal FoldedNode(INode masterNode, bool collapsed) {
			this.Node = masterNode;
			this.IsCollapsed = collapsed;
		}

		/// <summary>
		/// Initializes a new <see cref="FoldedNode"/> instance.
		/// </summary>
		/// <param name="masterNode">The node in the master graph.</param>
		public FoldedNode( INode masterNode ) : this( masterNode, true ) { }

		/// <summary>
		/// Initializes a new <see cref="FoldedNode"/> instance.
		/// </summary>
		/// <param name="foldedGraph">The graph derived by folding from the master graph.</param>
		/// <param name="localNode">The node to wrap.</param>
		public FoldedNode( FoldedGraph foldedGraph, INode localNode ) {
			this.Node = foldedGraph.itcootdco( localNode );
			this.IsCollapsed = true;
		}

		/// <summary>
		/// Returns the wrapped node of the master graph.
		/// </summary>
		public INode MasterNode {
			get { return this.Node; }
		}

		internal bool Collapsed {
			get { return this.IsCollapsed; }
		}
	}
}
