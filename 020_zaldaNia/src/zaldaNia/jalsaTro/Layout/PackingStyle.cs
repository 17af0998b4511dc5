namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Values 0 to 7 are ordinal packing styles held in the low bits under Mask (31). ModifierAsIs
	/// (32) and ModifierNoOverlap (64) lie above the mask and can be ORed onto a style.
	/// </summary>
	[System.Flags]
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
		ModifierNoOverlap = 64,
	}
}
