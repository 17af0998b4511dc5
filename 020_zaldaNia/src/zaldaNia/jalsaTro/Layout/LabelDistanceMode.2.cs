/*
 * Flags for measuring label distance: absolute, or relative to edge flow.
 */
using System;
namespace zaldaNia.jalsaTro.Layout
{
	[Flags]
	public enum LabelDistanceMode: sbyte
	{
		Absolute = 0x1,
		RelativeToEdgeFlow = 0x2
	}
}
