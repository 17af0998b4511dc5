/*
 * Lists two compaction modes with explicit sbyte values; Compact is zero.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum CompactionMode : sbyte
	{
		Compact = 0,
		Symmetric = 1
	}
}
