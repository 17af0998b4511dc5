/*
 * Presents a filtered view of an underlying graph, in which nodes and edges must pass
 * caller-supplied predicates and ports, labels and bends are visible only while their owner is.
 * Each element kind lives in a FilteredItemCollection that keeps its own member set and raises
 * events as items enter or leave through the filter or the backing store. The view re-raises those
 * events, together with chosen events of the underlying graph, as its own notifications.
 * Visibility cascades from nodes to ports to edges to labels and bends, so UpdateNodeState and
 * UpdateEdgeState walk ports and adjacent edges after a predicate's answer changes. A nested
 * GroupHierarchyView mirrors the source grouping hierarchy with only visible nodes and sends edits
 * back to the source.
 */
namespace zaldaNia.jalsaTro.UI.Model {
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Graphics;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Styles;
using zaldaNia.Canvas.Tools;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Drawing;
  /// <summary>
  /// An implementation of IGraph which is backed by another IGraph instance
  /// and hides pieces of the underlying graph that are not interesting for
  /// processing the underlying graph.
  /// </summary>
  /// <remarks>
  /// The mechanism for hiding portions of the graph structure uses predicates.
  /// An underlying graph <code>G</code> is passed in along with a
  /// <see cref="NodePredicate"/> and an <see cref="EdgePredicate"/> and only the
  /// elements that satisfy the predicates will be visible in the partial graph.
  /// Note, that if a node or an edge is hidden, their decorations will also be
  /// hidden. This means that if a node is hidden all its child nodes, ports,
  /// labels and edges will also be hidden automatically. This is true for edges
  /// as well of course.
  /// The creation of new group nodes in the partial graph is delegated to the underlying
  /// graph.
  /// </remarks>
  public sealed class PartialGraph : GraphDecorator {
    readonly Predicate<INode> nodePredicate;
    readonly Predicate<IEdge> edgePredicate;
    /// <summary>
    /// Visible nodes; the port and node-label filters read this set, so it must exist before the
    /// collections that depend on it.
    /// </summary>
    FilteredItemCollection<INode> filteredNodes;
    FilteredItemCollection<IEdge> filteredEdges;
    FilteredItemCollection<IPort> filteredPorts;
    /// <summary>
    /// Declared with the base collection type but assigned a FilteredItemCollection in the
    /// constructor; the same holds for the two fields below.
    /// </summary>
    ihnorpsckcinkoprefnslis<ILabel> filteredNodeLabels;
    ihnorpsckcinkoprefnslis<ILabel> filteredEdgeLabels;
    ihnorpsckcinkoprefnslis<IBend> filteredBends;
    /// <summary>
    /// One observable union of all six filtered collections, returned by CollectionModel.
    /// </summary>
    readonly CombinedCollection<IModelItem, IModelItem, IModelItem> collectionModel;
    /// <summary>
    /// Created on demand by GetGroupHierarchyView and null while the underlying graph offers no
    /// hierarchy or after Dispose.
    /// </summary>
    GroupHierarchyView groupHierarchyView;
    /// <summary>
    /// Set by the node collection's removed-from-store handler and cleared by OnGraphNodeRemoved;
    /// it pairs the two events so that a removal is forwarded only for a node this view recorded.
    /// </summary>
    INode removedNode;
    #region Providers

    /// <summary>
    /// Gets the underlying graph that <i>this</i> {@code PartialGraph} adapts.
    /// </summary>
    public mnhito FullGraph
    {
      get { return graph; }
    }

    /// <summary>
    /// Gets the predicate that determines which nodes are visible in
    /// <i>this</i> {@code PartialGraph}.
    /// </summary>
    public Predicate<INode> NodePredicate
    {
      get { return nodePredicate; }
    }

    /// <summary>
    /// Gets the predicate that determines which edges are visible in
    /// <i>this</i> {@code PartialGraph}.
    /// </summary>
    public Predicate<IEdge> EdgePredicate
    {
      get { return edgePredicate; }
    }

    #endregion

