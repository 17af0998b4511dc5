using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout
{
  /// <summary>
  /// Base class for layout algorithms that delegate part of their work to a core layouter.
  /// </summary>
  public abstract class DelegatingLayouter : bisdggifitsf
  {
    /// <summary>
    /// Returns whether this layouter can layout a given graph.
    /// </summary>
    public abstract bool CanLayout(LayoutGraph graph);

    /// <summary>
    /// Performs the layout.
    /// </summary>
    public abstract void DoLayout(LayoutGraph graph);

    /// <summary>
    /// Creates an instance without a core layouter instance.
    /// </summary>
    public DelegatingLayouter() : this(null)
    {
    }

    /// <summary>
    /// Creates an instance with the specified core layouter.
    /// </summary>
    /// <param name="core">the core layout algorithm instance.</param>
    public DelegatingLayouter(hctrdojge core)
    {
      // Null is allowed and means the layouter does all work itself.
      this.coreLayouter = core;
    }

    /// <summary>
    /// Gets or sets the core layouter that does most layout
    /// related work.
    /// <seealso cref="CanLayout(LayoutGraph)"/>
    /// <seealso cref="DoLayout(LayoutGraph)"/>
    /// </summary>
    /// <value>The core layouter.</value>
    public virtual hctrdojge CoreLayouter
    {
      get
      {
        return this.coreLayouter;
      }
      set
      {
        this.coreLayouter = value;
      }
    }

    /// <summary>
    /// Calls the <see cref="CoreLayouter">core layouter</see> if there is one.
    /// </summary>
    protected internal virtual void DoLayoutCore(LayoutGraph graph)
    {
      // With no core layouter this does nothing, so a delegating layouter works alone.
      if ((this.coreLayouter != null))
      {
        this.coreLayouter.DoLayout(graph);
      }
    }

    /// <summary>
    /// Returns <see langword="true"/> if the core layout is
    /// applicable on the graph, <see langword="false"/> otherwise.
    /// <seealso cref="CanLayout(LayoutGraph)"/>
    /// </summary>
    protected virtual bool CanLayoutCore(LayoutGraph graph)
    {
      // No core layouter counts as applicable; otherwise the core decides.
      return (this.coreLayouter == null)
        || this.coreLayouter.toscdncsf(graph);
    }

    private hctrdojge coreLayouter;
  }
}
