/*
 * Declares an sbyte-backed enum whose only member, Normal, has the value 0.
 */
namespace qAP9
{
	public enum EdgeDataType : sbyte
	{
		Normal
	}
}
