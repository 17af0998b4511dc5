/*
 * Declares a stage that prepares a layout graph with its incremental data provider, reverses
 * single edges, and restores the graph afterwards.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// Reverses edges of the layered graph.
  /// </summary>
  public interface IEdgeReversalStage
  {
    void PrepareGraph(LayoutGraph graph, IIncrementalDataProvider ldp);

    void Reverse(LayoutGraph graph, IIncrementalDataProvider ldp, Edge edge);

    void RestoreGraph(LayoutGraph graph, IIncrementalDataProvider ldp);
  }
}
