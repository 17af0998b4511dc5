/*
 * Four styles whose values start at 1, so Fork is 1, PolyLine is 4 and zero has no name.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum TreeEdgeStyle : sbyte
	{
		Fork = 1,
		ForkAtRoot,
		Straight,
		PolyLine
	}
}
