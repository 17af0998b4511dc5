namespace sPgj
{
	/// <summary>
	/// An sbyte enum with Layout 0, which is the default, and Fixed 1.
	/// </summary>
	public enum TwUi : sbyte
	{
		Layout = 0,
		Fixed = 1
	}
}
