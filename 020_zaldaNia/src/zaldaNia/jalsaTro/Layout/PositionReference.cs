/*
 * Flags that choose absolute or edge-flow-relative positions; no member is zero.
 */
using System;
namespace zaldaNia.jalsaTro.Layout {
	[Flags]
	public enum PositionReference : sbyte {
		Absolute = 1,
		RelativeToEdgeFlow = 2
	}
}
