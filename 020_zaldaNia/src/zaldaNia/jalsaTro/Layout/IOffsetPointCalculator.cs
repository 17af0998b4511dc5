/*
 * Computes a jsnpsb point from a node layout, x and y offsets, and a dx, dy pair.
 */
namespace zaldaNia.jalsaTro.Layout
{
  using zaldaNia.jalsaTro.Algorithms.Geometry;

  public interface IOffsetPointCalculator
  {
    jsnpsb CalculatePoint(INodeLayout nl, double xOffset, double yOffset, double dx, double dy);
  }
}
