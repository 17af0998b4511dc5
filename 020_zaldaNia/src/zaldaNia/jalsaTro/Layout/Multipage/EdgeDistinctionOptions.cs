/*
 * These are combinable bit flags; zero means no distinction, and all three together give 0x07.
 */
using System;

namespace zaldaNia.jalsaTro.Layout.Multipage {
	[Flags]
	public enum EdgeDistinctionOptions : sbyte {
		DistinguishMultiEdges = 0x01,
		DistinguishDirections = 0x02,
		DistinguishTypes = 0x04
	}
}
