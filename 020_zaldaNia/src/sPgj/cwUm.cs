namespace sPgj
{
	/// <summary>
	/// An sbyte enum with None 0 and Circular 5, leaving values 1 to 4 unnamed.
	/// </summary>
	public enum cwUm : sbyte
	{
		None = 0,
		Circular = 5
	}
}
