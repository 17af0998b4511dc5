/*
 * An sbyte enum with None 0 and Default 1, so default(Ywqs) is None, not Default.
 */
namespace sPgj
{
	public enum Ywqs : sbyte
	{
		None = 0,
		Default = 1
	}
}
