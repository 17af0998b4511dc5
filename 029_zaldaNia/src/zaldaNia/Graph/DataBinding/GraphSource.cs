/*
 * Keeps a graph in step with bound collections of business items: NodesSource, GroupsSource and
 * EdgesSource are each wrapped in a collection view, and UpdateGraph rebuilds the whole graph from
 * the three views. A rebuild adds groups first, then nodes, then edges, so parent groups exist
 * before their nodes, and endpoint nodes exist before their edges. While DynamicUpdates is on,
 * collection change events add or remove single items instead of rebuilding. One shared
 * BindingEvaluator reads ids, endpoints, parents, locations and label text from each item, and
 * four lookup maps tie items to the nodes and edges created for them. Changing a binding or a mode
 * rebuilds the graph; between BeginInit and EndInit, all such rebuilds are folded into one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Xml;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.PortLocationModels;
using zaldaNia.Graph.Styles;
using zxGs;

namespace zaldaNia.Graph.DataBinding
{
	/// <summary>
	/// The graph source holds and manages the nodes and edges of a graph and the mapping of business data objects to their
	/// corresponding jalsaTro graph representation.
	/// </summary>
	[Obfuscation(Exclude=true, StripAfterObfuscation=false, ApplyToMembers=false)]
	public class GraphSource : DependencyObject, ISupportInitialize, b3Hr {

		/// <summary>
		/// Registered in the static constructor; only the three source properties and the three
		/// control style properties get change callbacks, so setting EdgeStyle alone does not
		/// rebuild or redraw anything here.
		/// </summary>
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static readonly DependencyProperty EdgeStyleProperty;
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static readonly DependencyProperty NodesSourceProperty;
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static readonly DependencyProperty EdgesSourceProperty;
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static readonly DependencyProperty GroupsSourceProperty;
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static readonly DependencyProperty NodeControlStyleProperty;
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static readonly DependencyProperty GroupNodeControlStyleProperty;
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static readonly DependencyProperty EdgeLabelControlStyleProperty;

		/// <summary>
		/// Graph is registered read-only, so only code holding GraphPropertyKey can replace the
		/// graph; outside code can only read it.
		/// </summary>
		static GraphSource() {
			EdgeStyleProperty = DependencyProperty.Register("EdgeStyle", typeof(ExDs), typeof(GraphSource));
			NodesSourceProperty = DependencyProperty.Register("NodesSource", typeof(IEnumerable), typeof(GraphSource),
				new PropertyMetadata(null, OnNodesSourceChanged));
			EdgesSourceProperty = DependencyProperty.Register("EdgesSource", typeof(IEnumerable), typeof(GraphSource),
				new PropertyMetadata(null, OnEdgesSourceChanged));
			GroupsSourceProperty = DependencyProperty.Register("GroupsSource", typeof(IEnumerable), typeof(GraphSource),
				new PropertyMetadata(null, OnGroupsSourceChanged));
			NodeControlStyleProperty = DependencyProperty.Register("NodeControlStyle", typeof(Style), typeof(GraphSource),
				new PropertyMetadata(null, OnNodeControlStyleChanged));
			GroupNodeControlStyleProperty = DependencyProperty.Register("GroupNodeControlStyle", typeof(Style), typeof(GraphSource),
				new PropertyMetadata(null, OnGroupNodeControlStyleChanged));
			EdgeLabelControlStyleProperty = DependencyProperty.Register("EdgeLabelControlStyle", typeof(Style), typeof(GraphSource),
				new PropertyMetadata(null, OnEdgeLabelControlStyleChanged));
			GraphPropertyKey = DependencyProperty.RegisterReadOnly("Graph", typeof(ox6I), typeof(GraphSource), new PropertyMetadata((PropertyChangedCallback) null));
			GraphProperty = GraphPropertyKey.DependencyProperty;
		}
		
		/// <summary>
		/// Maps each node business item, or each endpoint value for which a node was made on
		/// demand, to its node; GetNode and NodeLookupConverter read it.
		/// </summary>
		private readonly u3YR<object, INode> nodesByItem;
		/// <summary>
		/// Filled only while NodeIdBinding is set; it is keyed by the evaluated id, and AddEdge
		/// uses it to resolve edge endpoints in that mode.
		/// </summary>
		private readonly u3YR<object, INode> nodesById;
		private readonly u3YR<object, txO9> edgesByItem;
		/// <summary>
		/// Keyed by GroupsSource items; AddEdge also looks here, so an edge can end at a group
		/// node.
		/// </summary>
		private readonly u3YR<object, INode> groupNodesByItem;
		/// <summary>
		/// Under LazyNodeDefinition, this counts one for each AddNode call on an item plus one for
		/// each edge end that names it. RemoveNode lowers the count and deletes the node only when
		/// the count is not above 1. CreateNodeForItem sets the count back to 0 each time it makes
		/// a node.
		/// </summary>
		private readonly u3YR<object, int> nodeReferenceCounts;
		private bool lazyNodeDefinition;
		private bool dynamicUpdates;
		/// <summary>
		/// True only inside the constructor, where property setters would otherwise call
		/// UpdateGraph before the graph and the converters exist.
		/// </summary>
		private readonly bool constructing;
		private bool initializing;
		/// <summary>
		/// Set when UpdateGraph is called during BeginInit/EndInit, so that EndInit runs the
		/// deferred rebuild once.
		/// </summary>
		private bool updatePending;
		private ICollectionView nodesView;
		private ICollectionView edgesView;
		private ICollectionView groupsView;

		public GraphSource() {
			nodesByItem = new u3YR<object, INode>();
			nodesById = new u3YR<object, INode>();
			edgesByItem = new u3YR<object, txO9>();
			groupNodesByItem = new u3YR<object, INode>();
			nodeReferenceCounts = new u3YR<object, int>();
			// Created before any setter runs, because every Add and Remove path evaluates bindings
			// through it.
			bindingEvaluator = new BindingEvaluator<object>();
			constructing = true;
			nxtG graph = new nxtG();
			// The chained constructor sets owner.EdgeStyle to a new polyline style, so the
			// EdgeStyle property already holds a value once the object is built.
			BoundEdgeDefaults edgeDefaults = new BoundEdgeDefaults(this);
			// This replaces the label defaults built by the chained constructor; the initializer
			// overrides the edge-segment parameter that BoundLabelDefaults sets, so edge labels
			// start centered.
			edgeDefaults.Labels = new BoundLabelDefaults(this) {
				LayoutParameter = NinePositionsEdgeLabelModel.CenterCentered
			};
			graph.J0lD(edgeDefaults);
			graph.s0lT(new BoundNodeDefaults(this));
			ox6I graphView = graph;
			graphView.B0oo = new BoundGroupNodeDefaults(this);
			// The value matches the field's default, so the setter changes nothing here;
			// constructing would block a rebuild in any case.
			LazyNodeDefinition = false;
			Graph = graphView;
			nodeConverter = new NodeLookupConverter(this);
			edgeConverter = new EdgeLookupConverter(this);
			tagConverter = new TagLookupConverter(this);
			constructing = false;
		}

		#region BindingContext

		/// <summary>
		/// Off-tree element that evaluates an arbitrary BindingBase against an arbitrary object by
		/// making that object its DataContext and reading ValueProperty back.
		/// </summary>
		internal sealed class BindingEvaluator<T> : FrameworkElement where T : class {

			public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T), typeof(BindingEvaluator<T>));

			/// <summary>
			/// One BeginInit/EndInit pair marks the element as initialized, although it is never
			/// placed in a visual tree.
			/// </summary>
			public BindingEvaluator() {
				BeginInit();
				EndInit();
			}

			public T Value {
				get {
					// The current binding is set again before the read, so a fresh binding
					// expression resolves against the present DataContext.
					var binding = BindingOperations.GetBindingBase(this, ValueProperty);
					if (binding != null) {
						BindingOperations.SetBinding(this, ValueProperty, binding);
					}
					return (T) GetValue(ValueProperty);
				}
				set {
					SetValue(ValueProperty, value);
				}
			}

			/// <summary>
			/// Returns null when no binding is given, which makes a missing binding count as "no
			/// value". For example, without SourceNodeBinding, AddEdge creates no edges, and
			/// without EdgeLabelBinding, edges get no label.
			/// </summary>
			public T Evaluate(object dataContext, BindingBase binding) {
				if(binding == null) {
					return default;
				}
				// Same binding as last time: only the DataContext changes, and the binding
				// resolves against the new item. Bindings that alternate, such as source then
				// target, take the slower branch on each call.
				if(BindingOperations.GetBindingBase(this, ValueProperty) == binding) {
					DataContext = dataContext;
				} else {
					// The old binding is cleared first, and the DataContext is set before the new
					// binding is attached, so the first evaluation already sees the new item
					// rather than the previous one.
					BindingOperations.ClearBinding(this, ValueProperty);
					DataContext = dataContext;
					BindingOperations.SetBinding(this, ValueProperty, binding);
				}
				return (T) GetValue(ValueProperty);
			}
		}

		#endregion

		#region Binding

		private readonly BindingEvaluator<object> bindingEvaluator;
		private BindingBase nodeIdBinding;
		private BindingBase sourceNodeBinding;
		private BindingBase targetNodeBinding;
		private BindingBase groupBinding;
		private BindingBase edgeLabelBinding;
		private BindingBase parentGroupBinding;
		private BindingBase locationXBinding;
		private BindingBase locationYBinding;

		/// <summary>
		/// Gets or sets the path to the data-bound property on the business item used as ID
		/// for the zaldaNia node that represents the business item.
		/// </summary>
		/// <remarks>
		/// If not set, the business items themselves will be used as ID.
		/// </remarks>
		[CanBeNull]
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public BindingBase NodeIdBinding {
			// Each binding setter below rebuilds the whole graph, because existing nodes and edges
			// were made with the old binding's values.
			get {
				return nodeIdBinding;
			}
			set {
				nodeIdBinding = value;
				UpdateGraph();
			}
		}
		
		/// <summary>
		/// Gets or sets the path to the data-bound property on the business item that represents the edge's source node.
		/// </summary>
		[CanBeNull]
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public BindingBase SourceNodeBinding {
			get {
				return sourceNodeBinding;
			}
			set {
				sourceNodeBinding = value;
				UpdateGraph();
			}
		}

		/// <summary>
		/// Gets or sets the path to the data-bound property on the business item that determines the group node
		/// the node of the business item belongs to.
		/// </summary>
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[CanBeNull]
		public BindingBase GroupBinding {
			get {
				return groupBinding;
			}
			set {
				groupBinding = value;
				UpdateGraph();
			}
		}

		/// <summary>
		/// Gets or sets the path to the data-bound property on the business item that is used for the text of the edge labels.
		/// </summary>
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[CanBeNull]
		public BindingBase EdgeLabelBinding {
			get {
				return edgeLabelBinding;
			}
			set {
				edgeLabelBinding = value;
				UpdateGraph();
			}
		}

		/// <summary>
		/// Gets or sets the path to the data-bound property on the business item used as source for
		/// the zaldaNia node that represents the business item's parent group node.
		/// </summary>
		/// <remarks>
		/// The value of the bound property will be used as lookup key for the group nodes stored in the
		/// <see cref="GroupsSource"/> collection.
		/// </remarks>
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[CanBeNull]
		public BindingBase ParentGroupBinding {
			get {
				return parentGroupBinding;
			}
			set {
				parentGroupBinding = value;
				UpdateGraph();
			}
		}

		/// <summary>
		/// Gets or sets the path to the data-bound property on the business item that represents the edge's target node.
		/// </summary>
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[CanBeNull]
		public BindingBase TargetNodeBinding {
			get {
				return targetNodeBinding;
			}
			set {
				targetNodeBinding = value;
				UpdateGraph();
			}
		}

		/// <summary>
		/// Gets or sets the path to the data-bound property on the business item used as source for
		/// the zaldaNia node that represents the business item's X-location.
		/// </summary>
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[CanBeNull]
		public BindingBase LocationXBinding {
			get {
				return locationXBinding;
			}
			set {
				// The location setters skip the rebuild when the same binding instance is assigned
				// again; the other binding setters rebuild on every assignment.
				if(!ReferenceEquals(locationXBinding, value)) {
					locationXBinding = value;
					UpdateGraph();
				}
			}
		}

		/// <summary>
		/// Gets or sets the path to the data-bound property on the business item used as source for
		/// the zaldaNia node that represents the business item's Y-location.
		/// </summary>
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[CanBeNull]
		public BindingBase LocationYBinding {
			get {
				return locationYBinding;
			}
			set {
				if(!ReferenceEquals(locationYBinding, value)) {
					locationYBinding = value;
					UpdateGraph();
				}
			}
		}

		#endregion

		#region Node collection management
		
		private static void OnNodesSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
			((GraphSource) obj).UpdateNodesSource(args.OldValue as IEnumerable, args.NewValue as IEnumerable);
		}

		/// <summary>
		/// A null source is replaced with xxDX&lt;object&gt;.YxDD, so Nodes always receives a view,
		/// and its setter unhooks the old view and rebuilds.
		/// </summary>
		internal void UpdateNodesSource(IEnumerable oldSource, IEnumerable newSource) {
			IEnumerable source = newSource;
			if (newSource == null) {
				source = xxDX<object>.YxDD;
			}
			Nodes = CreateCollectionView(source);
		}
		
		/// <summary>
		/// Gets or sets the enumeration of business item objects that determine the node set of this
		/// graph instance.
		/// </summary>
		/// <seealso cref="DynamicUpdates"/>
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[CanBeNull]
		public IEnumerable NodesSource {
			get {
				return (IEnumerable) GetValue(NodesSourceProperty);
			}
			set {
				SetValue(NodesSourceProperty, value);
			}
		}

		[CanBeNull]
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public IEnumerable GroupsSource {
			get {
				return (IEnumerable) GetValue(GroupsSourceProperty);
			}
			set {
				SetValue(GroupsSourceProperty, value);
			}
		}

		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[CanBeNull]
		public IEnumerable EdgesSource {
			get {
				return (IEnumerable) GetValue(EdgesSourceProperty);
			}
			set {
				SetValue(EdgesSourceProperty, value);
			}
		}

		/// <summary>
		/// Determines whether nodes for source and target objects of edges that are not part of the
		/// node source are created on demand and removed again together with their last edge.
		/// </summary>
		/// <seealso cref="NodesSource"/>
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[DefaultValue(false)]
		public bool LazyNodeDefinition {
			get {
				return lazyNodeDefinition;
			}
			set {
				if(lazyNodeDefinition != value) {
					lazyNodeDefinition = value;
					UpdateGraph();
				}
			}
		}

		/// <summary>
		/// Specifies whether items from the source collections are added to or removed from the zaldaNia graph when items are
		/// added to or removed from the sources.
		/// </summary>
		/// <seealso cref="NodesSource"/>
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[DefaultValue(false)]
		public bool DynamicUpdates {
			get {
				return dynamicUpdates;
			}
			set {
				// Only an actual change toggles the handlers; the handler helper adds or removes
				// without checking, so calling it twice with the same flag would subscribe twice.
				if (dynamicUpdates != value) {
					dynamicUpdates = value;
					UpdateCollectionChangedHandler(nodesView, OnNodesCollectionChanged);
					UpdateCollectionChangedHandler(edgesView, OnEdgesCollectionChanged);
					UpdateCollectionChangedHandler(groupsView, OnGroupsCollectionChanged);
					// The rebuild brings in any changes the collections went through while the
					// handlers were detached.
					UpdateGraph();
				}
			}
		}

		/// <summary>
		/// Subscribes or unsubscribes according to the current dynamicUpdates value, not to any
		/// earlier state of the collection.
		/// </summary>
		private void UpdateCollectionChangedHandler(INotifyCollectionChanged collection, NotifyCollectionChangedEventHandler handler) {
			if (collection != null) {
				if (!dynamicUpdates)
					collection.CollectionChanged -= handler;
				else
					collection.CollectionChanged += handler;
			}
		}

		/// <summary>
		/// Applies single changes from the nodes view: Add and Remove map to AddNode and
		/// RemoveNodeItem, and Replace removes the old items before adding the new ones.
		/// </summary>
		private void OnNodesCollectionChanged(object sender, NotifyCollectionChangedEventArgs args) {
			switch (args.Action) {
				case NotifyCollectionChangedAction.Add:
					foreach (object item in args.NewItems) {
						AddNode(item);
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					foreach (object item in args.OldItems) {
						RemoveNodeItem(item);
					}
					break;
				case NotifyCollectionChangedAction.Replace:
					foreach (object oldItem in args.OldItems) {
						RemoveNodeItem(oldItem);
					}
					foreach (object newItem in args.NewItems) {
						AddNode(newItem);
					}
					break;
				// Node order has no meaning in the graph, so a Move changes nothing.
				case NotifyCollectionChangedAction.Move:
					break;
				// A Reset carries no item lists, so the only way to catch up is a full rebuild.
				case NotifyCollectionChangedAction.Reset:
					UpdateGraph();
					break;
				default:
					throw new InvalidOperationException("Unexpected change type: " + args.Action.ToString());
			}
		}
		
		private void OnGroupsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args) {
			switch (args.Action) {
				case NotifyCollectionChangedAction.Add:
					foreach (object item in args.NewItems) {
						AddGroup(item);
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					foreach (object item in args.OldItems) {
						RemoveGroup(item);
					}
					break;
				case NotifyCollectionChangedAction.Replace:
					foreach (object oldItem in args.OldItems) {
						RemoveGroup(oldItem);
					}
					foreach (object newItem in args.NewItems) {
						AddGroup(newItem);
					}
					break;
				case NotifyCollectionChangedAction.Move:
					break;
				case NotifyCollectionChangedAction.Reset:
					UpdateGraph();
					break;
				default:
					throw new InvalidOperationException("Unexpected change type: " + args.Action.ToString());
			}
		}
		
		private void OnEdgesCollectionChanged(object sender, NotifyCollectionChangedEventArgs args) {
			switch (args.Action) {
				case NotifyCollectionChangedAction.Add:
					foreach (object item in args.NewItems) {
						AddEdge(item);
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					foreach (object item in args.OldItems) {
						RemoveEdge(item);
					}
					break;
				case NotifyCollectionChangedAction.Replace:
					foreach (object oldItem in args.OldItems) {
						RemoveEdge(oldItem);
					}
					foreach (object newItem in args.NewItems) {
						AddEdge(newItem);
					}
					break;
				case NotifyCollectionChangedAction.Move:
					break;
				case NotifyCollectionChangedAction.Reset:
					UpdateGraph();
					break;
				default:
					throw new InvalidOperationException("Unexpected change type: " + args.Action.ToString());
			}
		}

		/// <summary>
		/// Reverses AddEdge. With LazyNodeDefinition and no NodeIdBinding it drops one reference from each endpoint, and
		/// RemoveNode deletes a node only when its count is not above 1. The endpoints are
		/// evaluated again from the item, so the bindings must still give the same values they gave
		/// when the edge was added.
		/// </summary>
		private void RemoveEdge(object item) {
			// A null result means the item never produced an edge, for example because an endpoint
			// was missing, so there is nothing to undo.
			txO9 edge = edgesByItem[item];
			if (edge == null) {
				return;
			}
			if (Graph.BSo8(edge)) {
				Graph.Remove(edge);
			}
			// The map entry is dropped whatever Graph.BSo8 answered, so adding the same item again
			// creates a fresh edge.
			edgesByItem.H3Yj(item);
			if (lazyNodeDefinition && nodeIdBinding == null) {
				RemoveNode(bindingEvaluator.Evaluate(item, sourceNodeBinding));
				RemoveNode(bindingEvaluator.Evaluate(item, targetNodeBinding));
			}
		}

		/// <summary>
		/// Creates at most one edge per item; an item that is already mapped is skipped, so a
		/// repeated Add does not duplicate its edge.
		/// </summary>
		private void AddEdge(object item) {
			txO9 edge = edgesByItem[item];
			if (edge == null) {
				object value = bindingEvaluator.Evaluate(item, sourceNodeBinding);
				object value2 = bindingEvaluator.Evaluate(item, targetNodeBinding);
				// An edge with a null endpoint is not created and not recorded, so only a later
				// rebuild or a re-add can bring it in.
				if (value == null || value2 == null) {
					return;
				}
				INode source;
				INode target;
				// Without NodeIdBinding, the endpoint values are business items themselves and may
				// be data nodes or group nodes; nodes are made on demand only in lazy mode.
				if (nodeIdBinding == null) {
					source = nodesByItem[value] ?? groupNodesByItem[value];
					if (lazyNodeDefinition && source == null) {
						source = CreateNodeForItem(value);
					}
					target = nodesByItem[value2] ?? groupNodesByItem[value2];
					if (lazyNodeDefinition && target == null) {
						target = CreateNodeForItem(value2);
					}
				} else {
					// With NodeIdBinding, the endpoint values are ids. Nodes are never made on
					// demand in this mode, so an id that no node carries leaves the edge out.
					source = nodesById[value];
					target = nodesById[value2];
				}
				// When an endpoint cannot be resolved, nothing is recorded. An edge whose
				// endpoints are added later therefore appears only after the next Add of the edge
				// item or a rebuild.
				if (source != null && target != null) {
					edge = CreateEdge(Graph, source, target, item);
					edgesByItem[item] = edge;
					// Without NodeIdBinding, each edge adds one reference to both endpoint items, so a node made on
					// demand stays alive until its last edge goes. For a self-loop, the same item
					// is incremented twice.
					if (lazyNodeDefinition && nodeIdBinding == null) {
						nodeReferenceCounts[value]++;
						nodeReferenceCounts[value2]++;
					}
					// The label text comes from the edge item itself; its style and layout
					// parameter are taken from the current edge label defaults for this edge.
					object value3 = bindingEvaluator.Evaluate(item, edgeLabelBinding);
					if (value3 != null) {
						AddEdgeLabel(Graph, edge, value3, EdgeDefaults.Labels.I0y5(edge), EdgeDefaults.Labels.i0y4(edge));
					}
				}
			}
		}
		
		private void RemoveNodeItem(object item) {
			RemoveNode(item);
		}

		/// <summary>
		/// Shared removal for node items and for edge endpoints. Example in lazy mode: A is made on
		/// demand and has edges to B and C, so its count is 2; removing the A-B edge lowers A to 1
		/// and deletes B, whose count was 1.
		/// </summary>
		private void RemoveNode(object item) {
			// A null endpoint from an edge item never had a node, so it is ignored.
			if (item == null) {
				return;
			}
			if (lazyNodeDefinition && nodeReferenceCounts[item] > 1) {
				nodeReferenceCounts[item]--;
			} else {
				// Reached either when lazy mode is off or when this was the last reference: the
				// node, its count and its map entries all go.
				INode iNode = nodesByItem[item];
				if (Graph.BSo8(iNode)) {
					Graph.Remove(iNode);
				}
				nodeReferenceCounts.H3Yj(item);
				nodesByItem.H3Yj(item);
				// The id is evaluated again from the item, so it must still equal the id stored
				// when the node was created, or the nodesById entry stays behind.
				if (nodeIdBinding != null) {
					nodesById.H3Yj(bindingEvaluator.Evaluate(item, nodeIdBinding));
				}
			}
		}

		/// <summary>
		/// In lazy mode, an item gets a count even when its node already exists. Example: B was
		/// made on demand for one edge (count 1) and is then added to NodesSource (count 2), so
		/// removing that edge keeps B.
		/// </summary>
		private void AddNode(object item) {
			if (nodesByItem[item] == null) {
				CreateNodeForItem(item);
			}
			if (lazyNodeDefinition) {
				nodeReferenceCounts[item]++;
			}
		}
		
		private INode CreateNodeForItem(object item) {
			// With GroupsSource set, the evaluated group value is looked up among the group nodes;
			// without it, the value is looked up among the data nodes, so ordinary nodes can act
			// as parents.
			object value = bindingEvaluator.Evaluate(item, groupBinding);
			INode parent = (GroupsSource != null) ? groupNodesByItem[value] : nodesByItem[value];
			PointD point = GetLocation(item);
			INode iNode = CreateNode(Graph, parent, Graph.w0lk.I0y5(), point, item);
			// Resets any count left from an earlier node for the same item. UpdateGraph does not
			// clear this map, so this reset is what makes counting start again after a rebuild.
			nodeReferenceCounts[item] = 0;
			nodesByItem[item] = iNode;
			// nodesByItem is always filled; nodesById is filled as well when an id binding exists,
			// which lets both GetNode and id-based edges find the node.
			if (nodeIdBinding != null) {
				nodesById[bindingEvaluator.Evaluate(item, nodeIdBinding)] = iNode;
			}
			return iNode;
		}

		/// <summary>
		/// Missing bindings leave a coordinate at 0. Only values boxed as double are accepted: X =
		/// 12.5 and Y = 30 given as an int give the point (12.5, 0).
		/// </summary>
		private PointD GetLocation(object item) {
			double a = 0d;
			double c = 0d;
			if (locationXBinding != null) {
				object f = bindingEvaluator.Evaluate(item, locationXBinding);
				if (f is double) {
					a = (double)f;
				}
			}

			if (locationYBinding != null) {
				object g = bindingEvaluator.Evaluate(item, locationYBinding);
				if (g is double) {
					c = (double)g;
				}
			}

			return new PointD(a, c);
		}

		private void RemoveGroup(object item) {
			INode groupNode = groupNodesByItem[item];
			if (Graph.BSo8(groupNode)) {
				Graph.Remove(groupNode);
			}
			groupNodesByItem.H3Yj(item);
		}

		/// <summary>
		/// Creates each group item once. A parent that appears later in GroupsSource is not yet in
		/// groupNodesByItem at this point, so GroupsSource order decides whether the parent is
		/// found.
		/// </summary>
		private void AddGroup(object item) {
			if (groupNodesByItem[item] == null) {
				object parentItem = bindingEvaluator.Evaluate(item, parentGroupBinding);
				INode parent = groupNodesByItem[parentItem];
				INode groupNode = CreateGroupNode(Graph, parent, GroupNodeDefaults.I0y5(), item);
				groupNodesByItem[item] = groupNode;
			}
		}

		#endregion

		#region Graph management

		[Fxfb]
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public ox6I Graph {
			get {
				return (ox6I) GetValue(GraphProperty);
			}
			internal set {
				SetValue(GraphPropertyKey, value);
			}
		}
		
		/// <summary>
		/// Key for the read-only Graph property; the internal setter is the only writer.
		/// </summary>
		internal static readonly DependencyPropertyKey GraphPropertyKey;
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static readonly DependencyProperty GraphProperty;

		/// <summary>
		/// Each of the three view properties creates a view over xxDX&lt;object&gt;.YxDD on first
		/// read when no source was ever set, so enumerating them in UpdateGraph never meets null.
		/// </summary>
		[Fxfb]
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public ICollectionView Nodes {
			get {
				if (nodesView == null) {
					nodesView = CreateCollectionView(xxDX<object>.YxDD);
				}
				return nodesView;
			}
			// The old view is unhooked before the swap, so events from a replaced source can no
			// longer reach the handlers; the new view is hooked only while DynamicUpdates is on,
			// and the graph is rebuilt from it.
			internal set {
				RemoveCollectionChangedHandler(nodesView, OnNodesCollectionChanged);
				nodesView = value;
				UpdateCollectionChangedHandler(nodesView, OnNodesCollectionChanged);
				UpdateGraph();
			}
		}

		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[Fxfb]
		public ICollectionView Edges {
			get {
				if (edgesView == null) {
					edgesView = CreateCollectionView(xxDX<object>.YxDD);
				}
				return edgesView;
			}
			internal set {
				RemoveCollectionChangedHandler(edgesView, OnEdgesCollectionChanged);
				edgesView = value;
				UpdateCollectionChangedHandler(edgesView, OnEdgesCollectionChanged);
				UpdateGraph();
			}
		}

		[Fxfb]
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public ICollectionView Groups {
			get {
				if (groupsView == null) {
					groupsView = CreateCollectionView(xxDX<object>.YxDD);
				}
				return groupsView;
			}
			internal set {
				RemoveCollectionChangedHandler(groupsView, OnGroupsCollectionChanged);
				groupsView = value;
				UpdateCollectionChangedHandler(groupsView, OnGroupsCollectionChanged);
				UpdateGraph();
			}
		}

		/// <summary>
		/// Unconditional unsubscribe, used when a view is being replaced.
		/// </summary>
		private static void RemoveCollectionChangedHandler(INotifyCollectionChanged collection, NotifyCollectionChangedEventHandler handler) {
			if (collection != null) {
				collection.CollectionChanged -= handler;
			}
		}

		/// <summary>
		/// Virtual so subclasses can supply their own filtering or sorting; UpdateGraph enumerates
		/// the returned view, so any filtering it applies decides which items become nodes and
		/// edges.
		/// </summary>
		[Fxfb]
		protected virtual ICollectionView CreateCollectionView([CanBeNull]IEnumerable enumerable) {
			return new CollectionViewSource {Source = enumerable}.View;
		}

		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public ExDs EdgeStyle {
			get {
				return (ExDs) GetValue(EdgeStyleProperty);
			}
			set {
				SetValue(EdgeStyleProperty, value);
			}
		}

		#endregion

		#region Collection management

		private static void OnEdgesSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
			((GraphSource) obj).UpdateEdgesSource(args.OldValue as IEnumerable, args.NewValue as IEnumerable);
		}
		
		/// <summary>
		/// Same null handling as the nodes and groups sources, written with an early return.
		/// </summary>
		internal void UpdateEdgesSource(IEnumerable oldSource, IEnumerable newSource) {
			if (newSource != null) {
				Edges = CreateCollectionView(newSource);
				return;
			}
			Edges = CreateCollectionView(xxDX<object>.YxDD);
		}
		
		private static void OnGroupsSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
			((GraphSource) obj).UpdateGroupsSource(args.OldValue as IEnumerable, args.NewValue as IEnumerable);
		}

		internal void UpdateGroupsSource(IEnumerable oldSource, IEnumerable newSource) {
			IEnumerable source = newSource;
			if (newSource == null) {
				source = xxDX<object>.YxDD;
			}
			Groups = CreateCollectionView(source);
		}

		#endregion

		#region Update graph

		/// <summary>
		/// Full rebuild. Calls made during the constructor are dropped, and calls made during
		/// BeginInit/EndInit are deferred until EndInit.
		/// </summary>
		private void UpdateGraph() {
			if(constructing) {
				return;
			}
			if (initializing) {
				updatePending = true;
				return;
			}
			// Xx6i.Lx66 is called with the graph before the maps are cleared, so the maps and the
			// graph are reset together.
			Xx6i.Lx66(Graph);
			// nodeReferenceCounts is not cleared here; CreateNodeForItem resets the count of each
			// node it recreates.
			nodesByItem.v3YG();
			nodesById.v3YG();
			edgesByItem.v3YG();
			groupNodesByItem.v3YG();
			// Groups first, so CreateNodeForItem finds parent group nodes; nodes before edges, so
			// edges find their endpoints and lazy creation only fills the gaps.
			foreach (var obj2 in (IEnumerable)Groups) {
				AddGroup(obj2);
			}
			foreach (var obj in (IEnumerable) Nodes) {
				AddNode(obj);
			}
			foreach (var obj3 in (IEnumerable) Edges) {
				AddEdge(obj3);
			}
		}

		#endregion

		#region Virtual specs

		#region Styles

		/// <summary>
		/// Created on first use by b3Hr.b from NodeControlStyle and then reused, so the node
		/// defaults and the change callback all hold the same instance.
		/// </summary>
		private Fxkm nodeStyle;
		/// <summary>
		/// The b3Hr members come in pairs: b, d and f return the cached bound style, while a, c and
		/// e go through the virtual getters. A subclass can therefore override the style handed out
		/// without breaking the identity checks made by the defaults classes.
		/// </summary>
		Fxkm b3Hr.a() {
			return GetNodeStyle();
		}
		[Fxfb]
		protected virtual Fxkm GetNodeStyle() {
			return ((b3Hr) this).b();
		}

		private Fxkm groupNodeStyle;
		Fxkm b3Hr.c() {
			return GetGroupNodeStyle();
		}
		[Fxfb]
		protected virtual Fxkm GetGroupNodeStyle() {
			return ((b3Hr) this).d();
		}

		private BoundLabelStyle edgeLabelStyle;
		WxZ6 b3Hr.e() {
			return GetEdgeLabelStyle();
		}
		
		/// <summary>
		/// Builds the shared label style on first call from the current EdgeLabelControlStyle;
		/// later calls return the same instance, which the style change callback then updates in
		/// place.
		/// </summary>
		WxZ6 b3Hr.f() {
			BoundLabelStyle d = edgeLabelStyle;
			if (d == null) {
				var labelStyle = new BoundLabelStyle();
				labelStyle.BoundStyle = EdgeLabelControlStyle;
				edgeLabelStyle = labelStyle;
				d = labelStyle;
			}
			return d;
		}

		[Fxfb]
		protected virtual WxZ6 GetEdgeLabelStyle() {
			return ((b3Hr) this).f();
		}
		
		Fxkm b3Hr.b() {
			return nodeStyle ?? (nodeStyle = new BoundNodeStyle { BoundStyle = NodeControlStyle });
		}
		
		Fxkm b3Hr.d() {
			return groupNodeStyle ?? (groupNodeStyle = new BoundNodeStyle { BoundStyle = GroupNodeControlStyle });
		}

		#region NodeControl

		/// <summary>
		/// A node style that returns one fixed WPF Style for every node, whatever the context or
		/// item.
		/// </summary>
		internal sealed class BoundNodeStyle : NodeControlNodeStyle {

			private Style boundStyle;

			public Style BoundStyle {
				get {
					return boundStyle;
				}
				set {
					boundStyle = value;
				}
			}

			/// <summary>
			/// Context and item are ignored, so changing BoundStyle changes the result for every
			/// node that holds this instance.
			/// </summary>
			protected internal override Style z0U6(BxAn context, GxZi item) {
				return BoundStyle;
			}
		}

		internal sealed class BoundLabelStyle : LabelControlLabelStyle {

			private Style boundStyle;

			public Style BoundStyle {
				get {
					return boundStyle;
				}
				set {
					boundStyle = value;
				}
			}

			protected internal override Style z0U6(BxAn context, GxZi item) {
				return BoundStyle;
			}
		}

		/// <summary>
		/// The cached instance is changed in place, so nodes that already use it return the new
		/// Style from z0U6. It is also set again as the data node default, and then Graph.M0rw is
		/// called.
		/// </summary>
		private static void OnNodeControlStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
			var graphSrc = (GraphSource) obj;
			var nodeStyle = ((b3Hr) graphSrc).b() as BoundNodeStyle;
			if (nodeStyle != null) {
				nodeStyle.BoundStyle = args.NewValue as Style;
				graphSrc.Graph.w0lk.Style = nodeStyle;
			}
			graphSrc.Graph?.M0rw();
		}

		/// <summary>
		/// Gets or sets the <see cref="Style"/> used for the controls of bound data nodes of this instance.
		/// </summary>
		/// <seealso cref="NodesSource"/>
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[CanBeNull]
		public Style NodeControlStyle {
			get {
				return (Style) GetValue(NodeControlStyleProperty);
			}
			set {
				SetValue(NodeControlStyleProperty, value);
			}
		}

		/// <summary>
		/// Same pattern as for data nodes, applied to the cached group style and the group node
		/// defaults.
		/// </summary>
		private static void OnGroupNodeControlStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
			var graphSrc = (GraphSource) obj;
			var nodeStyle = ((b3Hr) graphSrc).d() as BoundNodeStyle;
			if (nodeStyle != null) {
				nodeStyle.BoundStyle = args.NewValue as Style;
				graphSrc.Graph.B0oo.Style = nodeStyle;
			}
			graphSrc.Graph?.M0rw();
		}

		/// <summary>
		/// Gets or sets the <see cref="Style"/> used for the controls of bound group nodes of this instance.
		/// </summary>
		/// <seealso cref="GroupsSource"/>
		[CanBeNull]
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public Style GroupNodeControlStyle {
			get {
				return (Style) GetValue(GroupNodeControlStyleProperty);
			}
			set {
				SetValue(GroupNodeControlStyleProperty, value);
			}
		}

		#endregion

		#region LabelControl

		/// <summary>
		/// Updates the shared label style in place and sets it as the edge label default style.
		/// This also makes BoundLabelDefaults.I0y5 compare equal to b3Hr.f from then on.
		/// </summary>
		private static void OnEdgeLabelControlStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
			var graphSrc = (GraphSource) obj;
			var labelStyle = ((b3Hr) graphSrc).f() as BoundLabelStyle;
			if (labelStyle != null) {
				labelStyle.BoundStyle = args.NewValue as Style;
				graphSrc.EdgeDefaults.Labels.Style = labelStyle;
			}
			graphSrc.Graph?.M0rw();
		}

		/// <summary>
		/// Gets or sets the <see cref="Style"/> used for the controls of bound edge labels of this instance.
		/// </summary>
		/// <seealso cref="EdgesSource"/><seealso cref="EdgeLabelBinding"/>
		[CanBeNull]
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public Style EdgeLabelControlStyle {
			get {
				return (Style) GetValue(EdgeLabelControlStyleProperty);
			}
			set {
				SetValue(EdgeLabelControlStyleProperty, value);
			}
		}

		/// <summary>
		/// Each of the three defaults properties reads the graph's current defaults and keeps no
		/// copy of its own.
		/// </summary>
		[Fxfb]
		public n3E7 DataNodeDefaults {
			get {
				return Graph.w0lk;
			}
		}

		[Fxfb]
		public n3E7 GroupNodeDefaults {
			get {
				return Graph.B0oo;
			}
		}

		[Fxfb]
		public r3EJ EdgeDefaults {
			get {
				return Graph.M0lp;
			}
		}

		#endregion
		#endregion
		#endregion

		#region Helper methods

		#region Data-bound item management

		/// <summary>
		/// Gets the business item object bound to the given node.
		/// </summary>
		[CanBeNull]
		public object GetBusinessObject([Fxfb]GxZi item) {
			// Returns the Tag; the create methods below pass the business item as the last
			// argument of each graph call.
			return item.Tag;
		}

		/// <summary>
		/// Gets the visual node from <see cref="Graph"/> that represents the given business item object.
		/// </summary>
		/// <seealso cref="NodesSource"/>
		[CanBeNull]
		public INode GetNode([CanBeNull]object businessObject) {
			// Keyed by business item, not by id, even while NodeIdBinding is set; nodes made on
			// demand are keyed by the endpoint value.
			return nodesByItem[businessObject];
		}

		/// <summary>
		/// Gets the zaldaNia node belonging to the given group node business object.
		/// </summary>
		/// <remarks>
		/// The <paramref name="businessObject"/> is the one that is returned by the <see cref="GroupBinding"/> expression
		/// when applied to the data item that is bound to a non-group zaldaNia node.
		/// </remarks>
		/// <seealso cref="GroupsSource"/>
		[CanBeNull]
		public INode GetGroupNode([CanBeNull]object businessObject) {
			return groupNodesByItem[businessObject];
		}

		/// <summary>
		/// Gets the edge that represents the given business item in this graph.
		/// </summary>
		/// <remarks>
		/// The edge instances are those which have been created from the <see cref="EdgesSource"/> collection.
		/// </remarks>
		/// <seealso cref="EdgesSource"/>
		[CanBeNull]
		public txO9 GetEdge([CanBeNull]object businessObject) {
			return edgesByItem[businessObject];
		}

		#endregion

		#region Converter methods

		/// <summary>
		/// Virtual creation hook; returning null is allowed by the annotation, and callers then
		/// store null in the maps.
		/// </summary>
		[CanBeNull]
		protected virtual INode CreateNode([Fxfb]ox6I graph, [CanBeNull]INode parent, [Fxfb]Fxkm style, PointD location, [Fxfb]object businessObject) {
			// When graph.z0jh rejects the given parent, graph.o0oj is called on it with a style
			// from the group node defaults before the child is added.
			if (parent != null && !graph.z0jh(parent)) {
				graph.o0oj(parent, GroupNodeDefaults.I0y5());
			}
			// The node starts at the bound location with a 50 by 50 placeholder size, so a
			// location of (100, 40) gives the rectangle (100, 40, 50, 50).
			var iNode = graph.ASoV(parent, new RectD(location.X, location.Y, 50, 50), style, businessObject);
			var nodeSize = GetNodeSize(iNode);
			// The size has to be measured after creation, because GetNodeSize needs the node's
			// style; the final rectangle takes mxor.Rxoi of the placeholder layout and the
			// measured size.
			graph.G0ol(iNode, new RectD(mxor.Rxoi(iNode.Layout), nodeSize));
			return iNode;
		}
		
		/// <summary>
		/// Nodes with the bound control style are measured by their preferred size with no context;
		/// any other style falls back to the data node default size.
		/// </summary>
		protected virtual SizeD GetNodeSize([Fxfb]INode node) {
			if (!(node.Style is BoundNodeStyle)) {
				return Graph.w0lk.Size;
			}
			return ((BoundNodeStyle) node.Style).GetPreferredSize(null, node);
		}
		
		/// <summary>
		/// Group nodes start at the origin with a 50 by 50 size.
		/// </summary>
		[CanBeNull]
		protected virtual INode CreateGroupNode([Fxfb]ox6I graph, [CanBeNull]INode parent, [Fxfb]Fxkm style, [Fxfb]object businessObject) {
			return graph.N0or(parent, new RectD(0, 0, 50, 50), style, businessObject);
		}

		/// <summary>
		/// The edge style comes from graph.M0lp.I0y5, which for BoundEdgeDefaults is either the
		/// shared EdgeStyle instance or a clone of it.
		/// </summary>
		[CanBeNull]
		protected virtual txO9 CreateEdge([Fxfb]ox6I graph, [Fxfb]INode source, [Fxfb]INode target, [Fxfb]object businessObject) {
			return graph.lSog(source, target, graph.M0lp.I0y5(), businessObject);
		}

		#region Label

		/// <summary>
		/// The label value itself is passed as the last argument to AddLabel, and the preferred
		/// size is computed by Xx6i.Px6u from the same text, layout parameter and style.
		/// </summary>
		protected virtual void AddEdgeLabel([Fxfb]ox6I graph, [Fxfb]txO9 edge, [Fxfb]object labels, [Fxfb]WxZ6 style, [Fxfb]Tx8L layoutParameter) {
			string text = GetLabelText(labels);
			graph.AddLabel(edge, text, layoutParameter, style, Xx6i.Px6u(graph, edge, text, layoutParameter, style, labels), labels);
		}

		/// <summary>
		/// Strings are used as they are, and XmlText nodes give their Value so XML data sources
		/// show their text; any other value uses ToString, so the int 3 becomes "3". AddEdge never
		/// passes null.
		/// </summary>
		private static string GetLabelText(object label) {
			if (label is string) {
				return (string) label;
			}
			if (label is XmlText) {
				return ((XmlText) label).Value;
			}
			return label.ToString();
		}

		#endregion
		
		#endregion
		#endregion

		#region Converters

		/// <summary>
		/// The converters are created once in the constructor, so each property returns the same
		/// instance every time.
		/// </summary>
		public IValueConverter NodeConverter {
			get {
				return nodeConverter;
			}
		}

		public IValueConverter EdgeConverter {
			get {
				return edgeConverter;
			}
		}

		public IValueConverter ItemTagConverter {
			get {
				return tagConverter;
			}
		}

		[ValueConversion(typeof(object), typeof(INode))]
		private sealed class NodeLookupConverter : IValueConverter {
			private readonly GraphSource owner;
			public NodeLookupConverter(GraphSource owner) {
				this.owner = owner;
			}
			/// <summary>
			/// Forward lookup from a business item to its node, via GetNode.
			/// </summary>
			public object Convert(object value, Type targetType, object parameter, global::System.Globalization.CultureInfo culture) {
				return owner.GetNode(value);
			}
			/// <summary>
			/// Turns a graph item back into its Tag. A null Tag gives null for reference targets
			/// and UnsetValue for value types; a Tag of the wrong type, or a value that is not a
			/// GxZi, gives UnsetValue.
			/// </summary>
			public object ConvertBack(object value, Type targetType, object parameter, global::System.Globalization.CultureInfo culture) {
				GxZi item = value as GxZi;
				if(item == null) {
					return DependencyProperty.UnsetValue;
				}
				if(item.Tag == null) {
					return targetType.IsValueType ? DependencyProperty.UnsetValue : null;
				}
				if(!targetType.IsInstanceOfType(item.Tag)) {
					return DependencyProperty.UnsetValue;
				}
				return item.Tag;
			}
		}
		/// <summary>
		/// Same lookup as the node converter, going through GetEdge.
		/// </summary>
		[ValueConversion(typeof(object), typeof(txO9))]
		private sealed class EdgeLookupConverter : IValueConverter {
			private readonly GraphSource owner;
			internal EdgeLookupConverter(GraphSource owner) {
				this.owner = owner;
			}
			public object Convert(object value, Type targetType, object parameter, global::System.Globalization.CultureInfo culture) {
				return owner.GetEdge(value);
			}
			public object ConvertBack(object value, Type targetType, object parameter, global::System.Globalization.CultureInfo culture) {
				GxZi item = value as GxZi;
				if(item == null) {
					return DependencyProperty.UnsetValue;
				}
				if(item.Tag == null) {
					return targetType.IsValueType ? DependencyProperty.UnsetValue : null;
				}
				if(!targetType.IsInstanceOfType(item.Tag)) {
					return DependencyProperty.UnsetValue;
				}
				return item.Tag;
			}
		}
		[ValueConversion(typeof(GxZi), typeof(object))]
		private sealed class TagLookupConverter : IValueConverter {
			private readonly GraphSource owner;
			internal TagLookupConverter(GraphSource owner) {
				this.owner = owner;
			}
			/// <summary>
			/// One-way: a GxZi gives its business object, and anything else gives UnsetValue.
			/// </summary>
			public object Convert(object value, Type targetType, object parameter, global::System.Globalization.CultureInfo culture) {
				if(value as GxZi != null) {
					return owner.GetBusinessObject((GxZi) value);
				}
				return DependencyProperty.UnsetValue;
			}
			/// <summary>
			/// The Tag alone cannot identify an item, so there is no way back.
			/// </summary>
			public object ConvertBack(object value, Type targetType, object parameter, global::System.Globalization.CultureInfo culture) {
				throw new NotSupportedException();
			}
		}

		#endregion

		#region GraphSourceDefaultsSpecs

		private readonly NodeLookupConverter nodeConverter;
		private readonly EdgeLookupConverter edgeConverter;
		private readonly TagLookupConverter tagConverter;

		#region Nested type: BoundLabelDefaults
		/// <summary>
		/// Edge label defaults that hand out the virtual GetEdgeLabelStyle result while their Style
		/// is the shared bound label style.
		/// </summary>
		internal class BoundLabelDefaults : LabelDefaults {
			private readonly b3Hr owner;
			public BoundLabelDefaults(b3Hr owner) {
				this.owner = owner;
				// Default placement on the edge segment, without automatic rotation.
				LayoutParameter = new EdgeSegmentLabelModel {
					AutoRotation = false
				}.KV2D(0, 0.5, EdgeSides.OnEdge);
			}
			/// <summary>
			/// Identity test: only while Style is the instance from b3Hr.f does the virtual getter
			/// take over; any other assigned style is handled by the base class.
			/// </summary>
			public override WxZ6 I0y5(zxZu label) {
				if (Style == owner.f()) {
					return owner.e();
				}
				return base.I0y5(label);
			}
		}
		#endregion

		#region Nested type: BoundGroupNodeDefaults
		/// <summary>
		/// Group node defaults start with the cached group style. While Style still holds that
		/// instance, I0y5 returns the result of GetGroupNodeStyle instead.
		/// </summary>
		internal class BoundGroupNodeDefaults : NodeDefaults {
			private readonly b3Hr owner;
			internal BoundGroupNodeDefaults([Fxfb] b3Hr owner) {
				this.owner = owner;
				Style = owner.d();
			}
			public override Fxkm I0y5() {
				if (Style == owner.d()) {
					return owner.c();
				}
				return base.I0y5();
			}
		}
		#endregion

		#region Nested type: BoundNodeDefaults
		/// <summary>
		/// Same scheme for data nodes, with b3Hr.b as the cached style and b3Hr.a as the virtual
		/// getter.
		/// </summary>
		internal class BoundNodeDefaults : NodeDefaults {
			private readonly b3Hr owner;
			internal BoundNodeDefaults([Fxfb] b3Hr owner) {
				this.owner = owner;
				Style = owner.b();
			}
			public override Fxkm I0y5() {
				if (Style == owner.b()) {
					return owner.a();
				}
				return base.I0y5();
			}
		}
		#endregion

		#region Nested type: BoundEdgeDefaults
		/// <summary>
		/// Edge defaults whose Style is stored in the owner's EdgeStyle property, so setting
		/// GraphSource.EdgeStyle and setting this Style are the same operation.
		/// </summary>
		internal class BoundEdgeDefaults : r3EJ {
			private readonly b3Hr owner;
			private kxlL labels;
			private e3EU ports;
			/// <summary>
			/// The convenience constructors create a polyline style with the default target arrow
			/// and ports placed at the first bend; the first one also uses label defaults styled
			/// with the shared bound label style.
			/// </summary>
			internal BoundEdgeDefaults([Fxfb] b3Hr owner) : this(owner, new PolylineEdgeStyle {
				TargetArrow = Arrows.Default
			}, new BoundLabelDefaults(owner) {
				Style = owner.f()
			}, new PortDefaults {
				LocationParameter = BendAnchoredPortLocationModel.FirstBend
			}) {
			}
			internal BoundEdgeDefaults([Fxfb] b3Hr owner, [Fxfb] kxlL labels) : this(owner, new PolylineEdgeStyle {
				TargetArrow = Arrows.Default
			}, labels, new PortDefaults {
				LocationParameter = BendAnchoredPortLocationModel.FirstBend
			}) {
			}
			private BoundEdgeDefaults([Fxfb] b3Hr owner, [Fxfb] ExDs style, [Fxfb] kxlL labels, [Fxfb] e3EU ports) {
				// Instance sharing is on by default, so every edge gets the same style object
				// unless ShareStyleInstance is turned off.
				shareStyleInstance = true;
				this.owner = owner;
				Style = style;
				this.labels = labels;
				this.ports = ports;
			}
			private bool shareStyleInstance;
			public e3EU Ports {
				get {
					return ports;
				}
				set {
					if(value == null) {
						throw new ArgumentNullException();
					}
					ports = value;
				}
			}
			public kxlL Labels {
				get {
					return labels;
				}
				set {
					if(value == null) {
						throw new ArgumentNullException();
					}
					labels = value;
				}
			}
			/// <summary>
			/// Null is rejected here as well as for Ports and Labels.
			/// </summary>
			public ExDs Style {
				get {
					return owner.EdgeStyle;
				}
				set {
					if(value == null) {
						throw new ArgumentNullException();
					}
					owner.EdgeStyle = value;
				}
			}
			/// <summary>
			/// With sharing off, each call returns a clone, so changing one edge's style leaves the
			/// other edges unchanged.
			/// </summary>
			public ExDs I0y5() {
				if (!shareStyleInstance) {
					return (ExDs) Style.Clone();
				}
				return Style;
			}
			public bool ShareStyleInstance {
				get {
					return shareStyleInstance;
				}
				set {
					shareStyleInstance = value;
				}
			}
		}
		#endregion

		#endregion

		#region ISupportInitialize

		/// <summary>
		/// Starts batching: every UpdateGraph call until EndInit only sets updatePending. Any flag
		/// left from an earlier batch is cleared here.
		/// </summary>
		public void BeginInit() {
			initializing = true;
			updatePending = false;
		}

		/// <summary>
		/// Runs one rebuild only if something asked for one. For example, setting NodesSource,
		/// EdgesSource and three bindings in XAML causes a single rebuild instead of five.
		/// </summary>
		public void EndInit() {
			initializing = false;
			if (updatePending) {
				UpdateGraph();
				updatePending = false;
			}
		}

		#endregion
	}
}
