namespace sPgj
{
	/// <summary>
	/// An sbyte enum whose only member, Horizontal, is 2, leaving the default of 0 unnamed.
	/// </summary>
	public enum UczR : sbyte
	{
		Horizontal = 2
	}
}
