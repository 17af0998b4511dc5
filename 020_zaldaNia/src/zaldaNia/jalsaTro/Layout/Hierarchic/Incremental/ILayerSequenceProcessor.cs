namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// Processes the sequence of the nodes within the layers.
  /// </summary>
  public interface ILayerSequenceProcessor
  {
    /// <summary>
    /// Receives the whole layer list and the item factory along with the graph.
    /// </summary>
    void ApplyToLayers(LayoutGraph graph, ILayerList layers, IIncrementalDataProvider ldp, IHierarchicItemFactory itemFactory);
  }
}
