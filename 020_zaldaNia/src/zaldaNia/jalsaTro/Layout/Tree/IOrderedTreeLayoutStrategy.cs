/*
 * Tree strategy that also supplies a comparer for ordering children.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface IOrderedTreeLayoutStrategy : ITreeLayoutStrategy
	{
		System.Collections.IComparer CreateChildComparer();
	}
}
