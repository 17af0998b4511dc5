/*
 * Configure receives node placer, port assignment and child comparator maps; Reset takes no
 * arguments.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree {
	public interface IPlacementConfigurator {
		void Configure(IDataMap nodePlacerDataProvider, IDataMap portAssignmentDataProvider, IDataMap childComparatorProvider);

		void Reset();
	}
}
