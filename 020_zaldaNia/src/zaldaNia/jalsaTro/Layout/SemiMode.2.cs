/*
 * Flag enumeration of two modes, with None as 1 and Semi as 2.
 */
using System;

namespace zaldaNia.jalsaTro.Layout{
	[Flags]
	public enum SemiMode:sbyte{
		None=1,
		Semi=2
	}

}
