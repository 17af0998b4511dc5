/*
 * Ten event kinds numbered 0 to 9, where None, at 0, is the default.
 */
namespace jhp8
{
	public enum aG0S
	{
		None = 0,
		Moved = 1,
		Dragged = 2,
		Pressed = 3,
		Released = 4,
		Entered = 5,
		Exited = 6,
		WheelTurned = 7,
		Clicked = 8,
		LostCapture = 9
	}
}
