using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using zaldaNia.Controls.GraphControl;
using zaldaNia.Geometry;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.Styles;
using zaldaNia.Utils;

namespace zaldaNia.Graph.DataBinding
{
  /// <summary>
  /// Populates the visual structure of the <see cref="TreeSource.Graph"/> from a given list of data objects, i.e. the <see cref="TreeSource.Nodes"/>
  /// and the <see cref="TreeSource.NodesSource"/> respectively.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  public class TreeSource : DependencyObject, ISupportInitialize, IHierarchicSourceConfiguration
  {
    /// <summary>
    /// Identifies the <see cref="NodesSource"/> dependency property.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty NodesSourceProperty =
      DependencyProperty.Register("NodesSource", typeof (IEnumerable), typeof (TreeSource),
        new PropertyMetadata(null, OnDataBindingChanged));

    /// <summary>
    /// Stays true until the constructor finishes, so the property setters and style callbacks that
    /// run while the instance is being built do not rebuild the graph. Once the constructor returns
    /// it is never true again.
    /// </summary>
    private readonly bool isConfiguring = true;
    private bool queueUpdate;
    private bool isDirty;
    private INodeStyle nodeVisualTemplate;
    private ILabelStyle edgeLabelVisualTemplate;
    private CollectionView collectionView;
    private bool dynamicUpdates;
    private BindingBase nodeLabelBinding;
    private BindingBase childBinding;
    private BindingBase locationXBinding;
    private BindingBase locationYBinding;
    private DictionaryMapper<object, INode> objectMap = new DictionaryMapper<object, INode>();

    private readonly GraphSource.BindingMap<object> tags = new GraphSource.BindingMap<object>();
    private readonly IValueConverter _detailsConverter;
    private readonly IValueConverter _masterConverter;
    private IEqualityComparer<object> nodesSourceComparer;

    /// <summary>
    /// Creates a new <see cref="TreeSource"/> instance.
    /// </summary>
    public TreeSource()
    {
      // The node and edge defaults point back at this source, so styles that are later set through
      // its properties reach every node and edge created from the defaults.
      var graph = new DefaultGraph();
      graph.NodeDefaults = new GraphSource.SourceNodeDefaults(this);
      var edgeDefaults = new GraphSource.SourceEdgeDefaults(this);
      edgeDefaults.Labels = new EdgeLabelDefaults(this);
      graph.EdgeDefaults = edgeDefaults;
      Graph = graph;
      // Assigning an empty view here means Nodes is never null once construction ends. The
      // UpdateGraph it triggers is skipped because isConfiguring is still true.
      Nodes = new CollectionView(EmptyArray<object>.Instance);
      _masterConverter = new MasterValueConverter(this);
      _detailsConverter = new DetailsValueConverter(this);

      isConfiguring = false;
    }

    /// <summary>
    /// Gets or sets whether all changes to the <see cref="Nodes" /> collection should be synchronized with the underlying graph.
    /// </summary>
    /// <remarks>
    /// This is disabled by default.
    /// <para>
    /// if <see cref="Nodes"/> is a source collection, e.g. an <see cref="System.Collections.ObjectModel.ObservableCollection{T}"/>, then
    /// this feature allows adding, changing and removing nodes in the collection even after the initial building of the graph.
    /// </para>
    /// </remarks>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [DefaultValue(false)]
    public bool DynamicUpdates
    {
      get { return dynamicUpdates; }
      set
      {
        if (dynamicUpdates != value)
        {
          dynamicUpdates = value;
          // collectionView is null only while the constructor runs. Outside that window, switching
          // the flag attaches or detaches the collection listener and then rebuilds the whole
          // graph.
          if(collectionView != null)
          {
          if (dynamicUpdates)
          {
            ((INotifyCollectionChanged) collectionView).CollectionChanged += ViewCollectionChanged;
          }
          else
          {
            ((INotifyCollectionChanged) collectionView).CollectionChanged -= ViewCollectionChanged;
          }
          }
          UpdateGraph();
        }
      }
    }

    private static void OnDataBindingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var demo = (TreeSource) sender;
      demo.OnDataBindingChanged((IEnumerable) e.OldValue, (IEnumerable) e.NewValue);
    }

    internal void OnDataBindingChanged(IEnumerable oldValue, IEnumerable newValue)
    {
      // A null source is turned into an empty view so that Nodes always refers to a view and the
      // graph is cleared rather than left stale.
      Nodes = newValue != null ? CreateCollectionView(newValue) : CreateCollectionView(EmptyArray<object>.Instance);
    }

