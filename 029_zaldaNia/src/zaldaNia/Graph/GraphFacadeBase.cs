using System;
using zaldaNia.Utils;
using zaldaNia.Geometry;

namespace zaldaNia.Graph
{
	/// <summary>
	/// Represents a basic graph facade that relays all calls and events of a wrapped graph.
	/// </summary>
	public abstract class GraphFacadeBase : IGraph, ILookup, ITagOwner, IDisposable
	{
		ILookup delegateLayoutParameterLookup;
		IGraph graph;
		Object tag;

		/// <summary>
		/// Initializes a new facade instance using the given graph.
		/// </summary>
		protected GraphFacadeBase([CanBeNull] IGraph graph)
		{
			// The setter runs OnGraphChanged, and with it the virtual wiring methods, before any
			// derived constructor body has run, so overrides must not rely on fields a subclass
			// sets in its own constructor.
			Graph = graph;
		}

		/// <inheritdoc/>
		public virtual void Dispose()
		{
			// Setting the graph to null unwires the current graph, so the facade stops relaying
			// its events. Calling Dispose again finds the field already null and does nothing.
			Graph = null;
		}

		/// <summary>
		/// Gets or sets the Graph implementation for this facade.
		/// </summary>
		/// <value>The graph.</value>
		[CanBeNull]
		public IGraph Graph
		{
			get
			{
				return graph;
			}
			protected set
			{
				// The reference check keeps a re-assignment of the same instance from unwiring and
				// rewiring it. A null-to-null assignment is also skipped, so no callback runs.
				if (!ReferenceEquals(graph, value))
				{
					// C# evaluates arguments left to right, so the first argument captures the
					// previous graph before the assignment in the second stores the new one. When
					// OnGraphChanged runs, the field already holds the new graph.
					OnGraphChanged(graph, graph = value);
				}
			}
		}

		/// <summary>
		/// This method is called when the <see cref="Graph"/> changed.
		/// </summary>
		/// <param name="oldGraph">The old graph instance.</param>
		/// <param name="newGraph">The new graph instance.</param>
		protected virtual void OnGraphChanged([CanBeNull] IGraph oldGraph, [CanBeNull] IGraph newGraph)
		{
			// The old graph is unwired before the new one is wired, so the facade's handlers are
			// never attached to both graphs at once. Either side may be null when the first graph
			// is assigned or the facade is disposed.
			if (oldGraph != null)
			{
				UnWireGraph(oldGraph);
			}
			if (newGraph != null)
			{
				WireGraph(newGraph);
			}
		}

		/// <summary>
		/// Wires the given graph for this facade.
		/// </summary>
		/// <remarks>
		/// The default implementation calls <see cref="WireGraphCore(IGraph)"/>,
		/// <see cref="WireGraphForQuerying(IGraph)"/> and <see cref="WireGraphForRelaying(IGraph)"/>.
		/// </remarks>
		protected virtual void WireGraph([NotNull] IGraph graph)
		{
			// Each of these three groups must be matched by the corresponding UnWire method. A
			// handler added here but not removed there would keep the facade subscribed to a
			// released graph and relay its events after a swap.
			WireGraphCore(graph);
			WireGraphForQuerying(graph);
			WireGraphForRelaying(graph);
		}

		/// <summary>
		/// Subscribes to the creation events of the given graph.
		/// </summary>
		internal virtual void WireGraphCore([NotNull] IGraph graph)
		{
			// Creation events: every subscription here has a matching unsubscription in
			// UnWireGraphFromCore, and the two lists must be kept in step.
			graph.BendAdded += OnDelegateeBendAdded;
			graph.PortAdded += OnDelegateePortAdded;
			graph.LabelAdded += OnDelegateeLabelAdded;
			graph.NodeCreated += OnDelegateeNodeCreated;
			graph.EdgeCreated += OnDelegateeEdgeCreated;
		}

