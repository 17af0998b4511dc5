namespace sPgj
{
	/// <summary>
	/// An sbyte enum holding only None at zero.
	/// </summary>
	public enum nxwS : sbyte
	{
		None = 0
	}
}
