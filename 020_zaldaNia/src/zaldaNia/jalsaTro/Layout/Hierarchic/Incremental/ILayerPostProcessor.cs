namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// Processes the layers after they have been built.
  /// </summary>
  public interface ILayerPostProcessor
  {
    /// <summary>
    /// Returns nothing, so its results can only go into the graph, the layers or the data provider.
    /// </summary>
    void PostProcess(LayoutGraph graph, ILayerList layers, IIncrementalDataProvider ldp);
  }
}
