/*
 * The zero default is TopToBottom, None is -1, and the value 4 names no member.
 */
namespace zaldaNia.jalsaTro.Layout.Partial {
	public enum FlowDirection : sbyte {
		TopToBottom = 0,
		BottomToTop = 2,
		LeftToRight = 1,
		RightToLeft = 3,
		AutoDetect = 5,
		None = -1
	}
}
