/*
 * Flag enumeration of two rotation directions, one bit each.
 */
using System;

namespace zaldaNia.jalsaTro.Layout{
	[Flags]
	public enum RotationDirection:sbyte{
		Clockwise=1,
		CounterClockwise=2
	}

}
