/*
 * Each left value is its right counterpart plus one (18 and 19), just as AddAbove is AddBelow plus
 * one.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum NodeInsertionMode : sbyte
	{
		AddBelow = 0,
		AddAbove = 1,
		AddRightTopAligned = 18,
		AddRightBottomAligned = 34,
		AddRightCenterAligned = 66,
		AddLeftTopAligned = 19,
		AddLeftBottomAligned = 35,
		AddLeftCenterAligned = 67,
	}
}
