/*
 * Enum with no zero member, so default(XhxZ) matches no named value.
 */
namespace jhp8
{
	public enum XhxZ
	{
		Horizontal = 1,
		Vertical
	}
}
