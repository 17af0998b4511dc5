using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// Calculates the cost between two neighboring nodes in a layer.
  /// </summary>
  public interface INodeCostCalculator
  {
    void Initialize(LayoutGraph graph, ILayerList layers, IIncrementalDataProvider ldp);

    /// <summary>
    /// The cost is a double for a left and a right node of one layer. Initialize and Dispose take
    /// the whole layer list instead.
    /// </summary>
    double GetCost(LayoutGraph graph, ILayer layer, IIncrementalDataProvider ldp, Node left, Node right);

    void Dispose(LayoutGraph graph, ILayerList layers, IIncrementalDataProvider ldp);
  }
}
