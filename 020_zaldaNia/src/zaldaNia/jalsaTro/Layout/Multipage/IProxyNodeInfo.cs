/*
 * A getter-only view of a node's represented node and referencing node, page number, NodeType and
 * id.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IProxyNodeInfo
	{
		Node RepresentedNode
		{
			get;
		}

		int PageNo
		{
			get;
		}

		NodeType Type
		{
			get;
		}

		object Id
		{
			get;
		}

		Node ReferencingNode
		{
			get;
		}
	}
}
