namespace sPgj
{
	/// <summary>
	/// An sbyte enum whose sole member, Center, is 2.
	/// </summary>
	public enum Xwe4 : sbyte
	{
		Center = 2
	}
}
