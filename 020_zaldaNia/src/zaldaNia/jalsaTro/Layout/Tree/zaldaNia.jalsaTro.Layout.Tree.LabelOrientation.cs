/*
 * Explicit sbyte codes: HorizontalDownward 0, VerticalToLeft 1, HorizontalUpward 2,
 * VerticalToRight 3.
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
