/*
 * Pairs an initializing pass with a finalizing pass over layers; both take the same graph, layer
 * list, provider and factory arguments.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayerItemBuilder
	{
		void InitializeLayers(rcfjphdgcmr graph, ILayerList layers, IIncrementalInfoProvider ldp, ILayerGraphOperations itemFactory);

		void FinalizeLayers(rcfjphdgcmr graph, ILayerList layers, IIncrementalInfoProvider ldp, ILayerGraphOperations itemFactory);
	}
}
