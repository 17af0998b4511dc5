namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Four label alignments coded 1 to 4; no member is 0.
	/// </summary>
	public enum LabelAlignment : int {
		Leading = 1,
		Trailing = 2,
		Justified = 3,
		Center = 4,
	}
}
