using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs
{
  /// <summary>
  /// An <see cref="Fx5n"/> that wraps another <see cref="Fx5n"/> for the <see cref="INode"/> dragging.
  /// </summary>
  public class y3Kg : Fx5n, Gx5F
  {
    /// <summary>
    /// groupingSupport, groupBoundsHighlight and undoSupport live only from InitializeDrag until
    /// CancelDrag or DragFinished.
    /// </summary>
    private H3Mb groupingSupport; // used during drags to cache lookup
    private readonly INode node;
    private readonly Fx5n wrappedHandler;

    private Fx5n activeHandler;
    private T3LO groupBoundsHighlight; // used during drags for group bounds highlights
    private O3K4 undoSupport; // used during drags for creating undos
    private bool showGroupBoundsHighlight; // create group bounds highlight iff true
    private bool createCropInsetsHandler; // create crop insets handler iff true
    private bool createResizeParentHandler; // create resize parent handler iff true
    /// <summary>
    /// Gets or sets whether this will visualize the potential new position of the group node during
    /// drag.
    /// </summary>
    public bool A3KM()
    {
      return showGroupBoundsHighlight;
    }

    /// <summary>
    /// Gets or sets whether this will visualize the potential new position of the group node during
    /// drag.
    /// </summary>
    public void U3KB(bool value)
    {
      showGroupBoundsHighlight = value;
    }

    /// <summary>
    /// Gets or sets whether this will create a handler if necessary
    /// that allows to reduce the available space for child nodes inside the group
    /// node.
    /// </summary>
    public bool J3KR()
    {
      return createCropInsetsHandler;
    }

    /// <summary>
    /// Gets or sets whether this will create a handler if necessary
    /// that allows to reduce the available space for child nodes inside the group
    /// node.
    /// </summary>
    public void O3KG(bool value)
    {
      createCropInsetsHandler = value;
    }

    /// <summary>
    /// Gets or sets whether this will create a handler if necessary
    /// that allows to resize the parent group node.
    /// If the handler is enabled, child nodes cannot be moved outside of the parent group node, 
    /// otherwise child nodes will be removed from their parent group node when moved outside.
    /// </summary>
    public bool t3Kj()
    {
      return createResizeParentHandler;
    }

    /// <summary>
    /// Gets or sets whether this will create a handler if necessary
    /// that allows to resize the parent group node.
    /// If the handler is enabled, child nodes cannot be moved outside of the parent group node, 
    /// otherwise child nodes will be removed from their parent group node when moved outside.
    /// </summary>
    public void I3K8(bool value)
    {
      createResizeParentHandler = value;
    }

    /// <summary>
    /// Creates a new <see cref="y3Kg"/> instance for the given node.
    /// If no handler is provided, the node's own handler is looked up and wrapped.
    /// </summary>
    public y3Kg([Fxfb]INode node, [CanBeNull]Fx5n wrappedHandler = null)
    {
      // With no handler given, the node's own Fx5n is looked up; if none is found, later calls
      // through wrappedHandler throw.
      this.wrappedHandler = wrappedHandler ?? (Fx5n) nxtG.GxuV.Lookup(node, typeof (Fx5n));
      this.node = node;

      // All three options start enabled.
      U3KB(true);
      O3KG(true);
      I3K8(true);
    }

    /// <inheritdoc/>
    public jxy3 Location
    {
      get { return wrappedHandler.Location; }
    }

    /// <inheritdoc/>
    public virtual void InitializeDrag(ex9E context)
    {
      ox6I canvasContext = Xx6i.hx62(context);
      groupingSupport = PxaH.TxaJ<H3Mb>(canvasContext);

      // Handlers are chained: the crop insets handler wraps the original, and the resize parent
      // handler wraps that one, so the resize handler is outermost.
      activeHandler = wrappedHandler;
      if (groupingSupport != null)
      {
        if (J3KR())
        {
          activeHandler = new H3Mb.s3Gf.E385(canvasContext, node, activeHandler);
        }
        if (t3Kj())
        {
          // Passing this lets the resize handler call back into the reparenting and fitting
          // members below.
          activeHandler = new H3Mb.s3Gf.O3Gn(canvasContext, node, activeHandler, this);
        }

        // Avoid creating undos when not necessary.
        undoSupport = PxaH.TxaJ<O3K4>(context);
        // Undo support is kept only when the graph reports it for this node, so i0O3 records
        // nothing otherwise.
        if (undoSupport != null && !undoSupport.Graph.BSo8(node))
        {
          undoSupport = null;
        }

        groupBoundsHighlight = this.A3KM() ? groupingSupport.f3MQ(node) : null;
        if (groupBoundsHighlight != null)
        {
          groupBoundsHighlight.j3L7(context);
        }
        // This begins grouping work for the node; CancelDrag and DragFinished end it with i3MO.
        groupingSupport.r3Mq(node);
      }
      else
      {
        undoSupport = null;
        groupBoundsHighlight = null;
      }

      // The chain is initialized last, after grouping support and the highlight are ready.
      activeHandler.InitializeDrag(context);
    }

    /// <inheritdoc/>
    public virtual void HandleMove(ex9E context, PointD originalLocation, PointD newLocation)
    {
      activeHandler.HandleMove(context, originalLocation, newLocation);

      // The highlight is refreshed after the chain has moved the node, so it shows the updated
      // bounds.
      if (groupBoundsHighlight != null)
      {
        groupBoundsHighlight.y3LU();
      }
    }

    /// <inheritdoc/>
    public virtual void CancelDrag(ex9E context, PointD originalLocation)
    {
      activeHandler.CancelDrag(context, originalLocation);

      if (groupBoundsHighlight != null)
      {
        // The false argument discards the highlighted bounds, while DragFinished passes true.
        groupingSupport.W3MC(groupBoundsHighlight, node, false);
        groupBoundsHighlight = null;
      }

      // Per-drag state is cleared so a later drag begins with fresh lookups.
      if (groupingSupport != null)
      {
        groupingSupport.i3MO(node);
        groupingSupport = null;
      }

      undoSupport = null;
    }

    /// <inheritdoc/>
    public virtual void DragFinished(ex9E context, PointD originalLocation, PointD newLocation)
    {
      activeHandler.DragFinished(context, originalLocation, newLocation);

      if (groupBoundsHighlight != null)
      {
        groupingSupport.W3MC(groupBoundsHighlight, node, true);
        groupBoundsHighlight = null;
      }

      if (groupingSupport != null)
      {
        groupingSupport.i3MO(node);
        groupingSupport = null;
      }

      undoSupport = null;
    }

    /// <summary>
    /// Called when the <paramref name="node"/>
    /// gets reparented. Records the change if undo support is available for the current drag.
    /// </summary>
    /// <param name="context">the current input mode context</param>
    /// <param name="node">the node to reparent</param>
    /// <param name="parent">
    /// the node's new parent, may be <see langword="null"/> if the node should be removed from its group
    /// </param>
    protected internal virtual void i0O3([Fxfb]ex9E context, [Fxfb]INode node, [CanBeNull]INode parent)
    {
      if (undoSupport != null)
      {
        undoSupport.p3K6(node, parent);
      }
    }

    /// <summary>
    /// Checks if the node is a descending node of some group node.
    /// </summary>
    internal bool g3KS(ex9E context, INode node)
    {
      // Returns false outside a drag or when no grouping support was found.
      return groupingSupport != null && groupingSupport.a(node, context);
    }

    /// <summary>
    /// Removes a child node from its parent
    /// </summary>
    /// <param name="child">node to remove from its parent</param>
    internal void r3K0(INode child)
    {
      // Outside a drag, or without grouping support, removing and fitting children does nothing.
      if (groupingSupport != null)
      {
        groupingSupport.l3M9(child);
      }
    }

    /// <summary>
    /// Updates the child node's geometry such that the node fits into its group node.
    /// </summary>
    internal void d3Ke(INode child)
    {
      if (groupingSupport != null)
      {
        groupingSupport.i(child);
      }
    }
  }
} // namespace
