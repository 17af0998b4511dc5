namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Two reference points coded 1 and 2; no member is 0.
	/// </summary>
	public enum ReferencePoint : sbyte {
		Center = 1,
		UpperLeft = 2,
	}
}
