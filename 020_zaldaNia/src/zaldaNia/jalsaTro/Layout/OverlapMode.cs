/*
 * None is bit 1 and Semi is bit 2, so None is not zero.
 */
using System;

namespace zaldaNia.jalsaTro.Layout
{
	[Flags]
	public enum OverlapMode : sbyte
	{
		None = 1,
		Semi
	}
}
