/*
 * Declares the low-level graph model and a provider of candidate label parameters. Creating and
 * inserting are separate steps: CreateNode, CreateEdge, CreatePort, CreateBend and CreateLabel
 * return items of the types that AddNode, AddEdge, AddPort, InsertBend and AddLabel take. Styles,
 * label text and parameters and port parameters are changed through the model.
 */
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Geometry;
using zaldaNia.jalsaTro.UI.Drawing;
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
		/// Both ports are given when the edge is added; ReconnectEdge replaces them on an existing
		/// edge.
		/// </summary>
		void AddEdge(IEdge edge, IPort sourcePort, IPort targetPort);
		void RemoveNode(INode node);
		void RemoveEdge(IEdge edge);
		/// <summary>
		/// GetAdjacentEdges works on an owner and GetAdjacentEdgesOfPort on one port, both filtered
		/// by AdjacencyTypes.
		/// </summary>
		zaldaNia.Canvas.Model.IListEnumerable<IEdge> GetAdjacentEdges(IPortOwner portOwner, AdjacencyTypes adjacencyType);
		zaldaNia.Canvas.Model.IListEnumerable<IEdge> GetAdjacentEdgesOfPort(IPort port, AdjacencyTypes adjacencyType);
		/// <summary>
		/// The overload is chosen by the compile-time type of the item argument.
		/// </summary>
		void SetStyle(INode node, INodeStyle style);
		void SetStyle(IPort port, IPortStyle style);
		void SetStyle(IEdge edge, IEdgeStyle style);
		void SetStyle(ILabel label, ILabelStyle style);
		IPort CreatePort(IPortOwner forOwner);
		void AddPort(IPortOwner owner, IPort port, IPortLocationModelParameter locationParameter);
		void RemovePort(IPort port);
		/// <summary>
		/// A call whose argument is typed IModelItem binds to this overload even when the object is
		/// a node, edge, port, label or bend.
		/// </summary>
		bool Contains(IModelItem item);
		bool Contains(INode node);
		bool Contains(IEdge edge);
		bool Contains(IPort port);
		bool Contains(ILabel label);
		bool Contains(IBend bend);
		IBend CreateBend(IEdge forEdge);
		void InsertBend(IEdge forEdge, int index, IBend bend);
		void RemoveBend(IBend bend);
		ILabel CreateLabel(ILabelOwner owner, ILabelModelParameter modelParameter);
		void AddLabel(ILabelOwner owner, ILabel label);
		void RemoveLabel(ILabel label);
		void SetLabelText([NotNull] ILabel label, [NotNull] string text);
		void SetLabelModelParameter(ILabel label, ILabelModelParameter parameter);
		void ReconnectEdge(IEdge edge, IPort sourcePort, IPort targetPort);
		void SetPortLocationParameter([NotNull] IPort port, [NotNull] IPortLocationModelParameter locationModelParameter);
	}
	public interface ILabelParameterProvider
	{
		[NotNull]
		IEnumerable<ILabelModelParameter> GetParameters([NotNull] ILabel label, [NotNull] ILabelModel model);
	}
}
