/*
 * Kind returned by IPageEdge.Type, from Normal at 0 to Proxy at 3.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public enum PageEdgeKind : sbyte
	{
		Normal = 0,
		Connector = 1,
		ProxyReference = 2,
		Proxy = 3,
	}
}
