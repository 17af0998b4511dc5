namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Single-bit directions.
	/// </summary>
	[System.Flags]
	public enum RotationDirection : sbyte {
		Clockwise = 1,
		CounterClockwise = 2,
	}
}
