namespace sPgj
{
	/// <summary>
	/// An int enum holding only None at zero.
	/// </summary>
	public enum iwXA
	{
		None = 0
	}
}
