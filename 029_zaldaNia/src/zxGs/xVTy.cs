/*
 * Presents a filtered view of another graph: nodes pass only when nodePredicate accepts them, and
 * ports, edges and labels pass only when their owners are in the view and the predicates still
 * hold. Four lxz2 sets hold the current members and are re-evaluated through UVTQ and kVTq, which
 * add or remove dependent items in cascade. The handlers registered in J0CS react to changes in
 * the master graph and pass each one on only for items in the view. Parent queries skip hidden
 * nodes by walking up to the nearest visible ancestor. ChildList and FilteredList give lazy child
 * and edge lists, and modificationCount lets child enumerators detect changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Utils;

namespace zxGs
{
  /// <summary>
  /// Filtered <see cref="T:zaldaNia.Graph.IGraph" /> implementation for <see cref="T:zaldaNia.Graph.IGraph" /> instances.
  /// </summary>
  public sealed class xVTy: d3Wv
  {
    /// <summary>
    /// Decides which master nodes are in the view; it is required and is evaluated again on every
    /// UVTQ call.
    /// </summary>
    private readonly Predicate<zaldaNia.Graph.INode> nodePredicate;
    /// <summary>
    /// Decides which edges may be shown; the constructor replaces null with a predicate that
    /// accepts every edge, so it is never null.
    /// </summary>
    private readonly Predicate<txO9> edgePredicate;
    /// <summary>
    /// The four lxz2 sets hold the current members of the view, each built over the matching base
    /// list with an Accepts predicate; Dispose sets them to null.
    /// </summary>
    private lxz2<zaldaNia.Graph.INode> nodes;
    private lxz2<txO9> edges;
    private lxz2<YxZ2> ports;
    private lxz2<sxyv> labels;
    /// <summary>
    /// Becomes true once the master graph shows any grouping, and after that is only recomputed by
    /// V0Cg; while false, X0jD returns null and z0jh is false for every real node.
    /// </summary>
    private bool groupingActive;
    /// <summary>
    /// Raised by node-level changes and by graph replacement; a ChildList enumerator records it
    /// when created and throws on MoveNext if it has changed.
    /// </summary>
    private int modificationCount;
    /// <summary>
    /// Filled only while HideNode raises parent events for a hidden node's children, so X0jD can
    /// answer with the parent they are moving to; it is cleared in a finally block.
    /// </summary>
    private readonly Dictionary<zaldaNia.Graph.INode, zaldaNia.Graph.INode> pendingParents = new Dictionary<zaldaNia.Graph.INode, zaldaNia.Graph.INode>();

    /// <summary>
    /// Gives read access to groupingActive.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool jVpx() => this.groupingActive;

    [Fxfb]
    public Predicate<zaldaNia.Graph.INode> TVpg => this.nodePredicate;

    [Fxfb]
    public Predicate<txO9> PVp0 => this.edgePredicate;

    /// <summary>
    /// Rejects a null graph or nodePredicate, then builds the member sets over the base lists. The
    /// predicates depend on each other: AcceptsPort reads nodes or edges, AcceptsEdge reads ports,
    /// and AcceptsLabel reads nodes, edges or ports.
    /// </summary>
    public xVTy([Fxfb] ox6I graph, [Fxfb] Predicate<zaldaNia.Graph.INode> nodePredicate, [CanBeNull] Predicate<txO9> edgePredicate = null)
      : base(graph)
    {
      if (graph == null)
        throw new ArgumentNullException(nameof (graph));
      if (nodePredicate == null)
        throw new ArgumentNullException(nameof (nodePredicate));
      this.nodePredicate = nodePredicate;
      this.edgePredicate = edgePredicate ?? (Predicate<txO9>) (edge => true);
      this.nodes = new lxz2<zaldaNia.Graph.INode>(base.j0l1(), new Predicate<zaldaNia.Graph.INode>(this.AcceptsNode));
      this.ports = new lxz2<YxZ2>(base.H0yA(), new Predicate<YxZ2>(this.AcceptsPort));
      this.edges = new lxz2<txO9>(base.USoA(), new Predicate<txO9>(this.AcceptsEdge));
      this.labels = new lxz2<sxyv>(base.Labels, new Predicate<sxyv>(this.AcceptsLabel));
    }

    /// <summary>
    /// Subscribes one handler to each master event; d0CM removes the same handlers, so any handler
    /// added here must also be removed there.
    /// </summary>
    protected override void J0CS(ox6I graph)
    {
      graph.k0lz(new EventHandler<vxXj<zaldaNia.Graph.INode>>(this.OnMasterNodeCreated));
      graph.r0r3(new EventHandler<Q3SW>(this.OnMasterNodeRemoved));
      graph.J0rS(new EventHandler<GxXf<zaldaNia.Graph.INode, Fxkm>>(this.OnMasterNodeStyleChanged));
      graph.H0rM(new R3S3(this.OnMasterNodeLayoutChanged));
      graph.U0rR(new EventHandler<GxXf<zaldaNia.Graph.INode, object>>(this.OnMasterNodeTagChanged));
      graph.P0ow(new EventHandler<vxXj<YxZ2>>(this.OnMasterPortAdded));
      graph.z0oV(new EventHandler<T3Sl>(this.OnMasterPortRemoved));
      graph.b0o0(new EventHandler<GxXf<YxZ2, uxZs>>(this.OnMasterPortStyleChanged));
      graph.m0oB(new EventHandler<GxXf<YxZ2, fxZm>>(this.OnMasterPortLocationParameterChanged));
      graph.A0oG(new EventHandler<GxXf<YxZ2, object>>(this.OnMasterPortTagChanged));
      graph.W0rj(new EventHandler<vxXj<txO9>>(this.OnMasterEdgeCreated));
      graph.x0rf(new EventHandler<c3SV>(this.OnMasterEdgeRemoved));
      graph.z0rr(new EventHandler<c3SV>(this.OnMasterEdgePortsChanged));
      graph.R0ry(new EventHandler<GxXf<txO9, ExDs>>(this.OnMasterEdgeStyleChanged));
      graph.h0r4(new EventHandler<GxXf<txO9, object>>(this.OnMasterEdgeTagChanged));
      graph.K0rJ(new EventHandler<vxXj<sxyv>>(this.OnMasterLabelAdded));
      graph.H0rA(new EventHandler<ExXQ>(this.OnMasterLabelRemoved));
      graph.P0rX(new EventHandler<GxXf<sxyv, WxZ6>>(this.OnMasterLabelStyleChanged));
      graph.v0rh(new EventHandler<GxXf<sxyv, string>>(this.OnMasterLabelTextChanged));
      graph.p0ru(new EventHandler<GxXf<sxyv, Tx8L>>(this.OnMasterLabelParameterChanged));
      graph.I0rs(new EventHandler<GxXf<sxyv, zaldaNia.Geometry.SizeD>>(this.OnMasterLabelPreferredSizeChanged));
      graph.z0oP(new EventHandler<GxXf<sxyv, object>>(this.OnMasterLabelTagChanged));
      graph.a0rC(new EventHandler<vxXj<WxLX>>(this.OnMasterBendAdded));
      graph.I0r7(new EventHandler<m3Sa>(this.OnMasterBendRemoved));
      graph.R0rI(new C3SZ(this.OnMasterBendLocationChanged));
      graph.f0rv(new EventHandler<GxXf<WxLX, object>>(this.OnMasterBendTagChanged));
      graph.i0rE(new EventHandler<EventArgs>(this.OnMasterDisplaysInvalidated));
      graph.G0oq(new EventHandler<Q3SW>(this.OnMasterParentChanged));
      graph.b0oU(new EventHandler<Q3SW>(this.OnMasterIsGroupNodeChanged));
    }

    /// <summary>
    /// Removes every handler that J0CS added, one for one.
    /// </summary>
    protected override void d0CM(ox6I graph)
    {
      graph.f0rW(new EventHandler<vxXj<zaldaNia.Graph.INode>>(this.OnMasterNodeCreated));
      graph.d0rV(new EventHandler<Q3SW>(this.OnMasterNodeRemoved));
      graph.H0r0(new EventHandler<GxXf<zaldaNia.Graph.INode, Fxkm>>(this.OnMasterNodeStyleChanged));
      graph.r0rB(new R3S3(this.OnMasterNodeLayoutChanged));
      graph.A0rG(new EventHandler<GxXf<zaldaNia.Graph.INode, object>>(this.OnMasterNodeTagChanged));
      graph.u0ox(new EventHandler<vxXj<YxZ2>>(this.OnMasterPortAdded));
      graph.D0og(new EventHandler<T3Sl>(this.OnMasterPortRemoved));
      graph.p0oe(new EventHandler<GxXf<YxZ2, uxZs>>(this.OnMasterPortStyleChanged));
      graph.p0ob(new EventHandler<GxXf<YxZ2, fxZm>>(this.OnMasterPortLocationParameterChanged));
      graph.b0oK(new EventHandler<GxXf<YxZ2, object>>(this.OnMasterPortTagChanged));
      graph.A0r8(new EventHandler<vxXj<txO9>>(this.OnMasterEdgeCreated));
      graph.y0rd(new EventHandler<c3SV>(this.OnMasterEdgeRemoved));
      graph.K0ro(new EventHandler<c3SV>(this.OnMasterEdgePortsChanged));
      graph.d0rZ(new EventHandler<GxXf<txO9, ExDs>>(this.OnMasterEdgeStyleChanged));
      graph.R0r9(new EventHandler<GxXf<txO9, object>>(this.OnMasterEdgeTagChanged));
      graph.r0r1(new EventHandler<vxXj<sxyv>>(this.OnMasterLabelAdded));
      graph.D0rT(new EventHandler<ExXQ>(this.OnMasterLabelRemoved));
      graph.G0rD(new EventHandler<GxXf<sxyv, WxZ6>>(this.OnMasterLabelStyleChanged));
      graph.B0rY(new EventHandler<GxXf<sxyv, string>>(this.OnMasterLabelTextChanged));
      graph.D0rz(new EventHandler<GxXf<sxyv, Tx8L>>(this.OnMasterLabelParameterChanged));
      graph.j0rn(new EventHandler<GxXf<sxyv, zaldaNia.Geometry.SizeD>>(this.OnMasterLabelPreferredSizeChanged));
      graph.F0oE(new EventHandler<GxXf<sxyv, object>>(this.OnMasterLabelTagChanged));
      graph.C0rq(new EventHandler<vxXj<WxLX>>(this.OnMasterBendAdded));
      graph.z0rU(new EventHandler<m3Sa>(this.OnMasterBendRemoved));
      graph.H0ri(new C3SZ(this.OnMasterBendLocationChanged));
      graph.o0r2(new EventHandler<GxXf<WxLX, object>>(this.OnMasterBendTagChanged));
      graph.y0rc(new EventHandler<EventArgs>(this.OnMasterDisplaysInvalidated));
      graph.m0oO(new EventHandler<Q3SW>(this.OnMasterParentChanged));
      graph.g0oN(new EventHandler<Q3SW>(this.OnMasterIsGroupNodeChanged));
    }

    /// <summary>
    /// A group-status change means grouping is in use, so the flag is set before the visibility
    /// check. The event is passed on only for visible nodes, with its parent replaced by the
    /// nearest visible ancestor.
    /// </summary>
    private void OnMasterIsGroupNodeChanged(object sender, Q3SW args)
    {
      this.groupingActive = true;
      if (!this.BSo8(args.Item))
        return;
      this.e0CG(new Q3SW(args.Item, this.FindVisibleAncestor(args.Parent), args.u3SE()));
    }

    /// <summary>
    /// Resolves args.Parent and the parent t3PM reports now to their nearest visible ancestors and
    /// does nothing when both match. For example, moving a node between two hidden groups under the
    /// same visible group raises nothing.
    /// </summary>
    private void OnMasterParentChanged(object sender, Q3SW args)
    {
      this.groupingActive = true;
      zaldaNia.Graph.INode newParent = this.FindVisibleAncestor(args.Parent);
      zaldaNia.Graph.INode node = args.Item;
      zaldaNia.Graph.INode parentNode = this.FindVisibleAncestor(this.t3PM.X0jD(node));
      if (newParent != parentNode)
      {
        // A visible node gets one event. For a hidden node, each nearest visible descendant gets
        // the event, because its visible ancestor may have changed.
        if (this.BSo8(node))
        {
          this.RaiseParentChanged(node, newParent);
          return;
        }
        foreach (zaldaNia.Graph.INode descendant in (IEnumerable<zaldaNia.Graph.INode>) this.CollectVisibleDescendants(node))
          this.RaiseParentChanged(descendant, newParent);
      }
    }

    private void OnMasterDisplaysInvalidated(object sender, EventArgs args) => this.J0Q9(args);

    /// <summary>
    /// Removal bumps modificationCount before the set changes, so ChildList enumerators that are
    /// open throw on their next step.
    /// </summary>
    private void OnMasterNodeRemoved(object sender, Q3SW args)
    {
      if (!this.nodes.d(args.Item))
        return;
      ++this.modificationCount;
      this.nodes.hxzJ(args.Item);
      this.e0Qz(args);
    }

    /// <summary>
    /// Grouping is switched on permanently once t3PM reports the new node as a group node or gives
    /// it a non-null parent. This happens before the predicate check, so hidden nodes also count.
    /// </summary>
    private void OnMasterNodeCreated(object sender, vxXj<zaldaNia.Graph.INode> args)
    {
      zaldaNia.Graph.INode node = args.Item;
      if (!this.groupingActive)
      {
        if (!this.t3PM.z0jh(node))
        {
          if (this.t3PM.X0jD(node) != null)
            this.groupingActive = true;
        }
        else
          this.groupingActive = true;
      }
      if (!this.AcceptsNode(node))
        return;
      ++this.modificationCount;
      this.nodes.rxzH(node);
      this.P0CP(args);
    }

    /// <summary>
    /// Wraps the master's edges at the port in a FilteredList that keeps only edges in the view.
    /// Its first Count or index access stores a snapshot, and later enumeration reuses that
    /// snapshot.
    /// </summary>
    public override IListEnumerable<txO9> D0lF(YxZ2 port, Hxv2 types = Hxv2.All)
    {
      return (IListEnumerable<txO9>) new xVTy.FilteredList<txO9>(this.t3PM.D0lF(port, types), new Predicate<txO9>(this.ContainsEdge));
    }

    /// <summary>
    /// Used as the filter for the D0lF results, so they contain exactly the edges now in the edges
    /// set.
    /// </summary>
    private bool ContainsEdge(txO9 edge) => this.edges.d(edge);

    /// <summary>
    /// Same filtering as the port overload, over the edges t3PM reports for the owner.
    /// </summary>
    public override IListEnumerable<txO9> D0lF(
      Lx9w owner,
      Hxv2 types = Hxv2.All)
    {
      return (IListEnumerable<txO9>) new xVTy.FilteredList<txO9>(this.t3PM.D0lF(owner, types), new Predicate<txO9>(this.ContainsEdge));
    }

    /// <summary>
    /// Recomputes the grouping flag for the new graph; a null graph turns it off. The count is
    /// bumped so enumerators that are open become invalid.
    /// </summary>
    protected override void V0Cg(ox6I oldGraph, ox6I newGraph)
    {
      this.groupingActive = newGraph != null && zxzq.yxzO(newGraph).CxzK();
      ++this.modificationCount;
      base.V0Cg(oldGraph, newGraph);
    }

    /// <summary>
    /// Bumps modificationCount and passes a parent event whose group flag comes from t3PM. Callers
    /// pass the visible parent the node had before, while X0jD already gives the new one.
    /// </summary>
    private void RaiseParentChanged(zaldaNia.Graph.INode node, zaldaNia.Graph.INode parent)
    {
      ++this.modificationCount;
      this.U0CK(new Q3SW(node, parent, this.t3PM.z0jh(node)));
    }

    /// <summary>
    /// Events that name a hidden parent are rewritten to name its nearest visible ancestor, so
    /// listeners never see a node outside the view as a parent.
    /// </summary>
    protected override void e0Qz(Q3SW args)
    {
      if (args.Parent != null && !this.nodes.d(args.Parent))
        args = new Q3SW(args.Item, this.FindVisibleAncestor(args.Parent), args.u3SE());
      base.e0Qz(args);
    }

    /// <summary>
    /// Drops the member sets only while t3PM is still set, then lets the base class finish
    /// disposal.
    /// </summary>
    public override void Dispose()
    {
      if (this.t3PM != null)
      {
        this.nodes = (lxz2<zaldaNia.Graph.INode>) null;
        this.edges = (lxz2<txO9>) null;
        this.ports = (lxz2<YxZ2>) null;
        this.labels = (lxz2<sxyv>) null;
      }
      base.Dispose();
    }

    /// <summary>
    /// Re-evaluates one node against nodePredicate and does nothing if its membership already
    /// matches. On show, the node is added first and then its ports and labels, because AcceptsPort
    /// and AcceptsLabel require the owner in the set. On hide, these are removed in reverse order
    /// before HideNode removes the node.
    /// </summary>
    public void UVTQ([Fxfb] zaldaNia.Graph.INode node)
    {
      bool flag = this.AcceptsNode(node);
      if (flag == this.nodes.d(node))
        return;
      if (flag)
      {
        // ShowNode also pulls in the edges at the node that the edge predicate accepts.
        this.ShowNode(node);
        foreach (YxZ2 port in (IEnumerable<YxZ2>) node.S0yk)
        {
          this.ports.rxzH(port);
          this.u0QG(new vxXj<YxZ2>(port));
          // Edges at the newly added port are re-evaluated, since AcceptsEdge needs both end ports
          // in the ports set.
          foreach (txO9 edge in (IEnumerable<txO9>) this.t3PM.D0lF(port, Hxv2.All))
            this.kVTq(edge);
          foreach (sxyv label in (IEnumerable<sxyv>) port.Labels)
          {
            this.labels.rxzH(label);
            this.T05W(new vxXj<sxyv>(label));
          }
        }
        foreach (sxyv label in (IEnumerable<sxyv>) node.Labels)
        {
          this.labels.rxzH(label);
          this.T05W(new vxXj<sxyv>(label));
        }
      }
      else
      {
        foreach (YxZ2 port in (IEnumerable<YxZ2>) node.S0yk)
        {
          // Edges at the port are re-evaluated while the node and its ports are still members.
          foreach (txO9 edge in (IEnumerable<txO9>) this.t3PM.D0lF(port, Hxv2.All))
            this.kVTq(edge);
          foreach (sxyv label in (IEnumerable<sxyv>) port.Labels)
          {
            this.labels.hxzJ(label);
            this.q05E(new ExXQ(label, port));
          }
          this.ports.hxzJ(port);
          this.C0QK(new T3Sl(port, node));
        }
        foreach (sxyv label in (IEnumerable<sxyv>) node.Labels)
        {
          this.labels.hxzJ(label);
          this.q05E(new ExXQ(label, node));
        }
        this.HideNode(node);
      }
      // Called at the end of every call, including nested and recursive ones.
      this.M0rw();
    }

    /// <summary>
    /// Goes over the base node list rather than the view, so hidden nodes can come back and visible
    /// nodes can drop out.
    /// </summary>
    public void dVTC()
    {
      foreach (zaldaNia.Graph.INode node in (IEnumerable<zaldaNia.Graph.INode>) base.j0l1())
        this.UVTQ(node);
    }

    /// <summary>
    /// Re-evaluates one edge and returns at once when its membership already matches. Every call
    /// that goes further flips one edge, so the recursion through ports on edges always ends. On
    /// add, the edge is announced before its ports, bends and labels; on removal, those parts are
    /// reported before the edge.
    /// </summary>
    public void kVTq([Fxfb] txO9 edge)
    {
      bool flag = this.AcceptsEdge(edge);
      if (flag == this.edges.d(edge))
        return;
      if (flag)
      {
        this.edges.rxzH(edge);
        this.P0CE(new c3SV(edge, null, null, null, null));
        // These are the ports that sit on the edge itself, and edges attached to them may become
        // acceptable now that the port is in the view.
        foreach (YxZ2 port in (IEnumerable<YxZ2>) edge.S0yk)
        {
          this.ports.rxzH(port);
          this.u0QG(new vxXj<YxZ2>(port));
          foreach (txO9 other in (IEnumerable<txO9>) this.t3PM.D0lF(port, Hxv2.All))
            this.kVTq(other);
          foreach (sxyv label in (IEnumerable<sxyv>) port.Labels)
          {
            this.labels.rxzH(label);
            this.T05W(new vxXj<sxyv>(label));
          }
        }
        foreach (WxLX bend in (IEnumerable<WxLX>) edge.Bends)
          this.X0QM(new vxXj<WxLX>(bend));
        foreach (sxyv label in (IEnumerable<sxyv>) edge.Labels)
        {
          this.labels.rxzH(label);
          this.T05W(new vxXj<sxyv>(label));
        }
      }
      else
      {
        // The ports on the edge are taken out first, and edges attached to them are re-evaluated
        // while the port is still a member.
        foreach (YxZ2 port in (IEnumerable<YxZ2>) edge.S0yk)
        {
          foreach (txO9 other in (IEnumerable<txO9>) this.t3PM.D0lF(port, Hxv2.All))
            this.kVTq(other);
          foreach (sxyv label in (IEnumerable<sxyv>) port.Labels)
          {
            this.labels.hxzJ(label);
            this.q05E(new ExXQ(label, port));
          }
          this.ports.hxzJ(port);
          this.C0QK(new T3Sl(port, edge));
        }
        foreach (sxyv label in (IEnumerable<sxyv>) edge.Labels)
        {
          this.labels.hxzJ(label);
          this.q05E(new ExXQ(label, edge));
        }
        // Bends are reported in order, each at index 0, because every earlier bend has already
        // been reported as removed.
        foreach (WxLX bend in (IEnumerable<WxLX>) edge.Bends)
          this.i0Qb(new m3Sa(bend, edge, 0));
        // The edge leaves the set only after its parts are reported, so handlers for those parts
        // still find the owning edge in the view.
        this.edges.hxzJ(edge);
        this.g0CW(new c3SV(edge, null, null, null, null));
      }
      this.M0rw();
    }

    /// <summary>
    /// Re-evaluates every edge of the base list, including edges not in the view now.
    /// </summary>
    public void wVTO()
    {
      foreach (txO9 edge in (IEnumerable<txO9>) base.USoA())
        this.kVTq(edge);
    }

    /// <summary>
    /// Removes a node from the view. When grouping is on, it first records the node's visible
    /// parent and a copy of its visible children, because both are worked out from the node being
    /// visible.
    /// </summary>
    private void HideNode(zaldaNia.Graph.INode node)
    {
      Q3SW args;
      List<zaldaNia.Graph.INode> children;
      zaldaNia.Graph.INode parent;
      if (this.groupingActive)
      {
        parent = this.X0jD(node);
        args = new Q3SW(node, this.FindVisibleAncestor(parent), this.t3PM.z0jh(node));
        xVTy.ChildList childList = new xVTy.ChildList(this, node);
        children = new List<zaldaNia.Graph.INode>(childList.Count);
        children.AddRange((IEnumerable<zaldaNia.Graph.INode>) childList);
      }
      else
      {
        args = new Q3SW(node, (zaldaNia.Graph.INode) null, false);
        children = (List<zaldaNia.Graph.INode>) null;
        parent = (zaldaNia.Graph.INode) null;
      }
      ++this.modificationCount;
      // Each child is moved to the hidden node's parent. During its event, pendingParents makes
      // X0jD return that parent, while the hidden node is passed as the earlier parent. The
      // finally block clears the map even when a handler throws.
      if (this.groupingActive)
      {
        try
        {
          foreach (zaldaNia.Graph.INode child in children)
          {
            this.pendingParents.Add(child, parent);
            this.RaiseParentChanged(child, node);
          }
        }
        finally
        {
          this.pendingParents.Clear();
        }
      }
      // The outgoing edges are copied before the node leaves the set, because D0lF keeps only
      // edges in the view and the re-evaluation below changes that set.
      IEnumerable<txO9> adjacentEdges = Xx6i.XxvV(this, node) > 0
        ? (IEnumerable<txO9>) new List<txO9>((IEnumerable<txO9>) this.D0lF((Lx9w) node, Hxv2.Outgoing))
        : xxDX<txO9>.YxDD;
      this.nodes.hxzJ(node);
      foreach (txO9 edge in adjacentEdges)
        this.kVTq(edge);
      // The removal event carries the node's visible parent, which was captured before any
      // changes.
      this.e0Qz(args);
    }

    /// <summary>
    /// Adds the node and announces it before moving any children, so handlers can find it as the
    /// new parent. Its nearest visible descendants are then reported as moved from the node's own
    /// visible ancestor to it.
    /// </summary>
    private void ShowNode(zaldaNia.Graph.INode node)
    {
      ++this.modificationCount;
      this.nodes.rxzH(node);
      this.P0CP(new vxXj<zaldaNia.Graph.INode>(node));
      if (this.groupingActive && this.t3PM.z0jh(node))
      {
        zaldaNia.Graph.INode masterParent = this.t3PM.X0jD(node);
        zaldaNia.Graph.INode visibleParent = this.FindVisibleAncestor(masterParent);
        foreach (zaldaNia.Graph.INode child in new List<zaldaNia.Graph.INode>((IEnumerable<zaldaNia.Graph.INode>) new xVTy.ChildList(this, node)))
          this.RaiseParentChanged(child, visibleParent);
      }
      // Only edges that pass the edge predicate are re-evaluated; kVTq still checks that both end
      // ports are in the view.
      foreach (txO9 edge in (IEnumerable<txO9>) this.t3PM.D0lF((Lx9w) node, Hxv2.All))
      {
        if (this.edgePredicate(edge))
          this.kVTq(edge);
      }
    }

    /// <summary>
    /// A port change can make an edge fit or stop fitting the view. Then kVTq toggles it; otherwise
    /// the change is passed on only for edges in the view.
    /// </summary>
    private void OnMasterEdgePortsChanged(object sender, c3SV args)
    {
      bool accepted = this.AcceptsEdge(args.Item);
      bool contained = this.edges.d(args.Item);
      if (accepted != contained)
        this.kVTq(args.Item);
      else if (contained)
        this.j0Qw(args);
    }

    private void OnMasterEdgeStyleChanged(object sender, GxXf<txO9, ExDs> args)
    {
      if (!this.edges.d(args.Item))
        return;
      this.S0Qc(args);
    }

    private void OnMasterEdgeTagChanged(object sender, GxXf<txO9, object> args)
    {
      if (!this.edges.d(args.Item))
        return;
      this.d0Qx(args);
    }

    private void OnMasterEdgeRemoved(object sender, c3SV args)
    {
      if (!this.edges.d(args.Item))
        return;
      this.edges.hxzJ(args.Item);
      this.g0CW(args);
    }

    /// <summary>
    /// New edges pass through AcceptsEdge, so an edge whose end ports are hidden stays out until a
    /// later kVTq call.
    /// </summary>
    private void OnMasterEdgeCreated(object sender, vxXj<txO9> args)
    {
      if (!this.AcceptsEdge(args.Item))
        return;
      this.edges.rxzH(args.Item);
      this.P0CE(args);
    }

    private void OnMasterLabelRemoved(object sender, ExXQ args)
    {
      if (!this.labels.d(args.Item))
        return;
      this.labels.hxzJ(args.Item);
      this.q05E(args);
    }

    /// <summary>
    /// Labels and ports added in the master graph follow their owner's visibility through BSo8,
    /// without a separate predicate.
    /// </summary>
    private void OnMasterLabelAdded(object sender, vxXj<sxyv> args)
    {
      if (!this.BSo8(args.Item.Owner))
        return;
      this.labels.rxzH(args.Item);
      this.T05W(args);
    }

    /// <summary>
    /// Bend events are passed on only when the owning edge is in the edges set.
    /// </summary>
    private void OnMasterBendRemoved(object sender, m3Sa args)
    {
      if (!this.edges.d(args.Owner))
        return;
      this.i0Qb(args);
    }

    private void OnMasterBendAdded(object sender, vxXj<WxLX> args)
    {
      if (!this.edges.d(args.Item.Owner))
        return;
      this.X0QM(args);
    }

    private void OnMasterPortRemoved(object sender, T3Sl args)
    {
      if (!this.ports.d(args.Item))
        return;
      this.ports.hxzJ(args.Item);
      this.C0QK(args);
    }

    private void OnMasterPortAdded(object sender, vxXj<YxZ2> args)
    {
      if (!this.BSo8(args.Item.Owner))
        return;
      this.ports.rxzH(args.Item);
      this.u0QG(args);
    }

    private void OnMasterBendTagChanged(object sender, GxXf<WxLX, object> args)
    {
      if (!this.edges.d(args.Item.Owner))
        return;
      this.R09h(args);
    }

    private void OnMasterBendLocationChanged(object sender, WxLX bend, PointD oldLocation)
    {
      if (!this.edges.d(bend.Owner))
        return;
      this.k09F(bend, oldLocation);
    }

    private void OnMasterLabelTagChanged(object sender, GxXf<sxyv, object> args)
    {
      if (!this.labels.d(args.Item))
        return;
      this.I0QW(args);
    }

    private void OnMasterLabelPreferredSizeChanged(object sender, GxXf<sxyv, zaldaNia.Geometry.SizeD> args)
    {
      if (!this.labels.d(args.Item))
        return;
      this.K09t(args);
    }

    private void OnMasterLabelParameterChanged(object sender, GxXf<sxyv, Tx8L> args)
    {
      if (!this.labels.d(args.Item))
        return;
      this.u09z(args);
    }

    private void OnMasterLabelTextChanged(object sender, GxXf<sxyv, string> args)
    {
      if (!this.labels.d(args.Item))
        return;
      this.E09u(args);
    }

    private void OnMasterLabelStyleChanged(object sender, GxXf<sxyv, WxZ6> args)
    {
      if (!this.labels.d(args.Item))
        return;
      this.x09Y(args);
    }

    private void OnMasterPortTagChanged(object sender, GxXf<YxZ2, object> args)
    {
      if (!this.ports.d(args.Item))
        return;
      this.h0Q0(args);
    }

    private void OnMasterPortLocationParameterChanged(object sender, GxXf<YxZ2, fxZm> args)
    {
      if (!this.ports.d(args.Item))
        return;
      this.s0Qg(args);
    }

    private void OnMasterPortStyleChanged(object sender, GxXf<YxZ2, uxZs> args)
    {
      if (!this.ports.d(args.Item))
        return;
      this.a0QS(args);
    }

    private void OnMasterNodeTagChanged(object sender, GxXf<zaldaNia.Graph.INode, object> args)
    {
      if (!this.nodes.d(args.Item))
        return;
      this.s09n(args);
    }

    private void OnMasterNodeLayoutChanged(object sender, zaldaNia.Graph.INode node, RectD oldLayout)
    {
      if (!this.nodes.d(node))
        return;
      this.A09s(node, oldLayout);
    }

    private void OnMasterNodeStyleChanged(object sender, GxXf<zaldaNia.Graph.INode, Fxkm> args)
    {
      if (!this.nodes.d(args.Item))
        return;
      this.u09m(args);
    }

    /// <summary>
    /// Used as the lxz2 predicate for nodes and as the test in UVTQ.
    /// </summary>
    private bool AcceptsNode(zaldaNia.Graph.INode node) => this.nodePredicate(node);

    /// <summary>
    /// A label passes when its owner is a member and still passes its predicate; an owner that is
    /// neither a node nor an edge is handled as a port.
    /// </summary>
    private bool AcceptsLabel(sxyv label)
    {
      if (label.Owner is zaldaNia.Graph.INode)
        return this.nodes.d((zaldaNia.Graph.INode) label.Owner) && this.nodePredicate((zaldaNia.Graph.INode) label.Owner);
      if (label.Owner is txO9)
        return this.edges.d((txO9) label.Owner) && this.AcceptsEdge((txO9) label.Owner);
      return this.AcceptsPort((YxZ2) label.Owner);
    }

    /// <summary>
    /// An edge passes only if the edge predicate accepts it and both end ports are members that
    /// AcceptsPort still accepts.
    /// </summary>
    private bool AcceptsEdge(txO9 edge)
    {
      return this.edgePredicate(edge) && (this.ports.d(edge.SourcePort) && (this.ports.d(edge.TargetPort) && this.AcceptsPort(edge.SourcePort)) && this.AcceptsPort(edge.TargetPort));
    }

    /// <summary>
    /// Node-owned ports follow the node; any other owner is taken as an edge and checked through
    /// AcceptsEdge, so ports on edges follow their edge.
    /// </summary>
    private bool AcceptsPort(YxZ2 port)
    {
      if (port.Owner is zaldaNia.Graph.INode)
        return this.nodes.d((zaldaNia.Graph.INode) port.Owner) && this.nodePredicate((zaldaNia.Graph.INode) port.Owner);
      return this.edges.d((txO9) port.Owner) && this.AcceptsEdge((txO9) port.Owner);
    }

    /// <summary>
    /// These members expose the filtered sets in place of the base lists.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override IListEnumerable<zaldaNia.Graph.INode> j0l1() => (IListEnumerable<zaldaNia.Graph.INode>) this.nodes;

    [System.Runtime.CompilerServices.SpecialName]
    public override IListEnumerable<txO9> USoA() => (IListEnumerable<txO9>) this.edges;

    public override IListEnumerable<sxyv> Labels => (IListEnumerable<sxyv>) this.labels;

    [System.Runtime.CompilerServices.SpecialName]
    public override IListEnumerable<YxZ2> H0yA() => (IListEnumerable<YxZ2>) this.ports;

    /// <summary>
    /// The base check must pass first. Bends are judged by their owning edge, and items of any type
    /// not listed here give false.
    /// </summary>
    public override bool BSo8(GxZi item)
    {
      if (!base.BSo8(item))
        return false;
      if (item is zaldaNia.Graph.INode)
        return this.nodes.d((zaldaNia.Graph.INode) item);
      if (item is txO9)
        return this.edges.d((txO9) item);
      if (item is WxLX)
        return this.edges.d(((WxLX) item).Owner);
      if (item is YxZ2)
        return this.ports.d((YxZ2) item);
      return item is sxyv && this.labels.d((sxyv) item);
    }

    /// <summary>
    /// Requires the parent to be in the view and delegates creation to t3PM; whether the new node
    /// then appears is decided by OnMasterNodeCreated.
    /// </summary>
    public override zaldaNia.Graph.INode N0or(
      zaldaNia.Graph.INode parent = null,
      RectD? layout = null,
      Fxkm style = null,
      object tag = null)
    {
      if (parent != null && !this.nodes.d(parent))
        throw new ArgumentException("parent node is not in the filtered graph", nameof (parent));
      return this.t3PM.N0or(parent, layout, style, tag);
    }

    /// <summary>
    /// Rejects a null node and any node or non-null parent outside the view before passing the
    /// change to t3PM.
    /// </summary>
    public override void f0o9(zaldaNia.Graph.INode node, zaldaNia.Graph.INode parent)
    {
      if (node == null)
        throw new ArgumentException("You cannot set the parent of the root.", nameof (node));
      if (!this.nodes.d(node))
        throw new ArgumentException("Node not in the filtered graph.", nameof (node));
      if (parent != null && !this.nodes.d(parent))
        throw new ArgumentException("parent node is not in the filtered graph", nameof (parent));
      this.t3PM.f0o9(node, parent);
    }

    /// <summary>
    /// A missing layout becomes a rectangle at the origin sized by w0lk.Size. Without grouping and
    /// without a parent, the call goes to the layout-taking ASoV overload instead of t3PM.
    /// </summary>
    public override zaldaNia.Graph.INode ASoV(
      zaldaNia.Graph.INode parent = null,
      RectD? layout = null,
      Fxkm style = null,
      object tag = null)
    {
      if (!layout.HasValue)
        layout = new RectD?(new RectD(PointD.Origin, ((ox6I) this).w0lk.Size));
      if (parent != null && !this.nodes.d(parent))
        throw new ArgumentException("Parent not in this graph.", nameof (parent));
      return this.groupingActive || parent != null ? this.t3PM.ASoV(parent, layout, style, tag) : this.ASoV(layout.Value, style, tag);
    }

    /// <summary>
    /// Returns a lazy ChildList, which is evaluated on every use instead of once here.
    /// </summary>
    public override IListEnumerable<zaldaNia.Graph.INode> j0jn(zaldaNia.Graph.INode node)
    {
      if (node != null && !this.nodes.d(node))
        throw new ArgumentException("Node not in this graph", nameof (node));
      return this.CreateChildList(node);
    }

    private IListEnumerable<zaldaNia.Graph.INode> CreateChildList(zaldaNia.Graph.INode parent)
    {
      return (IListEnumerable<zaldaNia.Graph.INode>) new xVTy.ChildList(this, parent);
    }

    /// <summary>
    /// Answers null while grouping is off. Otherwise it uses the pendingParents entry written
    /// during HideNode, and failing that the nearest visible ancestor of the master parent.
    /// </summary>
    public override zaldaNia.Graph.INode X0jD(zaldaNia.Graph.INode node)
    {
      if (node == null)
        throw new ArgumentException("The root node does not have a parent.", nameof (node));
      if (!this.nodes.d(node))
        throw new ArgumentException("Node not in this graph", nameof (node));
      if (!this.groupingActive)
        return (zaldaNia.Graph.INode) null;
      zaldaNia.Graph.INode parent;
      return this.pendingParents.TryGetValue(node, out parent) ? parent : this.FindVisibleAncestor(this.t3PM.X0jD(node));
    }

    /// <summary>
    /// Walks up the master parents until it finds a node in the view; it returns null for the root
    /// or a null input.
    /// </summary>
    private zaldaNia.Graph.INode FindVisibleAncestor(zaldaNia.Graph.INode node)
    {
      while (node != null && !this.BSo8(node))
        node = this.t3PM.X0jD(node);
      return node;
    }

    /// <summary>
    /// The null root always counts as a group. Without grouping, no real node is a group in this
    /// view, whatever t3PM says.
    /// </summary>
    public override bool z0jh(zaldaNia.Graph.INode node)
    {
      if (node == null)
        return true;
      if (!this.nodes.d(node))
        throw new ArgumentException("Node is not in this graph.", nameof (node));
      return this.groupingActive && this.t3PM.z0jh(node);
    }

    /// <summary>
    /// Making the root a group is a no-op, and making it a non-group throws. While grouping is off,
    /// only true is passed to t3PM; false changes nothing.
    /// </summary>
    public override void B0oQ(zaldaNia.Graph.INode node, bool isGroupNode)
    {
      if (node == null)
      {
        if (!isGroupNode)
          throw new InvalidOperationException("Cannot make the root a non-group node.");
        return;
      }
      if (!this.nodes.d(node))
        throw new ArgumentException("Node is not in this graph.", nameof (node));
      if (this.groupingActive || isGroupNode)
        this.t3PM.B0oQ(node, isGroupNode);
    }

    /// <summary>
    /// Collects the nearest visible nodes below a node, replacing each hidden node by its master
    /// children. For example, master children [B, D] with B hidden holding C gives pending [B, D],
    /// then [D, C], and the result [D, C].
    /// </summary>
    private IList<zaldaNia.Graph.INode> CollectVisibleDescendants(zaldaNia.Graph.INode node)
    {
      List<zaldaNia.Graph.INode> result = new List<zaldaNia.Graph.INode>();
      List<zaldaNia.Graph.INode> pending = new List<zaldaNia.Graph.INode>((IEnumerable<zaldaNia.Graph.INode>) this.t3PM.j0jn(node));
      while (pending.Count > 0)
      {
        zaldaNia.Graph.INode current = pending[0];
        pending.Remove(current);
        if (this.BSo8(current))
          result.Add(current);
        else
          pending.AddRange((IEnumerable<zaldaNia.Graph.INode>) this.t3PM.j0jn(current));
      }
      return (IList<zaldaNia.Graph.INode>) result;
    }

    /// <summary>
    /// Filters a source list lazily. The enumerator's version source is a constant, so enumeration
    /// never detects changes.
    /// </summary>
    private sealed class FilteredList<T> : IListEnumerable<T>, IEnumerable<T>, IEnumerable
    {
      private readonly IListEnumerable<T> source;
      private readonly Predicate<T> predicate;
      private List<T> cache;

      public FilteredList(IListEnumerable<T> source, Predicate<T> predicate)
      {
        this.source = source;
        this.predicate = predicate;
      }

      public IEnumerator<T> GetEnumerator()
      {
        if (this.cache != null)
          return (IEnumerator<T>) this.cache.GetEnumerator();
        return (IEnumerator<T>) new xVTy.FilteredEnumerator<T>(() => 0, this.source.GetEnumerator(), this.predicate);
      }

      IEnumerator IEnumerable.GetEnumerator() => (IEnumerator) this.GetEnumerator();

      /// <summary>
      /// The first Count or index access copies the filtered items into the cache; later reads, and
      /// enumeration, use that copy.
      /// </summary>
      public int Count
      {
        get
        {
          if (this.cache == null)
            this.cache = new List<T>((IEnumerable<T>) this);
          return this.cache.Count;
        }
      }

      public T this[int index]
      {
        get
        {
          if (this.cache == null)
            this.cache = new List<T>((IEnumerable<T>) this);
          return this.cache[index];
        }
      }
    }

    /// <summary>
    /// Yields only items that pass the predicate and checks the version before each step.
    /// </summary>
    private sealed class FilteredEnumerator<T> : IEnumerator<T>, IEnumerator, IDisposable
    {
      private readonly Func<int> versionProvider;
      private readonly IEnumerator<T> inner;
      private readonly Predicate<T> predicate;
      private readonly int initialVersion;

      public FilteredEnumerator(Func<int> versionProvider, IEnumerator<T> inner, Predicate<T> predicate)
      {
        this.versionProvider = versionProvider;
        this.inner = inner;
        this.predicate = predicate;
        this.initialVersion = versionProvider();
      }

      public void Dispose() => this.inner.Dispose();

      public bool MoveNext()
      {
        // The version was recorded at construction, so any change since the enumerator was created
        // makes MoveNext throw, even after enumeration has finished.
        if (this.initialVersion != this.versionProvider())
          throw new InvalidOperationException("The collection has been modified.");
        while (this.inner.MoveNext())
        {
          if (this.predicate(this.inner.Current))
            return true;
        }
        return false;
      }

      public void Reset() => this.inner.Reset();

      object IEnumerator.Current => (object) this.Current;

      public T Current => this.inner.Current;
    }

    /// <summary>
    /// A lazy list of a parent's visible children; a null parent stands for the root. Every access
    /// checks the parent again, so a list that is kept follows the current state of the view.
    /// </summary>
    private class ChildList : IListEnumerable<zaldaNia.Graph.INode>, IEnumerable<zaldaNia.Graph.INode>, IEnumerable
    {
      private xVTy graph;
      private zaldaNia.Graph.INode parent;

      public ChildList(xVTy graph, zaldaNia.Graph.INode parent)
      {
        this.graph = graph;
        this.parent = parent;
      }

      IEnumerator IEnumerable.GetEnumerator() => (IEnumerator) this.GetEnumerator();

      public IEnumerator<zaldaNia.Graph.INode> GetEnumerator()
      {
        if (this.parent != null && !this.graph.BSo8(this.parent))
          throw new InvalidOperationException("Parent node doesn't belong to the filtered graph anymore.");
        IEnumerator<zaldaNia.Graph.INode> children;
        // A non-group parent has no children. With grouping off, the root's children are all
        // visible nodes; otherwise the nearest visible descendants are used.
        if (!this.graph.z0jh(this.parent))
          children = f30r<zaldaNia.Graph.INode>.t30o;
        else if (this.parent != null || this.graph.groupingActive)
          children = this.graph.CollectVisibleDescendants(this.parent).GetEnumerator();
        else
          children = this.graph.nodes.GetEnumerator();
        // The filter accepts every item; the wrapper adds only the modificationCount check through
        // GetVersion.
        return (IEnumerator<zaldaNia.Graph.INode>) new xVTy.FilteredEnumerator<zaldaNia.Graph.INode>(new Func<int>(this.GetVersion), children, node => true);
      }

      /// <summary>
      /// Repeats the search in CollectVisibleDescendants but only counts, so no list is built.
      /// </summary>
      public int Count
      {
        get
        {
          if (this.parent != null && !this.graph.BSo8(this.parent))
            throw new InvalidOperationException("Parent node doesn't belong to the filtered graph anymore.");
          if (!this.graph.z0jh(this.parent))
            return 0;
          if (this.parent == null && !this.graph.groupingActive)
            return this.graph.nodes.Count;
          int num = 0;
          List<zaldaNia.Graph.INode> nodeList = new List<zaldaNia.Graph.INode>((IEnumerable<zaldaNia.Graph.INode>) this.graph.t3PM.j0jn(this.parent));
          while (nodeList.Count > 0)
          {
            zaldaNia.Graph.INode current = nodeList[0];
            nodeList.Remove(current);
            if (this.graph.BSo8(current))
              ++num;
            else
              nodeList.AddRange((IEnumerable<zaldaNia.Graph.INode>) this.graph.t3PM.j0jn(current));
          }
          return num;
        }
      }

      /// <summary>
      /// Without the fast root path, each access rebuilds the whole descendant list, and indices
      /// outside it throw IndexOutOfRangeException.
      /// </summary>
      public zaldaNia.Graph.INode this[int index]
      {
        get
        {
          if (this.parent != null && !this.graph.BSo8(this.parent))
            throw new InvalidOperationException("Parent node doesn't belong to the filtered graph anymore.");
          if (!this.graph.z0jh(this.parent))
            throw new IndexOutOfRangeException();
          if (this.parent == null && !this.graph.groupingActive)
            return this.graph.nodes[index];
          IList<zaldaNia.Graph.INode> nodeList = this.graph.CollectVisibleDescendants(this.parent);
          return index >= 0 && index < nodeList.Count ? nodeList[index] : throw new IndexOutOfRangeException();
        }
      }

      /// <summary>
      /// Supplies modificationCount to FilteredEnumerator as its version.
      /// </summary>
      private int GetVersion() => this.graph.modificationCount;
    }
  }
}
