namespace zaldaNia.jalsaTro.Algorithms {
	/// <summary>
	/// Declares one method that returns an INodeCursor for a given Graph.
	/// </summary>
	public interface INodeCursorProvider {
		INodeCursor Nodes(Graph graph);
	}
}
