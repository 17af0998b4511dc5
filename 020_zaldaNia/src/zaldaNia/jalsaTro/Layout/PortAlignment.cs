/*
 * Flag enumeration of port alignment slots, one bit each, plus combined shortcut values.
 */
using System;

namespace zaldaNia.jalsaTro.Layout{
	[Flags]
	public enum PortAlignment{
		Shead=1,
		Head=2,
		Thead=4,
		Stail=8,
		Tail=16,
		Ttail=32,
		Scenter=64,
		Center=128,
		Tcenter=256,
		/// <summary>
		/// TwoPos is Head (2) plus Tail (16); SixPos covers the six head and tail bits.
		/// </summary>
		TwoPos=0x12,
		Centered=128,
		SixPos=0x3f,//0b111111,
		/// <summary>
		/// ThreeCenter is Scenter 64 + Center 128 + Tcenter 256; Centered equals Center.
		/// </summary>
		ThreeCenter=0x1c0//0b111000000
	}

}
