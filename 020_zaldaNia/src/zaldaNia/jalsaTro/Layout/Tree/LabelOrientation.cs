/*
 * Values 0 to 3 declared out of order; HorizontalDownward is 0, the default.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum LabelOrientation : sbyte
	{
		VerticalToLeft = 1,
		VerticalToRight = 3,
		HorizontalUpward = 2,
		HorizontalDownward = 0,
	}
}
