/*
 * Signed-byte choice of label placement relative to its edge; Center is the zero default.
 */
namespace zaldaNia.jalsaTro.Layout
{
  public enum EdgeLabelPlacement : sbyte
  {
    Center = 0,
    Side = 1,
    SingleSide = 2,
  }
}
