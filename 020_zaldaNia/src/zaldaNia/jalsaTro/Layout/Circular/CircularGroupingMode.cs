namespace zaldaNia.jalsaTro.Layout.Circular {
	/// <summary>
	/// Four grouping modes stored as sbyte codes 0 to 3.
	/// </summary>
	public enum CircularGroupingMode : sbyte {
		BccCompact = 0,
		BccIsolated = 1,
		CircularCustomGroups = 2,
		SingleCycle = 3,
	}
}
