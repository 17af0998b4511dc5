namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	/// <summary>
	/// Three group vertical alignments. Their sbyte codes are given as they stand.
	/// </summary>
	public enum GroupVerticalAlignment : sbyte {
		Top = 18,
		Center = 66,
		Bottom = 34,
	}
}
