/*
 * A single Build step taking the graph, its layer list, an incremental data provider and an item
 * factory.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  public interface IIncrementalBuilder
  {
    void Build(LayoutGraph graph, ILayerList layers, IIncrementalDataProvider ldp, IHierarchicItemFactory itemFactory);
  }
}
