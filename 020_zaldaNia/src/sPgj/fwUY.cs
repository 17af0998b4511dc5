namespace sPgj
{
	/// <summary>
	/// An sbyte enum holding only None at zero.
	/// </summary>
	public enum fwUY : sbyte
	{
		None = 0
	}
}
