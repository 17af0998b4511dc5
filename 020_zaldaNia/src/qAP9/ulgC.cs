/*
 * Sbyte enum with one member, None, which takes the default 0.
 */
namespace qAP9
{
	public enum ulgC : sbyte
	{
		None
	}
}
