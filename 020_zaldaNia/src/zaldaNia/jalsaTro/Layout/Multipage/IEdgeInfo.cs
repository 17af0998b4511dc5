/*
 * Declares read-only edge info: an object id, a ProxyNodeType and the represented edge.
 */
using System;

using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IEdgeInfo {

		object Id
		{
			get;
		}
		ProxyNodeType Type
		{
			get;
		}
		zaldaNia.jalsaTro.Algorithms.Edge RepresentedEdge
		{
			get;
		}
	}
}
