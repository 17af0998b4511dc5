/*
 * Two int-backed styles: Plain 0, Orthogonal 1.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum TreeLayoutStyle
	{
		Plain,
		Orthogonal
	}
}
