/*
 * Builds and maintains a graph from business objects. Items of the node source become nodes, items
 * of the group source become group nodes, and each node item's incoming and outgoing edge
 * collections, read through bindings, become edges whose other endpoint is found by business
 * object or by ID. UpdateLayout rebuilds everything from scratch (groups, then nodes, then edges).
 * With DynamicUpdates on, collection-change handlers add or remove single nodes and edges instead.
 * Lookup maps tie business objects and IDs to graph items, and a per-edge reference counter
 * records which node items list an edge, so an edge listed by two nodes is created once and its
 * removal from one list keeps it while another reference remains. BeginInit and EndInit defer
 * rebuilds, and three value converters expose the mapping between business objects and graph items
 * to bindings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Xml;
using zaldaNia.Controls.GraphControl;
using zaldaNia.Geometry;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.Styles;
using zaldaNia.Utils;

namespace zaldaNia.Graph.DataBinding
{
  /// <summary>
  /// Creates and updates a <see cref="Graph"/> from business objects. The items of <see cref="NodesSource"/>
  /// become nodes and the items of <see cref="GroupsSource"/> become group nodes.
  /// <para>
  /// Edges are defined by the nodes' adjacent edge collections.
  /// Provided that <see cref="AdjacentEdgesGraphSource.InEdgesBinding"/> is set, every item of that binding collection in the
  /// context of a node denotes an edge that ends at that node; its source is found through <see cref="SourceNodeBinding"/>.
  /// Likewise, every item of the <see cref="AdjacentEdgesGraphSource.OutEdgesBinding"/> collection in that context denotes an edge
  /// that starts at that node; its target is found through <see cref="TargetNodeBinding"/>.
  /// Optional <see cref="AdjacentEdgesGraphSource.EdgeLabelBinding"/> data for associated edges create an edge label for that edge.
  /// With <see cref="AdjacentEdgesGraphSource.DynamicUpdates"/> enabled, changes of the bound collections are reflected in the graph.
  /// </para>
  /// </summary>
  [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false, ApplyToMembers=false)]
  public class AdjacentEdgesGraphSource : DependencyObject, ISupportInitialize, ITreeGraphSource
  {
    /// <summary>
    /// The identifier for the <see cref="EdgeStyle"/> dependency property.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [NotNull]
    public static readonly DependencyProperty EdgeStyleProperty =
      DependencyProperty.Register("EdgeStyle", typeof (IEdgeStyle), typeof (AdjacentEdgesGraphSource));

    /// <summary>
    /// The identifier for the <see cref="NodesSource"/> dependency property.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [NotNull]
    public static readonly DependencyProperty NodesSourceProperty =
      DependencyProperty.Register("NodesSource",
      typeof (IEnumerable),
      typeof (AdjacentEdgesGraphSource),
      new PropertyMetadata(null, NodesSourcePropertyChanged));

    /// <summary>
    /// The identifier for the <see cref="GroupsSource"/> dependency property.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [NotNull]
    public static readonly DependencyProperty GroupsSourceProperty =
      DependencyProperty.Register("GroupsSource",
      typeof (IEnumerable),
      typeof (AdjacentEdgesGraphSource),
      new PropertyMetadata(null, GroupsSourcePropertyChanged));

    /// <summary>
    /// The identifier for the <see cref="NodeControlStyle"/> dependency property.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [NotNull]
    public static readonly DependencyProperty NodeControlStyleProperty =
      DependencyProperty.Register("NodeControlStyle",
      typeof (Style),
      typeof (AdjacentEdgesGraphSource),
      new PropertyMetadata(null, NodeControlStylePropertyChanged));

    /// <summary>
    /// The identifier for the <see cref="GroupNodeControlStyle"/> dependency property.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [NotNull]
    public static readonly DependencyProperty GroupNodeControlStyleProperty =
      DependencyProperty.Register("GroupNodeControlStyle",
      typeof (Style),
      typeof (AdjacentEdgesGraphSource),
      new PropertyMetadata(null, GroupNodeControlStylePropertyChanged));

    /// <summary>
    /// The identifier for the <see cref="EdgeLabelControlStyle"/> dependency property.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [NotNull]
    public static readonly DependencyProperty EdgeLabelControlStyleProperty =
      DependencyProperty.Register("EdgeLabelControlStyle",
      typeof (Style),
      typeof (AdjacentEdgesGraphSource),
      new PropertyMetadata(null, EdgeLabelControlStylePropertyChanged));

    /// <summary>
    /// Registered read-only; only the internal Graph setter writes it through this key, so outside
    /// code can read the graph but not replace it.
    /// </summary>
    internal static readonly DependencyPropertyKey GraphPropertyKey =
      DependencyProperty.RegisterReadOnly("Graph",
      typeof (IGraph),
      typeof (AdjacentEdgesGraphSource),
      new PropertyMetadata(null));

    /// <summary>
    /// The identifier for the <see cref="Graph"/> dependency property.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [NotNull]
    public static readonly DependencyProperty GraphProperty = GraphPropertyKey.DependencyProperty;

    /// <summary>
    /// Maps each node business object to its node. Lookups elsewhere treat a null result as "no
    /// node yet", and that check is how duplicate creation is skipped.
    /// </summary>
    private readonly DictionaryMapper<object, INode> nodeBusinessObjectDictionary =
      new DictionaryMapper<object, INode>();

    /// <summary>
    /// Maps the value of NodeIdBinding to the node. It is filled only when that binding is set, and
    /// then edge endpoints are resolved through it instead of through the business-object map.
    /// </summary>
    private readonly DictionaryMapper<object, INode> nodeIdDictionary =
      new DictionaryMapper<object, INode>();

    /// <summary>
    /// Maps each edge item to its edge, so one edge item yields a single edge even when it appears
    /// in two nodes' collections.
    /// </summary>
    private readonly DictionaryMapper<object, IEdge> edgeBusinessObjectDictionary =
      new DictionaryMapper<object, IEdge>();

    /// <summary>
    /// Maps group business objects to group nodes; both a node's group (GroupBinding) and a group's
    /// parent (ParentGroupBinding) are looked up here.
    /// </summary>
    private readonly DictionaryMapper<object, INode> groupBusinessObjectDictionary =
      new DictionaryMapper<object, INode>();

    /// <summary>
    /// Per edge, the business objects of the nodes whose edge collections list it. It is created
    /// with the first node's object and extended when another node lists the same edge item. It is
    /// consulted before an edge or a neighbour node is removed.
    /// </summary>
    private readonly DictionaryMapper<IEdge, AdjacentNodesGraphSource.NodeGroupCounter> edgeRefCounters =
      new DictionaryMapper<IEdge, AdjacentNodesGraphSource.NodeGroupCounter>();

    private bool dynamicUpdates;
    /// <summary>
    /// Set only as the last constructor step, so the property setters the constructor runs do not
    /// trigger a rebuild against half-built state.
    /// </summary>
    private readonly bool initializationComplete;
    /// <summary>
    /// inInitialization is true between BeginInit and EndInit; a rebuild requested in that span
    /// only sets updatePending.
    /// </summary>
    private bool inInitialization;
    private bool updatePending;
    private BindingBase outEdgesBinding;
    private BindingBase inEdgesBinding;
    private BindingBase nodeIdBinding;
    private BindingBase sourceNodeBinding;
    private BindingBase targetNodeBinding;
    private BindingBase groupBinding;
    private BindingBase edgeLabelBinding;
    private BindingBase parentGroupBinding;
    private BindingBase locationXBinding;
    private BindingBase locationYBinding;
    /// <summary>
    /// Views on NodesSource and GroupsSource; after construction they are non-null, because a null
    /// source is replaced by an empty array view.
    /// </summary>
    private CollectionView nodes;
    private CollectionView groups;
    /// <summary>
    /// Lazily created style adapters shared by the items that receive them and updated in place
    /// when the control styles change.
    /// </summary>
    private INodeStyle nodeStyle;
    private INodeStyle groupNodeStyle;
    private readonly ItemIdToNodeBindingShutter itemIdToNodeBindingShutter;
    private readonly ItemIdFromNodeBindingShutter itemIdFromNodeBindingShutter;
    private readonly EdgeToItemBindingShutter edgeToItemBindingShutter;
    /// <summary>
    /// Evaluates a binding against an item once, without observing it; used for endpoints, labels,
    /// group parents, locations and IDs.
    /// </summary>
    private readonly GraphSource.BindingEvaluator<object> objectEvaluator =
      new GraphSource.BindingEvaluator<object>();
    private readonly GraphSource.BindingEvaluator<IEnumerable> enumerableEvaluator =
      new GraphSource.BindingEvaluator<IEnumerable>();
    /// <summary>
    /// Lazily created edge label style adapter, shared like the node style adapters.
    /// </summary>
    private GraphSource.LabelStyleAdapter edgeLabelStyle;

    /// <summary>
    /// Creates an instance.
    /// </summary>
    public AdjacentEdgesGraphSource()
    {
      // The node, edge and group node defaults are adapters handed this source instead of plain
      // values.
      DefaultGraph defaultGraph = new DefaultGraph();
      defaultGraph.SetNodeDefaults(new GraphSource.NodeDefaultsAdapter(this));
      defaultGraph.SetEdgeDefaults(new GraphSource.EdgeDefaultsAdapter(this));
      IGraph graph = defaultGraph;
      graph.GroupNodeDefaults = new GraphSource.GroupNodeDefaultsAdapter(this);
      this.Graph = graph;
      // Empty views make Nodes and Groups non-null from the start; their setters call
      // UpdateLayout, which returns at once here because initializationComplete is still false.
      Nodes = new CollectionView(new object[0]);
      Groups = new CollectionView(new object[0]);
      this.itemIdToNodeBindingShutter = new ItemIdToNodeBindingShutter(this);
      this.itemIdFromNodeBindingShutter = new ItemIdFromNodeBindingShutter(this);
      this.edgeToItemBindingShutter = new EdgeToItemBindingShutter(this);
      // enable layout updates
      this.initializationComplete = true;
    }

    /// <summary>
    /// Gets or sets the style of the controls that visualize the nodes.
    /// </summary>
    [CanBeNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public Style NodeControlStyle
    {
      get { return (Style)GetValue(NodeControlStyleProperty); }
      set { SetValue(NodeControlStyleProperty, value); }
    }

    private static void NodeControlStylePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      // Updates the cached node style adapter in place with the new control style and reinstalls
      // it as the node default, so items already using the adapter and items created later both
      // show the new style once the displays are invalidated. GetNodeStyle creates the adapter if
      // none exists yet.
      AdjacentEdgesGraphSource source = (AdjacentEdgesGraphSource)sender;
      var nodeStyle = ((ITreeGraphSource) source).GetNodeStyle() as GraphSource.NodeStyleAdapter;
      if (nodeStyle != null)
      {
        nodeStyle.SetStyle((Style)e.NewValue);
        source.Graph.NodeDefaults.Style = nodeStyle;
      }
      IGraph graph = source.Graph;
      if (graph != null)
      {
        graph.InvalidateDisplays();
      }
    }

    /// <summary>
    /// Gets or sets the style of the controls that visualize the group nodes.
    /// </summary>
    [CanBeNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public Style GroupNodeControlStyle
    {
      get { return (Style)GetValue(GroupNodeControlStyleProperty); }
      set { SetValue(GroupNodeControlStyleProperty, value); }
    }

    private static void GroupNodeControlStylePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      // Same scheme as the node style callback, applied to the group node adapter and the group
      // node defaults.
      AdjacentEdgesGraphSource source = (AdjacentEdgesGraphSource)sender;
      var nodeStyle = ((ITreeGraphSource) source).GetGroupNodeStyle() as GraphSource.NodeStyleAdapter;
      if (nodeStyle != null)
      {
        nodeStyle.SetStyle((Style)e.NewValue);
        source.Graph.GroupNodeDefaults.Style = nodeStyle;
      }
      IGraph graph = source.Graph;
      if (graph != null)
      {
        graph.InvalidateDisplays();
      }
    }

    /// <summary>
    /// Gets or sets the style of the controls that visualize the edge labels.
    /// </summary>
    [CanBeNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public Style EdgeLabelControlStyle
    {
      get { return (Style) GetValue(EdgeLabelControlStyleProperty); }
      set { SetValue(EdgeLabelControlStyleProperty, value); }
    }

    private static void EdgeLabelControlStylePropertyChanged(DependencyObject source,
      DependencyPropertyChangedEventArgs e)
    {
      // Same scheme for edge labels: the cached label adapter gets the new control style and
      // becomes the default label style of edges.
      AdjacentEdgesGraphSource @this = (AdjacentEdgesGraphSource) source;
      var labelStyle = ((ITreeGraphSource) @this).GetEdgeLabelStyle() as GraphSource.LabelStyleAdapter;
      if (labelStyle != null)
      {
        labelStyle.SetStyle((Style) e.NewValue);
        @this.EdgeDefaults.Labels.Style = labelStyle;
      }
      IGraph graph = @this.Graph;
      if (graph != null)
      {
        graph.InvalidateDisplays();
      }
    }

    /// <summary>
    /// Gets the defaults for the nodes of the <see cref="Graph"/>.
    /// </summary>
    [NotNull]
    public INodeDefaults NodeDefaults
    {
      // Passes through to the current graph, so these defaults are the graph's own and not copies.
      get { return this.Graph.NodeDefaults; }
    }

    /// <summary>
    /// Gets the defaults for the group nodes of the <see cref="Graph"/>.
    /// </summary>
    [NotNull]
    public INodeDefaults GroupNodeDefaults
    {
      get { return this.Graph.GroupNodeDefaults; }
    }

    /// <summary>
    /// Gets the defaults for the edges of the <see cref="Graph"/>.
    /// </summary>
    [NotNull]
    public IEdgeDefaults EdgeDefaults
    {
      get { return this.Graph.EdgeDefaults; }
    }

    /// <summary>
    /// Gets or sets whether changes of the bound collections are reflected in the graph.
    /// </summary>
    /// <seealso cref="Nodes"/>
    /// <seealso cref="Groups"/>
    /// <seealso cref="AdjacentEdgesGraphSource.NodesSource"/>
    /// <seealso cref="AdjacentEdgesGraphSource.GroupsSource"/>
    /// <seealso cref="AdjacentEdgesGraphSource.OutEdgesBinding"/>
    /// <seealso cref="AdjacentEdgesGraphSource.InEdgesBinding"/>
    [DefaultValue(false)]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public bool DynamicUpdates
    {
      get { return dynamicUpdates; }
      set
      {
        // Only a real change is acted on, because ToggleOrUpdateCollectionChanged adds or removes
        // the handler from the new flag value; running it twice with updates on would subscribe
        // twice.
        if (dynamicUpdates != value)
        {
          dynamicUpdates = value;
          ToggleOrUpdateCollectionChanged(Nodes, NodesOnCollectionChanged);
          ToggleOrUpdateCollectionChanged(Groups, GroupsOnCollectionChanged);
          // The rebuild is needed because edge collection handlers and binding observers are
          // attached per node only while building with updates on. After turning updates off,
          // earlier edge handlers stay attached but return early.
          UpdateLayout();
        }
      }
    }

    /// <summary>
    /// Subscribes when dynamic updates are on and unsubscribes when they are off; a null source is
    /// ignored.
    /// </summary>
    private void ToggleOrUpdateCollectionChanged(INotifyCollectionChanged source, NotifyCollectionChangedEventHandler change)
    {
      if (source != null)
      {
        if (dynamicUpdates)
        {
          source.CollectionChanged += change;
        } else
        {
          source.CollectionChanged -= change;
        }
      }
    }

    /// <summary>
    /// Unsubscribes regardless of the DynamicUpdates flag; used before a view is replaced so the
    /// old view stops feeding changes into the graph.
    /// </summary>
    private static void RemoveCollectionChangedHandler(INotifyCollectionChanged source, NotifyCollectionChangedEventHandler change)
    {
      if (source != null)
      {
        source.CollectionChanged -= change;
      }
    }

    /// <summary>
    /// Gets or sets the edge style.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [NotNull]
    public IEdgeStyle EdgeStyle
    {
      get { return (IEdgeStyle) GetValue(EdgeStyleProperty); }
      set { SetValue(EdgeStyleProperty, value); }
    }

    /// <summary>
    /// Gets or sets the binding that yields the ID of a node's business object.
    /// </summary>
    [CanBeNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase NodeIdBinding
    {
      get { return nodeIdBinding; }
      set
      {
        // Each of these binding setters rebuilds the whole graph, even when the same binding is
        // assigned again.
        nodeIdBinding = value;
        UpdateLayout();
      }
    }

    /// <summary>
    /// Gets or sets the binding that yields the collection of outgoing edge items of a node's business object.
    /// </summary>
    [CanBeNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase OutEdgesBinding
    {
      get { return outEdgesBinding; }
      set
      {
        outEdgesBinding = value;
        UpdateLayout();
      }
    }

    /// <summary>
    /// Gets or sets the binding that yields the collection of incoming edge items of a node's business object.
    /// </summary>
    [CanBeNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase InEdgesBinding
    {
      get { return inEdgesBinding; }
      set
      {
        inEdgesBinding = value;
        UpdateLayout();
      }
    }

    /// <summary>
    /// Gets or sets the binding that yields the source node of an incoming edge item.
    /// </summary>
    [CanBeNull]
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public BindingBase SourceNodeBinding
    {
      get { return sourceNodeBinding; }
      set
      {
        sourceNodeBinding = value;
        UpdateLayout();
      }
    }

    /// <summary>
    /// Gets or sets the binding that yields the target node of an outgoing edge item.
    /// </summary>
    [CanBeNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase TargetNodeBinding
    {
      get { return targetNodeBinding; }
      set
      {
        targetNodeBinding = value;
        UpdateLayout();
      }
    }

    /// <summary>
    /// Gets or sets the binding that yields the group of a node's business object.
    /// </summary>
    [CanBeNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase GroupBinding
    {
      get { return groupBinding; }
      set
      {
        groupBinding = value;
        UpdateLayout();
      }
    }

    /// <summary>
    /// Gets or sets the binding that yields the label data of an edge item.
    /// </summary>
    [CanBeNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase EdgeLabelBinding
    {
      get { return edgeLabelBinding; }
      set
      {
        edgeLabelBinding = value;
        UpdateLayout();
      }
    }

    /// <summary>
    /// Gets or sets the binding that yields the parent group of a group's business object.
    /// </summary>
    [CanBeNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase ParentGroupBinding
    {
      get { return parentGroupBinding; }
      set
      {
        parentGroupBinding = value;
        UpdateLayout();
      }
    }

    /// <summary>
    /// Gets or sets the binding that yields the x coordinate of a node's location.
    /// </summary>
    [CanBeNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase LocationXBinding
    {
      get { return locationXBinding; }
      set
      {
        // Unlike the other binding setters, the location bindings rebuild only when the binding
        // reference actually changes.
        if (locationXBinding != value)
        {
          locationXBinding = value;
          UpdateLayout();
        }
      }
    }

    /// <summary>
    /// Gets or sets the binding that yields the y coordinate of a node's location.
    /// </summary>
    [CanBeNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase LocationYBinding
    {
      get { return locationYBinding; }
      set
      {
        if (locationYBinding != value)
        {
          locationYBinding = value;
          UpdateLayout();
        }
      }
    }

    /// <summary>
    /// This method is called when this instance's <see cref="NodesSource"/> property is invalidated.
    /// </summary>
    /// <param name="sender">This object.</param>
    /// <param name="e">Arguments for the event.</param>
    private static void NodesSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      ((AdjacentEdgesGraphSource)sender).NodesSourcePropertyChanged(
        (IEnumerable)e.OldValue, (IEnumerable)e.NewValue);
    }

    /// <summary>
    /// This method is called when this instance's <see cref="GroupsSource"/> property is invalidated.
    /// </summary>
    /// <param name="sender">This object.</param>
    /// <param name="e">Arguments for the event.</param>
    private static void GroupsSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      ((AdjacentEdgesGraphSource)sender).GroupsSourcePropertyChanged(
        (IEnumerable)e.OldValue, (IEnumerable)e.NewValue);
    }

    /// <summary>
    /// Gets or sets the business objects that are represented as nodes.
    /// </summary>
    [CanBeNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public IEnumerable NodesSource
    {
      get { return (IEnumerable)GetValue(NodesSourceProperty); }
      set { SetValue(NodesSourceProperty, value); }
    }

    /// <summary>
    /// Gets or sets the business objects that are represented as group nodes.
    /// </summary>
    [CanBeNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public IEnumerable GroupsSource
    {
      get { return (IEnumerable)GetValue(GroupsSourceProperty); }
      set { SetValue(GroupsSourceProperty, value); }
    }

    /// <summary>
    /// Gets the view on the <see cref="NodesSource"/> collection whose items are represented as nodes.
    /// </summary>
    /// <seealso cref="NodesSource"/>
    /// <seealso cref="Groups"/>
    /// <seealso cref="AdjacentEdgesGraphSource.DynamicUpdates"/>
    /// <seealso cref="Graph"/>
    [NotNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public CollectionView Nodes
    {
      get { return nodes; }
      internal set
      {
        // Order matters: detach from the old view, attach to the new one only if updates are on,
        // then rebuild. Without the detach, changes to the previous source would still add nodes.
        RemoveCollectionChangedHandler(nodes, NodesOnCollectionChanged);
        nodes = value;
        ToggleOrUpdateCollectionChanged(nodes, NodesOnCollectionChanged);
        UpdateLayout();
      }
    }

    /// <summary>
    /// Gets the view on the <see cref="GroupsSource"/> collection whose items are represented as group nodes.
    /// </summary>
    /// <seealso cref="GroupsSource"/>
    /// <seealso cref="Nodes"/>
    /// <seealso cref="AdjacentEdgesGraphSource.DynamicUpdates"/>
    /// <seealso cref="Graph"/>
    [NotNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public CollectionView Groups
    {
      get { return groups; }
      internal set
      {
        RemoveCollectionChangedHandler(groups, GroupsOnCollectionChanged);
        groups = value;
        ToggleOrUpdateCollectionChanged(groups, GroupsOnCollectionChanged);
        UpdateLayout();
      }
    }

    private void NodesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Adds go through CreateNewNode, which skips items that already have a node (for example one
      // created earlier as an edge endpoint) and builds their edges. Removals go through
      // RemoveNodeTree, which also drops neighbours that existed only as endpoints. Reset rebuilds
      // everything; Move is ignored because item order has no effect on the graph.
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          foreach (object node in e.NewItems)
          {
            CreateNewNode(node);
          }
          break;
        case NotifyCollectionChangedAction.Remove:
          foreach (object node in e.OldItems)
          {
            RemoveNodeTree(node);
          }
          break;
        case NotifyCollectionChangedAction.Replace:
          foreach (object node in e.OldItems)
          {
            RemoveNodeTree(node);
          }
          foreach (object node in e.NewItems)
          {
            CreateNewNode(node);
          }
          break;
        case NotifyCollectionChangedAction.Reset:
          UpdateLayout();
          break;
        case NotifyCollectionChangedAction.Move:
          break;
        default:
          throw new InvalidOperationException("Unexpected change type: " + e.Action);
      }
    }

    private void GroupsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Group changes add or remove single group nodes; a replaced group is removed and re-added,
      // and Reset rebuilds the whole graph.
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          foreach (object node in e.NewItems)
          {
            AddGroupNode(node);
          }
          break;
        case NotifyCollectionChangedAction.Remove:
          foreach (object node in e.OldItems)
          {
            RemoveGroupNode(node);
          }
          break;
        case NotifyCollectionChangedAction.Replace:
          foreach (object node in e.OldItems)
          {
            RemoveGroupNode(node);
          }
          foreach (object node in e.NewItems)
          {
            AddGroupNode(node);
          }
          break;
        case NotifyCollectionChangedAction.Reset:
          UpdateLayout();
          break;
        case NotifyCollectionChangedAction.Move:
          break;
        default:
          throw new InvalidOperationException("Unexpected change type: " + e.Action);
      }
    }

    private void AddEdges(object businessObject, IEnumerable edgeItems, bool incoming)
    {
      // With dynamic updates, a view over the edge collection gets a handler that carries the
      // owning node and direction. The handler variable is declared before the lambda so the
      // lambda can detach itself once its node leaves the graph. Each item then becomes, or joins,
      // an edge through CreateNewEdge.
      INode node = GetNode(businessObject);
      if (DynamicUpdates && edgeItems != null)
      {
        ICollectionView view = ToCollectionView(edgeItems);
        NotifyCollectionChangedEventHandler handler = null;
        handler = (sender, e) => OnEdgeItemsChanged(sender, e, node, incoming, handler);
        ((INotifyCollectionChanged) view).CollectionChanged += handler;
      }
      if (edgeItems != null)
      {
        foreach (object edgeItem in edgeItems)
        {
          CreateNewEdge(node, edgeItem, incoming);
        }
      }
    }

    private void OnEdgeItemsChanged(object sender, NotifyCollectionChangedEventArgs e, INode node, bool incoming,
      NotifyCollectionChangedEventHandler handler)
    {
      // Handlers stay attached after updates are turned off, so this check makes them inert.
      if (!dynamicUpdates)
      {
        return;
      }
      // After a rebuild or a node removal, the captured node is no longer in the graph; the
      // handler then detaches itself from the view and ignores the change.
      if (!Graph.Contains(node))
      {
        ((INotifyCollectionChanged) sender).CollectionChanged -= handler;
        return;
      }
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          foreach (object edgeItem in e.NewItems)
          {
            CreateNewEdge(node, edgeItem, incoming);
          }
          break;
        case NotifyCollectionChangedAction.Remove:
          foreach (object edgeItem in e.OldItems)
          {
            RemoveEdgeItem(edgeItem, incoming);
          }
          break;
        case NotifyCollectionChangedAction.Replace:
          foreach (object edgeItem in e.OldItems)
          {
            RemoveEdgeItem(edgeItem, incoming);
          }
          foreach (object edgeItem in e.NewItems)
          {
            CreateNewEdge(node, edgeItem, incoming);
          }
          break;
        case NotifyCollectionChangedAction.Reset:
          // A Reset carries no item list, so the whole collection of this node and direction is
          // handled again.
          ResetEdges(node, incoming);
          break;
        case NotifyCollectionChangedAction.Move:
          break;
        default:
          throw new InvalidOperationException("Unexpected change type: " + e.Action);
      }
    }

    private void RemoveNodeTree(object businessObject)
    {
      // An item still listed in Nodes is kept, because it exists in its own right and not only as
      // an edge endpoint.
      if (Nodes.Contains(businessObject))
      {
        return;
      }

      // Works in rounds: each candidate is examined by IsTreeByAdjacentEdgesOrTree, the nodes it
      // collects are removed, and the neighbours it reports become new candidates. The loop ends
      // when no candidate is left.
      HashSet<INode> leafNodes = new HashSet<INode>();
      HashSet<INode> nodes = new HashSet<INode>
      {
        GetNode(businessObject),
      };
      while (nodes.Count > 0)
      {
        INode node = nodes.First();
        leafNodes.Clear();
        // parents is fresh per candidate; a candidate whose examination returns false is dropped
        // without removing anything.
        HashSet<INode> parents = new HashSet<INode>();

        if (IsTreeByAdjacentEdgesOrTree(node, leafNodes, parents))
        {
          foreach (INode leafNode in leafNodes)
          {
            RemoveNode(GetBusinessObject(leafNode));
          }

          nodes.UnionWith(parents);
        }

        nodes.Remove(node);
      }
    }

    /// <summary>
    /// Collects the nodes that can be removed together with the given node, i.e. the nodes that are reached
    /// through adjacent edges whose references point solely to the reached node.
    /// Nodes that are reached through edges with other references are collected as candidates to examine again.
    /// </summary>
    /// <param name="startNode">The node to traverse from.</param>
    /// <param name="leafs">Nodes whose business objects need to be removed.</param>
    /// <param name="changedParents">All candidates that need to be examined again.</param>
    /// <returns><c>false</c> if the given node is not in the graph or a reached business object is part of <see cref="Nodes"/>.</returns>
    private bool IsTreeByAdjacentEdgesOrTree(
      INode startNode,
      ISet<INode> leafs,
      ISet<INode> changedParents)
    {
      // A node already gone from the graph returns false, so stale candidates from earlier rounds
      // are skipped.
      if (!Graph.Contains(startNode))
      {
        return false;
      }
      Stack<INode> stack = new Stack<INode>();
      stack.Push(startNode);
      while (stack.Count > 0)
      {
        INode node = stack.Pop();
        object businessObject = GetBusinessObject(node);
        // leafs doubles as the visited set; nodes without a business object are not collected.
        if (leafs.Contains(node) || businessObject == null)
        {
          continue;
        }
        leafs.Add(node);
        // A node collected in this round is no longer a candidate for a later round.
        if (changedParents.Contains(node))
        {
          changedParents.Remove(node);
        }

        // A single listed node anywhere in the reached set aborts the whole collection. The caller
        // then ignores leafs, so every node reached from this candidate stays.
        if (Nodes.Contains(businessObject))
        {
          return false;
        }

        var adjacentEdges = Graph.EdgesAt(node, AdjacencyTypes.All);
        foreach (IEdge adjacentEdge in adjacentEdges)
        {
          // Edges without a counter are not followed.
          AdjacentNodesGraphSource.NodeGroupCounter edgeRefCounter = this.edgeRefCounters[adjacentEdge];
          if (edgeRefCounter != null)
          {
            // Picks the opposite endpoint of the edge, whichever side the current node sits on.
            INode target = (INode) (adjacentEdge.SourcePort.Owner == node ? adjacentEdge.TargetPort.Owner : adjacentEdge.SourcePort.Owner);
            // Neighbours whose business object the counter reports through ReferencesSolely are
            // traversed and removed in this round; other unvisited neighbours are queued for a
            // later round.
            if (edgeRefCounter.ReferencesSolely(GetBusinessObject(target)))
            {
              stack.Push(target);
            }
            else if (!leafs.Contains(target))
            {
              changedParents.Add(target);
            }
          }
        }
      }
      return true;
    }

    private void CreateNewEdge(INode node, object edgeItem, bool incoming)
    {
      // An edge item already mapped gets one more reference instead of a second edge. For example,
      // the same item in A's out-edges and B's in-edges yields one edge referenced by A and B.
      IEdge edge = GetEdge(edgeItem);
      if (edge != null)
      {
        edgeRefCounters[edge].AddReference(GetBusinessObject(node));
        return;
      }

      // Incoming edge items name their source and outgoing ones their target.
      BindingBase bindingBase = incoming ? sourceNodeBinding : targetNodeBinding;
      object edgeEndpoint = objectEvaluator.Get(edgeItem, bindingBase);
      INode other;
      // With an ID binding, the endpoint value is an ID that must match a registered node; an
      // unknown ID produces no edge, and no node is created for it.
      if (nodeIdBinding != null)
      {
        other = nodeIdDictionary[edgeEndpoint];
      }
      else
      {
        // Without an ID binding, an endpoint business object with no node yet gets one on the fly.
        // CreateNewNode also builds that node's own edges, which may already create this edge from
        // the other side, hence the second lookup.
        if (edgeEndpoint != null && nodeBusinessObjectDictionary[edgeEndpoint] == null)
        {
          CreateNewNode(edgeEndpoint);
          edge = GetEdge(edgeItem);
          if (edge != null)
          {
            edgeRefCounters[edge].AddReference(GetBusinessObject(node));
            return;
          }
        }
        other = nodeBusinessObjectDictionary[edgeEndpoint];
      }

      if (other != null)
      {
        // Incoming items run from the other node to this one, and outgoing items from this one to
        // the other.
        edge = incoming ? CustomCreateEdge(Graph, other, node, edgeItem) : CustomCreateEdge(Graph, node, other, edgeItem);
        edgeBusinessObjectDictionary[edgeItem] = edge;
        // The counter starts with this node's business object as its only reference.
        edgeRefCounters[edge] = new AdjacentNodesGraphSource.NodeGroupCounter(GetBusinessObject(node));
        object labelText = objectEvaluator.Get(edgeItem, edgeLabelBinding);
        // A label is added only when the label binding yields a non-null value.
        if (labelText != null)
        {
          CreateLabel(Graph, edge, labelText, EdgeDefaults.Labels.GetStyleInstance(edge), EdgeDefaults.Labels.GetLayoutParameterInstance(edge));
        }
      }
    }

    private void ResetEdges(INode node, bool incoming)
    {
      // Handles a Reset of one node's edge collection in three steps: drop the edges that only
      // this node referenced, prune orphaned neighbours, then rebuild from a fresh evaluation.
      object businessObject = GetBusinessObject(node);
      List<INode> adjacentNodes = new List<INode>();
      // Copied first because edges are removed from the graph during the loop.
      foreach (IEdge edge in new List<IEdge>(incoming ? Graph.InEdgesAt(node) : Graph.OutEdgesAt(node)))
      {
        AdjacentNodesGraphSource.NodeGroupCounter edgeRefCounter = edgeRefCounters[edge];
        // An edge goes when it has no counter, or when this node held a reference and it was the
        // last one; edges the other endpoint also lists survive.
        if (edgeRefCounter == null || edgeRefCounter.RemoveReference(businessObject) && edgeRefCounter.HasNoReferences())
        {
          adjacentNodes.Add((INode) (incoming ? edge.SourcePort.Owner : edge.TargetPort.Owner));
          RemoveEdge(edge);
          if (Graph.Contains(edge))
          {
            Graph.Remove(edge);
          }
        }
      }
      foreach (INode adjacentNode in adjacentNodes)
      {
        object adjacentItem = GetBusinessObject(adjacentNode);
        // Neighbours still listed in Nodes, already gone from the graph, or without a business
        // object are left alone.
        if (adjacentItem != null && Graph.Contains(adjacentNode) && !Nodes.Contains(adjacentItem))
        {
          RemoveNodeTree(adjacentItem);
        }
      }
      // The binding is evaluated again and the edges are rebuilt. The handler already attached to
      // the collection stays in use.
      BindingBase binding = incoming ? inEdgesBinding : outEdgesBinding;
      // Evaluated once here; no new observer or collection handler is attached.
      IEnumerable edgeItems = binding != null ? enumerableEvaluator.Get(businessObject, binding) : null;
      if (edgeItems != null)
      {
        foreach (object edgeItem in edgeItems)
        {
          CreateNewEdge(node, edgeItem, incoming);
        }
      }
    }

    private void RemoveEdgeItem(object edgeItem, bool incoming)
    {
      // Handles one edge item leaving a node's collection; items that never became an edge are
      // ignored.
      IEdge edge = GetEdge(edgeItem);
      if (edge == null)
      {
        return;
      }
      // owner is the node whose collection changed: the target for incoming items and the source
      // for outgoing ones.
      IPortOwner owner = incoming ? edge.TargetPort.Owner : edge.SourcePort.Owner;
      IPortOwner other = incoming ? edge.SourcePort.Owner : edge.TargetPort.Owner;
      AdjacentNodesGraphSource.NodeGroupCounter edgeRefCounter = edgeRefCounters[edge];
      // Nothing happens if that node held no reference on the edge.
      if (edgeRefCounter == null || !edgeRefCounter.RemoveReference(GetBusinessObject(owner)))
      {
        return;
      }
      object otherItem = GetBusinessObject(other);
      // The edge stays while another node still lists it.
      if (edgeRefCounter.HasNoReferences())
      {
        RemoveEdge(edge);
        if (Graph.Contains(edge))
        {
          Graph.Remove(edge);
        }
      }
      // The other endpoint is offered to RemoveNodeTree in either case; that call returns at once
      // if the item is in Nodes.
      RemoveNodeTree(otherItem);
    }

    private void RemoveGroupNode(object oldCollectionItem)
    {
      // Removes the group node if present, then drops its mapping.
      INode node = groupBusinessObjectDictionary[oldCollectionItem];
      if (Graph.Contains(node))
      {
        Graph.Remove(node);
      }
      groupBusinessObjectDictionary.RemoveValue(oldCollectionItem);
    }

    private void CreateNewNode(object item)
    {
      // Skipped for an item that already has a node, which also stops recursion when endpoints
      // reference each other. Example: A has an out-edge to B and B one back to A;
      // CreateNewNode(A) maps A, resolving the edge creates B, and B's edge back finds A already
      // mapped.
      if (nodeBusinessObjectDictionary[item] != null)
      {
        return;
      }
      CreateNode(item);
      CreateEdges(item, true);
      CreateEdges(item, false);
    }

    private INode CreateNode(object businessObject)
    {
      // The group is looked up among group nodes already created, which is why UpdateLayout adds
      // groups before nodes.
      object parentBusinessObject = objectEvaluator.Get(businessObject, groupBinding);
      INode parentGroupNode = groupBusinessObjectDictionary[parentBusinessObject];

      PointD location = GetLocationFromSource(businessObject);

      INode node = CustomAddNode(Graph, parentGroupNode, Graph.NodeDefaults.GetStyleInstance(),
        location, businessObject);
      nodeBusinessObjectDictionary[businessObject] = node;
      if (nodeIdBinding != null)
      {
        // The ID comes from evaluating NodeIdBinding on the business object and is the key later
        // matched against edge endpoint values.
        this.nodeIdDictionary[objectEvaluator.Get(businessObject, nodeIdBinding)] = node;
      }
      return node;
    }

    private void CreateEdges(object businessObject, bool incoming)
    {
      // The direction picks the binding; without a binding for a direction, no edges of that
      // direction are created.
      BindingBase binding = incoming ? inEdgesBinding : outEdgesBinding;
      if (binding != null)
      {
        AddEdges(businessObject, GetEdgeItems(businessObject, binding, incoming), incoming);
      }
    }

    private IEnumerable GetEdgeItems(object businessObject, BindingBase binding, bool incoming)
    {
      // With dynamic updates, an observer watches the binding so that replacing the whole
      // collection object, not just its contents, reaches OnEdgeItemsReplaced; otherwise the
      // binding is evaluated once.
      if (DynamicUpdates)
      {
        BindingObserver<IEnumerable> observer = new BindingObserver<IEnumerable>(businessObject, binding);
        observer.AddValueChangedHandler((sender, e) => OnEdgeItemsReplaced(businessObject, incoming, e));
        return observer.Value;
      }
      return enumerableEvaluator.Get(businessObject, binding);
    }

    private void OnEdgeItemsReplaced(object businessObject, bool incoming, BindingValueChangedEventArgs<IEnumerable> e)
    {
      if (!dynamicUpdates)
      {
        return;
      }
      // Edges of every item in the old collection are released first; AddEdges then creates edges
      // for the new collection and attaches its change handler.
      IEnumerable oldItems = e.GetOldValue();
      if (oldItems != null)
      {
        foreach (object edgeItem in oldItems)
        {
          RemoveEdgeItem(edgeItem, incoming);
        }
      }
      AddEdges(businessObject, e.GetNewValue(), incoming);
    }

    private PointD GetLocationFromSource(object businessObject)
    {
      // A missing binding or a non-double value gives 0. Example: X yields 12.5 and Y yields a
      // boxed int 7, giving (12.5, 0), since a boxed int is not a double.
      double xn = 0;
      double yn = 0;
      if (locationXBinding != null)
      {
        object xob = objectEvaluator.Get(businessObject, locationXBinding);
        if (xob is double)
        {
          xn = (double)xob;
        }
      }
      if (locationYBinding != null)
      {
        object yob = objectEvaluator.Get(businessObject, locationYBinding);
        if (yob is double)
        {
          yn = (double)yob;
        }
      }

      return new PointD(xn, yn);
    }

    private void RemoveNode(object oldCollectionItem)
    {
      // The map entries of every adjacent edge are cleared before the node leaves the graph; the
      // node's own mapping is dropped even if it was no longer in the graph.
      INode node = nodeBusinessObjectDictionary[oldCollectionItem];
      if (Graph.Contains(node))
      {
        foreach (IEdge edge in Graph.EdgesAt(node, AdjacencyTypes.All))
        {
          RemoveEdge(edge);
        }
        Graph.Remove(node);
      }
      nodeBusinessObjectDictionary.RemoveValue(oldCollectionItem);
    }

    private void AddGroupNode(object businessObject)
    {
      // Duplicate group items are skipped.
      if (groupBusinessObjectDictionary[businessObject] != null)
      {
        return;
      }
      object parentBusinessObject = this.objectEvaluator.Get(businessObject, parentGroupBinding);
      // A parent is found only if it was added earlier, so during a rebuild a parent must precede
      // its children in Groups.
      INode parentGroupNode = groupBusinessObjectDictionary[parentBusinessObject];
      INode node = CustomAddGroupNode(Graph, parentGroupNode, CreateGroupNodeStyle(), businessObject);
      groupBusinessObjectDictionary[businessObject] = node;
    }

    /// <summary>
    /// Typed wrapper around <c><see cref="DependencyObject">DependencyObject</see>.<see cref="DependencyObject.GetValue">GetValue</see>[<see cref="GraphProperty"/>]</c>.
    /// </summary>
    [NotNull]
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public IGraph Graph
    {
      get { return (IGraph)GetValue(GraphProperty); }
      internal set { SetValue(GraphPropertyKey, value); }
    }

    internal void NodesSourcePropertyChanged(
      IEnumerable oldEnumerable,
      IEnumerable newItemsOrNull)
    {
      // A null source becomes an empty array so Nodes stays non-null; the Nodes setter moves the
      // handler and rebuilds.
      Nodes = ToCollectionView(newItemsOrNull ?? new object[0]);
    }

    internal void GroupsSourcePropertyChanged(
      IEnumerable oldEnumerable,
      IEnumerable newItemsOrNull)
    {
      Groups = ToCollectionView(newItemsOrNull ?? new object[0]);
    }

    /// <summary>
    /// Returns a collection view on the given collection.
    /// </summary>
    [NotNull]
    protected virtual CollectionView ToCollectionView([NotNull] IEnumerable enumerable)
    {
      // Also used for edge collections in AddEdges, so an override affects both.
      return new CollectionView(enumerable);
    }

    /// <summary>
    /// Rebuilds the graph from the bound data.
    /// </summary>
    private void UpdateLayout()
    {
      // Skips calls made before the constructor finishes.
      if (!initializationComplete)
        return;
      if (inInitialization)
      {
        // Deferred until EndInit.
        updatePending = true;
        return;
      }

      // The graph and every map are emptied together so no mapping points at an item of the
      // cleared graph.
      Graph.Clear();
      // edgeRefCounters is cleared too, since its entries belong to the edges of the cleared graph.
      edgeRefCounters.Clear();
      nodeBusinessObjectDictionary.Clear();
      nodeIdDictionary.Clear();
      edgeBusinessObjectDictionary.Clear();
      groupBusinessObjectDictionary.Clear();
      // Order matters: groups first so nodes find their group, then every listed node so that each
      // item and ID can be resolved as an endpoint, and edges last. The node loop uses CreateNode
      // so edges are not built twice.
      foreach (object groupNodeItem in Groups)
      {
        AddGroupNode(groupNodeItem);
      }
      foreach (object item in Nodes)
      {
        CreateNode(item);
      }
      foreach (object node in Nodes)
      {
        CreateEdges(node, true);
        CreateEdges(node, false);
      }
    }

    [NotNull]
    protected virtual INodeStyle CreateNodeStyle()
    {
      // Returns the shared cached adapter rather than a new style instance.
      return ((ITreeGraphSource) this).GetNodeStyle();
    }

    INodeStyle ITreeGraphSource.CreateNodeStyle()
    {
      return CreateNodeStyle();
    }

    INodeStyle ITreeGraphSource.GetNodeStyle()
    {
      // Created on first call with the current NodeControlStyle and reused afterwards; the change
      // callback keeps it current.
      if (nodeStyle == null)
      {
        GraphSource.NodeStyleAdapter adapter = new GraphSource.NodeStyleAdapter();
        adapter.SetStyle(NodeControlStyle);
        nodeStyle = adapter;
      }
      return nodeStyle;
    }

    [NotNull]
    protected virtual INodeStyle CreateGroupNodeStyle()
    {
      return ((ITreeGraphSource) this).GetGroupNodeStyle();
    }

    INodeStyle ITreeGraphSource.CreateGroupNodeStyle()
    {
      return CreateGroupNodeStyle();
    }

    INodeStyle ITreeGraphSource.GetGroupNodeStyle()
    {
      // Same lazy caching for the group node adapter, seeded with GroupNodeControlStyle.
      if (groupNodeStyle == null)
      {
        GraphSource.NodeStyleAdapter adapter = new GraphSource.NodeStyleAdapter();
        adapter.SetStyle(GroupNodeControlStyle);
        groupNodeStyle = adapter;
      }
      return groupNodeStyle;
    }

    [NotNull]
    protected virtual ILabelStyle CreateEdgeLabelStyle()
    {
      return ((ITreeGraphSource) this).GetEdgeLabelStyle();
    }

    ILabelStyle ITreeGraphSource.CreateEdgeLabelStyle()
    {
      return CreateEdgeLabelStyle();
    }

    ILabelStyle ITreeGraphSource.GetEdgeLabelStyle()
    {
      // Same lazy caching for the edge label adapter, seeded with EdgeLabelControlStyle.
      if (edgeLabelStyle == null)
      {
        GraphSource.LabelStyleAdapter adapter = new GraphSource.LabelStyleAdapter();
        adapter.SetStyle(EdgeLabelControlStyle);
        edgeLabelStyle = adapter;
      }
      return edgeLabelStyle;
    }

    protected virtual SizeD MeasureNodeUIElement([NotNull] INode node)
    {
      // A node using a style adapter gets the adapter's preferred size; any other style falls back
      // to the default node size.
      return node.Style is GraphSource.NodeStyleAdapter ? ((GraphSource.NodeStyleAdapter)node.Style).GetPreferredSize(null, node) : Graph.NodeDefaults.Size;
    }

    [NotNull]
    protected virtual INode CustomAddNode([NotNull] IGraph graph, [CanBeNull] INode parent, [NotNull] INodeStyle style, PointD location, [NotNull] object businessObject)
    {
      // Created with a 50 by 50 placeholder at the location and then resized to the measured size,
      // keeping the top-left. Location (10, 20) with a measured 80 by 30 gives (10, 20, 80, 30).
      // Measuring needs the node to exist, hence the two steps.
      INode node = graph.CreateNode(parent, new RectD(location.X, location.Y, 50, 50), style, businessObject);
      SizeD preferredSize = MeasureNodeUIElement(node);
      graph.SetNodeLayout(node, new RectD(node.Layout.GetTopLeft(), preferredSize));
      return node;
    }

    [NotNull]
    protected virtual INode CustomAddGroupNode([NotNull] IGraph graph, [CanBeNull] INode parent, [NotNull] INodeStyle style, [NotNull] object businessObject)
    {
      // Group nodes start at the origin with a 50 by 50 box.
      return graph.CreateGroupNode(parent, new RectD(0, 0, 50, 50), style, businessObject);
    }

    [NotNull]
    protected virtual IEdge CustomCreateEdge(
      [NotNull] IGraph graph,
      [NotNull] INode source,
      [NotNull] INode target,
      [NotNull] object o)
    {
      // The edge item becomes the tag, which is how GetBusinessObject and RemoveEdge find it
      // again.
      return graph.CreateEdge(source, target, graph.EdgeDefaults.GetStyleInstance(), o);
    }

    private void RemoveEdge(IEdge edge)
    {
      // Clears only the maps; callers remove the edge from the graph themselves.
      edgeBusinessObjectDictionary.RemoveValue(GetBusinessObject(edge));
      edgeRefCounters.RemoveValue(edge);
    }

    protected virtual void CreateLabel([NotNull] IGraph graph, [NotNull] IEdge edge, [NotNull] object labels, [NotNull] ILabelStyle style,
                                        [NotNull] ILabelModelParameter layoutParameter)
    {
      // The preferred size uses the text, the layout parameter, the style and the raw label data,
      // which also becomes the label's tag.
      var text = TextFrom(labels);
      graph.AddLabel(edge, text, layoutParameter, style,
        graph.CalculateLabelPreferredSize(edge, text, layoutParameter, style, labels), labels);
    }

    private static string TextFrom(object o)
    {
      // Strings pass through, an XmlText gives its Value, and anything else its ToString; a label
      // value of 42 gives "42".
      var ostring = o as string;
      if (ostring != null)
      {
        return ostring;
      }
      var node = o as XmlText;
      if (node != null)
      {
        return node.Value;
      }
      return o.ToString();
    }

    [CanBeNull]
    public object GetBusinessObject([NotNull] IModelItem item)
    {
      // For items created here, the tag is the business object of the node or group node, or the
      // edge item of the edge.
      return item.Tag;
    }

    [CanBeNull]
    public INode GetNode([CanBeNull] object businessObject)
    {
      return nodeBusinessObjectDictionary[businessObject];
    }

    [CanBeNull]
    public INode GetGroupNode([CanBeNull] object businessObject)
    {
      return groupBusinessObjectDictionary[businessObject];
    }

    [CanBeNull]
    public IEdge GetEdge([CanBeNull] object businessObject)
    {
      return edgeBusinessObjectDictionary[businessObject];
    }

    [NotNull]
    public IValueConverter NodeConverter
    {
      // NodeConverter maps business objects to nodes, EdgeConverter maps them to edges, and
      // BusinessObjectConverter maps graph items back to business objects.
      get { return itemIdToNodeBindingShutter; }
    }

    [NotNull]
    public IValueConverter EdgeConverter
    {
      get { return itemIdFromNodeBindingShutter; }
    }

    [NotNull]
    public IValueConverter BusinessObjectConverter
    {
      get { return edgeToItemBindingShutter; }
    }

    public void BeginInit()
    {
      this.inInitialization = true;
      // Clears a stale pending flag so EndInit rebuilds only for requests made during this
      // initialization.
      this.updatePending = false;
    }

    public void EndInit()
    {
      // The flag must drop before UpdateLayout, which would otherwise just defer again.
      inInitialization = false;
      if (updatePending)
      {
        UpdateLayout();
        updatePending = false;
      }
    }

    /// <summary>
    /// Converts business objects to their nodes and nodes back to their business objects.
    /// </summary>
    [ValueConversion(typeof(object), typeof(INode))]
    private sealed class ItemIdToNodeBindingShutter : IValueConverter
    {
      private readonly AdjacentEdgesGraphSource parent;

      internal ItemIdToNodeBindingShutter(AdjacentEdgesGraphSource parent)
      {
        this.parent = parent;
      }

      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        // Looks up the node through the source's business-object map.
        return parent.GetNode(value);
      }

      public object ConvertBack(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
      {
        IModelItem item = value as IModelItem;
        // A tag matching the target type is returned. Tag "a" with target object gives "a", and
        // with target int gives UnsetValue. A null tag gives null for string and UnsetValue for
        // int, since null cannot be a value type.
        if (item != null && (item.Tag != null ? targetType.IsInstanceOfType(item.Tag) : !targetType.IsValueType))
        {
          return item.Tag;
        }
        return DependencyProperty.UnsetValue;
      }
    }

    [ValueConversion(typeof(object), typeof(IEdge))]
    private sealed class ItemIdFromNodeBindingShutter : IValueConverter
    {
      private readonly AdjacentEdgesGraphSource parent;

      internal ItemIdFromNodeBindingShutter(AdjacentEdgesGraphSource parent)
      {
        this.parent = parent;
      }

      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        // Looks up the edge through the source's edge item map; ConvertBack applies the same tag
        // rule as the node converter.
        return parent.GetEdge(value);
      }


      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        IModelItem item = value as IModelItem;
        if (item != null && (item.Tag != null ? targetType.IsInstanceOfType(item.Tag) : !targetType.IsValueType))
        {
          return item.Tag;
        }
        return DependencyProperty.UnsetValue;
      }
    }

    [ValueConversion(typeof(IModelItem), typeof(object))]
    private sealed class EdgeToItemBindingShutter : IValueConverter
    {
      private readonly AdjacentEdgesGraphSource parent;

      internal EdgeToItemBindingShutter(AdjacentEdgesGraphSource parent)
      {
        this.parent = parent;
      }

      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        // Non-model values give UnsetValue, so the binding treats the conversion as having no
        // value.
        return value is IModelItem ? parent.GetBusinessObject((IModelItem)value) : DependencyProperty.UnsetValue;
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        // One-way only; converting back throws.
        throw new System.NotSupportedException();
      }
    }
  }
}
