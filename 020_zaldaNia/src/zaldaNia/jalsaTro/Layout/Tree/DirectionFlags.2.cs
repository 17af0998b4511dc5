/*
 * Each value is a distinct power of two from 1 to 8; all four together total 15.
 */
namespace zaldaNia.jalsaTro.Layout.Tree {
	public enum DirectionFlags : sbyte {
		North = 1,
		East = 2,
		South = 4,
		West = 8
	}
}
