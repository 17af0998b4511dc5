/*
 * Reassigns layers in a node map, given the reversed edges, and returns an int.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public interface IReranker
	{
		int Rerank(rcfjphdgcmr g, INodeMap layer, kpqgfnrt reversedEdges);
	}
}
