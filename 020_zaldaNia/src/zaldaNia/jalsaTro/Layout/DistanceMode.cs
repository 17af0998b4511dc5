/*
 * Flag enumeration of two distance modes: absolute and relative to edge flow.
 */
using System;

namespace zaldaNia.jalsaTro.Layout{
	[Flags]
	public enum DistanceMode:sbyte{
		Absolute=1,
		RelativeToEdgeFlow=2
	}

}
