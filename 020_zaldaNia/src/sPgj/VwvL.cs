namespace sPgj
{
	/// <summary>
	/// An sbyte enum with Normal 0, which is the default, and Group 1.
	/// </summary>
	public enum VwvL : sbyte
	{
		Normal = 0,
		Group = 1
	}
}
