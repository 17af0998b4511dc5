/*
 * Looks up multipage information for nodes, edges, node labels and edge labels; the label lookups
 * return identity objects rather than info records.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Multipage {
	public interface IMultipageMapper {
		IPageNodeInfo GetNodeInfo(Node n);

		IEdgeProxyInfo GetEdgeInfo(Edge e);

		IObjectIdentity GetIdentity(INodeLabelLayout nll);

		IIdentified GetIdentifiedElement(IEdgeLabelLayout ell);
	}
}
