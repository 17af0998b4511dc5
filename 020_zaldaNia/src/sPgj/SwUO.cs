namespace sPgj
{
	/// <summary>
	/// An sbyte enum with Horizontal 0, Vertical 1 and Both 2, where Both is its own value, not the
	/// bitwise union 0 | 1.
	/// </summary>
	public enum SwUO : sbyte
	{
		Horizontal = 0,
		Vertical = 1,
		Both = 2
	}
}
