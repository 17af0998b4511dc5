/*
 * Declared out of value order: Leading 1, Trailing 2, Justify 3, Centered 4.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum LabelAlignment : sbyte
	{
		Leading = 1,
		Centered = 4,
		Justify = 3,
		Trailing = 2,
	}
}
