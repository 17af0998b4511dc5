/*
 * An enum whose only member is None, with the value zero.
 */
namespace jhp8
{
	public enum vPnD
	{
		None = 0
	}
}
