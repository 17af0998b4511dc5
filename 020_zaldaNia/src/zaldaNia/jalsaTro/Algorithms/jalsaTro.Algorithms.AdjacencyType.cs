/*
 * Selects the neighbour direction; Both (3) equals Predecessor | Successor bitwise, though the
 * enum is not marked Flags.
 */
namespace zaldaNia.jalsaTro.Algorithms {
	public enum AdjacencyType : sbyte {
		Predecessor = 1,
		Successor = 2,
		Both = 3
	}
}
