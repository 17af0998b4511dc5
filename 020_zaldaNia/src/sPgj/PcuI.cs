namespace sPgj
{
	/// <summary>
	/// An sbyte enum whose only member, Center, is 1, so the default of 0 names no member.
	/// </summary>
	public enum PcuI : sbyte
	{
		Center = 1
	}
}
