/*
 * Alignment values 1 to 4 declared out of numeric order; Justify is 3 and Centered is 4.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum LabelAlignment : sbyte
	{
		Leading = 1,
		Centered = 4,
		Justify = 3,
		Trailing = 2
	}
}
