/*
 * AddBelow is 0 and AddAbove is 1; the other values add 16, 32 or 64 to a base of 2 (right) or 3
 * (left).
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum LayerAddPolicy : sbyte
	{
		AddBelow,
		AddAbove,
		AddRightTopAligned = 18,
		AddRightBottomAligned = 34,
		AddRightCenterAligned = 66,
		AddLeftTopAligned = 19,
		AddLeftBottomAligned = 35,
		AddLeftCenterAligned = 67
	}
}
