/*
 * The values start at 1, so zero, the default, names no member.
 */
namespace zaldaNia.jalsaTro.Layout.Tree {
	public enum ChildEdgeStyle : sbyte {
		Fork = 1,
		ForkAtRoot = 2,
		Straight = 3,
		PolyLine = 4
	}
}
