using System;
using System.Collections.Generic;
using System.Linq;

namespace zxGs {
  /// <summary>
  /// Factory methods for creating and combining animations.
  /// </summary>
  public static class Animations {
    /// <summary>
    /// Creates an animation that eases the given animation in and out.
    /// </summary>
    /// <param name="animation">The animation to ease.</param>
    /// <param name="easeIn">The ease-in factor.</param>
    /// <param name="easeOut">The ease-out factor.</param>
    /// <returns>The eased animation.</returns>
    [Fxfb]
    public static jVVj CreateEasedAnimation([Fxfb] this jVVj animation, double easeIn = 0.5, double easeOut = 0.5) {
      return new XVga(animation, easeIn, easeOut);
    }
    /// <summary>
    /// Creates an animation that waits for the given <see cref="System.TimeSpan"/> before
    /// starting this animation.
    /// </summary>
    /// <param name="animation">The animation to delay.</param>
    /// <param name="delay">The time to wait before starting this animation.</param>
    /// <returns>An animation that animates this target after a given delay.</returns>
    [Fxfb]
    public static jVVj CreateDelayedAnimation([Fxfb] this jVVj animation, System.TimeSpan delay) {
      // A pause followed by the animation in sequence, so the total time is the delay plus the
      // animation's own length. For example, 1 s of delay before a 2 s animation gives 3 s.
      return CreateSequentialAnimation(new jVVj[] {CreatePause(delay), animation});
    }
    /// <summary>
    /// Creates an animation that calls the <paramref name="callback"/> after the given
    /// <see cref="System.TimeSpan"/> has elapsed.
    /// </summary>
    /// <param name="callback">The callback to execute after the time has elapsed</param>
    /// <param name="delay">The time to wait before calling the callback.</param>
    /// <returns>An animation that calls the callback after a given delay.</returns>
    [Fxfb]
    public static jVVj CreateDelayedCallback([Fxfb] CVg8 callback, System.TimeSpan delay) {
      return new wVgG(callback, delay);
    }
    /// <summary>
    /// Returns an animation that animates this animation concurrently with all of the other animations.
    /// </summary>
    /// <param name="firstAnimation">The first animation.</param>
    /// <param name="otherAnimations">The other animations.</param>
    /// <param name="synchronized">controls whether the animation periods have the same length.</param>
    /// <returns>An animation that animates the targets in parallel.</returns>
    [Fxfb]
    public static jVVj CreateParallelAnimation([Fxfb] this jVVj firstAnimation, [Fxfb] System.Collections.Generic.IEnumerable<jVVj> otherAnimations, bool synchronized = true) {
      qVVS parallel = new qVVS();
      // The synchronized flag is set before any animation is added.
      parallel.a(synchronized);
      // The first animation is added before the others, so the given order is kept.
      parallel.a(firstAnimation);
      foreach (jVVj animation in otherAnimations) {
        parallel.a(animation);
      }
      return parallel;
    }
    /// <summary>
    /// Returns an animation that animates the enumerable of animations concurrently.
    /// </summary>
    /// <param name="animations">The animations to run.</param>
    /// <param name="synchronized">controls whether the animation periods have the same length.</param>
    /// <returns>An animation that animates the animations in parallel.</returns>
    [Fxfb]
    public static jVVj CreateParallelAnimation([Fxfb] this System.Collections.Generic.IEnumerable<jVVj> animations, bool synchronized = true) {
      // With an empty enumerable the result has no child animations.
      qVVS parallel = new qVVS(animations);
      parallel.a(synchronized);
      return parallel;
    }
    /// <summary>
    /// Returns an animation that animates the enumerable of animations by concatenating them.
    /// </summary>
    /// <param name="animations">The animations to run.</param>
    /// <returns>An animation that animates the animations in sequence.</returns>
    [Fxfb]
    public static jVVj CreateSequentialAnimation([Fxfb] this System.Collections.Generic.IEnumerable<jVVj> animations) {
      return new mVgH(animations);
    }
    /// <summary>
    /// Returns an animation that moves an animation point along a path
    /// within a given time.
    /// </summary>
    /// <param name="path">
    /// The path along which the animation point will be moved.
    /// </param>
    /// <param name="animationPoint">
    /// The animation point to be moved.
    /// </param>
    /// <param name="duration">
    /// The duration of the animation.
    /// </param>
    /// <returns>An animation moving the animation point along the path.</returns>
    [Fxfb]
    public static jVVj CreatePathAnimation([Fxfb] dxfu path, [Fxfb] jxOa animationPoint, System.TimeSpan duration) {
      return new JVgo(animationPoint, path, duration);
    }
    /// <summary>
    /// Returns an animation that waits a given <see cref="System.TimeSpan"/>
    /// before starting the next animation.
    /// </summary>
    /// <param name="delay">The time to wait before starting the next animation</param>
    /// <returns>An animation that waits a given time.</returns>
    [Fxfb]
    public static jVVj CreatePause(System.TimeSpan delay) {
      // A delayed callback with no callback, so it only takes up time.
      return new wVgG(null, delay);
    }
    /// <summary>
    /// Creates an animation that transforms the layout of the given diagram to the targeted diagram layout.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="targetNodeLayouts">All layout changes targeted for the nodes of the given graph.</param>
    /// <param name="targetBendLocations">All layout changes targeted for the edges of the given graph.</param>
    /// <param name="targetPortLocations">All layout changes targeted for the ports of the give graph.</param>
    /// <param name="targetLayoutParameters">All layout changes targeted for the labels of the give graph.</param>
    /// <param name="duration">The duration for which the animation shall last.</param>
    /// <returns>An animation that transforms the layout to the targeted diagram layout.</returns>
    [Fxfb]
    public static jVVj CreateGraphAnimation([Fxfb] ox6I graph,
                            [CanBeNull] V3BR<zaldaNia.Graph.INode, GxoV> targetNodeLayouts,
                            [CanBeNull] V3BR<txO9, jxy3[]> targetBendLocations,
                            [CanBeNull] V3BR<YxZ2, fxZm> targetPortLocations,
                            [CanBeNull] V3BR<sxyv, Tx8L> targetLayoutParameters,
                            System.TimeSpan duration) {
      return new VVVd(graph,
                      targetNodeLayouts,
                      targetBendLocations,
                      targetPortLocations,
                      targetLayoutParameters,
                      duration);
    }
    /// <summary>
    /// Creates an animation that transforms the layout of the given <paramref name="node"/> to the given
    /// <paramref name="targetLayout"/>.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="node">The node to animate.</param>
    /// <param name="targetLayout">The final layout of the node.</param>
    /// <param name="duration">The duration of the animation.</param>
    /// <returns>An animation that transforms the layout of a given node.</returns>
    [Fxfb]
    public static jVVj CreateNodeAnimation([Fxfb] ox6I graph, [Fxfb] zaldaNia.Graph.INode node, [Fxfb] GxoV targetLayout, System.TimeSpan duration) {
      return new FVVT(graph, node, targetLayout, duration);
    }
    /// <summary>
    /// Returns an animation that transforms the location of a given <paramref name="port"/> to a given
    /// <paramref name="targetLocationParameter"/>.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="port">The port to animate.</param>
    /// <param name="targetLocationParameter">The final location parameter of the port.</param>
    /// <param name="preferredDuration">The preferred duration of the animation.</param>
    /// <returns>An animation that transforms the location of a port.</returns>
    [Fxfb]
    public static jVVj CreatePortAnimation([Fxfb] ox6I graph, [Fxfb] YxZ2 port, [Fxfb] fxZm targetLocationParameter, [Fxfb] System.TimeSpan preferredDuration) {
      return new KVVi(graph, port, targetLocationParameter, preferredDuration);
    }
    /// <summary>
    /// Returns an animation that transforms the given <paramref name="label"/> to the given
    /// <paramref name="targetLayoutParameter"/>.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="label">The label to animate.</param>
    /// <param name="targetLayoutParameter">The final layout parameter of the label.</param>
    /// <param name="duration">The duration of the animation.</param>
    /// <returns>An animation that transforms a given label.</returns>
    [Fxfb]
    public static jVVj CreateLabelAnimation([Fxfb] ox6I graph, [Fxfb] sxyv label, [Fxfb] Tx8L targetLayoutParameter, System.TimeSpan duration) {
      return new zVVY(graph, label, targetLayoutParameter, duration);
    }
    /// <summary>
    /// Returns an animation that animates a change in the source and target endpoints of a given edge.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="edge">The edge to animate.</param>
    /// <param name="endBends">The final set of bends for the given edge.</param>
    /// <param name="endSourceLocation">The final source endpoint location of the given edge.</param>
    /// <param name="endTargetLocation">The final target endpoint location of the given edge.</param>
    /// <param name="duration">The duration of the animation.</param>
    /// <returns>An animation that animates a change in the source and target endpoints of a given edge.</returns>
    [Fxfb]
    public static jVVj CreateEdgeAnimation([Fxfb] ox6I graph, [Fxfb] txO9 edge, [Fxfb] jxy3[] endBends, [Fxfb] zaldaNia.Geometry.PointD endSourceLocation, [Fxfb] zaldaNia.Geometry.PointD endTargetLocation, System.TimeSpan duration) {
      return new GV3u(graph, edge, endBends, endSourceLocation, endTargetLocation, duration);
    }
    /// <summary>
    /// Returns an animation of a table from its current layout
    /// to the new layout given by <paramref name="columnLayout"/>
    /// and <paramref name="rowLayout"/>.
    /// </summary>
    /// <param name="table">The table to animate.</param>
    /// <param name="columnLayout">The new column layout.</param>
    /// <param name="rowLayout">The new row layout.</param>
    /// <returns>An animation that animates the new table layout.</returns>
    [Fxfb]
    public static jVVj CreateTableAnimation([Fxfb] WxkL table, [Fxfb] double[] columnLayout, [Fxfb] double[] rowLayout) {
      return new jgNR(table, columnLayout, rowLayout);
    }
  }
}
namespace zxGs {
  /// <summary>
  /// A read-only collection of all items of a graph
  /// that reports additions and removals by utilizing the graph's events.
  /// </summary>
  internal class GraphItemCollection : mVGL<GxZi>, ICollection<GxZi>, System.IDisposable {
    private ox6I graph;
    
