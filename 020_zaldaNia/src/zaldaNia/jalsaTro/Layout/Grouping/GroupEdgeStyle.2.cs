/*
 * Adopt is 0, Orthogonal 3 and Straightline 4; the values 1 and 2 have no name.
 */
namespace zaldaNia.jalsaTro.Layout.Grouping
{
	public enum GroupEdgeStyle : sbyte
	{
		Adopt,
		Orthogonal = 3,
		Straightline
	}
}
