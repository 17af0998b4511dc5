/*
 * Flags enumeration with only None (0) defined.
 */
using System;

namespace jhp8
{
	[Flags]
	public enum OptionFlags
	{
		None = 0
	}
}
