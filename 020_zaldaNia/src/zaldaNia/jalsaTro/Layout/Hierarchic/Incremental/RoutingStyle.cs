/*
 * Routing flags. Orthogonal is 0, so as a flag it means that neither Octilinear nor Polyline is
 * set.
 */
using System;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	[Flags]
	public enum RoutingStyle : sbyte {
		Orthogonal = 0,
		Octilinear = 1,
		Polyline = 2
	}
}
