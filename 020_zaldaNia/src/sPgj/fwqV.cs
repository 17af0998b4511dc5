namespace sPgj
{
	/// <summary>
	/// An sbyte enum with LeftToRight 1, RightToLeft 3 and None -1, leaving the default of 0
	/// unnamed.
	/// </summary>
	public enum fwqV : sbyte
	{
		LeftToRight = 1,
		RightToLeft = 3,
		None = -1
	}
}
