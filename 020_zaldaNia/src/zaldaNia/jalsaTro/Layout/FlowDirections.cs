namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Combinable flow direction bits 1, 2, 4 and 8. None is 0, meaning no direction set.
	/// </summary>
	[System.Flags]
	public enum FlowDirections : int {
		None = 0,
		TopToBottom = 1,
		RightToLeft = 2,
		BottomToTop = 4,
		LeftToRight = 8,
	}
}
