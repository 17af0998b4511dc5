/*
 * Values start at 1, so zero names no branch style.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum BranchStyle : sbyte
	{
		Fork = 1,
		ForkAtRoot = 2,
		Straight = 3,
		PolyLine = 4
	}
}
