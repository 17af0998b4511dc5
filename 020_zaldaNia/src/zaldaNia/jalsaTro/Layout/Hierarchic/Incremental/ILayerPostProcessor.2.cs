/*
 * A single-method hook that is applied to a graph, its layer list and an info provider.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayerPostProcessor
	{
		void Apply(rcfjphdgcmr graph, ILayerList layers, IIncrementalInfoProvider ldp);
	}
}
