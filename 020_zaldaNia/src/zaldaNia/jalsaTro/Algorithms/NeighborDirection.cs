namespace zaldaNia.jalsaTro.Algorithms {
	/// <summary>
	/// Neighbor selection codes. Both is 3, the bitwise OR of Predecessor (1) and Successor (2).
	/// </summary>
	public enum NeighborDirection : sbyte {
		Predecessor = 1,
		Successor = 2,
		Both = 3,
	}
}
