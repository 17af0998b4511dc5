/*
 * A getter-only view of an edge's id, its ProxyKind and the edge it represents.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IProxyEdgeInfo
	{
		object Id
		{
			get;
		}

		ProxyKind Type
		{
			get;
		}

		Edge RepresentedEdge
		{
			get;
		}
	}
}
