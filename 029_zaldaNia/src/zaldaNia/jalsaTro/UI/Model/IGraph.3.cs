using zaldaNia.Support;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas.Model;
using System;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
    #region Graph
    #region Interfaces

    /// <summary>
    /// Represents a graph.
    /// Most of the graph's changes are published as events.
    /// </summary>
    public interface IGraph : ILookupable
    {
        #region Properties

        /// <summary>
        /// Gets the collection model for this graph.
        /// The collection model bears all collections of the graph.
        /// </summary>
        [NotNull]
        zaldaNia.Canvas.Model.ICollectionModel<zaldaNia.Canvas.Model.IModelItem> CollectionModel
        {
            get;
        }

        /// <summary>
        /// Gets the collection of nodes of this graph.
        /// </summary>
        [NotNull]
        zaldaNia.Canvas.Model.ICollectionModel<INode> Nodes
        {
            get;
        }

        /// <summary>
        /// Gets the collection of edges of this graph.
        /// </summary>
        [NotNull]
        zaldaNia.Canvas.Model.ICollectionModel<IEdge> Edges
        {
            get;
        }

        /// <summary>
        /// Gets the labels of all edges.
        /// </summary>
        [NotNull]
        zaldaNia.Canvas.Model.ICollectionModel<ILabel> EdgeLabels
        {
            get;
        }

        /// <summary>
        /// Gets the labels of all nodes.
        /// </summary>
        [NotNull]
        zaldaNia.Canvas.Model.ICollectionModel<ILabel> NodeLabels
        {
            get;
        }

        /// <summary>
        /// Holds the ports of all port owners in this graph. It is never null.
        /// </summary>
        [NotNull]
        zaldaNia.Canvas.Model.ICollectionModel<IPort> Ports
        {
            get;
        }

        /// <summary>
        /// Gets the bends of all edges.
        /// </summary>
        [NotNull]
        zaldaNia.Canvas.Model.ICollectionModel<IBend> Bends
        {
            get;
        }

        /// <summary>
        /// Gets or sets defaults that specify how nodes are created and displayed.
        /// </summary>
        [NotNull]
        zaldaNia.jalsaTro.UI.Model.INodeModel NodeDefaults
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets defaults that specify how edges are created and displayed.
        /// </summary>
        [NotNull]
        IEdgeDefaults EdgeDefaults
        {
            get; set;
        }

        /// <summary>
        /// Get-only and never null. Per-tag mappers and metadata are reached through it.
        /// </summary>
        [NotNull]
        ITagRegistry TagRegistry
        {
            get;
        }
        #endregion

        #region Node operations
        /// <summary>
        /// Creates a new node at the given position in this graph.
        /// </summary>
        /// <returns>The newly created node.</returns>
        [NotNull]
        INode CreateNode(zaldaNia.Canvas.Geometry.Structs.RectD bounds, [NotNull] zaldaNia.jalsaTro.UI.Drawing.INodeStyle style, [CanBeNull] object tag);
        #endregion

        #region Edge operations

        /// <summary>
        /// Both ports must be non-null. An edge cannot be left without a port at either end.
        /// </summary>
        void ReconnectEdge([NotNull] IEdge edge, [NotNull] IPort sourcePort, [NotNull] IPort targetPort);

        /// <summary>
        /// Creates a new edge in this graph.
        /// </summary>
        [NotNull]
        IEdge CreateEdge([NotNull] IPort sourcePort, [NotNull] IPort targetPort, [NotNull] zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style, [CanBeNull] object tag);
        /// <summary>
        /// This overload takes the nodes rather than ports. The result is never null, and tag may
        /// be null.
        /// </summary>
        [NotNull]
        IEdge CreateEdge([NotNull] INode source, [NotNull] INode target, [NotNull] zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style, [CanBeNull] object tag);

        /// <summary>
        /// Returns the edges at a single port, filtered by adjacency type. The overload below
        /// collects them for a whole port owner.
        /// </summary>
        zaldaNia.Canvas.Model.IListEnumerable<IEdge> GetEdgesAt(IPort port, AdjacencyType adjacencyType);
        zaldaNia.Canvas.Model.IListEnumerable<IEdge> GetEdgesAt([NotNull] IPortOwner portOwner, AdjacencyType adjacencyType);

        /// <summary>
        /// Removes a node from the graph.
        /// This method also removes all edges from and to the given node.
        /// </summary>
        void Remove([NotNull] INode node);

        /// <summary>
        /// Removes an edge from the graph.
        /// </summary>
        void Remove([NotNull] IEdge edge);
        #endregion

        #region DisplaysInvalidated
        /// <summary>
        /// Fires an <see cref="DisplaysInvalidated"/> event.
        /// </summary>
        void InvalidateDisplays();
        #endregion

        #region Style
        /// <summary>
        /// Applies the given style to the node.
        /// </summary>
        void SetStyle([NotNull] INode node, [NotNull] zaldaNia.jalsaTro.UI.Drawing.INodeStyle style);

        /// <summary>
        /// Applies the given style to the label.
        /// </summary>
        void SetStyle([NotNull] ILabel label, [NotNull] zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style);

        /// <summary>
        /// Applies the given style to the edge.
        /// </summary>
        void SetStyle([NotNull] IEdge edge, [NotNull] zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style);

        /// <summary>
        /// Applies the given style to the port.
        /// </summary>
        void SetStyle([NotNull] IPort port, [NotNull] zaldaNia.jalsaTro.UI.Drawing.IPortStyle style);
        #endregion

        #region Bend operations

        /// <summary>
        /// Queries whether the given item is part of this graph.
        /// That means that the given item is part of the collection model and visible.
        /// </summary>
        /// <param name="item">An element of the collection model.</param>
        /// <returns>True if and only if the item is part of this graph.</returns>
        bool Contains(zaldaNia.Canvas.Model.IModelItem item);

        /// <summary>
        /// Location is a value struct. The returned bend is never null.
        /// </summary>
        [NotNull]
        IBend AddBend([NotNull] IEdge edge, int index, zaldaNia.Canvas.Geometry.Structs.PointD location);

        /// <summary>
        /// The bend must be non-null, and the location is passed by value.
        /// </summary>
        void SetBendLocation([NotNull] IBend bend, zaldaNia.Canvas.Geometry.Structs.PointD location);

        /// <summary>
        /// Removes only the bend. The edge it belonged to stays in the graph.
        /// </summary>
        void Remove([NotNull] IBend bend);
        #endregion

        #region PortOperations

        /// <summary>
        /// The parameter and style must be non-null, while tag may be null. The returned port is
        /// never null.
        /// </summary>
        [NotNull]
        IPort AddPort([NotNull] IPortOwner portOwner, [NotNull] IPortLocationModelParameter locationModelParameter, [NotNull] zaldaNia.jalsaTro.UI.Drawing.IPortStyle style, [CanBeNull] object tag);
        /// <summary>
        /// The port must not be null.
        /// </summary>
        void Remove([NotNull] IPort port);
        #endregion

        #region Label operations
        /// <summary>
        /// The text must not be null. PreferredSize is a value struct, tag may be null, and the
        /// returned label is never null.
        /// </summary>
        [NotNull]
        ILabel AddLabel([NotNull] ILabeledItem item, [NotNull] ILabelModelParameter labelModelParameter, [NotNull] zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style, [NotNull] string text, zaldaNia.Canvas.Geometry.Structs.SizeD preferredSize, [CanBeNull] object tag);
        /// <summary>
        /// The text must not be null.
        /// </summary>
        void SetLabelText([NotNull] ILabel label, [NotNull] string text);

        /// <summary>
        /// Removes a label from the graph.
        /// </summary>
        void Remove([NotNull] ILabel label);
        /// <summary>
        /// The size is a value struct, so there is no null case.
        /// </summary>
        void SetLabelPreferredSize([NotNull] ILabel label, zaldaNia.Canvas.Geometry.Structs.SizeD preferredSize);
        /// <summary>
        /// The parameter must not be null.
        /// </summary>
        void SetLabelModelParameter([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
        #endregion

        /// <summary>
        /// Both the port and the parameter must be non-null.
        /// </summary>
        void SetPortLocationParameter([NotNull] IPort port, [NotNull] IPortLocationModelParameter locationParameter);

        /// <summary>
        /// The bounds are passed by value, so later changes to the caller's RectD do not affect the
        /// node.
        /// </summary>
        void SetNodeLayout([NotNull] INode node, zaldaNia.Canvas.Geometry.Structs.RectD bounds);
        #region Events

        /// <summary>
        /// Fired when a node has been created.
        /// </summary>
        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<INode> NodeCreated;
        /// <summary>
        /// A plain EventHandler with no item, unlike the item events. Per the InvalidateDisplays
        /// doc, it is raised by InvalidateDisplays.
        /// </summary>
        event System.EventHandler DisplaysInvalidated;

        /// <summary>
        /// Fired after a node was removed from the graph.
        /// </summary>
        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<INode> NodeRemoved;

        /// <summary>
        /// Uses the same handler type as NodeCreated and NodeRemoved, so one method can serve all
        /// three.
        /// </summary>
        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<INode> NodeChanged;

        /// <summary>
        /// Fired when an edge has been created.
        /// </summary>
        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<IEdge> EdgeCreated;

        /// <summary>
        /// Fired after an edge was removed from the graph.
        /// </summary>
        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<IEdge> EdgeRemoved;


        /// <summary>
        /// Uses the same handler type as EdgeCreated and EdgeRemoved.
        /// </summary>
        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<IEdge> EdgeChanged;

        /// <summary>
        /// The three bend events share one handler type.
        /// </summary>
        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<IBend> BendAdded;
        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<IBend> BendRemoved;
        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<IBend> BendChanged;

        /// <summary>
        /// Paired with LabelRemoved and LabelChanged, which use the same handler type.
        /// </summary>
        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<ILabel> LabelAdded;

        /// <summary>
        /// Fired after a label was removed from the graph.
        /// </summary>
        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<ILabel> LabelRemoved;
        /// <summary>
        /// Uses the same handler type as LabelAdded.
        /// </summary>
        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<ILabel> LabelChanged;
        /// <summary>
        /// The three port events share one handler type.
        /// </summary>
        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<IPort> PortAdded;
        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<IPort> PortRemoved;
        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<IPort> PortChanged;
        #endregion
        #region Contains

        /// <summary>
        /// Queries whether the given node is part of this graph.
        /// That means that the given element is part of the graph's collection model and visible.
        /// </summary>
        /// <param name="node">The node to check for containment.</param>
        /// <returns>True if and only if the element is part of this graph.</returns>
        bool Contains([NotNull] INode node);

        /// <summary>
        /// Queries whether the given edge is part of this graph.
        /// That means that the given element is part of the graph's collection model and visible.
        /// </summary>
        /// <param name="edge">The edge to check for containment.</param>
        /// <returns>True if and only if the element is part of this graph.</returns>
        bool Contains([NotNull] IEdge edge);

        /// <summary>
        /// The port must not be null.
        /// </summary>
        bool Contains([NotNull] IPort port);

        /// <summary>
        /// Queries whether the given label is part of this graph.
        /// That means that the given element is part of the graph's collection model and visible.
        /// </summary>
        /// <param name="label">The label to check for containment.</param>
        /// <returns>True if and only if the element is part of this graph.</returns>
        bool Contains([NotNull] ILabel label);

        /// <summary>
        /// Queries whether the given bend is part of this graph.
        /// That means that the given element is part of the graph's collection model and visible.
        /// </summary>
        /// <param name="bend">The bend to check for containment.</param>
        /// <returns>True if and only if the element is part of this graph.</returns>
        bool Contains([NotNull] IBend bend);
        #endregion
    }
    #endregion
    #endregion
}
