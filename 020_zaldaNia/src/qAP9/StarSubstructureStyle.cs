/*
 * Enum backed by sbyte with a single member, None, of value zero.
 */
namespace qAP9
{
	public enum StarSubstructureStyle : sbyte
	{
		None
	}
}
