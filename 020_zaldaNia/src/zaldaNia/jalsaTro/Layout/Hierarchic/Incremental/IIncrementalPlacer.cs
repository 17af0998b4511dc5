/*
 * Two placement entry points over a graph, its data provider and its layer list. The second also
 * takes a node cost calculator for drawing distances.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  public interface IIncrementalPlacer
  {
    void Place(LayoutGraph graph, IIncrementalDataProvider layoutDataProvider, ILayerList layers);

    void AssignSequenceCoordinates(LayoutGraph graph, IIncrementalDataProvider layoutDataProvider, ILayerList layers, INodeCostCalculator drawingDistanceCalculator);
  }
}
