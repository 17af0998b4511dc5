/*
 * A single callback that receives a graph and a node to visit as its root.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface IRootNodeVisitor
	{
		void VisitRoot(rcfjphdgcmr graph, Node node);
	}
}
