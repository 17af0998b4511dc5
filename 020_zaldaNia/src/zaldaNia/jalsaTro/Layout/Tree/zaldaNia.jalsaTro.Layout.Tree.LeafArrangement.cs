/*
 * Six sbyte-backed leaf arrangements, from LeavesStacked at 0 through SiblingsOnSameLayer at 5.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum LeafArrangement : sbyte
	{
		LeavesStacked,
		LeavesStackedLeft,
		LeavesStackedRight,
		LeavesStackedLeftAndRight,
		AllLeavesOnSameLayer,
		SiblingsOnSameLayer
	}
}
