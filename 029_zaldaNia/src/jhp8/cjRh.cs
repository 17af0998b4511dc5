/*
 * Enum whose single member is None, at 0.
 */
namespace jhp8
{
	public enum cjRh
	{
		None = 0
	}
}
