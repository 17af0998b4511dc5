/*
 * Bit flags for positions; the masks are unions, for example SidesMask 57 = North|East|West|South,
 * and InternalMask covers Center through BottomRight.
 */
using System;
namespace zaldaNia.jalsaTro.Layout {
	[Flags]
	public enum CompassDirection {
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
