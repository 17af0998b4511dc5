/*
 * Declares a Flags-marked sbyte enum that names orthogonal, octilinear and polyline edge routing,
 * valued 0, 1 and 2.
 */
using System;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	[Flags]
	public enum EdgeRoutingStyle : sbyte
	{
		Orthogonal,
		Octilinear,
		Polyline
	}
}
