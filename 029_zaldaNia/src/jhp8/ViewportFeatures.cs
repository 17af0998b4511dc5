/*
 * Viewport feature flags; All (255) sets all eight low bits, including ScrollBar (8) and
 * FitContentCommand (64).
 */
using System;

namespace jhp8
{
	[Flags]
	public enum ViewportFeatures
	{
		None = 0,
		ScrollBar = 8,
		FitContentCommand = 64,
		All = 255
	}
}
