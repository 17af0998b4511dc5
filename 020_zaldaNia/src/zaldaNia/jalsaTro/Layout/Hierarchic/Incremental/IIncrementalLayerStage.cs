/*
 * One stage run over a graph, its layer list, the info provider and the item factory.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IIncrementalLayerStage
	{
		void Perform(rcfjphdgcmr graph, ILayerList layers, IIncrementalInfoProvider ldp, ILayerGraphOperations itemFactory);
	}
}
