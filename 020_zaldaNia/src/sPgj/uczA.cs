/*
 * An sbyte enum holding only Center at zero.
 */
namespace sPgj
{
	public enum uczA : sbyte
	{
		Center = 0
	}
}
