/*
 * Connects a list of source layers to a list of target layers within one graph.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayerConnector
	{
		void Connect(rcfjphdgcmr graph, IIncrementalInfoProvider ldp, ILayerList srcLayers, ILayerList targetLayers);
	}
}
