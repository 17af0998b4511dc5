namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// Inserts items into the layers and removes them again.
  /// </summary>
  public interface ILayerItemProcessor
  {
    /// <summary>
    /// InsertItems and RemoveItems take the same four arguments, so a processor sees the same
    /// layers and factory in both.
    /// </summary>
    void InsertItems(LayoutGraph graph, ILayerList layers, IIncrementalDataProvider ldp, IHierarchicItemFactory itemFactory);

    void RemoveItems(LayoutGraph graph, ILayerList layers, IIncrementalDataProvider ldp, IHierarchicItemFactory itemFactory);
  }
}
