using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout {
/// <summary>
/// Runs the core layouter on a mirrored copy of a graph and its layout data.
/// </summary>
public class LayoutAdapter : AbstractCoreLayouter
{
    /// Creates a new <code>LayoutAdapter</code> instance.
    public LayoutAdapter() {}

    /** 
     * Creates a new <code>LayoutAdapter</code> instance.
     * @param coreLayouter The core layouter.
     */
    public LayoutAdapter(ILayouter coreLayouter) {
      CoreLayouter = coreLayouter;
    }

    /**
     * Computes a layout for the given graph, using the graph itself as layout data.
     * @param layoutGraph the graph that should be laid out.
     */
    public virtual ILayoutDataProvider ComputeLayout(LayoutGraph layoutGraph) {
        // A LayoutGraph serves as both the structure and the layout data for the mirror.
        return ComputeLayout((IGraphDataProvider)layoutGraph, (ILayoutDataProvider)layoutGraph);
    }

    /**
     * Computes a layout for the given graph and layout data without changing them.
     *
     * @param graph the Graph
     * @param layout the layout data of the graph
     * @return the computed layout for the original graph
     */
    public virtual ILayoutDataProvider ComputeLayout(IGraphDataProvider graph, ILayoutDataProvider layout) {
        // The core layouter works on the mirror. The caller's graph and layout data stay
        // unchanged, and the result is returned as a separate layout.
        MirrorGraph info = new MirrorGraph(graph, layout);
        nbalbhosbnaa(info);
        return info.LayoutForOriginalGraph;
    }

      /**
     * Lays out the given graph, using the graph itself as layout data.
     * @param layoutGraph the graph that should be laid out.
     */
    public override void ApplyLayout(LayoutGraph layoutGraph) {
      DoLayout((IGraphDataProvider)layoutGraph, (ILayoutDataProvider)layoutGraph);
    }
    
    /**
     * Computes a layout for the given graph and applies it to the given layout data,
     * if a core layouter is set.
     * @param graph the Graph
     * @param layout the layout data of the graph
     */
    public virtual void DoLayout(IGraphDataProvider graph, ILayoutDataProvider layout) {
        if (CoreLayouter != null) {
            MirrorGraph info = new MirrorGraph(graph, layout);
            nbalbhosbnaa(info);
            // The computed layout is written back to the given layout data only here, and only
            // when a core layouter is set.
            info.ApplyLayout();
        }
    }

    /**
     * Returns true if there is no core layouter or the core layouter accepts the graph.
     */
    public override bool AcceptsGraph(LayoutGraph graph) {
        return CoreLayouter == null || CoreLayouter.AcceptsGraph(graph);
    }
}
}
