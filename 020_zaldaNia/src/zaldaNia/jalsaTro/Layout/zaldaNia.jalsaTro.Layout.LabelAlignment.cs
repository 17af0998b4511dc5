/*
 * Combined values: TwoPos 18 = Head|Tail, SixPos 63 = the six head and tail bits, and ThreeCenter
 * 448 = the three center bits.
 */
using System;
namespace zaldaNia.jalsaTro.Layout {
	[Flags]
	public enum LabelAlignment {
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
