/*
 * Returns a double distance between a left and a right node of one layer. Initialize and Dispose
 * take the graph, layer list and provider, which CalculateDistance receives again on each call.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayerDistanceCalculator
	{
		void Initialize(Graph2 graph, ILayerList layers, ILayoutDataProvider ldp);
		double CalculateDistance(Graph2 graph, ILayerSequence layer, ILayoutDataProvider ldp, Node left, Node right);
		void Dispose(Graph2 graph, ILayerList layers, ILayoutDataProvider ldp);
	}
}
