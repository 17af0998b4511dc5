namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	/// <summary>
	/// Two hierarchic edge styles; Polyline is the default value 0.
	/// </summary>
	public enum HierarchicEdgeStyle : sbyte {
		Polyline = 0,
		Orthogonal = 1,
	}
}
