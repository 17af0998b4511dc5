/*
 * Uses int values, with Plain as zero and Orthogonal as one.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum TreeEdgeRouting : int
	{
		Plain = 0,
		Orthogonal = 1
	}
}
