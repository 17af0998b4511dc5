/*
 * Defines an edge reversal contract: BeginReversal and EndReversal take only the graph and the
 * provider, and Reverse also takes the one edge being reversed.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IEdgeReversalHandler
	{
		void BeginReversal(rcfjphdgcmr graph, IIncrementalInfoProvider ldp);

		void Reverse(rcfjphdgcmr graph, IIncrementalInfoProvider ldp, Edge edge);

		void EndReversal(rcfjphdgcmr graph, IIncrementalInfoProvider ldp);
	}
}
