using System;
namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// The eight NESW bits are 1 to 128. The bits from Center upward start at 2 &lt;&lt; 7 = 256,
	/// so they never overlap the eight. SandwichMask 33 is North|South. SidesMask 57 is
	/// North|East|West|South. CornerMask 198 is the four diagonal bits. InternalMask 130816 covers
	/// bits 8 to 16, which hold Center up to BottomLeft; BottomRight (2 &lt;&lt; 15) lies outside
	/// it.
	/// </summary>
	[Flags]
	public enum CompassPositions
	{
		/// <summary>North (above).</summary>
		North = 1,
		/// <summary>North west (above-left).</summary>
		NorthWest = 2,
		/// <summary>North east (above-right).</summary>
		NorthEast = 4,
		/// <summary>East (right).</summary>
		East = 8,
		/// <summary>West (left).</summary>
		West = 16,
		/// <summary>South (below).</summary>
		South = 32,
		/// <summary>South west (below-left).</summary>
		SouthWest = 64,
		/// <summary>South east (below-right).</summary>
		SouthEast = 128,
		/// <summary>Center.</summary>
		Center = 2 << 7,
		/// <summary>Bottom (south border).</summary>
		Bottom = 2 << 8,
		/// <summary>Top (north border).</summary>
		Top = 2 << 9,
		/// <summary>Left (west border).</summary>
		Left = 2 << 10,
		/// <summary>Right (east border).</summary>
		Right = 2 << 11,
		/// <summary>Top left (north west corner).</summary>
		TopLeft = 2 << 12,
		/// <summary>Top right (north east corner).</summary>
		TopRight = 2 << 13,
		/// <summary>Bottom left (south west corner).</summary>
		BottomLeft = 2 << 14,
		/// <summary>Bottom right (south east corner).</summary>
		BottomRight = 2 << 15,
		//below are combinations
		/// <summary> Use this to test for sandwich positions (north/south).</summary>
		SandwichMask = 33,
		/// <summary> Use this to test for internal positions.</summary>
		InternalMask = 130816,
		/// <summary> Use this to test for positions along the sides.</summary>
		SidesMask = 57,
		/// <summary> Use this to test for positions on corners.</summary>
		CornerMask = 198,
		/// <summary>Use this to mask positions based on NESW.</summary>
		EightPosMask = 255
	}
}
