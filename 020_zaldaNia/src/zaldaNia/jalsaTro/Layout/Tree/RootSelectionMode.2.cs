/*
 * Three sbyte-backed modes, numbered 0 to 2; DirectedRoot holds zero and is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Tree {
	public enum RootSelectionMode : sbyte {
		DirectedRoot = 0,
		CenterRoot = 1,
		WeightedCenterRoot = 2
	}
}
