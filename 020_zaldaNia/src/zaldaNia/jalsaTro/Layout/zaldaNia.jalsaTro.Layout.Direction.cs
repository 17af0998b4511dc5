/*
 * Down 0, Right 1, Up 2, Left 3, so opposite directions differ by two; None is -1.
 */
namespace zaldaNia.jalsaTro.Layout {
	public enum Direction : sbyte {
		Up = 2,
		Down = 0,
		Left = 3,
		Right = 1,
		None = -1
	}
}