		/// <summary>
		/// Subscribes to the change events of the given graph.
		/// </summary>
		internal virtual void WireGraphForQuerying([NotNull] IGraph graph)
		{
			// Change events: every subscription here has a matching unsubscription in
			// UnWireGraphFromQuerying, and the two lists must be kept in step.
			graph.BendLocationChanged += OnDelegateeBendLocationChanged;
			graph.BendTagChanged += OnDelegateeBendTagChanged;
			graph.PortStyleChanged += OnDelegateePortStyleChanged;
			graph.PortLocationParameterChanged += OnDelegateePortLocationParameterChanged;
			graph.PortTagChanged += OnDelegateePortTagChanged;
			graph.LabelStyleChanged += OnDelegateeLabelStyleChanged;
			graph.LabelTextChanged += OnDelegateeLabelTextChanged;
			graph.LabelLayoutParameterChanged += OnDelegateeLabelLayoutParameterChanged;
			graph.LabelPreferredSizeChanged += OnDelegateeLabelPreferredSizeChanged;
			graph.LabelTagChanged += OnDelegateeLabelTagChanged;
			graph.NodeStyleChanged += OnDelegateeNodeStyleChanged;
			graph.NodeLayoutChanged += OnDelegateeNodeLayoutChanged;
			graph.NodeTagChanged += OnDelegateeNodeTagChanged;
			graph.EdgeStyleChanged += OnDelegateeEdgeStyleChanged;
			graph.EdgePortsChanged += OnDelegateeEdgePortsChanged;
			graph.EdgeTagChanged += OnDelegateeEdgeTagChanged;
			graph.ParentChanged += OnDelegateeParentChanged;
			graph.IsGroupNodeChanged += OnDelegateeIsGroupNodeChanged;
			graph.DisplaysInvalidated += OnDelegateeDisplaysInvalidated;
		}

		/// <summary>
		/// Subscribes to the removal events of the given graph.
		/// </summary>
		internal virtual void WireGraphForRelaying([NotNull] IGraph graph)
		{
			// Removal events: every subscription here has a matching unsubscription in
			// UnWireGraphFromRelaying, and the two lists must be kept in step.
			graph.BendRemoved += OnDelegateeBendRemoved;
			graph.PortRemoved += OnDelegateePortRemoved;
			graph.LabelRemoved += OnDelegateeLabelRemoved;
			graph.NodeRemoved += OnDelegateeNodeRemoved;
			graph.EdgeRemoved += OnDelegateeEdgeRemoved;
		}

		/// <summary>
		/// Unwires the given graph for this facade.
		/// </summary>
		/// <remarks>
		/// The default implementation calls 
		/// <see cref="UnWireGraphFromCore(IGraph)"/>, <see cref="UnWireGraphFromQuerying(IGraph)"/>,
		/// and <see cref="UnWireGraphFromRelaying(IGraph)"/>.
		/// </remarks>
		protected virtual void UnWireGraph([NotNull] IGraph graph)
		{
			// The unwire groups mirror the wire groups one to one, so an override of one side
			// needs the same change on the other.
			UnWireGraphFromCore(graph);
			UnWireGraphFromQuerying(graph);
			UnWireGraphFromRelaying(graph);
		}

		/// <summary>
		/// Unsubscribes from the creation events of the given graph.
		/// </summary>
		internal virtual void UnWireGraphFromCore([NotNull] IGraph graph)
		{
			graph.BendAdded -= OnDelegateeBendAdded;
			graph.PortAdded -= OnDelegateePortAdded;
			graph.LabelAdded -= OnDelegateeLabelAdded;
			graph.NodeCreated -= OnDelegateeNodeCreated;
			graph.EdgeCreated -= OnDelegateeEdgeCreated;
		}

		/// <summary>
		/// Unsubscribes from the change events of the given graph.
		/// </summary>
		internal virtual void UnWireGraphFromQuerying([NotNull] IGraph graph)
		{
			graph.BendLocationChanged -= OnDelegateeBendLocationChanged;
			graph.BendTagChanged -= OnDelegateeBendTagChanged;
			graph.PortStyleChanged -= OnDelegateePortStyleChanged;
			graph.PortLocationParameterChanged -= OnDelegateePortLocationParameterChanged;
			graph.PortTagChanged -= OnDelegateePortTagChanged;
			graph.LabelStyleChanged -= OnDelegateeLabelStyleChanged;
			graph.LabelTextChanged -= OnDelegateeLabelTextChanged;
			graph.LabelLayoutParameterChanged -= OnDelegateeLabelLayoutParameterChanged;
			graph.LabelPreferredSizeChanged -= OnDelegateeLabelPreferredSizeChanged;
			graph.LabelTagChanged -= OnDelegateeLabelTagChanged;
			graph.NodeStyleChanged -= OnDelegateeNodeStyleChanged;
			graph.NodeLayoutChanged -= OnDelegateeNodeLayoutChanged;
			graph.NodeTagChanged -= OnDelegateeNodeTagChanged;
			graph.EdgeStyleChanged -= OnDelegateeEdgeStyleChanged;
			graph.EdgePortsChanged -= OnDelegateeEdgePortsChanged;
			graph.EdgeTagChanged -= OnDelegateeEdgeTagChanged;
			graph.ParentChanged -= OnDelegateeParentChanged;
			graph.IsGroupNodeChanged -= OnDelegateeIsGroupNodeChanged;
			graph.DisplaysInvalidated -= OnDelegateeDisplaysInvalidated;
		}

