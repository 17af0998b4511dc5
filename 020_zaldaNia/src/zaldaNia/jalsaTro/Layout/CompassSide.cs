namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Compass sides as single bits 1, 2, 4 and 8. Any is 0, the absence of every bit.
	/// </summary>
	public enum CompassSide : sbyte {
		Any = 0,
		North = 1,
		South = 2,
		East = 4,
		West = 8,
	}
}
