/*
 * Combinable bit flags for label positions along and beside an edge; zero means no restriction.
 */
using System;

namespace zaldaNia.jalsaTro.Layout
{
	[Flags]
	public enum LabelPlacement : sbyte
	{
		AtSource = 1,
		AtTarget = 2,
		AtCenter = 4,
		/// <summary>
		/// Mask 7 is AtSource|AtTarget|AtCenter; mask 56 is OnEdge|LeftOfEdge|RightOfEdge.
		/// </summary>
		AlongEdgeMask = 7,
		OnEdge = 8,
		LeftOfEdge = 16,
		RightOfEdge = 32,
		OnSideOfEdgeMask = 56,
		Anywhere = 0,
	}
}
