/*
 * A stage whose single method receives the layout graph and one node.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree {
	public interface INodeLayoutStage {
		void ProcessNode(LayoutGraph graph, Node node);
	}
}
