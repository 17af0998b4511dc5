/*
 * Lists edge routing styles as an sbyte enum with implicit values 0, 1 and 2.
 */
using System;

using zaldaNia.jalsaTro.Algorithms;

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
