/*
 * Right-side values combine bit 2 with 16, 32 or 64 for top, bottom or center alignment, and Left
 * variants add bit 1. For example, AddLeftCenterAligned = 64 + 2 + 1 = 67.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  public enum NodeInsertionSide : sbyte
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
