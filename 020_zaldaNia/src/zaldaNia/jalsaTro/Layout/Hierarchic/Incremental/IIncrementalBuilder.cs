namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// Receives the layer list, data provider and item factory for one graph.
  /// </summary>
  public interface IIncrementalBuilder
  {
    void Build(AbstractLayoutGraph graph, ILayerList layers, IIncrementalDataProvider ldp, IHierarchicItemFactory itemFactory);
  }
}
