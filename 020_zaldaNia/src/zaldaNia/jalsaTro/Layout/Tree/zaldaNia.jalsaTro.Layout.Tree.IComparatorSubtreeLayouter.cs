/*
 * A subtree layouter that also supplies an IComparer for ordering children.
 */
using System.Collections;

namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface IComparatorSubtreeLayouter: ISubtreeLayouter
	{
		IComparer GetChildComparer();
	}
}
