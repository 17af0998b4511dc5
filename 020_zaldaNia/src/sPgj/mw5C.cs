namespace sPgj
{
	/// <summary>
	/// An sbyte enum holding only Orthogonal at zero.
	/// </summary>
	public enum mw5C : sbyte
	{
		Orthogonal = 0
	}
}
