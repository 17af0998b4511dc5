/*
 * Flag bits 1, 2 and 4 that combine; for example, 3 sets both multi-edges and directions.
 */
using System;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
	[Flags]
	public enum MultiEdgeDistinction : sbyte
	{
		DistinguishMultiEdges = 1,
		DistinguishDirections = 2,
		DistinguishTypes = 4,
	}
}
