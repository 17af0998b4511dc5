/*
 * Absolute is 1 and RelativeToEdgeFlow is 2, declared as combinable flags.
 */
using System;

namespace zaldaNia.jalsaTro.Layout
{
	[Flags]
	public enum OffsetMode : sbyte
	{
		Absolute = 1,
		RelativeToEdgeFlow
	}
}