    /// <summary>
    /// One handler pair is registered for each item kind: nodes, edges, labels, bends and ports.
    /// Dispose must remove the same set, or the graph keeps this collection alive.
    /// </summary>
    public GraphItemCollection([Fxfb] ox6I graph) {
      this.graph = graph;
      this.graph.k0lz(OnItemAdded<zaldaNia.Graph.INode>);
      this.graph.r0r3(OnItemRemoved<zaldaNia.Graph.INode>);
      this.graph.W0rj(OnItemAdded<txO9>);
      this.graph.x0rf(OnItemRemoved<txO9>);
      this.graph.K0rJ(OnItemAdded<sxyv>);
      this.graph.H0rA(OnItemRemoved<sxyv>);
      this.graph.a0rC(OnItemAdded<WxLX>);
      this.graph.I0r7(OnItemRemoved<WxLX>);
      this.graph.P0ow(OnItemAdded<YxZ2>);
      this.graph.z0oV(OnItemRemoved<YxZ2>);
    }
    private void OnItemRemoved<T>(object sender, vxXj<T> args) where T : GxZi {
      if (ItemRemoved != null) {
        // Events of each item kind are rewrapped as events for the common item type, so one
        // listener covers all kinds.
        ItemRemoved(this, new vxXj<GxZi>(args.Item));
      }
    }
    private void OnItemAdded<T>(object sender, vxXj<T> args) where T : GxZi {
      if (ItemAdded != null) {
        ItemAdded(this, new vxXj<GxZi>(args.Item));
      }
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }
    public IEnumerator<GxZi> GetEnumerator() {
      return Xx6i.zxvv(graph).GetEnumerator();
    }
    public void Add(GxZi item) {
      throw new System.InvalidOperationException("This method is not supported.");
    }
    public void Clear() {
      throw new System.InvalidOperationException("This method is not supported.");
    }
    public bool Contains(GxZi item) {
      return graph.BSo8(item);
    }
    public void CopyTo(GxZi[] array, int arrayIndex) {
      throw new System.InvalidOperationException("This method is not supported.");
    }
    public bool Remove(GxZi item) {
      throw new System.InvalidOperationException("This method is not supported.");
    }
    /// <summary>
    /// Gets the actual number of items in the collection. 
    /// </summary>
    public int Count {
      get {
        // Adds the sizes of three graph collections, the labels, and the items enumerated from the
        // graph by the helper. The enumeration is counted each time, so this costs time in
        // proportion to its items.
        return graph.bS6c.Count + graph.VSok.Count + graph.S0yk.Count + graph.Labels.Count + Xx6i.gxvU(graph).Count();
      }
    }
    /// <summary>
    /// Gets a value indicating whether the collection
    /// is read-only.
    /// </summary>
    public bool IsReadOnly {
      get {
        return true;
      }
    }
    /// <summary>
    /// Occurs when an item was added to the graph.
    /// </summary>
    public event EventHandler<vxXj<GxZi>> ItemAdded;
    /// <summary>
    /// Occurs when an item was removed from the graph.
    /// </summary>
    public event EventHandler<vxXj<GxZi>> ItemRemoved;
    /// <summary>
    /// Occurs when an item of the collection has changed.
    /// </summary>
    public event EventHandler<vxXj<GxZi>> ItemChanged;
    /// <summary>
    /// Disposes this class.
    /// </summary>
    /// <remarks>
    /// (As part of this operation access to the underlying graph will be revoked.)
    /// </remarks>
    public void Dispose() {
      // Guarded so repeated Dispose calls are harmless. The graph is set to null afterwards, so
      // later enumeration or counting will fail.
      if (graph != null) {
        graph.f0rW(OnItemAdded<zaldaNia.Graph.INode>);
        graph.d0rV(OnItemRemoved<zaldaNia.Graph.INode>);
        graph.A0r8(OnItemAdded<txO9>);
        graph.y0rd(OnItemRemoved<txO9>);
        graph.r0r1(OnItemAdded<sxyv>);
        graph.D0rT(OnItemRemoved<sxyv>);
        graph.C0rq(OnItemAdded<WxLX>);
        graph.z0rU(OnItemRemoved<WxLX>);
        graph.u0ox(OnItemAdded<YxZ2>);
        graph.D0og(OnItemRemoved<YxZ2>);
        graph = null;
      }
    }
  }
}
namespace zxGs {
  /// <summary>
  /// A selection that combines a graph selection with a selection of table stripes.
  /// </summary>
  internal class StripeAwareGraphSelection : U3Bf, VVGO<GxZi>, System.IDisposable, VxaX {
    private readonly lVG7 stripeSelection;
    private readonly U3Bf graphSelection;
    private bool allowMixedSelection;
    private bool suppressTableTracking;
    private readonly TableTracker tableTracker;
    
