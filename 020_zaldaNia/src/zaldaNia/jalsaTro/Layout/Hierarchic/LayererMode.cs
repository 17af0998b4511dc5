namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	/// <summary>
	/// This enumeration lists the built-in layering strategies.
	/// </summary>
	public enum LayererMode : sbyte {
		/// <summary>
		/// Unknown is -1, outside the range of the real strategies.
		/// </summary>
		HierarchicalTopmost = 0,
		HierarchicalOptimal = 1,
		HierarchicalTightTree = 2,
		HierarchicalDownshift = 3,
		Bfs = 4,
		FromSketch = 5,
		UserDefined = 6,
	    Unknown = -1
	}
}
