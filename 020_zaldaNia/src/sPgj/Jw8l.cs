/*
 * An sbyte enum with one member, Orthogonal, at zero, which is also its default value.
 */
namespace sPgj
{
	public enum Jw8l : sbyte
	{
		// Fields
		Orthogonal = 0
	}
}
