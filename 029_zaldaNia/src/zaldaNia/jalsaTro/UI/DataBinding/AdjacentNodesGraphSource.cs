/*
 * Builds and maintains a grouped graph from business objects: each item of NodesSource becomes a
 * node, each item of GroupsSource becomes a group node, and the successor and predecessor bindings
 * evaluated on each object yield edges. Objects that are referenced but not in the sources get
 * nodes as well. The maps nodes, groupNodes and edgePairs tie graph items to business objects, and
 * edgePairs records whose binding produced each edge; orphan removal walks those records to drop
 * nodes that nothing in Nodes still refers to. RefreshGraph rebuilds everything, adding groups
 * before nodes; it is skipped during construction and deferred between BeginInit and EndInit. With
 * DynamicUpdates on, collection-changed handlers on the sources and on each related collection
 * apply incremental changes instead of rebuilds.
 */
namespace zaldaNia.jalsaTro.UI.DataBinding
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.ComponentModel;
  using System.Globalization;
  using System.Reflection;
  using System.Windows;
  using System.Windows.Data;
  using zaldaNia.Canvas.Geometry.Structs;
  using zaldaNia.Canvas.Model;
  using zaldaNia.Support;
  using zaldaNia.Support.Annotations;
  using zaldaNia.Support.Extensions;
  using zaldaNia.jalsaTro.UI.Drawing;
  using zaldaNia.jalsaTro.UI.LabelModels;
  using zaldaNia.jalsaTro.UI.Model;

  /// <summary>
  /// A DependencyObject so sources and styles can be set through bindings; ISupportInitialize
  /// batches rebuilds, and this instance is handed to the node, group node and edge defaults
  /// created in the constructor.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  public class AdjacentNodesGraphSource : DependencyObject, ISupportInitialize, INodeStyleProvider
  {
    /// <summary>
    /// Backing field of DynamicUpdates: while true, collection-changed handlers are attached and
    /// the dynamic handlers act; while false they return without doing anything.
    /// </summary>
    private bool suspendUpdates;

    /// <summary>
    /// True only while the constructor runs, so that the Nodes and Groups setters called there do
    /// not rebuild before the converters and defaults exist.
    /// </summary>
    private readonly bool initializing;
    /// <summary>
    /// Set by BeginInit; while true, RefreshGraph only records in updatesPending that a rebuild is
    /// owed, and EndInit performs it once.
    /// </summary>
    private bool suspendInitialize;
    private bool updatesPending;

    /// <summary>
    /// Bindings evaluated against each business object; assigning any of them rebuilds the whole
    /// graph.
    /// </summary>
    private BindingBase successorsBinding;
    private BindingBase predecessorsBinding;
    private BindingBase groupBinding;
    private BindingBase parentGroupBinding;
    private BindingBase locationXBinding;
    private BindingBase locationYBinding;

    /// <summary>
    /// Views over NodesSource and GroupsSource; they are never null because null sources are
    /// replaced by an empty enumerable.
    /// </summary>
    private CollectionView nodesView;
    private CollectionView groupsView;

    /// <summary>
    /// Shared ControlNodeStyle instances, created lazily by GetSharedNodeStyle and
    /// GetSharedGroupNodeStyle and then updated in place when the control style properties change.
    /// </summary>
    private INodeStyle nodeStyle;
    private INodeStyle groupNodeStyle;

    private readonly BusinessObjectToNodeConverter toNodeConverter;
    private readonly NodeToBusinessObjectConverter toBusinessObjectConverter;

    /// <summary>
    /// Grouping view of Graph, obtained once in the constructor; used to create group nodes and to
    /// reach the hierarchy root.
    /// </summary>
    private readonly IGroupingSupport groupedGraph;

    /// <summary>
    /// Business object to node for regular nodes, including nodes created only because another
    /// object referenced them; the indexer yields null for unknown keys, which AddNode uses as its
    /// not-yet-created test.
    /// </summary>
    private readonly DefaultKeyMap<object, INode> nodes = new DefaultKeyMap<object, INode>();
    /// <summary>
    /// Business object to group node; filled by AddGroup and consulted when placing nodes and child
    /// groups.
    /// </summary>
    private readonly DefaultKeyMap<object, INode> groupNodes = new DefaultKeyMap<object, INode>();
    /// <summary>
    /// For each edge, the business objects whose successor or predecessor binding produced it; an
    /// edge without an entry does not connect nodes during orphan collection.
    /// </summary>
    private readonly DefaultKeyMap<IEdge, EndpointPair> edgePairs = new DefaultKeyMap<IEdge, EndpointPair>();

    private readonly GraphSource.BindingEvaluator<object> objectEvaluator = new GraphSource.BindingEvaluator<object>();
    private readonly GraphSource.BindingEvaluator<IEnumerable> enumerableEvaluator = new GraphSource.BindingEvaluator<IEnumerable>();

    public AdjacentNodesGraphSource()
    {
      initializing = true;
      IGraph graph = new DefaultGraph
                       {
                           GroupingSupported = true,
                           EdgeDefaults = new GraphSource.GraphEdgeDefaults(this, new LabelDefaults(new RotatingEdgeLabelModel().CreateDefaultParameter())),
                           NodeDefaults = new GraphSource.ControlNodeDefaults(this)
                       };
      // The graph was created with grouping enabled, so the required grouping support lookup is
      // expected to succeed here.
      groupedGraph = LookupExtensions.GetRequired<IGroupingSupport>(graph);
      groupedGraph.GroupNodeDefaults = new GraphSource.GroupControlNodeDefaults(this);
      Graph = graph;
      // Empty views so that Nodes and Groups are never null, even before any source is set.
      Nodes = new CollectionView(EmptyEnumerable<object>.Instance);
      Groups = new CollectionView(EmptyEnumerable<object>.Instance);
      toNodeConverter = new BusinessObjectToNodeConverter(this);
      toBusinessObjectConverter = new NodeToBusinessObjectConverter(this);
      initializing = false;
    }

    #region StylesNodeStyle, GroupNodeStyle, EdgeStyle

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty EdgeStyleProperty =
        DependencyProperty.Register("EdgeStyle", typeof(IEdgeStyle), typeof(AdjacentNodesGraphSource));

    /// <summary>Returns the style for nodes.</summary>
    /// <remarks>
    /// By default this returns the instance defined by the <see cref="NodeControlStyle"/> dependency property.
    /// </remarks>
    [NotNull]
    protected virtual INodeStyle GetNodeStyle()
    {
      // Subclasses can override this to hand out a different style; the explicit
      // INodeStyleProvider.GetNodeStyle forwards here.
      return ((INodeStyleProvider)this).GetSharedNodeStyle();
    }

    /// <summary>Gets or sets the style for nodes.</summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Style NodeControlStyle
    {
      get { return (Style)GetValue(NodeControlStyleProperty); }
      set
      {
        SetValue(NodeControlStyleProperty, value);
      }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty NodeControlStyleProperty = DependencyProperty.Register(
        "NodeControlStyle", typeof(Style), typeof(AdjacentNodesGraphSource), new PropertyMetadata(null,
            (d, args) =>
            {
              // Pushes the new WPF Style into the shared ControlNodeStyle, reassigns that instance
              // as the default node style for later nodes, and then repaints the graph.
              var graphSource = (AdjacentNodesGraphSource)d;
              var nodeStyle = ((INodeStyleProvider)graphSource).GetSharedNodeStyle() as GraphSource.ControlNodeStyle;
              if (nodeStyle != null)
              {
                nodeStyle.SetControlStyle((Style)args.NewValue);
                graphSource.Graph.NodeDefaults.Style = nodeStyle;
              }
              var graph = graphSource.Graph;
              if (graph != null)
              {
                graph.RefreshDisplays();
              }
            }));

    /// <summary>Returns the style for group nodes.</summary>
    /// <remarks>
    /// By default this returns the instance defined by the <see cref="GroupNodeControlStyle"/> dependency property.
    /// </remarks>
    [NotNull]
    protected virtual INodeStyle GetDefaultGroupNodeStyle()
    {
      return ((INodeStyleProvider)this).GetSharedGroupNodeStyle();
    }

    /// <summary>Gets or sets the style for the group nodes.</summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Style GroupNodeControlStyle
    {
      get { return (Style)GetValue(GroupNodeControlStyleProperty); }
      set
      {
        SetValue(GroupNodeControlStyleProperty, value);
      }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty GroupNodeControlStyleProperty = DependencyProperty.Register(
        "GroupNodeControlStyle", typeof(Style), typeof(AdjacentNodesGraphSource), new PropertyMetadata(null,
            (d, args) =>
            {
              // Group counterpart of the NodeControlStyle callback: updates the shared group style
              // and sets it as the group node default before repainting.
              var graphSource = (AdjacentNodesGraphSource)d;
              var nodeStyle = ((INodeStyleProvider)graphSource).GetSharedGroupNodeStyle() as GraphSource.ControlNodeStyle;
              if (nodeStyle != null)
              {
                nodeStyle.SetControlStyle((Style)args.NewValue);
                graphSource.groupedGraph.GroupNodeDefaults.Style = nodeStyle;
              }
              var graph = graphSource.Graph;
              if (graph != null)
              {
                graph.RefreshDisplays();
              }
            }));
    #endregion

    #region NodeDefaults, GroupNodeDefaults, EdgeDefaults

    /// <summary>
    /// Defines certain default aspects of newly created nodes. 
    /// </summary>
    public INodeDefaults NodeDefaults
    {
      get
      {
        // Forwards to the graph's defaults set up in the constructor; CreateNode clones this style
        // for every regular node.
        return Graph.NodeDefaults;
      }
    }

    /// <summary>
    /// Defines certain default aspects of newly created group nodes. 
    /// </summary>
    public INodeDefaults GroupNodeDefaults
    {
      get
      {
        return groupedGraph.GroupNodeDefaults;
      }
    }

    /// <summary>
    /// Defines certain default aspects of newly created edges. 
    /// </summary>
    public IEdgeDefaults EdgeDefaults
    {
      get
      {
        return Graph.EdgeDefaults;
      }
    }
    #endregion

    #region DynamicUpdates
    /// <summary>
    /// Reading returns suspendUpdates. Changing it attaches or detaches NodesChanged and
    /// GroupsChanged on the current views and rebuilds the graph so relations are observed
    /// according to the new mode; relation handlers attached earlier check the flag themselves and
    /// do nothing while it is false.
    /// </summary>
    [DefaultValue(false)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public bool DynamicUpdates
    {
      get
      {
        return suspendUpdates;
      }
      set
      {
        if (suspendUpdates != value)
        {
          suspendUpdates = value;
          SetupNotifyCollectionChanged(nodesView, NodesChanged);
          SetupNotifyCollectionChanged(groupsView, GroupsChanged);
          RefreshGraph();
        }
      }
    }

    /// <summary>
    /// Attaches the handler while dynamic updates are on and detaches it otherwise; a null view is
    /// ignored.
    /// </summary>
    private void SetupNotifyCollectionChanged(INotifyCollectionChanged view, NotifyCollectionChangedEventHandler handler)
    {
      if (view != null)
      {
        if (suspendUpdates)
        {
          view.CollectionChanged += handler;
        }
        else
        {
          view.CollectionChanged -= handler;
        }
      }
    }

    /// <summary>
    /// Detaches regardless of mode; called before a view is replaced so the old view stops feeding
    /// this instance.
    /// </summary>
    private static void RemoveCollectionChangedHandler(INotifyCollectionChanged view, NotifyCollectionChangedEventHandler handler)
    {
      if (view != null)
      {
        view.CollectionChanged -= handler;
      }
    }
    #endregion

    #region StylesNodeStyle, GroupNodeStyle, EdgeStyle
    /// <summary>Gets or sets the style for edges.</summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public IEdgeStyle EdgeStyle
    {
      get { return (IEdgeStyle)GetValue(EdgeStyleProperty); }
      set
      {
        SetValue(EdgeStyleProperty, value);
      }
    }
    #endregion
    #region SuccessorsBinding, PredecessorsBinding, GroupBinding, ParentGroupBinding, LocationXBinding, LocationYBinding
    /// <summary>
    /// Gets or sets the binding for the accessors creating the set of successor nodes from the current business object.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public BindingBase SuccessorsBinding
    {
      get
      {
        return successorsBinding;
      }
      set
      {
        // No equality check here, so assigning the same binding again still discards and recreates
        // all graph items.
        successorsBinding = value;
        RefreshGraph();
      }
    }

    /// <summary>
    /// Gets or sets the binding for the accessors creating the set of predecessor nodes from the current business object.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public BindingBase PredecessorsBinding
    {
      get
      {
        return predecessorsBinding;
      }
      set
      {
        predecessorsBinding = value;
        RefreshGraph();
      }
    }

    /// <summary>
    /// Gets or sets the binding for the accessors creating the node's group from the current business object.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public BindingBase GroupBinding
    {
      get
      {
        return groupBinding;
      }
      set
      {
        groupBinding = value;
        RefreshGraph();
      }
    }

    /// <summary>
    /// Gets or sets the binding for the accessors creating the node's parent group from the current business object.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public BindingBase ParentGroupBinding
    {
      get
      {
        return parentGroupBinding;
      }
      set
      {
        parentGroupBinding = value;
        RefreshGraph();
      }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public BindingBase LocationXBinding
    {
      get
      {
        return locationXBinding;
      }
      set
      {
        // Unlike the relation bindings, the location bindings rebuild only when a different
        // binding instance is assigned.
        if (locationXBinding != value)
        {
          locationXBinding = value;
          RefreshGraph();
        }
      }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public BindingBase LocationYBinding
    {
      get
      {
        return locationYBinding;
      }
      set
      {
        if (locationYBinding != value)
        {
          locationYBinding = value;
          RefreshGraph();
        }
      }
    }
    #endregion

    #region NodesSource, GroupsSource

    #region NodesSource

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public IEnumerable NodesSource
    {
      get { return (IEnumerable)GetValue(NodesSourceProperty); }
      set
      {
        SetValue(NodesSourceProperty, value);
      }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty NodesSourceProperty =
        DependencyProperty.Register("NodesSource", typeof(IEnumerable), typeof(AdjacentNodesGraphSource),
                                    new PropertyMetadata(null, NodesSourceChanged));

    private static void NodesSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((AdjacentNodesGraphSource)d).UpdateNodes((IEnumerable)e.OldValue, (IEnumerable)e.NewValue);
    }

    /// <summary>
    /// A null source becomes an empty view so Nodes stays non-null; the Nodes setter then rewires
    /// the handler and rebuilds.
    /// </summary>
    internal void UpdateNodes(IEnumerable oldValue, IEnumerable newValue)
    {
      var value = newValue;
      if (value == null)
      {
        value = EmptyEnumerable<object>.Instance;
      }
      Nodes = CreateCollectionView(value);
    }
    #endregion

    #region GroupsSource

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public IEnumerable GroupsSource
    {
      get { return (IEnumerable)GetValue(GroupsSourceProperty); }
      set
      {
        SetValue(GroupsSourceProperty, value);
      }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty GroupsSourceProperty =
        DependencyProperty.Register("GroupsSource", typeof(IEnumerable), typeof(AdjacentNodesGraphSource),
                                    new PropertyMetadata(null, GroupsSourceChanged));

    private static void GroupsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((AdjacentNodesGraphSource)d).UpdateGroups((IEnumerable)e.OldValue, (IEnumerable)e.NewValue);
    }

    /// <summary>
    /// Same as UpdateNodes, for the group source.
    /// </summary>
    internal void UpdateGroups(IEnumerable oldValue, IEnumerable newValue)
    {
      var value = newValue;
      if (value == null)
      {
        value = EmptyEnumerable<object>.Instance;
      }
      Groups = CreateCollectionView(value);
    }
    #endregion

    #region Nodes

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public CollectionView Nodes
    {
      get { return nodesView; }
      internal set
      {
        // Order matters: detach from the old view, store the new one, attach according to
        // DynamicUpdates, then rebuild from it.
        RemoveCollectionChangedHandler(nodesView, NodesChanged);
        nodesView = value;
        SetupNotifyCollectionChanged(nodesView, NodesChanged);
        RefreshGraph();
      }
    }

    /// <summary>
    /// Attached only while dynamic updates are on. Added objects get nodes and their relations;
    /// removed ones go through RemoveOrphans, so an object still referenced by something in Nodes
    /// stays as a neighbor node. Move is ignored because order does not affect the graph, and Reset
    /// rebuilds everything.
    /// </summary>
    private void NodesChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          foreach (var businessObject in e.NewItems)
          {
            AddNode(businessObject);
          }
          break;
        case NotifyCollectionChangedAction.Replace:
          foreach (var businessObject in e.OldItems)
          {
            RemoveOrphans(businessObject);
          }
          foreach (var businessObject in e.NewItems)
          {
            AddNode(businessObject);
          }
          break;
        case NotifyCollectionChangedAction.Remove:
          foreach (var businessObject in e.OldItems)
          {
            RemoveOrphans(businessObject);
          }
          break;
        case NotifyCollectionChangedAction.Move:
          break;
        case NotifyCollectionChangedAction.Reset:
          RefreshGraph();
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }
    #endregion

    #region Groups

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public CollectionView Groups
    {
      get { return groupsView; }
      internal set
      {
        // Same rewiring order as the Nodes setter.
        RemoveCollectionChangedHandler(groupsView, GroupsChanged);
        groupsView = value;
        SetupNotifyCollectionChanged(groupsView, GroupsChanged);
        RefreshGraph();
      }
    }

    /// <summary>
    /// Removed groups are deleted directly without orphan checks. An added group is placed by
    /// ParentGroupBinding, but nodes that already exist are not moved into it, because group
    /// membership is only looked up when a node is created.
    /// </summary>
    private void GroupsChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          foreach (var businessObject in e.NewItems)
          {
            AddGroup(businessObject);
          }
          break;
        case NotifyCollectionChangedAction.Replace:
          foreach (var businessObject in e.OldItems)
          {
            RemoveGroup(businessObject);
          }
          foreach (var businessObject in e.NewItems)
          {
            AddGroup(businessObject);
          }
          break;
        case NotifyCollectionChangedAction.Remove:
          foreach (var businessObject in e.OldItems)
          {
            RemoveGroup(businessObject);
          }
          break;
        case NotifyCollectionChangedAction.Move:
          break;
        case NotifyCollectionChangedAction.Reset:
          RefreshGraph();
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Relates the node of businessObject to each item of related in the given direction. With
    /// dynamic updates it also subscribes to a view over related so later additions, removals and
    /// resets adjust the edges. A null collection relates nothing.
    /// </summary>
    private void ObserveRelated(object businessObject, IEnumerable related, bool incoming)
    {
      var node = GetNodeFor(businessObject);
      if (related == null)
      {
        return;
      }
      if (DynamicUpdates)
      {
        ICollectionView view = CreateCollectionView(related);
        // A one-element array lets the lambda refer to its own delegate so it can unsubscribe
        // itself.
        NotifyCollectionChangedEventHandler[] handlerHolder = new NotifyCollectionChangedEventHandler[1];
        handlerHolder[0] = (sender, e) =>
        {
          if (!suspendUpdates)
          {
            return;
          }
          // Once the node has left the graph, the handler detaches itself at the next change
          // instead of relating a removed node.
          if (!Graph.Contains(node))
          {
            ((ICollectionView)sender).CollectionChanged -= handlerHolder[0];
            return;
          }
          switch (e.Action)
          {
            case NotifyCollectionChangedAction.Reset:
              // Reset carries no item lists, so the binding is evaluated again and all edges in
              // this direction are reconciled.
              UpdateRelations(node, incoming);
              break;
            case NotifyCollectionChangedAction.Add:
              foreach (var businessObject2 in e.NewItems)
              {
                RelateNode(node, businessObject2, incoming);
              }
              break;
            case NotifyCollectionChangedAction.Replace:
              foreach (var businessObject2 in e.OldItems)
              {
                UnrelateNode(node, businessObject2, incoming);
              }
              foreach (var businessObject2 in e.NewItems)
              {
                RelateNode(node, businessObject2, incoming);
              }
              break;
            case NotifyCollectionChangedAction.Remove:
              foreach (var businessObject2 in e.OldItems)
              {
                UnrelateNode(node, businessObject2, incoming);
              }
              break;
            case NotifyCollectionChangedAction.Move:
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }
        };
        view.CollectionChanged += handlerHolder[0];
      }
      // Edges for the current contents are created in both modes; the subscription above only
      // handles later changes.
      foreach (var relatedObject in related)
      {
        RelateNode(node, relatedObject, incoming);
      }
    }

    #endregion
    #endregion

    /// <summary>
    /// Removes the node of businessObject and nodes that thereby lose their last reference, unless
    /// something in Nodes still anchors them. Example: Nodes is A and B, A's successors list B, and
    /// B leaves Nodes; the walk from B follows edge A to B (owned by A) to A, finds A in Nodes, and
    /// removes nothing, so B stays as A's successor. If A leaves instead, B is only a boundary
    /// node; A is removed, and B is then kept because it is in Nodes.
    /// </summary>
    private void RemoveOrphans(object businessObject)
    {
      // An object still present in Nodes keeps its node.
      if (Nodes.Contains(businessObject))
      {
        return;
      }
      var visited = new HashSet<INode>();
      var pending = new HashSet<INode>
                      {
                          GetNodeFor(businessObject)
                      };
      while (pending.Count > 0)
      {
        // One candidate per iteration; visited is reset so each walk starts fresh, while boundary
        // gathers nodes that the removed ones referred to, since they may now be unreferenced too.
        var candidate = ReferenceHandleFilter.GetFirst<INode>(pending);
        visited.Clear();
        var boundary = new HashSet<INode>();
        if (CollectUnanchoredNodes(candidate, visited, boundary))
        {
          foreach (var node in visited)
          {
            RemoveNode(GetBusinessObject(node));
          }
          pending.UnionWith(boundary);
        }
        // The candidate leaves pending whether or not it was removed, so each node is examined
        // once per entry in pending.
        pending.Remove(candidate);
      }
    }

    #region Lazy import with lookup

    /// <summary>
    /// Scans only the outgoing edges of source for the first edge ending at target, so an edge in
    /// the opposite direction is not found; edge is null when the result is false.
    /// </summary>
    private static bool FindEdge(IGraph graph, INode source, INode target, out IEdge edge)
    {
      foreach (var e in GraphExtensions.GetOutgoingEdges(graph, (IPortOwner)source))
      {
        if (e.TargetPort.Owner == target)
        {
          edge = e;
          return true;
        }
      }
      edge = null;
      return false;
    }

    /// <summary>
    /// Collects the nodes reachable from <paramref name="node"/> over edges that exist only because of them.
    /// Returns <code>false</code> if such a node is still part of <see cref="Nodes"/>.
    /// </summary>
    private bool CollectUnanchoredNodes(INode node, ISet<INode> visited, ISet<INode> boundary)
    {
      // A node no longer in the graph counts as anchored, so the caller removes nothing for it.
      if (!Graph.Contains(node))
      {
        return false;
      }

      // Depth-first walk with an explicit stack.
      var now = new Stack<INode>();
      now.Push(node);
      while (now.Count > 0)
      {
        var toExtend = now.Pop();
        var n = GetBusinessObject(toExtend);
        if (visited.Contains(toExtend))
        {
          continue;
        }
        // Nodes without a business object are neither marked nor followed.
        if (n == null)
        {
          continue;
        }
        visited.Add(toExtend);
        if (boundary.Contains(toExtend))
        {
          boundary.Remove(toExtend);
        }
        // Any reachable object that is in Nodes anchors the whole set and ends the walk; the
        // partly filled visited set is then discarded by the caller.
        if (Nodes.Contains(n))
        {
          return false;
        }

        foreach (var e in GraphExtensions.GetEdges(Graph, (IPortOwner)toExtend))
        {
          // Edges without a pair entry do not tie nodes together here.
          var pair = edgePairs[e];
          if (pair == null)
          {
            continue;
          }
          INode next;
          if (e.SourcePort.Owner == toExtend)
          {
            next = (INode)e.TargetPort.Owner;
          }
          else
          {
            next = (INode)e.SourcePort.Owner;
          }
          // If the neighbor's object owns the edge, the neighbor's binding refers to the current
          // node and may anchor it, so the walk continues there; otherwise the current node merely
          // refers to the neighbor, which goes to boundary for a separate check.
          if (pair.HasValue(GetBusinessObject(next)))
          {
            now.Push(next);
            continue;
          }
          if (visited.Contains(next))
          {
            continue;
          }
          boundary.Add(next);
        }
      }

      return true;
    }

    /// <summary>
    /// Ensures an edge between node and other's node in the given direction and records node's
    /// object as an owner. If A's successors list B and B's predecessors list A, both calls find
    /// the same A to B edge, whose pair then holds A and B. A self-loop where A lists itself both
    /// ways records A twice, so dropping one side leaves the edge.
    /// </summary>
    private void RelateNode(INode node, object other, bool incoming)
    {
      var otherInGraph = GetNodeFor(other);
      bool otherIsNull = otherInGraph == null;
      // The neighbor's node is created on demand and placed by GroupBinding and the location
      // bindings like any other node.
      if (otherIsNull)
      {
        otherInGraph = CreateNode(other);
      }
      var businessObject = GetBusinessObject(node);

      IEdge edge;
      bool found;
      if (incoming)
      {
        found = FindEdge(Graph, otherInGraph, node, out edge);
      }
      else
      {
        found = FindEdge(Graph, node, otherInGraph, out edge);
      }

      if (!found)
      {
        if (incoming)
        {
          edge = CreateEdge(Graph, otherInGraph, node);
        }
        else
        {
          edge = CreateEdge(Graph, node, otherInGraph);
        }
        edgePairs[edge] = new EndpointPair(businessObject);
      }
      else
      {
        var existing = edgePairs[edge];
        if (existing == null)
        {
          edgePairs[edge] = new EndpointPair(businessObject);
        }
        else if (!existing.HasValue(businessObject) || edge.SourcePort.Owner == edge.TargetPort.Owner)
        {
          existing.AddValue(businessObject);
        }
      }

      // A newly created neighbor has its own relations followed both ways, pulling in objects
      // reachable through the bindings; the recursion ends at objects that already have a node,
      // since CreateNode registers the node before this point.
      if (otherIsNull)
      {
        RelateNeighbors(other, true);
        RelateNeighbors(other, false);
      }
    }

    /// <summary>
    /// Reconciles the edges in one direction with a freshly evaluated binding: for an existing edge
    /// whose far object is no longer related, this node's ownership is dropped, and edges left
    /// without owners are removed and their far nodes checked as orphans. RelateNode then adds
    /// edges for the current list and skips owners already recorded.
    /// </summary>
    private void UpdateRelations(INode node, bool incoming)
    {
      var businessObject = GetBusinessObject(node);
      var binding = incoming ? predecessorsBinding : successorsBinding;
      var related = new List<object>((IEnumerable<object>)enumerableEvaluator.Evaluate(businessObject, binding));
      var detachedNodes = new List<INode>();
      // Edges are copied into a list because the loop removes edges from the graph.
      var edges = new List<IEdge>((IEnumerable<IEdge>)(incoming
                                      ? GraphExtensions.GetIncomingEdges(Graph, (IPortOwner)node)
                                      : GraphExtensions.GetOutgoingEdges(Graph, (IPortOwner)node)));
      foreach (var edge in edges)
      {
        var other = (INode)(incoming ? edge.SourcePort.Owner : edge.TargetPort.Owner);
        var otherObject = GetBusinessObject(other);
        var pair = edgePairs[edge];
        // An edge whose far node has no business object, or that has no pair, skips the checks
        // below and is removed.
        if (otherObject != null && pair != null)
        {
          // The order matters: a still-related edge is kept untouched; otherwise this node's
          // ownership is removed, and the edge stays if this node never owned it or another owner
          // remains.
          if (related.Contains(otherObject) || !pair.RemoveValue(businessObject) || !pair.IsEmpty)
          {
            continue;
          }
        }
        detachedNodes.Add(other);
        Graph.Remove(edge);
        RemovePairForEdge(edge);
      }
      foreach (var detachedNode in detachedNodes)
      {
        var detachedObject = GetBusinessObject(detachedNode);
        // Checked again because an earlier RemoveOrphans call in this loop may already have
        // removed the node.
        if (detachedObject != null && Graph.Contains(detachedNode) && !Nodes.Contains(detachedObject))
        {
          RemoveOrphans(detachedObject);
        }
      }
      foreach (var relatedObject in related)
      {
        RelateNode(node, relatedObject, incoming);
      }
    }

    /// <summary>
    /// Drops node's ownership of the first edge in the given direction that leads to other's node
    /// and is owned by node. The edge is deleted once no owner is left, and RemoveOrphans then
    /// decides whether other's node still has an anchor. Only one edge is handled per call, one for
    /// each removed item.
    /// </summary>
    private void UnrelateNode(INode node, object other, bool incoming)
    {
      var edges = incoming
                    ? GraphExtensions.GetIncomingEdges(Graph, (IPortOwner)node)
                    : GraphExtensions.GetOutgoingEdges(Graph, (IPortOwner)node);
      foreach (var edge in edges)
      {
        var otherObject = GetBusinessObject(incoming ? edge.SourcePort.Owner : edge.TargetPort.Owner);
        var pair = edgePairs[edge];
        if (pair == null || !object.Equals(otherObject, other) || !pair.RemoveValue(GetBusinessObject(node)))
        {
          continue;
        }
        if (pair.IsEmpty)
        {
          RemovePairForEdge(edge);
          if (Graph.Contains(edge))
          {
            Graph.Remove(edge);
          }
        }
        RemoveOrphans(other);
        // Stopping here also avoids iterating further over edges after the graph may have changed.
        break;
      }
    }
    #endregion

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public IGraph Graph
    {
      get { return (IGraph)GetValue(GraphProperty); }
      // Set only from the constructor in this class; outside code sees a read-only dependency
      // property.
      internal set
      {
        base.SetValue(graphPropertyKey, value);
      }
    }

    internal static readonly DependencyPropertyKey graphPropertyKey =
        DependencyProperty.RegisterReadOnly("Graph", typeof(IGraph), typeof(AdjacentNodesGraphSource), new PropertyMetadata(null));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty GraphProperty = graphPropertyKey.DependencyProperty;

    /// <summary>
    /// Overridable hook used for both sources and for every related collection observed with
    /// dynamic updates.
    /// </summary>
    protected virtual CollectionView CreateCollectionView(IEnumerable enumerable)
    {
      return new CollectionView(enumerable);
    }

    private void RefreshGraph()
    {
      if (initializing)
      {
        return;
      }

      if (suspendInitialize)
      {
        updatesPending = true;
        return;
      }

      // Clears the graph and all three maps, so a rebuild starts without stale node or ownership
      // records.
      GraphExtensions.Clear(Graph);

      nodes.Clear();
      groupNodes.Clear();
      edgePairs.Clear();

      // Groups are added first so CreateNode can find each node's group in groupNodes; a group
      // listed before its parent group ends up under the root, because AddGroup only finds parents
      // that already exist.
      foreach (var group in (IEnumerable)Groups)
      {
        AddGroup(group);
      }
      foreach (var node in (IEnumerable)Nodes)
      {
        AddNode(node);
      }
    }

    private INode CreateNode(object o)
    {
      // Parent is the group node for the GroupBinding value, or the hierarchy root when that value
      // has no group node.
      object p = objectEvaluator.Evaluate(o, groupBinding);
      INode parent = MapperExtensions.GetValue<object, INode>(groupNodes, p) ?? groupedGraph.Hierarchy.Root;
      var location = GetLocation(o);
      INode result = CreateNode(groupedGraph, parent, Graph.NodeDefaults.CloneStyle(), location, o);
      // Registered before returning, so recursion through RelateNeighbors finds this node instead
      // of creating another.
      MapperExtensions.SetValue<object, INode>(nodes, o, result);
      return result;
    }

    private void RelateNeighbors(object o, bool incoming)
    {
      // A direction whose binding is null yields no edges.
      BindingBase binding = incoming ? predecessorsBinding : successorsBinding;
      if (binding != null)
      {
        ObserveRelated(o, GetRelated(o, binding, incoming), incoming);
      }
    }

    /// <summary>
    /// With dynamic updates the bound value is tracked: when the collection instance itself
    /// changes, each old item is unrelated and the new collection observed. Both modes return the
    /// current value.
    /// </summary>
    private IEnumerable GetRelated(object businessObject, BindingBase binding, bool incoming)
    {
      if (DynamicUpdates)
      {
        var element = new GraphControl.BoundValueElement<IEnumerable>(businessObject, binding);
        element.AddValueChangedHandler((sender, args) =>
        {
          if (!suspendUpdates)
          {
            return;
          }
          if (args.OldValue != null)
          {
            foreach (var oldObject in args.OldValue)
            {
              UnrelateNode(GetNodeFor(businessObject), oldObject, incoming);
            }
          }
          ObserveRelated(businessObject, args.NewValue, incoming);
        });
        return element.Value;
      }
      return enumerableEvaluator.Evaluate(businessObject, binding);
    }

    /// <summary>
    /// Only boxed double values are used; any other type, such as int, or a missing binding leaves
    /// that coordinate at 0. For example X = 12.5 and Y = 7 as int give (12.5, 0).
    /// </summary>
    private PointD GetLocation(object o)
    {
      double x = 0.0, y = 0.0;
      if (locationXBinding != null)
      {
        object valueX = objectEvaluator.Evaluate(o, locationXBinding);
        if (valueX is double)
        {
          x = (double)valueX;
        }
      }
      if (locationYBinding != null)
      {
        object valueY = objectEvaluator.Evaluate(o, locationYBinding);
        if (valueY is double)
        {
          y = (double)valueY;
        }
      }
      return new PointD(x, y);
    }

    private void RemoveNode(object o)
    {
      // Clears the pair records of every adjacent edge before removing the node, then drops the
      // mapping even if the node was no longer in the graph.
      INode node = MapperExtensions.GetValue<object, INode>(nodes, o);
      if (Graph.Contains(node))
      {
        foreach (var edge in GraphExtensions.GetEdges(Graph, (IPortOwner)node))
        {
          RemovePairForEdge(edge);
        }
        Graph.Remove(node);
      }
      nodes.RemoveValue(o);
    }

    private void RemoveGroup(object o)
    {
      INode node = MapperExtensions.GetValue<object, INode>(groupNodes, o);
      if (Graph.Contains(node))
      {
        Graph.Remove(node);
      }
      groupNodes.RemoveValue(o);
    }

    private void AddGroup(object o)
    {
      // An object that already has a group node is ignored.
      if (groupNodes[o] == null)
      {
        object b = objectEvaluator.Evaluate(o, parentGroupBinding);
        INode p = MapperExtensions.GetValue<object, INode>(groupNodes, b) ?? groupedGraph.Hierarchy.Root;
        INode node = CreateNode(groupedGraph, p, GetDefaultGroupNodeStyle(), o);
        MapperExtensions.SetValue<object, INode>(groupNodes, o, node);
      }
    }

    private void AddNode(object o)
    {
      // An object that already has a node, whether from Nodes or created as a neighbor, is not
      // processed again; its relations were followed when it was created.
      if (nodes[o] == null)
      {
        CreateNode(o);
        RelateNeighbors(o, true);
        RelateNeighbors(o, false);
      }
    }

    INodeStyle INodeStyleProvider.GetNodeStyle()
    {
      return GetNodeStyle();
    }

    INodeStyle INodeStyleProvider.GetSharedNodeStyle()
    {
      // Created once from the current NodeControlStyle and reused afterwards; later property
      // changes update this same instance.
      if (nodeStyle == null)
      {
        var style = new GraphSource.ControlNodeStyle();
        style.SetControlStyle(NodeControlStyle);
        nodeStyle = style;
      }
      return nodeStyle;
    }

    INodeStyle INodeStyleProvider.GetGroupNodeStyle()
    {
      return GetDefaultGroupNodeStyle();
    }

    INodeStyle INodeStyleProvider.GetSharedGroupNodeStyle()
    {
      // Same lazy creation for the group style, from GroupNodeControlStyle.
      if (groupNodeStyle == null)
      {
        var style = new GraphSource.ControlNodeStyle();
        style.SetControlStyle(GroupNodeControlStyle);
        groupNodeStyle = style;
      }
      return groupNodeStyle;
    }

    ILabelStyle INodeStyleProvider.GetLabelStyle()
    {
      return ((INodeStyleProvider)this).CreateLabelStyle();
    }

    ILabelStyle INodeStyleProvider.CreateLabelStyle()
    {
      // A new SimpleLabelStyle on every call, also for GetLabelStyle.
      return new SimpleLabelStyle();
    }

    /// <summary>
    /// Computes a preferred size for the given node.
    /// </summary>
    protected virtual SizeD GetPreferredSize([NotNull] INode node)
    {
      // A ControlNodeStyle measures the node; any other style falls back to the default node size.
      var controlNodeStyle = node.Style as GraphSource.ControlNodeStyle;
      return controlNodeStyle != null ? controlNodeStyle.GetPreferredSize(node, null) : Graph.NodeDefaults.Size;
    }

    protected virtual INode CreateNode(IGroupingSupport groupedGraph, INode parent, INodeStyle nodeStyle, PointD location, object o)
    {
      // Created at the location with a 50 by 50 placeholder so the style can measure it, then
      // resized to the preferred size with the same top-left corner.
      var result = groupedGraph.CreateNode(parent, new RectD(location.X, location.Y, 50, 50), nodeStyle, o);
      var size = GetPreferredSize(result);
      groupedGraph.Graph.SetNodeLayout(result, new RectD(RectangleExtensions.GetLocation(result.Layout), size));
      return result;
    }

    protected virtual INode CreateNode(IGroupingSupport groupedGraph, INode parent, INodeStyle nodeStyle, object o)
    {
      // Group nodes start at the origin with a 50 by 50 bounds and receive the style as given,
      // without cloning.
      return groupedGraph.CreateGroupNode(parent, new RectD(0, 0, 50, 50), nodeStyle, o);
    }

    protected virtual IEdge CreateEdge(IGraph graph, INode sourceNode, INode targetNode)
    {
      // Each edge gets its own clone of the default edge style.
      return GraphExtensions.CreateEdge(graph, sourceNode, targetNode, graph.EdgeDefaults.CloneStyle());
    }

    private void RemovePairForEdge(IEdge edge)
    {
      edgePairs.RemoveValue(edge);
    }

    /// <summary>
    /// Returns the business object associated with this node or <code>null</code>, if none has been established.
    /// </summary>
    [CanBeNull]
    public object GetBusinessObject([NotNull] IModelItem graphElement)
    {
      // Reads the item's Tag, so it works for nodes, group nodes and edges alike.
      return graphElement.Tag;
    }

    /// <summary>
    /// Returns the node in the data graph that currently represents the given business object.
    /// Returns <code>null</code>, if there is no such node.
    /// </summary>
    [CanBeNull]
    public INode GetNodeFor([CanBeNull] object businessObject)
    {
      // Covers regular and neighbor nodes only; group nodes are found through
      // GetGroupNodeForBusinessObject.
      return nodes[businessObject];
    }

    /// <summary>
    /// Returns the node in the topology for the group element for the given business object.
    /// Returns <code>null</code>, if <paramref name="businessObject"/>is not an element from which nodes have been built.
    /// </summary>
    [CanBeNull]
    public INode GetGroupNodeForBusinessObject([CanBeNull] object businessObject)
    {
      return groupNodes[businessObject];
    }

    public IValueConverter ToNodeConverter
    {
      get { return toNodeConverter; }
    }

    public IValueConverter ToBusinessObjectConverter
    {
      get { return toBusinessObjectConverter; }
    }

    public void BeginInit()
    {
      // Starting a batch forgets any earlier pending flag.
      suspendInitialize = true;
      updatesPending = false;
    }

    public void EndInit()
    {
      // Performs at most one rebuild for all changes made since BeginInit, and none if nothing
      // asked for one.
      suspendInitialize = false;
      if (updatesPending)
      {
        RefreshGraph();
        updatesPending = false;
      }
    }

    /// <summary>
    /// Convert maps an object to its node, or null if it has none. ConvertBack returns the node's
    /// Tag when the target type accepts it, a null Tag only for reference target types, and
    /// otherwise UnsetValue so the binding leaves the target unchanged.
    /// </summary>
    [ValueConversion(typeof(object), typeof(INode))]
    private sealed class BusinessObjectToNodeConverter : IValueConverter
    {
      private readonly AdjacentNodesGraphSource adjacentNodesGraphSource;
      internal BusinessObjectToNodeConverter(AdjacentNodesGraphSource adjacentNodesGraphSource)
      {
        this.adjacentNodesGraphSource = adjacentNodesGraphSource;
      }

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
        return adjacentNodesGraphSource.GetNodeFor(value);
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
        var node = value as IModelItem;
        if (node != null)
        {
          var tag = node.Tag;
          if (tag == null)
          {
            if (!targetType.IsValueType)
            {
              return tag;
            }
          }
          else if (targetType.IsInstanceOfType(tag))
          {
            return tag;
          }
        }
        return DependencyProperty.UnsetValue;
      }
    }

    /// <summary>
    /// One-way converter: values that are not model items give UnsetValue, items give their Tag.
    /// </summary>
    private sealed class NodeToBusinessObjectConverter : IValueConverter
    {
      private readonly AdjacentNodesGraphSource adjacentNodesGraphSource;
      internal NodeToBusinessObjectConverter(AdjacentNodesGraphSource adjacentNodesGraphSource)
      {
        this.adjacentNodesGraphSource = adjacentNodesGraphSource;
      }

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
        if (value == null || !(value is IModelItem))
        {
          return DependencyProperty.UnsetValue;
        }
        return adjacentNodesGraphSource.GetBusinessObject((IModelItem)value);
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
        throw new System.NotSupportedException();
      }
    }

    /// <summary>
    /// Holds at most two owner objects per edge, those of the endpoints whose bindings produced it;
    /// AddValue fills the first slot if empty and otherwise overwrites the second.
    /// </summary>
    internal class EndpointPair
    {
      private object first;
      private object second;

      internal EndpointPair(object first)
      {
        this.first = first;
        this.second = null;
      }

      public void AddValue(object other)
      {
        if (first == null)
        {
          first = other;
        }
        else
        {
          second = other;
        }
      }

      public bool IsEmpty
      {
        get { return first == null && second == null; }
      }

      /// <summary>
      /// Removes the first match and moves the second owner forward, so the first slot is empty
      /// only when both are, as IsEmpty and AddValue expect; returns false when the object is not
      /// an owner.
      /// </summary>
      public bool RemoveValue(object o)
      {
        if (object.Equals(first, o))
        {
          first = second;
          second = null;
          return true;
        }
        if (object.Equals(second, o))
        {
          second = null;
          return true;
        }
        return false;
      }

      /// <summary>
      /// Comparison uses Equals, so equal but distinct business objects count as the same owner.
      /// </summary>
      public bool HasValue(object o)
      {
        return object.Equals(first, o) || object.Equals(second, o);
      }
    }
  }
}
