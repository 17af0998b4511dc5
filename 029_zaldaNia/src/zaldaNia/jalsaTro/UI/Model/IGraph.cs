/*
 * Declares the editing surface of a graph: items are built by Create methods and inserted by
 * separate Add calls that name the owner, edge ports or bend index, then styled, relabelled or
 * reconnected. Membership checks are split by item type, and adjacency queries filter edges by
 * direction.
 */
using System.Collections.Generic;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A graph of nodes, edges, ports, bends and labels.
  /// </summary>
  public interface IGraphModel
  {
    /// <summary>
    /// Gets the nodes.
    /// </summary>
    ICollection<INode> Nodes { get; }

    /// <summary>
    /// Gets the edges.
    /// </summary>
    ICollection<IEdge> Edges { get; }

    INode CreateNode();

    void AddNode(INode node);

    IEdge CreateEdge();

    /// <summary>
    /// The edge's two ports are given only here on insertion; ReconnectEdge later replaces both in
    /// one call.
    /// </summary>
    void AddEdge(IEdge edge, IPort sourcePort, IPort targetPort);

    void RemoveNode(INode node);

    void RemoveEdge(IEdge edge);

    /// <summary>
    /// EdgeDirections is a flag set: Incoming, Outgoing or All (both); None selects neither
    /// direction.
    /// </summary>
    IListEnumerable<IEdge> GetAdjacentEdges(IPortOwner portOwner, EdgeDirections adjacencyType);

    IListEnumerable<IEdge> GetAdjacentEdges(IPort port, EdgeDirections adjacencyType);

    void SetStyle(INode node, INodeStyle style);

    void SetStyle(IPort port, IPortStyle style);

    void SetStyle(IEdge edge, IEdgeStyle style);

    void SetStyle(ILabel label, ILabelStyle style);

    IPort CreatePort(IPortOwner forOwner);

    void AddPort(IPortOwner owner, IPort port, IPortLocationModelParameter locationParameter);

    void RemovePort(IPort port);

    /// <summary>
    /// Overload resolution uses the argument's static type, so an item typed only as IModelItem
    /// always reaches this overload, not the typed ones below.
    /// </summary>
    bool Contains(IModelItem item);

    bool Contains(INode node);

    bool Contains(IEdge edge);

    bool Contains(IPort port);

    bool Contains(ILabel label);

    bool Contains(IBend bend);

    IBend CreateBend(IEdge forEdge);

    void AddBend(IEdge forEdge, int index, IBend bend);

    void RemoveBend(IBend bend);

    ILabel CreateLabel(ILabelOwner owner, ILabelModelParameter modelParameter);

    void AddLabel(ILabelOwner owner, ILabel label);

    void RemoveLabel(ILabel label);

    void SetLabelText([NotNull] ILabel label, [NotNull] string text);

    void SetLabelModelParameter(ILabel label, ILabelModelParameter parameter);

    void ReconnectEdge(IEdge edge, IPort sourcePort, IPort targetPort);

    void SetPortLocationParameter([NotNull] IPort port, [NotNull] IPortLocationModelParameter locationModelParameter);
  }
}
