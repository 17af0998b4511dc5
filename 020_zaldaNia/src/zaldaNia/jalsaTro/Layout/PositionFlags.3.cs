/*
 * Seventeen single bits; SandwichMask 33 is North|South, SidesMask 57 is the four sides,
 * CornerMask 198 is the four corners, and InternalMask 130816 covers bits 256 to 65536.
 */
using System;

namespace zaldaNia.jalsaTro.Layout
{
	[Flags]
	public enum PositionFlags
	{
		North = 1,
		NorthWest = 2,
		NorthEast = 4,
		East = 8,
		West = 16,
		South = 32,
		SouthWest = 64,
		SouthEast = 128,
		Center = 256,
		Bottom = 512,
		Top = 1024,
		Left = 2048,
		Right = 4096,
		TopLeft = 8192,
		TopRight = 16384,
		BottomLeft = 32768,
		BottomRight = 65536,
		SandwichMask = 33,
		InternalMask = 130816,
		SidesMask = 57,
		CornerMask = 198,
		EightPosMask = 255
	}
}