		/// <summary>
		/// Unsubscribes from the removal events of the given graph.
		/// </summary>
		internal virtual void UnWireGraphFromRelaying([NotNull] IGraph graph)
		{
			graph.BendRemoved -= OnDelegateeBendRemoved;
			graph.PortRemoved -= OnDelegateePortRemoved;
			graph.LabelRemoved -= OnDelegateeLabelRemoved;
			graph.NodeRemoved -= OnDelegateeNodeRemoved;
			graph.EdgeRemoved -= OnDelegateeEdgeRemoved;
		}

		/// <summary>
		/// The wrapped graph's sender is dropped; the On methods raise the event with this facade
		/// as sender, so subscribers always see the facade rather than the wrapped graph.
		/// </summary>
		void OnDelegateeParentChanged(object sender, NodeEventArgs args)
		{
			OnParentChanged(args);
		}

		void OnDelegateeIsGroupNodeChanged(object sender, NodeEventArgs args)
		{
			OnIsGroupNodeChanged(args);
		}

		/// <summary>
		/// Delegate-style handlers pass the item and its previous value as separate arguments, and
		/// they are forwarded unchanged.
		/// </summary>
		void OnDelegateeBendLocationChanged(object sender, IBend bend, PointD oldLocation)
		{
			OnBendLocationChanged(bend, oldLocation);
		}

		void OnDelegateeBendTagChanged(object sender, ItemChangedEventArgs<IBend, object> args)
		{
			OnBendTagChanged(args);
		}

		void OnDelegateeDisplaysInvalidated(object sender, EventArgs args)
		{
			OnDisplaysInvalidated(args);
		}

		void OnDelegateeBendRemoved(object sender, BendEventArgs args)
		{
			OnBendRemoved(args);
		}

		void OnDelegateeBendAdded(object sender, ItemEventArgs<IBend> args)
		{
			OnBendAdded(args);
		}

		void OnDelegateeNodeStyleChanged(object sender, ItemChangedEventArgs<INode, INodeStyle> args)
		{
			OnNodeStyleChanged(args);
		}

		void OnDelegateeNodeLayoutChanged(object sender, INode node, RectD oldLayout)
		{
			OnNodeLayoutChanged(node, oldLayout);
		}

		void OnDelegateeNodeTagChanged(object sender, ItemChangedEventArgs<INode, object> args)
		{
			OnNodeTagChanged(args);
		}

		void OnDelegateeNodeRemoved(object sender, NodeEventArgs args)
		{
			OnNodeRemoved(args);
		}

		void OnDelegateeNodeCreated(object sender, ItemEventArgs<INode> args)
		{
			OnNodeCreated(args);
		}

		void OnDelegateePortStyleChanged(object sender, ItemChangedEventArgs<IPort, IPortStyle> args)
		{
			OnPortStyleChanged(args);
		}

		void OnDelegateePortLocationParameterChanged(object sender, ItemChangedEventArgs<IPort, IPortLocationModelParameter> args)
		{
			OnPortLocationParameterChanged(args);
		}

		void OnDelegateePortTagChanged(object sender, ItemChangedEventArgs<IPort, object> args)
		{
			OnPortTagChanged(args);
		}

		void OnDelegateePortRemoved(object sender, PortEventArgs args)
		{
			OnPortRemoved(args);
		}

		void OnDelegateePortAdded(object sender, ItemEventArgs<IPort> args)
		{
			OnPortAdded(args);
		}

		void OnDelegateeLabelStyleChanged(object sender, ItemChangedEventArgs<ILabel, ILabelStyle> args)
		{
			OnLabelStyleChanged(args);
		}

		void OnDelegateeLabelTextChanged(object sender, ItemChangedEventArgs<ILabel, string> args)
		{
			OnLabelTextChanged(args);
		}

		void OnDelegateeLabelLayoutParameterChanged(object sender, ItemChangedEventArgs<ILabel, ILabelModelParameter> args)
		{
			OnLabelLayoutParameterChanged(args);
		}

		void OnDelegateeLabelPreferredSizeChanged(object sender, ItemChangedEventArgs<ILabel, SizeD> args)
		{
			OnLabelPreferredSizeChanged(args);
		}

		void OnDelegateeLabelTagChanged(object sender, ItemChangedEventArgs<ILabel, object> args)
		{
			OnLabelTagChanged(args);
		}

		void OnDelegateeLabelRemoved(object sender, LabelEventArgs args)
		{
			OnLabelRemoved(args);
		}

		void OnDelegateeLabelAdded(object sender, ItemEventArgs<ILabel> args)
		{
			OnLabelAdded(args);
		}

		void OnDelegateeEdgeStyleChanged(object sender, ItemChangedEventArgs<IEdge, IEdgeStyle> args)
		{
			OnEdgeStyleChanged(args);
		}

