using System;

namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>How the angle of an edge label is read: absolute or relative to the edge's flow.</summary>
	[Flags]
	public enum ReferenceFrame : sbyte
	{
		Absolute = 1,
		RelativeToEdgeFlow = 2,
	}
}
