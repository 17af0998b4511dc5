namespace zaldaNia.jalsaTro.Layout.Grouping {
	/// <summary>
	/// Group edge routing codes 0, 3 and 4; Adopt is the default value.
	/// </summary>
	public enum GroupEdgeRouting : sbyte {
		Adopt = 0,
		Orthogonal = 3,
		Straightline = 4,
	}
}
