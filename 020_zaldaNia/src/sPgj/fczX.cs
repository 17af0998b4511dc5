namespace sPgj
{
	/// <summary>
	/// An sbyte enum holding only Orthogonal at zero, its default.
	/// </summary>
	public enum fczX : sbyte
	{
		Orthogonal = 0
	}
}
