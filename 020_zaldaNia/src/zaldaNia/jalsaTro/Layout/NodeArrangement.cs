/*
 * Flag enumeration of node arrangements (plain numbers 0–7) plus two modifier bits.
 */
using System;

namespace zaldaNia.jalsaTro.Layout{
	[Flags]	
	public enum NodeArrangement:sbyte{
		None=0,
		Rows=1,
		SingleRow=2,
		SingleColumn=3,
		PackedRectangle=4,
		PackedCompactRectangle=5,
		PackedCircle=6,
		PackedCompactCircle=7,
		/// <summary>
		/// Arrangements fit inside Mask 31 while ModifierAsIs 32 and ModifierNoOverlap 64 lie
		/// outside it, so a combined value ANDed with Mask yields the arrangement.
		/// </summary>
		Mask=31,
		ModifierAsIs=32,
		ModifierNoOverlap=64
	}

}
