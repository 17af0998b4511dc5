/*
 * Combinable sbyte style bits; Orthogonal is zero, the value with no bit set.
 */
using System;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	[Flags]
	public enum EdgeStyleFlags : sbyte
	{
		Orthogonal = 0,
		Octilinear = 1,
		Polyline = 2,
	}
}
