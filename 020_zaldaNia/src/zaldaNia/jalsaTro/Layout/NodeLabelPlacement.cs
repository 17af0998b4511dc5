/*
 * Node label placement choice: Center is zero and Side is one.
 */
namespace zaldaNia.jalsaTro.Layout
{
  public enum NodeLabelPlacement : sbyte
  {
    Center = 0,
    Side = 1,
  }
}
