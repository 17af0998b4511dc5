/*
 * The styles 0–7 fit under Mask (31); ModifierAsIs and ModifierNoOverlap are separate bits that
 * are ORed in above it.
 */
using System;
namespace zaldaNia.jalsaTro.Layout {
	[Flags]
	public enum PackingStyle : sbyte {
		None = 0,
		Rows = 1,
		SingleRow = 2,
		SingleColumn = 3,
		PackedRectangle = 4,
		PackedCompactRectangle = 5,
		PackedCircle = 6,
		PackedCompactCircle = 7,
		Mask = 31,
		ModifierAsIs = 32,
		ModifierNoOverlap = 64
	}
}
