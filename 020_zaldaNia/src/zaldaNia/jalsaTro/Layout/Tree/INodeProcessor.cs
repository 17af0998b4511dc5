using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// Processes a node of a graph.
	/// </summary>
	public interface INodeProcessor
	{
		void Process(LayoutGraph graph, Node node);
	}
}
