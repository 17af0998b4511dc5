/*
 * Both, with value 3, equals Vertical (1) bitwise-OR Horizontal (2).
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum StubDirections : sbyte
	{
		None = 0,
		Vertical = 1,
		Horizontal = 2,
		Both = 3
	}
}
