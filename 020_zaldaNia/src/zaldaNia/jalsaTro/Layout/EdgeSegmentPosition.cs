/*
 * Flag enumeration of edge segment positions with masks, where Anywhere is 0.
 */
using System;

namespace zaldaNia.jalsaTro.Layout{
	[Flags]
	public enum EdgeSegmentPosition:sbyte{

		AtSource=1,
		AtTarget=2,
		AtCenter=4,
		/// <summary>
		/// AlongEdgeMask 7 is AtSource|AtTarget|AtCenter; OnSideOfEdgeMask 56 is
		/// OnEdge|LeftOfEdge|RightOfEdge.
		/// </summary>
		AlongEdgeMask=7,
		OnEdge=8,
		LeftOfEdge=16,
		RightOfEdge=32,
		OnSideOfEdgeMask=56,
		Anywhere=0
	}

}
