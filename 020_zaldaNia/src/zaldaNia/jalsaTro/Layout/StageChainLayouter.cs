using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout {
  /// <summary>
  /// The StageChainLayouter takes a list of layout stages, chains them
  /// after each other and finally hands over to a core layouter.
  /// </summary>
  public class StageChainLayouter : ILayouter {

    /// <summary>
    /// Stages in execution order. The constructor adds one stage, so the list is non-empty unless a
    /// caller empties it through LayoutStages.
    /// </summary>
    private zaldaNia.jalsaTro.Util.IList layoutStages;
    private ILayouter coreLayouter;

    /// <summary>
    /// Constructs a new instance of the StageChainLayouter.
    /// </summary>
    /// <param name="stage">the first layouter to apply on the input graph</param>
    /// <param name="coreLayouter">the layouter to apply last</param>
    public StageChainLayouter(IDelegatingLayouter stage, ILayouter coreLayouter) {
      // The list is created before InsertStage runs, because InsertStage writes into it.
      layoutStages = new ObjectList();
      InsertStage(stage);
      this.coreLayouter = coreLayouter;
    }

    /// <summary>
    /// Adds the given layouter in front of all other layouters in the list.
    /// </summary>
    /// <param name="stage">The layout stage to add</param>
    public virtual void InsertStage(IDelegatingLayouter stage) {
      // Index 0 makes this stage run before every stage already in the list.
      layoutStages.Add(0, stage);
    }

    /// <summary>
    /// The list of the layout stages in the order of their execution.
    /// </summary>
    public virtual zaldaNia.jalsaTro.Util.IList LayoutStages {
      // This is the live list, not a copy. Stages added or removed through it take effect at the
      // next AcceptsGraph or ApplyLayout, when the chain is rebuilt.
      get { return layoutStages; }
    }

    /// <summary>
    /// Adds the given layouter at the end of all other layouters in the list.
    /// </summary>
    /// <param name="stage">The layout stage to add</param>
    public virtual void AddStage(IDelegatingLayouter stage) {
      layoutStages.Add(stage);
    }

    /// <summary> 
    /// Connects the stages and the core layouter in the order of the list
    /// and asks the first stage whether it accepts the graph.
    /// </summary>
    public virtual bool AcceptsGraph(LayoutGraph graph) {
      // The chain is rebuilt on every call, so the current list order always wins. With stages [A,
      // B, C], A hands to B and B hands to C. The list must hold at least one stage, or the index
      // Count - 1 below is -1.
      for (int i = 0; i < layoutStages.Count - 1; ++i) {
        GetStage(i).CoreLayouter = GetStage(i + 1);
      }
      // The last stage hands over to the core layouter, which therefore always runs innermost.
      GetStage(layoutStages.Count - 1).CoreLayouter = coreLayouter;
      // Only the first stage is asked. Whether the graph is also accepted further down depends on
      // that stage's own AcceptsGraph.
      return GetStage(0).AcceptsGraph(graph);
    }

    /// <summary>
    /// Connects the stages and the core layouter in the order of the list
    /// and applies the first stage to the graph.
    /// </summary>
    public virtual void ApplyLayout(LayoutGraph graph) {
      // The links are set again here rather than relying on AcceptsGraph, so ApplyLayout works
      // even if AcceptsGraph was never called.
      for (int i = 0; i < layoutStages.Count - 1; ++i) {
        GetStage(i).CoreLayouter = GetStage(i + 1);
      }
      GetStage(layoutStages.Count - 1).CoreLayouter = coreLayouter;
      GetStage(0).ApplyLayout(graph);
    }

    private IDelegatingLayouter GetStage(int index) {
      // The cast requires every list entry to be an IDelegatingLayouter. Anything else added
      // through LayoutStages fails here.
      return (IDelegatingLayouter)layoutStages.Get(index);
    }

  }

}
