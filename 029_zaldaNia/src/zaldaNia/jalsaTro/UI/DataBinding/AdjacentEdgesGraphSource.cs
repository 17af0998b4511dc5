using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Xml;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.GraphControl;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.DataBinding
{
    /// <summary>
    /// A graph source that populates a graph for a group of business objects and their incident edges.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The provided business objects are taken from the <see cref="Nodes"/> collection and business objects
    /// for incident edges are taken from the given <see cref="OutEdgesBinding"/> and <see cref="InEdgesBinding"/>.
    /// </para>
    /// <para>
    /// While the graph is automatically populated at the time this graph source is created, subsequent changes
    /// of the collections are only tracked if <see cref="DynamicUpdates"/> is enabled.
    /// </para>
    /// <para>
    /// As <see cref="AdjacentEdgesGraphSource"/> pulls data also in the case that only the <see cref="InEdgesBinding"/> or
    /// the <see cref="OutEdgesBinding"/> is set, it is highly recommended to specify node IDs using the <see cref="NodeIdBinding"/>.
    /// </para>
    /// </remarks>
    [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false, ApplyToMembers= false)] 
    public class AdjacentEdgesGraphSource : DependencyObject, ISupportInitialize, INodeStyleProvider
    {
        private bool dynamicUpdates;
        private readonly bool isConstructing;
        private bool isInitializing;
        private bool hasUpdates;
        private BindingBase outEdgesBinding;
        private BindingBase inEdgesBinding;
        private BindingBase labelTextBinding;
        private BindingBase sourceNodeBinding;
        private BindingBase targetNodeBinding;
        private BindingBase nodeGroupBinding;
        private BindingBase edgeLabelBinding;
        private BindingBase parentGroupBinding;
        private BindingBase originXBinding;
        private BindingBase originYBinding;
        private CollectionView nodesView;
        private CollectionView groupsView;
        private INodeStyle nodeStyle;
        private INodeStyle groupNodeStyle;
        private readonly NodeConverter businessObjectToNodeConverter;
        private readonly EdgeConverter businessObjectToEdgeConverter;
        private readonly BusinessObjectConverter wrapperToTagConverter;
        private readonly IGroupingSupport groupedGraph;
        private GraphSource.ControlLabelStyle edgeLabelStyle;
        private readonly DefaultKeyMap<object, INode> nodesMap = new DefaultKeyMap<object, INode>();
        private readonly DefaultKeyMap<object, INode> nodeIdMap = new DefaultKeyMap<object, INode>();
        private readonly DefaultKeyMap<object, IEdge> edgesMap = new DefaultKeyMap<object, IEdge>();
        private readonly DefaultKeyMap<object, INode> groupNodeMap = new DefaultKeyMap<object, INode>();
        private readonly DefaultKeyMap<IEdge, AdjacentNodesGraphSource.EndpointPair> sourceAndTargetNodes = new DefaultKeyMap<IEdge, AdjacentNodesGraphSource.EndpointPair>();
        private readonly GraphSource.BindingEvaluator<object> lookupBindingSource = new GraphSource.BindingEvaluator<object>();
        private readonly GraphSource.BindingEvaluator<IEnumerable> edgesBindingSource = new GraphSource.BindingEvaluator<IEnumerable>();

        /// <summary>
        /// Creates a new instance with an empty graph.
        /// </summary>
        public AdjacentEdgesGraphSource()
        {
            // Keeps the property setters below from rebuilding the graph while the instance is
            // still being set up.
            isConstructing = true;
            IGraph graph = new DefaultGraph
                               {
                                   GroupingSupported = true,
                                   EdgeDefaults = new GraphSource.GraphEdgeDefaults(this),
                                   NodeDefaults = new GraphSource.ControlNodeDefaults(this)
                               };
            // Group defaults are set on the grouping support, not on the graph itself.
            groupedGraph = graph.GetRequired<IGroupingSupport>();
            groupedGraph.GroupNodeDefaults = new GraphSource.GroupControlNodeDefaults(this);
            Graph = graph;
            Nodes = new CollectionView(EmptyEnumerable<object>.Instance);
            Groups = new CollectionView(EmptyEnumerable<object>.Instance);
            businessObjectToNodeConverter = new NodeConverter(this);
            businessObjectToEdgeConverter = new EdgeConverter(this);
            wrapperToTagConverter = new BusinessObjectConverter(this);
            isConstructing = false;
        }

        #region public

        ///<summary>
        ///  Identifies the <see cref = "EdgeStyle" /> dependency property.
        ///</summary>
        ///<returns>
        ///  The identifier for the <see cref = "EdgeStyle" /> dependency property.
        ///</returns>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public static readonly DependencyProperty EdgeStyleProperty =
            DependencyProperty.Register("EdgeStyle", typeof(IEdgeStyle), typeof(AdjacentEdgesGraphSource));

        ///<summary>
        ///  Identifies the <see cref = "NodesSource" /> dependency property.
        ///</summary>
        ///<returns>
        ///  The identifier for the <see cref = "NodesSource" /> dependency property.
        ///</returns>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public static readonly DependencyProperty NodesSourceProperty =
            DependencyProperty.Register("NodesSource", typeof(IEnumerable), typeof(AdjacentEdgesGraphSource), new PropertyMetadata(null, OnNodesSourceChanged));

        ///<summary>
        ///  Identifies the <see cref = "GroupsSource" /> dependency property.
        ///</summary>
        ///<returns>
        ///  The identifier for the <see cref = "GroupsSource" /> dependency property.
        ///</returns>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public static readonly DependencyProperty GroupsSourceProperty =
            DependencyProperty.Register("GroupsSource", typeof(IEnumerable), typeof(AdjacentEdgesGraphSource), new PropertyMetadata(null, OnGroupsSourceChanged));

        ///<summary>
        ///  Identifies the <see cref = "NodeControlStyle" /> dependency property.
        ///</summary>
        ///<returns>
        ///  The identifier for the <see cref = "NodeControlStyle" /> dependency property.
        ///</returns>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public static readonly DependencyProperty NodeControlStyleProperty =
            DependencyProperty.Register("NodeControlStyle", typeof(Style), typeof(AdjacentEdgesGraphSource), new PropertyMetadata(null, OnNodeControlStyleChanged));

        ///<summary>
        ///  Identifies the <see cref = "GroupNodeControlStyle" /> dependency property.
        ///</summary>
        ///<returns>
        ///  The identifier for the <see cref = "GroupNodeControlStyle" /> dependency property.
        ///</returns>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public static readonly DependencyProperty GroupNodeControlStyleProperty =
            DependencyProperty.Register("GroupNodeControlStyle", typeof(Style), typeof(AdjacentEdgesGraphSource), new PropertyMetadata(null, OnGroupNodeControlStyleChanged));

        ///<summary>
        ///  Identifies the <see cref = "EdgeLabelControlStyle" /> dependency property.
        ///</summary>
        ///<returns>
        ///  The identifier for the <see cref = "EdgeLabelControlStyle" /> dependency property.
        ///</returns>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public static readonly DependencyProperty EdgeLabelControlStyleProperty =
            DependencyProperty.Register("EdgeLabelControlStyle", typeof(Style), typeof(GraphSource), new PropertyMetadata(null, OnEdgeLabelControlStyleChanged));

        private static void OnNodeControlStyleChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var source = (AdjacentEdgesGraphSource) dependencyObject;
            // Updates the shared cached node style in place so that existing nodes pick up the new
            // control style after the refresh.
            var style = ((INodeStyleProvider) source).GetDefaultNodeStyle() as GraphSource.ControlNodeStyle;
            if (style != null)
            {
                style.SetControlStyle((Style) args.NewValue);
                source.Graph.NodeDefaults.Style = style;
            }
            var graph = source.Graph;
            if (graph != null)
            {
                graph.RefreshDisplays();
            }
        }

        /// <summary>
        /// Gets or sets the style of the controls that display the nodes.
        /// </summary>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public Style NodeControlStyle
        {
            get { return (Style)GetValue(NodeControlStyleProperty); }
            set { SetValue(NodeControlStyleProperty, value); }
        }

        private static void OnGroupNodeControlStyleChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var source = (AdjacentEdgesGraphSource) dependencyObject;
            // Updates the shared cached group style in place so that existing group nodes pick up
            // the new control style after the refresh.
            var style = ((INodeStyleProvider) source).GetDefaultGroupNodeStyle() as GraphSource.ControlNodeStyle;
            if (style != null)
            {
                style.SetControlStyle((Style) args.NewValue);
                source.groupedGraph.GroupNodeDefaults.Style = style;
            }
            var graph = source.Graph;
            if (graph != null)
            {
                graph.RefreshDisplays();
            }
        }

        /// <summary>
        /// Gets or sets the style of the controls that display the group nodes.
        /// </summary>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public Style GroupNodeControlStyle
        {
            get { return (Style)GetValue(GroupNodeControlStyleProperty); }
            set { SetValue(GroupNodeControlStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the style of the controls that display the edge labels.
        /// </summary>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public Style EdgeLabelControlStyle
        {
            get { return (Style)GetValue(EdgeLabelControlStyleProperty); }
            set { SetValue(EdgeLabelControlStyleProperty, value); }
        }

        private static void OnEdgeLabelControlStyleChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var source = (AdjacentEdgesGraphSource) dependencyObject;
            // Updates the shared cached label style in place so that existing edge labels pick up
            // the new control style after the refresh.
            var style = ((INodeStyleProvider) source).GetDefaultEdgeLabelStyle() as GraphSource.ControlLabelStyle;
            if (style != null)
            {
                style.SetControlStyle((Style) args.NewValue);
                source.EdgeDefaults.Labels.Style = style;
            }
            var graph = source.Graph;
            if (graph != null)
            {
                graph.RefreshDisplays();
            }
        }

        /// <summary>
        /// Gets the default parameters for new nodes.
        /// </summary>
        /// <value>The node defaults.</value>
        /// <remarks>
        /// <p>
        /// You can use the ItemStyle property in combination with the NodeStyleControl for template-based node styling,
        /// where as binding-based styling is also supported.
        /// </p>
        /// </remarks>
        public INodeDefaults NodeDefaults
        {
            get { return Graph.NodeDefaults; }
        }

        ///<summary>
        ///  Gets the default parameters for new group nodes.
        ///</summary>
        ///<value>The group node defaults.</value>
        ///<remarks>
        ///  <p>
        ///    You can use the ItemStyle property in combination with the NodeStyleControl for template-based node styling,
        ///    where as binding-based styling is also supported.
        ///  </p>
        ///</remarks>
        public INodeDefaults GroupNodeDefaults
        {
            get { return groupedGraph.GroupNodeDefaults; }
        }

        /// <summary>
        /// Gets the default parameters for new edges.
        /// </summary>
        /// <value>The edge defaults.</value>
        /// <remarks>
        /// <p>
        /// You can use the LabelsSource and LabelStyle properties in combination with the EdgeLabelControlStyle
        /// for template-based edge label styling, where as binding-based styling is also supported.
        /// </p>
        /// <p>
        /// You can use the EdgeStyle property in combination with the EdgeStyleControl for template-based edge styling,
        /// where as binding-based styling is also supported.
        /// </p>
        /// </remarks>
        public IEdgeDefaults EdgeDefaults
        {
            get { return Graph.EdgeDefaults; }
        }

        ///<summary>
        ///  Gets or sets whether changes of the bound collections are applied to the graph.
        ///</summary>
        ///<remarks>
        ///  Changing this value rebuilds the graph.
        ///</remarks>
        [DefaultValue(false)]
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public bool DynamicUpdates
        {
            get { return dynamicUpdates; }
            set
            {
                // Only a real change rebuilds the graph and switches the collection handlers on or
                // off.
                if (dynamicUpdates != value)
                {
                    dynamicUpdates = value;
                    // Subscribes or unsubscribes according to the new value, so the handlers are
                    // attached at most once per switch.
                    AttachEventHandler(Nodes, Nodes_CollectionChanged);
                    AttachEventHandler(Groups, Groups_CollectionChanged);
                    Update();
                }
            }
        }

        // Attaches the handler while dynamic updates are enabled and detaches it otherwise.
        void AttachEventHandler(INotifyCollectionChanged view, NotifyCollectionChangedEventHandler onCollectionChanged)
        {
            if (view != null)
            {
                if (dynamicUpdates)
                {
                    view.CollectionChanged += onCollectionChanged;
                }
                else
                {
                    view.CollectionChanged -= onCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Gets the edge style for new edges.
        /// </summary>
        /// <value>The edge style.</value>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public IEdgeStyle EdgeStyle
        {
            get { return (IEdgeStyle)GetValue(EdgeStyleProperty); }
            set { SetValue(EdgeStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the mapping from business objects to their identifying names.
        /// </summary>
        /// <value>The node id mapping.</value>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public BindingBase NodeIdBinding
        {
            // The node id binding is stored in labelTextBinding; setting it to non-null switches
            // edge endpoint lookup from business objects to ids.
            get { return labelTextBinding; }
            set
            {
                labelTextBinding = value;
                Update();
            }
        }
        /// <summary>
        /// Gets or sets the mapping from business objects to their outgoing edge objects.
        /// </summary>
        /// <value>The outgoing edge mapping.</value>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public BindingBase OutEdgesBinding
        {
            get { return outEdgesBinding; }
            set
            {
                outEdgesBinding = value;
                Update();
            }
        }
        /// <summary>
        /// Gets or sets the mapping from business objects to their incoming edge objects.
        /// </summary>
        /// <value>The incoming edge mapping.</value>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public BindingBase InEdgesBinding
        {
            get { return inEdgesBinding; }
            set
            {
                inEdgesBinding = value;
                Update();
            }
        }
        /// <summary>
        /// Gets or sets the mapping from business objects to their source node business objects.
        /// </summary>
        /// <value>The source node mapping.</value>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public BindingBase SourceNodeBinding
        {
            get { return sourceNodeBinding; }
            set
            {
                sourceNodeBinding = value;
                Update();
            }
        }
        /// <summary>
        /// Gets or sets the mapping from business objects to their target node business objects.
        /// </summary>
        /// <value>The target node mapping.</value>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public BindingBase TargetNodeBinding
        {
            get { return targetNodeBinding; }
            set
            {
                targetNodeBinding = value;
                Update();
            }
        }
        /// <summary>
        /// Gets or sets the mapping from business objects to their group node business objects.
        /// </summary>
        /// <value>The group node mapping.</value>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public BindingBase GroupBinding
        {
            get { return nodeGroupBinding; }
            set
            {
                nodeGroupBinding = value;
                Update();
            }
        }
        /// <summary>
        /// Gets or sets the mapping from business objects to their edge label text binding.
        /// </summary>
        /// <value>The edge label text binding.</value>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public BindingBase EdgeLabelBinding
        {
            get { return edgeLabelBinding; }
            set
            {
                edgeLabelBinding = value;
                Update();
            }
        }
        /// <summary>
        /// Gets or sets the mapping from business objects to their parent group business objects.
        /// </summary>
        /// <value>The group parent mapping.</value>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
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
        /// Gets or sets the mapping from business objects to node's X coordinates.
        /// </summary>
        /// <value>The node x coordinates mapping.</value>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public BindingBase LocationXBinding
        {
            get { return originXBinding; }
            set
            {
                // Setting the same binding again does not rebuild the graph.
                if (originXBinding != value)
                {
                    originXBinding = value;
                    Update();
                }
            }
        }
        /// <summary>
        /// Gets or sets the mapping from business objects to node's Y coordinates.
        /// </summary>
        /// <value>The node y coordinates mapping.</value>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public BindingBase LocationYBinding
        {
            get { return originYBinding; }
            set
            {
                // Setting the same binding again does not rebuild the graph.
                if (originYBinding != value)
                {
                    originYBinding = value;
                    Update();
                }
            }
        }

        ///<summary>
        ///  Gets the actual graph filled based on the business objects.
        ///</summary>
        ///<returns>
        ///  A graph containing the provided business objects and their edges.
        ///</returns>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public IGraph Graph
        {
            get { return (IGraph) GetValue(GraphProperty); }
            internal set { SetValue(graphPropertyKey, value); }
        }

        private static void OnNodesSourceChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ((AdjacentEdgesGraphSource)dependencyObject).SetNodesFromSource((System.Collections.IEnumerable)args.OldValue, (System.Collections.IEnumerable)args.NewValue);
        }

        private static void OnGroupsSourceChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ((AdjacentEdgesGraphSource)dependencyObject).SetGroupsFromSource((System.Collections.IEnumerable)args.OldValue, (System.Collections.IEnumerable)args.NewValue);
        }

        /// <summary>
        /// Gets or sets the business objects to use for nodes.
        /// </summary>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public IEnumerable NodesSource
        {
            get { return (IEnumerable)GetValue(NodesSourceProperty); }
            set { SetValue(NodesSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the business objects to use for group nodes.
        /// </summary>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public IEnumerable GroupsSource
        {
            get { return (IEnumerable)GetValue(GroupsSourceProperty); }
            set { SetValue(GroupsSourceProperty, value); }
        }

        internal void SetNodesFromSource(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            // A null source is replaced by an empty view so Nodes is never null.
            Nodes = CreateCollectionView(newValue ?? EmptyEnumerable<object>.Instance);
        }

        internal void SetGroupsFromSource(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            // A null source is replaced by an empty view so Groups is never null.
            Groups = CreateCollectionView(newValue ?? EmptyEnumerable<object>.Instance);
        }

        ///<summary>
        ///  Creates a collection view for the given enumerable
        ///</summary>
        ///<param name="enumerable">An enumerable that implements <see cref="INotifyCollectionChanged"/></param>
        ///<returns>The built <see cref="CollectionView"/></returns>
        protected virtual CollectionView CreateCollectionView(IEnumerable enumerable)
        {
            var collection = new CollectionView(enumerable);
            return collection;
        }

        ///<summary>
        ///  Gets the possibly dynamic lists of business objects to use for nodes in the graph.
        ///</summary>
        ///<returns>A list of business objects.</returns>
        ///<remarks>
        ///  If this source supports automatic updates <see cref="DynamicUpdates"/>, the enumerator will also implement
        ///  <see cref="INotifyCollectionChanged"/> that can be used to track changes.
        ///</remarks>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public CollectionView Nodes
        {
            get
            {
                return nodesView;
            }
            internal set
            {
                // The handler is moved from the old view to the new one before the rebuild so
                // changes of a replaced collection no longer reach the graph.
                DetachEventHandler(nodesView, Nodes_CollectionChanged);
                nodesView = value;
                AttachEventHandler(nodesView, Nodes_CollectionChanged);
                Update();
            }
        }

        static void DetachEventHandler(INotifyCollectionChanged view, NotifyCollectionChangedEventHandler onCollectionChanged)
        {
            if (view != null)
                view.CollectionChanged -= onCollectionChanged;
        }

        ///<summary>
        ///  Gets the possibly dynamic lists of business objects to use for group nodes in the graph.
        ///</summary>
        ///<returns>A list of business objects.</returns>
        ///<remarks>
        ///  If this source supports automatic updates <see cref="DynamicUpdates"/>, the enumerator will also implement
        ///  <see cref="INotifyCollectionChanged"/> that can be used to track changes.
        ///</remarks>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public CollectionView Groups
        {
            get
            {
                return groupsView;
            }

            internal set
            {
                // The handler is moved from the old view to the new one before the rebuild so
                // changes of a replaced collection no longer reach the graph.
                DetachEventHandler(groupsView, Groups_CollectionChanged);
                groupsView = value;
                AttachEventHandler(groupsView, Groups_CollectionChanged);
                Update();
            }
        }

        private void Nodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Adding a business object also creates the edges it lists.
                case NotifyCollectionChangedAction.Add:
                    foreach (object businessObject in e.NewItems)
                    {
                        AddBusinessObject(businessObject);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    Update();
                    break;
                // Removal of a business object is skipped if it is still in Nodes, and otherwise
                // also takes away nodes it alone kept alive.
                case NotifyCollectionChangedAction.Remove:
                    foreach (object businessObject in e.OldItems)
                    {
                        RemoveBusinessObject(businessObject);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (object businessObject in e.OldItems)
                    {
                        RemoveBusinessObject(businessObject);
                    }
                    foreach (object businessObject in e.NewItems)
                    {
                        AddBusinessObject(businessObject);
                    }
                    break;
                // Order in the collection does not matter to the graph.
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void Groups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object o in e.NewItems)
                    {
                        AddGroupNode(o);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    Update();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (object o in e.OldItems)
                    {
                        RemoveGroupNode(o);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (object o in e.OldItems)
                    {
                        RemoveGroupNode(o);
                    }
                    foreach (object o in e.NewItems)
                    {
                        AddGroupNode(o);
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        // Adds the edge for an edge business object at the given node or registers the node at an existing edge.
        // node: the node the edge object belongs to
        // businessObject: the edge business object
        // incoming: whether the edge is an incoming edge of the node
        private void UpdateEdge(INode node, object businessObject, bool incoming)
        {
            // An edge object already seen from its other endpoint is not created twice; this
            // node's business object is only recorded as a further holder of the edge.
            IEdge edge = GetEdge(businessObject);
            if (edge != null)
            {
                sourceAndTargetNodes[edge].AddValue(GetBusinessObject(node));
                return;
            }
            // For an incoming edge the other node is the source, for an outgoing edge it is the
            // target.
            BindingBase otherNodeBinding = incoming ? sourceNodeBinding : targetNodeBinding;
            object otherBusinessObject = lookupBindingSource.Evaluate(businessObject, otherNodeBinding);
            INode otherNode;
            // With node ids, the other endpoint is looked up by id and must already exist; an edge
            // to an unknown id is dropped silently.
            if (labelTextBinding != null)
            {
                otherNode = nodeIdMap[otherBusinessObject];
            }
            else
            {
                // Without node ids, the other endpoint is the business object itself, and it is
                // added to the graph on demand even if it is not in Nodes; such extra nodes are
                // later removed by RemoveBusinessObject once nothing references them.
                if (otherBusinessObject != null && nodesMap[otherBusinessObject] == null)
                {
                    AddBusinessObject(otherBusinessObject);
                    edge = GetEdge(businessObject);
                    if (edge != null)
                    {
                        sourceAndTargetNodes[edge].AddValue(GetBusinessObject(node));
                        return;
                    }
                }
                otherNode = nodesMap[otherBusinessObject];
            }
            // Also reached when the binding yields null or an id with no node, so no edge is
            // created.
            if (otherNode == null)
            {
                return;
            }
            edge = incoming
                       ? CreateEdge(Graph, otherNode, node, businessObject)
                       : CreateEdge(Graph, node, otherNode, businessObject);
            edgesMap.SetValue(businessObject, edge);
            // The pair starts with this node's business object only; the other endpoint joins when
            // its own edge collection lists the same edge object.
            sourceAndTargetNodes[edge] = new AdjacentNodesGraphSource.EndpointPair(GetBusinessObject(node));
            var labelObject = lookupBindingSource.Evaluate(businessObject, edgeLabelBinding);
            // A label is only added when EdgeLabelBinding yields a non-null value.
            if (labelObject != null)
            {
                AddEdgeLabel(Graph, edge, labelObject, EdgeDefaults.Labels.CloneStyle(edge), EdgeDefaults.Labels.GetLayoutParameter(edge));
            }
        }

        // Removes the incoming or outgoing edges of a node and creates them anew from the edges binding.
        private void ResetEdges(INode node, bool incoming)
        {
            // Rebuilds one side of a node's edges after a Reset of its edge collection.
            object businessObject = GetBusinessObject(node);

            // nodes at the other end of the removed edges
            List<INode> otherNodesForNode = new List<INode>();

            // incoming/outgoing edges for node
            List<IEdge> edgesForNode = new List<IEdge>(incoming ? GraphExtensions.GetIncomingEdges(Graph, node) : GraphExtensions.GetOutgoingEdges(Graph, node));

            foreach (IEdge edge in edgesForNode)
            {
                AdjacentNodesGraphSource.EndpointPair pair = sourceAndTargetNodes[edge];
                // keep edges that are still referenced by other nodes
                if (pair != null && (!pair.RemoveValue(businessObject) || !pair.IsEmpty()))
                {
                    continue;
                }
                otherNodesForNode.Add((INode)(incoming ? edge.SourcePort.Owner : edge.TargetPort.Owner));

                Remove(edge);
                if (Graph.Contains(edge))
                {
                    Graph.Remove(edge);
                }
            }

            // Removed edges may leave behind nodes that were added only as edge endpoints; those
            // not in Nodes are removed, together with anything only they kept alive.
            foreach (INode n in otherNodesForNode)
            {
                object otherBusinessObject = GetBusinessObject(n);
                if (otherBusinessObject == null || !Graph.Contains(n))
                {
                    continue;
                }
                // Nodes from the Nodes collection are never removed by edge changes.
                if (Nodes.Contains(otherBusinessObject))
                {
                    continue;
                }
                RemoveBusinessObject(otherBusinessObject);
            }

            // Recreates the edges from the current value of the edges binding. The handler already
            // attached to the collection stays in use.
            BindingBase edgesBinding = incoming ? InEdgesBinding : OutEdgesBinding;
            IEnumerable edgesEnum = edgesBinding != null ? edgesBindingSource.Evaluate(businessObject, edgesBinding) : null;
            if (edgesEnum != null)
            {
                foreach (object edge in edgesEnum)
                {
                    UpdateEdge(node, edge, incoming);
                }
            }
        }

        private void AddBusinessObject(object businessObject)
        {
            // Idempotent: a business object that already has a node, for example one added earlier
            // as an edge endpoint, is left as it is.
            if (nodesMap[businessObject] != null)
            {
                // nothing to do
                return;
            }
            CreateNode(businessObject);

            AddEdges(businessObject, true);
            AddEdges(businessObject, false);
        }

        private INode CreateNode(object businessObject)
        {
            object groupBusinessObject = lookupBindingSource.Evaluate(businessObject, nodeGroupBinding);
            // A null or unknown group business object places the node at the hierarchy root.
            INode groupNode = groupNodeMap.GetValue(groupBusinessObject) ?? groupedGraph.Hierarchy.Root;

            var node = CreateNode(groupedGraph, groupNode, Graph.NodeDefaults.CloneStyle(), CreateNodePosition(businessObject), businessObject);

            nodesMap.SetValue(businessObject, node);
            if (labelTextBinding != null)
            {
                // When ids are used, the id value from NodeIdBinding becomes the key; two objects
                // with the same id leave the later node in nodeIdMap.
                nodeIdMap.SetValue(lookupBindingSource.Evaluate(businessObject, labelTextBinding), node);
            }
            return node;
        }
        // Gets the node position for the given object by evaluating the location binding. 
        private PointD CreateNodePosition(object obj)
        {
            // A coordinate whose binding is missing or does not yield a boxed double stays 0, so
            // an int or string value is ignored. Example: X bound to 12.5 and Y bound to 7 (int)
            // gives (12.5, 0).
            double x = 0;
            double y = 0;
            if (originXBinding != null)
            {
                var valX = lookupBindingSource.Evaluate(obj, originXBinding);
                if (valX is double)
                {
                    x = (double)valX;
                }
            }
            if (originYBinding != null)
            {
                var valY = lookupBindingSource.Evaluate(obj, originYBinding);
                if (valY is double)
                {
                    y = (double)valY;
                }
            }
            return new PointD(x, y);
        }

        private void RemoveGroupNode(object businessObject)
        {
            INode node = groupNodeMap.GetValue(businessObject);
            if (Graph.Contains(node))
            {
                Graph.Remove(node);
            }
            groupNodeMap.RemoveValue(businessObject);
        }
        private void AddGroupNode(object businessObject)
        {
            // A group business object that already has a group node is ignored, so duplicates in
            // Groups create one node.
            if (groupNodeMap[businessObject] == null)
            {
                object parentGroupBusinessObject = lookupBindingSource.Evaluate(businessObject, parentGroupBinding);
                // A parent group not yet created, or null, puts the group at the root.
                INode parentGroup = groupNodeMap.GetValue(parentGroupBusinessObject) ?? groupedGraph.Hierarchy.Root;
                
                var node = CreateGroupNode(groupedGraph, parentGroup, GetGroupNodeStyle(), businessObject);
                groupNodeMap.SetValue(businessObject, node);
            }
        }

        void AddEdges(object businessObject, bool incoming)
        {
            BindingBase edgesBinding = incoming ? InEdgesBinding : OutEdgesBinding;
            if (edgesBinding != null)
            {
                UpdateEdges(GetEdgesBindingValue(businessObject, edgesBinding, incoming), businessObject, incoming);
            }
        }

        void UpdateEdges(IEnumerable edgesEnum, object businessObject, bool incoming)
        {
            INode node = GetNode(businessObject);
            // A null edge collection creates no edges and gets no view.
            if (edgesEnum == null)
            {
                return;
            }
            // With dynamic updates, each node's edge collection gets its own view and handler, so
            // later adds, removes and resets of that collection update the graph.
            if (DynamicUpdates)
            {
                ICollectionView notifyingCollection = CreateCollectionView(edgesEnum);
                // The handler is held in an array so the anonymous method can refer to itself and
                // unsubscribe.
                var handlers = new NotifyCollectionChangedEventHandler[1];
                handlers[0] = delegate(object sender, NotifyCollectionChangedEventArgs a)
                    {
                        if (!dynamicUpdates)
                        {
                            return;
                        }
                        // Once the node has left the graph, the handler unsubscribes itself on the
                        // next change instead of acting on a stale node.
                        if (!Graph.Contains(node))
                        {
                            ((ICollectionView)sender).CollectionChanged -= handlers[0];
                            return;
                        }
                        switch (a.Action)
                        {
                            case NotifyCollectionChangedAction.Reset:
                                ResetEdges(node, incoming);
                                return;
                            default:
                                throw new ArgumentOutOfRangeException();
                            case NotifyCollectionChangedAction.Add:
                                foreach (object edge in a.NewItems)
                                {
                                    UpdateEdge(node, edge, incoming);
                                }
                                break;
                            case NotifyCollectionChangedAction.Replace:
                                foreach (object edge in a.OldItems)
                                {
                                    RemoveEdge(edge, incoming);
                                }
                                foreach (object edge in a.NewItems)
                                {
                                    UpdateEdge(node, edge, incoming);
                                }
                                break;
                            case NotifyCollectionChangedAction.Remove:
                                foreach (object edge in a.OldItems)
                                {
                                    RemoveEdge(edge, incoming);
                                }
                                break;
                            case NotifyCollectionChangedAction.Move:
                                break;
                        }
                    };
                notifyingCollection.CollectionChanged += handlers[0];
            }
            foreach (object edge in edgesEnum)
            {
                UpdateEdge(node, edge, incoming);
            }
        }

        // Collects the nodes that are connected to the given node by shared edges.
        // Returns false if the node is not in the graph or one of the collected nodes belongs to Nodes.
        // component: receives the collected nodes
        // border: receives the adjacent nodes that are not connected by shared edges
        bool CollectUnreferencedNodes(INode from, ISet<INode> component, ISet<INode> border)
        {
            if (!Graph.Contains(from))
            {
                return false;
            }
            // Depth-first walk over nodes joined by edges that both endpoints list; a node reached
            // only through an edge the other side does not hold goes to border instead.
            Stack<INode> stack = new Stack<INode>();
            stack.Push(from);
            while (stack.Count > 0)
            {
                INode current = stack.Pop();
                object businessObject = GetBusinessObject(current);
                if (component.Contains(current))
                {
                    continue;
                }
                // Items without a business object are not followed.
                if (businessObject == null)
                {
                    continue;
                }
                component.Add(current);
                border.Remove(current);
                // Reaching a node from Nodes means the whole component is still anchored, so
                // nothing in it may be removed.
                if (Nodes.Contains(businessObject))
                {
                    return false;
                }
                foreach (IEdge edge in GraphExtensions.GetEdges(Graph, current))
                {
                    AdjacentNodesGraphSource.EndpointPair pair = sourceAndTargetNodes[edge];
                    if (pair == null)
                    {
                        continue;
                    }
                    INode target = (INode)(edge.SourcePort.Owner == current ? edge.TargetPort.Owner : edge.SourcePort.Owner);
                    if (pair.HasValue(GetBusinessObject(target)))
                    {
                        stack.Push(target);
                    }
                    else
                    {
                        if (component.Contains(target))
                        {
                            continue;
                        }
                        border.Add(target);
                    }
                }
            }
            return true;
        }

        // Removes the edge of an edge business object from the given side and the node at its other end if it is no longer needed.
        private void RemoveEdge(object edgeBusinessObject, bool incoming)
        {
            IEdge edge = GetEdge(edgeBusinessObject);
            if (edge == null)
            {
                return;
            }
            // ownNode is the node whose collection lost the edge object, otherNode the one at the
            // far end.
            IPortOwner ownNode = incoming ? edge.TargetPort.Owner : edge.SourcePort.Owner;
            IPortOwner otherNode = incoming ? edge.SourcePort.Owner : edge.TargetPort.Owner;
            AdjacentNodesGraphSource.EndpointPair pair = sourceAndTargetNodes[edge];
            if (pair == null)
            {
                return;
            }
            // Only acts when ownNode actually held the edge; the edge itself is removed only after
            // the other endpoint no longer holds it either.
            if (pair.RemoveValue(GetBusinessObject(ownNode)))
            {
                object businessObject = GetBusinessObject(otherNode);
                if (pair.IsEmpty())
                {
                    Remove(edge);
                    if (Graph.Contains(edge))
                    {
                        Graph.Remove(edge);
                    }
                }
                // The far node is then removed if it is not in Nodes and nothing from Nodes still
                // reaches it.
                RemoveBusinessObject(businessObject);
            }
        }

        // Removes the node of a business object that is not in Nodes, together with all nodes that only it keeps alive.
        private void RemoveBusinessObject(object businessObject)
        {
            // Nodes from the Nodes collection are never removed here.
            if (Nodes.Contains(businessObject))
            {
                return;
            }
            HashSet<INode> component = new HashSet<INode>();
            // Work list of candidate nodes; each removal puts its border nodes on the list, since
            // they may have lost their last anchor.
            HashSet<INode> pending = new HashSet<INode> { GetNode(businessObject) };
            while (pending.Count > 0)
            {
                INode current = ReferenceHandleFilter.GetFirst<INode>(pending);
                component.Clear();
                HashSet<INode> border = new HashSet<INode>();
                if (CollectUnreferencedNodes(current, component, border))
                {
                    foreach (INode node in component)
                    {
                        DeleteNode(GetBusinessObject(node));
                    }
                    pending.UnionWith(border);
                }
                // The current node is dropped whether or not it was removed, so the loop ends once
                // no new border nodes appear.
                pending.Remove(current);
            }
        }

        // Removes the node of the business object and its edges from the graph.
        private void DeleteNode(object businessObject)
        {
            INode node = nodesMap.GetValue(businessObject);
            if (Graph.Contains(node))
            {
                // Only the map entries of the edges are dropped here; removing the node from the
                // graph also removes its edges.
                foreach (IEdge edge in GraphExtensions.GetEdges(Graph, node))
                {
                    Remove(edge);
                }
                Graph.Remove(node);
            }
            nodesMap.RemoveValue(businessObject);
        }

        /// <summary>
        /// Rebuilds the whole graph from Groups and Nodes; skipped while the constructor runs and
        /// deferred while between BeginInit and EndInit, where it only records that a rebuild is
        /// pending.
        /// </summary>
        private void Update()
        {
            if (isConstructing)
            {
                return;
            }
            if (isInitializing)
            {
                hasUpdates = true;
                return;
            }
            // All maps, including sourceAndTargetNodes, are cleared together with the graph.
            Graph.Clear();
            sourceAndTargetNodes.Clear();
            nodesMap.Clear();
            nodeIdMap.Clear();
            edgesMap.Clear();
            groupNodeMap.Clear();

            // Group nodes are created first so that CreateNode can find a node's group in
            // groupNodeMap; a group whose parent group comes later in Groups ends up under the
            // root instead.
            foreach (object groupBusinessObject in Groups)
            {
                AddGroupNode(groupBusinessObject);
            }

            // All nodes are created before any edge so that, when NodeIdBinding is set, UpdateEdge
            // can resolve the other endpoint through nodeIdMap regardless of the order of Nodes.
            foreach (object businessObject in Nodes)
            {
                CreateNode(businessObject);
            }

            // Each node contributes both its incoming and its outgoing edge objects; an edge
            // object listed at both endpoints is created once and the second endpoint is only
            // registered in its EndpointPair.
            foreach (object businessObject in Nodes)
            {
                AddEdges(businessObject, true);
                AddEdges(businessObject, false);
            }
        }

        /// <summary>
        /// Returns the style to be used for new nodes.
        /// </summary>
        /// <returns>The node style</returns>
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
            // Created lazily once and shared by all nodes; later style changes update this
            // instance.
            if (nodeStyle == null)
            {
                var style = new GraphSource.ControlNodeStyle();
                style.SetControlStyle(NodeControlStyle);
                nodeStyle = style;
            }
            return nodeStyle;
        }

        /// <summary>
        /// Returns the style to be used for new group nodes.
        /// </summary>
        /// <returns>The group node style</returns>
        [NotNull]
        protected virtual INodeStyle GetGroupNodeStyle()
        {
            return ((INodeStyleProvider) this).GetDefaultGroupNodeStyle();
        }

        INodeStyle INodeStyleProvider.GetGroupNodeStyle()
        {
            return GetGroupNodeStyle();
        }

        INodeStyle INodeStyleProvider.GetDefaultGroupNodeStyle()
        {
            if (groupNodeStyle == null)
            {
                var style = new GraphSource.ControlNodeStyle();
                style.SetControlStyle(GroupNodeControlStyle);
                groupNodeStyle = style;
            }
            return groupNodeStyle;
        }

        /// <summary>
        /// Returns the label style instance to be used for edge labels
        /// </summary>
        /// <returns>The label style instance</returns>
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
            if (edgeLabelStyle == null)
            {
                var style = new GraphSource.ControlLabelStyle();
                style.SetControlStyle(EdgeLabelControlStyle);
                edgeLabelStyle = style;
            }
            return edgeLabelStyle;
        }

        /// <summary>
        /// Gets the preferred size for a node
        /// </summary>
        /// <param name="node">The node</param>
        protected virtual SizeD GetPreferredSize([NotNull] INode node)
        {
            // Only control node styles can measure a preferred size; other styles use the default
            // node size.
            return node.Style is GraphSource.ControlNodeStyle
                       ? ((GraphSource.ControlNodeStyle)node.Style).GetPreferredSize(node, null)
                       : Graph.NodeDefaults.Size;
        }

        /// <summary>
        /// Creates a node using the passed parameters
        /// </summary>
        ///  <param name="groupedGraph">The graph for which the node is created</param>
        ///  <param name="parent">The parent</param>
        ///  <param name="nodeStyle">The node style</param>
        ///  <param name="location">The initial node location</param>
        ///  <param name="o">The business object for which the node is created</param>
        protected virtual INode CreateNode(IGroupingSupport groupedGraph, INode parent, INodeStyle nodeStyle, PointD location, object o)
        {
            // The node is created with a 50 by 50 placeholder size and then resized to the
            // preferred size of its style, keeping the location from the bindings.
            var node = groupedGraph.CreateNode(parent, new RectD(location.X, location.Y, 50, 50), nodeStyle, o);
            SizeD preferredSize = GetPreferredSize(node);
            groupedGraph.Graph.SetBounds(node, new RectD(node.Layout.GetLocation(), preferredSize));
            return node;
        }
        
        /// <summary>
        /// Creates a group node using the passed parameters
        /// </summary>
        /// <param name="groupedGraph">The graph for which the group node is created</param>
        ///  <param name="parent">The parent</param>
        ///  <param name="nodeStyle">The node style</param>
        ///  <param name="o">The business object for which the group node is created</param>
        protected virtual INode CreateGroupNode(IGroupingSupport groupedGraph, INode parent, INodeStyle nodeStyle, object o)
        {
            // Group nodes start at the origin with a 50 by 50 size; no location binding is applied
            // to them.
            return groupedGraph.CreateGroupNode(parent, new RectD(0, 0, 50, 50), nodeStyle, o);
        }

        /// <summary>
        /// Creates the edge
        /// </summary>
        /// <param name="graph">The graph</param>
        /// <param name="sourceNode">The source node</param>
        /// <param name="targetNode">The target node</param>
        /// <param name="o">The source binding object</param>
        protected virtual IEdge CreateEdge(IGraph graph, INode sourceNode, INode targetNode, object o)
        {
            return graph.CreateEdge(sourceNode, targetNode, graph.EdgeDefaults.CloneStyle(), o);
        }

        // removes this edge from the maps
        private void Remove(IEdge edge)
        {
            // Drops the edge from both lookup maps; the graph item itself is removed by the
            // caller.
            edgesMap.RemoveValue(GetBusinessObject(edge));
            sourceAndTargetNodes.RemoveValue(edge);
        }

        /// <summary>
        /// Creates an edge label from the given arguments.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="edge">The edge.</param>
        /// <param name="labels">The label content - either a <see cref="string"/> or something else which 
        /// cannot be converted to a string directly</param>
        /// <param name="labelStyle">The style for the label</param>
        /// <param name="labelModelParameter">The model parameter for the label position</param>
        protected virtual void AddEdgeLabel(IGraph graph, IEdge edge, object labels, ILabelStyle labelStyle, ILabelModelParameter labelModelParameter)
        {
            GraphExtensions.AddLabel(graph, edge, labelModelParameter, labelStyle, GetLabelText(labels), labels);
        }

        /// <summary>
        /// Gets the business object for the provided graph item 
        /// </summary>
        /// <param name="graphElement">The representation of the graph item.</param>
        /// <returns>The business object that was passed to the existing item</returns>
        [CanBeNull]
        public object GetBusinessObject([NotNull] IModelItem graphElement)
        {
            return graphElement.Tag;
        }

        /// <summary>
        /// Gets the graph node for the provided business object.
        /// </summary>
        /// <remarks>
        /// This operation looks up the business object in the internal dictionary.
        /// </remarks>
        /// <param name="businessObject">The business object.</param>
        /// <returns>The graph element of the business object.</returns>
        [CanBeNull]
        public INode GetNode([CanBeNull] object businessObject)
        {
            return nodesMap[businessObject];
        }

        /// <summary>
        /// Gets the graph element that represents a group node for the provided business object.
        /// </summary>
        /// <remarks>
        /// This operation looks up the business object in the internal dictionary.
        /// </remarks>
        /// <param name="businessObject">The business object.</param>
        /// <returns>The graph element of the business object.</returns>
        [CanBeNull]
        public INode GetGroupNodeForBusinessObject([CanBeNull] object businessObject)
        {
            return groupNodeMap[businessObject];
        }

        /// <summary>
        /// Gets the graph element of the edge object.
        /// </summary>
        /// <param name="businessObject">The edge object.</param>
        /// <returns>The graph element of the edge object.</returns>
        [CanBeNull]
        public IEdge GetEdge([CanBeNull] object businessObject) { return edgesMap[businessObject]; }

        /// <summary>
        /// A value converter that converts a business object to its <see cref="INode"/>.
        /// </summary>
        /// <remarks>
        /// As this class is required for bindings, no action will be taken if the type of the business object
        /// does not match the target type.
        /// </remarks>
        public IValueConverter ToNodeConverter
        {
            get { return businessObjectToNodeConverter; }
        }
        /// <summary>
        /// A value converter that converts a business object to its <see cref="IEdge"/>.
        /// </summary>
        /// <remarks>
        /// As this class is required for bindings, no action will be taken if the type of the business object
        /// does not match the target type.
        /// </remarks>
        public IValueConverter ToEdgeConverter
        {
            get { return businessObjectToEdgeConverter; }
        }

        /// <summary>
        /// A value converter that converts a <see cref="IModelItem"/> to its business object.
        /// </summary>
        public IValueConverter ToBusinessObjectConverter
        {
            get { return wrapperToTagConverter; }
        }

        /// <seealso cref="M:System.ComponentModel.ISupportInitialize.BeginInit"/>
        /// <summary>
        /// Begins the initializing of this object.
        /// </summary>
        public void BeginInit()
        {
            // From here until EndInit, property changes only set hasUpdates instead of rebuilding.
            isInitializing = true;
            hasUpdates = false;
        }

        /// <seealso cref="M:System.ComponentModel.ISupportInitialize.EndInit"/>
        /// <summary>
        /// Ends the initializing of this object.
        /// </summary>
        /// <remarks>
        /// Rebuilds the graph if changes were made during initialization.
        /// </remarks>
        public void EndInit()
        {
            isInitializing = false;
            // Rebuilds once for all changes made during initialization, and not at all if there
            // were none.
            if (hasUpdates)
            {
                Update();
                hasUpdates = false;
            }
        }

        #endregion

        #region internal properties

        internal static readonly DependencyPropertyKey graphPropertyKey =
            DependencyProperty.RegisterReadOnly("Graph", typeof(IGraph), typeof(AdjacentEdgesGraphSource), new PropertyMetadata(null));

        ///<summary>
        ///  Identifies the <see cref = "Graph" /> dependency property.
        ///</summary>
        ///<returns>
        ///  The identifier for the <see cref = "Graph" /> dependency property.
        ///</returns>
        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)] 
        public static readonly DependencyProperty GraphProperty = graphPropertyKey.DependencyProperty;
        #endregion

        #region private

        private static string GetLabelText(object value)
        {
            if (value is string)
            {
                return (string)value;
            }
            if (value is XmlText)
            {
                return ((XmlText)value).Value;
            }
            // Any other value is shown through ToString; a null label never gets here because
            // UpdateEdge checks for it.
            return value.ToString();
        }

        private IEnumerable GetEdgesBindingValue(object businessObjectForNode, BindingBase edgesBinding, bool incoming)
        {
            // With dynamic updates, the edges binding is watched so that replacing the whole
            // collection removes the old edges and adds the new ones.
            if (DynamicUpdates)
            {
                var element = new BoundValueElement<IEnumerable>(businessObjectForNode, edgesBinding);
                element.AddValueChangedHandler(delegate(object _, ValueChangedEventArgs<IEnumerable> a)
                {
                    if (dynamicUpdates)
                    {
                        // Each edge object of the old collection is removed from this node's side
                        // before the new collection is applied.
                        if (a.OldValue != null)
                        {
                            foreach (object edgeBusinessObject in a.OldValue)
                            {
                                RemoveEdge(edgeBusinessObject, incoming);
                            }
                        }
                        UpdateEdges(a.NewValue, businessObjectForNode, incoming);
                    }
                });
                // Without dynamic updates the binding is evaluated once and not observed.
                return element.Value;
            }
            return edgesBindingSource.Evaluate(businessObjectForNode, edgesBinding);
        }

        /// <summary>
        /// A value converter that converts a business object to its <see cref="INode"/>.
        /// </summary>
        /// <remarks>
        /// As this class is required for bindings, no action will be taken if the type of the business object
        /// does not match the target type.
        /// </remarks>
        [ValueConversion(typeof(object), typeof(INode))]
        private sealed class NodeConverter : IValueConverter
        {
            private readonly AdjacentEdgesGraphSource graphSource;
            internal NodeConverter(AdjacentEdgesGraphSource graphSource)
            {
                this.graphSource = graphSource;
            }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return graphSource.GetNode(value);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                IModelItem wrapper = value as IModelItem;
                if (wrapper != null)
                {
                    var tag = wrapper.Tag;
                    // A null tag is returned only for reference target types; a non-null tag only
                    // if it fits the target type, otherwise the binding gets UnsetValue.
                    if (tag == null ? !targetType.IsValueType : targetType.IsInstanceOfType(tag))
                        return tag;
                }
                return DependencyProperty.UnsetValue;
            }
        }

        private sealed class EdgeConverter : IValueConverter
        {
            private readonly AdjacentEdgesGraphSource graphSource;

            internal EdgeConverter(AdjacentEdgesGraphSource graphSource)
            {
				this.graphSource = graphSource;
            }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return graphSource.GetEdge(value);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                IModelItem wrapper = value as IModelItem;
                if (wrapper != null)
                {
                    var tag = wrapper.Tag;
                    if (tag == null ? !targetType.IsValueType : targetType.IsInstanceOfType(tag))
                        return tag;
                }
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// A value converter that converts a <see cref="IModelItem"/> to its business object.
        /// </summary>
        private sealed class BusinessObjectConverter : IValueConverter
        {
            private readonly AdjacentEdgesGraphSource graphSource;
            internal BusinessObjectConverter(AdjacentEdgesGraphSource graphSource)
            {
				this.graphSource = graphSource;
            }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Anything that is not a model item yields UnsetValue, which leaves the binding
                // target unchanged.
                if (value == null || !(value is IModelItem))
                    return DependencyProperty.UnsetValue;
                return graphSource.GetBusinessObject((IModelItem)value);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
        #endregion
    }
}
