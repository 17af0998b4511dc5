namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// AssignSequenceCoordinates takes a distance calculator in addition to the arguments of Place.
  /// </summary>
  public interface IIncrementalPlacer
  {
    void Place(AbstractLayoutGraph graph, IIncrementalDataProvider layoutDataProvider, ILayerList layers);

    void AssignSequenceCoordinates(AbstractLayoutGraph graph, IIncrementalDataProvider layoutDataProvider, ILayerList layers, INodeCostCalculator drawingDistanceCalculator);
  }
}
