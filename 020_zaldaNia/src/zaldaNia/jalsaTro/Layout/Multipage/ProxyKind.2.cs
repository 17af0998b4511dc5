/*
 * Four sbyte proxy kinds; IProxyEdgeInfo reports one of them through its Type property.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public enum ProxyKind : sbyte
	{
		Normal,
		Connector,
		ProxyReference,
		Proxy
	}
}
