/*
 * Values start at 1, so the default 0 matches no member.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum TreeEdgeStyle : sbyte
	{
		Fork = 1,
		ForkAtRoot = 2,
		Straight = 3,
		PolyLine = 4,
	}
}
