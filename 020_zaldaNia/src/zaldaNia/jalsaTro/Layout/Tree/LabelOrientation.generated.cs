/*
 * Explicit values 0 to 3 are declared out of numeric order; HorizontalDownward is zero.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum LabelOrientation : sbyte
	{
		VerticalToLeft = 1,
		VerticalToRight = 3,
		HorizontalUpward = 2,
		HorizontalDownward = 0
	}
}