    /// <summary>
    /// Base constructor for {@code PartialGraph}.
    /// </summary>
    /// <param name="graph">
    /// The graph instance to use as the underlying partial graph.
    /// </param>
    /// <param name="nodePredicate">
    /// Node predicate responsible for checking if a node should be visible in
    /// <i>this</i> subgraph.
    /// </param>
    /// <param name="edgePredicate">
    /// Edge predicate responsible for checking if an edge should be visible in
    /// <i>this</i> subgraph.
    /// </param>
    public PartialGraph(mnhito graph, Predicate<INode> nodePredicate, Predicate<IEdge> edgePredicate) : base(graph) {
      this.nodePredicate = nodePredicate;
      this.edgePredicate = edgePredicate;
      // Creation order matters: node ports and labels test filteredNodes, edges test
      // filteredPorts, and bends and edge labels test filteredEdges, so each collection is built
      // after the ones its filters read.
      filteredNodes = new FilteredItemCollection<INode>(base.Nodes, AcceptsNode, AcceptsNode);
      this.graph.NodeCreated += OnGraphNodeCreated;
      this.graph.NodeRemoved += OnGraphNodeRemoved;
      // The added-by-filter and removed-by-filter hooks carry the cascade to edges and to the
      // group hierarchy when a node's predicate answer changes.
      filteredNodes.AddAddedByFilterHandler(OnNodeAddedByFilter);
      filteredNodes.AddRemovedByFilterHandler(OnNodeRemovedByFilter);
      filteredNodes.AddRemovedFromStoreHandler(OnNodeRemovedFromStore);
      filteredNodes.ItemChanged += OnFilteredNodeChanged;
      filteredNodeLabels = new FilteredItemCollection<ILabel>(base.NodeLabels, IsLabelVisible, AcceptsLabel);
      filteredNodeLabels.ItemChanged += OnFilteredLabelChanged;
      filteredPorts = new FilteredItemCollection<IPort>(base.Ports, IsPortVisible, AcceptsPort);
      this.graph.PortAdded += OnGraphPortAdded;
      this.graph.PortRemoved += OnGraphPortRemoved;
      filteredPorts.ItemChanged += OnFilteredPortChanged;
      // Edges get separate add and remove handlers, while the underlying EdgeChanged event goes
      // through OnGraphEdgeChanged, which can turn a change into an add or a remove.
      filteredEdges = new FilteredItemCollection<IEdge>(base.Edges, IsEdgeVisible, AcceptsEdge);
      filteredEdges.ItemAdded += OnFilteredEdgeAdded;
      filteredEdges.ItemRemoved += OnFilteredEdgeRemoved;
      this.graph.EdgeChanged += OnGraphEdgeChanged;
      filteredEdgeLabels = new FilteredItemCollection<ILabel>(base.EdgeLabels, IsLabelVisible, AcceptsLabel);
      // Label, port and bend add and remove events are taken from the underlying graph and
      // forwarded only when the owner is visible here; the filtered collections supply only the
      // change events.
      this.graph.LabelAdded += OnGraphLabelAdded;
      this.graph.LabelRemoved += OnGraphLabelRemoved;
      filteredEdgeLabels.ItemChanged += OnFilteredLabelChanged;
      filteredBends = new FilteredItemCollection<IBend>(base.Bends, IsBendVisible, AcceptsBend);
      this.graph.BendAdded += OnGraphBendAdded;
      this.graph.BendRemoved += OnGraphBendRemoved;
      filteredBends.ItemChanged += OnFilteredBendChanged;
      // The combined collections nest in pairs (edge and node labels, nodes with edges as label
      // owners, ports with bends, then owners with labels), so every filtered set is reached from
      // collectionModel.
      var labels = new CombinedCollection<ILabel, ILabel, ILabel>(filteredEdgeLabels, filteredNodeLabels);
      var owners = new CombinedCollection<ILabelOwner, INode, IEdge>(filteredNodes, filteredEdges);
      var portsAndBends = new CombinedCollection<IModelItem, IPort, IBend>(filteredPorts, filteredBends);
      var ownersAndLabels = new CombinedCollection<IModelItem, ILabelOwner, ILabel>(owners, labels);
      collectionModel = new CombinedCollection<IModelItem, IModelItem, IModelItem>(portsAndBends, ownersAndLabels);
      UnsubscribeGraphEvents(graph);
      graph.DisplaysInvalidated += graph_DisplaysInvalidated;
    }

    /// <summary>
    /// Runs when the backing node store drops a node; the node is kept so the matching NodeRemoved
    /// event from the underlying graph can be recognised.
    /// </summary>
    private void OnNodeRemovedFromStore(object sender, ItemEventArgs<INode> args) {
      removedNode = args.Item;
    }

    /// <summary>
    /// Forwards the removal only if it matches the recorded node, then clears the record in every
    /// case so that a stale node cannot match a later event.
    /// </summary>
    private void OnGraphNodeRemoved(object sender, ItemEventArgs<INode> args) {
      if (args.Item == removedNode) {
        base.OnNodeRemoved(args);
      }
      removedNode = null;
    }

    /// <summary>
    /// New nodes that the node predicate rejects are not in filteredNodes, so no creation event is
    /// raised for them.
    /// </summary>
    private void OnGraphNodeCreated(object sender, ItemEventArgs<INode> args) {
      if(filteredNodes.Contains(args.Item))
        OnNodeCreated(args);
    }

    /// <summary>
    /// Grouping lookups are answered by this view's own GroupHierarchyView, which is re-pointed at
    /// the current source hierarchy on each call, so callers see the filtered hierarchy; one
    /// further service type yields null and all others go to the decorator base.
    /// </summary>
    public override object Lookup(Type type) {
      if (type == typeof(IHierarchy<INode>)) {
        GroupHierarchyView view = GetGroupHierarchyView();
        // Hierarchy lookups yield null when the underlying graph has no hierarchy.
        return view != null ? view.Hierarchy : null;
      }
      if (type == typeof(IGroupingSupport)) {
        return GetGroupHierarchyView();
      }
      if (type == ServiceRegistry.h().s()) {
        return null;
      }
      return base.Lookup(type);
    }

    public override IListEnumerable<IEdge> GetAdjacentEdges(IPort port, EdgeDirections adjacencyType) {
      // Adjacent edges come from the full graph and are filtered to those that this view shows
      // and whose two ports are both visible.
      return new FilteredEnumerable<IEdge>(graph.GetAdjacentEdges(port, adjacencyType), HasVisiblePorts);
    }
    /// <summary>
    /// The edge must be a visible member and both endpoint ports must be visible; for example, an
    /// edge whose target node is hidden fails because that node's ports have left filteredPorts.
    /// </summary>
    private bool HasVisiblePorts(IEdge edge)
    {
      return (filteredEdges.Contains(edge) && filteredPorts.Contains(edge.SourcePort) && filteredPorts.Contains(edge.TargetPort));
    }

    /// <summary>
    /// Same filtering as the port overload, applied to all edges at the owner's ports in the full
    /// graph.
    /// </summary>
    public override IListEnumerable<IEdge> GetAdjacentEdges(IPortOwner portOwner, EdgeDirections adjacencyType) {
      return new FilteredEnumerable<IEdge>(graph.GetAdjacentEdges(portOwner, adjacencyType), HasVisiblePorts);
    }

    /// <summary>
    /// Keeps at most one view per PartialGraph. The view is reused and re-pointed when the
    /// underlying graph has a hierarchy, created the first time one is needed, and detached and
    /// dropped once the underlying graph no longer offers one.
    /// </summary>
    private GroupHierarchyView GetGroupHierarchyView() {
      var baseHierarchy = GraphExtensions.GetGraphHierarchy(graph);
      if (baseHierarchy != null)
      {
        if (groupHierarchyView != null)
        {
          // SetSourceGraph does nothing when the source is unchanged, so repeated lookups do not
          // rebuild the mirror.
          groupHierarchyView.SetSourceGraph(baseHierarchy);
        }
        else
        {
          var view = new GroupHierarchyView(this);
          view.SetSourceGraph(baseHierarchy);
          groupHierarchyView = view;
        }
        return groupHierarchyView;
      }
      if(groupHierarchyView != null)
      {
        groupHierarchyView.DetachFromSourceGraph();
        groupHierarchyView = null;
      }
      return null;
    }

