namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	/// <summary>
	/// Incremental edge styles. Orthogonal is 0, so it is also the value when no bit is set.
	/// </summary>
	[System.Flags]
	public enum IncrementalEdgeStyle : sbyte {
		Orthogonal = 0,
		Octilinear = 1,
		Polyline = 2,
	}
}
