/*
 * Flags enum: Header is 6, the bits of value 2 and 4, and All is 31, the low five bits.
 */
using System;
namespace jhp8
{
	[Flags]
	public enum aGzw
	{
		None = 0,
		Header = 6,
		All = 31
	}
}
