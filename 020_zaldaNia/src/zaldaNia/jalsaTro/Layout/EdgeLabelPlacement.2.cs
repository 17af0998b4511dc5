/*
 * AlongEdgeMask 7 is 1|2|4, OnSideOfEdgeMask 56 is 8|16|32, and Anywhere is 0, with no bits set.
 */
using System;

namespace zaldaNia.jalsaTro.Layout
{
	[Flags]
	public enum EdgeLabelPlacement : sbyte
	{
		AtSource = 1,
		AtTarget = 2,
		AtCenter = 4,
		AlongEdgeMask = 7,
		OnEdge = 8,
		LeftOfEdge = 16,
		RightOfEdge = 32,
		OnSideOfEdgeMask = 56,
		Anywhere = 0
	}
}
