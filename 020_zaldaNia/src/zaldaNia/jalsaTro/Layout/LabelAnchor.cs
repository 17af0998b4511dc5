/*
 * Label anchor point: Center = 1 or UpperLeft = 2.
 */
namespace zaldaNia.jalsaTro.Layout
{
  public enum LabelAnchor : sbyte
  {
    Center = 1,
    UpperLeft = 2,
  }
}
