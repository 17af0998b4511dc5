/*
 * Declares a graph model contract with typed collections of nodes, edges, labels, ports and bends,
 * together with one combined item collection and node, edge and tag defaults. Its factory methods
 * create an item and return it in the same call; there is no separate add step. A Created, Removed
 * or Changed (or Added) event is declared for each item kind. Style, text, layout and parameter
 * setters cover later updates, and Remove is overloaded once per item kind. The NotNull
 * annotations mark which arguments and results must not be null; tags and Contains arguments carry
 * no annotation.
 */
using System;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
    public interface IBasicGraphBuilder
        : IAttributeRepository
    {
        #region models

        /// <summary>
        /// Typed as IModelItem, so it can hold items of every kind, unlike the per-kind collections
        /// below.
        /// </summary>
        [NotNull]
        ModelCollection<IModelItem> CollectionModel { get; }

        [NotNull]
        ModelCollection<INode> Nodes { get; }

        [NotNull]
        ModelCollection<IEdge> Edges { get; }

        [NotNull]
        ModelCollection<ILabel> EdgeLabels { get; }

        [NotNull]
        ModelCollection<ILabel> NodeLabels { get; }

        [NotNull]
        ModelCollection<IPort> Ports { get; }

        [NotNull]
        ModelCollection<IBend> Bends { get; }

        /// <summary>
        /// Unlike Defaults, the node and edge templates can be replaced, and a replacement must not
        /// be null.
        /// </summary>
        [NotNull]
        INodeTemplate NodeDefaults { get; set; }

        [NotNull]
        IEdgeTemplate EdgeDefaults { get; set; }

        [NotNull]
        ITagRegistry Defaults { get; }

        #endregion

        #region factory methods

        /// <summary>
        /// The tag is unannotated, so null may be passed; the node's size and position come from
        /// bounds.
        /// </summary>
        [NotNull]
        INode CreateNode(RectD bounds, [NotNull] INodeStyle style, object tag);

        /// <summary>
        /// Moves an existing edge to new end ports instead of removing it and creating a new one.
        /// </summary>
        void ReconnectEdge([NotNull] IEdge edge, [NotNull] IPort sourcePort, [NotNull] IPort targetPort);

        /// <summary>
        /// The EdgeDirections value filters which adjacent edges are listed; one overload takes a
        /// single port and the other takes a whole port owner.
        /// </summary>
        [NotNull]
        IListEnumerable<IEdge> GetAdjacentEdges([NotNull] IPort port, EdgeDirections adjacencyType);

        [NotNull]
        IListEnumerable<IEdge> GetAdjacentEdges([NotNull] IPortOwner portOwner, EdgeDirections adjacencyType);

        [NotNull]
        IEdge CreateEdge([NotNull] IPort sourcePort, [NotNull] IPort targetPort, [NotNull] IEdgeStyle style, object tag);

        /// <summary>
        /// Takes nodes instead of ports; the contract leaves it to the implementation to decide
        /// which ports the edge attaches to.
        /// </summary>
        [NotNull]
        IEdge CreateEdge([NotNull] INode source, [NotNull] INode target, [NotNull] IEdgeStyle style, object tag);

        /// <summary>
        /// Five Remove overloads (node, edge, bend, port, label) are chosen by the argument's
        /// compile-time type.
        /// </summary>
        void Remove([NotNull] INode node);

        void Remove([NotNull] IEdge edge);

        event ItemEventHandler<INode> NodeCreated;

        /// <summary>
        /// Pairs with InvalidateDisplays below, which a caller uses to request a redraw.
        /// </summary>
        event EventHandler DisplaysInvalidated;

        void InvalidateDisplays();

        #endregion

        #region events

        event ItemEventHandler<INode> NodeRemoved;

        event ItemEventHandler<INode> NodeChanged;

        event ItemEventHandler<IEdge> EdgeCreated;

        event ItemEventHandler<IEdge> EdgeRemoved;

        event ItemEventHandler<IEdge> EdgeChanged;

        event ItemEventHandler<IBend> BendAdded;

        event ItemEventHandler<IBend> BendRemoved;

        event ItemEventHandler<IBend> BendChanged;

        event ItemEventHandler<ILabel> LabelAdded;

        event ItemEventHandler<ILabel> LabelRemoved;

        event ItemEventHandler<ILabel> LabelChanged;

        event ItemEventHandler<IPort> PortAdded;

        event ItemEventHandler<IPort> PortRemoved;

        event ItemEventHandler<IPort> PortChanged;

        #endregion

        #region update methods

        /// <summary>
        /// There is one SetStyle overload per styled item kind; a style type cannot be passed for
        /// the wrong item kind.
        /// </summary>
        void SetStyle([NotNull] INode node, [NotNull] INodeStyle style);

        void SetStyle([NotNull] ILabel label, [NotNull] ILabelStyle style);

        void SetStyle([NotNull] IEdge edge, [NotNull] IEdgeStyle style);

        void SetStyle([NotNull] IPort port, [NotNull] IPortStyle style);

        #endregion

        #region collection model functions

        /// <summary>
        /// The argument is unannotated, so a null item may be passed.
        /// </summary>
        bool Contains(IModelItem item);

        #endregion

        #region bends and ports

        /// <summary>
        /// The index places the bend within the edge's bend sequence, and the location is its
        /// initial position.
        /// </summary>
        [NotNull]
        IBend CreateBend([NotNull] IEdge edge, int index, PointD location);

        void MoveBend([NotNull] IBend bend, PointD location);

        void Remove([NotNull] IBend bend);

        [NotNull]
        IPort AddPort([NotNull] IPortOwner portOwner, [NotNull] IPortLocationModelParameter locationModelParameter, [NotNull] IPortStyle style, object tag);

        void Remove([NotNull] IPort port);

        #endregion

        #region labels

        /// <summary>
        /// The text must not be null, but the tag may be; preferredSize sets the label's initial
        /// preferred size.
        /// </summary>
        [NotNull]
        ILabel AddLabel([NotNull] ILabelOwner item, [NotNull] ILabelModelParameter labelModelParameter, [NotNull] ILabelStyle style, [NotNull] string text, SizeD preferredSize, object tag);

        void SetLabelText([NotNull] ILabel label, [NotNull] string text);

        void Remove([NotNull] ILabel label);

        void SetLabelPreferredSize([NotNull] ILabel label, SizeD preferredSize);

        void SetLabelModelParameter([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);

        #endregion

        void SetPortLocationModelParameter([NotNull] IPort port, [NotNull] IPortLocationModelParameter locationParameter);

        /// <summary>
        /// Replaces the node's layout bounds as a whole instead of moving or resizing it in
        /// separate steps.
        /// </summary>
        void SetNodeLayout([NotNull] INode node, RectD bounds);

    }
}
