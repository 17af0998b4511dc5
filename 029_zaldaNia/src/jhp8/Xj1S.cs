/*
 * Flags enum in which All is 3, equal to Source | Target.
 */
using System;
namespace jhp8
{
	[Flags]
	public enum Xj1S
	{
		None = 0,
		Source = 1,
		Target = 2,
		All = 3
	}
}
