namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Modes are single bits.
	/// </summary>
	[System.Flags]
	public enum LabelFlowMode : sbyte {
		RelativeToEdgeFlow = 1,
		AbsoluteWithLeftInNorth = 2,
		AbsoluteWithRightInNorth = 4,
	}
}
