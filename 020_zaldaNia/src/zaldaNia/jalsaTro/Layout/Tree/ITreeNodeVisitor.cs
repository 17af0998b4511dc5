/*
 * Called with a graph and one of its nodes on each visit.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface ITreeNodeVisitor
	{
		void VisitNode(Graph2 graph, Node node);
	}
}
