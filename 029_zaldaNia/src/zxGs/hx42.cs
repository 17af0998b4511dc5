/*
 * Keeps the end segments of orthogonally routed edges axis-aligned while an owner with ports, a
 * single port or an edge end is dragged, by sliding the bend next to each affected port along one
 * axis. The static factories jx4p, bx4m and mx4s look up the fxOv editing service, gather the
 * affected ports and edges through CollectPorts and ex4A, and return null when nothing is left to
 * handle. Each port and edge pair becomes a BendHandler, built either at once through Yx4J or, in
 * deferred mode, when the editing service raises the event handled by OnDeferredUpdate. During the
 * drag, d forwards each move to the handlers, e cancels them and Fx4T commits them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Utils;

namespace zxGs;

/// <summary>
/// Acts as the drag context for the bend handlers, handing most queries on to the wrapped parent
/// context.
/// </summary>
internal sealed class hx42 : ex9E, rxOl, VxaX
{
  private readonly ex9E parentContext;
  private readonly fxOv orthogonalEditing;
  private readonly bool deferredMode;
  /// <summary>
  /// One handler per bend that must follow a port; each records the bend's location when it is
  /// created.
  /// </summary>
  private readonly List<BendHandler> bendHandlers = [];
  /// <summary>
  /// Ports queued by ex4A; OnDeferredUpdate drains the queue.
  /// </summary>
  private readonly List<PendingPort> pendingPorts = [];
  /// <summary>
  /// Undo callbacks returned by XxOT in non-deferred mode; e runs them after the handlers have
  /// cancelled.
  /// </summary>
  private List<Action> cancelActions = [];
  /// <summary>
  /// Stops CollectPorts from handling the same owner twice when ex4A recurses into an edge's own
  /// ports.
  /// </summary>
  private HashSet<Lx9w> visitedOwners = new ();

  private hx42([Fxfb] ex9E context, fxOv editing, ax7D anchor, bool atSource, txO9 edge)
  {
    this.parentContext = context;
    this.orthogonalEditing = editing;
    this.deferredMode = false;
    editing.Gx7E(anchor, anchor.a());
    this.AddBendHandler(anchor, atSource, edge);
  }

  /// <summary>
  /// With deferred true, handlers are not built here; they wait for the editing service's update
  /// event.
  /// </summary>
  private hx42([Fxfb] ex9E context, fxOv editing, bool deferred)
  {
    this.parentContext = context;
    this.orthogonalEditing = editing;
    this.deferredMode = deferred;
    if (!deferred)
      return;
    editing.ux79(new EventHandler<vx7n>(this.OnDeferredUpdate));
  }

  private void OnDeferredUpdate(object sender, EventArgs args)
  {
    // Unsubscribes first, so later update events do not process the ports again.
    this.orthogonalEditing.sx7Q(new EventHandler<vx7n>(this.OnDeferredUpdate));
    foreach (PendingPort pending in this.pendingPorts)
    {
      txO9[] edges = pending.Edges;
      SxO4 port = pending.Port;
      this.Yx4J(port, edges);
    }
    this.pendingPorts.Clear();
  }

  /// <summary>
  /// Tests both ends separately, so an edge that starts and ends at this port gets two handlers.
  /// </summary>
  internal void Yx4J(SxO4 port, txO9[] edges)
  {
    foreach (txO9 edge in edges)
    {
      if ((object) edge.SourcePort == (object) port.SxqH)
        this.AddBendHandler(port, true, edge);
      if ((object) edge.TargetPort == (object) port.SxqH)
        this.AddBendHandler(port, false, edge);
    }
  }

  /// <summary>
  /// Outside deferred mode, first builds an anchor chain for the edge: the array is Bends.Count + 2
  /// long, and the port anchor sits at index 0 for the source end or at the last index for the
  /// target end. For example, with 3 bends and a horizontal last segment at the target, chain[4] is
  /// the port anchor and chain[3] is a fixed Gx7u on the last bend, linked through ixqp.
  /// </summary>
  private void AddBendHandler(CxqI port, bool atSource, txO9 edge)
  {
    sxO6 handle = null;
    int segmentIndex = 0;
    WxLX bend = null;
    if (!this.deferredMode)
    {
      CxqI[] chain = null;
      // A bendless edge gets a two-slot chain holding only the port anchor, at the end being
      // moved.
      if (edge.Bends.Count == 0)
      {
        if (atSource)
          chain = new CxqI[] {new SxO4(edge.SourcePort, (Uxq4) 12), null};
        else
          chain = new CxqI[2]
          {
            null,
            new SxO4(edge.TargetPort, (Uxq4) 12)
          };
      }
      else if (atSource)
      {
        switch (this.orthogonalEditing.A0Z6(edge, 0))
        {
          case dx7Y.Horizontal:
            chain = new CxqI[edge.Bends.Count + 2];
            chain[0] = new SxO4(edge.SourcePort, (Uxq4) 12);
            chain[1] = new Gx7u(edge.Bends[0], Uxq4.Fixed)
            {
              ixqp = chain[0]
            };
            break;
          case dx7Y.Vertical:
            chain = new CxqI[edge.Bends.Count + 2];
            chain[0] = new SxO4(edge.SourcePort, (Uxq4) 12);
            chain[1] = new Gx7u(edge.Bends[0], Uxq4.Fixed)
            {
              pxqk = chain[0]
            };
            break;
        }
      }
      else
      {
        int count = edge.Bends.Count;
        switch (this.orthogonalEditing.A0Z6(edge, count))
        {
          case dx7Y.Horizontal:
            chain = new CxqI[edge.Bends.Count + 2];
            chain[count + 1] = new SxO4(edge.TargetPort, (Uxq4) 12);
            chain[count] = new Gx7u(Kx7z.rxUW<WxLX>(edge.Bends), Uxq4.Fixed)
            {
              ixqp = chain[count + 1]
            };
            break;
          case dx7Y.Vertical:
            chain = new CxqI[edge.Bends.Count + 2];
            chain[count + 1] = new SxO4(edge.TargetPort, (Uxq4) 12);
            chain[count] = new Gx7u(Kx7z.rxUW<WxLX>(edge.Bends), Uxq4.Fixed)
            {
              pxqk = chain[count + 1]
            };
            break;
        }
      }
      if (chain != null)
      {
        // XxOT may return null, in which case there is nothing to undo.
        Action action = this.orthogonalEditing.XxOT(this.parentContext, edge, chain);
        if (action != null)
          this.cancelActions.Add(action);
      }
    }
    // Only an edge with bends gets a handler; segment index 0 is the first segment and Bends.Count
    // is the last one.
    if (edge.Bends.Count > 0)
    {
      if (atSource)
      {
        bend = edge.Bends[0];
        handle = PxaH.TxaJ<sxO6>((object) bend);
        segmentIndex = 0;
      }
      else
      {
        bend = edge.Bends[edge.Bends.Count - 1];
        handle = PxaH.TxaJ<sxO6>((object) bend);
        segmentIndex = edge.Bends.Count;
      }
    }
    if (handle == null)
      return;
    Uxq4 constraint;
    CxqI anchor;
    // A horizontal segment pins the bend to the port's Y (constraint 2 keeps the bend's X), and a
    // vertical one pins its X (constraint 1). Any other orientation leaves the bend alone.
    switch (this.orthogonalEditing.A0Z6(edge, segmentIndex))
    {
      case dx7Y.Horizontal:
        constraint = (Uxq4) 2;
        anchor = this.orthogonalEditing.IxOu(bend, null, port);
        break;
      case dx7Y.Vertical:
        constraint = (Uxq4) 1;
        anchor = this.orthogonalEditing.IxOu(bend, port, null);
        break;
      default:
        return;
    }
    if (anchor == null)
      return;
    // In deferred mode the anchor is also handed to the parent's snap context, when that context
    // is a Tx9x.
    if (this.deferredMode && this.parentContext != null && (object) PxaH.TxaJ<NxC9>((object) this.parentContext) is Tx9x snapContext)
      snapContext.B0ys(anchor);
    this.gx4k(port, handle, constraint);
  }

  /// <summary>
  /// Initialize must run before the handler is used, because it starts the drag and captures the
  /// original location that Move, Cancel and Finish rely on.
  /// </summary>
  internal void gx4k(CxqI anchor, sxO6 handle, Uxq4 constraint)
  {
    BendHandler handler = new BendHandler(anchor, handle, constraint);
    handler.Initialize(this);
    this.bendHandlers.Add(handler);
  }

  [SpecialName]
  internal bool b()
  {
    // True when neither queued ports nor handlers exist; the factories then detach and return
    // null.
    return this.pendingPorts.Count == 0 && this.bendHandlers.Count == 0;
  }

  /// <summary>
  /// Always queues the port, then, for each edge end at this port whose adjacent segment has a
  /// handled orientation, adds that bend to the moved items and binds it to the port through IxOu.
  /// It then recurses into the edge's own ports using the port's constraint from txqm.
  /// </summary>
  public void ex4A([Fxfb] SxO4 port, [Fxfb] txO9[] edges)
  {
    Wx9c movedItems = PxaH.TxaJ<Wx9c>((object) this.parentContext);
    this.pendingPorts.Add(new PendingPort(port, edges));
    foreach (txO9 edge in edges)
    {
      if ((object) port.SxqH == (object) edge.SourcePort && edge.Bends.Count > 0)
      {
        dx7Y orientation = this.orthogonalEditing.A0Z6(edge, 0);
        if (orientation != (dx7Y) 3)
        {
          WxLX bend = edge.Bends[0];
          if (movedItems != null)
            movedItems.Add(bend);
          if (orientation == dx7Y.Horizontal)
            this.orthogonalEditing.IxOu(bend, null, port);
          else
            this.orthogonalEditing.IxOu(bend, port, null);
        }
      }
      if ((object) port.SxqH == (object) edge.TargetPort && edge.Bends.Count > 0)
      {
        dx7Y orientation = this.orthogonalEditing.A0Z6(edge, edge.Bends.Count);
        if (orientation != (dx7Y) 3)
        {
          WxLX bend = Kx7z.rxUW<WxLX>(edge.Bends);
          if (movedItems != null)
            movedItems.Add(bend);
          if (orientation == dx7Y.Horizontal)
            this.orthogonalEditing.IxOu(bend, null, port);
          else
            this.orthogonalEditing.IxOu(bend, port, null);
        }
      }
      if (edge.S0yk.Count > 0 && this.orthogonalEditing.A0Z6(edge, 0) != (dx7Y) 3)
      {
        this.CollectPorts(edge, port.txqm());
        if (this.orthogonalEditing.jx73())
          this.orthogonalEditing.Rx7c(edge);
      }
    }
  }

  object VxaX.Lookup(Type type)
  {
    // Returns null for these three service types, so code querying this context does not find
    // them; every other type comes from the parent.
    return type == typeof (NxC9) || type == typeof (Ex9P<WxLX>) || type == typeof (fxOv) ? null : this.parentContext.Lookup(type);
  }

  [SpecialName]
  public double j0yN() => this.parentContext.B0Zl;

  [SpecialName]
  public CanvasControl P0yI() => this.parentContext.Q0Zo;

  [SpecialName]
  public double a0yi() => this.parentContext.R0Zr;

  qx6N ex9E.C0yJ => this.parentContext.C0yJ;

  public void d()
  {
    foreach (BendHandler handler in this.bendHandlers)
      handler.Move(this);
  }

  public void e()
  {
    // Handlers restore their bends before the chain undo actions run.
    foreach (BendHandler handler in this.bendHandlers)
      handler.Cancel(this);
    if (this.cancelActions.Count > 0)
    {
      foreach (Action action in this.cancelActions)
        action();
      this.cancelActions.Clear();
    }
  }

  public void Fx4T()
  {
    foreach (BendHandler handler in this.bendHandlers)
      handler.Finish(this);
  }

  /// <summary>
  /// Needs editing enabled, an owner with ports, and an owner that the graph contains. A moveFreely
  /// drag uses constraint 3 (follow on both axes); otherwise 12 is used.
  /// </summary>
  internal static hx42 jx4p(ex9E context, Lx9w owner, bool moveFreely)
  {
    fxOv editing = PxaH.TxaJ<fxOv>((object) context);
    if (editing != null)
    {
      if (owner.S0yk.Count > 0 && editing.Enabled)
      {
        bool deferred = editing.jx73();
        ox6I graph = Xx6i.hx62(context);
        if (graph != null && graph.BSo8(owner))
        {
          hx42 result = new hx42(context, editing, deferred);
          result.CollectPorts(owner, moveFreely ? (Uxq4) 3 : (Uxq4) 12);
          // Nothing was collected, so the event subscription is dropped and the method falls
          // through to return null.
          if (result.b())
          {
            result.Detach();
          }
          else
          {
            if (deferred)
              editing.Rx7c(owner);
            return result;
          }
        }
      }
    }
    return null;
  }

  private void CollectPorts(Lx9w owner, Uxq4 constraint)
  {
    // HashSet.Add returns false for an owner already seen, which ends the recursion.
    if (!this.visitedOwners.Add(owner))
      return;
    bool deferred = this.orthogonalEditing.jx73();
    Wx9c movedItems = deferred ? PxaH.TxaJ<Wx9c>((object) this.parentContext) : null;
    ox6I graph = Xx6i.hx62(this.parentContext);
    HashSet<txO9> edgeSet = new HashSet<txO9>();
    foreach (YxZ2 port in owner.S0yk)
    {
      if (graph.D0lF(port, (Hxv2) 3).Count > 0)
      {
        edgeSet.Clear();
        foreach (txO9 edge in graph.D0lF(port, (Hxv2) 3))
        {
          // k0ZN picks the edges the editing service handles; a port with no such edge is skipped.
          if (this.orthogonalEditing.k0ZN(this.parentContext, edge))
            edgeSet.Add(edge);
        }
        if (edgeSet.Count > 0)
        {
          SxO4 portAnchor = new SxO4(port, constraint);
          if (deferred)
            this.orthogonalEditing.mx7W(portAnchor);
          movedItems?.Add(port);
          txO9[] array = edgeSet.ToArray<txO9>();
          this.ex4A(portAnchor, array);
          // Outside deferred mode the handlers are built now rather than from the queue.
          if (!this.deferredMode)
            this.Yx4J(portAnchor, array);
        }
      }
    }
  }

  private void Detach()
  {
    this.orthogonalEditing.sx7Q(new EventHandler<vx7n>(this.OnDeferredUpdate));
    this.visitedOwners.Clear();
  }

  internal static hx42 bx4m(
    [Fxfb] ex9E context,
    [Fxfb] jxy3 source,
    bool atSource,
    txO9 edge,
    bool moveFreely)
  {
    fxOv editing = PxaH.TxaJ<fxOv>((object) context);
    if (editing != null)
    {
      // Unlike jx4p, this factory and mx4s also require jx73 to be true.
      if (editing.jx73() && editing.Enabled)
      {
        Uxq4 constraint = moveFreely ? (Uxq4) 3 : (Uxq4) 12;
        ax7D anchor = new ax7D(edge, atSource, constraint, source);
        // The edge end itself becomes the anchor, and its adjacent bend is handled at once by the
        // constructor.
        hx42 result = new hx42(context, editing, anchor, atSource, edge);
        if (edge.S0yk.Count > 0)
          result.CollectPorts(edge, constraint);
        if (result.b())
        {
          result.Detach();
          return null;
        }
        return result;
      }
    }
    return null;
  }

  internal static hx42 mx4s([Fxfb] ex9E context, [Fxfb] YxZ2 port, bool moveFreely)
  {
    fxOv editing = PxaH.TxaJ<fxOv>((object) context);
    if (editing != null)
    {
      if (editing.jx73() && editing.Enabled)
      {
        ox6I graph = Xx6i.hx62(context);
        if (graph != null && graph.BSo8(port))
        {
          IListEnumerable<txO9> edges = graph.D0lF(port, (Hxv2) 3);
          return hx42.CreateForEdges(context, editing, port, edges, moveFreely);
        }
      }
    }
    return null;
  }

  private static hx42 CreateForEdges(ex9E context, fxOv editing, YxZ2 port, IListEnumerable<txO9> edges, bool moveFreely)
  {
    if (edges.Count > 0)
    {
      HashSet<txO9> edgeSet = new HashSet<txO9>();
      // Always deferred, so handlers are built only when the editing service signals an update.
      hx42 result = new hx42(context, editing, true);
      edgeSet.Clear();
      foreach (txO9 edge in edges)
      {
        if (editing.k0ZN(context, edge))
          edgeSet.Add(edge);
      }
      if (edgeSet.Count > 0)
      {
        Uxq4 constraint = moveFreely ? (Uxq4) 3 : (Uxq4) 12;
        SxO4 portAnchor = new SxO4(port, constraint);
        editing.mx7W(portAnchor);
        result.ex4A(portAnchor, edgeSet.ToArray<txO9>());
      }
      if (result.b())
      {
        result.Detach();
        return null;
      }
      return result;
    }
    return null;
  }

  private sealed class PendingPort
  {
    internal readonly SxO4 Port;
    internal readonly txO9[] Edges;

    public PendingPort(SxO4 port, txO9[] edges)
    {
      this.Port = port;
      this.Edges = edges;
    }
  }

  private sealed class BendHandler
  {
    private readonly CxqI anchor;
    private readonly sxO6 handle;
    private readonly Uxq4 constraint;
    private PointD originalLocation;

    public BendHandler(CxqI anchor, sxO6 handle, Uxq4 constraint)
    {
      this.anchor = anchor;
      this.handle = handle;
      this.constraint = constraint;
    }

    public void Initialize(ex9E context)
    {
      this.handle.InitializeDrag(context);
      this.originalLocation = cxou.Ux5E(this.handle.Location);
    }

    public void Move(ex9E context) => this.handle.HandleMove(context, this.originalLocation, this.GetNewLocation());

    /// <summary>
    /// Constraint 1 takes X from the anchor and keeps the bend's Y, constraint 2 takes Y and keeps
    /// X, and constraint 3 takes both. Any other value returns the bend's current location, so it
    /// does not move.
    /// </summary>
    private PointD GetNewLocation()
    {
      PointD location = cxou.Ux5E(this.anchor.u0Zd);
      switch (this.constraint)
      {
        case (Uxq4) 1:
          location = new PointD(location.X, this.handle.Location.Y);
          break;
        case (Uxq4) 2:
          location = new PointD(this.handle.Location.X, location.Y);
          break;
        case (Uxq4) 3:
          break;
        default:
          location = cxou.Ux5E(this.handle.Location);
          break;
      }
      return location;
    }

    public void Cancel(ex9E context) => this.handle.CancelDrag(context, this.originalLocation);

    public void Finish(ex9E context) => this.handle.DragFinished(context, this.originalLocation, this.GetNewLocation());
  }
}
