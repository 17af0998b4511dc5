/*
 * Semi mode flags; None is 1 rather than 0, so zero has no name.
 */
using System;
namespace zaldaNia.jalsaTro.Layout {
	[Flags]
	public enum SemiMode : sbyte {
		None = 1,
		Semi = 2
	}
}