    public override void Dispose() {
      // A null graph marks a view that is already disposed. The collections are released once
      // only, and the handlers on the underlying graph are detached.
      if (graph != null) {
        graph.NodeCreated -= OnGraphNodeCreated;
        graph.NodeRemoved -= OnGraphNodeRemoved;
        graph.PortAdded -= OnGraphPortAdded;
        graph.PortRemoved -= OnGraphPortRemoved;
        graph.EdgeChanged -= OnGraphEdgeChanged;
        graph.LabelAdded -= OnGraphLabelAdded;
        graph.LabelRemoved -= OnGraphLabelRemoved;
        graph.BendAdded -= OnGraphBendAdded;
        graph.BendRemoved -= OnGraphBendRemoved;
        if (groupHierarchyView != null) {
          groupHierarchyView.DetachFromSourceGraph();
          groupHierarchyView = null;
        }
        // Handlers are removed before the collections are disposed, so no later graph event
        // reaches a collection whose member set has been released.
        filteredNodes.Dispose();
        filteredEdges.Dispose();
        filteredPorts.Dispose();
        filteredNodeLabels.Dispose();
        filteredEdgeLabels.Dispose();
        filteredBends.Dispose();
        graph.DisplaysInvalidated -= graph_DisplaysInvalidated;

        filteredNodes = null;
        filteredEdges = null;
        filteredPorts = null;
        filteredNodeLabels = null;
        filteredEdgeLabels = null;
        filteredBends = null;

      }
      // The base dispose runs even on a second call, when graph is already null.
      base.Dispose();
    }
    /// <summary>
    /// Ensures correctness of graph contents in the
    /// {@link #getNodes() Nodes} collection, and propagates correctness to all affected
    /// decorations of the node. The method checks if the node should be
    /// considered <em>visible</em> according to the <code>nodePredicate</code>
    /// set with the {@link #PartialGraph(IGraph, Predicate, Predicate) constructor}.
    /// Depending on the result, the node is either added to or removed from the
    /// {@link #getNodes() Nodes} collection.
    /// </summary>
    /// <remarks>
    /// The decorations of the <code>node</code> are adapted accordingly,
    /// too. Use this method to ensure the validity of <i>this</i> graph after
    /// changes of the underlying graph structure.
    /// </remarks>
    /// <param name="node">The node to update.</param>
    public void UpdateNodeState(INode node)
    {
      // Work happens only when the predicate's answer differs from current membership; otherwise
      // the call returns without side effects.
      bool contained = AcceptsNode(node);
      if (contained != filteredNodes.Contains(node))
      {
        if(contained)
        {
          // When showing, the node enters first because IsPortVisible needs the node in
          // filteredNodes, and the ports enter before their adjacent edges are rechecked because
          // edges need both ports visible.
          filteredNodes.PredicateChanged(node);
          foreach (var port in node.Ports)
          {
            filteredPorts.PredicateChanged(port);
            // Adjacent edges come from the full graph, because the edges of a node that was hidden
            // until now are not in the filtered view.
            foreach (var edge in graph.GetAdjacentEdges(port, EdgeDirections.All))
            {
              UpdateEdgeState(edge);
            }
          }
          foreach (var label in node.Labels)
          {
            filteredNodeLabels.PredicateChanged(label);
          }
        }
        else
        {
          // When hiding, the order is reversed: edges and ports go first and the node last. The
          // edges fail even while the node is still a member, because IsPortVisible also calls
          // nodePredicate, which now rejects it.
          foreach (var port in node.Ports)
          {
            foreach (var edge in graph.GetAdjacentEdges(port, EdgeDirections.All))
            {
              UpdateEdgeState(edge);
            }
            filteredPorts.PredicateChanged(port);
          }
          foreach (var label in node.Labels)
          {
            filteredNodeLabels.PredicateChanged(label);
          }
          filteredNodes.PredicateChanged(node);
        }
      }
    }

    /// <summary>
    /// Ensures correctness of graph contents in the
    /// {@link #getNodes() Nodes} collection, and propagates correctness to all affected
    /// decorations of <em>all</em> nodes.
    /// </summary>
    /// <remarks>
    /// The method checks if each node should be
    /// considered <em>visible</em> according to the <code>nodePredicate</code>
    /// set with the {@link #PartialGraph(IGraph, Predicate, Predicate) constructor}.
    /// Depending on the result, the node is either added to or removed from the
    /// {@link #getNodes() Nodes} collection.
    /// </remarks>
    public void UpdateAllNodeStates()
    {
      // Iterates the full graph's nodes rather than the filtered ones, so nodes that are hidden
      // now can become visible again.
      foreach (var node in base.Nodes)
      {
        UpdateNodeState(node);
      }
    }

    /// <summary>
    /// Ensures correctness of graph contents in the
    /// {@link #getEdges() Edges} collection, and propagates correctness to all affected
    /// decorations of the edge. The method checks if the edge should be
    /// considered <em>visible</em> according to the <code>edgePredicate</code>
    /// set with the {@link #PartialGraph(IGraph, Predicate, Predicate) constructor}.
    /// Depending on the result, the edge is either added to or removed from the
    /// {@link #getEdges() Edges} collection.
    /// </summary>
    /// <remarks>
    /// The dependent decorations of the <code>edge</code>
    /// are adapted accordingly, too. Use this method to ensure the validity of
    /// <i>this</i> graph after changes of the underlying graph structure.
    /// </remarks>
    /// <param name="edge">The edge to update.</param>
    public void UpdateEdgeState(IEdge edge)
    {
      // As with nodes, nothing happens when the computed visibility already matches membership,
      // and that check is also what ends the recursion below.
      bool contained = IsEdgeVisible(edge);
      if (contained != filteredEdges.Contains(edge))
      {
        if (contained)
        {
          // Membership is set before the edge's own ports are examined, because those ports test
          // filteredEdges for their owner.
          filteredEdges.SetMembership(edge, true, new ItemEventArgs<IEdge>(edge));
          // These are ports owned by the edge itself, not its endpoints; edges attached to them
          // depend on this edge being visible.
          foreach (var port in edge.Ports)
          {
            filteredPorts.PredicateChanged(port);
            foreach (var ledge in graph.GetAdjacentEdges(port, EdgeDirections.All))
            {
              // Re-evaluation recurses through edges attached to the edge's ports; every call
              // whose edge already has the right membership returns at once.
              UpdateEdgeState(ledge);
            }
          }
          foreach (var label in edge.Labels)
          {
            filteredEdgeLabels.PredicateChanged(label);
          }
        }
        else
        {
          // When hiding, dependent edges and ports leave first while this edge is still a member,
          // and it leaves last.
          foreach (var port in edge.Ports)
          {
            foreach (var ledge in graph.GetAdjacentEdges(port, EdgeDirections.All))
            {
              UpdateEdgeState(ledge);
            }
            filteredPorts.PredicateChanged(port);
          }
          foreach (var label in edge.Labels)
          {
            filteredEdgeLabels.PredicateChanged(label);
          }
          // The removal event is built from the edge together with its source and target ports.
          filteredEdges.SetMembership(edge, false, new teerfesistrcb(edge, edge.SourcePort, edge.TargetPort));
        }
      }
    }

