/*
 * Tree layout strategy with three steps. It arranges a local root's connectors into a data map,
 * computes a subtree result from node and subtree shape providers, and creates a node placer for a
 * root.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface ITreeLayoutStrategy
	{
		void ArrangeConnectors(Node localRoot, IDataMap connectorMap);
		TreeLayouter.SubtreeLayoutResult CalculateSubtreeLayout(IDataProvider nodeShapeProvider, IDataProvider subtreeShapeProvider, Graph2 graph, Node localRoot, PortSide parentConnectorDirection);
		ITreeNodePlacer CreateNodePlacer(TreeLayouter layouter, Graph2 graph, Node currentRoot);
	}
}
