namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Wraps an IGraph and forwards every query and change to it unchanged. The graph's change
	/// events are raised again with this decorator as the sender, so listeners attached here see
	/// the decorator rather than the wrapped graph. Each member is virtual so a subclass can
	/// intercept a single operation and still delegate the rest.
	/// </summary>
	public abstract class GraphDecorator : IGraph, System.IDisposable
	{
		/// <summary>
		/// The replacement service lookup. When it is null, Lookup falls back to the wrapped graph
		/// and then to this instance.
		/// </summary>
		protected zaldaNia.Support.ILookupSource lookup;
		
		/// <summary>
		/// The wrapped graph. It is set once by the constructor and cleared only by Dispose.
		/// </summary>
		protected IGraph graph;
		
		/// <summary>
		/// The given graph must not be null, since its events are subscribed to at once.
		/// </summary>
		protected GraphDecorator(IGraph graph)
		{
			this.graph = graph;
			// Subscription happens inside the constructor and calls a virtual method. A subclass
			// override therefore runs before that subclass's own constructor body, and must not
			// depend on fields that body sets.
			SubscribeGraphEvents(graph);
		}
		
		public virtual void  Dispose()
		{
			// Dispose clears the reference after unsubscribing, so a second call does nothing.
			// After that, every pass-through member works on a null graph.
			if (graph != null)
			{
				// This detaches from the graph's events so the wrapped graph no longer holds a
				// reference to this decorator through its handlers.
				UnsubscribeGraphEvents(graph);
				graph = null;
			}
		}
		
		/// <summary>
		/// Each wrapped-graph event is routed to a graph_ handler, and each handler calls the
		/// matching On method. A subclass can filter or transform notifications at either level.
		/// </summary>
		protected virtual void  SubscribeGraphEvents(IGraph graph)
		{
			graph.BendAdded += new zaldaNia.Canvas.Model.SelectionChangedHandler<IBend>(graph_BendAdded);
			graph.BendRemoved += new zaldaNia.Canvas.Model.SelectionChangedHandler<IBend>(graph_BendRemoved);
			graph.BendChanged += new zaldaNia.Canvas.Model.SelectionChangedHandler<IBend>(graph_BendChanged);
			graph.PortAdded += new zaldaNia.Canvas.Model.SelectionChangedHandler<IPort>(graph_PortAdded);
			graph.PortRemoved += new zaldaNia.Canvas.Model.SelectionChangedHandler<IPort>(graph_PortRemoved);
			graph.PortChanged += new zaldaNia.Canvas.Model.SelectionChangedHandler<IPort>(graph_PortChanged);
			graph.LabelAdded += new zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel>(graph_LabelAdded);
			graph.LabelRemoved += new zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel>(graph_LabelRemoved);
			graph.LabelChanged += new zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel>(graph_LabelChanged);
			graph.NodeCreated += new zaldaNia.Canvas.Model.SelectionChangedHandler<INode>(graph_NodeCreated);
			graph.NodeRemoved += new zaldaNia.Canvas.Model.SelectionChangedHandler<INode>(graph_NodeRemoved);
			graph.NodeChanged += new zaldaNia.Canvas.Model.SelectionChangedHandler<INode>(graph_NodeChanged);
			graph.EdgeCreated += new zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge>(graph_EdgeCreated);
			graph.EdgeRemoved += new zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge>(graph_EdgeRemoved);
			graph.EdgeChanged += new zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge>(graph_EdgeChanged);
			// DisplaysInvalidated uses the plain EventHandler signature, unlike the item events.
			graph.DisplaysInvalidated += new System.EventHandler(graph_DisplaysInvalidated);
		}
		
		protected virtual void  UnsubscribeGraphEvents(IGraph graph)
		{
			// Removal works with new delegate instances because delegates compare equal when they
			// have the same target and method. It relies on the same handler methods being used as
			// in SubscribeGraphEvents, so an override of one must keep both in step.
			graph.BendAdded -= new zaldaNia.Canvas.Model.SelectionChangedHandler<IBend>(graph_BendAdded);
			graph.BendRemoved -= new zaldaNia.Canvas.Model.SelectionChangedHandler<IBend>(graph_BendRemoved);
			graph.BendChanged -= new zaldaNia.Canvas.Model.SelectionChangedHandler<IBend>(graph_BendChanged);
			graph.PortAdded -= new zaldaNia.Canvas.Model.SelectionChangedHandler<IPort>(graph_PortAdded);
			graph.PortRemoved -= new zaldaNia.Canvas.Model.SelectionChangedHandler<IPort>(graph_PortRemoved);
			graph.PortChanged -= new zaldaNia.Canvas.Model.SelectionChangedHandler<IPort>(graph_PortChanged);
			graph.LabelAdded -= new zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel>(graph_LabelAdded);
			graph.LabelRemoved -= new zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel>(graph_LabelRemoved);
			graph.LabelChanged -= new zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel>(graph_LabelChanged);
			graph.NodeCreated -= new zaldaNia.Canvas.Model.SelectionChangedHandler<INode>(graph_NodeCreated);
			graph.NodeRemoved -= new zaldaNia.Canvas.Model.SelectionChangedHandler<INode>(graph_NodeRemoved);
			graph.NodeChanged -= new zaldaNia.Canvas.Model.SelectionChangedHandler<INode>(graph_NodeChanged);
			graph.EdgeCreated -= new zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge>(graph_EdgeCreated);
			graph.EdgeRemoved -= new zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge>(graph_EdgeRemoved);
			graph.EdgeChanged -= new zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge>(graph_EdgeChanged);
			graph.DisplaysInvalidated -= new System.EventHandler(graph_DisplaysInvalidated);
		}
		
		/// <summary>
		/// Each handler drops the original sender and passes the same event arguments on, so the
		/// item in the arguments is still the wrapped graph's item.
		/// </summary>
		protected virtual void  graph_BendChanged(object source, zaldaNia.Canvas.Model.ItemEventArgs<IBend> eventArgs)
		{
			OnBendChanged(eventArgs);
		}
		
		protected virtual void  graph_DisplaysInvalidated(object source, System.EventArgs eventArgs)
		{
			OnDisplaysInvalidated(eventArgs);
		}
		
		protected virtual void  graph_BendRemoved(object source, zaldaNia.Canvas.Model.ItemEventArgs<IBend> eventArgs)
		{
			OnBendRemoved(eventArgs);
		}
		
		protected virtual void  graph_BendAdded(object source, zaldaNia.Canvas.Model.ItemEventArgs<IBend> eventArgs)
		{
			OnBendAdded(eventArgs);
		}
		
		protected virtual void  graph_NodeChanged(object source, zaldaNia.Canvas.Model.ItemEventArgs<INode> eventArgs)
		{
			OnNodeChanged(eventArgs);
		}
		
		protected virtual void  graph_NodeRemoved(object source, zaldaNia.Canvas.Model.ItemEventArgs<INode> eventArgs)
		{
			OnNodeRemoved(eventArgs);
		}
		
		protected virtual void  graph_NodeCreated(object source, zaldaNia.Canvas.Model.ItemEventArgs<INode> eventArgs)
		{
			OnNodeCreated(eventArgs);
		}
		
		protected virtual void  graph_PortChanged(object source, zaldaNia.Canvas.Model.ItemEventArgs<IPort> eventArgs)
		{
			OnPortChanged(eventArgs);
		}
		
		protected virtual void  graph_PortRemoved(object source, zaldaNia.Canvas.Model.ItemEventArgs<IPort> eventArgs)
		{
			OnPortRemoved(eventArgs);
		}
		
		protected virtual void  graph_PortAdded(object source, zaldaNia.Canvas.Model.ItemEventArgs<IPort> eventArgs)
		{
			OnPortAdded(eventArgs);
		}
		
		protected virtual void  graph_LabelChanged(object source, zaldaNia.Canvas.Model.ItemEventArgs<ILabel> eventArgs)
		{
			OnLabelChanged(eventArgs);
		}
		
		protected virtual void  graph_LabelRemoved(object source, zaldaNia.Canvas.Model.ItemEventArgs<ILabel> eventArgs)
		{
			OnLabelRemoved(eventArgs);
		}
		
		protected virtual void  graph_LabelAdded(object source, zaldaNia.Canvas.Model.ItemEventArgs<ILabel> eventArgs)
		{
			OnLabelAdded(eventArgs);
		}
		
		protected virtual void  graph_EdgeChanged(object source, zaldaNia.Canvas.Model.ItemEventArgs<IEdge> eventArgs)
		{
			OnEdgeChanged(eventArgs);
		}
		
		protected virtual void  graph_EdgeRemoved(object source, zaldaNia.Canvas.Model.ItemEventArgs<IEdge> eventArgs)
		{
			OnEdgeRemoved(eventArgs);
		}
		
		protected virtual void  graph_EdgeCreated(object source, zaldaNia.Canvas.Model.ItemEventArgs<IEdge> eventArgs)
		{
			OnEdgeCreated(eventArgs);
		}
		
		/// <summary>
		/// Forces an invalidation event.
		/// </summary>
		public virtual void  RefreshDisplays()
		{
			// This raises the decorator's own event directly and does not call into the wrapped
			// graph. Only listeners on this decorator are notified.
			OnDisplaysInvalidated(System.EventArgs.Empty);
		}
		
		#region Properties
		
		/// <summary>
		/// Gets the collection of all model items of the wrapped graph.
		/// </summary>
		public virtual zaldaNia.Canvas.Model.IObservableCollection<zaldaNia.Canvas.Model.IModelItem> CollectionModel
		{
			get
			{
				// The collections are the wrapped graph's own instances, so the decorator adds no
				// filtering. Changes made through them reach the wrapped graph directly.
				return graph.CollectionModel;
			}
			
		}

		/// <summary>
		/// Gets the collection of all <see cref="INode" />s of the wrapped graph.
		/// </summary>
		public virtual zaldaNia.Canvas.Model.IObservableCollection<INode> Nodes
		{
			get
			{
				return graph.Nodes;
			}
			
		}
		
		/// <summary>
		/// Gets the collection of all <see cref="IEdge" />s of the wrapped graph.
		/// </summary>
		public virtual zaldaNia.Canvas.Model.IObservableCollection<IEdge> Edges
		{
			get
			{
				return graph.Edges;
			}
			
		}
		
		/// <summary>
		/// Gets the collection of all <see cref="ILabel" />s of <see cref="IEdge" />s of the wrapped graph.
		/// </summary>
		public virtual zaldaNia.Canvas.Model.IObservableCollection<ILabel> EdgeLabels
		{
			get
			{
				return graph.EdgeLabels;
			}
			
		}
		
		/// <summary>
		/// Gets the collection of all <see cref="ILabel" />s of <see cref="INode" />s of the wrapped graph.
		/// </summary>
		public virtual zaldaNia.Canvas.Model.IObservableCollection<ILabel> NodeLabels
		{
			get
			{
				return graph.NodeLabels;
			}
			
		}
		
		/// <summary>
		/// Gets the collection of all <see cref="IPort" />s of the wrapped graph.
		/// </summary>
		public virtual zaldaNia.Canvas.Model.IObservableCollection<IPort> Ports
		{
			get
			{
				return graph.Ports;
			}
			
		}
		
		/// <summary>
		/// Gets the collection of all bends of the wrapped graph.
		/// </summary>
		public virtual zaldaNia.Canvas.Model.IObservableCollection<IBend> Bends
		{
			get
			{
				return graph.Bends;
			}
			
		}
		
		/// <summary>
		/// Gets or sets the edge defaults.
		/// </summary>
		/// <value>The edge defaults.</value>
		public virtual IEdgeDefaults EdgeDefaults
		{
			get
			{
				return graph.EdgeDefaults;
			}
			
			set
			{
				// The defaults are stored on the wrapped graph, so setting them here also changes
				// them for any other user of that graph.
				graph.EdgeDefaults = value;
			}
			
		}
		
		/// <summary>
		/// Gets or sets the node defaults.
		/// </summary>
		/// <value>The node defaults.</value>
		public virtual INodeDefaults NodeDefaults
		{
			get
			{
				return graph.NodeDefaults;
			}
			
			set
			{
				graph.NodeDefaults = value;
			}
			
		}
		#endregion
		
		#region Methods
		
		/// <summary>
		/// Creates and adds a new edge to the graph.
		/// </summary>
		/// <returns>The created edge instance.</returns>
		public virtual IEdge CreateEdge(IPort sourcePort, IPort targetPort, zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style, object tag)
		{
			// Creation goes straight to the wrapped graph. The resulting NodeCreated or
			// EdgeCreated notification reaches listeners here only through the forwarded event,
			// and not from this method.
			return graph.CreateEdge(sourcePort, targetPort, style, tag);
		}
		
		/// <summary>
		/// Creates and adds a new edge to the graph.
		/// </summary>
		/// <returns>The created edge instance.</returns>
		public virtual IEdge CreateEdge(INode source, INode target, zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style, object tag)
		{
			return graph.CreateEdge(source, target, style, tag);
		}
		
		/// <summary>
		/// Reconnects an edge to the given source and target ports.
		/// </summary>
		/// <param name="edge">The edge to be changed.</param>
		/// <param name="sourcePort">The new source port.</param>
		/// <param name="targetPort">The new target port.</param>
		public virtual void  ReconnectEdge(IEdge edge, IPort sourcePort, IPort targetPort)
		{
			graph.ReconnectEdge(edge, sourcePort, targetPort);
		}
		
		/// <summary>
		/// Returns the edges adjacent to the specified <see cref="IPort" />.
		/// </summary>
		/// <param name="port">The port for which the adjacent <see cref="IEdge" />s should be retrieved.</param>
		/// <param name="adjacencyType">
		/// Specifies whether incoming edges, outgoing edges, or both are considered.
		/// </param>
		/// <returns>A collection containing all adjacent edges.</returns>
		public virtual zaldaNia.Canvas.Model.IListEnumerable<IEdge> GetAdjacentEdges(IPort port, EdgeDirections adjacencyType)
		{
			return graph.GetAdjacentEdges(port, adjacencyType);
		}
		
		/// <summary>
		/// Returns the edges adjacent to the specified port owner.
		/// </summary>
		/// <param name="portOwner">The port owner for which the adjacent <see cref="IEdge" />s should be retrieved.</param>
		/// <param name="adjacencyType">
		/// Specifies whether incoming edges, outgoing edges, or both are considered.
		/// </param>
		/// <returns>A collection containing all adjacent edges.</returns>
		public virtual zaldaNia.Canvas.Model.IListEnumerable<IEdge> GetAdjacentEdges(IPortOwner portOwner, EdgeDirections adjacencyType)
		{
			return graph.GetAdjacentEdges(portOwner, adjacencyType);
		}
		
		/// <summary>
		/// Sets a new style to the given node.
		/// </summary>
		/// <param name="node">The node instance.</param>
		/// <param name="style">The node's new style.</param>
		public virtual void  SetStyle(INode node, zaldaNia.jalsaTro.UI.Drawing.INodeStyle style)
		{
			graph.SetStyle(node, style);
		}
		
		/// <summary>
		/// Changes the style of a label to a new style.
		/// </summary>
		/// <param name="label">The label to change the style.</param>
		/// <param name="style">The label's new style.</param>
		public virtual void  SetStyle(ILabel label, zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style)
		{
			graph.SetStyle(label, style);
		}
		
		/// <summary>
		/// Sets a new style to the given edge.
		/// </summary>
		/// <param name="edge">The edge instance.</param>
		/// <param name="style">The edge's new style.</param>
		public virtual void  SetStyle(IEdge edge, zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style)
		{
			graph.SetStyle(edge, style);
		}
		
		/// <summary>
		/// Sets a new style to the given port.
		/// </summary>
		/// <param name="port">The port to form.</param>
		/// <param name="style">The port's new style.</param>
		public virtual void  SetStyle(IPort port, zaldaNia.jalsaTro.UI.Drawing.IPortStyle style)
		{
			graph.SetStyle(port, style);
		}
		
		/// <summary>
		/// Determines whether the graph contains the specified item as a member.
		/// </summary>
		/// <param name="item">The item to check.</param>
		/// <returns>Whether the wrapped graph contains the item.</returns>
		public virtual bool Contains(zaldaNia.Canvas.Model.IModelItem item)
		{
			return graph.Contains(item);
		}
		
		/// <summary>
		/// Creates and adds a new <see cref="IBend" /> to the graph.
		/// </summary>
		/// <param name="edge">The <see cref="IEdge" /> instance.</param>
		/// <param name="index">The index of the new bend in the sequence of the edge's bends.</param>
		/// <param name="location">The location of the new bend.</param>
		/// <returns>The created bend instance.</returns>
		public virtual IBend AddBend(IEdge edge, int index, zaldaNia.Canvas.Geometry.Structs.PointD location)
		{
			return graph.AddBend(edge, index, location);
		}
		
		/// <summary>
		/// Creates and adds a new port to the graph.
		/// </summary>
		/// <param name="portOwner">The <see cref="IPortOwner" /> to add the port to.</param>
		/// <param name="locationModelParameter">The <see cref="IPortLocationModelParameter" />.</param>
		/// <param name="style">The <see cref="T:zaldaNia.jalsaTro.UI.Drawing.IPortStyle" />.</param>
		/// <param name="tag">The tag.</param>
		/// <returns>The created port instance.</returns>
		public virtual IPort CreatePort(IPortOwner portOwner, IPortLocationModelParameter locationModelParameter, zaldaNia.jalsaTro.UI.Drawing.IPortStyle style, object tag)
		{
			return graph.CreatePort(portOwner, locationModelParameter, style, tag);
		}
		
		/// <summary>
		/// Creates and adds a new label to the graph.
		/// </summary>
		/// <param name="item">The item to label.</param>
		/// <param name="labelModelParameter">The <see cref="ILabelModelParameter" />.</param>
		/// <param name="style">The <see cref="T:zaldaNia.jalsaTro.UI.Drawing.ILabelStyle" />.</param>
		/// <param name="text">The text.</param>
		/// <param name="preferredSize">The label's preferred size.</param>
		/// <param name="tag">The tag.</param>
		/// <returns>The created label instance.</returns>
		public virtual ILabel AddLabel(ILabelOwner item, ILabelModelParameter labelModelParameter, zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style, string text, zaldaNia.Canvas.Geometry.Structs.SizeD preferredSize, object tag)
		{
			return graph.AddLabel(item, labelModelParameter, style, text, preferredSize, tag);
		}
		
		/// <summary>
		/// Sets the label's text.
		/// </summary>
		/// <param name="label">The Label instance.</param>
		/// <param name="text">The text.</param>
		public virtual void  SetLabelText(ILabel label, string text)
		{
			graph.SetLabelText(label, text);
		}
		
		/// <summary>
		/// Sets the bend's location.
		/// </summary>
		/// <param name="bend">The bend.</param>
		/// <param name="location">The new location of the bend.</param>
		public virtual void  MoveBend(IBend bend, zaldaNia.Canvas.Geometry.Structs.PointD location)
		{
			graph.MoveBend(bend, location);
		}
		
		/// <summary>
		/// Sets the label's preferred size.
		/// </summary>
		/// <param name="label">The label to modify.</param>
		/// <param name="preferredSize">The label's new preferred size.</param>
		public virtual void  SetLabelPreferredSize(ILabel label, zaldaNia.Canvas.Geometry.Structs.SizeD preferredSize)
		{
			graph.SetLabelPreferredSize(label, preferredSize);
		}
		
		/// <summary>
		/// Sets the label's model parameter.
		/// </summary>
		/// <param name="label">The label.</param>
		/// <param name="parameter">The label model parameter instance.</param>
		public virtual void  SetLabelModelParameter(ILabel label, ILabelModelParameter parameter)
		{
			graph.SetLabelModelParameter(label, parameter);
		}
		
		/// <summary>
		/// Sets the location parameter.
		/// </summary>
		/// <param name="port">The port to modify.</param>
		/// <param name="location">The port's new location model parameter.</param>
		public virtual void  SetPortLocationParameter(IPort port, IPortLocationModelParameter location)
		{
			graph.SetPortLocationParameter(port, location);
		}
		
		/// <summary>
		/// Sets the bounds.
		/// </summary>
		/// <param name="node">The node that should receive new bounds.</param>
		/// <param name="bounds">The new bounds.</param>
		public virtual void  SetBounds(INode node, zaldaNia.Canvas.Geometry.Structs.RectD bounds)
		{
			graph.SetBounds(node, bounds);
		}
		
		/// <summary>
		/// Removes a node from the graph.
		/// </summary>
		/// <param name="node">Node to be removed.</param>
		public virtual void  Remove(INode node)
		{
			graph.Remove(node);
		}
		
		/// <summary>
		/// Removes an edge instance from the graph.
		/// </summary>
		/// <param name="edge">The edge to be removed from the graph</param>
		public virtual void  Remove(IEdge edge)
		{
			graph.Remove(edge);
		}
		
		/// <summary>
		/// Removes a label instance from the graph.
		/// </summary>
		/// <param name="label">The label to be removed from the graph</param>
		public virtual void  Remove(ILabel label)
		{
			graph.Remove(label);
		}
		
		/// <summary>
		/// Removes a port instance from the graph.
		/// </summary>
		/// <param name="port">The port to be removed from the graph</param>
		public virtual void  Remove(IPort port)
		{
			graph.Remove(port);
		}
		
		/// <summary>
		/// Removes the specified bend instance from the graph.
		/// </summary>
		/// <param name="bend">The bend.</param>
		public virtual void  Remove(IBend bend)
		{
			graph.Remove(bend);
		}

		
		/// <summary>
		/// Sets a new contextual lookup for this graph.
		/// </summary>
		/// <param name="newLookup">The new contextual lookup.</param>
		public virtual void  SetContextualLookup(zaldaNia.Support.ILookupSource newLookup)
		{
			// Null is accepted and restores the fallback to the wrapped graph in Lookup.
			lookup = newLookup;
		}
		
		/// <summary>
		/// Returns the current contextual lookup for this graph.
		/// note that this may be <see langword="null" />.
		/// </summary>
		/// <returns>The current contextual lookup.</returns>
		public virtual zaldaNia.Support.ILookupSource GetLookup()
		{
			// This returns only the replacement lookup, not the wrapped graph's, so null here does
			// not mean Lookup returns null.
			return lookup;
		}
		#endregion
		
		/// <summary>
		/// Finds and returns a service of the specified <see cref="T:System.Type">type</see>.
		/// If a contextual lookup is set, its result is returned. Otherwise the wrapped graph is asked,
		/// and if it yields nothing, this instance is returned when it is of the requested type.
		/// </summary>
		/// <param name="type">The service type.</param>
		/// <returns>An instance implementing the specified service type, or <see langword="null" />.</returns>
		public virtual object Lookup(System.Type type)
		{
			// When a contextual lookup is set, its answer is final, even when it is null. Neither
			// the wrapped graph nor this instance is consulted then, so a replacement lookup that
			// should fall back to the graph must do so itself.
			if (lookup != null)
			{
				return lookup.Lookup(type);
			}
			// The wrapped graph is asked before this instance, so a service the graph provides
			// wins over one this decorator implements.
			object result = graph.Lookup(type);
			if (result == null)
			{
				// This runs only when the graph yields null. A request for IGraph, GraphDecorator
				// or any interface this class implements then returns the decorator itself rather
				// than nothing.
				if (type.IsInstanceOfType(this))
				{
					result = this;
				}
			}
			return result;
		}
		
		#region Events
		
		public event zaldaNia.Canvas.Model.SelectionChangedHandler<INode> NodeCreated;

		public event zaldaNia.Canvas.Model.SelectionChangedHandler<INode> NodeRemoved;

		public event zaldaNia.Canvas.Model.SelectionChangedHandler<INode> NodeChanged;

		public event zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge> EdgeCreated;

		public event zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge> EdgeRemoved;

		public event zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge> EdgeChanged;

		public event zaldaNia.Canvas.Model.SelectionChangedHandler<IBend> BendAdded;

		public event zaldaNia.Canvas.Model.SelectionChangedHandler<IBend> BendRemoved;

		public event zaldaNia.Canvas.Model.SelectionChangedHandler<IBend> BendChanged;

		public event zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel> LabelAdded;

		public event zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel> LabelRemoved;

		public event zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel> LabelChanged;

		public event zaldaNia.Canvas.Model.SelectionChangedHandler<IPort> PortAdded;

		public event zaldaNia.Canvas.Model.SelectionChangedHandler<IPort> PortRemoved;

		public event zaldaNia.Canvas.Model.SelectionChangedHandler<IPort> PortChanged;

		public event System.EventHandler DisplaysInvalidated;
		#endregion
		
		#region IGraph Members
		/// <summary>Gets the tag registry of the wrapped graph.</summary>
		public virtual ITagRegistry Tags
		{
			get
			{
				return graph.Tags;
			}
			
		}
		
		/// <summary>Creates and adds a new node to the wrapped graph.</summary>
		public virtual INode CreateNode(zaldaNia.Canvas.Geometry.Structs.RectD bounds, zaldaNia.jalsaTro.UI.Drawing.INodeStyle style, object tag)
		{
			return graph.CreateNode(bounds, style, tag);
		}
		#endregion
		
		#region Event Raisers
		/// <summary>
		/// Every raiser passes this decorator as the sender. Nothing is raised when there are no
		/// subscribers.
		/// </summary>
		protected virtual void OnNodeCreated(zaldaNia.Canvas.Model.ItemEventArgs<INode> args)
		{
			if (this.NodeCreated != null)
			{
				this.NodeCreated(this, args);
			}
		}

		protected virtual void OnNodeRemoved(zaldaNia.Canvas.Model.ItemEventArgs<INode> args)
		{
			if (this.NodeRemoved != null)
			{
				this.NodeRemoved(this, args);
			}
		}

		protected virtual void OnEdgeCreated(zaldaNia.Canvas.Model.ItemEventArgs<IEdge> args)
		{
			if (this.EdgeCreated != null)
			{
				this.EdgeCreated(this, args);
			}
		}

		protected virtual void OnNodeChanged(zaldaNia.Canvas.Model.ItemEventArgs<INode> args)
		{
			if (this.NodeChanged != null)
			{
				this.NodeChanged(this, args);
			}
		}

		protected virtual void OnBendAdded(zaldaNia.Canvas.Model.ItemEventArgs<IBend> args)
		{
			if (this.BendAdded != null)
			{
				this.BendAdded(this, args);
			}
		}

		protected virtual void OnBendRemoved(zaldaNia.Canvas.Model.ItemEventArgs<IBend> args)
		{
			if (this.BendRemoved != null)
			{
				this.BendRemoved(this, args);
			}
		}

		protected virtual void OnPortAdded(zaldaNia.Canvas.Model.ItemEventArgs<IPort> args)
		{
			if (this.PortAdded != null)
			{
				this.PortAdded(this, args);
			}
		}

		protected virtual void OnPortRemoved(zaldaNia.Canvas.Model.ItemEventArgs<IPort> args)
		{
			if (this.PortRemoved != null)
			{
				this.PortRemoved(this, args);
			}
		}

		protected virtual void OnLabelAdded(zaldaNia.Canvas.Model.ItemEventArgs<ILabel> args)
		{
			if (this.LabelAdded != null)
			{
				this.LabelAdded(this, args);
			}
		}

		protected virtual void OnLabelRemoved(zaldaNia.Canvas.Model.ItemEventArgs<ILabel> args)
		{
			if (this.LabelRemoved != null)
			{
				this.LabelRemoved(this, args);
			}
		}

		protected virtual void OnEdgeRemoved(zaldaNia.Canvas.Model.ItemEventArgs<IEdge> args)
		{
			if (this.EdgeRemoved != null)
			{
				this.EdgeRemoved(this, args);
			}
		}

		protected virtual void OnBendChanged(zaldaNia.Canvas.Model.ItemEventArgs<IBend> args)
		{
			if (this.BendChanged != null)
			{
				this.BendChanged(this, args);
			}
		}

		protected virtual void OnEdgeChanged(zaldaNia.Canvas.Model.ItemEventArgs<IEdge> args)
		{
			if (this.EdgeChanged != null)
			{
				this.EdgeChanged(this, args);
			}
		}

		protected virtual void OnLabelChanged(zaldaNia.Canvas.Model.ItemEventArgs<ILabel> args)
		{
			if (this.LabelChanged != null)
			{
				this.LabelChanged(this, args);
			}
		}

		protected virtual void OnPortChanged(zaldaNia.Canvas.Model.ItemEventArgs<IPort> args)
		{
			if (this.PortChanged != null)
			{
				this.PortChanged(this, args);
			}
		}

		protected virtual void OnDisplaysInvalidated(System.EventArgs args)
		{
			if (this.DisplaysInvalidated != null)
			{
				this.DisplaysInvalidated(this, args);
			}
		}
		#endregion
	}
}
