/*
 * Placement flags; Vertical 0x1C is Left|Right|Center, Horizontal 0x13 is Top|Bottom|Center, All
 * 0x1F.
 */
using System;

namespace jhp8
{
	[Flags]
	public enum Placements
	{
		None = 0,
		Top = 1,
		Bottom = 2,
		Left = 4,
		Right = 8,
		Center = 0x10,
		Vertical = 0x1C,
		Horizontal = 0x13,
		All = 0x1F
	}
}
