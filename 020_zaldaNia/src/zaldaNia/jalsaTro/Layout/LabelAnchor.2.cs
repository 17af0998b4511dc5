namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Indicates alignment type for a rectangle.
	/// </summary>
	public enum LabelAnchor: sbyte
	{
		/// <summary>
		/// Starts at 1, so 0 is not a valid value.
		/// </summary>
		Center = 1,
		UpperLeft = 2
	}
}