    public StripeAwareGraphSelection(U3Bf graphSelection, lVG7 stripeSelection) {
      allowMixedSelection = true;
      this.stripeSelection = stripeSelection;
      this.graphSelection = graphSelection;
      stripeSelection.ItemSelectionChanged += OnStripeSelectionChanged;
      graphSelection.ItemSelectionChanged += OnGraphSelectionChanged;
      // The tracker calls back into this selection: it uses IsSelected to decide whether removed
      // items held a reference, and the removal callbacks to deselect.
      TableTracker tracker = new TableTracker();
      tracker.LabelRemovedCallback = OnLabelRemoved;
      tracker.IsSelectedPredicate = IsSelected;
      tracker.TableRemovedCallback = OnTableRemoved;
      tableTracker = tracker;
    }
    private void OnGraphSelectionChanged(object sender, ItemSelectionChangedEventArgs<GxZi> args) {
      OnItemSelectionChanged(args);
      // With mixed selection disabled, selecting a graph item clears the stripe selection. The
      // event is raised first, so listeners see the selection before the clear.
      if (args.ItemSelected && !AllowMixedSelection) {
        stripeSelection.Clear();
      }
      sxyv label = args.Item as sxyv;
      if (label != null) {
        MxHz owner = label.Owner as MxHz;
        // While a table or label removal is being processed, deselections caused by it must not
        // change the reference counts again, or a table would be released twice.
        if (!suppressTableTracking && owner != null && owner.O0o2 != null) {
          tableTracker.UpdateTable(owner.O0o2, args.ItemSelected);
        }
      }
    }
    /// <summary>
    /// Gets the selection of table stripes.
    /// </summary>
    public lVG7 StripeSelection {
      get {
        return stripeSelection;
      }
    }
    private void OnStripeSelectionChanged(object sender, ItemSelectionChangedEventArgs<MxHz> args) {
      // Stripe events are forwarded as graph item events, so listeners get one stream for both
      // selections.
      OnItemSelectionChanged(new ItemSelectionChangedEventArgs<GxZi>(args.Item, args.ItemSelected));
      // The reverse rule: selecting a stripe clears the graph selection when mixed selection is
      // disabled.
      if (args.ItemSelected && !AllowMixedSelection) {
        graphSelection.Clear();
      }
    }
    /// <summary>
    /// Fires the <see cref="ItemSelectionChanged"/>
    /// event.
    /// </summary>
    /// <param name="args">The event arguments.</param>
    protected virtual void OnItemSelectionChanged(ItemSelectionChangedEventArgs<GxZi> args) {
      if (ItemSelectionChanged != null) {
        ItemSelectionChanged(this, args);
      }
    }
    /// <summary>
    /// Gets the count of the selected objects.
    /// </summary>
    public int Count {
      // The sum assumes no item is selected in both selections at the same time, which the routing
      // in SetSelected keeps.
      get {
        return stripeSelection.Count + graphSelection.Count;
      }
    }
    /// <summary>
    /// Occurs when the selection state of one or more items changes.
    /// </summary>
    public event EventHandler<ItemSelectionChangedEventArgs<GxZi>> ItemSelectionChanged;
    /// <summary>
    /// Gets or sets a value indicating whether graph items and stripes may be selected at the same time.
    /// </summary>
    public bool AllowMixedSelection {
      get {
        return allowMixedSelection;
      }
      set {
        allowMixedSelection = value;
      }
    }
    /// <summary>
    /// Clears the selection, i.e. deselects all currently selected items.
    /// </summary>
    public void Clear() {
      // Each clear raises the usual change events, which also release the table references of
      // deselected labels.
      stripeSelection.Clear();
      graphSelection.Clear();
    }
    /// <summary>
    /// Checks if an item is selected.
    /// </summary>
    /// <param name="item"> The graph item to check.</param>
    /// <returns>Whether the specified item is select or not.</returns>
    public bool IsSelected(GxZi item) {
      // Stripes are routed to the stripe selection and all other items to the graph selection; an
      // item is never looked up in both.
      MxHz stripe = item as MxHz;
      if (stripe != null) {
        return stripeSelection.IsSelected(stripe);
      }
      return graphSelection.IsSelected(item);
    }
    /// <summary>
    /// Sets the selection state of a graph item.
    /// </summary>
    /// <param name="item">The graph item.</param>
    /// <param name="selected">The new value for the selection state.</param>
    public void SetSelected(GxZi item, bool selected) {
      MxHz stripe = item as MxHz;
      if (stripe != null) {
        stripeSelection.SetSelected(stripe, selected);
        return;
      }
      graphSelection.SetSelected(item, selected);
    }
    /// <summary>
    /// Gets a view of the nodes that are currently
    /// selected.
    /// </summary>
    public VVGO<zaldaNia.Graph.INode> SelectedNodes {
      get {
        return graphSelection.SelectedNodes;
      }
    }
    /// <summary>
    /// Gets a view of the labels that are currently
    /// selected.
    /// </summary>
    public VVGO<sxyv> SelectedLabels {
      get {
        return graphSelection.SelectedLabels;
      }
    }
    /// <summary>
    /// Gets a view of the edges that are currently
    /// selected.
    /// </summary>
    public VVGO<txO9> SelectedEdges {
      get {
        return graphSelection.SelectedEdges;
      }
    }
    /// <summary>
    /// Gets a view of the ports that are currently
    /// selected.
    /// </summary>
    public VVGO<YxZ2> SelectedPorts {
      get {
        return graphSelection.SelectedPorts;
      }
    }
    /// <summary>
    /// Gets a view of the bends that are currently
    /// selected.
    /// </summary>
    public VVGO<WxLX> SelectedBends {
      get {
        return graphSelection.SelectedBends;
      }
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }
    public IEnumerator<GxZi> GetEnumerator() {
      // Enumerates the graph selection first, then the stripe selection.
      return new i3L9<GxZi, GxZi, MxHz>(graphSelection.GetEnumerator(), stripeSelection.GetEnumerator());
    }
    public void Dispose() {
      // Unsubscribe from both selections before detaching the tracker, so no late events reach a
      // detached tracker.
      stripeSelection.ItemSelectionChanged -= OnStripeSelectionChanged;
      graphSelection.ItemSelectionChanged -= OnGraphSelectionChanged;
      tableTracker.Detach();
    }
    public object Lookup(System.Type type) {
      // Only this one lookup type is answered, and only when the graph selection supports it; all
      // other types return null.
      if (type == typeof(EVGt) && graphSelection is EVGt) {
        return graphSelection;
      }
      return null;
    }
    private void OnTableRemoved(WxkL table) {
      // The flag is reset in finally, so an exception while deselecting does not leave table
      // tracking switched off.
      suppressTableTracking = true;
      try {
        // Gathers the labels of all rows and columns of the removed table, and deselects only
        // those that are selected, so that no change events are raised for the others.
        IEnumerable<sxyv> rowLabels = nx1A.Hxkw(table.U05K).SelectMany<uxTH, sxyv>(row => row.Labels);
        IEnumerable<sxyv> columnLabels = nx1A.jxkx(table.m058).SelectMany<kxHu, sxyv>(column => column.Labels);
        foreach (sxyv label in rowLabels.Concat(columnLabels)) {
          if (IsSelected(label)) {
            SetSelected(label, false);
          }
        }
      } finally {
        suppressTableTracking = false;
      }
    }
    private void OnLabelRemoved(sxyv label) {
      suppressTableTracking = true;
      try {
        // The label is deselected directly on the label view; its table reference was already
        // released by the tracker.
        SelectedLabels.SetSelected(label, false);
      } finally {
        suppressTableTracking = false;
      }
    }
    internal ox6I Graph {
      get {
        return tableTracker.Graph;
      }
      set {
        tableTracker.Graph = value;
      }
    }
  }
}
namespace zxGs {
  /// <summary>
  /// Provides event arguments with additional information about the selection state of the item.
  /// </summary>
  public sealed class ItemSelectionChangedEventArgs<T> : vxXj<T> {
    
