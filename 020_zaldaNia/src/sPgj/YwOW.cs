/*
 * An sbyte enum with None 0, which is the default, and Straight 1.
 */
namespace sPgj
{
	public enum YwOW : sbyte
	{
		None = 0,
		Straight = 1
	}
}
