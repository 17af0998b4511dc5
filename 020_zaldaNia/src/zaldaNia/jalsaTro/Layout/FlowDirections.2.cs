/*
 * Gives each direction its own bit so that several flows can be combined; None is 0.
 */
using System;

namespace zaldaNia.jalsaTro.Layout
{
	[Flags]
	public enum FlowDirections
	{
		None = 0,
		TopToBottom = 1,
		RightToLeft = 2,
		BottomToTop = 4,
		LeftToRight = 8
	}
}
