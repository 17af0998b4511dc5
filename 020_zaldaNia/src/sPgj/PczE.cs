namespace sPgj
{
	/// <summary>
	/// An int enum whose only member, Center, is 4, so the default of 0 matches no member.
	/// </summary>
	public enum PczE
	{
		Center = 4
	}
}
