/*
 * Defines a crossing-cost contract in which every call receives the graph and the info provider.
 * Initialize and Dispose take the whole layer list, while ComputeCost takes one layer plus a left
 * and a right node and returns a double.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ICrossingCostCalculator
	{
		void Initialize(rcfjphdgcmr graph, ILayerList layers, IIncrementalInfoProvider ldp);

		double ComputeCost(rcfjphdgcmr graph, ILayer layer, IIncrementalInfoProvider ldp, Node left, Node right);

		void Dispose(rcfjphdgcmr graph, ILayerList layers, IIncrementalInfoProvider ldp);
	}
}
