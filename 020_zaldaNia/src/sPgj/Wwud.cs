namespace sPgj
{
	/// <summary>
	/// An sbyte enum whose sole member, Orthogonal, is 3.
	/// </summary>
	public enum Wwud : sbyte
	{
		Orthogonal = 3
	}
}
