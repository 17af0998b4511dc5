/*
 * Flags for mouse buttons, each a separate bit so that several can be combined, followed by the
 * states a key can be in.
 */
using System.Windows;


namespace zaldaNia.Canvas
{
	[System.Flags]
	public enum MouseButtonFlags
	{
		None = 0x0,

		Left = 0x1,

		Right = 0x2,

		Middle = 0x4,

		X1 = 0x8,

		X2 = 0x10
	}
}

namespace zaldaNia.Canvas.Input
{
	public enum KeyState
	{
		None,

		Pressed,

		Typed,

		Released
	}
}
