namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	/// <summary>
	/// Sequencing strategies coded 0 to 6, with Unknown at -1 outside that range.
	/// </summary>
	public enum SequencingStrategy : sbyte {
		HierarchicalTopmost = 0,
		HierarchicalOptimal = 1,
		HierarchicalTightTree = 2,
		HierarchicalDownshift = 3,
		Bfs = 4,
		FromSketch = 5,
		UserDefined = 6,
		Unknown = -1,
	}
}
