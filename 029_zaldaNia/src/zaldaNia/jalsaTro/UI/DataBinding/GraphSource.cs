using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Xml;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.jalsaTro.UI.DataBinding
{
  /// <summary>
  /// A <see cref="GraphSource"/> is used to visualize business data whose structure is already known.
  /// </summary>
  /// <remarks>
  /// <para>
  /// To visualize data with the help of this class, one needs basically three things:
  /// <list type="ol">
  /// <item>
  /// A source of business data that should be visualized. Typically this is simply a list
  /// of strings or objects that are bound to the NodesSource property.
  /// </item>
  /// <item>
  /// A means to relate the <b>ids</b> of the node objects with those of the edges objects. That is
  /// typically done by specifying appropriate <see cref="System.Windows.Data.Binding"/>s.
  /// </item>
  /// <item>
  /// A node style that visualizes the business objects sufficiently.
  /// </item>
  /// </list>
  /// </para>
  /// </remarks>
  [Obfuscation(Exclude=true, StripAfterObfuscation=false, ApplyToMembers=false)]
  public class GraphSource : DependencyObject, ISupportInitialize, INodeStyleProvider
  {
    #region NodesSource

    /// <summary>Identifies the <see cref="NodesSource"/> dependency property.</summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty NodesSourceProperty = DependencyProperty.Register(
        "NodesSource", typeof(IEnumerable), typeof(GraphSource),
        new PropertyMetadata(null, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                                   {
                                     ((GraphSource) d).ApplyNodesSource((IEnumerable) e.OldValue, (IEnumerable) e.NewValue);
                                   }));

    /// <summary>
    /// Gets or sets source of business objects that represent nodes.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public IEnumerable NodesSource
    {
      get { return (IEnumerable) GetValue(NodesSourceProperty); }
      set { SetValue(NodesSourceProperty, value); }
    }

    #endregion

    #region EdgesSource

    /// <summary>Identifies the <see cref="EdgesSource"/> dependency property.</summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty EdgesSourceProperty = DependencyProperty.Register(
        "EdgesSource", typeof(IEnumerable), typeof(GraphSource),
        new PropertyMetadata(null, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                                   {
                                     ((GraphSource) d).ApplyEdgesSource((IEnumerable) e.OldValue, (IEnumerable) e.NewValue);
                                   }));

    /// <summary>
    /// Gets or sets source of business objects that represent edges.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public IEnumerable EdgesSource
    {
      get { return (IEnumerable) GetValue(EdgesSourceProperty); }
      set { SetValue(EdgesSourceProperty, value); }
    }

    #endregion

    #region GroupsSource

    /// <summary>Identifies the <see cref="GroupsSource"/> dependency property.</summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty GroupsSourceProperty = DependencyProperty.Register(
        "GroupsSource", typeof(IEnumerable), typeof(GraphSource),
        new PropertyMetadata(null, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                                   {
                                     ((GraphSource) d).ApplyGroupsSource((IEnumerable) e.OldValue, (IEnumerable) e.NewValue);
                                   }));

    /// <summary>
    /// Gets or sets source of business objects that represent groups.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public IEnumerable GroupsSource
    {
      get { return (IEnumerable) GetValue(GroupsSourceProperty); }
      set { SetValue(GroupsSourceProperty, value); }
    }

    #endregion
    
    /// <summary>
    /// Gets or sets a <see cref="System.Windows.Style"/> that is used by the control style
    /// of the node instances.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public Style NodeControlStyle
    {
      get { return (Style)GetValue(NodeControlStyleProperty); }
      set { SetValue(NodeControlStyleProperty, value); }
    }

    /// <summary>
    /// Identifies the <see cref="NodeControlStyle"/> dependency property.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public static readonly DependencyProperty NodeControlStyleProperty =
         DependencyProperty.Register(
             "NodeControlStyle",
             typeof(Style),
             typeof(GraphSource),
             new PropertyMetadata(
                 null,
                 (d, e) => {
                   // The shared style instance is changed in place, so existing nodes that use it
                   // show the new control style after RefreshDisplays.
                   var graphSource = (GraphSource) d;
                   var style = ((INodeStyleProvider) graphSource).GetNodeStyleInstance() as ControlNodeStyle;
                   if (style != null)
                   {
                     style.SetControlStyle((Style) e.NewValue);
                     graphSource.Graph.NodeDefaults.Style = style;
                   }
                   var graph = graphSource.Graph;
                   if (graph != null)
                   {
                     graph.RefreshDisplays();
                   }
                 })
         );
    /// <summary>
    /// Gets or sets a <see cref="System.Windows.Style"/> that is used by the control style
    /// of the group node instances.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public Style GroupNodeControlStyle
    {
      get { return (Style)GetValue(GroupNodeControlStyleProperty); }
      set { SetValue(GroupNodeControlStyleProperty, value); }
    }

    /// <summary>
    /// Identifies the <see cref="GroupNodeControlStyle"/> dependency property.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public static readonly DependencyProperty GroupNodeControlStyleProperty =
         DependencyProperty.Register(
             "GroupNodeControlStyle",
             typeof(Style),
             typeof(GraphSource),
             new PropertyMetadata(
             null,
             (d, e) => {
               var graphSource = (GraphSource) d;
               // The same change-in-place rule applies to the shared group node style. Nodes that
               // got their own clone are not affected.
               var style = ((INodeStyleProvider) graphSource).GetGroupNodeStyleInstance() as ControlNodeStyle;
               if (style != null)
               {
                 style.SetControlStyle((Style) e.NewValue);
                 graphSource.groupedGraph.GroupNodeDefaults.Style = style;
               }
               var graph = graphSource.Graph;
               if (graph != null)
               {
                 graph.RefreshDisplays();
               }
             })
         );

    /// <summary>
    /// Gets or sets a <see cref="System.Windows.Style"/> that is used by the control style
    /// of the edge label instances.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public Style EdgeLabelControlStyle
    {
      get { return (Style)GetValue(EdgeLabelControlStyleProperty); }
      set { SetValue(EdgeLabelControlStyleProperty, value); }
    }

    /// <summary>
    /// Identifies the <see cref="EdgeLabelControlStyle"/> dependency property.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public static readonly DependencyProperty EdgeLabelControlStyleProperty =
         DependencyProperty.Register(
             "EdgeLabelControlStyle",
             typeof(Style),
             typeof(GraphSource),
             new PropertyMetadata(
                 null,
                 (d, e) => {
                   var v = (GraphSource) d;
                   // The shared edge label style is changed in place, and existing labels that use
                   // it show the new style after the refresh.
                   var style = ((INodeStyleProvider) v).GetEdgeLabelStyleInstance() as ControlLabelStyle;
                   if (style != null)
                   {
                     style.SetControlStyle((Style) e.NewValue);
                     v.EdgeDefaults.Labels.Style = style;
                   }
                   var graph = v.Graph;
                   if (graph != null)
                   {
                     graph.RefreshDisplays();
                   }
                 })
         );

    /// <summary>
    /// Gets the defaults that are used for newly created nodes.
    /// </summary>
    public INodeDefaults NodeDefaults
    {
      get { return Graph.NodeDefaults; }
    }

    /// <summary>
    /// Gets the defaults that are used for newly created group nodes.
    /// </summary>
    public INodeDefaults GroupNodeDefaults
    {
      get { return groupedGraph.GroupNodeDefaults; }
    }

    /// <summary>
    /// Gets the defaults that are used for newly created edges.
    /// </summary>
    public IEdgeDefaults EdgeDefaults
    {
      get { return Graph.EdgeDefaults; }
    }

    /// <summary>
    /// Gets the <see cref="IGraph">graph</see> that contains the <see cref="GraphSource"/>'s nodes and edges.
    /// </summary>
    /// <remarks>
    /// Users need to obtain a reference to the graph in order to manipulate the graph modeling data structure in its
    /// <see cref="IGraph.NodeDefaults"/> and <see cref="IGraph.EdgeDefaults"/> in order
    /// to customize the appearance of a newly created graph.
    /// </remarks>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public IGraph Graph
    {
      get { return (IGraph)GetValue(GraphProperty); }
      internal set { SetValue(graphPropertyKey, value); }
    }

    /// <summary>
    /// Identifies the <see cref="Graph"/> dependency property.
    /// </summary>
    internal static readonly DependencyPropertyKey graphPropertyKey =
         DependencyProperty.RegisterReadOnly(
             "Graph",
             typeof(IGraph),
             typeof(GraphSource),
             new PropertyMetadata(null)
         );
    /// <summary>
    /// Identifies the <see cref="Graph"/> dependency property.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public static readonly DependencyProperty GraphProperty =
        graphPropertyKey.DependencyProperty;

    internal sealed class BindingEvaluator<T>:FrameworkElement where T : class
    {
      /// <summary>
      /// Identifies the <see cref="Value"/> dependency property.
      /// </summary>
      public static readonly DependencyProperty ValueProperty =
          DependencyProperty.Register("Value", typeof (T), typeof (BindingEvaluator<T>));

      /// <summary>
      /// Running BeginInit and EndInit marks this element, which is never added to a tree, as
      /// initialized. Bindings set on it are then evaluated.
      /// </summary>
      public BindingEvaluator()
      {
        BeginInit();
        EndInit();
      }

      public T Value
      {
        // Setting the binding again makes it evaluate now, against the current DataContext.
        // Without this, a cached value from an earlier source could be returned.
        get
        {
          //the binding might have been changed outside; don't use old value
          var bindingBase = BindingOperations.GetBindingBase(this, ValueProperty);
          if (bindingBase != null)
          {
            BindingOperations.SetBinding(this, ValueProperty, bindingBase);
          }
          return (T)GetValue(ValueProperty);
        }
        set { SetValue(ValueProperty, value); }
      }

      /// <summary>
      /// Calculates the current value of the given <see cref="BindingBase"/>
      /// <paramref name="binding"/> using the given data context <paramref name="dataContext"/>
      /// </summary>
      /// <param name="dataContext">The data context to use.</param>
      /// <param name="binding">The binding to evaluate.</param>
      /// <returns>The current value of the given binding.</returns>
      public T Evaluate(object dataContext, BindingBase binding)
      {
        // With no binding, the result is null. Callers treat null as "no value": no label, no
        // group, or an edge that is skipped.
        if (null == binding)
        {
          return default(T);
        }
        // Setting DataContext makes the binding evaluate again for the new object, so one
        // evaluator can serve every business object in turn.
        DataContext = dataContext;
        // The binding is attached again only when a different one is passed. Switching between the
        // id, group, label and location bindings replaces the previous one.
        if (BindingOperations.GetBindingBase(this, ValueProperty) != binding)
        {
          BindingOperations.SetBinding(this, ValueProperty, binding);
        }
        //return value after binding is evaluated
        return (T)GetValue(ValueProperty);
      }
    }

    internal sealed class ControlLabelStyle : LabelControlLabelStyle
    {
      private Style controlStyle;

      public Style GetControlStyle()
      {
        return controlStyle;
      }

      public void SetControlStyle(Style style)
      {
        controlStyle = style;
      }

      protected override Style ResolveStyle(IPaintContext ctx, IModelItem node)
      {
        return GetControlStyle();
      }

      public ControlLabelStyle()
      {
      }
    }

    internal class GraphEdgeDefaults : IEdgeDefaults
    {
      private readonly INodeStyleProvider provider;
      private ILabelDefaults labelDefinition;
      private IPortDefaults locationModelParameter;

      /// <summary>
      /// The edge style is created here, but the setter stores it in the provider's EdgeStyle
      /// property. The edge style therefore lives on the GraphSource, not in this object.
      /// </summary>
      internal GraphEdgeDefaults([NotNull] INodeStyleProvider provider)
        : this(provider, ServiceLocator.GetInstance().GetEdgeStyleFactory().Invoke(DefaultArrow.Default),
               new EdgeLabelDefaults(provider) { Style = provider.GetEdgeLabelStyleInstance() },
               new PortDefaults(BendAnchoredPortLocationModel.FirstBend))
      {
      }

      internal GraphEdgeDefaults([NotNull] INodeStyleProvider provider, [NotNull] ILabelDefaults labels)
        : this(provider, ServiceLocator.GetInstance().GetEdgeStyleFactory().Invoke(DefaultArrow.Default), labels, new PortDefaults(BendAnchoredPortLocationModel.FirstBend))
      {
      }

      private GraphEdgeDefaults([NotNull] INodeStyleProvider provider, [NotNull] IEdgeStyle style,
                                [NotNull] ILabelDefaults labels, [NotNull] IPortDefaults portDefaults)
      {
        this.provider = provider;
        Style = style;
        labelDefinition = labels;
        locationModelParameter = portDefaults;
      }

      private bool isStyleSharing = true;

      /// <summary>
      /// Gets or sets the defaults to use for newly created ports.
      /// </summary>
      /// <remarks>
      /// Trying to set the value to <code>null</code> will raise an
      /// <see cref="ArgumentNullException"/>.
      /// </remarks>
      public IPortDefaults Ports2
      {
        get { return locationModelParameter; }
        set
        {
          if (value == null)
          {
            throw new ArgumentNullException();
          }
          locationModelParameter = value;
        }
      }

      /// <summary>
      /// Gets or sets the default <see cref="ILabelDefaults"/> to use for newly
      /// created labels.
      /// </summary>
      /// <remarks>
      /// Trying to set the value to <code>null</code> will raise an
      /// <see cref="ArgumentNullException"/>.
      /// </remarks>
      public ILabelDefaults Labels
      {
        get { return labelDefinition; }
        set
        {
          if (value == null)
          {
            throw new ArgumentNullException();
          }
          labelDefinition = value;
        }
      }

      /// <summary>
      /// Gets or sets the <see cref="IEdgeStyle"/> to use for newly created edges.
      /// </summary>
      /// <remarks>
      /// Trying to set the value to <code>null</code> will raise an
      /// <see cref="ArgumentNullException"/>.
      /// </remarks>
      public IEdgeStyle Style
      {
        // This reads and writes the provider's EdgeStyle dependency property, so setting EdgeStyle
        // on the GraphSource changes the edge defaults too.
        get { return provider.EdgeStyle; }
        set
        {
          if (value == null)
          {
            throw new ArgumentNullException();
          }
          provider.EdgeStyle = value;
        }
      }

      /// <summary>
      /// Returns the value of <see cref="Style"/> or a clone of it.
      /// </summary>
      /// <returns>The value of <see cref="Style"/> if it is shared, otherwise a clone of it.</returns>
      public IEdgeStyle CloneStyle()
      {
        // Shared by default: every new edge gets the same style instance unless StyleFixed is set
        // to false.
        return isStyleSharing ? Style : (IEdgeStyle) Style.Clone();
      }

      /// <summary>
      /// Gets or sets whether <see cref="Style"/> can be shared among multiple edges
      /// instead of cloning.
      /// </summary>
      public bool StyleFixed
      {
        get { return isStyleSharing; }
        set { isStyleSharing = value; }
      }
    }

    internal class ControlNodeDefaults : NodeDefaults
    {
      private readonly INodeStyleProvider provider;

      internal ControlNodeDefaults([NotNull] INodeStyleProvider provider)
      {
        this.provider = provider;
        Style = provider.GetNodeStyleInstance();
      }

      /// <summary>
      /// While Style is still the provider's shared instance, new nodes are made through the
      /// provider's overridable factory. Once a different style has been assigned, the base cloning
      /// applies.
      /// </summary>
      public override INodeStyle CloneStyle()
      {
        if (Style != provider.GetNodeStyleInstance())
        {
          return base.CloneStyle();
        }
        return provider.CreateNodeStyle();
      }
    }

    internal class GroupControlNodeDefaults : NodeDefaults
    {
      private readonly INodeStyleProvider provider;

      internal GroupControlNodeDefaults([NotNull] INodeStyleProvider provider)
      {
        this.provider = provider;
        Style = provider.GetGroupNodeStyleInstance();
      }

      /// <summary>
      /// This follows the same rule as ControlNodeDefaults, for group nodes.
      /// </summary>
      public override INodeStyle CloneStyle()
      {
        if (Style != provider.GetGroupNodeStyleInstance())
        {
          return base.CloneStyle();
        }
        return provider.CreateGroupNodeStyle();
      }
    }

    internal sealed class ControlNodeStyle : NodeControlNodeStyle
    {
      private Style controlStyle;

      public Style GetControlStyle()
      {
        return controlStyle;
      }

      public void SetControlStyle(Style style)
      {
        controlStyle = style;
      }

      protected override Style ResolveStyle(IPaintContext ctx, IModelItem node)
      {
        return GetControlStyle();
      }

      public ControlNodeStyle()
      {
      }
    }

    [ValueConversion(typeof(object), typeof(INode))]
    private sealed class NodeConverter : IValueConverter
    {
      private readonly GraphSource graphSource;

      public NodeConverter(GraphSource graphSource)
      {
        this.graphSource = graphSource;
      }

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
        return graphSource.GetNode(value);
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
        var item = value as IModelItem;
        if (item != null)
        {
          // The Tag is returned when it fits the target type. A null Tag is accepted only for
          // reference types, since null cannot be converted to a value type. Any other case gives
          // UnsetValue, so the binding does no update.
          if (item.Tag == null ? !targetType.IsValueType : targetType.IsInstanceOfType(item.Tag))
          {
            return item.Tag;
          }
        }
        return DependencyProperty.UnsetValue;
      }
    }

    private sealed class EdgeConverter : IValueConverter
    {
      private readonly GraphSource graphSource;

      internal EdgeConverter(GraphSource graphSource)
      {
        this.graphSource = graphSource;
      }

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
        return graphSource.GetEdgeByBusinessObject(value);
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
        var item = value as IModelItem;
        if (item != null)
        {
          if (item.Tag == null ? !targetType.IsValueType : targetType.IsInstanceOfType(item.Tag))
          {
            return item.Tag;
          }
        }
        return DependencyProperty.UnsetValue;
      }
    }

    private sealed class BusinessObjectConverter : IValueConverter
    {
      private readonly GraphSource graphSource;

      internal BusinessObjectConverter(GraphSource graphSource)
      {
        this.graphSource = graphSource;
      }

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
        // Anything that is not a graph element gives UnsetValue rather than null, so the binding
        // falls back to its own fallback value.
        if (value is IModelItem)
        {
          return graphSource.GetBusinessObject((IModelItem) value);
        }
        return DependencyProperty.UnsetValue;
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
        // This conversion is one way only.
        throw new NotSupportedException();
      }
    }

    internal class EdgeLabelDefaults : LabelDefaults
    {
      private readonly INodeStyleProvider provider;

      public EdgeLabelDefaults(INodeStyleProvider provider)
        : base(new RotatingEdgeLabelModel().CreateParameter2())
      {
        this.provider = provider;
      }

      /// <summary>
      /// While Style is still the shared edge label style, new labels get the provider's style.
      /// Otherwise the base behavior applies.
      /// </summary>
      public override ILabelStyle CreateStyle(ILabelOwner owner)
      {
        if (Style != provider.GetEdgeLabelStyleInstance())
        {
          return base.CreateStyle(owner);
        }
        return provider.CreateEdgeLabelStyle();
      }
    }

    private bool lazyNodeDefinition;
    private bool dynamicsUpdates;
    /// <summary>
    /// Stays true for the whole constructor, so Update returns at once while the views, maps and
    /// converters are still being set up. It is cleared as the constructor's last step.
    /// </summary>
    private readonly bool inInitialization = true;
    private bool isInInit;
    private BindingBase nodeIDBinding;
    private BindingBase sourceIDPartBinding;
    private BindingBase targetIDPartBinding;
    private BindingBase groupBinding;
    private BindingBase labelBinding;
    private BindingBase parentGroupBinding;
    private BindingBase locationXBinding;
    private BindingBase locationYBinding;
    private CollectionView nodeView;
    private CollectionView edgeView;
    private CollectionView groupView;
    private INodeStyle nodeStyle;
    private INodeStyle groupNodeStyle;
    private readonly NodeConverter toNodeConverter;
    private readonly EdgeConverter toEdgeConverter;
    private readonly BusinessObjectConverter toBusinessObjectConverter;
    private readonly IGroupingSupport groupedGraph;
    private ControlLabelStyle edgeLabelStyle;
    private readonly DefaultKeyMap<object, INode> nodeBusinessObjectMap = new DefaultKeyMap<object, INode>();
    private readonly DefaultKeyMap<object, INode> nodePartMap = new DefaultKeyMap<object, INode>();
    private readonly DefaultKeyMap<object, IEdge> edgeBusinessObjectMap = new DefaultKeyMap<object, IEdge>();
    private readonly DefaultKeyMap<object, INode> groupMap = new DefaultKeyMap<object, INode>();
    private readonly DefaultKeyMap<object, int> referenceCountMap = new DefaultKeyMap<object, int>();
    private readonly BindingEvaluator<object> valueHolder = new BindingEvaluator<object>();

    /// <summary>
    /// Initializes a new instance of the <see cref="GraphSource"/> class.
    /// </summary>
    public GraphSource()
    {
      // GraphEdgeDefaults and the node defaults both call back into this object for their styles
      // while the constructor is still running.
      DefaultGraph graph = new DefaultGraph
                               {
                                   GroupingSupported = true,
                                   EdgeDefaults = new GraphEdgeDefaults(this)
                                                      {
                                                          Labels = new EdgeLabelDefaults(this)
                                                                       {
                                                                           LabelModelParameter = NinePositionsEdgeLabelModel.CenterCentered
                                                                       }
                                                      },
                                   NodeDefaults = new ControlNodeDefaults(this)
                               };
      // Group nodes are created through the grouping support, so it is required here.
      groupedGraph = graph.GetRequired<IGroupingSupport>();
      groupedGraph.GroupNodeDefaults = new GroupControlNodeDefaults(this);
      LazyNodeDefinition = false;
      Graph = graph;
      Nodes = new CollectionView((IEnumerable) EmptyEnumerable<object>.Instance);
      Edges = new CollectionView((IEnumerable) EmptyEnumerable<object>.Instance);
      Groups = new CollectionView((IEnumerable) EmptyEnumerable<object>.Instance);

      toNodeConverter = new NodeConverter(this);
      toEdgeConverter = new EdgeConverter(this);
      toBusinessObjectConverter = new BusinessObjectConverter(this);

      inInitialization = false;
    }

    #region INITIALIZATION

    #region Lazy and dynamic handling

    /// <summary>
    /// Gets or sets whether nodes are created on demand for the end points of edges and
    /// whether references to nodes are counted.
    /// </summary>
    [DefaultValue(false)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public bool LazyNodeDefinition
    {
      get { return lazyNodeDefinition; }
      set
      {
        if (lazyNodeDefinition != value)
        {
          lazyNodeDefinition = value;
          Update();
        }
      }
    }

    /// <summary>
    /// Gets or sets whether this graph source reacts to dynamic changes of its
    /// underlying collections.
    /// </summary>
    /// <remarks>
    /// Defaults to <code>false</code>
    /// </remarks>
    [DefaultValue(false)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public bool DynamicUpdates
    {
      get { return dynamicsUpdates; }
      set
      {
        if (dynamicsUpdates != value)
        {
          // The three views are subscribed or unsubscribed to match the new flag, and then the
          // graph is rebuilt. Changes made while the flag was off are picked up this way.
          dynamicsUpdates = value;
          AttachDynamicUpdateIfNecessary(Nodes, OnNodeCollectionChanged);
          AttachDynamicUpdateIfNecessary(edgeView, OnEdgesCollectionChanged);
          AttachDynamicUpdateIfNecessary(groupView, OnGroupsCollectionChanged);
          Update();
        }
      }
    }

    /// <summary>
    /// Adding or removing the handler depends only on the current flag. Calling this twice with the
    /// flag on would subscribe twice.
    /// </summary>
    private void AttachDynamicUpdateIfNecessary(
        [CanBeNull] INotifyCollectionChanged collection,
        [NotNull] NotifyCollectionChangedEventHandler listener)
    {
      if (null == collection) return;
      if (dynamicsUpdates)
      {
        collection.CollectionChanged += listener;
      }
      else
      {
        collection.CollectionChanged -= listener;
      }
    }

    private static void DetachCollectionChanged(
        INotifyCollectionChanged collection,
        NotifyCollectionChangedEventHandler listener)
    {
      if (collection != null)
      {
        collection.CollectionChanged -= listener;
      }
    }

    #endregion

    #region I/O

    #region Attached properties
    #region DP params

    /// <summary>Identifies the <see cref="EdgeStyle"/> dependency property.</summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty EdgeStyleProperty =
        DependencyProperty.Register("EdgeStyle", typeof(IEdgeStyle), typeof(GraphSource));

    /// <summary>
    /// Gets or sets the <see cref="IEdgeStyle"/> to use for newly created edges.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public IEdgeStyle EdgeStyle
    {
      get { return (IEdgeStyle)GetValue(EdgeStyleProperty); }
      set { SetValue(EdgeStyleProperty, value); }
    }

    /// <summary>
    /// Gets or sets a <see cref="System.Windows.Data.Binding"/> that is used to determine the
    /// ids of the business objects that represent the graph's nodes.
    /// </summary>
    /// <remarks>
    /// The <see cref="Binding.Path"/> property has to be set must be set to some non-null non-empty id
    /// value. The setter of this property triggers an update of the graph structure and visual appearance.
    /// </remarks>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase NodeIdBinding
    {
      get { return nodeIDBinding; }
      set
      {
        nodeIDBinding = value;
        Update();
      }
    }

    /// <summary>
    /// Gets or sets a <see cref="System.Windows.Data.Binding"/> that is used to determine the
    /// source parts of the ids the business objects that represent the graph's edges.
    /// </summary>
    /// <remarks>
    /// The <see cref="Binding.Path"/> property has to be set must be set to some non-null non-empty id
    /// value. The setter of this property triggers an update of the graph structure and visual appearance.
    /// </remarks>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase SourceNodeBinding
    {
      get { return sourceIDPartBinding; }
      set
      {
        sourceIDPartBinding = value;
        Update();
      }
    }

    /// <summary>
    /// Gets or sets a <see cref="System.Windows.Data.Binding"/> that is used to determine the group of a node.
    /// </summary>
    /// <remarks>
    /// The <see cref="Binding.Path"/> property has to be set must be set to some non-null non-empty id
    /// value. The setter of this property triggers an update of the graph structure and visual appearance.
    /// </remarks>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase GroupBinding
    {
      get { return groupBinding; }
      set
      {
        groupBinding = value;
        Update();
      }
    }

    /// <summary>
    /// Gets or sets a <see cref="System.Windows.Data.Binding"/> that is used to determine edge label.
    /// </summary>
    /// <remarks>
    /// The <see cref="Binding.Path"/> property has to be set must be set to some non-null non-empty id
    /// value. The setter of this property triggers an update of the graph structure and visual appearance.
    /// </remarks>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase EdgeLabelBinding
    {
      get { return labelBinding; }
      set
      {
        labelBinding = value;
        Update();
      }
    }

    /// <summary>
    /// Gets or sets a <see cref="System.Windows.Data.Binding"/> that is used to determine the parent group
    /// of a group business object.
    /// </summary>
    /// <remarks>
    /// The <see cref="Binding.Path"/> property has to be set must be set to some non-null non-empty id
    /// value. The setter of this property triggers an update of the graph structure and visual appearance.
    /// </remarks>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase ParentGroupBinding
    {
      get { return parentGroupBinding; }
      set
      {
        parentGroupBinding = value;
        Update();
      }
    }

    /// <summary>
    /// Gets or sets a <see cref="System.Windows.Data.Binding"/> that is used to determine the
    /// target parts of the ids of the business objects that represent the graph's edges.
    /// </summary>
    /// <remarks>
    /// The <see cref="Binding.Path"/> property has to be set must be set to some non-null non-empty id
    /// value. The setter of this property triggers an update of the graph structure and visual appearance.
    /// </remarks>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase TargetNodeBinding
    {
      get { return targetIDPartBinding; }
      set
      {
        targetIDPartBinding = value;
        Update();
      }
    }

    /// <summary>
    /// Gets or sets a <see cref="System.Windows.Data.Binding"/> that is used to determine an initial layout x position of a node.
    /// </summary>
    /// <remarks>
    /// The setter of this property triggers an update of the graph structure and visual appearance.
    /// </remarks>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase LocationXBinding
    {
      get { return locationXBinding; }
      set
      {
        if (locationXBinding != value)
        {
          locationXBinding = value;
          Update();
        }
      }
    }
    
    /// <summary>
    /// Gets or sets a <see cref="System.Windows.Data.Binding"/> that is used to determine an initial layout y position of a node.
    /// </summary>
    /// <remarks>
    /// The setter of this property triggers an update of the graph structure and visual appearance.
    /// </remarks>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public BindingBase LocationYBinding
    {
      get { return locationYBinding; }
      set
      {
        if (locationYBinding != value)
        {
          locationYBinding = value;
          Update();
        }
      }
    }
    #endregion


    /// <summary>
    /// Gets the view of the business objects for the nodes.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public CollectionView Nodes
    {
      get { return nodeView; }
      internal set
      {
        // The old view is unsubscribed before it is replaced, so it can no longer change this
        // graph.
        DetachCollectionChanged(nodeView, OnNodeCollectionChanged);
        nodeView = value;
        AttachDynamicUpdateIfNecessary(nodeView, OnNodeCollectionChanged);
        Update();
      }
    }

    /// <summary>
    /// Gets the view of the business objects for the edges.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public CollectionView Edges
    {
      get { return edgeView; }
      internal set
      {
        DetachCollectionChanged(edgeView, OnEdgesCollectionChanged);
        edgeView = value;
        AttachDynamicUpdateIfNecessary(edgeView, OnEdgesCollectionChanged);
        Update();
      }
    }

    /// <summary>
    /// Gets the view of the business objects for the group nodes.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public CollectionView Groups
    {
      get { return groupView; }
      internal set
      {
        DetachCollectionChanged(groupView, OnGroupsCollectionChanged);
        groupView = value;
        AttachDynamicUpdateIfNecessary(groupView, OnGroupsCollectionChanged);
        Update();
      }
    }
    #endregion
    #endregion

    #region Events

    private void OnNodeCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
      switch (args.Action)
      {
        case NotifyCollectionChangedAction.Add:
          foreach (object item in args.NewItems)
          {
              AddNodeIfNecessary(item);
          }
          break;

        case NotifyCollectionChangedAction.Reset:
          Update();
          break;

        case NotifyCollectionChangedAction.Remove:
          foreach (object item in args.OldItems)
          {
              RemoveNode(item);
          }
          break;

        // The old items are removed before the new ones are added, so a replaced item that keeps
        // its identity is created again.
        case NotifyCollectionChangedAction.Replace:
          foreach (var item in args.OldItems) RemoveNode(item);
          foreach (object item in args.NewItems)
          {
              AddNodeIfNecessary(item);
          }
          break;

        // The order of items has no effect on the graph, so moves are ignored.
        case NotifyCollectionChangedAction.Move:
          break;

        // Any action other than the five standard ones is rejected.
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    private void OnGroupsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
      switch (args.Action)
      {
        case NotifyCollectionChangedAction.Add:
          foreach (object item in args.NewItems)
          {
            AddGroupIfNecessary(item);
          }
          break;

        case NotifyCollectionChangedAction.Reset:
          Update();
          break;

        case NotifyCollectionChangedAction.Remove:
          foreach (object item in args.OldItems)
          {
            RemoveGroupIfNecessary(item);
          }
          break;

        case NotifyCollectionChangedAction.Replace:
          foreach (var item in args.OldItems) RemoveGroupIfNecessary(item);
          foreach (object item in args.NewItems)
          {
            AddGroupIfNecessary(item);
          }
          break;

        case NotifyCollectionChangedAction.Move:
          break;

        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    private void OnEdgesCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
      switch (args.Action)
      {
        case NotifyCollectionChangedAction.Add:
          foreach (object item in args.NewItems)
          {
            AddEdgeIfNecessary(item);
          }
          break;

        case NotifyCollectionChangedAction.Reset:
          Update();
          break;

        case NotifyCollectionChangedAction.Remove:
          foreach (object item in args.OldItems)
          {
            RemoveEdge(item);
          }
          break;

        case NotifyCollectionChangedAction.Replace:
          foreach (object item in args.OldItems) RemoveEdge(item);
          foreach (object item in args.NewItems)
          {
            AddEdgeIfNecessary(item);
          }
          break;

        case NotifyCollectionChangedAction.Move:
          break;

        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    #endregion

    #region Node/Edge handling

    /// <summary>
    /// With LazyNodeDefinition on and no node id binding, removing an edge also releases one
    /// reference on each end. This can remove end nodes that were created only for edges.
    /// </summary>
    void RemoveEdge(object businessObject)
    {
      IEdge toRemove = edgeBusinessObjectMap.GetValue(businessObject);
      if (toRemove == null)
      {
        return;
      }
      if (Graph.Contains(toRemove))
      {
        Graph.Remove(toRemove);
      }
      edgeBusinessObjectMap.RemoveValue(businessObject);
      if (lazyNodeDefinition && nodeIDBinding == null)
      {
        RemoveNodeIfNecessary(valueHolder.Evaluate(businessObject, sourceIDPartBinding));
        RemoveNodeIfNecessary(valueHolder.Evaluate(businessObject, targetIDPartBinding));
      }
    }

    /// <summary>
    /// An edge business object already mapped to an edge is ignored. A repeated Add or duplicate
    /// list entries therefore give one edge only.
    /// </summary>
    void AddEdgeIfNecessary(object businessObject)
    {
      var edge = edgeBusinessObjectMap.GetValue(businessObject);
      if (edge == null)
      {
        var node1 = valueHolder.Evaluate(businessObject, sourceIDPartBinding);
        var node2 = valueHolder.Evaluate(businessObject, targetIDPartBinding);
        // A null source or target value means the edge is skipped for now. It is created on a
        // later Add of the same object or on the next full Update.
        if (node1 == null || node2 == null)
        {
          // otherwise simply return and wait until this method will be called again
          return;
        }
        INode sourceNode;
        INode targetNode;
        // With an id binding, end points are resolved only through ids of listed nodes, and no
        // node is created on demand. Lazy creation applies only when edges refer to the business
        // objects themselves.
        if (nodeIDBinding != null)
        {
          sourceNode = nodePartMap.GetValue(node1);
          targetNode = nodePartMap.GetValue(node2);
        }
        else
        {
          sourceNode = nodeBusinessObjectMap.GetValue(node1);
          // ensure node exists for lazy definition
          if (lazyNodeDefinition && sourceNode == null)
          {
            sourceNode = ComputeNodeForPart(node1);
          }
          targetNode = nodeBusinessObjectMap.GetValue(node2);
          // ensure node exists for lazy definition
          if (lazyNodeDefinition && targetNode == null)
          {
            targetNode = ComputeNodeForPart(node2);
          }
        }
        // ensure that both nodes are not null
        if (sourceNode != null && targetNode != null)
        {
          // create new edge
          edge = CreateEdge(Graph, sourceNode, targetNode, businessObject);
          //register mapping
          edgeBusinessObjectMap.SetValue(businessObject, edge);
          // update reference count
          if (lazyNodeDefinition && nodeIDBinding == null)
          {
            // The counts are keyed by the evaluated source and target values, the same keys that
            // RemoveEdge passes back to RemoveNodeIfNecessary.
            referenceCountMap[node1] = referenceCountMap[node1] + 1;
            referenceCountMap[node2] = referenceCountMap[node2] + 1;
          }
          // add label
          var label = valueHolder.Evaluate(businessObject, labelBinding);
          // A label is added only when the label binding is set and gives a non-null value.
          // ExtractText is therefore never called with null from here.
          if (label != null)
          {
            AddLabel(Graph, edge, label, EdgeDefaults.Labels.CreateStyle(edge),
                     EdgeDefaults.Labels.CreateLabelModelParameter(edge));
          }
        }
      }
    }

    void RemoveNode(object businessObject)
    {
      RemoveNodeIfNecessary(businessObject);
    }

    /// <summary>
    /// This handles both nodes from NodesSource and nodes created on demand for edge end points.
    /// With LazyNodeDefinition on, the node is kept while other references remain; edges count only
    /// when there is no node id binding. Example: a
    /// listed node with two edges has count 3; removing one edge leaves 2, and the node is removed
    /// only when the call comes in with a count of 1 or less.
    /// </summary>
    void RemoveNodeIfNecessary(object node)
    {
      if (node == null)
      {
        return;
      }
      // The map indexer is read for keys that may be missing and is expected to give the default
      // value, 0. An unknown key therefore falls through to the removal code below.
      if (lazyNodeDefinition && referenceCountMap[node] > 1)
      {
        referenceCountMap[node] = referenceCountMap[node] - 1;
        return;
      }
      // The node is removed from the graph only when it is still in it. A Reset or an earlier
      // removal may already have taken it out, and the map may then hold no entry at all.
      var model = nodeBusinessObjectMap.GetValue(node);
      if (Graph.Contains(model))
      {
        Graph.Remove(model);
      }
      referenceCountMap.RemoveValue(node);
      nodeBusinessObjectMap.RemoveValue(node);
      // nodePartMap is keyed by the id the binding gives now. If the id property changed after the
      // node was created, the old id entry is left in place.
      if (nodeIDBinding != null)
      {
        nodePartMap.RemoveValue(valueHolder.Evaluate(node, nodeIDBinding));
      }
    }

    /// <summary>
    /// With LazyNodeDefinition on, being listed in NodesSource counts as one reference. A node
    /// created on demand by an edge starts at 0 and only gets the edge's references. An
    /// edge-created node is therefore removed once its last edge is removed.
    /// </summary>
    void AddNodeIfNecessary(object node)
    {
      if (nodeBusinessObjectMap[node] == null)
      {
        ComputeNodeForPart(node);
      }
      if (lazyNodeDefinition)
      {
        referenceCountMap[node] = referenceCountMap[node] + 1;
      }
    }

    /// <summary>
    /// The count is set to 0 here. The callers add the references: AddNodeIfNecessary adds one for
    /// the list entry, and AddEdgeIfNecessary adds one per edge end when there is no node id binding.
    /// </summary>
    INode ComputeNodeForPart(object o)
    {
      // A node whose group value is null or unknown goes to the hierarchy root. Its group must
      // already have been added, which is why Update adds groups first.
      var nodeData = valueHolder.Evaluate(o, groupBinding);
      var group = groupMap.GetValue(nodeData);
      var unlinkedParent = group ?? groupedGraph.Hierarchy.Root;
      var location = ComputeLocation(o);
      // The style comes from NodeDefaults.CloneStyle. While the defaults still hold the shared
      // control style, that call goes through the overridable GetNodeStyle hook.
      var n = CreateNode(groupedGraph, unlinkedParent, Graph.NodeDefaults.CloneStyle(), location, o);
      referenceCountMap.SetValue(o, 0);
      nodeBusinessObjectMap.SetValue(o, n);
      // With an id binding, edges find nodes by the id value instead of by the business object
      // itself, so both maps are filled.
      if (nodeIDBinding != null)
      {
        nodePartMap.SetValue(valueHolder.Evaluate(o, nodeIDBinding), n);
      }
      return n;
    }

    /// <summary>
    /// Only values that are boxed doubles are used. An int, a string or null from the binding gives
    /// 0 on that axis. Example: X = 12.5 and Y = 7 (an int) give (12.5, 0).
    /// </summary>
    private PointD ComputeLocation(object o)
    {
      double x = 0d, y = 0d;
      if (locationXBinding != null)
      {
        var xo = valueHolder.Evaluate(o, locationXBinding);
        if (xo is double) x = (double) xo;
      }
      if (locationYBinding != null)
      {
        var yo = valueHolder.Evaluate(o, locationYBinding);
        if (yo is double) y = (double) yo;
      }
      return new PointD(x, y);
    }

    /// <summary>
    /// Removing a group from the graph also affects the nodes inside it. The mappings of those
    /// child nodes are left unchanged here.
    /// </summary>
    void RemoveGroupIfNecessary(object businessObject)
    {
      var model = groupMap.GetValue(businessObject);
      if (Graph.Contains(model))
      {
        Graph.Remove(model);
      }
      groupMap.RemoveValue(businessObject);
    }

    void AddGroupIfNecessary(object businessObject)
    {
      // The parent group must already be mapped, so parents have to come before their children in
      // GroupsSource. Otherwise the group is placed at the root.
      if (groupMap[businessObject] == null)
      {
        var parentGroup = valueHolder.Evaluate(businessObject, parentGroupBinding);
        var parent = groupMap.GetValue(parentGroup) ?? groupedGraph.Hierarchy.Root;
        var businessObjectGroup = CreateGroupNode(groupedGraph, parent, GroupNodeDefaults.CloneStyle(), businessObject);
        groupMap.SetValue(businessObject, businessObjectGroup);
      }
    }

    #endregion

    internal void ApplyNodesSource(IEnumerable old, IEnumerable node_source)
    {
      // A null source is treated as an empty collection, so the views are never null and Update
      // can always enumerate them.
      Nodes = CreateView(node_source ?? (IEnumerable) EmptyEnumerable<object>.Instance);
    }

    internal void ApplyEdgesSource(IEnumerable old, IEnumerable source_source)
    {
      if (source_source != null)
      {
        Edges = CreateView(source_source);
        return;
      }
      // A null edge source gives an empty view, so all edges are removed on the rebuild.
      Edges = CreateView((IEnumerable) EmptyEnumerable<object>.Instance);
    }

    internal void ApplyGroupsSource(IEnumerable old, IEnumerable group_source)
    {
      Groups = CreateView(group_source ?? (IEnumerable) EmptyEnumerable<object>.Instance);
    }

    /// <summary>
    /// Factory method for the view on the supplied collection.
    /// </summary>
    protected virtual CollectionView CreateView(IEnumerable enumerable)
    {
      return new CollectionView(enumerable);
    }

    #region Update

    private bool updatePending;

    /// <summary>
    /// Updates the diagram to visualize the contents of the business object collections.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This method can be used to update the visualization when the underlying data collection did
    /// not raise a <see cref="INotifyCollectionChanged.CollectionChanged"/> event but did really change.
    /// </para>
    /// </remarks>
    private void Update()
    {
      // Set only while the constructor runs. The property setters it calls (LazyNodeDefinition,
      // Nodes, Edges, Groups) would otherwise rebuild the graph before every view exists, and
      // enumerating a null view would throw.
      if (inInitialization)
      {
        return;
      }
      // Between BeginInit and EndInit, any number of property changes collapse into one pending
      // flag. EndInit then does a single rebuild instead of one per setter.
      if (isInInit)
      {
        updatePending = true;
        // updates are known to be performed later as we are in initialization
        return;
      }
      // A full rebuild: the graph and the lookup maps are cleared, then everything is recreated
      // from the three views. Lookups made earlier with GetNode and similar methods stop matching
      // afterwards.
      var instance = Graph;
      instance.Clear();
      nodeBusinessObjectMap.Clear();
      nodePartMap.Clear();
      edgeBusinessObjectMap.Clear();
      groupMap.Clear();
      // The order matters. Groups come first because nodes look up their parent in groupMap. Nodes
      // come before edges because edges look up their end nodes in the node maps. Swapping the
      // loops would put nodes at the root and drop edges.
      foreach (var group in Groups)
      {
        AddGroupIfNecessary(group);
      }
      foreach (object node in Nodes)
      {
        AddNodeIfNecessary(node);
      }
      foreach (var edge in Edges)
      {
        AddEdgeIfNecessary(edge);
      }
    }
    #endregion

    #region Style logic

    /// <summary>
    /// Retrieves the <see cref="INodeStyle"/> that is used for newly created nodes.
    /// </summary>
    /// <returns>The node style for a new node.</returns>
    [NotNull]
    protected virtual INodeStyle GetNodeStyle()
    {
      return ((INodeStyleProvider) this).GetNodeStyleInstance();
    }

    INodeStyle INodeStyleProvider.CreateNodeStyle()
    {
      return GetNodeStyle();
    }

    /// <summary>
    /// The style is created once and then shared. Its control style is taken from the property
    /// value at that time, and later changes come through the property callback.
    /// </summary>
    INodeStyle INodeStyleProvider.GetNodeStyleInstance()
    {
      if (nodeStyle == null)
      {
        var style = new ControlNodeStyle();
        style.SetControlStyle(NodeControlStyle);
        nodeStyle = style;
      }
      return nodeStyle;
    }

    /// <summary>
    /// Retrieves the <see cref="INodeStyle"/> that is used for newly created group nodes.
    /// </summary>
    /// <returns>The node style for a new group node.</returns>
    [NotNull]
    protected virtual INodeStyle GetGroupNodeStyle()
    {
      return ((INodeStyleProvider)this).GetGroupNodeStyleInstance();
    }

    INodeStyle INodeStyleProvider.CreateGroupNodeStyle()
    {
      return GetGroupNodeStyle();
    }

    INodeStyle INodeStyleProvider.GetGroupNodeStyleInstance()
    {
      if (groupNodeStyle == null)
      {
        var style = new ControlNodeStyle();
        style.SetControlStyle(GroupNodeControlStyle);
        groupNodeStyle = style;
      }
      return groupNodeStyle;
    }

    /// <summary>
    /// Retrieves the <see cref="ILabelStyle"/> that is used for newly created edge labels.
    /// </summary>
    /// <returns>The label style for a new edge label.</returns>
    [NotNull]
    protected virtual ILabelStyle GetEdgeLabelStyle()
    {
      return ((INodeStyleProvider)this).GetEdgeLabelStyleInstance();
    }

    ILabelStyle INodeStyleProvider.CreateEdgeLabelStyle()
    {
      return GetEdgeLabelStyle();
    }

    ILabelStyle INodeStyleProvider.GetEdgeLabelStyleInstance()
    {
      if (edgeLabelStyle == null)
      {
        var style = new ControlLabelStyle();
        style.SetControlStyle(EdgeLabelControlStyle);
        edgeLabelStyle = style;
      }
      return edgeLabelStyle;
    }

    /// <summary>
    /// Determines the size a newly created node should have.
    /// </summary>
    /// <param name="node">The node to determine the size for.</param>
    /// <returns>The preferred size of the node's control style or the default node size.</returns>
    protected virtual SizeD GetPreferredNodeSize([NotNull] INode node)
    {
      // Only ControlNodeStyle can measure its content. Any other style gets the default size from
      // NodeDefaults.
      if (!(node.Style is ControlNodeStyle))
      {
        return Graph.NodeDefaults.Size;
      }
      return ((ControlNodeStyle) node.Style).GetPreferredSize(node, null);
    }

    /// <summary>
    /// Hook that is called by this <see cref="GraphSource"/> in order to
    /// create new <see cref="INode"/> instances.
    /// </summary>
    /// <param name="groupedGraph">The grouping support to add the node to.</param>
    /// <param name="parent">The parent group node the node should be added to.</param>
    /// <param name="nodeStyle">The style of the new node.</param>
    /// <param name="location">The location the node should have.</param>
    /// <param name="o">The node object from the <see cref="Nodes"/> source that might be use by a sub-class to pass additional information to a newly
    /// created node.</param>
    /// <returns>Should return the <see cref="INode"/> that has been created.</returns>
    /// <remarks>
    /// The default implementation resizes the node to its preferred size.
    /// </remarks>
    protected virtual INode CreateNode(
        IGroupingSupport groupedGraph, 
            INode parent, 
            INodeStyle nodeStyle, 
            PointD location, 
            object o)
    {
      // The node is created at the location with a temporary 50 x 50 size. It is then resized to
      // its preferred size, because the control style needs the created node to measure.
      var node = groupedGraph.CreateNode(parent, new RectD(location.X, location.Y, 50d, 50d), nodeStyle, o);
      var preferredSize = GetPreferredNodeSize(node);
      // The top-left location is kept and only the size changes. Example: location (10, 20) with a
      // preferred size of 80 x 30 gives bounds (10, 20, 80, 30).
      groupedGraph.Graph.SetBounds(node, new RectD(node.Layout.GetLocation(), preferredSize));
      return node;
    }

    /// <summary>
    /// Hook that is called by this <see cref="GraphSource"/> in order to
    /// create new group nodes.
    /// </summary>
    /// <param name="groupedGraph">The grouping support to add the group node to.</param>
    /// <param name="parent">The parent group node the group node should be added to - never <code>null</code>.</param>
    /// <param name="nodeStyle">This node style of the new node - never <code>null</code>.</param>
    /// <param name="o">The group node object from the <see cref="GroupsSource"/> source that might be use by a sub-class to pass additional information to a newly
    /// created node.</param>
    /// <returns>Should return the <see cref="INode"/> that has been created.</returns>
    protected virtual INode CreateGroupNode(
        IGroupingSupport groupedGraph,
        INode parent,
        INodeStyle nodeStyle,
        object o)
    {
      // Group nodes get a fixed 50 x 50 box at the origin and are not resized here.
      return groupedGraph.CreateGroupNode(parent, new RectD(0d, 0d, 50d, 50d), nodeStyle, o);
    }

    /// <summary>
    /// Hook that is called by this <see cref="GraphSource"/> in order to
    /// create new <see cref="IEdge"/> instances.
    /// </summary>
    /// <param name="graph">The graph to add the edge to.</param>
    /// <param name="sourceNode">The source node the edge should have.</param>
    /// <param name="targetNode">The target node the edge should have.</param>
    /// <param name="o">The edge object from the <see cref="Edges"/> source that might be use by a sub-class to pass additional information to a newly
    /// created edge.</param>
    /// <returns>Should return the <see cref="IEdge"/> that has been created.</returns>
    protected virtual IEdge CreateEdge(
        IGraph graph,
        INode sourceNode,
        INode targetNode,
        object o)
    {
      return graph.CreateEdge(sourceNode, targetNode, graph.EdgeDefaults.CloneStyle(), o);
    }

    /// <summary>
    /// Hook that is called by this <see cref="GraphSource"/> in order to
    /// add label to the new <see cref="IEdge"/> instances.
    /// </summary>
    /// <param name="graph">The graph to operate on.</param>
    /// <param name="edge">The edge the label should be added to.</param>
    /// <param name="labels">The object that acts as the label's content.</param>
    /// <param name="labelStyle">The <see cref="ILabelStyle"/> the label should use.
    /// </param>
    /// <param name="labelModelParameter">The <see cref="ILabelModelParameter"/> instance that should be used to place the label.
    /// </param>
    /// <remarks>
    /// The default implementation uses implicit object to string conversion to derive the label's content.
    /// </remarks>
    protected virtual void AddLabel(IGraph graph, IEdge edge, object labels,
        ILabelStyle labelStyle, ILabelModelParameter labelModelParameter)
    {
      graph.AddLabel(edge, labelModelParameter, labelStyle, ExtractText(labels), labels);
    }

    /// <summary>
    /// Strings are used as they are, and XmlText nodes give their text value. Everything else uses
    /// ToString, so null must not reach this method.
    /// </summary>
    private static string ExtractText(object labels)
    {
      if (labels is string)
      {
        return (string) labels;
      }
      var xmlText = labels as XmlText;
      if (null != xmlText)
      {
        return xmlText.Value;
      }
      return labels.ToString();
    }

    /// <summary>
    /// Retrieves the business object from the <paramref name="graphElement"/>.
    /// </summary>
    /// <param name="graphElement">The graph element the retrieve the business object for.</param>
    /// <returns>The business object or <code>null</code> if no business object could be determined</returns>
    [CanBeNull]
    public object GetBusinessObject([NotNull] IModelItem graphElement)
    {
      return graphElement.Tag;
    }

    /// <summary>
    /// Retrieves the <see cref="INode"/> that corresponds to the supplied business object.
    /// </summary>
    /// <param name="businessObject">The <see cref="Nodes"/> business object to obtain the <see cref="INode"/> for.</param>
    /// <returns>The  <see cref="INode"/> that corresponds to the supplied business object or <code>null</code>
    /// if none could be determined.</returns>
    [CanBeNull]
    public INode GetNode([CanBeNull] object businessObject)
    {
      // An unknown or null business object gives null.
      return nodeBusinessObjectMap[businessObject];
    }

    /// <summary>
    /// Retrieves the group <see cref="INode"/> that corresponds to the supplied business object
    /// from the <see cref="GroupsSource"/> source.
    /// </summary>
    /// <param name="businessObject">The group business object to obtain the <see cref="INode"/> for.
    /// </param>
    /// <returns>The  <see cref="INode"/> that corresponds to the supplied business object or <code>null</code>
    /// if none could be determined.</returns>
    [CanBeNull]
    public INode GetGroupNode([CanBeNull] object businessObject)
    {
      return groupMap[businessObject];
    }

    /// <summary>
    /// Retrieves the <see cref="IEdge"/> that corresponds to the supplied business object.
    /// </summary>
    /// <param name="businessObject">The <see cref="Edges"/> business object to obtain the <see cref="IEdge"/> for.</param>
    /// <returns>The  <see cref="IEdge"/> that corresponds to the supplied business object or <code>null</code>
    /// if none could be determined.</returns>
    [CanBeNull]
    public IEdge GetEdgeByBusinessObject([CanBeNull] object businessObject)
    {
      return edgeBusinessObjectMap[businessObject];
    }


    /// <summary>
    /// Gets a converter that converts a business object into its <see cref="INode"/>.
    /// </summary>
    public IValueConverter ToNodeConverter
    {
      get { return toNodeConverter; }
    }
    /// <summary>
    /// Gets a converter that converts a business object into its <see cref="IEdge"/>.
    /// </summary>
    public IValueConverter ToEdgeConverter
    {
      get { return toEdgeConverter; }
    }

    /// <summary>
    /// Gets a converter that converts a graph element into its business object.
    /// </summary>
    public IValueConverter ToBusinessObjectConverter
    {
      get { return toBusinessObjectConverter; }
    }

    /// <summary>
    /// A pending update from an earlier, unfinished init block is dropped here.
    /// </summary>
    public void BeginInit()
    {
      isInInit = true;
      updatePending = false;
    }

    /// <summary>
    /// One rebuild is done only if a setter asked for it during init, and none is done otherwise.
    /// </summary>
    public void EndInit()
    {
      isInInit = false;
      if (updatePending)
      {
        Update();
        updatePending = false;
      }
    }

    #endregion

    #endregion
  }
}
