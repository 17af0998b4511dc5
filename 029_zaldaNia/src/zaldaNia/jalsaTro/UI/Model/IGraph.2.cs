/*
 * Declares the mutable graph model: observable collections for each item kind, node and edge
 * defaults, a tag registry, and methods that create, change and remove nodes, edges, bends, ports
 * and labels. IEdge and IBend expose only getters, so their changes go through methods here such
 * as ReconnectEdge, SetStyle, AddBend and MoveBend. Each item kind has matching creation, removal
 * and change events, all typed with SelectionChangedHandler.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Model {
  /// <summary>
  /// Describes a generic graph model.
  /// </summary>
  /// <remarks>
  /// The naming is aligned with the concepts used in jalsaTro <see cref="INode"/>.
  /// </remarks>
  public interface IGraph : ILookupSource {
    /// <summary>
    /// This collection is typed over the common IModelItem base, unlike the per-kind collections
    /// that follow.
    /// </summary>
    [NotNull]
    IObservableCollection<IModelItem> CollectionModel { get; }

    [NotNull]
    IObservableCollection<INode> Nodes { get; }

    [NotNull]
    IObservableCollection<IEdge> Edges { get; }

    [NotNull]
    IObservableCollection<ILabel> EdgeLabels { get; }

    [NotNull]
    IObservableCollection<ILabel> NodeLabels { get; }

    [NotNull]
    IObservableCollection<IPort> Ports { get; }

    [NotNull]
    IObservableCollection<IBend> Bends { get; }

    /// <summary>
    /// The defaults are settable but annotated non-null, so they are replaced, not cleared.
    /// </summary>
    [NotNull]
    INodeDefaults NodeDefaults { get; set; }

    [NotNull]
    IEdgeDefaults EdgeDefaults { get; set; }

    /// <summary>
    /// Holds per-tag mappers and metadata, as declared by ITagRegistry.
    /// </summary>
    [NotNull]
    ITagRegistry Tags { get; }

    /// <summary>
    /// Returns the non-null new node built from the given bounds and non-null style; the tag
    /// carries no nullness annotation.
    /// </summary>
    [NotNull]
    INode CreateNode(RectD bounds, [NotNull]INodeStyle style, object tag);

    /// <summary>
    /// Replaces both endpoints of an existing edge in one call, and all three arguments must be
    /// non-null.
    /// </summary>
    void ReconnectEdge([NotNull] IEdge edge, [NotNull] IPort sourcePort, [NotNull] IPort targetPort);

    /// <summary>
    /// EdgeDirections selects which adjacent edges count; one overload queries a single port, the
    /// other a whole port owner.
    /// </summary>
    [NotNull]
    IListEnumerable<IEdge> GetAdjacentEdges([NotNull] IPort port, EdgeDirections adjacencyType);

    [NotNull]
    IListEnumerable<IEdge> GetAdjacentEdges([NotNull] IPortOwner portOwner, EdgeDirections adjacencyType);


    /// <summary>
    /// One overload connects explicit ports, the other connects two nodes.
    /// </summary>
    [NotNull]
    IEdge CreateEdge([NotNull] IPort sourcePort, [NotNull] IPort targetPort, [NotNull] IEdgeStyle style, object tag);

    [NotNull]
    IEdge CreateEdge([NotNull] INode source, [NotNull] INode target, [NotNull] IEdgeStyle style, object tag);

    /// <summary>
    /// Remove is overloaded for each item kind: node, edge, bend, port and label.
    /// </summary>
    void Remove([NotNull] INode node);
    void Remove([NotNull] IEdge edge);

    event SelectionChangedHandler<INode> NodeCreated;
    /// <summary>
    /// Unlike the item events, this event uses a plain EventHandler with no item argument.
    /// </summary>
    event System.EventHandler DisplaysInvalidated;
    void RefreshDisplays();

    event SelectionChangedHandler<INode> NodeRemoved;

    event SelectionChangedHandler<INode> NodeChanged;

    event SelectionChangedHandler<IEdge> EdgeCreated;

    event SelectionChangedHandler<IEdge> EdgeRemoved;

    event SelectionChangedHandler<IEdge> EdgeChanged;

    /// <summary>
    /// Bend, label and port events use Added where nodes and edges use Created.
    /// </summary>
    event SelectionChangedHandler<IBend> BendAdded;
    event SelectionChangedHandler<IBend> BendRemoved;
    event SelectionChangedHandler<IBend> BendChanged;

    event SelectionChangedHandler<ILabel> LabelAdded;
    event SelectionChangedHandler<ILabel> LabelRemoved;
    event SelectionChangedHandler<ILabel> LabelChanged;

    event SelectionChangedHandler<IPort> PortAdded;
    event SelectionChangedHandler<IPort> PortRemoved;
    event SelectionChangedHandler<IPort> PortChanged;

    /// <summary>
    /// SetStyle is overloaded by item kind, and each overload requires a non-null style of the
    /// matching type.
    /// </summary>
    void SetStyle([NotNull] INode node, [NotNull] INodeStyle style);
    void SetStyle([NotNull] ILabel label, [NotNull] ILabelStyle style);
    void SetStyle([NotNull] IEdge edge, [NotNull] IEdgeStyle style);
    void SetStyle([NotNull] IPort port, [NotNull] IPortStyle style);

    /// <summary>
    /// Unlike most parameters here, item carries no nullness annotation.
    /// </summary>
    bool Contains(IModelItem item);


    /// <summary>
    /// The index places the new bend among the edge's bends; the bend is returned non-null.
    /// </summary>
    [NotNull]
    IBend AddBend([NotNull] IEdge edge, int index, PointD location);
    void MoveBend([NotNull] IBend bend, PointD location);
    void Remove([NotNull] IBend bend);


    /// <summary>
    /// Any port owner qualifies, including edges, since IEdge extends IPortOwner; the location
    /// model parameter fixes the port's placement.
    /// </summary>
    [NotNull]
    IPort AddPort([NotNull] IPortOwner portOwner, [NotNull] IPortLocationModelParameter locationModelParameter,
        [NotNull] IPortStyle style, object tag);

    void Remove([NotNull] IPort port);

    /// <summary>
    /// Edges qualify as label owners because IEdge extends ILabelOwner; text must be non-null, and
    /// preferredSize gives the label's requested size.
    /// </summary>
    [NotNull]
    ILabel AddLabel([NotNull] ILabelOwner item, [NotNull]  ILabelModelParameter labelModelParameter,
        [NotNull] ILabelStyle style, [NotNull] string text, SizeD preferredSize, object tag);

    /// <summary>
    /// Label text, size and model parameter, port location and node bounds each change through
    /// their own setter on the graph.
    /// </summary>
    void SetLabelText([NotNull] ILabel label, [NotNull] string text);
    void Remove([NotNull] ILabel label);

    void SetLabelPreferredSize([NotNull] ILabel label, SizeD preferredSize);
    void SetLabelModelParameter([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
    void SetPortLocationParameter([NotNull] IPort port, [NotNull] IPortLocationModelParameter locationParameter);
    void SetBounds([NotNull]INode node, RectD bounds);
  }
}
