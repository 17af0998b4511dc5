/*
 * TopToBottom 0, LeftToRight 1, BottomToTop 2 and RightToLeft 3, so opposite directions differ by
 * 2.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum FlowDirection : sbyte
	{
		TopToBottom,
		LeftToRight,
		RightToLeft = 3,
		BottomToTop = 2
	}
}
