/*
 * Flags that name which grid parts to show; Lines and All combine the basic bits.
 */
using System;

namespace zaldaNia.Canvas
{
	[Flags]
	public enum GridVisualizations
	{
		None = 0,

		HorizontalLines = 1,

		VerticalLines = 2,

		Lines = HorizontalLines | VerticalLines,

		GridPoints = 4,

		All = Lines | GridPoints
	}
}
