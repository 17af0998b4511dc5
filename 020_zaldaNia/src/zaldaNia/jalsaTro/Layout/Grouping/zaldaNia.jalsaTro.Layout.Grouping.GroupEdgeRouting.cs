namespace zaldaNia.jalsaTro.Layout.Grouping {
	/// <summary>
	/// Enumeration of the different styles of how to draw an edge.
	/// </summary>
	public enum GroupEdgeRouting : sbyte {
		/// <summary>
		/// Adopts the style of an existing edge.
		/// </summary>
		Adopt = 0,
		/// <summary>
		/// Orthogonal drawing of the edge.
		/// </summary>
		Orthogonal = 3,
	    /// <summary>
	    /// No bends, straightline drawing of the edge.
	    /// </summary>
		Straightline = 4
	}
}
