namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Identifies the possible locations of text within a label.
	/// </summary>
	/// <remarks>
	/// These values are related to the alignment properties of the <see langword="Label"/>, however, the enum
	/// is independent of language/directionality issues.
	/// </remarks>
	public enum TextAlignment
	{
		/// <summary>
		/// Justified (3) equals Leading|Trailing. Center (4) is a separate bit.
		/// </summary>
		Leading = 0x1,
		Trailing = 0x2,
		/// <summary>
		/// Identifies text that is positioned to both print edges (left and right for
		/// horizontal direction, top and bottom for vertical direction).
		/// </summary>
		/// <remarks>Alignment only takes place if there is enough
		/// space in all involved directions.</remarks>
		Justified = 0x3,
		Center = 0x4
	}
}
