/*
 * Flags filter for connection directions, where Both is the union of Horizontal and Vertical.
 */
using System;

namespace zxGs
{
	[Flags]
	public enum ConnectionDirectionFilter
	{
		None = 0x0,
		Horizontal = 0x1,
		Vertical = 0x2,
		Both = Horizontal | Vertical
	}
}
