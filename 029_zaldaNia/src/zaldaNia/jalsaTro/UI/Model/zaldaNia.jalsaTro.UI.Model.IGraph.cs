using System;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Defines a graph enabling convenience methods for adding and removing <see cref="T:INode"/>s and
	/// <see cref="T:IEdge"/>s.
	/// </summary>
	public interface IGraph : Support.IContextLookup {
		/// <summary>
		/// All model items of the graph in one collection; the typed collections below each hold a
		/// single kind.
		/// </summary>
		[NotNull]
		IStripeSelection<IModelItem> CollectionModel { get; }

		/// <summary>
		/// The <see cref="T:zaldaNia.jalsaTro.UI.Model.INode"/>s collection.
		/// </summary>
		[NotNull]
		IStripeSelection<INode> Nodes { get; }

		/// <summary>
		/// The <see cref="T:zaldaNia.jalsaTro.UI.Model.IEdge"/>s collection.
		/// </summary>
		[NotNull]
		IStripeSelection<IEdge> Edges { get; }

		/// <summary>
		/// The <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabel"/>s of all edges.
		/// </summary>
		[NotNull]
		IStripeSelection<ILabel> EdgeLabels { get; }

		/// <summary>
		/// The <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabel"/>s of all nodes.
		/// </summary>
		[NotNull]
		IStripeSelection<ILabel> NodeLabels { get; }

		/// <summary>
		/// The <see cref="T:zaldaNia.jalsaTro.UI.Model.IPort"/>s of all nodes.
		/// </summary>
		[NotNull]
		IStripeSelection<IPort> Ports { get; }

		/// <summary>
		/// The <see cref="T:zaldaNia.jalsaTro.UI.Model.IBend"/>s collection.
		/// </summary>
		[NotNull]
		IStripeSelection<IBend> Bends { get; }

		/// <summary>
		/// The style defaults for new added nodes.
		/// </summary>
		[NotNull]
		INodeDefaults NodeDefaults { get; set; }

		/// <summary>
		/// The style defaults for new added edges.
		/// </summary>
		[NotNull]
		IEdgeDescriptor EdgeDefaults { get; set; }

		/// <summary>
		/// The undo engine of this graph.
		/// </summary>
		[NotNull]
		ITagRegistry UndoEngine { get; }

		/// <summary>
		/// Creates a new Node with the given style.
		/// </summary>
		[NotNull]
		INode CreateNode(RectD bounds, [NotNull] INodeStyle style, object tag);

		/// <summary>
		/// Replaces the source and target port for given edge.
		/// </summary>
		/// <param name="edge"><see cref="T:IEdge"/></param>
		/// <param name="sourcePort"><see cref="T:IPort"/></param>
		/// <param name="targetPort"><see cref="T:IPort"/></param>
		void ReconnectEdge([NotNull] IEdge edge, [NotNull] IPort sourcePort, [NotNull] IPort targetPort);

		/// <summary>
		/// Retrieves all edges that connect to the given port.
		/// </summary>
		/// <param name="port"><see cref="T:IPort"/></param>
		/// <param name="adjacencyType">adjacency type</param>
		/// <returns>edges the edges connecting to given port</returns>
		[NotNull]
		IListEnumerable<IEdge> EdgesAt([NotNull] IPort port, AdjacencyType adjacencyType);


		/// <summary>
		/// Queries all edges that are connected to any port of a given node.
		/// </summary>
		/// <param name="portOwner">
		/// The owner that determines the context to search for edges.
		/// </param>
		/// <param name="adjacencyType">specify which kind of adjacency you are interested in</param>
		/// <returns>enumeration of Edges</returns>
		[NotNull]
		IListEnumerable<IEdge> EdgesAt([NotNull] IPortOwner portOwner,
		                                AdjacencyType adjacencyType);

		/// <summary>
		/// Constructs a new edge using given source and target port.
		/// </summary>
		/// <param name="sourcePort"><see cref="IPort"/></param>
		/// <param name="targetPort"><see cref="IPort"/></param>
		/// <param name="style"><see cref="IEdgeStyle">Bundled or newly constructed style.</see></param>
		/// <param name="tag">owned data bundle</param>
		/// <returns>the newly constructed edge object</returns>
		[NotNull]
		IEdge CreateEdge([NotNull] IPort sourcePort,
		                  [NotNull] IPort targetPort,
		                  [NotNull] IEdgeStyle style,
		                  object tag);

		/// <summary>
		/// Constructs a new edge using given source and target node.
		/// </summary>
		/// <param name="source"><see cref="INode"/></param>
		/// <param name="target"><see cref="INode"/></param>
		/// <param name="style"><see cref="IEdgeStyle">Bundled or newly constructed style object.</see></param>
		/// <param name="tag">owned data bundle</param>
		/// <returns>the newly constructed edge object</returns>
		[NotNull]
		IEdge CreateEdge([NotNull] INode source,
		                  [NotNull] INode target,
		                  [NotNull] IEdgeStyle style,
		                  object tag);

		/// <summary>
		/// Remove given node from this graph.
		/// </summary>
		/// <param name="node"><see cref="INode"/></param>
		void Remove([NotNull] INode node);

		/// <summary>
		/// Remove given edge from this graph.
		/// </summary>
		/// <param name="edge"><see cref="IEdge"/></param>
		void Remove([NotNull] IEdge edge);

		/// <summary>
		/// Gets raised on <see cref="INode"/>s' create.
		/// </summary>
		event zaldaNia.Canvas.Model.SelectionChangedHandler<INode> NodeCreated;

		/// <summary>
		/// Raised by InvalidateDisplays so that views repaint without any change to the model.
		/// </summary>
		event System.EventHandler DisplaysInvalidated;

		/// <summary>
		/// Fires the displays invalidated event.
		/// </summary>
		void InvalidateDisplays();

		/// <summary>
		/// Gets raised on <see cref="INode"/>'s removal.
		/// </summary>
		event zaldaNia.Canvas.Model.SelectionChangedHandler<INode> NodeRemoved;

		/// <summary>
		/// Gets raised on <see cref="INode"/>'s update.
		/// </summary>
		event zaldaNia.Canvas.Model.SelectionChangedHandler<INode> NodeChanged;

		/// <summary>
		/// Gets raised on <see cref="IEdge"/>s' create.
		/// </summary>
		event zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge> EdgeCreated;

		/// <summary>
		/// Gets raised on <see cref="IEdge"/>'s removal.
		/// </summary>
		event zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge> EdgeRemoved;

		/// <summary>
		/// Gets raised on <see cref="IEdge"/>'s update.
		/// </summary>
		event zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge> EdgeChanged;

		/// <summary>
		/// Gets raised on any <see cref="IBend"/> being newly created.
		/// </summary>
		event zaldaNia.Canvas.Model.SelectionChangedHandler<IBend> BendAdded;

		/// <summary>
		/// Gets raised on any <see cref="IBend"/> being newly removed.
		/// </summary>
		event zaldaNia.Canvas.Model.SelectionChangedHandler<IBend> BendRemoved;

		/// <summary>
		/// Gets raised on any <see cref="IBend"/> being newly updated.
		/// </summary>
		event zaldaNia.Canvas.Model.SelectionChangedHandler<IBend> BendChanged;

		/// <summary>
		/// Gets raised on any <see cref="ILabel"/> being newly constructed.
		/// </summary>
		event zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel> LabelAdded;

		/// <summary>
		/// Gets raised on any <see cref="ILabel"/> being newly removed.
		/// </summary>
		event zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel> LabelRemoved;

		/// <summary>
		/// Gets raised on any <see cref="ILabel"/> being updated.
		/// </summary>
		event zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel> LabelChanged;

		/// <summary>
		/// Gets raised on any IPort being newly created.
		/// </summary>
		event zaldaNia.Canvas.Model.SelectionChangedHandler<IPort> PortAdded;

		/// <summary>
		/// Gets raised on any IPort being newly removed.
		/// </summary>
		event zaldaNia.Canvas.Model.SelectionChangedHandler<IPort> PortRemoved;

		/// <summary>
		/// Gets raised on any IPort being updated.
		/// </summary>
		event zaldaNia.Canvas.Model.SelectionChangedHandler<IPort> PortChanged;

		/// <summary>
		/// Sets the given style to given node overriding its current style.
		/// </summary>
		void SetStyle([NotNull] INode node, [NotNull] INodeStyle style);

		/// <summary>
		/// Sets the given style to given label overriding its current style.
		/// </summary>
		void SetStyle([NotNull] ILabel label, [NotNull] ILabelStyle style);

		/// <summary>
		/// Sets the given style to given edge overriding its current style.
		/// </summary>
		void SetStyle([NotNull] IEdge edge, [NotNull] IEdgeStyle style);

		/// <summary>
		/// Sets the given style to given port overriding its current style.
		/// </summary>
		void SetStyle([NotNull] IPort port, [NotNull] IPortStyle style);

		/// <summary>
		/// Checks for the specified item being contained by this graph instance.
		/// </summary>
		/// <param name="item">the item to look for</param>
		/// <returns>true if the item is contained, false otherwise</returns>
		bool Contains(IModelItem item);

		/// <summary>
		/// Adds a given <see cref="IBend"/> to given edge.
		/// </summary>
		[NotNull]
		IBend AddBend([NotNull] IEdge edge, int index, PointD location);

		/// <summary>
		/// Changes the location of given bend.
		/// </summary>
		void SetBendLocation([NotNull] IBend bend, PointD location);

		/// <summary>
		/// Removes a bend from its adjacent edge.
		/// </summary>
		void Remove([NotNull] IBend bend);


		/// <summary>
		/// Add a given <see cref="IPort"/> to given node.
		/// </summary>
		[NotNull]
		IPort CreatePort([NotNull] IPortOwner portOwner,
		               [NotNull] IPortLocationModelParameter locationModelParameter,
		               [NotNull] IPortStyle style,
		               object tag);

		/// <summary>
		/// Removes a given <see cref="IPort"/> from graph.
		/// </summary>
		void Remove([NotNull] IPort port);


		/// <summary>
		/// Constructs a new label.
		/// </summary>
		/// <param name="item">model to attach the label on</param>
		/// <param name="labelModelParameter">the label's model parameter</param>
		/// <param name="style">the label's visual representation</param>
		/// <param name="text">the label's text</param>
		/// <param name="preferredSize">the preferred size</param>
		/// <param name="tag">user data</param>
		/// <returns>a fresh constructed label</returns>
		[NotNull]
		ILabel AddLabel([NotNull] ILabelOwner item, [NotNull] ILabelModelParameter labelModelParameter, [NotNull] ILabelStyle style, [NotNull] string text, zaldaNia.Canvas.Geometry.Structs.SizeD preferredSize, object tag);

		/// <summary>
		/// Updates the label's text.
		/// </summary>
		/// <param name="label">the <see cref="zaldaNia.jalsaTro.UI.Model.ILabel">label</see> to change the text on</param>
		/// <param name="text">a string containing the new label's text</param>
		void SetLabelText([NotNull] ILabel label, [NotNull] string text);

		/// <summary>
		/// Removes given label.
		/// </summary>
		void Remove([NotNull] ILabel label);

		/// <summary>
		/// Updates the label's preferred size.
		/// </summary>
		void SetLabelSize([NotNull] ILabel label, zaldaNia.Canvas.Geometry.Structs.SizeD preferredSize);

		/// <summary>
		/// Changes the label's parameter used by presenters for model to view transformation.
		/// </summary>
		/// <param name="label">the label to refer to</param>
		/// <param name="parameter">the new parameter</param>
		void SetLabelModelParameter([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);

		/// <summary>
		/// Changes the port's parameter used by presenters for model to view transformation.
		/// </summary>
		/// <param name="port">the port to refer to</param>
		/// <param name="locationParameter">the new parameter</param>
		void SetPortLocationParameter([NotNull] IPort port, [NotNull] IPortLocationModelParameter locationParameter);

		/// <summary>
		/// Changes the bounds for given node.
		/// </summary>
		void SetNodeBounds([NotNull] INode node, RectD bounds);
	}
}
