/*
 * Flag enumeration of three label angle references, one bit each.
 */
using System;

namespace zaldaNia.jalsaTro.Layout{
	[Flags]
	public enum LabelAngleReference:sbyte{
		RelativeToEdgeFlow=1,
		AbsoluteWithLeftInNorth=2,
		AbsoluteWithRightInNorth=4
	}

}
