/*
 * Takes three data maps in ConfigureProviders; ReleaseProviders takes no arguments.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface ITreeNodePlacer
	{
		void ConfigureProviders(IDataMap nodePlacerDataProvider, IDataMap portAssignmentDataProvider, IDataMap childComparatorProvider);
		void ReleaseProviders();
	}
}
