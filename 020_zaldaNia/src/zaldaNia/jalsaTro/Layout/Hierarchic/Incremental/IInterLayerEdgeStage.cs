namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// Processes the edges between two lists of layers.
  /// </summary>
  public interface IInterLayerEdgeStage
  {
    /// <summary>
    /// Receives a source and a target layer list, with one data provider for both.
    /// </summary>
    void Process(LayoutGraph graph, IIncrementalDataProvider ldp, ILayerList srcLayers, ILayerList targetLayers);
  }
}
