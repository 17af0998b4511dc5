/*
 * The values 1 to 4 are declared out of order, and zero names no member.
 */
namespace zaldaNia.jalsaTro.Layout.Tree {
	public enum Alignment : sbyte {
		Leading = 1,
		Centered = 4,
		Justify = 3,
		Trailing = 2
	}
}