    /// <summary>
    /// Ensures correctness of graph contents in the
    /// {@link #getEdges() Edges} collection, and propagates correctness to all affected
    /// decorations of <em>all</em> edges.
    /// </summary>
    /// <remarks>
    /// The method checks if each edge should be
    /// considered <em>visible</em> according to the <code>edgePredicate</code>
    /// set with the {@link #PartialGraph(IGraph, Predicate, Predicate) constructor}.
    /// Depending on the result, the edge is either added to or removed from the
    /// {@link #getEdges() Edges} collection.
    /// </remarks>
    public void UpdateAllEdgeStates()
    {
      // Uses the full edge set so that hidden edges can be shown again.
      foreach (var edge in base.Edges)
      {
        UpdateEdgeState(edge);
      }
    }

    private void OnFilteredNodeChanged(object sender, ItemEventArgs<INode> args) {
      OnNodeChanged(args);
    }

    private void OnNodeRemovedByFilter(object sender, ItemEventArgs<INode> args) {
      // The degree is measured in this filtered view, so the adjacent-edge walk runs only when
      // visible edges are still attached.
      if (GraphExtensions.GetDegree(this, args.Item) > 0) {
        // The outgoing edges are copied into a list first, because UpdateEdgeState changes
        // filteredEdges while the loop runs.
        foreach (IEdge edge in new List<IEdge>(GetAdjacentEdges(args.Item, EdgeDirections.Outgoing))) {
          UpdateEdgeState(edge);
        }
      }
      if (groupHierarchyView != null) {
        // The node leaves the mirrored hierarchy before listeners hear of its removal.
        groupHierarchyView.RefreshNode(args.Item);
      }
      OnNodeRemoved(args);
    }

    private void OnNodeAddedByFilter(object sender, ItemEventArgs<INode> args) {
      // If the hierarchy view must still place the node, it raises the creation event itself after
      // placing it, so listeners see the node already in its group.
      if (groupHierarchyView == null || groupHierarchyView.Hierarchy.Contains(args.Item))
      {
        OnNodeCreated(args);
      }
      else
      {
        groupHierarchyView.OnNodeAddedToHierarchy(args.Item, args);
      }
      // Edges at the node in the full graph that pass the edge predicate are rechecked; an edge
      // whose other end is still hidden stays out through IsEdgeVisible.
      foreach (IEdge edge in GraphExtensions.GetEdges(FullGraph, args.Item))
      {
        if (edgePredicate(edge))
        {
          UpdateEdgeState(edge);
        }
      }
    }

    /// <summary>
    /// A change can flip the edge's predicate answer or its ports, for example on reconnection. In
    /// that case UpdateEdgeState raises an add or a remove instead of a change; otherwise the
    /// change is forwarded only for visible edges.
    /// </summary>
    private void OnGraphEdgeChanged(object sender, ItemEventArgs<IEdge> args) {
      bool visible = IsEdgeVisible(args.Item);
      bool contained = filteredEdges.Contains(args.Item);
      if (visible != contained) {
        UpdateEdgeState(args.Item);
        return;
      }
      if (contained) {
          base.OnEdgeChanged(args);
      }
    }

    private void OnFilteredEdgeRemoved(object sender, ItemEventArgs<IEdge> args) {
      OnEdgeRemoved(args);
    }

    private void OnFilteredEdgeAdded(object sender, ItemEventArgs<IEdge> args) {
      OnEdgeCreated(args);
    }

    void OnFilteredLabelChanged(object source, ItemEventArgs<ILabel> args) {
      // Label changes are forwarded only when the owning node or edge is visible here.
      if(Contains(args.Item.Owner))
        OnLabelChanged(args);
    }

    void OnGraphLabelRemoved(object source, ItemEventArgs<ILabel> args) {
      // For removals the owner is read from the event arguments, not from the removed label.
      if(Contains(((LabelWithOwner)args).Owner))
        OnLabelRemoved(args);
    }

    void OnGraphLabelAdded(object source, ItemEventArgs<ILabel> args) {
      if(Contains(args.Item.Owner))
        OnLabelAdded(args);
    }

    void OnFilteredBendChanged(object source, ItemEventArgs<IBend> args) {
      OnBendChanged(args);
    }

    void OnGraphBendRemoved(object source, ItemEventArgs<IBend> args) {
      // Bend removals also take the owning edge from the event arguments.
      if(Contains(((BendEventArgs)args).Owner))
        OnBendRemoved(args);
    }

    private void OnGraphBendAdded(object sender, ItemEventArgs<IBend> args) {
      if(Contains(args.Item.Owner))
        OnBendAdded(args);
    }

    private void OnFilteredPortChanged(object sender, ItemEventArgs<IPort> args)
    {
      OnPortChanged(args);
    }

