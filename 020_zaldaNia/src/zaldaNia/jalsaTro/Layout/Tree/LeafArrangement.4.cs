/*
 * Six sbyte-backed arrangements, numbered 0 to 5; LeavesStacked holds zero and is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Tree {
	public enum LeafArrangement : sbyte {
		LeavesStacked = 0,
		LeavesStackedLeft = 1,
		LeavesStackedRight = 2,
		LeavesStackedLeftAndRight = 3,
		AllLeavesOnSameLayer = 4,
		SiblingsOnSameLayer = 5
	}
}