    public ItemSelectionChangedEventArgs([Fxfb] T item, bool selected) : base(item) {
      ItemSelected = selected;
    }
    public bool ItemSelected {
      get;
      private set;
    }
  }
}
namespace zxGs {
  /// <summary>
  /// Utility class that manages the connection to the graph and to the tables
  /// in a way that can be attached and detached.
  /// </summary>
  internal class TableTracker {
    
    private ox6I graph;
    
    private System.Action<MxHz> stripeRemovedCallback;
    
    private System.Action<sxyv> labelRemovedCallback;
    
    private System.Action<WxkL> tableRemovedCallback;
    
    private System.Predicate<GxZi> isSelectedPredicate;
    private readonly IDictionary<WxkL, int> tableReferenceCounts = new Dictionary<WxkL, int>();
    private readonly IDictionary<zaldaNia.Graph.INode, WxkL> nodeToTable = new Dictionary<zaldaNia.Graph.INode, WxkL>();
    private readonly IDictionary<WxkL, zaldaNia.Graph.INode> tableToNode = new Dictionary<WxkL, zaldaNia.Graph.INode>();
    
    internal ox6I Graph {
      get {
        return graph;
      }
      set {
        // Reference comparison, so assigning the same graph again does not subscribe its node
        // removal handler a second time.
        if (graph != (object)value) {
          ox6I oldGraph = graph;
          graph = value;
          OnGraphChanged(oldGraph, value);
        }
      }
    }
    private void OnGraphChanged(ox6I oldGraph, ox6I newGraph) {
      // Unsubscribe from the old graph before subscribing to the new one, so only one graph
      // reports node removals.
      if (oldGraph != null) {
        oldGraph.d0rV(OnNodeRemoved);
      }
      if (newGraph != null) {
        newGraph.r0r3(OnNodeRemoved);
      }
    }
    
