namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Single flow direction codes 0 to 3. They differ numerically from FlowDirections, so values
	/// cannot be cast between the two.
	/// </summary>
	public enum FlowDirection : sbyte {
		TopToBottom = 0,
		LeftToRight = 1,
		RightToLeft = 3,
		BottomToTop = 2,
	}
}
