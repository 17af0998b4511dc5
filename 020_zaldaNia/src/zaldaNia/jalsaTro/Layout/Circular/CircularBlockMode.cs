/*
 * Modes for forming node blocks in circular layout; BccCompact is the zero default.
 */
namespace zaldaNia.jalsaTro.Layout.Circular {
	public enum CircularBlockMode : sbyte {
		BccCompact = 0,
		BccIsolated = 1,
		CircularCustomGroups = 2,
		SingleCycle = 3
	}
}
