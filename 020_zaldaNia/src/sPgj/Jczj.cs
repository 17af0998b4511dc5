/*
 * Bit flags in which RightToLeft (2) and LeftToRight (8) use separate bits, so both can be set
 * together, giving 10.
 */
using System;

namespace sPgj
{
	[Flags]
	public enum Jczj
	{
		None = 0,
		RightToLeft = 2,
		LeftToRight = 8
	}
}