    /// <summary>
    /// Gets the collection view for the data item objects of the nodes, i.e. the <see cref="ITagOwner.Tag"/>s.
    /// </summary>
    /// <remarks>
    /// Note that it is not always the exact instance that was assigned via <see cref="NodesSource"/> but might be a wrapper around it.
    /// </remarks>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public CollectionView Nodes
    {
      get { return collectionView; }
      internal set
      {
        // The listener is removed from the old view before the view is swapped, so changes to a
        // collection that is no longer shown cannot reach the graph.
        if (collectionView != null)
        {
          ((INotifyCollectionChanged) collectionView).CollectionChanged -= ViewCollectionChanged;
        }
        collectionView = value;
        if (DynamicUpdates)
        {
          ((INotifyCollectionChanged) collectionView).CollectionChanged += ViewCollectionChanged;
        }
        UpdateGraph();
      }
    }

    /// <summary>
    /// Handles changes on the source collection, <see cref="Nodes"/>.
    /// </summary>
    /// <remarks>
    /// This method is only relevant, if the <see cref="Nodes"/> refer to an observable collection.
    /// </remarks>
    private void ViewCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Acts as a guard in case an event arrives after DynamicUpdates was switched off.
      if (!dynamicUpdates) return;

      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          foreach (var newItem in e.NewItems)
          {
            CreateNode(newItem);
          }
          break;
        case NotifyCollectionChangedAction.Remove:
          foreach (var oldItem in e.OldItems)
          {
            RemoveObject(oldItem);
          }
          break;
        case NotifyCollectionChangedAction.Replace:
          foreach (var oldItem in e.OldItems)
          {
            RemoveObject(oldItem);
          }
          foreach (var newItem in e.NewItems)
          {
            CreateNode(newItem);
          }
          break;
        case NotifyCollectionChangedAction.Reset:
          UpdateGraph();
          break;
        // The graph keeps no item order, so a move within the collection needs no graph change.
        case NotifyCollectionChangedAction.Move:
          break;
        default:
          throw new InvalidOperationException("Unexpected change type: " + e.Action);
      }
    }

    /// <summary>
    /// Removes the node of a top-level item. Its successors are removed too, but only when they are
    /// not themselves items of NodesSource. This step reads the node from the map, so the item must
    /// still be mapped.
    /// </summary>
    private void RemoveObject(object businessObject)
    {
      INode node = objectMap[businessObject];
      if (Graph.Contains(node))
      {
        DisconnectEdgesOfNodesNotReferencedInNodesSource(node);
        Graph.Remove(node);
      }

      objectMap.RemoveValue(businessObject);
    }

    private void DisconnectEdgesOfNodesNotReferencedInNodesSource(INode node)
    {
      if (childBinding != null)
      {
        // The successors are copied first because removing nodes changes the graph while the loop
        // is still running.
        List<INode> successorList = new List<INode>(Graph.Successors(node));
        foreach (INode successor in successorList)
        {
          // object, which was represented by the successor node
          object representeeObject = GetTag(successor);
          // check whether this representee object still exists (if yes, the edge should not be removed)
          if (!Contains(NodesSource, representeeObject))
          {
            RemoveObject(representeeObject);
          }
        }
      }
    }

    /// <summary>
    /// Unlike DisconnectEdgesOfNodesNotReferencedInNodesSource, this removes every descendant,
    /// whether or not it also appears in NodesSource.
    /// </summary>
    private void RemoveSubtree(INode node)
    {
      if (childBinding != null)
      {
        List<INode> successorList = new List<INode>(Graph.Successors(node));
        foreach (INode successor in successorList)
        {
          // object, which was represented by the successor node
          object representeeObject = GetTag(successor);
          RemoveObjectFromList(representeeObject);
        }
      }
    }

    private void RemoveObjectFromList(object businessObject)
    {
      INode node = objectMap[businessObject];
      if (Graph.Contains(node))
      {
        // Descendants are removed before the node itself, while its outgoing edges still exist to
        // find them.
        RemoveSubtree(node);
        Graph.Remove(node);
      }

      objectMap.RemoveValue(businessObject);
    }

    /// <summary>
    /// An IList is checked with its own Contains. Any other sequence is scanned with object.Equals.
    /// Both paths ignore NodeSourceComparer. The enumerable must not be null.
    /// </summary>
    private static bool Contains([NotNull] IEnumerable enumerable, object obj)
    {
      if (enumerable is IList)
      {
        return ((IList) enumerable).Contains(obj);
      }
      foreach (object item in enumerable)
      {
        if (Equals(item, obj))
        {
          return true;
        }
      }
      return false;
    }

    private void CreateNode(object businessObject)
    {
      // An item that is already mapped is skipped, so adding the same item twice leaves a single
      // node.
      if (objectMap[businessObject] == null)
      {
        INode parent = null;
        PointD point = GetLocation(businessObject);

        var newNode = CreateNode(Graph, parent, Graph.NodeDefaults.GetStyleInstance(), point, businessObject);
        objectMap[businessObject] = newNode;

        CreateNeighbors(businessObject, newNode);
      }
    }

    /// <summary>
    /// Only a value that is already a boxed double is used. Any other value, including null, leaves
    /// that coordinate at 0. For example, an X value of 12 given as an int places the node at (0,
    /// y).
    /// </summary>
    private PointD GetLocation(object businessObject)
    {
      var x = 0d;
      var y = 0d;
      if (locationXBinding != null) 
      {
        object locationXValue = tags.GetValue(businessObject, locationXBinding);
        if (locationXValue is double) 
        {
          x = (double)locationXValue;
        }
      }
      if (locationYBinding != null) 
      {
        object locationYValue = tags.GetValue(businessObject, locationYBinding);
        if (locationYValue is double) 
        {
          y = (double)locationYValue;
        }
      }
      return new PointD(x, y);
    }

    /// <summary>
    /// Gets the converter that converts a business object to the <see cref="INode" /> instance that represents it
    /// and vice versa.
    /// </summary>
    /// <remarks>
    /// It can be used during custom data binding on the node label to its corresponding business object.
    /// </remarks>
    public IValueConverter MasterConverter {
      get { return _masterConverter; }
    }

    /// <summary>
    /// Gets the converter that works like the <see cref="MasterConverter" /> in the opposite direction.
    /// </summary>
    /// <seealso cref="MasterConverter" />
    public IValueConverter DetailsConverter {
      get { return _detailsConverter; }
    }

    /// <summary>
    /// Creates a <see cref="CollectionView"/> that can be used to build the graph.
    /// </summary>
    /// <param name="enumerable">The source for this view.</param>
    /// <returns>A wrapper around the source enumerable that has a clearly defined implementation on how to track modifications.
    /// </returns>
    protected virtual CollectionView CreateCollectionView(IEnumerable enumerable)
    {
      return new CollectionView(enumerable);
    }

    /// <summary>
    /// Gets or sets the source of nodes to visualize.
    /// </summary>
    /// <seealso cref="Nodes"/>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public IEnumerable NodesSource
    {
      get { return (IEnumerable) GetValue(NodesSourceProperty); }
      set { SetValue(NodesSourceProperty, value); }
    }

    /// <summary>
    /// Gets or sets the comparer to use for the underlying comparison of the objects in <see cref="NodesSource" />.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public IEqualityComparer<object> NodeSourceComparer
    {
      get { return nodesSourceComparer; }
      set
      {
        // The map is rebuilt with the new comparer and the graph is rebuilt from scratch, because
        // the existing keys were stored under the old notion of equality. Setting a comparer that
        // is equal to the current one does nothing.
        if (value != null && !value.Equals(nodesSourceComparer))
        {
          nodesSourceComparer = value;
          // Setting null goes back to the default equality of the dictionary.
          objectMap = new DictionaryMapper<object, INode>(new Dictionary<object, INode>(value));
          UpdateGraph();
        }
        else if (value == null && nodesSourceComparer != null)
        {
          nodesSourceComparer = null;
          objectMap = new DictionaryMapper<object, INode>();
          UpdateGraph();
        }
      }
    }

    /// <summary>
    /// Identifies the <see cref="NodeControlStyle"/> dependency property.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty NodeControlStyleProperty =
      DependencyProperty.Register("NodeControlStyle", typeof (Style), typeof (TreeSource),
        new PropertyMetadata(null, OnNodeControlStyleChanged));

    private static void OnNodeControlStyleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var demo = (TreeSource) sender;
      // The new style is applied only while the node style is the default visual template. A style
      // returned by an override of GetNodeStyle is left alone.
      var visualTemplate = demo.GetNodeStyle() as GraphSource.NodeVisualTemplate;
      if (visualTemplate != null)
      {
        visualTemplate.Style = (Style) e.NewValue;
        demo.Graph.NodeDefaults.Style = visualTemplate;
      }
      if (demo.Graph != null) {
        demo.Graph.InvalidateDisplays();
      }
    }

    /// <summary>
    /// Gets or sets the default <see cref="Style"/> for the node visual.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Style NodeControlStyle
    {
      get { return (Style) GetValue(NodeControlStyleProperty); }
      set { SetValue(NodeControlStyleProperty, value); }
    }

    /// <summary>
    /// Identifies the <see cref="EdgeLabelControlStyle"/> dependency property.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty EdgeLabelControlStyleProperty =

      DependencyProperty.Register("EdgeLabelControlStyle", typeof (Style), typeof (TreeSource),
        new PropertyMetadata(null, OnEdgeLabelControlStyleChanged));

    private static void OnEdgeLabelControlStyleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var demo = (TreeSource) sender;
      var visualTemplate = demo.GetEdgeLabelStyle() as GraphSource.LabelVisualTemplate;
      if (visualTemplate != null)
      {
        visualTemplate.Style = (Style) e.NewValue;
      }
      if (demo.Graph != null) {
        demo.Graph.InvalidateDisplays();
      }
    }

    /// <summary>
    /// Gets or sets the default <see cref="Style"/> for the edge label visuals.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Style EdgeLabelControlStyle
    {
      get { return (Style) GetValue(EdgeLabelControlStyleProperty); }
      set { SetValue(EdgeLabelControlStyleProperty, value); }
    }

    /// <summary>
    /// Identifies the <see cref="EdgeLabelModelParameter"/> dependency property.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty EdgeLabelModelParameterProperty =
      DependencyProperty.Register("EdgeLabelModelParameter", typeof (ILabelModelParameter), typeof (TreeSource),
        new PropertyMetadata(null, OnEdgeLabelModelParameterChanged));

    private static void OnEdgeLabelModelParameterChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var demo = (TreeSource) sender;
      var graph = demo.Graph;
      if (graph == null) return;
      // A null parameter falls back to the parameter from the edge label defaults. Only labels
      // owned by edges are updated.
      var parameter = e.NewValue as ILabelModelParameter ?? graph.EdgeDefaults.Labels.LayoutParameter;
      foreach (var label in graph.Labels)
      {
        if (label.Owner is IEdge)
        {
          graph.SetLabelLayoutParameter(label, parameter);
        }
      }
    }

    /// <summary>
    /// Gets or sets the default <see cref="ILabelModelParameter"/> for edge labels.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public ILabelModelParameter EdgeLabelModelParameter
    {
      get { return (ILabelModelParameter) GetValue(EdgeLabelModelParameterProperty); }
      set { SetValue(EdgeLabelModelParameterProperty, value); }
    }

    /// <summary>
    /// Identifies the <see cref="EdgeStyle"/> dependency property.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty EdgeStyleProperty =
      DependencyProperty.Register("EdgeStyle", typeof (IEdgeStyle), typeof (TreeSource),
        new PropertyMetadata(null, OnEdgeStyleChanged));

    private static void OnEdgeStyleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var demo = (TreeSource) sender;
      var graph = demo.Graph;
      // Existing edges are restyled only after construction. A null style falls back to the edge
      // defaults.
      if (graph == null || demo.isConfiguring) return;
      var style = e.NewValue as IEdgeStyle ?? graph.EdgeDefaults.Style;
      foreach (var edge in graph.Edges)
      {
        graph.SetStyle(edge, style);
      }
    }

    /// <summary>
    /// Gets or sets the default <see cref="IEdgeStyle"/> for edge visuals.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public IEdgeStyle EdgeStyle
    {
      get { return (IEdgeStyle) GetValue(EdgeStyleProperty); }
      set { SetValue(EdgeStyleProperty, value); }
    }

    /// <summary>
    /// Gets or sets the default binding for the label visuals of the edges.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public BindingBase EdgeLabelBinding
    {
      // The label text comes from the item of the edge's target (child) node, evaluated with this
      // binding.
      get { return nodeLabelBinding; }
      set
      {
        if (nodeLabelBinding != value)
        {
          nodeLabelBinding = value;
          // update the current labels 
          foreach (var edge in Graph.Edges)
          {
            // Only the first label of each edge is replaced. A label is then created again through
            // the current binding.
            if (edge.Labels.Count > 0)
            {
              Graph.Remove(edge.Labels[0]);
            }
            // add a new label to all existing edges
            CreateEdgeLabels(Graph, edge.GetTargetNode(), edge);
          }
        }
      }
    }

    /// <summary>
    /// Gets the properties for all nodes in the graph.
    /// </summary>
    public INodeDefaults NodeDefaults
    {
      get { return Graph.NodeDefaults; }
    }

    /// <summary>
    /// Gets the properties for all edges in the graph.
    /// </summary>
    public IEdgeDefaults EdgeDefaults
    {
      get { return Graph.EdgeDefaults; }
    }

    /// <summary>
    /// Gets or sets the default binding for the children of the nodes.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public BindingBase ChildBinding
    {
      get { return childBinding; }
      set
      {
        if (childBinding != value)
        {
          childBinding = value;
          UpdateGraph();
        }
      }
    }

    /// <summary>
    /// Gets or sets the default binding for the X location of the nodes.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public BindingBase LocationXBinding
    {
      get { return locationXBinding; }
      set
      {
        locationXBinding = value;
        UpdateGraph();
      }
    }

    /// <summary>
    /// Gets or sets the default binding for the Y location of the nodes.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public BindingBase LocationYBinding
    {
      get { return locationYBinding; }
      set
      {
        locationYBinding = value;
        UpdateGraph();
      }
    }
    /// <summary>
    /// Identifies the <see cref="Graph"/> dependency property.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty GraphProperty;

    /// <summary>
    /// Only the key can set Graph, and the key is internal, so code outside this assembly can only
    /// read the graph.
    /// </summary>
    internal static readonly DependencyPropertyKey GraphPropertyKey;

    /// <summary>
    /// Gets the graph instance to populate.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public IGraph Graph
    {
      get { return (IGraph) GetValue(GraphProperty); }
      internal set { SetValue(GraphPropertyKey, value); }
    }

    /// <summary>
    /// Occurs when the <see cref="Graph"/> has been built.
    /// </summary>
    public event EventHandler<EventArgs> GraphBuilt;

    /// <summary>
    /// Between BeginInit and EndInit the rebuild is only recorded in isDirty, so a XAML load with
    /// many property settings rebuilds just once. Outside that window every call clears the graph
    /// and the map and rebuilds all of it.
    /// </summary>
    private void UpdateGraph()
    {
      if (isConfiguring)
      {
        return;
      }

      if (queueUpdate)
      {
        isDirty = true;
      }
      else
      {
        DoUpdate();
        if(NodesSource != null){
        CreateRootNodes();
        }
        // GraphBuilt is raised even when NodesSource is null and the graph was only cleared.
        OnGraphBuilt();
      }
    }


    /// <summary>
    /// Raises the <see cref="GraphBuilt"/> event.
    /// </summary>
    /// <remarks>
    /// Implementers should call the base implementation, when overriding this method.
    /// </remarks>
    protected virtual void OnGraphBuilt()
    {
      if (GraphBuilt != null)
      {
        GraphBuilt(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// The map must be cleared together with the graph. Otherwise CreateRootNodes would find stale
    /// nodes for the items and create nothing.
    /// </summary>
    private void DoUpdate()
    {
      Graph.Clear();
      objectMap.Clear();
    }

    /// <summary>
    /// Gets the style that is used for the nodes in the <see cref="Graph"/>.
    /// </summary>
    protected virtual INodeStyle GetNodeStyle()
    {
      return ((IHierarchicSourceConfiguration) this).GetDefaultNodeStyle();
    }

    INodeStyle IHierarchicSourceConfiguration.GetNodeStyle()
    {
      return GetNodeStyle();
    }

    INodeStyle IHierarchicSourceConfiguration.GetDefaultNodeStyle()
    {
      if (nodeVisualTemplate != null) return nodeVisualTemplate;
      var template = new GraphSource.NodeVisualTemplate();
      template.Style = NodeControlStyle;
      return nodeVisualTemplate = template;
    }

    INodeStyle IHierarchicSourceConfiguration.GetGroupNodeStyle()
    {
      return ((IHierarchicSourceConfiguration) this).GetNodeStyle();
    }

    INodeStyle IHierarchicSourceConfiguration.GetDefaultGroupNodeStyle()
    {
      return ((IHierarchicSourceConfiguration) this).GetDefaultNodeStyle();
    }

    /// <summary>
    /// Gets the style that is used for the edge labels in the <see cref="Graph"/>.
    /// </summary>
    /// <seealso cref="EdgeLabelBinding"/>
    /// <seealso cref="EdgeLabelControlStyle"/>
    protected virtual ILabelStyle GetEdgeLabelStyle()
    {
      return ((IHierarchicSourceConfiguration) this).GetDefaultLabelStyle();
    }

    ILabelStyle IHierarchicSourceConfiguration.GetLabelStyle()
    {
      return GetEdgeLabelStyle();
    }

    ILabelStyle IHierarchicSourceConfiguration.GetDefaultLabelStyle()
    {
      if (edgeLabelVisualTemplate != null) return edgeLabelVisualTemplate;
      var template = new GraphSource.LabelVisualTemplate();
      template.Style = EdgeLabelControlStyle;
      return edgeLabelVisualTemplate = template;
    }

    /// <summary>
    /// Creates the root nodes of the graph.
    /// </summary>
    private void CreateRootNodes()
    {
      if (NodesSource != null)
      {
        foreach (var rootData in NodesSource)
        {
          // An item that already got a node as a child of an earlier root is not created again as
          // a root.
          var node = objectMap[rootData];
          if (node == null)
          {
            PointD point = GetLocation(rootData);
            INode rootNode = CreateNode(Graph, null, Graph.NodeDefaults.GetStyleInstance(), point, rootData);
            objectMap[rootData] = rootNode;
            CreateNeighbors(rootData, rootNode);
          }
        }
      }
    }

    private void CreateNeighbors(object businessObject, INode node)
    {
      if (childBinding != null)
      {
        IEnumerable neighbors;
        if (DynamicUpdates)
        {
          // With dynamic updates on, replacing the whole child collection property removes the
          // nodes of the old children and builds the new ones under the same parent.
          var childData = new TrackedAttribute<IEnumerable>(businessObject, childBinding);
          childData.ValueChanged += delegate (object source, PropertyChangedEventArgs<IEnumerable> args)
          {
            if (!dynamicUpdates || !Graph.Contains(node)) return;
            if (args.OldValue != null)
            {
              foreach (var oldChild in args.OldValue)
              {
                RemoveObject(oldChild);
              }
            }
            CreateChildren(node, args.NewValue);
          };
          neighbors = childData.Value;
        }
        else
        {
          var childMap = new GraphSource.BindingMap<IEnumerable>();
          neighbors = childMap.GetValue(businessObject, childBinding);
        }
        CreateChildren(node, neighbors);
      }
    }

    /// <summary>
    /// Creates a new node in <paramref name="graph"/> as a child of <paramref name="groupParent"/> with a
    /// representee set to <paramref name="businessObject"/> of style <paramref name="style"/>.
    /// </summary>
    /// <remarks>
    /// This method is called by <see cref="TreeSource"/>. This default implementation simply adds a node to the graph with the given properties.
    /// Subclasses may override this method to add custom behavior before or after the node is created.
    /// </remarks>
    protected virtual INode CreateNode([NotNull] IGraph graph, INode groupParent, [NotNull] INodeStyle style,
                                       PointD p, [NotNull] object businessObject)
    {
      // The temporary node carries the style and the item so the style can measure a preferred
      // size before the real node exists. The 50 by 50 layout is only a starting point for that
      // measurement.
      var sizeD = new SizeD(50, 50);
      var simpleNode = new SimpleNode();
      simpleNode.Layout = new RectD(p.X, p.Y, sizeD.Width, sizeD.Height);
      simpleNode.Tag = businessObject;
      simpleNode.Style = style;
      INode node= graph.CreateNode(groupParent, new RectD(p, GetPreferredSize(simpleNode)),
        style, businessObject);
      // The node is measured again as a real graph node and resized, keeping its top-left corner
      // at the bound location.
      Graph.SetBounds(node, new RectD(node.Layout.GetTopLeft(), GetPreferredSize(node)));
      return node;
  }

    /// <summary>
    /// Creates an edge in <paramref name="graph"/> connecting <paramref name="source"/> with
    /// <paramref name="target"/>.
    /// </summary>
    /// <remarks>
    /// This method is called by <see cref="TreeSource"/>. This default implementation simply adds an edge to the graph with the given properties.
    /// Subclasses may override this method to add custom behavior before or after the edge is created.
    /// </remarks>
    protected virtual IEdge CreateEdge([NotNull] IGraph graph, [NotNull] INode source, [NotNull] INode target)
    {
      return graph.CreateEdge(source, target, graph.EdgeDefaults.GetStyleInstance(), null);
    }

    /// <summary>
    /// Creates a label in <paramref name="graph"/> for <paramref name="edge"/> that represents
    /// <paramref name="businessObject"/> .
    /// </summary>
    /// <param name="graph">The graph the label should be created for.</param>
    /// <param name="edge">The edge to add the label to.</param>
    /// <param name="businessObject">The business object that label should refer to.</param>
    /// <remarks>
    /// This method is called by <see cref="TreeSource"/>. This default implementation simply adds a label to the graph with the given properties.
    /// Subclasses may override this method to add custom behavior before or after the label is created.
    /// </remarks>
    protected virtual ILabel AddLabel([NotNull] IGraph graph, [NotNull] IEdge edge, [NotNull] object businessObject)
    {
      var layoutParameter = graph.GetLabelModelParameter(edge);
      var style = graph.GetLabelStyle(edge);
      var size = graph.CalculateLabelPreferredSize(edge, string.Empty, layoutParameter, style, businessObject);
      return graph.AddLabel(edge, string.Empty, layoutParameter, style, size, businessObject);
    }

    /// <summary>
    /// Gets the preferred size for the given <paramref name="node"/>.
    /// </summary>
    protected virtual SizeD GetPreferredSize([NotNull] INode node)
    {
      // Only the visual template can measure itself. Any other style gets the default node size.
      if (node.Style is GraphSource.NodeVisualTemplate)
        return ((GraphSource.NodeVisualTemplate)node.Style).GetPreferredSize(null, node);
      return Graph.NodeDefaults.Size;
    }

    /// <summary>
    /// Connects a parent to a child and adds the child's caption. Edges always point from parent to
    /// child.
    /// </summary>
    private void CreateNeighbors(IGraph graph, INode node, INode neighborVisual)
    {
      IEdge edge = CreateEdge(graph, node, neighborVisual);
      CreateEdgeLabels(graph, neighborVisual, edge);
    }

    private void CreateEdgeLabels(IGraph graph, INode neighborVisual, IEdge edge)
    {
      if (nodeLabelBinding != null) 
      {
        if (DynamicUpdates) 
        {
          EventHandler<PropertyChangedEventArgs<object>> propertyChangedEventHandler = delegate (object source, PropertyChangedEventArgs<object> args)
          {
            if (!dynamicUpdates)
            {
              return;
            }
            var newValue = args.NewValue;
            if (newValue != null)
            {
              if (edge.Labels.Count==0) 
              {
                AddLabel(graph, edge, newValue);
              } 
              else 
              {
                edge.Labels[0].Tag = newValue;
              }
            }
            else
            {
              if (edge.Labels.Count != 0)
              {
                graph.Remove(edge.Labels[0]);
              }
            }
          };
          // The current value is added first and the change listener is attached afterwards. A
          // later null value removes the first label, and a non-null value retags it or creates
          // it.
          var labelData = new TrackedAttribute<object>(neighborVisual.Tag, nodeLabelBinding);
          var labelData1 = labelData.Value;
          if (labelData1 != null)
          {
            AddLabel(graph, edge, labelData1);
          }
          labelData.ValueChanged += propertyChangedEventHandler;
          
        } else
        {
          var labelObject = tags.GetValue(neighborVisual.Tag, nodeLabelBinding);
          if (labelObject != null)
          {
            AddLabel(graph, edge, labelObject);
          }
        }
      }
    }

    private void CreateChildren(INode node, IEnumerable children)
    {
      if (children != null)
      {
        IGraph graph = Graph;
        if (DynamicUpdates) 
        {
          // A separate view over the children is observed. The listener detaches itself the first
          // time it fires after its parent node has left the graph.
          var view = CreateCollectionView(children);
          NotifyCollectionChangedEventHandler collectionChangeListener = null;
          collectionChangeListener = delegate (object sender, NotifyCollectionChangedEventArgs args)
          {
            if (!dynamicUpdates)
            {
              return;
            }
            if (!Graph.Contains(node))
            {
              ((INotifyCollectionChanged)sender).CollectionChanged -= collectionChangeListener;
              return;
            }
            switch (args.Action)
            {
              // A reset rebuilds the parent's whole subtree from its current children.
              case NotifyCollectionChangedAction.Reset:
                ((INotifyCollectionChanged)sender).CollectionChanged -= collectionChangeListener;
                ChildUpdated(node);
                return;

              case NotifyCollectionChangedAction.Add:
              foreach (var newChild in args.NewItems)
              {
                AddNeighbor(node, newChild);
              }
              break;

              case NotifyCollectionChangedAction.Replace:
              foreach (var oldChild in args.OldItems)
              {
                RemoveChild(oldChild);
              }
              foreach (var newChild in args.NewItems)
              {
                AddNeighbor(node, newChild);
              }
              break;

              case NotifyCollectionChangedAction.Remove:
              foreach (var oldChild in args.OldItems)
              {
                RemoveChild(oldChild);
              }
              break;

              case NotifyCollectionChangedAction.Move:
              break;

              default:
              throw new InvalidOperationException("Unexpected change type: " + args.Action);
            }
          };
          ((INotifyCollectionChanged) view).CollectionChanged += collectionChangeListener;
        }
        if (children != null)
        {
          foreach (var child in children)
          {
            INode childNode = objectMap[child];
            bool create = childNode == null;
            if (childNode == null)
            {
              
              PointD point = GetLocation(child);
              childNode = CreateNode(Graph, null, Graph.NodeDefaults.GetStyleInstance(), point, child);
              objectMap[child] = childNode;
            }
            else
            {
              // An item that already has a node is moved under this parent. Its first incoming
              // edge is removed, so the child keeps a single parent.
              if (Graph.InDegree(childNode) > 0)
              {
                Graph.Remove(Graph.InEdgesAt(childNode)[0]);
              }
            }

            CreateNeighbors(graph, node, childNode);
            // Only newly created nodes recurse into their own children. This stops an item that
            // was reached again from being expanded a second time.
            if (create)
            {
              CreateNeighbors(child, childNode);
            }

          }
        }
      }
    }
    private void AddNeighbor(INode node, object businessObject)
    {
      var neighborNode = objectMap[businessObject];
      if (neighborNode == null)
      {
        PointD point = GetLocation(businessObject);
        neighborNode = CreateNode(Graph, null, Graph.NodeDefaults.GetStyleInstance(), point, businessObject);
        objectMap[businessObject] = neighborNode;
        CreateNeighbors(Graph, node, neighborNode);
        CreateNeighbors(businessObject, neighborNode);
      }
      else
      {
        CreateNeighbors(Graph, node, neighborNode);
      }
    }

    /// <summary>
    /// The existing descendants are removed first. The subtree is then rebuilt from the node's
    /// item.
    /// </summary>
    private void ChildUpdated(INode node)
    {
      RemoveSubtree(node);

      CreateNeighbors(GetTag(node), node);
    }

    private void RemoveChild(object changed)
    {
      RemoveObject(changed);
    }

    /// <summary>
    /// Returns the tag (e.g. the data item) that this node visual corresponds to.
    /// </summary>
    /// <param name="node">- the node in the graph that this observable tag corresponds to</param>
    /// <returns>the tag that has been assigned to the node</returns>
    /// <remarks>
    /// This method is called during generation of the graph as well as during incremental updates in order to determine
    /// the business object for a visual node.
    /// </remarks>
    public object GetTag([NotNull] INode node)
    {
      return node.Tag;
    }

    /// <summary>
    /// Returns the <see cref="INode"/> that this business object is represented by.
    /// </summary>
    /// <param name="businessObject">The business object to look up.</param>
    /// <returns>The node corresponding to the business object or <code>null</code> if there is none.</returns>
    public INode GetNode(object businessObject)
    {
      return objectMap[businessObject];
    }

    #region master / detail converter

    [ValueConversion(typeof(object), typeof(ITagOwner))]
    private sealed class MasterValueConverter : IValueConverter 
    {
      private readonly TreeSource parent;
      public MasterValueConverter(TreeSource a) 
      {
          parent = a;
      }

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
        return parent.GetNode(value);
      }

      /// <summary>
      /// Returns the item of a node or label. A null item is returned only when the target type can
      /// hold null, and an item of the wrong type is refused.
      /// </summary>
      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
        var tag = value as ITagOwner;
        if (tag != null)
        {
          if (tag.Tag == null ? !targetType.IsValueType : targetType.IsInstanceOfType(tag.Tag))
          {
            return tag.Tag;
          }
        }
        // UnsetValue tells WPF binding that no value was produced, so the target keeps its current
        // value.
        return DependencyProperty.UnsetValue;
      }
    }

    [ValueConversion(typeof(ITagOwner), typeof(object))]
    private sealed class DetailsValueConverter : IValueConverter 
    {
      private readonly TreeSource parent;
      public DetailsValueConverter(TreeSource a) 
      {
          parent = a;
      }

      /// <summary>
      /// The same logic as MasterConverter with the two directions swapped.
      /// </summary>
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
        return parent.MasterConverter.ConvertBack(value, targetType, parameter, culture);
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
        return parent.MasterConverter.Convert(value, targetType, parameter, culture);
      }
    }


    #endregion

    #region default styles

    private sealed class EdgeLabelDefaults : ILabelDefaults 
    {
      private readonly TreeSource parent;
      private ILabelStyle style;

      /// <summary>
      /// When the defaults style has been replaced, that style is handed out, shared or cloned as
      /// ShareStyleInstance says. Otherwise the source's own label style is used, so overrides of
      /// GetEdgeLabelStyle take effect.
      /// </summary>
      public ILabelStyle GetStyleInstance(ILabelOwner owner)
      {
        if (Style != ((IHierarchicSourceConfiguration) parent).GetDefaultLabelStyle())
        {
          return ShareStyleInstance ? Style : (ILabelStyle)Style.Clone();
        }
        return ((IHierarchicSourceConfiguration) parent).GetLabelStyle();
      }

      /// <summary>
      /// The value lives in the EdgeLabelModelParameter property of the source, so setting it here
      /// also relabels the existing edges.
      /// </summary>
      public ILabelModelParameter LayoutParameter
      {
        get
        {
          return parent.EdgeLabelModelParameter;
        }
        set
        {
          if (value == null) 
          {
            throw new ArgumentNullException();
          }
          parent.EdgeLabelModelParameter = value;
        }
      }

      public EdgeLabelDefaults(TreeSource a)
      {
        parent = a;
        style = ((IHierarchicSourceConfiguration) a).GetDefaultLabelStyle();
      }

      public bool AutoAdjustPreferredSize { get; set; } = true;

      public bool ShareLayoutParameterInstance { get; set; } = true;

      public ILabelStyle Style
      {
        get
        {
          return style;
        }
        set
        {
          if (value == null) {
            throw new ArgumentNullException();
          }
          style = value;
        }
      }

      public bool ShareStyleInstance { get; set; } = true;

      public ILabelModelParameter GetLayoutParameterInstance(ILabelOwner owner)
      {
        // When the instance is not shared, each label gets its own clone, so a change to one
        // label's parameter does not affect the others.
        return ShareLayoutParameterInstance ? LayoutParameter : (ILabelModelParameter)LayoutParameter.Clone();
      }
    }
    #endregion

    #region load from xaml

    /// <summary>
    /// isDirty is reset so that only changes made inside this init block cause the rebuild in
    /// EndInit.
    /// </summary>
    public void BeginInit()
    {
      queueUpdate = true;
      isDirty = false;
    }

    public void EndInit()
    {
      // queueUpdate must be cleared before UpdateGraph is called, or the call would only set
      // isDirty again.
      queueUpdate = false;
      if (isDirty)
      {
        UpdateGraph();
        isDirty = false;
      }
    }

    #endregion

    /// <summary>
    /// The read-only Graph property has to be registered here, before any instance constructor
    /// runs, because the instance constructor assigns Graph through GraphPropertyKey.
    /// </summary>
    static TreeSource()
    {
      GraphPropertyKey = DependencyProperty.RegisterReadOnly("Graph", typeof (IGraph), typeof (TreeSource),
        new PropertyMetadata(null));
      GraphProperty = GraphPropertyKey.DependencyProperty;
    }
  }
}
