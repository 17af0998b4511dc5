/*
 * An sbyte flags enum with only None at 0, so it names no bits.
 */
using System;

namespace sPgj
{
	[Flags]
	public enum YctX : sbyte
	{
		None = 0
	}
}
