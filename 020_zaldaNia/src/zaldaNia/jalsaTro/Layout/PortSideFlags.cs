/*
 * Port side bits: four compass sides, four flow-relative sides, and Any (0xFF), which sets all
 * eight.
 */
using System;
namespace zaldaNia.jalsaTro.Layout
{
	[Flags]
	public enum PortSideFlags
	{
		North = 0x1,
		East = 0x4,
		West = 0x8,
		South = 0x2,
		WithTheFlow = 0x10,
		AgainstTheFlow = 0x20,
		LeftInFlow = 0x40,
		RightInFlow = 0x80,
		Any = 0xFF
	}
}
