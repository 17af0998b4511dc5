/*
 * One bit per arrow spot; TwoPos 18 is Head|Tail (2+16), SixPos 63 is the first six bits, and
 * ThreeCenter 448 is 64+128+256.
 */
using System;

namespace zaldaNia.jalsaTro.Layout
{
	[Flags]
	public enum ArrowPlacement
	{
		Shead = 1,
		Head = 2,
		Thead = 4,
		Stail = 8,
		Tail = 16,
		Ttail = 32,
		Scenter = 64,
		Center = 128,
		Tcenter = 256,
		TwoPos = 18,
		Centered = 128,
		SixPos = 63,
		ThreeCenter = 448
	}
}
