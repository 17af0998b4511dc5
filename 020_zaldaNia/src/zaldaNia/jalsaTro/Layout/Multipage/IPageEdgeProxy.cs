/*
 * Describes an edge on a page by its id, EdgeProxyType and the edge it represents.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IPageEdgeProxy
	{
		object Id{get;}

		EdgeProxyType Type{get;}

		zaldaNia.jalsaTro.Algorithms.Edge RepresentedEdge{get;}
	}
}
