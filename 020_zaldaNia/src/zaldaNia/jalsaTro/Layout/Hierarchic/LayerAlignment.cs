/*
 * Uses the same numbers as the right-aligned values of NodeInsertionSide: Top 18, Center 66,
 * Bottom 34.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  public enum LayerAlignment : sbyte
  {
    Top = 18,
    Center = 66,
    Bottom = 34,
  }
}
