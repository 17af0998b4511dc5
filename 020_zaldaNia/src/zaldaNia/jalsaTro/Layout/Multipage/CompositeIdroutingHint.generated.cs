/*
 * Flag values 1, 2 and 4 combine bitwise; for example, 3 means DistinguishMultiEdges plus
 * DistinguishDirections.
 */
using System;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
	[Flags]
	public enum EdgeDistinction : sbyte
	{
		DistinguishMultiEdges = 1,
		DistinguishDirections = 2,
		DistinguishTypes = 4
	}
}
