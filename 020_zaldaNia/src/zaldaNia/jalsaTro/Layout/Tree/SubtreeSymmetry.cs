/*
 * Two sbyte choices: Compact at 0 and Symmetric at 1.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum SubtreeSymmetry : sbyte
	{
		Compact,
		Symmetric
	}
}
