/*
 * Declares a factory that returns a node cursor for a given graph.
 */
namespace zaldaNia.jalsaTro.Algorithms{
	public interface INodeCursorProvider{
		INodeCursor Nodes(Graph graph);
	}

}
