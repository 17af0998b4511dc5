/*
 * The low five bits (Mask 31) hold one style number from 0 to 7; bits 32 and 64 add modifiers on
 * top.
 */
using System;

namespace zaldaNia.jalsaTro.Layout
{
	[Flags]
	public enum ArrangementStyles : sbyte
	{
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
