/*
 * Declares an sbyte-backed enum whose only member, None, has the value 0.
 */
namespace qAP9
{
	public enum CycleSubstructureStyle : sbyte
	{
		None
	}
}
