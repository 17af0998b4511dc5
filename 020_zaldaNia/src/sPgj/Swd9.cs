namespace sPgj
{
	/// <summary>
	/// An sbyte enum with implicit values, Vertical 0 and Horizontal 1, so reordering the members
	/// changes the stored values.
	/// </summary>
	public enum Swd9 : sbyte
	{
		// Fields
		Vertical,
		Horizontal
	}
}
