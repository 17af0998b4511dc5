/*
 * Lists four proxy node kinds with implicit sbyte values 0 to 3; IEdgeInfo.Type returns this enum.
 */
using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public enum ProxyNodeType : sbyte
	{
		Normal, 
		Connector, 
		ProxyReference, 
		Proxy
	}
}
