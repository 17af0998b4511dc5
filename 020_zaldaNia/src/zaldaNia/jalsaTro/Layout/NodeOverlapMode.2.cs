/*
 * Flags for node overlap handling; None is the bit 1, not 0, and Semi is 2.
 */
using System;
namespace zaldaNia.jalsaTro.Layout
{
	[Flags]
	public enum NodeOverlapMode: sbyte
	{
		None = 1,
		Semi = 2
	}
}
