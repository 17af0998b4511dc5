namespace sPgj
{
	/// <summary>
	/// An sbyte enum with Left 3, Right 1 and None -1, leaving the default of 0 unnamed.
	/// </summary>
	public enum gczV : sbyte
	{
		Left = 3,
		Right = 1,
		None = -1
	}
}
