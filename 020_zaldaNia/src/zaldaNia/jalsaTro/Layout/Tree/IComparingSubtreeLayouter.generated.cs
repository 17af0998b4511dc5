/*
 * Extends ISubtreeLayouter with a non-generic IComparer returned by GetChildComparer.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface IComparingSubtreeLayouter : ISubtreeLayouter
	{
		System.Collections.IComparer GetChildComparer();
	}
}
