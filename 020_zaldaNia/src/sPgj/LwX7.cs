/*
 * An sbyte enum holding only Default at zero, so an unset value equals Default.
 */
namespace sPgj
{
	public enum LwX7 : sbyte
	{
		Default = 0
	}
}
