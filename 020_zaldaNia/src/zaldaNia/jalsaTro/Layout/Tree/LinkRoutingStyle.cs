/*
 * Int-backed, with the same values as ConnectorStyle: Plain 0 and Orthogonal 1.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum LinkRoutingStyle
	{
		Plain = 0,
		Orthogonal = 1,
	}
}
