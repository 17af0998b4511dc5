/*
 * An ISubtreePlacer that also returns a non-generic IComparer from GetChildComparer.
 */
using System.Collections;

namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface IComparingSubtreePlacer : ISubtreePlacer
	{
		IComparer GetChildComparer();
	}
}
