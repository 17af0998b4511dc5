/*
 * Declares a planner that receives three ncpqtmgd providers through ConfigureProviders and has a
 * Cleanup method.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface ITreeLayoutPlanner
	{
		void ConfigureProviders(zaldaNia.jalsaTro.Algorithms.ncpqtmgd nodePlacerDataProvider, zaldaNia.jalsaTro.Algorithms.ncpqtmgd portAssignmentDataProvider, zaldaNia.jalsaTro.Algorithms.ncpqtmgd childComparatorProvider);
		void Cleanup();
	}
}
