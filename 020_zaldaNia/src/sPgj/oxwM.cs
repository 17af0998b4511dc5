namespace sPgj
{
	/// <summary>
	/// An int enum holding only Straight at zero.
	/// </summary>
	public enum oxwM
	{
		// Fields
		Straight = 0
	}
}
