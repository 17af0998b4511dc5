/*
 * Flags for edge label placement: relative to edge flow, or one of two absolute north
 * orientations.
 */
using System;
namespace zaldaNia.jalsaTro.Layout {
	[Flags]
	public enum EdgeLabelPlacement : sbyte {
		RelativeToEdgeFlow = 1,
		AbsoluteWithLeftInNorth = 2,
		AbsoluteWithRightInNorth = 4
	}
}
