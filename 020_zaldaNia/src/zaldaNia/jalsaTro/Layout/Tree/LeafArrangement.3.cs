/*
 * Six sbyte arrangements: the stacked variants are 0 to 3, the same-layer ones 4 and 5.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum LeafArrangement : sbyte
	{
		LeavesStacked = 0,
		LeavesStackedLeft = 1,
		LeavesStackedRight = 2,
		LeavesStackedLeftAndRight = 3,
		AllLeavesOnSameLayer = 4,
		SiblingsOnSameLayer = 5,
	}
}
