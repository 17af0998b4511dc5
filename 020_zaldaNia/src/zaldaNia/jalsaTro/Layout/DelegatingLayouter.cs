using zaldaNia.jalsaTro.Algorithms;
using ys = zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout
{
  /// <summary>
  ///	Layouter that applies its core layouter to a layout graph adapter of a given graph.
  /// </summary>
  public class DelegatingLayouter : CoreDelegatingLayouter
  {
    /// <summary>
    /// Creates a new instance without a core layouter.
    /// </summary>
    public DelegatingLayouter()
    {
    }

    /// <summary>
    ///	Creates a new instance with the specified core layouter
    /// </summary>
    /// <param name="coreLayouter">The core layouter</param>
    public DelegatingLayouter(ILayoutStage coreLayouter)
    {
      CoreLayouter = coreLayouter;
    }

    /// <summary>
    /// The layout graph serves both as the data host and as the source of layout data.
    /// </summary>
    public virtual ILayoutDataProvider ApplyLayout(LayoutGraph layoutGraph)
    {
      return ApplyLayout(layoutGraph, layoutGraph);
    }

    /// <summary>
    ///	Applies the core layouter and returns the computed layout for the original graph.
    /// </summary>
    ///	<param name="graph">the graph to lay out.</param>
    ///	<param name="layout">the layout information of the graph</param>
    /// <returns>the layout computed for the original graph.</returns>
    public virtual ILayoutDataProvider ApplyLayout(ys.IDataProviderHost graph, ILayoutDataProvider layout)
    {
      LayoutGraphAdapter lp = new LayoutGraphAdapter(graph, layout);
      ApplyCoreLayout(lp);
      // The original graph is left unchanged; the caller receives the computed layout and decides
      // whether to apply it.
      return lp.LayoutForOriginalGraph;
    }

    /// <summary>
    ///	Applies the core layouter to the specified graph.
    /// </summary>
    /// <param name="layoutGraph">the graph to process</param>
    public override void PerformLayout(LayoutGraph layoutGraph)
    {
      DoLayoutOnGraph(layoutGraph, layoutGraph);
    }

    /// <summary>
    ///	Applies the core layouter to the specified graph and writes the result back to it.
    /// </summary>
    /// <param name="graph">the graph to lay out.</param>
    /// <param name="layout">the layout information of the graph</param>
    public virtual void DoLayoutOnGraph(ys.IDataProviderHost graph, ILayoutDataProvider layout)
    {
      // Without a core layouter no adapter is built and nothing is written back.
      if (CoreLayouter != null)
      {
        LayoutGraphAdapter lp = new LayoutGraphAdapter(graph, layout);
        ApplyCoreLayout(lp);
        // Results are only visible on the original graph after they are copied back from the
        // adapter.
        lp.ApplyLayoutToOriginalGraph();
      }
    }

    public override bool CanLayout(LayoutGraph graph)
    {
      return CoreLayouter == null || CoreLayouter.CanLayout(graph);
    }
  }
}
