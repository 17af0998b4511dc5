/*
 * Flag enumeration of port locations, one bit each; Any (255) sets all eight bits.
 */
using System;

namespace zaldaNia.jalsaTro.Layout{
	[Flags]
	public enum PortLocation{

		North=1,
		East=4,
		West=8,
		South=2,
		WithTheFlow=16,
		AgainstTheFlow=32,
		LeftInFlow=64,
		RightInFlow=128,
		Any=255
	}

}
