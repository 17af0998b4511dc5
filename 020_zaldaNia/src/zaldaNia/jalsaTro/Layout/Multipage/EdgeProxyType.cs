/*
 * Four sbyte-backed edge kinds returned by IPageEdgeProxy.Type, with Normal as 0.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public enum EdgeProxyType : sbyte
	{
		Normal,
		Connector,
		ProxyReference,
		Proxy,
	}
}
