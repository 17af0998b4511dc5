namespace sPgj
{
	/// <summary>
	/// An sbyte enum holding only Orthogonal at zero.
	/// </summary>
	public enum hwCt : sbyte
	{
		Orthogonal = 0
	}
}
