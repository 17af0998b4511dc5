namespace sPgj
{
	/// <summary>
	/// An sbyte enum with LeftToRight 1 and RightToLeft 3, the same values fwqV gives these names.
	/// </summary>
	public enum nwqY : sbyte
	{
		LeftToRight = 1,
		RightToLeft = 3
	}
}
