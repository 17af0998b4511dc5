/*
 * Six sbyte leaf arrangements, valued 0 to 5, with the four stacking variants listed first.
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
