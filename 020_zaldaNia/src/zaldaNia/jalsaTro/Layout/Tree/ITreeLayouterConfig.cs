/*
 * Takes three data providers, for the node placer, port assignment and child comparator, and can
 * be reset with Reset.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface ITreeLayouterConfig
	{
		void SetDataProviders(cohgrclb nodePlacerDataProvider, cohgrclb portAssignmentDataProvider, cohgrclb childComparatorProvider);

		void Reset();
	}
}
