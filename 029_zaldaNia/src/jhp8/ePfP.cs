/*
 * Enum with only Mouse, at 1, so default(ePfP) matches no named member.
 */
namespace jhp8
{
	public enum ePfP
	{
		Mouse = 1
	}
}