    private void OnGraphPortRemoved(object sender, ItemEventArgs<IPort> args) {
      // Port removals take the owner from the event arguments, as with labels and bends.
      if(Contains(((PortEventArgs)args).Owner))
        OnPortRemoved(args);
    }

    private void OnGraphPortAdded(object sender, ItemEventArgs<IPort> args) {
      if(Contains(args.Item.Owner))
        OnPortAdded(args);
    }

    /// <summary>
    /// Each element kind has two tests: an Is…Visible filter, which re-runs predicates up the owner
    /// chain, and an Accepts… test used for adds in the backing store, which mainly checks the
    /// owner's current membership.
    /// </summary>
    private bool AcceptsNode(INode node)
    {
      return nodePredicate(node);
    }
    private bool IsBendVisible(IBend bend)
    {
      // A bend is visible only while its edge is a member and still passes the full edge
      // visibility test.
      return filteredEdges.Contains(bend.Owner) && IsEdgeVisible(bend.Owner);
    }
    private bool AcceptsBend(IBend bend)
    {
      return filteredEdges.Contains(bend.Owner);
    }
    /// <summary>
    /// A node label needs its node to be a member and still accepted by nodePredicate; an edge
    /// label needs its edge to be a member and still visible; otherwise the result is false.
    /// </summary>
    private bool IsLabelVisible(ILabel label)
    {
      if (label.Owner is INode)
      {
        return filteredNodes.Contains((INode) label.Owner) && nodePredicate((INode) label.Owner);
      }
      if (filteredEdges.Contains((IEdge) label.Owner))
      {
        return IsEdgeVisible((IEdge) label.Owner);
      }
      return false;
    }
    /// <summary>
    /// For adds, only the owner's current membership is checked, without re-running predicates.
    /// </summary>
    private bool AcceptsLabel(ILabel label)
    {
      return label.Owner is INode ? filteredNodes.Contains(label.Owner as INode) : filteredEdges.Contains(label.Owner as IEdge);
    }


    /// <summary>
    /// Example: the edge predicate is true and the source port sits on a visible node, but the
    /// target node is rejected by nodePredicate, so IsPortVisible of the target is false and the
    /// edge stays hidden.
    /// </summary>
    private bool IsEdgeVisible(IEdge edge)
    {
      return edgePredicate(edge) && filteredPorts.Contains(edge.SourcePort) && filteredPorts.Contains(edge.TargetPort) && IsPortVisible(edge.SourcePort) && IsPortVisible(edge.TargetPort);
    }
    /// <summary>
    /// Unlike IsEdgeVisible, the ports are checked only for owner membership, not with fresh
    /// predicate calls.
    /// </summary>
    private bool AcceptsEdge(IEdge edge)
    {
      return edgePredicate(edge) && filteredPorts.Contains(edge.SourcePort) && filteredPorts.Contains(edge.TargetPort) && AcceptsPort(edge.SourcePort) && AcceptsPort(edge.TargetPort);
    }
    /// <summary>
    /// Ports on nodes follow their node; ports on edges follow that edge's full visibility, which
    /// can chain through several edges.
    /// </summary>
    private bool IsPortVisible(IPort port)
    {
      if (port.Owner is INode)
      {
        return filteredNodes.Contains((INode) port.Owner) && nodePredicate((INode) port.Owner);
      }
      if (filteredEdges.Contains((IEdge) port.Owner))
      {
        return IsEdgeVisible((IEdge) port.Owner);
      }
      return false;
    }
    private bool AcceptsPort(IPort port)
    {
      return port.Owner is INode ? filteredNodes.Contains((INode) port.Owner) : filteredEdges.Contains((IEdge) port.Owner);
    }

    #region Providers overrides

    /// <summary>
    /// The accessors below return the filtered collections, so enumerations and counts on this
    /// graph see only visible elements.
    /// </summary>
    public override IObservableCollection<IModelItem> CollectionModel {
      get { return collectionModel; }
    }

    public override IObservableCollection<INode> Nodes{
      get { return filteredNodes; }
    }

    public override IObservableCollection<IEdge> Edges{
      get { return filteredEdges; }
    }

    public override IObservableCollection<ILabel> EdgeLabels{
      get { return filteredEdgeLabels; }
    }

    public override IObservableCollection<ILabel> NodeLabels {
      get { return filteredNodeLabels; }
    }

    public override IObservableCollection<IPort> Ports{
      get { return filteredPorts; }
    }

    public override IObservableCollection<IBend> Bends {
      get { return filteredBends; }
    }
    #endregion

    /// <summary>
    /// The base check comes first, so items unknown to the underlying graph are rejected before any
    /// filtered set is consulted.
    /// </summary>
    public override bool Contains(IModelItem item) {
      if (!base.Contains(item)) {
        return false;
      }
      if (item is INode) {
        return filteredNodes.Contains((INode) item);
      }
      if (item is ILabel) {
        // A label counts as present if it is in either label set.
        return filteredNodeLabels.Contains((ILabel) item) || filteredEdgeLabels.Contains((ILabel) item);
      }
      if (item is IBend) {
        return filteredBends.Contains((IBend) item);
      }
      if (item is IEdge) {
        return filteredEdges.Contains((IEdge) item);
      }
      if (item is IPort) {
        return filteredPorts.Contains((IPort) item);
      }
      return false;
    }

    #region Filtered list implementation

    /// <summary>
    /// Keeps its own hash set of members, filled through the filter at construction and updated in
    /// each overridden base hook; Contains answers from this set alone. Three extra events report
    /// items added by the filter, removed by the filter and removed from the backing store.
    /// </summary>
    private sealed class FilteredItemCollection<T0> : ihnorpsckcinkoprefnslis<T0> where T0 : class {
      readonly Predicate<T0> acceptPredicate;
      EventHandler<ItemEventArgs<T0>> removedByFilter;
      EventHandler<ItemEventArgs<T0>> addedByFilter;
      EventHandler<ItemEventArgs<T0>> removedFromStore;
      zaldaNia.Support.HashSet<T0> contents = new zaldaNia.Support.HashSet<T0>();

