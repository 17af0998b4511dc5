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
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.DataBinding
{
  /// <summary>
  /// An item source that represents a tree of nodes <see cref="Graph"/>.
  /// Each item in the source collection represents a node created in the graph.
  /// Nodes can be hierarchically ordered.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  public class TreeSource : DependencyObject, ISupportInitialize, INodeStyleProvider
  {
    #region DependencyProperties

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty NodesSourceProperty = DependencyProperty.Register(
        "NodesSource", typeof(IEnumerable), typeof(TreeSource),
        new PropertyMetadata(null, NodesSourcePropertyChanged));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty NodeControlStyleProperty =
      DependencyProperty.Register("NodeControlStyle", typeof(Style), typeof(TreeSource),
        new PropertyMetadata(null, NodeStylePropertyChanged));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty EdgeLabelControlStyleProperty =
      DependencyProperty.Register("EdgeLabelControlStyle", typeof(Style), typeof(TreeSource),
        new PropertyMetadata(null, LabelStylePropertyChanged));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty EdgeStyleProperty = DependencyProperty.Register(
        "EdgeStyle", typeof(IEdgeStyle), typeof(TreeSource),
        new PropertyMetadata(null, EdgeStylePropertyChanged));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty EdgeLabelModelParameterProperty =
        DependencyProperty.Register("EdgeLabelModelParameter", typeof(ILabelModelParameter), typeof(TreeSource),
            new PropertyMetadata(null, LabelParameterPropertyChanged));

    internal static readonly DependencyPropertyKey GraphPropertyKey = DependencyProperty.RegisterReadOnly("Graph", typeof(IGraph), typeof(TreeSource),new PropertyMetadata(null));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty GraphProperty = GraphPropertyKey.DependencyProperty;

    #endregion


    #region Instance Fields

    private readonly bool isUpdating;
    private bool beginInit;
    private bool updatePending;
    private readonly IGroupingSupport groupedGraph;
    private INodeStyle nodeStyle;
    private ILabelStyle labelStyle;
    private bool dynamicUpdate;

    private readonly BusinessObjectToNodeConverter toModelItemConverter;
    private readonly NodeToBusinessObjectConverter toBusinessObjectConverter;

    private CollectionView nodes;
    private BindingBase labelBinding;
    private BindingBase childBinding;
    private BindingBase locationXBinding;
    private BindingBase locationYBinding;
    private IEqualityComparer<object> comparer;
    private DefaultKeyMap<object, INode> businessObjectToModelItemMap;
    private readonly GraphSource.BindingEvaluator<object> itemSourceImpl;

    #endregion


    ///<summary>
    /// Initializes a new instance of the <see cref="TreeSource"/> class.
    ///</summary>
    public TreeSource()
    {
      businessObjectToModelItemMap = new DefaultKeyMap<object, INode>();
      itemSourceImpl = new GraphSource.BindingEvaluator<object>();
      isUpdating = true;

      var graphImplementation = new DefaultGraph
      {
        GroupingSupported = true,
        NodeDefaults = new GraphSource.ControlNodeDefaults(this)
      };
      graphImplementation.EdgeDefaults = new GraphSource.GraphEdgeDefaults(this)
      {
        Labels = new EdgeDefaultsAdapter(this)
      };
      Graph = graphImplementation;
      groupedGraph = graphImplementation.GetRequired<IGroupingSupport>();
      Nodes = new CollectionView(EmptyEnumerable<object>.Instance);
      toModelItemConverter = new BusinessObjectToNodeConverter(this);
      toBusinessObjectConverter = new NodeToBusinessObjectConverter(this);
      isUpdating = false;
    }

    /// <summary>
    /// Sets a new <see cref="object"/> source.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    static private void NodesSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      ((TreeSource)sender).UpdateNodes((IEnumerable)e.OldValue,
          (IEnumerable)e.NewValue);
    }

    internal void UpdateNodes(IEnumerable oldValue, IEnumerable newValue)
    {
      if (newValue != null)
      {
        Nodes = CreateItemCollectionView(newValue);
      }
      else
      {
        Nodes = CreateItemCollectionView(EmptyEnumerable<object>.Instance);
      }
    }

    /// <summary>
    /// Gets or sets whether dynamic updates are enabled for the given item source.
    /// </summary>
    /// <value>
    /// Default is <lang langref="keyword">false</lang>
    /// </value>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [System.ComponentModel.DefaultValue(false)]
    public bool DynamicUpdates
    {
      get { return dynamicUpdate; }
      set
      {
        if (dynamicUpdate != value)
        {
          if (nodes != null && dynamicUpdate)
          {
            ((INotifyCollectionChanged) nodes).CollectionChanged -= OnSourceChanged;
          }
          dynamicUpdate = value;
          if (nodes != null && dynamicUpdate)
          {
            ((INotifyCollectionChanged) nodes).CollectionChanged += OnSourceChanged;
          }
          Update();
        }
      }
    }

    /// <summary>
    /// Gets or sets the collection of business objects that should be visualized by the TreeSource.
    /// </summary>
    /// <value>
    /// The nodes source.
    /// </value>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public CollectionView Nodes
    {
      get
      {
        return nodes;
      }
      internal set
      {
        if (nodes != null)
        {
          ((INotifyCollectionChanged) nodes).CollectionChanged -= OnSourceChanged;
        }
        nodes = value;
        if (DynamicUpdates)
        {
          ((INotifyCollectionChanged) nodes).CollectionChanged += OnSourceChanged;
        }
        Update();
      }
    }

    private void OnSourceChanged(object source, NotifyCollectionChangedEventArgs args)
    {
      if (dynamicUpdate)
      {
        switch (args.Action)
        {
          case NotifyCollectionChangedAction.Add:
            foreach (object item in args.NewItems)
            {
              AddNodeItem(item);
            }
            break;
          case NotifyCollectionChangedAction.Remove:
            foreach (object item2 in args.OldItems)
            {
              RemoveNodeItem(item2);
            }
            break;
          case NotifyCollectionChangedAction.Replace:
            foreach (object item3 in args.OldItems)
            {
              RemoveNodeItem(item3);
            }
            foreach (object item4 in args.NewItems)
            {
              AddNodeItem(item4);
            }
            break;
          case NotifyCollectionChangedAction.Move:

            break;
          case NotifyCollectionChangedAction.Reset:
            Update();
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }
    }

    private void RemoveNodeItem(object item)
    {
      INode node = businessObjectToModelItemMap[item];
      if (Graph.Contains(node))
      {
        RemoveChildren(node);
        Graph.Remove(node);
      }
      businessObjectToModelItemMap.RemoveValue(item);
    }

    private void AddNodeItem(object item)
    {
      if (businessObjectToModelItemMap[item] == null)
      {
        INode graphModelParent = groupedGraph.Hierarchy.Root;
        PointD location = GetItemLocation(item);

        INode node = CreateNode(groupedGraph, graphModelParent, Graph.NodeDefaults.CloneStyle(), location, item);
        businessObjectToModelItemMap[item] = node;
        AddChildItemsFromView(item, node);
      }
    }

    private void RemoveChildItem(INode parent)
    {
      if (ChildBinding != null)
      {
        foreach (INode child in new List<INode>(Graph.GetSuccessors(parent)))
        {
          RemoveChildItem(GetBusinessObject(child));
        }
      }
    }

    private void RemoveChildren(INode parent)
    {
      if (ChildBinding != null)
      {
        foreach (INode child in new List<INode>(Graph.GetSuccessors(parent)))
        {
          object businessObject = GetBusinessObject(child);
          if (!IsInItemSourceCollection(NodesSource, businessObject))
          {
            RemoveNodeItem(businessObject);
          }
        }
      }
    }

    private void RemoveChildItem(object businessObject)
    {
      INode node = businessObjectToModelItemMap[businessObject];
      if (Graph.Contains(node))
      {
        RemoveChildItem(node);
        Graph.Remove(node);
      }
      businessObjectToModelItemMap.RemoveValue(businessObject);
    }

    private static bool IsInItemSourceCollection([NotNull] IEnumerable itemSourceCollection, object businessObject)
    {
      IList list = itemSourceCollection as IList;
      if (list != null)
      {
        return list.Contains(businessObject);
      }

      foreach (object item in itemSourceCollection)
      {
        if (object.Equals(item, businessObject))
        {
          return true;
        }
      }

      return false;
    }

    private PointD GetItemLocation(object businessObject)
    {
      double x = 0;
      double y = 0;
      if (LocationXBinding != null)
      {
        object xObj = itemSourceImpl.Evaluate(businessObject, LocationXBinding);
        if (xObj is double)
        {
          x = (double)xObj;
        }
      }
      if (LocationYBinding != null)
      {
        object yObj = itemSourceImpl.Evaluate(businessObject, LocationYBinding);
        if (yObj is double)
        {
          y = (double)yObj;
        }
      }
      return new PointD(x, y);
    }

    /// <summary>
    /// Gets the converter that converts a business object to its <see cref="INode"/>.
    /// </summary>
    public IValueConverter ToModelItemConverter
    {
      get { return toModelItemConverter; }
    }

    /// <summary>
    /// Gets the converter that converts an <see cref="INode"/> to its business object.
    /// </summary>
    public IValueConverter ToBusinessObjectConverter
    {
      get { return toBusinessObjectConverter; }
    }

    /// <summary>
    /// Creates the collection view for the given collection of business objects.
    /// </summary>
    /// <returns>
    /// The created <see cref="CollectionView"/>.
    /// </returns>
    /// <param name="itemCollection">The collection to create the view for.</param>
    protected virtual CollectionView CreateItemCollectionView(IEnumerable itemCollection)
    {
      return new CollectionView(itemCollection);
    }

    /// <summary>
    /// Gets or sets the items source.
    /// </summary>
    /// <value>
    /// The node source.
    /// </value>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public IEnumerable NodesSource
    {
      get { return (IEnumerable)GetValue(NodesSourceProperty); }
      set { SetValue(NodesSourceProperty, value); }
    }

    /// <summary>
    /// Gets the <see cref="IEqualityComparer{T}"/> to look up in the bidirectional dictionary between
    /// <see cref="INode"/> and the business object
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [CanBeNullAttribute]
    public IEqualityComparer<object> NodeSourceComparer
    {
      get { return comparer; }
      set
      {
        if (value != null && !value.Equals(comparer))
        {
          comparer = value;
          businessObjectToModelItemMap = new DefaultKeyMap<object, INode>(new Dictionary<object, INode>(value));
          Update();
        }
        else if (value == null && comparer != null)
        {
          comparer = null;
          businessObjectToModelItemMap = new DefaultKeyMap<object, INode>();
          Update();
        }
      }
    }

    private static void NodeStylePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      TreeSource source = (TreeSource)sender;
      GraphSource.ControlNodeStyle controlStyle = source.GetNodeStyle() as GraphSource.ControlNodeStyle;
      if (controlStyle != null)
      {
        controlStyle.SetControlStyle((Style)e.NewValue);
        source.Graph.NodeDefaults.Style = controlStyle;
      }
      IGraph graph = source.Graph;
      if (graph != null)
      {
        graph.RefreshDisplays();
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="Style "/> that controls the business object to item mapping. 
    /// New <see cref="INode"/>s are created with a clone of this object as style instance.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Style NodeControlStyle
    {
      get { return (Style) GetValue(NodeControlStyleProperty); }
      set { SetValue(NodeControlStyleProperty, value); }
    }

    /// <summary>
    /// Gets or sets the <see cref="Style "/> that controls the nested business object to item mapping. 
    /// New <see cref="ILabel"/>s are created with a clone of this object as style instance.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Style EdgeLabelControlStyle
    {
      get { return (Style) GetValue(EdgeLabelControlStyleProperty); }
      set { SetValue(EdgeLabelControlStyleProperty, value); }
    }

    private static void LabelStylePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      GraphSource.ControlLabelStyle labelStyle = ((TreeSource)sender).GetEdgeLabelStyle() as GraphSource.ControlLabelStyle;
      if (labelStyle != null)
      {
        labelStyle.SetControlStyle((Style) e.NewValue);
      }

      IGraph graph = ((TreeSource)sender).Graph;
      if (graph != null)
      {
        graph.RefreshDisplays();
      }
    }

    private static void EdgeStylePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      IGraph graph = ((TreeSource) sender).Graph;
      if (graph != null && !((TreeSource) sender).isUpdating)
      {
        IEdgeStyle defaultStyle = e.NewValue as IEdgeStyle ?? graph.EdgeDefaults.Style;
        foreach (IEdge edge in graph.Edges)
        {
          graph.SetStyle(edge, defaultStyle);
        }
      }
    }

    private static void LabelParameterPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      IGraph graph = ((TreeSource)sender).Graph;
      if (graph != null)
      {
        ILabelModelParameter defaultParameter = e.NewValue as ILabelModelParameter ?? graph.EdgeDefaults.Labels.LabelModelParameter;
        foreach (ILabel label in graph.EdgeLabels)
        {
          graph.SetLabelModelParameter(label, defaultParameter);
        }
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="ILabelModelParameter"/> for <see cref="IEdge"/>s that are created subsequently.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Such a edge label model parameter instance is used for edge labels that are automatically created for updated edges.
    /// </para>
    /// <para>
    /// Set <see cref="EdgeLabelBinding"/> in order to add labels for all edges in the <see cref="Graph"/>.
    /// </para>
    /// </remarks>
    [CanBeNull]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public ILabelModelParameter EdgeLabelModelParameter
    {
      get { return (ILabelModelParameter) GetValue(EdgeLabelModelParameterProperty); }
      set { SetValue(EdgeLabelModelParameterProperty, value);}
    }

    /// <summary>
    /// Gets or sets the <see cref="IEdgeStyle"/> that is used by new <see cref="IEdge"/> instances.
    /// </summary>
    /// <remarks>
    /// New edges are created if a <see cref="ChildBinding"/> is set.
    /// </remarks>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [CanBeNull]
    public IEdgeStyle EdgeStyle
    {
      get { return (IEdgeStyle)GetValue(EdgeStyleProperty); }
      set { SetValue(EdgeStyleProperty, value);}
    }

    /// <summary>
    /// Gets or sets the <see cref="BindingBase"/> for the <see cref="ILabel"/> to be added in the
    /// <see cref="Graph"/>.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public BindingBase EdgeLabelBinding
    {
      get
      {
        return labelBinding;
      }
      set
      {
        if (labelBinding != value)
        {
          labelBinding = value;
          foreach (IEdge edge in Graph.Edges)
          {
            if (edge.Labels.Count > 0)
            {
              Graph.Remove(edge.Labels[0]);
            }
            AddLabelForItem(Graph, edge.GetTargetNode(), edge);
          }
        }
      }
    }

    /// <summary> Gets the <see cref="IGraph"/>'s default style for nodes. </summary>
    public INodeDefaults NodeDefaults
    {
      get
      {
        return Graph.NodeDefaults;
      }
    }

    /// <summary> Gets the <see cref="IGraph"/>'s default style for edges. </summary>
    public IEdgeDefaults EdgeDefaults
    {
      get
      {
        return Graph.EdgeDefaults;
      }
    }

    /// <summary>
    /// Gets or sets the binding for nested business objects.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public BindingBase ChildBinding
    {
      get
      {
        return childBinding;
      }
      set
      {
        if (childBinding != value)
        {
          childBinding = value;
          Update();
        }
      }
    }

    /// <summary>
    /// Gets or sets the binding for the x coordinate of the business object.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public BindingBase LocationXBinding
    {
      get
      {
        return locationXBinding;
      }
      set
      {
        locationXBinding = value;
        Update();
      }
    }

    /// <summary>
    /// Gets or sets the binding for the y coordinate of the business object.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public BindingBase LocationYBinding
    {
      get
      {
        return locationYBinding;
      }
      set
      {
        locationYBinding = value;
        Update();
      }
    }

    ///<summary>
    ///Gets the grouping aware graph.
    ///</summary>
    ///<value>
    ///The graph grouped.
    ///</value>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public IGraph Graph
    {
      [NotNull]
      get { return (IGraph) GetValue(GraphProperty); }
      internal set { SetValue(GraphPropertyKey, value);}
    }

    /// <summary>
    /// Occurs whenever the <see cref="Graph"/> has been rebuilt from the items source.
    /// </summary>
    public event EventHandler GraphRebuilt;

    private void Update()
    {
      if (isUpdating)
      {
        return;
      }
      if (beginInit)
      {
        updatePending = true;
        return;
      }

      ClearGraph();
      if (NodesSource != null)
      {
        BuildGraph();
      }
      OnGraphRebuilt();
    }

    /// <summary>
    /// Invokes the <see cref="GraphRebuilt"/> event.
    /// </summary>
    protected virtual void OnGraphRebuilt()
    {
      if (GraphRebuilt != null)
      {
        GraphRebuilt(this, EventArgs.Empty);
      }
    }

    private void ClearGraph()
    {
      Graph.Clear();
      businessObjectToModelItemMap.Clear();
    }

    /// <summary>
    /// Gets the style that is used for new nodes.
    /// </summary>
    [NotNull]
    protected virtual INodeStyle GetNodeStyle()
    {
      return ((INodeStyleProvider) this).GetDefaultNodeStyle();
    }

    INodeStyle INodeStyleProvider.GetNodeStyle()
    {
      return GetNodeStyle();
    }

    INodeStyle INodeStyleProvider.GetDefaultNodeStyle()
    {
      if (nodeStyle == null)
      {
        var controlStyle = new GraphSource.ControlNodeStyle();
        controlStyle.SetControlStyle(NodeControlStyle);
        nodeStyle = controlStyle;
      }
      return nodeStyle;
    }

    INodeStyle INodeStyleProvider.GetGroupNodeStyle()
    {
      return ((INodeStyleProvider) this).GetNodeStyle();
    }

    INodeStyle INodeStyleProvider.GetDefaultGroupNodeStyle()
    {
      return ((INodeStyleProvider) this).GetDefaultNodeStyle();
    }

    /// <summary>
    /// Gets the style that is used for new edge labels.
    /// </summary>
    [NotNull]
    protected virtual ILabelStyle GetEdgeLabelStyle()
    {
      return ((INodeStyleProvider) this).GetDefaultEdgeLabelStyle();
    }

    ILabelStyle INodeStyleProvider.GetEdgeLabelStyle()
    {
      return GetEdgeLabelStyle();
    }

    ILabelStyle INodeStyleProvider.GetDefaultEdgeLabelStyle()
    {
      if (labelStyle == null)
      {
        var controlStyle = new GraphSource.ControlLabelStyle();
        controlStyle.SetControlStyle(EdgeLabelControlStyle);
        labelStyle = controlStyle;
      }
      return labelStyle;
    }

    private void BuildGraph()
    {
      if (NodesSource != null)
      {
        foreach (object businessObject in NodesSource)
        {
          if (businessObjectToModelItemMap[businessObject] == null)
          {
            PointD location = GetItemLocation(businessObject);
            INode node = CreateNode(groupedGraph, groupedGraph.Hierarchy.Root, Graph.NodeDefaults.CloneStyle(), location, businessObject);
            businessObjectToModelItemMap[businessObject] = node;

            AddChildItemsFromView(businessObject, node);
          }
        }
      }
    }

    /// <summary>
    /// Adds the child items for the given <see cref="INode"/> by evaluating the childBinding.
    /// </summary>
    /// <param name="businessObject">The <see cref="object"/> that contains the children for the given parent node.</param>
    /// <param name="node">The parent to add children to.</param>
    private void AddChildItemsFromView(object businessObject, INode node)
    {
      if (ChildBinding != null)
      {
        IEnumerable children;
        if (DynamicUpdates)
        {
          var element = new GraphControl.BoundValueElement<IEnumerable>(businessObject, ChildBinding);
          element.AddValueChangedHandler(
            delegate(object sender, GraphControl.ValueChangedEventArgs<IEnumerable> args)
            {
              if (!dynamicUpdate || !Graph.Contains(node))
              {
                return;
              }
              if (args.OldValue != null)
              {
                foreach (object oldChild in args.OldValue)
                {
                  RemoveNodeItem(oldChild);
                }
              }
              PerformChildAdditions(node, args.NewValue);
            });
          children = element.Value;
        }
        else
        {
          children = new GraphSource.BindingEvaluator<IEnumerable>().Evaluate(businessObject, ChildBinding);
        }

        PerformChildAdditions(node, children);
      }
    }

    /// <summary>
    /// Creates the node model for the given node.
    /// This method converts the object to an <see cref="INode"/> instance.
    /// </summary>
    /// <returns>
    /// The created <see cref="INode"/>.
    /// </returns>
    /// <param name="groupedGraph">The grouping support to create the node in.</param>
    /// <param name="groupParent">The parent of the new node.</param>
    /// <param name="style">The style of the node.</param>
    /// <param name="location">A proposed location for the node.</param>
    /// <param name="nodeSource">The source to use for the node's lookup.</param>
    [NotNull]
    protected virtual INode CreateNode(IGroupingSupport groupedGraph, INode groupParent, INodeStyle style, PointD location, object nodeSource)
    {
      INode templateNode = new DefaultNode
                             {
                               Layout = new RectD(location.X, location.Y, 50, 50),
                               Tag = nodeSource,
                               Style = style
                             };

      INode node = groupedGraph.CreateNode(groupParent, new RectD(location, GetPreferredSize(templateNode)), style, nodeSource);
      // reset node layout, as the preferred size and location of control nodes must not match the actual visualization
      Graph.SetNodeLayout(node, new RectD(node.Layout.GetLocation(), GetPreferredSize(node)));

      return node;
    }

    /// <summary>
    /// Creates an edge from <paramref name="sourceNode"/> to <paramref name="targetNode"/>.
    /// </summary>
    [NotNull]
    protected virtual IEdge CreateEdge(IGraph graph, INode sourceNode, INode targetNode)
    {
      return graph.CreateEdge(sourceNode, targetNode, graph.EdgeDefaults.CloneStyle());
    }

    /// <summary>
    /// Adds a label with the given tag to the <paramref name="edge"/>.
    /// </summary>
    [CanBeNull]
    protected virtual ILabel AddLabel(IGraph graph, IEdge edge, object label)
    {
      return graph.AddLabel(edge, graph.EdgeDefaults.Labels.CreateLabelModelParameter(edge), graph.EdgeDefaults.Labels.CreateStyle(edge), string.Empty, label);
    }


    /// <summary>
    /// Gets the preferred size for the given <paramref name="node"/>.
    /// </summary>
    /// <param name="node">The node to get the preferred size for.</param>
    /// <returns>The preferred size of the node.</returns>
    protected virtual SizeD GetPreferredSize([NotNull] INode node)
    {
      if(node.Style is GraphSource.ControlNodeStyle)
        return ((GraphSource.ControlNodeStyle)node.Style).GetPreferredSize(node, null);
      else
        return Graph.NodeDefaults.Size;
    }

    private void PerformChildAdditions(INode parent, IEnumerable itemSourceCollection)
    {
      if (DynamicUpdates && itemSourceCollection != null)
      {
        ICollectionView collectionView = CreateItemCollectionView(itemSourceCollection);

        NotifyCollectionChangedEventHandler handler = null;
        handler =
            delegate(object sender, NotifyCollectionChangedEventArgs args)
            {
              if (!dynamicUpdate)
              {
                return;
              }
              if (!Graph.Contains(parent))
              {
                ((ICollectionView) sender).CollectionChanged -= handler;
                return;
              }
              switch (args.Action)
              {
                case NotifyCollectionChangedAction.Add:
                  foreach (object businessObject in args.NewItems)
                  {
                    AddToGraph(businessObject, parent);
                  }
                  break;
                case NotifyCollectionChangedAction.Remove:
                  foreach (object businessObject in args.OldItems)
                  {
                    RemoveFromGraph(businessObject);
                  }
                  break;
                case NotifyCollectionChangedAction.Replace:
                  foreach (object businessObject in args.OldItems)
                  {
                    RemoveFromGraph(businessObject);
                  }
                  foreach (object businessObject in args.NewItems)
                  {
                    AddToGraph(businessObject, parent);
                  }
                  break;
                case NotifyCollectionChangedAction.Move:

                  break;
                case NotifyCollectionChangedAction.Reset:
                  ((ICollectionView) sender).CollectionChanged -= handler;
                  UpdateItem(parent);
                  break;
                default:
                  throw new ArgumentOutOfRangeException();
              }
            };

        collectionView.CollectionChanged += handler;
      }

      IGraph graph = Graph;
      if (itemSourceCollection != null)
      {
        foreach (object childBusinessObject in itemSourceCollection)
        {
          INode child = businessObjectToModelItemMap[childBusinessObject];
          if (child != null)
          {
            if(graph.GetInDegree(child) > 0)
              graph.Remove(graph.GetIncomingEdges(child)[0]);
            AddParentChild(graph, parent, child);
          }
          else
          {
            PointD location = GetItemLocation(childBusinessObject);
            child = CreateNode(groupedGraph, groupedGraph.Hierarchy.Root, Graph.NodeDefaults.CloneStyle(), location,
                               childBusinessObject);
            businessObjectToModelItemMap[childBusinessObject] = child;
            AddParentChild(graph, parent, child);
            AddChildItemsFromView(childBusinessObject, child);
          }
        }
      }
    }

    private void AddParentChild(IGraph graph, INode parent, INode child)
    {
      IEdge edge = CreateEdge(graph, parent, child);
      AddLabelForItem(graph, child, edge);
    }

    private void AddLabelForItem(IGraph graph, INode child, IEdge edge)
    {
      if (labelBinding != null)
      {
        if (DynamicUpdates)
        {
          var element = new GraphControl.BoundValueElement<object>(child.Tag, labelBinding);
          object labelValue = element.Value;
          if (labelValue != null)
          {
            AddLabel(graph, edge, labelValue);
          }
          element.AddValueChangedHandler(
            delegate(object sender, GraphControl.ValueChangedEventArgs<object> args)
            {
              if (!dynamicUpdate)
              {
                return;
              }
              if (args.NewValue != null)
              {
                if (edge.Labels.Count > 0)
                {
                  edge.Labels[0].Tag = args.NewValue;
                }
                else
                {
                  AddLabel(graph, edge, args.NewValue);
                }
              }
              else if (edge.Labels.Count > 0)
              {
                graph.Remove(edge.Labels[0]);
              }
            });
        }
        else
        {
          object labelValue = itemSourceImpl.Evaluate(child.Tag, labelBinding);
          if (labelValue != null)
          {
            AddLabel(graph, edge, labelValue);
          }
        }
      }
    }

    private void UpdateItem(INode parent)
    {
      RemoveChildItem(parent);
      AddChildItemsFromView(GetBusinessObject(parent), parent);
    }

    private void RemoveFromGraph(object businessObject)
    {
      RemoveNodeItem(businessObject);
    }

    private void AddToGraph(object businessObject, INode parent)
    {
      INode node = businessObjectToModelItemMap[businessObject];
      if(node == null)
      {
        PointD location = GetItemLocation(businessObject);
        node = CreateNode(groupedGraph, groupedGraph.Hierarchy.Root, Graph.NodeDefaults.CloneStyle(), location, businessObject);
        businessObjectToModelItemMap[businessObject] = node;
        AddParentChild(Graph, parent, node);
        AddChildItemsFromView(businessObject, node);
      }else
      {
        AddParentChild(Graph, parent, node);
      }
    }

    /// <summary>
    /// Gets <see cref="INode"/>'s business object.
    /// </summary>
    [CanBeNull]
    public object GetBusinessObject([NotNull] INode node)
    {
      return node.Tag;
    }

    /// <summary>
    /// Gets the <see cref="INode "/> that is bound to the given business object (or collection of business objects) or
    /// <code>null</code> if the given object is not bound to an <see cref="INode" />.
    /// </summary>
    [CanBeNull]
    public INode GetNode([CanBeNull] object businessObject)
    {
      return businessObjectToModelItemMap[businessObject];
    }

    /// <seealso cref="ISupportInitialize.BeginInit"/>
    public void BeginInit()
    {
      beginInit = true;
      updatePending = false;
    }

    /// <seealso cref="ISupportInitialize.EndInit"/>
    public void EndInit()
    {
      beginInit = false;
      if (updatePending)
      {
        Update();
        updatePending = false;
      }
    }

    private sealed class BusinessObjectToNodeConverter : IValueConverter
    {
      private readonly TreeSource owner;

      public BusinessObjectToNodeConverter(TreeSource owner)
      {
        this.owner = owner;
      }

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
        return owner.GetNode(value);
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
        IModelItem item = value as IModelItem;
        if (item != null)
        {
          if (item.Tag == null)
          {
            if (!targetType.IsValueType)
            {
              return null;
            }
          }
          else if (targetType.IsInstanceOfType(item.Tag))
          {
            return item.Tag;
          }
        }
        return DependencyProperty.UnsetValue;
      }
    }

    private sealed class NodeToBusinessObjectConverter : IValueConverter
    {
      private readonly TreeSource owner;

      public NodeToBusinessObjectConverter(TreeSource owner)
      {
        this.owner = owner;
      }

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
        return owner.ToModelItemConverter.ConvertBack(value, targetType, parameter, culture);
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
        return owner.ToModelItemConverter.Convert(value, targetType, parameter, culture);
      }
    }

    private sealed class EdgeDefaultsAdapter : ILabelDefaults
    {
      private readonly TreeSource treeSource;
      private ILabelStyle style;
      private bool shareLabelModelParameterInstance = true;
      private bool autoAdjustPreferredSize = true;
      private bool styleFixed = true;

      public EdgeDefaultsAdapter(TreeSource treeSource)
      {
        this.treeSource = treeSource;
        style = ((INodeStyleProvider) treeSource).GetDefaultEdgeLabelStyle();
      }

      public ILabelStyle CreateStyle(ILabelOwner owner)
      {
        if (Style != ((INodeStyleProvider) treeSource).GetDefaultEdgeLabelStyle())
        {
          if (StyleFixed)
          {
            return Style;
          }
          return (ILabelStyle) Style.Clone();
        }
        return ((INodeStyleProvider) treeSource).GetEdgeLabelStyle();
      }

      public ILabelModelParameter LabelModelParameter
      {
        get { return treeSource.EdgeLabelModelParameter; }
        set
        {
          if (value == null)
          {
            throw new ArgumentNullException();
          }
          treeSource.EdgeLabelModelParameter = value;
        }
      }

      public bool AutoAdjustPreferredSize
      {
        get { return autoAdjustPreferredSize; }
        set { autoAdjustPreferredSize = value; }
      }

      public bool ShareLabelModelParameterInstance
      {
        get { return shareLabelModelParameterInstance; }
        set { shareLabelModelParameterInstance = value; }
      }

      public ILabelStyle Style
      {
        get { return style; }
        set
        {
          if (value == null)
          {
            throw new ArgumentNullException();
          }
          style = value;
        }
      }

      public bool StyleFixed
      {
        get { return styleFixed; }
        set { styleFixed = value; }
      }

      public ILabelModelParameter CreateLabelModelParameter(ILabelOwner owner)
      {
        if (!shareLabelModelParameterInstance)
        {
          return (ILabelModelParameter) LabelModelParameter.Clone();
        }
        return LabelModelParameter;
      }
    }
  }
}
