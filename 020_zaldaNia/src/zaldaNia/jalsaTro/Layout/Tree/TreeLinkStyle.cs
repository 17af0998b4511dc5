/*
 * Int-backed Plain at 0 and Orthogonal at 1, the same members and values as RootLinkStyle.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum TreeLinkStyle
	{
		Plain,
		Orthogonal
	}
}