      public FilteredItemCollection(IObservableCollection<T0> collection, Predicate<T0> filter, Predicate<T0> acceptPredicate)
        : base(collection, filter) {
        this.acceptPredicate = acceptPredicate;
        // The initial fill uses the filter predicate, not the accept predicate.
        foreach (T0 o in collection) {
          if (filter(o)) {
            contents.Add(o);
          }
        }
      }

      protected override void OnItemRovedInBackingStore(ItemEventArgs<T0> itemEventArgs) {
        // The member set is updated before any event is raised, so handlers already see the item
        // as gone.
        contents.Remove(itemEventArgs.Item);
        base.OnItemRemoved(itemEventArgs);
        if (removedFromStore != null) {
          removedFromStore(this, itemEventArgs);
        }
      }

      protected override void OnItemAddedInBackingStore(ItemEventArgs<T0> itemEventArgs) {
        // Items added through the backing store are added to the member set and raise only the
        // ordinary ItemAdded event.
        contents.Add(itemEventArgs.Item);
        base.OnItemAdded(itemEventArgs);
      }

      protected override void OnItemRemovedByFilter(ItemEventArgs<T0> itemEventArgs) {
        // The item leaves the member set first, so the cascade in the removed-by-filter handler
        // measures the view without it.
        contents.Remove(itemEventArgs.Item);
        base.OnItemRemoved(itemEventArgs);
        if (removedByFilter != null) {
          removedByFilter(this, itemEventArgs);
        }
      }

      /// <summary>
      /// Lock-free subscription: the current delegate is read and combined with the new handler,
      /// then stored with CompareExchange, and the loop retries if another thread replaced the
      /// field in between.
      /// </summary>
      public void AddRemovedByFilterHandler(EventHandler<ItemEventArgs<T0>> value)
      {
        EventHandler<ItemEventArgs<T0>> handler;
        EventHandler<ItemEventArgs<T0>> oldHandler = removedByFilter;
        do
        {
          handler = oldHandler;
          EventHandler<ItemEventArgs<T0>> newHandler = (EventHandler<ItemEventArgs<T0>>)Delegate.Combine(handler, value);
          oldHandler = Interlocked.CompareExchange(ref removedByFilter, newHandler, handler);
        } while (oldHandler != handler);
      }

      /// <summary>
      /// Same compare-and-swap loop as for adding, but it uses Delegate.Remove; removing a handler
      /// that was never added leaves the field unchanged.
      /// </summary>
      public void RemoveRemovedByFilterHandler(EventHandler<ItemEventArgs<T0>> value)
      {
        EventHandler<ItemEventArgs<T0>> handler;
        EventHandler<ItemEventArgs<T0>> oldHandler = removedByFilter;
        do
        {
          handler = oldHandler;
          EventHandler<ItemEventArgs<T0>> newHandler = (EventHandler<ItemEventArgs<T0>>)Delegate.Remove(handler, value);
          oldHandler = Interlocked.CompareExchange(ref removedByFilter, newHandler, handler);
        } while (oldHandler != handler);
      }

      /// <summary>
      /// Same pattern for the added-by-filter event.
      /// </summary>
      public void AddAddedByFilterHandler(EventHandler<ItemEventArgs<T0>> value)
      {
        EventHandler<ItemEventArgs<T0>> handler;
        EventHandler<ItemEventArgs<T0>> oldHandler = addedByFilter;
        do
        {
          handler = oldHandler;
          EventHandler<ItemEventArgs<T0>> newHandler = (EventHandler<ItemEventArgs<T0>>)Delegate.Combine(handler, value);
          oldHandler = Interlocked.CompareExchange(ref addedByFilter, newHandler, handler);
        } while (oldHandler != handler);
      }

      /// <summary>
      /// Unsubscribes from the added-by-filter event with the same retry loop.
      /// </summary>
      public void RemoveAddedByFilterHandler(EventHandler<ItemEventArgs<T0>> value)
      {
        EventHandler<ItemEventArgs<T0>> handler;
        EventHandler<ItemEventArgs<T0>> oldHandler = addedByFilter;
        do
        {
          handler = oldHandler;
          EventHandler<ItemEventArgs<T0>> newHandler = (EventHandler<ItemEventArgs<T0>>)Delegate.Remove(handler, value);
          oldHandler = Interlocked.CompareExchange(ref addedByFilter, newHandler, handler);
        } while (oldHandler != handler);
      }

      /// <summary>
      /// Same pattern for the removed-from-store event, which is used to pair node removals with
      /// the graph's NodeRemoved event.
      /// </summary>
      public void AddRemovedFromStoreHandler(EventHandler<ItemEventArgs<T0>> value)
      {
        EventHandler<ItemEventArgs<T0>> handler;
        EventHandler<ItemEventArgs<T0>> oldHandler = removedFromStore;
        do
        {
          handler = oldHandler;
          EventHandler<ItemEventArgs<T0>> newHandler = (EventHandler<ItemEventArgs<T0>>)Delegate.Combine(handler, value);
          oldHandler = Interlocked.CompareExchange(ref removedFromStore, newHandler, handler);
        } while (oldHandler != handler);
      }

      /// <summary>
      /// Unsubscribes from the removed-from-store event with the same retry loop.
      /// </summary>
      public void RemoveRemovedFromStoreHandler(EventHandler<ItemEventArgs<T0>> value)
      {
        EventHandler<ItemEventArgs<T0>> handler;
        EventHandler<ItemEventArgs<T0>> oldHandler = removedFromStore;
        do
        {
          handler = oldHandler;
          EventHandler<ItemEventArgs<T0>> newHandler = (EventHandler<ItemEventArgs<T0>>)Delegate.Remove(handler, value);
          oldHandler = Interlocked.CompareExchange(ref removedFromStore, newHandler, handler);
        } while (oldHandler != handler);
      }

      protected override void OnItemAddedByFilter(ItemEventArgs<T0> itemEventArgs) {
        // The item becomes a member before the handlers run, which OnNodeAddedByFilter needs
        // because UpdateEdgeState checks node membership.
        contents.Add(itemEventArgs.Item);
        base.OnItemAdded(itemEventArgs);
        if (addedByFilter != null) {
          addedByFilter(this, itemEventArgs);
        }
      }
      public override void Dispose() {
        base.Dispose();
        // After disposal the member set is null, so Contains must not be called again.
        contents.Clear();
        contents = null;
      }

