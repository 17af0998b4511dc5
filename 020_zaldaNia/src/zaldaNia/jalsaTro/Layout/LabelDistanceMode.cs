namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Modes are single bits.
	/// </summary>
	[System.Flags]
	public enum LabelDistanceMode : sbyte {
		Absolute = 1,
		RelativeToEdgeFlow = 2,
	}
}
