/*
 * Initialize and Dispose take the whole layer list, whereas CalculateDistance takes a single layer
 * together with a left node and a right node.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	public interface IDrawingDistanceCalculator {
		void Initialize(LayoutGraph graph, ILayerList layers, ILayoutDataProvider ldp);

		double CalculateDistance(LayoutGraph graph, ILayer layer, ILayoutDataProvider ldp, Node left, Node right);

		void Dispose(LayoutGraph graph, ILayerList layers, ILayoutDataProvider ldp);
	}
}
