/*
 * An sbyte enum with Horizontal = 1 and Vertical = 2, so its default value of 0 matches neither
 * member.
 */
namespace sPgj
{
	public enum JweV : sbyte
	{
		Horizontal = 1,
		Vertical = 2
	}
}
