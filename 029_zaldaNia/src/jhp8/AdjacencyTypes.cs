/*
 * Flags enum in which All is 3, the union of bits 1 and 2, and no member names either bit.
 */
using System;
namespace jhp8
{
	[Flags]
	public enum AdjacencyTypes
	{
		None = 0,
		All = 3
	}
}
