/*
 * Port side values; Any is zero and each side is a distinct power of two.
 */
namespace zaldaNia.jalsaTro.Layout {
	public enum PortDirection : sbyte {
		Any = 0,
		North = 1,
		South = 2,
		East = 4,
		West = 8
	}
}
