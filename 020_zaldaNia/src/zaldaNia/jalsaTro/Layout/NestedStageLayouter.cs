using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout {
  /// <summary>
  /// The NestedStageLayouter takes a list of layout stages and executes
  /// them after each other before its own core layouter. No positioning of
  /// graph elements is done by itself.
  /// </summary>
  public class NestedStageLayouter : AbstractCoreLayouter {

    /// <summary>
    /// Stages in execution order. The parameterless constructor leaves the list empty, and
    /// ApplyLayout needs at least one stage.
    /// </summary>
    private zaldaNia.jalsaTro.Util.IList layoutStages;

    /// <summary>
    /// Constructs a new instance of the NestedStageLayouter
    /// </summary>
    public NestedStageLayouter() {
      layoutStages = new ObjectList();
    }

    /// <summary>
    /// Constructs a new instance of the NestedStageLayouter
    /// </summary>
    /// <param name="outerStage">The layout stage that is executed first</param>
    /// <param name="innerStage">The layout stage that is executed second</param>
    public NestedStageLayouter(IDelegatingLayouter outerStage, IDelegatingLayouter innerStage) : this() {
      // The outer stage is added first so it sits at index 0 and wraps the inner stage.
      layoutStages.Add(outerStage);
      layoutStages.Add(innerStage);
    }

    /// <summary>
    /// Adds the given layout stage in front of all other layouters in the list.
    /// </summary>
    /// <param name="stage">The layout stage to add</param>
    public virtual void InsertStage(IDelegatingLayouter stage) {
      // Index 0 makes this stage the outermost one.
      layoutStages.Add(0, stage);
    }

    /// <summary>
    /// The list of the layout stages in the order of their execution.
    /// </summary>
    public virtual zaldaNia.jalsaTro.Util.IList LayoutStages {
      get { return layoutStages; }
    }

    /// <summary>
    /// Adds the given layout stage at the end of all other layouters in the list.
    /// </summary>
    /// <param name="stage">The layout stage to add</param>
    public virtual void AddStage(IDelegatingLayouter stage) {
      layoutStages.Add(stage);
    }

    /// <summary> 
    /// Accepts every graph.
    /// </summary>
    public override bool AcceptsGraph(LayoutGraph graph) {
      // This layouter never rejects a graph, even when one of its stages or its core layouter
      // would.
      return true;
    }

    /// <summary>
    /// Connects the layout stages in the order of the list, hands the last one
    /// over to the core layouter and applies the first one to the graph.
    /// </summary>
    public override void ApplyLayout(LayoutGraph graph) {
      // The chain is rebuilt on every call, so changes made through LayoutStages are picked up.
      // With [A, B], A hands to B and B hands to CoreLayouter.
      for (int i = 0; i < layoutStages.Count - 1; ++i) {
        GetStage(i).CoreLayouter = GetStage(i + 1);
      }
      // CoreLayouter is the one inherited from AbstractCoreLayouter, so it must be set before this
      // runs.
      GetStage(layoutStages.Count - 1).CoreLayouter = CoreLayouter;
      GetStage(0).ApplyLayout(graph);
    }

    private IDelegatingLayouter GetStage(int index) {
      // The cast requires every list entry to be an IDelegatingLayouter.
      return (IDelegatingLayouter)layoutStages.Get(index);
    }
  }
}
