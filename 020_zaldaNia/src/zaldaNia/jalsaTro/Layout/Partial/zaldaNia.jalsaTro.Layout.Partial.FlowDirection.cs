/*
 * Explicit codes: vertical directions are even (0, 2), horizontal ones odd (1, 3), AutoDetect 5,
 * None -1.
 */
namespace zaldaNia.jalsaTro.Layout.Partial
{
	public enum FlowDirection : sbyte
	{
		TopToBottom = 0,
		BottomToTop = 2,
		LeftToRight = 1,
		RightToLeft = 3,
		AutoDetect =5,
		None = -1
	}
}
