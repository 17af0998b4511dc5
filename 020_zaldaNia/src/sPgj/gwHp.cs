namespace sPgj
{
	/// <summary>
	/// An sbyte enum whose only member, None, is 6, not 0.
	/// </summary>
	public enum gwHp : sbyte
	{
		None = 6
	}
}
