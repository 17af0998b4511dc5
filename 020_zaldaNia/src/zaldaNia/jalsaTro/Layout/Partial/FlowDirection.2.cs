/*
 * The vertical directions are even (TopToBottom 0, BottomToTop 2) and the horizontal ones are odd
 * (LeftToRight 1, RightToLeft 3). AutoDetect is 5 and None is -1.
 */
namespace zaldaNia.jalsaTro.Layout.Partial
{
	public enum FlowDirection : sbyte
	{
		TopToBottom = 0,
		BottomToTop = 2,
		LeftToRight = 1,
		RightToLeft = 3,
		AutoDetect = 5,
		None = -1
	}
}