      public override bool Contains(T0 item) {
        return contents.Contains(item);
      }

      internal override bool AcceptsForAdd(T0 item) {
        // Overrides the base hook with the accept predicate given to the constructor.
        return acceptPredicate(item);
      }
    }

    /// <summary>
    /// A lazily filtered view of an enumerable. Enumeration streams through the filter until Count
    /// or the indexer is first used; after that a cached list answers everything, so later changes
    /// in the source are no longer reflected.
    /// </summary>
    private sealed class FilteredEnumerable<T0> : IListEnumerable<T0> {
      readonly IEnumerable<T0> source;
      readonly Predicate<T0> predicate;
      List<T0> cache;
      public FilteredEnumerable(IEnumerable<T0> source, Predicate<T0> predicate)
      {
        this.source = source;
        this.predicate = predicate;
      }
      public IEnumerator<T0> GetEnumerator()
      {
        if (cache != null)
          return cache.GetEnumerator();
        return new FilteringEnumerator<T0>(source.GetEnumerator(), predicate);
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        // Uses the cache when present; otherwise it goes through the generic enumerator.
        return cache == null ? GetEnumerator() : cache.GetEnumerator();
      }

      public int Count
      {
        get
        {
          // Building the list enumerates this object while the cache is still null, so it goes
          // through the filtering enumerator once; later Count and indexer calls reuse that list.
          if (cache == null)
            cache = new List<T0>(this);
          return cache.Count;
        }
      }

      public T0 this[int i]
      {
        get
        {
          if (cache == null)
            cache = new List<T0>(this);
          return cache[i];
        }
      }
    }

    #endregion

    /// <summary>
    /// Mirrors the source grouping hierarchy with only the nodes that pass the node predicate, each
    /// attached to its nearest visible ancestor. Source hierarchy events drive the mirror through
    /// the …Local methods, while public edits on the mirror are sent to the source.
    /// </summary>
    internal sealed class GroupHierarchyView : IGroupingSupport {
      readonly ManagedHierarchy hierarchy;
      IGroupingSupport sourceGraph;
      readonly PartialGraph filteredGraph;
      INodeDefaults groupNodeDefaults;
      /// <summary>
      /// The overridden edit methods go to the source hierarchy, and the mirror is updated when the
      /// source raises its events; the …Local variants change only the mirror.
      /// </summary>
      class ManagedHierarchy : ItemHierarchy<INode>
      {
        readonly GroupHierarchyView view;
        public ManagedHierarchy(GroupHierarchyView view, INode root, IRemovableMap<INode, object> map)
          : base(root, map)
        {
          this.view = view;
        }
        public override void AddChild(INode parent, INode child)
        {
          view.GetSourceGraph().Hierarchy.AddChild(parent, child);
        }

        public override void Remove(INode child)
        {
          view.GetSourceGraph().Hierarchy.Remove(child);
        }

        public override void SetParent(INode child, INode parent)
        {
          view.GetSourceGraph().Hierarchy.SetParent(child, parent);
        }

        public override void SetLeaf(INode item, bool leaf)
        {
          view.GetSourceGraph().Hierarchy.SetLeaf(item, leaf);
        }

        public void SetLeafLocal(INode item, bool leaf)
        {
          base.SetLeaf(item, leaf);
        }
        public void AddChildLocal(INode parent, INode child)
        {
          base.AddChild(parent, child);
        }

        public void RemoveLocal(INode child)
        {
          base.Remove(child);
        }

        public void SetParentLocal(INode child, INode parent)
        {
          base.SetParent(child, parent);
        }
      }

      public GroupHierarchyView(PartialGraph owner) {
        // The mirror's root is null, which FindVisibleAncestor returns as the parent for top-level
        // nodes.
        hierarchy = new ManagedHierarchy(this, null, new WeakKeyMap<INode, object>());
        filteredGraph = owner;
      }
      public void SetSourceGraph(IGroupingSupport source) {
        if (sourceGraph != source) {
          if (sourceGraph != null) {
            sourceGraph.Hierarchy.ItemChanged -= OnSourceItemChanged;
            sourceGraph.Hierarchy.ItemAdded -= OnSourceItemAdded;
            sourceGraph.Hierarchy.ItemMoved -= OnSourceItemMoved;
            sourceGraph.Hierarchy.ItemRemoved -= OnSourceItemRemoved;
            // Old contents are removed bottom-up so that children leave the mirror before their
            // parents.
            foreach (INode node in HierarchyExtensions.GetDescendantsBottomUp(hierarchy, hierarchy.Root))
            {
              hierarchy.RemoveLocal(node);
            }
          }
          sourceGraph = source;
          if (sourceGraph != null) {
            sourceGraph.Hierarchy.ItemChanged += OnSourceItemChanged;
            sourceGraph.Hierarchy.ItemAdded += OnSourceItemAdded;
            sourceGraph.Hierarchy.ItemMoved += OnSourceItemMoved;
            sourceGraph.Hierarchy.ItemRemoved += OnSourceItemRemoved;
            // The source's group node defaults are adopted only when none have been set yet.
            if(groupNodeDefaults == null)
            {
              GroupNodeDefaults = sourceGraph.GroupNodeDefaults;
            }
            // Every descendant of the source root is offered to the mirror; null arguments mean no
            // creation events are raised during this rebuild.
            foreach (INode node in HierarchyExtensions.GetDescendants(sourceGraph.Hierarchy, sourceGraph.Hierarchy.Root)) {
              OnNodeAddedToHierarchy(node, null);
            }
          }
        }
      }

      public IGroupingSupport GetSourceGraph() {
        return sourceGraph;
      }

      internal void OnNodeAddedToHierarchy(INode node, ItemEventArgs<INode> args) {
        // Only nodes in the source hierarchy are placed; when args is set, the creation event is
        // raised after placement.
        if (sourceGraph.Hierarchy.Contains(node)) {
          AddVisibleNode(node, sourceGraph.Hierarchy.GetParent(node), args);
        }
      }

