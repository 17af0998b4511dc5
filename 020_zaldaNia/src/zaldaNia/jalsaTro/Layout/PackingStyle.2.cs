/*
 * The low five bits (Mask = 31) hold a style number from 0 to 7, and bits 32 and 64 add the AsIs
 * and NoOverlap modifiers. For example, PackedCircle + ModifierNoOverlap = 6 + 64 = 70, which
 * masks back to 6.
 */
namespace zaldaNia.jalsaTro.Layout
{
  using System;

  [System.Flags]
  public enum PackingStyle : sbyte
  {
    None = 0,
    Rows = 1,
    SingleRow = 2,
    SingleColumn = 3,
    PackedRectangle = 4,
    PackedCompactRectangle = 5,
    PackedCircle = 6,
    PackedCompactCircle = 7,
    Mask = 31,
    ModifierAsIs = 32,
    ModifierNoOverlap = 64,
  }
}
