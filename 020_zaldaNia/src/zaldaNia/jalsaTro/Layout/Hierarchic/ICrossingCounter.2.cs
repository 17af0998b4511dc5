/*
 * Counts edge crossings of a layered graph, given each node's layer and the reversed edges.
 */
using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public interface ICrossingCounter
	{
		int CountCrossings(LayoutGraph g, INodeDataMap layer, EdgeSet reversedEdges);
	}
}