      /// <summary>
      /// Drops the node from the mirror if it is present and does nothing otherwise.
      /// </summary>
      internal void RefreshNode(INode node) {
        if (hierarchy.Contains(node)) {
          hierarchy.RemoveLocal(node);
        }
      }

      private void OnSourceItemRemoved(object sender, HierarchyEventArgs<INode> args) {
        RefreshNode(args.Item);
      }

      /// <summary>
      /// A visible node moves under the nearest visible ancestor of its new source parent.
      /// </summary>
      private void OnSourceItemMoved(object sender, HierarchyEventArgs<INode> args) {
        if (hierarchy.Contains(args.Item)) {
          INode newParent = FindVisibleAncestor(args.NewParent);
          hierarchy.SetParentLocal(args.Item, newParent);
          return;
        }
        IHierarchy<INode> sourceHierarchy = sourceGraph.Hierarchy;
        // A moving hidden node may carry visible descendants. Example: A is visible, B hidden
        // under A, C visible under B, so the mirror shows C under A. When B moves under a visible
        // D, C's nearest visible ancestor becomes D, so C is moved there.
        if (sourceHierarchy.GetChildCount(args.Item) > 0) {
          INode oldParent = FindVisibleAncestor(args.OldParent);
          List<INode> children = new List<INode>(hierarchy.GetChildren(oldParent));
          foreach (INode child in children) {
            INode visibleParent = FindVisibleAncestor(sourceHierarchy.GetParent(child));
            if (visibleParent != oldParent) {
              hierarchy.SetParentLocal(child, visibleParent);
            }
          }
        }
      }

      private void OnSourceItemAdded(object sender, HierarchyEventArgs<INode> args) {
        AddVisibleNode(args.Item, args.NewParent, null);
      }

      private void AddVisibleNode(INode node, INode parent, ItemEventArgs<INode> args) {
        // Only nodes that pass the node predicate and are not mirrored yet are added.
        if (filteredGraph.NodePredicate(node) && !hierarchy.Contains(node)) {
          INode visibleParent = FindVisibleAncestor(parent);
          hierarchy.AddChildLocal(visibleParent, node);
          if (args != null) {
            filteredGraph.OnNodeCreated(args);
          }
          // A node that is a group in the source may sit between its visible parent and nodes that
          // were attached to that parent. Example: C was mirrored under A because B was hidden;
          // once B is added, C's source parent B is not A, FindVisibleAncestor(B) is B, and C
          // moves under B.
          if (!sourceGraph.Hierarchy.IsLeaf(node)) {
            hierarchy.SetLeafLocal(node, false);
            List<INode> children = new List<INode>(hierarchy.GetChildren(visibleParent));
            foreach (INode child in children) {
              // Nodes not in the mirror and the new node itself are skipped.
              if (!hierarchy.Contains(child) || child == node) {
                continue;
              }
              INode sourceParent = sourceGraph.Hierarchy.GetParent(child);
              if (sourceParent == visibleParent) {
                continue;
              }
              INode newParent = FindVisibleAncestor(sourceParent);
              if (newParent != visibleParent) {
                hierarchy.SetParentLocal(child, newParent);
              }
            }
          }
        }
      }

      /// <summary>
      /// Walks up source parents until a mirrored node is found; at the source root it returns the
      /// mirror root, so a node with no visible ancestor becomes top-level.
      /// </summary>
      private INode FindVisibleAncestor(INode node) {
        while (node != sourceGraph.Hierarchy.Root) {
          if (hierarchy.Contains(node)) {
            return node;
          }
          node = sourceGraph.Hierarchy.GetParent(node);
        }
        return hierarchy.Root;
      }

      private void OnSourceItemChanged(object sender, HierarchyEventArgs<INode> args) {
        // Only mirrored nodes react; the leaf flag is copied from the source before the change is
        // published again.
        if (hierarchy.Contains(args.Item)) {
          bool leaf = sourceGraph.Hierarchy.IsLeaf(args.Item);
          if (hierarchy.IsLeaf(args.Item) != leaf) {
            hierarchy.SetLeafLocal(args.Item, leaf);
          }
          hierarchy.PublishItemChanged(args.Item);
        }
      }

      #region Hierarchy methods

      /// <summary>
      /// Reads and writes the setting on the source graph directly.
      /// </summary>
      public bool AutoAdjustGroupNodeBounds2 {
        get {
          return sourceGraph.AutoAdjustGroupNodeBounds;
        }
        set {
          sourceGraph.AutoAdjustGroupNodeBounds = value;
        }
      }

      public IHierarchy<INode> Hierarchy {
        get {
          return hierarchy;
        }
      }

      public mnhito Graph {
        get {
          return filteredGraph;
        }
      }

      public INodeDefaults GroupNodeDefaults {
        get {
          return groupNodeDefaults;
        }
        set {
          // Null defaults are refused with ArgumentNullException.
          if (value == null) {
            throw new ArgumentNullException();
          }
          groupNodeDefaults = value;
        }
      }

      /// <summary>
      /// Reparenting goes to the source graph, and the mirror follows through the source's move
      /// event.
      /// </summary>
      public void SetParent(INode node, INode parent) {
        sourceGraph.SetParent(node, parent);
      }

      /// <summary>
      /// Group nodes are created in the source graph; they reach this view only through the
      /// source's events and the node predicate.
      /// </summary>
      public INode CreateGroupNode(INode parent, RectD bounds, INodeStyle style, object tag) {
        return sourceGraph.CreateGroupNode(parent, bounds, style, tag);
      }

      /// <summary>
      /// Passed straight to the source graph with the same arguments.
      /// </summary>
      public INode arelecsmjf(INode parent, RectD bounds, INodeStyle style, object tag) {
        return sourceGraph.arelecsmjf(parent, bounds, style, tag);
      }
      #endregion

      /// <summary>
      /// Passing null to SetSourceGraph unhooks the source events and empties the mirror.
      /// </summary>
      public void DetachFromSourceGraph() {
        SetSourceGraph(null);
      }
    }
  }
}
