using System;
using zaldaNia.jalsaTro.Layout.Hierarchic;
namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Identifies the possible orientations for port labels at edge source or target nodes.
	/// </summary>
	[Flags]
	public enum EdgeLabelAlignment: sbyte
	{
		/// <summary>
		/// Each alignment is a single bit.
		/// </summary>
		RelativeToEdgeFlow = 0x1,
		AbsoluteWithLeftInNorth = 0x2,
		AbsoluteWithRightInNorth = 0x4
	}
}
