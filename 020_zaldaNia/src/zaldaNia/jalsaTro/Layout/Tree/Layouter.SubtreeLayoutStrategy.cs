using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// Strategy used while laying out subtrees.
	/// </summary>
	public interface ISubtreeLayoutStrategy
	{
		/// <summary>
		/// Configure and Cleanup bracket a strategy's use. The three providers set in Configure are
		/// expected to be released in Cleanup.
		/// </summary>
		void Configure(DoubleDataProvider nodePlacerDataProvider, DoubleDataProvider portAssignmentDataProvider, DoubleDataProvider childComparatorProvider);

		void Cleanup();
	}
}
