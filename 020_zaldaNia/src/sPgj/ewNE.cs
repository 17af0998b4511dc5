namespace sPgj
{
	/// <summary>
	/// An sbyte enum holding only None at zero.
	/// </summary>
	public enum ewNE : sbyte
	{
		None = 0
	}
}
