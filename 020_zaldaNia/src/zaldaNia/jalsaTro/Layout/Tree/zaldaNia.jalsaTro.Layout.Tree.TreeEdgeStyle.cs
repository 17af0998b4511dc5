/*
 * Explicit sbyte codes 1 to 4; no member is 0, so a default value matches none.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum TreeEdgeStyle : sbyte
	{
		Fork = 1,
		ForkAtRoot = 2,
		Straight = 3,
		PolyLine = 4
	}
}
