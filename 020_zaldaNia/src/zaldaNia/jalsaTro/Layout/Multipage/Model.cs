using System;
using System.Linq;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Multipage
{

	/// <summary>
	/// Applies the result of a multipage layout.
	/// </summary>
	public interface IResultApplier
	{
		/// <summary>
		/// (no comment needed)
		/// </summary>
		void Apply(PageGraphs result);
	}

	/// <summary>
	/// Determines which properties are used to distinguish edges.
	/// </summary>
	[Flags]
	public enum EdgeDistinction : sbyte
	{
		/// <summary>
		/// There is no member for 0. default(EdgeDistinction) and a cleared mask therefore print as
		/// a number and mean that no distinction applies.
		/// </summary>
		DistinguishMultiEdges = 1,
		DistinguishDirections = 2,
		/// <summary>
		/// The values are powers of two so they can be combined. Adding a member requires the next
		/// free bit, which is 8.
		/// </summary>
		DistinguishTypes = 4
	}

	/// <summary>
	/// Determines which nodes are considered.
	/// </summary>
	public enum NodeScope : sbyte
	{
		/// <summary>
		/// Ignore is 0, so an unset field of this type means no nodes are considered.
		/// </summary>
		Ignore = 0,
		OriginalNodesOnly = 1,
		AllNodes = 2
	}

	/// <summary>
	/// Creates the nodes and edges of a multipage hierarchy.
	/// </summary>
	public interface IMultipageFactory
	{
		/// <summary>
		/// Nodes and edges are passed by id objects together with the shared context, so a factory
		/// only sees ids and must not assume concrete types.
		/// </summary>
		Node CreateConnector(MultipageContext context, DoublyLinkedList edgesIds, object representedNodeId);

		Node CreateProxyReference(MultipageContext context, object referringProxyId);

		Node CreateProxy(MultipageContext context, object origNodeId);

		/// <summary>
		/// atTarget tells whether the connector replaces the target end of the original edge, as
		/// opposed to the source end.
		/// </summary>
		Edge CreateConnectorEdge(MultipageContext context, Node connector, Node opposite, object origEdgeId, bool atTarget);

		Edge CreateReferenceEdge(MultipageContext context, Node proxyReference, Node opposite, object referencingCopyId);

		/// <summary>
		/// Takes both the replacing edge id and the original node id so the new edge can be traced
		/// back to both.
		/// </summary>
		Edge CreateReplacementEdge(MultipageContext context, Node proxyNode, Node opposite, object replacingEdgeId, object origNodeId);
	}

	/// <summary>
	/// Provides information about the nodes and edges of a multipage hierarchy.
	/// </summary>
	public interface IMultipageInfoProvider
	{
		/// <summary>
		/// Nodes and edges each have their own page-info view. The key lookups start from
		/// label-bearing items rather than from Node or Edge.
		/// </summary>
		INodePageInfo GetNodePageInfo(Node n);

		IEdgePageInfo GetEdgePageInfo(Edge e);

		INodeKey GetNodeKey(INodeWithLabels nll);

		IEdgeKey GetEdgeKey(ILabelLayout ell);
	}

	/// <summary>
	/// Abstract view of a node in a multipage hierarchy.
	/// </summary>
	public interface INodePageInfo
	{
		/// <summary>
		/// The node of the original graph this node is a proxy for, possibly transitively.
		/// </summary>
		Node RepresentedNode
		{
			// Resolves through proxies, so it is an original node even when this node is a proxy
			// of a proxy.
			get;
		}

		/// <summary>
		/// The level/page this node was at when this state was captured
		/// </summary>
		int PageNo
		{
			// Holds the page at capture time. It is not updated if the node later moves to another
			// page.
			get;
		}

		/// <summary>
		/// Kind of this node
		/// </summary>
		NodeType Type
		{
			get;
		}

		/// <summary>
		/// id of this node in the cpm model of the represented page
		/// </summary>
		object Id
		{
			get;
		}

		/// <summary>
		/// The original node that has a proxy reference where this node acted as the replacement node on a lower level.
		/// </summary>
		Node ReferencingNode
		{
			// Relevant for nodes that stood in as a replacement on a lower level.
			get;
		}
	}

	/// <summary>
	/// Abstract view of an edge on a level of a multipage hierarchy.
	/// </summary>
	public interface IEdgePageInfo
	{
		/// <summary>
		/// id of this edge in the cpm model of the represented page
		/// </summary>
		object Id
		{
			get;
		}

		/// <summary>
		/// The kind of this edge seen from the represented page
		/// </summary>
		EdgeType Type
		{
			get;
		}

		/// <summary>
		/// The original edge that this hierarchy edge represents
		/// </summary>
		Edge RepresentedEdge
		{
			get;
		}
	}

	/// <summary>
	/// Shared interface for kinds of edges.
	/// </summary>
	public interface IEdgeKey
	{
		/// <summary>
		/// id of this edge in the cpm model of the represented page
		/// </summary>
		object Id
		{
			get;
		}
	}

	/// <summary>
	/// Shared interface for kinds of nodes.
	/// </summary>
	public interface INodeKey
	{
		/// <summary>
		/// id of this node in the cpm model of the represented page
		/// </summary>
		object Id
		{
			get;
		}
	}

	/// <summary>
	/// Kinds of edges in a multipage hierarchy
	/// </summary>
	public enum EdgeType : sbyte
	{
		/// <summary>
		/// A normal edge corresponding to an original edge
		/// </summary>
		Normal = 0,

		/// <summary>
		/// An edge connected to a connector node
		/// </summary>
		Connector = 1,

		/// <summary>
		/// An edge connected to a proxy reference node.
		/// </summary>
		ProxyReference = 2,

		/// <summary>
		/// An edge connected to a proxy node.
		/// </summary>
		Proxy = 3
	}
}
