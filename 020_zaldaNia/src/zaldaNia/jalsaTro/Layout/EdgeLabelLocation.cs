namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// AlongEdgeMask is 7 = AtSource|AtTarget|AtCenter, and OnSideOfEdgeMask is 56 =
	/// OnEdge|LeftOfEdge|RightOfEdge. Anywhere is 0, so it sets no bits.
	/// </summary>
	[System.Flags]
	public enum EdgeLabelLocation : sbyte {
		AtSource  = 1,
		AtTarget = 2,
		AtCenter = 4,
		AlongEdgeMask = 7,
		OnEdge = 8,
		LeftOfEdge =  16,
		RightOfEdge = 32,
		OnSideOfEdgeMask = 56,
		Anywhere = 0,
	}
}
