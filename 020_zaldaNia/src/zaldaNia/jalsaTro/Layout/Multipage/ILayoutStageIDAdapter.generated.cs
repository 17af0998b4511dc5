/*
 * Declares lookups from a node or edge to its info object, and from NodeLookup or EdgeLookup to
 * keys; LookupEdgeKey returns an INodeKey.
 */
using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Multipage
{ 
	public interface IInfoLookup
	{
		INodeInfo LookupNodeInfo(zaldaNia.jalsaTro.Algorithms.Node n);
		IEdgeInfo LookupEdgeInfo(zaldaNia.jalsaTro.Algorithms.Edge e);
		INodeIdentity LookupNodeKey(NodeLookup nll);
		INodeKey LookupEdgeKey(EdgeLookup ell);
	}
}
