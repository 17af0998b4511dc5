namespace zaldaNia.jalsaTro.Layout.Labeling {
	/// <summary>
	/// The default value is Balanced; None is 4, not 0.
	/// </summary>
	public enum OverlapPenalty : sbyte {
		///  Treat overlap with edges and other labels as equally undesirable.
		Balanced = 0,
		///  Give majority weight to node overlaps.
		NodeOverlap = 1,
		///  Give majority weight to label overlaps.
		LabelOverlap = 2,
		///  Give majority weight to edge overlaps.
		EdgeOverlap = 3,
		///  Ignores all overlaps.
		None = 4
	}
}