    private void OnNodeRemoved(object sender, vxXj<zaldaNia.Graph.INode> args) {
      zaldaNia.Graph.INode node = args.Item;
      WxkL table;
      // Only nodes whose table was registered through a selected label are handled; other node
      // removals are ignored.
      if (nodeToTable.TryGetValue(node, out table)) {
        if (table != null) {
          if (TableRemovedCallback != null) {
            // The callback runs before the mappings are removed, while the table's labels can
            // still be enumerated and deselected.
            TableRemovedCallback(table);
          }
          ReleaseTable(table);
        }
        // The reference count, the table's event subscriptions and the node mappings are all
        // dropped here.
        nodeToTable.Remove(node);
      }
    }
    
    internal void UpdateTable(WxkL table, bool selected) {
      if (selected) {
        // First selected label of a table: subscribe to its stripe and label removal and map it to
        // its node so that removing the node can clear the table's label selection. Later
        // selections only raise the count.
        AddTableReference(table);
        return ;
      }
      RemoveTableReference(table);
    }
    /// <summary>
    /// Reference counting rule: each selected label of a table adds one reference and each
    /// deselection or removal of a selected label removes one. Unknown or null tables are ignored,
    /// so extra removals never make a count negative.
    /// </summary>
    private void RemoveTableReference(WxkL table) {
      if (table == null) {
        return;
      }
      int count;
      if (!tableReferenceCounts.TryGetValue(table, out count)) {
        return;
      }
      count--;
      tableReferenceCounts[table] = count;
      // Example: with two selected labels the count is 2; deselecting one leaves 1 and keeps the
      // subscriptions, deselecting the second reaches 0 and detaches.
      if (count > 0) {
        return;
      }
      ReleaseTable(table);
    }
    /// <summary>
    /// Unsubscribes the table and drops its count entry and node mapping.
    /// </summary>
    private void ReleaseTable(WxkL table) {
      // The handlers must be removed before the count entry is dropped, so that a later first
      // selection subscribes again exactly once.
      table.A0on(OnStripeRemoved);
      table.D0rT(OnLabelRemoved);
      tableReferenceCounts.Remove(table);
      zaldaNia.Graph.INode node;
      // The node mapping exists only if a graph was set when the first reference was added, so a
      // missing entry is normal.
      if (tableToNode.TryGetValue(table, out node)) {
        tableToNode.Remove(table);
        nodeToTable.Remove(node);
      }
    }
    private void AddTableReference(WxkL table) {
      if (table == null) {
        return;
      }
      int count;
      if (tableReferenceCounts.TryGetValue(table, out count)) {
        tableReferenceCounts[table] = count + 1;
        return;
      }
      tableReferenceCounts[table] = 1;
      table.C0os(OnStripeRemoved);
      table.H0rA(OnLabelRemoved);
      // Without a graph the table stays counted and subscribed but is not linked to a node, so
      // removing its node will not trigger the table callback.
      if (Graph != null) {
        zaldaNia.Graph.INode node = FindTableNode(table);
        if (node != null) {
          nodeToTable[node] = table;
          tableToNode[table] = node;
        }
      }
    }
    private zaldaNia.Graph.INode FindTableNode(WxkL table) {
      // Linear scan over all nodes, run only on the first reference to a table.
      foreach (zaldaNia.Graph.INode node in Graph.bS6c) {
        // Reference comparison, so only the exact table instance a node holds matches.
        if ((object)PxaH.TxaJ<WxkL>(node) == (object)table) {
          return node;
        }
      }
      return null;
    }
    
