/*
 * A flags enum with no zero member, in which Default (1) and Resize (2) combine to 3.
 */
using System;

namespace jhp8
{
	[Flags]
	public enum vhCR
	{
		Default = 1,
		Resize = 2
	}
}
