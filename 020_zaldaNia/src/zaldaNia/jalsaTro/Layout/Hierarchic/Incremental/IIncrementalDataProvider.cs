/*
 * Maps graph nodes to hierarchic node info and edges to incremental items.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  using zaldaNia.jalsaTro.Algorithms;

  public interface IIncrementalDataProvider
  {
    IHierarchicNodeInfo GetNodeItem(Node node);

    IIncrementalItem GetEdgeItem(Edge edge);
  }
}
