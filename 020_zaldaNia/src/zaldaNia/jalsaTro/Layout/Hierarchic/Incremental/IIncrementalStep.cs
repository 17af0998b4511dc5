/*
 * One step executed with a graph, its layer list, the info provider and the item factory.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IIncrementalStep
	{
		void Execute(rcfjphdgcmr graph, ILayerList layers, IIncrementalInfoProvider ldp, ILayerGraphOperations itemFactory);
	}
}
