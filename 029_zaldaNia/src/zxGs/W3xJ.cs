/*
 * Maintains, next to a master graph, the per-view state needed to show that graph with group nodes
 * expanded or collapsed in any number of e3E1 views. Node states, edge states and expanded flags
 * live in mappers keyed by master items. Edge states are further keyed by end nodes and collapsed
 * flags. A weakly held listener forwards every master-graph event to each live view, and views are
 * tracked only through weak references. Most mutations come in pairs: an entry method compares
 * values and records an undo unit, and a Core method changes the stored state and notifies every
 * view. The undo units call the Core methods directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;
namespace zxGs;
public class W3xJ {
   /// <summary>
   /// The wrapped master graph. Methods such as j0CF, c0Ct, V0CY and U0qW check membership with
   /// g3gZ.BSo8 before touching any state, and throw for items from another graph.
   /// </summary>
   internal readonly ox6I g3gZ;
   private readonly ViewCollection views;
   /// <summary>
   /// View-side node state per master node, created lazily by GetOrCreateNodeState. N0Cs reports a
   /// node as represented exactly when an entry exists here.
   /// </summary>
   private readonly WeakDictionaryMapper<INode, N3SU> nodeStates;
   /// <summary>
   /// For each master edge, a u3YR container of edge states keyed by EdgeStateKey. One master edge
   /// can hold several states at once, one per distinct pair of end nodes and collapsed flags under
   /// which it is shown. H33r creates missing containers and entries on demand.
   /// </summary>
   private readonly WeakDictionaryMapper<txO9, u3YR<EdgeStateKey, M3Pn>> edgeStates;
   /// <summary>
   /// Expanded flag per master node. U0qW writes it and Y0qP, the initial isExpandedPredicate,
   /// reads it back; n3xs stores false for every node it creates.
   /// </summary>
   private readonly WeakDictionaryMapper<INode, bool> expandedStates;
   /// <summary>
   /// Providers handed out by the lookup methods below. Each is built once in the constructor with
   /// a back reference to this instance, except edgeProvider and labelProvider, which are set to
   /// null.
   /// </summary>
   private readonly DxD7 nodeProvider, edgeProvider, labelProvider, edgePortProvider, portProvider, bendProvider;
   private readonly MasterGraphListener listener;
   /// <summary>
   /// Weak references to every view created by M0Cm. The same list backs the views collection, so
   /// an entry added here is visible at once through E3gf and GetViews. Views whose target has been
   /// collected drop out of enumeration.
   /// </summary>
   private readonly List<WeakReference> viewReferences = new List<WeakReference>();
   internal M3PD p3g9 = new lVX1();
   internal M3MF D3gQ = new fVXn();
   /// <summary>
   /// Temporary hook that OnNodeCreated runs before notifying any view. n3xs installs it only for
   /// the duration of one node creation.
   /// </summary>
   private EventHandler<vxXj<INode>> nodeCreatedHandler;
   /// <summary>
   /// Predicate consulted by views created without their own predicate; v3gy guards it against
   /// null.
   /// </summary>
   private Predicate<INode> isExpandedPredicate;
   /// <summary>
   /// Checked by every undoable operation before it records an undo unit. UndoSuspension clears it
   /// while a suspension is open.
   /// </summary>
   private bool undoEnabled = true;
   /// <summary>
   /// Creates a fresh nxtG master graph, sets the style of its B0oo to a
   /// CollapsibleNodeStyleDecorator, and then runs the main constructor on that graph.
   /// </summary>
   public W3xJ() : this(ConfigureDefaults(new nxtG())) {
   }
   private static ox6I ConfigureDefaults(ox6I graph) {
      graph.B0oo.Style = new CollapsibleNodeStyleDecorator();
      return graph;
   }
   internal string A3g0() => "view";
   public W3xJ([Fxfb] ox6I masterGraph) {
      if (masterGraph == null) {
         throw new ArgumentNullException("masterGraph");
      }
      nodeProvider = new J30H(this);
      edgeProvider = null;
      edgePortProvider = new p30A(this);
      portProvider = new e30p(this);
      bendProvider = new N301(this);
      labelProvider = null;
      // Until v3gy is replaced, views created with the default predicate ask Y0qP, so their
      // expansion follows the flags stored in expandedStates.
      isExpandedPredicate = Y0qP;
      g3gZ = masterGraph;
      expandedStates = new WeakDictionaryMapper<INode, bool> { C30q = true };
      views = new ViewCollection(viewReferences);
      nodeStates = new WeakDictionaryMapper<INode, N3SU>();
      edgeStates = new WeakDictionaryMapper<txO9, u3YR<EdgeStateKey, M3Pn>>();
      // The registrations on the master graph reference only the listener, which reaches this
      // instance through a WeakReference.
      listener = new MasterGraphListener(this);
      listener.AddHandlers(masterGraph);
      // Registers this instance in the master graph's lookup decorator only under two conditions.
      // PxaH.TxaJ must not already find a W3xJ for the graph, and the graph's Lookup must yield a
      // cxTC whose Y0yC accepts ox6I. Otherwise nothing is registered and construction still
      // completes.
      if (PxaH.TxaJ<W3xJ>(masterGraph) == null) {
         if (masterGraph.Lookup(typeof(cxTC)) is cxTC decorator && decorator.Y0yC(typeof(ox6I))) {
            decorator.a0yq(typeof(ox6I), hx8r.hx8N(typeof(W3xJ), this));
         }
      }
   }
   /// <summary>
   /// The provider lookups ignore their argument and return one shared provider per item kind.
   /// A3xk, b3xp, Y3xX and k3xD therefore return the null edgeProvider or labelProvider.
   /// </summary>
   internal DxD7 e(INode node) => nodeProvider;
   internal DxD7 A3xk(GxYm id) => edgeProvider;
   internal DxD7 A3xA(MxtV edgeEnd) => edgePortProvider;
   internal DxD7 E3xT(YxZ2 port) => portProvider;
   internal DxD7 b3xp(wxYk label) => labelProvider;
   internal DxD7 Y3xX(rxYp label) => labelProvider;
   internal DxD7 k3xD(sxyv label, YxZ2 port) => labelProvider;
   internal DxD7 v3xm(ext0 bend) => bendProvider;
   /// <summary>
   /// Call this to unregister event handlers when this instance is no longer used.
   /// </summary>
   public virtual void bSlT() {
      // Detaches from the master graph first, so no later master event is forwarded while the
      // views are torn down. It then clears the three mappers with OSoj.
      listener.Detach(g3gZ);
      nodeStates.OSoj();
      edgeStates.OSoj();
      expandedStates.OSoj();
      // Iterates over a copy of the live views, so any change Dispose makes to viewReferences
      // cannot disturb the loop. The reference list is cleared afterwards in any case.
      foreach (o3Ps view in new List<o3Ps>(views)) {
         view.Dispose();
      }
      viewReferences.Clear();
   }
   /// <summary>
   /// Creates a master node and prepares its view state in one step. When the creation event for
   /// the new node reaches OnNodeCreated, the temporary hook sets the view bounds and view style on
   /// its N3SU and stores the node as not expanded. OnNodeCreated runs the hook before the views,
   /// so views already see that bounds and style when they learn of the node.
   /// </summary>
   internal INode n3xs(INode parent, RectD masterBounds, RectD viewBounds, [Fxfb] Fxkm masterStyle, [Fxfb] Fxkm viewStyle, object tag) {
      EventHandler<vxXj<INode>> previousHandler = nodeCreatedHandler;
      nodeCreatedHandler = delegate(object sender, vxXj<INode> args) {
         N3SU state = j0CF(args.Item);
         state.Layout = (GxoV)viewBounds;
         state.O3Sp = viewStyle;
         U0qW(args.Item, false);
      };
      // Only a creation event raised while N0or runs reaches the hook. The finally block restores
      // the previous hook even if N0or throws, and saving the previous value lets such calls nest.
      try {
         return g3gZ.N0or(parent, new RectD?(masterBounds), masterStyle, tag);
      }
      finally {
         nodeCreatedHandler = previousHandler;
      }
   }
   [Fxfb] public M3PD v3gb { get => p3g9;
      set {
         // Null is rejected with ArgumentNullException; the same rule holds for the k3gK and v3gy
         // setters.
         if (value == null) {
            throw new ArgumentNullException();
         }
         p3g9 = value;
      }
   }
   [Fxfb] public M3MF k3gK { 
      get => D3gQ;
      set {
         if (value == null) {
            throw new ArgumentNullException();
         }
         D3gQ = value;
      }
   }
   private void OnBendLocationChanged(WxLX bend) {
      foreach (e3E1 view in GetViews()) {
         view.d3wK(bend);
      }
   }
   /// <summary>
   /// Every On… forwarder below iterates this wrapper, which takes a fresh snapshot of the live
   /// views for each loop and casts each view to e3E1. M0Cm only ever registers e3E1 instances, so
   /// the cast holds for every view created there.
   /// </summary>
   private IEnumerable<e3E1> GetViews() => new ViewEnumerable(views);
   private void OnNodeHierarchyChanged(object sender, Q3SW args) {
      foreach (e3E1 view in GetViews()) {
         view.O3cJ(sender, args);
      }
   }
   private void OnNodeGroupingChanged(object sender, Q3SW args) {
      foreach (e3E1 view in GetViews()) {
         view.D3cH(sender, args);
      }
   }
   private void OnTagChanged(Mxyi item, object oldTag, object newTag) {
      foreach (e3E1 view in GetViews()) {
         view.l3ct(item, oldTag, newTag);
      }
   }
   private void OnLabelTextChanged(sxyv label, string oldText) {
      foreach (e3E1 view in GetViews()) {
         view.H3cu(label, oldText);
      }
   }
   private void OnNodeRemoved(object sender, Q3SW args) {
      foreach (e3E1 view in GetViews()) {
         view.p3ci(sender, args);
      }
   }
   private void OnNodeCreated(object sender, vxXj<INode> args) {
      // The n3xs hook runs before any view hears about the node, so the node state it prepares is
      // already in place when the views react.
      if (nodeCreatedHandler != null) {
         nodeCreatedHandler(sender, args);
      }
      foreach (e3E1 view in GetViews()) {
         view.K3cN(sender, args);
      }
   }
   private void OnNodeStyleChanged(object sender, GxXf<INode, Fxkm> args) {
      foreach (e3E1 view in GetViews()) {
         view.C3c6(sender, args);
      }
   }
   private void OnBendRemoved(object sender, vxXj<WxLX> args) {
      foreach (e3E1 view in GetViews()) {
         view.V3cz(sender, args);
      }
   }
   private void OnBendAdded(object sender, vxXj<WxLX> args) {
      foreach (e3E1 view in GetViews()) {
         view.d3wP(sender, args);
      }
   }
   private void OnDisplaysInvalidated(object sender, EventArgs args) {
      foreach (e3E1 view in GetViews()) {
         view.x3wW(sender, args);
      }
   }
   private void OnLabelRemoved(object sender, vxXj<sxyv> args) {
      foreach (e3E1 view in GetViews()) {
         view.J3wE(sender, args);
      }
   }
   private void OnLabelAdded(object sender, vxXj<sxyv> args) {
      foreach (e3E1 view in GetViews()) {
         view.H3ww(sender, args);
      }
   }
   private void OnLabelStyleChanged(object sender, GxXf<sxyv, WxZ6> args) {
      foreach (e3E1 view in GetViews()) {
         view.v3wx(sender, args);
      }
   }
   private void OnLabelParameterChanged(object sender, GxXf<sxyv, Tx8L> args) {
      foreach (e3E1 view in GetViews()) {
         view.l3w3(sender, args);
      }
   }
   private void OnPortRemoved(object sender, vxXj<YxZ2> args) {
      foreach (e3E1 view in GetViews()) {
         view.K3wV(sender, args);
      }
   }
   private void OnPortAdded(object sender, vxXj<YxZ2> args) {
      foreach (e3E1 view in GetViews()) {
         view.k3wg(sender, args);
      }
   }
   private void OnPortStyleChanged(object sender, GxXf<YxZ2, uxZs> args) {
      foreach (e3E1 view in GetViews()) {
         view.j3wS(sender, args);
      }
   }
   private void OnEdgeRemoved(object sender, vxXj<txO9> args) {
      foreach (e3E1 view in GetViews()) {
         view.W3w0(sender, args);
      }
   }
   private void OnEdgeCreated(object sender, vxXj<txO9> args) {
      foreach (e3E1 view in GetViews()) {
         view.c3we(sender, args);
      }
   }
   private void OnEdgePortsChanged(object sender, c3SV args) {
      // The stored edge states are re-keyed before the views hear about the change, and the
      // returned flag tells each view whether that re-keying happened.
      bool statesChanged = UpdateEdgeStates(args);
      foreach (e3E1 view in GetViews()) {
         view.I3wM(sender, args, statesChanged);
      }
   }
   /// <summary>
   /// Compares the end nodes before a port change (J3SB, x3SR) with the current port owners.
   /// Unchanged ends return false. Swapped ends re-key every state and return true. Any other
   /// change calls v3YG on the edge's container and returns false. Example: an edge moved from A→B
   /// to B→A keeps its states, each now keyed and wired in the new direction.
   /// </summary>
   private bool UpdateEdgeStates(c3SV args) {
      txO9 edge = args.Item;
      INode oldSource = (INode)args.J3SB;
      INode oldTarget = (INode)args.x3SR;
      INode newSource = (INode)edge.SourcePort.Owner;
      INode newTarget = (INode)edge.TargetPort.Owner;
      // A self-loop on A whose ports stay on A passes this test first, so it counts as unchanged
      // rather than reversed.
      if (HasSameEnds(oldSource, oldTarget, newSource, newTarget, edge)) {
         return false;
      }
      if (HasReversedEnds(oldSource, oldTarget, newSource, newTarget, edge)) {
         u3YR<EdgeStateKey, M3Pn> states = edgeStates[edge];
         // With no stored state there is nothing to re-key, but the reversal is still reported to
         // the views.
         if (states == null) {
            return true;
         }
         // ToList snapshots the entries because the loop removes and inserts keys in the same
         // container.
         foreach (KeyValuePair<EdgeStateKey, M3Pn> entry in states.I3Yf.ToList()) {
            EdgeStateKey key = entry.Key;
            M3Pn state = entry.Value;
            // The new key swaps the nodes and collapsed flags. EdgeStateKey orients its fields
            // against the master edge's current ends, so this produces the key that lookups will
            // compute from now on.
            EdgeStateKey reversedKey = new EdgeStateKey(new GxYm(edge, key.TargetNode, key.TargetCollapsed, key.SourceNode, key.SourceCollapsed), this);
            states.H3Yj(key);
            states[reversedKey] = state;
            // The old target end (c3Ea with kind A3E0) becomes the new source, and the old source
            // end (D3Ej with kind v3Eg) becomes the new target. This swaps the state's ends to
            // match its new key.
            state.A3Ph(state.c3Ea, state.A3E0(), state.D3Ej, state.v3Eg());
         }
         return true;
      }
      // The ends moved to other nodes. v3YG is applied to the whole container, and the views are
      // told that no re-keying took place.
      if (edgeStates[edge] != null) {
         edgeStates[edge].v3YG();
      }
      return false;
   }
   /// <summary>
   /// Both helpers compare references with the non-short-circuit &amp; and ignore the edge
   /// argument.
   /// </summary>
   private bool HasSameEnds(INode oldSource, INode oldTarget, INode newSource, INode newTarget, txO9 edge) => oldSource == newSource & oldTarget == newTarget;
   private bool HasReversedEnds(INode oldSource, INode oldTarget, INode newSource, INode newTarget, txO9 edge) => oldSource == newTarget & oldTarget == newSource;
   private void OnEdgeStyleChanged(object sender, GxXf<txO9, ExDs> args) {
      foreach (e3E1 view in GetViews()) {
         view.d3wB(sender, args);
      }
   }
   private void OnNodeLayoutChanged(INode node) {
      foreach (e3E1 view in GetViews()) {
         view.z3c5(node);
      }
   }
   private void OnLabelPreferredSizeChanged(sxyv label) {
      foreach (e3E1 view in GetViews()) {
         view.C3x3(label);
      }
   }
   private void OnPortLocationChanged(YxZ2 port) {
      foreach (e3E1 view in GetViews()) {
         view.d(port);
      }
   }
   /// <summary>
   /// Gets the master graph that is wrapped by this Graph object.
   /// </summary>
   [Fxfb] public ox6I Q3g8 => g3gZ;
   /// <summary>
   /// Extension point that M0Cm calls after constructing a view but before registering it and
   /// before view.e() runs. The base implementation does nothing.
   /// </summary>
   protected virtual void P0CD([Fxfb] o3Ps foldingView) { }
   /// <summary>
   /// Creates a new <see cref="T:zxGs.e3E1" /> view of the master graph.
   /// </summary>
   /// <param name="root">
   /// The root node of the view.
   /// </param>
   /// <param name="isExpanded">
   /// A predicate that determines whether a node that is currently represented is
   /// expanded.
   /// </param>
   [Fxfb] public virtual o3Ps M0Cm([CanBeNull] INode root = default, [CanBeNull] Predicate<INode> isExpanded = default) {
      // A null predicate falls back to IsExpandedByDefault, which reads v3gy on every call.
      // Replacing v3gy later therefore also changes views created this way.
      if (isExpanded == null) {
         isExpanded = IsExpandedByDefault;
      }
      e3E1 view = new e3E1(this, root, isExpanded);
      P0CD(view);
      // Only a weak reference is kept, so registration does not keep the view alive. From here on
      // the view appears in E3gf, before e() is called on it.
      viewReferences.Add(new WeakReference(view));
      view.e();
      return view;
   }
   private bool IsExpandedByDefault(INode node) {
      return v3gy(node);
   }
   /// <summary>
   /// Gets a read-only collection of all <see cref="T:zxGs.e3E1" /> objects providing a view on
   /// the master graph.
   /// </summary>
   /// <seealso cref="M:zxGs.W3xJ.M0Cm(zaldaNia.Graph.INode,System.Predicate{zaldaNia.Graph.INode})" />
   [Fxfb] public IEnumerable<o3Ps> E3gf => views;
   /// <summary>
   /// Fetches the undo engine from the master graph through PxaH.TxaJ. Every undoable operation
   /// checks the result for null and records nothing when no engine is found.
   /// </summary>
   internal PxX7 p33d() => PxaH.TxaJ<PxX7>(g3gZ);
   /// <summary>
   /// Checks if a certain master node is represented in this view.
   /// </summary>
   /// <param name="masterNode">
   /// The node from the master graph.
   /// </param>
   /// <returns>
   /// True if the node is currently represented by a
   /// <see cref="N3SU" /> object.
   /// </returns>
   public virtual bool N0Cs([Fxfb] INode masterNode) => nodeStates[masterNode] != null;
   /// <summary>
   /// Checks if a certain master edge is currently represented by a <see cref="M3Pn" /> object.
   /// </summary>
   /// <param name="id">
   /// The master edge.
   /// </param>
   /// <returns>
   /// True if the master edge is represented by a <see cref="M3Pn" />
   /// object.
   /// </returns>
   /// <exception cref="T:System.ArgumentException">
   /// The master edge of the given <paramref name="id" /> does not belong to the master graph.
   /// </exception>
   public virtual bool H0Cn([Fxfb] GxYm id) {
      // A master edge with no stored states returns false before its membership in the master
      // graph is checked, so a foreign edge without states does not throw here.
      V3BR<EdgeStateKey, M3Pn> states = edgeStates[id.KxYn];
      if (states == null) {
         return false;
      }
      if (!g3gZ.BSo8(id.KxYn)) {
         throw new ArgumentException("The master edge does not belong to the master graph.", "id");
      }
      // When neither end is flagged collapsed, the edge has no state of its own; c0Ct throws for
      // the same case.
      if (!id.qxYu() && !id.MxtW()) {
         return false;
      }
      // The key is oriented to the master edge's direction, so an id with swapped ends finds the
      // same state.
      EdgeStateKey key = new EdgeStateKey(id, this);
      return states[key] != null;
   }
   /// <summary>
   /// Gets the <see cref="N3SU" /> object representing the master node.
   /// </summary>
   /// <param name="masterNode">
   /// The master node.
   /// </param>
   [Fxfb] public virtual N3SU j0CF([Fxfb] INode masterNode) {
      // Unlike N0Cs, this creates the node state on first access. After one call, N0Cs reports the
      // node as represented.
      if (!g3gZ.BSo8(masterNode)) {
         throw new ArgumentException("The master node does not belong to the master graph.", "masterNode");
      }
      return GetOrCreateNodeState(masterNode);
   }
   /// <summary>
   /// Gets all view states of the given master edge, keyed by their edge ids.
   /// </summary>
   internal IEnumerable<KeyValuePair<GxYm, M3Pn>> e33L(txO9 masterEdge) {
      // Rebuilds GxYm ids from the stored keys. It keeps only entries whose two nodes still
      // resolve and lie on the chains that CollectAncestors gathers from the edge's ends. The
      // result is built eagerly into a list, so later graph changes do not alter it.
      u3YR<EdgeStateKey, M3Pn> states = edgeStates[masterEdge];
      if (states != null) {
         var ancestors = CollectAncestors(masterEdge);
         List<KeyValuePair<GxYm, M3Pn>> list = new List<KeyValuePair<GxYm, M3Pn>>();
         using IEnumerator<KeyValuePair<EdgeStateKey, M3Pn>> enumerator = states.I3Yf.GetEnumerator();
         while (enumerator.MoveNext()) {
            KeyValuePair<EdgeStateKey, M3Pn> current = enumerator.Current;
            EdgeStateKey key = current.Key;
            INode source = key.SourceNode;
            INode target = key.TargetNode;
            // Key nodes are held through weak references and read back as null once the node
            // object is gone; such entries are skipped.
            if (source == null) continue;
            
            if (target == null) continue;
            if (!ancestors.Contains(source) || !ancestors.Contains(target)) continue;
            GxYm item = new(masterEdge, source, key.SourceCollapsed, target, key.TargetCollapsed);
            list.Add(new KeyValuePair<GxYm, M3Pn>(item, current.Value));
         }
         return list;
      }
      // When no container exists for the edge, xxDX's YxDD value is returned instead of a list.
      return xxDX<KeyValuePair<GxYm, M3Pn>>.YxDD;
   }
   /// <summary>
   /// Adds the edge's source node and then each node reached by repeatedly applying X0jD, and does
   /// the same starting from the target. Each walk stops at null or at the first node already in
   /// the set, so a shared upper chain is added once and a looping chain still ends. Example:
   /// source a under G under R, and target b under G, gives {a, G, R, b}; the second walk stops at
   /// G.
   /// </summary>
   private ICollection<INode> CollectAncestors([Fxfb] txO9 edge) {
      J3Mk<INode> ancestors = new J3Mk<INode>();
      INode target = Xx6i.wx6k(edge);
      for (INode node = Xx6i.wx61(edge); node != null; node = g3gZ.X0jD(node)) {
         if (ancestors.Contains(node)) {
            break;
         }
         ancestors.Add(node);
      }
      if (target != null) {
         for (INode node = target; node != null; node = g3gZ.X0jD(node)) {
            if (ancestors.Contains(node)) {
               break;
            }
            ancestors.Add(node);
         }
      }
      return ancestors;
   }
   /// <summary>
   /// Gets the master edge of a master edge.
   /// </summary>
   internal virtual txO9 r0Ch(GxYm id) {
      // Returns the master edge itself when no state exists for this id. Otherwise the state's
      // y3EM decides, and V0CY changes that through T3EB.
      if (!g3gZ.BSo8(id.KxYn)) {
         throw new ArgumentException("The master edge does not belong to the master graph.", "edgeId");
      }
      u3YR<EdgeStateKey, M3Pn> states = edgeStates[id.KxYn];
      if (states == null) {
         return id.KxYn;
      }
      EdgeStateKey key = new(id, this);
      M3Pn state = states[key];
      if (state == null) {
         return id.KxYn;
      }
      return state.y3EM();
   }
   /// <summary>
   /// Both edges must belong to the master graph. H33r creates the state if it is missing, with no
   /// view ports, before T3EB is applied.
   /// </summary>
   internal virtual void V0CY(GxYm id, txO9 masterEdge) {
      if (!g3gZ.BSo8(id.KxYn)) {
         throw new ArgumentException("The master edge does not belong to the master graph.", "edgeId");
      }
      if (!g3gZ.BSo8(masterEdge)) {
         throw new ArgumentException("Edge does not belong to the master graph.", "mainEdge");
      }
      H33r(id).T3EB(masterEdge);
   }
   /// <summary>
   /// Gets the <see cref="M3Pn" /> object representing the master edge.
   /// </summary>
   /// <param name="id">
   /// The master edge.
   /// </param>
   /// <exception cref="T:System.ArgumentException">
   /// Thrown if the edge does not belong to the master graph or if its source node
   /// and target node are both expanded.
   /// </exception>
   [Fxfb] public virtual M3Pn c0Ct([Fxfb] GxYm id) {
      if (!g3gZ.BSo8(id.KxYn)) {
         throw new ArgumentException("The master edge does not belong to the master graph.", "id");
      }
      // An id with neither end collapsed is rejected, because such an edge is shown directly by
      // its master edge.
      if (!id.qxYu() && !id.MxtW()) {
         throw new ArgumentException("Both target and source are expanded. This edge doesn't have a state but is represented directly by its master edge.", "id");
      }
      return H33r(id);
   }
   /// <summary>
   /// Removes all <see cref="M3Pn" /> objects representing the master edge.
   /// </summary>
   /// <param name="masterEdge">
   /// The master edge.
   /// </param>
   /// <seealso cref="M:zxGs.W3xJ.c0Ct(zxGs.GxYm)" />
   /// <seealso cref="M:zxGs.W3xJ.J0Cz(zaldaNia.Graph.INode)" />
   public virtual void x0Cu([Fxfb] txO9 masterEdge) {
      // Validates through Q3g8, which returns g3gZ, then lets each live view handle the removal
      // through r3xg. This method leaves the container in edgeStates untouched.
      if (!Q3g8.BSo8(masterEdge)) {
         throw new ArgumentException("The master edge does not belong to the master graph.", "masterEdge");
      }
      foreach (e3E1 view in GetViews()) {
         view.r3xg(masterEdge);
      }
   }
   /// <summary>
   /// Removes all <see cref="N3SU" /> objects representing a master node.
   /// </summary>
   /// <param name="masterNode">
   /// The master node.
   /// </param>
   /// <seealso cref="M:zxGs.W3xJ.j0CF(zaldaNia.Graph.INode)" />
   /// <seealso cref="M:zxGs.W3xJ.x0Cu(zxGs.txO9)" />
   public virtual void J0Cz([Fxfb] INode masterNode) {
      // Each live view handles the removal through v3xV; this method leaves nodeStates itself
      // unchanged.
      if (!Q3g8.BSo8(masterNode)) {
         throw new ArgumentException("The master node does not belong to the master graph.", "masterNode");
      }
      foreach (e3E1 view in GetViews()) {
         view.v3xV(masterNode);
      }
   }
   /// <summary>
   /// Stores the expanded state of a master group node.
   /// </summary>
   /// <param name="node">The group node.</param>
   /// <param name="expanded">The expanded state.</param>
   internal virtual void U0qW(INode node, bool expanded) {
      // The flag stored here is what Y0qP returns, and so what the default predicate reports for
      // the node.
      if (!g3gZ.BSo8(node)) {
         throw new ArgumentException("Node is not part of the master hierarchy.", "groupNode");
      } 
      expandedStates[node] = expanded;
   }
   /// <summary>
   /// Gets the stored expanded state of a master group node.
   /// </summary>
   /// <param name="node">The group node.</param>
   internal virtual bool Y0qP(INode node) {
      // Nodes outside the master graph raise ArgumentOutOfRangeException here, not the
      // ArgumentException that U0qW throws.
      if (!g3gZ.BSo8(node)) {
         throw new ArgumentOutOfRangeException("groupNode", "Node is not part of the master hierarchy.");
      }
      return expandedStates[node];
   }
   /// <summary>
   /// Default expansion predicate for views that M0Cm creates without one; it starts as Y0qP.
   /// </summary>
   [Fxfb] internal Predicate<INode> v3gy {
      get => isExpandedPredicate;
      set {
         if (value == null) {
            throw new ArgumentNullException();
         }
         isExpandedPredicate = value;
      }
   }
   /// <summary>
   /// Always builds a new state and stores it under the id's key, replacing any state already
   /// stored there; H33r instead returns an existing state. The container is created on first use.
   /// </summary>
   internal void b33Z(GxYm id, txO9 masterEdge, YxZ2 sourcePort, YxZ2 targetPort) {
      u3YR<EdgeStateKey, M3Pn> states = edgeStates[id.KxYn];
      if (states == null) {
         states = new u3YR<EdgeStateKey, M3Pn>();
         edgeStates[id.KxYn] = states;
      }
      M3Pn state = CreateEdgeState(id, masterEdge, sourcePort, targetPort);
      states[new EdgeStateKey(id, this)] = state;
   }
   /// <summary>
   /// Builds each end in one of three ways. Without a view port, the end wraps the master edge's
   /// port in a C303 of kind MasterPort. That C303 attaches to the node state's k3S2() when the end
   /// is collapsed and to the id's node otherwise. With a view port, a collapsed end becomes the
   /// node state's D3Si entry (FolderPort) and an expanded end an m30K (ViewPort). Style, tag,
   /// bends and labels are then copied from the master edge.
   /// </summary>
   private M3Pn CreateEdgeState(GxYm id, txO9 masterEdge, YxZ2 sourcePort, YxZ2 targetPort) {
      SxZH sourceEnd;
      k30D sourceKind;
      SxZH targetEnd;
      k30D targetKind;
      if (sourcePort == null) {
         // qxYu is the source-side collapsed flag and cxYh the source node, the same pairing
         // EdgeStateKey and GetAdjacentEdges use; MxtW and PxYt are their target-side
         // counterparts.
         if (id.qxYu()) {
            N3SU nodeState = GetOrCreateNodeState(id.cxYh);
            sourceEnd = new C303(masterEdge.SourcePort, nodeState.k3S2());
         }
         else {
            sourceEnd = new C303(masterEdge.SourcePort, id.cxYh);
         }
         sourceKind = k30D.MasterPort;
      }
      else if (id.qxYu()) {
         sourceKind = k30D.FolderPort;
         sourceEnd = GetOrCreateNodeState(id.cxYh).D3Si(sourcePort);
      }
      else {
         sourceEnd = new m30K(sourcePort, this);
         sourceKind = k30D.ViewPort;
      }
      if (targetPort == null) {
         if (id.MxtW()) {
            N3SU nodeState = GetOrCreateNodeState(id.PxYt);
            targetEnd = new C303(masterEdge.TargetPort, nodeState.k3S2());
         }
         else {
            targetEnd = new C303(masterEdge.TargetPort, id.PxYt);
         }
         targetKind = k30D.MasterPort;
      }
      else if (id.MxtW()) {
         targetKind = k30D.FolderPort;
         targetEnd = GetOrCreateNodeState(id.PxYt).D3Si(targetPort);
      }
      else {
         targetEnd = new m30K(targetPort, this);
         targetKind = k30D.ViewPort;
      }
      M3Pn state = new M3Pn(this, id.KxYn, sourceEnd, sourceKind, targetEnd, targetKind, masterEdge.Tag);
      state.J3PY(masterEdge.Style);
      // Bends go in at consecutive indices 0, 1, 2 … in the master edge's order. Each location
      // passes through cxou.Ux5E and each bend keeps its tag.
      int index = 0;
      foreach (WxLX bend in masterEdge.Bends) {
         state.l3Pt(index++, cxou.Ux5E(bend.Location), bend.Tag);
      }
      foreach (sxyv label in masterEdge.Labels) {
         state.D30E(label.Text, label.LayoutParameter, label.Style, label.PreferredSize, label.Tag);
      }
      return state;
   }
   /// <summary>
   /// Gets the <see cref="M3Pn" /> object representing a given master edge
   /// or creates one if none exists.
   /// </summary>
   /// <param name="id">
   /// The master edge.
   /// </param>
   /// <param name="sourcePort">
   /// The source port if a new <see cref="M3Pn" />
   /// should be created.
   /// </param>
   /// <param name="targetPort">
   /// The target port if a new <see cref="M3Pn" />
   /// should be created.
   /// </param>
   internal M3Pn H33r(GxYm id, YxZ2 sourcePort = default, YxZ2 targetPort = default) {
      // Returns the state stored under the id's oriented key, or creates, stores and returns a new
      // one. The ports matter only on creation; an existing state is returned unchanged even when
      // different ports are passed.
      EdgeStateKey key = new(id, this);
      txO9 masterEdge = id.KxYn;
      u3YR<EdgeStateKey, M3Pn> states = edgeStates[masterEdge];
      M3Pn state;
      if (states != null) {
         state = states[key];
         if (state != null) {
            return state;
         }
      }
      else {
         states = new u3YR<EdgeStateKey, M3Pn>();
         edgeStates[masterEdge] = states;
      }
      state = CreateEdgeState(id, masterEdge, sourcePort, targetPort);
      states[key] = state;
      return state;
   }
   /// <summary>
   /// Rewires the ends of an existing state for new view ports, and returns without effect when no
   /// container or state exists. A null port yields a MasterPort end. The current end is kept when
   /// it is already a master-port end owned by the right node, or by that node's state when
   /// collapsed; otherwise it is wrapped in a new C303. A non-null port yields a ViewPort or
   /// FolderPort end, as in CreateEdgeState.
   /// </summary>
   internal void N33o(GxYm id, YxZ2 sourcePort, YxZ2 targetPort) {
      EdgeStateKey key = new(id, this);
      txO9 masterEdge = id.KxYn;
      u3YR<EdgeStateKey, M3Pn> states = edgeStates[masterEdge];
      if (states == null) {
         return;
      }
      M3Pn state = states[key];
      if (state == null) {
         return;
      }
      SxZH sourceEnd;
      SxZH targetEnd;
      k30D sourceKind;
      k30D targetKind;
      if (sourcePort == null) {
         sourceKind = k30D.MasterPort;
         // D3Ej and v3Eg are the state's current source end and its kind; c3Ea and A3E0 are the
         // target end and its kind.
         if (state.v3Eg() == k30D.MasterPort) {
            if (!id.qxYu()) {
               if (state.D3Ej.H0yo().Owner == id.cxYh) {
                  sourceEnd = state.D3Ej;
               }
               else {
                  sourceEnd = new C303(state.D3Ej, id.cxYh);
               }
            }
            else {
               N3SU nodeState = GetOrCreateNodeState(id.cxYh);
               // For a collapsed source, the owner is compared through PxaH.TxaJ<N3SU>, so an end
               // already attached to this node's state is kept as it is.
               if (PxaH.TxaJ<N3SU>(state.D3Ej.H0yo().Owner) == nodeState) {
                  sourceEnd = state.D3Ej;
               }
               else {
                  sourceEnd = new C303(state.D3Ej, nodeState.k3S2());
               }
            }
         }
         else if (id.qxYu()) {
            N3SU nodeState = GetOrCreateNodeState(id.cxYh);
            sourceEnd = new C303(state.D3Ej, nodeState.k3S2());
         }
         else {
            sourceEnd = new C303(state.D3Ej, id.cxYh);
         }
      }
      else if (!id.qxYu()) {
         sourceEnd = new m30K(sourcePort, this);
         sourceKind = k30D.ViewPort;
      }
      else {
         sourceKind = k30D.FolderPort;
         sourceEnd = GetOrCreateNodeState(id.cxYh).D3Si(sourcePort);
      }
      if (targetPort == null) {
         targetKind = k30D.MasterPort;
         if (state.A3E0() == k30D.MasterPort) {
            if (!id.MxtW()) {
               if (state.c3Ea.H0yo().Owner == id.PxYt) {
                  targetEnd = state.c3Ea;
               }
               else {
                  targetEnd = new C303(state.c3Ea, id.PxYt);
               }
            }
            else {
               N3SU nodeState = GetOrCreateNodeState(id.PxYt);
               if (PxaH.TxaJ<N3SU>(state.c3Ea.H0yo().Owner) == nodeState) {
                  targetEnd = state.c3Ea;
               }
               else {
                  targetEnd = new C303(state.c3Ea, nodeState.k3S2());
               }
            }
         }
         else if (id.MxtW()) {
            N3SU nodeState = GetOrCreateNodeState(id.PxYt);
            targetEnd = new C303(state.c3Ea, nodeState.k3S2());
         }
         else {
            targetEnd = new C303(state.c3Ea, id.PxYt);
         }
      }
      else if (!id.MxtW()) {
         targetEnd = new m30K(targetPort, this);
         targetKind = k30D.ViewPort;
      }
      else {
         targetKind = k30D.FolderPort;
         targetEnd = GetOrCreateNodeState(id.PxYt).D3Si(targetPort);
      }
      // Both ends and both kinds are replaced in a single A3Ph call.
      state.A3Ph(sourceEnd, sourceKind, targetEnd, targetKind);
   }
   /// <summary>
   /// Every node setter and node-label method below goes through here, so touching any node
   /// property from the view side creates that node's state.
   /// </summary>
   private N3SU GetOrCreateNodeState(INode node) {
      N3SU state = nodeStates[node];
      if (state == null) {
         state = CreateNodeState(node);
         nodeStates[node] = state;
      }
      return state;
   }
   /// <summary>
   /// A new node state starts as a copy of the master node. The layout is converted via mxor.cxoI,
   /// each label is copied with its text, parameter, style, preferred size and tag, and each port
   /// is added through a3S6.
   /// </summary>
   private N3SU CreateNodeState(INode node) {
      N3SU state = new N3SU(node, this);
      GxoV layout = node.Layout;
      state.e3SN(mxor.cxoI(layout));
      foreach (sxyv label in node.Labels) {
         state.D30E(label.Text, label.LayoutParameter, label.Style, label.PreferredSize, label.Tag);
      }
      foreach (YxZ2 port in node.S0yk) {
         state.a3S6(port);
      }
      return state;
   }
   /// <summary>
   /// Resolves a node label id to the jxy2 at position nxYA of the node state's r0q0, creating the
   /// node state if needed.
   /// </summary>
   private jxy2 GetNodeLabel(wxYk label) => GetOrCreateNodeState(label.GxYT).r0q0[label.nxYA];
   /// <summary>
   /// Uses the state's D3Ej end when edgeEnd.a() is true and c3Ea otherwise. It returns null when
   /// that end is not a C303, and the callers below treat null as an end with no stored port data.
   /// H33r creates the edge state if it is missing.
   /// </summary>
   [CanBeNull] internal C303 A33Q(MxtV edgeEnd) {
      M3Pn state = H33r(edgeEnd.b());
      return ((!edgeEnd.a()) ? state.c3Ea : state.D3Ej) as C303;
   }
   /// <summary>
   /// Casts the port's owner to INode, so only node ports are accepted, and returns that node
   /// state's D3Si entry for the port.
   /// </summary>
   internal r3gY D33C(YxZ2 port) {
      INode owner = (INode)port.Owner;
      N3SU state = GetOrCreateNodeState(owner);
      return state.D3Si(port);
   }
   private fxLD GetBend(ext0 bend) => H33r(bend.QxtM).W3EG[bend.sxte];
   private jxy2 GetEdgeLabel(rxYp label) => H33r(label.exYD).r0q0[label.txYX];
   /// <summary>
   /// Adds the bend through AddBendCore, then records an AddBendUndoUnit only when undo was
   /// requested, recording is not suspended and an undo engine exists. Every add and remove
   /// operation below follows this order: change first, record second.
   /// </summary>
   [Fxfb] internal fxLD l337(ext0 bend, PointD location, bool undoable) {
      fxLD result = AddBendCore(bend, location);
      if (undoable && undoEnabled) {
         PxX7 undoEngine = p33d();
         if (undoEngine != null) {
            undoEngine.W04E(new AddBendUndoUnit(this, bend, location));
         }
      }
      return result;
   }
   [Fxfb] private fxLD AddBendCore(ext0 bend, PointD location) {
      // The bend is inserted at the id's index sxte in the edge state, then every view receives
      // the new location.
      fxLD result = H33r(bend.QxtM).l3Pt(bend.sxte, location, null);
      foreach (e3E1 view in GetViews()) {
         view.D3wa(bend, location);
      }
      return result;
   }
   internal int r33N(INode node, [Fxfb] WxZ6 style, string text, [Fxfb] Tx8L parameter, SizeD preferredSize, 
      object tag, bool undoable) {
      jxy2 label = new jxy2(default, text, parameter, style, preferredSize, tag);
      int index = AddNodeLabelCore(node, label);
      if (undoable && undoEnabled) {
         PxX7 undoEngine = p33d();
         if (undoEngine != null) {
            undoEngine.W04E(new AddNodeLabelUndoUnit(this, node, index, label));
         }
      }
      return index;
   }
   internal int r33I(GxYm id, WxZ6 style, string text, [Fxfb] Tx8L parameter, SizeD preferredSize, 
      object tag, bool undoable) {
      jxy2 label = new jxy2(default, text, parameter, style, preferredSize, tag);
      int index = AddEdgeLabelCore(id, label);
      if (undoable) {
         if(undoEnabled) {
            PxX7 undoEngine = p33d();
            if (undoEngine != null) {
               undoEngine.W04E(new AddEdgeLabelUndoUnit(this, id, index, label));
            }
         }
      }
      return index;
   }
   internal int v33i(r3gY port, WxZ6 style, string text, [Fxfb] Tx8L parameter, SizeD preferredSize, 
      object tag, bool undoable) {
      jxy2 label = new jxy2(default, text, parameter, style, preferredSize, tag);
      int index = AddPortLabelCore(port, label);
      if (undoable && undoEnabled) {
         PxX7 undoEngine = p33d();
         if (undoEngine != null) {
            undoEngine.W04E(new AddPortLabelUndoUnit(this, port, index, label));
         }
      }
      return index;
   }
   internal int z336(MxtV edgeEnd, WxZ6 style, string text, [Fxfb] Tx8L parameter, SizeD preferredSize, 
      object tag, bool undoable) {
      jxy2 label = new jxy2(default, text, parameter, style, preferredSize, tag);
      int index = AddEdgePortLabelCore(edgeEnd, label);
      if (undoable && undoEnabled) {
         PxX7 undoEngine = p33d();
         if (undoEngine != null) {
            undoEngine.W04E(new AddEdgePortLabelUndoUnit(this, edgeEnd, index, label));
         }
      }
      return index;
   }
   /// <summary>
   /// Returns Count − 1 after v30c, the index of the last label. Example: a node state with two
   /// labels returns 2 after the add. The undo units store this index to remove the label again.
   /// </summary>
   private int AddNodeLabelCore(INode node, jxy2 label) {
      N3SU state = GetOrCreateNodeState(node);
      state.v30c(label);
      foreach (e3E1 view in GetViews()) {
         view.F3xE(node, label);
      }
      return state.r0q0.Count - 1;
   }
   private int AddEdgeLabelCore(GxYm id, jxy2 label) {
      M3Pn state = H33r(id);
      state.v30c(label);
      foreach (e3E1 view in GetViews()) {
         view.v3xc(id, label);
      }
      return state.r0q0.Count - 1;
   }
   /// <summary>
   /// The label is stored on the passed r3gY itself, and the views are notified with port.b()
   /// rather than the r3gY.
   /// </summary>
   private int AddPortLabelCore(r3gY port, jxy2 label) {
      port.v30c(label);
      foreach (e3E1 view in GetViews()) {
         view.I3xw(port.b(), label);
      }
      return port.r0q0.Count - 1;
   }
   /// <summary>
   /// When the edge end has no C303 data, no label is added, no view is notified, and 0 is
   /// returned.
   /// </summary>
   private int AddEdgePortLabelCore(MxtV edgeEnd, jxy2 label) {
      C303 port = A33Q(edgeEnd);
      if (port == null) {
         return 0;
      }
      port.v30c(label);
      foreach (e3E1 view in GetViews()) {
         view.d3xx(edgeEnd, label);
      }
      return port.r0q0.Count - 1;
   }
   /// <summary>
   /// Enter a region of code in which change events are disabled for the view.
   /// This is intended to be used in a <c>using</c> block.
   /// </summary>
   internal IDisposable e() => new UndoSuspension(this);
   /// <summary>
   /// The undo unit stores the location of the passed WxLX after cxou.Ux5E, not the location of the
   /// bend removed from the state.
   /// </summary>
   internal void G331(ext0 bendId, WxLX bend, bool undoable) {
      RemoveBendCore(bendId);
      if (undoable && undoEnabled) {
         PxX7 undoEngine = p33d();
         if (undoEngine != null) {
            undoEngine.W04E(new RemoveBendUndoUnit(this, bendId, cxou.Ux5E(bend.Location)));
         }
      }
   }
   internal void k33k(wxYk label, bool undoable) {
      jxy2 removed = RemoveNodeLabelCore(label);
      if (undoable && undoEnabled) {
         PxX7 undoEngine = p33d();
         if (undoEngine != null) {
            undoEngine.W04E(new RemoveNodeLabelUndoUnit(this, label.GxYT, removed));
         }
      }
   }
   internal void D33A(rxYp label, bool undoable) {
      jxy2 removed = RemoveEdgeLabelCore(label);
      if (undoable && undoEnabled) {
         PxX7 undoEngine = p33d();
         if (undoEngine != null) {
            undoEngine.W04E(new RemoveEdgeLabelUndoUnit(this, label.exYD, removed));
         }
      }
   }
   internal void C33T(r3gY port, int index, bool undoable) {
      jxy2 removed = RemovePortLabelCore(port, index);
      if (undoable && undoEnabled) {
         PxX7 undoEngine = p33d();
         if (undoEngine != null) {
            undoEngine.W04E(new RemovePortLabelUndoUnit(this, port, removed));
         }
      }
   }
   internal void m33p(MxtV edgeEnd, int index, bool undoable) {
      jxy2 removed = RemoveEdgePortLabelCore(edgeEnd, index);
      if (undoable && undoEnabled) {
         PxX7 undoEngine = p33d();
         if (undoEngine != null) {
            undoEngine.W04E(new RemoveEdgePortLabelUndoUnit(this, edgeEnd, removed));
         }
      }
   }
   /// <summary>
   /// Removes the bend only when index sxte lies inside W3EG and returns it; otherwise it returns
   /// null. The views are notified in either case, and the undo units use the returned bend to
   /// remember its last location.
   /// </summary>
   private fxLD RemoveBendCore(ext0 bend) {
      M3Pn state = H33r(bend.QxtM);
      fxLD result = null;
      if (state.W3EG.Count > bend.sxte) {
         result = state.W3EG[bend.sxte];
         state.W3Pz(bend.sxte);
      }
      foreach (e3E1 view in GetViews()) {
         view.j3w8(bend);
      }
      return result;
   }
   /// <summary>
   /// Index nxYA is checked against r0q0. An out-of-range index removes nothing and returns null,
   /// but the views still receive Y3wu. The label returned by X30w is what the undo unit re-adds.
   /// </summary>
   private jxy2 RemoveNodeLabelCore(wxYk label) {
      N3SU state = GetOrCreateNodeState(label.GxYT);
      jxy2 result = null;
      if (state.r0q0.Count > label.nxYA) {
         result = state.X30w(label.nxYA);
      }
      foreach (e3E1 view in GetViews()) {
         view.Y3wu(label);
      }
      return result;
   }
   private jxy2 RemoveEdgeLabelCore(rxYp label) {
      M3Pn state = H33r(label.exYD);
      jxy2 result = null;
      if (state.r0q0.Count > label.txYX) {
         result = state.X30w(label.txYX);
      }
      foreach (e3E1 view in GetViews()) {
         view.V3wz(label);
      }
      return result;
   }
   private jxy2 RemovePortLabelCore(r3gY port, int index) {
      jxy2 result = null;
      if (port.r0q0.Count > index) {
         result = port.X30w(index);
      }
      foreach (e3E1 view in GetViews()) {
         view.l3xW(port, index);
      }
      return result;
   }
   /// <summary>
   /// The end is taken straight from the state instead of through A33Q, so its labels are removed
   /// whatever the end's type. Out-of-range indices return null, and the views are notified in
   /// either case.
   /// </summary>
   private jxy2 RemoveEdgePortLabelCore(MxtV edgeEnd, int index) {
      M3Pn state = H33r(edgeEnd.b());
      jxy2 result = null;
      if (state != null) {
         SxZH port = (edgeEnd.a() ? state.D3Ej : state.c3Ea);
         if (port.r0q0.Count > index) {
            result = port.X30w(index);
         }
      }
      foreach (e3E1 view in GetViews()) {
         view.d3xP(edgeEnd, index);
      }
      return result;
   }
   /// <summary>
   /// Copies the current layout into a RectD before delegating, so the undo unit receives the
   /// bounds as they were before this change.
   /// </summary>
   internal void n33F(INode node, RectD bounds, bool undoable) {
      GxoV layout = GetOrCreateNodeState(node).Layout;
      var oldBounds = new RectD(layout.X, layout.Y, layout.Width, layout.Height);
      SetValue<RectD>("Set Node Bounds", value => SetNodeBoundsCore(node, value), oldBounds, bounds, undoable);
   }
   private void SetNodeBoundsCore(INode node, RectD bounds) {
      GetOrCreateNodeState(node).e3SN(bounds);
      foreach (e3E1 view in GetViews()) {
         view.X3wj(node, bounds);
      }
   }
   internal void V33Y(ext0 bend, PointD location, bool undoable) {
      PointD oldLocation = GetBend(bend).Location;
      SetValue<PointD>("Set Bend Location", value => SetBendLocationCore(bend, value), oldLocation, location, undoable);
   }
   private void SetBendLocationCore(ext0 bend, PointD location) {
      GetBend(bend).VxLm(location);
      foreach (e3E1 view in GetViews()) {
         view.k3wd(bend, location);
      }
   }
   internal void v33u(wxYk label, string text, bool undoable) {
      string oldText = GetNodeLabel(label).Text;
      SetValue<string>("Set Label Text", value => SetNodeLabelTextCore(label, value), oldText, text, undoable);
   }
   /// <summary>
   /// Shared path for every undoable property change. object.Equals decides: equal values, two
   /// nulls included, change nothing, notify no view and record nothing. Otherwise the setter runs
   /// at once. If undo was requested, is not suspended and an engine exists, an a3Mp&lt;T&gt; unit
   /// is recorded with the name, setter and both values. Example: text "A" to "A" is a no-op; "A"
   /// to "B" calls the setter once.
   /// </summary>
   private void SetValue<T>(string name, a3Mp<T>.t3Mn setter,
      T oldValue, T newValue, bool undoable) {
      if (!object.Equals(oldValue, newValue)) {
         setter(newValue);
         if (undoable && undoEnabled) {
            PxX7 undoEngine = p33d();
            if (undoEngine != null) {
               undoEngine.W04E(new a3Mp<T>(name, setter, oldValue, newValue));
            }
         }
      }
   }
   private void SetNodeLabelTextCore(wxYk label, string text) {
      GetNodeLabel(label).Mxyp(text);
      foreach (e3E1 view in GetViews()) {
         view.X3wL(label, text);
      }
   }
   internal void D3VP(rxYp label, string text, bool undoable) {
      string oldText = GetEdgeLabel(label).Text;
      SetValue<string>("Set Label Text", value => SetEdgeLabelTextCore(label, value), oldText, text, undoable);
   }
   private void SetEdgeLabelTextCore(rxYp label, string text) {
      GetEdgeLabel(label).Mxyp(text);
      foreach (e3E1 view in GetViews()) {
         view.H3wi(label, text);
      }
   }
   internal void I3Vc(YxZ2 port, int index, string text, bool undoable) {
      string oldText = D33C(port).r0q0[index].Text;
      SetValue<string>("Set Label Text", value => SetPortLabelTextCore(port, index, value), oldText, text, undoable);
   }
   private void SetPortLabelTextCore(YxZ2 port, int index, string text) {
      D33C(port).r0q0[index].Mxyp(text);
      foreach (e3E1 view in GetViews()) {
         view.S3wT(port, index, text);
      }
   }
   internal void f3Vx(MxtV edgeEnd, int index, string text, bool undoable) {
      string oldText = A33Q(edgeEnd).r0q0[index].Text;
      SetValue<string>("Set Label Text", value => SetEdgePortLabelTextCore(edgeEnd, index, value), oldText, text, undoable);
   }
   private void SetEdgePortLabelTextCore(MxtV edgeEnd, int index, string text) {
      A33Q(edgeEnd).r0q0[index].Mxyp(text);
      foreach (e3E1 view in GetViews()) {
         view.D3wp(edgeEnd, index, text);
      }
   }
   internal void s3VV(wxYk label, [Fxfb] Tx8L parameter, bool undoable) {
      Tx8L oldParameter = GetNodeLabel(label).dxZV;
      SetValue<Tx8L>("Set Label Parameter", value => SetNodeLabelParameterCore(label, value), oldParameter, parameter, undoable);
   }
   private void SetNodeLabelParameterCore(wxYk label, [Fxfb] Tx8L parameter) {
      GetNodeLabel(label).HxyX(parameter);
      foreach (e3E1 view in GetViews()) {
         view.f3w9(label, parameter);
      }
   }
   internal void U3VS(rxYp label, [Fxfb] Tx8L parameter, bool undoable) {
      Tx8L oldParameter = GetEdgeLabel(label).dxZV;
      SetValue<Tx8L>("Set Label Parameter", value => SetEdgeLabelParameterCore(label, value), oldParameter, parameter, undoable);
   }
   private void SetEdgeLabelParameterCore(rxYp label, [Fxfb] Tx8L parameter) {
      GetEdgeLabel(label).HxyX(parameter);
      foreach (e3E1 view in GetViews()) {
         view.d3wQ(label, parameter);
      }
   }
   internal void h3Ve(YxZ2 port, int index, [Fxfb] Tx8L parameter, bool undoable) {
      Tx8L oldParameter = D33C(port).r0q0[index].dxZV;
      SetValue<Tx8L>("Set Label Text", value => SetPortLabelParameterCore(port, index, value), oldParameter, parameter, undoable);
   }
   private void SetPortLabelParameterCore(YxZ2 port, int index, Tx8L parameter) {
      D33C(port).r0q0[index].HxyX(parameter);
      foreach (e3E1 view in GetViews()) {
         view.I3wq(port, index, parameter);
      }
   }
   internal void q3VB(MxtV edgeEnd, int index, [Fxfb] Tx8L parameter, bool undoable) {
      Tx8L oldParameter = A33Q(edgeEnd).r0q0[index].dxZV;
      SetValue<Tx8L>("Set Label Text", value => SetEdgePortLabelParameterCore(edgeEnd, index, value), oldParameter, parameter, undoable);
   }
   private void SetEdgePortLabelParameterCore(MxtV edgeEnd, int index, Tx8L parameter) {
      A33Q(edgeEnd).r0q0[index].HxyX(parameter);
      foreach (e3E1 view in GetViews()) {
         view.S3wC(edgeEnd, index, parameter);
      }
   }
   internal void y3VR(rxYp label, object tag, bool undoable) {
      object oldTag = GetEdgeLabel(label).Tag;
      SetValue<object>("Set Label Tag", value => SetEdgeLabelTagCore(label, value), oldTag, tag, undoable);
   }
   private void SetEdgeLabelTagCore(rxYp label, object tag) {
      GetEdgeLabel(label).AxyD(tag);
      foreach (e3E1 view in GetViews()) {
         view.q3w7(label, tag);
      }
   }
   internal void V3VK(ext0 bend, object tag, bool undoable) {
      object oldTag = GetBend(bend).Tag;
      SetValue<object>("Set Bend Tag", value => SetBendTagCore(bend, value), oldTag, tag, undoable);
   }
   private void SetBendTagCore(ext0 bend, object tag) {
      GetBend(bend).dxLs(tag);
      foreach (e3E1 view in GetViews()) {
         view.N3wI(bend, tag);
      }
   }
   internal void y3V8(wxYk label, object tag, bool undoable) {
      object oldTag = GetNodeLabel(label).Tag;
      SetValue<object>("Set Label Tag", value => SetNodeLabelTagCore(label, value), oldTag, tag, undoable);
   }
   private void SetNodeLabelTagCore(wxYk label, object tag) {
      GetNodeLabel(label).AxyD(tag);
      foreach (e3E1 view in GetViews()) {
         view.Q3wO(label, tag);
      }
   }
   internal void p3Vf(YxZ2 port, int index, object tag, bool undoable) {
      object oldTag = D33C(port).r0q0[index].Tag;
      SetValue<object>("Set Label Tag", value => SetPortLabelTagCore(port, index, value), oldTag, tag, undoable);
   }
   private void SetPortLabelTagCore(YxZ2 port, int index, object tag) {
      D33C(port).r0q0[index].AxyD(tag);
      foreach (e3E1 view in GetViews()) {
         view.z3wU(port, index, tag);
      }
   }
   internal void t3VL(MxtV edgeEnd, int index, object tag, bool undoable) {
      object oldTag = A33Q(edgeEnd).r0q0[index].Tag;
      SetValue<object>("Set Label Tag", value => SetEdgePortLabelTagCore(edgeEnd, index, value), oldTag, tag, undoable);
   }
   private void SetEdgePortLabelTagCore(MxtV edgeEnd, int index, object tag) {
      A33Q(edgeEnd).r0q0[index].AxyD(tag);
      foreach (e3E1 view in GetViews()) {
         view.q3wN(edgeEnd, index, tag);
      }
   }
   internal void z3VZ(wxYk label, [Fxfb] WxZ6 style, bool undoable) {
      WxZ6 oldStyle = GetNodeLabel(label).Hxyt;
      SetValue<WxZ6>("Set Label Style", value => SetNodeLabelStyleCore(label, value), oldStyle, style, undoable);
   }
   private void SetNodeLabelStyleCore(wxYk label, [Fxfb] WxZ6 style) {
      GetNodeLabel(label).CxyA(style);
      foreach (e3E1 view in GetViews()) {
         view.L3wy(label, style);
      }
   }
   internal void F3Vr(rxYp label, [Fxfb] WxZ6 style, bool undoable) {
      WxZ6 oldStyle = GetEdgeLabel(label).Hxyt;
      SetValue<WxZ6>("Set Label Style", value => SetEdgeLabelStyleCore(label, value), oldStyle, style, undoable);
   }
   private void SetEdgeLabelStyleCore(rxYp label, [Fxfb] WxZ6 style) {
      GetEdgeLabel(label).CxyA(style);
      foreach (e3E1 view in GetViews()) {
         view.k3w6(label, style);
      }
   }
   internal void E3V5(MxtV edgeEnd, int index, [Fxfb] WxZ6 style, bool undoable) {
      WxZ6 oldStyle = A33Q(edgeEnd).r0q0[index].Hxyt;
      SetValue<WxZ6>("Set Label Style", value => SetEdgePortLabelStyleCore(edgeEnd, index, value), oldStyle, style, undoable);
   }
   private void SetEdgePortLabelStyleCore(MxtV edgeEnd, int index, [Fxfb] WxZ6 style) {
      A33Q(edgeEnd).r0q0[index].CxyA(style);
      foreach (e3E1 view in GetViews()) {
         view.X3wv(edgeEnd, index, style);
      }
   }
   internal void l3V9(YxZ2 port, int index, [Fxfb] WxZ6 style, bool undoable) {
      WxZ6 oldStyle = D33C(port).r0q0[index].Hxyt;
      SetValue<WxZ6>("Set Label Style", value => SetPortLabelStyleCore(port, index, value), oldStyle, style, undoable);
   }
   private void SetPortLabelStyleCore(YxZ2 port, int index, [Fxfb] WxZ6 style) {
      D33C(port).r0q0[index].CxyA(style);
      foreach (e3E1 view in GetViews()) {
         view.A3wH(port, index, style);
      }
   }
   internal void Q3VC(wxYk label, SizeD size, bool undoable) {
      SizeD oldSize = GetNodeLabel(label).Exyu();
      // The old value passed on is a new SizeD built from the width and height returned by Exyu.
      SetValue<SizeD>("Set Preferred Size", value => SetNodeLabelSizeCore(label, value), new SizeD(oldSize.Width, oldSize.Height), size, undoable);
   }
   private void SetNodeLabelSizeCore(wxYk label, SizeD size) {
      GetNodeLabel(label).WxyT(size);
      foreach (e3E1 view in GetViews()) {
         view.m3w4(label, size);
      }
   }
   internal void q3VO(rxYp label, SizeD size, bool undoable) {
      SizeD oldSize = GetEdgeLabel(label).Exyu();
      SetValue<SizeD>("Set Preferred Size", value => SetEdgeLabelSizeCore(label, value), new SizeD(oldSize.Width, oldSize.Height), size, undoable);
   }
   private void SetEdgeLabelSizeCore(rxYp label, SizeD size) {
      GetEdgeLabel(label).WxyT(size);
      foreach (e3E1 view in GetViews()) {
         view.j3w1(label, size);
      }
   }
   internal void g3VU(MxtV edgeEnd, int index, SizeD size, bool undoable) {
      SizeD oldSize = A33Q(edgeEnd).r0q0[index].Exyu();
      SetValue<SizeD>("Set Preferred Size", value => SetEdgePortLabelSizeCore(edgeEnd, index, value), new SizeD(oldSize.Width, oldSize.Height), size, undoable);
   }
   private void SetEdgePortLabelSizeCore(MxtV edgeEnd, int index, SizeD size) {
      A33Q(edgeEnd).r0q0[index].WxyT(size);
      foreach (e3E1 view in GetViews()) {
         view.D3wk(edgeEnd, index, size);
      }
   }
   internal void S3VI(YxZ2 port, int index, SizeD size, bool undoable) {
      SizeD oldSize = D33C(port).r0q0[index].Exyu();
      SetValue<SizeD>("Set Preferred Size", value => SetPortLabelSizeCore(port, index, value), new SizeD(oldSize.Width, oldSize.Height), size, undoable);
   }
   private void SetPortLabelSizeCore(YxZ2 port, int index, SizeD size) {
      D33C(port).r0q0[index].WxyT(size);
      foreach (e3E1 view in GetViews()) {
         view.h3wA(port, index, size);
      }
   }
   /// <summary>
   /// When the end has no C303, the core method runs directly: nothing is compared or recorded, and
   /// only the views are notified. y3VX and r3Vm handle a missing C303 the same way.
   /// </summary>
   internal void s3V6(MxtV edgeEnd, uxZs style, bool undoable) {
      C303 port = A33Q(edgeEnd);
      if (port == null) {
         SetEdgePortStyleCore(edgeEnd, style);
         return;
      }
      uxZs oldStyle = port.wSUZ;
      SetValue<uxZs>("Set Port Style", value => SetEdgePortStyleCore(edgeEnd, value), oldStyle, style, undoable);
   }
   private void SetEdgePortStyleCore(MxtV edgeEnd, uxZs style) {
      // A33Q is called again inside the core method, so undo and redo act on whatever C303 exists
      // at that moment.
      C303 port = A33Q(edgeEnd);
      if (port != null) {
         port.NxZJ(style);
      }
      foreach (e3E1 view in GetViews()) {
         view.O3wo(edgeEnd, style);
      }
   }
   internal void i3V2(YxZ2 port, uxZs style, bool undoable) {
      uxZs oldStyle = D33C(port).wSUZ;
      SetValue<uxZs>("Set Port Style", value => SetPortStyleCore(port, value), oldStyle, style, undoable);
   }
   private void SetPortStyleCore(YxZ2 port, uxZs style) {
      D33C(port).NxZJ(style);
      foreach (e3E1 view in GetViews()) {
         view.W3w5(port, style);
      }
   }
   internal void B3VJ(INode node, [Fxfb] Fxkm style, bool undoable) {
      // Reading the old style creates the node state if necessary, so the comparison always has a
      // state to read from.
      Fxkm oldStyle = GetOrCreateNodeState(node).O3Sp;
      SetValue<Fxkm>("Set Node Style", value => SetNodeStyleCore(node, value), oldStyle, style, undoable);
   }
   private void SetNodeStyleCore(INode node, Fxkm style) {
      GetOrCreateNodeState(node).J3SI(style);
      foreach (e3E1 view in GetViews()) {
         view.u3wZ(node, style);
      }
   }
   internal void k3Vk(GxYm id, ExDs style, bool undoable) {
      // H33r creates the edge state if needed before its current style S3EL is compared.
      ExDs oldStyle = H33r(id).S3EL;
      SetValue<ExDs>("Set Edge Style", value => SetEdgeStyleCore(id, value), oldStyle, style, undoable);
   }
   private void SetEdgeStyleCore(GxYm id, ExDs style) {
      H33r(id).J3PY(style);
      foreach (e3E1 view in GetViews()) {
         view.C3wl(id, style);
      }
   }
   internal void h3VT(GxYm id, object tag, bool undoable) {
      object oldTag = H33r(id).Tag;
      SetValue<object>("Set Tag", value => SetEdgeTagCore(id, value), oldTag, tag, undoable);
   }
   private void SetEdgeTagCore(GxYm id, object tag) {
      H33r(id).h3PF(tag);
      foreach (e3E1 view in GetViews()) {
         view.G3wr(id, tag);
      }
   }
   internal void y3VX(MxtV edgeEnd, [Fxfb] fxZm location, bool undoable) {
      C303 port = A33Q(edgeEnd);
      if (port == null) {
         SetEdgePortLocationCore(edgeEnd, location);
         return;
      }
      fxZm oldLocation = port.m0yL;
      SetValue<fxZm>("Set Port Location", value => SetEdgePortLocationCore(edgeEnd, value), oldLocation, location, undoable);
   }
   private void SetEdgePortLocationCore(MxtV edgeEnd, fxZm location) {
      C303 port = A33Q(edgeEnd);
      if (port != null) {
         port.hxZ1(location);
      }
      foreach (e3E1 view in GetViews()) {
         view.L3wF(edgeEnd, location);
      }
   }
   internal void r3Vm(MxtV edgeEnd, object tag, bool undoable) {
      C303 port = A33Q(edgeEnd);
      if (port == null) {
         SetEdgePortTagCore(edgeEnd, tag);
         return;
      }
      object oldTag = port.Tag;
      SetValue<object>("Set Port Tag", value => SetEdgePortTagCore(edgeEnd, value), oldTag, tag, undoable);
   }
   private void SetEdgePortTagCore(MxtV edgeEnd, object tag) {
      C303 port = A33Q(edgeEnd);
      if (port != null) {
         port.b30S(tag);
      }
      foreach (e3E1 view in GetViews()) {
         view.i3wY(edgeEnd, tag);
      }
   }
   internal void Q3Vn(YxZ2 port, fxZm location, bool undoable) {
      fxZm oldLocation = D33C(port).m0yL;
      SetValue<fxZm>("Set Port Location", value => SetPortLocationCore(port, value), oldLocation, location, undoable);
   }
   private void SetPortLocationCore(YxZ2 port, fxZm location) {
      D33C(port).hxZ1(location);
      foreach (e3E1 view in GetViews()) {
         view.J3wh(port, location);
      }
   }
   internal void L3Vh(YxZ2 port, object tag, bool undoable) {
      object oldTag = D33C(port).Tag;
      SetValue<object>("Set Tag", value => SetPortTagCore(port, value), oldTag, tag, undoable);
   }
   private void SetPortTagCore(YxZ2 port, object tag) {
      // The port tag is assigned through the Tag property, while the other core setters here call
      // methods on the stored objects.
      D33C(port).Tag = tag;
      foreach (e3E1 view in GetViews()) {
         view.Y3wt(port, tag);
      }
   }
   /// <summary>
   /// Stores the state of sourceId under id's key as well, so both keys refer to the same M3Pn
   /// object and a change through one is seen through the other. The state for sourceId is created
   /// first if it is missing.
   /// </summary>
   internal void T3Vt(GxYm id, GxYm sourceId) {
      M3Pn state = H33r(sourceId);
      EdgeStateKey key = new (id, this);
      txO9 masterEdge = id.KxYn;
      u3YR<EdgeStateKey, M3Pn> states = edgeStates[masterEdge];
      if (states == null) {
         states = new u3YR<EdgeStateKey, M3Pn>();
         edgeStates[masterEdge] = states;
      }
      states[key] = state;
   }
   /// <summary>
   /// Removes id's entry. If that entry held a state, it stores the result of that state's e()
   /// under the same key, with T3EB applied using the id's master edge.
   /// </summary>
   internal void F3Vu(GxYm id) {
      txO9 masterEdge = id.KxYn;
      u3YR<EdgeStateKey, M3Pn> states = edgeStates[masterEdge];
      if (states != null) {
         EdgeStateKey key = new (id, this);
         M3Pn state = states[key];
         states.H3Yj(key);
         if (state != null) {
            M3Pn copy = state.e();
            copy.T3EB(id.KxYn);
            states[key] = copy;
         }
      }
   }
   /// <summary>
   /// Does the same replacement as F3Vu, but only when the state's y3EM differs from the id's
   /// master edge, and without removing the key first.
   /// </summary>
   internal void h3Vz(GxYm id) {
      txO9 masterEdge = id.KxYn;
      V3BR<EdgeStateKey, M3Pn> states = edgeStates[masterEdge];
      if (states != null) {
         EdgeStateKey key = new (id, this);
         M3Pn state = states[key];
         if (state != null && state.y3EM() != id.KxYn) {
            M3Pn copy = state.e();
            copy.T3EB(id.KxYn);
            states[key] = copy;
         }
      }
   }
   /// <returns>
   /// The relative location of the absolute position <c>location</c>
   /// within the given <c>bounds</c>.
   /// </returns>
   /// <remarks>
   /// If the width or height of the <c>bounds</c> is <c>0</c>,
   /// the appropriate coordinate is set to <c>0.5</c>.
   /// </remarks>
   internal static PointD O3gW(GxoV bounds, PointD location) {
      // Each axis is mapped separately. Example: bounds X 10, Y 20, width 100, height 0 and
      // location (35, 50) give x = (35 − 10) / 100 = 0.25, while the zero height gives y = 0.5.
      PointD result = default(PointD);
      if (bounds.Width != 0.0) {
         result = new PointD((location.X - bounds.X) / bounds.Width, result.Y);
      }
      else {
         result = new PointD(0.5, result.Y);
      }
      if (bounds.Height != 0.0) {
         result = new PointD(result.X, (location.Y - bounds.Y) / bounds.Height);
      }
      else {
         result = new PointD(result.X, 0.5);
      }
      return result;
   }
   /// <summary>
   /// Removes only the state stored under this id's oriented key; the container stays in
   /// edgeStates.
   /// </summary>
   internal void d(GxYm id) {
      u3YR<EdgeStateKey, M3Pn> states = edgeStates[id.KxYn];
      states?.H3Yj(new EdgeStateKey(id, this));
   }
   /// <summary>
   /// Removes the given view's reference and, in the same pass, every reference whose target has
   /// been collected. The decrement before the closing increment keeps the index on the element
   /// that slid into the freed slot. Example: [dead, A, view] ends as [A] after three iterations.
   /// </summary>
   internal void E3gP(e3E1 view) {
      int index = 0;
      while (index < viewReferences.Count) {
         WeakReference weakReference = viewReferences[index];
         if (!weakReference.IsAlive) {
            viewReferences.RemoveAt(index);
            index--;
         }
         else if (weakReference.Target == view) {
            viewReferences.RemoveAt(index);
            index--;
         }
         index++;
      }
   }
   /// <summary>
   /// Reverses the bend order of every state of a view edge's master edge. It resolves the master
   /// edge through the view and collects its states with e33L before calling Xx6i.Ox6p on the
   /// master graph. For each state it then copies W3EG, calls S3EW, and re-inserts the copies
   /// last-first with a3Pu, keeping each bend's tag. Example: bends p, q, r go back as r at 0, q at
   /// 1, p at 2.
   /// </summary>
   internal static void b3gE(o3Ps view, txO9 edge) {
      W3xJ manager = view.b0C9;
      txO9 masterEdge = view.s0C1<txO9>(edge);
      // e33L builds its list before Ox6p runs, so the states visited are those present beforehand.
      IEnumerable<KeyValuePair<GxYm, M3Pn>> states = manager.e33L(masterEdge);
      Xx6i.Ox6p(manager.Q3g8, masterEdge);
      using IEnumerator<KeyValuePair<GxYm, M3Pn>> enumerator = states.GetEnumerator();
      while (enumerator.MoveNext()) {
         KeyValuePair<GxYm, M3Pn> current = enumerator.Current;
         M3Pn state = current.Value;
         List<fxLD> bends = state.W3EG.ToList();
         state.S3EW();
         int index = 0;
         for (int i = bends.Count - 1; i >= 0; i--) {
            fxLD bend = bends[i];
            state.a3Pu(cxou.Ux5E((jxy3)bend.Location), index++).Tag = bend.Tag;
         }
      }
   }
   /// <summary>
   /// Gets all master nodes contained in the given group node, descending into
   /// child group nodes that are expanded in the view.
   /// </summary>
   [Fxfb] public IEnumerable<INode> L3gc([Fxfb] o3Ps view, [Fxfb] INode groupNode) {
      INode masterNode;
      // The group node may come from the master graph or from the view's graph bS27; a view node
      // is mapped to its master node with s0C1. GetAdjacentEdges applies the same three checks.
      if (Q3g8.BSo8(groupNode)) {
         masterNode = groupNode;
      }
      else if (view.bS27.BSo8(groupNode)) {
         masterNode = view.s0C1<INode>(groupNode);
      }
      else {
         throw new ArgumentException("The node does not belong to this graph.", "groupNode");
      }
      if (!Q3g8.z0jh(masterNode)) {
         throw new ArgumentException("The node is no group node.", "groupNode");
      }
      if (view.q0CT<INode>(masterNode) == null) {
         throw new ArgumentException("The node is currently not represented in the view.", "groupNode");
      }
      List<INode> result = new List<INode>();
      // Example: G with children A (a collapsed group holding a) and B (an expanded group holding
      // b) yields [A, B, b].
      CollectChildren(view, masterNode, result);
      return result;
   }
   /// <summary>
   /// Depth-first, with each child added before its own children. Only group children that the view
   /// reports as expanded are entered.
   /// </summary>
   private void CollectChildren(o3Ps view, INode groupNode, List<INode> result) {
      foreach (INode child in Q3g8.j0jn(groupNode)) {
         result.Add(child);
         if (Q3g8.z0jh(child) && view.IsExpanded(child)) {
            CollectChildren(view, child, result);
         }
      }
   }
   /// <summary>
   /// Returns the edges touching the group's subtree as they would appear with the group treated as
   /// expanded; j3g3 gives the same with the group treated as collapsed.
   /// </summary>
   [Fxfb] public IEnumerable<GxYm> A3gx([Fxfb] o3Ps view, [Fxfb] INode groupNode)
   => GetAdjacentEdges(view, groupNode, true);

   [Fxfb] public IEnumerable<GxYm> j3g3([Fxfb] o3Ps view, [Fxfb] INode groupNode) {
      return GetAdjacentEdges(view, groupNode, false);
   }
   private IEnumerable<GxYm> GetAdjacentEdges([Fxfb] o3Ps view,
      [Fxfb] INode groupNode, bool expanded) {
      INode masterNode;
      if (Q3g8.BSo8(groupNode)) {
         masterNode = groupNode;
      }
      else if (view.bS27.BSo8(groupNode)) {
         masterNode = view.s0C1<INode>(groupNode);
      }
      else {
         throw new ArgumentException("The node does not belong to this graph.", "groupNode");
      }
      if (!Q3g8.z0jh(masterNode)) {
         throw new ArgumentException("The node is no group node.", "groupNode");
      }
      if (view.q0CT<INode>(masterNode) == null) {
         throw new ArgumentException("The node is currently not represented in the view.",
            "groupNode");
      }
      // representatives maps each node of the subtree to the node that stands for it in the view.
      // That is the node itself when every group above it, up to the queried group, is expanded.
      // Otherwise it is the highest collapsed group on that path.
      Dictionary<INode, INode> representatives = new Dictionary<INode, INode>();
      J3Mk<txO9> edges = new J3Mk<txO9>();
      List<INode> pending = new List<INode>();
      representatives[masterNode] = masterNode;
      pending.Add(masterNode);
      while (pending.Count > 0) {
         // pending works as a stack, so the last entry is taken next. Each visited node
         // contributes all its adjacent edges from D0lF, so edges of hidden nodes are gathered
         // too.
         INode node = pending[pending.Count - 1];
         pending.Remove(node);
         edges.a(Q3g8.D0lF((Lx9w)node, Hxv2.All));
         if (!Q3g8.z0jh(node)) {
            continue;
         }
         INode representative = representatives[node];
         // Only a node that is its own representative and is treated as expanded gives its
         // children fresh representatives; otherwise the children inherit its representative.
         // Example with A3gx: G expanded, child A collapsed, grandchild a gives G→G, A→A, a→A.
         // With j3g3 all three map to G.
         if (representative == node && IsTreatedAsExpanded(view, node, masterNode, expanded)) {
            representative = null;
         }
         foreach (INode child in Q3g8.j0jn(node)) {
            representatives[child] = representative ?? child;
            pending.Add(child);
         }
      }
      List<GxYm> result = new List<GxYm>();
      foreach (txO9 edge in edges) {
         INode source = Xx6i.wx61(edge);
         INode sourceRepresentative = GetRepresentative(view, source, representatives);
         INode target = Xx6i.wx6k(edge);
         INode targetRepresentative = GetRepresentative(view, target, representatives);
         // An edge is dropped when both ends fall into the same representative and at least one
         // end is hidden inside it. A self-loop on a visible node, where both ends are their own
         // representatives, is kept.
         if (sourceRepresentative == targetRepresentative && (source != sourceRepresentative || target != targetRepresentative)) {
            continue;
         }
         // The queried group's flag comes from the expanded argument; every other representative's
         // flag comes from the view.
         bool sourceCollapsed = !IsTreatedAsExpanded(view, sourceRepresentative, masterNode, expanded);
         bool targetCollapsed = !IsTreatedAsExpanded(view, targetRepresentative, masterNode, expanded);
         result.Add(new GxYm(edge, sourceRepresentative, sourceCollapsed, targetRepresentative, targetCollapsed));
      }
      return result;
   }
   private bool IsTreatedAsExpanded(o3Ps view, INode node, INode groupNode, bool groupExpanded) 
      => node != groupNode ? view.IsExpanded(node) : groupExpanded;

   /// <summary>
   /// Handles end nodes outside the walked subtree. It walks the path from
   /// zxzq.yxzO(Q3g8).mxzo(node), last entry first, reusing entries already mapped and caching new
   /// ones. An entry becomes its own representative when none is set yet, or when the entry just
   /// before it represents itself and is expanded. Otherwise it inherits. Example: walking R, P, n
   /// with R expanded and P collapsed maps R→R, P→P, n→P.
   /// </summary>
   private INode GetRepresentative(o3Ps view, INode node, IDictionary<INode, INode> representatives) {
      if (!representatives.ContainsKey(node)) {
         IList<INode> path = zxzq.yxzO(Q3g8).mxzo(node);
         INode representative = null;
         INode previous = null;
         for (int index = path.Count - 1; index >= 0; index--) {
            INode current = path[index];
            if (representatives.ContainsKey(current)) {
               representative = representatives[current];
            }
            else {
               if (representative == null || (representative == previous && view.IsExpanded(representative))) {
                  representative = current;
               }
               representatives[current] = representative;
            }
            previous = current;
         }
      }
      return representatives[node];
   }
   /// <summary>
   /// Manages event handler registrations on the master graph.
   /// </summary>
   private sealed class MasterGraphListener {
      /// <summary>
      /// The master graph's handler lists reference this listener, while the listener reaches the
      /// manager only through this WeakReference.
      /// </summary>
      private readonly WeakReference owner;
      internal MasterGraphListener(W3xJ owner) => this.owner = new(owner);
      private W3xJ GetOwner() => (W3xJ)owner.Target;
      /// <summary>
      /// Subscribes one handler per master event, and RemoveHandlers unsubscribes the same set. The
      /// generic HandleTagChanged is registered once for each item type. Adding an event means
      /// changing both lists together.
      /// </summary>
      internal void AddHandlers(ox6I graph) {
         graph.G0oq(HandleNodeHierarchyChanged);
         graph.b0oU(HandleNodeGroupingChanged);
         graph.H0lY(HandleTagChanged<ox6I>);
         graph.J0rS(HandleNodeStyleChanged);
         graph.k0lz(HandleNodeCreated);
         graph.r0r3(HandleNodeRemoved);
         graph.H0rM(HandleNodeLayoutChanged);
         graph.U0rR(HandleTagChanged<INode>);
         graph.z0rr(HandleEdgePortsChanged);
         graph.R0ry(HandleEdgeStyleChanged);
         graph.W0rj(HandleEdgeCreated);
         graph.x0rf(HandleEdgeRemoved);
         graph.h0r4(HandleTagChanged<txO9>);
         graph.b0o0(HandlePortStyleChanged);
         graph.P0ow(HandlePortAdded);
         graph.z0oV(HandlePortRemoved);
         graph.m0oB(HandlePortLocationChanged);
         graph.A0oG(HandleTagChanged<YxZ2>);
         graph.K0rJ(HandleLabelAdded);
         graph.H0rA(HandleLabelRemoved);
         graph.p0ru(HandleLabelParameterChanged);
         graph.P0rX(HandleLabelStyleChanged);
         graph.v0rh(HandleLabelTextChanged);
         graph.I0rs(HandleLabelPreferredSizeChanged);
         graph.z0oP(HandleTagChanged<sxyv>);
         graph.a0rC(HandleBendAdded);
         graph.I0r7(HandleBendRemoved);
         graph.R0rI(HandleBendLocationChanged);
         graph.f0rv(HandleTagChanged<WxLX>);
         graph.i0rE(HandleDisplaysInvalidated);
      }
      /// <summary>
      /// Handlers of this shape forward to the manager while it is alive. Once it has been
      /// collected, the next such event removes every handler from the sending graph.
      /// </summary>
      private void HandleBendRemoved(object sender, vxXj<WxLX> args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnBendRemoved(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      private void HandleDisplaysInvalidated(object sender, EventArgs args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnDisplaysInvalidated(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      private void HandleBendAdded(object sender, vxXj<WxLX> args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnBendAdded(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      private void HandleLabelRemoved(object sender, vxXj<sxyv> args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnLabelRemoved(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      private void HandleLabelAdded(object sender, vxXj<sxyv> args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnLabelAdded(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      private void HandleLabelStyleChanged(object sender, GxXf<sxyv, WxZ6> args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnLabelStyleChanged(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      private void HandleLabelParameterChanged(object sender, GxXf<sxyv, Tx8L> args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnLabelParameterChanged(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      private void HandlePortRemoved(object sender, vxXj<YxZ2> args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnPortRemoved(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      private void HandlePortAdded(object sender, vxXj<YxZ2> args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnPortAdded(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      private void HandlePortStyleChanged(object sender, GxXf<YxZ2, uxZs> args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnPortStyleChanged(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      private void HandleEdgeRemoved(object sender, vxXj<txO9> args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnEdgeRemoved(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      private void HandleEdgeCreated(object sender, vxXj<txO9> args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnEdgeCreated(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      private void HandleEdgePortsChanged(object sender, c3SV args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnEdgePortsChanged(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      private void HandleEdgeStyleChanged(object sender, GxXf<txO9, ExDs> args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnEdgeStyleChanged(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      private void HandleNodeRemoved(object sender, Q3SW args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnNodeRemoved(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      private void HandleNodeCreated(object sender, vxXj<INode> args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnNodeCreated(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      private void HandleNodeStyleChanged(object sender, GxXf<INode, Fxkm> args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnNodeStyleChanged(sender, args);
         } else {
            RemoveHandlers(sender);
         }
      }
      /// <summary>
      /// This handler and the ones after RemoveHandlers only forward, and do nothing when the
      /// manager is gone.
      /// </summary>
      private void HandleNodeGroupingChanged(object sender, Q3SW args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnNodeGroupingChanged(sender, args);
         }
      }
      private void HandleNodeHierarchyChanged(object sender, Q3SW args) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnNodeHierarchyChanged(sender, args);
         }
      }
      /// <summary>
      /// Does nothing unless the sender is an ox6I; Detach passes the master graph itself.
      /// </summary>
      private void RemoveHandlers(object sender) {
         if (sender is ox6I graph) {
            graph.m0oO(HandleNodeHierarchyChanged);
            graph.g0oN(HandleNodeGroupingChanged);
            graph.M0lt(HandleTagChanged<ox6I>);
            graph.H0r0(HandleNodeStyleChanged);
            graph.f0rW(HandleNodeCreated);
            graph.d0rV(HandleNodeRemoved);
            graph.r0rB(HandleNodeLayoutChanged);
            graph.A0rG(HandleTagChanged<INode>);
            graph.K0ro(HandleEdgePortsChanged);
            graph.d0rZ(HandleEdgeStyleChanged);
            graph.A0r8(HandleEdgeCreated);
            graph.y0rd(HandleEdgeRemoved);
            graph.R0r9(HandleTagChanged<txO9>);
            graph.u0ox(HandlePortAdded);
            graph.D0og(HandlePortRemoved);
            graph.p0oe(HandlePortStyleChanged);
            graph.b0oK(HandleTagChanged<YxZ2>);
            graph.p0ob(HandlePortLocationChanged);
            graph.r0r1(HandleLabelAdded);
            graph.D0rT(HandleLabelRemoved);
            graph.G0rD(HandleLabelStyleChanged);
            graph.D0rz(HandleLabelParameterChanged);
            graph.F0oE(HandleTagChanged<sxyv>);
            graph.B0rY(HandleLabelTextChanged);
            graph.j0rn(HandleLabelPreferredSizeChanged);
            graph.C0rq(HandleBendAdded);
            graph.z0rU(HandleBendRemoved);
            graph.o0r2(HandleTagChanged<WxLX>);
            graph.H0ri(HandleBendLocationChanged);
            graph.y0rc(HandleDisplaysInvalidated);
         }
      }
      private void HandlePortLocationChanged(object sender, GxXf<YxZ2, fxZm> args) {
         YxZ2 port = args.Item;
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnPortLocationChanged(port);
         }
      }
      private void HandleLabelPreferredSizeChanged(object sender, GxXf<sxyv, SizeD> args) {
         sxyv label = args.Item;
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnLabelPreferredSizeChanged(label);
         }
      }
      private void HandleBendLocationChanged(object sender, WxLX bend, PointD oldLocation) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnBendLocationChanged(bend);
         }
      }
      private void HandleLabelTextChanged(object sender, GxXf<sxyv, string> args) {
         sxyv label = args.Item;
         string oldText = args.FxXy;
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnLabelTextChanged(label, oldText);
         }
      }
      /// <summary>
      /// One generic handler serves every item type. The new tag is read from the item after the
      /// change, and the old one from the event arguments.
      /// </summary>
      private void HandleTagChanged<TItem>(object sender, GxXf<TItem, object> args) where TItem: Mxyi {
         var item = (Mxyi)args.Item;
         object oldTag = args.FxXy;
         object newTag = item.Tag;
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnTagChanged(item, oldTag, newTag);
         }
      }
      private void HandleNodeLayoutChanged(object sender, INode node, RectD oldLayout) {
         W3xJ manager = GetOwner();
         if (manager != null) {
            manager.OnNodeLayoutChanged(node);
         }
      }
      internal void Detach(ox6I graph) => RemoveHandlers(graph);
   }

   /// <summary>
   /// Read-only view over the shared reference list. Each enumeration copies the currently live
   /// targets into a new list, so views added or removed while a caller iterates do not affect that
   /// iteration.
   /// </summary>
   private class ViewCollection : IEnumerable<o3Ps>, IEnumerable
   {
      private readonly List<WeakReference> references;
      public ViewCollection(List<WeakReference> references) => this.references = references;
      /// <inheritdoc />
      public IEnumerator<o3Ps> GetEnumerator() {
         List<o3Ps> list = new List<o3Ps>(references.Count);
         foreach (WeakReference item in references) {
            // Collected references yield a null Target and are skipped here, not removed; E3gP
            // does the pruning.
            if (item.Target is o3Ps) {
               list.Add((o3Ps)item.Target);
            }
         }
         return list.GetEnumerator();
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
   }
   /// <summary>
   /// Key for one view representation of a master edge. It holds both end nodes through weak
   /// references plus a collapsed flag per end, always stored in the master edge's direction.
   /// </summary>
   private struct EdgeStateKey {
      private readonly WeakReference sourceReference;
      private readonly WeakReference targetReference;
      private readonly bool isSourceCollapsed;
      private readonly bool isTargetCollapsed;

      /// <summary>
      /// Checks each id end against the master edge's matching end, accepting equality or a true
      /// result from Sxz4 of zxzq.yxzO on the master graph. If either check fails, nodes and flags
      /// are swapped. Example: for master edge A→B, if Sxz4 accepts neither pairing, id (B
      /// collapsed, A expanded) is stored as source A not collapsed, target B collapsed.
      /// </summary>
      internal EdgeStateKey(GxYm id, W3xJ manager) {
         INode source = id.cxYh;
         INode target = id.PxYt;
         INode masterSource = Xx6i.wx61(id.KxYn);
         INode masterTarget = Xx6i.wx6k(id.KxYn);
         bool sourceMatches = source == masterSource || zxzq.yxzO(manager.g3gZ)
          .Sxz4(masterSource, source);
         var targetMatches = target == masterTarget || zxzq.yxzO(manager.g3gZ)
          .Sxz4(masterTarget, target);
         bool reversed = !(sourceMatches & targetMatches);
         isSourceCollapsed = reversed ? id.MxtW() : id.qxYu();
         isTargetCollapsed = reversed ? id.qxYu() : id.MxtW();
         sourceReference = new WeakReference(reversed ? target : source);
         targetReference = new WeakReference(reversed ? source : target);
      }
      internal INode SourceNode
      => sourceReference.Target as INode;

      internal INode TargetNode =>
         targetReference.Target as INode;
      internal bool SourceCollapsed => isSourceCollapsed;
      internal bool TargetCollapsed => isTargetCollapsed;

      /// <summary>
      /// Equality compares the two collapsed flags and the current targets of both weak references
      /// with object.Equals.
      /// </summary>
      public bool Equals(EdgeStateKey other) => other.isSourceCollapsed == isSourceCollapsed && other.isTargetCollapsed == isTargetCollapsed 
         && object.Equals(other.sourceReference.Target, sourceReference.Target) &&
         object.Equals(other.targetReference.Target, targetReference.Target);

      public override bool Equals(object obj)
         => !(obj is null) && obj.GetType() == typeof(EdgeStateKey) && Equals((EdgeStateKey)obj);

      /// <summary>
      /// Starts from the source's hash, or 1 for a node no longer alive, and folds in the target's
      /// hash the same way as hash·397 XOR next. A fixed constant is then mixed in the same way for
      /// each collapsed flag that is set. Example: node hashes 10 and 20 with no flag set give 3970
      /// XOR 20 = 3990.
      /// </summary>
      public override int GetHashCode() {
         object source = sourceReference.Target;
         int hash = source != null ? source.GetHashCode() : 1;
         object target = targetReference.Target;
         hash = hash * 397 ^ (target != null ? target.GetHashCode() : 1);
         if (isSourceCollapsed) {
            hash = hash * 397 ^ 268435455;
         }
         if (isTargetCollapsed) {
            hash = hash * 397 ^ 268435455;
         }
         return hash;
      }
   }
   /// <summary>
   /// Undo removes the bend and keeps the location it had at that moment. A later Redo re-adds it
   /// there rather than at the location it was first added with.
   /// </summary>
   private sealed class AddBendUndoUnit : HxTD {
      private readonly W3xJ manager;
      private readonly ext0 bend;
      private PointD location;
      public AddBendUndoUnit(W3xJ manager, ext0 bend, PointD location) : base(nxTn.d("AddBend.UndoName"), nxTn.d("AddBend.RedoName")) {
         this.manager = manager;
         this.bend = bend;
         this.location = location;
      }
      public override void Undo() {
         fxLD removed = manager.RemoveBendCore(bend);
         if (removed != null) {
            location = removed.Location;
         }
      }
      public override void Redo()
      => manager.AddBendCore(bend, location);
   }
   /// <summary>
   /// Mirror of AddBendUndoUnit: Undo re-adds the bend at the stored location, and Redo removes it
   /// again, refreshing the stored location from the removed bend.
   /// </summary>
   private sealed class RemoveBendUndoUnit : HxTD {
      private readonly W3xJ manager;
      private readonly ext0 bend;
      private PointD location;
      public RemoveBendUndoUnit(W3xJ manager, ext0 bend, PointD location) : base(nxTn.d("RemoveBend.UndoName"), nxTn.d("RemoveBend.RedoName")) {
         this.manager = manager;
         this.bend = bend;
         this.location = location;
      }
      public override void Undo()
      => manager.AddBendCore(bend, location);
      public override void Redo() {
         fxLD removed = manager.RemoveBendCore(bend);
         if (removed != null) {
            location = removed.Location;
         }
      }
   }
   /// <summary>
   /// Undo re-appends the label and keeps the index it receives, which need not be its original
   /// position; Redo removes the label at that index. The index is only meaningful after Undo has
   /// run.
   /// </summary>
   private sealed class RemoveNodeLabelUndoUnit : HxTD {
      private readonly W3xJ manager;
      private readonly INode node;
      private readonly jxy2 label;
      private int index;
      internal RemoveNodeLabelUndoUnit(W3xJ manager, INode node, jxy2 label) : base(nxTn.d("RemoveLabel.UndoName"), nxTn.d("RemoveLabel.RedoName")) {
         this.manager = manager;
         this.node = node;
         this.label = label;
      }
      public override void Undo() {
         index = manager.AddNodeLabelCore(node, label);
      }
      public override void Redo() {
         manager.RemoveNodeLabelCore(new wxYk(index, node));
      }
   }
   /// <summary>
   /// Starts with the index at which the label was added. Redo re-appends and updates that index,
   /// so the next Undo removes the right entry.
   /// </summary>
   private sealed class AddNodeLabelUndoUnit : HxTD {
      private readonly W3xJ manager;
      private readonly INode node;
      private int index;
      private readonly jxy2 label;
      internal AddNodeLabelUndoUnit(W3xJ manager, INode node, int index, jxy2 label) : base(nxTn.d("AddLabel.UndoName"), nxTn.d("AddLabel.RedoName")) {
         this.manager = manager;
         this.node = node;
         this.index = index;
         this.label = label;
      }
      public override void Undo() {
         manager.RemoveNodeLabelCore(new wxYk(index, node));
      }
      public override void Redo() {
         index = manager.AddNodeLabelCore(node, label);
      }
   }
   /// <summary>
   /// Same scheme as RemoveNodeLabelUndoUnit for edge labels, with rxYp ids built from the stored
   /// index and the GxYm.
   /// </summary>
   private sealed class RemoveEdgeLabelUndoUnit : HxTD {
      private readonly W3xJ manager;
      private readonly GxYm edge;
      private readonly jxy2 label;
      private int index;
      internal RemoveEdgeLabelUndoUnit(W3xJ manager, GxYm edge, jxy2 label) : base(nxTn.d("RemoveLabel.UndoName"), nxTn.d("RemoveLabel.RedoName")) {
         this.manager = manager;
         this.edge = edge;
         this.label = label;
      }
      public override void Undo() {
         index = manager.AddEdgeLabelCore(edge, label);
      }
      public override void Redo() {
         manager.RemoveEdgeLabelCore(new rxYp(index, edge));
      }
   }
   /// <summary>
   /// Same scheme for port labels; removal uses the stored index on the same r3gY.
   /// </summary>
   private sealed class RemovePortLabelUndoUnit : HxTD {
      private readonly W3xJ manager;
      private readonly r3gY port;
      private readonly jxy2 label;
      private int index;
      internal RemovePortLabelUndoUnit(W3xJ manager, r3gY port, jxy2 label) : base(nxTn.d("RemoveLabel.UndoName"), nxTn.d("RemoveLabel.RedoName")) {
         this.manager = manager;
         this.port = port;
         this.label = label;
      }
      public override void Undo() {
         index = manager.AddPortLabelCore(port, label);
      }
      public override void Redo() {
         manager.RemovePortLabelCore(port, index);
      }
   }
   /// <summary>
   /// Same scheme for edge-end labels. If the end has no C303 data, Undo adds nothing and stores 0
   /// as the index.
   /// </summary>
   private sealed class RemoveEdgePortLabelUndoUnit : HxTD {
      private readonly W3xJ manager;
      private readonly MxtV edgeEnd;
      private readonly jxy2 label;
      private int index;
      internal RemoveEdgePortLabelUndoUnit(W3xJ manager, MxtV edgeEnd, jxy2 label) : base(nxTn.d("RemoveLabel.UndoName"), nxTn.d("RemoveLabel.RedoName")) {
         this.manager = manager;
         this.edgeEnd = edgeEnd;
         this.label = label;
      }
      public override void Undo() {
         index = manager.AddEdgePortLabelCore(edgeEnd, label);
      }
      public override void Redo() {
         manager.RemoveEdgePortLabelCore(edgeEnd, index);
      }
   }
   /// <summary>
   /// Same scheme as AddNodeLabelUndoUnit, for labels of an edge state.
   /// </summary>
   private sealed class AddEdgeLabelUndoUnit : HxTD {
      private readonly W3xJ manager;
      private readonly GxYm edge;
      private int index;
      private readonly jxy2 label;
      internal AddEdgeLabelUndoUnit(W3xJ manager, GxYm edge, int index, jxy2 label) : base(nxTn.d("AddLabel.UndoName"), nxTn.d("AddLabel.RedoName")) {
         this.manager = manager;
         this.edge = edge;
         this.index = index;
         this.label = label;
      }
      public override void Undo() {
         manager.RemoveEdgeLabelCore(new rxYp(index, edge));
      }
      public override void Redo() {
         index = manager.AddEdgeLabelCore(edge, label);
      }
   }
   /// <summary>
   /// Same scheme as AddNodeLabelUndoUnit, for labels stored on an r3gY port.
   /// </summary>
   private sealed class AddPortLabelUndoUnit : HxTD {
      private readonly W3xJ manager;
      private readonly r3gY port;
      private int index;
      private readonly jxy2 label;
      internal AddPortLabelUndoUnit(W3xJ manager, r3gY port, int index, jxy2 label) : base(nxTn.d("AddLabel.UndoName"), nxTn.d("AddLabel.RedoName")) {
         this.manager = manager;
         this.port = port;
         this.index = index;
         this.label = label;
      }
      public override void Undo() {
         manager.RemovePortLabelCore(port, index);
      }
      public override void Redo() {
         index = manager.AddPortLabelCore(port, label);
      }
   }
   /// <summary>
   /// Same scheme as AddNodeLabelUndoUnit for edge-end labels; Redo stores 0 when the end has no
   /// C303 data.
   /// </summary>
   private sealed class AddEdgePortLabelUndoUnit : HxTD {
      private readonly W3xJ manager;
      private readonly MxtV edgeEnd;
      private readonly jxy2 label;
      private int index;
      internal AddEdgePortLabelUndoUnit(W3xJ manager, MxtV edgeEnd, int index, jxy2 label) : base(nxTn.d("AddLabel.UndoName"), nxTn.d("AddLabel.RedoName")) {
         this.manager = manager;
         this.edgeEnd = edgeEnd;
         this.index = index;
         this.label = label;
      }
      public override void Undo() {
         manager.RemoveEdgePortLabelCore(edgeEnd, index);
      }
      public override void Redo() {
         index = manager.AddEdgePortLabelCore(edgeEnd, label);
      }
   }
   /// <summary>
   /// Returned by e(). Construction clears undoEnabled and Dispose sets it to true without
   /// restoring an earlier value, so with overlapping suspensions the first one disposed re-enables
   /// recording. While a suspension is open, changes still apply and reach the views; only undo
   /// units are not recorded.
   /// </summary>
   private sealed class UndoSuspension : IDisposable {
      private W3xJ manager;
      public UndoSuspension(W3xJ manager) {
         this.manager = manager;
         manager.undoEnabled = false;
      }
      public void Dispose() {
         manager.undoEnabled = true;
      }
   }
   /// <summary>
   /// Serves both as the enumerable returned by GetViews and as its enumerator. The instance built
   /// from an enumerable only creates enumerators. GetEnumerator returns a new instance wrapping a
   /// fresh enumerator of the source, and only that instance's MoveNext, Current and Dispose can be
   /// used.
   /// </summary>
   private sealed class ViewEnumerable : IEnumerable<e3E1>, IEnumerable, IEnumerator<e3E1>, 
      IEnumerator, IDisposable {
      private readonly IEnumerable<o3Ps> source;
      private readonly IEnumerator<o3Ps> enumerator;
      public ViewEnumerable(IEnumerable<o3Ps> source) => this.source = source;

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      => GetEnumerator();
      /// <inheritdoc />
      public IEnumerator<e3E1> GetEnumerator()
      => new ViewEnumerable(source.GetEnumerator());
      
      public ViewEnumerable(IEnumerator<o3Ps> enumerator)
      => this.enumerator = enumerator;
      /// <inheritdoc />
      public void Dispose()
      => enumerator.Dispose();
      /// <inheritdoc />
      public bool MoveNext()
      => enumerator.MoveNext();
      /// <inheritdoc />
      public void Reset()
      => enumerator.Reset();

      object System.Collections.IEnumerator.Current => enumerator.Current;

      /// <summary>
      /// Casts each view to e3E1, so any other o3Ps implementation in the source would throw
      /// InvalidCastException here.
      /// </summary>
      public e3E1 Current => (e3E1)enumerator.Current;
   }
}
