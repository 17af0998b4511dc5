/*
 * AlongEdgeMask 7 joins AtSource, AtTarget and AtCenter; OnSideOfEdgeMask 56 joins the three side
 * bits; Anywhere is zero.
 */
using System;
namespace zaldaNia.jalsaTro.Layout {
	[Flags]
	public enum PortLocation : sbyte {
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
