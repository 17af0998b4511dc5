using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Describes a stage that compacts the layers of a graph.
	/// </summary>
	public interface ILayerCompactionStage
	{
		/// <summary>
		/// Compacts the layers using the given distance calculator.
		/// </summary>
		void CompactLayersWithDistances(Graph2 graph, ILayoutDataProvider layoutDataProvider, ILayerList layers, ILayerDistanceCalculator drawingDistanceCalculator);
		/// <summary>
		/// Compacts the layers without an explicit distance calculator.
		/// </summary>
		void CompactLayers(Graph2 graph, ILayoutDataProvider layoutDataProvider, ILayerList layers);
	}
}
