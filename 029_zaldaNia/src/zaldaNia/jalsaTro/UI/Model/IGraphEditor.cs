/*
 * Declares a lower-level graph editing contract in which item creation and insertion are split
 * into separate calls. For nodes, edges, ports, bends and labels, a Create method returns an item
 * and a matching Add method takes one in. AddEdge receives both end ports, and AddBend receives an
 * index into the edge's bends. The contract also declares removal, style setters per item kind,
 * adjacency queries, and Contains overloads for the generic item and each specific kind.
 */
using System.Collections.Generic;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {

    public interface IGraphEditor {
        ICollection<INode> Nodes { get; }

        ICollection<IEdge> Edges { get; }

        INode CreateNode();

        void AddNode(INode node);

        IEdge CreateEdge();

        /// <summary>
        /// The edge's ports are given here at insertion, not at CreateEdge, which takes no
        /// arguments.
        /// </summary>
        void AddEdge(IEdge edge, IPort sourcePort, IPort targetPort);

        void RemoveNode(INode node);

        void RemoveEdge(IEdge edge);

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
        /// With six Contains overloads, a call is bound by the argument's static type; an argument
        /// typed as IModelItem uses this one.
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

        /// <summary>
        /// The model parameter is given at creation, while AddLabel later takes only the owner and
        /// the label.
        /// </summary>
        ILabel CreateLabel(ILabelOwner owner, ILabelModelParameter modelParameter);

        void AddLabel(ILabelOwner owner, ILabel label);

        void RemoveLabel(ILabel label);

        void SetLabelText([NotNull] ILabel label, [NotNull] string text);

        void SetLabelModelParameter(ILabel label, ILabelModelParameter parameter);

        void ReconnectEdge(IEdge edge, IPort sourcePort, IPort targetPort);

        void SetPortLocationModelParameter([NotNull] IPort port, [NotNull] IPortLocationModelParameter locationModelParameter);
    }
}
