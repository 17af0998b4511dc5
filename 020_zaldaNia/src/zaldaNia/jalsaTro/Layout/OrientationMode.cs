using System;

namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>How the side of an edge label is read: relative to the edge's flow, or absolute with left or right in the north.</summary>
	[Flags]
	public enum OrientationMode : sbyte
	{
		RelativeToEdgeFlow = 1,
		AbsoluteWithLeftInNorth = 2,
		AbsoluteWithRightInNorth = 4,
	}
}
