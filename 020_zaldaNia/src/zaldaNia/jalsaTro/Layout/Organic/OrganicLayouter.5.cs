using zaldaNia.jalsaTro.Geometry;
using zaldaNia.jalsaTro.Layout;
namespace zaldaNia.jalsaTro.Layout.Organic
{
  /// <summary>
  /// This class implements a layout with group nodes.
  /// Most of the functionality is provided by the core layouter.
  /// </summary>
  public class OrganicLayouter : LayouterBase
  {
    private zaldaNia.jalsaTro.Layout.Grouping.GroupingStage groupingStage;
    /// <summary>
    /// Creates a new instance of <see cref="zaldaNia.jalsaTro.Layout.Organic.OrganicLayouter"/>.
    /// </summary>
    /// <see cref="zaldaNia.jalsaTro.Layout.Organic.OrganicLayouter.CoreLayouter"/>
    public OrganicLayouter() : this(new hjkcldcracsiklo())
    {
    }

    /// <summary>
    /// Creates a new instance of <see cref="zaldaNia.jalsaTro.Layout.Organic.OrganicLayouter"/> with a core
    /// layouter of <see cref="zaldaNia.jalsaTro.Layout.Organic.OrganicLayouter.CoreLayouter"/>
    /// set to a given layout algorithm.
    /// </summary>
    /// <see cref="zaldaNia.jalsaTro.Layout.Organic.OrganicLayouter.CoreLayouter"/>
    public OrganicLayouter(LayoutCore core)
    {
      this.groupingStage = new zaldaNia.jalsaTro.Layout.Grouping.GroupingStage();
      // The grouping stage must exist before this assignment, because the CoreLayouter setter
      // stores the core in that stage; swapping these lines would throw on a null reference.
      CoreLayouter = core;
    }

    /// <summary>
    /// Determines whether this algorithm can be applied to the graph.
    /// </summary>
    /// <returns><code>true</code> iff graph is not <code>null</code>, a core layouter is set and it can lay out the graph</returns>
    public override bool CanLayout(LayoutGraph graph)
    {
      // A null core makes this return false, even though the layout method tolerates a null core
      // and still runs the grouping stage.
      return graph != null && CoreLayouter != null && CoreLayouter.CanLayout(graph);
    }

    /// <summary>
    /// Performs the layout by running the <see cref="zaldaNia.jalsaTro.Layout.Organic.OrganicLayouter.CoreLayouter"/>
    /// and then the grouping stage on the graph.
    /// </summary>
    public override void dgmhnted(LayoutGraph graph)
    {
      LayoutCore core = CoreLayouter;
      if( core != null )
      {
        core.dgmhnted( graph );
      }
      // The grouping stage runs even when no core is set, so group bounds are still fitted around
      // the members' current positions. It must come after the core, because group sizes depend on
      // where the children were placed.
      this.groupingStage.dgmhnted(graph);
    }

    /// <summary>
    /// Specifies the calculator for computing group node bounds.
    /// </summary>
    /// <remarks>
    /// The calculator is used to compute group sizes after child nodes
    /// have been laid out.
    /// </remarks>
    public virtual zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator GroupBoundsCalculator
    {
      get
      {
        // The bounds calculator is kept in the grouping stage, so this property never diverges
        // from it.
        return this.groupingStage.GroupBoundsCalculator;
      }
      set
      {
        this.groupingStage.GroupBoundsCalculator = value;
      }
    }

    /// <summary>
    /// Specifies the core layout algorithm.
    /// </summary>
    /// <remarks>
    /// The default is <see cref="zaldaNia.jalsaTro.Layout.Organic.hjkcldcracsiklo"/>.
    /// </remarks>
    /// <seealso cref="zaldaNia.jalsaTro.Layout.Organic.hjkcldcracsiklo"/>
    public virtual LayoutCore CoreLayouter
    {
      get
      {
        // The core is held only by the grouping stage, so this class and that stage always see the
        // same core.
        return this.groupingStage.CoreLayouter;
      }
      set
      {
        this.groupingStage.CoreLayouter = value;
      }
    }
  }
}
