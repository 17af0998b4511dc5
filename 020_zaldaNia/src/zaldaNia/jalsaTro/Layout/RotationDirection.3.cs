/*
 * Clockwise is 1 and CounterClockwise is 2, as separate flag bits.
 */
using System;

namespace zaldaNia.jalsaTro.Layout
{
	[Flags]
	public enum RotationDirection : sbyte
	{
		Clockwise = 1,
		CounterClockwise = 2
	}
}