    public System.Action<MxHz> StripeRemovedCallback {
      get {
        return stripeRemovedCallback;
      }
      set {
        stripeRemovedCallback = value;
      }
    }
    
    public System.Action<sxyv> LabelRemovedCallback {
      get {
        return labelRemovedCallback;
      }
      set {
        labelRemovedCallback = value;
      }
    }
    
    public System.Action<WxkL> TableRemovedCallback {
      get {
        return tableRemovedCallback;
      }
      set {
        tableRemovedCallback = value;
      }
    }
    
    public System.Predicate<GxZi> IsSelectedPredicate {
      get {
        return isSelectedPredicate;
      }
      set {
        isSelectedPredicate = value;
      }
    }
    
    private void OnStripeRemoved(object sender, CxXl args) {
      MxHz stripe = args.Item;
      // Only row and column stripes are handled; other stripe types are passed over without a
      // callback.
      if (stripe is uxTH || stripe is kxHu) {
        // Stripes hold no table reference of their own; references are released only for
        // removed selected labels.
        if (StripeRemovedCallback != null) {
          StripeRemovedCallback(stripe);
        }
      }
    }
    
    private void OnLabelRemoved(object sender, ExXQ args) {
      sxyv label = args.Item;
      // The label owner is cast to a stripe without a check, since only labels of subscribed
      // tables reach this handler.
      WxkL table = ((MxHz)args.Owner).O0o2;
      if (table != null) {
        // The reference is released before the callback deselects the label, because by then the
        // predicate would report it as unselected.
        if (IsSelectedPredicate((GxZi)label)) {
          RemoveTableReference(table);
        }
        if (LabelRemovedCallback != null) {
          LabelRemovedCallback(label);
        }
      }
    }
    
    public void Detach() {
      // All counted tables are unsubscribed here, whether or not they were linked to a node.
      foreach (WxkL table in tableReferenceCounts.Keys) {
        table.A0on(OnStripeRemoved);
        table.D0rT(OnLabelRemoved);
      }
      if (Graph != null) {
        Graph.d0rV(OnNodeRemoved);
      }
    }
  }
}
