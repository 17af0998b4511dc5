/*
 * Decorates lookups for the representative view e3E1 of a master-slave set, which this file's own
 * comments call the representative model. For node reshape and drag handlers, the base handler is
 * wrapped in o3BI whenever view.J0Cv() is non-null. A resize or drag then also moves the matching
 * expanded nodes in every other view listed by view.N0CQ().E3gf, each inside its own transaction.
 * For node port-candidate providers, the provider comes from the node that view.N3cl maps the node
 * to. It is wrapped in C3by, which converts candidates to and from the master graph through c3BW.
 * Edges get U3bI, and requests for o3Ps return the view itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs {
  /// <summary>
  /// Lookup decorator for a master-slave set in the representative model.
  /// </summary>
  internal sealed class J3M2 : ExT7 {
    /// <summary>
    /// The view whose items are decorated. The same view is handed to o3BI and C3by so that they
    /// can map nodes, ports and contexts between this view and the master graph.
    /// </summary>
    private readonly e3E1 view;

    internal J3M2(e3E1 view) {
      this.view = view;
    }

    public override object Lookup(object item, System.Type type) {
      // Reshape handlers on nodes are wrapped only when the base lookup yields one and view.J0Cv()
      // is non-null. Otherwise the base result is returned unchanged, and it may be null.
      if (type == typeof(yxs2) && item is INode) {
        yxs2 reshapeHandler = base.Lookup(item, type) as yxs2;
        if (reshapeHandler != null && view.J0Cv() != null) {
          return new o3BI(view, reshapeHandler);
        }
        return reshapeHandler;
      } else if (type == typeof(Fx5n) && item is INode) {
        Fx5n dragHandler = base.Lookup(item, type) as Fx5n;
        if (dragHandler != null && view.J0Cv() != null) {
          return new o3BI(view, dragHandler);
        }
        return dragHandler;
      } else if (type == typeof(Jxml)) {
        if (item is INode) {
          INode node = (INode) item;
          // The provider is looked up on the node that view.N3cl returns, not on item itself.
          Jxml provider = view.N3cl(node).Lookup(type) as Jxml;
          if (provider == null) return null;
          return new C3by(view, provider);
        }
        // Edges get the shared provider that offers no candidates. Any other item type falls
        // through to the base lookup.
        if (item is txO9) {
          return U3bI.u3bi;
        }
      }
      if (type == typeof(o3Ps)) {
        // Finding an adapter for o3Ps means we're in the context of this model explicitly.
        return view;
      }

      return base.Lookup(item, type);
    }

    /// <summary>
    /// Forwards a reshape, drag or handle gesture to the wrapped handler, and alongside each step
    /// drives one NodeTracker per matching node in the other views. The order of calls matters. A
    /// start step (L041 or InitializeDrag) rebuilds the trackers, each move or resize step updates
    /// them, and cancel or finish reverts or commits them and empties the list. Each constructor
    /// sets only the fields for the handler kind it receives, and the others stay null.
    /// </summary>
    internal sealed class o3BI : yxs2, sxO6, Gx5F, Fx5n {
      private readonly e3E1 view;
      private readonly yxs2 reshapeHandler;
      private readonly Gx5F positionHandler;
      private readonly sxO6 handle;
      /// <summary>
      /// Trackers for the gesture in progress. StartTracking rebuilds this list, and CancelTrackers
      /// or FinishTrackers empties it.
      /// </summary>
      private readonly System.Collections.Generic.List<NodeTracker> trackers = new System.Collections.Generic.List<NodeTracker>();

      /// <summary>
      /// Reshape only: the members of Gx5F, Fx5n and sxO6 forward to fields that this constructor
      /// leaves null.
      /// </summary>
      public o3BI(e3E1 view, yxs2 handler) {
        this.view = view;
        reshapeHandler = handler;
        positionHandler = null;
        handle = null;
      }

      /// <summary>
      /// The handle also serves as the position handler. The drag members forward to it just as the
      /// sxO6 members do.
      /// </summary>
      public o3BI(e3E1 view, sxO6 handler) {
        this.view = view;
        reshapeHandler = null;
        positionHandler = handler;
        handle = handler;
      }

      /// <summary>
      /// Drag only: only positionHandler is set, so the reshape and sxO6 members forward to null
      /// fields.
      /// </summary>
      public o3BI(e3E1 view, Fx5n handler) {
        this.view = view;
        reshapeHandler = null;
        positionHandler = handler;
        handle = null;
      }

      jxy3 Gx5F.Location {
        get {
          return positionHandler.Location;
        }
      }

      /// <summary>
      /// The wrapped handler initializes first, and the trackers start afterwards.
      /// </summary>
      public void InitializeDrag(ex9E context) {
        positionHandler.InitializeDrag(context);
        StartTracking(context);
      }

      public void HandleMove(ex9E context, PointD originalLocation, PointD newLocation) {
        positionHandler.HandleMove(context, originalLocation, newLocation);
        UpdateTrackers();
      }

      public void CancelDrag(ex9E context, PointD originalLocation) {
        positionHandler.CancelDrag(context, originalLocation);
        CancelTrackers();
      }

      public void DragFinished(ex9E context, PointD originalLocation, PointD newLocation) {
        positionHandler.DragFinished(context, originalLocation, newLocation);
        FinishTrackers();
      }

      GxoV yxs2.QSDl {
        get {
          return reshapeHandler.QSDl;
        }
      }

      /// <summary>
      /// The order is the reverse of InitializeDrag here: trackers start before the wrapped reshape
      /// handler is initialized.
      /// </summary>
      void yxs2.L041(ex9E context) {
        StartTracking(context);
        reshapeHandler.L041(context);
      }

      /// <summary>
      /// Clears any earlier trackers, then pairs every node yielded by
      /// zxzq.yxzO(...).mxzo(view.J0Cv()) over view.N0CQ().Q3g8 with every other view in
      /// view.N0CQ().E3gf. For example, two such master nodes and three views including this one,
      /// with every node mapped and expanded, give 2 × 2 = 4 trackers.
      /// </summary>
      private void StartTracking(ex9E context) {
        trackers.Clear();
        foreach (INode masterNode in zxzq.yxzO(view.N0CQ().Q3g8).mxzo(view.J0Cv())) {
          foreach (o3Ps otherView in view.N0CQ().E3gf) {
            // This view is skipped, so only the other views get trackers.
            if (otherView == view) continue;
            INode viewNode = otherView.q0CT<INode>(masterNode);
            // A view gets no tracker if q0CT maps the master node to nothing there, or if that
            // view's node is not expanded.
            if (viewNode == null) continue;
            if (!otherView.IsExpanded(viewNode)) continue;
            NodeTracker tracker = new NodeTracker(otherView, viewNode);
            // This context resolves ox6I and W3xJ against otherView.
            tracker.Start(new ViewContext(context.C0yJ, otherView));
            trackers.Add(tracker);
          }
        }
      }

      /// <summary>
      /// The wrapped handler applies the new bounds first, and then each tracker recomputes its
      /// node.
      /// </summary>
      void yxs2.l04k(ex9E context, RectD originalBounds, RectD newBounds) {
        reshapeHandler.l04k(context, originalBounds, newBounds);
        UpdateTrackers();
      }

      /// <summary>
      /// Called after every forwarded move or resize step. Each tracker recomputes its node's
      /// geometry from scratch.
      /// </summary>
      private void UpdateTrackers() {
        foreach (NodeTracker tracker in trackers) {
          tracker.Update();
        }
      }

      void yxs2.N04A(ex9E context, RectD originalBounds) {
        reshapeHandler.N04A(context, originalBounds);
        CancelTrackers();
      }

      /// <summary>
      /// Reverts every tracker and empties the list, so the next gesture starts without stale
      /// trackers.
      /// </summary>
      private void CancelTrackers() {
        foreach (NodeTracker tracker in trackers) {
          tracker.Cancel();
        }
        trackers.Clear();
      }

      void yxs2.M04T(ex9E context, RectD originalBounds, RectD newBounds) {
        reshapeHandler.M04T(context, originalBounds, newBounds);
        FinishTrackers();
      }

      /// <summary>
      /// Commits every tracker and empties the list. A later cancel or finish then finds nothing to
      /// act on.
      /// </summary>
      private void FinishTrackers() {
        foreach (NodeTracker tracker in trackers) {
          tracker.Finish();
        }
        trackers.Clear();
      }

      /// <summary>
      /// Valid only for the sxO6 constructor, because handle is null for the others.
      /// </summary>
      nxHS sxO6.mSUN {
        get {
          return handle.mSUN;
        }
      }

      Cursor sxO6.V0Z5 {
        get {
          return handle.V0Z5;
        }
      }

      /// <summary>
      /// Forwards the call unchanged. No tracker is involved for this member.
      /// </summary>
      public void e0Z9(f3bg args) {
        handle.e0Z9(args);
      }

      /// <summary>
      /// Keeps track of a node in another view while its master node is being dragged or resized.
      /// </summary>
      internal sealed class NodeTracker {
        /// <summary>
        /// The view that holds the tracked node. Its bS27 is used both for the transaction and for
        /// the geometry computation in Update.
        /// </summary>
        private readonly o3Ps otherView;
        private readonly INode node;
        /// <summary>
        /// Non-null only between Start and either Cancel or Finish. Update, Cancel and Finish do
        /// nothing while it is null.
        /// </summary>
        private FxzR.E3BY transaction;
        /// <summary>
        /// Captured once by Start through mxor.cxoI(node.Layout), and reused unchanged by every
        /// Update.
        /// </summary>
        private RectD originalBounds;

        public NodeTracker(o3Ps otherView, INode node) {
          this.otherView = otherView;
          this.node = node;
        }

        /// <summary>
        /// Starts tracking the node and remembers its bounds.
        /// </summary>
        public void Start(ex9E context) {
          // A second Start without a Cancel or Finish in between throws NotSupportedException.
          if (transaction != null) {
            throw new NotSupportedException();
          }
          // The transaction is tied to the other view's bS27, the tracked node and the context
          // that resolves lookups against that view.
          transaction = new FxzR.E3BY(otherView.bS27, node, context);
          originalBounds = mxor.cxoI(node.Layout);
        }

        /// <summary>
        /// Updates the geometry of the tracked node.
        /// </summary>
        public void Update() {
          if (transaction != null) {
            // Adds originalBounds to the value that bxzy computes for the node in the other view's
            // graph, and passes the sum to Xx6i.Sx6v. Each call works from the stored bounds, so
            // repeated updates do not accumulate.
            transaction.l3Bt(Xx6i.Sx6v(node, zxzq.yxzO(otherView.bS27).bxzy(node) + originalBounds, false));
          }
        }

        /// <summary>
        /// Stops tracking and reverts the change.
        /// </summary>
        public void Cancel() {
          if (transaction != null) {
            // Clearing the field after the call turns later Update, Cancel and Finish calls into
            // no-ops.
            transaction.d();
            transaction = null;
          }
        }

        /// <summary>
        /// Stops tracking and commits the change.
        /// </summary>
        public void Finish() {
          if (transaction != null) {
            // The field is cleared here as well, so a tracker is committed at most once.
            transaction.D3Bu();
            transaction = null;
          }
        }
      }

      /// <summary>
      /// Context that resolves lookups against the given view.
      /// </summary>
      private sealed class ViewContext : ex9E, rxOl, VxaX {
        private readonly qx6N parent;
        private readonly o3Ps view;

        public ViewContext(qx6N parent, o3Ps view) {
          this.parent = parent;
          this.view = view;
        }

        public object Lookup(Type type) {
          if (type == typeof(ox6I)) {
            return view.bS27;
          } else if (type == typeof(W3xJ)) {
            return view.b0C9;
          }
          return null;
        }

        /// <summary>
        /// Fixed values that do not depend on the original context.
        /// </summary>
        double ex9E.B0Zl {
          get {
            return 1d;
          }
        }

        double ex9E.R0Zr {
          get {
            return 3d;
          }
        }

        CanvasControl ex9E.Q0Zo {
          get {
            return null;
          }
        }

        qx6N ex9E.C0yJ {
          get {
            return parent;
          }
        }
      }
    }

    /// <summary>
    /// Adapts slave node candidates to return representative candidates instead.
    /// </summary>
    internal class C3by : Jxml {
      private readonly e3E1 view;
      private readonly Jxml wrapped;

      public C3by(e3E1 view, Jxml wrapped) {
        this.view = view;
        this.wrapped = wrapped;
      }

      /// <summary>
      /// Every call to the wrapped provider receives a Q3B3 context, so its graph lookups resolve
      /// against the master graph instead of against this view.
      /// </summary>
      [Fxfb]
      private ex9E WrapContext([Fxfb] ex9E context) {
        return new c3BW.Q3B3(view, context);
      }

      /// <summary>
      /// The incoming candidate is first rewrapped by WrapSource for the wrapped provider. Each
      /// result is then turned back into a view candidate by WrapAll.
      /// </summary>
      public System.Collections.Generic.IEnumerable<exsO> I048(ex9E context, exsO candidate) {
        exsO source = WrapSource(candidate);
        if (source != null) return WrapAll(wrapped.I048(WrapContext(context), source));
        return xxDX<exsO>.YxDD;
      }

      private exsO WrapSource(exsO candidate) {
        INode owner = candidate.Owner as INode;
        // When view.p(owner).a() is true, the candidate is wrapped as MasterCandidate. Otherwise
        // it is wrapped as ViewCandidate.
        if (view.p(owner).a()) {
          return new MasterCandidate(view, candidate);
        } else {
          return new ViewCandidate(view, candidate);
        }
      }

      public System.Collections.Generic.IEnumerable<exsO> GetTargetPortCandidates(ex9E context, exsO candidate) {
        exsO source = WrapSource(candidate);
        if (source != null) return WrapAll(wrapped.GetTargetPortCandidates(WrapContext(context), source));
        return xxDX<exsO>.YxDD;
      }

      private System.Collections.Generic.IEnumerable<exsO> WrapAll(System.Collections.Generic.IEnumerable<exsO> candidates) {
        // Sequences of type xxDX<exsO>, such as xxDX<exsO>.YxDD, are returned as they are. Any
        // other sequence is copied eagerly into a new list of c3BW wrappers.
        if (candidates is xxDX<exsO>) return candidates;
        System.Collections.Generic.List<exsO> result = new System.Collections.Generic.List<exsO>();
        foreach (exsO candidate in candidates) {
          result.Add(WrapOne(candidate));
        }
        return result;
      }

      private exsO WrapOne(exsO candidate) {
        return new c3BW(view, candidate);
      }

      /// <summary>
      /// Candidates without a source candidate are also fetched under the wrapped context, and
      /// every result is mapped back through c3BW.
      /// </summary>
      public System.Collections.Generic.IEnumerable<exsO> I048(ex9E context) {
        return WrapAll(wrapped.I048(WrapContext(context)));
      }

      public System.Collections.Generic.IEnumerable<exsO> GetTargetPortCandidates(ex9E context) {
        return WrapAll(wrapped.GetTargetPortCandidates(WrapContext(context)));
      }

      /// <summary>
      /// Wraps a representative candidate for a port located directly on a node in the master graph.
      /// </summary>
      private sealed class MasterCandidate : exsO {
        private readonly e3E1 view;
        private readonly exsO candidate;
        /// <summary>
        /// Mapped once in the constructor through view.s0C1 from the wrapped candidate's owner.
        /// </summary>
        private readonly Lx9w owner;

        public MasterCandidate(e3E1 view, exsO candidate) {
          this.view = view;
          this.candidate = candidate;
          owner = this.view.s0C1<Lx9w>(this.candidate.Owner);
        }

        object exsO.g04I {
          get {
            return candidate.g04I;
          }
        }

        HxFy exsO.I04v() {
          return candidate.I04v();
        }

        fxZm exsO.m0yL {
          get {
            return candidate.m0yL;
          }
        }

        /// <summary>
        /// This candidate can neither create nor resolve a port: B04H yields null, and both y04N
        /// and c04J throw.
        /// </summary>
        exsO exsO.y04N(ex9E context, PointD location) {
          throw new NotSupportedException("Cannot create an instance for this dummy candidate at the master graph.");
        }

        public Lx9w Owner {
          get {
            return owner;
          }
        }

        YxZ2 exsO.B04H() {
          return null;
        }

        YxZ2 exsO.c04J(ex9E context) {
          throw new NotSupportedException("Cannot create an instance for this dummy candidate at the master graph.");
        }
      }

      /// <summary>
      /// Wraps a representative candidate for port directly located at the nodes in the representative graph.
      /// </summary>
      private sealed class ViewCandidate : exsO {
        private readonly exsO candidate;
        private readonly INode owner;
        private readonly YxZ2 port;

        public ViewCandidate(e3E1 view, exsO candidate) {
          this.candidate = candidate;
          // The wrapped candidate's owner must be an INode, or the cast throws. The owner is
          // replaced by the node that view.N3cl returns.
          owner = view.N3cl((INode) candidate.Owner);
          // An existing port is mapped through s0C1. Without one, port stays null and the
          // candidate cannot produce a port.
          port = candidate.O042 != null ? view.s0C1<YxZ2>(candidate.O042) : null;
        }

        object exsO.g04I {
          get {
            return candidate.g04I;
          }
        }

        HxFy exsO.I04v() {
          return candidate.I04v();
        }

        fxZm exsO.m0yL {
          get {
            // A mapped port's m0yL takes precedence over the wrapped candidate's value.
            if (port != null) return port.m0yL;
            return candidate.m0yL;
          }
        }

        exsO exsO.y04N(ex9E context, PointD location) {
          // With a mapped port the candidate returns itself. Otherwise there is nothing to create,
          // so it throws.
          if (port != null) return this;
          throw new NotSupportedException("Cannot create an instance for this dummy candidate at the master graph.");
        }

        public Lx9w Owner {
          get {
            return owner;
          }
        }

        YxZ2 exsO.B04H() {
          return port;
        }

        YxZ2 exsO.c04J(ex9E context) {
          if (port != null) return port;
          throw new NotSupportedException("Cannot create an instance for this dummy candidate at the master graph.");
        }
      }
    }

    /// <summary>
    /// A provider whose every method returns xxDX&lt;exsO&gt;.YxDD. J3M2 hands out its single
    /// shared instance for edges.
    /// </summary>
    internal sealed class U3bI : Jxml {
      public static readonly Jxml u3bi = new U3bI();

      public System.Collections.Generic.IEnumerable<exsO> I048(ex9E context, exsO candidate) {
        return xxDX<exsO>.YxDD;
      }

      public System.Collections.Generic.IEnumerable<exsO> GetTargetPortCandidates(ex9E context, exsO candidate) {
        return xxDX<exsO>.YxDD;
      }

      public System.Collections.Generic.IEnumerable<exsO> I048(ex9E context) {
        return xxDX<exsO>.YxDD;
      }

      public System.Collections.Generic.IEnumerable<exsO> GetTargetPortCandidates(ex9E context) {
        return xxDX<exsO>.YxDD;
      }
    }
  }
}
