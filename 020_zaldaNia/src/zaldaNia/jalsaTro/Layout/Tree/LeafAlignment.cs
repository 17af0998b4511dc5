/*
 * Lists six leaf alignment options with explicit sbyte values 0 to 5; LeavesStacked is zero.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum LeafAlignment : sbyte
	{
		LeavesStacked = 0,
		LeavesStackedLeft = 1,
		LeavesStackedRight = 2,
		LeavesStackedLeftAndRight = 3,
		AllLeavesOnSameLayer = 4,
		SiblingsOnSameLayer = 5
	}
}
