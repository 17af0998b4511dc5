/*
 * Contract for arranging a single node of a LayoutGraph.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface ITreeNodeArranger
	{
		void ArrangeNode(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node node);
	}
}
