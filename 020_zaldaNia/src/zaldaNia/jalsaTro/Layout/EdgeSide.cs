/*
 * Flags for edge sides: four absolute directions plus four flow-relative ones; Any (255) sets all
 * eight bits.
 */
using System;
namespace zaldaNia.jalsaTro.Layout {
	[Flags]
	public enum EdgeSide {
		North = 1,
		East = 4,
		West = 8,
		South = 2,
		WithTheFlow = 16,
		AgainstTheFlow = 32,
		LeftInFlow = 64,
		RightInFlow = 128,
		Any = 255
	}
}
