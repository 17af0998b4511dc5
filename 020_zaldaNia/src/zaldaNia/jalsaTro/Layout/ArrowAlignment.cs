namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Bit flags for arrow spots. TwoPos is Head|Tail (2+16), SixPos is the low six bits,
	/// ThreeCenter is 64|128|256, and Centered equals Center.
	/// </summary>
	[System.Flags]
	public enum ArrowAlignment : int {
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
