/*
 * A session is configured with three parmoiit providers, for node placers, port assignment and
 * child comparators, and then Run.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface ITreeLayoutSession
	{
		void Configure(
			zaldaNia.jalsaTro.Algorithms.parmoiit nodePlacerDataProvider, 
			zaldaNia.jalsaTro.Algorithms.parmoiit portAssignmentDataProvider, 
			zaldaNia.jalsaTro.Algorithms.parmoiit childComparatorProvider);

		void Run();
	}
}
