namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Same bit layout as ArrowAlignment. TwoPos is 18 (Head|Tail), SixPos is 63, and ThreeCenter
	/// is 448.
	/// </summary>
	[System.Flags]
	public enum ArrowPosition : int {
		Shead = 1,
		Head = 2,
		Thead = 4,
		Stail = 8,
		Tail = 16,
		Ttail = 32,
		Scenter = 64,
		Center = 128,
		Tcenter = 256,
		TwoPos = 18,
		Centered = 128,
		SixPos = 63,
		ThreeCenter = 448,
	}
}
