namespace zaldaNia.jalsaTro.Algorithms {
	/// <summary>
	/// An internal interface for selecting different node orderings.
	/// </summary>
	public interface INodeSequencer {
		/// <summary>
		/// This returns the nodes of the graph in the order chosen by the implementation.
		/// </summary>
		INodeCursor Nodes(Graph graph);
	}
}
