/*
 * Two sbyte-backed spacing modes: Compact 0, Symmetric 1.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum SubtreeSpacingMode : sbyte
	{
		Compact,
		Symmetric
	}
}
