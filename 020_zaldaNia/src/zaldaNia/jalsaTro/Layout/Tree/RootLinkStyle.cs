/*
 * Two int-backed styles: Plain at 0 and Orthogonal at 1.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum RootLinkStyle
	{
		Plain,
		Orthogonal
	}
}
