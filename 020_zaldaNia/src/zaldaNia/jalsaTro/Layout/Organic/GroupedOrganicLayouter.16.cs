/*
 * Lays out a graph in two passes: the base class's CoreLayouter, when set, is applied to the graph
 * first, and then the group stage is applied. The group stage holds both the wrapped layouter and
 * the group bounds calculator, which this class's properties forward to.
 */
namespace zaldaNia.jalsaTro.Layout.Organic {
    using zaldaNia.jalsaTro.Layout;
    using zaldaNia.jalsaTro.Layout.Grouping;
    public class GroupedOrganicLayouter : LayouterBase
    {
	private rqfclrbkrtbbejjkqlqknp groupStage;
	public GroupedOrganicLayouter() : this(new DefaultCoreLayouter()) {
	}

	public GroupedOrganicLayouter(ICoreLayouter core) : base() {
	    // The group stage must be created before WrappedLayouter is assigned, because that setter
	    // writes into it.
	    this.groupStage = new rqfclrbkrtbbejjkqlqknp();
	    this.WrappedLayouter = core;
	}

	public override bool CanLayout(IGraph graph) {
	    if (graph == null) {
		return false;
	    }
	    if (CoreLayouter != null && !CoreLayouter.CanLayout(graph)) {
		return false;
	    }
	    // A null CoreLayouter is skipped rather than rejected, but a layout is still refused
	    // unless the group stage holds a wrapped layouter.
	    return WrappedLayouter != null;
	}

	public override void ApplyLayout(IGraph graph) {
	    ICoreLayouter core = CoreLayouter;
	    if (core != null) {
		core.ApplyLayout(graph);
	    }
	    groupStage.ApplyLayout(graph);
	}

	/// <summary>
	/// Gets or sets the calculator that is used to determine the bounds of a node group.
	/// </summary>
	public virtual ctjospdtjcfajrrgbobrps GroupBoundsCalculator {
	    get {
		return groupStage.GroupBoundsCalculator;
	    }
	    set {
		groupStage.GroupBoundsCalculator = value;
	    }
	}

	public virtual ICoreLayouter WrappedLayouter {
	    get {
		return groupStage.CoreLayouter;
	    }
	    set {
		groupStage.CoreLayouter = value;
	    }
	}
    }
}
