/*
 * Three operations on a subtree at a local root: apply a connector map, compute its shape given
 * the parent connector direction, and create a placement configurator.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree {
	public interface ISubtreeLayoutStrategy {
		void ApplyConnectorMap(Node localRoot, IDataMap connectorMap);

		TreeLayouter.SubtreeShape CalculateShape(IDataProvider nodeShapeProvider, IDataProvider subtreeShapeProvider, LayoutGraph graph, Node localRoot, ConnectorDirection parentConnectorDirection);

		IPlacementConfigurator CreatePlacer(TreeLayouter layouter, LayoutGraph graph, Node currentRoot);
	}
}
