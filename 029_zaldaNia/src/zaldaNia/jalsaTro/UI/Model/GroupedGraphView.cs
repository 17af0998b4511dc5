/*
 * Keeps a local graph that mirrors the master graph's nodes below the local root, and edges
 * between shown nodes, and rebuilds it from scratch on almost every reported change, whether of
 * the master graph or of a folding state. Rebuild clears the view and copies nodes top-down, then
 * edges, recording each pair in two dictionaries so items can be translated in either direction.
 * Edits made through the public graph methods are forwarded to the master graph or to a folding
 * state and come back through the change handlers, which rebuild the view. The updating flag
 * separates the view's own copying from outside edits, and suspended blocks rebuilds while
 * collapsed groups are first configured.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A folding view of a folding manager's master graph: a graph of its own that shows the master graph's items
  /// below the local root. An expanded group shows its children; a collapsed group shows in the appearance of
  /// its collapsed state and hides its children, and an edge to a hidden child ends at the group as a dummy
  /// edge. The view follows the master graph's changes, and the changes made in the view are made in the
  /// master graph (or in the folding state, for a collapsed group and a dummy edge).
  /// </summary>
  internal sealed class GroupedGraphView : DefaultGraph, IFoldingView
  {
    private readonly FoldingManager manager;
    private readonly Predicate<INode> expandedPredicate;
    /// <summary>
    /// Per master node, the expansion that overrides the predicate; a node missing here asks the
    /// predicate on each check.
    /// </summary>
    private readonly Dictionary<INode, bool> expansionStates = new Dictionary<INode, bool>();
    /// <summary>
    /// Master item to local item, and localToMaster the reverse; Map always writes both. Dummy
    /// edges are only in localToMaster, so FindLocalItem never returns a dummy edge.
    /// </summary>
    private readonly Dictionary<IModelItem, IModelItem> masterToLocal = new Dictionary<IModelItem, IModelItem>();
    private readonly Dictionary<IModelItem, IModelItem> localToMaster = new Dictionary<IModelItem, IModelItem>();
    /// <summary>
    /// Each dummy edge and the master edges it stands for; AddEdge stores exactly one per dummy.
    /// </summary>
    private readonly Dictionary<IEdge, List<IEdge>> dummyEdges = new Dictionary<IEdge, List<IEdge>>();
    private INode localRoot;
    // While the view copies the master graph, its own changes stay in the view.
    private bool updating;
    // While a folding setup configures a collapsed group, the manager's reports don't rebuild the view.
    private bool suspended;
    /// <summary>
    /// Set by Rebuild when the local root is neither the hierarchy root nor contained in the
    /// hierarchy; the view then stays empty.
    /// </summary>
    private bool invalid;
    private bool disposed;

    public event PropertyChangedEventHandler PropertyChanged;
    public event System.EventHandler<ItemEventArgs<INode>> GroupCollapsed;
    public event System.EventHandler<ItemEventArgs<INode>> GroupExpanded;

    /// <summary>
    /// Leaves the view empty; Initialize has to be called afterwards to copy the master graph.
    /// </summary>
    internal GroupedGraphView(FoldingManager manager, INode localRoot, Predicate<INode> expandedPredicate)
    {
      this.manager = manager;
      this.localRoot = localRoot;
      this.expandedPredicate = expandedPredicate;
      GroupingSupported = true;
    }

    internal void Initialize()
    {
      Rebuild();
    }

    public FoldingManager Manager { get { return manager; } }
    public IGraph Graph { get { return this; } }
    public IGroupingSupport ViewState { get { return LookupExtensions.Get<IGroupingSupport>(this); } }
    public IHierarchy<INode> Hierarchy { get { return LookupExtensions.Get<IHierarchy<INode>>(this); } }
    public bool AutoSwitchToAncestor { get; set; }
    public bool EnqueueNavigationalUndoUnits { get; set; }
    public bool Invalid { get { return invalid; } }

    public INode LocalRoot
    {
      get { return localRoot; }
      set
      {
        // Reassigning the same root does nothing, so no rebuild and no property change event.
        if (value == localRoot) return;
        localRoot = value;
        Rebuild();
        if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("LocalRoot"));
      }
    }

    public bool CanBeMasterGroup(INode masterGroupNode)
    {
      var hierarchy = manager.MasterHierarchy;
      // && binds tighter than ||: the hierarchy root always qualifies, any other node only if it
      // is in the hierarchy and has children.
      return masterGroupNode == hierarchy.Root || hierarchy.Contains(masterGroupNode) && !hierarchy.IsLeaf(masterGroupNode);
    }

    public void Expand(INode groupNode)
    {
      SetExpanded(groupNode, true);
    }

    public void Collapse(INode groupNode)
    {
      SetExpanded(groupNode, false);
    }

    private void SetExpanded(INode groupNode, bool expanded)
    {
      var master = FindMasterItem(groupNode);
      // Returns quietly for an unmapped node (the local root itself is never mapped), a leaf, or a
      // group already in the requested state.
      if (master == null || !CanBeMasterGroup(master) || IsMasterExpanded(master) == expanded) return;
      // The explicit state is stored before Rebuild so that IsMasterExpanded reports it while the
      // view is rebuilt.
      expansionStates[master] = expanded;
      manager.SetGroupExpanded(master, expanded);
      Rebuild();
      var handler = expanded ? GroupExpanded : GroupCollapsed;
      // Rebuild replaced every local item, so the event carries the group's new local node, looked
      // up again from the master.
      if (handler != null) handler(this, new ItemEventArgs<INode>(FindLocalItem(master)));
    }

    /// <summary>Tells whether the local node is shown with its children: false only for a collapsed group.</summary>
    public bool IsExpanded(INode groupNode)
    {
      var master = FindMasterItem(groupNode);
      // An unmapped node counts as expanded, and so does every leaf because IsCollapsedGroup
      // requires children.
      return master == null || !IsCollapsedGroup(master);
    }

    private bool IsMasterExpanded(INode master)
    {
      bool expanded;
      return expansionStates.TryGetValue(master, out expanded) ? expanded : expandedPredicate(master);
    }

    private bool IsCollapsedGroup(INode master)
    {
      return !manager.MasterHierarchy.IsLeaf(master) && !IsMasterExpanded(master);
    }

    public T FindMasterItem<T>(T item) where T : class, IModelItem
    {
      IModelItem master;
      // A null item, an unmapped item, or a mapping of another type than T all give null.
      return item != null && localToMaster.TryGetValue(item, out master) ? master as T : null;
    }

    public T FindLocalItem<T>(T item) where T : class, IModelItem
    {
      IModelItem local;
      return item != null && masterToLocal.TryGetValue(item, out local) ? local as T : null;
    }

    public bool IsItemVisible(IModelItem item)
    {
      // True for an item of this graph or for a master item the view currently shows as a local
      // item.
      return Contains(item) || item != null && masterToLocal.ContainsKey(item);
    }

    public IEnumerable<IEdge> GetMasterEdges(IEdge dummyEdge)
    {
      List<IEdge> masterEdges;
      // A dummy edge gives its recorded master edges read-only, a normal local edge its single
      // master edge, anything else an empty array.
      if (dummyEdges.TryGetValue(dummyEdge, out masterEdges)) return masterEdges.AsReadOnly();
      var master = FindMasterItem(dummyEdge);
      return master != null ? new[] { master } : new IEdge[0];
    }

    public void Dispose()
    {
      // A second call does nothing; the view is unregistered before its items are removed.
      if (disposed) return;
      disposed = true;
      manager.UnregisterView(this);
      Clear();
    }

    // The view's items as the master graph holds them now.

    private void Clear()
    {
      updating = true;
      try
      {
        // The node list is copied because removal changes Nodes; removing through base with
        // updating set keeps the Remove override from deleting master nodes.
        foreach (var node in new List<INode>(Nodes)) base.Remove(node);
      }
      finally
      {
        updating = false;
      }
      masterToLocal.Clear();
      localToMaster.Clear();
      dummyEdges.Clear();
    }

    private void Rebuild()
    {
      if (disposed || suspended) return;
      Clear();
      var hierarchy = manager.MasterHierarchy;
      // An unknown local root leaves the view cleared and Invalid true until the root changes or a
      // later rebuild finds it.
      invalid = localRoot != null && localRoot != hierarchy.Root && !hierarchy.Contains(localRoot);
      if (invalid) return;
      var unconfigured = new List<INode>();
      updating = true;
      try
      {
        // Nodes come before edges because AddEdge needs the local nodes and ports to exist; a null
        // local root means the hierarchy root.
        foreach (var child in new List<INode>(hierarchy.GetChildren(localRoot ?? hierarchy.Root)))
        {
          AddNode(child, null, unconfigured);
        }
        foreach (var edge in new List<IEdge>(manager.MasterGraph.Edges))
        {
          AddEdge(edge);
        }
      }
      finally
      {
        updating = false;
      }
      // Done after updating is reset, since configuring reports changes that must reach the
      // folding state and not only the view.
      if (unconfigured.Count > 0) ConfigureCollapsedGroups(unconfigured);
    }

    // A group that is collapsed for the first time gets its collapsed appearance from the manager's folding setup.
    private void ConfigureCollapsedGroups(List<INode> masters)
    {
      // Without this, the manager's change reports during configuration would call Rebuild and
      // discard the local nodes being configured.
      suspended = true;
      try
      {
        foreach (var master in masters)
        {
          var local = FindLocalItem(master);
          if (local != null)
          {
            manager.DummyNodeConverter.ConfigureFoldedNodesChecked(manager.GetFoldedNode(new NodeKey(master, true)), this, local, master);
          }
        }
      }
      finally
      {
        suspended = false;
      }
      // One rebuild afterwards shows the configured collapsed appearance.
      Rebuild();
    }

    private void AddNode(INode master, INode localParent, List<INode> unconfigured)
    {
      bool collapsed = IsCollapsedGroup(master);
      // A collapsed group whose folded state is not yet known to the manager is collected for
      // ConfigureCollapsedGroups.
      if (collapsed && !manager.IsNodeFolded(new NodeKey(master, true))) unconfigured.Add(master);
      // A collapsed group shows its collapsed state: bounds, style, labels and ports of its own.
      INode shown = collapsed ? manager.GetMasterNode(new NodeKey(master, true)) : master;
      var bounds = new RectD(shown.Layout.X, shown.Layout.Y, shown.Layout.Width, shown.Layout.Height);
      var grouping = ViewState;
      // Only an expanded group with children becomes a local group node; leaves and collapsed
      // groups become plain nodes.
      INode local = !collapsed && !manager.MasterHierarchy.IsLeaf(master)
        ? grouping.CreateGroupNode(localParent, bounds, shown.Style, master.Tag)
        : grouping.CreateNode(localParent, bounds, shown.Style, master.Tag);
      Map(master, local);
      foreach (var label in shown.Labels)
      {
        var localLabel = base.AddLabel(local, label.LabelModelParameter, label.Style, label.Text, label.PreferredSize, label.Tag);
        // Labels of a collapsed group belong to its folding state and stay unmapped, so
        // SetLabelText changes them only in the view, and the next rebuild restores them.
        if (!collapsed) Map(label, localLabel);
      }
      foreach (var port in shown.Ports)
      {
        var localPort = base.AddPort(local, port.LocationModelParameter, port.Style, port.Tag);
        var nodePort = port as NodePortState;
        // A folding-state port is keyed by its master port, so master edges at that port find the
        // collapsed group's local port.
        Map(nodePort != null ? nodePort.MasterPort : port, localPort);
      }
      // Children of a collapsed group are not copied; parents are created before children so
      // localParent always exists.
      if (collapsed) return;
      foreach (var child in new List<INode>(manager.MasterHierarchy.GetChildren(master)))
      {
        AddNode(child, local, unconfigured);
      }
    }

    // The nearest master node at or above the given one that the view shows, or null if none.
    private INode FindShownMaster(INode master)
    {
      var hierarchy = manager.MasterHierarchy;
      INode shown = null;
      // Walks upward and stops below the local root and the hierarchy root; the node itself is
      // kept unless a collapsed ancestor is met, and a higher collapsed ancestor replaces a lower
      // one. For root > A(collapsed) > B(collapsed) > C, starting at C gives C, then B, then A.
      for (var node = master; node != null && node != localRoot && node != hierarchy.Root; node = hierarchy.GetParent(node))
      {
        if (IsCollapsedGroup(node) || shown == null) shown = node;
      }
      // A node outside the local root's subtree reaches the hierarchy root with an unmapped top
      // node, so null results; the local root itself also gives null because the loop does not
      // run.
      return shown != null && masterToLocal.ContainsKey(shown) ? shown : null;
    }

    private void AddEdge(IEdge masterEdge)
    {
      var sourceMaster = masterEdge.SourcePort.Owner as INode;
      var targetMaster = masterEdge.TargetPort.Owner as INode;
      // Edges whose ends are not owned by nodes are not shown.
      if (sourceMaster == null || targetMaster == null) return;
      var shownSource = FindShownMaster(sourceMaster);
      var shownTarget = FindShownMaster(targetMaster);
      if (shownSource == null || shownTarget == null) return;
      // An end is a dummy when its node is hidden inside a collapsed group and the edge must end
      // at that group instead.
      bool sourceDummy = shownSource != sourceMaster;
      bool targetDummy = shownTarget != targetMaster;
      if (!sourceDummy && !targetDummy)
      {
        // Both ends are shown themselves, so the edge is copied between the local ports and mapped
        // with its bends and labels.
        var local = base.CreateEdge(FindLocalItem(masterEdge.SourcePort), FindLocalItem(masterEdge.TargetPort), masterEdge.Style, masterEdge.Tag);
        Map(masterEdge, local);
        CopyBendsAndLabels(masterEdge, local, true);
        return;
      }
      // Both ends inside the same collapsed group: the edge is hidden with the group's children.
      if (shownSource == shownTarget) return;
      var edgeState = new MasterEdgeState(masterEdge, shownSource, sourceDummy, shownTarget, targetDummy);
      var factory = new DummyEdgeFactory(this, masterEdge);
      var dummy = manager.DummyEdgeConverter.AddDummyEdge(factory, this, masterEdge, FindLocalItem(shownSource), sourceDummy, FindLocalItem(shownTarget), targetDummy);
      // The converter may decline to create a dummy edge, and then the master edge is not shown at
      // all.
      if (dummy == null) return;
      localToMaster[dummy] = masterEdge;
      dummyEdges[dummy] = new List<IEdge> { masterEdge };
      // The dummy edge shows the folding state of the master edge at these ends.
      var state = manager.GetMasterEdge(edgeState);
      // The dummy edge's style, bends and labels come from the folding state of this master edge
      // at these ends, and are not mapped.
      base.SetStyle(dummy, state.Style);
      CopyBendsAndLabels(state, dummy, false);
    }

    private void CopyBendsAndLabels(IEdge from, IEdge local, bool map)
    {
      int index = 0;
      foreach (var bend in from.Bends)
      {
        // The index counts up from zero so bends are appended in the master order; the location is
        // copied into a new point.
        var localBend = base.AddBend(local, index++, new PointD(bend.Location));
        if (map) Map(bend, localBend);
      }
      foreach (var label in from.Labels)
      {
        var localLabel = base.AddLabel(local, label.LabelModelParameter, label.Style, label.Text, label.PreferredSize, label.Tag);
        if (map) Map(label, localLabel);
      }
    }

    private void Map(IModelItem master, IModelItem local)
    {
      masterToLocal[master] = local;
      localToMaster[local] = master;
    }

    /// <summary>Creates the view's dummy edges for the dummy edge factory, at new ports where it hands none.</summary>
    private sealed class DummyEdgeFactory : IEdgeFactory
    {
      private readonly GroupedGraphView view;
      private readonly IEdge masterEdge;
      /// <summary>
      /// The last edge CreateEdge made, returned by GetDummyEdge; null until CreateEdge has been
      /// called.
      /// </summary>
      private IEdge created;

      internal DummyEdgeFactory(GroupedGraphView view, IEdge masterEdge)
      {
        this.view = view;
        this.masterEdge = masterEdge;
      }

      public IEdge CreateEdge(IPort sourcePort, IPort targetPort)
      {
        var source = view.FindShownMaster((INode) masterEdge.SourcePort.Owner);
        var target = view.FindShownMaster((INode) masterEdge.TargetPort.Owner);
        // A missing port is replaced by a new port at the shown local node of that end, found as
        // in AddEdge.
        created = view.CreateDummyEdge(sourcePort ?? view.CreateSourcePort(view.FindLocalItem(source)),
          targetPort ?? view.CreateTargetPort(view.FindLocalItem(target)), masterEdge);
        return created;
      }

      public IEdge CreateEdgeFromTemplate(IEdge dummyEdge)
      {
        // Reuses the template's ports, so the new dummy edge connects the same ports.
        return CreateEdge(dummyEdge.SourcePort, dummyEdge.TargetPort);
      }

      public IEdge GetDummyEdge()
      {
        return created;
      }

      public IEnumerable<IEdge> GetAdjacentEdges(bool ignoreDirection)
      {
        var list = new List<IEdge>();
        foreach (var edge in view.manager.MasterGraph.Edges)
        {
          // Compares owner nodes, not ports, so every master edge between the same two nodes
          // matches, including masterEdge itself; a self-loop satisfies both tests but is added
          // once.
          bool same = edge.SourcePort.Owner == masterEdge.SourcePort.Owner && edge.TargetPort.Owner == masterEdge.TargetPort.Owner;
          bool reversed = edge.SourcePort.Owner == masterEdge.TargetPort.Owner && edge.TargetPort.Owner == masterEdge.SourcePort.Owner;
          if (same || ignoreDirection && reversed) list.Add(edge);
        }
        return list;
      }
    }

    private IEdge CreateDummyEdge(IPort sourcePort, IPort targetPort, IEdge masterEdge)
    {
      // Goes to the base graph so that the CreateEdge override does not create a second master
      // edge.
      return base.CreateEdge(sourcePort, targetPort, masterEdge.Style, masterEdge.Tag);
    }

    // Changes made in the view are made in the master graph, or in the folding state of a collapsed group.

    public override INode CreateNode(RectD bounds, INodeStyle style, object tag)
    {
      if (updating) return base.CreateNode(bounds, style, tag);
      // The node is created in the master graph under the local root; the result is the local node
      // only if the view already shows it, otherwise null.
      var master = manager.MasterGroupedGraph.CreateNode(MasterParent(), bounds, style, tag);
      return FindLocalItem(master);
    }

    private INode MasterParent()
    {
      return localRoot ?? manager.MasterHierarchy.Root;
    }

    public override IEdge CreateEdge(IPort sourcePort, IPort targetPort, IEdgeStyle style, object tag)
    {
      if (updating) return base.CreateEdge(sourcePort, targetPort, style, tag);
      var masterSource = FindMasterPort(sourcePort);
      var masterTarget = FindMasterPort(targetPort);
      var master = manager.MasterGraph.CreateEdge(masterSource, masterTarget, style, tag);
      // If the new master edge is shown as a dummy edge, no local item is mapped to it and null is
      // returned.
      return FindLocalItem(master);
    }

    // The master port of a local port; a port of a collapsed group stands for a new port at the group itself.
    private IPort FindMasterPort(IPort localPort)
    {
      var master = FindMasterItem(localPort);
      // A local port mapped to a master graph port is used directly; an unmapped port or one
      // mapped to a port outside the master graph gets a new master port at its node.
      if (master != null && manager.MasterGraph.Contains(master)) return master;
      var owner = FindMasterItem((INode) localPort.Owner);
      return manager.MasterGraph.AddPort(owner, localPort.LocationModelParameter, localPort.Style, localPort.Tag);
    }

    public override void SetBounds(INode node, RectD bounds)
    {
      // During copying, or for unmapped nodes, bounds change only in the view.
      var master = updating ? null : FindMasterItem(node);
      if (master == null)
      {
        base.SetBounds(node, bounds);
      }
      else if (IsCollapsedGroup(master))
      {
        // A collapsed group's bounds belong to its folding state, not to the master node.
        manager.GetFoldedNode(new NodeKey(master, true)).SetBounds(bounds);
      }
      else
      {
        manager.MasterGraph.SetBounds(master, bounds);
      }
    }

    public override void SetLabelText(ILabel label, string text)
    {
      var master = updating ? null : FindMasterItem(label);
      // Unmapped labels, such as those of collapsed groups and dummy edges, change only in the
      // view.
      if (master == null) base.SetLabelText(label, text);
      else manager.MasterGraph.SetLabelText(master, text);
    }

    public override void Remove(INode node)
    {
      var master = updating ? null : FindMasterItem(node);
      if (master == null) base.Remove(node);
      else manager.MasterGraph.Remove(master);
    }

    public override void Remove(IEdge edge)
    {
      // Unmapped edges are removed only from the view; mapped ones, dummy edges included, remove
      // their master edges.
      if (updating || !localToMaster.ContainsKey(edge))
      {
        base.Remove(edge);
        return;
      }
      // The list is copied because each master removal may rebuild the view; edges already gone
      // from the master graph are skipped.
      foreach (var master in new List<IEdge>(GetMasterEdges(edge)))
      {
        if (manager.MasterGraph.Contains(master)) manager.MasterGraph.Remove(master);
      }
    }

    // The master graph's changes, as the folding manager hands them on: the view shows the master graph anew.

    private void OnMasterChanged()
    {
      // Skipped while the view copies items itself, so its own additions do not start a nested
      // rebuild.
      if (!updating) Rebuild();
    }

    /// <summary>
    /// A new master node is shown expanded or collapsed as the view's predicate answers when it is created
    /// (the folding's reader and the graph copier set the manager's predicate around a node's creation).
    /// </summary>
    internal void OnMasterNodeCreated(object sender, ItemEventArgs<INode> evt)
    {
      if (evt.Item != null && !expansionStates.ContainsKey(evt.Item))
      {
        // Evaluated once at creation, so a later change in the predicate's answer does not flip
        // this node; an existing explicit state is kept.
        expansionStates[evt.Item] = expandedPredicate(evt.Item);
      }
      OnMasterChanged();
    }
    internal void OnMasterNodeRemoved(object sender, ItemEventArgs<INode> evt) { OnMasterChanged(); }
    internal void OnMasterNodeChanged(object sender, ItemEventArgs<INode> evt) { OnMasterChanged(); }
    internal void OnMasterEdgeCreated(object sender, ItemEventArgs<IEdge> evt) { OnMasterChanged(); }
    internal void OnMasterEdgeRemoved(object sender, ItemEventArgs<IEdge> evt) { OnMasterChanged(); }
    internal void OnMasterEdgeChanged(object sender, ItemEventArgs<IEdge> evt) { OnMasterChanged(); }
    internal void OnMasterPortAdded(object sender, ItemEventArgs<IPort> evt) { OnMasterChanged(); }
    internal void OnMasterPortRemoved(object sender, ItemEventArgs<IPort> evt) { OnMasterChanged(); }
    internal void OnMasterPortChanged(object sender, ItemEventArgs<IPort> evt) { OnMasterChanged(); }
    internal void OnMasterLabelAdded(object sender, ItemEventArgs<ILabel> evt) { OnMasterChanged(); }
    internal void OnMasterLabelRemoved(object sender, ItemEventArgs<ILabel> evt) { OnMasterChanged(); }
    internal void OnMasterLabelChanged(object sender, ItemEventArgs<ILabel> evt) { OnMasterChanged(); }
    internal void OnMasterBendAdded(object sender, ItemEventArgs<IBend> evt) { OnMasterChanged(); }
    internal void OnMasterBendRemoved(object sender, ItemEventArgs<IBend> evt) { OnMasterChanged(); }
    internal void OnMasterItemMoved(object sender, HierarchyEventArgs<INode> evt) { OnMasterChanged(); }
    internal void OnMasterItemRemoved(object sender, HierarchyEventArgs<INode> evt) { OnMasterChanged(); }
    internal void OnMasterItemChanged(object sender, HierarchyEventArgs<INode> evt) { OnMasterChanged(); }
    internal void OnMasterDisplaysInvalidated(object sender, EventArgs evt) { RefreshDisplays(); }

    internal void OnMasterNodeLayoutChanged(INode node)
    {
      var local = FindLocalItem(node);
      // Collapsed groups are skipped because they show their folding state's bounds; only this
      // node is updated, without a rebuild.
      if (local != null && !IsCollapsedGroup(node))
      {
        // Set so that any override reached while the local bounds change keeps the change in the
        // view and does not forward it back.
        updating = true;
        try { base.SetBounds(local, new RectD(node.Layout.X, node.Layout.Y, node.Layout.Width, node.Layout.Height)); }
        finally { updating = false; }
      }
    }

    internal void OnMasterTagChanged(ITaggable item, object oldTag, object newTag)
    {
      var local = item is IModelItem ? FindLocalItem((IModelItem) item) : null;
      // Dummy edges are not in masterToLocal, so their tags are not updated here.
      if (local != null) local.Tag = newTag;
    }

    internal void OnMasterLabelTextChanged(ILabel label, string oldText) { OnMasterChanged(); }
    internal void OnMasterLabelPreferredSizeChanged(ILabel label) { OnMasterChanged(); }
    internal void OnMasterBendLocationChanged(IBend bend) { OnMasterChanged(); }
    internal void OnMasterPortLocationParameterChanged(IPort port) { OnMasterChanged(); }
    /// <summary>
    /// Mirrors the manager's setting onto the view's own grouping support.
    /// </summary>
    internal void OnAutoAdjustGroupNodeBoundsChanged(bool value) { ViewState.AutoAdjustGroupNodeBounds = value; }

    // The folding states' changes: collapsed groups and dummy edges show them anew.

    internal void OnBendAdded(BendDataId bendId, PointD location) { OnMasterChanged(); }
    /// <summary>
    /// Every folding-state change rebuilds the whole view, unless the view is copying items.
    /// </summary>
    internal void OnBendRemoved(BendDataId bendId) { OnMasterChanged(); }
    internal void OnBendLocationChanged(BendDataId bendId, PointD location) { OnMasterChanged(); }
    internal void OnLabelAdded(NodeKey nodeId, ILabelStyle style, string text, ILabelModelParameter parameter, SizeD preferredSize, object tag) { OnMasterChanged(); }
    internal void OnLabelAdded(MasterEdgeState edgeId, ILabelStyle style, string text, ILabelModelParameter parameter, SizeD preferredSize, object tag) { OnMasterChanged(); }
    internal void OnLabelRemoved(NodeLabelDataId labelId) { OnMasterChanged(); }
    internal void OnLabelRemoved(EdgeLabelDataId labelId) { OnMasterChanged(); }
    internal void OnNodeBoundsChanged(NodeKey nodeId, RectD bounds) { OnMasterChanged(); }
    internal void OnLabelTextChanged(NodeLabelDataId labelId, string text) { OnMasterChanged(); }
    internal void OnLabelTextChanged(EdgeLabelDataId labelId, string text) { OnMasterChanged(); }
    internal void OnLabelParameterChanged(NodeLabelDataId labelId, ILabelModelParameter parameter) { OnMasterChanged(); }
    internal void OnLabelParameterChanged(EdgeLabelDataId labelId, ILabelModelParameter parameter) { OnMasterChanged(); }
    internal void OnLabelTagChanged(NodeLabelDataId labelId, object tag) { OnMasterChanged(); }
    internal void OnLabelTagChanged(EdgeLabelDataId labelId, object tag) { OnMasterChanged(); }
    internal void OnLabelStyleChanged(NodeLabelDataId labelId, ILabelStyle style) { OnMasterChanged(); }
    internal void OnLabelStyleChanged(EdgeLabelDataId labelId, ILabelStyle style) { OnMasterChanged(); }
    internal void OnLabelPreferredSizeChanged(NodeLabelDataId labelId, SizeD size) { OnMasterChanged(); }
    internal void OnLabelPreferredSizeChanged(EdgeLabelDataId labelId, SizeD size) { OnMasterChanged(); }
    internal void OnPortStyleChanged(MasterEdgeEnd edgeEnd, IPortStyle style) { OnMasterChanged(); }
    internal void OnPortStyleChanged(EdgePortState portId, IPortStyle style) { OnMasterChanged(); }
    internal void OnNodeStyleChanged(NodeKey nodeId, INodeStyle style) { OnMasterChanged(); }
    internal void OnEdgeStyleChanged(MasterEdgeState edgeId, IEdgeStyle style) { OnMasterChanged(); }
    internal void OnEdgeTagChanged(MasterEdgeState edgeId, object tag) { OnMasterChanged(); }
    internal void OnPortLocationChanged(MasterEdgeEnd edgeEnd, IPortLocationModelParameter parameter) { OnMasterChanged(); }
    internal void OnPortLocationChanged(EdgePortState portId, IPortLocationModelParameter parameter) { OnMasterChanged(); }
    internal void OnPortTagChanged(MasterEdgeEnd edgeEnd, object tag) { OnMasterChanged(); }
    internal void OnPortTagChanged(EdgePortState portId, object tag) { OnMasterChanged(); }
  }
}
