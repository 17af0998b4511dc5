/*
 * Gives each side its own bit; Any 255 sets all eight, both the absolute and the flow-relative
 * sides.
 */
using System;

namespace zaldaNia.jalsaTro.Layout
{
	[Flags]
	public enum PortSides
	{
		North = 1,
		East = 4,
		West = 8,
		South = 2,
		WithTheFlow = 16,
		AgainstTheFlow = 32,
		LeftInFlow = 64,
		RightInFlow = 128,
		Any = 255
	}
}
