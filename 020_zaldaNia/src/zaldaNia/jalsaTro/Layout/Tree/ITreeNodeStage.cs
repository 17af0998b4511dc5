/*
 * Declares a stage applied with the graph and a single node.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface ITreeNodeStage
	{
		void Apply(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node node);
	}
}