		void OnDelegateeEdgePortsChanged(object sender, EdgeEventArgs args)
		{
			OnEdgePortsChanged(args);
		}

		void OnDelegateeEdgeTagChanged(object sender, ItemChangedEventArgs<IEdge, object> args)
		{
			OnEdgeTagChanged(args);
		}

		void OnDelegateeEdgeRemoved(object sender, EdgeEventArgs args)
		{
			OnEdgeRemoved(args);
		}

		void OnDelegateeEdgeCreated(object sender, ItemEventArgs<IEdge> args)
		{
			OnEdgeCreated(args);
		}

		/// <summary>
		/// Raises the <see cref="DisplaysInvalidated"/> event.
		/// </summary>
		public virtual void InvalidateDisplays()
		{
			// This raises the event only on the facade and does not call the wrapped graph, so the
			// wrapped graph's own subscribers are not notified.
			OnDisplaysInvalidated(EventArgs.Empty);
		}

		/// <summary>
		/// Returns the nodes of the <see cref="Graph"/>.
		/// </summary>
		public virtual IListEnumerable<INode> Nodes
		{
			get
			{
				// The wrapped graph's collection is returned as is, so callers see that graph's
				// live contents. This and every relay below need Graph to be set.
				return Graph.Nodes;
			}
		}

		/// <summary>
		/// Returns the edges of the <see cref="Graph"/>.
		/// </summary>
		public virtual IListEnumerable<IEdge> Edges
		{
			get
			{
				return Graph.Edges;
			}
		}

		/// <summary>
		/// Returns the labels of the <see cref="Graph"/>.
		/// </summary>
		public virtual IListEnumerable<ILabel> Labels
		{
			get
			{
				return Graph.Labels;
			}
		}

		/// <summary>
		/// Returns the ports of the <see cref="Graph"/>.
		/// </summary>
		public virtual IListEnumerable<IPort> Ports
		{
			get
			{
				return Graph.Ports;
			}
		}

		/// <summary>
		/// Relays the edge defaults of the <see cref="Graph"/>.
		/// </summary>
		public virtual IEdgeDefaults EdgeDefaults
		{
			get
			{
				return Graph.EdgeDefaults;
			}
			set
			{
				// The defaults are stored on the wrapped graph, not on the facade, so they change
				// for every user of that graph.
				Graph.EdgeDefaults = value;
			}
		}

		/// <summary>
		/// Relays the node defaults of the <see cref="Graph"/>.
		/// </summary>
		public virtual INodeDefaults NodeDefaults
		{
			get
			{
				return Graph.NodeDefaults;
			}
			set
			{
				Graph.NodeDefaults = value;
			}
		}

		/// <summary>
		/// Creates a new edge between the given ports in the <see cref="Graph"/>.
		/// </summary>
		/// <returns>A new edge.</returns>
		public virtual IEdge CreateEdge(IPort sourcePort, IPort targetPort, IEdgeStyle style = null, Object tag = null)
		{
			// The facade raises no event itself here. Subscribers learn of the new edge only
			// through the wrapped graph's EdgeCreated event, which is relayed while that graph is
			// wired.
			return Graph.CreateEdge(sourcePort, targetPort, style, tag);
		}

		/// <summary>
		/// Creates a new edge between the given nodes in the <see cref="Graph"/>.
		/// </summary>
		/// <returns>A new edge.</returns>
		public virtual IEdge CreateEdge(INode sourceNode, INode targetNode, IEdgeStyle style = null, Object tag = null)
		{
			return Graph.CreateEdge(sourceNode, targetNode, style, tag);
		}

