/*
 * Two sbyte modes: Compact 0, the default, and Symmetric 1.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum TreeCompactionMode : sbyte
	{
		Compact = 0,
		Symmetric = 1,
	}
}
