namespace sPgj
{
	/// <summary>
	/// An sbyte enum with Orthogonal 1 and Straight 2, leaving the default of 0 unnamed.
	/// </summary>
	public enum WwMW : sbyte
	{
		Orthogonal = 1,
		Straight = 2
	}
}
