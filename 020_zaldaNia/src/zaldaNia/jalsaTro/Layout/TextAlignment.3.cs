namespace zaldaNia.jalsaTro.Layout{
	/// <summary>
	/// Describes the text alignment this model represents.
	/// </summary>
	public enum TextAlignment{
		/// <summary>
		/// Justified has the value 3, which equals Leading|Trailing, but this enum is not marked
		/// Flags.
		/// </summary>
		Leading=1,
		Trailing=2,
		Justified=3,
		Center=4
	}

}
