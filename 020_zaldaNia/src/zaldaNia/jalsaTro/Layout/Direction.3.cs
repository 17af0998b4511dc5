/*
 * Four directions coded 0 to 3 as Down, Right, Up, Left, so opposites differ by 2, plus None as
 * -1.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum Direction: sbyte
	{
		Up = 2,
		Down = 0,
		Left = 3,
		Right = 1,
		None = -1
	}
}
