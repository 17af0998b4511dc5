/*
 * Returns a count of reversed edges for a layer map and takes an EdgeList for those edges.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	public interface IEdgeReverser {
		int CountReversedEdges(LayoutGraph g, INodeMap layer, EdgeList reversedEdges);
	}
}
