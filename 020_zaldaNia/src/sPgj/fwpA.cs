namespace sPgj
{
	/// <summary>
	/// An sbyte enum holding only Normal at zero, its default.
	/// </summary>
	public enum fwpA : sbyte
	{
		// Fields
		Normal = 0
	}
}
