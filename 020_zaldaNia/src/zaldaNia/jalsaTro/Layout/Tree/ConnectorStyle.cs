/*
 * Two int-backed styles, Plain 0 and Orthogonal 1, the same values as LinkRoutingStyle.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum ConnectorStyle
	{
		Plain = 0,
		Orthogonal = 1,
	}
}
