/*
 * An sbyte enum holding only None at zero, its default value.
 */
namespace sPgj
{
	public enum LwU1 : sbyte
	{
		// Fields
		None = 0
	}
}
