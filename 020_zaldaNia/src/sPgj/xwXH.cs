/*
 * An sbyte enum holding only Orthogonal at zero.
 */
namespace sPgj
{
	public enum xwXH : sbyte
	{
		Orthogonal = 0
	}
}
