namespace sPgj
{
	/// <summary>
	/// An sbyte enum with None 0, Vertical 1, Horizontal 2 and Both 3, where Both equals Vertical |
	/// Horizontal bitwise.
	/// </summary>
	public enum kwdQ : sbyte
	{
		None = 0,
		Vertical = 1,
		Horizontal = 2,
		Both = 3
	}
}