		/// <summary>
		/// Removes the given item from the <see cref="Graph"/>.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public virtual void Remove(IModelItem item)
		{
			// Any removal events come from the wrapped graph and reach subscribers through the
			// relaying handlers, with the facade as sender.
			Graph.Remove(item);
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual void SetEdgePorts(IEdge edge, IPort sourcePort, IPort targetPort)
		{
			Graph.SetEdgePorts(edge, sourcePort, targetPort);
		}

		/// <summary>
		/// Provides lookup of edges using a port as a criterium.
		/// </summary>
		public virtual IListEnumerable<IEdge> EdgesAt(IPort port, AdjacencyTypes type = AdjacencyTypes.All)
		{
			return Graph.EdgesAt(port, type);
		}

		/// <summary>
		/// Provides lookup of edges using a port owner as a criterium.
		/// </summary>
		public virtual IListEnumerable<IEdge> EdgesAt(IPortOwner owner, AdjacencyTypes type = AdjacencyTypes.All)
		{
			return Graph.EdgesAt(owner, type);
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual void SetStyle(INode node, INodeStyle style)
		{
			Graph.SetStyle(node, style);
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual void SetStyle(ILabel label, ILabelStyle style)
		{
			Graph.SetStyle(label, style);
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual void SetStyle(IEdge edge, IEdgeStyle style)
		{
			Graph.SetStyle(edge, style);
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual void SetStyle(IPort port, IPortStyle style)
		{
			Graph.SetStyle(port, style);
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual bool Contains(IModelItem item)
		{
			return Graph.Contains(item);
		}

		/// <summary>
		/// Adds a bend to the given edge in the <see cref="Graph"/>.
		/// </summary>
		/// <returns>A new bend.</returns>
		public virtual IBend AddBend(IEdge edge, PointD location, int index = -1)
		{
			// The index is passed through unchanged; how -1 is interpreted is up to the wrapped
			// graph.
			return Graph.AddBend(edge, location, index);
		}

		/// <summary>
		/// Adds a port to the given owner in the <see cref="Graph"/>.
		/// </summary>
		/// <returns>A new port.</returns>
		public virtual IPort AddPort(IPortOwner owner, IPortLocationModelParameter locationParameter = null, IPortStyle style = null, object tag = null)
		{
			return Graph.AddPort(owner, locationParameter, style, tag);
		}

		/// <summary>
		/// Adds a label to the given owner in the <see cref="Graph"/>.
		/// </summary>
		public virtual ILabel AddLabel(ILabelOwner owner, string text, ILabelModelParameter layoutParameter = null, ILabelStyle style = null, SizeD? preferredSize = null, object tag = null)
		{
			return Graph.AddLabel(owner, text, layoutParameter, style, preferredSize, tag);
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual void SetLabelText(ILabel label, string text)
		{
			Graph.SetLabelText(label, text);
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual void SetBendLocation(IBend bend, PointD location)
		{
			Graph.SetBendLocation(bend, location);
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual void SetLabelPreferredSize(ILabel label, SizeD size)
		{
			Graph.SetLabelPreferredSize(label, size);
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual void SetLabelLayoutParameter(ILabel label, ILabelModelParameter layoutParameter)
		{
			Graph.SetLabelLayoutParameter(label, layoutParameter);
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual void SetPortLocationParameter(IPort port, IPortLocationModelParameter locationParameter)
		{
			Graph.SetPortLocationParameter(port, locationParameter);
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual void SetNodeLayout(INode node, RectD layout)
		{
			Graph.SetNodeLayout(node, layout);
		}

		/// <summary>
		/// Sets the lookup that answers all <see cref="Lookup"/> queries instead of the <see cref="Graph"/>.
		/// </summary>
		/// <param name="lookup">The lookup to use, or <c>null</c> to query the graph.</param>
		public virtual void SetLookup([CanBeNull] ILookup lookup)
		{
			// A non-null lookup fully replaces the graph for Lookup queries, including the
			// fallback to this instance. Null restores querying the graph.
			delegateLayoutParameterLookup = lookup;
		}

		/// <summary>
		/// Returns the lookup set by <see cref="SetLookup"/>.
		/// </summary>
		[CanBeNull]
		public virtual ILookup GetLookup()
		{
			return delegateLayoutParameterLookup;
		}

		/// <summary>
		/// Queries the lookup set by <see cref="SetLookup"/> if there is one, otherwise the
		/// <see cref="Graph"/>; falls back to this instance if it is of the requested type.
		/// </summary>
		public virtual object Lookup(Type type)
		{
			// When a lookup is set, its answer is returned even if it is null. Neither the graph
			// nor this instance is consulted.
			if (delegateLayoutParameterLookup != null)
			{
				return delegateLayoutParameterLookup.Lookup(type);
			}
			// Without a set lookup, the wrapped graph answers first, so its services take
			// precedence over interfaces this facade implements.
			object result = graph.Lookup(type);
			if (result != null)
			{
				return result;
			}
			// This lets a query for, say, IGraph or ILookup be answered by the facade itself when
			// the wrapped graph returns nothing for it.
			if (type.IsInstanceOfType(this))
			{
				return this;
			}
			// Here the result is null, because neither the graph nor this instance matched.
			return result;
		}

		/// <summary>
		/// Returns the mapper registry of the <see cref="Graph"/>.
		/// </summary>
		public virtual IMapperRegistry MapperRegistry
		{
			get
			{
				return Graph.MapperRegistry;
			}
		}

		/// <summary>
		/// Creates a new node with the given bounds in the <see cref="Graph"/>.
		/// </summary>
		public virtual INode CreateNode(RectD bounds, INodeStyle style = null, object tag = null)
		{
			return Graph.CreateNode(bounds, style, tag);
		}

		/// <summary>
		/// Creates a new group node in the <see cref="Graph"/>.
		/// </summary>
		public virtual INode CreateGroupNode(INode parent = null, RectD? bounds = null, INodeStyle style = null, object tag = null)
		{
			return Graph.CreateGroupNode(parent, bounds, style, tag);
		}

		/// <summary>
		/// Relays the group node defaults of the <see cref="Graph"/>.
		/// </summary>
		public virtual INodeDefaults GroupNodeDefaults
		{
			get
			{
				return Graph.GroupNodeDefaults;
			}
			set
			{
				Graph.GroupNodeDefaults = value;
			}
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual void SetParent(INode node, INode parent)
		{
			Graph.SetParent(node, parent);
		}

		/// <summary>
		/// Creates a new node below the given parent in the <see cref="Graph"/>.
		/// </summary>
		public virtual INode CreateNode(INode parent = null, RectD? bounds = null, INodeStyle style = null, object tag = null)
		{
			return Graph.CreateNode(parent, bounds, style, tag);
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual IListEnumerable<INode> GetChildren(INode node)
		{
			return Graph.GetChildren(node);
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual INode GetParent(INode node)
		{
			return Graph.GetParent(node);
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual bool IsGroupNode(INode node)
		{
			return Graph.IsGroupNode(node);
		}

		/// <summary>
		/// Relays the call to the <see cref="Graph"/>.
		/// </summary>
		public virtual void SetIsGroupNode(INode node, bool isGroupNode)
		{
			Graph.SetIsGroupNode(node, isGroupNode);
		}

		/// <summary>
		/// Gets or sets the tag of this instance; a change raises <see cref="TagChanged"/>.
		/// </summary>
		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				// The comparison uses object references. Two boxed values that are equal but are
				// different boxes still count as a change and raise TagChanged.
				if (tag != value)
				{
					object oldValue = tag;
					// The field is updated before the event is raised, so handlers read the new
					// Tag while the args carry the old value.
					tag = value;
					// The args name this facade as the changed item, not the wrapped graph, and
					// the facade's tag is separate from the wrapped graph's.
					OnTagChanged(new ItemChangedEventArgs<IGraph, object>(this, oldValue));
				}
			}
		}

		#region Events

		/// <summary>
		/// Occurs when the <see cref="Tag"/> of this instance changed.
		/// </summary>
		public event EventHandler<ItemChangedEventArgs<IGraph, object>> TagChanged;

		/// <inheritdoc/>
		public event EventHandler<ItemEventArgs<INode>> NodeCreated;

		/// <inheritdoc/>
		public event EventHandler<NodeEventArgs> NodeRemoved;

		/// <inheritdoc/>
		public event EventHandler<ItemChangedEventArgs<INode, INodeStyle>> NodeStyleChanged;

		/// <inheritdoc/>
		public event NodeLayoutChangedHandler NodeLayoutChanged;

		/// <inheritdoc/>
		public event EventHandler<ItemChangedEventArgs<INode, object>> NodeTagChanged;

		/// <inheritdoc/>
		public event EventHandler<ItemEventArgs<IEdge>> EdgeCreated;

		/// <inheritdoc/>
		public event EventHandler<EdgeEventArgs> EdgeRemoved;

		/// <inheritdoc/>
		public event EventHandler<ItemChangedEventArgs<IEdge, IEdgeStyle>> EdgeStyleChanged;

		/// <inheritdoc/>
		public event EventHandler<EdgeEventArgs> EdgePortsChanged;

		/// <inheritdoc/>
		public event EventHandler<ItemChangedEventArgs<IEdge, object>> EdgeTagChanged;

		/// <inheritdoc/>
		public event EventHandler<ItemEventArgs<IBend>> BendAdded;

		/// <inheritdoc/>
		public event EventHandler<BendEventArgs> BendRemoved;

		/// <inheritdoc/>
		public event BendLocationChangedHandler BendLocationChanged;

		/// <inheritdoc/>
		public event EventHandler<ItemChangedEventArgs<IBend, object>> BendTagChanged;

		/// <inheritdoc/>
		public event EventHandler<ItemEventArgs<ILabel>> LabelAdded;

		/// <inheritdoc/>
		public event EventHandler<LabelEventArgs> LabelRemoved;

		/// <inheritdoc/>
		public event EventHandler<ItemChangedEventArgs<ILabel, ILabelStyle>> LabelStyleChanged;

		/// <inheritdoc/>
		public event EventHandler<ItemChangedEventArgs<ILabel, SizeD>> LabelPreferredSizeChanged;

		/// <inheritdoc/>
		public event EventHandler<ItemChangedEventArgs<ILabel, string>> LabelTextChanged;

		/// <inheritdoc/>
		public event EventHandler<ItemChangedEventArgs<ILabel, ILabelModelParameter>> LabelLayoutParameterChanged;

		/// <inheritdoc/>
		public event EventHandler<ItemChangedEventArgs<ILabel, object>> LabelTagChanged;

		/// <inheritdoc/>
		public event EventHandler<ItemEventArgs<IPort>> PortAdded;

		/// <inheritdoc/>
		public event EventHandler<PortEventArgs> PortRemoved;

		/// <inheritdoc/>
		public event EventHandler<ItemChangedEventArgs<IPort, IPortStyle>> PortStyleChanged;

		/// <inheritdoc/>
		public event EventHandler<ItemChangedEventArgs<IPort, IPortLocationModelParameter>> PortLocationParameterChanged;

		/// <inheritdoc/>
		public event EventHandler<ItemChangedEventArgs<IPort, object>> PortTagChanged;

		/// <inheritdoc/>
		public event EventHandler<EventArgs> DisplaysInvalidated;

		/// <inheritdoc/>
		public event EventHandler<NodeEventArgs> ParentChanged;

		/// <inheritdoc/>
		public event EventHandler<NodeEventArgs> IsGroupNodeChanged;

		/// <summary>
		/// Raises the <see cref="IsGroupNodeChanged"/> event.
		/// </summary>
		protected virtual void OnIsGroupNodeChanged([NotNull] NodeEventArgs args)
		{
			// Each On method raises its event with this facade as sender. Overrides that skip the
			// base call suppress the event for all facade subscribers, including relayed ones.
			if (IsGroupNodeChanged != null) IsGroupNodeChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="ParentChanged"/> event.
		/// </summary>
		protected virtual void OnParentChanged([NotNull] NodeEventArgs args)
		{
			if (ParentChanged != null) ParentChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="TagChanged"/> event.
		/// </summary>
		protected virtual void OnTagChanged([NotNull] ItemChangedEventArgs<IGraph, object> args)
		{
			// TagChanged is raised only from the Tag setter. It is not relayed from the wrapped
			// graph.
			if (TagChanged != null) TagChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="BendAdded"/> event.
		/// </summary>
		protected virtual void OnBendAdded([NotNull] ItemEventArgs<IBend> args)
		{
			if (BendAdded != null) BendAdded(this, args);
		}

		/// <summary>
		/// Raises the <see cref="BendRemoved"/> event.
		/// </summary>
		protected virtual void OnBendRemoved([NotNull] BendEventArgs args)
		{
			if (BendRemoved != null) BendRemoved(this, args);
		}

		/// <summary>
		/// Raises the <see cref="BendLocationChanged"/> event.
		/// </summary>
		protected virtual void OnBendLocationChanged([NotNull] IBend bend, PointD oldLocation)
		{
			// The bend and its previous location are forwarded exactly as the wrapped graph
			// reported them.
			if (BendLocationChanged != null) BendLocationChanged(this, bend, oldLocation);
		}

		/// <summary>
		/// Raises the <see cref="BendTagChanged"/> event.
		/// </summary>
		protected virtual void OnBendTagChanged([NotNull] ItemChangedEventArgs<IBend, object> args)
		{
			if (BendTagChanged != null) BendTagChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="PortAdded"/> event.
		/// </summary>
		protected virtual void OnPortAdded([NotNull] ItemEventArgs<IPort> args)
		{
			if (PortAdded != null) PortAdded(this, args);
		}

		/// <summary>
		/// Raises the <see cref="PortRemoved"/> event.
		/// </summary>
		protected virtual void OnPortRemoved([NotNull] PortEventArgs args)
		{
			if (PortRemoved != null) PortRemoved(this, args);
		}

		/// <summary>
		/// Raises the <see cref="LabelAdded"/> event.
		/// </summary>
		protected virtual void OnLabelAdded([NotNull] ItemEventArgs<ILabel> args)
		{
			if (LabelAdded != null) LabelAdded(this, args);
		}

		/// <summary>
		/// Raises the <see cref="LabelRemoved"/> event.
		/// </summary>
		protected virtual void OnLabelRemoved([NotNull] LabelEventArgs args)
		{
			if (LabelRemoved != null) LabelRemoved(this, args);
		}

		/// <summary>
		/// Raises the <see cref="NodeRemoved"/> event.
		/// </summary>
		protected virtual void OnNodeRemoved([NotNull] NodeEventArgs args)
		{
			if (NodeRemoved != null) NodeRemoved(this, args);
		}

		/// <summary>
		/// Raises the <see cref="EdgeRemoved"/> event.
		/// </summary>
		protected virtual void OnEdgeRemoved([NotNull] EdgeEventArgs args)
		{
			if (EdgeRemoved != null) EdgeRemoved(this, args);
		}

		/// <summary>
		/// Raises the <see cref="NodeCreated"/> event.
		/// </summary>
		protected virtual void OnNodeCreated([NotNull] ItemEventArgs<INode> args)
		{
			if (NodeCreated != null) NodeCreated(this, args);
		}

		/// <summary>
		/// Raises the <see cref="EdgeStyleChanged"/> event.
		/// </summary>
		protected virtual void OnEdgeStyleChanged([NotNull] ItemChangedEventArgs<IEdge, IEdgeStyle> args)
		{
			if (EdgeStyleChanged != null) EdgeStyleChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="EdgePortsChanged"/> event.
		/// </summary>
		protected virtual void OnEdgePortsChanged([NotNull] EdgeEventArgs args)
		{
			if (EdgePortsChanged != null) EdgePortsChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="EdgeTagChanged"/> event.
		/// </summary>
		protected virtual void OnEdgeTagChanged([NotNull] ItemChangedEventArgs<IEdge, object> args)
		{
			if (EdgeTagChanged != null) EdgeTagChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="EdgeCreated"/> event.
		/// </summary>
		protected virtual void OnEdgeCreated([NotNull] ItemEventArgs<IEdge> args)
		{
			if (EdgeCreated != null) EdgeCreated(this, args);
		}

		/// <summary>
		/// Raises the <see cref="NodeStyleChanged"/> event.
		/// </summary>
		protected virtual void OnNodeStyleChanged([NotNull] ItemChangedEventArgs<INode, INodeStyle> args)
		{
			if (NodeStyleChanged != null) NodeStyleChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="NodeLayoutChanged"/> event.
		/// </summary>
		protected virtual void OnNodeLayoutChanged([NotNull] INode node, RectD oldLayout)
		{
			// The node and its previous layout are forwarded exactly as the wrapped graph reported
			// them.
			if (NodeLayoutChanged != null) NodeLayoutChanged(this, node, oldLayout);
		}

		/// <summary>
		/// Raises the <see cref="NodeTagChanged"/> event.
		/// </summary>
		protected virtual void OnNodeTagChanged([NotNull] ItemChangedEventArgs<INode, object> args)
		{
			if (NodeTagChanged != null) NodeTagChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="PortStyleChanged"/> event.
		/// </summary>
		protected virtual void OnPortStyleChanged([NotNull] ItemChangedEventArgs<IPort, IPortStyle> args)
		{
			if (PortStyleChanged != null) PortStyleChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="PortLocationParameterChanged"/> event.
		/// </summary>
		protected virtual void OnPortLocationParameterChanged([NotNull] ItemChangedEventArgs<IPort, IPortLocationModelParameter> args)
		{
			if (PortLocationParameterChanged != null) PortLocationParameterChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="PortTagChanged"/> event.
		/// </summary>
		protected virtual void OnPortTagChanged([NotNull] ItemChangedEventArgs<IPort, object> args)
		{
			if (PortTagChanged != null) PortTagChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="LabelStyleChanged"/> event.
		/// </summary>
		protected virtual void OnLabelStyleChanged([NotNull] ItemChangedEventArgs<ILabel, ILabelStyle> args)
		{
			if (LabelStyleChanged != null) LabelStyleChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="LabelTextChanged"/> event.
		/// </summary>
		protected virtual void OnLabelTextChanged([NotNull] ItemChangedEventArgs<ILabel, string> args)
		{
			if (LabelTextChanged != null) LabelTextChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="LabelLayoutParameterChanged"/> event.
		/// </summary>
		protected virtual void OnLabelLayoutParameterChanged([NotNull] ItemChangedEventArgs<ILabel, ILabelModelParameter> args)
		{
			if (LabelLayoutParameterChanged != null) LabelLayoutParameterChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="LabelPreferredSizeChanged"/> event.
		/// </summary>
		protected virtual void OnLabelPreferredSizeChanged([NotNull] ItemChangedEventArgs<ILabel, SizeD> args)
		{
			if (LabelPreferredSizeChanged != null) LabelPreferredSizeChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="LabelTagChanged"/> event.
		/// </summary>
		protected virtual void OnLabelTagChanged([NotNull] ItemChangedEventArgs<ILabel, object> args)
		{
			if (LabelTagChanged != null) LabelTagChanged(this, args);
		}

		/// <summary>
		/// Raises the <see cref="DisplaysInvalidated"/> event.
		/// </summary>
		protected virtual void OnDisplaysInvalidated([NotNull] EventArgs args)
		{
			// This is reached both from InvalidateDisplays and from the wrapped graph's
			// DisplaysInvalidated, so subscribers cannot tell which one triggered it.
			if (DisplaysInvalidated != null) DisplaysInvalidated(this, args);
		}
		#endregion
	}
}
