/*
 * Supplies an INodeCursor for a given Graph instance.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface INodeCursorProvider
	{
		INodeCursor Nodes(Graph graph);
	}
}
