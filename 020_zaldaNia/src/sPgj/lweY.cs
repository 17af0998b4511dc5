namespace sPgj
{
	/// <summary>
	/// An int enum whose only member, Center, is 2.
	/// </summary>
	public enum lweY
	{
		Center = 2
	}
}
