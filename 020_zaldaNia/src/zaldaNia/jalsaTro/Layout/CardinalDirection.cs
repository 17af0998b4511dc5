/*
 * Down 0, Right 1, Up 2 and Left 3 in order, with None at -1 outside that range.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum CardinalDirection : sbyte
	{
		Up = 2,
		Down = 0,
		Left = 3,
		Right = 1,
		None = -1
	}
}
