/*
 * Flag values 1, 2 and 4 choose how an angle is referenced.
 */
using System;

namespace zaldaNia.jalsaTro.Layout
{
	[Flags]
	public enum AngleReference : sbyte
	{
		RelativeToEdgeFlow = 1,
		AbsoluteWithLeftInNorth = 2,
		AbsoluteWithRightInNorth = 4
	}
}
