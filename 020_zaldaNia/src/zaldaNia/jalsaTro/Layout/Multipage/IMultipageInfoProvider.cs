/*
 * Looks up proxy info for nodes and edges, and identifier objects for node label layouts and edge
 * label layouts.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IMultipageInfoProvider
	{
		IProxyNodeInfo GetNodeInfo(Node n);

		IProxyEdgeInfo GetEdgeInfo(Edge e);

		IIdentified GetNodeIdentifier(INodeLabelLayout nll);

		IIdentifier GetGraphIdentifier(IEdgeLabelLayout ell);
	}
}
