/*
 * Graph store that splits creation from insertion. Nodes, edges, ports and labels are each made by
 * a Create method and then put in place by a matching Add method, which takes the owner or
 * endpoints it needs. Only nodes and edges are exposed as collections; ports, labels and bends are
 * reached through their owners and the Contains overloads. Removal, restyling and reconnection are
 * separate calls on already inserted items.
 */
using System.Collections.Generic;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
    public interface IGraphModel
    {
        ICollection<INode> Nodes
        {
            get;
        }

        ICollection<IEdge> Edges
        {
            get;
        }

        INode CreateNode();
        void AddNode(INode node);
        IEdge CreateEdge();
        /// <summary>
        /// The source and target ports are given at insertion, not when the edge is created, so an
        /// edge from CreateEdge has no endpoints until AddEdge.
        /// </summary>
        void AddEdge(IEdge edge, IPort sourcePort, IPort targetPort);
        void RemoveNode(INode node);
        void RemoveEdge(IEdge edge);

        /// <summary>
        /// Adjacent edges can be queried per port owner or, in the next overload, per single port,
        /// both filtered by the adjacency type.
        /// </summary>
        zaldaNia.Canvas.Model.IListEnumerable<IEdge> GetEdgesAt(IPortOwner portOwner, AdjacencyType adjacencyType);
        zaldaNia.Canvas.Model.IListEnumerable<IEdge> GetEdgesAt(IPort port, AdjacencyType adjacencyType);

        void SetStyle(INode node, INodeStyle style);
        void SetStyle(IPort port, IPortStyle style);
        void SetStyle(IEdge edge, IEdgeStyle style);
        void SetStyle(ILabel label, ILabelStyle style);

        IPort CreatePort(IPortOwner forOwner);
        void AddPort(IPortOwner owner, IPort port, IPortLocationModelParameter locationParameter);
        void RemovePort(IPort port);

        bool Contains(zaldaNia.Canvas.Model.IModelItem item);
        bool Contains(INode node);
        bool Contains(IEdge edge);
        bool Contains(IPort port);
        bool Contains(ILabel label);
        bool Contains(IBend bend);

        IBend GetBend(IEdge forEdge);
        /// <summary>
        /// The index gives the bend's position among the edge's bends, matching the index parameter
        /// of IGraph.AddBend.
        /// </summary>
        void AddBend(IEdge forEdge, int index, IBend bend);
        void RemoveBend(IBend bend);

        ILabel CreateLabel(ILabeledItem owner, ILabelModelParameter modelParameter);
        void AddLabel(ILabeledItem owner, ILabel label);
        void RemoveLabel(ILabel label);
        void SetLabelText([NotNull] ILabel label, [NotNull] string text);
        void SetLabelModelParameter(ILabel label, ILabelModelParameter parameter);

        void ReconnectEdge(IEdge edge, IPort sourcePort, IPort targetPort);
        void SetPortLocationParameter([NotNull] IPort port, [NotNull] IPortLocationModelParameter locationModelParameter);
    }
}
