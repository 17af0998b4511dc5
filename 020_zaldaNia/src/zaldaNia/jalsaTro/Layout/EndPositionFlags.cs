/*
 * Bit flags for head, tail and center positions, each with S and T variants, plus combined masks
 * such as SixPos and ThreeCenter.
 */
using System;
namespace zaldaNia.jalsaTro.Layout
{
	[Flags]
	public enum EndPositionFlags
	{
		Shead = 0x1, Head = 0x2, Thead = 0x4, Stail = 0x8, Tail = 0x10, Ttail = 0x20, Scenter = 0x40, Center = 0x80, Tcenter = 0x100, TwoPos = Tail + Head, Centered = Center, SixPos = Shead + Head + Thead + Stail + Tail + Ttail, ThreeCenter = Scenter + Center + Tcenter
	}
}
