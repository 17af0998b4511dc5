using System;
using System.Resources;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout.Hierarchic;
namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Flag enum for preferred edge flow for a layout algorithm.
	/// </summary>
	[System.Flags]
	public enum LayoutDirections
	{
		/// <summary> No preferred edge direction. </summary>
		None = 0,
		/// <summary>
		/// Each direction is its own bit, so several directions can be combined.
		/// </summary>
		TopToBottom = 1,
		RightToLeft = 2,
		BottomToTop = 4,
		LeftToRight = 8
	}
}
