/*
 * Bit flags for the horizontal and vertical axes; Both (3) is Horizontal (1) combined with
 * Vertical (2).
 */
using System;

namespace jhp8
{
	[Flags]
	public enum AxisFlags
	{
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		Both = 3
	}
}
