/*
 * Computes bounds for a group node from the layout graph and its kkqhsnat children, returning an
 * ndegocmqfas.
 */
namespace zaldaNia.jalsaTro.Layout.Grouping
{
  using zaldaNia.jalsaTro.Algorithms;
  using zaldaNia.jalsaTro.Util.Geom;

  public interface IGroupBoundsCalculator
  {
    ndegocmqfas CalculateBounds(LayoutGraph graph, Node groupNode, kkqhsnat children);
  }
}
