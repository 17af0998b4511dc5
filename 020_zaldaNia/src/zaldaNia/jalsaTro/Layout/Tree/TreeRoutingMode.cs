/*
 * Two int-backed routing modes: Plain 0, Orthogonal 1.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum TreeRoutingMode
	{
		Plain,
		Orthogonal
	}
}
