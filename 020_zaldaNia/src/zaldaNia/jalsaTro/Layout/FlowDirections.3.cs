/*
 * Flag enumeration of four flow directions, one bit each, with None as 0.
 */
using System;

namespace zaldaNia.jalsaTro.Layout{
	[Flags]
	public enum FlowDirections{

		None=0,
		TopToBottom=1,
		RightToLeft=2,
		BottomToTop=4,
		LeftToRight=8
	}

}
