/*
 * Uses int values with the same names and numbers as TreeEdgeRouting.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum TreeLayoutStyle : int
	{
		Plain = 0,
		Orthogonal = 1
	}
}
