/*
 * Three sbyte root choices, from DirectedRoot 0 to WeightedCenterRoot 2.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum TreeRootStrategy : sbyte
	{
		DirectedRoot = 0,
		CenterRoot = 1,
		WeightedCenterRoot = 2,
	}
}
