/*
 * Supplies a node cursor for a given graph.
 */
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface INodeCursorSource
	{
		INodeCursor Nodes(Graph graph);
	}
}
