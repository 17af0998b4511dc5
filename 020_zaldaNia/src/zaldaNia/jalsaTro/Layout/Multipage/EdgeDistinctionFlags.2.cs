/*
 * Bit values 1, 2 and 4 that can be OR-combined. For example, 3 sets both DistinguishMultiEdges
 * and DistinguishDirections.
 */
using System;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
	[Flags]
	public enum EdgeDistinctionFlags : sbyte
	{
		DistinguishMultiEdges = 0x1,
		DistinguishDirections = 0x2,
		DistinguishTypes = 0x4
	}
}
