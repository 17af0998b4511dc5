/*
 * A single flow direction; TopToBottom is zero, and opposite directions differ by two.
 */
namespace zaldaNia.jalsaTro.Layout {
	public enum FlowDirection : sbyte {
		TopToBottom = 0,
		LeftToRight = 1,
		RightToLeft = 3,
		BottomToTop = 2
	}
}
