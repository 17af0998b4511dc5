/*
 * Links a source layer list to a target layer list within one graph.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IInterLayerConnector
	{
		void LinkLayers(Graph2 graph, ILayoutDataProvider ldp, ILayerList srcLayers, ILayerList targetLayers);
	}
}
