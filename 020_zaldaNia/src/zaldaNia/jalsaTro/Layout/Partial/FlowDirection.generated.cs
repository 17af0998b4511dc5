/*
 * Values do not follow declaration order and 4 is unused; None is -1 and AutoDetect is 5.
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
